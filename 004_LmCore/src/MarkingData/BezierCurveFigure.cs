/*
 * Models a cubic Bezier curve figure whose start, end and two control points are stored as integer
 * coordinates and edited one coordinate at a time through properties that each raise a change
 * notification. Setting PositionX or PositionY does not keep a position; it adds the value to all
 * four points and leaves the base position at zero, so the figure moves as a whole. Curve sampling
 * works by de Casteljau interpolation through PointAt, CalcPoint and MakeApproxLines, and
 * CalcTangentVector gives the derivative at a parameter. Reverse swaps ends, control points and
 * the previous/next links so the curve runs the other way.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Constants = LmData.Properties.Constants;
using Resources = LmData.Properties.Resources;

namespace LmCore.MarkingData
{
    /// <summary>
    /// ベジエ曲線クラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FigureConverter))]
    public class BezierCurveFigure : OpenedFigure, IConnectableFigure
    {
        /// <summary>
        /// Each member's integer value, 0 to 7, is passed to PropertyOrder, so the eight coordinate
        /// properties appear with the start point first, then the end point, then both control
        /// points.
        /// </summary>
        private enum DisplayOrder : int { StartPointX, StartPointY, EndPointX, EndPointY, ControlPoint1X, ControlPoint1Y, ControlPoint2X, ControlPoint2Y }

        /// <summary>
        /// These initializers hold the same shape the constructor assigns again: start and end on
        /// the x axis at -20000 and 20000, with the two control points mirrored through the origin.
        /// </summary>
        private int startPointX = -20000;
        private int startPointY;
        private int endPointX = 20000;
        private int endPointY;
        private int controlPoint1X = -10000;
        private int controlPoint1Y = 10000;
        private int controlPoint2X = 10000;
        private int controlPoint2Y = -10000;

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BezierCurveFigure() : base("ベジェ曲線")
        {
            // The defaults below go through the property setters rather than the fields, so
            // RaisePropertyChanged is called for every coordinate during construction.
            FigureObjectType = FigureType.BEZIER_CURVE;

            // x = 0 線上をなるべく回避するため、水平方向の移動を行いにくいように
            // かつ対称性が乱れないようにデフォルト値が与えられている
            StartPointX = -20000;
            StartPointY = 0;
            EndPointX = 20000;
            EndPointY = 0;
            ControlPoint1X = -10000;
            ControlPoint1Y = 10000;
            ControlPoint2X = 10000;
            ControlPoint2Y = -10000;
        }
        #endregion

        #region public Method

        /// <summary>
        /// X座標(オブジェクトの中心点相対指定)
        /// </summary>
        [Browsable(false)]
        public override int PositionX
        {
            // The setter below always writes zero to the base value, so after any move this
            // returns zero; the figure's place is carried by its points instead.
            get
            {
                return base.PositionX;
            }
            set
            {
                // The offset is relative: with the defaults, setting 500 moves the start X from
                // -20000 to -19500 and every other X coordinate by 500, and setting 500 again
                // moves it on to -19000.
                base.PositionX = 0;
                StartPointX += value;
                EndPointX += value;
                ControlPoint1X += value;
                ControlPoint2X += value;
            }
        }

        /// <summary>
        /// Y座標(オブジェクトの中心点相対指定)
        /// </summary>
        [Browsable(false)]
        public override int PositionY
        {
            get
            {
                return base.PositionY;
            }
            set
            {
                // Same relative shift on Y: with the defaults, setting -100 gives start Y -100,
                // control point 1 Y 9900 and control point 2 Y -10100.
                base.PositionY = 0;
                StartPointY += value;
                EndPointY += value;
                ControlPoint1Y += value;
                ControlPoint2Y += value;
            }
        }

        /// <summary>
        /// 角度
        /// </summary>
        [Browsable(false)]
        public override int Angle
        {
            // Only forwards to the base; the override carries Browsable(false), which hides the
            // angle from the property grid.
            get { return base.Angle; }
            set { base.Angle = value; }
        }

        /// <summary>
        /// 始点のX座標(オブジェクトの中心点相対指定)
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "XPosStartMin", "XPosStartMax"
                       , ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.StartPointX)]
        [LocalizedDisplayName("XPosStartName")]
        [LocalizedDescription("")]
        public int StartPointX
        {
            get
            {
                return startPointX;
            }
            set
            {
                // The setter does no range check of its own; it stores the value and notifies.
                startPointX = value;
                RaisePropertyChanged("StartPointX");
            }
        }

        /// <summary>
        /// 始点のY座標(オブジェクトの中心点相対指定)
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "YPosStartMin", "YPosStartMax"
                       , ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.StartPointY)]
        [LocalizedDisplayName("YPosStartName")]
        [LocalizedDescription("")]
        public int StartPointY
        {
            get
            {
                return startPointY;
            }
            set
            {
                startPointY = value;
                RaisePropertyChanged("StartPointY");
            }
        }

        /// <summary>
        /// 始端座標
        /// </summary>
        [Browsable(false)]
        public Point StartPoint 
        {
            get { return new Point(startPointX, startPointY); }
            // X is set before Y, so two separate notifications are raised and a listener between
            // them sees the point half updated.
            set { StartPointX = value.X; StartPointY = value.Y; }
        }

        /// <summary>
        /// 終端のX座標(オブジェクトの中心点相対指定)
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "XPosEndMin", "XPosEndMax"
                       , ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.EndPointX)]
        [LocalizedDisplayName("XPosEndName")]
        [LocalizedDescription("")]
        public int EndPointX
        {
            get
            {
                return endPointX;
            }
            set
            {
                endPointX = value;
                RaisePropertyChanged("EndPointX");
            }
        }

        /// <summary>
        /// 終端のY座標(オブジェクトの中心点相対指定)
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "YPosEndMin", "YPosEndMax"
                       , ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.EndPointY)]
        [LocalizedDisplayName("YPosEndName")]
        [LocalizedDescription("")]
        public int EndPointY
        {
            get
            {
                return endPointY;
            }
            set
            {
                endPointY = value;
                RaisePropertyChanged("EndPointY");
            }
        }

        /// <summary>
        /// 終了点
        /// </summary>
        [Browsable(false)]
        public Point EndPoint
        {
            get { return new Point(endPointX, endPointY); }
            set { EndPointX = value.X; EndPointY = value.Y; }
        }

        /// <summary>
        /// 制御点座標1
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.ControlPoint1X)]
        public int ControlPoint1X
        {
            get
            {
                return controlPoint1X;
            }
            set
            {
                controlPoint1X = value;
                RaisePropertyChanged("ControlPoint1X");
            }
        }

        /// <summary>
        /// 制御点座標1
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.ControlPoint1Y)]
        public int ControlPoint1Y
        {
            get
            {
                return controlPoint1Y;
            }
            set
            {
                controlPoint1Y = value;
                RaisePropertyChanged("ControlPoint1Y");
            }
        }

        /// <summary>
        /// 制御点座標1
        /// </summary>
        [Browsable(false)]
        public Point CtrlPoint1
        {
            get { return new Point(controlPoint1X, controlPoint1Y); }
            set { ControlPoint1X = value.X; ControlPoint1Y = value.Y; }
        }

        /// <summary>
        /// 制御点座標2
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.ControlPoint2X)]
        public int ControlPoint2X
        {
            get
            {
                return controlPoint2X;
            }
            set
            {
                controlPoint2X = value;
                RaisePropertyChanged("ControlPoint2X");
            }
        }

        /// <summary>
        /// 制御点座標2
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.ControlPoint2Y)]
        public int ControlPoint2Y
        {
            get
            {
                return controlPoint2Y;
            }
            set
            {
                controlPoint2Y = value;
                RaisePropertyChanged("ControlPoint2Y");
            }
        }

        /// <summary>
        /// 制御点座標2
        /// </summary>
        [Browsable(false)]
        public Point CtrlPoint2
        {
            get { return new Point(controlPoint2X, controlPoint2Y); }
            set { ControlPoint2X = value.X; ControlPoint2Y = value.Y; }
        }

        /// <summary>
        /// 閉図形に接続可能であるか
        /// </summary>
        [Browsable(false)]
        public override bool IsConnectable
        {
            // Every Bezier curve reports itself connectable, whatever its points.
            get { return true; }
        }
        #endregion

        #region internal Method
        /// <summary>
        /// Evaluates the curve at t by de Casteljau's method: three levels of linear interpolation
        /// between adjacent points in float, then rounding to integers. With the default points and
        /// t = 0.5, q0..q2 are (-15000,5000), (0,0), (15000,-5000), r0 and r1 are (-7500,2500) and
        /// (7500,-2500), and s0 is (0,0). The ref parameters are only read.
        /// </summary>
        internal static Point CalcPoint(ref Point p0, ref Point p1, ref Point p2, ref Point p3, float t)
        {
            // 再帰的に求める。
            var q0 = PointAt(p0, p1, t);
            var q1 = PointAt(p1, p2, t);
            var q2 = PointAt(p2, p3, t);
            var r0 = PointAt(q0, q1, t);
            var r1 = PointAt(q1, q2, t);
            var s0 = PointAt(r0, r1, t);
            // Math.Round uses its default round-half-to-even rule, so a coordinate of 2.5 becomes
            // 2 and 3.5 becomes 4.
            return new Point((int)Math.Round(s0.X), (int)Math.Round(s0.Y));
        }

        /// <summary>
        /// Samples the curve into n+1 points for t = 0, 1/n, ..., 1; for n = 4 the inner points
        /// come from t = 0.25, 0.5 and 0.75. With n = 1 the loop does not run and only the two ends
        /// are returned.
        /// </summary>
        internal static IList<Point> MakeApproxLines(ref Point p0, ref Point p1, ref Point p2, ref Point p3, int n)
        {
            // n+1 個の座標リストを返す
            var lines = new List<Point>(n + 1);
            float delta = 1.0f / n;
            float t = delta;
            lines.Add(p0); // 始点を追加
            for (int i = 1; i < n; i++)
            {
                lines.Add(CalcPoint(ref p0, ref p1, ref p2, ref p3, t));
                // t grows by repeated float addition, so rounding can build up; the ends are taken
                // from p0 and p3 directly and stay exact.
                t += delta;
            }
            lines.Add(p3); // 終点を追加
            return lines;
        }

        /// <summary>
        /// Copies the current points into locals so they can be passed by ref to the static
        /// overload.
        /// </summary>
        internal Point CalcPoint(float t)
        {
            Point p0 = StartPoint;
            Point p1 = CtrlPoint1;
            Point p2 = CtrlPoint2;
            Point p3 = EndPoint;
            return CalcPoint(ref p0, ref p1, ref p2, ref p3, t);
        }

        /// <summary>
        /// tの値の曲線の接線ベクトルを求めます。
        /// </summary>
        /// <param name="t">媒介変数</param>
        /// <returns>接線ベクトル(単位：デバイス非依存 pixel)</returns>
        internal TMathVector CalcTangentVector(float t)
        {
            Point p0 = StartPoint;
            Point p1 = CtrlPoint1;
            Point p2 = CtrlPoint2;
            Point p3 = EndPoint;

            // Rewrites the curve in power form B(t) = a t^2... that is a t^3 + b t^2 + c t + p0,
            // with a, b and c held per axis in the p1, q1 and r1 variables.
            float p1x = -p0.X + 3 * p1.X - 3 * p2.X + p3.X;
            float q1x = 3 * p0.X - 6 * p1.X + 3 * p2.X;
            float r1x = -3 * p0.X + 3 * p1.X;
            float p1y = -p0.Y + 3 * p1.Y - 3 * p2.Y + p3.Y;
            float q1y = 3 * p0.Y - 6 * p1.Y + 3 * p2.Y;
            float r1y = -3 * p0.Y + 3 * p1.Y;

            // The derivative is 3a t^2 + 2b t + c. At t = 0 only c remains, three times the vector
            // from start to first control point: (30000, 30000) for the defaults. At t = 1 it is
            // three times the vector from control point 2 to the end, also (30000, 30000) for the
            // defaults.
            TMathVector f_dash = new TMathVector()
            {
                X = 3.0f * p1x * t * t + 2.0f * q1x * t + r1x,
                Y = 3.0f * p1y * t * t + 2.0f * q1y * t + r1y
            };

            return f_dash;
        }

        /// <summary>
        /// 近似計算された座標群を返す
        /// </summary>
        /// <param name="n">分割数</param>
        internal IList<Point> MakeApproxLines(int n)
        {
            Point p0 = StartPoint;
            Point p1 = CtrlPoint1;
            Point p2 = CtrlPoint2;
            Point p3 = EndPoint;
            return MakeApproxLines(ref p0, ref p1, ref p2, ref p3, n);
        }

        /// <summary>
        /// 始端と終端の座標を入れ替え、隣接図形情報も入れ替える
        /// </summary>
        public void Reverse()
        {
            Point tp;
            // 始端終点座標を入れ替える。
            tp = StartPoint;
            // Each coordinate assignment goes through its setter, so the swaps raise one
            // notification per coordinate.
            StartPoint = EndPoint;
            EndPoint = tp;

            // 制御点を入れ替える。
            // ベジェ曲線の対称性に注意(1/2, 1/2)
            tp = CtrlPoint1;
            // Swapping the control points as well as the ends keeps the same shape while reversing
            // direction: the new point at t is the old point at 1 - t.
            CtrlPoint1 = CtrlPoint2;
            CtrlPoint2 = tp;

            // 前後関係の接続ポインタを入れ替える。
            var tf = PreviousFigure;
            // The links are swapped in step with the ends, so the former next figure becomes the
            // previous one now that the old end point is the start.
            PreviousFigure = NextFigure;
            NextFigure = tf;
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Linear interpolation: t = 0 gives p0, t = 1 gives p1, t = 0.5 the midpoint. Point
        /// arguments convert implicitly to PointF, so intermediate results keep fractions until
        /// CalcPoint rounds.
        /// </summary>
        private static PointF PointAt(PointF p0, PointF p1, float t)
        {
            float x = p0.X + (p1.X - p0.X) * t;
            float y = p0.Y + (p1.Y - p0.Y) * t;
            return new PointF(x, y);
        }
        #endregion
    }
}
