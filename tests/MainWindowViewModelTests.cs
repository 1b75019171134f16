using System.Threading;
using ScanUtilityLauncher.ViewModels;
using ScanUtilityLauncher.ViewModels.Commons;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanUtilityLauncher.Tests
{
    public class MainWindowViewModelTests
    {
        [Fact]
        public void Initialize_WhileTheUtilityRuns_HidesTheWindowAndSaysSo()
        {
            using (var held = new ManualResetEvent(false))
            using (var release = new ManualResetEvent(false))
            {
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
                held.WaitOne();

                var messages = new MessageWindowViewModel();
                string shown = null;
                messages.ShowDialogEvent = (sender, e) => shown = messages.Message;
                var viewModel = new MainWindowViewModel("SULA") { MessageWindowViewModel = messages };
                viewModel.Initialize();

                release.Set();
                holder.Join();
                Assert.False(viewModel.IsVisible);
                Assert.Equal("The scan utility is already running.", shown);
                Assert.Null(viewModel.DeviceComboBox);
            }
        }
    }
}
