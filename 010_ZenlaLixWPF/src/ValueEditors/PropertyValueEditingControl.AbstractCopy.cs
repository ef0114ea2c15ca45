/*
 * Generic form of PropertyValueEditingControl that gives typed access to the wrapped control.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.ValueEditors
{
    public abstract class PropertyValueEditingControl<TTargetElement> : PropertyValueEditingControl, IControlTemplate
        where TTargetElement : Control
    {
        protected PropertyValueEditingControl() : base()
        {
        }

        /// <summary>
        /// Only derived classes can set it. It stays null until they do, which is why callers check
        /// it for null.
        /// </summary>
        public TTargetElement Element { get; protected set; }
    }
}
