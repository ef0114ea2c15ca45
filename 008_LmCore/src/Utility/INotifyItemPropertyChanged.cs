/*
 * Declares one event carrying ItemPropertyChangedEventArgs for item property changes.
 */
namespace LmCore.Utility
{
    using System;

    public interface INotifyItemPropertyChanged
    {
        event EventHandler<ItemPropertyChangedEventArgs> ItemPropertyChanged;
    }
}
