namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The selection of a pattern code (PatternCodeEditorViewModel).
    /// </summary>
    public partial class PatternCodeEditor : Dialog
    {
        public PatternCodeEditor()
        {
            InitializeComponent();
        }
    }
}
