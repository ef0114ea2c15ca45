/*
 * Round-trips a marking file through the XML writer and reader, and checks which error type the
 * reader reports for three malformed inputs. A class fixture creates a unique temp working
 * directory, registers it and starts the shared infrastructure once for the test class. When the
 * class is done, the fixture abandons the infrastructure and deletes the folder; the tests write
 * their files into that folder. The round-trip test builds a file from a group of text, QR and
 * logo objects plus its settings, writes it, reads it back, writes the read copy again, and
 * compares values and both XML texts.
 */
using System;
using System.IO;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Parsers.Core;
using LmData.Properties;
using Xunit;

namespace LmCore.Xml.Tests
{
    /// <summary>
    /// The program's infrastructure (its shared editing services), set up as it is at start.
    /// </summary>
    public sealed class InfrastructureFixture : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each fixture's folder apart from those of other runs.
        /// </summary>
        public string WorkDir { get; } = Path.Combine(Path.GetTempPath(), "xmark-" + Guid.NewGuid().ToString("N"));

        public InfrastructureFixture()
        {
            Directory.CreateDirectory(WorkDir);
            SystemDirectory.SetWorkingDirectoryPath(WorkDir);
            AppInfrastructure.Initialize(null);
        }

        public void Dispose()
        {
            // Abandon runs before the folder is deleted, the reverse of the set-up order.
            AppInfrastructure.Abandon();
            Directory.Delete(WorkDir, true);
        }
    }

    public class XMarkFileTests : IClassFixture<InfrastructureFixture>
    {
        private readonly string _dir;

        public XMarkFileTests(InfrastructureFixture fixture) => _dir = fixture.WorkDir;

        [Fact]
        public void WrittenFileReadsBackWithSettingsTextBarcodeAndLogo()
        {
            // The XML format takes neither the LP-GS nor the LP-RC series.
            var machine = MachineParameterProvider.GetInstance().GetSupportedMachines()
                .First(m => !m.ModelNameForTools.StartsWith(Constants.Default.SeriesNameLpGs) && !m.ModelNameForTools.StartsWith(Constants.Default.SeriesNameLpRc));
            // The same checker goes to the barcode factory and to both writes, so every limit
            // comes from the one machine chosen.
            var funcLim = new FunctionLimitChecker { MachineParams = machine };
            var path = Path.Combine(_dir, "job.xml");
            var again = Path.Combine(_dir, "again.xml");
            MarkingFile read;
            // As the program makes a new file: under the target machine's parameters.
            using (new MachineParameterContext(machine))
            {
                var group = new ObjectGroup(ObjectGroupType.Basic);
                group.AddDirect(new StepRepeatSetting(group));
                group.AddDirect(new TextObject { Data = "LOT-42", PositionX = 1500 });
                var qr = BarcodeObjectHelper.CreateNewObject(BarcodeKind.QR, null, funcLim);
                qr.Data = "HELLO";
                group.AddDirect(qr);
                group.AddDirect(new LogoObject { PositionY = -2500 });

                var file = new MarkingFile("JOB1") { LaserGroup = machine.LaserGroup };
                file.AddDirect(group);
                file.AddDirect(new LaserBaseSetting(file));
                file.AddDirect(new ExternalOffsetSetting(file));
                file.AddDirect(new GeneralSetting(file));
                file.AddDirect(new FunctionRankSetting(file));
                file.AddDirect(new FlyingSetting(file));
                file.AddDirect(new FinderSetting(file));
                file.AddDirect(new FunctionCounterSetting(file) { InitialValue = 5, EndValue = 50, StepValue = 5 });

                new XMarkFileWriter().Write(path, new XMarkFileWriteContext { MarkFile = file, FuncLimChecker = funcLim });
                // Reading and the second write stay inside the machine context, under the same
                // parameters as the first write.
                read = new XMarkFileReader().Read(path, new XMarkFileReadContext());
                new XMarkFileWriter().Write(again, new XMarkFileWriteContext { MarkFile = read, FuncLimChecker = funcLim });
            }

            Assert.Equal("JOB1", read.Name);
            // Only one counter was added, so FindCounters(false) must return exactly that one with
            // its values 5, 50 and 5.
            var counter = Assert.Single(read.FindCounters(false));
            Assert.Equal((5, 50, 5), (counter.InitialValue, counter.EndValue, counter.StepValue));
            // Objects are checked by index, so the group's insertion order of text, QR and logo
            // must survive the round trip, and the step repeat setting added first must not appear
            // before them.
            var objects = read.FindObjects().ToList();
            var text = Assert.IsType<TextObject>(objects[0]);
            Assert.Equal(("LOT-42", 1500), (text.Data, text.PositionX));
            var barcode = Assert.IsType<QRCodeObject>(objects[1]);
            Assert.Equal((BarcodeKind.QR, "HELLO"), (barcode.Kind, barcode.Data));
            Assert.Equal(-2500, Assert.IsType<LogoObject>(objects[2]).PositionY);
            // Every value written comes back: the file read writes the same XML again.
            Assert.Equal(File.ReadAllText(path), File.ReadAllText(again));
        }

        /// <summary>
        /// Each case pairs a file content with the error the reader must report: XML cut off inside
        /// an element, a root element of another name, and the expected root with nothing in it.
        /// </summary>
        [Theory]
        [InlineData("<LaserMarkerFile fileVer=\"1.0\"><FileHeader>", XMarkDataParseError.InvalidFormat)]
        [InlineData("<OtherFile />", XMarkDataParseError.UnknownData)]
        [InlineData("<LaserMarkerFile />", XMarkDataParseError.MissingRequiredData)]
        public void MalformedFileGivesTheReadersError(string content, XMarkDataParseError expected)
        {
            var path = Path.Combine(_dir, "bad.xml");
            File.WriteAllText(path, content);

            // Read must throw rather than return a file; ErrorType tells the three cases apart.
            var e = Assert.Throws<XMarkFileReadException>(() => new XMarkFileReader().Read(path, new XMarkFileReadContext()));

            Assert.Equal(expected, e.ErrorType);
        }
    }
}
