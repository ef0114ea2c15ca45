using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml;
using LmCore.Xml.Parsers.Core;
using Xunit;

namespace LmCore.Xml.Tests
{
    public class XMarkFileTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "xmark-" + Guid.NewGuid().ToString("N"));
        private readonly MachineParameters _machine;
        private readonly FunctionLimitChecker _funcLim;

        public XMarkFileTests()
        {
            Directory.CreateDirectory(_dir);
            // The program's own service registration, as LmUtil and the editor start it.
            RuntimeHelpers.RunClassConstructor(typeof(CommonFeatures).TypeHandle);
            _machine = MachineParameterProvider.GetInstance().GetSupportedMachines().First();
            ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetContext()
                .CurrentMachineModelName = _machine.ModelName;
            _funcLim = new FunctionLimitChecker { MachineParams = _machine, HostVersionText = string.Empty };
        }

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void WrittenFileReadsBackWithSettingsTextBarcodeAndLogo()
        {
            var file = new MarkingFile("JOB1") { LaserGroup = _machine.LaserGroup };
            file.AddDirect(new LaserBaseSetting(file, _funcLim));
            file.AddDirect(new GeneralSetting(file));
            file.AddDirect(new FlyingSetting(file));
            file.AddDirect(new FunctionCounterSetting(file) { ID = 1, InitialValue = 5, EndValue = 50, StepValue = 5 });

            var group = new ObjectGroup(ObjectGroupType.Basic) { ID = 1 };
            group.AddDirect(new StepRepeatSetting(group));
            group.AddDirect(new TextObject { ID = 1, Data = "LOT-42", PositionX = 1500 });
            var qr = BarcodeObjectHelper.CreateNewObject(BarcodeKind.QR, null, _funcLim);
            qr.ID = 2;
            qr.Data = "HELLO";
            group.AddDirect(qr);
            group.AddDirect(new LogoObject { ID = 3, PositionY = -2500 });
            file.AddDirect(group);

            var path = Path.Combine(_dir, "job.xml");
            new XMarkFileWriter().Write(path, new XMarkFileWriteContext { MarkFile = file, FuncLimChecker = _funcLim });
            var read = new XMarkFileReader().Read(path, new XMarkFileReadContext());

            Assert.Equal("JOB1", read.Name);
            var counter = Assert.Single(read.FindCounters(false));
            Assert.Equal((5, 50, 5), (counter.InitialValue, counter.EndValue, counter.StepValue));
            var objects = read.FindGroups(g => g.ID == 1).Single().FindObjects<MarkingObjectBase>().OrderBy(o => o.ID).ToList();
            var text = Assert.IsType<TextObject>(objects[0]);
            Assert.Equal(("LOT-42", 1500), (text.Data, text.PositionX));
            var barcode = Assert.IsType<QRCodeObject>(objects[1]);
            Assert.Equal((BarcodeKind.QR, "HELLO"), (barcode.Kind, barcode.Data));
            Assert.Equal(-2500, Assert.IsType<LogoObject>(objects[2]).PositionY);
        }

        [Theory]
        [InlineData("<LaserMarkerFile fileVer=\"1.0\"><FileHeader>", XMarkDataParseError.InvalidFormat)]
        [InlineData("<OtherFile />", XMarkDataParseError.UnknownData)]
        [InlineData("<LaserMarkerFile />", XMarkDataParseError.MissingRequiredData)]
        public void MalformedFileGivesTheReadersError(string content, XMarkDataParseError expected)
        {
            var path = Path.Combine(_dir, "bad.xml");
            File.WriteAllText(path, content);

            var e = Assert.Throws<XMarkFileReadException>(() => new XMarkFileReader().Read(path, new XMarkFileReadContext()));

            Assert.Equal(expected, e.ErrorType);
        }
    }
}
