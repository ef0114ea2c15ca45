namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The options of an old-format file conversion (OldFileConversionOptionEditorViewModel).
    /// </summary>
    public partial class OldFileConversionOptionEditor : Dialog
    {
        public OldFileConversionOptionEditor()
        {
            InitializeComponent();
        }
    }
}
