/*
 * Gives trackers for custom shape elements a shared base that holds the element and a rotation
 * center fixed at construction. The base also maps points between element (ECS), tracker (TCS) and
 * world (WCS) coordinates. ECS and TCS differ only by a shift: the object position plus the object
 * group position. TCS and WCS differ by two rotations, the tracker Angle about RotateCenter and
 * the group angle about the group position. Every conversion needs an object tracker whose
 * RelatedMarkData is a MarkingObjectBase, and throws InvalidOperationException otherwise. By
 * default the update data is a clone of the element, the extra info strings are empty, and no
 * bounding rectangle candidates are produced.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;
using System.Drawing;
using LmCore.Utility;
namespace LmCore.MarkingEdit {
    /// <summary>カスタムオブジェクトエレメントを変形対象とするトラッカの共有基底クラスです。</summary>
    abstract class CustomShapeElementTracker : TrackerBase {

        #region フィールド

        /// <summary>
        /// Assigned once in the constructor; MoveCustomShapeElement and MakeUpdateDataForTransform
        /// both return clones made from it.
        /// </summary>
        private readonly CustomShapeElement _relatedElement;
        /// <summary>
        /// Only stored and exposed through SelectedElementHandle; nothing in this class reads it.
        /// </summary>
        private Handle _selectedElementHandle;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>初期化するコンストラクタ。</summary>
        /// <param name="obj">アイテムの基底ベクトル</param>
        /// <param name="element">紐づくカスタムオブジェクトエレメント</param>
        /// <param name="rotateCenterPoint">回転中心</param>
        public CustomShapeElementTracker(ItemBase obj, CustomShapeElement element, Point rotateCenterPoint) : base(obj) {
            Type = TrackerType.CustomShape;
            _relatedElement = element;
            // The rotation center comes from the caller, not from the element, and the TCS/WCS
            // conversions rotate about it.
            RotateCenter = rotateCenterPoint;
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>トラッキング対象のカスタムオブジェクトエレメント</summary>
        public virtual CustomShapeElement RelatedElement {
            get { return _relatedElement; }
        }

        /// <summary>選択中のエレメントハンドル</summary>
        public Handle SelectedElementHandle {
            get { return _selectedElementHandle; }
            set { _selectedElementHandle = value; }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>各ハンドルの座標を移動押します。</summary>
        /// <param name="wcsDiffX">x座標に移動するWCS差分</param>
        /// <param name="wcsDiffY">y座標に移動するWCS差分</param>
        internal override void Move(int wcsDiffX, int wcsDiffY) {
            // Each handle starts from BasePosition rather than Position, so the deltas are the
            // total offset since the drag began; calling again with the same deltas gives the same
            // result and does not add up.
            foreach (var elementHandle in HandleList) {
                // WCSに変換して差分操作する
                var wcs = TcsToWorldCoord(elementHandle.BasePosition);
                // The shift is done in WCS because the deltas are world-space values; adding them
                // in rotated TCS would move along the wrong axes.
                var wcsPos = GeometryHelper.MovePoint(wcs, wcsDiffX, wcsDiffY);
                // TCSに戻す
                elementHandle.Position = WcsToTrackerCoord(wcsPos);
            }

            // 矩形の移動に伴い、スナップ点も更新する
            MoveSnapPoints(wcsDiffX, wcsDiffY);
        }

        /// <summary>指定のマウス座標に該当するエレメントハンドルを返す。</summary>
        /// <param name="wcsMouse">WCSのマウス座標</param>
        /// <param name="umPerPx">1階調μm</param>
        internal override Handle FindHandle(Point wcsMouse, double umPerPx) {
            // The mouse is converted to TCS once, because each handle's SelectHandle compares
            // against tracker coordinates.
            var mouse = WcsToTrackerCoord(wcsMouse);
            foreach (var elementHandle in HandleList) {
                if (elementHandle.SelectHandle(mouse, umPerPx)) {
                    // Handles of type None can report a hit but are skipped. The first matching
                    // handle in HandleList order wins, and null means none matched.
                    if (elementHandle.Type != HandleType.None)
                        return elementHandle;
                }
            }
            return null;
        }

        /// <summary>移動処理が完了した時点での、エレメントに反映するトラッカ情報を提供する。</summary>
        /// <returns>カスタムオブジェクトエレメント</returns>
        internal virtual CustomShapeElement MoveCustomShapeElement() {
            return RelatedElement.CreateClone<CustomShapeElement>();
        }

        /// <summary>変形操作が完了した時点での、オブジェクトに反映するマーキングデータを提供する。</summary>
        /// <returns>カスタムオブジェクトエレメント</returns>
        internal virtual MarkingDataBase MakeUpdateDataForTransform() {
            // オブジェクトエレメントをそのまま更新する
            return _relatedElement.CreateClone<MarkingDataBase>();
        }

        /// <summary>変形操作の開始直後に作業中のオブジェクトに反映する追加情報を提供する。</summary>
        internal virtual string GetExpandElementInfo() {
            return string.Empty;
        }

        /// <summary>移動操作の開始直後に作業中のオブジェクトに反映する追加情報を提供する。</summary>
        internal virtual  string GetMoveElementInfo() {
            return string.Empty;
        }

        /// <summary>円形シェイプならヒットしているかを判定する</summary>
        /// <param name="tcsMouse">TCSのマウス座標</param>
        /// <param name="margin">マージン</param>
        /// <param name="tcsCenterPoint">TCS上の中心座標</param>
        /// <param name="radius">円弧の半径</param>
        protected bool IsHitCircle(Point tcsMouse, int margin, Point tcsCenterPoint, int radius) {
            // Ring hit test on the distance from the center, with both bounds strict: with radius
            // 100 and margin 5, a distance of 97 hits but exactly 95 or 105 does not.
            var vctTrackerPoint = new TMathVector(tcsCenterPoint, tcsMouse);
            var vctLen = vctTrackerPoint.Length;
            return ((radius - margin) < vctLen) && (vctLen < (radius + margin));
        }

        /// <summary>最小外接矩形の候補点を返す。カスタムシェイプエレメントトラッカは返さない。</summary>
        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY) {
            // Yields an empty sequence so this tracker adds no points to the minimum bounding
            // rectangle.
            yield break;
        }

        /// <summary>エレメント座標からトラッカ座標に変換する。</summary>
        /// <param name="ecs">エレメント座標</param>
        /// <exception cref="InvalidOperationException">処理に失敗した</exception>
        protected Point EcsToTrackerCoord(Point ecs) {
            if (IsObjectTracker) {
                var vector = RelatedMarkData as MarkingObjectBase;
                if (vector != null) {
                    // Adds the object position, then the group position. For example, ECS (10,0)
                    // with position (100,50) and group position (5,5) gives TCS (115,55).
                    var zero = GeometryHelper.MovePoint(ecs, vector.PositionX, vector.PositionY);
                    zero = GeometryHelper.MovePoint(zero, vector.ObjectGroupPos.X, vector.ObjectGroupPos.Y);
                    return zero;
                }
            }
            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        /// <summary>TCSからWCSに変換する。</summary>
        /// <param name="tcs">トラッカ座標</param>
        /// <exception cref="InvalidOperationException">処理に失敗した</exception>
        internal override Point TcsToWorldCoord(Point tcs) {
            if (IsObjectTracker) {
                var vector = RelatedMarkData as MarkingObjectBase;
                if (vector != null) {
                    // TCS上でトラッカはマーキングベクトルと同じ回転をしているため、回転を打ち消す
                    var angle = Angle;
                    var rotated = GeometryHelper.RotatePoint(tcs, RotateCenter, angle);
                    // オブジェクトグループの回転を打ち消す
                    var groupAngle = vector.ObjectGroupAngle;
                    rotated = GeometryHelper.RotatePoint(rotated, vector.ObjectGroupPos, GeometryHelper.MdegToRad(groupAngle));
                    return rotated;
                }
            }
            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        /// <summary>WCSからTCSに変換する。</summary>
        /// <param name="wcs">WCS</param>
        /// <exception cref="InvalidOperationException">処理に失敗した</exception>
        internal override Point WcsToTrackerCoord(Point wcs) {
            if (IsObjectTracker) {
                var vector = RelatedMarkData as MarkingObjectBase;
                if (vector != null) {
                    // TCS上でトラッカはマーキングベクトルと同じ回転をしているため、WCSを回転させる。
                    var groupAngle = vector.ObjectGroupAngle * -1;
                    // Undoes the group rotation first, then the tracker rotation, which is the
                    // reverse of TcsToWorldCoord.
                    var rotated = GeometryHelper.RotatePoint(wcs, vector.ObjectGroupPos, GeometryHelper.MdegToRad(groupAngle));
                    // マーキングベクトルの回転を反映する
                    var angle = Angle * -1;
                    rotated = GeometryHelper.RotatePoint(rotated, RotateCenter, angle);
                    return rotated;
                }
            }
            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        /// <summary>TCSからエレメント座標に変換する。</summary>
        /// <param name="tcs">トラッカ座標</param>
        /// <exception cref="InvalidOperationException">処理に失敗した</exception>
        protected Point TcsToElementCoord(Point tcs) {
            if (IsObjectTracker) {
                var vector = RelatedMarkData as MarkingObjectBase;
                if (vector != null) {
                    // Subtracts the group position, then the object position, which exactly undoes
                    // EcsToTrackerCoord.
                    var ecs = GeometryHelper.MovePoint(tcs, -vector.ObjectGroupPos.X, -vector.ObjectGroupPos.Y);
                    ecs = GeometryHelper.MovePoint(ecs, -vector.PositionX, -vector.PositionY);
                    return ecs;
                }
            }
            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        #endregion メソッド
    }
}
