/*
 * Declares an attached boolean property, HideClose, which reads as false until it is set.
 * GetHideClose and SetHideClose are the accessors that XAML and code go through.
 */
using System.Data;
using System.Windows;
using LmCore.MarkingData;

using Fluent;
using LmCore.Utility;
using Microsoft.Xaml.Behaviors;
using Livet;
using Livet.EventListeners.WeakEvents;
using Microsoft.Win32;

namespace ZenlaLix.WPF.AttachedProperties
{
    public class FluentWindowCommandsProperties
    {
        /// <summary>
        /// HideCloseプロパティのIDです。
        /// </summary>
        public static readonly DependencyProperty HideCloseProperty
            = DependencyProperty.RegisterAttached("HideClose", typeof(bool), typeof(FluentWindowCommandsProperties), new PropertyMetadata(false));

        /// <summary>
        /// The attribute only limits where designers offer the property, which is on Fluent
        /// WindowCommands. It does not stop code or XAML from setting it on other objects.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(WindowCommands))]
        public static bool GetHideClose(DependencyObject o)
        {
            return (bool)o.GetValue(HideCloseProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(WindowCommands))]
        public static void SetHideClose(DependencyObject o, bool value)
        {
            o.SetValue(HideCloseProperty, value);
        }
    }
}
