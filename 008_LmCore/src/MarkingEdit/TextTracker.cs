/*
 * Tracker for standard and lookup text that hands most work to one of two inner trackers. Both the
 * straight-text tracker and the curve tracker are built over the same wrapper from
 * TrackerRelatedTextWrapperFactory. CurrentShape selects which inner tracker answers handle
 * lookup, hit tests, coordinate conversion, bounding candidates and transforms, and it also sets
 * IsRotatable. While the center handle of straight text or the curve handle of arc text is
 * dragged, three handle positions are tested with MathArc.IsArc. When the result disagrees with
 * the current shape, the other inner tracker is rebuilt from those points and CurrentShape and
 * HandleList switch over. MakeUpdateData then builds the new marking data from the inner tracker
 * that matches the final shape.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Input;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    // 標準文字オブジェクト、ルックアップ文字オブジェクトに対応
    public class TextTracker : TrackerBase
    {
        #region フィールド
        /// <summary>
        /// Null when the item is neither TextObject nor LookupTextObject. In that case the inner
        /// trackers stay null.
        /// </summary>
        private readonly ITrackerRelatedTextWrapper _relatedObj;
        /// <summary>
        /// Backing field. Always set through CurrentShape so IsRotatable stays in step.
        /// </summary>
        private TextShape _currentShape;
        #endregion

        #region コンストラクタ

        public TextTracker(ItemBase obj)
            : base(obj)
        {
            // マーキングデータをトラッカー用にラップ(文字オブジェクト系のみ)
            _relatedObj = TrackerRelatedTextWrapperFactory.GetInstance().CreateWrapper(obj);
            // Without a wrapper, Type, shape and both inner trackers are left unset, and
            // TryCreateTrackerArea reports failure.
            if (null != _relatedObj)
            {
                Type = _relatedObj.TrackerType;
                CurrentShape = _relatedObj.Shape;
                StraightTracker = new StraightTextTracker(_relatedObj);
                CurveTracker = new CurveTextTracker(_relatedObj);
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Always taken from the straight tracker, whatever the current shape.
        /// </summary>
        public override Point RotateCenter
        {
            get { return StraightTracker.RotateCenter; }
        }

        internal StraightTextTracker StraightTracker { get; private set; }

        internal CurveTextTracker CurveTracker { get; private set; }

        public TextShape CurrentShape
        {
            get { return _currentShape; }
            private set
            {
                _currentShape = value;
                // Only straight text may rotate. Rotate and SetAngle also ignore calls for arc
                // text.
                IsRotatable = _currentShape.IsStraightText();
            }
        }

        #endregion

        #region メソッド

        public override Cursor GetResizeInputCursor(Handle handle)
        {
            LogWriter.Write(TraceEventType.Information);

            return GetInnerTracker().GetResizeInputCursor(handle);
        }

        protected override bool TryCreateTrackerArea()
        {
            ITrackerRelatedTextWrapper obj = _relatedObj;
            // No area without a wrapper, without vector data, or when the wrapper refuses, as a
            // lookup text with a reversed row range does.
            if (null == obj || obj.Vector == null || !obj.CanCreateTrackerArea())
            {
                return false;
            }

            var snap = new List<Point>(4);

            // フォントタイプごとにトラッカーを作成
            if (obj.Shape.IsStraightText())
            {
                StraightTracker.CreateTrackerArea();
                HandleList = StraightTracker.HandleList;

                // The four outer corners become snap points only if handles were produced.
                if (0 < HandleList.Count)
                {
                    //スナップ候補はトラッカーの外周四隅
                    snap.Add(TcsToLocalCoord(StraightTracker.LeftTopHandle.Position));
                    snap.Add(TcsToLocalCoord(StraightTracker.RightTopHandle.Position));
                    snap.Add(TcsToLocalCoord(StraightTracker.LeftBottomHandle.Position));
                    snap.Add(TcsToLocalCoord(StraightTracker.RightBottomHandle.Position));
                }
            }
            else if (obj.Shape.IsCurveText())
            {
                // Arc text offers its center point as the only snap point.
                CurveTracker.CreateTrackerArea();
                HandleList = CurveTracker.HandleList;

                snap.Add(CurveTracker.CenterPoint);
            }
            // Resynchronizes CurrentShape with the object's stored shape, which also drops any
            // shape switch made during an earlier transform.
            CurrentShape = obj.Shape;

            // The snap list may be empty when the shape is neither straight nor curved or the
            // straight tracker has no handles.
            InitSnapPoints(snap);

            return true;
        }

        internal override Handle FindHandle(Point wcsMouse, double umPerPx)
        {
            return GetInnerTracker().FindHandle(wcsMouse, umPerPx);
        }

        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            return GetInnerTracker().IsHit(wcsMouse, umPerPx);
        }

        // 最小バウンディング矩形のチェック用候補値を取得
        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(Func<Point, Point> funcTcsToWcs,
            bool isInvertX, bool isInvertY)
        {
            foreach (Point rate in GetInnerTracker()
                .GetMinimumBoundingRectangleCandidates(funcTcsToWcs, isInvertX, isInvertY))
            {
                yield return rate;
            }
        }

        /// <summary>
        /// 変換開始
        /// </summary>
        /// <param name="selectedHandle">掴んだハンドル</param>
        internal override void StartTransform(Handle selectedHandle)
        {
            GetInnerTracker().StartTransform(selectedHandle);
        }

        /// <summary>
        /// 変換実処理
        /// </summary>
        /// <param name="wcsMouse">離散化された変換点(WCS)</param>
        /// <param name="lockAspectRatio">縦横比を固定するかどうか</param>
        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            Point p1 = new Point(), p2 = new Point(), p3 = new Point();
            bool isArcCheckTarget = false;

            // The base transform runs before the inner tracker transforms.
            base.TransformCore(wcsMouse, lockAspectRatio);

            if (CurrentShape.IsStraightText())
            {
                StraightTracker.Transform(wcsMouse, lockAspectRatio);
                if (StraightTracker.SelectedHandle == StraightTracker.CenterHandle)
                {
                    // 直線文字を円弧文字に変更するチェック用点として左ハンドル、中心ハンドル、右ハンドルを格納
                    p1 = StraightTracker.LeftMiddleHandle.Position;
                    p2 = StraightTracker.CenterHandle.Position;
                    p3 = StraightTracker.RightMiddleHandle.Position;
                    isArcCheckTarget = true;
                }
            }
            else if (CurrentShape.IsCurveText())
            {
                // Arc text is always transformed without locking the aspect ratio.
                CurveTracker.Transform(wcsMouse, false);
                if (CurveTracker.SelectedHandle == CurveTracker.CurveHandle)
                {
                    // 円弧文字を直線文字に変更するチェック用点として開始点、円弧ハンドル、終点を格納
                    p1 = CurveTracker.StartHandle.Position;
                    p2 = CurveTracker.CurveHandle.Position;
                    p3 = CurveTracker.EndHandle.Position;
                    isArcCheckTarget = true;
                }
            }

            // Only a drag of the center handle of straight text or the curve handle of arc text
            // can change the shape.
            if (isArcCheckTarget)
            {
                // um→mmに単位変換
                p1.X = (int) Math.Round(p1.X/1000.0);
                p1.Y = (int) Math.Round(p1.Y/1000.0);
                p2.X = (int) Math.Round(p2.X/1000.0);
                p2.Y = (int) Math.Round(p2.Y/1000.0);
                p3.X = (int) Math.Round(p3.X/1000.0);
                p3.Y = (int) Math.Round(p3.Y/1000.0);

                // p1,p2,p3より円弧文字にするかどうかをチェック
                bool isArc = MathArc.IsArc(p1, p2, p3);

                // The same isArc result drives both directions: straight text becomes an arc when
                // the points form one, and arc text becomes straight when they do not.
                if (CurrentShape.IsStraightText()) // 元が直線文字かどうか
                {
                    //  ---ハンドル配置----
                    // LeftTopHandle    CenterTopHandle    RightTopHandle
                    // LeftMiddleHandle CenterHandle       RightMiddleHandle
                    // LeftBottomHandle CenterBottomHandle RightBottomHandle
                    //  -----------------
                    if (isArc)
                    {
                        ChangeStraightToCurve();
                    }
                }
                else if (CurrentShape.IsCurveText())
                {
                    if (!isArc)
                    {
                        ChangeCurveToStraight();
                    }
                }
            }
        }

        internal override void Rotate(double angleDiff)
        {
            // Arc text cannot rotate, so these calls do nothing for it.
            if (CurrentShape.IsStraightText())
            {
                base.Rotate(angleDiff);
                StraightTracker.Rotate(angleDiff);
            }
        }

        internal override void SetAngle(double angle)
        {
            if (CurrentShape.IsStraightText())
            {
                base.SetAngle(angle);
                StraightTracker.SetAngle(angle);
            }
        }

        internal override void Move(int wcsDiffX, int wcsDiffY)
        {
            // The base move always runs. Only the curve tracker gets an extra Move here, and the
            // straight tracker is left to the base class.
            base.Move(wcsDiffX, wcsDiffY);

            if (CurrentShape.IsCurveText())
            {
                CurveTracker.Move(wcsDiffX, wcsDiffY);
            }
        }

        /// <summary>
        /// マーキングデータを作る
        /// </summary>
        /// <returns></returns>
        protected override MarkingDataBase MakeUpdateData()
        {
            // Stays null when the shape is neither straight nor curved.
            MarkingDataBase updateData = null;

            if (CurrentShape.IsStraightText())
            {
                updateData = StraightTracker.InternalMakeUpdateData();
            }
            else if (CurrentShape.IsCurveText())
            {
                updateData = CurveTracker.InternalMakeUpdateData();
            }

            return updateData;
        }

        /// <summary>
        /// Only straight text has extra work while moving.
        /// </summary>
        protected override void OnMoving()
        {
            if (CurrentShape.IsStraightText())
            {
                StraightTracker.InternalOnMoving();
            }
        }

        private void ChangeStraightToCurve()
        {
            // 直線文字の回転を一旦戻す
            // keep a copy of local handle positions before rotation
            Point backupCenter = GeometryHelper.RotatePoint(StraightTracker.CenterHandle.Position,
                StraightTracker.RotateCenter, StraightTracker.Angle);
            Point backupStart = GeometryHelper.RotatePoint(StraightTracker.LeftMiddleHandle.Position,
                StraightTracker.RotateCenter, StraightTracker.Angle);
            Point backupEnd = GeometryHelper.RotatePoint(StraightTracker.RightMiddleHandle.Position,
                StraightTracker.RotateCenter, StraightTracker.Angle);

            CurveTracker.CreateTrackerFromStraight(backupCenter, backupStart, backupEnd);

            // IntervalTypeの設定によって、作成する文字オブジェクトのShapeにセットする値が変わる
            // (中央ハンドル、左ハンドル、右ハンドルの位置関係がCreateTrackerFromStraightメソッド内で反時計回りに変換される為)
            var charIntervalType = _relatedObj.IntervalType;
            // The arc shape depends on both the interval type and the direction the curve tracker
            // derived from the three points: Length spacing picks the ByLength variants.
            if (charIntervalType == CharIntervalType.Length)
            {
                CurrentShape = CurveTracker.TextDirection == TextCurveDirection.Outward ? TextShape.ArcOutwardByLength : TextShape.ArcInwardByLength;
            }
            else
            {
                CurrentShape = CurveTracker.TextDirection == TextCurveDirection.Outward ? TextShape.ArcOutward : TextShape.ArcInward;
            }

            // The handle list switches so the next hit test and handle search use the curve
            // handles.
            HandleList = CurveTracker.HandleList;
        }

        private void ChangeCurveToStraight()
        {
            // CurrentShape changes first, so GetInnerTracker already returns the straight tracker
            // once the area is rebuilt from the arc's start and end handles.
            CurrentShape = TextShape.Straight;

            StraightTracker.CreateTrackerAreaFromCurve(CurveTracker.StartHandle.Position, CurveTracker.EndHandle.Position);

            HandleList = StraightTracker.HandleList;
        }

        internal override Point WcsToTrackerCoord(Point wcs)
        {
            return GetInnerTracker().WcsToTrackerCoord(wcs);
        }

        internal override Point TcsToWorldCoord(Point tcs)
        {
            return GetInnerTracker().TcsToWorldCoord(tcs);
        }

        internal override bool CanSnapGrid()
        {
            return GetInnerTracker().CanSnapGrid();
        }

        /// <summary>
        /// 文字の配置タイプに合わせたトラッカーを返す
        /// </summary>
        /// <returns></returns>
        private TrackerBase GetInnerTracker()
        {
            // Every delegating method routes through here. A shape that is neither straight nor
            // curved makes them throw NotImplementedException.
            if (CurrentShape.IsStraightText())
            {
                return StraightTracker;
            }

            if (CurrentShape.IsCurveText())
            {
                return CurveTracker;
            }

            throw new NotImplementedException("未対応のTextShape");
        }

        #endregion
    }
}
