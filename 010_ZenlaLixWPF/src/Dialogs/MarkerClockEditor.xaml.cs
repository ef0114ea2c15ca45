/*
 * Code-behind for the marker clock editing dialog, a Dialog subclass whose constructor does
 * nothing but load its XAML.
 */
using ZenlaLix.WPF.Dialogs;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{

    /// <summary>
    /// マーカ時計編集ダイアログ
    /// </summary>
    public partial class MarkerClockEditor : ZenlaLix.WPF.Dialogs.Dialog
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public MarkerClockEditor()
        {
            // The visual content is created here from the paired XAML; named elements exist only
            // after this returns.
            InitializeComponent();
        }

        #endregion
    }
}
