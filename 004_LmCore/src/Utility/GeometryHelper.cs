/*
 * Static 2D geometry helpers with no mutable state: distances for three point types, integer
 * midpoints, conversions between degrees, radians, thousandths of a degree and negated-degree GDI
 * angles, and normalization of angles into fixed ranges. It also translates and rotates points
 * about a center, finds a point at a given distance along a ray, computes the bounding box of a
 * circular arc, and tests a segment against a circle. Each member is an independent pure function.
 * The only shared value is PI_TWICE, read by NormalizeRadAngle. The RotatePoint overloads without
 * a center forward to the centered ones with the origin, and rotation and ray construction go
 * through TMathVector.
 */
using System;
using System.Drawing;

namespace LmCore.Utility
{
    /// <summary>
    /// 幾何計算関係の機能を提供するヘルパークラスを表します。
    /// </summary>
    public static class GeometryHelper
    {
        #region 定数

        /// <summary>
        /// One full turn in radians; NormalizeRadAngle subtracts whole multiples of it before
        /// folding into +/-π.
        /// </summary>
        const double PI_TWICE = 2d * Math.PI;

        #endregion


        #region 2点間の距離を計算


        /// <summary>
        /// 2点間の距離を計算して返します。
        /// </summary>
        /// <param name="point1">1つめの頂点</param>
        /// <param name="point2">2つめの頂点</param>
        /// <returns>2点間の距離を返します。</returns>
        public static double Distance(Point point1, Point point2)
        {
            // The int difference is widened to double, so the squares and their sum are taken in
            // double; for (0,0) and (3,4) the result is sqrt(9 + 16) = 5.
            double nx = point2.X - point1.X;
            double ny = point2.Y - point1.Y;
            return Math.Sqrt(nx * nx + ny * ny);
        }

        /// <summary>
        /// 2点間の距離を計算して返します。
        /// </summary>
        /// <param name="point1">1つめの頂点</param>
        /// <param name="point2">2つめの頂点</param>
        /// <returns>2点間の距離を返します。</returns>
        public static double Distance(PointF point1, PointF point2)
        {
            double nx = point2.X - point1.X;
            double ny = point2.Y - point1.Y;
            return Math.Sqrt(nx * nx + ny * ny);
        }

        /// <summary>
        /// 2点間の距離を計算して返します。
        /// </summary>
        /// <param name="point1">1つめの頂点</param>
        /// <param name="point2">2つめの頂点</param>
        /// <returns>2点間の距離を返します。</returns>
        public static double Distance(System.Windows.Point point1, System.Windows.Point point2)
        {
            double nx = point2.X - point1.X;
            double ny = point2.Y - point1.Y;
            return Math.Sqrt(nx * nx + ny * ny);
        }

        #endregion


        #region 2点の中点を計算


        /// <summary>
        /// 2つの点の中点を計算して返します。
        /// </summary>
        /// <param name="p1">1つめの座標</param>
        /// <param name="p2">2つめの座標</param>
        /// <returns>2つの点の中点の座標を返します。</returns>
        static internal Point Midpoint(Point p1, Point p2)
        {
            // The int sum is halved in double and Math.Round uses its default to-even rule, so
            // halves are not always rounded up: 1 and 2 give 1.5 → 2, but 2 and 3 give 2.5 → 2.
            int x = (int)Math.Round((double)(p1.X + p2.X) / 2);
            int y = (int)Math.Round((double)(p1.Y + p2.Y) / 2);

            return new Point(x, y);
        }

        #endregion


        #region 数値変換


        /// <summary>
        /// 角度を度数法からラジアンに変換します。
        /// </summary>
        /// <param name="angle">度数法で表された角度。</param>
        /// <returns>ラジアンで表された角度</returns>
        public static double DegreeToRadian(double angle)
        {
            return angle * (Math.PI / 180d);
        }


