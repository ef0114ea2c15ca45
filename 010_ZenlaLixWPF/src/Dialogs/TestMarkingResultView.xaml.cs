/*
 * Code-behind for a Dialog-derived view; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// TestMarkingResultView.xaml の相互作用ロジック
    /// </summary>
    public partial class TestMarkingResultView : Dialog
    {
        public TestMarkingResultView()
        {
            this.InitializeComponent();
        }
    }
}
