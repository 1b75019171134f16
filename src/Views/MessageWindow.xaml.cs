using System.Windows;

namespace ScanUtilityLauncher.Views
{
    /// <summary>
    /// Modal message window with one button.
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the MessageWindow class.
        /// </summary>
        public MessageWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Closes the window; the button's command runs after this.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
