/*
 * Gives async code one-at-a-time access with a single-slot SemaphoreSlim. LockAsync hands back a
 * task whose IDisposable releases the slot when disposed. The caller must dispose it exactly once
 * to let the next waiter in.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LmCore.Utility
{
    public class AsyncLock
    {
        /// <summary>
        /// Initial and maximum counts of 1 allow one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public Task<IDisposable> LockAsync()
        {
            var wait = this._semaphore.WaitAsync();
            // Fast path: if the slot was free, the releaser is returned at once without scheduling
            // a continuation.
            if (wait.IsCompleted)
            {
                return Task.FromResult(this.CreateReleaser(this));
            }
            else
            {
                var ct = CancellationToken.None;
                var co = TaskContinuationOptions.ExecuteSynchronously;
                var taskScheduler = TaskScheduler.Default;

                // The continuation runs inline on the default scheduler once the wait completes,
                // and the None token means the wait cannot be cancelled.
                return wait.ContinueWith(
                    (_, state) => { return this.CreateReleaser(state); },
                    this/* state */,
                    ct,
                    co,
                    taskScheduler);
            }
        }

        /// <summary>
        /// Returns null when state is not an AsyncLock.
        /// </summary>
        private IDisposable CreateReleaser(object state)
        {
            IDisposable ret = null;
            AsyncLock self;
            if ((self = state as AsyncLock) != null)
            {
                ret = new LockReleaser(self);
            }

            return ret;
        }

        private sealed class LockReleaser : IDisposable
        {
            private readonly AsyncLock _toRelease;

            internal LockReleaser(AsyncLock toRelease)
            {
                this._toRelease = toRelease;
            }

            public void Dispose()
            {
                try
                {
                    // A second Dispose releases again; above the maximum count Release throws
                    // SemaphoreFullException, which the catch below also absorbs.
                    this._toRelease?._semaphore?.Release();
                }
                catch
                {
                    // SemaphoreSlim.Dispose中のスレッドに制御がわたったり、複数スレッドで実行される事によって例外発生しているので、catch略。
                }
            }
        }
    }
}
