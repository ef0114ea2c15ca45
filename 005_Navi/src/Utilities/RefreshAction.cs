/*
 * Runs a refresh delegate on the Livet UI dispatcher at ContextIdle priority and merges repeated
 * requests. A Start call made while a run is still queued or running only sets a pending flag, and
 * the completion handler then starts one more run. An exception from the refresh is stored; on
 * completion the clear delegate runs and the exception is rethrown wrapped in AggregateException.
 * The caller-supplied listener delegates hold the weak Completed subscription and drop it before
 * each new one and when a run completes.
 */
namespace Navi.Utilities
{
    using Livet.EventListeners.WeakEvents;
    using System;
    using System.Windows.Threading;

    /// <summary>
    /// 更新処理を表します。
    /// </summary>
    internal class RefreshAction
    {
        private readonly Action _refreshAction;
        private readonly Action _clearAction;
        private readonly Action<IDisposable> _addListenerAction;
        private readonly Action _remListenerAction;
        private DispatcherOperation _invokedOperation;
        private bool _isPending;
        private Exception _occurredException;

        /// <summary>
        /// <see cref="RefreshAction"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="refreshAction">更新処理</param>
        /// <param name="clearAction">クリア処理</param>
        /// <param name="addListenerAction">ウィーク イベント リスナー コレクションへの追加処理</param>
        /// <param name="remListenerAction">ウィーク イベント リスナー コレクションからの解除処理</param>
        public RefreshAction(Action refreshAction, Action clearAction, Action<IDisposable> addListenerAction, Action remListenerAction)
        {
            this._refreshAction = refreshAction;
            this._clearAction = clearAction;
            this._addListenerAction = addListenerAction;
            this._remListenerAction = remListenerAction;
        }

        /// <summary>
        /// 更新処理を開始します。
        /// </summary>
        public void Start()
        {
            if (this._refreshAction == null)
            {
                return;
            }

            // Having no earlier operation counts as Completed, so the first call always
            // dispatches; three Start calls while a run is queued still cause only one follow-up
            // run.
            var operationStatus = this._invokedOperation?.Status ?? DispatcherOperationStatus.Completed;
            if (DispatcherOperationStatus.Completed != operationStatus)
            {
                this._isPending = true;
                return;
            }

            this._invokedOperation = Livet.DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                try
                {
                    // Caught inside the dispatched delegate so that it does not surface from the
                    // dispatcher; the completion handler rethrows it later.
                    this._refreshAction();
                }
                catch (Exception ex)
                {
                    this._occurredException = ex;
                }
            }));

            this._remListenerAction?.Invoke();
            var weakHandler = new LivetWeakEventListener<EventHandler, EventArgs>(
                h => new EventHandler(h),
                h => this._invokedOperation.Completed += h,
                h => this._invokedOperation.Completed -= h,
                this.OnInvokedOperationCompleted);
            this._addListenerAction?.Invoke(weakHandler);
        }

        /// <summary>
        /// 更新処理の完了時に実行されるイベント ハンドラーです。
        /// </summary>
        /// <param name="sender">完了時に実行する処理</param>
        /// <param name="e">完了時のイベント引数</param>
        private void OnInvokedOperationCompleted(object sender, EventArgs e)
        {
            if (this._invokedOperation != null)
            {
                this._remListenerAction?.Invoke();
                this._invokedOperation = null;
            }

            if (this._occurredException != null)
            {
                var invokeException = this._occurredException;
                this._occurredException = null;
                if (invokeException != null)
                {
                    this._clearAction?.Invoke();
                    // The throw comes before the pending check, so a request flagged during a
                    // failed run is not started here; _isPending stays true until a later
                    // completion handles it.
                    throw new AggregateException(invokeException);
                }
            }

            if (this._isPending)
            {
                this._isPending = false;
                this.Start();
            }
        }
    }
}
