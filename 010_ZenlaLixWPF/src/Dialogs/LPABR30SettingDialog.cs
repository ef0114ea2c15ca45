/*
 * Dialog code-behind whose constructor only loads the XAML markup, which defines everything the
 * window shows.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LPABR30SettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LPABR30SettingDialog : Dialog
    {
        public LPABR30SettingDialog()
        {
            InitializeComponent();
        }
    }
}
