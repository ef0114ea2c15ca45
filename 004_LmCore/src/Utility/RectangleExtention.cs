/*
 * Tests whether a cubic Bezier lies inside a rectangle: both end points must be inside and
 * CubicEquation.CrossPoint must find no edge crossing, since a continuous curve that starts inside
 * can only leave by crossing an edge.
 */
using System.Windows;

namespace LmCore.Utility
{
    /// <summary>
    /// System.Windows.Rectangleを拡張するメソッドを定義するクラス
    /// </summary>
    public static class RectangleExtention
    {
        /// <summary>
        /// 範囲内にベジエが内包されているかを判定する
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="bez"></param>
        /// <returns></returns>
        internal static bool ContainsBezier(this System.Windows.Rect rect, LmCore.Utility.Bezier bez)
        {
            bool isIncluded = false;
            if (rect.Contains(bez.P0) && rect.Contains(bez.P3))
            {
                if (!CubicEquation.CrossPoint(rect, bez))
                {
                    isIncluded = true;
                }
            }
            return isIncluded;
        }
    }
}
