using System;
using System.Drawing;
using System.Collections.Generic;
using LmData;
using LmConv;
using LmVect;
using LmCore;
using System.Linq;
using static LmCore.Utility.GeometryHelper;
using LmCore.Utility;

using LmCore.MarkingData;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// Positions and angles held here are in tracker coordinates: mouse input enters through
    /// WcsToTrackerCoord, the text center through LcsToTrackerCoord, and the center leaves again
    /// through TcsToLocalCoord when update data is made.
    /// </summary>
    internal class CurveTextTracker : TrackerBase
    {
        /// <summary>
        /// Source of every text parameter used below. Its RelatedObj is handed to the base class,
        /// and this class only reads the wrapper; all results are written to clones made in the
        /// MakeUpdateData paths.
        /// </summary>
        private readonly ITrackerRelatedTextWrapper _relatedObj;

        // 最後に開いた扇型の角度. 文字高さの変更などでCharpoint.Angleが開いていくが、
        // 実際に文字を並べて行く時は文字数にあわせて角度が変化する.
        // そのため毎回動的に文字間角度を求める必要がある.
        private double _lastOpenAngle;
        /// <summary>
        /// Tracker height captured when the tracker was built. MakeUpdateDataWithHeightChanged
        /// divides the new inner-to-outer distance by it, so it must stay at its starting value for
        /// the whole drag.
        /// </summary>
        private double _trackBeforeHeight;
        /// <summary>
        /// Thickness of the band drawn around the middle circle. Inner and outer handles sit half
        /// of it on either side of a point on the arc, IsHit accepts clicks within half of it of
        /// TrackerRadius, and BendArc uses half of it as the smallest radius it allows.
        /// </summary>
        private double _trackerHeight;

        /// <summary>
        /// Raw sweep paired with TextDirection, always set together with it: Outward goes with
        /// Counterclockwise and Inward with Clockwise. The Direction property derives the effective
        /// sweep from it.
        /// </summary>
        private MySweepDirection _direction;
        /// <summary>
        /// Whether the arc spans more than π in the text's own orientation. It is recomputed in
        /// IsHit and after every drag, and it is passed to CalcArcMidPoint to choose which half of
        /// the circle holds the midpoint.
        /// </summary>
        private bool _isMajor;
        /// <summary>
        /// These five nullable values are cached only by a successful TryCreateTrackerArea and set
        /// back to null when creation fails; GetMinimumBoundingRectangleCandidates yields nothing
        /// while any of them is null.
        /// </summary>
        private bool? _isMajorArc;
        private Point? _outerStartPos;
        private Point? _outerEndPos;
        private Point? _innerStartPos;
        private Point? _innerEndPos;
        /// <summary>
        /// Start and end positions taken when the handles were built. BendArc always bends between
        /// these fixed chord ends rather than the current handles, so repeated curve drags all
        /// start from the same chord.
        /// </summary>
        private Point _originalStartHandlePosition = Point.Empty;
        private Point _originalEndHandlePosition = Point.Empty;

        public CurveTextTracker(ITrackerRelatedTextWrapper obj) : base(obj.RelatedObj)
        {
            _relatedObj = obj;
            // The tracker type comes from the wrapper, so one tracker class can serve every
            // wrapper that exposes these arc parameters.
            Type = _relatedObj.TrackerType;
        }

        /// <summary>
        /// 内径側引き出し線始点
        /// </summary>
        internal Point InnerLeftPoint { get; private set; }
        /// <summary>
        /// 外径側引き出し線始点
        /// </summary>
        internal Point OuterLeftPoint { get; private set; }
        /// <summary>
        /// 外径側引き出し線終点
        /// </summary>
        internal Point OuterRightPoint { get; private set; }
        /// <summary>
        /// 内径側引き出し戦終点
        /// </summary>
        internal Point InnerRightPoint { get; private set; }
        /// <summary>
        /// 弧状文字のトラッキング表示用の回転向き
        /// </summary>
        internal TextCurveDirection TextDirection { get; private set; }

        /// <summary>
        /// Radian angles of the end and start handles around CenterPoint, normalized by
        /// UpdateStartEndAngle so that Inward has start no greater than end and Outward has end no
        /// greater than start.
        /// </summary>
        internal double TrackEndAngle { get; private set; }
        internal double TrackStartAngle { get; private set; }
        /// <summary>
        /// Both radii are recomputed from the current handle positions on every read and truncated,
        /// so a distance of 999.9 reads as 999.
        /// </summary>
        internal int InnerRadius { get { return (int)Distance(CenterPoint, InnerHandle.Position); } }
        internal int OuterRadius { get { return (int)Distance(CenterPoint, OuterHandle.Position); } }
        //--- 円弧ハンドル郡 ---//
        /// <summary>
        /// 開始位置ハンドル
        /// </summary>
        internal Handle StartHandle { get; private set; }
        /// <summary>
        /// 終了位置ハンドル
        /// </summary>
        internal Handle EndHandle { get; private set; }
        /// <summary>
        /// 外径側左下
        /// </summary>
        internal Handle OuterLeftBottomHandle { get; private set; }
        /// <summary>
        /// 外径側左上
        /// </summary>
        internal Handle OuterLeftTopHandle { get; private set; }
        /// <summary>
        /// 外径側右下
        /// </summary>
        internal Handle OuterRightBottomHandle { get; private set; }
        /// <summary>
        /// 外径側右上
        /// </summary>
        internal Handle OuterRightTopHandle { get; private set; }
        /// <summary>
        /// 内径側左下
        /// </summary>
        internal Handle InnerLeftBottomHandle { get; private set; }
        /// <summary>
        /// 内径側左上
        /// </summary>
        internal Handle InnerLeftTopHandle { get; private set; }
        /// <summary>
        /// 内径側右下
        /// </summary>
        internal Handle InnerRightBottomHandle { get; private set; }
        /// <summary>
        /// 内径側右上
        /// </summary>
        internal Handle InnerRightTopHandle { get; private set; }
        /// <summary>
        /// 中点オフセットハンドルの中の内径ハンドル
        /// </summary>
        internal Handle InnerHandle { get; private set; }

        /// <summary>
        /// 中点オフセットハンドル
        /// </summary>
        internal Handle CurveHandle { get; private set; }
        /// <summary>
        /// 中点オフセットハンドルの中の外径ハンドル
        /// </summary>
        internal Handle OuterHandle { get; private set; }
        /// <summary>
        /// 指定円弧の中心点
        /// </summary>
        internal Point CenterPoint { get; private set; }
        /// <summary>
        /// ドラッグ中心点確定時の中心点
        /// </summary>
        internal Point BaseCenterPoint { get; private set; }
        ///<summary>
        /// 指定円弧のトラッキング上の半径
        ///</summary>
        internal double TrackerRadius
        {
            get;
            private set;
        }
        /// <summary>
        /// The effective sweep used for the enclosing rectangle and the arc middle: a negative
        /// TextOpenAngle reverses _direction, and any unlisted value falls back to Clockwise.
        /// </summary>
        private MySweepDirection Direction
        {
            get
            {
                switch (_direction)
                {
                    case MySweepDirection.Clockwise:
                        // For example, an Outward text sets _direction to Counterclockwise, and if
                        // its open angle is then negative the Counterclockwise case returns
                        // Clockwise.
                        return _relatedObj.TextOpenAngle < 0 ? MySweepDirection.Counterclockwise : MySweepDirection.Clockwise;
                    case MySweepDirection.Counterclockwise:
                        return _relatedObj.TextOpenAngle >= 0 ? MySweepDirection.Counterclockwise : MySweepDirection.Clockwise;
                    default:
                        return MySweepDirection.Clockwise;
                }
            }
        }

        /// <summary>
        /// Returns false and clears the drag caches when there is no wrapper or vector data, or
        /// when the wrapper refuses; otherwise it builds all thirteen handles and returns true.
        /// </summary>
        protected override bool TryCreateTrackerArea()
        {
            var obj = _relatedObj;
            // The null caches left here are what make GetMinimumBoundingRectangleCandidates yield
            // nothing for a tracker that could not be built.
            if (obj is null || obj.Vector is null || !obj.CanCreateTrackerArea())
            {
                _isMajorArc = null;
                _outerStartPos = null;
                _outerEndPos = null;
                _innerStartPos = null;
                _innerEndPos = null;
                return false;
            }
            // The shape decides the text direction, and _direction is kept in step: Outward pairs
            // with Counterclockwise, Inward with Clockwise.
            TextDirection = obj.Shape.ToDirection();
            var sweepDir = TextDirection == TextCurveDirection.Outward;
            _direction = sweepDir ? MySweepDirection.Counterclockwise : MySweepDirection.Clockwise;

            //中心座標をトラッカー座標に変換する
            CenterPoint = LcsToTrackerCoord(new Point(obj.PositionX, obj.PositionY));
            // Move always starts from BaseCenterPoint, so each Move places the center relative to
            // this starting position rather than relative to the previous Move.
            BaseCenterPoint = CenterPoint;
            // 文字の開き角度を算出する
            var openAngleRadian = GeometryHelper.MdegToRad(obj.TextOpenAngle);
            // The origin offset tells how far the arc's start lies from BaseAngle; CalcOriginAngle
            // gives zero, half or all of the open angle according to HOrigin.
            var originAngle = CalcOriginAngle(openAngleRadian);
            // スタート角、エンド角共に、開始位置のみを考慮した角度を算出
            var startAngle = GeometryHelper.MdegToRad(obj.BaseAngle) + (sweepDir ? originAngle : -originAngle);
            // Worked example with a base angle of π/2, an open angle of π/3 and a Center origin
            // (offset π/6): Outward gives start 2π/3 and end π/3, and Inward gives start π/3 and
            // end 2π/3. The arc runs downward for Outward and upward for Inward, which is the
            // order UpdateStartEndAngle later keeps.
            var endAngle = startAngle + (sweepDir ? -openAngleRadian : openAngleRadian);
            // With those numbers the directed open angle is π/3, which is not above π, so the arc
            // counts as minor.
            _isMajor = IsMajorArc(startAngle, endAngle);
            // This baseline open angle is what proportional layouts compare against when a drag
            // widens or narrows the arc.
            _lastOpenAngle = CalcOpenAngle(startAngle, endAngle);

            // The height is kept twice: _trackerHeight can be used for positions, while
            // _trackBeforeHeight stays as the denominator of the height ratio.
            _trackerHeight = obj.CalcTrackerHeight();
            _trackBeforeHeight = _trackerHeight; //高さの比率作成用の変数に保持
            // 入力データから内部的に持つ半径を算出
            TrackerRadius = CalcTrackerRadius(obj.Radius, _trackerHeight, TextDirection);

            // 円弧上のハンドル位置計算
            var startHandlePosition = CalcHandlePosition(startAngle, TrackerRadius, obj.CharWidth, CenterPoint, TextDirection, obj.TextOpenAngle, true);
            // The start handle is pushed past the text's start angle by half a character width,
            // expressed as an angle, and its inner and outer partners lie half the tracker height
            // toward and away from the center.
            CalcCenterHandlePoint(startHandlePosition, out var point_si, out var point_so);
            // With isStart false, CalcHandlePosition turns its correction the other way, so the
            // end handle is pushed past the text's end angle rather than back inside it.
            var endHandlePosition = CalcHandlePosition(endAngle, TrackerRadius, obj.CharWidth, CenterPoint, TextDirection, obj.TextOpenAngle, false);
            CalcCenterHandlePoint(endHandlePosition, out var point_ei, out var point_eo);
            // The text's angles rise for a clockwise tracker, against the sweep CalcArcMidPoint takes, so the
            // middle is asked for with the opposite sweep.
            var middlePoint = MathArc.CalcArcMidPoint(CenterPoint, startAngle, endAngle, Direction == MySweepDirection.Clockwise ? MySweepDirection.Counterclockwise : MySweepDirection.Clockwise, TrackerRadius, _isMajor);
            // The inner and outer points beside the arc middle become InnerHandle and OuterHandle,
            // so both start on the same ray from the center as CurveHandle.
            CalcCenterHandlePoint(middlePoint, out var point_ci, out var point_co);

            // 始点位置のドラッグ可能ハンドルを作る
            StartHandle = new Handle(startHandlePosition, this, HandleLayoutType.ARC_OUTER, HandleType.Expand);
            // 終点位置のドラッグ可能ハンドルを作る
            EndHandle = new Handle(endHandlePosition, this, HandleLayoutType.ARC_OUTER, HandleType.Expand);
            // 内径側の上下幅を調整するハンドルを作る
            InnerHandle = new Handle(point_ci, this, HandleLayoutType.ARC_OUTER, HandleType.Expand);
            // 円弧の曲がり具合を調整するハンドルを作る
            CurveHandle = new Handle(middlePoint, this, HandleType.Curve);
            // 外径側の上下幅を調整するハンドルを作る
            OuterHandle = new Handle(point_co, this, HandleLayoutType.ARC_OUTER, HandleType.Expand);

            //--- 引き出し線 ---//
            // 外径側と内径側の描画のし始め位置とスタート位置、描画終わり位置とエンド位置の距離の２等分位置にある点を求める
            var isMajorArc = Math.Abs(Math.Atan2(point_eo.Y - CenterPoint.Y, point_eo.X - CenterPoint.X) - Math.Atan2(point_so.Y - CenterPoint.Y, point_so.X - CenterPoint.X)) >= Math.PI;
            var outerLeftPointOuter = new Point(0, 0);
            var outerRightPointOuter = new Point(0, 0);
            // GetArcEncloseRect returns two opposite corners of the rectangle that encloses the
            // outer arc; the inner arc is treated the same way below with its own end points and
            // radius.
            GetArcEncloseRect(isMajorArc, CenterPoint, point_so, point_eo, OuterRadius, Direction, out outerLeftPointOuter, out outerRightPointOuter);
            var innerLeftPoint = new Point(0, 0);
            var innerRightPoint = new Point(0, 0);
            GetArcEncloseRect(isMajorArc, CenterPoint, point_si, point_ei, InnerRadius, Direction, out innerLeftPoint, out innerRightPoint);

            //--- 外径側、内径側のハンドル位置計算
            var outerLeftBottom = new Point(outerLeftPointOuter.X, outerLeftPointOuter.Y);
            // The four corners are formed by crossing the X and Y values of the two returned
            // points: the names with Bottom take the left point's Y, and those with Top take the
            // right point's Y.
            var outerLeftTop = new Point(outerLeftPointOuter.X, outerRightPointOuter.Y);
            var outerRightBottom = new Point(outerRightPointOuter.X, outerLeftPointOuter.Y);
            var outerRightTop = new Point(outerRightPointOuter.X, outerRightPointOuter.Y);

            // The corner handles have type None, and ExtendCurveObject has no branch for them, so
            // selecting one and dragging moves no handle directly.
            OuterLeftBottomHandle = new Handle(outerLeftBottom, this, HandleLayoutType.NONE, HandleType.None);
            OuterLeftTopHandle = new Handle(outerLeftTop, this, HandleLayoutType.NONE, HandleType.None);
            OuterRightBottomHandle = new Handle(outerRightBottom, this, HandleLayoutType.NONE, HandleType.None);
            OuterRightTopHandle = new Handle(outerRightTop, this, HandleLayoutType.NONE, HandleType.None);

            //--- 内径側 ---//
            var innerLeftBottom = new Point(innerLeftPoint.X, innerLeftPoint.Y);
            var innerLeftTop = new Point(innerLeftPoint.X, innerRightPoint.Y);
            var innerRightBottom = new Point(innerRightPoint.X, innerLeftPoint.Y);
            var innerRightTop = new Point(innerRightPoint.X, innerRightPoint.Y);

            InnerLeftBottomHandle = new Handle(innerLeftBottom, this, HandleLayoutType.NONE, HandleType.None);
            InnerLeftTopHandle = new Handle(innerLeftTop, this, HandleLayoutType.NONE, HandleType.None);
            InnerRightBottomHandle = new Handle(innerRightBottom, this, HandleLayoutType.NONE, HandleType.None);
            InnerRightTopHandle = new Handle(innerRightTop, this, HandleLayoutType.NONE, HandleType.None);

            // ハンドルの追加順は重要（HitTest実施時に使用されている）
            HandleList.Add(StartHandle);
            HandleList.Add(EndHandle);
            HandleList.Add(OuterLeftBottomHandle);
            HandleList.Add(OuterLeftTopHandle);
            HandleList.Add(OuterRightBottomHandle);
            HandleList.Add(OuterRightTopHandle);
            HandleList.Add(InnerLeftBottomHandle);
            HandleList.Add(InnerLeftTopHandle);
            HandleList.Add(InnerRightBottomHandle);
            HandleList.Add(InnerRightTopHandle);
            HandleList.Add(InnerHandle);
            HandleList.Add(CurveHandle);
            HandleList.Add(OuterHandle);

            #region ドラッグ操作で使用する変数を初期化しておく

            // These values let later bounding-rectangle queries rebuild the arc's extent without
            // rerunning creation.
            _isMajorArc = isMajorArc;
            _outerStartPos = point_so;
            _outerEndPos = point_eo;
            _innerStartPos = point_si;
            _innerEndPos = point_ei;
            // These become the fixed chord ends that BendArc bends between.
            _originalStartHandlePosition = StartHandle.Position;
            _originalEndHandlePosition = EndHandle.Position;

            #endregion

            // UpdateStartEndAngle reads StartHandle and EndHandle, so it can only run after both
            // handles exist.
            UpdateStartEndAngle();
            return true;
        }

        /// <summary>
        /// 直線オブジェクトに対して、次の状態を設定した指定円弧のハンドルを作成する
        /// </summary>
        /// <param name="center">直線の中心座標</param>
        /// <param name="left">直線の左端</param>
        /// <param name="right">直線の右端</param>
        internal void CreateTrackerFromStraight(Point center, Point left, Point right)
        {
            TakeMarkingDataAngle();

            // 既存を一旦クリア
            ClearHandleList();

            var start = new Point();
            double radius = 0;

            // 直線オブジェクトの中点を中心とする円を中心を通過して作成
            MathArc.CalcCircleData(center, left, right, out start, out radius);
            // The circle center returned by CalcCircleData becomes CenterPoint, and every angle
            // below is measured around it.
            CenterPoint = start;

            // 直線の左端を始点または終点とする
            var startStraightPos = left;
            // 直線の右端をまたは終点とする
            var endStraightPos = right;

            // 直線オブジェクトの角度を求め、-その角度分回転し水平な直線とする
            var angle = new TMathVector(startStraightPos, endStraightPos).Angle;
            // Rotating about the left end by the line's negative angle makes the line horizontal,
            // so which side the center lies on can be read from its Y value alone.
            var rightRotatedPos = endStraightPos.RotatePoint(startStraightPos, -angle);
            var rotatedPosCenter = center.RotatePoint(startStraightPos, -angle);

            // 水平な線のX軸の中間点（左端と右端の中点）
            var rotatedPosMid = new Point((startStraightPos.X + rightRotatedPos.X) / 2, startStraightPos.Y);

            // 回転及び移動された中心点がX軸のどちらにあるかで回転方向を決定する
            var diffY = rotatedPosCenter.Y - rotatedPosMid.Y;
            // A positive offset gives Outward with Counterclockwise and a negative one gives
            // Inward with Clockwise; an offset of exactly zero leaves TextDirection and _direction
            // as they were.
            if (diffY > 0)
            {
                TextDirection = TextCurveDirection.Outward;
                _direction = MySweepDirection.Counterclockwise;
            }
            else if (diffY < 0)
            {
                TextDirection = TextCurveDirection.Inward;
                _direction = MySweepDirection.Clockwise;
            }
            // 直線の左端を基準にした開始角、終了角の算出
            var startAngle = new TMathVector(CenterPoint, left).Angle;// CenterPointに対する開始角(ラジアン)
            var endAngle = new TMathVector(CenterPoint, right).Angle;  // CenterPointに対する終了角(ラジアン)
            
            // Tcs方向の設定に合わせて角度の始点、終点を作め直す
            if (TextDirection == TextCurveDirection.Inward)
            {
                // Only the Inward case writes the track angles at this point.
                TrackStartAngle = startAngle;
                TrackEndAngle = endAngle;
            }

            // Height and radius are derived just as in TryCreateTrackerArea, so both creation
            // paths share the same meaning of TrackerRadius.
            _trackerHeight = _relatedObj.CalcTrackerHeight();
            _trackBeforeHeight = _trackerHeight;
            TrackerRadius = CalcTrackerRadius(_relatedObj.Radius, _trackerHeight, TextDirection);
           
            // 各座標の算出
            var point1 = left;
            var point2 = right;
            var mid = center;

            // The inner and outer handles start half the tracker height on either side of the
            // line's center, along the ray from CenterPoint.
            CalcCenterHandlePoint(mid, out var point1_i, out var point1_o);

            // 始点位置のドラッグ可能ハンドルを作る
            StartHandle = new Handle(point1, this);
            // 終点位置のドラッグ可能ハンドルを作る
            EndHandle = new Handle(point2, this);
            // 内径側の上下幅を調整するハンドルを作る
            InnerHandle = new Handle(point1_i, this);
            // 円弧の曲がり具合を調整するハンドルを作る
            CurveHandle = new Handle(mid, this, HandleType.Curve);
            // 外径側の上下幅を調整するハンドルを作る
            OuterHandle = new Handle(point1_o, this);

            // ハンドルの追加順は重要（HitTest実施時に使用されている）
            HandleList.Add(StartHandle);
            HandleList.Add(EndHandle);
            HandleList.Add(InnerHandle);
            HandleList.Add(CurveHandle);
            HandleList.Add(OuterHandle);

            // Marking the curve handle as selected means that CanSnapGrid returns false and
            // MakeUpdateData takes the curve branch of its radius-or-width path.
            SelectedHandle = CurveHandle;

            #region ドラッグ操作で使用する変数を初期化しておく

            // The straight text's end points become the fixed chord ends for BendArc, including
            // the call just below.
            _originalStartHandlePosition = StartHandle.Position;
            _originalEndHandlePosition = EndHandle.Position;

            #endregion

            // 高さを最低限とるように処理
            BendArc(CurveHandle.Position);
        }

        /// <summary>
        /// マウスポインタのワールド座標（WCS）が指定円弧のヒット判定を返す
        /// </summary>
        /// <param name="wcsMouse">マウスポインタのワールド座標（WCS）</param>
        /// <param name="umPerPx">１ピクセルのマイクロ数</param>
        /// <returns></returns>
        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            // Without a wrapper, vector data or its permission there is no geometry to test
            // against, so nothing counts as a hit.
            var obj = _relatedObj;
            if (obj is null) return false;
            if (obj.Vector is null) return false;
            if (!obj.CanCreateTrackerArea()) return false;

            // マウスポインタの座標(TCS)から指定円弧中心点(TCS)のベクトル計算
            var mouseWcs = WcsToTrackerCoord(wcsMouse);
            var vecMouse = new TMathVector(CenterPoint, mouseWcs);

            int len = (int)vecMouse.Length;
            int radius = (int)TrackerRadius;
            // The cast applies before the division, so a height of 201.7 becomes 201 and then 100.
            // With a radius of 1000 the click must then lie strictly between 900 and 1100 from the
            // center.
            int trackerHalfHeight = (int)_trackerHeight / 2;

            // 指定円弧中心点からマウスポインタの押下地点の距離が指定円弧の半径から、
            // 指定円弧トラッカーの文字枠 No.1とNo.2の幅を減じたものよりも大きく、
            // 半径に文字枠 No.1とNo.2の幅を加えたものよりも短いかの評価
            if (radius - trackerHalfHeight < len
                 && len < radius + trackerHalfHeight)
            {
                // Hit testing refreshes _isMajor as a side effect, which later midpoint
                // calculations will read.
                _isMajor = IsMajorArc(TrackStartAngle, TrackEndAngle);

                // The window always begins at the angle from which the arc rises: TrackStartAngle
                // for Clockwise and TrackEndAngle otherwise. It then extends by the open angle
                // that MathArc gives for the two track angles.
                var startAngle = _direction == MySweepDirection.Clockwise ? TrackStartAngle : TrackEndAngle;
                var endAngle = startAngle + MathArc.CalcOpenAngle(TrackStartAngle, TrackEndAngle, _isMajor);
                var mouseAngle = vecMouse.Angle;
                // One shift by 2π in either direction brings the mouse angle into the window. For
                // a window from 3π/4 to 5π/4, an angle of -7π/8 lies below the start, becomes 9π/8
                // and counts as a hit.
                if (mouseAngle < startAngle)
                {
                    mouseAngle += 2d * Math.PI;
                }
                if (mouseAngle > endAngle)
                {
                    mouseAngle -= 2d * Math.PI;
                }

                // 扇型の範囲内かどうか
                if (startAngle <= mouseAngle && mouseAngle <= endAngle)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Yields six points in world coordinates: four corners of the rectangle around the outer
        /// arc, and the two end points of the inner arc.
        /// </summary>
        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY)
        {
            var obj = _relatedObj;
            if (obj is null) yield break;
            if (obj.Vector is null) yield break;
            if (!obj.CanCreateTrackerArea()) yield break;
            // It yields nothing until handles exist and the creation caches are filled.
            if (!HandleListResolved.Any()) yield break;

            if (!_isMajorArc.HasValue
                || !_outerStartPos.HasValue
                || !_outerEndPos.HasValue
                || !_innerStartPos.HasValue
                || !_innerEndPos.HasValue) yield break;

            // The arc ends are converted before the rectangle is computed, so the rectangle is
            // axis-aligned in world coordinates rather than in tracker coordinates.
            var wcsPos = funcTcsToWcs.Invoke(CenterPoint);
            var outerStartPos = funcTcsToWcs.Invoke(_outerStartPos.Value);
            var outerEndPos = funcTcsToWcs.Invoke(_outerEndPos.Value);
            // Mirroring exactly one axis reverses the arc's winding, so start and end are swapped
            // to keep them matched with the given direction; inverting both axes is a half turn
            // that keeps the winding.
            var isInvert = isInvertX ^ isInvertY;
            if (isInvert)
            {
                var temp = outerEndPos;
                outerEndPos = outerStartPos;
                outerStartPos = temp;
            }
            var outerLeftPoint = new Point(0, 0);
            var outerRightPoint = new Point(0, 0);
            // OuterRadius is read from the current handles, while the major flag comes from
            // creation time.
            GetArcEncloseRect(_isMajorArc.Value, wcsPos, outerStartPos, outerEndPos, OuterRadius, Direction, out outerLeftPoint, out outerRightPoint);

            // 候補１
            yield return outerLeftPoint;
            // 候補２
            yield return outerRightPoint;
            // 候補３
            yield return new Point(outerLeftPoint.X, outerRightPoint.Y);
            // 候補４
            yield return new Point(outerRightPoint.X, outerLeftPoint.Y);

            // The inner arc adds only its two end points, converted in the same way.
            var innerStartPos = funcTcsToWcs.Invoke(_innerStartPos.Value);
            var innerEndPos = funcTcsToWcs.Invoke(_innerEndPos.Value);
            // 候補５
            yield return innerStartPos;
            // 候補６
            yield return innerEndPos;
        }

        /// <summary>
        /// A drag step: the mouse position is moved into tracker coordinates and handed to the
        /// handle-specific logic.
        /// </summary>
        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            // 指定円弧の要素毎の計算
            ExtendCurveObject(WcsToTrackerCoord(wcsMouse));
        }

        /// <summary>
        /// Only the center moves, and only when the related data is a MarkingObjectBase; the angles
        /// are then recomputed from the current handle positions against the new center.
        /// </summary>
        internal override void Move(int wcsDiffX, int wcsDiffY)
        {
            if (RelatedMarkData is MarkingObjectBase obj)
            {
                // 元の中心点を回転する
                var point = BaseCenterPoint;
                // The starting center is turned through the group angle about the group position,
                // offset by the world difference, and turned back. The net effect is that the
                // center moves by the difference turned back through the group angle.
                point = point.RotatePoint(obj.ObjectGroupPos, GeometryHelper.MdegToRad(obj.ObjectGroupAngle));
                point = point.MovePoint(wcsDiffX, wcsDiffY);
                point = point.RotatePoint(obj.ObjectGroupPos, GeometryHelper.MdegToRad(-obj.ObjectGroupAngle));
                // 回転してからドラッグ分を足す
                CenterPoint = point;
            }

            UpdateStartEndAngle();
        }

        // ドラッグで使用する演算メソッドをInternal化
        internal MarkingDataBase InternalMakeUpdateData()
        {
            // These two methods expose the protected update logic to internal callers that drive
            // drags from outside the tracker.
            return MakeUpdateData();
        }

        // ドラッグで使用する演算メソッドをInternal化
        internal void InternalUpdatePointsAngle()
        {
            // The angles must be refreshed first, because the preview points come from the current
            // handle positions relative to CenterPoint.
            UpdateStartEndAngle();

            // 整列ドラッグ開始時に再計算することで参照用の角度を更新する
            var (input, ouInput, output, ouOutput) = CalcPreviewPoints();

            // プレビューボックス作成位置
            InnerLeftPoint = input;
            OuterLeftPoint = ouInput;
            InnerRightPoint = output;
            OuterRightPoint = ouOutput;
        }

        /// <summary>
        /// While the curve handle is selected, grid snapping is refused; with no handle selected
        /// the check yields true.
        /// </summary>
        internal override bool CanSnapGrid()
        {
            if (SelectedHandle?.Type == HandleType.Curve) return false;
            return true;
        }

        /// <summary>
        /// Dragging the inner or outer handle rescales the text's height, so it takes a different
        /// update path from radius, width or curvature drags.
        /// </summary>
        protected override MarkingDataBase MakeUpdateData()
        {
            // 高さ調整では表示距離が変わる
            if (SelectedHandle == OuterHandle || SelectedHandle == InnerHandle)
            {
                return MakeUpdateDataWithHeightChanged();
            }

            // 半径調整では表示距離は変わらない
            return MakeUpdateDataWithRadiusOrWidthChanged();
        }

        /// <summary>
        /// Uses the same direction-aware subtraction as CalcOpenAngle. The test is strict, so an
        /// open angle of exactly π counts as minor.
        /// </summary>
        private bool IsMajorArc(double startAngle, double endAngle)
        {
            var openAngle = 0d;
            switch (TextDirection)
            {
                case TextCurveDirection.Inward:
                    openAngle = endAngle - startAngle;
                    break;
                case TextCurveDirection.Outward:
                default:
                    openAngle = startAngle - endAngle;
                    break;
            }
            return openAngle > Math.PI;
        }

        // handleが動かされたとき文字オブジェクト作成データ内のRadius値とBaseAngle値を変える
        private void ExtendCurveObject(Point tcsMouse)
        {
            // どっかのハンドルを動かすと面倒くさいことになるので,とりあえずマウスポインタを動かした分だけ
            // ハンドルの位置を記憶しておく.最後に修正する
            var initialHandleX = SelectedHandle.Position.X;
            // A handle must be selected, since it is dereferenced here; its starting X and Y allow
            // each rollback below to restore it. Start and end handles are placed at TrackerRadius
            // along the mouse direction, so such drags change only angles and never the radius or
            // center.
            var initialHandleY = SelectedHandle.Position.Y;

            // 開始位置または終了位置のハンドルの場合
            if (SelectedHandle == StartHandle || SelectedHandle == EndHandle)
            {

                // 終了位置
                var vecCe = new TMathVector(CenterPoint, tcsMouse);

                // マウスポインタ座標から円弧中心点座標へのベクトルを単位化し、指定円弧半径する
                var unitVecR = vecCe.UnitVector() * TrackerRadius;

                // 指定円弧中心点(TCS)の座標に上記のベクトルの終点(マウスポインタ座標)を加算して、指定円弧ハンドル座標 を算出する。
                var adjustPoint = CenterPoint + unitVecR;

                // 指定円弧の始点ハンドル、または終点ハンドルの座標を、指定円弧ハンドル座標に更新する
                SelectedHandle.Position = adjustPoint;
            }
            // 中心軸調整ハンドルの場合
            else if (SelectedHandle == CurveHandle)
            {
                // トラッカー領域内のハンドル制限は BendArc 内で実施
                BendArc(tcsMouse);
            }
            // 内外径のt文字高さ調整ハンドルの場合
            else if (SelectedHandle == OuterHandle || SelectedHandle == InnerHandle)
            {
                // 角度は不変、円弧中心点からのマウス距離で幅を調整
                // 指定円弧中心点から外径ハンドルのベクトルを算出
                var vecStart = new TMathVector(CenterPoint, OuterHandle.Position);

                // TCSマウスポインタから指定円弧中心点へのベクトルを算出
                var vecNow = new TMathVector(CenterPoint, tcsMouse);

                // 指定円弧中心点から外径ハンドルのベクトルを単位化
                var unitVec = vecStart.UnitVector();

                // 指定円弧中心点から外径ハンドルのベクトルにおいて、TCSマウスポインタから指定円弧中心点への内積を算出
                var interProduct = unitVec * vecNow;
                // The mouse is projected onto the ray from the center through the outer handle, so
                // inner and outer handles stay on one line; if the mouse lies behind the center,
                // for example at (-5, 3) against a ray of (1, 0), the dot product is negative and
                // the handle stays put.
                if (interProduct > 0.0)
                {
                    // 直線ベクトルとの内積の逆ベクトルを作成
                    var invVec = unitVec * interProduct;

                    // 指定円弧ハンドルの座標を、指定円弧の中心点とinvVecの和を割当
                    SelectedHandle.Position = CenterPoint + invVec;

                    // 指定円弧ハンドル位置と指定円弧の中心点の距離で半径を更新
                    var newOuterRadius = Distance(CenterPoint, OuterHandle.Position);
                    // Both radii are measured after the move. If the outer one is no larger than
                    // the inner, for example an outer handle dragged to 800 with the inner at 900,
                    // the move is undone so the band never inverts or collapses.
                    var newInnerRadius = Distance(CenterPoint, InnerHandle.Position);

                    // 外径が内径以下になった場合は元に戻す
                    if (newOuterRadius <= newInnerRadius)
                    {
                        SelectedHandle.Position =
                            new Point(initialHandleX, initialHandleY); //今回のドラッグを取り消す/元に戻す
                    }
                }
            }

            // All three branches can change a handle or the center, so the track angles are
            // recomputed before the checks that follow.
            UpdateStartEndAngle();

            // With angle-based spacing, a layout whose interval angle would be negative is refused
            // by restoring the handle and recomputing the angles.
            if (_relatedObj.IntervalType == CharIntervalType.Angle)
            {
                var charIntARadian = CalcCharIntAngle();
                if (charIntARadian < 0.0)
                {
                    // 引き戻す
                    SelectedHandle.Position = new Point(initialHandleX, initialHandleY);    // 今回のドラッグを取り消す/元に戻す
                    UpdateStartEndAngle();
                }
            }

            // This refreshes the major flag against the new angles, because the repositioning
            // below passes it to CalcArcMidPoint.
            _isMajor = IsMajorArc(TrackStartAngle, TrackEndAngle);

            // A height drag places the curve, start and end handles from the inner and outer
            // handles; all other drags place the curve, inner and outer handles from the track
            // angles.
            if (SelectedHandle == OuterHandle || SelectedHandle == InnerHandle)
            {
                UpdateHandlePosition_HeightChanging();
            }
            else
            {
                UpdateHandlePosition_WidthOrRadiusChanging();
            }

        }

        /// <summary>
        /// 文字角度間を求める
        /// </summary>
        /// <returns>文字間角度</returns>
        private double CalcCharIntAngle()
        {
            // The start and end angles are first corrected inward by half a character width, so
            // the open angle covers the text itself rather than the handles.
            var startAngle = CalcStartAngle();
            var endAngle = CalcEndAngle();
            var openAngle = CalcOpenAngle(startAngle, endAngle);
            // 表示文字数
            int textCount = _relatedObj.CalcMaxLength();
            // オリジナルの文字間角度（参照用）
            int charIntervalAngle = _relatedObj.CharIntervalAngle;
            // With one character or none there is no gap to size, so the stored interval angle is
            // returned unchanged.
            if (textCount > 1)
            {
                // In a proportional layout only the change from _lastOpenAngle is spread over the
                // gaps: growing from π/3 to π/2 with four characters adds π/18 to each existing
                // gap.
                if (_relatedObj.Layout.IsProportional())
                {
                    var newOpenAngle = openAngle - _lastOpenAngle;

                    charIntervalAngle = _relatedObj.CharIntervalAngle + RadToMdeg(newOpenAngle / (textCount - 1));
                }
                else
                {
                    // Otherwise the whole open angle is split evenly: π/2 over four characters
                    // gives π/6 for each of the three gaps.
                    charIntervalAngle = RadToMdeg(openAngle / (textCount - 1));
                }
            }
            return charIntervalAngle;
        }

        //--- 円弧の制御ハンドルが TCS で定義されているのが前提！！ ---//
        //--- 直線化線分の垂直二等分線上のどこかのいずれかの点を、一旦大きな半径の円弧の頂点とみなす
        //    そして円弧ハンドル作成ロジック部分を踏襲する
        //    引数には GCS/TCS での変換が未実施のデータ（垂直二等分線上のどこかの点）が渡される前提 ---//
        private void BendArc(Point tcsMouse)
        {
            // 1. 開始位置と終了位置と中心点を通過する円弧を作る
            var startP = _originalStartHandlePosition;
            // The fixed chord ends come from creation time, not from the current handles.
            var endP = _originalEndHandlePosition;
            var angle = new TMathVector(startP, endP).Angle;

            // 開始点と終了点を回転して曲がりのスタート（終了点の高さが開始点と同じになるようにする）
            var rotatedEnd = endP.RotatePoint(startP, -angle);
            // After this rotation the chord is horizontal through startP, so the mouse's Y offset
            // from the chord midpoint tells which side it bends to.
            var rotatedCenter = tcsMouse.RotatePoint(startP, -angle);

            // 開始点と終了点をそれぞれ回転して曲がりの中心が移動する可能性があるので調整する
            var centerX = (startP.X + rotatedEnd.X) / 2;
            var centerY = startP.Y;
            var rotatedMid = new Point(centerX, centerY);

            // YをもとにDirectionが決まる扱いを行う
            var diffY = rotatedCenter.Y - rotatedMid.Y;
            // An offset of exactly zero leaves the arc unchanged; any other offset sets the
            // direction from its sign before the circle is rebuilt.
            var detectChange = CheckChangeToAnotherDirection(diffY);
            if (detectChange)
            {
                // マウスポインタの位置を利用して円弧を求める
                var adjustMid = new Point(centerX, rotatedCenter.Y);
                var centerPoint = new Point();
                double radius = 0;
                // The circle passes through both chord ends and a point above the chord midpoint
                // at the mouse's height, so the mouse's position along the chord does not affect
                // the result.
                MathArc.CalcCircleData(startP, rotatedEnd, adjustMid, out centerPoint, out radius);

                //指定円弧ハンドルの高さ（円弧ハンドル上下ハンドル間）が0として計算された場合は、最小サイズで再計算する
                var rotatedHandleY = adjustMid.Y;
                var circleCenterY = centerPoint.Y;

                // 円弧 両端のハンドルのドラッグによる制御なら値はそのまま
                if (Math.Abs(rotatedHandleY - circleCenterY) < _trackerHeight / 2)
                {
                    // The apex and the center both lie on the chord's perpendicular bisector, so
                    // their Y gap is the circle's radius. When it falls below half the tracker
                    // height, for example 60 with a height of 200, the radius is raised to 100 and
                    // both ends are pushed out onto that circle.
                    radius = _trackerHeight / 2;
                    var center2Start = new TMathVector(centerPoint, startP);
                    var center2End = new TMathVector(centerPoint, rotatedEnd);
                    var unitVecCenter2Start = center2Start.UnitVector();
                    var unitVecCenter2End = center2End.UnitVector();
                    var newPositionStart = centerPoint + unitVecCenter2Start * radius;
                    var newPositionEnd = centerPoint + unitVecCenter2End * radius;
                    // The adjusted ends are turned back through the chord angle about startP,
                    // since they were computed in the rotated frame.
                    StartHandle.Position = newPositionStart.RotatePoint(startP, angle);
                    EndHandle.Position = newPositionEnd.RotatePoint(startP, angle);
                }

                // 算出したTrackerRadius を更新する
                TrackerRadius = radius;
                // 算出した円弧中心点（TCS）角度を更新する
                CenterPoint = centerPoint.RotatePoint(startP, angle);
            }
        }

        // 幅と半径ベースドラッグによるトラッカーのハンドル座標を更新する
        private void UpdateHandlePosition_WidthOrRadiusChanging()
        {
            // The curve handle goes to the arc's middle at TrackerRadius, and the inner and outer
            // handles go half the tracker height on either side of it, so the band's thickness is
            // preserved.
            Point pointC = CenterPoint;
            // As in the handle set-up, the tracker's angles run against CalcArcMidPoint's sweep.
            var pointO = MathArc.CalcArcMidPoint(pointC, TrackStartAngle, TrackEndAngle, _direction == MySweepDirection.Clockwise ? MySweepDirection.Counterclockwise : MySweepDirection.Clockwise, TrackerRadius, _isMajor);
            CalcCenterHandlePoint(pointO, out var i, out var o);

            CurveHandle.Position = pointO;
            InnerHandle.Position = i;
            OuterHandle.Position = o;
        }

        // 高さベースドラッグによるトラッカーのハンドル座標を更新する
        private void UpdateHandlePosition_HeightChanging()
        {
            // The curve handle moves to the midway point between inner and outer. For example,
            // with the inner handle at 900 and the outer at 1300, the curve handle moves to 1100.
            Point midPoint = Midpoint(InnerHandle.Position, OuterHandle.Position);

            CurveHandle.Position = midPoint;
           
            // 新しい半径
            var r = Distance(CenterPoint, CurveHandle.Position);
            // 指定円弧の開始点と終了点を、指定円弧中心点座標から算出した新しい半径で移動する
            StartHandle.Position = MovePoint(CenterPoint, CenterPoint, StartHandle.Position, r);
            // Each end handle keeps its angle and moves to the new radius along the ray from the
            // center, so in that example both end handles move to 1100.
            EndHandle.Position = MovePoint(CenterPoint, CenterPoint, EndHandle.Position, r);
        }

        private MarkingDataBase MakeUpdateDataWithRadiusOrWidthChanged()
        {
            // For these three shapes the interval is kept as an angle; for every other shape it is
            // kept as a length.
            bool isInnerFixed = _relatedObj.Shape == TextShape.ArcInward || _relatedObj.Shape == TextShape.ArcOutward || _relatedObj.Shape == TextShape.StickToInner;

            // クローンの座標にTracker算出結果における文字円弧中心点を設定（描点更新で形状が作成ができる）
            var center = TcsToLocalCoord(CenterPoint);

            // トラッキング上の半径と、文字描点情報の半径の違いを求めて、それを文字描点情報の半径に適用する
            var direction = TextDirection;
            // The band's middle radius is converted back to the text's radius. For Outward with
            // TrackerRadius 1000, height 200 and CharHeight 150 this gives 1000 + 100 - 150 = 950.
            var radius = (int)Math.Round(CalcTextRadius(TrackerRadius, _trackerHeight, TextDirection));

            // トラッキング上の開始角と終了角から求めた文字角度を算出する
            var startAngle = CalcStartAngle();// 開始角
            var endAngle = CalcEndAngle(); // 終了角
            var openAngle = CalcOpenAngle(startAngle, endAngle); // 開き角

            // These are returned unchanged when the text has one character or none.
            int charIntervalAngle = _relatedObj.CharIntervalAngle;
            int charInterval = _relatedObj.CharInterval;

            int textCount = _relatedObj.CalcMaxLength();
            if (textCount > 1)
            {
                // A curve drag changes the radius, so new intervals are derived from arc lengths;
                // start and end drags only change the open angle, which is redistributed below.
                if (SelectedHandle == CurveHandle)
                {
                    // オブジェクトの方向や距離の値を変更
                    var isProportional = _relatedObj.Layout.IsProportional();
                    // Only one of the two intervals is recomputed, matching how the shape stores
                    // its spacing.
                    if (isInnerFixed)
                    {
                        // 文字列間隔を変更する計算
                        charIntervalAngle = CalcNewCharIntervalAngle(direction, radius, _relatedObj.LineInterval, openAngle, textCount, isProportional);
                    }
                    else
                    {
                        // 文字間隔を変更する計算
                        charInterval = CalcNewCharInterval(direction, radius, _relatedObj.LineInterval, openAngle, isProportional);
                    }
                }
                else
                {
                    // 最大角度の行確認
                    var maxAngleRowIndex = FindMaxAngleRowIndex(_relatedObj.GetArcTextOpenAngleEachRow());

                    // hOrigin情報を元に角度を再計算
                    int tRadius = radius + _relatedObj.LineInterval * (TextDirection == TextCurveDirection.Inward ? maxAngleRowIndex : -maxAngleRowIndex);

                    // The widest row's radius is offset by LineInterval for each row index, added
                    // for Inward and subtracted for Outward: radius 950, interval 120 and row 2
                    // give 1190 or 710.
                    if (_relatedObj.Layout.IsProportional())
                    {
                        // As in CalcCharIntAngle, only the change in open angle is spread, either
                        // as an angle per gap or as an arc length at the widest row's radius.
                        var newOpenAngle = openAngle - _lastOpenAngle;
                        var diffAngle = RadToMdeg(newOpenAngle / (textCount - 1));
                        if (isInnerFixed)
                        {
                            charIntervalAngle = _relatedObj.CharIntervalAngle + diffAngle;
                        }
                        else
                        {
                            var dist = (int)Math.Round(newOpenAngle * tRadius / (textCount - 1));
                            charInterval = _relatedObj.CharInterval + dist;
                        }
                    }
                    else
                    {
                        // Both intervals are recomputed: an open angle of π/2 over four characters
                        // at a radius of 900 gives π/6 per gap and round(471.24) = 471 as a
                        // length.
                        charIntervalAngle = RadToMdeg(openAngle / (textCount - 1));
                        charInterval = (int)Math.Round(openAngle * tRadius / (textCount - 1));
                    }
                }
            }

            // This reverses the origin offset applied in TryCreateTrackerArea, turning the arc's
            // start back into the base angle the data stores.
            if (TextDirection == TextCurveDirection.Inward)
            {
                startAngle = startAngle + CalcOriginAngle(openAngle);
            }
            else
            {
                startAngle = startAngle - CalcOriginAngle(openAngle);
            }

            // The results are written to a clone obtained from CreateClone, and its RelatedObj is
            // returned.
            var objClone = ((ICloneable)_relatedObj).CreateClone<ITrackerRelatedTextWrapper>();
            var type = objClone.IntervalType;
            // Length spacing maps to the by-length shapes and all other spacing to the plain arc
            // shapes, each chosen from the direction in effect after the drag, so BendArc may have
            // changed it.
            switch (type)
            {
                case CharIntervalType.Length:
                    objClone.Shape = direction == TextCurveDirection.Inward ? TextShape.ArcInwardByLength : TextShape.ArcOutwardByLength;
                    break;
                default:
                    objClone.Shape = direction == TextCurveDirection.Inward ? TextShape.ArcInward : TextShape.ArcOutward;

                    break;
            }
            // The center is converted from tracker coordinates to local coordinates before it is
            // stored.
            objClone.TextCenterX = center.X;
            objClone.TextCenterY = center.Y;
            objClone.BaseAngle = RadToMdeg(startAngle);
            objClone.TextOpenAngle = RadToMdeg(openAngle);
            objClone.CharIntervalAngle = charIntervalAngle;
            objClone.CharInterval = charInterval;
            objClone.Radius = radius;

            return objClone.RelatedObj;
        }

        /// <summary>
        /// Returns the first index of the largest value, so ties keep the earlier row: {3, 7, 7, 2}
        /// gives 1. An empty array gives 0.
        /// </summary>
        private static int FindMaxAngleRowIndex(int[] openAngles)
        {
            var maxAngleRowIndex = 0;
            for (int i = 0; i < openAngles.Length; i++)
            {
                if (openAngles[i] > openAngles[maxAngleRowIndex])
                {
                    maxAngleRowIndex = i;
                }
            }

            return maxAngleRowIndex;
        }

        /// <summary>
        /// Rebuilds the interval angle for a new radius and line interval by comparing the widest
        /// row's arc length before and after the change.
        /// </summary>
        private int CalcNewCharIntervalAngle(TextCurveDirection newDirection, int newRadius, int newLineInterval, double openAngle, int charCount, bool isProportional)
        {
            // オリジナルの文字間角度（参照用）
            int charIntervalAngle = _relatedObj.CharIntervalAngle;

            // 現状のデータから基準線の距離（＝文字間の合計距離）を計算する。
            var width = 0d;
            var distance = 0d;

            var direction = TextCurveDirection.Inward == newDirection ? TextShape.ArcInward : TextShape.ArcOutward;
            // The widest row is chosen as it would be at the new radius and line interval, and
            // that index is also used to read the current data.
            var maxAngleRowIndex = FindMaxAngleRowIndex(_relatedObj.GetArcTextOpenAngleEachRow(direction, newRadius, newLineInterval));

            // 文字数
            var textCharCountOfEachRow = _relatedObj.GetTextCharCountOfEachRow();
            // With no rows there is nothing to measure, so the current angle is kept.
            if (textCharCountOfEachRow.Length == 0) { return charIntervalAngle; }    // ここに来るのはおかしい

            // For curved text the old length is an arc length at the widest row's radius;
            // otherwise it is the straight distance between the end handles minus one character
            // width.
            var isArc = _relatedObj.Shape.IsCurveText();
            if (isArc)
            {
                // 一番文字数が多い行の開き角
                var openAngleMan = _relatedObj.GetArcTextOpenAngleEachRow();
                // If no row angles are available, width and distance stay zero, so a proportional
                // layout spreads the whole new arc length over the gaps.
                if (openAngleMan.Length != 0)
                {
                    // オリジナルの表示半径から文字幅、文字間角度を使って基準線の距離を求める
                    var r = _relatedObj.Radius + _relatedObj.LineInterval * (_relatedObj.Shape.ToDirection() == TextCurveDirection.Inward ? maxAngleRowIndex : -maxAngleRowIndex);
                    width = r * GeometryHelper.MdegToRad(openAngleMan[maxAngleRowIndex]);  // 基準線の距離
                    distance = r * GeometryHelper.MdegToRad(_relatedObj.CharIntervalAngle) * (charCount - 1);
                }
            }
            else
            {
                width = Distance(StartHandle.Position, EndHandle.Position) - _relatedObj.CharWidth;  // 基準線の距離
                distance = _relatedObj.CharInterval * (charCount - 1);
            }

            // 狙った newRadius, newLineInterval の配置で計算された基準線の距離を算出
            var radiusL = newRadius + newLineInterval * (newDirection == TextCurveDirection.Inward ? maxAngleRowIndex : -maxAngleRowIndex);
            // The widest row's new radius times the open angle gives the arc length the characters
            // and gaps must now fill.
            var newArcLenght = radiusL * openAngle;

            // 均等配置との差分にしか反映しないことになる（はず）なので文字間角度計算
            if (isProportional)
            {
                // The characters themselves take width minus distance. For example, width 1000 and
                // distance 300 leave 700 for the characters; a new arc length of 1200 then leaves
                // 500 for five gaps, which is 100 each, or 0.1 rad at radiusL 1000.
                var diffWidth = width - distance;
                var differenceFromKintouHaichi = newArcLenght - diffWidth;
                charIntervalAngle = RadToMdeg(differenceFromKintouHaichi / (radiusL * (charCount - 1)));
            }
            else
            {
                // Without proportional spacing, the whole arc is divided evenly between the gaps.
                charIntervalAngle = RadToMdeg(newArcLenght / (radiusL * (charCount - 1)));
            }

            return charIntervalAngle;
        }

        /// <summary>
        /// The linear twin of CalcNewCharIntervalAngle: the same widest-row comparison yields a
        /// length per gap instead of an angle.
        /// </summary>
        private int CalcNewCharInterval(TextCurveDirection newDirection, int newRadius, int newLineInterval, double openAngle, bool isProportional)
        {
            // オリジナルの文字間距離（参照用）
            int charInterval = _relatedObj.CharInterval;

            // 現状のデータから基準線の距離（＝文字間の合計距離）を計算する。
            var width = 0d;
            var distance = 0d;

            var direction = TextCurveDirection.Inward == newDirection ? TextShape.ArcInward : TextShape.ArcOutward;
            var maxAngleRowIndex = FindMaxAngleRowIndex(_relatedObj.GetArcTextOpenAngleEachRow(direction, newRadius, newLineInterval));

            // 文字数
            var textCharCountOfEachRow = _relatedObj.GetTextCharCountOfEachRow();
            if (textCharCountOfEachRow.Length == 0) { return charInterval; }    // ここに来るのはおかしい

            // The gap count comes from the widest row's own character count, not from the overall
            // maximum length.
            var charCount = textCharCountOfEachRow[maxAngleRowIndex];
            var isArc = _relatedObj.Shape.IsCurveText();
            if (isArc)
            {
                // 一番文字数が多い行の開き角
                var openAngleMan = _relatedObj.GetArcTextOpenAngleEachRow();
                if (openAngleMan.Length != 0)
                {
                    // オリジナルの表示半径から文字幅、文字間角度を使って基準線の距離を求める
                    var r = _relatedObj.Radius + _relatedObj.LineInterval * (_relatedObj.Shape.ToDirection() == TextCurveDirection.Inward ? maxAngleRowIndex : -maxAngleRowIndex);
                    width = r * GeometryHelper.MdegToRad(openAngleMan[maxAngleRowIndex]);  // 基準線の距離
                    // In both branches the current gap total is the stored interval times the
                    // number of gaps.
                    distance = _relatedObj.CharInterval * (charCount - 1);
                }
            }
            else
            {
                width = Distance(StartHandle.Position, EndHandle.Position) - _relatedObj.CharWidth;  // 基準線の距離
                distance = _relatedObj.CharInterval * (charCount - 1);
            }

            // 狙った newRadius, newLineInterval の配置で計算された基準線の距離を算出
            var radiusL = newRadius + newLineInterval * (newDirection == TextCurveDirection.Inward ? maxAngleRowIndex : -maxAngleRowIndex);
            var newArcLenght = radiusL * openAngle;

            // 均等配置との差分にしか反映しないことになる（はず）なので文字間距離計算
            if (isProportional)
            {
                var diffWidth = width - distance;
                var differenceFromKintouHaichi = newArcLenght - diffWidth;
                // Using the earlier numbers, 500 spread over five gaps rounds to 100 per gap.
                charInterval = (int)Math.Round(differenceFromKintouHaichi / (charCount - 1));
            }
            else
            {
                charInterval = (int)Math.Round(newArcLenght / (charCount - 1));
            }

            return charInterval;
        }

        /// <summary>
        /// Treats the distance between the inner and outer handles as a new character height and
        /// scales height, line interval and spacing to match.
        /// </summary>
        private MarkingDataBase MakeUpdateDataWithHeightChanged()
        {
            // 幅を文字高さと見立てて比率を求める
            var ratio = 0d;

            // For example, an original height of 200 and a new distance of 300 give a ratio of
            // 1.5, so CharHeight 150 becomes 225 and a line interval of 120 becomes 180. A zero
            // starting height gives a ratio of 0.
            var newWidth = Distance(OuterHandle.Position, InnerHandle.Position);

            // 元の高さに対する比率を求
            ratio = !DoubleOperations.AreVirtuallyEqual(_trackBeforeHeight, 0d) ? newWidth / _trackBeforeHeight : 0;

            // オブジェクトのクローンを作成して修正用の値に文字高さ、文字間、文字列間の比率をかける
            var objClone = ((ICloneable)_relatedObj).CreateClone<ITrackerRelatedTextWrapper>();
            objClone.CharHeight = (int)Math.Round(_relatedObj.CharHeight * ratio);

            // Inward text keeps its inner edge: the inner handle's distance plus the new height
            // becomes the radius, so an inner handle at 880 with height 225 gives 1105. Outward
            // text instead subtracts the new height from the outer handle's distance.
            if (TextCurveDirection.Inward == TextDirection)
            {

                // 時計回りの場合はInnerHandleから中心点へ直線を引き、半径を求めて高さを加算
                var newRadius = (int)Math.Round(Distance(InnerHandle.Position, CenterPoint));
                objClone.Radius = newRadius + objClone.CharHeight;
            }
            else if (TextDirection == TextCurveDirection.Outward)
            {
                // 反時計回りの場合はOuterHandleから中心点へ直線を引いて、半径を求めて高さを減算
                var newRadius = (int)Math.Round(Distance(OuterHandle.Position, CenterPoint));
                objClone.Radius = newRadius - objClone.CharHeight;
            }

            // 文字列間も比率に合わせて変更
            objClone.LineInterval = (int)Math.Round(_relatedObj.LineInterval * ratio);

            // 内容の文字間は均等配置かどうか
            var isProportional = _relatedObj.Layout.IsProportional();

            // オリジナルデータの角度情報
            var oSA = CalcStartAngle();
            var oEA = CalcEndAngle();
            var oOA = CalcOpenAngle(oSA, oEA);

            // 表示文字数
            var textCount = _relatedObj.CalcMaxLength();

            // With one character per row there is no gap to size, so the intervals are kept, as in
            // MakeUpdateDataWithRadiusOrWidthChanged.
            if (textCount <= 1)
            {
                return objClone.RelatedObj;
            }

            // Only the two plain arc shapes keep an angular interval here; all other shapes,
            // including StickToInner, get a length interval.
            if (_relatedObj.Shape == TextShape.ArcInward || _relatedObj.Shape == TextShape.ArcOutward)
            {
                objClone.CharIntervalAngle = CalcNewCharIntervalAngle(TextDirection, objClone.Radius, objClone.LineInterval, oOA, textCount, isProportional);
            }
            else
            {
                objClone.CharInterval = CalcNewCharInterval(TextDirection, objClone.Radius, objClone.LineInterval, oOA, isProportional);
            }

            return objClone.RelatedObj;
        }

        /// <summary>
        /// Removes the half-character correction that CalcHandlePosition applied. A CharWidth of
        /// 100 at radius 1000 gives atan(0.05), about 0.04996 rad, added for Inward and subtracted
        /// for Outward.
        /// </summary>
        private double CalcStartAngle()
        {
            // 文字幅の半分に相当する角度分、開始角を補正する
            var startAngle = Math.Atan(_relatedObj.CharWidth / (TrackerRadius * 2));
            var baseAngle = TrackStartAngle;
            switch (TextDirection)
            {
                case TextCurveDirection.Inward:
                    return baseAngle += startAngle;
                case TextCurveDirection.Outward:
                default:
                    return baseAngle -= startAngle;
            }

        }

        /// <summary>
        /// Mirrors CalcStartAngle: Inward subtracts the correction and Outward adds it, so both
        /// corrections move the ends toward each other.
        /// </summary>
        private double CalcEndAngle()
        {
            var endAngle = Math.Atan(_relatedObj.CharWidth / (TrackerRadius * 2));
            var baseAngle = TrackEndAngle;
            switch (TextDirection)
            {
                case TextCurveDirection.Inward:
                    return baseAngle -= endAngle;
                case TextCurveDirection.Outward:
                default:
                    return baseAngle += endAngle;
            }
        }

        /// <summary>
        /// With the track angles normalized by UpdateStartEndAngle, this subtraction is the
        /// directed sweep of the arc for either direction.
        /// </summary>
        private double CalcOpenAngle(double startAngle, double endAngle)
        {
            var openAngle = 0d;
            var direction = TextDirection;
            switch (direction)
            {
                case TextCurveDirection.Inward:
                    openAngle = endAngle - startAngle;
                    break;
                case TextCurveDirection.Outward:
                default:
                    openAngle = startAngle - endAngle;
                    break;
            }
            return openAngle;
        }

        /// <summary>
        /// 円弧プレビューの角度計算を行う
        /// </summary>
        /// <returns></returns>
        internal (Point input, Point ou_input, Point output, Point ou_output) CalcPreviewPoints()
        {
            // 外径と内径の位置の中間の点を求めて、そちらの位置から中心点までの距離上の点を返す
            var distance = Distance(OuterHandle.Position, InnerHandle.Position) / 2;
            // 指定円弧開始ハンドル座標を指定円弧中心点方向に、前述の（二等分した）距離移動する
            var inputStart = MovePoint(StartHandle.Position, StartHandle.Position, CenterPoint, distance);
            // 指定円弧開始ハンドル座標を、指定円弧開始ハンドル座標から指定円弧中心点座標方向に、前述の（二等分した）距離移動する。
            var outputStart = MovePoint(StartHandle.Position, CenterPoint, StartHandle.Position, distance);

            // 指定円弧終了ハンドル座標を指定円弧中心点方向に、前述の（二等分した）距離移動する
            var inputEnd = MovePoint(EndHandle.Position, EndHandle.Position, CenterPoint, distance);
            // 指定円弧終了ハンドル座標を、指定円弧終了ハンドル座標から指定円弧中心点座標方向に、前述の（二等分した）距離移動する。
            var outputEnd = MovePoint(EndHandle.Position, CenterPoint, EndHandle.Position, distance);
           
            // The points are ordered inner start, outer start, inner end, outer end. For a start
            // handle 1000 from the center and inner and outer handles 200 apart, the inner start
            // lies at 900 and the outer start at 1100 along the same ray.
            return (inputStart, outputStart, inputEnd, outputEnd);
        }

        /// <summary>
        /// The point to move need not lie on the start-end line: only the direction and length of
        /// the result come from start and end.
        /// </summary>
        private Point MovePoint(Point original, Point start, Point end, double distance)
        {
            // 上記で作ったベクトルを単位化し、指定した距離をかけた後、
            // originalと合計することで移動済みの値を返す
            // 毎回ベクトルを作成しているのはより汎用的な関数にしたいから.
            var vec = new TMathVector(start, end);
            var result = vec.UnitVector() * distance;
            return original + result;
        }

        /// <summary>
        /// Both results lie on the ray from CenterPoint through midpoint: a midpoint 1000 from the
        /// center with a height of 200 gives an inner point at 900 and an outer point at 1100.
        /// </summary>
        private void CalcCenterHandlePoint(Point midpoint, out Point innerMidpoint, out Point outerMidpoint)
        {
            var height = _trackerHeight / 2;

            // 指定円弧トラッカー中央値の座標をvecに格納
            var vec = new TMathVector(CenterPoint, midpoint);
            var vecSized = vec.UnitVector() * height;

            outerMidpoint = midpoint + vecSized;
            innerMidpoint = midpoint - vecSized;
        }

        /// <summary>
        /// Converts a text radius to the band's middle radius. Outward adds CharHeight and
        /// subtracts half the height; Inward does the reverse, so Inward text at radius 1000 with
        /// CharHeight 150 and height 200 gives 950.
        /// </summary>
        private double CalcTrackerRadius(double textRadius, double trackerHeight, TextCurveDirection dir)
        {
            if (dir == TextCurveDirection.Outward)
            {
                return textRadius + _relatedObj.CharHeight - trackerHeight / 2;
            }
            return textRadius - _relatedObj.CharHeight + trackerHeight / 2;
        }

        /// <summary>
        /// This is the exact inverse of CalcTrackerRadius, so converting a radius there and back
        /// returns the same value before rounding.
        /// </summary>
        private double CalcTextRadius(double trackerRadius, double trackerHeight, TextCurveDirection dir)
        {
            if (dir == TextCurveDirection.Outward)
            {
                return trackerRadius + trackerHeight / 2 - _relatedObj.CharHeight;
            }
            return trackerRadius - trackerHeight / 2 + _relatedObj.CharHeight;
        }

        /// <summary>
        /// 円弧上のハンドル座標を算出する
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="radius"></param>
        /// <param name="width"></param>
        /// <param name="pointC"></param>
        /// <param name="dir"></param>
        /// <param name="charInvAngle"></param>
        /// <param name="isStart"></param>
        /// <returns></returns>
        private Point CalcHandlePosition(double angle, double radius, int width, Point pointC, TextCurveDirection dir, int charInvAngle, bool isStart)
        {
            var counterClockWise = dir == TextCurveDirection.Outward;
            // The correction is the angle that half a character width subtends at this radius: a
            // width of 100 at radius 1000 gives about 0.04996 rad.
            var fix = Math.Atan(width / (2 * radius));
            // A negative open angle and the end handle each flip the sign, so for an Outward
            // positive arc the start is pushed up by the correction and the end down, placing both
            // handles outside the text's span.
            if (charInvAngle < 0)
            {
                // 角度反転扱い
                fix *= -1;
            }
            if (!isStart)
            {
                fix *= -1;
            }
            // 元の円弧の方向が反時計回りなら補正角を加算、それ以外は減算
            var fixAngle = counterClockWise ? angle + fix : angle - fix;

            // 文字幅分角度を求め、三角関数で座標算出
            var vecOnArc = TMathVector.PolarVector(radius, fixAngle);

            // 文字枠の中央線の中での始点・終点のハンドル座標を算出
            return pointC + vecOnArc;
        }

        /// <summary>
        /// Returns false only for zero. A positive value sets Outward with Counterclockwise, and a
        /// negative value turns Outward into Inward with Clockwise; when the direction already
        /// matches, nothing is written.
        /// </summary>
        private bool CheckChangeToAnotherDirection(int d)
        {
            // 正負チェック:ネストを利用して軸の方向を判断する
            bool result = true;
            if (d > 0)
            {
                // 現在の回転向きと異なる回転向きの場合は変更する
                if (TextDirection != TextCurveDirection.Outward)
                {
                    TextDirection = TextCurveDirection.Outward;
                    _direction = MySweepDirection.Counterclockwise;
                }
            }
            else if (d < 0)
            {
                // 現在の回転向きと異なる回転向きの場合は変更する
                if (TextDirection == TextCurveDirection.Outward)
                {
                    TextDirection = TextCurveDirection.Inward;
                    _direction = MySweepDirection.Clockwise;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The offset, in the same unit as openAngle, from the base angle to the arc's start.
        /// </summary>
        private double CalcOriginAngle(double openAngle)
        {
            double originAngle = 0;

            var maxLength = _relatedObj.CalcMaxLength();
            // A single character is always centered, whatever HOrigin says: an open angle of π/3
            // gives π/6.
            if (maxLength == 1)
            {
                // 1文字の場合は開き角の半分の位置が中心
                originAngle = openAngle / 2;
            }
            else
            {
                // Any HOrigin other than the three listed values leaves the offset at zero, as
                // FirstShort does.
                switch (_relatedObj.HOrigin)
                {
                    case TextOrigin.FirstShort:
                        // 開始側が基準のため、オフセットは0
                        break;
                    case TextOrigin.Center:
                        // 中央が基準のため、開き角の半分
                        originAngle = openAngle / 2;
                        break;
                    case TextOrigin.LastShort:
                        // 終了側が基準のため、開き角分
                        originAngle = openAngle;
                        break;
                }
            }

            return originAngle;
        }

        /// <summary>
        /// Keeps the two handle angles in a fixed order so that the directed subtractions elsewhere
        /// give positive sweeps.
        /// </summary>
        private void UpdateStartEndAngle()
        {
            var start = new TMathVector(CenterPoint, StartHandle.Position).Angle;
            var end = new TMathVector(CenterPoint, EndHandle.Position).Angle;

            // Inward example: start at 3π/4 and end at -3π/4 give start above end, so start
            // becomes -5π/4, a sweep of π/2. Outward example: start at -3π/4 and end at 3π/4 move
            // end to -5π/4, again a sweep of π/2.
            if (TextDirection == TextCurveDirection.Inward)
            {
                if (start > end)
                {
                    start -= 2 * Math.PI;
                }
            }
            else
            {
                if (start < end)
                {
                    end -= 2 * Math.PI;
                }
            }

            TrackStartAngle = start;
            TrackEndAngle = end;
        }
    }
}
