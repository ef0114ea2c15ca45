/*
 * Code-behind for the marking quality check tab screen; unlike its siblings it has no region, and
 * only loads its XAML.
 */
using ZenlaLix.WPF.Dialogs;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// マーキング品質チェックタブ画面
    /// </summary>
    public partial class MarkingQualityChecker : ZenlaLix.WPF.Dialogs.Dialog
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public MarkingQualityChecker()
        {
            // Named elements declared in the paired XAML are assigned only once this call has run.
            InitializeComponent();
        }
    }
}
