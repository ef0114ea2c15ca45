/*
 * Code-behind for the point-irradiation dialog placed on the Control tab; the constructor does
 * nothing but load its XAML.
 */
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// 「制御」タブ上の「点照射」に配置されているダイアログ
    /// </summary>
    public partial class PointIrradiationControlDialog : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public PointIrradiationControlDialog()
        {
            // Builds the content from the paired XAML; named elements are unassigned until this
            // returns.
            InitializeComponent();
        }

        #endregion
    }
}
