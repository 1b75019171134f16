using System;
using System.Windows.Input;

namespace ScanUtilityLauncher.ViewModels.Commons
{
    /// <summary>
    /// Command that runs an action with the command parameter.
    /// </summary>
    public class CommandBase : ICommand
    {
        /// <summary>
        /// Action to run.
        /// </summary>
        private readonly Action<object> execute;

        /// <summary>
        /// Initializes a new instance of the CommandBase class.
        /// </summary>
        /// <param name="execute">Action to run</param>
        public CommandBase(Action<object> execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// The command can always run, so this is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The command can always run.
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        /// <returns>true</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Runs the action.
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
