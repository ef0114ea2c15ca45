/*
 * Busy window that shows an optional prompt once rendered and passes its own completion callback
 * to the supplied start action. Every close request is refused until that callback has stored the
 * operation's result, and OperationResult is meant to be read after the window has closed.
 */
using System.ComponentModel;
using System.Windows;

using LmCore.UserControls;
using LmCore.Utility;

using ZenlaLix.WPF.Properties;
using Navi.Messaging;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// BusyIndicator.xaml 的互動邏輯
    /// </summary>
    public partial class BusyIndicator
    {
        private readonly string _prompt = string.Empty;
        private readonly LongOperationStartAction _startAction;
        private object _operationResult;
        private bool _canClose;

        /// <summary>
        /// This constructor leaves _startAction null, which is why OnContentRendered invokes it
        /// with the null-conditional operator.
        /// </summary>
        private BusyIndicator() => InitializeComponent();

        public BusyIndicator(LongOperationStartAction startAction, string prompt)
        {
            ThrowIf.Null(startAction, nameof(startAction));

            _startAction = startAction;
            _prompt = prompt ?? string.Empty;

            InitializeComponent();
        }

        public object OperationResult { get => _operationResult; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Cancels every close request, including one from the user, until EndOperation has set
            // _canClose.
            if (_canClose == false) e.Cancel = true;
        }

        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);

            if (string.IsNullOrEmpty(_prompt) == false)
            {
                description.Text = _prompt;
            }

            _startAction?.Invoke(EndOperation);
        }

        private void EndOperation(object result)
        {
            _operationResult = result;
            _canClose = true;

            // Close is queued on the dispatcher, so the callback may safely run on a worker thread
            // or synchronously inside OnContentRendered.
            Dispatcher.BeginInvoke(new System.Action(Close));
        }
    }
}
