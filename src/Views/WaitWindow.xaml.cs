using System.Windows;

namespace ScanUtilityLauncher.Views
{
    /// <summary>
    /// Small wait window shown while the scan utility runs.
    /// </summary>
    public partial class WaitWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the WaitWindow class.
        /// </summary>
        public WaitWindow()
        {
            this.InitializeComponent();
        }
    }
}
