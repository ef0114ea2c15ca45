/*
 * Runs asynchronous work on the thread pool while the calling UI thread keeps pumping its
 * dispatcher, so the window stays responsive during the wait. Two further helpers read a task's
 * result or exception without throwing. The wait methods return the task itself rather than its
 * result, so callers combine them with GetResult and GetOccurredException.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

using LmCore.Utility;

using Livet;

namespace Navi.Utilities
{
    /// <summary>
    /// タスクヘルパー クラスです。
    /// </summary>
    internal static class TaskUtil
    {
        /// <summary>
        /// 処理完了を待ちます。UI はブロックしません。
        /// </summary>
        /// <param name="function">指定された戻り値のない汎用関数。</param>
        /// <param name="priority">ディスパッチャ優先度。</param>
        /// <returns>タスク。</returns>
        internal static Task WaitCompletedWithoutBlockingUI(Func<Task> function, DispatcherPriority priority = DispatcherPriority.Background)
        {
            // Task.Run with a task-returning function gives a task that completes only when the
            // async function itself finishes.
            var task = Task.Run(function);

            // Each pass dispatches an empty action at the given priority and waits for it, which
            // gives the UI dispatcher a chance to process queued work before the completion check
            // runs again.
            while (!task.IsCompleted)
            {
                // When the application has gone away, the loop exits and the returned task may
                // still be running, so callers should not assume it has completed.
                if (System.Windows.Application.Current == null)
                {
                    // 強制終了（ログオフ、シャットダウン等）
                    break;
                }

                // UI スレッドに溜まった処理を実行させる
                DispatcherHelper.UIDispatcher.Invoke(priority, new Action(() => { return; }));
            }

            return task;
        }

        /// <summary>
        /// 処理完了を待ちます。UI はブロックしません。
        /// </summary>
        /// <typeparam name="TResult">結果の型。</typeparam>
        /// <param name="function">指定された戻り値ありの汎用関数。</param>
        /// <param name="priority">ディスパッチャ優先度。</param>
        /// <returns>タスク。</returns>
        internal static Task<TResult> WaitCompletedWithoutBlockingUI<TResult>(Func<Task<TResult>> function, DispatcherPriority priority = DispatcherPriority.Background)
        {
            // Same loop as the non-generic overload; the typed task is returned so that its result
            // can be read with GetResult.
            var task = Task.Run(function);

            while (!task.IsCompleted)
            {
                if (System.Windows.Application.Current == null)
                {
                    // 強制終了（ログオフ、シャットダウン等）
                    break;
                }

                // UI スレッドに溜まった処理を実行させる
                DispatcherHelper.UIDispatcher.Invoke(priority, new Action(() => { return; }));
            }

            return task;
        }

        /// <summary>
        /// タスクの結果を取得します。
        /// </summary>
        /// <typeparam name="TResult">結果の型。</typeparam>
        /// <param name="task">タスク。</param>
        /// <returns>タスクの結果。失敗またはキャンセルされた場合は既定値が返却されます。</returns>
        internal static TResult GetResult<TResult>(Task<TResult> task)
        {
            TResult result = default(TResult);

            // A null, faulted or cancelled task yields default(TResult), for example 0 for int or
            // null for a reference type, instead of throwing. Reading Result on a task that is
            // still running waits until it finishes.
            if (task != null && !task.IsFaulted && !task.IsCanceled)
            {
                result = task.Result;
            }

            return result;
        }

        /// <summary>
        /// タスクで送出された例外を取得します。
        /// </summary>
        /// <param name="task">タスク。</param>
        /// <returns>送出された例外。無い場合は null が返却されます。</returns>
        internal static AggregateException GetOccurredException(Task task)
        {
            if (task == null)
            {
                return null;
            }

            // A faulted task yields its AggregateException, which wraps the original exceptions. A
            // cancelled or successful task yields null.
            return task.IsFaulted ? task.Exception : null;
        }
    }
}
