using System;
using System.Threading.Tasks;
using System.Windows.Threading;

using Navi.Messaging;

namespace Navi.Utilities
{
	/// <summary>
	/// 処理中ダイアログボックスの表示を行いつつ
	/// 時間がかかる処理を実行するクラスです。
	/// 
	/// 処理中ダイアログの表示を行うために
	/// メッセージングコーディネータのセットアップを完了したあとに
	/// 使用してください。
	/// </summary>
	class LongOperationExecuter
	{
		/// <summary>
		/// 処理実行中に処理中表示ダイアログボックスを表示させながら
		/// async/await を用いた非同期メソッド opeFunc の実行を行います。
		/// 
		/// raiseMessage へは処理中表示ダイアログボックスの
		/// ビューに対するキューイング制御を行うハンドラを渡していただく
		/// 必要があります。
		/// 
		/// 非同期メソッドの実行中は親メソッドの Execute は処理を
		/// 返却せずに、しかし UI スレッドはブロックしないように動作し続けます。
		/// </summary>
		internal static void Execute(Func<Task> opeFunc, Action<LongOperationMessage2> raiseMessage)
		{
			// Set inside the start callback, which raiseMessage must run before it returns, and
			// read afterwards.
			Exception toThrow = null;

			var message = new LongOperationMessage2()
			{
				StartAction
					= new LongOperationStartAction(
						(endAction) =>
						{
							var task = TaskUtil.WaitCompletedWithoutBlockingUI(opeFunc, DispatcherPriority.Background);

							// The end is signalled before the outcome is recorded, whether the
							// task failed or not.
							endAction?.Invoke(null);
							
							toThrow = TaskUtil.GetOccurredException(task);
						}),
			};

			raiseMessage?.Invoke(message);

			// The task's exception is rethrown wrapped in an AggregateException; with a null
			// raiseMessage nothing runs.
			if (null != toThrow)
				throw new AggregateException(toThrow);
		}

		/// <summary>
		/// 処理実行中に処理中表示ダイアログボックスを表示させながら
		/// async/await を用いた非同期メソッド opeFunc の実行を行います。
		/// 
		/// getResponse へは処理中表示ダイアログボックスの
		/// ビューに対するキューイング制御を行うハンドラを渡していただく
		/// 必要があります。
		/// 
		/// 非同期メソッドの実行中は親メソッドの Execute は処理を
		/// 返却せずに、しかし UI スレッドはブロックしないように動作し続けます。
		/// </summary>
		internal static TResult Execute<TResult>(Func<Task<TResult>> opeFunc, Func<LongOperationMessage2, LongOperationMessage2> getResponse)
		{
			Exception toThrow = null;

			var messageObj = new LongOperationMessage2()
			{
				StartAction
					= new Navi.Messaging.LongOperationStartAction(
						(endAction) =>
						{
							var task = Utilities.TaskUtil.WaitCompletedWithoutBlockingUI(opeFunc, DispatcherPriority.Background);

							// The result reaches the dialog through endAction and comes back as
							// the returned message's Response.
							endAction?.Invoke(Utilities.TaskUtil.GetResult(task));

							toThrow = Utilities.TaskUtil.GetOccurredException(task);
						}),
			};

			// GetResponse が処理終了を待つ
			var globalMessageObj = getResponse != null ? getResponse(messageObj) : null;

			// A failure is thrown before any result is read.
			if (null != toThrow)
				throw new AggregateException(toThrow);

			// A missing response, or one of another type, gives default(TResult).
			return
				((globalMessageObj?.Response is TResult result)
					? result
					: default(TResult));
		}
	}
}
