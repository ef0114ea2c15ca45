namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The selection of a sub command (SubCommandSelectorViewModel).
    /// </summary>
    public partial class SubCommandSelector : Dialog
    {
        public SubCommandSelector()
        {
            InitializeComponent();
        }
    }
}
