/*
 * Declares a generic property-change event whose handler receives typed
 * PropertyChangedExtendedEventArgs<T> rather than plain PropertyChangedEventArgs.
 */
namespace LmCore.Utility
{
    public delegate void PropertyChangedExtendedEventHandler<T>(object sender, PropertyChangedExtendedEventArgs<T> e);
    public interface INotifyPropertyChangedExtended<T>
    {
        event PropertyChangedExtendedEventHandler<T> PropertyChanged;
    }
}
