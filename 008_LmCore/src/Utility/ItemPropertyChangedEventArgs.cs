/*
 * Extends PropertyChangedEventArgs so that, besides the property name, handlers also receive the
 * object whose property changed.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    public class ItemPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        private readonly object _item;

        public ItemPropertyChangedEventArgs(object item, string propertyName) : base(propertyName)
        {
            _item = item;
        }

        public object Item => _item;
    }
}
