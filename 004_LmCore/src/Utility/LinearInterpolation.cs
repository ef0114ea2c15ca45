/*
 * Piecewise-linear lookup over (x, y) points. The constructor builds one LinearEquation per
 * adjacent pair, and GetValue finds the segment that holds x. Points must be in ascending x order,
 * because a segment matches only when x lies strictly between its ends. No extrapolation is done.
 */
using System;
using System.Windows;

namespace LmCore.Utility
{
    /// <summary>
    /// 線形補間法の取得機能を持つクラスです。
    /// </summary>
    internal class LinearInterpolation
    {

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="points">既知の値を格納した点情報のリスト</param>
        internal LinearInterpolation(params Point[] points)
        {
            if (null == points)
            {
                throw new ArgumentNullException();
            }
            // A single point is accepted but yields no segments. GetValue then answers only for x
            // near that point's X.
            if (0 >= points.Length)
            {
                throw new ArgumentException();
            }

            Points = points;
            _equations = new LinearEquation[points.Length - 1];
            for (int counter = 1; counter < points.Length; counter++)
            {
                _equations[counter - 1] = new LinearEquation(points[counter - 1], points[counter]);
            }
        }

        /// <summary>
        /// (x,y) のポイントリストを取得します。
        /// </summary>
        internal Point[] Points { get; private set; }

        /// <summary>
        /// 指定した x 座標の値(y 座標)を取得します。
        /// </summary>
        /// <param name="x">既知の x 座標</param>
        /// <returns>x に対応する y 座標、もしくはそれに近い値</returns>
        internal double GetValue(double x)
        {
            if (DoubleOperations.AreVirtuallyEqual(x, Points[0].X))
            {
                return Points[0].Y;
            }

            // An x that is virtually equal to a stored X returns that stored y exactly. An x
            // strictly inside a segment uses the segment's equation, e.g. the line through (0,0)
            // and (10,20) gives 10 at x = 5. Any x outside the first and last X throws.
            for (int counter = 1; counter < Points.Length; counter++)
            {
                if (DoubleOperations.AreVirtuallyEqual(x, Points[counter].X))
                {
                    return Points[counter].Y;
                }
                if (Points[counter - 1].X < x && x < Points[counter].X)
                {
                    return _equations[counter - 1].Y(x);
                }
            }
            throw new ArgumentOutOfRangeException();
        }

        private readonly LinearEquation[] _equations;
    }
}
