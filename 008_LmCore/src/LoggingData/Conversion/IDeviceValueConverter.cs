/*
 * Contract for converting one device value type into another.
 */
namespace LmCore.LoggingData.Conversion {
    interface IDeviceValueConverter<TInput, TOutput> {
        TOutput Convert(TInput value);
    }
}
