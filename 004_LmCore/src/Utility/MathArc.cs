/*
 * Performs integer-pixel arc geometry: circles through three points, arc centres from a chord,
 * radius and sweep, arc midpoints, open angles, and sweep direction from a guide point. Several
 * methods turn points about the start point by minus the chord angle so the chord lies level, then
 * read the sign of a Y offset to tell which side a point is on. BendArc builds on CalcCircleData,
 * and CalcArcMidPoint builds on CalcOpenAngle. Centres come back as whole-pixel
 * System.Drawing.Point values while radii stay double. The class holds no state; results flow only
 * through return values and out or ref parameters.
 */
using System;
using System.Drawing;

namespace LmCore.Utility
{
	public static class MathArc
	{
		// arc判定
		internal static bool IsArc(Point start, Point pass, Point end)
		{
			// After the turn the chord runs along start's Y line, so a zero Y offset means pass is
			// on the line and the three points give no circle. Because the turned point is an
			// integer, small offsets can also read as zero.
			var toAngle = new TMathVector(start, end).Angle;
			var toZero = GeometryHelper.RotatePoint(pass, start, -toAngle);

			int dy = toZero.Y - start.Y;
			return dy != 0;
		}

		/// <summary>
		/// 与えられた3点を通る円の中心と半径を取得する。
		/// </summary>
		/// <param name="p1">円周上の点</param>
		/// <param name="p2">円周上の点</param>
		/// <param name="p3">円周上の点</param>
		/// <param name="center">円の中心点</param>
		/// <param name="radius">円の半径</param>
		public static void CalcCircleData(Point p1, Point p2, Point p3, out Point center, out double radius)
		{
			double x1 = p1.X;
			double y1 = p1.Y;
			double x2 = p2.X;
			double y2 = p2.Y;
			double x3 = p3.X;
			double y3 = p3.Y;

			double x1Squared = x1 * x1;
			double x2Squared = x2 * x2;
			double x3Squared = x3 * x3;
			double y1Squared = y1 * y1;
			double y2Squared = y2 * y2;
			double y3Squared = y3 * y3;

			// dp is twice the signed area of the triangle p1 p2 p3. It is zero when the points are
			// collinear or two of them coincide, and the centre formula below divides by it.
			double dp = y2 * x1 - y1 * x2 + y3 * x2 - y2 * x3 + y1 * x3 - y3 * x1;
			// When dp is virtually zero the centre stays at the origin, so the radius becomes p1's
			// distance from (0,0).
			double cX = 0;
			double cY = 0;

			// 中心点計算
			if (!DoubleOperations.AreVirtuallyEqual(dp, 0))
			{
				// Example: p1 (0,0), p2 (2,0) and p3 (0,2) give dp 4, cX 8/8 = 1 and cY -(-8)/8 =
				// 1, so the centre is (1,1) and the radius √2.
				cX = ((x1Squared + y1Squared) * (y2 - y3) + (x2Squared + y2Squared) * (y3 - y1) + (x3Squared + y3Squared) * (y1 - y2)) / (2 * dp);
				cY = -((x1Squared + y1Squared) * (x2 - x3) + (x2Squared + y2Squared) * (x3 - x1) + (x3Squared + y3Squared) * (x1 - x2)) / (2 * dp);
			}

			// The int cast truncates toward zero (-1.125 becomes -1). The radius on the next line
			// uses the unrounded centre, so the returned pair can differ by up to a pixel.
			center = new Point((int)cX, (int)cY);
			radius = Math.Sqrt((x1 - cX) * (x1 - cX) + (y1 - cY) * (y1 - cY));
		}

		/// <summary>
		/// 円弧の中心を取得する。
		/// </summary>
		/// <param name="p1">円弧の始点</param>
		/// <param name="p2">円弧の終点</param>
		/// <param name="center">円弧の中心</param>
		/// <param name="radius">円弧の半径</param>
		/// <param name="direction">偏光角</param>
		/// <param name="isMajorArc">優角かどうか</param>
		/// <returns></returns>
		internal static bool CalcArcCenter(Point p1, Point p2, out Point center, double radius, MySweepDirection direction, bool isMajorArc)
		{
			// The centre lies on the chord's perpendicular bisector. The code starts at the chord
			// midpoint, rounded to whole pixels by the point-plus-vector operator, and steps
			// length2 along the unit normal. length2 is the leg of the right triangle whose
			// hypotenuse is the radius and whose other leg is the half chord.
			var vector1 = new TMathVector(p1, p2);
			var moveVector = vector1 / 2;
			var center2 = p1 + moveVector;
			var radius1 = radius;
			var length1 = moveVector.Length;
			// When the radius is below the half chord this is the square root of a negative number
			// (NaN), but the check below returns before it is used.
			var length2 = Math.Sqrt(radius1 * radius1 - length1 * length1);

			// ターゲット交点からの距離が長い場合、逆算の手法が通用しない。
			if (radius < length1)
			{
				center = default(Point);
				return false;
			}

			TMathVector toCenter;
			var isClockwise = direction == MySweepDirection.Clockwise;
			// Clockwise minor and counterclockwise major arcs take the negative normal; the other
			// two take the positive one. Example: p1 (0,0), p2 (24,0) and radius 13 give half
			// chord 12, length2 5 and normal (0,1). A counterclockwise minor arc then centres at
			// (12,5) and a clockwise one at (12,-5).
			if (isClockwise ^ isMajorArc)
				toCenter = -length2 * (vector1).NormalUnitVector();
			else
				toCenter = length2 * (vector1).NormalUnitVector();

			center = center2 + toCenter;
			return true;
		}

