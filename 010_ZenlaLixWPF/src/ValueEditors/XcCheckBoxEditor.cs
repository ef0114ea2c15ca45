/*
 * Edits a boolean property with a CheckBox bound to IsChecked, with no converter in the binding or
 * in the commit. Each Checked or Unchecked event is reported at once to the grid as true or false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ZenlaLix.WPF.ValueEditors
{
    public class XcCheckBoxEditor : XcValueEditorBase<PropertyValueEditingControl<CheckBox>>
    {
        protected override void OnEditingControlTemplateApplied()
        {
            if (EditingControl is not null &&
                EditingControl.Element is not null)
            {
                // Set here because this hook runs before ResolveValueBinding, which skips binding
                // while TargetProperty is null.
                EditingControl.TargetProperty = ToggleButton.IsCheckedProperty;
            }
        }

        protected override IValueConverter? ResolveConverter()
        {
            // ResolveConverter runs inside ResolveValueBinding, before any handler is registered,
            // so the flag is already false when a commit passes it on.
            useConverter = false;
            return null;
        }

        protected override void RegisterValueUpdateHandlers()
        {
            var checkBox = EditingControl?.Element;
            if (checkBox is not null)
            {
                checkBox.Checked += OnChecked;
                checkBox.Unchecked += OnUnchecked;
            }
        }

        private void OnChecked(object? sender, RoutedEventArgs e)
        {
            NotifyCompleteEdit(true);
        }

        private void OnUnchecked(object? sender, RoutedEventArgs e)
        {
            NotifyCompleteEdit(false);
        }
    }
}
