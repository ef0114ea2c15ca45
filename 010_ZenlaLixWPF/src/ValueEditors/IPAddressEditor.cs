/*
 * Property-grid editor that uses an IPAddressTextBox. Its binding targets ValueText, and it
 * becomes read-only for read-only properties. Each text change is reported as a completed edit.
 */
using System.Windows;
using ZenlaLix.WPF.UserControls;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.ValueEditors
{
    public class IPAddressEditor : XcValueEditorBase<PropertyValueEditingControl<IPAddressTextBox>>
    {
        protected override void OnEditingControlTemplateApplied()
        {
            base.OnEditingControlTemplateApplied();

            if (base.EditingControl != null)
            {
                EditingControl.TargetProperty = IPAddressTextBox.ValueTextProperty;
            }
        }

        /// <summary>
        /// Only ever sets IsReadOnly to true, and only when both the editing control and its
        /// element exist.
        /// </summary>
        protected override void ResolveReadOnly()
        {
            if (this.EditingControl != null && this.EditingControl.Element != null)
            {
                if (this.Holder?.PropertyDescriptor?.IsReadOnly == true)
                {
                    this.EditingControl.Element.IsReadOnly = true;
                }
            }
        }

        protected override void RegisterValueUpdateHandlers()
        {
            var element = this.EditingControl?.Element;

            if (element != null)
            {
                // Each ValueText change calls NotifyCompleteEdit with the new address text.
                element.ValueTextChanged += this.Element_ValueTextChanged;
            }
        }

        private void Element_ValueTextChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            NotifyCompleteEdit(e.NewValue);
        }
    }
}
