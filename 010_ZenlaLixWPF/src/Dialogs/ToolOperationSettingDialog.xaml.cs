/*
 * Code-behind for a Dialog-derived window; its constructor only loads the XAML-defined content.
 */
namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// ToolOperationSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolOperationSettingDialog : Dialog
    {
        public ToolOperationSettingDialog()
        {
            this.InitializeComponent();
        }
    }
}
