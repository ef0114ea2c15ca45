/*
 * Code-behind for a Dialog-derived window; its constructor only loads its XAML content.
 */
namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// VecExFileConverter.xaml の相互作用ロジック
    /// </summary>
    public partial class VecExFileConverter : Dialog
    {
        public VecExFileConverter()
        {
            this.InitializeComponent();
        }
    }
}