		/// <summary>
		/// 円弧の中間点を計算する。
		/// </summary>
		/// <param name="centerPoint">中心点</param>
		/// <param name="startAngle">始点角度</param>
		/// <param name="endAngle">終点角度</param>
		/// <param name="direction">偏光の方向</param>
		/// <param name="radius">半径</param>
		/// <param name="isMajorArc">優角かどうか</param>
		/// <returns>円弧の中間点</returns>
		internal static Point CalcArcMidPoint(Point centerPoint, double startAngle, double endAngle, MySweepDirection direction, double radius, bool isMajorArc)
		{
			var openAngle = CalcOpenAngle(startAngle, endAngle, isMajorArc);
			double midAngle;
			// Clockwise subtracts half the open angle from the start angle, as the angle falls
			// along a clockwise sweep; counterclockwise adds it.
			if ((int)direction == (int)MySweepDirection.Clockwise)
			{
				midAngle = startAngle - openAngle / 2;
			}
			else
			{
				midAngle = startAngle + openAngle / 2;
			}
			// Example: centre (100,100), start 0, end π/2, minor arc, counterclockwise, radius 10.
			// The open angle is π/2 and the mid angle π/4; the offset (7.07,7.07) rounds to (7,7),
			// giving (107,107).
			var toMidPos = TMathVector.PolarVector(radius, midAngle);
			var midPos = centerPoint + toMidPos;

			return midPos;
		}

		/// <summary>
		/// 円弧の開放角を計算する。
		/// </summary>
		/// <param name="startAngle">始点角度</param>
		/// <param name="endAngle">終点角度</param>
		/// <param name="isMajorArc">優角かどうか</param>
		/// <returns>円弧の開放角</returns>
		internal static double CalcOpenAngle(double startAngle, double endAngle, bool isMajorArc)
		{
			// The raw difference is folded to the requested side of π, so minor arcs fall in [0,
			// π] and major arcs in [π, 2π] when the angles differ by at most 2π. Example: start
			// 0.5 and end 5.5 give 5.0; a minor arc turns this into about 1.28, while a major arc
			// keeps 5.0. A difference of exactly π is kept either way.
			var openAngle = Math.Abs(endAngle - startAngle);
			if (isMajorArc)
			{
				if (openAngle < Math.PI)
				{
					openAngle = 2 * Math.PI - openAngle;
				}
			}
			else
			{
				if (openAngle > Math.PI)
				{
					openAngle = 2 * Math.PI - openAngle;
				}
			}

			return openAngle;
		}

		/// <summary>
		/// 円弧を作る
		/// </summary>
		/// <param name="tcsMouse">基準点の座標</param>
		/// <param name="startPos">始点座標</param>
		/// <param name="endPos">終点座標</param>
		/// <param name="direction">回転方向</param>
		/// <param name="radius">半径</param>
		/// <param name="centerPos">中心座標</param>
		/// <returns>OutsideArcPenにて使用</returns>
		internal static bool BendArc(Point tcsMouse, Point startPos, Point endPos, ref MySweepDirection direction, ref double radius, ref Point centerPos)
		{
			// The work is done in a frame turned about startPos so the chord lies level. The
			// mouse's offset from the chord line sets both the sweep direction and how far the arc
			// bulges.
			var tcsStart = startPos;
			var tcsEnd = endPos;

			var angle = new TMathVector(tcsStart, tcsEnd).Angle;
			var rotatePoint = GeometryHelper.RotatePoint(tcsEnd, tcsStart, -angle);
			var tcsMouseRotationPoint = GeometryHelper.RotatePoint(tcsMouse, tcsStart, -angle);
			// Integer division puts the chord midpoint on a whole pixel, e.g. X values 0 and 11
			// give 5.
			var tcsDivPoint = new Point((tcsStart.X + rotatePoint.X) / 2, tcsStart.Y);

			int dy = tcsMouseRotationPoint.Y - tcsDivPoint.Y;

			// If dy is zero the mouse is on the chord line: nothing is computed, the ref values
			// keep their contents and false is returned.
			var result = false;
			// カーソルが基準点より上にあるとき時計回り
			if (dy > 0)
			{
				direction = MySweepDirection.Clockwise;
				result = true;
			}
			// カーソルが基準点より下にあるとき反時計回り
			else if (dy < 0)
			{
				direction = MySweepDirection.Counterclockwise;
				result = true;
			}

			if (result)
			{
				// The third circle point sits over the chord midpoint at the mouse's height, so
				// the arc passes through that apex, not through the mouse. Example: start (0,0),
				// end (10,0) and mouse (3,4) give dy 4, so the sweep is Clockwise and the apex is
				// (5,4). The centre (5,-1.125) truncates to (5,-1), and the radius is 5.125.
				var tcsCircleP3 = new Point(tcsDivPoint.X, tcsMouseRotationPoint.Y);
				CalcCircleData(tcsStart, rotatePoint, tcsCircleP3, out centerPos, out radius);

				// Only the centre is turned back, since rotation leaves the radius unchanged.
				centerPos = GeometryHelper.RotatePoint(centerPos, tcsStart, angle);
			}

			return result;
		}

