// Stand-in for Fluent.Ribbon (compile-only; WPF does not run here): the backstage (the ribbon's
// application menu) with its tab control and tab items.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Fluent
{
    /// <summary>
    /// The ribbon's application menu; its content is shown while IsOpen is true.
    /// </summary>
    public class Backstage : ContentControl
    {
        /// <summary>IsOpen dependency property.</summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Backstage), new PropertyMetadata(false, OnIsOpenChanged));

        /// <summary>Raised when IsOpen changes.</summary>
        public event DependencyPropertyChangedEventHandler IsOpenChanged;

        /// <summary>Whether the backstage is open.</summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var backstage = (Backstage)d;
            backstage.IsOpenChanged?.Invoke(backstage, e);
        }
    }

    /// <summary>
    /// The tabs of a backstage.
    /// </summary>
    public class BackstageTabControl : Selector
    {
        /// <summary>The backstage holding this control, or null.</summary>
        public Backstage ParentBackstage
        {
            get
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(this);
                while (parent != null && !(parent is Backstage))
                {
                    parent = LogicalTreeHelper.GetParent(parent);
                }
                return (Backstage)parent;
            }
        }
    }

    /// <summary>
    /// One backstage tab.
    /// </summary>
    public class BackstageTabItem : HeaderedContentControl
    {
    }
}
