/*
 * Code-behind for the dialog that picks a row of lookup text, built entirely from its XAML by the
 * constructor.
 */
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// ルックアップテキストの行指定ダイアログ
    /// </summary>
    public partial class LookupTextRowIndexSelector : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public LookupTextRowIndexSelector()
        {
            // The content comes from the paired XAML, so any code touching named elements must run
            // after this call.
            InitializeComponent();
        }

        #endregion
    }
}
