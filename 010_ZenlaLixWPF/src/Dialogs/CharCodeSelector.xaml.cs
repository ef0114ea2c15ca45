/*
 * Code-behind for the character-code selection dialog, a partial class on the shared Dialog base
 * whose constructor only loads its markup.
 */
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// 文字コード選択ダイアログ
    /// </summary>
    public partial class CharCodeSelector : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public CharCodeSelector()
        {
            // InitializeComponent builds the content from the paired XAML, so named elements exist
            // only after this returns.
            InitializeComponent();
        }

        #endregion
    }
}
