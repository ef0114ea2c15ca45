using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Livet.Messaging.Windows;
using ZenlaLix;
using ZenlaLix.LmViGUI;
using ZenlaLix.LmViMarkers;
using ZenlaLix.WPF.Fields;
using ZenlaLix.WPF.MarkerFinder;
using ZenlaLix.WPF.UserControls;
using static ZenlaLix.WPF.MyExtensions;

namespace ZenlaLix.WPF.Dialogs;

/// <summary>
/// 頂点を単一の値で補正するときの補正値編集画面
/// </summary>
public partial class PowerCorrectionEditor : Dialog
{
    public PowerCorrectionEditor()
    {
        // Builds the elements declared in the XAML; named elements are null until this call
        // returns.
        InitializeComponent();
    }
}
