/*
 * Code-behind for the infrared logo image file selection dialog; its constructor only loads the
 * paired XAML onto the shared Dialog base.
 */
using ZenlaLix.WPF.Dialogs;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// 赤外線ロゴ画像のファイル選択ダイアログ
    /// </summary>
    public partial class LogoFileSelector : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public LogoFileSelector()
        {
            // Elements named in the markup stay unassigned until this call has built the content.
            InitializeComponent();
        }

        #endregion
    }
}
