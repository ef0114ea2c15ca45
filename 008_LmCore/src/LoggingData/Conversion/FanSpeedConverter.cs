/*
 * Multiplies a raw fan reading by five, so 600 becomes 3000.
 */
namespace LmCore.LoggingData.Conversion
{
    internal class FanSpeedConverter : IDeviceValueConverter<ushort, int>
    {
        public int Convert(ushort value) => value * 5;
    }
}
