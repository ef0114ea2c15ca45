/*
 * WPF user control code-behind whose constructor only loads the layout declared in its XAML.
 */
namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// RibbonControl.xaml の相互作用ロジック
    /// </summary>
    public partial class RibbonControl : System.Windows.Controls.UserControl
    {
        public RibbonControl()
        {
            InitializeComponent();
        }
    }
}