        /// <summary>
        /// 1/1000°の角度をラジアンに変換します。
        /// </summary>
        /// <param name="mdeg">1/1000°で表された角度</param>
        /// <returns>ラジアンで表された角度</returns>
        public static double MdegToRad(this int mdeg)
        {
            // 180000 thousandths of a degree equal π, so 90000 becomes π/2.
            return mdeg * (Math.PI / 180000.0);
        }


        /// <summary>
        /// 角度をラジアンから度数法に変換します。
        /// </summary>
        /// <param name="theta">ラジアンで表された角度。</param>
        /// <returns>度数法で表された角度</returns>
        public static double RadianToDegree(double theta)
        {
            return theta * (180.0 / Math.PI);
        }

        /// <summary>
        /// ラジアンを1/1000°の角度に変換します。
        /// </summary>
        /// <param name="rad">ラジアンで表された角度の値</param>
        /// <returns>1/1000°で表された角度</returns>
        static internal int RadToMdeg(double rad)
        {
            // ラジアンを1/1000°に変換
            return (int)Math.Round(rad * (180000d / Math.PI));
        }

        /// <summary>
        /// 角度をGDIの話す角度（反時計回りの範囲）に変換します。
        /// </summary>
        /// <param name="rad">ラジアンで表された角度</param>
        /// <returns>GDIの話す角度（反時計回り）で表された角度</returns>
        public static double RadToGDIAngle(this double rad)
        {
            // The result is in degrees with its sign flipped, so π/2 rad becomes -90.
            return (-rad * 180 / Math.PI);
        }

        /// <summary>
        /// 角度をGDIの話す角度（反時計回りの範囲）に変換します。
        /// </summary>
        /// <param name="mdeg">1/1000°の角度の値</param>
        /// <returns>GDIの話す角度（反時計回り）で表された角度</returns>
        public static double MdegToGDIAngle(this int mdeg)
        {
            return (-mdeg * 0.001);
        }


        #endregion


        #region 角度に正規化

        /// <summary>
        /// 0°～+360°の範囲に正規化された値に変換します
        /// </summary>
        /// <param name="angle">元の角度</param>
        /// <returns></returns>
        public static double NormalizeDegree(double angle)
        {
            double result = angle % 360;

            // C# % keeps the dividend's sign, so -30 leaves -30 and gets 360 added, giving 330;
            // 370 gives 10; -360 leaves a remainder of 0 and yields 360, so results lie in 0..360
            // inclusive.
            return result + 360 * (0 > angle ? 1 : 0);
        }

        /// <summary>
        /// +/-180°に収まる角度を返します。
        /// </summary>
        /// <param name="angle">変換前の角度 [1/1000°]</param>
        /// <returns>変換後の角度 [1/1000°]</returns>
        internal static int NormalizeMdegAngle(this int angle)
        {
            int r = angle % 360000;

            // One correction step is enough because the remainder lies within ±359999: 200000
            // becomes -160000 and -190000 becomes 170000, while exactly 180000 and -180000 are
            // returned unchanged.
            if (180000 < r)
                r -= 360000;
            else if (-180000 > r)
                r += 360000;

            return r;
        }

        /// <summary>
        /// 小数単位の角度を+/-180°に収まる角度を返します。
        /// </summary>
        /// <param name="angle">変換前の角度 [rad]</param>
        /// <returns>変換後の角度 [rad]</returns>
        internal static double NormalizeRadAngle(double angle)
        {
            // The cast truncates toward zero, so whole turns are removed without changing sign: 7
            // rad gives times 1 and about 0.717, and -7 rad gives about -0.717.
            int times = (int)(angle / PI_TWICE);
            double angle2 = angle - times * PI_TWICE;

            // Folds the remainder into -π..π: 4 rad keeps times 0 and becomes about -2.283.
            if (angle2 > Math.PI)
                angle2 = angle2 - PI_TWICE;
            else if (angle2 < -Math.PI)
                angle2 = angle2 + PI_TWICE;

            return angle2;
        }
        #endregion


