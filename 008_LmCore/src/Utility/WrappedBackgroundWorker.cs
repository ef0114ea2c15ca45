/*
 * Runs caller-supplied delegates on separate BackgroundWorker instances, one per RunAsync call,
 * and tracks them in a shared list so they can be queried, cancelled or disposed together. Each
 * run is wrapped in a WorkingItemContainer whose worker events are routed to this class's private
 * handlers. Those handlers find the container by worker reference and call its stored delegates.
 * On completion the handlers are detached, the item leaves the list and its worker is disposed.
 * One lock guards the list, and readers iterate over array snapshots of it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace LmCore.Utility
{
    public class WrappedBackgroundWorker : IDisposable
    {
        /// <summary>
        /// Set in a finally block, so it is set even if disposal throws, and a second Dispose does
        /// nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Guards _workingItems for IsBusy, Cancel, lookup, add and remove.
        /// </summary>
        private readonly object _thisLock = new object();

        /// <summary>
        /// Holds items from RunAsync until the completion handler removes them. Dispose sets it to
        /// null, and every locked access checks for that.
        /// </summary>
        private List<WorkingItemContainer> _workingItems;

        public WrappedBackgroundWorker()
        {
            this._workingItems = new List<WorkingItemContainer>();
        }

        #region -- Basic --
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                try
                {
                    if (disposing && (this._workingItems != null))
                    {
                        // The snapshot is taken and the field cleared before items are processed,
                        // so later add, find and remove calls see null and leave the list alone.
                        WorkingItemContainer[] snapshotItems = this._workingItems.ToArray();

                        this._workingItems = null;

                        foreach (WorkingItemContainer item in snapshotItems)
                        {
                            // Each item is cancelled, detached from the handlers, and then its
                            // worker is disposed. Any exception stops the loop and is swallowed,
                            // and the disposed flag is still set.
                            item.Cancel();
                            this.UnsubscribeEvents(item);
                            item.Dispose();
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    this._disposed = true;
                }
            }
        }
        #endregion

        #region  -- Property --
        /// <summary>
        /// True while any tracked worker is running; false with no items or after Dispose.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                lock (this._thisLock)
                {
                    if (this._workingItems != null)
                    {
                        WorkingItemContainer[] snapshotItems = this._workingItems.ToArray();
                        return snapshotItems.Any(i => i.IsBusy);
                    }
                }
                return false;
            }
        }
        #endregion

        #region  -- Method --
        /// <summary>
        /// Builds a container from the delegates, adds it to the list and starts it with the
        /// argument. If adding or starting throws, the container is disposed and the exception
        /// rethrown to the caller.
        /// </summary>
        public void RunAsync(BwArgumentBase argument,
                             Action<BwDoWorkEventContext> doWork,
                             Action<ProgressChangedEventArgs> progressChanged,
                             Action<RunWorkerCompletedEventArgs> completed,
                             bool allowCancel)
        {
            WorkingItemContainer item = this.CreateAddWorkingItem(doWork, progressChanged, completed, allowCancel);
            try
            {
                this.AddWorkingItem(item);
                item.Run(argument);
            }
            catch
            {
                item.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Requests cancellation on every tracked worker. Workers created with allowCancel false
        /// are skipped by the container's own check.
        /// </summary>
        public void Cancel()
        {
            lock (this._thisLock)
            {
                if (this._workingItems != null)
                {
                    WorkingItemContainer[] snapshotItems = this._workingItems.ToArray();
                    foreach (WorkingItemContainer item in snapshotItems)
                    {
                        item.Cancel();
                    }
                }
            }
        }
        #endregion

        #region  -- Event - private --
        /// <summary>
        /// Handles the worker's DoWork event. It checks for pending cancellation first, so a run
        /// cancelled right after it starts skips the caller's action and ends as cancelled.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker thisWorker = sender as BackgroundWorker;

            if ((thisWorker != null) && thisWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            BwArgumentBase argument = e.Argument as BwArgumentBase;
            if (argument != null)
            {
                if (argument.CurrentCulture != null)
                {
                    // Cultures carried in the argument are applied to the worker thread, so
                    // formatting and resource lookup there follow the caller's settings.
                    Thread.CurrentThread.CurrentCulture = argument.CurrentCulture;
                }

                if (argument.CurrentUICulture != null)
                {
                    Thread.CurrentThread.CurrentUICulture = argument.CurrentUICulture;
                }
            }

            // The container is matched by the worker that raised the event. If it is no longer
            // tracked, no action runs.
            WorkingItemContainer container = this.FindWorkingItem(thisWorker);
            if (container != null)
            {
                bool hasProgressEvent = container.ProgressChangedAction != null;
                // The context tells the action whether it may cancel and whether progress is
                // reported; progress counts as reported only when a progress delegate exists.
                BwDoWorkEventContext context = new BwDoWorkEventContext(e, thisWorker, container.AllowCancel, hasProgressEvent);
                container.InvokeDoWorkAction(context);
            }

            // A second check makes a cancel requested while the action ran end the run as
            // cancelled.
            if ((thisWorker != null) && thisWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker thisWorker = sender as BackgroundWorker;
            // Progress is forwarded only while the container is still in the list.
            WorkingItemContainer container = this.FindWorkingItem(thisWorker);
            if (container != null)
            {
                container.InvokeProgressChangedAction(e);
            }
        }

        /// <summary>
        /// The completed action runs before the handlers are detached and the item is removed.
        /// During the callback the item still counts toward IsBusy lookups, and removal afterwards
        /// disposes its worker.
        /// </summary>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker thisWorker = sender as BackgroundWorker;
            WorkingItemContainer container = this.FindWorkingItem(thisWorker);
            if (container != null)
            {
                container.InvokeCompletedAction(e);
            }

            this.UnsubscribeEvents(container);

            this.RemoveWorkingItem(container);
        }

        /// <summary>
        /// Handlers must be removed before the actions are cleared. The DoWork and ProgressChanged
        /// remove accessors only detach while the matching action is set, so clearing first would
        /// leave them attached.
        /// </summary>
        private void UnsubscribeEvents(WorkingItemContainer item)
        {
            if (item != null)
            {
                item.DoWork -= this.DoWork;
                item.ProgressChanged -= this.ProgressChanged;
                item.RunWorkerCompleted -= this.RunWorkerCompleted;

                item.DoWorkAction = null;
                item.ProgressChangedAction = null;
                item.CompletedAction = null;
            }
        }
        #endregion

        #region  -- Tool - private --
        /// <summary>
        /// Returns null for a null worker, after Dispose, or when no tracked container owns this
        /// worker.
        /// </summary>
        private WorkingItemContainer FindWorkingItem(BackgroundWorker worker)
        {
            if (worker != null)
            {
                lock (this._thisLock)
                {
                    if (this._workingItems != null)
                    {
                        WorkingItemContainer[] snapshotItems = this._workingItems.ToArray();
                        return snapshotItems.FirstOrDefault(i => i.IsSameWorker(worker));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The actions are assigned before subscribing, because each add accessor skips the
        /// subscription when its action is null. A null progressChanged leaves that worker event
        /// unhooked. A null doWork lets the job complete without doing any work.
        /// </summary>
        private WorkingItemContainer CreateAddWorkingItem(Action<BwDoWorkEventContext> doWork,
                                                          Action<ProgressChangedEventArgs> progressChanged,
                                                          Action<RunWorkerCompletedEventArgs> completed,
                                                          bool allowCancel)
        {
            WorkingItemContainer item = null;
            try
            {
                bool hasProgress = progressChanged != null;
                // Progress reporting is enabled on the worker only when a progress delegate is
                // given, because BackgroundWorker.ReportProgress throws when reporting is off.
                item = new WorkingItemContainer(hasProgress, allowCancel)
                {
                    DoWorkAction = doWork,
                    ProgressChangedAction = progressChanged,
                    CompletedAction = completed,
                };

                item.DoWork += this.DoWork;
                item.ProgressChanged += this.ProgressChanged;
                item.RunWorkerCompleted += this.RunWorkerCompleted;
            }
            catch
            {
                item.Dispose();
                throw;
            }

            return item;
        }

        /// <summary>
        /// Ignores null, and adds nothing once Dispose has cleared the list.
        /// </summary>
        private void AddWorkingItem(WorkingItemContainer item)
        {
            if (item != null)
            {
                lock (this._thisLock)
                {
                    if (this._workingItems != null)
                    {
                        this._workingItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// The item's worker is disposed even when the list has already been cleared.
        /// </summary>
        private void RemoveWorkingItem(WorkingItemContainer item)
        {
            if (item != null)
            {
                lock (this._thisLock)
                {
                    if (this._workingItems != null)
                    {
                        this._workingItems.Remove(item);
                    }
                }

                item.Dispose();
            }
        }
        #endregion

        #region -- Inner class --
        /// <summary>
        /// Owns one BackgroundWorker and the three caller delegates. Its custom event accessors
        /// pass subscriptions on to that worker.
        /// </summary>
        private class WorkingItemContainer : IDisposable
        {
            private bool disposed;

            private readonly BackgroundWorker _worker;

            public WorkingItemContainer(bool hasProgress,
                                        bool allowCancel)
            {
                this._worker = new BackgroundWorker
                {
                    WorkerReportsProgress = hasProgress,
                    WorkerSupportsCancellation = allowCancel
                };

                // Kept so the DoWork context can report the cancel setting without reading the
                // worker.
                this.AllowCancel = allowCancel;
            }

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (!this.disposed)
                {
                    try
                    {
                        if (disposing && (this._worker != null))
                        {
                            this._worker.Dispose();
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this.disposed = true;
                    }
                }
            }

            public Action<BwDoWorkEventContext> DoWorkAction { get; set; }

            public Action<ProgressChangedEventArgs> ProgressChangedAction { get; set; }

            public Action<RunWorkerCompletedEventArgs> CompletedAction { get; set; }

            public bool AllowCancel { get; private set; }

            public bool IsBusy
            {
                get
                {
                    return (this._worker != null) ? this._worker.IsBusy : false;
                }
            }

            /// <summary>
            /// Subscribing and unsubscribing reach the worker only while DoWorkAction is set, which
            /// ties the handler's lifetime to that delegate.
            /// </summary>
            public event DoWorkEventHandler DoWork
            {
                add
                {
                    if ((this._worker != null) && (this.DoWorkAction != null))
                    {
                        this._worker.DoWork += new DoWorkEventHandler(value);
                    }
                }
                remove
                {
                    if ((this._worker != null) && (this.DoWorkAction != null))
                    {
                        this._worker.DoWork -= new DoWorkEventHandler(value);
                    }
                }
            }

            /// <summary>
            /// Same rule as DoWork, tied to ProgressChangedAction.
            /// </summary>
            public event ProgressChangedEventHandler ProgressChanged
            {
                add
                {
                    if ((this._worker != null) && (this.ProgressChangedAction != null))
                    {
                        this._worker.ProgressChanged += new ProgressChangedEventHandler(value);
                    }
                }
                remove
                {
                    if ((this._worker != null) && (this.ProgressChangedAction != null))
                    {
                        this._worker.ProgressChanged -= new ProgressChangedEventHandler(value);
                    }
                }
            }

            /// <summary>
            /// Completion is forwarded whatever CompletedAction holds, so the owning wrapper always
            /// receives it and can remove the item.
            /// </summary>
            public event RunWorkerCompletedEventHandler RunWorkerCompleted
            {
                add
                {
                    if (this._worker != null)
                    {
                        this._worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(value);
                    }
                }
                remove
                {
                    if (this._worker != null)
                    {
                        this._worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(value);
                    }
                }
            }

            public void InvokeDoWorkAction(BwDoWorkEventContext context)
            {
                if (this.DoWorkAction != null)
                {
                    this.DoWorkAction(context);
                }
            }

            public void InvokeProgressChangedAction(ProgressChangedEventArgs e)
            {
                if (this.ProgressChangedAction != null)
                {
                    this.ProgressChangedAction(e);
                }
            }

            public void InvokeCompletedAction(RunWorkerCompletedEventArgs e)
            {
                if (this.CompletedAction != null)
                {
                    this.CompletedAction(e);
                }
            }

            /// <summary>
            /// BackgroundWorker.RunWorkerAsync throws if the worker is already busy. RunAsync
            /// starts each container once, right after creating it.
            /// </summary>
            public void Run(object argument)
            {
                if (this._worker != null)
                {
                    this._worker.RunWorkerAsync(argument);
                }
            }

            /// <summary>
            /// Only workers created with cancellation support receive CancelAsync; calling it on
            /// the others would throw.
            /// </summary>
            public void Cancel()
            {
                if ((this._worker != null) && (this._worker.WorkerSupportsCancellation))
                {
                    this._worker.CancelAsync();
                }
            }

            /// <summary>
            /// Reference comparison is how an event's sender is matched back to its container.
            /// </summary>
            public bool IsSameWorker(BackgroundWorker worker)
            {
                return object.ReferenceEquals(this._worker, worker);
            }
        }
        #endregion
    }
}
