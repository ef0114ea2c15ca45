/*
 * Code-behind for the dialog choosing the old backup folder in the old-data conversion window; the
 * constructor only loads its paired XAML markup.
 */
using ZenlaLix.WPF.Dialogs;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// 旧データ変換機能ウィンドウの旧バックアップフォルダの選択画面
    /// </summary>
    public partial class OldBackupDirectorySelector : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public OldBackupDirectorySelector()
        {
            // Content is built from the paired XAML here; named elements are unassigned before
            // this call.
            InitializeComponent();
        }

        #endregion
    }
}
