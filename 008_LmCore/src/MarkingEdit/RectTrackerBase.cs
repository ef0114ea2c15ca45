/*
 * Keeps a 3×3 grid of resize handles and a separate rotate handle for a rectangular marking
 * tracker, and turns mouse drags on them into new handle positions. MakeHandles has to run first.
 * It fills the grid from a left/top/size box, registers the handles in HandleList, places the
 * rotate handle and seeds snap points; Y grows upward, so bottom is top minus height. A drag then
 * calls StartTransform, which fixes the handle opposite the grabbed one as the base point. Each
 * ExtendObject call derives X and Y scale factors from the mouse, applies any aspect lock, moves
 * all nine handles about that base point and repositions the rotate handle. The coordinate
 * conversions apply or undo the group angle about the group position and the tracker Angle about
 * RotateCenter, and they accept only object trackers, plus group trackers for local coordinates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LmCore.MarkingData;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 矩形形状のトラッカのベースクラス
    /// </summary>
    public abstract class RectTrackerBase : TrackerBase
    {
        /// <summary>
        /// indexが左列を指しているとき使用する定数
        /// </summary>
        protected static readonly int LEFT = 0;

        /// <summary>
        /// indexが真ん中の列を指しているとき使用する定数
        /// </summary>
        protected static readonly int CENTER = 1;

        /// <summary>
        /// indexが右列を指しているとき使用する定数
        /// </summary>
        protected static readonly int RIGHT = 2;

        /// <summary>
        /// indexが上行を指しているとき使用する定数
        /// </summary>
        protected static readonly int TOP = 0;

        /// <summary>
        /// indexが真ん中の行を指しているとき使用する定数
        /// </summary>                     
        protected static readonly int MIDDLE = 1;

        /// <summary>
        /// indexが下行を指しているとき使用する定数
        /// </summary>
        protected static readonly int BOTTOM = 2;

        /// <summary>
        /// 拡大率の最小値。
        /// </summary>
        private const double MIN_SCALE = 0.1;

        /// <summary>
        /// ハンドルのリストを，(3,3)の２次元配列の(LEFT,TOP),(CENTER,TOP),(RIGHT,TOP),
        /// (RIGHT,MIDDLE),(RIGHT,BOTTOM),(CENTER,BOTTOM),(LEFT,BOTTOM),(LEFT,MIDDLE),
        /// (CENTER,MIDDLE)の順で保持したもの。
        /// HandleListというフィールドでは回転ハンドルを格納していることから、
        /// DrawingLogic.csからアクセスできるように不変のグローバル変数として保持する
        /// 必要があった
        /// </summary>
        private Handle[,] _handles = CreateNewHandles();

        /// <summary>
        /// ハンドルの回転時の中心軸
        /// </summary>
        private Handle _rotateCenterHandle;

        /// <summary>
        /// オブジェクトを拡大/縮小する(ひずみを作る)際の基準位置を指すハンドル。
        /// </summary>
        private Handle _basePointHandle;

        /// <summary>
        /// 回転ハンドル。
        /// </summary>
        private Handle _rotateHandle;

        /// <summary>
        /// Current horizontal scale factor relative to the grabbed handle's previous position.
        /// CalcScale writes it, the aspect lock in ExtendObject may overwrite it, and
        /// CalcHandlePosition reads it. 1 means unchanged.
        /// </summary>
        private double _scaleX = 1;
        /// <summary>
        /// Vertical counterpart of _scaleX. CalcScale never stores a value below MIN_SCALE (0.1) in
        /// either field.
        /// </summary>
        private double _scaleY = 1;

        /// <summary>
        /// Passes the marking item to the base tracker and marks every rectangle tracker as
        /// rotatable. The grid created by the field initializer stays a 3×3 array of nulls until
        /// MakeHandles fills it.
        /// </summary>
        public RectTrackerBase(ItemBase markingData)
            : base(markingData)
        {
            IsRotatable = true;
        }

        #region プロパティ
        /// <summary>
        /// 左上ハンドルを取得する。
        /// </summary>
        internal Handle LeftTopHandle
        {
            // The grid is indexed [column, row], so LEFT, CENTER or RIGHT goes first and TOP,
            // MIDDLE or BOTTOM second. Every one of these getters returns null until MakeHandles
            // has run.
            get { return _handles[LEFT, TOP]; }
        }

        /// <summary>
        /// 左中ハンドルを取得する。
        /// </summary>
        internal Handle LeftMiddleHandle
        {
            get { return _handles[LEFT, MIDDLE]; }
        }

        /// <summary>
        /// 左下ハンドルを取得する。
        /// </summary>
        internal Handle LeftBottomHandle
        {
            get { return _handles[LEFT, BOTTOM]; }
        }

        /// <summary>
        /// 中上ハンドルを取得する。
        /// </summary>
        internal Handle CenterTopHandle
        {
            get { return _handles[CENTER, TOP]; }
        }

        /// <summary>
        /// 中ハンドルを取得する。
        /// </summary>
        internal Handle CenterHandle
        {
            get { return _handles[CENTER, MIDDLE]; }
        }

        /// <summary>
        /// 中下ハンドルを取得する。
        /// </summary>
        internal Handle CenterBottomHandle
        {
            get { return _handles[CENTER, BOTTOM]; }
        }

        /// <summary>
        /// 右上ハンドルを取得する。
        /// </summary>
        internal Handle RightTopHandle
        {
            get { return _handles[RIGHT, TOP]; }
        }

        /// <summary>
        /// 右中ハンドルを取得する。
        /// </summary>
        internal Handle RightMiddleHandle
        {
            get { return _handles[RIGHT, MIDDLE]; }
        }

        /// <summary>
        /// 右下ハンドルを取得する。
        /// </summary>
        internal Handle RightBottomHandle
        {
            get { return _handles[RIGHT, BOTTOM]; }
        }

        /// <summary>
        /// オブジェクトを拡大/縮小する(ひずみを作る)際の基準位置を
        /// 指示する座標を取得または設定する。
        /// この値を、_handles[CENTER, MIDDLE].Positionの値と分けて保持している理由は
        /// DrawingLogicの動作概要を参照。
        /// </summary>
        internal Point BasePoint
        {
            // Reads through _basePointHandle, which only StartTransform assigns, so a transform
            // must have started before this is used. Setting it changes the Position of that same
            // handle object, which is also a cell of the grid.
            get { return _basePointHandle.Position; }
            set { _basePointHandle.Position = value; }
        }

        /// <summary>
        /// basePointを指していると考えられるハンドルにアクセスする。
        /// </summary>
        internal Handle BasePointHandle
        {
            // Null before the first StartTransform. It is also null when the selected handle is
            // not one of the nine grid cells, for example the rotate handle.
            get { return _basePointHandle; }
        }

        /// <summary>
        /// オブジェクトの拡大/縮小率(X方向)を取得または設定する。
        /// この値を、_handles[CENTER, MIDDLE].Positionの値と分けて保持している理由は
        /// DrawingLogicの動作概要を参照。
        /// </summary>
        internal double ScaleX
        {
            // ExtendObject overwrites the backing field on every call through CalcScale, so a
            // value set here lasts only until the next drag step.
            get { return _scaleX; }
            set { _scaleX = value; }
        }

        /// <summary>
        /// オブジェクトの拡大/縮小率(Y方向)を取得または設定する。
        /// この値を、_handles[CENTER, MIDDLE].Positionの値と分けて保持している理由は
        /// DrawingLogicの動作概要を参照。
        /// </summary>
        internal double ScaleY
        {
            get { return _scaleY; }
            set { _scaleY = value; }
        }

        /// <summary>
        /// 矩形を構成する(3,3)のハンドルを格納する配列
        /// </summary>
        protected Handle[,] Handles
        {
            // Gives subclasses the live array, not a copy. MakeHandles swaps in a new array, so a
            // reference taken before that call still points at the old grid.
            get { return _handles; }
        }

        /// <summary>
        /// Handle whose position serves as the rotation pivot. MakeHandles points it at the center
        /// handle for object and group trackers. UpdateRotateHandlePos finds which grid cell it
        /// equals to place the rotate handle, and OnMoving copies its position into RotateCenter.
        /// </summary>
        protected Handle RotateCenterHandle
        {
            get { return _rotateCenterHandle; }
            set { _rotateCenterHandle = value; }
        }

        /// <summary>
        /// 回転ハンドル。
        /// </summary>
        protected Handle RotateHandle
        {
            get { return _rotateHandle; }
            set { _rotateHandle = value; }
        }
        #endregion

        #region オーバーライドメソッド
        /// <summary>
        /// リサイズ時のマウスカーソル情報を取得する。
        /// オーバーライド元の実装ではカーソル情報のみ返却するが
        /// RectTracker時のカーソルは回転角度に応じて変更するため、
        /// マウスカーソル情報を取得した上でRectTracker用の制御を行う。
        /// </summary>
        /// <param name="handle">操作ハンドル</param>
        public override Cursor GetResizeInputCursor(Handle handle)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);

            // 決まったマウスカーソルを取得
            Cursor cursor = base.GetResizeInputCursor(handle);

            // Puts the handle into one of four axis classes for the unrotated box: 0 vertical, 1
            // NW–SE diagonal, 2 horizontal, 3 NE–SW diagonal. Opposite handles share a class
            // because they resize along the same line.
            int baseCursorType;
            if (handle == this.CenterTopHandle || handle == this.CenterBottomHandle)
            {
                // 上,下
                baseCursorType = 0;
            }
            else if (handle == this.LeftTopHandle || handle == this.RightBottomHandle)
            {
                // 左上,右下
                baseCursorType = 1;
            }
            else if (handle == this.LeftMiddleHandle || handle == this.RightMiddleHandle)
            {
                // 左,右
                baseCursorType = 2;
            }
            else if (handle == this.LeftBottomHandle || handle == this.RightTopHandle)
            {
                // 左下,右上
                baseCursorType = 3;
            }
            else
            {
                // The center handle, the rotate handle and any handle outside the grid keep the
                // cursor from the base class unchanged.
                return cursor;
            }
            // 回転角度を45°単位に丸め、その分だけカーソルの向きを補正する
            double checkAngle = (Angle < 0) ? (Angle + Math.PI * 2) : Angle;
            // Rounds the angle to the nearest 45° step by adding half a step (π/8) before
            // truncating. Example: Angle = π/4 + 0.1 gives (0.885 + 0.393) / 0.785 ≈ 1.63, so
            // direction is 1. An angle in (−2π, 0) is first shifted up by one full turn.
            int direction = (int)((checkAngle + Math.PI / 8) / (Math.PI / 4));

            // Each 45° step moves to the next axis class, and four steps (180°) bring the same
            // class back, hence modulo 4. Example: LeftTopHandle (1) with direction 1 gives 2, the
            // left-right cursor. An angle just under 2π rounds to direction 8 and wraps back to
            // the unrotated class.
            baseCursorType = (baseCursorType + direction) % 4;

            switch (baseCursorType)
            {
                case 0:
                    cursor = Cursors.SizeNS; //上下方向
                    break;
                case 1:
                    cursor = Cursors.SizeNWSE; //左上-右下方向
                    break;
                case 2:
                    cursor = Cursors.SizeWE; //左右方向
                    break;
                case 3:
                    cursor = Cursors.SizeNESW; //左下−右上方向
                    break;
            }

            return cursor;
        }
        #endregion

        #region プロタクテッドメソッド
        /// <summary>
        /// マウスカーソル位置がRectハンドル内にあるか(判定途中)
        /// </summary>
        /// <param name="wcsMouse">マウスカーソル位置(WCS)</param>
        /// <returns>true：ある、false：ない</returns>
        protected bool ContainsRect(Point wcsMouse)
        {
            // RectTrackerなんだからハンドルはRectを構成するはずという思想
            if (HandleList == null || HandleList.Count == 0)
            {
                // With no handles registered nothing can be hit, so the box test is skipped.
                return false;
            }

            Handle leftTopHandle = LeftTopHandle;
            Handle rightBottomHandle = RightBottomHandle;

            // Both corners are needed to span the box. Either cell being null means no hit.
            if (leftTopHandle == null || rightBottomHandle == null)
            {
                return false;
            }

            Point leftTop = leftTopHandle.Position;
            Point rightBottom = rightBottomHandle.Position;

            // The mouse is converted to tracker coordinates so that the test runs against the
            // unrotated box spanned by the left-top and right-bottom corners. RectContains does
            // the comparison itself.
            Point tcsMouse = WcsToTrackerCoord(wcsMouse);

            return RectContains(leftTop, rightBottom, tcsMouse);
        }

        /// <summary>
        /// ハンドルのレイアウト種別から四隅のハンドルだけを取り出し、
        /// 回転用ハンドルを除外した状態の包絡矩形の座標を返す
        /// </summary>
        /// <param name="funcTcsToWcs">tcsの座標系からワールド座標系への座標変換関数</param>
        /// <returns>wcsでの座標値をとる矩形4点の座標の列。</returns>
        protected IEnumerable<Point> GetMinimumBoundingRectangleCandidatesFromLTRB(Func<Point, Point> funcTcsToWcs)
        {
            // The iterator is lazy. Nothing is read or converted until the caller enumerates, and
            // HandleListResolved is walked as it stands at that moment.
            foreach (var item in HandleListResolved)
            {
                switch (item.LayoutType)
                {
                    case HandleLayoutType.LEFT_TOP:
                    case HandleLayoutType.RIGHT_TOP:
                    case HandleLayoutType.LEFT_BOTTOM:
                    case HandleLayoutType.RIGHT_BOTTOM:
                        {
                            // Only the four corner layout types yield a point, each mapped through
                            // the caller's converter. Any other layout, such as edge or center
                            // handles, is skipped.
                            yield return funcTcsToWcs(item.Position);
                            break;
                        }

                    case HandleLayoutType.NONE:
                    case HandleLayoutType.ARC_OUTER:
                    default:
                        continue;  // 候補外
                }
            }
        }

        /// <summary>
        /// 変形を開始し、選択されたハンドルの向かい側のハンドルを基準位置とする。
        /// </summary>
        /// <param name="selectedHandle">選択されたハンドル</param>
        internal override void StartTransform(Handle selectedHandle)
        {
            // The opposite handle is looked up from SelectedHandle after the base call, not from
            // the argument.
            base.StartTransform(selectedHandle);

            // The opposite handle stays put during the drag and is the anchor for CalcScale and
            // CalcHandlePosition. For the center handle this is the center itself, and for a
            // handle outside the grid it is null.
            _basePointHandle = FindOppositeHandle(this.SelectedHandle);
        }

        /// <summary>
        /// 選択されているハンドルの中心を越えた向かい側にあるハンドルを返却する
        /// </summary>
        /// <returns></returns>
        internal Handle FindOppositeHandle(Handle handle)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);

            // Linear search of the nine cells by reference equality.
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    if (handle == _handles[x, y])
                    {
                        // 2 − x mirrors an index through the middle: 0 and 2 swap, and 1 stays 1.
                        // Example: LeftTop (0,0) gives RightBottom (2,2), and CenterTop (1,0)
                        // gives CenterBottom (1,2).
                        int oppositeX = -(x - 1) + 1;
                        int oppositeY = -(y - 1) + 1;

                        return _handles[oppositeX, oppositeY];
                    }
                }
            }

            // Returned for null or any handle that is not a grid cell, including the rotate
            // handle.
            return null;
        }

        /// <summary>
        /// 回転後の座標を算出します。
        /// 個別要素、要素グループのロジックによって分岐します。
        /// このロジックを使う場合には、Angleプロパティが適正値であること
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        internal virtual Point RotatedPosition(double angle)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);

            // Group trackers return the group's stored position unchanged, and angle is not used
            // in this branch.
            if (IsObjectGroupTracker)
            {
                if (RelatedMarkData is ObjectGroup)
                {
                    ObjectGroup grp = RelatedMarkData as ObjectGroup;
                    //グループ化では配置位置(PositionX,PositionY)が位置変更、回転だけで決まるので計算は不要
                    return new Point(grp.PositionX, grp.PositionY);
                }
            }
            else if (IsObjectTracker)
            {
                if (RelatedMarkData is MarkingObjectBase)
                {
                    MarkingObjectBase obj = RelatedMarkData as MarkingObjectBase;
                    // The object's stored position is rotated by angle about the rotation center.
                    // The center is first converted from tracker to local coordinates so that both
                    // points are in the same system.
                    Point info_start = new Point(obj.PositionX, obj.PositionY);

                    Point local_rot_center = TcsToLocalCoord(RotateCenter);

                    return GeometryHelper.RotatePoint(info_start, local_rot_center, angle);
                }
            }

            // Reached for trackers of neither kind, and also when the tracker kind and the type of
            // RelatedMarkData do not match.
            throw new Exception();
        }

        /// <summary>
        /// 指定したハンドルが矩形の左側にあるか
        /// </summary>
        /// <param name="handle">矩形のサイズと位置を持つハンドル</param>
        /// <returns>true：左側にある、false：左側にない</returns>
        protected bool IsLeftHandle(Handle handle)
        {
            // These side tests compare references against the three grid cells of one column or
            // row, so a handle outside the grid, such as the rotate handle, answers false to every
            // one of them.
            return (handle == LeftTopHandle ||
                    handle == LeftMiddleHandle ||
                    handle == LeftBottomHandle);
        }

        /// <summary>
        /// 指定したハンドルが矩形の真ん中で縦に並んでいるか
        /// </summary>
        /// <param name="handle">矩形のサイズと位置を持つハンドル</param>
        /// <returns>true：真ん中で縦に並んでいる、false：真ん中で並んでいない</returns>
        protected bool IsHorizontalCenterHandle(Handle handle)
        {
            // Tests the CENTER column: the top, middle and bottom handles that share center_x.
            return (handle == CenterTopHandle ||
                    handle == CenterHandle ||
                    handle == CenterBottomHandle);
        }

        /// <summary>
        /// 指定したハンドルが矩形の右側にあるか
        /// </summary>
        /// <param name="handle">矩形のサイズと位置を持つハンドル</param>
        /// <returns>true：右側にある、false：右側にない</returns>
        protected bool IsRightHandle(Handle handle)
        {
            return (handle == RightTopHandle ||
                    handle == RightMiddleHandle ||
                    handle == RightBottomHandle);
        }

        /// <summary>
        /// 指定したハンドルが矩形の上側にあるか
        /// </summary>
        /// <param name="handle">矩形のサイズと位置を持つハンドル</param>
        /// <returns>true：上側にある、false：上側にない</returns>
        protected bool IsTopHandle(Handle handle)
        {
            return (handle == LeftTopHandle ||
                    handle == CenterTopHandle ||
                    handle == RightTopHandle);
        }

        /// <summary>
        /// 指定したハンドルが矩形の真ん中で横に並んでいるか
        /// </summary>
        /// <param name="handle">矩形のサイズと位置を持つハンドル</param>
        /// <returns>true：真ん中で横に並んでいる、false：真ん中で並んでいない</returns>
        protected bool IsVerticalMiddleHandle(Handle handle)
        {
            // Tests the MIDDLE row: the left, center and right handles that share center_y.
            return (handle == LeftMiddleHandle ||
                    handle == CenterHandle ||
                    handle == RightMiddleHandle);
        }

        /// <summary>
        /// 指定したハンドルが矩形の下側にあるか
        /// </summary>
        /// <param name="handle">矩形のサイズと位置を持つハンドル</param>
        /// <returns>true：下側にある、false：下側にない</returns>
        protected bool IsBottomHandle(Handle handle)
        {
            return (handle == LeftBottomHandle ||
                    handle == CenterBottomHandle ||
                    handle == RightBottomHandle);
        }

        /// <summary>
        /// 指定した位置/サイズを返す８つのリサイズ(＋回転用１つ)のハンドルを作成する。
        /// </summary>
        /// <param name="left">左側のX座標</param>
        /// <param name="top">上側のY座標</param>
        /// <param name="sizeX">X方向の幅</param>
        /// <param name="sizeY">Y方向の幅</param>
        protected void MakeHandles(int left, int top, int sizeX, int sizeY)
        {
            // A fresh array replaces the old grid, so the nine handles below are new objects.
            // Anything holding the previous handles keeps the old ones.
            _handles = CreateNewHandles();

            // Y grows upward here, so center_y and bottom lie below top. Integer division
            // truncates: left 0, top 100, sizeX 5, sizeY 7 gives center_x 2, right 5, center_y 97,
            // bottom 93.
            int center_x = left + sizeX / 2;
            int right = left + sizeX;
            int center_y = top - sizeY / 2;
            int bottom = top - sizeY;

            // Handle左上
            _handles[LEFT, TOP] = new Handle(
                                      new Point(left, top),
                                      this,
                                      HandleLayoutType.LEFT_TOP,
                                      HandleType.Expand);
            // Handle左中
            _handles[LEFT, MIDDLE] = new Handle(
                                         new Point(left, center_y),
                                         this,
                                         HandleLayoutType.LEFT_MIDDLE,
                                         HandleType.Expand);
            // Handle左下
            _handles[LEFT, BOTTOM] = new Handle(
                                         new Point(left, bottom),
                                         this,
                                         HandleLayoutType.LEFT_BOTTOM,
                                         HandleType.Expand);
            // Handle中上
            _handles[CENTER, TOP] = new Handle(
                                        new Point(center_x, top),
                                        this,
                                        HandleLayoutType.CENTER_TOP,
                                        HandleType.Expand);
            // Handle中中
            _handles[CENTER, MIDDLE] = new Handle(
                                           new Point(center_x, center_y),
                                           this,
                                           HandleLayoutType.CENTER_MIDDLE,
                                           HandleType.Expand);
            // Handle中下
            _handles[CENTER, BOTTOM] = new Handle(
                                           new Point(center_x, bottom),
                                           this,
                                           HandleLayoutType.CENTER_BOTTOM,
                                           HandleType.Expand);
            // Handle右上
            _handles[RIGHT, TOP] = new Handle(
                                       new Point(right, top),
                                       this,
                                       HandleLayoutType.RIGHT_TOP,
                                       HandleType.Expand);
            // Handle右中
            _handles[RIGHT, MIDDLE] = new Handle(
                                          new Point(right, center_y),
                                          this,
                                          HandleLayoutType.RIGHT_MIDDLE,
                                          HandleType.Expand);
            // Handle右下
            _handles[RIGHT, BOTTOM] = new Handle(
                                          new Point(right, bottom),
                                          this,
                                          HandleLayoutType.RIGHT_BOTTOM,
                                          HandleType.Expand);

            // The nine grid handles are appended clockwise from left-top with the center last,
            // matching the order described on _handles.
            HandleList.Add(_handles[LEFT, TOP]);
            HandleList.Add(_handles[CENTER, TOP]);
            HandleList.Add(_handles[RIGHT, TOP]);
            HandleList.Add(_handles[RIGHT, MIDDLE]);
            HandleList.Add(_handles[RIGHT, BOTTOM]);
            HandleList.Add(_handles[CENTER, BOTTOM]);
            HandleList.Add(_handles[LEFT, BOTTOM]);
            HandleList.Add(_handles[LEFT, MIDDLE]);
            HandleList.Add(_handles[CENTER, MIDDLE]);

            // Handle回転
            _rotateHandle = new Handle(
                                new Point(center_x, top),
                                this,
                                HandleType.Rotate);

            // The rotate handle is appended after the nine grid handles. It is not a grid cell, so
            // FindOppositeHandle and the side tests never match it.
            HandleList.Add(_rotateHandle);

            // 回転ハンドルの中心位置の初期化
            if (IsObjectTracker)
            {
                // Handle中中
                _rotateCenterHandle = _handles[CENTER, MIDDLE];
                // For an object tracker the pivot is the box center. UpdateRotateHandlePos then
                // moves the rotate handle above the center-top handle by ToWorldDistance(24, 1.0).
                RotateCenter = _rotateCenterHandle.Position;

                UpdateRotateHandlePos();
            }
            else
            {
                // A group tracker also uses the center handle as RotateCenterHandle, but takes the
                // pivot from the group's stored position and keeps it in BaseRotateCenter as well.
                // Any other tracker leaves the rotate handle at (center_x, top) and
                // RotateCenterHandle unchanged.
                if (RelatedMarkData is ObjectGroup)
                {
                    ObjectGroup grp = RelatedMarkData as ObjectGroup;

                    // Handle中中
                    _rotateCenterHandle = _handles[CENTER, MIDDLE];
                    RotateCenter =
                        new Point(grp.PositionX, grp.PositionY);
                    BaseRotateCenter = RotateCenter;

                    UpdateRotateHandlePos();
                }
            }

            // スナップポイント情報初期化
            List<Point> pnts = new List<Point>();
            foreach (var item in HandleList)
            {
                // 回転ハンドルはスナップ点として扱わない。
                if (item != _rotateHandle)
                {
                    // Every HandleList entry other than the rotate handle, not only the nine just
                    // created, is converted to world coordinates through TcsToWorldCoord.
                    pnts.Add(TcsToWorldCoord(item.Position));
                }
            }

            // パフォーマンス向上のためのスナップポイントの初期化。
            this.InitSnapPoints(pnts);
        }

        /// <summary>
        /// 対象オブジェクトを拡大処理する
        /// </summary>
        /// <param name="tcsMouse">マウスポインタ位置</param>
        /// <param name="rectSize"></param>
        protected void ExtendObject(Point tcsMouse, Size rectSize)
        {
            // Delegates with no aspect lock.
            ExtendObject(tcsMouse, rectSize, Rate.LockNone);
        }

        /// <summary>
        /// 対象オブジェクトを拡大処理する(指定した割合)
        /// </summary>
        /// <param name="tcsMouse">マウスポインタ位置</param>
        /// <param name="rectSize"></param>
        /// <param name="rate"></param>
        protected void ExtendObject(Point tcsMouse, Size rectSize, Rate rate)
        {
            // 中央の列または行のハンドルのいずれかが選択されている場合はXY比固定無効
            if (IsHorizontalCenterHandle(this.SelectedHandle) ||
                IsVerticalMiddleHandle(this.SelectedHandle))
            {
                // An edge handle shares X or Y with its base point, so CalcScale gives 1 on that
                // axis. LockXYRate would then hold the other axis at 1 or above, so it becomes
                // LockNone. The one-axis locks are kept.
                if (rate == Rate.LockXYRate)
                {
                    rate = Rate.LockNone;
                }
            }

            // 縮小比率計算
            CalcScale(tcsMouse);

            // 縦横比
            switch (rate)
            {
                case Rate.LockXRate:
                    // LockXRate makes the X factor follow Y.
                    _scaleX = _scaleY;
                    break;
                case Rate.LockYRate:
                    // LockYRate makes the Y factor follow X.
                    _scaleY = _scaleX;
                    break;

                // CalcHandlePosition has no LockXYRate branch and treats it like LockNone, so the
                // proportional result comes only from the equal factors set here.
                case Rate.LockXYRate:
                    // The larger factor wins, so a corner drag grows both axes to match the
                    // farther mouse coordinate. Example: scaleX 1.5 and scaleY 1.2 give 1.5 for
                    // both.
                    if (_scaleX > _scaleY)
                    {
                        _scaleY = _scaleX;
                    }
                    else
                    {
                        _scaleX = _scaleY;
                    }
                    break;

                case Rate.LockNone:
                    break;
            }

            // 各ハンドル座標を再計算
            CalcHandlePosition(rectSize, rate);
        }

        /// <summary>
        /// 捕捉されたハンドルが移動を通知したときに発生するイベントのハンドラメソッド。
        /// 回転中心を更新する。
        /// </summary>
        protected override void OnMoving()
        {
            // Only object trackers make the pivot follow the handle. Group trackers keep the
            // RotateCenter that MakeHandles took from the group position.
            if (this.RotateCenterHandle != null && IsObjectTracker)
            {
                this.RotateCenter = this.RotateCenterHandle.Position;
            }
        }

        /// <summary>
        /// ワールド座標系の座標値をトラッカ座標系に変換する。
        /// ItemTrackerとObjectTrackerのいずれでも同じような処理を行うのでここでまとめて実装
        /// </summary>
        /// <param name="wcs">ワールド座標系の座標値。</param>
        /// <returns>当該Trackerに設定された回転角度と、中心位置のパラメータを用いて変換した座標値。</returns>
        internal override Point WcsToTrackerCoord(Point wcs)
        {
            if (IsObjectTracker)
            {
                if (RelatedMarkData is MarkingObjectBase)
                {
                    var obj = (RelatedMarkData as MarkingObjectBase);

                    // First undoes the group rotation: ObjectGroupAngle is negated, converted with
                    // MdegToRad and applied about ObjectGroupPos.
                    int rotate = obj.ObjectGroupAngle * -1;
                    Point anticipatePoint = GeometryHelper.RotatePoint(wcs, obj.ObjectGroupPos, GeometryHelper.MdegToRad(rotate));

                    // Then undoes the tracker's own Angle about RotateCenter. The steps run in
                    // reverse order to TcsToWorldCoord, so the two conversions invert each other
                    // apart from rounding to integer Point coordinates.
                    double opReverse = Angle * -1;
                    anticipatePoint = GeometryHelper.RotatePoint(anticipatePoint, RotateCenter, opReverse);

                    return anticipatePoint;
                }
            }

            // Group trackers and items that are not MarkingObjectBase cannot use this conversion
            // and get an InvalidOperationException.
            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        /// <summary>
        /// トラッカ座標をワールド座標に変換する処理
        /// ItemTrackerとObjectTrackerのいずれでも同じような処理を行うのでここでまとめて実装
        /// </summary>
        /// <param name="tcs">トラッカ座標</param>
        /// <returns>ワールド座標</returns>
        internal override Point TcsToWorldCoord(Point tcs)
        {
            if (IsObjectTracker)
            {
                if (RelatedMarkData is MarkingObjectBase)
                {
                    MarkingObjectBase obj = RelatedMarkData as MarkingObjectBase;

                    double opAngle = Angle;
                    // Applies the tracker Angle about RotateCenter first and then the group angle
                    // about ObjectGroupPos, the mirror image of WcsToTrackerCoord.
                    Point anticipatePoint = GeometryHelper.RotatePoint(tcs, RotateCenter, opAngle);

                    int rotate = obj.ObjectGroupAngle;
                    anticipatePoint = GeometryHelper.RotatePoint(anticipatePoint, obj.ObjectGroupPos, GeometryHelper.MdegToRad(rotate));

                    return anticipatePoint;
                }
            }

            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        /// <summary>
        /// ローカル座標をトラッカ座標に変換する。
        /// </summary>
        protected override Point LcsToTrackerCoord(Point lcs)
        {
            if (IsObjectGroupTracker)
            {
                // Group trackers treat local and tracker coordinates as the same and return a copy
                // of the point.
                return new Point(lcs.X, lcs.Y);
            }
            else if (IsObjectTracker)
            {
                if (RelatedMarkData is MarkingObjectBase)
                {
                    // For an object tracker the point is shifted by ObjectGroupPos and then
                    // rotated by −Angle about RotateCenter. TcsToLocalCoord performs these steps
                    // in reverse.
                    MarkingObjectBase mobj = RelatedMarkData as MarkingObjectBase;

                    //原点からの距離→矩形左下からの距離への座標変換
                    Point workPoint = GeometryHelper.MovePoint(lcs, mobj.ObjectGroupPos.X, mobj.ObjectGroupPos.Y);
                    //グループ角度でトラッカ傾き角度を相殺する。
                    workPoint = GeometryHelper.RotatePoint(workPoint, RotateCenter, -Angle);

                    return workPoint;
                }
            }

            // Reached for other tracker kinds, or when an object tracker's item is not a
            // MarkingObjectBase.
            throw new Exception();
        }

        /// <summary>
        /// Inverse of LcsToTrackerCoord. Group trackers pass the point through. Object trackers
        /// rotate by Angle about RotateCenter and then shift back by −ObjectGroupPos.
        /// </summary>
        protected override Point TcsToLocalCoord(Point tcs)
        {
            if (IsObjectGroupTracker)
            {
                return tcs;
            }
            else if (IsObjectTracker)
            {
                if (RelatedMarkData is MarkingObjectBase)
                {
                    MarkingObjectBase mobj = RelatedMarkData as MarkingObjectBase;

                    Point workPoint = GeometryHelper.RotatePoint(tcs, RotateCenter, Angle);
                    workPoint = GeometryHelper.MovePoint(workPoint, -mobj.ObjectGroupPos.X, -mobj.ObjectGroupPos.Y);

                    return workPoint;
                }
            }

            throw new Exception();
        }

        #region privateメソッド
        /// <summary>
        /// 回転ハンドルを移動(画面外を見えないようにマージン付きの表示にする) 引数は設定する定数用意する
        /// </summary>
        protected void UpdateRotateHandlePos()
        {
            // Places the rotate handle just outside the cell opposite the pivot, offset by
            // ToWorldDistance(24, 1.0) truncated to int, on the side away from the pivot. Example
            // with pivot LeftTop: starting from RightBottom, X grows and Y shrinks, and because Y
            // grows upward it lands beyond the lower-right corner.
            if (Handles[LEFT, TOP] == RotateCenterHandle)
            {
                Point p = new Point(Handles[RIGHT, BOTTOM].Position.X,
                                    Handles[RIGHT, BOTTOM].Position.Y);

                p.X += (int)CoordinateConverter.ToWorldDistance(24, 1.0);
                p.Y -= (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
            else if (Handles[CENTER, TOP] == RotateCenterHandle)
            {
                Point p = new Point(Handles[CENTER, BOTTOM].Position.X,
                                    Handles[CENTER, BOTTOM].Position.Y);

                p.Y -= (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;

            }
            else if (Handles[RIGHT, TOP] == RotateCenterHandle)
            {
                Point p = new Point(Handles[LEFT, BOTTOM].Position.X,
                                    Handles[LEFT, BOTTOM].Position.Y);

                p.X -= (int)CoordinateConverter.ToWorldDistance(24, 1.0);
                p.Y -= (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
            else if (Handles[LEFT, MIDDLE] == RotateCenterHandle)
            {
                Point p = new Point(Handles[RIGHT, MIDDLE].Position.X,
                                    Handles[RIGHT, MIDDLE].Position.Y);

                p.X += (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
            else if (Handles[CENTER, MIDDLE] == RotateCenterHandle)
            {
                // A center pivot has no opposite cell, so the rotate handle goes above the
                // center-top handle. A center-bottom pivot puts it in the same place.
                Point p = new Point(Handles[CENTER, TOP].Position.X,
                                    Handles[CENTER, TOP].Position.Y);

                p.Y += (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
            else if (Handles[RIGHT, MIDDLE] == RotateCenterHandle)
            {
                Point p = new Point(Handles[LEFT, MIDDLE].Position.X,
                                    Handles[LEFT, MIDDLE].Position.Y);

                p.X -= (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
            else if (Handles[LEFT, BOTTOM] == RotateCenterHandle)
            {
                Point p = new Point(Handles[RIGHT, TOP].Position.X,
                                    Handles[RIGHT, TOP].Position.Y);

                p.X += (int)CoordinateConverter.ToWorldDistance(24, 1.0);
                p.Y += (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
            else if (Handles[CENTER, BOTTOM] == RotateCenterHandle)
            {
                Point p = new Point(Handles[CENTER, TOP].Position.X,
                                    Handles[CENTER, TOP].Position.Y);

                p.Y += (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
            else if (Handles[RIGHT, BOTTOM] == RotateCenterHandle)
            {
                // If RotateCenterHandle equals none of the nine cells, no branch runs and the
                // rotate handle stays where it is.
                Point p = new Point(Handles[LEFT, TOP].Position.X,
                                    Handles[LEFT, TOP].Position.Y);

                p.X -= (int)CoordinateConverter.ToWorldDistance(24, 1.0);
                p.Y += (int)CoordinateConverter.ToWorldDistance(24, 1.0);

                RotateHandle.Position = p;
            }
        }

        /// <summary>
        /// Same placement as the parameterless version, but the 24-unit offset is converted at the
        /// given scale. Each branch also requires the cell it reads to be non-null, so a grid of
        /// nulls matches no branch and nothing moves.
        /// </summary>
        public void UpdateRotateHandlePos(double scale)
        {
            if (Handles[LEFT, TOP] == RotateCenterHandle && Handles[RIGHT, BOTTOM] != null)
            {
                Point p = new Point(Handles[RIGHT, BOTTOM].Position.X,
                                    Handles[RIGHT, BOTTOM].Position.Y);

                p.X += (int)CoordinateConverter.ToWorldDistance(24, scale);
                p.Y -= (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
            else if (Handles[CENTER, TOP] == RotateCenterHandle && Handles[CENTER, BOTTOM] != null)
            {
                Point p = new Point(Handles[CENTER, BOTTOM].Position.X,
                                    Handles[CENTER, BOTTOM].Position.Y);

                p.Y -= (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;

            }
            else if (Handles[RIGHT, TOP] == RotateCenterHandle && Handles[LEFT, BOTTOM] != null)
            {
                Point p = new Point(Handles[LEFT, BOTTOM].Position.X,
                                    Handles[LEFT, BOTTOM].Position.Y);

                p.X -= (int)CoordinateConverter.ToWorldDistance(24, scale);
                p.Y -= (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
            else if (Handles[LEFT, MIDDLE] == RotateCenterHandle && Handles[RIGHT, MIDDLE] != null)
            {
                Point p = new Point(Handles[RIGHT, MIDDLE].Position.X,
                                    Handles[RIGHT, MIDDLE].Position.Y);

                p.X += (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
            else if (Handles[CENTER, MIDDLE] == RotateCenterHandle && Handles[CENTER, TOP] != null)
            {
                Point p = new Point(Handles[CENTER, TOP].Position.X,
                                    Handles[CENTER, TOP].Position.Y);

                p.Y += (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
            else if (Handles[RIGHT, MIDDLE] == RotateCenterHandle && Handles[LEFT, MIDDLE] != null)
            {
                Point p = new Point(Handles[LEFT, MIDDLE].Position.X,
                                    Handles[LEFT, MIDDLE].Position.Y);

                p.X -= (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
            else if (Handles[LEFT, BOTTOM] == RotateCenterHandle && Handles[RIGHT, TOP] != null)
            {
                Point p = new Point(Handles[RIGHT, TOP].Position.X,
                                    Handles[RIGHT, TOP].Position.Y);

                p.X += (int)CoordinateConverter.ToWorldDistance(24, scale);
                p.Y += (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
            else if (Handles[CENTER, BOTTOM] == RotateCenterHandle && Handles[CENTER, TOP] != null)
            {
                Point p = new Point(Handles[CENTER, TOP].Position.X,
                                    Handles[CENTER, TOP].Position.Y);

                p.Y += (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
            else if (Handles[RIGHT, BOTTOM] == RotateCenterHandle && Handles[LEFT, TOP] != null)
            {
                Point p = new Point(Handles[LEFT, TOP].Position.X,
                                    Handles[LEFT, TOP].Position.Y);

                p.X -= (int)CoordinateConverter.ToWorldDistance(24, scale);
                p.Y += (int)CoordinateConverter.ToWorldDistance(24, scale);

                RotateHandle.Position = p;
            }
        }

        /// <summary>
        /// 縮小比率を計算する。
        /// </summary>
        /// <param name="tcsMouse">マウスポインタ位置</param>
        private void CalcScale(Point tcsMouse)
        {
            // 横方向の縮小率
            double scaleX = 1;
            // A zero denominator leaves the factor at 1. This happens with an edge handle on the
            // axis it does not move, because the grabbed point and the base point share that
            // coordinate.
            if (PrevHandlePoint.X - BasePoint.X != 0)
            {
                // The factor is the mouse's distance from the base point divided by the inherited
                // PrevHandlePoint's distance from it. Example: BasePoint.X 0, PrevHandlePoint.X
                // 100 and mouse X 150 give 1.5.
                scaleX = (double)(tcsMouse.X - BasePoint.X) / (double)(PrevHandlePoint.X - BasePoint.X);
            }

            // 縦方向の縮小率
            var scaleY = 1.0;
            if (PrevHandlePoint.Y - BasePoint.Y != 0)
            {
                scaleY = (double)(tcsMouse.Y - BasePoint.Y) / (double)(PrevHandlePoint.Y - BasePoint.Y);
            }

            // Dragging onto or past the base point makes the ratio zero or negative. The clamp
            // keeps it at MIN_SCALE (0.1) or more, so the box neither flips nor collapses.
            if (scaleX < MIN_SCALE)
            {
                scaleX = MIN_SCALE;
            }
            if (scaleY < MIN_SCALE)
            {
                scaleY = MIN_SCALE;
            }

            _scaleX = scaleX;
            _scaleY = scaleY;
        }

        /// <summary>
        /// 縮小比率によって、各ハンドル座標を再計算する
        /// </summary>
        /// <param name="size"></param>
        private void CalcHandlePosition(Size size, Rate rate)
        {
            // 基点となるハンドルを、今回の拡大・回転操作で動かしていないハンドルと
            // みなして、これの座標を基点にして変位させる。
            Handle basePointHandle = _basePointHandle;

            int left, center_x, right;
            int top, center_y, bottom;
            // The starting values are the current positions, so any axis that the branch below
            // does not recompute keeps its present left/center/right or top/center/bottom.
            left = LeftTopHandle.Position.X;
            center_x = CenterHandle.Position.X;
            right = RightBottomHandle.Position.X;
            top = LeftTopHandle.Position.Y;
            center_y = CenterHandle.Position.Y;
            bottom = RightBottomHandle.Position.Y;

            // The scale factors multiply the size passed in, not the box just read from the
            // handles.
            switch (rate)
            {
                // LockXRate grows the vertical extent from a top or bottom base point and spreads
                // the horizontal extent evenly on both sides of BasePoint.X.
                case Rate.LockXRate:
                    if (IsTopHandle(basePointHandle))
                    {
                        top = BasePoint.Y;
                        // size.Height / 2 is integer division done before scaling. Example: height
                        // 101 at scale 2 gives a center offset of 50 × 2 = 100 but a full height
                        // of 202.
                        center_y = (int)(BasePoint.Y - size.Height / 2 * _scaleY);
                        bottom = (int)(BasePoint.Y - size.Height * _scaleY);
                    }
                    else if (IsBottomHandle(basePointHandle))
                    {
                        top = (int)(BasePoint.Y + size.Height * _scaleY);
                        center_y = (int)(BasePoint.Y + size.Height / 2 * _scaleY);
                        bottom = BasePoint.Y;
                    }

                    left = (int)(BasePoint.X - size.Width / 2 * _scaleX);
                    center_x = BasePoint.X;
                    right = (int)(BasePoint.X + size.Width / 2 * _scaleX);
                    break;

                // LockYRate mirrors LockXRate: the horizontal extent is anchored at a left or
                // right base point and the vertical extent is split evenly above and below
                // BasePoint.Y.
                case Rate.LockYRate:
                    if (IsLeftHandle(basePointHandle))
                    {
                        left = BasePoint.X;
                        center_x = (int)(BasePoint.X + size.Width / 2 * _scaleX);
                        right = (int)(BasePoint.X + size.Width * _scaleX);
                    }
                    else if (IsRightHandle(basePointHandle))
                    {

                        left = (int)(BasePoint.X - size.Width * _scaleX);
                        center_x = (int)(BasePoint.X - size.Width / 2 * _scaleX);
                        right = BasePoint.X;
                    }

                    top = (int)(BasePoint.Y + size.Height / 2 * _scaleY);
                    center_y = BasePoint.Y;
                    bottom = (int)(BasePoint.Y - size.Height / 2 * _scaleY);
                    break;


                case Rate.LockNone:
                default:
                    // Each axis is anchored on the base point's side and extends size × scale away
                    // from it. Example: base RightBottom at (200, 0), size 200×100, scales 0.5 and
                    // 2 give left 100, center_x 150, right 200, top 200, center_y 100, bottom 0. A
                    // base point in the middle column or row leaves that axis unchanged.
                    if (IsLeftHandle(basePointHandle))
                    {
                        left = BasePoint.X;
                        center_x = (int)(BasePoint.X + size.Width / 2 * _scaleX);
                        right = (int)(BasePoint.X + size.Width * _scaleX);
                    }
                    else if (IsRightHandle(basePointHandle))
                    {

                        left = (int)(BasePoint.X - size.Width * _scaleX);
                        center_x = (int)(BasePoint.X - size.Width / 2 * _scaleX);
                        right = BasePoint.X;
                    }

                    if (IsTopHandle(basePointHandle))
                    {
                        top = BasePoint.Y;
                        center_y = (int)(BasePoint.Y - size.Height / 2 * _scaleY);
                        bottom = (int)(BasePoint.Y - size.Height * _scaleY);
                    }
                    else if (IsBottomHandle(basePointHandle))
                    {
                        top = (int)(BasePoint.Y + size.Height * _scaleY);
                        center_y = (int)(BasePoint.Y + size.Height / 2 * _scaleY);
                        bottom = BasePoint.Y;
                    }
                    break;
            }

            // Handle左上
            _handles[LEFT, TOP].Position = new Point(left, top);
            // Handle中上
            _handles[CENTER, TOP].Position = new Point(center_x, top);
            // Handle右上
            _handles[RIGHT, TOP].Position = new Point(right, top);
            // Handle右中
            _handles[RIGHT, MIDDLE].Position = new Point(right, center_y);
            // Handle右下
            _handles[RIGHT, BOTTOM].Position = new Point(right, bottom);
            // Handle中下
            _handles[CENTER, BOTTOM].Position = new Point(center_x, bottom);
            // Handle左下
            _handles[LEFT, BOTTOM].Position = new Point(left, bottom);
            // Handle左中
            _handles[LEFT, MIDDLE].Position = new Point(left, center_y);
            // Handle中中
            _handles[CENTER, MIDDLE].Position = new Point(center_x, center_y);

            // The handles have just been moved in place, so the rotate handle is repositioned from
            // their new coordinates.
            UpdateRotateHandlePos();
        }

        /// <summary>
        /// RectTrackerの大きさを求める。
        /// </summary>
        /// <returns></returns>
        public Size RectTrackerSize()
        {
            // Y grows upward, so height is top minus bottom. Example: left-top (10, 50) and
            // right-bottom (40, 20) give 30 × 30. The corner cells must have been filled by
            // MakeHandles.
            var width = _handles[RIGHT, BOTTOM].Position.X - _handles[LEFT, TOP].Position.X;
            var height = _handles[LEFT, TOP].Position.Y - _handles[RIGHT, BOTTOM].Position.Y;
            return new Size(width, height);
        }

        private static Handle[,] CreateNewHandles()
        {
            // A 3×3 array whose cells are all null. The field initializer uses it so the grid
            // exists before MakeHandles fills it.
            return new Handle[3, 3];
        }

        /// <summary>
        /// Aspect lock used by ExtendObject: LockXRate copies the Y factor to X, LockYRate copies X
        /// to Y, LockXYRate uses the larger for both, and LockNone scales each axis on its own.
        /// </summary>
        protected enum Rate
        {
            LockXRate,
            LockYRate,
            LockXYRate,
            LockNone
        }

        protected void SetHitMarginToCornerHandles()
        {
            var TrackPointHandles = new Handle[] { LeftTopHandle, LeftBottomHandle, RightTopHandle, RightBottomHandle };
            foreach (var th in TrackPointHandles)
            {
                // Only the four corners get a DrawingMargin of 16, while edge and center handles
                // keep theirs. All four corner cells must exist, so MakeHandles has to come first.
                th.DrawingMargin = 16;
            }
        }



        #endregion

        #endregion
    }
}
