using System;

namespace ScanUtilityLauncher.ViewModels.Commons
{
    /// <summary>
    /// Message window viewmodel class: the view puts up a modal message window on ShowDialogEvent.
    /// </summary>
    public class MessageWindowViewModel
    {
        /// <summary>
        /// Message text.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Kind of message.
        /// </summary>
        public EnumMessageType MessageType { get; private set; }

        /// <summary>
        /// Caption of the window's one button.
        /// </summary>
        public string ButtonText { get; private set; }

        /// <summary>
        /// Command of the window's one button.
        /// </summary>
        public CommandBase ButtonCommand { get; private set; }

        /// <summary>
        /// Closes the main window; set by the main window.
        /// </summary>
        public Action WindowCloseAction { get; set; }

        /// <summary>
        /// Event handler that shows the message window modally.
        /// </summary>
        public EventHandler ShowDialogEvent { get; set; }

        /// <summary>
        /// Shows a modal message window whose button runs the action.
        /// </summary>
        /// <param name="message">Message text</param>
        /// <param name="messageType">Kind of message</param>
        /// <param name="buttonText">Caption of the button</param>
        /// <param name="action">Action of the button</param>
        public void ShowDialogMessage(string message, EnumMessageType messageType, string buttonText, Action action)
        {
            this.Message = message;
            this.MessageType = messageType;
            this.ButtonText = buttonText;
            this.ButtonCommand = new CommandBase(args => action());
            this.ShowDialogEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
