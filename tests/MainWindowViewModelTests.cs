using System.Linq;
using ScanUtilityLauncher.Constants;
using Xunit;
using static ScanUtilityLauncher.Tests.TestMachine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanUtilityLauncher.Tests
{
    public class MainWindowViewModelTests
    {
        private static string Value(int id, int value)
        {
            return "value " + id + " " + value;
        }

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
                machine.ListDevices("Selnevel B200", "Selnevel C300", "Selnevel A100_Network");

                var viewModel = machine.Start();

                Assert.True(viewModel.IsVisible);
                var items = Devices(viewModel).Items;
                Assert.Equal(new[] { "Selnevel A100_Network", "Selnevel B200" }, items.Select(item => item.DisplayName));
                Assert.Equal("/Assets/Icons/Scanner_N.png", items[0].ScannerIcon);
                Assert.True(items[0].AutoButtonVisibility);
                Assert.False(items[0].PhotoButtonVisibility);
                Assert.True(items[0].HelpButtonVisibility);
                Assert.Equal("/Assets/Icons/Scanner_LFP_N.png", items[1].ScannerIcon);
                Assert.True(items[1].DocumentButtonVisibility);
                Assert.False(items[1].AutoButtonVisibility);
                Assert.False(items[1].HelpButtonVisibility);
                Assert.Same(items[0], Devices(viewModel).CurrentValue);
            }
        }

        [Fact]
        public void Initialize_WithNoDeviceThatHasItsCaddisFiles_SaysNoneIsInstalled()
        {
            using (var machine = new TestMachine())
            {
                machine.ListDevices("Selnevel C300");

                var viewModel = machine.Start();

                Assert.False(viewModel.IsVisible);
                Assert.Equal("No scanner is installed. Install a scanner driver, then try again.", machine.ShownMessage);
            }
        }
    }
}
