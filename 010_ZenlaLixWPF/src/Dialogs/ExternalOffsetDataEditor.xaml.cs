namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The external offset data (ExternalOffsetDataEditorViewModel).
    /// </summary>
    public partial class ExternalOffsetDataEditor : Dialog
    {
        public ExternalOffsetDataEditor()
        {
            InitializeComponent();
        }
    }
}
