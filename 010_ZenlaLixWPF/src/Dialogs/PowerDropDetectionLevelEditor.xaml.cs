namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The power drop detection level (PowerDropDetectionLevelEditorViewModel).
    /// </summary>
    public partial class PowerDropDetectionLevelEditor : Dialog
    {
        public PowerDropDetectionLevelEditor()
        {
            InitializeComponent();
        }
    }
}
