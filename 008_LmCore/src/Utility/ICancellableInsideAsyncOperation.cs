/*
 * Lets an outer asynchronous operation lend its cancellation check to an inner operation for a
 * limited scope. The context copies a cancel function onto the inner operation's CurrentCancelFunc
 * when created and sets it to null when disposed, so it fits a using block. IsCancelRequested
 * answers false whenever the object or its function is missing.
 */
using System;

namespace LmCore.Utility {
    /// <summary>
    /// 外部からキャンセル要求の判定関数を受け取ることができる非同期処理の内部処理を表します。
    /// </summary>
    interface ICancellableInsideAsyncOperation {
        Func<bool> CurrentCancelFunc { get; set; }
    }

    /// <summary>
    /// ICancellableInsideAsyncOperation 拡張メソッド
    /// </summary>
    internal static class CancellableInsideAsyncOperationExtensionMethods {
        /// <summary>
        /// CurrentCancelFunc からキャンセル要求の有無を取得します。
        /// </summary>
        internal static bool IsCancelRequested(this ICancellableInsideAsyncOperation obj) {
            // A missing object or function means no cancellation, for example for an inner
            // operation used outside any context.
            return obj != null && obj.CurrentCancelFunc != null && obj.CurrentCancelFunc();
        }
    }

    /// <summary>
    /// 非同期処理の内部処理にキャンセル判定関数を設定し、破棄時に解除する Context クラスです。
    /// </summary>
    internal class CancellableInsideAsyncOperationContext : IDisposable {
        private bool disposed = false;

        private ICancellableInsideAsyncOperation insideOperation = null;

        internal CancellableInsideAsyncOperationContext(ICancellableInsideAsyncOperation insideOperation, ICancellableInsideAsyncOperation outsideOperation) {
            // If either operation or the outer function is null, the context does nothing, and its
            // Dispose leaves the inner operation untouched.
            if (insideOperation == null || (outsideOperation == null || outsideOperation.CurrentCancelFunc == null)) { return; }

            this.insideOperation = insideOperation;
            this.insideOperation.CurrentCancelFunc = outsideOperation.CurrentCancelFunc;
        }

        internal CancellableInsideAsyncOperationContext(ICancellableInsideAsyncOperation insideOperation, Func<bool> cancelFunc) {
            // A null function leaves any function already set on the inner operation in place.
            if (insideOperation == null || cancelFunc == null) { return; }

            this.insideOperation = insideOperation;
            this.insideOperation.CurrentCancelFunc = cancelFunc;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposal sets the function to null instead of restoring an earlier one, and runs only
        /// once.
        /// </summary>
        private void Dispose(bool disposing) {
            if (this.disposed) { return; }

            try {
                if (disposing) {
                    if (insideOperation != null) {
                        insideOperation.CurrentCancelFunc = null;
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
