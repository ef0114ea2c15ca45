/*
 * Polls the device for its status in a background loop, publishing each result as the current
 * HostStatus and keeping the one before it as the previous status. Enter takes one status
 * synchronously, raises HostStatusRefreshed and starts the loop. The loop repeats every 500 ms and
 * raises the event through ReportProgress, so handlers run on the context of the thread that
 * started the worker. Exit cancels the loop, waits for the completion handler to terminate and
 * close the command channel, and then resets both statuses. Serial data slots are fetched only
 * when their bits newly appear or are marked for refresh.
 */
using VeltaLor;
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TerminalKey = LmCore.MarkerUnitInfo.TerminalKey;

namespace LmCore.Session
{
    internal class HostStatusPolling
    {
        private readonly INaviCommands _commands;

        /// <summary>
        /// Null while idle; a non-null worker makes Enter throw.
        /// </summary>
        private BackgroundWorker _worker;

        // Set once OnRunWorkerCompleted has closed the channel; Exit waits on it, unless the
        // handler itself calls Exit (through OnFailedToPolling's listeners) on its own thread.
        private readonly ManualResetEvent _completed = new ManualResetEvent(true);
        /// <summary>
        /// Thread that ran OnRunWorkerCompleted; Exit compares it with its own thread to decide
        /// whether to wait.
        /// </summary>
        private Thread _completingThread;

        /// <summary>
        /// Goes up by one for each status created, or for an offline status when the failed cycle
        /// had not yet taken a number. It is read and changed only through Interlocked.
        /// </summary>
        private long _dockedNumber;
        private HostStatus _currentStatus;
        private HostStatus _previousStatus;

        /// <summary>
        /// Used by Enter as the exception message when it is not empty.
        /// </summary>
        protected string UnexpectedErrorMessage { get; set; } = string.Empty;

        internal HostStatusPolling(INaviCommands commands, HostStatus defaultStatus = null)
        {
            ThrowIf.Null(commands, nameof(commands));

            _commands = commands;

            InitializeStatus(defaultStatus);
        }

        public event HostStatusRefreshedEventHandler HostStatusRefreshed;

        internal HostStatus CurrentStatus
        {
            get
            {
                using (_statusLock.Lock())
                {
                    return this._currentStatus;
                }
            }
        }

        private HostStatus PreviousStatus
        {
            get
            {
                using (_statusLock.Lock())
                {
                    return this._previousStatus;
                }
            }
        }

        internal virtual void Enter()
        {
            if (this._worker != null)
            {
                string message = this.UnexpectedErrorMessage;
                if (!string.IsNullOrEmpty(message))
                {
                    throw new InvalidOperationException(message);
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }

            bool isUpdateDockedNumber;
            // With no worker passed, none of the cancellation checks in CreateHostStatus apply, so
            // this first poll either runs to the end or throws.
            var newStatus = this.CreateHostStatus(null, this.PreviousStatus, out isUpdateDockedNumber);

            SetNewStatus(newStatus);

            RaiseHostStatusRefreshedEvent();

            this._worker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true,
            };
            this._worker.DoWork += this.OnDoWork;
            this._worker.ProgressChanged += this.OnProgressChanged;
            this._worker.RunWorkerCompleted += this.OnRunWorkerCompleted;

            // The caller's UI culture is passed on so the worker thread formats with the same
            // culture.
            var args = new BackgroundArgs(System.Threading.Thread.CurrentThread.CurrentUICulture);
            // Reset just before the worker starts, so Exit waits for this run's completion
            // handler. While idle the event stays set, and Exit does not block.
            this._completingThread = null;
            this._completed.Reset();
            this._worker.RunWorkerAsync(args);
        }

        internal virtual void Exit()
        {
            // Any exception inside is swallowed, so Exit never throws.
            try
            {
                // Cancellation is only a request; the loop sees it at its next check.
                this._worker?.CancelAsync();

                // ProgressChanged and RunWorkerCompleted are posted to the starting thread's
                // context. Pumping messages lets them run when Exit is called on that thread,
                // where a blocking wait would not.
                while (this._worker?.IsBusy ?? false)
                {
                    GuiMessagePump.DoEvents();
                    Thread.Sleep(100);
                }

                // With no synchronization context the completion runs on the thread pool, where
                // IsBusy clears just before OnRunWorkerCompleted; wait until it has closed.
                if (this._completingThread != Thread.CurrentThread)
                {
                    this._completed.WaitOne();
                }

                var worker = this._worker;

                this._worker = null;
                if (worker != null)
                {
                    worker.DoWork -= this.OnDoWork;
                    worker.ProgressChanged -= this.OnProgressChanged;
                    worker.RunWorkerCompleted -= this.OnRunWorkerCompleted;
                    worker.Dispose();
                }

                // Both statuses go back to fresh HostStatus objects, so a later Enter starts with
                // an empty previous status.
                this.InitializeStatus(null);
            }
            catch { }
        }