		/// <summary>
		/// Applies BendArc's side test alone, without computing a circle. The direction is left as
		/// passed in when passPos lies on the chord line.
		/// </summary>
		public static void JudgeSweepDirection(Point passPos, Point startPos, Point endPos, ref MySweepDirection direction)
		{
			var tcsStart = startPos;
			var tcsEnd = endPos;

			var angle = new TMathVector(tcsStart, tcsEnd).Angle;

			var rotatePoint = GeometryHelper.RotatePoint(tcsEnd, tcsStart, -angle);

			var tcsMouseRotationPoint = GeometryHelper.RotatePoint(passPos, tcsStart, -angle);
			var tcsDivPoint = new Point((tcsStart.X + rotatePoint.X) / 2, tcsStart.Y);

			int dy = tcsMouseRotationPoint.Y - tcsDivPoint.Y;

			// カーソルが基準点より上にあるとき時計回り
			if (dy > 0)
			{
				direction = MySweepDirection.Clockwise;
			}
			// カーソルが基準点より下にあるとき反時計回り
			else if (dy < 0)
			{
				direction = MySweepDirection.Counterclockwise;
			}
		}

		/// <summary>
		/// 弧度法を計算する
		/// </summary>
		/// <param name="direction">偏光方向</param>
		/// <param name="startAngle">開始角度</param>
		/// <param name="endAngle">終了角度</param>
		/// <returns></returns>
		public static double CalcOpenAngle(MySweepDirection direction, ref double startAngle, ref double endAngle)
		{
			// When needed, one angle is shifted down by 2π and written back to the caller, so a
			// clockwise sweep falls from start to end and a counterclockwise one rises. Example:
			// clockwise with start 0.5 and end 1.0 moves end to about -5.28 and returns about
			// 5.78.
			if (direction == MySweepDirection.Clockwise)
			{
				if (endAngle > startAngle)
					endAngle -= 2 * Math.PI;
			}
			else
			{
				if (startAngle > endAngle)
					startAngle -= 2 * Math.PI;
			}

			return Math.Abs(endAngle - startAngle);
		}

		/// <summary>
		/// The centre is where the line from directLine.NormalLine at start crosses the line built
		/// from the chord midpoint and the chord normal. The radius is that centre's distance to
		/// start. If CrossPoint returns false, center, radius and direction all keep their incoming
		/// values.
		/// </summary>
		internal static void UpdateWithTangent(Point start, Point end, Point tangent, ref Point center, ref double radius, ref MySweepDirection direction)
		{
			var s = start;
			var e = end;
			var t = tangent;

			var directLine = new LinearEquation(s, t);
			var normalLineOnStart = directLine.NormalLine(s);

			var v = new TMathVector(s, e);

			var midPoint = s + v / 2;

			var vectorNormalLineFormula = new LinearEquation(midPoint, v.NormalVector());

			bool hasValue;
			Point crossPoint;
			hasValue = normalLineOnStart.CrossPoint(vectorNormalLineFormula, out crossPoint);
			if (hasValue)
			{
				// 出た中心
				center = crossPoint;
				radius = new TMathVector(center, s).Length;

				var to = v * -1;
				// tangent is turned about end by minus the angle of the end-to-start vector, so
				// its Y offset tells which side of the chord it lies on. An offset of zero or less
				// gives Counterclockwise.
				var rotationPoint = GeometryHelper.RotatePoint(t, e, -to.Angle);
				var dy = rotationPoint.Y - e.Y;

				direction = dy <= 0 ? MySweepDirection.Counterclockwise : MySweepDirection.Clockwise;
			}
		}
	}
}
