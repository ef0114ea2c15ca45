using System;
using System.ComponentModel;

namespace LmCore.Utility {

    /// <summary>
    /// Helper class for processing the calculation of estimated time asynchronously.
    /// </summary>
    public class MarkingTimeAsyncCalculation : IDisposable {

        #region Fields
        private bool _disposed = false;

        private BackgroundWorker _worker;

        /// <summary>
        /// Set when Start is called while the worker is busy. The completion handler then reruns
        /// with the latest delegates.
        /// </summary>
        private bool _isPendingStart;

        /// <summary>
        /// Overwritten by every Start call, so only the most recent request is run.
        /// </summary>
        private Func<MarkingTimeEstimator> _prepareEstimator;

        private Action<double> _completedAction;
        #endregion

        #region Methods
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing) {
            if (!this._disposed) {
                try {
                    if (disposing) {
                        if (this._worker != null) {
                            this._worker.Dispose();
                            this._worker = null;
                        }
                    }
                } catch {
                } finally {
                    this._disposed = true;
                }
            }
        }

        /// <summary>
        /// Start calculating the estimated marking time.
        /// </summary>
        /// <param name="prepareEstimator">A delegate object that generates a time estimator.</param>
        /// <param name="completedAction">The process that is run when calculation is complete.</param>
        public void Start(Func<MarkingTimeEstimator> prepareEstimator, Action<double> completedAction) {
            // A null factory is ignored, and any earlier request state stays as it is.
            if (prepareEstimator == null) { return; }
            this._prepareEstimator = prepareEstimator;
            this._completedAction = completedAction;

            var bw = this.GetBackgroundWorker();
            // While busy, repeated calls collapse into a single rerun triggered from
            // RunWorkerCompleted. The estimator is created on the calling thread before the worker
            // starts.
            if (bw.IsBusy) {
                // Cancel the calculation if it is already running, and rereun the processing after it has been cancelled.
                this._isPendingStart = true;
                bw.CancelAsync();
            } else {
                // Generate a time estimator.
                var estimator = this._prepareEstimator();

                // Subscribe the events of worker.
                this.SubscribeWorkerEvents(bw);

                // Run the calculation in another thread.
                bw.RunWorkerAsync(estimator);
            }
        }

        private BackgroundWorker GetBackgroundWorker() {
            if (this._worker == null) {
                // Cancellation support is required for the CancelAsync call in Start.
                this._worker = new BackgroundWorker() {
                    WorkerReportsProgress = false,
                    WorkerSupportsCancellation = true,
                };
            }
            return this._worker;
        }

        private void SubscribeWorkerEvents(BackgroundWorker bw) {
            // Removing the handlers first keeps them from being attached twice when Start runs
            // again on the same worker.
            this.UnsubscribeWorkerEvents(bw);
            if (bw != null) {
                bw.DoWork += this.DoWork;
                bw.RunWorkerCompleted += this.RunWorkerCompleted;
            }
        }

        private void UnsubscribeWorkerEvents(BackgroundWorker bw) {
            if (bw != null) {
                bw.DoWork -= this.DoWork;
                bw.RunWorkerCompleted -= this.RunWorkerCompleted;
            }
        }

        private void DoWork(object sender, DoWorkEventArgs e) {
            // Retrieve the worker via the sender object
            if (!(sender is BackgroundWorker bw)) {
                throw new ArgumentNullException(nameof(sender), "sender isn't BackgroundWorker.");
            }
            // Setting e.Cancel here does not stop the work. The calculation still runs and a
            // result is still assigned.
            if (bw.CancellationPending) {
                // Cancelled since A Cancel method has been executed on BackgroundWorker already.
                e.Cancel = true;
            }

            // NaN is the result when the argument is not an estimator.
            double estimateTime = double.NaN;
            if (e.Argument is MarkingTimeEstimator estimator) {
                try {
                    // During the calculation, link the cancel status of the worker object(BackgroundWorker) to the calculator(MarkingTimeEstimator).
                    bool isCancelled() => bw.CancellationPending;
                    // The estimator polls this delegate to stop early. It is cleared in finally so
                    // the estimator keeps no reference to the worker.
                    estimator.IsCancelledDelegate = isCancelled;

                    // calculate the marking time in another thread.
                    estimateTime = estimator.CalcEstimatedMarkingTime();
                } finally {
                    // Release the cancel status check.
                    estimator.IsCancelledDelegate = null;
                }
            }

            if (bw.CancellationPending) {
                // Cancelled, but the calculation is complete.
                e.Cancel = true;
            }

            // The calculation of the estimated marking time is complete.
            e.Result = estimateTime;
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            var bw = sender as BackgroundWorker;

            /* Prepare to call the completed action object.*/
            var isPending = this._isPendingStart;
            var prepareEstimator = this._prepareEstimator;
            var completedAction = this._completedAction;

            /*Clean a local variable, because if you run the completed action here, the race condition with MarkingTimeAsyncCalculation.Start process happens. */
            // Not to thhe completed action twice after cancellation.
            this._isPendingStart = false;
            this._prepareEstimator = null;
            this._completedAction = null;

            // Unsubscribe the events of worker.
            this.UnsubscribeWorkerEvents(bw);

            // Error propagation from a worker thread to a main thread.
            if (e.Error != null) {
                // The worker's exception is rethrown on the completion thread. The fields are
                // already cleared, so no rerun happens after an error.
                throw new Exception(e.Error.Message, e.Error);
            }
            // A cancelled run goes back through Start before e.Result is read, because
            // RunWorkerCompletedEventArgs.Result throws when Cancelled is true. The callback is
            // skipped for that run.
            if (e.Cancelled || isPending) {
                // Restart - If caluclatin is cancelled, call the completed action by restarting MarkingTimeAsyncCalculation.Start process.
                this.Start(prepareEstimator, completedAction);
                return;
            }

            // Do not execute the following process if you rerun the calculation.
            // Run the process that is needed when the calculation is complete.
            if (e.Result is double result) {
                // Without a completed action, the result is discarded.
                if (completedAction != null) {
                    completedAction(result);
                }
            }
        }
        #endregion
    }
}
