/*
 * Computes the length of a 2D cubic curve numerically. VarBezier or VarSpline first loads the
 * curve's polynomial coefficients into the static fields A to K. VarQ turns them into q0 to q4,
 * the coefficients of the squared speed. CalcDistance then integrates the speed with Simpson's
 * rule, so the setup call must come before the integration.
 */
using System;
using System.Windows;

namespace LmCore.Utility
{
	// スプラインの長さ計算
	public static class SplineLength
	{
		private const double k_1_24 = 1.0 / 24.0;

		// 多項式のパラメータ
		private static double A, B, C, E, F, G, I, J, K;

		// Bernstein基底形式の既約表記のベジエ曲線
		// t = [0, 1]の長さに調整済み
		internal static double CalcBezierLength(
			Point p0, Point p1, Point p2, Point p3)
		{
			// Example: the straight curve (0,0),(1,0),(2,0),(3,0) gives A = B = 0 and C = 3, so
			// the speed is 3 everywhere and the length returned is 3.
			VarBezier(ref p0, ref p1, ref p2, ref p3);
			return CalcDistance(0, 1);
		}

		// Catmull-Romスプライン
		// tsとteは範囲外の値も有効
		internal static double CalcSplineLength(
			Point p0, Point p1, Point p2, Point p3,
			double ts, double te)
		{
			VarSpline(ref p0, ref p1, ref p2, ref p3);
			return CalcDistance(ts, te);
		}

		private static void VarBezier(
			ref Point p0, ref Point p1, ref Point p2, ref Point p3)
		{
			A = -p0.X + 3 * p1.X - 3 * p2.X + p3.X;
			B = 3 * p0.X - 6 * p1.X + 3 * p2.X;
			C = -3 * p0.X + 3 * p1.X;

			E = -p0.Y + 3 * p1.Y - 3 * p2.Y + p3.Y;
			F = 3 * p0.Y - 6 * p1.Y + 3 * p2.Y;
			G = -3 * p0.Y + 3 * p1.Y;

			// 3次元には非対応
			K = J = I = 0;

			VarQ();
		}

		private static void VarSpline(
			ref Point p0, ref Point p1, ref Point p2, ref Point p3)
		{
			A = (-p0.X + 3 * p1.X - 3 * p2.X + p3.X) / 6;
			B = (p0.X - 2 * p1.X + p2.X) / 2;
			C = (-2 * p0.X - 3 * p1.X + 6 * p2.X - p3.X) / 6;

			E = (-p0.Y + 3 * p1.Y - 3 * p2.Y + p3.Y) / 6;
			F = (p0.Y - 2 * p1.Y + p2.Y) / 2;
			G = (-2 * p0.Y - 3 * p1.Y + 6 * p2.Y - p3.Y) / 6;

			// 3次元には非対応
			K = J = I = 0;

			VarQ();
		}

		private static double q0, q1, q2, q3, q4;
		private static void VarQ()
		{
			// These five terms come from expanding |(3A t² + 2B t + C, 3E t² + 2F t + G)|²; the
			// constant terms of x(t) and y(t) are not needed because only the derivative is
			// integrated.
			q0 = 9 * (A * A + E * E + I * I);
			q1 = 12 * (A * B + E * F + I * J);
			q2 = 4 * (B * B + F * F + J * J) + 6 * (A * C + E * G + I * K);
			q3 = 4 * (B * C + F * G + J * K);
			q4 = C * C + G * G + K * K;
		}

		private static double Func(double t)
		{
			return Math.Sqrt(q0 * t * t * t * t + q1 * t * t * t + q2 * t * t + q3 * t + q4);
		}

		private static double CalcDistance(double ts, double te)
		{
			// Composite Simpson's rule over eight equal steps h: each pair of steps adds h/3·(f0 +
			// 4f1 + f2), and h/3 = (te − ts)/24, hence k_1_24; te < ts yields a negative length.
			double duration = (te - ts) / 8;
			double[] ft = new double[9];

			for (int i = 0; i < 9; i++)
			{
				ft[i] = Func(ts + (duration * i));
			}

			double s0 = ft[0] + 4 * ft[1] + ft[2];
			double s1 = ft[2] + 4 * ft[3] + ft[4];
			double s2 = ft[4] + 4 * ft[5] + ft[6];
			double s3 = ft[6] + 4 * ft[7] + ft[8];

			return k_1_24 * (te - ts) * (s0 + s1 + s2 + s3);
		}
	}
}
