/*
 * Finds where a cubic Bezier meets a straight line by turning the problem into a cubic polynomial
 * in the curve parameter t and solving it in closed form. GetIntersectionPoint builds the
 * polynomial from the line's A, B and C and the four control points, then keeps the real roots in
 * [0, 1]. Calculate solves the polynomial with Cardano's formula or, when there are three real
 * roots, with the trigonometric form. CrossPoint applies this to the four edges of a rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace LmCore.Utility
{
    /// <summary>
    /// 3次方程式を扱うクラス
    /// </summary>
    public static class CubicEquation
    {
        /// <summary>
        /// 長方形とBezierの交点情報を求める
        /// </summary>
        /// <param name="rect">System.Windows.Rectangle</param>
        /// <param name="bez">Bezier曲線</param>
        /// <returns>交点の有無</returns>
        internal static bool CrossPoint(Rect rect, LmCore.Utility.Bezier bez)
        {
            // Tests the lines through the four edges for roots in [0, 1]. A root counts as a
            // crossing only where its curve point lies within the rectangle's extent along that
            // edge, so a curve crossing an edge's extension outside the rectangle does not count.
            bool isCrossed = false;
            var p0 = new Point(rect.X, rect.Y);
            var p1 = new Point(rect.X + rect.Width, rect.Y);
            var p2 = new Point(rect.X + rect.Width, rect.Y + rect.Height);
            var p3 = new Point(rect.X, rect.Y + rect.Height);

            //各辺に対する交点の直線式を作る
            var l01 = new LinearEquation(p0, p1);
            var l01cross = GetIntersectionPoint(bez, l01);

            var l12 = new LinearEquation(p1, p2);
            var l12cross = GetIntersectionPoint(bez, l12);

            var l23 = new LinearEquation(p2, p3);
            var l23cross = GetIntersectionPoint(bez, l23);

            var l30 = new LinearEquation(p3, p0);
            var l30cross = GetIntersectionPoint(bez, l30);

            // Evaluates the curve at t in Bernstein form; onX is used for the horizontal edges and
            // onY for the vertical ones.
            Func<float, Point> at = t => (Point)(Math.Pow(1 - t, 3) * (Vector)bez.P0 + 3 * t * (1 - t) * (1 - t) * (Vector)bez.P1
                + 3 * t * t * (1 - t) * (Vector)bez.P2 + Math.Pow(t, 3) * (Vector)bez.P3);
            Func<float, bool> onX = t => at(t).X >= rect.Left && at(t).X <= rect.Right;
            Func<float, bool> onY = t => at(t).Y >= rect.Top && at(t).Y <= rect.Bottom;
            if (l01cross.Any(onX) || l12cross.Any(onY) || l23cross.Any(onX) || l30cross.Any(onY))
            {
                isCrossed = true;
            }

            return isCrossed;
        }

        /// <summary>
        /// Bezier曲線と直線の交点におけるtの値を小さい順に配列にして返す
        /// </summary>
        /// <param name="bez"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        internal static float[] GetIntersectionPoint(LmCore.Utility.Bezier bez, LinearEquation line)
        {
            /*
             * ａｘ+ｂｙ+ｃ=0
             * を解くのに渡す式に整形
             */

            var a = (line.A * bez.P0.X + line.B * bez.P0.Y + line.C);
            // Substituting the curve into A·x + B·y + C gives f(t) = a(1−t)³ + b·t(1−t)² +
            // c·t²(1−t) + d·t³, with the Bernstein factor 3 already folded into b and c.
            var b = 3 * (line.A * bez.P1.X + line.B * bez.P1.Y + line.C);
            var c = 3 * (line.A * bez.P2.X + line.B * bez.P2.Y + line.C);
            var d = (line.A * bez.P3.X + line.B * bez.P3.Y + line.C);

            double[] equation = new double[4];
            // Expanding f(t) in descending powers of t gives −a + b − c + d for t³, down to the
            // constant a; this is the order Calculate expects.
            equation[0] = (-a + b - c + d);
            equation[1] = (3 * a - 2 * b + c);
            equation[2] = (-3 * a + b);
            equation[3] = a;

            double[] r;
            double[] ri;
            Calculate(equation, out r, out ri);

            List<float> intersects = new List<float>();
            for (int i = 0; i < 3; i++)
            {
                // Only real roots inside the curve's parameter range count; NaN roots fail these
                // comparisons and are dropped, and the kept roots stay in the order Calculate
                // gives them.
                if (r[i] >= 0 && r[i] <= 1 && Math.Abs(ri[i]) < 0.0001)
                {
                    intersects.Add((float)r[i]);
                }

            }

            return intersects.ToArray();
        }

        internal static void Calculate(double[] a, out double[] r, out double[] ri)
        {
            double q = 0.0, p3 = 0.0, d = 0.0, t = 0.0, s = 0.0;

            double[] aa = new double[4];

            r = new double[3];
            ri = new double[3];

            for (int i = 0; i < 4; i++)
            {
                aa[i] = a[i];
            }

            // Without a t³ term the division below would be by zero, so the roots of
            // a[1]t² + a[2]t + a[3] = 0 are given instead, with NaN as the third root. When a[1]
            // is zero too, no finite root is given.
            if (FloatZero(a[0]))
            {
                double disc = a[2] * a[2] - 4 * a[1] * a[3];
                double sq = Math.Sqrt(Math.Abs(disc));
                r[0] = (-a[2] + (disc >= 0 ? sq : 0)) / (2 * a[1]);
                r[1] = (-a[2] - (disc >= 0 ? sq : 0)) / (2 * a[1]);
                ri[0] = disc >= 0 ? 0 : sq / (2 * a[1]);
                ri[1] = -ri[0];
                r[2] = double.NaN;
                return;
            }

            // Divides through to get a leading coefficient of 1. This is skipped when a[0] is
            // within 1e-6 of 1, and aa[0] itself is never changed.
            if (!(FloatZero(a[0] - 1)))
            {
                for (int i = 1; i < 4; i++)
                {
                    aa[i] = a[i] / aa[0];
                }
            }
            // Reduces to the depressed cubic: d is half its constant term and p3 is minus a third
            // of its linear coefficient, so s = d² − p3³ is the discriminant.
            q = aa[1] / 3.0;
            p3 = q * aa[1];
            d = 0.5 * (q * (p3 / 1.5 - aa[2]) + aa[3]);
            p3 = (p3 - aa[2]) / 3.0;
            t = p3 * p3 * p3;
            s = d * d - t;

            // A non-negative discriminant gives one real root and a complex-conjugate pair, whose
            // imaginary parts are zero when s is 0.
            if (s >= 0)
            {
                double psqrt;
                double p0;
                double p1;

                psqrt = Math.Sqrt(s) - d;
                // Math.Pow returns NaN for a negative base with a fractional exponent, so the real
                // cube root of a negative value is taken as minus the cube root of its magnitude.
                if (psqrt >= 0) p0 = Math.Pow(psqrt, 1.0 / 3.0);
                else p0 = -Math.Pow((-psqrt), 1.0 / 3.0);

                psqrt = -Math.Sqrt(s) - d;
                if (psqrt >= 0) p1 = Math.Pow(psqrt, 1.0 / 3.0);
                else p1 = -Math.Pow((-psqrt), 1.0 / 3.0);

                r[0] = p0 + p1 - aa[1] / 3.0;
                ri[0] = 0;
                r[1] = -0.5 * (p0 + p1) - aa[1] / 3.0;
                ri[1] = Math.Sqrt(3) * 0.5 * (p0 - p1);
                r[2] = -0.5 * (p0 + p1) - aa[1] / 3.0;
                ri[2] = -Math.Sqrt(3) * 0.5 * (p0 - p1);

            }
            else
            {
                double tt;
                double tp;
                double tz;

                // When d is near 0 the arctangent argument grows without bound, so its limit is
                // used: atan(1)/1.5 = (π/4)/1.5 = π/6, the same as (π/2)/3.
                if (FloatZero(d))
                {
                    tt = Math.Atan(1) / 1.5;
                }
                else
                {
                    tt = Math.Atan(Math.Sqrt(-s) / Math.Abs(d)) / 3.0;
                }

                // s < 0 means p3³ > d² ≥ 0, so p3 is positive and the square root is defined.
                tp = Math.Sqrt(p3) * (d < 0 ? 2.0 : -2.0);
                tz = Math.Cos(tt) * tp;
                p3 = -Math.Sqrt(0.75) * Math.Sin(tt) * tp - 0.5 * tz;
                tt = -p3 - tz - aa[1] / 3.0;
                tz -= aa[1] / 3.0;
                tp = p3 - aa[1] / 3.0;

                // These swaps leave r[0] holding the root with the smallest absolute value.
                if (Math.Abs(tz) > Math.Abs(tp))
                {
                    r[2] = tz;
                }
                else
                {
                    r[2] = tp;
                    tp = tz;
                }
                if (Math.Abs(tt) > Math.Abs(tp))
                {
                    r[1] = tt;
                }
                else
                {
                    r[1] = tp;
                    tp = tt;
                }
                r[0] = tp;

                for (int i = 0; i < 3; i++)
                {
                    ri[i] = 0;
                }
            }

        }
        /// <summary>
        /// Treats magnitudes up to 1e-6, stored as a float, as zero.
        /// </summary>
        private static bool FloatZero(double target)
        {
            float zero = 1.0e-6f;
            if (Math.Abs(target) <= zero)
            {
                return true;
            }
            return false;
        }
    }
}
