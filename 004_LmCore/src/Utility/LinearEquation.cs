using System;

using System.Drawing;

namespace LmCore.Utility
{
    /// <summary>
    /// Holds a line as a·x + b·y + c = 0. The coefficients are read-only from outside the class.
    /// </summary>
    class LinearEquation
    {
        private double a;
        private double b;
        private double c;

        public double A
        {
            get { return a; }
        }

        public double B
        {
            get { return b; }
        }

        public double C
        {
            get { return c; }
        }


        /// <summary>
        /// 方程式を初期化します。
        /// ax + by + c = 0
        /// </summary>
        internal LinearEquation()
        {
            // The default coefficients describe the line x + y = 0.
            this.a = 1;
            this.b = 1;
            this.c = 0;
        }


        /// <summary>
        /// 直線の一般式を作成します。
        /// a * x + b * y + c = 0
        /// </summary>
        /// <param name="a">直線の一般式の係数a。</param>
        /// <param name="b">直線の一般式の係数b。</param>
        /// <param name="c">直線の一般式の係数c。</param>
        internal LinearEquation(double a, double b, double c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }


        /// <summary>
        /// 2点から、直線の一般式を作成します。
        ///  (y2-y1)x - (x2-x1)y + (x2y1 - x1y2) = 0
        /// </summary>
        /// <param name="p1">1つめの頂点</param>
        /// <param name="p2">2つめの頂点</param>
        internal LinearEquation(System.Windows.Point p1, System.Windows.Point p2)
        {
            // For p1 (0,0) and p2 (2,2), this gives a=2, b=-2, c=0, which is the line y = x.
            this.a = p2.Y - p1.Y;
            this.b = p1.X - p2.X;
            this.c = p2.X * p1.Y - p1.X * p2.Y;
        }


        /// <summary>
        /// 2点から、直線の一般式を作成します。
        ///  (y2-y1)x - (x2-x1)y + (x2y1 - x1y2) = 0
        /// </summary>
        /// <param name="p1">1つめの頂点</param>
        /// <param name="p2">2つめの頂点</param>
        internal LinearEquation(PointF p1, PointF p2)
        {
            this.a = p2.Y - p1.Y;
            this.b = p1.X - p2.X;
            this.c = p2.X * p1.Y - p1.X * p2.Y;
        }


        /// <summary>
        /// 直線の一般式を作成します。
        /// ax + by + c = 0
        /// </summary>
        /// <param name="p">線が通る座標点</param>
        /// <param name="vector">直線が表すベクトル</param>
        internal LinearEquation(Point p, TMathVector vector)
        {
            // (-vy, vx) is perpendicular to the direction vector. c is then chosen so that p
            // satisfies the equation.
            this.a = -vector.Y;
            this.b = vector.X;
            this.c = -(this.a * p.X + this.b * p.Y);
        }


        /// <summary>
        /// 与えられたX座標値から、Y座標値を計算して返します。
        /// </summary>
        /// <param name="x">x座標値</param>
        /// <returns>X座標の時の直線上のy座標の値を返します。</returns>
        internal double Y(double x)
        {
            // b is zero for a vertical line. The double division then yields infinity or NaN
            // instead of throwing.
            return -(this.a * x + this.c) / this.b;
        }


        /// <summary>
        /// 垂線の方程式を作成します。
        /// </summary>
        /// <param name="p">垂線が通る座標点</param>
        /// <returns>垂線を表す情報を返します。</returns>
        internal LinearEquation NormalLine(Point p)
        {
            // Swapping a and b, with one sign flipped, turns the normal by 90°. c is then set so
            // that the new line passes through p.
            LinearEquation result = new LinearEquation()
            {
                a = -this.b,
                b = this.a
            };
            result.c = -(result.a * p.X + result.b * p.Y);

            return result;
        }


        /// <summary>
        /// 指定した直線に対して、その交点を計算して返します。
        /// </summary>
        /// <param name="crossing">もう一つの直線。</param>
        /// <param name="p">交点の座標を返します。直線が平行なら座標値(0,0)を返します。</param>
        /// <returns>直線が交わっていたらTrueを返します。</returns>
        internal bool CrossPoint(LinearEquation crossing, out Point p)
        {
            p = new Point();
            // This is the determinant of the two lines. Zero means they are parallel or coincide,
            // and p stays (0,0).
            double kai = this.a * crossing.b - this.b * crossing.a;

            if (!kai.AreVirtuallyEqual(0d))   //=0なら2直線は平行
            {
                // Cramer's rule. For x + y - 2 = 0 and x - y = 0: kai = -2, nx = (0 - 2) / -2 = 1,
                // and Y(1) gives 1. The crossing is (1,1).
                double nx = (this.b * crossing.c - this.c * crossing.b) / kai;
                // Y comes from whichever line is not vertical. Both cannot be vertical here,
                // because kai would then be zero.
                double ny = !this.b.AreVirtuallyEqual(0d) ? this.Y(nx) : crossing.Y(nx);
                // The crossing is rounded to integers using banker's rounding.
                p.X = (int)Math.Round(nx);
                p.Y = (int)Math.Round(ny);

                return true;
            }

            return false;
        }
    }
}
