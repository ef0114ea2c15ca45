using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LmCore.MarkingData;
using LmVect.LogoConv;
using Xunit;

namespace LmVect.Tests
{
    /// <summary>
    /// Where TrueTypeVecGenerator places the glyphs of a TTD file (Y grows upward there).
    /// </summary>
    [Collection("Infrastructure")]
    public class TrueTypeVecGeneratorTests
    {
        /// <summary>The points of the TTD file made from the given placement.</summary>
        private static List<(int X, int Y)> Points(string text, TrueTypeShape shape, TrueTypeHOrigin hOrigin,
            TrueTypeVOrigin vOrigin, TrueTypeLayout layout)
        {
            string path = Path.GetTempFileName();
            try
            {
                using (var generator = new TrueTypeVecGenerator())
                using (var param = new TrueTypeParameters(text, "DejaVu Sans", 0, 0, 0, 2000, 2000, 2000, 0, 3000,
                    20000, 0, 0, 0, 0, shape, hOrigin, vOrigin, layout, false, false, false, false, false,
                    TrueTypeHatchingDirection.LeftToRight))
                {
                    generator.GenerateTtdFile(path, param, new TrueTypeObject { Data = text, FontFamilyName = "DejaVu Sans" });
                }
                // The header's vec24 start and count follow the 0x28 reserved bytes; each point is a
                // 24-bit X, a 24-bit Y and an info byte.
                byte[] bytes = File.ReadAllBytes(path);
                int start = 0x28 + BitConverter.ToInt32(bytes, 0x28 + 16);
                int count = BitConverter.ToInt32(bytes, 0x28 + 20);
                int Int24(int at) => (bytes[at] | bytes[at + 1] << 8 | bytes[at + 2] << 16) << 8 >> 8;
                return Enumerable.Range(0, count).Select(i => (Int24(start + 7 * i), Int24(start + 7 * i + 3))).ToList();
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StraightTextHangsBelowATopOriginAndStandsOnABottomOrigin()
        {
            var top = Points("H", TrueTypeShape.StraightHorizontal, TrueTypeHOrigin.Left, TrueTypeVOrigin.Top, TrueTypeLayout.Fixed);
            var bottom = Points("H", TrueTypeShape.StraightHorizontal, TrueTypeHOrigin.Left, TrueTypeVOrigin.Bottom, TrueTypeLayout.Fixed);

            Assert.NotEmpty(top);
            Assert.All(top, p => Assert.InRange(p.Y, -2000, 0));
            Assert.All(bottom, p => Assert.InRange(p.Y, 0, 2000));
        }

        [Theory]
        [InlineData(TrueTypeHOrigin.Center)]
        [InlineData(TrueTypeHOrigin.Right)]
        public void LoneProportionalGlyphOnAnArcStaysOnTheStartAngle(TrueTypeHOrigin hOrigin)
        {
            // At angle 0 the glyph stands on the +X side of the centre, centred on the X axis.
            var points = Points("H", TrueTypeShape.ArcOutward, hOrigin, TrueTypeVOrigin.FirstLine, TrueTypeLayout.Proportional);

            Assert.NotEmpty(points);
            Assert.InRange(points.Max(p => p.Y) + points.Min(p => p.Y), -50, 50);
        }
    }
}
