/*
 * Abstract base for combo-box editing controls. The value is bound to SelectedValue, and
 * subclasses fill the item list from a property's type descriptor context. GetStandardValues gives
 * them the converter's standard values when it offers them.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit;
using System.ComponentModel;
using System.Collections;

namespace ZenlaLix.WPF.ValueEditors
{
    public abstract class ComboBoxEditingControlBase : PropertyValueEditingControl<ComboBox>
    {
        protected ComboBoxEditingControlBase()
        {
            // The edited value follows the combo's SelectedValue.
            this.TargetProperty = Selector.SelectedValueProperty;
        }

        public IEnumerable ItemsSource
        {
            get => this.Element?.ItemsSource;

            // Setting items before Element exists does nothing, and the getter then returns null.
            protected set
            {
                if (this.Element != null)
                {
                    this.Element.ItemsSource = value;
                }
            }
        }

        public abstract void UpdateItemsSource(ITypeDescriptorContext context);

        /// <summary>
        /// Returns null when the converter is null or does not support standard values for this
        /// context.
        /// </summary>
        protected System.Collections.ICollection GetStandardValues(
            TypeConverter typeConverter,
            ITypeDescriptorContext context)
        {
            if (typeConverter?.GetStandardValuesSupported(context) == true)
            {
                return typeConverter?.GetStandardValues(context);
            }

            return null;
        }
    }
}
