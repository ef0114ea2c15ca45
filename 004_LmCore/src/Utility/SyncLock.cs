/*
 * Provides a non-reentrant lock for use with using: Lock blocks on a one-slot semaphore and
 * returns a releaser whose Dispose frees the slot.
 */
using System;
using System.Threading;

namespace LmCore.Utility
{
	// usingステートメント用に排他実行制御を行う
	// 例
	// using (somelock.Lock())
	// {
	//   // ここで保護対象を実行する
	// }
	public class SyncLock
	{
		private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

		// ロックが取得できるまで待機する
		public IDisposable Lock()
		{
			this._semaphore.Wait();
			return new LockReleaser(this);
		}

		// 内部クラス
		private sealed class LockReleaser : IDisposable
		{
			private readonly SyncLock _toRelease;

			internal LockReleaser(SyncLock toRelease)
			{
				_toRelease = toRelease;
			}

			// SyncLockを開放する
			public void Dispose()
			{
				try
				{
					// A second Dispose would exceed the semaphore's maximum count and throw
					// SemaphoreFullException, which the catch swallows.
					_toRelease?._semaphore?.Release();
				}
				catch
				{
					// ロック解除処理が失敗した場合は無視する
				}
			}
		}
	}
}
