using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// マーキング時間計測オプションの設定情報表示ダイアログ
    /// </summary>
    public partial class MarkingTimeMeasurementView : ZenlaLix.WPF.Dialogs.Dialog
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public MarkingTimeMeasurementView()
        {
            // Builds the content and names the dialog itself RootControl.
            InitializeComponent();
        }

    }
}