        #region 座標移動
        /// <summary>
        /// 座標点を移動させます。
        /// </summary>
        /// <param name="point">移動前の座標</param>
        /// <param name="x">移動量x座標</param>
        /// <param name="y">移動量y座標</param>
        /// <returns>移動後の座標</returns>
        public static Point MovePoint(this Point point, int x, int y)
        {
            return new Point(point.X + x, point.Y + y);
        }

        /// <summary>
        /// 座標点を移動させます。
        /// </summary>
        /// <param name="point">移動前の座標</param>
        /// <param name="x">移動量x座標</param>
        /// <param name="y">移動量y座標</param>
        /// <returns>移動後の座標</returns>
        public static System.Windows.Point MovePoint(this System.Windows.Point point, int x, int y)
        {
            return new System.Windows.Point(point.X + x, point.Y + y);
        }

        #endregion


        #region 座標回転
        /// <summary>
        /// 座標点を回転させます
        /// </summary>
        /// <param name="point">回転対象点の座標</param>
        /// <param name="center">回転中心の座標</param>
        /// <param name="angle">反時計回りの回転角度 [rad]</param>
        /// <returns>回転後の座標</returns>
        static internal Point RotatePoint(this Point point, Point center, double angle)
        {
            // The offset of point from center is rotated and added back to center, so center stays
            // fixed and a point equal to center is unchanged.
            TMathVector vector = new TMathVector(center, point);
            vector = vector.Rotate(angle);

            return center + vector;
        }

        /// <summary>
        /// 座標点を回転させます
        /// </summary>
        /// <param name="point">回転対象点の座標</param>
        /// <param name="center">回転中心の座標</param>
        /// <param name="angle">反時計回りの回転角度 [rad]</param>
        /// <returns>回転後の座標</returns>
        static internal System.Windows.Point RotatePoint(this System.Windows.Point point, System.Windows.Point center, double angle)
        {
            TMathVector vector = new TMathVector(center, point);
            // Unlike the System.Drawing overload, this one passes the negated angle to Rotate;
            // keep the sign difference in mind when switching point types.
            vector = vector.Rotate(-angle);

            // The rotated offset is copied into a System.Windows.Vector so that WPF's Point +
            // Vector operator yields the result.
            return center + new System.Windows.Vector(vector.X, vector.Y);
        }

        /// <summary>
        /// 座標点を回転させます
        /// </summary>
        /// <param name="point">回転対象点の座標</param>
        /// <param name="angle">反時計回りの回転角度 [rad]</param>
        /// <returns>回転後の座標</returns>
        public static Point RotatePoint(this Point point, double angle)
        {
            // new Point() is the origin, so this rotates about (0,0) through the centered
            // overload.
            return RotatePoint(point, new Point(), angle);
        }

        /// <summary>
        /// 座標点を回転させます
        /// </summary>
        /// <param name="point">回転対象点の座標</param>
        /// <param name="angle">反時計回りの回転角度 [rad]</param>
        /// <returns>回転後の座標</returns>
        public static System.Windows.Point RotatePoint(this System.Windows.Point point, double angle)
        {
            return RotatePoint(point, new System.Windows.Point(0, 0), angle);
        }
        #endregion


        #region 線上の座標計算


