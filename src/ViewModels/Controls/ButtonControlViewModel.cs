using ScanUtilityLauncher.ViewModels.Commons;

namespace ScanUtilityLauncher.ViewModels.Controls
{
    /// <summary>
    /// Button control viewmodel class.
    /// </summary>
    public class ButtonControlViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Description of the button.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Path of the button's icon.
        /// </summary>
        public string IconPath { get; set; }

        /// <summary>
        /// Command of the button.
        /// </summary>
        public CommandBase ButtonCommand { get; set; }

        /// <summary>
        /// Parameter of the command.
        /// </summary>
        public object CommandParameter { get; set; }
    }
}
