/*
 * Property-grid editor for colors that uses a ColorPicker. Its binding targets SelectedColor and
 * uses no converter, and every color change is reported as a completed edit.
 */
using System.Windows;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.ValueEditors
{
    public class ColorPickerEditor : XcValueEditorBase<PropertyValueEditingControl<ColorPicker>>
    {
        protected override void OnEditingControlTemplateApplied()
        {
            base.OnEditingControlTemplateApplied();

            if (base.EditingControl != null)
            {
                // Binding goes to SelectedColor because the picker's value is a Color.
                base.EditingControl.TargetProperty = ColorPicker.SelectedColorProperty;
            }
        }

        /// <summary>
        /// Clears useConverter and returns null, so the Color passes through unconverted.
        /// </summary>
        protected override IValueConverter ResolveConverter()
        {
            this.useConverter = false;
            return null;
        }

        protected override void RegisterValueUpdateHandlers()
        {
            ColorPicker element = this.EditingControl?.Element;

            if (element != null)
            {
                // Every change, not only a final one, calls NotifyCompleteEdit with the new Color.
                element.SelectedColorChanged += this.Element_SelectedColorChanged;
            }
        }

        private void Element_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            NotifyCompleteEdit(e.NewValue);
        }
    }
}
