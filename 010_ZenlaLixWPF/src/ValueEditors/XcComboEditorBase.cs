/*
 * Generic property-grid editor for combo-box editing controls. Once the template is applied, it
 * fills the combo's items from the editor's ContextInfo. Each new single selection is reported as
 * a completed edit.
 */
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.ValueEditors
{
    public class XcComboEditorBase<TEditingControl> : XcValueEditorBase<TEditingControl>
        where TEditingControl : ComboBoxEditingControlBase, new()
    {
        protected XcComboEditorBase() : base()
        {
        }

        protected override void OnEditingControlTemplateApplied()
        {
            base.OnEditingControlTemplateApplied();

            if (base.EditingControl != null)
            {
                // Items are filled only after the template is applied, so the combo element exists
                // to receive them.
                base.EditingControl.UpdateItemsSource(this.ContextInfo);
            }
        }

        protected override void RegisterValueUpdateHandlers()
        {
            // ComboBoxEditingControlBase derives from PropertyValueEditingControl<ComboBox>, so a
            // non-null control always casts.
            ComboBox element = (this.EditingControl as PropertyValueEditingControl<ComboBox>)?.Element;

            if (element != null)
            {
                element.SelectionChanged += this.Element_SelectionChanged;
            }
        }

        private void Element_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection leaves AddedItems empty and reports nothing. Only an event
            // adding exactly one item reports a value.
            if (e.AddedItems.Count == 1)
            {
                NotifyCompleteEdit(e.AddedItems[0]);
            }
        }
    }
}
