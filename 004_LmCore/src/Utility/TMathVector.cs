using System;
using System.Drawing;

namespace LmCore.Utility
{
	/// <summary>
	/// A double-precision 2D vector. Operators that combine it with an integer Point round the
	/// result back to whole units.
	/// </summary>
	public struct TMathVector
	{
		#region フィールド

		private double x;
		private double y;

		#endregion フィールド

		#region 構築・破棄

		public TMathVector(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// 座標二点からTMathVectorを初期化する。
		/// </summary>
		/// <param name="start">始点座標</param>
		/// <param name="end">終点座標</param>
		public TMathVector(Point start, Point end)
		{
			this.x = end.X - start.X;
			this.y = end.Y - start.Y;
		}

		public TMathVector(System.Windows.Point start, System.Windows.Point end)
		{
			this.x = end.X - start.X;
			this.y = end.Y - start.Y;
		}

		public TMathVector(double startX, double startY, double endX, double endY)
		{
			this.x = endX - startX;
			this.y = endY - startY;
		}

		#endregion 構築・破棄

		#region プロパティ

		/// <summary>
		/// 角度を取得
		/// </summary>
		public double Angle
		{
			// Math.Atan2 gives a value in (-π, π]; a zero vector gives 0.
			get { return Math.Atan2(this.y, this.x); }
		}

		/// <summary>
		/// 長さを取得
		/// </summary>
		public double Length
		{
			get
			{
				return Math.Sqrt(x * x + y * y);
			}
		}

		public double X
		{
			get { return this.x; }
			set { this.x = value; }
		}

		public double Y
		{
			get { return this.y; }
			set { this.y = value; }
		}

		#endregion プロパティ

		#region 演算子オーバーロード

		/// <summary>
		/// ベクトルの足し算
		/// </summary>
		/// <param name="vector1"></param>
		/// <param name="vector2"></param>
		/// <returns></returns>
		public static TMathVector operator +(TMathVector vector1, TMathVector vector2)
		{
			return new TMathVector(vector1.x + vector2.x, vector1.y + vector2.y);
		}

		/// <summary>
		/// 点とベクトルの足し算
		/// </summary>
		/// <param name="point"></param>
		/// <param name="vector"></param>
		/// <returns></returns>
		public static Point operator +(Point point, TMathVector vector)
		{
			// Rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4. Repeated point additions
			// can drift from the exact sum.
			var v = vector.ToRoundedDrawingSize();
			return point + v;
		}

		/// <summary>
		/// ベクトルと点の足し算
		/// </summary>
		/// <param name="vector"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		public static Point operator +(TMathVector vector, Point point)
		{
			var v = vector.ToRoundedDrawingSize();
			return point + v;
		}


		/// <summary>
		/// ベクトルの引き算
		/// </summary>
		/// <param name="vector1"></param>
		/// <param name="vector2"></param>
		/// <returns></returns>
		public static TMathVector operator -(TMathVector vector1, TMathVector vector2)
		{
			return new TMathVector(vector1.x - vector2.x, vector1.y - vector2.y);
		}

		/// <summary>
		/// ベクトル点の引き算
		/// </summary>
		/// <param name="point"></param>
		/// <param name="vector"></param>
		/// <returns></returns>
		public static Point operator -(Point point, TMathVector vector)
		{
			var v = vector.ToRoundedDrawingSize();
			return point - v;
		}

		/// <summary>
		/// 内積
		/// </summary>
		/// <param name="vector1"></param>
		/// <param name="vector2"></param>
		/// <returns></returns>
		public static double operator *(TMathVector vector1, TMathVector vector2)
		{
			// Vector times vector is the dot product, not a component product.
			return vector1.x * vector2.x + vector1.y * vector2.y;
		}

		/// <summary>
		/// スカラー倍
		/// </summary>
		/// <param name="vector"></param>
		/// <param name="scalar"></param>
		/// <returns></returns>
		public static TMathVector operator *(TMathVector vector, double scalar)
		{
			return new TMathVector(vector.x * scalar, vector.y * scalar);
		}

		/// <summary>
		/// スカラー倍
		/// </summary>
		/// <param name="scalar"></param>
		/// <param name="vector"></param>
		/// <returns></returns>
		public static TMathVector operator *(double scalar, TMathVector vector)
		{
			return new TMathVector(vector.x * scalar, vector.y * scalar);
		}

		public static TMathVector operator /(TMathVector vector, double scalar)
		{
			return new TMathVector(vector.x / scalar, vector.y / scalar);
		}

		/// <summary>
		/// The vector's components are divided by the scalar, the same as vector / scalar.
		/// </summary>
		public static TMathVector operator /(double scalar, TMathVector vector)
		{
			return new TMathVector(vector.x / scalar, vector.y / scalar);
		}

		#endregion 演算子オーバーロード

		#region メソッド

		/// <summary>
		/// 極座標から作成されるベクトル
		/// </summary>
		/// <param name="length">長さ</param>
		/// <param name="angle">角度</param>
		/// <returns></returns>
		internal static TMathVector PolarVector(double length, double angle)
		{
			return new TMathVector(length * Math.Cos(angle), length * Math.Sin(angle));
		}

		/// <summary>
		/// 法線ベクトルを作る
		/// </summary>
		/// <returns></returns>
		internal TMathVector NormalVector()
		{
			// Turns (x, y) into (-y, x), so (1, 0) becomes (0, 1).
			return new TMathVector(this.y * (-1), this.x);
		}

		/// <summary>
		/// 法線単位ベクトルを作る
		/// </summary>
		/// <returns></returns>
		internal TMathVector NormalUnitVector()
		{
			double norm = this.Length;

			// A zero-length vector gives NaN components.
			return new TMathVector(this.y * (-1) / norm, this.x / norm);
		}

		/// <summary>
		/// 角度(Angle)ベクトルを反時計回りに極座標系の原点を中心とした指定角度分だけ回転する。
		/// </summary>
		/// <param name="angle"></param>
		/// <returns></returns>
		internal TMathVector Rotate(double angle)
		{
			// A positive angle turns x toward y: rotating (1, 0) by π/2 gives (0, 1).
			double s = Math.Sin(angle);
			double c = Math.Cos(angle);

			double xx = this.x * c - this.y * s;
			double yy = this.x * s + this.y * c;
			return new TMathVector(xx, yy);
		}

		/// <summary>
		/// 単位ベクトルを取得する
		/// </summary>
		/// <returns></returns>
		internal TMathVector UnitVector()
		{
			// A zero-length vector gives NaN components.
			TMathVector returnVector = this / this.Length;

			return returnVector;
		}

		internal Size ToRoundedDrawingSize()
		{
			var dx = (int)(Math.Round(this.x, MidpointRounding.ToEven));
			var dy = (int)(Math.Round(this.y, MidpointRounding.ToEven));
			return new Size(dx, dy);
		}

		#endregion メソッド
	}
}
