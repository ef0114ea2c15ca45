/*
 * Code-behind for the backup information viewer. The constructor only calls InitializeComponent to
 * load the XAML layout, and no further behaviour is added in this class.
 */
using ZenlaLix.WPF.Properties;
using ZenlaLix.WPF.Messaging;
using LmCore.Utility;
using System.Windows;
using Navi.Messaging;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// BackupInfoViewer.xaml の相互作用ロジック
    /// </summary>
    public partial class BackupInfoViewer
    {
        public BackupInfoViewer() => InitializeComponent();
    }
}
