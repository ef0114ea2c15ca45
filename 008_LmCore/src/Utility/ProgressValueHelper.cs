/*
 * Maps progress into the integer range start..end, from either a count out of a total or a 0–100
 * percentage. It truncates and then clamps into the range.
 */
using System;

namespace LmCore.Utility {
	/// <summary>
	/// 進捗計算ヘルパーです。
	/// </summary>
	public static class ProgressValueHelper {
		public static int CalcPercentage(int currentCount, int totalCount, int start, int end) {
			var length = end - start;

			// Example: 1 of 3 mapped into 0–100 gives 0.333 × 100 = 33.3, which truncates to 33.
			var percentage = (int)Math.Truncate(currentCount / (double)totalCount * length) + start;

			percentage = Math.Max(start, Math.Min(percentage, end));

			return percentage;
		}

		public static int CalcPercentage(int progressPercentage, int start, int end) {
			var length = (end - start) * 0.01;

			var percentage = (int)Math.Truncate(progressPercentage * length) + start;

			percentage = Math.Max(start, Math.Min(percentage, end));

			return percentage;
		}
	}
}
