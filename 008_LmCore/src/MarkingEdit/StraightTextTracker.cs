/*
 * Tracks straight, horizontally laid out text-like objects through an ITrackerRelatedTextWrapper.
 * The rectangle size comes from the wrapper, and its position is shifted by offsets derived from
 * HOrigin and VOrigin. The center handle has Curve type. Dragging the center handle bends the text
 * through MathArc.BendArc; dragging other handles scales it through ExtendObject. MakeUpdateData
 * then picks between scaling a straight text, turning a curved text back into a straight one, and
 * the base behavior. CreateTrackerAreaFromCurve rebuilds the tracker from the two end points of a
 * curved text, with the center handle already selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 文字、シリアル、QRコードのトラッカクラスです。基準がベクタデータの横書き文字をトラッキングします。
    /// </summary>
    internal class StraightTextTracker : RectTrackerBase
    {
        #region フィールド
        /// <summary>
        /// The base class receives the wrapper's RelatedObj, while this class keeps the wrapper
        /// itself for its text-specific values.
        /// </summary>
        private readonly ITrackerRelatedTextWrapper _relatedObj;
        #endregion フィールド

        #region コンストラクタ

        /// <summary>ラックの情報を指定して作成するコンストラクタ。</summary>
        /// <param name="obj">テキストラップ情報</param>
        internal StraightTextTracker(ITrackerRelatedTextWrapper obj) : base(obj.RelatedObj)
        {
            _relatedObj = obj;
            Type = _relatedObj.TrackerType;
            // Empty until TryCreateTrackerArea or CreateTrackerAreaFromCurve sets a real size.
            TrackerSize = Size.Empty;
        }
        #endregion コンストラクタ
        
        #region プロパティ
        /// <summary>矩形トラッキングエリアの2次直線領域。hOriginなどの反映していない</summary>
        private Size TrackerSize { get; set; }

        /// <summary>矩形トラッキング領域の原点の座標。hOriginなどの反映していない</summary>
        private Point TrackerPosition { get; set; }

        /// <summary>トラッカー幅。曲文字などで使用する。</summary>
        private int TrackerWidth { get; set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>直線取り用のトラッカを生成する。</summary>
        protected override bool TryCreateTrackerArea()
        {
            var relatedText = _relatedObj;
            if (relatedText == null || relatedText.Vector == null || !relatedText.CanCreateTrackerArea()) return false;

            // Must be set before the origin offsets and the track position, because all of them
            // read TrackerSize.
            TrackerSize = new Size {Width = relatedText.CalcTrackerWidth(), Height = relatedText.CalcTrackerHeight()};

            var originX = CalcOriginX();
            var originY = CalcOriginY();

            // trackerArea起点
            CalcTrackPosition();

            // TrackerPosition has just been computed from TrackerSize.Height, the character
            // height, the angle and the group position; the HOrigin/VOrigin offsets are added on
            // top.
            var x = TrackerPosition.X + originX;
            var y = TrackerPosition.Y + originY;
            MakeHandles(x, y, TrackerSize.Width, TrackerSize.Height);
            InitRotateCenterHandle();
            // Curve type marks the center handle as the bend handle; CanSnapGrid turns grid
            // snapping off while a Curve handle is selected.
            CenterHandle.Type = HandleType.Curve;

            UpdateRotateHandlePos();

            return true;
        }

        /// <summary>指定の点がマークデータに当たっているか判定する</summary>
        /// <param name="wcsMouse">マウス座標</param>
        /// <param name="umPerPx">許容対象動</param>
        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            var relatedText = _relatedObj;
            if (relatedText == null || relatedText.Vector == null || !relatedText.CanCreateTrackerArea()) return false;

            // A hit is anywhere inside the tracker rectangle, not on individual glyphs.
            return ContainsRect(wcsMouse);
        }

        ///<summary>最小外接矩形の候補点生成</summary>
        ///<param name="funcTcsToWcs">TCS to WCSの変換デリゲート</param>
        ///<returns>直線トラッカーの最小外接矩形の候補点</returns>
        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY)
        {
            var relatedText = _relatedObj;
            if (relatedText == null || relatedText.Vector == null) yield break;

            if (!relatedText.CanCreateTrackerArea()) yield break;

            foreach (var p in GetMinimumBoundingRectangleCandidatesFromLTRB(funcTcsToWcs))
                yield return p;
        }

        /// <summary>WCSでのトラッキング処理とプロパティ</summary>
        /// <param name="wcsMouse">マウスカーソルの位置情報</param>
        /// <param name="lockAspectRatio">縦横比を保持するかどうか</param>
        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            // The base transform runs first; the branches below then add the bend or the scaling.
            base.TransformCore(wcsMouse, lockAspectRatio);

            var mouse = WcsToTrackerCoord(wcsMouse);

            if (SelectedHandle == CenterHandle)
            {
                var sweep = MySweepDirection.Clockwise;
                var sweepAngle = 0D;
                var arcCenter = new Point();
                // Bends an arc through the mouse and the left and right middle handles, writing
                // the sweep direction, sweep angle and arc center back by reference.
                var isStraightLine = MathArc.BendArc(mouse, LeftMiddleHandle.Position, RightMiddleHandle.Position, ref sweep, ref sweepAngle, ref arcCenter);

                //直線状になったとき
                if (isStraightLine)
                {
                    var v1 = new TMathVector(arcCenter, LeftMiddleHandle.Position);
                    var v2 = new TMathVector(arcCenter, RightMiddleHandle.Position);
                    var stangle = v1.Angle;     //'始点角度
                    var edangle = v2.Angle;     //'終点角度

                    // When BendArc returns true, the center handle snaps to the midpoint of the
                    // arc between the two middle handles. When it returns false, the center handle
                    // is not moved here.
                    var calc_center = MathArc.CalcArcMidPoint(arcCenter, stangle, edangle, sweep, sweepAngle, false);

                    // センター
                    CenterHandle.Position = calc_center;
                }

            }
            else if (BasePointHandle != null)
            {
                // Locking the aspect ratio selects LockXYRate. Scaling is measured against the
                // original TrackerSize.
                var rate = lockAspectRatio ? Rate.LockXYRate : Rate.LockNone;
                ExtendObject(mouse, TrackerSize, rate);
            }
        }

        /// <summary>マークデータを作成する。</summary>
        /// <returns>マークデータ</returns>
        protected override MarkingDataBase MakeUpdateData()
        {
            var relatedText = _relatedObj;
            // A straight text dragged by its center handle falls through to the base. A curve text
            // always takes the curve-to-straight path, and any other shape uses the base.
            if (relatedText.Shape.IsStraightText())
            {
                if (SelectedHandle != CenterHandle)
                    return MakeUpdateDataFromStraightText();
            }
            else if (relatedText.Shape.IsCurveText())
                return MakeUpdateDataFromCurveText();
            return base.MakeUpdateData();
        }

        /// <summary>Makeで使ったinternalで使っているカプセル化されたメソッドの公開メソッド。</summary>
        internal MarkingDataBase InternalMakeUpdateData() { return MakeUpdateData(); }

        /// <summary>カプセル化したOnMovinf。</summary>
        internal void InternalOnMoving() { base.OnMoving(); }

        /// <summary>横線円文字でトラッカを再生成する（セットにする）</summary>
        /// <param name="leftPoint">左ハンドルの座標</param>
        /// <param name="rightPoint">右ハンドルの座標</param>
        internal void CreateTrackerAreaFromCurve(Point leftPoint, Point rightPoint)
        {
            // The current angle is taken and the old handles cleared before the tracker is rebuilt
            // from the two points.
            TakeMarkingDataAngle();
            ClearHandleList();

            var v = new TMathVector(leftPoint, rightPoint);

            // Width is the length between the end points, truncated to int. Left (0,0) and right
            // (300,400) give width 500 and Angle equal to that vector's angle.
            TrackerSize = new Size { Width = (int)v.Length, Height = _relatedObj.CalcTrackerHeight() };   
            Angle = v.Angle;

            // 直線トラッカーエリアの左上を求める
            int x = 0; int y;
            TrackerWidth = TrackerSize.Width;
            var pos = new Point();
            // Shifts the left point by half the height across the baseline. With Angle 0 and
            // height 100, pos becomes (left.X, left.Y − 50).
            pos.X = (int)(leftPoint.X - ((TrackerSize.Height / 2D) * Math.Sin(-Angle)));
            pos.Y = (int)(leftPoint.Y - ((TrackerSize.Height / 2D) * Math.Cos(-Angle)));
            TrackerPosition = pos;
            x = 0;// offSetX
            x = TrackerPosition.X + x;
            // MakeHandles gets the top of the area plus the height as its y.
            y = TrackerPosition.Y + TrackerSize.Height;
            MakeHandles(x, y, TrackerSize.Width, TrackerSize.Height);
            InitRotateCenterHandle();
            // Preselecting the center handle sends the next TransformCore into the bend branch.
            SelectedHandle = CenterHandle;
            // Replaces the center set by InitRotateCenterHandle, so rotation happens about the
            // tracker position.
            RotateCenter = TrackerPosition;
            CenterHandle.Type = HandleType.Curve;

            UpdateRotateHandlePos();
        }

        #region スナップ関連

        /// <summary>矩形を移動/拡大縮小するためのスナップを行うかどうかに使用する。</summary>
        internal override bool CanSnapGrid() { return SelectedHandle?.Type != HandleType.Curve; }

        #endregion スナップ関連

        #region TrackerSize関連計算メソッド

        /// <summary>テキストトラッカエリアの起点X位置(TCS+マージン)を取得する</summary>
        private int CalcOriginX() { return TextTrackerHelper.CalcOriginX(_relatedObj.HOrigin, TrackerSize.Width); }

        /// <summary>テキストトラッカエリアの起点Y位置(TCS+マージン)を取得する</summary>
        private int CalcOriginY()
        {
            return TextTrackerHelper.CalcOriginY(_relatedObj.VOrigin,TrackerSize.Height, _relatedObj.CharHeight);
        }

        /// <summary>左上の文字の左上原点(TCS上)からTrackPosition(TCS上)を求める。</summary>
        private void CalcTrackPosition()
        {
            TrackerPosition = TextTrackerHelper.CalcTrackPosition(_relatedObj.PositionX, _relatedObj.PositionY,
                _relatedObj.VOrigin,_relatedObj.CharHeight,TrackerSize.Height, _relatedObj.Angle,_relatedObj.ObjectGroupPos);
        }

        #endregion TrackerSize関連計算メソッド

        #region 回転センター関連

        /// <summary>回転センターハンドルを初期化する。</summary>
        private void InitRotateCenterHandle()
        {
            RotateCenterHandle = TextTrackerHelper.GetRotateCenterHandle(_relatedObj.HOrigin,_relatedObj.VOrigin,this);
            RotateCenterHandle.IsRotateCenter = true;
            RotateCenter = RotateCenterHandle.Position;
        }

        #endregion 回転センター関連

        #region MakeUpdateData関連メソッド

        /// <summary>疑似直線文字のトラッカを各プロパティに反映して変更を確定する。</summary>
        /// <returns>マーキングデータ</returns>
        private MarkingDataBase MakeUpdateDataFromStraightText()
        {
            // Returns null when both scales are effectively zero.
            if (!ScaleX.AreVirtuallyEqual(0) || !ScaleY.AreVirtuallyEqual(0))
            {
                var basePoint = BasePointHandle.Position;
                var originX = CalcOriginX();

                // Scales TrackerPosition about the base point. With ScaleX 2, TrackerPosition.X
                // 100, base X 0 and originX 10, X becomes 210.
                var wcsPoint = new Point()
                {
                    X = (int)Math.Round(ScaleX * (TrackerPosition.X - basePoint.X) + basePoint.X + originX),
                    Y = (int)Math.Round(ScaleY * (TrackerPosition.Y - basePoint.Y) + basePoint.Y)
                };


                // The new values are written to the object returned by CreateClone, and its
                // RelatedObj is what gets returned.
                var position = TcsToLocalCoord(wcsPoint);
                var relateObj = _relatedObj.CreateClone<ITrackerRelatedTextWrapper>();

                if (!ScaleX.AreVirtuallyEqual(0))
                {
                    relateObj.PositionX = (int)(position.X - originX * Math.Cos(Angle));
                    // Justified text changes only TextWidth. Otherwise the character width and
                    // spacing scale instead, so CharWidth 100 at ScaleX 1.5 becomes 150.
                    if (TextLayout.Justified == _relatedObj.Layout)
                        relateObj.TextWidth = (int)Math.Round(relateObj.TextWidth * ScaleX);
                    else
                    {
                        relateObj.CharWidth = (int)Math.Round(relateObj.CharWidth * ScaleX);
                        relateObj.CharInterval = (int)Math.Round(relateObj.CharInterval * ScaleX);
                    }
                }

                if (!ScaleY.AreVirtuallyEqual(0))
                {
                    relateObj.PositionY = (int)(position.Y - originX * Math.Sin(Angle));
                    // Vertical scaling changes both the character height and the line interval.
                    relateObj.CharHeight = (int)Math.Round(relateObj.CharHeight * ScaleY);
                    relateObj.LineInterval = (int)Math.Round(relateObj.LineInterval * ScaleY);
                }

                return relateObj.RelatedObj;
            }
            return null;
        }

        /// <summary>横線円文字のトラッカを各プロパティに反映して変更を確定する。</summary>
        /// <returns>マーキングデータ</returns>
        private MarkingDataBase MakeUpdateDataFromCurveText()
        {
            // X removes the horizontal origin offset. Y is the left-top handle lowered by one
            // character height, and the result is converted into local coordinates.
            var position = new Point()
            {
                X = TrackerPosition.X - CalcOriginX(),
                Y = LeftTopHandle.Position.Y - _relatedObj.CharHeight,
            };

            var tcsPoint = TcsToLocalCoord(position);
            var relateObj = _relatedObj.CreateClone<ITrackerRelatedTextWrapper>();
            // Turns the text back to Straight, with the angle converted from radians to
            // millidegrees.
            relateObj.Shape = TextShape.Straight;
            relateObj.PositionX = tcsPoint.X;
            relateObj.PositionY = tcsPoint.Y;
            relateObj.Angle = GeometryHelper.RadToMdeg(Angle);
            // TrackerWidth is set only in CreateTrackerAreaFromCurve, so this path expects that
            // method to have run first.
            relateObj.TextWidth = TrackerWidth;
            return relateObj.RelatedObj;
        }
        #endregion MakeUpdateData関連メソッド

        #endregion メソッド
    }
}