        /// <summary>
        /// ある線上の座標を計算して返します。
        /// </summary>
        /// <param name="basePoint">基準点となる座標</param>
        /// <param name="targetPoint">計算点を決めるための2点のうちの一点</param>
        /// <param name="r">基準点から見て、計算点となる線上の座標までの距離</param>
        /// <returns></returns>
        public static Point GetExtentionLinePoint(Point basePoint, Point targetPoint, double r)
        {
            // The base-to-target direction is scaled to length r, so the result lies on the line
            // through both points at distance r from basePoint; base (0,0), target (10,0) and r 3
            // give (3,0).
            TMathVector primaryVector = new TMathVector(basePoint, targetPoint);
            TMathVector unitVector = primaryVector.UnitVector() * r;

            Point answer = basePoint + unitVector;

            return answer;
        }

        
        /// <summary>
        /// 円弧描画結果を囲む四角形の表示上の座標を計算します
        /// </summary>
        /// <param name="isMajorArc">劣弧（false）か優弧（true）か</param>
        /// <param name="centerPoint">中心座標</param>
        /// <param name="startPoint">始点</param>
        /// <param name="endPoint">終点</param>
        /// <param name="radius">半径</param>
        /// <param name="direction">扇状図形の掃引方向</param>
        /// <param name="bottomLeft">囲む四角形の左下の座標</param>
        /// <param name="topRight">囲む四角形の右上の座標</param>
        public static void GetArcEncloseRect(bool isMajorArc, Point centerPoint, Point startPoint, Point endPoint, 
                                      int radius, MySweepDirection direction, out Point bottomLeft, out Point topRight)
        {
            #region 使用データの計算

            //中心座標
            int centerX = centerPoint.X;
            int centerY = centerPoint.Y;

            //円の4隅の取得
            int xAxisMin = centerX - radius;
            // The circle's own bounding box; each edge of the result is either one of these
            // extremes, when the arc passes it, or an endpoint coordinate.
            int yAxisMax = centerY + radius;
            int xAxisMax = centerX + radius;
            int yAxisMin = centerY - radius;

            //x方向の比較
            Point leftPoint = startPoint.X <= endPoint.X ? startPoint : endPoint;
            Point rightPoint = startPoint.X > endPoint.X ? startPoint : endPoint;

            #endregion 


            #region 始点終点のX軸の値が等しい場合

            // A vertical chord leaves the arc wholly on one side of it; isMajorArc is read only in
            // this branch, to decide whether top and bottom reach the circle.
            if (startPoint.X == endPoint.X)
            {
                //同じ場合
                int maxY = startPoint.Y >= endPoint.Y ? startPoint.Y : endPoint.Y;
                int minY = startPoint.Y < endPoint.Y ? startPoint.Y : endPoint.Y;

                int top = isMajorArc ? yAxisMax : maxY; //優弧も取る場合は上側は各辺の上端。劣弧のみなら辺の最も大きいY
                int bottom = isMajorArc ? yAxisMin : minY;  //優弧も取る場合は下側は各辺の下端。劣弧のみなら辺の最も小さいY

                // Sweeping counterclockwise from the upper endpoint, or clockwise into it, selects
                // the span from the circle's left extreme to the chord; any other combination
                // selects the chord to the right extreme.
                int left, right;
                //一点を除く各点のロケ位置でBOXの左右が変わる
                if (maxY == startPoint.Y && direction == MySweepDirection.Counterclockwise
                    || maxY == endPoint.Y && direction == MySweepDirection.Clockwise)
                {
                    left = xAxisMin;
                    right = startPoint.X;
                }
                else
                {
                    left = startPoint.X;
                    right = xAxisMax;
                }

                bottomLeft = new Point(left, bottom);
                topRight = new Point(right, top);
                return;
            }

            #endregion



            #region 逆時計回りの場合

            // Both conditions describe one arc, traced clockwise from leftPoint to rightPoint,
            // which is the same as counterclockwise from rightPoint to leftPoint, so the code
            // below reasons only about leftPoint and rightPoint.
            if ((leftPoint.X == startPoint.X && direction == MySweepDirection.Clockwise)
                || (leftPoint.X == endPoint.X && direction == MySweepDirection.Counterclockwise))
            {
                if (leftPoint.Y < rightPoint.Y)
                {
                    // Example with center (0,0), radius 10, leftPoint (-6,-8), rightPoint (6,8):
                    // top is 10 because rightPoint.X is not below 0, bottom is -8, left is -10
                    // because leftPoint.Y is below 0, and right is 6.
                    int top = rightPoint.X < centerPoint.X ? rightPoint.Y : yAxisMax;
                    int bottom = leftPoint.X < centerPoint.X ? leftPoint.Y : yAxisMin;
                    int left = leftPoint.Y < centerPoint.Y ? xAxisMin : leftPoint.X;
                    int right = rightPoint.Y < centerPoint.Y ? xAxisMax : rightPoint.X;

                    bottomLeft = new Point(left, bottom);
                    topRight = new Point(right, top);
                    return;
                }
                else
                {
                    // Falling or level chord: the same tests, with top taken from leftPoint and
                    // bottom from rightPoint.
                    int top = leftPoint.X < centerPoint.X ? yAxisMax : leftPoint.Y;
                    int bottom = rightPoint.X < centerPoint.X ? yAxisMin : rightPoint.Y;
                    int left = leftPoint.Y < centerPoint.Y ? xAxisMin : leftPoint.X;
                    int right = rightPoint.Y < centerPoint.Y ? xAxisMax : rightPoint.X;

                    bottomLeft = new Point(left, bottom);
                    topRight = new Point(right, top);
                    return;
                }
            }

            #endregion



            #region 順時計回りの場合

            else if (leftPoint.Y > rightPoint.Y)
            {
                // Counterclockwise from leftPoint to rightPoint with a falling chord; compared
                // with the clockwise branch, the left and right tests pick the opposite result.
                int top = leftPoint.X < centerPoint.X ? leftPoint.Y : yAxisMax;
                int bottom = rightPoint.X < centerPoint.X ? rightPoint.Y : yAxisMin;
                int left = leftPoint.Y < centerPoint.Y ? leftPoint.X : xAxisMin;
                int right = rightPoint.Y < centerPoint.Y ? rightPoint.X : xAxisMax;

                bottomLeft = new Point(left, bottom);
                topRight = new Point(right, top);
                return;
            }
            else
            {
                int top = rightPoint.X < centerPoint.X ? yAxisMax : rightPoint.Y;
                int bottom = leftPoint.X < centerPoint.X ? yAxisMin : leftPoint.Y;
                int left = leftPoint.Y < centerPoint.Y ? leftPoint.X : xAxisMin;
                int right = rightPoint.Y < centerPoint.Y ? rightPoint.X : xAxisMax;

                bottomLeft = new Point(left, bottom);
                topRight = new Point(right, top);
                return;
            }
            #endregion

        }


