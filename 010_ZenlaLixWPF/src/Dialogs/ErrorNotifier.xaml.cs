namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The error notifier of the marker (ErrorNotifierViewModel).
    /// </summary>
    public partial class ErrorNotifier : Dialog
    {
        public ErrorNotifier()
        {
            InitializeComponent();
        }
    }
}