        internal long GetHostStatusDockedNumber()
        {
            return Interlocked.Read(ref this._dockedNumber);
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bwWorker;
            if ((bwWorker = sender as BackgroundWorker) == null)
            {
                return;
            }
            // Events from a worker that is no longer the current one are ignored.
            if (this._worker != bwWorker)
            {
                return;
            }

            BackgroundArgs args;
            if ((args = e.Argument as BackgroundArgs) != null)
            {
                var culture = args.UICultrureInfo;
                if (culture != null)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                }
            }

            var createdHostStatus = true;
            bool isUpdateDockedNumber = false;
            while (true)
            {
                try
                {
                    // Each new status is built from the current one, whose serial data it carries
                    // forward.
                    var hostStatus = this.CreateHostStatus(bwWorker, this.CurrentStatus, out isUpdateDockedNumber);
                    if (hostStatus == null)
                    {
                        return; // when cancellation pending.
                    }
                    SetNewStatus(hostStatus);

                    // Raises HostStatusRefreshed through OnProgressChanged on the starting
                    // thread's context.
                    bwWorker.ReportProgress(0, null);

                    if (bwWorker.CancellationPending)
                    {
                        break;
                    }

                    // The sleep is not cut short by cancellation; a cancel requested now is seen
                    // at the next check in CreateHostStatus.
                    Thread.Sleep(500);
                }
                catch
                {
                    // Any exception ends polling, and OnFailedToCreate then publishes one offline
                    // status.
                    createdHostStatus = false;
                    break;
                }
            }

            if (!createdHostStatus)
            {
                this.OnFailedToCreate(bwWorker, isUpdateDockedNumber);
            }
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            RaiseHostStatusRefreshedEvent();
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Recorded first, so an Exit called on this thread by OnFailedToPolling's listeners
            // skips waiting on _completed, which is set only in the finally block.
            this._completingThread = Thread.CurrentThread;
            try
            {
                // Terminate runs on every completion, cancelled or failed. e.Error is set only
                // when OnDoWork itself throws, since exceptions inside the polling loop are caught
                // there.
                CommandExecuter.Execute(() => { this._commands.Terminate(); });

                if (e.Error != null)
                {
                    OnFailedToPolling(e.Error.Message);
                }
            }
            finally
            {
                // Close and the signal run even if Terminate or OnFailedToPolling throws, so a
                // waiting Exit is released.
                this._commands.Close();
                this._completed.Set();
            }
        }

        private void InitializeStatus(HostStatus defaultStatus)
        {
            using (_statusLock.Lock())
            {
                this._previousStatus = new HostStatus();
                this._currentStatus = defaultStatus ?? new HostStatus();
            }
        }

        private void SetNewStatus(HostStatus newStatus)
        {
            using (_statusLock.Lock())
            {
                // Previous becomes a clone of current rather than the same object, because
                // SetMarkingStatus changes current in place.
                var prevStatus = this._currentStatus?.CreateClone<HostStatus>();

                this._previousStatus = prevStatus;
                this._currentStatus = newStatus;
            }
        }

        internal void SetMarkingStatus(MarkingStatus newMarkingStatus)
        {
            if (this._currentStatus.MarkingStatus == newMarkingStatus)
            {
                return;
            }

            using (_statusLock.Lock())
            {
                // The old status is cloned into previous before current is changed in place, so
                // listeners get a before and after pair.
                var prevStatus = this._currentStatus?.CreateClone<HostStatus>();
                this._previousStatus = prevStatus;

                if (this._currentStatus != null)
                {
                    this._currentStatus.MarkingStatus = newMarkingStatus;
                }
            }

            RaiseHostStatusRefreshedEvent();
        }

        private void RaiseHostStatusRefreshedEvent()
        {
            HostStatusRefreshed?.Invoke(this, new HostStatusRefreshedEventArgs(PreviousStatus, CurrentStatus));
        }

