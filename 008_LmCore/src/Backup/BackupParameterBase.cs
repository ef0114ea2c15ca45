using System;
using System.ComponentModel;

namespace LmCore.Backup
{
    /// <summary>
    /// Base of the backup and restore parameters: holds the progress and completion callbacks
    /// that the asynchronous services hand to their background worker.
    /// </summary>
    public abstract class BackupParameterBase
    {
        private Action<ProgressChangedEventArgs> _progressChangedAction;
        private Action<RunWorkerCompletedEventArgs> _completedAction;

        /// <summary>
        /// Sets the callbacks the asynchronous run reports to. Both are required before the
        /// service starts a worker.
        /// </summary>
        public void SetActions(Action<ProgressChangedEventArgs> progressChanged, Action<RunWorkerCompletedEventArgs> completed)
        {
            _progressChangedAction = progressChanged;
            _completedAction = completed;
        }

        internal Action<ProgressChangedEventArgs> GetProgressChangedAction() => _progressChangedAction;

        internal Action<RunWorkerCompletedEventArgs> GetCompletedAction() => _completedAction;
    }
}
