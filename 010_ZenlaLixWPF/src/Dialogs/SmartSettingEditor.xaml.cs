namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The smart laser setting (SmartSettingEditorViewModel).
    /// </summary>
    public partial class SmartSettingEditor : Dialog
    {
        public SmartSettingEditor()
        {
            InitializeComponent();
        }
    }
}