        #endregion


        #region 衝突判定

        /// <summary>
        /// 線分と円の衝突判定を行います
        /// </summary>
        /// <param name="start">線分の始点座標</param>
        /// <param name="end">線分の終点座標</param>
        /// <param name="center">円の中心座標</param>
        /// <param name="r">円の半径</param>
        /// <returns></returns>
        internal static bool CheckCollision(Point start, Point end, Point center, double r)
        {
            // vecStart runs along the segment and vecCenter from its start to the circle center;
            // their dot product s places the foot of the perpendicular from the center.
            TMathVector vecStart = new TMathVector(start, end);
            TMathVector vecCenter = new TMathVector(start, center);

            double s = vecStart * vecCenter;
            double start_dot = vecStart * vecStart;

            // A foot at or before start makes start the nearest point; a zero-length segment also
            // lands here, since s is then 0.
            if (s <= 0)  //始点側が垂線の足
            {
                if (vecCenter.Length < r)
                    return true;
            }
            else if (s > start_dot)   //終点側が垂線の足
            {
                TMathVector vecEnd = new TMathVector(end, center);
                if (vecEnd.Length < r)
                    return true;
            }
            else
            {
                //垂線の長さを調べる（三平方の定理）
                double hdot = vecCenter * vecCenter;
                // Squared center distance minus the squared projection s²/|d|²; Math.Max stops
                // rounding from giving the root of a tiny negative. Example: segment (0,0)-(10,0),
                // center (5,3) gives s 50, start_dot 100, hdot 34, h 3.
                double h = Math.Sqrt(Math.Max(0d, hdot - (s / start_dot) * s));

                // All three tests are strict, so a circle exactly touching the segment at distance
                // r does not count as a collision.
                if (h < r)
                    return true;
            }

            return false;
        }
        #endregion
    }


}
