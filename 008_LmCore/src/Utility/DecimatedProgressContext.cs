/*
 * Counts steps toward a fixed total and, through PerformStep, tells the caller on which steps to
 * raise a progress notification, so that updates are thinned out. GetProgress turns the current
 * count into a 0–100 value through ProgressValueHelper. The interval is fixed once, in the
 * constructor. After IDisposable.Dispose, both methods throw ObjectDisposedException.
 */
using System;

namespace LmCore.Utility {
	/// <summary>
	/// 進捗を間引いてイベントを通知するコンテキストです。
	/// </summary>
	public class DecimatedProgressContext : IDisposable {
		private bool _isDisposed;

		private readonly int _TotalCount;
		/// <summary>
		/// Notify every _Interval steps: 1 for up to 10 steps, about 2 for up to 100, about 10 for
		/// up to 1000, and about 50 above that.
		/// </summary>
		private readonly int _Interval;
		private int _StepCount;

		/// <summary>
		/// DecimatedProgressContext クラスのインスタンスを初期化します。
		/// </summary>
		public DecimatedProgressContext(int totalCount) {
			_TotalCount = totalCount;
			_Interval = CalcInterval(totalCount);
			_StepCount = 0;
			_isDisposed = false;
		}

		/// <summary>
		/// ステップをカウントし、イベントを通知するタイミングを判定します。
		/// </summary>
		public bool PerformStep() {
			ThrowIfDisposed();

			var previousStepCount = _StepCount;

			var stepCount = ++_StepCount;

			var result = false;

			if (stepCount <= _TotalCount) {
				// The first and last steps always report. With total 50 and interval 2, steps 1,
				// 3, 5, … 49 and 50 return true. Steps past the total never report, so a total of
				// 0 never does.
				if (previousStepCount == 0 || _TotalCount == stepCount) {
					result = true;
				} else if (previousStepCount % _Interval == 0) {
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// 進捗状況を取得します。
		/// </summary>
		public int GetProgress() {
			ThrowIfDisposed();

			// An empty job counts as complete. This check also keeps the division by zero out of
			// CalcPercentage.
			if (_TotalCount == 0) {
				return 100;
			} else if (_StepCount == 0) {
				return 0;
			}

			return ProgressValueHelper.CalcPercentage(_StepCount, _TotalCount, 0, 100);
		}

		void IDisposable.Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// 間隔を算出します。
		/// </summary>
		private int CalcInterval(int totalCount) {
			if (totalCount <= 10) {
				return 1;
			}
			if (totalCount <= 100) {
				var baseValue = totalCount / 2;
				// Integer division brings this near 2. For example, 99 / (99 / 2) = 99 / 49 = 2.
				return Math.Max(1, totalCount / baseValue);
			}
			if (totalCount <= 1000) {
				var baseValue = totalCount / 10;
				return Math.Max(1, totalCount / baseValue);
			} else {
				var baseValue = totalCount / 50;
				return Math.Max(1, totalCount / baseValue);
			}
		}

		private void ThrowIfDisposed() {
			if (_isDisposed) {
				throw new ObjectDisposedException(GetType().ToString(), "コンテキストが破棄された後でメソッドが呼び出されました。");
			}
		}

		/// <summary>
		/// リソースを破棄します。
		/// </summary>
		private void Dispose(bool disposing) {
			if (_isDisposed is false) {
				_isDisposed = true;
			}
		}
	}
}
