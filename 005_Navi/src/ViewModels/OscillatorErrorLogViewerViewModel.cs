/*
 * A dialog view model that shows the host's laser error log as text. Initialize fetches the
 * refined log from the host's logging provider and formats it into ErrorLog. CloseCommand raises
 * WindowCloseRequest with non-cancelled arguments so that the view can close the window.
 */
using System.ComponentModel;
using System.Windows.Input;
using LmCore;
using LmCore.LoggingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// 発振器エラー ログ表示ダイアログの ViewModel。
    /// </summary>
    public class OscillatorErrorLogViewerViewModel : ViewModelBase, IWindowCloseRequester
    {
        // ===== field ===== //

        private ICommand closeCommand;

        // ===== constructor ===== //

        public OscillatorErrorLogViewerViewModel()
        {
        }

        // ===== property ===== //

        public bool IsClosedByPageNavigated
        {
            // Always returns true.
            get { return true; }
        }

        private string errorLog = string.Empty;

        public string ErrorLog
        {
            get => errorLog;
            private set => SetPropertyValue(value, ref errorLog);
        }

        // ===== command ===== //

        public ICommand CloseCommand => this.CreateRelayCommand(ref closeCommand,
            p => Close());

        // ===== event handler ===== //

        public event CancelEventHandler WindowCloseRequest;

        // ===== method ===== //

        internal void Initialize(IDestinationHost host)
        {
            // With a null host, ErrorLog stays an empty string.
            if (host == null)
            {
                return;
            }
            var provider = LoggingDataServiceInvoker.GetProvider(host);
            // A null provider gives a null log, which is still passed to FormatLog.
            var laserLog = provider?.GetRefinedLaserErrorLog();
            this.ErrorLog = LaserErrorLogFormatter.FormatLog(laserLog);
        }

        void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        private void Close()
        {
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }
    }
}
