/*
 * Dialog code-behind with no added members; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Livet.Messaging.Windows;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// QRコードやバーコードで、テキストを編集する際に表示されるダイアログ
    /// </summary>
    public partial class SwitchableTextEditor : Dialog
    {
        public SwitchableTextEditor()
        {
            // This call must run before any named element from the XAML is used.
            InitializeComponent();
        }
    }
}
