/*
 * Keeps one tracker per marking object and object group, turns mouse positions into hit tests and
 * a next action, and commits drag results to the model as undoable commands. The linked list holds
 * each group tracker followed by the trackers of its objects. AddNewTracker and the removal
 * methods keep that order, while hit testing sorts by the model's Order values instead. The
 * selection is a separate list that SynchronizeSelect rebuilds from model items. Edits follow a
 * start, update, end pattern: Move, Rotate and Transform change only trackers, and EndMove,
 * EndRotate and EndTransform build a command for UpdateData, rebuilding tracker areas when it
 * reports no update.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LmCore.DrawingMedia;
using LmCore.MarkingData;
using LmCore.Utility;
using Point = System.Drawing.Point;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// Built with allowEdit. When it is false, new trackers get no event subscriptions or tracker
    /// areas, and GetNextAction answers NONE in most branches where it would otherwise start a
    /// rectangle selection.
    /// </summary>
    public class TrackerManager
    {
        /// <summary>
        /// All trackers in display-list order: each group tracker is followed by its object
        /// trackers. GetNextObjectGroupTrackerNode relies on this order when AddNewTracker inserts
        /// an object.
        /// </summary>
        private readonly LinkedList<TrackerBase> _trackers = new LinkedList<TrackerBase>();
        /// <summary>
        /// Exposes the live list itself, not a copy. Removing from it directly skips the
        /// UnsubscribeEvents call that Clear and RemoveTracker make.
        /// </summary>
        public LinkedList<TrackerBase> Trackers => _trackers;

        /// <summary>
        /// When built by SynchronizeSelect, this follows the order of _trackers. GetNextAction and
        /// the move logic treat First() of this list as the primary target.
        /// </summary>
        private readonly List<TrackerBase> _selectedTrackers = new List<TrackerBase>();
        public IList<TrackerBase> SelectedTrackers => _selectedTrackers;

        private MarkingDataManager _dataManager;
        /// <summary>
        /// Write-only. The commands built in the End methods are given this manager as their data
        /// target.
        /// </summary>
        public MarkingDataManager MarkingDataManager { set => _dataManager = value; }

        private UndoRedoManager _undoManager;
        /// <summary>
        /// Write-only. While it is null, UpdateData returns false, so the End methods rebuild the
        /// affected tracker areas instead of committing.
        /// </summary>
        public UndoRedoManager UndoRedoManager { set => _undoManager = value; }

        private readonly bool _allowEdit;

        public TrackerManager(bool allowEdit)
        {
            _allowEdit = allowEdit;
        }

        // Insertを表現するためTrackerLinkedListで挿入してます
        public void AddNewTracker(MarkingDataBase item)
        {
            LogWriter.Write();

            // Only objects and groups get trackers. Any other item, or a null result from
            // CreateTracker, is ignored. Trackers are prepared for interaction (events and area)
            // only when editing is allowed.
            if(item is ObjectGroup || item is MarkingObjectBase)
            {
                var data = item;
                var tracker = TrackerBase.CreateTracker(data);
                if (tracker != null)
                {
                    if (_allowEdit)
                    {
                        tracker.SubscribeEvents();
                        tracker.CreateTrackerArea();
                    }

                    if (data is MarkingObjectBase)
                    {
                        // ObjectGroupの親TrackerのNodeを使って処理をしているため、その群の第一tracker以前に
                        // 自分自身を挿入する必要がある。

                        LinkedListNode<TrackerBase> targetTrackerNode = null;
                        // The parent group's tracker is found by reference, and the node of the
                        // next group after its objects becomes the insertion point. Example: with
                        // G1,O1,O2,G2 and a new object in G1, the target is G2 and the list
                        // becomes G1,O1,O2,new,G2.
                        foreach (var item1 in Trackers)
                        {
                            //Parentは2世代続けてある可能性があるため、存在チェック
                            if (item1.RelatedMarkData == item.Parent)
                            {
                                var currentTrackerNode = Trackers.Find(item1);
                                targetTrackerNode = GetNextObjectGroupTrackerNode(currentTrackerNode, true);
                                break;
                            }
                        }
                        if (targetTrackerNode != null)
                        {
                            _trackers.AddBefore(targetTrackerNode, tracker);
                        }
                        else
                        {
                            // There is no following group (the parent is the last group) or no
                            // parent tracker was found, so the object goes to the end of the list.
                            _trackers.AddLast(tracker);
                        }
                        
                    }
                    else if (data is ObjectGroup group)
                    {
                        // A new group is appended, followed directly by trackers for its children,
                        // which keeps the group-then-objects order. Children for which
                        // CreateTracker returns null are skipped.
                        _trackers.AddLast(tracker);

                        foreach (var child in item.Items)
                        {
                            var childTracker = TrackerBase.CreateTracker(child);
                            if (childTracker != null)
                            {
                                if (_allowEdit)
                                {
                                    childTracker.SubscribeEvents();
                                    childTracker.CreateTrackerArea();
                                }
                                _trackers.AddLast(childTracker);
                            }
                        }
                    }
                }
            }
        }

        public void RemoveTracker(MarkingDataBase item)
        {
            LogWriter.Write();

            // Dispatches on type and ignores other item types. Removing a group also removes the
            // trackers of its object children.
            if(item is MarkingObjectBase obj)
            {
                RemoveObjectTracker(obj);
            }
            else if (item is ObjectGroup objectGroup)
            {
                RemoveObjectGroupTracker(objectGroup);
            }
        }

        public void Clear()
        {
            LogWriter.Write();

            // The selection is emptied first, and every tracker gets UnsubscribeEvents before the
            // list is cleared, because after that the trackers are no longer reachable from here.
            _selectedTrackers.Clear();

            PrepareRemoveTrackers(_trackers);

            _trackers.Clear();
        }

        private void PrepareRemoveTrackers(IEnumerable<TrackerBase> trackers)
        {
            if (trackers != null)
            {
                foreach (var t in trackers)
                {
                    t.UnsubscribeEvents();
                }
            }
        }

        private void PrepareRemoveTracker(TrackerBase tracker)
        {
            if (tracker != null)
            {
                tracker.UnsubscribeEvents();
            }
        }

        /// <summary>
        /// 指定された座標から一番画面上で手前にあるTrackerを返す
        /// </summary>
        public TrackerBase FindTracker(System.Windows.Point mousePos, System.Windows.Point dispOffset, double scale, CoordinateTransformParameter parameter)
        {
            // Searches three tiers and returns the first hit. The tiers are selected object
            // trackers in selection order, then all object trackers sorted by parent group Order
            // and their own Order, then group trackers by Order. An object therefore wins over any
            // group that also contains the point.
            LogWriter.Write();

            // オブジェクトトラッカー(今選択しているグループに属するオブジェクト)を最優先で探す。
            IEnumerable<TrackerBase> objectTrackers = SelectedTrackers.Where(t => t.RelatedMarkData is MarkingObjectBase);
            TrackerBase tracker = FindTrackerCore(objectTrackers, mousePos, dispOffset, scale, parameter);
            if (tracker != null)
            {
                return tracker;
            }

            // オブジェクトトラッカー(全オブジェクト)
            List<TrackerBase> allObjectTrackers = SortByOrderOfObjects(this.Trackers);
            tracker = FindTrackerCore(allObjectTrackers, mousePos, dispOffset, scale, parameter);
            if (tracker != null)
            {
                return tracker;
            }

            // オブジェクトグループトラッカー
            var groupTrackers = SortByOrderOfGroups(this.Trackers);
            return FindTrackerCore(groupTrackers, mousePos, dispOffset, scale, parameter);
        }

        public IEnumerable<TrackerBase> FindTrackers(Point leftTop, Point rightBottom, CoordinateTransformParameter transParam)
        {
            // This is an iterator method, so nothing runs, not even the log call, until the result
            // is enumerated. It walks the live list, so changing _trackers during that enumeration
            // throws. Trackers are tested against the rectangle in list order.
            LogWriter.Write();

            foreach (var t in _trackers)
            {
                if (t.IsHit(leftTop, rightBottom, transParam))
                    yield return t;
            }
        }

        /// <summary>
        /// Looks only at selected trackers that are not group trackers and returns the first handle
        /// found, with its owner in handleOwner. Both are null when no handle matches.
        /// </summary>
        private Handle FindHandle(System.Windows.Point mousePos, System.Windows.Point dispOffset, double scale, CoordinateTransformParameter parameter, out TrackerBase handleOwner)
        {
            LogWriter.Write();

            double umPerPx = DisplayScaleConverter.ToUmPerPx(scale);
            IEnumerable<TrackerBase> trackers = SelectedTrackers.Where(t => !t.IsObjectGroupTracker);
            foreach (var t in trackers)
            {
                // The mouse position is converted from screen to world coordinates, then to a
                // drawing point, and passed with the scale converted to umPerPx.
                System.Windows.Point worlPt = CoordinateConverter.ToWorldCoord(mousePos, dispOffset, scale, parameter);
                var h = t.FindHandle(MyPointConverter.ConvertWindowPtToDrawPt(worlPt), umPerPx);
                if (h != null)
                {
                    handleOwner = t;
                    return h;
                }
            }

            handleOwner = null;
            return null;
        }

        private TrackerBase FindTrackerCore(IEnumerable<TrackerBase> trackers, System.Windows.Point mousePos, System.Windows.Point dispOffset, double scale, CoordinateTransformParameter parameter)
        {
            // Returns the first tracker, in the order given, whose IsHit accepts the world point,
            // or null if none does. Callers set the priority through the order of the sequence.
            double umPerPx = DisplayScaleConverter.ToUmPerPx(scale);

            foreach (var t in trackers)
            {
                System.Windows.Point worlPt = CoordinateConverter.ToWorldCoord(mousePos, dispOffset, scale, parameter);
                TrackerBase contianedTracker = HitCheck(t, MyPointConverter.ConvertWindowPtToDrawPt(worlPt), umPerPx);
                if (contianedTracker != null)
                {
                    return contianedTracker;
                }
            }

            return null;
        }

        public void ClearSelect()
        {
            LogWriter.Write();

            _selectedTrackers.Clear();
        }

        public void SynchronizeSelect(ICollection<MarkingDataBase> selectedItems)
        {
            LogWriter.Write();

            // Rebuilds the selection from scratch. Each tracker whose related data is in
            // selectedItems is added in tracker-list order. Items that have no tracker are
            // ignored, and the Contains check keeps each tracker only once.
            this.ClearSelect();

            foreach (var t in _trackers)
            {
                if (IsContain(selectedItems, t.RelatedMarkData))
                {
                    if (!_selectedTrackers.Contains(t))
                    {
                        _selectedTrackers.Add(t);
                    }
                }
            }
        }

        public TrackerAction GetNextAction(System.Windows.Point mousePos, System.Windows.Point dispOffset, double scale, CoordinateTransformParameter parameter, out TrackerBase tracker, out Handle handle)
        {
            // Decides what a mouse press starts and sets tracker to the tracker the action applies
            // to, or null. The out tracker from FindHandle is overwritten by FindTracker when no
            // handle is found.
            LogWriter.Write();

            handle = null;

            // With exactly one tracker selected, a handle under the cursor takes priority over
            // everything else.
            if (1 == SelectedTrackers.Count)
            {
                // まずはハンドルがあるか調査する
                handle = FindHandle(mousePos, dispOffset, scale, parameter, out tracker);
                if (handle != null && tracker != null)
                {
                    // A Rotate handle on a rotatable tracker gives ROTATE, and a selectable
                    // Outline handle gives MOVE. Any other handle, including a Rotate handle on a
                    // non-rotatable tracker, gives EXPAND.
                    if (HandleType.Rotate == handle.Type && tracker.IsRotatable)
                    {
                        return TrackerAction.ROTATE;
                    }
                    else if (HandleType.Outline == handle.Type && handle.CanSelect)
                    {
                        return TrackerAction.MOVE;
                    }
                    else
                    {
                        return TrackerAction.EXPAND;
                    }
                }
            }

            // tracker無しの場合、図形の矩形選択をし選択されているTrackerに対して移動処理をするか
            // 選択解除を表す
            tracker = FindTracker(mousePos, dispOffset, scale, parameter);

            // With no selection, a hit object starts MOVE and a hit group starts RECT_SELECT, even
            // when editing is not allowed. No hit falls through to the final check.
            if (SelectedTrackers.Count == 0)
            {
                if (tracker != null)
                {
                    // オブジェクトの場合は、移動対象としてTrackerを取得する
                    if (tracker.IsObjectTracker)
                    {
                        // オブジェクト強調中
                        return TrackerAction.MOVE;
                    }

                    // オブジェクトグループの場合は、親Trackerも２階層以上とれるようにするため
                    // 以下の処理ではので、別途特別対応
                    return TrackerAction.RECT_SELECT;
                }
                // Nothing より下の処理へ
            }
            else
            {
                // 別のTrackerが見つからない場合
                if (tracker == null)
                {
                    // A selection exists but nothing is hit. With Shift or Ctrl held, the first
                    // selected tracker becomes the target; otherwise tracker stays null. Both
                    // cases end in the final check.
                    if (IsEnterCtrlOrShift)
                    {
                        // 複数選択中、Ctrlを押下している場合は、Ctrl押下時の最終選択Trackerにしておく
                        tracker = SelectedTrackers.First();
                    }
                    else
                    {
                        // 未ヒット,未Ctrl押下 → 最後に選択されたTrackerに対して移動可能な為、
                        // 判定入れない
                    }
                }
                else // 別のTrackerが見つかった場合
                {
                    // 見つかったTrackerがオブジェクトの場合
                    if (tracker.IsObjectTracker)
                    {
                        // オブジェクト強調状態でShift&Ctrl押下で表層選択時
                        if (IsEnterCtrlOrShift && SelectedTrackers.First().IsObjectGroupTracker)
                        {
                            // An object is hit while a modifier is held and the primary selection
                            // is a group, so nothing starts.
                            return TrackerAction.NONE;
                        }

                        // オブジェクト強調中
                        return TrackerAction.MOVE;
                    }
                    // 見つかったTrackerがグループの場合
                    else if (tracker.IsObjectGroupTracker)
                    {
                        // 複数選択中ならそのTrackerを移動させる。
                        // ただしObjectではない場合は、以下の処理に進む。
                        if (SelectedTrackers.Contains(tracker))
                        {
                            // The hit group is already part of the selection, so it is moved.
                            return TrackerAction.MOVE;
                        }

                        // ここからは選択外のTrackerがヒットした時

                        // 選択中のTrackerにグループが含まれるか判断
                        TrackerBase selectedObjTracker = FindTrackerCore(SelectedTrackers, mousePos, dispOffset, scale, parameter);
                        // The hit group is not selected, but the cursor is also over one of the
                        // selected trackers, so the first selected tracker is moved instead.
                        if (selectedObjTracker != null)
                        {
                            // オブジェクトを含む場合は、オブジェクトが見つかるのを優先
                            tracker = SelectedTrackers.First();
                            return TrackerAction.MOVE;
                        }
                        else
                        {
                            // 図形が含まれない場合は、過去の情報を見ない
                            if (!IsEnterCtrlOrShift)
                            {
                                // Shiftも入っていない場合はクリアする
                                tracker = null;
                            }
                            else
                            {
                                // Shiftが入っている場合は、過去の情報を見る
                            }

                            // With a modifier held, tracker keeps the hit group; without one it
                            // was set to null. A manager without editing returns NONE here.
                            if (!_allowEdit)
                            {
                                return TrackerAction.NONE;
                            }
                            else
                            {
                                // 矩形選択
                                return TrackerAction.RECT_SELECT;
                            }
                        }
                    }
                }
            }

            // Final fallback for every case not answered above.
            if (!_allowEdit)
            {
                return TrackerAction.NONE;
            }
            else
            {
                // 選択を解除するか矩形選択する
                return TrackerAction.RECT_SELECT;
            }
        }

        /// <summary>
        /// Reads the WPF keyboard state at the moment of each call, so two reads within one
        /// GetNextAction can differ. It is true when either Shift key or either Ctrl key is down.
        /// </summary>
        private bool IsEnterCtrlOrShift
        {
            get => (Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) == KeyStates.Down || (Keyboard.GetKeyStates(Key.RightShift) & KeyStates.Down) == KeyStates.Down || (Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) == KeyStates.Down || (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) == KeyStates.Down;
        }

        public void Move(double dcsDiffX, double dcsDiffY, double scale, CoordinateTransformParameter parameter, bool isSnapGrid, Func<System.Windows.Point, System.Windows.Point> funcFindNearestGridPoint, bool lockAxis)
        {
            LogWriter.Write();

            // Ties count as horizontal: dx=5, dy=-5 gives true. With lockAxis, the smaller axis is
            // zeroed, so dx=5, dy=-3 becomes dx=5, dy=0.
            var isLargeHorizontalMove = System.Math.Abs(dcsDiffX) - System.Math.Abs(dcsDiffY) >= 0;

            if (lockAxis)
            {
                if (isLargeHorizontalMove)
                {
                    dcsDiffY = 0;
                }
                else
                {
                    dcsDiffX = 0;
                }
            }

            double wcsDiffX = 0;
            double wcsDiffY = 0;
            // The targets are the selected object and group trackers. Each gets the same screen
            // delta converted to world units and then its own grid snap, so snapped targets can
            // move by different amounts.
            var moveTargets = GetMoveTargets();
            foreach (var t in moveTargets)
            {
                CoordinateConverter.ToWorldDistance(dcsDiffX, dcsDiffY, scale, parameter, out wcsDiffX, out wcsDiffY);

                // Grid snapping is skipped while the axis is locked.
                if (isSnapGrid && !lockAxis)
                {
                    CalcSnapMove(t, ref wcsDiffX, ref wcsDiffY, funcFindNearestGridPoint);
                }

                // The cast truncates toward zero, so 12.9 becomes 12 and -12.9 becomes -12. The
                // integer distance is both stored in MovingDistance for EndMove and applied to the
                // tracker.
                int beforeX = (int)wcsDiffX;
                int beforeY = (int)wcsDiffY;

                t.MovingDistance = new Point(beforeX, beforeY);
                t.Move(beforeX, beforeY);
            }
        }

        public void EndMove()
        {
            LogWriter.Write();

            // Each target's MovingDistance is read and reset to zero before EndHandlingObject. A
            // second EndMove without a new Move therefore finds nothing to commit.
            var list = new List<Tuple<MarkingDataBase, int, int>>();
            var movedTrackers = new List<TrackerBase>();

            var moveTargets = GetMoveTargets();

            // 複数選択中のデータに対して一括移動
            foreach (var t in moveTargets)
            {
                var pt = t.MovingDistance;
                var x = pt.X;
                var y = pt.Y;
                t.MovingDistance = new Point(0, 0);

                t.EndHandlingObject();

                // Zero distances are skipped, so a click without a drag produces no command.
                if (0 != x || 0 != y)
                {
                    if (t.IsObjectTracker)
                    {
                        //座標差分を、グループ傾きを加味した値に変換
                        var obj = t.RelatedMarkData as MarkingObjectBase;
                        // The world-space delta is rotated by minus the parent group's angle,
                        // which expresses it in the group's axes, and is then rounded to integers.
                        var vect = new TMathVector(x, y);
                        vect = vect.Rotate(GeometryHelper.MdegToRad(-obj.ObjectGroupAngle));
                        var x2 = (int)Math.Round(vect.X);
                        var y2 = (int)Math.Round(vect.Y);

                        if (t is CustomShapeTracker customshapeTracker)
                        {
                            // When any custom shape elements are selected, only those elements of
                            // this shape are moved, through their own UpdateCommand, and the shape
                            // is left out of the parallel shift.
                            var selectedElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
                            // 自由曲線を選択して移動する場合は、親tracker一括で移動させる。
                            if (0 < selectedElements.Count())
                            {
                                MoveCustomShapeElements(customshapeTracker);
                                continue;
                            }
                        }
                        
                        list.Add(Tuple.Create((MarkingDataBase)obj, x2, y2));
                        movedTrackers.Add(t);
                    }
                    else if (t.IsObjectGroupTracker)
                    {
                        if (t.RelatedMarkData is ObjectGroup group)
                        {
                            var vect = new TMathVector(x, y);
                            var x2 = (int)Math.Round(vect.X);
                            var y2 = (int)Math.Round(vect.Y);

                            list.Add(Tuple.Create((MarkingDataBase)group, x2, y2));
                            movedTrackers.Add(t);
                        }
                    }
                }
            }

            ParallelShiftCommand cmd = null;
            // A single ParallelShiftCommand covers every moved item. With nothing moved, cmd stays
            // null and UpdateData returns false, and the empty movedTrackers list leaves nothing
            // to rebuild.
            if (0 < list.Count)
            {
                cmd = new ParallelShiftCommand(_dataManager, list.ToArray());
            }

            var result = this.UpdateData(cmd);

            // モデル自体の更新が失敗したらTrackerも不整合と考えTracker更新
            if (!result)
            {
                // Only the trackers that contributed to the command are rebuilt. Custom shape
                // element moves handle their own failure inside MoveCustomShapeElements.
                foreach (var c in movedTrackers)
                {
                    c.CreateTrackerArea();
                }
            }
        }

        private void MoveCustomShapeElements(CustomShapeTracker tracker)
        {
            // Builds a map from old element to new element for the selected elements that belong
            // to this tracker and commits it as one UpdateCommand. Elements whose move returns
            // null are skipped, and the old element is looked up by ID in the model object.
            // Dictionary.Add throws if the same old element is added twice.
            var updateData = new Dictionary<MarkingDataBase, MarkingDataBase>();

            var selectedElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
            foreach (var element in selectedElements)
            {
                var isCurrentTracker = tracker.ElementTrackers.Any(e => e.RelatedElement == element);
                if (isCurrentTracker)
                {
                    var newElement = tracker.MoveCustomShapeElement(element);

                    if (newElement == null)
                        continue;

                    if (tracker.RelatedMarkData is CustomShapeObject obj)
                    {
                        var beforeEle = obj.Elements.FirstOrDefault(e => e.ID == newElement.ID);
                        updateData.Add(beforeEle, newElement);
                    }
                }

            }
            if (0 < updateData.Count)
            {
                var cmd = new UpdateCommand(_dataManager, updateData, true);

                var result = this.UpdateData(cmd);
                // モデル自体の更新が失敗したらTrackerも不整合と考えTracker更新
                if (!result)
                {
                    tracker.CreateTrackerArea();
                }
            }
        }

        private IEnumerable<TrackerBase> GetMoveTargets()
        {
            // ToList materializes the result, so the Move and EndMove loops iterate a snapshot of
            // the selection. Selected trackers of other kinds are never moved.
            return (from t in SelectedTrackers
                    where t.IsObjectTracker || t.IsObjectGroupTracker
                    select t).ToList();
        }

        /// <summary>
        /// Chooses which trackers' snap points decide the snap. A custom shape with no selected
        /// elements uses its own tracker plus all its element trackers. One with selected elements
        /// uses only those element trackers. Any other tracker uses just itself.
        /// </summary>
        private void CalcSnapMove(TrackerBase tracker, ref double wcsDiffX, ref double wcsDiffY, Func<System.Windows.Point, System.Windows.Point> funcFindNearestGridPoint)
        {
            // 対象がオブジェクトの場合 
            if ( tracker is CustomShapeTracker t)
            {
                var selectedElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
                if (selectedElements.Count() == 0)
                {
                    var targetTrackers = new List<TrackerBase> { t };
                    targetTrackers.AddRange(t.ElementTrackers);
                    CalcMultiTrackerSnapMove(targetTrackers, ref wcsDiffX, ref wcsDiffY, funcFindNearestGridPoint);
                }
                else
                {
                    //　自由曲線要素を選択して移動する場合は、選択要素のみ出力する。
                    var targetTrackers = new List<TrackerBase>();
                    foreach (var element in t.ElementTrackers)
                    {
                        if (selectedElements.Contains( element.RelatedElement))
                        {
                            targetTrackers.Add(element);
                        }
                    }
                    CalcMultiTrackerSnapMove(targetTrackers, ref wcsDiffX, ref wcsDiffY, funcFindNearestGridPoint);
                }
            }
            else
            {
                var singleTracker = new List<TrackerBase> { tracker };
                CalcMultiTrackerSnapMove(singleTracker, ref wcsDiffX, ref wcsDiffY, funcFindNearestGridPoint);
            }
        }

        private void CalcMultiTrackerSnapMove(IEnumerable<TrackerBase> trackers, ref double wcsDiffX, ref double wcsDiffY, Func<System.Windows.Point, System.Windows.Point> funcFindNearestGridPoint)
        {
            // Finds the one snap point that lands closest to a grid point and sets the whole delta
            // so that this point sits on its grid point. Example: base (100,200) with delta
            // (37,12) gives (137,212); if the nearest grid point is (140,210), the distance
            // truncates to 3 and the new delta is (40,10).
            int minDistance = int.MaxValue;
            int snappedX = 0;
            int snappedY = 0;

            foreach (var t in trackers)
            {
                var snapCheckPoints = t.SnapCheckPoints;
                var baseSnapPoints = t.BaseSnapPoints;

                // Trackers with no points, or with fewer base points than check points, are
                // skipped. Each checked point is written back into the tracker's SnapCheckPoints.
                // If no point is checked at all, the delta becomes (0,0).
                if (snapCheckPoints != null && baseSnapPoints != null && snapCheckPoints.Count <= baseSnapPoints.Count)
                {
                    for (int i = 0; i < snapCheckPoints.Count; ++i)
                    {
                        var snapCheckPointAsDrawing = GeometryHelper.MovePoint(baseSnapPoints[i], (int)wcsDiffX, (int)wcsDiffY);
                        snapCheckPoints[i] = snapCheckPointAsDrawing;

                        // WCS制御位置算出
                        var snapCheckPointAsWCS = new System.Windows.Point(snapCheckPoints[i].X, snapCheckPoints[i].Y);
                        var snappedPointAsWCS = funcFindNearestGridPoint.Invoke(snapCheckPointAsWCS);
                        var dist = (int)GeometryHelper.Distance(snapCheckPointAsDrawing, MyPointConverter.ConvertWindowPtToDrawPt(snappedPointAsWCS));

                        // Only a strictly smaller distance replaces the best one, so on a tie the
                        // earliest point keeps priority.
                        if (minDistance > dist)
                        {
                            minDistance = dist;
                            snappedX = (int)snappedPointAsWCS.X - baseSnapPoints[i].X;
                            snappedY = (int)snappedPointAsWCS.Y - baseSnapPoints[i].Y;
                        }
                    }
                }
            }

            wcsDiffX = snappedX;
            wcsDiffY = snappedY;
        }

        public double Rotate(double rotateAngle, System.Windows.Point beforeMousePos, System.Windows.Point afterMousePos, System.Windows.Point dispOffset, double scale, CoordinateTransformParameter parameter, bool IsEnterShift)
        {
            LogWriter.Write();

            // Returns the accumulated drag angle in radians: the incoming rotateAngle plus the
            // change in direction of the vector from the rotation center to the mouse. It returns
            // 0 and changes nothing unless exactly one rotatable object tracker is selected.
            double rotatedAngle = 0;

            TrackerBase tracker = GetRotateTarget();
            if (tracker != null)
            {
                ItemBase obj = tracker.RelatedMarkData;

                Point center = tracker.RotateCenter;
                Point centerWCS = center;

                if (obj is MarkingObjectBase ob)
                {
                    // For an object inside a group, the center is rotated about the group position
                    // by the group angle, so it can be compared with mouse points in world space.
                    centerWCS = GeometryHelper.RotatePoint(center, ob.ObjectGroupPos, GeometryHelper.MdegToRad(ob.ObjectGroupAngle));
                }

                // 現在の回転角
                System.Windows.Point mouseBeforePosWCS = CoordinateConverter.ToWorldCoord(beforeMousePos, dispOffset, scale, parameter);
                System.Windows.Point mouseAfterPosWCS = CoordinateConverter.ToWorldCoord(afterMousePos, dispOffset, scale, parameter);

                TMathVector beforeRotateVec = new TMathVector(centerWCS, MyPointConverter.ConvertWindowPtToDrawPt(mouseBeforePosWCS));
                TMathVector afterRotateVec = new TMathVector(centerWCS, MyPointConverter.ConvertWindowPtToDrawPt(mouseAfterPosWCS));

                var rotateAngleDiff = afterRotateVec.Angle - beforeRotateVec.Angle;
                rotatedAngle = rotateAngle + rotateAngleDiff;

                if (IsEnterShift)
                {
                    // Shift snaps the absolute angle down to a 15 degree step after raising
                    // negative values by 2π. Example: BaseAngle 0 and rotatedAngle 0.6 give 0.6 /
                    // 0.2618 = 2.29, so step 2 and 0.5236 rad. An angle of -0.1 becomes 6.183, so
                    // step 23 and 6.021.
                    var fixedAngle = tracker.BaseAngle + rotatedAngle;

                    if (fixedAngle < 0.0)
                    {
                        fixedAngle += 2 * Math.PI;
                    }

                    var multipleNo = (int)(fixedAngle / FIX_ROTATE_ANGLE);
                    var stepAngle = multipleNo * FIX_ROTATE_ANGLE;

                    // 15度単位で角度を補正する。
                    // グループは複合せず、個別のオブジェクトを個別で補正する。
                    tracker.SetAngle(stepAngle);
                }
                else
                {
                    if (!tracker.IsObjectGroupTracker)
                    {
                        var angle = tracker.BaseAngle + rotatedAngle;
                        tracker.SetAngle(angle);
                    }
                }
            }

            // The unsnapped total is returned even when Shift set a snapped angle on the tracker.
            return rotatedAngle;
        }

        /// <summary>
        /// 180 / 15 is integer division and gives 12, so the value is π/12.
        /// </summary>
        private const double FIX_ROTATE_ANGLE = (1 * Math.PI) / (180 / 15);// = 15度をラジアンで表現

        public void EndRotate()
        {
            LogWriter.Write();

            // Commits the rotation of the single rotate target. The rotation is Angle minus
            // BaseAngle, converted to the model's Mdeg unit, together with a position shift for
            // the tracker kinds handled below.
            TrackerBase tracker = GetRotateTarget();
            if (tracker != null)
            {
                tracker.EndHandlingObject();

                RotateCommand cmd = null;
                // 回転対象
                if (tracker.IsObjectTracker)
                {
                    //整合性の観点から多少強引だが、BaseAngleを回転前の状態に戻し、そのうえでラジアン表記からモデルデータと同じディグリー表記に変換
                    var targetAngle = tracker.Angle - tracker.BaseAngle;
                    var radX = 0;
                    var radY = 0;

                    if (tracker.RelatedMarkData is MarkingObjectBase obj)
                    {
                        // For Logo and TrueType trackers, the shift is the rectangle's position
                        // after rotating by targetAngle minus the stored position. Other object
                        // kinds keep radX and radY at 0.
                        if(tracker is LogoTracker || tracker is TrueTypeTracker)
                        {
                            var rtTracker = tracker as RectTrackerBase;
                            var newCenter = rtTracker.RotatedPosition(targetAngle);

                            radX = newCenter.X - obj.PositionX;
                            radY = newCenter.Y - obj.PositionY;
                        }
                        else if (tracker is TextTracker tt)
                        {
                            // 文字列の場合は、傾いている基準は枠左下を考えているため、
                            // trackerの傾いている基準は枠の中心を考えているため、差を考えて、回転した位置計算する
                            var rtTracker = tt.StraightTracker;
                            var newCenter = rtTracker.RotatedPosition(targetAngle);

                            radX = newCenter.X - obj.PositionX;
                            radY = newCenter.Y - obj.PositionY;
                        }

                        var ang = GeometryHelper.RadToMdeg(targetAngle);
                        cmd = new RotateCommand(_dataManager, obj, radX, radY, ang);
                    }
                }

                // If the related data is not a MarkingObjectBase, cmd stays null, so UpdateData
                // returns false and the tracker area is rebuilt.
                var result = this.UpdateData(cmd);
                // モデル自体の更新が失敗したらTrackerも不整合と考えTracker更新
                if (!result)
                {
                    tracker.CreateTrackerArea();
                }
            }
        }

        /// <summary>
        /// Rotation requires exactly one selected tracker that is both an object tracker and
        /// rotatable. Otherwise this returns null and Rotate and EndRotate do nothing.
        /// </summary>
        private TrackerBase GetRotateTarget()
        {
            if (1 == SelectedTrackers.Count)
            {
                var tracker = SelectedTrackers.First();
                if (tracker != null && tracker.IsObjectTracker && tracker.IsRotatable)
                {
                    return tracker;
                }
            }

            return null;
        }

        /// <summary>
        /// All three transform methods go through GetTransformTarget, so they act only while
        /// exactly one object tracker is selected. This method hands the grabbed handle to that
        /// tracker.
        /// </summary>
        public void StartTransform(Handle handle)
        {
            LogWriter.Write();

            TrackerBase tracker = GetTransformTarget();
            if (tracker != null)
            {
                tracker.StartTransform(handle);
            }
        }

        public void Transform(System.Windows.Point mousePos, System.Windows.Point dispOffset, double scale, CoordinateTransformParameter parameter, 
                              bool isSnapGrid, Func<System.Windows.Point, System.Windows.Point> funcFindNearestGridPoint, bool lockAspectRatio = false)
        {
            LogWriter.Write();

            TrackerBase tracker = GetTransformTarget();
            if (tracker != null)
            {
                // The mouse is converted to world coordinates. If snapping is on and the tracker
                // allows it, the point is replaced by the nearest grid point before reaching the
                // tracker.
                var worldPt = CoordinateConverter.ToWorldCoord(mousePos, dispOffset, scale, parameter);

                if (isSnapGrid && tracker.CanSnapGrid())
                {
                    worldPt = funcFindNearestGridPoint.Invoke(worldPt);
                }

                tracker.Transform(MyPointConverter.ConvertWindowPtToDrawPt(worldPt), lockAspectRatio);
            }
        }


        public void EndTransform()
        {
            LogWriter.Write();

            TrackerBase tracker = GetTransformTarget();
            if (tracker != null)
            {
                UpdateCommand cmd = null;
                // The tracker's EndTransform supplies the new model data. A custom shape element
                // is matched by ID to the stored element and updated alone; any other result
                // replaces the tracker's whole related data. A null result leaves cmd null, so the
                // tracker area is rebuilt.
                var dataModel = tracker.EndTransform();
                if (dataModel != null)
                {
                    if (dataModel is CustomShapeElement customShapeEle)
                    {
                        if (tracker.RelatedMarkData is CustomShapeObject obj)
                        {
                            var beforeEle = obj.Elements.FirstOrDefault(e => e.ID == customShapeEle.ID);

                            cmd = new UpdateCommand(_dataManager, beforeEle, customShapeEle, true);
                        }
                    }
                    else
                    {
                        cmd = new UpdateCommand(_dataManager, (MarkingDataBase)tracker.RelatedMarkData, dataModel, true);
                    }
                }

                var result = this.UpdateData(cmd);
                // モデル自体の更新が失敗したらTrackerも不整合と考えTracker更新
                if (!result)
                {
                    tracker.CreateTrackerArea();
                }
            }
        }

        /// <summary>
        /// Uses the same single-selection rule as rotation, but without the rotatable check.
        /// </summary>
        private TrackerBase GetTransformTarget()
        {
            if (1 == SelectedTrackers.Count)
            {
                var tracker = SelectedTrackers.First();
                if (tracker != null && tracker.IsObjectTracker)
                {
                    return tracker;
                }
            }

            return null;
        }

        /// <summary>
        /// 選択中のオブジェクトのハンドルの角度を最新のものに更新するメソッド
        /// DrawingVisualHostにて選択開始時に一度、回転終了時に一度呼ぶ。
        /// </summary>
        /// <param name="scale">拡大率</param>
        public void UpdateRotateHandle(double scale)
        {
            // IsSubclassOf excludes trackers whose exact type is RectTrackerBase. Straight text
            // delegates to its StraightTracker, and other trackers are left unchanged.
            foreach (var tracker in this.SelectedTrackers)
            {
                if (tracker.GetType().IsSubclassOf(typeof(RectTrackerBase)))
                {
                    ((RectTrackerBase)tracker).UpdateRotateHandlePos(scale);
                }
                else if (tracker is TextTracker tt && tt.CurrentShape.IsStraightText())
                {
                    tt.StraightTracker.UpdateRotateHandlePos(scale);
                }
            }
        }

        public void ParallelShiftedPos(TrackerBase tracker, out int newPosX, out int newPosY)
        {
            // Previews the position a tracker would reach from its current MovingDistance without
            // touching the model. It uses the same group-angle rotation and rounding as EndMove,
            // and unsupported trackers yield (0,0).
            newPosX = 0;
            newPosY = 0;

            var pt = tracker.MovingDistance;
            var x = pt.X;
            var y = pt.Y;

            if (tracker.IsObjectTracker)
            {
                if (tracker.RelatedMarkData is MarkingObjectBase obj)
                {
                    //対象が自身であるため、グループ角度をキャンセルかける
                    var vect = new TMathVector(x, y);
                    vect = vect.Rotate(GeometryHelper.MdegToRad(-obj.ObjectGroupAngle));
                    var x2 = (int)Math.Round(vect.X);
                    var y2 = (int)Math.Round(vect.Y);
                    newPosX = obj.PositionX + x2;
                    newPosY = obj.PositionY + y2;
                }
            }
            else if (tracker.IsObjectGroupTracker)
            {
                if (tracker.RelatedMarkData is ObjectGroup obj)
                {
                    //対象がそもそもグループであるため、グループ角度のキャンセルは不要
                    newPosX = obj.PositionX + x;
                    newPosY = obj.PositionY + y;
                }
            }
        }

        public string CreateCustomShapeExpandInfo(CustomShapeTracker tracker)
        {
            // Uses the element tracker that owns the currently selected handle. It returns an
            // empty string instead of null when there is no such tracker or it gives no info.
            var targetTrackerElement = tracker.ElementTrackers.FirstOrDefault(t => t.HandleList.Any(h => h == tracker.SelectedHandle));
            var expandInfo = targetTrackerElement?.GetExpandElementInfo();
            if (expandInfo == null)
                expandInfo = string.Empty;

            return expandInfo;
        }

        public string CreateCustomShapeMoveInfo(CustomShapeTracker tracker)
        {
            // Same pattern as above, keyed by the element under the cursor instead of the selected
            // handle.
            var targetTrackerElement = tracker.ElementTrackers.FirstOrDefault(t => t.RelatedElement == tracker.HitElement);
            var moveInfo = targetTrackerElement?.GetMoveElementInfo();
            if (moveInfo == null)
                moveInfo = string.Empty;

            return moveInfo;
        }

        public int RotatedAngle(TrackerBase tracker)
        {
            // ラジアン表記からモデルデータと同じディグリー表記に変換
            var targetAngle = tracker.Angle;
            // Takes the tracker's current absolute angle in radians, converts it to Mdeg and
            // normalizes it.
            var targetAngleMdeg = GeometryHelper.RadToMdeg(targetAngle);
            return GeometryHelper.NormalizeMdegAngle(targetAngleMdeg);
        }

        public void ExpandedObjSize(TrackerBase tracker, out int width, out int height)
        {
            width = 0;
            height = 0;

            // Rectangle trackers report their own size, and straight text uses its
            // StraightTracker. Any other tracker yields 0 by 0.
            RectTrackerBase workTracker = tracker as RectTrackerBase;
            if (workTracker == null && tracker is TextTracker tt && tt.CurrentShape.IsStraightText())
            {
                workTracker = tt.StraightTracker;
            }
            if (workTracker != null)
            {
                var size = workTracker.RectTrackerSize();

                width = size.Width;
                height = size.Height;
            }
        }

        public System.Windows.Input.Cursor GetHandleCursor(System.Windows.Point mousePos, System.Windows.Point dispOffset, double scale, CoordinateTransformParameter parameter, Cursor currentCursor)
        {
            // Returns no cursor when more than one tracker is selected or no handle is under the
            // mouse. Curve handles get the vertical resize cursor and Expand handles ask their
            // owner. Any other type, including Rotate and Outline, keeps currentCursor.
            if (1 < SelectedTrackers.Count)
            {
                return null;
            }

            Handle handle = FindHandle(mousePos, dispOffset, scale, parameter, out var handleOwner);
            if (handle == null || handleOwner == null)
            {
                return null;
            }

            switch (handle.Type)
            {
                case HandleType.Curve:
                    return Cursors.SizeNS;
                case HandleType.Expand:
                    return handleOwner.GetResizeInputCursor(handle);
                case HandleType.None:
                case HandleType.NoAction:
                default:
                    return currentCursor;
            }
        }

        private List<TrackerBase> SortByOrderOfGroups(LinkedList<TrackerBase> trackerList)
        {
            // Group trackers are sorted by ascending Order. OrderBy is stable, so groups with
            // equal Order keep their list order.
            List<TrackerBase> sortedGroups = trackerList.Where(tracker => tracker.RelatedMarkData is ObjectGroup).ToList();
            sortedGroups = sortedGroups.OrderBy(groupTracker => ((ObjectGroup)groupTracker.RelatedMarkData).Order).ToList();
            return sortedGroups;
        }

        private List<TrackerBase> SortByOrderOfObjects(LinkedList<TrackerBase> trackerList)
        {
            // Object trackers are sorted by their parent group's Order, then by their own Order.
            // The cast requires each object's Parent to be an ObjectGroup; otherwise it throws
            // InvalidCastException.
            List<TrackerBase> sortedObjects = trackerList.Where(tracker => tracker.RelatedMarkData is MarkingObjectBase).ToList();
            sortedObjects = sortedObjects.
                OrderBy(objTracker => ((ObjectGroup)((MarkingObjectBase)objTracker.RelatedMarkData).Parent).Order).
                ThenBy(objTracker => ((MarkingObjectBase)objTracker.RelatedMarkData).Order).ToList();

            return sortedObjects;
        }

        private LinkedListNode<TrackerBase> GetNextObjectGroupTrackerNode(LinkedListNode<TrackerBase> node, bool forward)
        {
            // From a group node, it first steps past that node, then skips object nodes and
            // returns the next non-object node, or null at the end. From an object node it only
            // skips objects. With forward=false it walks backwards in the same way.
            if (node != null && node.Value.RelatedMarkData is ObjectGroup)
            {
                node = forward ? node.Next : node.Previous;
            }

            while (node != null && node.Value.RelatedMarkData is MarkingObjectBase)
            {
                node = (forward) ? node.Next : node.Previous;
            }

            return node;
        }

        private void RemoveObjectTracker(MarkingObjectBase obj)
        {
            // Finds the tracker by reference. If none matches, tracker is null and the removal
            // calls find nothing. The tracker is dropped from the selection and unsubscribed
            // before it leaves the list.
            TrackerBase tracker = null;
            foreach (var item in _trackers)
            {
                if (item.RelatedMarkData == obj)
                {
                    tracker = item;
                    break;
                }
            }

            _selectedTrackers.Remove(tracker);

            PrepareRemoveTracker(tracker);

            _trackers.Remove(tracker);
        }

        private void RemoveObjectGroupTracker(ObjectGroup objectGroup)
        {
            // Child object trackers are removed first, then the group's own tracker. Children that
            // are not MarkingObjectBase are not touched here.
            foreach (var item in objectGroup.Items)
            {
                if (item is MarkingObjectBase obj)
                {
                    RemoveObjectTracker(obj);
                }
            }

            TrackerBase tracker = null;
            foreach (var item in _trackers)
            {
                if (item.RelatedMarkData == objectGroup)
                {
                    tracker = item;
                    break;
                }
            }

            _selectedTrackers.Remove(tracker);

            PrepareRemoveTracker(tracker);

            _trackers.Remove(tracker);
        }

        private bool IsContain(ICollection<MarkingDataBase> selectedItems, MarkingDataBase obj)
        {
            return selectedItems.Contains(obj);
        }

        private TrackerBase HitCheck(TrackerBase tracker, System.Drawing.Point wcsMouse, double umPerPx)
        {
            // Returns the tracker when its IsHit accepts the point, and null otherwise.
            TrackerBase containedTracker = null;

            if (tracker.IsHit(wcsMouse, umPerPx))
            {
                if (containedTracker == null)
                {
                    containedTracker = tracker;
                }
            }

            return containedTracker;
        }

        private bool UpdateData(IUndoableCommand cmd)
        {
            // Returns true only when a command was run through the undo manager. It returns false
            // while MarkingDataCondition reports editing, when there is no undo manager, when the
            // command is null, or when the command fails validation. On false, the End methods
            // rebuild tracker areas.
            if (MarkingDataCondition.GetInstance().IsEditing)
            {
                return false;
            }

            var result = false;
            if (_undoManager != null && cmd != null)
            {

                if (cmd.IsValid(TrackerUpdateTargetValidator.GetInstance()))
                {
                    _undoManager.Do(cmd, true);
                    result = true;
                }
            }

            return result;
        }
    }
}
