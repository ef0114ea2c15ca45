/*
 * Converts a raw ushort or short acceleration reading to a double by multiplying it by 0.0039; any
 * other input type throws NotSupportedException.
 */
using System;

namespace LmCore.LoggingData.Conversion
{
    internal class AccelerationConverter<TInput> : IDeviceValueConverter<TInput, double>
    {
        public double Convert(TInput value)
        {
            object v = value!;

            switch (v)
            {
                case ushort unsignedValue:
                    return unsignedValue * 0.0039;

                case short signedValue:
                    return signedValue * 0.0039;
            }

            throw new NotSupportedException();
        }
    }
}
