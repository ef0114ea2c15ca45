using System;
using LmConv.Common;
using LmConv.MarkFile.ElementConverters;
using LmCore.MarkingData;
using Xunit;

namespace LmConv.Tests
{
    /// <summary>
    /// A 2D-code pattern element written with negative offsets (the offsets range from -1000 to 1000).
    /// </summary>
    public class BarcodePatternParamConverterTests
    {
        [Fact]
        public void NegativePulseOffsetIsStoredLikeThePowerOffset()
        {
            var setting = new TwoDimCodePatternSetting(null, true, 1) { LaserPowerOffset = -10, PulseCycleOffset = -10 };
            var buffer = new ExtendableBuffer();
            int position = 0, count = 0;

            new BarcodePatternParamConverter().Write(buffer, ref position, ref count, 2, 1, setting);

            // The element ends with power, speed, pulse, repeat and a reserved field, two bytes each.
            var power = BitConverter.ToUInt16(buffer.Buffer, position - 10);
            var pulse = BitConverter.ToUInt16(buffer.Buffer, position - 6);
            Assert.Equal(power, pulse);
        }
    }
}
