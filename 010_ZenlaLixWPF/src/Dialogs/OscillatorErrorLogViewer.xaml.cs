namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The error log of the oscillator (OscillatorErrorLogViewerViewModel).
    /// </summary>
    public partial class OscillatorErrorLogViewer : Dialog
    {
        public OscillatorErrorLogViewer()
        {
            InitializeComponent();
        }
    }
}
