/*
 * Tests for the main window's view model, each building a TestMachine with devices, preference
 * files, registry values and a recording utility executable, starting the view model on it, and
 * checking visibility, shown messages, the device list and its selection, the launched command
 * lines and the values stored in the registry. Each button is driven through Press and the list
 * through Devices. Test parallelization is turned off for the assembly, so tests run one at a
 * time; this matters because they share registry keys, the current directory and the utility's
 * mutex.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using ScanUtilityLauncher.Constants;
using Xunit;
using static ScanUtilityLauncher.Tests.TestMachine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanUtilityLauncher.Tests
{
    public class MainWindowViewModelTests
    {
        /// <summary>
        /// Builds a device setting line for AddDevice from an id and its value; for example
        /// Value(5, 1) gives "value 5 1".
        /// </summary>
        private static string Value(int id, int value)
        {
            return "value " + id + " " + value;
        }

        /// <summary>
        /// A100 with the web manual and its codes, B200 without; both listed by ISE.
        /// </summary>
        private static TestMachine TwoDevices()
        {
            // Both devices are added and then listed, so both show up in the combo box, sorted by
            // name with A100 first; only A100 carries web manual codes.
            var machine = new TestMachine();
            machine.AddDevice("A100", "Selnevel A100",
                Value(UicDefinitions.SU_UIID_VAL_WEBMANUAL, UicDefinitions.SU_WEBMANUAL_SUPPORT),
                "string " + UicDefinitions.SU_UIID_STR_WEBMANUAL_DEV + " XY100",
                "string " + UicDefinitions.SU_UIID_STR_WEBMANUAL_TYP + " TYPA");
            machine.AddDevice("B200", "Selnevel B200",
                Value(UicDefinitions.SU_UIID_VAL_WEBMANUAL, UicDefinitions.SU_WEBMANUAL_NOT_SUPPORT));
            machine.ListDevices("Selnevel A100", "Selnevel B200");
            return machine;
        }

        /// <summary>
        /// With the mutex held, Start shows the Exclusive message, hides the window and never
        /// builds the device combo box, so later code must not assume the box exists.
        /// </summary>
        [Fact]
        public void Initialize_WhileTheUtilityRuns_HidesTheWindowAndSaysSo()
        {
            using (var machine = new TestMachine())
            using (HoldUtilityMutex())
            {
                var viewModel = machine.Start();

                Assert.False(viewModel.IsVisible);
                Assert.Equal("The scan utility is already running.", machine.ShownMessage);
                Assert.Null(viewModel.DeviceComboBox);
            }
        }

        [Fact]
        public void Initialize_ListsTheDevicesWithCaddisFiles_SortedByName()
        {
            using (var machine = new TestMachine())
            {
                machine.AddDevice("B200", "Selnevel B200",
                    Value(UicDefinitions.SU_UIID_VAL_IS_LFP, UicDefinitions.SU_LFP_TYPE0),
                    Value(UicDefinitions.SU_UIID_VAL_WEBMANUAL, UicDefinitions.SU_WEBMANUAL_NOT_SUPPORT),
                    "button 3303 4000");
                machine.AddDevice("A100", "Selnevel A100",
                    Value(UicDefinitions.SU_UIID_VAL_DEVICE_TYPE, UicDefinitions.SU_DEVICE_TYPE_MFP),
                    Value(UicDefinitions.SU_UIID_VAL_IS_LFP, UicDefinitions.SU_LFP_NOT_SUPPORT),
                    Value(UicDefinitions.SU_UIID_VAL_WEBMANUAL, UicDefinitions.SU_WEBMANUAL_SUPPORT),
                    "button 3301 4000", "button 3302 4001");
                // C300 is listed but has no files and is dropped; the listed A100 name with a
                // suffix still takes A100's settings and keeps its listed name, which sorts ahead
                // of B200.
                machine.ListDevices("Selnevel B200", "Selnevel C300", "Selnevel A100_Network");

                var viewModel = machine.Start();

                Assert.True(viewModel.IsVisible);
                var items = Devices(viewModel).Items;
                Assert.Equal(new[] { "Selnevel A100_Network", "Selnevel B200" }, items.Select(item => item.DisplayName));
                // A100 has no LFP support and gets the plain icon, while B200's LFP value gives
                // the LFP icon.
                Assert.Equal("/Assets/Icons/Scanner_N.png", items[0].ScannerIcon);
                Assert.True(items[0].AutoButtonVisibility);
                Assert.False(items[0].PhotoButtonVisibility);
                Assert.True(items[0].HelpButtonVisibility);
                Assert.Equal("/Assets/Icons/Scanner_LFP_N.png", items[1].ScannerIcon);
                Assert.True(items[1].DocumentButtonVisibility);
                Assert.False(items[1].AutoButtonVisibility);
                Assert.False(items[1].HelpButtonVisibility);
                // With no preference files present, the first item after sorting becomes the
                // selection.
                Assert.Same(items[0], Devices(viewModel).CurrentValue);
            }
        }

        [Fact]
        public void Initialize_WithNoDeviceThatHasItsCaddisFiles_SaysNoneIsInstalled()
        {
            using (var machine = new TestMachine())
            {
                // Only a device without files is listed, so the list ends up empty and
                // NotInstalled is reported instead of showing an empty box.
                machine.ListDevices("Selnevel C300");

                var viewModel = machine.Start();

                Assert.False(viewModel.IsVisible);
                Assert.Equal("No scanner is installed. Install a scanner driver, then try again.", machine.ShownMessage);
            }
        }
    
        [Fact]
        public void Initialize_SelectsTheDeviceOfUicomXml_ElseOfUicomDat_ElseTheFirst()
        {
            using (var machine = TwoDevices())
            {
                // Neither preferences file exists yet, so the first device is selected.
                Assert.Equal("Selnevel A100", Devices(machine.Start()).GetValue());

                // Writes a binary preferences file whose last record holds the device name as
                // null-terminated UTF-16, preceded by its byte count; its leading integers are
                // kept exactly as the reader expects.
                using (var dat = new BinaryWriter(File.Create(machine.PreferencesFolder + "/UICOM.DAT")))
                {
                    byte[] name = Encoding.Unicode.GetBytes("Selnevel B200\0");
                    dat.Write(0x00010000);
                    dat.Write(4);
                    dat.Write(7);
                    dat.Write(0x00070000);
                    dat.Write(name.Length);
                    dat.Write(name);
                }
                Assert.Equal("Selnevel B200", Devices(machine.Start()).GetValue());

                // The XML file names A100 while the binary file still names B200, so A100 being
                // selected shows that the XML file wins.
                File.WriteAllText(machine.PreferencesFolder + "/UICOM.xml",
                    "<Property Name=\"DeviceName\"><Value Name=\"Selnevel A100\" /></Property>");
                Assert.Equal("Selnevel A100", Devices(machine.Start()).GetValue());
            }
        }

        [Fact]
        public void FunctionButton_StartsTheUtilityInItsMode_AndTheWaitWindowClosesWhenItExits()
        {
            using (var machine = TwoDevices())
            using (var exited = new ManualResetEvent(false))
            {
                var viewModel = machine.Start();
                bool waiting = false;
                // The view's handlers are replaced so the test can observe the wait window opening
                // and closing.
                viewModel.ShowSubWindowEvent = (sender, e) => waiting = true;
                // The close event comes from the thread that reports the utility's exit, so the
                // test waits on an event for up to ten seconds rather than checking at once.
                viewModel.CloseSubWindowEvent = (sender, e) => exited.Set();

                Press(viewModel.PhotoButton);

                Assert.True(waiting);
                Assert.True(exited.WaitOne(10000));
                // The utility receives the function flag, the scan mode and the selected device's
                // name.
                Assert.Equal(new[] { "-f=SULA -s=Photo -d=Selnevel A100" }, machine.UtilityLines());
                Assert.Null(machine.ShownMessage);
            }
        }

        [Fact]
        public void FunctionButton_WhenTheUtilityCannotStart_ShowsTheConfigurationMessage()
        {
            using (var machine = TwoDevices())
            {
                var viewModel = machine.Start();
                // The path is changed after Start, so the failure happens only when the button
                // launches the utility, which yields the Configuration message.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UtilityKey))
                {
                    key.SetValue("AppFilePath", Path.Combine(machine.Folder, "missing"));
                }

                Press(viewModel.AutoButton);

                Assert.Equal("The program is not set up correctly. Reinstall it, then try again.", machine.ShownMessage);
            }
        }

        [Fact]
        public void PreferencesButton_StartsTheUtilitysPreferences()
        {
            using (var machine = TwoDevices())
            {
                var viewModel = machine.Start();
                // Choosing the second item checks that the command line uses the current selection
                // rather than the one chosen at start.
                Devices(viewModel).CurrentValue = Devices(viewModel).Items[1];

                Press(viewModel.PreferencesButton);

                // Preferences uses the -o option where scan buttons use -s.
                Assert.Equal(new[] { "-f=SULA -o=Preferences -d=Selnevel B200" }, machine.UtilityLines());
            }
        }

        [Fact]
        public void ScanAndPreferences_WhileTheUtilityRuns_SaySoAndStartNothingNorWait()
        {
            using (var machine = TwoDevices())
            {
                var viewModel = machine.Start();
                bool waiting = false;
                viewModel.ShowSubWindowEvent = (sender, e) => waiting = true;
                using (HoldUtilityMutex())
                {
                    Press(viewModel.AutoButton);
                    Assert.Equal("The scan utility is already running.", machine.ShownMessage);
                    Assert.False(waiting);
                    // The message is cleared so the next assertion proves that Preferences shows
                    // it again.
                    machine.ShownMessage = null;
                    Press(viewModel.PreferencesButton);
                    Assert.Equal("The scan utility is already running.", machine.ShownMessage);
                }
                Assert.False(waiting);
                // Waits so that a utility launched by mistake would have time to write its log
                // before the check.
                Thread.Sleep(500);
                Assert.False(File.Exists(machine.UtilityLog));
            }
        }

        [Fact]
        public void HelpButton_OpensTheWebManualAddress()
        {
            using (var machine = TwoDevices())
            {
                var viewModel = machine.Start();
                // Mono runs an address handed to Process.Start as a program path relative to the
                // current folder, so the stand-in placed under the expected address records that
                // this very address was opened.
                string address = "http://rs.manualredirect.example/rd2.cgi?FNC=SCAN_U_COM&OSV=W&DEV=XY100&TYP=TYPA&SFV=1.8.0&CTV=1.2&LNG=en&CTN=SU%2FTop.html";
                // Replacing the double slash turns the address into a relative path under the
                // machine folder, where the copied utility records being run.
                string opened = Path.Combine(machine.Folder, address.Replace("//", "/"));
                Directory.CreateDirectory(Path.GetDirectoryName(opened));
                File.Copy(machine.Utility, opened);
                string folder = Environment.CurrentDirectory;
                Environment.CurrentDirectory = machine.Folder;
                try
                {
                    Press(viewModel.HelpButton);
                }
                finally
                {
                    Environment.CurrentDirectory = folder;
                }

                // A single recorded line shows the address was opened exactly once.
                Assert.Single(machine.UtilityLines());
            }
        }

        [Fact]
        public void HelpButton_StartsTheManualViewerOfTheDevice()
        {
            using (var machine = TwoDevices())
            {
                // A viewer entry registered for B200 makes its Help button visible, even though
                // B200 has no web manual support.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Selnevel\Easy Guide Viewer\Selnevel B200 Printer"))
                {
                    key.SetValue("APP_PATH", machine.Utility);
                    key.SetValue("Info_PATH", "guide.htm");
                    key.SetValue("SU_PAGE1", "page1");
                }
                var viewModel = machine.Start();
                Devices(viewModel).CurrentValue = Devices(viewModel).Items[1];
                Assert.True(Devices(viewModel).CurrentValue.HelpButtonVisibility);

                Press(viewModel.HelpButton);

                // The viewer gets the info path and the first page as its arguments.
                Assert.Equal(new[] { "guide.htm page1" }, machine.UtilityLines());
            }
        }

        [Fact]
        public void Close_StoresTheSelectedDeviceForTheNextStart_AndTheLanguage()
        {
            using (var machine = TwoDevices())
            {
                var viewModel = machine.Start();
                Devices(viewModel).CurrentValue = Devices(viewModel).Items[1];

                // Called directly, the same way the window's Closed handler does.
                viewModel.OnClosed(viewModel, EventArgs.Empty);

                // A new Start restores B200, so closing stored the selection.
                Assert.Equal("Selnevel B200", Devices(machine.Start()).GetValue());
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UtilityKey))
                {
                    // No language was stored before, so the stored value is the UI culture's name.
                    Assert.Equal(CultureInfo.CurrentUICulture.Name, key.GetValue("Language"));
                }
            }
        }

        [Fact]
        public void WritePEDevTYPInfo_StoresTheSelectedDevicesManualCodes_UnlessEmpty()
        {
            using (var machine = TwoDevices())
            {
                // An older code is stored first, so the assertion shows that it gets overwritten.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UtilityKey))
                {
                    key.SetValue("PEManualDEV", "OLD");
                }
                var viewModel = machine.Start();

                viewModel.WritePEDevTYPInfo();
                Assert.Equal(new[] { "XY100", "TYPA" }, ManualCodes());

                Devices(viewModel).CurrentValue = Devices(viewModel).Items[1];
                // B200 has empty codes, so the values stored for A100 are kept.
                viewModel.WritePEDevTYPInfo();
                Assert.Equal(new[] { "XY100", "TYPA" }, ManualCodes());
            }
        }

        /// <summary>
        /// Reads both stored codes for comparison in a single assertion.
        /// </summary>
        private static object[] ManualCodes()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UtilityKey))
            {
                return new[] { key.GetValue("PEManualDEV"), key.GetValue("PEManualTYP") };
            }
        }
    }
}
