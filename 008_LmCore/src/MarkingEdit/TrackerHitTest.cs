namespace LmCore.MarkingEdit
{
	using System;

	/// <summary>
	/// Tracker のヒットテストユーティリティ.
	/// </summary>
	internal static class TrackerHitTest
	{
		/// <summary>
		/// Tracker の Hit Test マージンのデフォルト.
		/// </summary>
		internal const int DefaultHitMarginPx = 16;

		/// <summary>
		/// Tracker の選択ハンドルの長さ.
		/// </summary>
		private const int HandleHitLength = 18;

		/// <summary>
		/// 回転ハンドルの線長.
		/// </summary>
		/// <param name="umPerPx">画面更新側の px 整数値 [um/pix]</param>
		/// <returns>[um]</returns>
		internal static double CalcHandleHitLength(double umPerPx) {
			return ConvertToUm<double>(HandleHitLength, umPerPx);
		}

		/// <summary>
		/// ヒットマージンのおおよそのデフォルト値の計算.
		/// </summary>
		/// <typeparam name="T">マージンの型</typeparam>
		/// <param name="umPerPx">画面更新側の px 整数値 [um/pix]</param>
		/// <returns>[um]</returns>
		internal static T CalcDefaultHitMargin<T>(double umPerPx)
			where T : struct, IFormattable, IComparable<T> {
			return ConvertToUm<T>(DefaultHitMarginPx, umPerPx);
		}

		/// <summary>
		/// Only int and double are handled. Any other T that passes the constraint throws
		/// NotSupportedException at run time.
		/// </summary>
		private static T ConvertToUm<T>(int hitLength, double umPerPx)
			where T : struct, IFormattable, IComparable<T> {
			switch (Type.GetTypeCode(typeof(T))) {
				case TypeCode.Int32:
					// Rounds away from zero, e.g. 18 px at 0.75 um/px gives 13.5, stored as 14.
					// The cast through object unboxes to T and is valid only because the type code
					// has matched.
					return (T)(object)((int)Math.Round(hitLength * umPerPx, MidpointRounding.AwayFromZero));

				case TypeCode.Double:
					return (T)(object)(hitLength * umPerPx);

				default:
					throw new NotSupportedException();
			}
		}
	}
}
