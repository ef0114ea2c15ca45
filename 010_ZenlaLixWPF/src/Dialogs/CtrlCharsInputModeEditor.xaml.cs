namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The input mode of control characters (CtrlCharsInputModeEditorViewModel).
    /// </summary>
    public partial class CtrlCharsInputModeEditor : Dialog
    {
        public CtrlCharsInputModeEditor()
        {
            InitializeComponent();
        }
    }
}
