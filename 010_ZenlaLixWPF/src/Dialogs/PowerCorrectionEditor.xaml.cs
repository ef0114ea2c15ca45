/*
 * Dialog code-behind that adds nothing beyond loading its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Livet.Messaging.Windows;
using ZenlaLix;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs;

/// <summary>
/// 頂点を単一の値で補正するときの補正値編集画面
/// </summary>
public partial class PowerCorrectionEditor : Dialog
{
    public PowerCorrectionEditor()
    {
        // Generated from the XAML; named elements stay null until this call runs.
        InitializeComponent();
    }
}
