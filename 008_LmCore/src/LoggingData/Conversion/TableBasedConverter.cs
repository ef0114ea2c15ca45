/*
 * Converts a raw reading by linear interpolation between the neighbouring rows of a table sorted
 * by raw value, clamping to the first and last converted values outside the table.
 */
namespace LmCore.LoggingData.Conversion
{
    internal class TableBasedConverter : IDeviceValueConverter<uint, double>
    {
        private readonly (int RawValue, double ConvertedValue)[] _table;

        internal TableBasedConverter((int, double)[] table)
        {
            _table = table;
        }

        public double Convert(uint value)
        {
            var min = _table[0].RawValue;
            var minValue = _table[0].ConvertedValue;
            if (value < min)
            {
                return minValue;
            }

            for (int i = 0; i < (_table.Length - 1); i++)
            {
                var prev = _table[i].RawValue;
                var prevValue = _table[i].ConvertedValue;

                var nxt = _table[i + 1].RawValue;
                var nxtValue = _table[i + 1].ConvertedValue;

                // With the temperature table, raw 1050 lies in [1039, 1075), so 0 + (1 / 36) * 11
                // ≈ 0.306, rounded away from zero to 0.3. A raw value equal to the last row's raw
                // value matches no interval and falls through to that row's converted value.
                if (prev <= value && value < nxt)
                {
                    var slope = (nxtValue - prevValue) / (nxt - prev);
                    var result = prevValue + (slope * (value - prev));
                    return System.Math.Round(result, 1, System.MidpointRounding.AwayFromZero);
                }
            }

            return _table[_table.Length - 1].ConvertedValue;
        }
    }
}
