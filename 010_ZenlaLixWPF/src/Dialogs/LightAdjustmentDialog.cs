/*
 * Code-behind for a Dialog window; the constructor loads the XAML, and no other behavior is added
 * here.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LightAdjustment.xaml の相互作用ロジック
    /// </summary>
    public partial class LightAdjustmentDialog : Dialog
    {
        public LightAdjustmentDialog()
        {
            InitializeComponent();
        }
    }
}
