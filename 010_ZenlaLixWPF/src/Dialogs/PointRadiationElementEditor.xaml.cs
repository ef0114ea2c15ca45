/*
 * Code-behind for the dialog that edits the patrol irradiation list, a Dialog subclass whose
 * constructor only loads its XAML.
 */
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// 巡回照射リスト編集ダイアログ
    /// </summary>
    public partial class PointRadiationElementEditor : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public PointRadiationElementEditor()
        {
            // The paired XAML is loaded here, so named elements can be used only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
