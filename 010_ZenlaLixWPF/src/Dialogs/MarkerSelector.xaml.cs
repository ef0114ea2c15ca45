/*
 * Code-behind for the dialog that searches for markers and connects to them; the constructor only
 * loads its XAML markup.
 */
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// マーカーの検索とLM-ML-Visualに接続を行うダイアログ
    /// </summary>
    public partial class MarkerSelector : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public MarkerSelector()
        {
            // Builds the content from the paired XAML, so named elements become usable only once
            // this call returns.
            InitializeComponent();

        }

        #endregion
    }
}
