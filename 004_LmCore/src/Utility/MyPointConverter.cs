/*
 * Converts points between System.Drawing and WPF. System.Drawing points are integers, so
 * converting from WPF drops fractions.
 */
using System.Drawing;

namespace LmCore.Utility
{
	/// <summary>
	/// 座標変換クラス
	/// </summary>
	public static class MyPointConverter
	{
		public static System.Windows.Point ConvertDrawPtToWindowPt(Point p)
		{
			return new System.Windows.Point(p.X, p.Y);
		}

		public static Point ConvertWindowPtToDrawPt(System.Windows.Point p)
		{
			// Casting truncates toward zero: 2.9 becomes 2 and -1.7 becomes -1.
			var x = (int)(p.X);
			var y = (int)(p.Y);
			return new Point(x, y);
		}
	}
}
