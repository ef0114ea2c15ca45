using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// マーカー制御(太陽マークのステータス管理タブに表示されるやつ)画面
    /// </summary>
    public partial class MarkerStatusController : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public MarkerStatusController()
        {
            // Builds the content from the paired XAML.
            InitializeComponent();
        }

        #endregion
    }
}
