/*
 * Hands out converters that turn raw device readings into values for logging. Temperature, system
 * voltage, Galbano voltage, laser current and fan speed converters are built on first request and
 * cached in static fields; decimal-point, acceleration and laser voltage converters are created
 * anew on each call, the last one chosen by model name. The linear converters scale a raw value
 * against 4095, while temperature is interpolated over a fixed table.
 */
namespace LmCore.LoggingData.Conversion
{
    internal class DeviceValueConverterFactory
    {
        #region Bridge Value Conversion

        private static IDeviceValueConverter<uint, double> _temperatureConverter;
        private static IDeviceValueConverter<uint, double> _systemVoltageConverter;
        private static IDeviceValueConverter<ushort, double> _galbanoVoltageConverter;
        private static IDeviceValueConverter<uint, double> _laserCurrentConverter;
        private static IDeviceValueConverter<ushort, int> _fanSpeedConverter;

        /// <summary>
        /// Cached converters are shared by all callers; each shown converter only reads settings
        /// fixed at construction.
        /// </summary>
        internal static IDeviceValueConverter<uint, double> GetTemperatureConverter()
            => _temperatureConverter ?? (_temperatureConverter = CreateTemperatureConverter());

        internal static IDeviceValueConverter<TInput, double> GetDecimalPointConverter<TInput>(int pointPos)
            => new DecimalPointConverter<TInput>(pointPos);

        internal static IDeviceValueConverter<uint, double> GetSystemVoltageConverter()
            => _systemVoltageConverter ?? (_systemVoltageConverter = CreateSystemVoltageConverter());

        internal static IDeviceValueConverter<ushort, double> GetGalbanoVoltageConverter()
            => _galbanoVoltageConverter ?? (_galbanoVoltageConverter = CreateGalbanoVoltageConverter());

        internal static IDeviceValueConverter<ushort, double> GetLaserVoltageConverter(string modelName)
            => CreateLaserVoltageConverter(modelName);

        internal static IDeviceValueConverter<uint, double> GetLaserCurrentConverter()
            => _laserCurrentConverter ?? (_laserCurrentConverter = CreateLaserCurrentConverter());

        internal static IDeviceValueConverter<ushort, int> GetFanSpeedConverter()
            => _fanSpeedConverter ?? (_fanSpeedConverter = new FanSpeedConverter());

        internal static IDeviceValueConverter<TInput, double> GetAccelerationConverter<TInput>()
            => new AccelerationConverter<TInput>();

        #endregion


        #region Implementation

        private static IDeviceValueConverter<uint, double> CreateTemperatureConverter()
        {
            // Each pair maps a raw reading to a converted value, with raw values rising strictly
            // as TableBasedConverter's interval search needs; raw 1039 gives 0 and raw 1826 gives
            // 20.
            return new TableBasedConverter(table: new (int, double)[]
            {
                (712,  -10), (742,  -9), (772,  -8), (803,  -7), (835,  -6)
                , (867,  -5), (900,  -4), (934,  -3), (969,  -2), (1004, -1)
                , (1039, 0), (1075, 1), (1112, 2), (1149, 3), (1187, 4)
                , (1225, 5), (1263, 6), (1302, 7), (1341, 8), (1381, 9)
                , (1421, 10), (1461, 11), (1501, 12), (1542, 13), (1582, 14)
                , (1623, 15), (1664, 16), (1704, 17), (1745, 18), (1786, 19)
                , (1826, 20), (1867, 21), (1907, 22), (1948, 23), (1988, 24)
                , (2028, 25), (2067, 26), (2107, 27), (2146, 28), (2184, 29)
                , (2223, 30), (2261, 31), (2298, 32), (2335, 33), (2372, 34)
                , (2408, 35), (2444, 36), (2479, 37), (2514, 38), (2548, 39)
                , (2582, 40), (2616, 41), (2648, 42), (2681, 43), (2712, 44)
                , (2743, 45), (2774, 46), (2804, 47), (2833, 48), (2862, 49)
                , (2891, 50), (2918, 51), (2946, 52), (2972, 53), (2999, 54)
                , (3024, 55), (3049, 56), (3074, 57), (3098, 58), (3121, 59)
                , (3144, 60), (3167, 61), (3188, 62), (3210, 63), (3231, 64)
                , (3251, 65), (3271, 66), (3291, 67), (3310, 68), (3328, 69)
                , (3346, 70), (3364, 71)
            });
        }

        private static IDeviceValueConverter<uint, double> CreateSystemVoltageConverter()
        {
            // Raw 0 gives 0 and raw 4095 gives 30.8, so raw 2048 gives about 15.4.
            return new LinearConverter<uint>(4095, 30.8, 0);
        }

        private static IDeviceValueConverter<ushort, double> CreateGalbanoVoltageConverter()
        {
            // The offset shifts the range to run from -30 at raw 0 up to 28.7 at raw 4095.
            return new LinearConverter<ushort>(4095, 58.7, -30);
        }

        private static IDeviceValueConverter<ushort, double> CreateLaserVoltageConverter(string modelName)
        {
            // Null or empty names are rejected before the prefix checks.
            Utility.ThrowIf.NullOrEmpty(modelName, nameof(modelName));

            // Prefixes are tested in order, so a name matching the first series gets 28.85 at raw
            // 4095 and one matching the second gets 52.8; any other name throws
            // NotSupportedException.
            if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpZv))
            {
                return new LinearConverter<ushort>(4095, 28.85, 0);
            }

            if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpRh))
            {
                return new LinearConverter<ushort>(4095, 52.8, 0);
            }

            throw new System.NotSupportedException("model name is incorrect.");
        }

        private static IDeviceValueConverter<uint, double> CreateLaserCurrentConverter()
        {
            // Raw 4095 gives 20.58, and raw 2048 gives about 10.29.
            return new LinearConverter<uint>(4095, 20.58, 0);
        }

        #endregion
    }
}
