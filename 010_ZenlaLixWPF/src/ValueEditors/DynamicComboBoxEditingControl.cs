/*
 * Combo editing control whose items are the property converter's standard values, each turned into
 * a string with the converter in the current culture.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit;
using System.ComponentModel;
using System.Globalization;

namespace ZenlaLix.WPF.ValueEditors
{
    public class DynamicComboBoxEditingControl : ComboBoxEditingControlBase
    {
        public DynamicComboBoxEditingControl() : base()
        {
        }

        /// <summary>
        /// Example: standard values 1 and 2 with a converter giving "1" and "2" produce the items
        /// "1" and "2". When there are no standard values, the items are cleared.
        /// </summary>
        public override void UpdateItemsSource(ITypeDescriptorContext context)
        {
            TypeConverter typeConverter = context?.PropertyDescriptor?.Converter;
            var standardValues = base.GetStandardValues(typeConverter, context);

            if (standardValues != null)
            {
                if (typeConverter != null && context != null)
                {
                    List<String> list = new List<string>();
                    Type type = typeof(String);

                    foreach (var item in standardValues)
                    {
                        // Values the converter cannot turn into strings are skipped, so the list
                        // may be empty.
                        if (typeConverter.CanConvertTo(context, type) == true)
                        {
                            list.Add(typeConverter.ConvertTo(context, CultureInfo.CurrentCulture, item, type) as string);
                        }
                    }

                    base.ItemsSource = list;
                    return;
                }
            }
            else
            {
                base.ItemsSource = null;
            }
        }
    }
}
