/*
 * Code-behind for a Dialog-derived window; its constructor only loads its XAML content.
 */
namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// TimeZoneSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TimeZoneSelectDialog : Dialog
    {
        public TimeZoneSelectDialog()
        {
            InitializeComponent();
        }
    }
}
