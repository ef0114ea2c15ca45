/*
 * Dialog code-behind that only loads its XAML-defined content when constructed.
 */
using System.Windows;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs;

public partial class RestoreItemSelector : Dialog
{
    public RestoreItemSelector()
    {
        InitializeComponent();
    }
}
