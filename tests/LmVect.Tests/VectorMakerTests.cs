using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using Xunit;

namespace LmVect.Tests
{
    /// <summary>
    /// The program's infrastructure (its shared editing services), set up as it is at start.
    /// </summary>
    public sealed class InfrastructureFixture : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lmvect-" + Guid.NewGuid().ToString("N"));

        public InfrastructureFixture()
        {
            Directory.CreateDirectory(_dir);
            SystemDirectory.SetWorkingDirectoryPath(_dir);
            AppInfrastructure.Initialize(null);
            // As the program edits: under a machine's parameters, which text and barcodes read.
            _machine = new MachineParameterContext(MachineParameterProvider.GetInstance().GetSupportedMachines().First());
        }

        private readonly IDisposable _machine;

        public void Dispose()
        {
            _machine.Dispose();
            AppInfrastructure.Abandon();
            Directory.Delete(_dir, true);
        }
    }

    /// <summary>
    /// The classes that need the infrastructure share one, since they would otherwise run in
    /// parallel and abandon it under each other.
    /// </summary>
    [CollectionDefinition("Infrastructure")]
    public class InfrastructureCollection : ICollectionFixture<InfrastructureFixture>
    {
    }

    /// <summary>
    /// Vectors made through VectorMaker2D, as VectorHelper.MakeVector(target, fontBytes) makes them,
    /// reaching the VecLib stand-in.
    /// </summary>
    [Collection("Infrastructure")]
    public class VectorMakerTests
    {
        /// <summary>A font in the format of LmVect.LogoConv.FonFile holding the given characters.</summary>
        private static byte[] Font(params char[] chars)
        {
            var bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes((uint)(8 + 4 * chars.Length)));
            bytes.AddRange(BitConverter.GetBytes((uint)chars.Length));
            foreach (var c in chars) bytes.AddRange(BitConverter.GetBytes((uint)c));
            return bytes.ToArray();
        }

        /// <summary>The parameter as the factory starts it, with the decode limit it sets.</summary>
        private static VecLibParameter Param() =>
            new VecLibParameter { DecodeFuncCharMax = LmData.Properties.Constants.Default.DecodeFuncCharMaxV2 };

        private static IEnumerable<TVPoint> Points(TVVector[] vector) =>
            vector.SelectMany(v => new[] { v.data.line.p0, v.data.line.p1 });

        [Fact]
        public void TextVectorsLieInsideTheTextArea()
        {
            var fonts = new IndexedFontBytes();
            fonts.SetItem(0, Font('A', 'B'));
            var text = new TextObject
            {
                Data = "AB", Font = 0, Layout = TextLayout.Fixed,
                PositionX = 10000, PositionY = 20000, CharHeight = 3000, CharWidth = 2000, CharInterval = 2500,
            };

            new VectorMaker2D(fonts).MakeVector(text, Param(), out var vector, out var vnum);

            // One outline per character; the block is 2500 + 2000 wide and 3000 high.
            Assert.Equal(8u, vnum);
            Assert.All(Points(vector), p =>
            {
                Assert.InRange(p.x, 10000 - 4500, 10000 + 4500);
                Assert.InRange(p.y, 20000 - 3000, 20000 + 3000);
            });
        }

        [Fact]
        public void TextWithoutItsFontGivesNoVector()
        {
            var text = new TextObject { Data = "AB", Font = 1, Layout = TextLayout.Fixed, CharHeight = 3000, CharWidth = 2000 };

            new VectorMaker2D(new IndexedFontBytes()).MakeVector(text, Param(), out var vector, out var vnum);

            // VEC_ERR_FONT_NOT_REGISTERED is recorded on the object and leaves an empty vector.
            Assert.Empty(vector);
        }

        [Fact]
        public void ProportionalTrueTypeWidthFollowsTheGlyphs()
        {
            TrueTypeObject Text(string data) => new TrueTypeObject
            {
                Data = data, FontFamilyName = "DejaVu Sans", Layout = TrueTypeLayout.Proportional,
                CharHeight = 2000, CharWidth = 2000, CharInterval = 0,
            };

            // Each glyph advances by its own width, so wide letters make wider text.
            Assert.True(TrueTypeVecHelper.GetStraightTextWidth(Text("WW")) > TrueTypeVecHelper.GetStraightTextWidth(Text("ii")));
        }

        [Fact]
        public void BarcodeVectorsLieInsideTheSymbol()
        {
            var fonts = new IndexedFontBytes();
            fonts.SetItem(0, Font('0'));
            var barcode = new DataMatrixObject(BarcodeKind.DataMatrix) { Data = "LOT12345", PositionX = -5000, PositionY = 4000, ModulePitchH = 500, ModulePitchV = 500 };
            var param = Param();

            new VectorMaker2D(fonts).MakeVector(barcode, param, out var vector, out var vnum);

            var objStruct = default(TVObject);
            StructPacking.Repack(ref objStruct, barcode, param.MarkingAreaSize);
            VectorEngine.GetBarcodeSize(ref objStruct, out _, out _, out int width, out int height);
            Assert.True(vnum > 0);
            Assert.All(Points(vector), p =>
            {
                Assert.InRange(p.x, -5000 - width / 2, -5000 + width / 2);
                Assert.InRange(p.y, 4000 - height / 2, 4000 + height / 2);
            });
        }
    }
}
