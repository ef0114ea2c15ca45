/*
 * Base for interactive trackers that wrap one marking item, either an object group or a marking
 * object, and hold its handles, snap points, angle and a handling flag. CreateTracker picks the
 * concrete subclass from the data type. CreateTrackerArea re-reads the angle, clears the handles
 * and lets the subclass rebuild handles and snap points. An edit runs StartTransform, then
 * Transform one or more times (each call sets the handling flag and calls TransformCore), then
 * EndTransform, which takes MakeUpdateData's result, clears the flag and rebuilds the area; Move,
 * Rotate and SetAngle also set the flag. The conversion helpers move points between local (LCS),
 * tracker (TCS) and world (WCS) coordinates by the group position and angle, and the transParam
 * overload chains further offsets, mirroring and system scaling. Subscribed events mark the area
 * stale when a "Vector" property changes, then rebuild it on the next vector-completed
 * notification or on an object-collection change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using LmCore.MarkingData;
using LmCore.Utility;
using ItemBase = LmCore.MarkingData.ItemBase;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// トラッカの基底クラスを表します。
    /// </summary>
    public abstract class TrackerBase
    {
        /// <summary>
        /// 次にトラッカの領域を作り直す必要があるかどうかを示す値を取得または設定します。
        /// </summary>
        protected bool NeedsRecreateTrackerArea { get; set; } = true;

        /// <summary>
        /// トラッカの種類を表します。
        /// </summary>
        private TrackerType _trackerType;

        /// <summary>
        /// このトラッカが関連づいたオブジェクト。
        /// </summary>
        private readonly ItemBase _relatedMarkData;

        /// <summary>
        /// ハンドルロジックでの押下されているハンドルを表します。
        /// </summary>
        private Handle _selectedHandle;

        /// <summary>
        /// ハンドルの押下直前の最終位置を表します。
        /// </summary>
        private Point _prevHandlePoint;

        /// <summary>
        /// 現在のスナップポイント。
        /// </summary>
        private List<Point> _snapPoints;

        /// <summary>
        /// 元のスナップポイント。0位置調整で使用。
        /// </summary>
        private List<Point> _baseSnapPoints;

        /// <summary>
        /// 元のスナップポイント。
        /// </summary>
        private List<Point> _snapCheckPoints;

        /// <summary>
        /// 編集中であるかどうか。
        /// </summary>
        private bool _isHandling;

        /// <summary>
        /// トラッカが 描画回転 できるかどうか。
        /// </summary>
        private bool _isRotatable;

        /// <summary>
        /// トラッカの回転角度を取得します。
        /// </summary>
        private double _angle;

        /// <summary>
        /// トラッカの元の回転角度を取得します。
        /// </summary>
        private double _baseAngle;

        /// <summary>
        /// トラッカの回転中心座標を取得します。
        /// </summary>
        private Point _rotateCenter;

        /// <summary>
        /// トラッカの元の回転中心座標を取得します。
        /// </summary>
        private Point _baseRotateCenter;

        /// <summary>
        /// ハンドルコレクション。
        /// </summary>
        private List<Handle> _handleList = new List<Handle>();

        /// <summary>
        /// 新しくインスタンスを初期化します。
        /// </summary>
        /// <param name="data">表す対象オブジェクトを指定します。</param>
        public TrackerBase(ItemBase data)
        {
            // The data may be null; SubscribeEvents, UnsubscribeEvents and CreateTrackerArea then
            // do nothing.
            this._relatedMarkData = data;
        }

        /// <summary>
        /// このトラッカが関連づいたオブジェクトを取得します。
        /// </summary>
        public ItemBase RelatedMarkData => this._relatedMarkData;

        /// <summary>
        /// トラッカの種類を取得します。
        /// </summary>
        public TrackerType Type
        {
            get => this._trackerType;
            // The setter is protected because subclass constructors choose the tracker type.
            protected set => this._trackerType = value;
        }

        /// <summary>
        /// トラッカの回転角度を取得します。
        /// </summary>
        public double Angle
        {
            get => this._angle;
            // Holds radians: TakeMarkingDataAngle converts the integer data angle with MdegToRad,
            // and Rotate adds its differences to this value.
            protected set => this._angle = value;
        }

        /// <summary>
        /// トラッカの元の回転角度を取得します。
        /// </summary>
        public double BaseAngle
        {
            get => this._baseAngle;
            // Rotate and SetAngle change only Angle, so BaseAngle keeps the value read at the last
            // CreateTrackerArea.
            protected set => this._baseAngle = value;
        }

        /// <summary>
        /// トラッカの回転中心座標を取得します。
        /// </summary>
        public virtual Point RotateCenter
        {
            get => this._rotateCenter;
            // Move on a group tracker sets this to BaseRotateCenter plus the drag offset, so
            // repeated moves do not add up.
            protected set => this._rotateCenter = value;
        }

        /// <summary>
        /// トラッカの元の回転中心座標を取得します。
        /// </summary>
        public virtual Point BaseRotateCenter
        {
            get => this._baseRotateCenter;
            // Acts as the fixed reference from which Move computes RotateCenter.
            protected set => this._baseRotateCenter = value;
        }

        /// <summary>
        /// このトラッカがオブジェクトグループ用のトラッカであるかどうか取得します。
        /// </summary>
        /// <remarks>
        /// オブジェクトグループ用のトラッカである場合は true、そうでない場合は false。
        /// </remarks>
        public bool IsObjectGroupTracker => this.RelatedMarkData is ObjectGroup;

        /// <summary>
        /// このトラッカがオブジェクト用のトラッカであるかどうか取得します。
        /// </summary>
        /// <remarks>
        /// オブジェクト用のトラッカである場合は true、そうでない場合は false。
        /// </remarks>
        public bool IsObjectTracker => this.RelatedMarkData is MarkingObjectBase;

        /// <summary>
        /// トラッカが、描画回転 できるかどうか取得します。
        /// </summary>
        /// <remarks>
        /// トラッカが 描画回転 できる場合は true 、できない場合は false。
        /// </remarks>
        public bool IsRotatable
        {
            get => this._isRotatable;
            protected set => this._isRotatable = value;
        }

        /// <summary>
        /// スナップ対象の座標を管理する
        /// ※最初の５点は1点以上が一致する必要がある
        /// </summary>
        internal List<Point> SnapCheckPoints
        {
            get => _snapCheckPoints;
            // Filled by InitSnapPoints with its own copy of the list, so moving the current snap
            // points leaves these positions unchanged.
            private set => _snapCheckPoints = value;
        }

        /// <summary>
        /// スナップ対象の座標を管理する
        /// ※最初の５点は1点以上が一致する必要がある
        /// </summary>
        internal List<Point> BaseSnapPoints
        {
            get => _baseSnapPoints;
            // Also a separate copy made in InitSnapPoints; MoveSnapPoints always offsets from
            // these positions rather than from the current ones.
            private set => _baseSnapPoints = value;
        }


        /// <summary>
        /// ハンドルコレクションを取得します。
        /// </summary>
        internal List<Handle> HandleList
        {
            get => _handleList;
            // The list can be replaced or set to null; ClearHandleList and HandleListResolved
            // tolerate null, while FindHandle and Move iterate it directly.
            set => _handleList = value;
        }

        /// <summary>
        /// ハンドルコレクションを取得します。
        /// </summary>
        protected IEnumerable<Handle> HandleListResolved => _handleList ?? Enumerable.Empty<Handle>();

        /// <summary>
        /// このトラッカが現在ハンドリング中であるかどうかを表す値を取得する。
        /// </summary>
        internal bool IsHandling => this._isHandling;

        /// <summary>
        /// ハンドルロジックでの押下されているハンドルを表します。
        /// </summary>
        protected internal Handle SelectedHandle
        {
            get => this._selectedHandle;
            protected set => this._selectedHandle = value;
        }

        /// <summary>
        /// ハンドルの押下直前の最終位置を表します。
        /// </summary>
        protected Point PrevHandlePoint => this._prevHandlePoint;

        /// <summary>
        /// 移動量を取得または設定します。
        /// </summary>
        internal Point MovingDistance { get; set; }

        /// <summary>
        /// トラッカの領域を作ります。
        /// </summary>
        /// <returns>作成に成功した場合は true 、失敗した場合は false 。</returns>
        protected abstract bool TryCreateTrackerArea();

        /// <summary>
        /// 指定された絶対座標(WCS)のマウス位置にこのトラッカが存在するかどうかを検出し、結果を返します。
        /// </summary>
        /// <param name="wcsMouse">マウス位置の絶対座標(WCS)を指定します。</param>
        /// <param name="umPerPx">ピクセルをマイクロメートルに変換する比を指定します。</param>
        /// <returns>存在する場合は true、存在しない場合は false。</returns>
        internal abstract bool IsHit(Point wcsMouse, double umPerPx);

        /// <summary>
        /// 外接矩形判定の矩形候補を返します。
        /// </summary>
        /// <param name="funcTcsToWcs">TCS座標からWCS座標への変換メソッド。</param>
        /// <param name="isInvertX">X軸が反転しているか。</param>
        /// <param name="isInvertY">Y軸が反転しているか。</param>
        internal abstract IEnumerable<Point> GetMinimumBoundingRectangleCandidates(
            Func<Point, Point> funcTcsToWcs,
            bool isInvertX, bool isInvertY);

        /// <summary>
        /// オブジェクトグループの中心点原点の指定 絶対座標(WCS)をワークの 相対座標(LCS) に変換し取得します。
        /// </summary>
        /// <param name="objectGroup">この変換に使うオブジェクトグループを指定します。</param>
        /// <param name="wcs">変換、取得する 絶対座標(WCS) を指定する。</param>
        /// <returns>
        /// 指定された オブジェクトグループ の 中心点原点の 絶対座標(WCS) を
        /// ワークの 相対座標(LCS) に変換し取得した座標を返します。</returns>
        public static Point WcsToLocalCoord(ObjectGroup objectGroup, Point wcs)
        {
            // The point is first shifted so the group position becomes the origin, then rotated by
            // the negated AngleZ. For example, with the group at (100,50) and AngleZ 0, WCS
            // (130,70) becomes (30,20).
            LogWriter.Write(TraceEventType.Information);

            // LCS原点位置にオフセットする
            Point core = new Point(wcs.X - objectGroup.PositionX, wcs.Y - objectGroup.PositionY);

            // 原点位置を中心にオブジェクトグループ角度分回転させる
            return GeometryHelper.RotatePoint(core, GeometryHelper.MdegToRad(-objectGroup.AngleZ));
        }

        /// <summary>
        /// オブジェクトグループのの中心座標を基点とした ワークの 相対座標(LCS) の指定 座標を 絶対座標(WCS) に変換し取得します。
        /// </summary>
        /// <param name="objectGroup">この変換に使うオブジェクトグループを指定します。</param>
        /// <param name="lcs">変換、取得する ワークの 相対座標(LCS) を指定する。</param>
        /// <returns> 指定された オブジェクトグループ の中心点の ワークの 相対座標(LCS) を
        /// 絶対座標(WCS) に変換し取得した座標を返します。</returns>
        public static Point LcsToWorldCoord(ObjectGroup objectGroup, Point lcs)
        {
            LogWriter.Write(TraceEventType.Information);

            // This is the inverse of WcsToLocalCoord, with the steps in the opposite order: rotate
            // about the origin by +AngleZ, then translate by the group position. Translating first
            // would also swing the group position around the origin.
            Point core = lcs;

            // オブジェクトグループの中心点をオブジェクトグループ角度分回転させる
            core = GeometryHelper.RotatePoint(core, GeometryHelper.MdegToRad(objectGroup.AngleZ));

            // LCSの原点をオブジェクトグループの位置分移動させる
            core = GeometryHelper.MovePoint(core, objectGroup.PositionX, objectGroup.PositionY);

            // With AngleZ 0 and the group at (100,50), LCS (30,20) returns (130,70), undoing the
            // WcsToLocalCoord example.
            return core;
        }

        #region ベクトル生成時またはマーキングデータの変更時の再生成
        /// <summary>
        /// イベントの登録を行います。
        /// </summary>
        public void SubscribeEvents()
        {
            // Without data there is nothing to watch, and no handlers are attached.
            if (null != this._relatedMarkData)
            {
                // ベクトル生成イベント
                CommonFeatures.MarkingDataManager.MakeVectorCompleted += this.OnMakeVectorCompleted;

                // プロパティ変更イベント
                this._relatedMarkData.PropertyChanged += this.OnPropertyChanged;

                // コレクション変更イベント
                this._relatedMarkData.CollectionChanged += this.OnCollectionChanged;
            }
        }

        /// <summary>
        /// イベントの登録を解除を行います。
        /// </summary>
        public void UnsubscribeEvents()
        {
            // Removing a handler that was never added has no effect, so calling this without a
            // prior SubscribeEvents does no harm.
            if (null != this._relatedMarkData)
            {
                // ベクトル生成イベント
                CommonFeatures.MarkingDataManager.MakeVectorCompleted -= this.OnMakeVectorCompleted;

                // プロパティ変更イベント
                this._relatedMarkData.PropertyChanged -= this.OnPropertyChanged;

                // コレクション変更イベント
                this._relatedMarkData.CollectionChanged -= this.OnCollectionChanged;
            }
        }
        #endregion ベクトル生成時またはマーキングデータの変更時の再生成

        /// <summary>
        /// 指定のハンドルをリサイズするのに使うカーソルを取得します。
        /// </summary>
        /// <param name="handle">カーソルを取得するハンドルを指定します。</param>
        /// <returns>指定よハンドルをリサイズするのに使うカーソルを返します。</returns>
        public virtual Cursor GetResizeInputCursor(Handle handle)
        {
            LogWriter.Write(TraceEventType.Information);

            // Every handle gets the diagonal resize cursor here; subclasses override this to give
            // cursors per handle.
            return Cursors.SizeNWSE;
        }

        /// <summary>
        /// マーキングデータからトラッカを生成して返します。
        /// </summary>
        /// <param name="markingData">トラッカを作るのに使うマーキングデータを指定します。</param>
        /// <returns>マーキングデータから生成したトラッカを返します。</returns>
        /// <exception cref="ArgumentException">指定のマーキングデータの型からトラッカを生成できなかった場合。</exception>
        internal static TrackerBase CreateTracker(MarkingDataBase markingData)
        {
            //// オブジェクトグループ
            if (markingData is ObjectGroup markObjectGroup)
            {
                // Object groups are tested before marking objects, so a group is never routed into
                // the object switch below.
                return new ObjectGroupTracker(markObjectGroup);
            }

            //// オブジェクト
            if (markingData is MarkingObjectBase markObject)
            {
                // If the type tag matches a case but the object is not of the expected class, the
                // case breaks and the call ends at the ArgumentException after the switch.
                switch (markObject.ObjectType)
                {
                    // ロゴ
                    case MarkingObjectType.LOGO:
                        if (markObject is LogoObject markLogo)
                        {
                            return new LogoTracker(markLogo);
                        }

                        break;

                    // 図形
                    case MarkingObjectType.FIGURE:
                        if (markObject is Figure markFigure)
                        {
                            return CreateNewFigureTracker(markFigure);
                        }

                        break;

                    // ベクトルテキスト、シェイプテキスト
                    case MarkingObjectType.TEXT:
                    case MarkingObjectType.ShapeText:
                        if (markObject is ItemBase itemBase)
                        {
                            return new TextTracker(itemBase);
                        }

                        break;

                    // バーコードどっと
                    case MarkingObjectType.DotCode:
                        if (markObject is BarcodeObject barcordObj)
                        {
                            return new BarcodeTracker(barcordObj);
                        }

                        break;

                    // ビットマップ
                    case MarkingObjectType.Bitmap:
                        // Bitmaps get no tracker, so callers of CreateTracker must accept null as
                        // well as an exception.
                        return null;

                    // TrueTypeText
                    case MarkingObjectType.TRUETYPE:
                        if (markObject is TrueTypeObject trueTypeObj)
                        {
                            return new TrueTypeTracker(trueTypeObj);
                        }

                        break;
                    // ポイント照射
                    case MarkingObjectType.POINTRAD:
                        if (markObject is PointRadiationObject pointObj)
                        {
                            return new PointRadTracker(pointObj);
                        }

                        break;

                    // 変形シェイプテキスト
                    case MarkingObjectType.CUSTOM_SHAPE:
                        if (markObject is CustomShapeObject customShapeObj)
                        {
                            return new CustomShapeTracker(customShapeObj);
                        }

                        break;

                    default:
                        // An object type that no case handles is rejected at once.
                        throw new ArgumentException();
                }
            }

            // Reached when the data is neither a group nor a marking object, or when a case's type
            // test failed.
            throw new ArgumentException();
        }

        /// <summary>
        /// トラッカの領域を作ります。
        /// </summary>
        internal void CreateTrackerArea()
        {
            // With no related data the existing handles and angles are left as they are.
            if (null == this._relatedMarkData)
            {
                return;
            }

            // The angle is refreshed and the handle list emptied first, so TryCreateTrackerArea
            // appends to an empty list; StraightLineTracker depends on its handles being at
            // positions 0 and 1.
            this.TakeMarkingDataAngle();
            this.ClearHandleList();

            if (!this.TryCreateTrackerArea())
            {
                // Clearing again drops any handles a subclass added before it failed, so a failed
                // build leaves no handles and both angles at 0.
                this.ClearHandleList();
                BaseAngle = Angle = 0;
            }
        }

        /// <summary>
        /// MarkingDataの角度を取得します。
        /// </summary>
        protected void TakeMarkingDataAngle()
        {
            // When the data is neither a group nor an object, Angle and BaseAngle keep their
            // previous values.
            if (this.TryGetMarkingDataAngle(out int angle))
            {
                BaseAngle = Angle = GeometryHelper.MdegToRad(angle);
            }
        }

        /// <summary>
        /// ハンドルリストをクリアします。
        /// </summary>
        protected void ClearHandleList()
        {
            // Null-conditional, because HandleList can be set to null through its setter.
            this.HandleList?.Clear();
        }

        /// <summary>
        /// RelatedMarkData から角度を取得します。
        /// </summary>
        /// <param name="angle">角度。</param>
        /// <returns>取得に成功した場合は true 、失敗した場合は false 。</returns>
        private bool TryGetMarkingDataAngle(out int angle)
        {
            // オブジェクトグループ
            if (this.RelatedMarkData is ObjectGroup objectGroup)
            {
                // Groups report AngleZ and objects report Angle; both are integers that the caller
                // converts with MdegToRad.
                angle = objectGroup.AngleZ;
                return true;
            }

            // オブジェクト
            if (this.RelatedMarkData is MarkingObjectBase markingObject)
            {
                angle = markingObject.Angle;
                return true;
            }

            angle = 0;
            return false;
        }

        /// <summary>
        /// 指定された 絶対座標(WCS) の 左上座標 と 右下座標 で形成される 矩形と このトラッカが衝突しているかどうかを検出します。
        /// </summary>
        /// <param name="wcsLeftTop">検出の矩形の左上座標を指定します。</param>
        /// <param name="wcsRightBottom">検出の矩形の右下座標を指定します。</param>
        /// <param name="transParam">座標変換に用いるパラメータセット。</param>
        /// <returns>このトラッカの表す オブジェクト が 指定された左上座標と右下座標で表される 矩形に衝突する場合 true 、衝突しない場合は false 。</returns>
        internal bool IsHit(Point wcsLeftTop, Point wcsRightBottom, CoordinateTransformParameter transParam)
        {
            // The subclass yields its outline points, and each is converted to WCS with the
            // transParam overload so offsets and mirroring are included.
            var ptsBounds = GetMinimumBoundingRectangleCandidates(
                tcsPoint => TcsToWorldCoord(tcsPoint, transParam),
                transParam.IsInvertX, transParam.IsInvertY).ToArray();

            // A tracker with no candidate points, such as a line without a vector, can never be
            // selected by a rectangle.
            if (!ptsBounds.Any())
            {
                return false;
            }

            int minX = ptsBounds.Min(p => p.X);
            int maxX = ptsBounds.Max(p => p.X);
            int minY = ptsBounds.Min(p => p.Y);
            int maxY = ptsBounds.Max(p => p.Y);

            // Y grows upward here: the left-top corner takes the largest Y and the right-bottom
            // the smallest, which matches RectContains. With candidates (10,5) and (30,25), this
            // gives left-top (10,25) and right-bottom (30,5).
            Point ptBoundsLT = new Point(minX, maxY);
            Point ptBoundsRB = new Point(maxX, minY);

            // Both box corners must lie inside the selection, so only full enclosure counts as a
            // hit, not overlap. For the box above, a selection from (0,40) to (50,0) gives true,
            // and one ending at (20,0) gives false because (30,5) lies outside.
            return RectContains(wcsLeftTop, wcsRightBottom, ptBoundsLT) &&
                        RectContains(wcsLeftTop, wcsRightBottom, ptBoundsRB);
        }

        /// <summary>
        /// 指定されたマウスの WCS位置に存在するハンドル線分を検出し、内部に保持し返します。
        /// </summary>
        /// <param name="wcsMouse">マウスの WCS位置を指定します。</param>
        /// <param name="umPerPx">ピクセルをマイクロメートルに変換する比を指定します。</param>
        /// <returns>指定されたマウスの WCS位置に存在する頂点を返す。存在しない場合は null 。</returns>
        internal virtual Handle FindHandle(Point wcsMouse, double umPerPx)
        {
            // Handle positions are kept in tracker coordinates, so the mouse is converted before
            // each handle tests itself.
            var tcsMouse = this.WcsToTrackerCoord(wcsMouse);

            // Handles are checked in list order and the first usable hit wins; Rotate, Outline and
            // None handles are passed over even when hit, so the search continues past them.
            foreach (var handle in _handleList)
            {
                if (handle.SelectHandle(tcsMouse, umPerPx))
                {
                    if (handle.Type != HandleType.Rotate &&
                        handle.Type != HandleType.Outline &&
                        handle.Type != HandleType.None)
                    {
                        return handle;
                    }
                }
            }
            // Null means no resizable handle lies under the mouse.
            return null;
        }

        /// <summary>
        /// 指定された移動量でこのトラッカを移動させます。
        /// </summary>
        /// <param name="wcsDiffX">絶対座標(WCS) における X座標の移動量を指定します。</param>
        /// <param name="wcsDiffY">絶対座標(WCS) における Y座標の移動量を指定します。</param>
        internal virtual void Move(int wcsDiffX, int wcsDiffY)
        {
            // Positions are always computed from BasePosition, so the offset is the total since
            // the drag began, not a step. Group trackers translate directly and move RotateCenter
            // by the same amount.
            if (this.IsObjectGroupTracker)
            {
                foreach (Handle handle in this.HandleList)
                {
                    handle.Position = GeometryHelper.MovePoint(handle.BasePosition, wcsDiffX, wcsDiffY);
                }

                this.RotateCenter = new Point(this.BaseRotateCenter.X + wcsDiffX, this.BaseRotateCenter.Y + wcsDiffY);
            }
            else if (this.IsObjectTracker)
            {
                // 図形がオブジェクトグループ内に含まれているため、グループの位置と角度の違いを補正する。
                if (this.RelatedMarkData is MarkingObjectBase markObject)
                {
                    foreach (var handle in this.HandleList)
                    {
                        var pos = handle.BasePosition;

                        // The base position is rotated into world orientation about the group
                        // position, shifted by the world offset, then rotated back. The offset is
                        // thus applied in world directions but stored in tracker orientation; with
                        // a group angle of 0 this is a plain translation.
                        var pos1 = GeometryHelper.RotatePoint(pos, markObject.ObjectGroupPos, GeometryHelper.MdegToRad(markObject.ObjectGroupAngle));
                        var pos2 = GeometryHelper.MovePoint(pos1, wcsDiffX, wcsDiffY);
                        var pos3 = GeometryHelper.RotatePoint(pos2, markObject.ObjectGroupPos, GeometryHelper.MdegToRad(-markObject.ObjectGroupAngle));
                        handle.Position = pos3;
                    }
                }
            }
            // Snap points are also offset from their base copies, so they stay in step with the
            // handles.
            this.MoveSnapPoints(wcsDiffX, wcsDiffY);

            // Setting the handling flag makes a later EndTransform produce update data.
            this.StartHandlingObject();

            // A hook for subclasses after handles and snap points have been moved.
            OnMoving();
        }

        /// <summary>
        /// 指定された角度分角度を加算します。
        /// </summary>
        /// <param name="angleDiff">角度を指定します。</param>
        internal virtual void Rotate(double angleDiff)
        {
            // The difference adds to the current Angle, while SetAngle replaces it; both mark the
            // tracker as handling.
            Angle += angleDiff;

            StartHandlingObject();
        }

        /// <summary>
        /// 指定された角度で角度をセットします。
        /// </summary>
        /// <param name="angle">角度を指定します。</param>
        internal virtual void SetAngle(double angle)
        {
            Angle = angle;

            StartHandlingObject();
        }

        /// <summary>
        /// ハンドルの編集を開始します。
        /// </summary>
        /// <param name="selectedHandle">ハンドルを指定します。</param>
        internal virtual void StartTransform(Handle selectedHandle)
        {
            // The handle must not be null, because its Position is read immediately; the position
            // recorded here becomes PrevHandlePoint.
            this._selectedHandle = selectedHandle;
            this._prevHandlePoint = selectedHandle.Position;
        }

        /// <summary>
        /// このトラッカの表す オブジェクト を指定された移動差分で移動変形させます。
        /// </summary>
        /// <param name="wcsMouse">マウス移動量の 絶対座標(WCS) を指定します。</param>
        /// <param name="lockAspectRatio">オブジェクトのアスペクト比をロックするかどうかを指定します。ロックする場合は true 。</param>
        internal void Transform(Point wcsMouse, bool lockAspectRatio)
        {
            // The flag is set before TransformCore runs, so EndTransform builds data even if the
            // override changes nothing.
            this.StartHandlingObject();

            this.TransformCore(wcsMouse, lockAspectRatio);
        }

        /// <summary>
        /// このトラッカの表す オブジェクト を指定された移動差分で移動変形させます。
        /// </summary>
        /// <param name="wcsMouse">マウス移動量の 絶対座標(WCS) を指定します。</param>
        /// <param name="lockAspectRatio">オブジェクトのアスペクト比をロックするかどうかを指定します。ロックする場合は true 。</param>
        protected virtual void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
        }

        /// <summary>
        /// 指定された変形方法を元に、このトラッカの表す オブジェクト を変形する制御を終了します。
        /// </summary>
        /// <returns>更新用の マーキングデータ 。ハンドリング中でなかった場合は null 。</returns>
        internal MarkingDataBase EndTransform()
        {
            // MakeUpdateData has to run before CreateTrackerArea, because the rebuild recreates
            // the handles from the data as it is and would discard the dragged positions.
            if (this._isHandling)
            {
                MarkingDataBase data = this.MakeUpdateData();

                this.EndHandlingObject();

                this.CreateTrackerArea();

                return data;
            }

            // Null when no Move, Rotate, SetAngle or Transform happened since the last end.
            return null;
        }

        /// <summary>
        /// オブジェクトのハンドルを内部的に解除します。
        /// </summary>
        internal void EndHandlingObject()
        {
            // Can be called on its own to drop an edit without building update data.
            this._isHandling = false;
        }

        /// <summary>
        /// 指定された左上座標と右下座標で形成される矩形が指定された オブジェクト を含んだ座標であるかどうかを確認し、また結果を返します。
        /// </summary>
        /// <param name="leftTop">形成する矩形の左上座標を指定します。</param>
        /// <param name="rightBottom">形成する矩形の右下座標を指定します。</param>
        /// <param name="point">左上座標と右下座標で形成される矩形に含まれているかどうかを確認する オブジェクト を指定します (マウス の確認位置座標など) 。</param>
        /// <returns>左上座標と右下座標で形成される矩形が指定された オブジェクト を含んだ座標である場合は true 、それ以外は false 。</returns>
        protected static bool RectContains(Point leftTop, Point rightBottom, Point point)
        {
            // Bounds are inclusive and Y grows upward. With left-top (0,10) and right-bottom
            // (10,0), the point (10,0) counts as inside.
            if (leftTop.X <= point.X && point.X <= rightBottom.X && rightBottom.Y <= point.Y && point.Y <= leftTop.Y)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 現在の状態から更新用の マーキングデータ を作って返します。
        /// </summary>
        /// <returns>現在の状態が反映された マーキングデータ を返します。</returns>
        protected virtual MarkingDataBase MakeUpdateData()
        {
            // A subclass that does not override this makes EndTransform return null even after an
            // edit.
            return null;
        }

        /// <summary>
        /// トラッカが移動された時の処理。
        /// </summary>
        protected virtual void OnMoving()
        {
        }

        /// <summary>
        /// オブジェクトグループの特例処理
        /// </summary>
        protected void ObjectGroupEffect()
        {
            // Each handle is shifted by the group position; nothing records that the shift was
            // applied, so calling this twice shifts the handles twice.
            MarkingObjectBase obj = this._relatedMarkData as MarkingObjectBase;
            if (obj != null)
            {
                foreach (Handle handle in HandleList)
                {
                    if (this._relatedMarkData is MarkingObjectBase)
                    {

                        handle.Position = new Point(handle.Position.X + obj.ObjectGroupPos.X, handle.Position.Y + obj.ObjectGroupPos.Y);
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたLCS（オブジェクトグループに対する相対座標）を絶対座標 (WCS)に変換します。
        /// </summary>
        /// <param name="lcs">変換する絶対座標(WCS)を指定します。</param>
        /// <returns>指定された LCS を PCS にした絶対座標(WCS)を返します。</returns>
        protected virtual Point LcsToTrackerCoord(Point lcs)
        {
            // For a group tracker, LCS and TCS coincide and the point passes through unchanged.
            if (IsObjectGroupTracker)
            {
                return new Point(lcs.X, lcs.Y);
            }

            if (IsObjectTracker)
            {
                MarkingObjectBase markObject = this.RelatedMarkData as MarkingObjectBase;
                if (null != markObject)
                {
                    // An object's LCS is relative to its group, so the group position is added;
                    // for example, (5,5) with the group at (100,200) gives (105,205).
                    int x = lcs.X + markObject.ObjectGroupPos.X;
                    int y = lcs.Y + markObject.ObjectGroupPos.Y;
                    return new Point(x, y);
                }
            }

            // Thrown when the related data is neither a group nor a marking object, including when
            // it is null.
            throw new Exception();
        }

        /// <summary>
        /// 指定されたLCS（オブジェクトグループに対する相対座標）を絶対座標 (WCS)に変換します。
        /// </summary>
        /// <param name="lcsX">変換する絶対座標(WCS)を指定します。</param>
        /// <param name="lcsY">変換する絶対座標(WCS)を指定します。</param>
        /// <returns>指定された LCS を PCS にした絶対座標(WCS)を返します。</returns>
        protected Point LcsToTrackerCoord(int lcsX, int lcsY)
        {
            return this.LcsToTrackerCoord(new Point(lcsX, lcsY));
        }

        /// <summary>
        /// 指定されたTCS（エッジ位置合わせ座標）を原点基準 LCS（正規化されたマーキングデータ座標）に変換します。
        /// </summary>
        /// <param name="tcs">変換する絶対座標(TCS)を指定します。</param>
        /// <returns>指定された TCS を オブジェクトグループ原点基準 LCS (相対座標) に変換した座標を返します。</returns>
        protected virtual Point TcsToLocalCoord(Point tcs)
        {
            if (this.IsObjectGroupTracker)
            {
                // Group trackers need no conversion, mirroring LcsToTrackerCoord.
                return tcs;
            }

            // オブジェクト用のトラッカの場合は PCS から LCS にする
            //   - マーキング領域における位置から
            //     マーキング図形の、ワークにおける位置に変換する
            if (this.IsObjectTracker)
            {
                MarkingObjectBase markObject = this.RelatedMarkData as MarkingObjectBase;
                if (null != markObject)
                {
                    // The inverse of LcsToTrackerCoord: (105,205) with the group at (100,200)
                    // returns (5,5).
                    return new Point
                    {
                        X = tcs.X - markObject.ObjectGroupPos.X,
                        Y = tcs.Y - markObject.ObjectGroupPos.Y
                    };
                }
            }

            throw new Exception();
        }

        /// <summary>
        /// 指定されたTCS（エッジ位置合わせ座標）を原点基準 LCS（正規化されたマーキングデータ座標）に変換します。
        /// </summary>
        /// <param name="tcsX">変換する絶対座標(TCS)を指定します。</param>
        /// <param name="tcsY">変換する絶対座標(TCS)を指定します。</param>
        /// <returns>指定された TCS を オブジェクトグループ原点基準 LCS (相対座標) に変換した座標を返します。</returns>
        protected Point TcsToLocalCoord(int tcsX, int tcsY)
        {
            return this.TcsToLocalCoord(new Point(tcsX, tcsY));
        }

        /// <summary>
        /// 指定されたWCS(絶対座標)を TCS(トラッカ座標)に変換します。
        /// </summary>
        /// <remarks>
        /// オブジェクトまたは オブジェクトグループ の絶対座標を、
        /// オブジェクトの位置調整用トラッカ絶対座標(TCS)に変換します。
        /// </remarks>
        /// <param name="wcs">変換する絶対座標(WCS)を指定します。</param>
        /// <returns>指定された WCS を TCS にした絶対座標(WCS)を返します。</returns>
        /// <exception cref="InvalidOperationException">トラッカが WCS を TCS に変換できないようなタイプだった場合。</exception>
        internal virtual Point WcsToTrackerCoord(Point wcs)
        {
            if (this.IsObjectTracker)
            {
                MarkingObjectBase markingObject = this.RelatedMarkData as MarkingObjectBase;
                if (markingObject != null)
                {
                    // The point is rotated about the group position by the negated group angle,
                    // which undoes TcsToWorldCoord; the second RotatePoint call uses angle 0.
                    int objGrpAngle = markingObject.ObjectGroupAngle * -1;
                    Point ptOgRotated = GeometryHelper.RotatePoint(wcs, markingObject.ObjectGroupPos, GeometryHelper.MdegToRad(objGrpAngle));
                    return GeometryHelper.RotatePoint(ptOgRotated, new Point(0, 0), 0);
                }
            }

            // This base version serves object trackers only; other trackers must override it or
            // get this exception.
            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }
        
        /// <summary>
        /// 指定された TCS (エッジ位置合わせ座標) を WCS に変換します。
        /// </summary>
        /// <param name="tcs">変換する TCS を指定します。</param>
        /// <param name="transParam">座標変換に用いるパラメータセット。</param>
        /// <returns>指定した座標を WCS に変換した値を返します。</returns>
        private Point TcsToWorldCoord(Point tcs, CoordinateTransformParameter transParam)
        {
            // Only object trackers with marking-object data are supported; any other tracker
            // reaching here is treated as unreachable.
            if (!this.IsObjectTracker || !(RelatedMarkData is MarkingObjectBase objectBase))
            {
                // マーキングデータ   : LCS
                // →オブジェクト      : LCS
                // →オブジェクトグループ: LCS
                // →エッジ位置合わせトラッカ座標 : TCS
                // →パイロットレーザー: PCS(※)
                // →ガルバノ         : GCS
                // →ワーク           : WCS
                // ※この処理はTCSとPCSを同一視して扱う。
                throw new UnreachableException("指定のトラッカはトラッカ座標を変換できません。");
            }

            // Three paths follow: 2D with the current offset handling, 2D with the former offset
            // handling, and 3D.
            if (!transParam.Is3DMode)
            {
                // In this branch the LcsGenOffset and LcsExtOffset angles are combined before
                // rotating, and the ext offset is added after mirroring; the else branch rotates
                // the ext offset by the gen angle and adds it before mirroring.
                if (!transParam.IsFormerOffsetSpecEnabled)
                {
                    // パイロットレーザーの位置
                    var pil = new Point(0, 0);

                    // ■注. ゲンオフセット・拡張オフセットは、一般的な座標系とは逆方向に回転している
                    //   角度分だけ回転させる。
                    //ｰｰｰｰｰｰ レーザー原点移動前の絶対座標系におけるX軸への射線の角度 ｰｰｰｰｰｰ
                    var totalAngle = transParam.LcsGenOffset.Angle + transParam.LcsExtOffset.Angle;
                    // The sign of the combined angle flips once per inverted axis, so inverting
                    // both axes restores it; for example, with only X inverted the angle becomes
                    // NormalizeMdegAngle of the negated value.
                    var normAngle = TrackerBase.NormalizeAngle(totalAngle, transParam);

                    //ｰｰｰｰｰｰ 計算 ｰｰｰｰｰｰ
                    // (1)原点でまず回転する。
                    var p1 = TrackerBase.RotatePointByMdeg(tcs, pil, normAngle);
                    // (2)オブジェクトグループの左下座標を、原点のまま回転させた位置	
                    var p2 = TrackerBase.RotatePointByMdeg(objectBase.ObjectGroupPos, pil, normAngle);
                    // (3)LCSの、グループ左下を原点とした位置に、実際のオブジェクトグループを回転(グループ角度分)を加える
                    var p3 = TrackerBase.RotatePointByMdeg(p1, p2, objectBase.ObjectGroupAngle);
                    // (4)さらに、オブジェクトグループの基点座標 + オブジェクト位置で回転基準点を計算。
                    //    オブジェクト座標を中心として、オブジェクト角度分回転させる。
                    var p4 = (this.IsRotatable) ?
                        TrackerBase.RotatePointByObj(p3, objectBase, p2, objectBase.ObjectGroupAngle + normAngle) : p3;

                    // (5)X, Y反転
                    var p5 = TrackerBase.ApplyMirror(p4, transParam);

                    // (6)アライメントオフセット追加
                    var p6 = TrackerBase.MovePoint(p5, transParam.LcsExtOffset);

                    // (7)ゲンオフセット追加
                    var p7 = TrackerBase.MovePoint(p6, transParam.LcsGenOffset);

                    // (8)システムオフセットの影響を反映
                    var newPt = TrackerBase.ApplySysOffset(p7, pil, transParam);

                    // The result has passed through rotation, group and object rotation,
                    // mirroring, both offsets and, when enabled, the system offset.
                    return newPt;
                }
                else
                {
                    // パイロットレーザーの位置
                    var pil = new Point(0, 0);

                    //ｰｰｰｰｰｰ レーザー原点移動前の絶対座標系におけるX軸への射線の角度 ｰｰｰｰｰｰ
                    var normAngle = TrackerBase.NormalizeAngle(transParam.LcsGenOffset.Angle, transParam);

                    // ■注. ゲンオフセット・拡張オフセットは、一般的な座標系とは逆方向に回転している
                    //   角度分だけ回転させる。
                    var extPt = TrackerBase.RotatePointByMdeg(new Point(transParam.LcsExtOffset.X, transParam.LcsExtOffset.Y), pil, normAngle);

                    // Only the LcsGenOffset angle passes through NormalizeAngle; the LcsExtOffset
                    // angle is added as it is.
                    var totalAngle = normAngle + transParam.LcsExtOffset.Angle;

                    // (1)原点でまず回転する。
                    var p1 = TrackerBase.RotatePointByMdeg(tcs, pil, totalAngle);
                    // (2)オブジェクトグループの左下座標を、原点のまま回転させた位置	
                    var p2 = TrackerBase.RotatePointByMdeg(objectBase.ObjectGroupPos, pil, totalAngle);
                    // (3)LCSの、グループ左下を原点とした位置に、実際のオブジェクトグループを回転(グループ角度分)を加える
                    var p3 = TrackerBase.RotatePointByMdeg(p1, p2, objectBase.ObjectGroupAngle);

                    // (4)さらに、オブジェクトグループの基点座標 + オブジェクト位置で回転基準点を計算。
                    //    オブジェクト座標を中心として、オブジェクト角度分回転させる。
                    var p4 = (this.IsRotatable) ?
                             TrackerBase.RotatePointByObj(p3, objectBase, p2, objectBase.ObjectGroupAngle + totalAngle) : p3;

                    // (5)EXTオフセット追加
                    var p5 = GeometryHelper.MovePoint(p4, extPt.X, extPt.Y);

                    // (6)X, Y反転
                    var p6 = TrackerBase.ApplyMirror(p5, transParam);

                    // (7)ゲンオフセット追加
                    var p7 = TrackerBase.MovePoint(p6, transParam.LcsGenOffset);

                    // (8)システムオフセットの影響を反映
                    return TrackerBase.ApplySysOffset(p7, pil, transParam);
                }
            }
            else
            {
                // ■3Dの場合はレーザ位置を移動させないため、オブジェクトグループの位置を中心に回転させる

                // (1)原点位置計算
                var core = objectBase.ObjectGroupPos;

                // (2)TCSをオブジェクトグループの原点のまま回転させた位置	
                var p1 = TrackerBase.RotatePointByMdeg(tcs, core, objectBase.ObjectGroupAngle);

                // (3)さらに、オブジェクトグループの基点座標 + オブジェクト位置で回転基準点を計算。
                //    オブジェクト座標を中心として、オブジェクト角度分回転させる。
                var p2 = (this.IsRotatable) ? TrackerBase.RotatePointByObj(p1, objectBase, core, objectBase.ObjectGroupAngle) : p1;

                // (4)X, Y反転
                var p3 = TrackerBase.ApplyMirror(p2, transParam);

                // In 3D there are no gen, ext or system offsets and no scaling; the point is only
                // rotated about the group position and mirrored.
                return p3;
            }
        }

        // トラッカ座標(TCS)にシステムオフセットを適用する。
        private static Point ApplySysOffset(Point p, Point origin, CoordinateTransformParameter parameter)
        {
            // When enabled, the steps run in order: scale, rotate about origin by the LcsSysOffset
            // angle, then shift by the LcsSysOffset position.
            if (parameter.IsApplySysOffset)
            {
                p = TrackerBase.ApplySysScale(p, parameter);
                p = TrackerBase.RotatePointByMdeg(p, origin, parameter.LcsSysOffset.Angle);
                p = TrackerBase.MovePoint(p, parameter.LcsSysOffset);
            }

            return p;
        }

        // レーザ位置を考慮して回転させる。（オブジェクトグループ、オブジェクト両方）
        private static Point RotatePointByObj(Point p, MarkingObjectBase obj, Point ogCenter, int rotateAngle)
        {
            // The object's pivot is its position relative to the group center, swung by
            // rotateAngle about that center; p is then rotated by the object's own Angle about the
            // pivot. For example, with center (100,100), object position (10,0) and rotateAngle 0,
            // the pivot is (110,100).
            var pos = GeometryHelper.MovePoint(ogCenter, obj.PositionX, obj.PositionY);
            var p1 = TrackerBase.RotatePointByMdeg(pos, ogCenter, rotateAngle);
            return TrackerBase.RotatePointByMdeg(p, p1, obj.Angle);
        }

        // ２点間を移動させる。
        private static Point MovePoint(Point p, Offset<int, int> offset)
        {
            // Adds the offset's X and Y; the offset's angle is not used here.
            return GeometryHelper.MovePoint(p, offset.X, offset.Y);
        }

        // 角度単位の等値での回転
        private static Point RotatePointByMdeg(Point p, Point center, int mdeg)
        {
            // Takes integer angles as stored in the data and converts them with MdegToRad before
            // rotating.
            return GeometryHelper.RotatePoint(p, center, GeometryHelper.MdegToRad(mdeg));
        }

        // X・Y軸反転を反映する。
        private static Point ApplyMirror(Point p, CoordinateTransformParameter parameter)
        {
            // Mirroring is about the origin: with only X inverted, (3,4) becomes (-3,4).
            var intX = parameter.IsInvertX ? -1 : 1;
            var intY = parameter.IsInvertY ? -1 : 1;
            return new Point(p.X * intX, p.Y * intY);
        }

        // スケール拡縮させる。
        private static Point ApplySysScale(Point p, CoordinateTransformParameter parameter)
        {
            double scaleX = parameter.SysScaleX;
            double scaleY = parameter.SysScaleY;
            // Rounding is away from zero, so 2.5 becomes 3 and -2.5 becomes -3; for example, X 5
            // at scale 0.5 gives 3.
            int x = (int)Math.Round(p.X * scaleX, 0, MidpointRounding.AwayFromZero);
            int y = (int)Math.Round(p.Y * scaleY, 0, MidpointRounding.AwayFromZero);
            return new Point(x, y);
        }

        /// <summary>
        /// 角度を正規化する。
        /// </summary>
        /// <param name="angle">現在の角度。</param>
        /// <param name="parameter">座標変換パラメータ。</param>
        /// <returns>正規化した角度。</returns>
        private static int NormalizeAngle(int angle, CoordinateTransformParameter parameter)
        {
            // オブジェクトの角度を回転させたくないので、反転位置に対応する逆回転の角度とする。

            if (parameter.IsInvertX)
            {
                // Each inverted axis negates the angle once; NormalizeMdegAngle is applied after
                // each negation.
                angle = GeometryHelper.NormalizeMdegAngle(angle * -1);
            }

            if (parameter.IsInvertY)
            {
                angle = GeometryHelper.NormalizeMdegAngle(angle * -1);
            }

            return angle;
        }

        /// <summary>
        /// 指定されたトラッカ座標(TCS)を絶対座標(WCS)に変換します。
        /// </summary>
        /// <param name="tcs">変換する絶対座標(WCS)を指定します。</param>
        /// <returns>指定された TCS を WCS にした絶対座標(WCS)を返します。</returns>
        /// <exception cref="InvalidOperationException">トラッカが TCS を WCS に変換できないようなタイプだった場合。</exception>
        internal virtual Point TcsToWorldCoord(Point tcs)
        {
            if (this.IsObjectTracker)
            {
                MarkingObjectBase markingObject = this.RelatedMarkData as MarkingObjectBase;
                if (markingObject != null)
                {
                    // This rotation uses angle 0; the group rotation on the next line does the
                    // conversion.
                    Point ptRotateReverseObj = GeometryHelper.RotatePoint(tcs, new Point(0, 0), 0);    //Obj原点で逆回転

                    var ogAngle = markingObject.ObjectGroupAngle;
                    // Rotating about the group position by +group angle reverses
                    // WcsToTrackerCoord; StraightLineTracker uses this for its snap points.
                    Point ptObjCoordRotated = GeometryHelper.RotatePoint(ptRotateReverseObj, markingObject.ObjectGroupPos, GeometryHelper.MdegToRad(ogAngle)); //OG中心で回転

                    return ptObjCoordRotated;
                }
            }

            throw new InvalidOperationException("指定のトラッカはトラッカ座標を変換できません。");
        }

        /// <summary>
        /// MakeVectorCompletedイベント を受け取ります。
        /// </summary>
        /// <param name="sender">イベントの送信元。</param>
        /// <param name="e">イベントの発生状況。</param>
        private void OnMakeVectorCompleted(object sender, EventArgs e)
        {
            // ベクトル生成処理が行われた自分が該当している可能性があるため、トラッカの領域を作り直す
            if (this.NeedsRecreateTrackerArea)
            {
                // The flag is cleared before the rebuild, so later vector-completed events do
                // nothing until a "Vector" change sets it again; it starts true, so the first such
                // event builds the area.
                this.NeedsRecreateTrackerArea = false;
                this.CreateTrackerArea();
            }
        }

        /// <summary>
        /// PropertyChanged イベント を受け取ります。
        /// </summary>
        /// <param name="sender">イベントの送信元。</param>
        /// <param name="e">イベントの発生状況。</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChangedInternal(sender, e);
        }

        /// <summary>
        /// マーキングデータのイベント受信処理。
        /// </summary>
        /// <param name="sender">イベントの送信元。</param>
        /// <param name="e">イベントの発生状況。</param>
        protected virtual void OnPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // The area is only marked stale when it is not already stale, the sender is marking
            // data with a parent, and the changed property is "Vector".
            if (sender is MarkingDataBase data && !this.NeedsRecreateTrackerArea && data.Parent != null)
            {
                if (e.PropertyName == "Vector")
                {
                    // The rebuild is deferred to OnMakeVectorCompleted, so it happens after the
                    // new vector exists rather than on each property change.
                    this.NeedsRecreateTrackerArea = true;
                }
            }
        }

        /// <summary>
        /// CollectionChanged イベント を受け取ります。
        /// </summary>
        /// <param name="sender">イベントの送信元。</param>
        /// <param name="e">イベントの発生状況。</param>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.OnCollectionChangedInternal(sender, e);
        }

        /// <summary>
        /// マーキングデータのイベント受信処理。
        /// </summary>
        /// <param name="sender">イベントの送信元。</param>
        /// <param name="e">イベントの発生状況。</param>
        protected virtual void OnCollectionChangedInternal(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (sender is ObjectGroup.MarkingObjectCollection)
            {
                // Changes to an object collection rebuild at once; collections of any other type
                // are ignored.
                this.CreateTrackerArea();
            }
        }

        /// <summary>
        /// オブジェクトをハンドリング中状態にします。
        /// </summary>
        protected void StartHandlingObject()
        {
            this._isHandling = true;
        }

        /// <summary>
        /// 図形マーキングデータからトラッカを生成して返します。
        /// </summary>
        /// <param name="figure">トラッカを作るのに使う図形マーキングデータを指定します。</param>
        /// <returns>図形マーキングデータから生成したトラッカを返します。</returns>
        private static TrackerBase CreateNewFigureTracker(Figure figure)
        {
            switch (figure.FigureObjectType)
            {
                case FigureType.STRAIGHT_LINE:
                    // The as-cast gives null if the figure's actual class does not match its type
                    // tag; the tracker then has no data and CreateTrackerArea does nothing.
                    return new StraightLineTracker(figure as StraightLineFigure);

                case FigureType.PointIrradiation:
                    return new PointIrradiationTracker(figure as PointIrradFigure);

                default:
                    // Figure types other than these two get no tracker.
                    throw new ArgumentException();
            }
        }

        #region ハンドル・領域に関する操作
        /// <summary>
        /// 指定のスナップ対象の頂点座標で、ハンドル・領域の頂点座標を初期化します。
        /// </summary>
        /// <param name="snapPoints">初期化する座標群を指定します。</param>
        protected virtual void InitSnapPoints(List<Point> snapPoints)
        {
            // The current list is the caller's own list, not a copy, so MoveSnapPoints writes into
            // it; the check and base lists are separate copies.
            _snapPoints = snapPoints;
            _snapCheckPoints = snapPoints.ToList();
            this.BaseSnapPoints = snapPoints.ToList();
        }

        /// <summary>
        /// 指定して座標移動量分の、スナップポイント座標を再設定します。
        /// </summary>
        /// <param name="wcsDiffX">絶対座標(WCS) における X座標の移動量を指定します。</param>
        /// <param name="wcsDiffY">絶対座標(WCS) における Y座標の移動量を指定します。</param>
        protected internal virtual void MoveSnapPoints(int wcsDiffX, int wcsDiffY)
        {
            List<Point> snapPoints = _snapPoints;
            List<Point> baseSnapPoints = this.BaseSnapPoints;

            // Skipped before InitSnapPoints has run, or when the current list is longer than the
            // base list, so the loop never indexes past the base list.
            if (snapPoints == null || baseSnapPoints == null || snapPoints.Count > baseSnapPoints.Count)
            {
                return;
            }

            for (var i = 0; i < snapPoints.Count; ++i)
            {
                // Each point is its base position plus the total offset, so repeated calls during
                // one drag do not accumulate.
                snapPoints[i] = GeometryHelper.MovePoint(baseSnapPoints[i], wcsDiffX, wcsDiffY);
            }
        }

        /// <summary>
        /// 現在編集しているオブジェクトをマグネットでスナップさせることができるかどうかを取得します。
        /// </summary>
        /// <remarks>
        /// マグネットでスナップさせることができる場合は true、できない場合は false。
        /// </remarks>
        internal virtual bool CanSnapGrid()
        {
            // Any tracker can snap to the grid unless a subclass says otherwise.
            return true;
        }
        #endregion ハンドル・領域に関する操作
    }
}
