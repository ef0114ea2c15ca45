/*
 * Converts small hand-written legacy marking files and checks the resulting MarkingFile. The
 * fixture creates a temporary working directory, initializes the infrastructure and exposes the
 * directory, where Write saves each input. Convert opens a machine context for the first
 * selectable target and fills a FileConversionContext with the file's INI values and the source
 * model's parameters. It then runs the Zlm or Nlm converter inside one log session. The tests
 * check the lookup text row, barcode data, point-radiation timing, spot mode and step-repeat fine
 * adjustment.
 */
using System;
using System.IO;
using System.Linq;
using LmCore.Conversion.Nlm;
using LmCore.Conversion.Nlm.Internals.SectionConverters;
using LmCore.Conversion.Utilities;
using LmCore.Conversion.Zlm;
using LmCore.Conversion.Zlm.Internals.SectionConverters;
using LmCore.MarkingData;
using LmCore.Utility;
using Xunit;

namespace LmCore.Conversion.Tests
{
    /// <summary>
    /// The program's infrastructure (its shared editing services), set up as it is at start.
    /// </summary>
    public sealed class InfrastructureFixture : IDisposable
    {
        /// <summary>
        /// This is public so the test class can place its input files in the same working
        /// directory.
        /// </summary>
        public string WorkDir { get; } = Path.Combine(Path.GetTempPath(), "legacytest-" + Guid.NewGuid().ToString("N"));

        public InfrastructureFixture()
        {
            Directory.CreateDirectory(WorkDir);
            SystemDirectory.SetWorkingDirectoryPath(WorkDir);
            AppInfrastructure.Initialize(null);
        }

        public void Dispose()
        {
            AppInfrastructure.Abandon();
            Directory.Delete(WorkDir, true);
        }
    }

    /// <summary>
    /// Converts hand-made legacy marking files the way LmCore's CompatibleMarkingFileReader does:
    /// under the target's parameters, with the source model's parameters, the file read as INI
    /// values and one log session around Read.
    /// </summary>
    public class CompatibleMarkingFileTests : IClassFixture<InfrastructureFixture>
    {
        private readonly string _dir;

        public CompatibleMarkingFileTests(InfrastructureFixture fixture) => _dir = fixture.WorkDir;

        private string Write(string name, string text)
        {
            var path = Path.Combine(_dir, name);
            // The inputs are written in the tests with "\n"; each one is saved with "\r\n" line
            // endings.
            File.WriteAllText(path, text.Replace("\n", "\r\n"));
            return path;
        }

        private static MarkingFile Convert(string path, string sourceModelName, CompatibleMachineParameters machineInfoList, CompatibleMarkingFileConverter converter)
        {
            // The first selectable machine is the target. The using declaration keeps its context
            // open until Convert returns, after the log session has ended.
            var target = MachineParameterProvider.GetInstance().GetSelectableMachines().First();
            using var machine = new MachineParameterContext(target);
            // The input is read once into INI values. The source parameters come from the supplied
            // list for the model named in the file, and the target root file is created fresh for
            // each conversion.
            var context = new FileConversionContext
            {
                InputData = IniFileReaderEx.ReadAllValues(path),
                TargetMachineParameters = target,
                Logger2 = FileConversionLogger.GetInstance(),
                Validator = new CompatibleFileValidator(),
                TargetRootFile = new RootFile(DateTime.Now, target.ModelName),
                SourceMachineParameters = machineInfoList.GetParameters(sourceModelName),
                WorkingDir = string.Empty,
            };
            // The session ends in finally, so a failing Read still closes it before the exception
            // propagates.
            var session = context.Logger2.BeginLogSession();
            try
            {
                return converter.Read(context);
            }
            finally
            {
                context.Logger2.EndLogSession(session);
            }
        }

