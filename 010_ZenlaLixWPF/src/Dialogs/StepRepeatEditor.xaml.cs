/*
 * Dialog code-behind whose constructor does nothing but apply the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs;

public partial class StepRepeatEditor : Dialog
{
    public StepRepeatEditor()
    {
        InitializeComponent();
    }
}
