/*
 * Lets an outer asynchronous operation lend its progress callback to an inner operation for a
 * limited scope. The context copies a report action onto the inner operation's
 * CurrentReportProgressAction when created and sets it to null when disposed, so it fits a using
 * block. ReportProgress then forwards reports only while an action is set.
 */
using System;
using System.ComponentModel;

namespace LmCore.Utility {
    /// <summary>
    /// 外部から進捗報告用のアクションを受け取ることができる非同期処理の内部処理を表します。
    /// </summary>
    interface IReportableInsideAsyncOperation {
        Action<ProgressChangedEventArgs> CurrentReportProgressAction { get; set; }
    }

    /// <summary>
    /// IReportableInsideAsyncOperation 拡張メソッド 01
    /// </summary>
    internal static class ReportableInsideAsyncOperationExtensionMethods {
        /// <summary>
        /// CurrentReportProgressAction から Invoke 呼出しを行います。
        /// </summary>
        internal static void ReportProgress(this IReportableInsideAsyncOperation obj, int progressPercentage, object userState = null) {
            if (obj == null) { return; }
            // Each call wraps the percentage and user state in a new ProgressChangedEventArgs.
            // Without an object or an action, the report is dropped.
            obj.CurrentReportProgressAction?.Invoke(new ProgressChangedEventArgs(progressPercentage, userState));
        }
    }

    /// <summary>
    /// 非同期処理の内部処理に進捗報告用のアクションを設定し、破棄時に解除する Context クラスです。
    /// </summary>
    internal class ReportableInsideAsyncOperationContext : IDisposable {
        private bool disposed = false;

        private IReportableInsideAsyncOperation insideOperation = null;

        internal ReportableInsideAsyncOperationContext(IReportableInsideAsyncOperation insideOperation, IReportableInsideAsyncOperation outsideOperation) {
            // If either operation or the outer action is null, the context does nothing, and its
            // Dispose leaves the inner operation untouched.
            if (insideOperation == null || (outsideOperation == null || outsideOperation.CurrentReportProgressAction == null)) { return; }

            this.insideOperation = insideOperation;
            this.insideOperation.CurrentReportProgressAction = outsideOperation.CurrentReportProgressAction;
        }

        internal ReportableInsideAsyncOperationContext(IReportableInsideAsyncOperation insideOperation, Action<ProgressChangedEventArgs> reportAction) {
            // A null action leaves any action already set on the inner operation in place.
            if (insideOperation == null || reportAction == null) { return; }

            this.insideOperation = insideOperation;
            this.insideOperation.CurrentReportProgressAction = reportAction;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposal sets the action to null instead of restoring an earlier one, and runs only
        /// once.
        /// </summary>
        private void Dispose(bool disposing) {
            if (this.disposed) { return; }

            try {
                if (disposing) {
                    if (insideOperation != null) {
                        insideOperation.CurrentReportProgressAction = null;
                        insideOperation = null;
                    }
                }
            }
            catch {
                return;
            }
            finally {
                this.disposed = true;
            }
        }
    }
}