        private HostStatus CreateHostStatus(BackgroundWorker bwWorker, HostStatus previousStatus, out bool isUpdateDockedNumber)
        {
            isUpdateDockedNumber = false;
            // A null worker, as passed by Enter, never counts as cancelled. Each check between
            // device steps returns null, so a cancel takes effect without finishing the cycle.
            if (bwWorker?.CancellationPending ?? false)
            {
                return null;
            }

            // MonitorPoll fills 100 integers, which HostStatusInterpreter decodes. args[69] is
            // used as the current serial data bitmask and args[72] as the refresh bitmask.
            int[] args = new int[100];
            CommandExecuter.Execute(() => { this._commands.MonitorPoll(args); });
            if (bwWorker?.CancellationPending ?? false)
            {
                return null;
            }

            int abortPressed = 0;
            CommandExecuter.Execute(() => { this._commands.CtrlAbort(out abortPressed); });
            if (bwWorker?.CancellationPending ?? false)
            {
                return null;
            }

            // The serial data array is taken from the previous status, or is 16 empty slots. It is
            // updated in place, so the new status holds the same array object.
            string[] refreshedSerialData = previousStatus.SerialData ?? new string[16];
            int serialDataStatus = args[69];
            int refreshedSerialDataStatus = RefreshSerialData(
                refreshedSerialData,
                previousStatus.SerialDataStatus,
                serialDataStatus,
                args[72]);
            if (bwWorker?.CancellationPending ?? false)
            {
                return null;
            }

            HostStatus hostStatus = HostStatusInterpreter.Interpret(args, abortPressed);

            hostStatus.SerialDataStatus = serialDataStatus;

            hostStatus.RefreshedSerialData = refreshedSerialDataStatus;

            hostStatus.SerialData = refreshedSerialData;

            // The flag is set right after the increment. As an out parameter it keeps its value if
            // an exception follows, which tells OnFailedToCreate whether this cycle already took a
            // number.
            hostStatus.DockedNumber = Interlocked.Increment(ref this._dockedNumber);
            isUpdateDockedNumber = true;
            if (bwWorker?.CancellationPending ?? false)
            {
                return null;
            }

            return hostStatus;
        }

        protected virtual void OnFailedToCreate(BackgroundWorker bwWorker, bool isUpdateDockedNumber)
        {
            // Built from the previous status, marked Offline, then published and reported like a
            // normal poll.
            HostStatus status = this.PreviousStatus.CreateClone<HostStatus>();
            status.ConnectionStatus = ConnectionStatus.Offline;
            // Example: if the last published number is 5 and the failed cycle had already
            // incremented to 6, the offline status reuses 6. Otherwise it increments to 6, so
            // either way it gets 6.
            status.DockedNumber = isUpdateDockedNumber ?
                this.GetHostStatusDockedNumber() :
                Interlocked.Increment(ref this._dockedNumber);

            this.SetNewStatus(status);
            bwWorker.ReportProgress(0, null);
        }

        // not clone. only updated.
        private int RefreshSerialData(string[] serialData, int previousStatus, int currentStatus, int refreshing)
        {
            int refreshedSerialDataStatus = 0;

            // Bits set now but not in the previous mask, that is, newly available slots.
            int foundSerialDataStatus = currentStatus & (~previousStatus);

            // Example: with previous 0b01, current 0b11 and refreshing 0, found is 0b10. Slot 0 is
            // kept, slot 1 is fetched, and the result is 0b10. A bit cleared since last time
            // empties its slot and is flagged only if the slot held data.
            int anchor = 0x0001;
            for (int i = 0; i < 16; i++)
            {
                if ((currentStatus & anchor) == 0)
                {
                    if (serialData[i] != null)
                    {
                        refreshedSerialDataStatus |= anchor;
                    }

                    serialData[i] = null;
                }
                else if (((refreshing & anchor) != 0) | ((foundSerialDataStatus & anchor) != 0))
                {
                    serialData[i] = this.GetSerialData(i);

                    refreshedSerialDataStatus |= anchor;
                }

                anchor <<= 1;
            }

            return refreshedSerialDataStatus;
        }

        /// <summary>
        /// Returns an empty string, not null, when the command fails, so the slot counts as filled
        /// and is flagged when its bit later clears. Only dataSize bytes of the 200-byte buffer are
        /// decoded.
        /// </summary>
        private string GetSerialData(int index)
        {
            string serialData = string.Empty;

            CommandExecuter.Execute(() =>
            {
                byte[] data = new byte[200];
                var response = this._commands.RootSerialData(index, out int dataSize, data);
                if (Response.Success != response)
                {
                    return;
                }

                serialData = EncodingBox.Unicode.GetString(data, 0, dataSize);
            });

            return serialData;
        }
        /// <summary>
        /// Receives the worker's error message from OnRunWorkerCompleted; does nothing here.
        /// </summary>
        protected virtual void OnFailedToPolling(string message) { }

        #region private
        /// <summary>
        /// Static, so every instance shares one status lock.
        /// </summary>
        private static readonly SyncLock _statusLock = new SyncLock();
        /// <summary>
        /// Carries the starting thread's UI culture into OnDoWork.
        /// </summary>
        private class BackgroundArgs
        {
            public BackgroundArgs(CultureInfo culture)
            {
                this.UICultrureInfo = culture;
            }
            public CultureInfo UICultrureInfo { get; private set; }
        }
        #endregion
    }
}
