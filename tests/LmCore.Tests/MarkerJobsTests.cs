/*
 * Checks the marker jobs against a marker supplied by the shared fixture: connecting and listing
 * files, filtering a marking file, reading and editing a backup, and exporting service information
 * from the command line. The connecting tests put the connection in the static SelectedHostHolder
 * and clear it with HostConnectionController's Disconnect in a finally block, so each test ends
 * with no selected host. The backup tests take a file path from fixture.Backup() and open it
 * through a factory-made context, the marking data manager or the backup reader. The console tests
 * build options with Interpret and run them through a provider from CommandLineProviderFactory.
 */
using System.IO;
using System.Linq;
using LmCore.CommandLine;
using LmCore.Packaging;
using LmCore.Utility;
using LmData.Properties;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// Connecting to the marker stand-in, backing it up, reading the backup back and exporting its
    /// service information in console mode.
    /// </summary>
    public class MarkerJobsTests : IClassFixture<MarkerFixture>
    {
        /// <summary>
        /// One fixture instance serves every test in this class, so its marker, work directory and
        /// backups are shared between them.
        /// </summary>
        private readonly MarkerFixture fixture;

        public MarkerJobsTests(MarkerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void MarkerConnectsAndListsItsFiles()
        {
            var marker = fixture.Connect();
            try
            {
                Assert.Same(marker, SelectedHostHolder.SelectedHost);
                Assert.Equal("LP-RH300S", marker.ModelName);
                // A file saved to the marker the way an imported file is.
                var file = CommonFeatures.MarkingDataManager.CreateNewFile();
                // File number 5 is the key the second connection uses to find this file in the
                // marker's list.
                file.FileInfo.Fileno = 5;
                file.FileInfo.Filename = "LISTED";
                CommonFeatures.MarkingDataManager.AddFile(file);
            }
            finally
            {
                HostConnectionController.GetInstance().Disconnect();
            }
            // Disconnect clears the selected host, so the second Connect builds a fresh connection
            // and does not reuse the first one.
            Assert.Null(SelectedHostHolder.SelectedHost);

            // A new connection lists it from the marker's file table.
            marker = fixture.Connect();
            try
            {
                // The predicate form of Assert.Single fails on zero matches and on more than one,
                // so a duplicate file number 5 also fails.
                var listed = Assert.Single(marker.GetFileList(), f => f.Fileno == 5);
                Assert.Equal("LISTED", listed.Filename);
            }
            finally
            {
                HostConnectionController.GetInstance().Disconnect();
            }
        }

        [Fact]
        public void FilterResetsAndNamesOnlyAGroupLinkedToAShapeTheMarkerLacks()
        {
            // The returned marker is not needed, but the connection is still made before the
            // filter is built from FunctionLimitChecker.Current.
            fixture.Connect();
            try
            {
                // The stand-in's firmware has no 3D marking: an unlinked group passes as it is.
                var file = CommonFeatures.MarkingDataManager.CreateNewFile();
                var unlinked = new MarkingData.ObjectGroup { ID = 1 };
                var linked = new MarkingData.ObjectGroup { ID = 2, RelatedThreeDimensionalShapeId = 3 };
                file.Add(unlinked);
                file.Add(linked);

                var message = new DataInvalidation.MarkingDataFilter(FunctionLimitChecker.Current).FilterMarkingFile(file, false).UserMessage;

                // The filter changes the linked group in place, setting its shape id to
                // UnassignableId.
                Assert.Equal(MarkingData.ThreeDimensionalShape.UnassignableId, linked.RelatedThreeDimensionalShapeId);
                var lines = message.Split('\n').Where(l => l.Contains("ID")).ToList();
                // Only one message line may contain "ID", and it must be a change naming ID2, so
                // any line about the unlinked group ID1 fails the test; the full message is shown
                // when the assertion fails.
                Assert.True(lines.Count == 1 && lines[0].Contains("Change: ") && lines[0].Contains("ID2"), message);
            }
            finally
            {
                HostConnectionController.GetInstance().Disconnect();
            }
        }

        [Fact]
        public void FullBackupIsReadBack()
        {
            var path = fixture.Backup();

            // The using block disposes the context even if an assertion throws.
            using (var context = ArchivedFileEditingContextFactory.GetInstance().Create(NaviFileType.BackupFile))
            {
                context.OpenFile(path);
                var env = context.GetEnvironmentSetting();
                Assert.Equal("LP-RH300S", env.SystemInfoSetting.ModelType);
                Assert.Equal("0000-0001", env.SystemInfoSetting.MainSerial);
                Assert.NotNull(context.GetRootFile());
            }
        }

        [Fact]
        public void OpenedBackupEditsItsEnvironment()
        {
            var path = fixture.Backup();
            var manager = CommonFeatures.MarkingDataManager;
            // .Result blocks until the backup is opened, and Connect takes that opened file as the
            // host, which puts the session into backup editing.
            HostConnectionController.GetInstance().Connect(manager.OpenFileAsync(path).Result);
            try
            {
                Assert.True(SelectedHostHolder.IsBackupEdit);
                // The environment page's reads, as it builds its children for the opened backup.
                manager.RefreshEnvironmentSetting();
                Assert.Equal("LP-RH300S", manager.CreateEditingEnvironmentSetting().SystemInfoSetting.ModelType);
            }
            finally
            {
                HostConnectionController.GetInstance().Disconnect();
            }
        }

        [Fact]
        public void ConsoleModeExportsServiceInfoOfBackup()
        {
            var backup = fixture.Backup();
            var output = Directory.CreateDirectory(Path.Combine(fixture.WorkDir, "export")).FullName;
            // The first argument is the program name, given as the argument list carries it.
            var option = Interpret("LaserMarkerNAVIsmart.exe", "-export:serviceinfo", "-source:" + backup, "-output:" + output);
            var provider = new CommandLineProviderFactory().Create();

            Assert.True(provider.IsNeedConsoleMode(option));
            provider.RunConsoleMode(option);

            // The export must make exactly one folder, named with the model, then the main serial,
            // then a further suffix, each followed by an underscore.
            var folder = Assert.Single(Directory.GetDirectories(output));
            Assert.StartsWith("LP-RH300S_0000-0001_", Path.GetFileName(folder));
            var systemInfo = File.ReadAllText(Path.Combine(folder, Constants.Default.SystemInfoTextFileName));
            Assert.Contains("LP-RH300S", systemInfo);
        }

        [Fact]
        public void ArchivedSystemInfoOfBackupNotFromControlHostIsWashed()
        {
            var backup = fixture.Backup();
            var workDir = Directory.CreateDirectory(Path.Combine(fixture.WorkDir, "washed")).FullName;
            var data = ArchivedBackupFileReaderFactory.GetInstance().Create(backup).ReadExportingData(backup, workDir, ArchivedFileExportingDataReadType.ServiceInfo);
            var backupInfo = data.GetBackupInfo();
            // Marking the backup as not made from a control host causes GetSystemInfo to return an
            // empty MainSerial while the model type is kept.
            backupInfo.SetIsCreatedFromControlHost(false);
            var provider = Packaging.LoggingData.ArchivedLoggingDataProviderFactory.GetInstance().Create(data.GetPackageFileList(), data.GetSystemReserve(), backupInfo, false, false);

            var info = provider.GetSystemInfo();

            Assert.NotNull(info);
            Assert.Equal("LP-RH300S", info.SystemInfo.ModelType);
            Assert.Equal(string.Empty, info.SystemInfo.MainSerial);
        }

        [Fact]
        public void ConsoleModeOnlyWithExportAndRefusesMissingSource()
        {
            var provider = new CommandLineProviderFactory().Create();
            // Arguments with no export option do not call for console mode.
            Assert.False(provider.IsNeedConsoleMode(Interpret("LaserMarkerNAVIsmart.exe", "/p", "secret")));

            // The short forms -e, -s and -o are accepted like the long ones; the source names a
            // file this test never creates.
            var option = Interpret("LaserMarkerNAVIsmart.exe", "-e:serviceinfo", "-s:" + Path.Combine(fixture.WorkDir, "none.lmc"), "-o:" + fixture.WorkDir);
            Assert.True(provider.IsNeedConsoleMode(option));
            // The missing source file makes RunConsoleMode throw CommandLineException instead of
            // exporting.
            Assert.Throws<CommandLineException>(() => provider.RunConsoleMode(option));
        }

        private static CommandLineOption Interpret(params string[] args)
        {
            return new CommandLineArgsInterpreter().Interpret(new CommandLineArgs(args));
        }
    }
}
