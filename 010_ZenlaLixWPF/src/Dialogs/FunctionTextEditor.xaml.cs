namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The editor of a function text (FunctionTextEditorViewModel).
    /// </summary>
    public partial class FunctionTextEditor : Dialog
    {
        public FunctionTextEditor()
        {
            InitializeComponent();
        }
    }
}
