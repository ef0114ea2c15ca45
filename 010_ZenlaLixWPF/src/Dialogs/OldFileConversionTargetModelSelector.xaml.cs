/*
 * Code-behind for the dialog that selects the target model during old-format file conversion; its
 * constructor only loads the paired XAML.
 */
using System.Windows;
using ZenlaLix.WPF.Dialogs;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// 旧形式ファイル変換時、対象モデルを選択するダイアログ
    /// </summary>
    public partial class OldFileConversionTargetModelSelector : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public OldFileConversionTargetModelSelector()
        {
            // The markup is loaded here, so elements it names exist only after this call returns.
            InitializeComponent();
        }

        #endregion

    }
}
