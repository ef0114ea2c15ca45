using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using LmCore.Backup;
using LmCore.Session;
using LmCore.Utility;
using VeltaLor.Tests;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// The program's infrastructure, set up as it is at start, and the marker stand-in on a
    /// loopback port. Markers are connected the way the GUI connects one found by its IP address.
    /// </summary>
    public sealed class MarkerFixture : IDisposable
    {
        private string backupPath;

        public string WorkDir { get; }

        public StandInProcess StandIn { get; }

        public MarkerFixture()
        {
            WorkDir = Path.Combine(Path.GetTempPath(), "LmCoreTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(WorkDir);
            // An installed program finds this folder in the registry.
            SystemDirectory.SetWorkingDirectoryPath(WorkDir);
            AppInfrastructure.Initialize(null);
            StandIn = new StandInProcess();
        }

        public LaserMarker Connect()
        {
            var marker = new LaserMarker(null, null) { ConnectionMethod = new EthConnectionMethod("127.0.0.1", StandIn.Port) };
            Assert.True(marker.TryTakeMarkerInfo());
            HostConnectionController.GetInstance().Connect(marker, null, null);
            // The marking file loads in the background; a disconnect during it pumps the GUI's message loop.
            Assert.True(SpinWait.SpinUntil(() => !CommonFeatures.MarkingDataManager.IsBusy, TimeSpan.FromMinutes(1)));
            return marker;
        }

        /// <summary>
        /// A full backup of the stand-in, written once the way the data management page writes it.
        /// </summary>
        public string Backup()
        {
            if (backupPath != null) return backupPath;

            var marker = Connect();
            try
            {
                var path = Path.Combine(WorkDir, FullBackupParameter.BuildDefaultFileName(marker.ModelName, marker.SerialNumber));
                var param = new FullBackupParameter(path, "test");
                var done = new ManualResetEventSlim();
                RunWorkerCompletedEventArgs completed = null;
                param.SetActions(e => { }, e => { completed = e; done.Set(); });
                var provider = (IAsyncBackupServiceProvider)SelectedHostHolder.SelectedControlHost;
                using (provider.CreateBackupService().ExecuteAsync(param))
                {
                    Assert.True(done.Wait(TimeSpan.FromMinutes(2)));
                }
                Assert.Null(completed.Error);
                return backupPath = path;
            }
            finally
            {
                HostConnectionController.GetInstance().Disconnect();
            }
        }

        public void Dispose()
        {
            HostConnectionController.GetInstance().Disconnect();
            StandIn.Dispose();
            AppInfrastructure.Abandon();
            Directory.Delete(WorkDir, true);
        }
    }
}
