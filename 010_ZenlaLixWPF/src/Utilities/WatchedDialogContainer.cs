/*
 * Keeps one shared list of open dialogs and closes them on request, innermost first. BeginWatch
 * records each dialog with a tag and attaches weak listeners for its Closing and Closed events.
 * When the data context is an IWindowCloseRequester, it also listens for that request; these
 * listeners live in the WatchedDialogItem and are disposed with it. Closing goes through
 * CloseWithOwnedWindows, which closes owned windows before their owner and stores the close reason
 * on the item. The Closed handler then drops the item, passes the reason to an
 * IWindowClosedHandler view model and reactivates the owner or main window. The three async entry
 * points take a shared AsyncLock.
 */
namespace ZenlaLix.WPF.Utilities
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;

	using Livet;
	using Livet.EventListeners;
	using Livet.EventListeners.WeakEvents;

	using LmCore.Utility;

	using Navi.Utilities;
	using Navi.ViewModels;

	using ZenlaLix.WPF.Dialogs;

	class WatchedDialogContainer
	{
		#region [静的フィールド]
		private static WatchedDialogContainer instance = null;
		private static readonly AsyncLock _locker = new();
		#endregion


		#region [フィールド]
		private readonly List<WatchedDialogItem> dialogs = new();
		#endregion


		#region [メソッド]
		private WatchedDialogContainer()
		{
			// 使用不可
		}


		/// <summary>
		/// Created on the first call; the constructor is private, so this is the only way to obtain
		/// a container.
		/// </summary>
		public static WatchedDialogContainer GetInstance()
		{
			return instance ??= new WatchedDialogContainer();
		}


		/// <summary>
		/// The list is copied and cleared first, then each item is disposed, which detaches its
		/// listeners and may dispose its data context; any exception is swallowed.
		/// </summary>
		public void Abandon()
		{
			try
			{
				var temp = this.dialogs?.ToArray();
				this.dialogs?.Clear();
				if (temp is not null)
				{
					foreach (var i in temp)
					{
						i?.Dispose();
					}
				}
			}
			catch
			{
				// 何もしない
			}
		}


		/// <summary>
		/// ダイアログの監視を開始します。
		/// </summary>
		/// <param name="dialog">
		/// 監視するダイアログ。
		/// </param>
		public void BeginWatch(Dialog dialog)
		{
			// Watches with an empty tag and without disposing the data context on close.
			BeginWatch(dialog, string.Empty, false);
		}


		/// <summary>
		/// ダイアログの監視を開始します。
		/// </summary>
		/// <param name="dialog">
		/// 監視するダイアログ。
		/// </param>
		public void BeginWatch(Dialog dialog, string tag, bool isDisposeDataContextWhenClosed)
		{
			// A null dialog is ignored and nothing is recorded.
			if (dialog is null)
			{
				return;
			}

			var item = new WatchedDialogItem(dialog, tag, isDisposeDataContextWhenClosed);

			// Window の Closing / Closed イベントを監視しておく
			var listenerForClosing = new LivetWeakEventListener<CancelEventHandler, CancelEventArgs>(
				h => new CancelEventHandler(h.Invoke),
				h => dialog.Closing += h,
				h => dialog.Closing -= h,
				this.OnClosing);
			var listenerForClosed = new LivetWeakEventListener<EventHandler, EventArgs>(
				h => new EventHandler(h.Invoke),
				h => dialog.Closed += h,
				h => dialog.Closed -= h,
				this.OnClosed);

			// LMSV1-571 Windows8.1 環境でダイアログの終了時にアプリケーションコアアサーションが生じるためクリーンアップ時使用する WeakEvent を記録しておく
			item.DisposablesForWindow.Add(listenerForClosing);
			item.DisposablesForWindow.Add(listenerForClosed);

			// ダイアログの要求するウィンドウ制御を監視しておく
			if (dialog.DataContext is IWindowCloseRequester requester)
			{
				var listener = new LivetWeakEventListener<CancelEventHandler, CancelEventArgs>(
					h => new CancelEventHandler(h.Invoke),
					h => requester.WindowCloseRequest += h,
					h => requester.WindowCloseRequest -= h,
					this.OnWindowCloseRequestedAsync);

				// LMSV1-571 Windows8.1 環境でダイアログの終了時にアプリケーションコアアサーションが生じるためクリーンアップ時使用する WeakEvent を記録しておく
				item.DisposablesForContext.Add(listener);
			}

			// ダイアログを記録しておく
			this.dialogs.Add(item);
		}


		/// <summary>
		/// With isForce every watched dialog is closed. Otherwise a dialog whose view model is an
		/// IWindowCloseRequester is closed only when its IsClosedByPageNavigated is true, and any
		/// other entry is closed regardless. The main window is activated afterwards.
		/// </summary>
		public async void CloseAllDialogsAsync(bool isForce)
		{
			using (await _locker.LockAsync())
			{
				var dialogs = this.dialogs.ToArray();
				var targetDialogs = new List<WatchedDialogItem>();

				foreach (var i in dialogs)
				{
					if (i.Target is not null)
					{
						if (i.Target.DataContext is IWindowCloseRequester viewModel)
						{
							// IWindowCloseRequester で、強制終了でない、ページ遷移によるクローズ要求でない場合は除外
							if (isForce ||
								!isForce && viewModel.IsClosedByPageNavigated)
							{
								targetDialogs.Add(i);
							}

							continue;
						}
					}

					// IWindowCloseRequester以外のもの（古いMapControlなど）は問答無用で閉じる
					targetDialogs.Add(i);
				}

				// LMSV1-1840 削除して無指定IndexOutOfRange回避
				targetDialogs.RemoveAll(i => i is null);
				// The list is in BeginWatch order, so reversing it closes the most recently opened
				// dialogs before older ones.
				targetDialogs.Reverse();

				var closeReason = (isForce ? CloseReason.Force : CloseReason.PageNavigated);
				foreach (var i in targetDialogs)
				{
					this.CloseWithOwnedWindows(i?.Target, closeReason);
				}

				this.TryActivateWindow(Application.Current.MainWindow);
			}
		}


		public async void CloseDialogAsync(string tag, CloseReason closeReason)
		{
			using (await _locker.LockAsync())
			{
				// 一つのタグで複数のダイアログが存在してしまう場合への対策
				var targetDialogs = this.dialogs.FindAll(i => StringHelper.CompareOrdinal(i.Tag, tag));

				// 新しいダイアログから閉じるようにする
				targetDialogs.Reverse();

				foreach (var i in targetDialogs)
				{
					this.CloseWithOwnedWindows(i?.Target, closeReason);
				}
			}
		}


		/// <summary>
		/// Reads the list without taking the lock and matches tags with
		/// StringHelper.CompareOrdinal.
		/// </summary>
		public bool Contains(string tag)
		{
			var dialog = this.dialogs.Find(i => StringHelper.CompareOrdinal(i.Tag, tag));
			return dialog is not null;
		}


		/// <summary>
		/// A view model implementing IWindowClosingHandler can veto the close by returning false
		/// from CanCloseWindow; other windows close normally.
		/// </summary>
		private void OnClosing(object sender, CancelEventArgs e)
		{
			if (sender is not Window window)
			{
				return;
			}

			if (window.DataContext is IWindowClosingHandler closebale)
			{
				e.Cancel = !closebale.CanCloseWindow();
			}
		}


		/// <summary>
		/// Cleanup exceptions are swallowed so that the owner, or the main window if no owner was
		/// found, is still activated.
		/// </summary>
		private void OnClosed(object sender, EventArgs e)
		{
			Window? parent = null;

			if (sender is Window dialog)
			{
				try
				{
					parent = this.AbandonClosedDialog(dialog);
				}
				catch
				{
					// LMSV1-571 Windows8.1 環境でダイアログの終了時にアプリケーションコアアサーションが生じる現象を回避
					// 何もしない
				}
			}

			this.TryActivateWindow(parent ?? Application.Current.MainWindow);
		}


		/// <summary>
		/// Removes the closed dialog's item along with any item whose Target was already cleared,
		/// reports the stored close reason to the view model, and returns the owner for
		/// reactivation. The item is disposed in finally, which detaches its listeners and may
		/// dispose the data context.
		/// </summary>
		private Window? AbandonClosedDialog(Window dialog)
		{
			if (dialog is null)
			{
				return null;
			}

			var item = this.dialogs.Find(i => i.Target == dialog);

			try
			{
				if (item is not null)
				{
					this.dialogs.Remove(item);
				}

				// 各設定画面で取得して使用するので、イベント側ではダイアログと共にDispose出来ない。
				// 念のためここで null 参照の分を削除する
				this.dialogs.RemoveAll(i => i.Target is null);

				// The reason is None unless CloseWithOwnedWindows set it before closing the
				// window.
				if (dialog.DataContext is IWindowClosedHandler window)
				{
					window.WindowClosed(item.CloseReason);
				}

				return dialog.Owner;
			}
			finally
			{
				item?.Dispose();
				item = null;
			}
		}


		/// <summary>
		/// Handles a view model's own close request: the dialog whose data context is the sender is
		/// closed, together with its owned windows, with reason User.
		/// </summary>
		private async void OnWindowCloseRequestedAsync(object sender, CancelEventArgs e)
		{
			using (await _locker.LockAsync())
			{
				if (sender is IWindowCloseRequester requester)
				{
					var item = this.dialogs.Find(i => i.Target.DataContext == requester);
					{
						this.CloseWithOwnedWindows(item?.Target, CloseReason.User);
					}
				}
			}
		}


		/// <summary>
		/// Activation runs on the UI dispatcher and is skipped when the window is null or already
		/// active.
		/// </summary>
		private void TryActivateWindow(Window? window)
		{
			DispatcherHelper.UIDispatcher?.Invoke(() =>
			{
				try
				{
					if ((window is not null) && !window.IsActive)
					{
						window.Activate();
					}
				}
				catch
				{
					// 何もしない
				}
			});
		}


		/// <summary>
		/// Depth-first: every owned window is closed, in reverse of OwnedWindows order, before its
		/// owner, so A owning B owning C closes C, then B, then A. Owned windows that are not
		/// watched are still closed, but no reason is recorded for them.
		/// </summary>
		private void CloseWithOwnedWindows(Window? owner, CloseReason closeReason)
		{
			if (owner is null)
			{
				return;
			}

			// このダイアログから表示されているダイアログがあれば先に閉じる
			var ownedWindows = owner.OwnedWindows.Cast<Window>().ToList();
			if (0 < ownedWindows.Count)
			{
				// LMSV1-1840 あらかじめクローズすべきウィンドウ参照がnullの項目を削除して index ズレを回避
				ownedWindows.RemoveAll(i => i is null);
				ownedWindows.Reverse();

				foreach (var i in ownedWindows)
				{
					this.CloseWithOwnedWindows(i, closeReason);
				}
			}

			// 表示されているダイアログがなくなった時点で自分自身を閉じる
			WatchedDialogItem? item = null;
			if (owner is Dialog)
			{
				// ダイアログは閉じられたときに自動的にディスポーズする指定のあるものがある
				item = this.dialogs.Find(i => i.Target == owner);
				if (item is not null)
				{
					// Stored before Close so that the Closed handler can pass it on to
					// IWindowClosedHandler.
					item.CloseReason = closeReason;
				}
			}
			DispatcherHelper.UIDispatcher.Invoke(() => owner.Close());

			// マニュアルでクローズした場合は、Current.Closed が呼ばれないので、item をここで対処
			if ((item is not null) && this.dialogs.Contains(item))
			{
				// When the dialog reports IsClosed and its item is still listed, the item is
				// removed and disposed here.
				if (item.Target?.IsClosed ?? false)
				{
					this.dialogs.Remove(item);

					item.Dispose();
					item = null;
				}
			}
		}


		/// <summary>
		/// ダイアログの監視情報を表します。
		/// </summary>
		private class WatchedDialogItem : IDisposable
		{
			private bool disposed;
			private bool isDisposeDataContext;


			/// <summary>
			/// A null tag is stored as an empty string.
			/// </summary>
			public WatchedDialogItem(Dialog target, string tag, bool isDispose)
			{
				this.Target = target;
				this.Tag = tag ?? String.Empty;
				this.DisposablesForWindow = new LivetCompositeDisposable();
				this.DisposablesForContext = new LivetCompositeDisposable();
				this.IsDisposeDataContext = isDispose;
				this.CloseReason = CloseReason.None;
			}


			public Dialog? Target
			{
				get;
				private set;
			}


			public string Tag
			{
				get;
				private set;
			}


			public LivetCompositeDisposable? DisposablesForWindow
			{
				get;
				private set;
			}


			public LivetCompositeDisposable? DisposablesForContext
			{
				get;
				private set;
			}


			public bool IsDisposeDataContext
			{
				get => this.isDisposeDataContext;
				private set => this.isDisposeDataContext = value;
			}


			public CloseReason CloseReason
			{
				get;
				set;
			}


			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}


			/// <summary>
			/// Runs only once, because disposed is set in finally even when cleanup throws. Target
			/// is cleared first, then the context listeners and the window listeners are disposed.
			/// </summary>
			private void Dispose(bool disposing)
			{
				if (!this.disposed)
				{
					try
					{
						if (disposing)
						{
							var dialog = this.Target;
							this.Target = null;

							this.RemoveAllDisposablesForContext();
							this.RemoveAllDisposablesForWindow();

							// ダイアログが存在していて、かつ、ダイアログクローズ時に DataContext をディスポーズする指定の場合
							if (dialog is not null && this.IsDisposeDataContext)
							{
								if (dialog.DataContext is IDisposable disposable)
								{
									// 直後に DataContext にアクセスする可能性が僅かに残っているため、一応、
									// ディスポーズ直前に DataContext == null にしておいて直後の参照では
									// 既にディスポーズされていることが分かる状態になっているようにしておく
									dialog.DataContext = null;
									disposable.Dispose();
									disposable = null;
								}
							}
						}
					}
					catch
					{
						// 何もしない
					}
					finally
					{
						this.disposed = true;
					}
				}
			}


			private void RemoveAllDisposablesForWindow()
			{
				var temp = this.DisposablesForWindow;

				// The property is cleared before disposing, so a repeated call finds null and
				// disposes nothing twice.
				this.DisposablesForWindow = null;
				CompositeDisposableHelper.SafeDispose(temp);
			}

			public void RemoveAllDisposablesForContext()
			{
				var temp = this.DisposablesForContext;

				this.DisposablesForContext = null;
				CompositeDisposableHelper.SafeDispose(temp);
			}
		}
		#endregion
	}
}
