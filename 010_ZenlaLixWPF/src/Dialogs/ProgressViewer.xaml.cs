/*
 * The dialog's code-behind only loads its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs;

/// <summary>
/// 工程が進んでいる時に表示するダイアログ
/// </summary>
public partial class ProgressViewer : Dialog
{
    public ProgressViewer()
    {
        InitializeComponent();
    }
}
