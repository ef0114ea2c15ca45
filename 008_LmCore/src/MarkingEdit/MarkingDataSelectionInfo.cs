/*
 * Holds the editor's current selection: marking items, point-radiation elements, custom-shape
 * elements, and two optional shape IDs (filtering and monitoring). Each method that changes the
 * items or elements first checks that collection's IsUpdating flag and returns early while a batch
 * is open. It raises the matching change event only when something was actually added, removed or
 * reset. The parts depend on each other. Removing an item that is the parent of the selected
 * elements clears those elements. Selecting items tied to a different three-dimensional shape
 * clears the filtering shape ID. Events run synchronously through each delegate's invocation list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 選択中のアイテム情報を保持するクラスを表します。
    /// </summary>
    public class MarkingDataSelectionInfo : ObservableObject
    {
        #region フィールド

        /// <summary>選択中アイテムを保持します。</summary>
        private readonly ObservableCollectionEx<ItemBase> _selectedItems;

        /// <summary>選択中の指示要素を保持します。</summary>
        private readonly ObservableCollectionEx<PointRadiationElement> _selectedPointRadElements;

        /// <summary>選択中の自由図形要素を保持します。</summary>
        private readonly ObservableCollectionEx<CustomShapeElement> _selectedCustomShapeElements;

        /// <summary>選択中のスキャンチェック図形ID。</summary>
        private int? _selectedFilteringShapeId;

        /// <summary>選択中の照射対象図形ID。</summary>
        private int? _selectedMonitoringShapeId;

        #endregion


        #region コンストラクタ

        /// <summary>
        /// <see cref="MarkingDataSelectionInfo"/>クラスのインスタンスを初期化します。
        /// </summary>
        internal MarkingDataSelectionInfo()
        {
            // The three collections are created here and the fields are readonly. Both shape IDs
            // start as null, which means no shape is selected.
            _selectedItems = new ObservableCollectionEx<ItemBase>();
            _selectedPointRadElements = new ObservableCollectionEx<PointRadiationElement>();
            _selectedCustomShapeElements = new ObservableCollectionEx<CustomShapeElement>();
        }

        #endregion


        #region 公開イベント

        /// <summary>
        /// マーキングアイテムの選択状態が変化した時に発生します。
        /// </summary>
        public event EventHandler SelectedItemsChanged;

        /// <summary>
        /// 指示要素の選択状態が変化した時に発生します。
        /// </summary>
        public event EventHandler SelectedPointRadElementsChanged;

        /// <summary>
        /// 自由図形要素の選択状態が変化した時に発生します。
        /// </summary>
        public event EventHandler SelectedCustomShapeElementsChanged;

        /// <summary>
        /// スキャンチェック図形IDの選択状態が変化した時に発生します。
        /// </summary>
        public event EventHandler SelectedFilteringShapeIdChanged;

        /// <summary>
        /// 照射対象図形IDの選択状態が変化した時に発生します。
        /// </summary>
        public event EventHandler SelectedMonitoringShapeIdChanged;

        #endregion


        #region 保護メソッド

        /// <summary>
        /// 保持しているリソースを解放します。
        /// </summary>
        /// <param name="disposing">Dispose中か否か。</param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only while the inherited disposed flag is false. If cleanup throws, the
            // method returns without calling base.Dispose.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // イベントハンドラの削除
                        ForceRemoveEventHandlers(Interlocked.CompareExchange(ref SelectedItemsChanged, null, null));
                        ForceRemoveEventHandlers(Interlocked.CompareExchange(ref SelectedPointRadElementsChanged, null, null));
                        ForceRemoveEventHandlers(Interlocked.CompareExchange(ref SelectedCustomShapeElementsChanged, null, null));
                        ForceRemoveEventHandlers(Interlocked.CompareExchange(ref SelectedFilteringShapeIdChanged, null, null));
                        ForceRemoveEventHandlers(Interlocked.CompareExchange(ref SelectedMonitoringShapeIdChanged, null, null));

                        // The collections are cleared directly, so none of this class's
                        // selection-changed events fire during disposal.
                        _selectedItems?.Clear();
                        _selectedPointRadElements?.Clear();
                        _selectedCustomShapeElements?.Clear();
                    }
                }
                catch
                {
                    return;
                }
            }

            base.Dispose(disposing);
        }

        #endregion


        #region 公開プロパティ

        /// <summary>
        /// 選択アイテムに対する一括操作中か否かを取得します。
        /// </summary>
        public bool IsSelectedItemsUpdating
        {
            // While this is true, every item-changing method here returns without effect, so a
            // caller can use it to tell whether a call will be ignored.
            get { return _selectedItems.IsUpdating; }
        }

        /// <summary>
        /// 選択中のマーキングアイテム群を取得します。
        /// </summary>
        public IEnumerable<ItemBase> SelectedItems
        {
            // Returns the live collection, not a snapshot, so later selection changes are visible
            // through the same reference.
            get { return _selectedItems; }
        }

        /// <summary>
        /// 選択中の指示要素群を取得します。
        /// </summary>
        public IEnumerable<PointRadiationElement> SelectedPointRadElements
        {
            get { return _selectedPointRadElements; }
        }

        /// <summary>
        /// 選択中の自由図形要素群を取得します。
        /// </summary>
        public IEnumerable<CustomShapeElement> SelectedCustomShapeElements
        {
            get { return _selectedCustomShapeElements; }
        }

        /// <summary>
        /// 選択中のスキャンチェック図形IDを取得します。
        /// </summary>
        public int? SelectedFilteringShapeId
        {
            get { return _selectedFilteringShapeId; }
        }

        /// <summary>
        /// 選択中の照射対象図形IDを取得します。
        /// </summary>
        public int? SelectedMonitoringShapeId
        {
            get { return _selectedMonitoringShapeId; }
        }

        #endregion


        #region 公開メソッド

        /// <summary>
        /// 選択中のアイテムをクリアします。
        /// </summary>
        /// <remarks>
        /// 編集中の場合、何もしません。
        /// </remarks>
        public void ClearSelectedItems()
        {
            // If a batch is open the clear is skipped, and if nothing is selected no event is
            // raised.
            var selectedItems = _selectedItems;
            if (selectedItems == null || selectedItems.IsUpdating)
                return;

            if (0 < selectedItems.Count())
            {
                // The parents are captured before the items are cleared. Only the first selected
                // element's parent is compared, so all selected elements are treated as belonging
                // to one object.
                var pointRadObject = _selectedPointRadElements?.FirstOrDefault()?.Parent as PointRadiationObject;
                var customShapeObject = _selectedCustomShapeElements?.FirstOrDefault()?.Parent as CustomShapeObject;

                bool clearPointRad = false;
                bool clearCustomShape = false;

                foreach (var item in selectedItems)
                {
                    if (item == pointRadObject)
                        clearPointRad = true;

                    else if (item == customShapeObject)
                        clearCustomShape = true;
                }
                // Items are emptied first, then dependent elements, and SelectedItemsChanged fires
                // last. Example: items {A, B} with custom-shape elements whose parent is B: the
                // custom-shape elements are cleared and their event fires before
                // SelectedItemsChanged.
                selectedItems.Clear();

                if (clearPointRad)
                    ClearPointRadElements();
                
                if (clearCustomShape)
                    ClearCustomShapeElements();

                // 選択中アイテムが存在していたので通知する
                RaiseSelectedItemsChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 選択中のアイテムを再初期化します。
        /// </summary>
        /// <param name="newItems">新しい選択アイテム群。</param>
        /// <remarks>
        /// 編集中の場合、何もしません。
        /// </remarks>
        public void ReInitialize(IEnumerable<ItemBase> newItems)
        {
            // Through this public overload, a mismatch in shape ID always clears the filtering
            // shape ID.
            ReInitialize(newItems, true);
        }

        /// <summary>
        /// clearShapeId false keeps the filtering shape ID, which SetFilteringShapeId needs while
        /// it narrows the selection to one shape.
        /// </summary>
        internal void ReInitialize(IEnumerable<ItemBase> newItems, bool clearShapeId)
        {
            var selectedItems = _selectedItems;
            if (selectedItems == null || selectedItems.IsUpdating)
                return;

            // The new selection is applied as a diff, so unchanged items are never removed and
            // re-added. Example: selected {A, B}, new {B, C} gives add {C}, remove {A}, and one
            // SelectedItemsChanged. newItems must not be null, because Except throws
            // ArgumentNullException before the batch starts.
            var addItems = newItems.Except(selectedItems).ToArray();
            var removeItems = selectedItems.Except(newItems).ToArray();

            bool changed = false;

            bool clearPointRad = false;
            bool clearCustomShape = false;
            bool clearMultipleCustomShape = false;
            // The filtering ID is captured before anything changes. The flag is set at the first
            // added item whose TryGetShapeId result differs, then the check stops. Example: old ID
            // 5 and an added item in a group related to shape 7 (or to none) sets it. A null old
            // ID is never compared.
            var oldShapeId = _selectedFilteringShapeId;
            bool clearShapeIdInFirstLoop = false;
            try
            {
                // Additions and removals run inside BeginUpdate/EndUpdate. The catch block also
                // calls EndUpdate before rethrowing, so an exception does not leave the collection
                // in its batch state.
                selectedItems.BeginUpdate();
                if (addItems != null)
                {
                    foreach (var item in addItems)
                    {
                        if (clearShapeId && !clearShapeIdInFirstLoop && oldShapeId.HasValue)
                        {
                            var newShapeId = TryGetShapeId(item);
                            if (newShapeId != oldShapeId)
                                clearShapeIdInFirstLoop = true;
                        }

                        if (!selectedItems.Contains(item))
                        {
                            selectedItems.Add(item);
                            changed = true;
                        }
                    }
                }

                if (removeItems != null)
                {
                    // The parents are captured before removal, as in ClearSelectedItems, so they
                    // can still be compared with the removed items.
                    var selectedPointRadObject = _selectedPointRadElements?.FirstOrDefault()?.Parent as PointRadiationObject;
                    var selectedCustomShapeObject = _selectedCustomShapeElements?.FirstOrDefault()?.Parent as CustomShapeObject;
                    foreach (var item in removeItems)
                    {
                        if (item == selectedPointRadObject)
                            clearPointRad = true;

                        else if (item == selectedCustomShapeObject)
                            clearCustomShape = true;
                        
                        if (selectedItems.Remove(item))
                            changed = true;
                    }
                }

                // Custom-shape elements are kept only while at most one CustomShapeObject is
                // selected. Example: CS1 is selected with its elements, and adding CS2 gives a
                // count of 2, which clears the elements.
                var customShapeObjects = selectedItems.OfType<CustomShapeObject>();
                if (customShapeObjects.Count() > 1)
                    clearMultipleCustomShape = true;

                selectedItems.EndUpdate();
            }
            catch
            {
                selectedItems.EndUpdate();
                throw;
            }

            // Dependent clears run after the batch closes and before SelectedItemsChanged, so item
            // handlers see the updated shape ID and elements. The clear for multiple custom shapes
            // can fire even when no item changed.
            if (clearShapeId && clearShapeIdInFirstLoop)
                ClearFilteringShapeId();

            if (clearPointRad)
                ClearPointRadElements();

            if (clearCustomShape || clearMultipleCustomShape)
                ClearCustomShapeElements();

            if (changed)
                RaiseSelectedItemsChangedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// 選択中のアイテムに既に登録している以外のアイテムを追加します。
        /// </summary>
        /// <param name="item">ターゲットアイテム。</param>
        /// <remarks>
        /// 編集中、または<paramref name="item"/>が<c>null</c>参照の場合は
        /// 何もしません。
        /// </remarks>
        public void Add(ItemBase item)
        {
            // Both clears are requested here, so custom-shape elements are emptied even when the
            // item is already selected. In that case SelectedItemsChanged is not raised.
            Add(item, true, true);
        }

        private void Add(ItemBase item, bool clearShapeId, bool clearCustomShapeElements)
        {
            var selectedItems = _selectedItems;
            if (selectedItems == null || selectedItems.IsUpdating
                || item == null)
                return;

            var oldShapeId = _selectedFilteringShapeId;
            bool clearShapeIdInFirstLoop = false;
            // With a filtering shape selected, an item whose TryGetShapeId result differs,
            // including null, clears the ID before the item is added. Example: filtering ID 3 and
            // an item in a group tied to shape 4.
            if (clearShapeId && !clearShapeIdInFirstLoop && oldShapeId.HasValue)
            {
                var newShapeId = TryGetShapeId(item);
                if (newShapeId != oldShapeId)
                    clearShapeIdInFirstLoop = true;
            }

            if (clearShapeId && clearShapeIdInFirstLoop)
                ClearFilteringShapeId();

            if (clearCustomShapeElements)
                ClearCustomShapeElements();

            // SelectedItemsChanged fires only if the item is new. The clears above raise their own
            // events whether or not it is new.
            if (!selectedItems.Contains(item))
            {
                selectedItems.Add(item);
                RaiseSelectedItemsChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 選択中のアイテムから指定したアイテムを削除します。
        /// </summary>
        /// <param name="item">削除するアイテム。</param>
        /// <remarks>
        /// 編集中、または<paramref name="item"/>が<c>null</c>参照の場合は
        /// 何もしません。
        /// </remarks>
        public void Remove(ItemBase item)
        {
            var selectedItems = _selectedItems;
            if (selectedItems == null || selectedItems.IsUpdating)
                return;

            // Nothing happens, and no event fires, unless the item is currently selected.
            if (item != null && 0 < selectedItems.Count() && selectedItems.Contains(item))
            {
                bool clearPointRad = false;
                bool clearCustomShape = false;
                
                var selectedPointRadObject = _selectedPointRadElements?.FirstOrDefault()?.Parent as PointRadiationObject;
                var selectedCustomShapeObject = _selectedCustomShapeElements?.FirstOrDefault()?.Parent as CustomShapeObject;
                if (item == selectedPointRadObject)
                    clearPointRad = true;

                else if (item == selectedCustomShapeObject)
                    clearCustomShape = true;
                
                // Dependent element clears run only after a successful removal, and
                // SelectedItemsChanged is raised after them.
                if (selectedItems.Remove(item))
                {
                    if(clearPointRad)
                        ClearPointRadElements();
                
                    if(clearCustomShape)
                        ClearCustomShapeElements();

                    RaiseSelectedItemsChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 選択中の指示要素をクリアします。
        /// </summary>
        /// <remarks>
        /// 編集中の場合、何もしません。
        /// </remarks>
        public void ClearPointRadElements()
        {
            // The empty array's type selects the point-radiation overload of ReInitialize, not the
            // ItemBase one.
            ReInitialize(new PointRadiationElement[0]);
        }
        /// <summary>
        /// 選択中の指示要素を再初期化します。
        /// </summary>
        /// <param name="newElements">新しい選択指示要素群。</param>
        /// <remarks>
        /// 編集中の場合、何もしません。
        /// </remarks>
        public void ReInitialize(IEnumerable<PointRadiationElement> newElements)
        {
            // Non-empty input replaces the contents and always raises the event, even if the new
            // set equals the old. Example: {e1} replaced by {e1} still notifies. Null or empty
            // input clears and notifies only if something was selected.
            var selectedPointRadElements = _selectedPointRadElements;
            if (selectedPointRadElements == null || selectedPointRadElements.IsUpdating)
                return;

            if (newElements != null && 0 < newElements.Count())
            {
                selectedPointRadElements.ReInitialize(newElements);
                RaiseSelectedPointRadElementsChangedEvent(this, EventArgs.Empty);
            }
            else
            {
                if (0 < selectedPointRadElements.Count())
                {
                    selectedPointRadElements.Clear();
                    RaiseSelectedPointRadElementsChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 選択中の自由図形要素をクリアします。
        /// </summary>
        /// <remarks>
        /// 編集中の場合、何もしません。
        /// </remarks>
        public void ClearCustomShapeElements()
        {
            ReInitialize(new CustomShapeElement[0]);
        }
        /// <summary>
        /// 選択中の自由図形要素を再初期化します。
        /// </summary>
        /// <param name="newElements">新しい選択自由図形要素群。</param>
        /// <remarks>
        /// 編集中の場合、何もしません。
        /// </remarks>
        public void ReInitialize(IEnumerable<CustomShapeElement> newElements)
        {
            // Uses the same rules as the point-radiation overload, applied to custom-shape
            // elements.
            var selectedCustomShapeElements = _selectedCustomShapeElements;
            if (selectedCustomShapeElements == null || selectedCustomShapeElements.IsUpdating)
                return;

            if (newElements != null && 0 < newElements.Count())
            {
                selectedCustomShapeElements.ReInitialize(newElements);
                RaiseSelectedCustomShapeElementsChangedEvent(this, EventArgs.Empty);
            }
            else
            {
                if (0 < selectedCustomShapeElements.Count())
                {
                    selectedCustomShapeElements.Clear();
                    RaiseSelectedCustomShapeElementsChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 選択中の自由図形要素に要素を追加します。
        /// </summary>
        /// <param name="element">対象の要素。</param>
        /// <remarks>
        /// 編集中は何もしません。また、既に選択されている要素の場合も
        /// 何もしません。
        /// </remarks>
        public void Add(CustomShapeElement element)
        {
            var selectedCustomShapeElements = _selectedCustomShapeElements;
            if (selectedCustomShapeElements == null || selectedCustomShapeElements.IsUpdating)
                return;

            if (element == null)
                return;
            
            // The element's parent is not checked against the selected items; only duplicates are
            // rejected.
            if (!selectedCustomShapeElements.Contains(element))
            {
                selectedCustomShapeElements.Add(element);
                RaiseSelectedCustomShapeElementsChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 選択中の自由図形要素から削除します。
        /// </summary>
        /// <param name="element">削除する要素。</param>
        /// <remarks>
        /// 編集中は何もしません。また、選択されていない要素を指定しても、
        /// 何もしません。
        /// </remarks>
        public void Remove(CustomShapeElement element)
        {
            var selectedCustomShapeElements = _selectedCustomShapeElements;
            if (selectedCustomShapeElements == null || selectedCustomShapeElements.IsUpdating)
                return;

            if (element != null && 0 < selectedCustomShapeElements.Count()
                && selectedCustomShapeElements.Contains(element))
            {
                if (selectedCustomShapeElements.Remove(element))
                    RaiseSelectedCustomShapeElementsChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The int is compared with the nullable field, so a null old ID always counts as
        /// different. The selection is first narrowed to items tied to the new shape, with
        /// clearShapeId false so the ID is not cleared partway through. Values at or below
        /// ThreeDimensionalShape.UnassignableId are stored as null, and the event still fires.
        /// Example: old null, new 4: only items whose group relates to shape 4 stay selected, the
        /// ID becomes 4, and listeners are notified.
        /// </summary>
        public void SetFilteringShapeId(int newShapeId)
        {
            var oldShapeId = _selectedFilteringShapeId;
            if (oldShapeId != newShapeId)
            {
                var items = FindSelectedItemsByShapeId(newShapeId);
                ReInitialize(items, false);

                _selectedFilteringShapeId = (ThreeDimensionalShape.UnassignableId < newShapeId)
                    ? (int?)newShapeId
                    : null;
                RaiseSelectedFilteringShapeIdChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Uses the same ID mapping as the filtering ID but leaves the item selection untouched.
        /// </summary>
        public void SetMonitoringShapeId(int newShapeId)
        {
            var oldShapeId = _selectedMonitoringShapeId;
            if (oldShapeId != newShapeId)
            {
                _selectedMonitoringShapeId = (ThreeDimensionalShape.UnassignableId < newShapeId)
                    ? (int?)newShapeId
                    : null;
                RaiseSelectedMonitoringShapeIdChangedEvent(this, EventArgs.Empty);
            }
        }

        public void ClearFilteringShapeId()
        {
            // If the ID is already null, this does nothing and raises no event.
            var oldShapeId = _selectedFilteringShapeId;
            if (oldShapeId != null)
            {
                _selectedFilteringShapeId = null;
                RaiseSelectedFilteringShapeIdChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 選択中の照射対象図形IDをクリアします。
        /// </summary>
        public void ClearMonitoringShapeId()
        {
            var oldShapeId = _selectedMonitoringShapeId;
            if (oldShapeId != null)
            {
                _selectedMonitoringShapeId = null;
                RaiseSelectedMonitoringShapeIdChangedEvent(this, EventArgs.Empty);
            }
        }

        internal void ClearFilteringShapeIdIfContains(IEnumerable<ThreeDimensionalShape> shapes)
        {
            var oldShapeId = _selectedFilteringShapeId;
            if (oldShapeId != null)
            {
                // A null list clears unconditionally. Example: selected ID 5 and shapes with IDs
                // {3, 5} clears it.
                bool changed = shapes == null ||
                    shapes.Any(s => s.ID == oldShapeId);
                if (changed)
                {
                    _selectedFilteringShapeId = null;
                    RaiseSelectedFilteringShapeIdChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        internal void ClearMonitoringShapeIdIfNotContains(IEnumerable<ThreeDimensionalShape> shapes)
        {
            var oldShapeId = _selectedMonitoringShapeId;
            if (oldShapeId != null)
            {
                // This is the reverse test: the ID is cleared when the list lacks it. Example:
                // selected 5 and shapes {3, 4} clears it, and a null list clears too.
                bool changed = shapes == null ||
                    !shapes.Any(s => s.ID == oldShapeId);
                if (changed)
                {
                    _selectedMonitoringShapeId = null;
                    RaiseSelectedMonitoringShapeIdChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        #endregion


        #region プライベートメソッド

        private IEnumerable<ItemBase> FindSelectedItemsByShapeId(int shapeId)
        {
            var selectedItems = _selectedItems;
            // Returns an empty sequence while a batch is open. Items with no shape ID never match.
            if (selectedItems == null || selectedItems.IsUpdating)
                return Enumerable.Empty<ItemBase>();

            var list = new List<ItemBase>();
            foreach (var item in selectedItems)
            {
                var itemShapeId = TryGetShapeId(item);
                if (itemShapeId.HasValue && itemShapeId.Value == shapeId)
                    list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// A marking object yields its parent group's related shape ID, and a group yields its own.
        /// Any other item, or a marking object whose parent is not an ObjectGroup, gives null.
        /// </summary>
        private int? TryGetShapeId(ItemBase item)
        {
            ThrowIf.Null(item, nameof(item));

            MarkingObjectBase markingObject;
            ObjectGroup group;
            if ((markingObject = item as MarkingObjectBase) != null)
            {
                if ((group = markingObject.Parent as ObjectGroup) != null)
                    return group.RelatedThreeDimensionalShapeId;
            }
            else if ((group = item as ObjectGroup) != null)
            {
                return group.RelatedThreeDimensionalShapeId;
            }

            return null;
        }

        private void RaiseSelectedItemsChangedEvent(object sender, EventArgs e)
        {
            // CompareExchange with null and null reads the delegate field atomically without
            // changing it, so the handler snapshot is unaffected by concurrent subscribe or
            // unsubscribe. The other Raise methods use the same read.
            var handler = Interlocked.CompareExchange(ref SelectedItemsChanged, null, null);
            RaiseEvent(handler, sender, e);
        }

        private void RaiseSelectedPointRadElementsChangedEvent(object sender, EventArgs e)
        {
            var handler = Interlocked.CompareExchange(ref SelectedPointRadElementsChanged, null, null);
            RaiseEvent(handler, sender, e);
        }

        private void RaiseSelectedCustomShapeElementsChangedEvent(object sender, EventArgs e)
        {
            var handler = Interlocked.CompareExchange(ref SelectedCustomShapeElementsChanged, null, null);
            RaiseEvent(handler, sender, e);
        }

        private void RaiseSelectedFilteringShapeIdChangedEvent(object sender, EventArgs e)
        {
            var handler = Interlocked.CompareExchange(ref SelectedFilteringShapeIdChanged, null, null);
            RaiseEvent(handler, sender, e);
        }

        private void RaiseSelectedMonitoringShapeIdChangedEvent(object sender, EventArgs e)
        {
            var handler = Interlocked.CompareExchange(ref SelectedMonitoringShapeIdChanged, null, null);
            RaiseEvent(handler, sender, e);
        }

        private void RaiseEvent(MulticastDelegate handler, params object[] args)
        {
            // Handlers run in subscription order with (sender, e). A handler's exception reaches
            // the caller wrapped in TargetInvocationException, and later handlers do not run.
            var invokes = (handler != null) ? handler.GetInvocationList() : null;
            if (invokes != null)
            {
                foreach (var h in invokes)
                    h.DynamicInvoke(args);
            }
        }

        private void ForceRemoveEventHandlers(EventHandler handler)
        {
            var invokes = (handler != null) ? handler.GetInvocationList() : null;
            if (invokes != null)
            {
                foreach (var h in invokes.OfType<EventHandler>())
                    handler -= h;
            }
        }

        #endregion
    }
}
