/*
 * Round-trips marking data through the writers and readers. A class fixture creates a temporary
 * working directory and initializes the application infrastructure once for all tests here. Each
 * test builds a file in memory, writes it to bytes and reads it back, mostly inside UnderMachine,
 * which opens a machine-parameter context for the first supported machine. The checks cover values
 * surviving the round trip, a truncated stream raising EndOfStreamException, and a changed
 * file-type byte making the reader return null.
 */
using System;
using System.IO;
using System.Linq;
using LmConv.MarkFile;
using LmCore.MarkingData;
using LmCore.Utility;
using Xunit;

namespace LmConv.Tests
{
    /// <summary>
    /// The program's infrastructure (its shared editing services), set up as it is at start.
    /// </summary>
    public sealed class InfrastructureFixture : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no hyphens) gives each fixture its own directory,
        /// so separate runs never share a working directory.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lmconv-" + Guid.NewGuid().ToString("N"));

        public InfrastructureFixture()
        {
            // The directory must exist before it becomes the working directory, and the
            // infrastructure is initialized only after that path is set.
            Directory.CreateDirectory(_dir);
            SystemDirectory.SetWorkingDirectoryPath(_dir);
            AppInfrastructure.Initialize(null);
        }

        public void Dispose()
        {
            // The infrastructure is abandoned before the directory goes; the recursive delete also
            // removes anything the tests left inside it.
            AppInfrastructure.Abandon();
            Directory.Delete(_dir, true);
        }
    }

    /// <summary>
    /// A marking file written by MarkFileWriter reads back through MarkFileReader.
    /// </summary>
    public class MarkFileTests : IClassFixture<InfrastructureFixture>
    {
        /// <summary>
        /// The using block closes the context even when the job throws, so an expected exception
        /// reaches the caller only after the context is gone.
        /// </summary>
        private static T UnderMachine<T>(Func<T> job)
        {
            // As the program edits a file: under the target machine's parameters, which groups and
            // the machine-info element read.
            using (new MachineParameterContext(MachineParameterProvider.GetInstance().GetSupportedMachines().First()))
            {
                return job();
            }
        }

        /// <summary>
        /// The values include negative offsets (-40, -2000), so the round trip covers signed fields
        /// as well as positive ones.
        /// </summary>
        private static MarkingFile CreateFile()
        {
            var file = new MarkingFile("job");
            file.AddDirect(new GeneralSetting(file) { XOffset = 120, YOffset = -40, RotateOffset = 15 });
            file.AddDirect(new FunctionCounterSetting(file) { ID = 1, InitialValue = 5, EndValue = 999, StepValue = 2 });
            file.AddDirect(new LaserBaseSetting(file) { LaserPower = 60, LineWidth = 3 });

            var group = new ObjectGroup { ID = 3, Name = "G3", PositionX = 1000, PositionY = -2000, OverWritingNumOfTimes = 2 };
            group.AddDirect(new TextObject { ID = 1, Name = "T1", Data = "LOT-A", CharHeight = 2500, PositionX = 300, Layout = TextLayout.Proportional2 });
            group.AddDirect(new QRCodeObject(BarcodeKind.QR) { ID = 2, Name = "Q2", Data = "https://example.invalid/42", PositionY = 700, QRMode = QRMode.Auto });
            file.AddDirect(group);
            return file;
        }

        private static byte[] Write(MarkingFile file)
        {
            using (var ms = new MemoryStream())
            {
                new MarkFileWriter().Write(file, ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void WrittenFileReadsBackWithSettingsGroupAndObjects()
        {
            // Both the writer and the reader run inside the same lambda, so they share one machine
            // context.
            var read = UnderMachine(() => new MarkFileReader().Read(new MemoryStream(Write(CreateFile()))));

            // The reader exposes the version as a string, so the spec constant is compared in its
            // string form.
            Assert.Equal(MarkFileSpec.FILE_VERSION.ToString(), read.Version);
            Assert.Equal(new[] { 120, -40, 15 }, new[] { read.General.XOffset, read.General.YOffset, read.General.RotateOffset });
            var counter = read.Settings.OfType<FunctionCounterSetting>().Single();
            Assert.Equal(new[] { 1, 5, 999, 2 }, new[] { counter.ID, counter.InitialValue, counter.EndValue, counter.StepValue });
            var laser = read.Settings.OfType<LaserBaseSetting>().Single();
            Assert.Equal(new[] { 60, 3 }, new[] { laser.LaserPower, laser.LineWidth });

            // Single also checks that exactly one group came back; objects are indexed 0 and 1 in
            // the order they were added.
            var group = read.ObjectGroups.Single();
            Assert.Equal(new object[] { 3, "G3", 1000, -2000, 2 }, new object[] { group.ID, group.Name, group.PositionX, group.PositionY, group.OverWritingNumOfTimes });
            var text = Assert.IsType<TextObject>(group.MarkingObjects[0]);
            Assert.Equal(new object[] { 1, "T1", "LOT-A", 2500, 300, TextLayout.Proportional2 }, new object[] { text.ID, text.Name, text.Data, text.CharHeight, text.PositionX, text.Layout });
            var qr = Assert.IsType<QRCodeObject>(group.MarkingObjects[1]);
            Assert.Equal(new object[] { 2, "Q2", "https://example.invalid/42", BarcodeKind.QR, 700, QRMode.Auto }, new object[] { qr.ID, qr.Name, qr.Data, qr.Kind, qr.PositionY, qr.QRMode });
        }

        [Fact]
        public void CommonFileReadsBackIntoTheRootFile()
        {
            // The common-settings writer and reader take a path rather than a stream, so this test
            // uses a uniquely named temporary file.
            var path = Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N"));
            try
            {
                var read = UnderMachine(() =>
                {
                    var root = new LmCore.MarkingData.RootFile(DateTime.Now, string.Empty);
                    root.AddDirect(new FunctionCounterSetting(root) { ID = 9, InitialValue = 3, EndValue = 50, StepValue = 4 });
                    new CommonFileWriter().Write(root, path);

                    // A second, empty root receives the read, so its counter can only have come
                    // from the file.
                    var target = new LmCore.MarkingData.RootFile(DateTime.Now, string.Empty);
                    new CommonFileReader().Read(target, path);
                    return target;
                });

                var counter = read.Settings.OfType<FunctionCounterSetting>().Single();
                Assert.Equal(new[] { 9, 3, 50, 4 }, new[] { counter.ID, counter.InitialValue, counter.EndValue, counter.StepValue });
            }
            finally
            {
                // The file is removed even when an assertion fails; File.Delete does not throw if
                // the file was never created.
                File.Delete(path);
            }
        }

        [Fact]
        public void TruncatedFileGivesEndOfStream()
        {
            var bytes = UnderMachine(() => Write(CreateFile()));
            // Dropping the last 16 bytes makes the reader run out of data it still expects.
            // Assert.Throws passes only for exactly EndOfStreamException, not for a subclass.
            var truncated = bytes.Take(bytes.Length - 16).ToArray();

            Assert.Throws<EndOfStreamException>(() => UnderMachine(() => new MarkFileReader().Read(new MemoryStream(truncated))));
        }

        [Fact]
        public void OtherFileTypeReadsAsNull()
        {
            var bytes = UnderMachine(() => Write(CreateFile()));
            bytes[4] = 0x01; // file type: common settings, not a marking file

            // This read runs outside UnderMachine; with no machine context open, the test still
            // expects null.
            Assert.Null(new MarkFileReader().Read(new MemoryStream(bytes)));
        }
    }
}
