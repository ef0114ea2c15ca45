/*
 * Dialog code-behind whose constructor only builds the element tree from XAML.
 */
using System.Windows;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs;

public partial class RegistrableFunctionSettingSelector : Dialog
{
    public RegistrableFunctionSettingSelector()
    {
        InitializeComponent();
    }
}
