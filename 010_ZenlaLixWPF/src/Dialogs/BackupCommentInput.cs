/*
 * Code-behind for the backup comment input dialog. The constructor only calls InitializeComponent
 * to build the XAML layout, and no other logic is defined here.
 */
using ZenlaLix.WPF.Properties;
using ZenlaLix.WPF.Messaging;
using LmCore.Utility;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// BackupCommentInput.xaml の相互作用ロジック
    /// </summary>
    public partial class BackupCommentInput
    {
        public BackupCommentInput() => InitializeComponent();
    }
}