        private static void AssertTextAndBarcode(MarkingFile file, string name, string text, string barcodeData)
        {
            Assert.Equal(name, file.Name);
            // Objects from all groups are flattened. Each file is expected to hold exactly one
            // lookup text and one ITF barcode.
            var objects = file.ObjectGroups.SelectMany(g => g.MarkingObjects).ToList();
            var textObject = Assert.Single(objects.OfType<LookupTextObject>());
            // The text object holds only a start row index; its text comes from the lookup-list
            // row with that ID.
            var row = file.LookupListSetting.ListItems.Single(i => i.ID == textObject.StartRowIndex);
            Assert.Equal(text, row.Data);
            var barcode = Assert.Single(objects.OfType<ITFCodeObject>());
            Assert.Equal(barcodeData, barcode.Data);
        }

        [Fact]
        public void ZlmFile_ConvertsTextBarcodePointRadiationAndLaser()
        {
            var path = Write("SAMPLE.rld",
                "[Model]\nName=LP-Z130\n[Set]\nComment=ZLMFILE\n[String]\n0=ABC\n[M0]\nSt=0\nE=0\n[BAR0]\nM=0\nL0=123456\n[PointRad0]\nL0=100,200,5000,10\n[Laser]\nSM_M=4\n");
            // The model name read from the file chooses which source parameters Convert uses.
            var model = ZlmModelSectionConverter.GetNameFromFile(path);

            var file = Convert(path, model, LmuMachineParameters.GetInstance(), ZlmFileConverter.GetInstance());

            AssertTextAndBarcode(file, "ZLMFILE", "ABC", "123456");
            // ZLM times are microseconds; tap delay control (SM_M=4) is converted to None.
            var element = file.FindObjects().OfType<PointRadiationObject>().Single().Elements.Single(e => e.IsEnabled);
            // The file gives 5000 as the time. It must arrive as 5000 with the unit set to
            // microseconds, so no rescaling happens.
            Assert.Equal((RadiationTimeUnitOptions.Microseconds, 5000), (element.TimeUnit, element.RadiationTime));
            Assert.Equal(SpotUniformityMode.None, file.LaserBaseSetting.SpotAveMode);
        }

        [Fact]
        public void NlmFile_ConvertsTextAndBarcode()
        {
            var path = Write("SAMPLE.lmj",
                "[Model]\nName=LP-430\n[Set]\nComment=NLMFILE\n[String]\n0=XYZ\n[M0]\nSt=0\nE=0\n[BAR0]\nM=0\nL0=654321\n");
            var model = NlmModelSectionConverter.GetNameFromFile(path);

            var file = Convert(path, model, LmdauMachineParameters.GetInstance(), NlmFileConverter.GetInstance());

            AssertTextAndBarcode(file, "NLMFILE", "XYZ", "654321");
        }

        [Fact]
        public void NlmFile_StepAdjustLineWithAngleButNoPower_Converts()
        {
            // The Matrix line "0=1,1,1,100,200,45" gives X, Y and an angle but no power value, and
            // the conversion must still succeed.
            var path = Write("GRID.lmj",
                "[Model]\nName=LP-430\n[Set]\nComment=GRID\n[String]\n0=XYZ\n[M0]\nSt=0\nE=0\n[Matrix]\nM=16\nL=2\nC=2\n0=1,1,1,100,200,45\n");

            var file = Convert(path, NlmModelSectionConverter.GetNameFromFile(path), LmdauMachineParameters.GetInstance(), NlmFileConverter.GetInstance());

            // Step-repeat settings from every group are searched; exactly one is expected, with
            // exactly one fine-adjustment entry.
            var adjust = file.ObjectGroups.SelectMany(g => g.Settings.OfType<StepRepeatSetting>()).Single().FineAdjustment.Single();
            // X and Y stay at 100 and 200, while the angle 45 becomes 450, ten times the file
            // value.
            Assert.Equal((100, 200, 450), (adjust.X, adjust.Y, adjust.Angle));
        }
    }
}
