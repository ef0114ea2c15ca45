/*
 * Edits a property through an IntInput whose accepted text pattern depends on the UI language. A
 * read-only property makes the box read-only instead of disabling it, and each settled text edit
 * is reported to the grid.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenlaLix.WPF.ValueEditors
{
    public class XcIntEditor : XcValueEditorBase<IntInput>
    {
        protected override void OnEditingControlTemplateApplied()
        {
            if (EditingControl is not null)
            {
                // German UI text takes a comma as decimal separator, others a period: "-12,5" or
                // "-12.5" pass, "1.2.3" does not; "", "-" and "12." also match.
                if (0 == string.Compare("de", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName))
                {
                    EditingControl.ValidTextExpression = new Regex(@"^-?[0-9]*(\,[0-9]*)?$");
                }
                else
                {
                    EditingControl.ValidTextExpression = new Regex(@"^-?[0-9]*(\.[0-9]*)?$");
                }
            }
        }

        /// <summary>
        /// Replaces the base rule of disabling the control, so the read-only text can still be
        /// focused and selected.
        /// </summary>
        protected override void ResolveReadOnly()
        {
            if (EditingControl.TargetObject is TextBoxBase textBoxBase)
            {
                if (Holder?.PropertyDescriptor?.IsReadOnly ?? false)
                {
                    textBoxBase.IsReadOnly = true;
                }
            }
        }

        protected override void RegisterValueUpdateHandlers()
        {
            if (EditingControl is IntInput intInput)
            {
                intInput.ValueSettled += EditingControl_ValueSettled;
            }
        }

        private void EditingControl_ValueSettled(object? sender, ValueSettledEventArgs e)
        {
            NotifyCompleteEdit(e.NewValue);
        }
    }
}
