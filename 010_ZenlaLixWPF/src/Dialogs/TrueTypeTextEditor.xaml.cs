/*
 * Code-behind for a Dialog-derived editor; its constructor only loads its XAML content.
 */
namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// TrueTypeTextEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class TrueTypeTextEditor : Dialog
    {
        public TrueTypeTextEditor()
        {
            InitializeComponent();
        }
    }
}
