/*
 * Code-behind for the file selection dialog of the mark file list file; the constructor only loads
 * its paired XAML markup.
 */
using ZenlaLix.WPF.Dialogs;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// マークファイル一覧ファイルのファイル選択ダイアログ
    /// </summary>
    public partial class MarkFileSelector : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public MarkFileSelector()
        {
            // Named elements from the markup are unassigned until this call has built the content.
            InitializeComponent();
        }

        #endregion
    }
}
