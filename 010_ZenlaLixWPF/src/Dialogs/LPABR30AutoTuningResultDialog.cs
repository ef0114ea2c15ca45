/*
 * Code-behind for a Dialog subclass that adds no logic of its own; everything it shows is defined
 * by its XAML.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Interop;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Converters;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LPABR30AutoTuningResultDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LPABR30AutoTuningResultDialog : Dialog
    {
        public LPABR30AutoTuningResultDialog()
        {
            // InitializeComponent loads the compiled XAML; named elements stay null until it
            // returns.
            InitializeComponent();
        }
    }
}
