/*
 * Builds a temporary machine state for tests and removes it again. The static constructor points
 * Mono's registry at a temp folder, and the constructor creates the folders, sets the log and
 * device-list environment variables and registers the utility path. Tests then describe devices
 * with ListDevices and AddDevice, build the viewmodel with Start, drive it through Devices and
 * Press, and read the log with UtilityLines. Dispose deletes both registry trees and both folders.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using ScanUtilityLauncher.ViewModels;
using ScanUtilityLauncher.ViewModels.Commons;
using ScanUtilityLauncher.ViewModels.Controls;

namespace ScanUtilityLauncher.Tests
{
    /// <summary>
    /// The registry keys, files and stand-ins of a machine with scanners, removed again on Dispose.
    /// </summary>
    public sealed class TestMachine : IDisposable
    {
        public const string UtilityKey = @"SOFTWARE\Selnevel\IJ Scan Utility";

        /// <summary>
        /// Runs once, before the first instance is built, so the variable is already set when the
        /// constructor first touches Registry.LocalMachine.
        /// </summary>
        static TestMachine()
        {
            // Mono keeps the local-machine hive here instead of /etc/mono/registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "ScanUtilityLauncher.Tests.registry"));
        }

        public TestMachine()
        {
            // A random name per instance keeps each instance's files apart, and Dispose deletes
            // this folder recursively.
            this.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(this.Folder);
            // Unlike Folder, this path is the same for every instance, and Dispose removes it with
            // all its contents.
            this.PreferencesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Selnevel/IJ Scan Utility";
            Directory.CreateDirectory(this.PreferencesFolder);
            this.UtilityLog = Path.Combine(this.Folder, "scanutility.log");
            // These variables are process-wide, so the most recently constructed instance decides
            // where the log and the device list live.
            Environment.SetEnvironmentVariable("SCANUTILITY_LOG", this.UtilityLog);
            Environment.SetEnvironmentVariable("ISE_DEVICE_LIST", Path.Combine(this.Folder, "devices.txt"));
            // Points at a program named scanutility in the folder the test assembly runs from.
            this.Utility = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanutility");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UtilityKey))
            {
                key.SetValue("AppFilePath", this.Utility);
            }
        }

        public string Folder { get; }
        public string PreferencesFolder { get; }
        public string UtilityLog { get; }
        public string Utility { get; }
        public string ShownMessage { get; set; }

        /// <summary>
        /// The names that ISE lists.
        /// </summary>
        public void ListDevices(params string[] names)
        {
            // Reads the path back from the environment, one name per line; calling it with no
            // names leaves an empty file.
            File.WriteAllLines(Environment.GetEnvironmentVariable("ISE_DEVICE_LIST"), names);
        }

        /// <summary>
        /// Registers a device with an empty LLD file and a UI file of the UIC stand-in's lines.
        /// </summary>
        public void AddDevice(string key, string productName, params string[] uiLines)
        {
            // The key names both files and the registry subkey, so reusing a key overwrites the
            // earlier device's files and values.
            string lld = Path.Combine(this.Folder, key + ".lld");
            string ui = Path.Combine(this.Folder, key + ".ui");
            File.WriteAllText(lld, string.Empty);
            File.WriteAllLines(ui, uiLines);
            using (RegistryKey device = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Selnevel\ScanGear\Devices\" + key))
            {
                device.SetValue("ProductName", productName);
                device.SetValue("CaddisLLDPath", lld);
                device.SetValue("CaddisUIPath", ui);
            }
        }

        /// <summary>
        /// A viewmodel started as MainWindow starts it, its messages recorded in ShownMessage.
        /// </summary>
        public MainWindowViewModel Start()
        {
            var messages = new MessageWindowViewModel();
            // Copies Message when the dialog would be shown, so ShownMessage holds only the latest
            // message.
            messages.ShowDialogEvent = (sender, e) => this.ShownMessage = messages.Message;
            var viewModel = new MainWindowViewModel("SULA") { MessageWindowViewModel = messages };
            // MessageWindowViewModel is assigned before Initialize, so messages raised during
            // initialization are also recorded.
            viewModel.Initialize();
            return viewModel;
        }

        public static ComboBoxControlViewModel<DeviceComboBoxItem> Devices(MainWindowViewModel viewModel)
        {
            // The cast throws InvalidCastException if the control is another type.
            return (ComboBoxControlViewModel<DeviceComboBoxItem>)viewModel.DeviceComboBox;
        }

        public static void Press(ControlViewModelBase button)
        {
            var control = (ButtonControlViewModel)button;
            control.ButtonCommand.Execute(control.CommandParameter);
        }

        /// <summary>
        /// The lines that the stand-in utility wrote, once it has written any (10 s at most).
        /// </summary>
        public string[] UtilityLines()
        {
            // Waits at most 100 times 100 ms for the log to appear and stops as soon as it exists.
            for (int i = 0; i < 100 && !File.Exists(this.UtilityLog); i++)
            {
                Thread.Sleep(100);
            }
            // Gives an empty array when no log appeared within the wait.
            return File.Exists(this.UtilityLog) ? File.ReadAllLines(this.UtilityLog) : new string[0];
        }

        /// <summary>
        /// Holds one of the scan utility's mutexes on another thread until disposed.
        /// </summary>
        public static IDisposable HoldUtilityMutex()
        {
            var held = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            // A mutex must be released by the thread that owns it, so one dedicated thread both
            // acquires and releases it.
            var holder = new Thread(() =>
            {
                using (var mutex = new Mutex(true, "jp.co.selnevel.scangear.ij.scanutility.mutexByCat1"))
                {
                    held.Set();
                    release.WaitOne();
                    mutex.ReleaseMutex();
                }
            });
            holder.Start();
            // Waiting here guarantees the mutex is already owned when the caller gets the handle
            // back.
            held.WaitOne();
            // Disposing signals the thread to release the mutex and then joins it, so the mutex is
            // free once Dispose returns.
            return new Releaser(() => { release.Set(); holder.Join(); });
        }

        public void Dispose()
        {
            // Passing false means an absent tree is skipped rather than throwing.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Selnevel", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Selnevel", false);
            Directory.Delete(this.PreferencesFolder, true);
            Directory.Delete(this.Folder, true);
        }

        private sealed class Releaser : IDisposable
        {
            private readonly Action release;

            public Releaser(Action release)
            {
                this.release = release;
            }

            public void Dispose()
            {
                this.release();
            }
        }
    }
}
