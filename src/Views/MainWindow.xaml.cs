using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ScanUtilityLauncher.ViewModels;
using ScanUtilityLauncher.ViewModels.Commons;

namespace ScanUtilityLauncher.Views
{
    /// <summary>
    /// Main window: shows MainWindowViewModel, and opens the message and wait windows it asks for.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The window's viewmodel.
        /// </summary>
        private readonly MainWindowViewModel viewModel;

        /// <summary>
        /// Wait window shown while the scan utility runs.
        /// </summary>
        private WaitWindow waitWindow;

        /// <summary>
        /// Initializes a new instance of the MainWindow class.
        /// </summary>
        /// <param name="appName">The application name</param>
        public MainWindow(string appName)
        {
            this.InitializeComponent();

            this.viewModel = new MainWindowViewModel(appName);
            this.viewModel.MessageWindowViewModel = new MessageWindowViewModel
            {
                WindowCloseAction = this.Close,
                ShowDialogEvent = this.showMessageWindow
            };
            this.viewModel.PropertyChanged += this.viewModelPropertyChanged;
            this.viewModel.ShowSubWindowEvent = this.showWaitWindow;
            // Raised on the thread that reports the scan utility's exit.
            this.viewModel.CloseSubWindowEvent = (sender, e) => this.Dispatcher.Invoke(this.closeWaitWindow);

            this.Loaded += this.mainWindowLoaded;
            this.Closed += (sender, e) => this.viewModel.OnClosed(sender, e);
        }

        /// <summary>
        /// Builds the controls once the window is up, then binds them.
        /// </summary>
        private void mainWindowLoaded(object sender, RoutedEventArgs e)
        {
            this.viewModel.Initialize();
            this.DataContext = this.viewModel;
        }

        /// <summary>
        /// Hides the window when the viewmodel asks for it.
        /// </summary>
        private void viewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.viewModel.IsVisible) && !this.viewModel.IsVisible)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Shows the message window modally.
        /// </summary>
        private void showMessageWindow(object sender, EventArgs e)
        {
            new MessageWindow { DataContext = sender }.ShowDialog();
        }

        /// <summary>
        /// Shows the wait window.
        /// </summary>
        private void showWaitWindow(object sender, EventArgs e)
        {
            this.closeWaitWindow();
            this.waitWindow = new WaitWindow { Owner = this };
            this.waitWindow.Show();
        }

        /// <summary>
        /// Closes the wait window.
        /// </summary>
        private void closeWaitWindow()
        {
            this.waitWindow?.Close();
            this.waitWindow = null;
        }

        /// <summary>
        /// Stores the newly selected device's manual codes.
        /// </summary>
        private void DeviceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.viewModel.WritePEDevTYPInfo();
        }

        /// <summary>
        /// Shows the program's name and version.
        /// </summary>
        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(this, this.viewModel.WindowTitle + " " + Assembly.GetExecutingAssembly().GetName().Version, this.viewModel.WindowTitle);
        }
    }
}
