/*
 * Code-behind for the dialog shown when an old-format file conversion does not succeed, presenting
 * the log explanation and log file path from its markup.
 */
using ZenlaLix.WPF.Dialogs;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// 旧ネイビ形式ファイルの変換が正常に行われなかった場合に表示される、変換ログ説明と
    /// 変換ログファイルパスを表示するダイアログ
    /// </summary>
    public partial class OldFileConversionLogDialog : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public OldFileConversionLogDialog()
        {
            // Loads the paired XAML; any later setup touching named elements must come after this
            // call.
            InitializeComponent();
        }
        #endregion

    }
}
