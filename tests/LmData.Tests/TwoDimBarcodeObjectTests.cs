using System.Runtime.Serialization;
using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// The quiet zone fill pitch divides the module pitch by the fill line count.
    /// </summary>
    public class TwoDimBarcodeObjectTests
    {
        [Fact]
        public void QuietZoneFillPitchRoundsAHalfUpAsTheModuleFillPitchDoes()
        {
            // Built as deserialization builds it, without the machine parameters of a session.
            var code = (DataMatrixObject)FormatterServices.GetUninitializedObject(typeof(DataMatrixObject));
            code.ModulePitchH = 25;
            code.ModulePitchV = 25;
            code.QuietZoneModuleFillLines = 2;

            Assert.Equal(13, code.QuietZoneFillPitchHorizontal);
            Assert.Equal(13, code.QuietZoneFillPitchVertical);
        }
    }
}
