namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The fine adjustment of a step-repeat setting (FineAdjustmentEditorViewModel).
    /// </summary>
    public partial class FineAdjustmentEditor : Dialog
    {
        public FineAdjustmentEditor()
        {
            InitializeComponent();
        }
    }
}
