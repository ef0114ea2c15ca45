/*
 * Base for display-only text editors: it binds TextBox.TextProperty on the element, makes any
 * TextBoxBase read-only whatever the descriptor says, and registers no handlers, so nothing is
 * reported back. AutoSelectTextBox elements also select their text on focus.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;

namespace ZenlaLix.WPF.ValueEditors
{
    public abstract class XcReadOnlyTextEditorBase<TElement> : XcValueEditorBase<PropertyValueEditingControl<TElement>>
        where TElement : System.Windows.FrameworkElement, new()
    {
        protected override void OnEditingControlTemplateApplied()
        {
            if (EditingControl is not null)
            {
                EditingControl.TargetProperty = TextBox.TextProperty;
            }
        }

        protected override void ResolveReadOnly()
        {
            // Elements that are not a TextBoxBase are left unchanged, since the base's disabling
            // rule is not called.
            if (EditingControl.TargetObject is TextBoxBase textBox)
            {
                textBox.IsReadOnly = true;
            }
        }

        protected override void ResolveValueBinding()
        {
            base.ResolveValueBinding();
            if (EditingControl.TargetObject is AutoSelectTextBox selectTextBox)
            {
                // Set after the base binding so that focusing the box selects its text.
                selectTextBox.AutoSelectBehavior = AutoSelectBehavior.OnFocus;
            }
        }

        protected override void RegisterValueUpdateHandlers()
        {
        }
    }

    public class XcReadOnlyTextEditor : XcReadOnlyTextEditorBase<AutoSelectTextBox>
    {
    }
}
