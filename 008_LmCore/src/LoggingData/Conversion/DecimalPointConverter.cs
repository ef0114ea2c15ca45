/*
 * Moves the decimal point of a raw short or uint reading by dividing it by 10 raised to the
 * position given at construction. With position 1, a raw 253 becomes 25.3. Any other input type
 * throws NotSupportedException.
 */
using System;

namespace LmCore.LoggingData.Conversion
{
    internal class DecimalPointConverter<TInput> : IDeviceValueConverter<TInput, double>
    {
        private readonly int _pointPos;

        public DecimalPointConverter(int pointPos)
        {
            _pointPos = pointPos;
        }

        public double Convert(TInput value)
        {
            object v = value!;

            switch (v)
            {
                case short signedValue:
                    return signedValue / Math.Pow(10, _pointPos);

                case uint unsignedValue:
                    return unsignedValue / Math.Pow(10, _pointPos);
            }

            throw new NotSupportedException();
        }
    }
}
