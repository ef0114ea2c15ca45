/*
 * Specializes NumericInput to an Xceed AutoSelectTextBox whose Text property is the edited value.
 */
using Xceed.Wpf.Toolkit;

namespace ZenlaLix.WPF.ValueEditors
{
    public class IntInput : NumericInput<AutoSelectTextBox>
    {
        public IntInput()
        {
            TargetProperty = System.Windows.Controls.TextBox.TextProperty;
        }
    }
}
