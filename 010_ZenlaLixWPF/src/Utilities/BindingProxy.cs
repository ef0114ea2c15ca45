/*
 * Lets bindings reach a data context from outside the element tree: declared as a Freezable
 * resource, its Data property can be bound and then read back through that resource.
 */
using System.Windows;

namespace ZenlaLix.WPF.Utilities
{
    // Window.DataContextがそのまま使えない場合に使う場合があります。
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy), new PropertyMetadata(null));

        public BindingProxy()
        {
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Freezable requires this factory; cloning creates an empty proxy and then copies Data
        /// into it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
