/*
 * Dialog whose code-behind does nothing except load its XAML, leaving all content and interaction
 * to markup.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LockStateChangeDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LockStateChangeDialog : Dialog
    {
        public LockStateChangeDialog()
        {
            InitializeComponent();
        }
    }
}
