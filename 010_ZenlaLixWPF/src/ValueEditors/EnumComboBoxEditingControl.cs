/*
 * Combo editing control for enum properties. It lists the converter's standard values when there
 * are any, and otherwise all values of the property type.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.ValueEditors
{
    public class EnumComboBoxEditingControl : ComboBoxEditingControlBase
    {
        public EnumComboBoxEditingControl() : base()
        {
        }

        public override void UpdateItemsSource(ITypeDescriptorContext context)
        {
            bool shouldUpdate = true;
            TypeConverter typeConverter = context?.PropertyDescriptor?.Converter;
            var standardValues = base.GetStandardValues(typeConverter, context);

            if (standardValues != null)
            {
                // Standard values win, and the combo holds the original objects, not strings.
                base.ItemsSource = standardValues;
                shouldUpdate = false;
            }

            if (shouldUpdate == true)
            {
                Type type = context?.PropertyDescriptor?.PropertyType;
                // Enum.GetValues needs an enum type, so this path assumes the property type is an
                // enum. It gives null when there is no converter or no type.
                base.ItemsSource = typeConverter != null && type != null ? Enum.GetValues(type) : null;
            }
        }
    }
}
