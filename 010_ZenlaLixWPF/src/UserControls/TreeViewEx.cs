/*
 * Extends the WPF TreeView with multi-selection. Plain clicks and plain arrow keys still go
 * through the base single selection, which OnSelectedItemChanged turns into a one-item selection;
 * Ctrl and Shift gestures are caught in the preview key and mouse handlers and sent to
 * ToggleSelection, AddSelectedItems or ReplaceSelectedItems. Selected containers are kept in
 * SelectedContainers, each flagged with the read-only attached IsItemSelected property, and their
 * DataContext values are mirrored into the caller-supplied SelectedValues list. Two anchors define
 * ranges: AnchorStartItem is the fixed end and AnchorEndItem the moving end, marked by
 * IsItemAnchored, with ranges taken from a depth-first list of realized containers. Methods that
 * change several containers at once set isMultiSelectionChangeActive while they run, so the native
 * SelectedItemChanged events their own writes trigger are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ZenlaLix.WPF.Utilities;
using LmCore.Utility;


namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// 多重選択対応のTreeView
    /// </summary>
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(TreeViewEx))]
    public class TreeViewEx : TreeView
    {
        #region DependencyProperties
        /// <summary>
        /// Caller-supplied list that receives the DataContext of each selected container. The
        /// control never creates this list; it only adds, removes and clears entries in it. When it
        /// is null, only the container-side state (IsItemSelected and SelectedContainers) is kept.
        /// If the list raises change notifications, listeners see each add and remove as it
        /// happens.
        /// </summary>
        public static readonly DependencyProperty SelectedValuesProperty =
            DependencyProperty.Register(
                "SelectedValues",
                typeof(IList),
                typeof(TreeViewEx),
                new PropertyMetadata(null));
        #endregion DependencyProperties

        #region DependencyPropertiesKey,DependencyProperties,Attached
        /// <summary>
        /// Read-only attached flag marking the container currently held as AnchorEndItem. Only the
        /// AnchorEndItem setter writes it, and that setter clears the old holder before marking the
        /// new one, so at most one container carries true at a time.
        /// </summary>
        private static readonly DependencyPropertyKey IsItemAnchoredPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsItemAnchored",
                typeof(bool),
                typeof(TreeViewEx),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Kept private together with its key; outside code reads the value only through
        /// GetIsItemAnchored.
        /// </summary>
        private static readonly DependencyProperty IsItemAnchoredProperty = IsItemAnchoredPropertyKey.DependencyProperty;

        /// <summary>
        /// Read-only attached flag set on each container held in SelectedContainers. Only
        /// AddToSelectedContainers and RemoveFromSelectedContainers write it, so it matches
        /// membership of that list. It is separate from the native TreeViewItem.IsSelected, which
        /// Add and Remove adjust only on AnchorStartItem.
        /// </summary>
        private static readonly DependencyPropertyKey IsItemSelectedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsItemSelected",
                typeof(bool),
                typeof(TreeViewEx),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// As with the anchor flag, the read side is private; outside code uses GetIsItemSelected.
        /// </summary>
        private static readonly DependencyProperty IsItemSelectedProperty = IsItemSelectedPropertyKey.DependencyProperty;

        #endregion DependencyPropertiesKey,DependencyProperties,Attached

        #region static constructor        
        static TreeViewEx()
        {
            // Points the default style key at this type, so a theme style keyed by TreeViewEx is
            // looked up instead of the base TreeView style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeViewEx), new FrameworkPropertyMetadata(typeof(TreeViewEx)));
        }
        #endregion static constructor
        public TreeViewEx()
        {
        }

        #region SelectedValuesProperty
        public IList SelectedValues
        {
            get
            {
                return (IList)GetValue(SelectedValuesProperty);
            }
            set
            {
                SetValue(SelectedValuesProperty, value);
            }
        }
        #endregion SelectedValuesProperty

        #region IsItemAnchored
        /// <summary>
        /// Lets item styles and triggers read whether a container is the moving anchor end.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TreeViewItem))]
        public static bool GetIsItemAnchored(DependencyObject o)
        {
            return (bool)o.GetValue(IsItemAnchoredProperty);
        }

        /// <summary>
        /// False clears the local value instead of storing false, so the metadata default of false
        /// applies again.
        /// </summary>
        private static void SetIsItemAnchored(DependencyObject o, bool value)
        {
            if (value)
            {
                o.SetValue(IsItemAnchoredPropertyKey, true);
            }
            else
            {
                o.ClearValue(IsItemAnchoredPropertyKey);
            }
        }
        #endregion

        #region IsItemSelected
        /// <summary>
        /// Lets item styles highlight every container in the multi-selection, not only the one the
        /// base TreeView reports as selected.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TreeViewItem))]
        public static bool GetIsItemSelected(DependencyObject o)
        {
            return (bool)o.GetValue(IsItemSelectedProperty);
        }

        /// <summary>
        /// Same pattern as SetIsItemAnchored: false clears the local value so the default applies.
        /// </summary>
        private static void SetIsItemSelected(DependencyObject o, bool value)
        {
            if (value)
            {
                o.SetValue(IsItemSelectedPropertyKey, true);
            }
            else
            {
                o.ClearValue(IsItemSelectedPropertyKey);
            }
        }
        #endregion IsItemSelected

        #region Event
        /// <summary>
        /// Raised before a Ctrl or Shift gesture changes the selection, carrying the proposed
        /// values; setting Cancel aborts the change. It is not raised by SelectValues, UnselectAll,
        /// item-source changes, plain clicks or plain arrow keys, including a plain click on an
        /// already selected container.
        /// </summary>
        public event EventHandler<CancelSelectValuesEventArgs> SelectedValuesChanging;
        /// <summary>
        /// Raised after SelectedContainers and SelectedValues have been updated. Every item-source
        /// change raises it, even when nothing was selected.
        /// </summary>
        public event EventHandler SelectedValuesChanged;
        #endregion Event

        #region Protected Methods
        /// <summary>
        /// Creates the nested peer in place of the default TreeView peer.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new TreeViewExAutomationPeer(this);
        }

        /// <summary>
        /// Items that already are TreeViewItemEx instances serve as their own containers; any other
        /// item gets one from GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeViewItemEx;
        }

        /// <summary>
        /// Creates the container for each root-level item that is not its own container.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeViewItemEx();
        }
        #endregion Protected Methods

        #region Private Properties
        /// <summary>
        /// Ordered list of the containers in the multi-selection, created on first access so it is
        /// never null. Order is insertion order, which RefreshSelectedValues follows when it
        /// appends new values.
        /// </summary>
        private List<TreeViewItem> SelectedContainers
        {
            get { return selectedContainers ?? (selectedContainers = new List<TreeViewItem>()); }
        }

        /// <summary>
        /// Fixed end of range selections for Shift and Ctrl+Shift gestures. It is moved by a native
        /// selection change, by a plain click on an already selected container, and by
        /// ToggleSelection when still null. While it is null, every range comes out empty.
        /// </summary>
        private TreeViewItem AnchorStartItem
        {
            get { return anchorStartItem; }
            set
            {
                anchorStartItem = value;
            }
        }

        /// <summary>
        /// Moving end of range selections, also used as the keyboard cursor for Ctrl+Space and
        /// Ctrl+arrow moves. The setter moves the IsItemAnchored flag from the old container to the
        /// new one; assigning the same container clears and sets the flag again.
        /// </summary>
        private TreeViewItem AnchorEndItem
        {
            get { return anchorEndItem; }
            set
            {
                if (null != anchorEndItem)
                    SetIsItemAnchored(anchorEndItem, false);
                anchorEndItem = value;
                if (null != anchorEndItem)
                    SetIsItemAnchored(anchorEndItem, true);
            }
        }
        #endregion Private Properties

        #region Public Methods
        /// <summary>
        /// Drops the whole multi-selection without raising SelectedValuesChanging, then moves the
        /// anchor end to the selected container that had focus, so Ctrl+Space and Ctrl+arrows
        /// continue from it. When nothing is selected, nothing happens, not even
        /// SelectedValuesChanged.
        /// </summary>
        public void UnselectAll()
        {
            try
            {
                isMultiSelectionChangeActive = true;

                if (0 < SelectedContainers.Count)
                {
                    // Read before clearing. IsFocused is logical focus, so a container whose child
                    // element holds focus may not match, and the anchor is then left alone.
                    var focusedItem = SelectedContainers.FirstOrDefault(i => i.IsFocused);
                    this.ClearSelectedContainers();
                    this.ClearSelectedValues();
                    this.RaiseSelectedValuesChanged(this, EventArgs.Empty);

                    // The anchor end moves only when a selected container had focus; otherwise it
                    // stays where it was, possibly on a container that is no longer selected.
                    if ((null != focusedItem) && (this.AnchorEndItem != focusedItem))
                        this.AnchorEndItem = focusedItem;
                }
            }
            finally
            {
                isMultiSelectionChangeActive = false;
            }
        }

        /// <summary>
        /// Replaces the multi-selection with the containers of the given data values, searching the
        /// whole tree and expanding collapsed branches that hold a match. Values with no container
        /// are skipped, and a null or empty collection unselects everything. SelectedValuesChanging
        /// is not raised. Afterwards focus goes to the first matched container and the anchor end
        /// to the last; AnchorStartItem is left unchanged.
        /// </summary>
        public void SelectValues(ICollection values)
        {
            try
            {
                isMultiSelectionChangeActive = true;

                // 新規選択候補のみ抽出
                var candidateNewItems = new List<TreeViewItem>();
                // Each lookup starts at the root and may expand collapsed branches on the way;
                // values with no container are dropped.
                if (null != values)
                {
                    foreach (var value in values)
                    {
                        var targetItem = GetTreeViewItemFromObject(this, value);
                        if (null != targetItem)
                            candidateNewItems.Add(targetItem);
                    }
                }

                // 作業用フラグ
                bool isSelectedITemUpcate = false;

                // 選択解除
                foreach (var i in SelectedContainers.ToArray())
                {
                    // Candidates are compared by container reference. A value listed twice gives
                    // the same container twice, and AddToSelectedContainers skips the repeat.
                    if (!candidateNewItems.Contains(i))
                    {
                        this.RemoveFromSelectedContainers(i);
                        isSelectedITemUpcate = true;
                    }
                }
                // 選択追加
                foreach (var i in candidateNewItems)
                {
                    // Every candidate counts as a change, even one already selected, so passing
                    // the current selection still raises SelectedValuesChanged. Example: A is
                    // selected and the values are {A, B}; nothing is removed, A and B are added,
                    // and the event is raised once.
                    this.AddToSelectedContainers(i);
                    isSelectedITemUpcate = true;
                }

                // 変更イベント呼び出し
                if (isSelectedITemUpcate)
                {
                    // Brings SelectedValues back in line with SelectedContainers, dropping entries
                    // that no selected container holds.
                    this.RefreshSelectedValues();
                    this.RaiseSelectedValuesChanged(this, EventArgs.Empty);
                }

                // アンカー更新
                if (0 < candidateNewItems.Count)
                {
                    // FocusToItem may defer focus to a later dispatcher pass if the container
                    // cannot take it at once.
                    var newStartItem = candidateNewItems.First();
                    FocusToItem(newStartItem);

                    // The order of the values collection, not tree order, decides which container
                    // is first and which is last. With one matched value, the same container
                    // receives both focus and the anchor end.
                    var newEndItem = candidateNewItems.Last();
                    if (this.AnchorEndItem != newEndItem)
                        this.AnchorEndItem = newEndItem;
                }
            }
            finally
            {
                isMultiSelectionChangeActive = false;
            }
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// When the source is swapped, the filter of the old source's default collection view is
        /// copied to the new source's default view, so a filter set there survives the swap. The
        /// selection is then cleared and SelectedValuesChanged raised, while SelectedContainers
        /// still holds the old containers.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            Predicate<object> oldFilter = null;
            // The old filter is read only when both sources exist, so setting the first source or
            // clearing the source copies nothing.
            if ((null != oldValue) && (null != newValue))
            {
                ICollectionView oldView = CollectionViewSource.GetDefaultView(oldValue);
                if ((null != oldView) && oldView.CanFilter)
                    oldFilter = oldView.Filter;
            }

            if ((null != oldFilter) && (null != newValue))
            {
                ICollectionView newView = CollectionViewSource.GetDefaultView(newValue);
                if ((null != newView) && newView.CanFilter)
                    newView.Filter = oldFilter;
            }

            this.ClearSelectedContainers();
            this.ClearSelectedValues();
            this.RaiseSelectedValuesChanged(this, EventArgs.Empty);

            base.OnItemsSourceChanged(oldValue, newValue);
        }

        /// <summary>
        /// Turns a native single-selection change into the multi-selection. It acts only when no
        /// batch method has isMultiSelectionChangeActive set, for example on plain clicks, plain
        /// arrow navigation, or code that sets IsSelected directly.
        /// </summary>
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // 直接 C# から項目操作を行ったときに発生するイベント
            if (!isMultiSelectionChangeActive)
            {
                bool isSelectedItemChanged = false;

                // The old value is looked up with isNotChange false, so that search never expands
                // collapsed branches; the search for the new value may expand its ancestors to
                // realize its container.
                var oldItem = GetTreeViewItemFromObject(this, e.OldValue, false);
                var newItem = GetTreeViewItemFromObject(this, e.NewValue);

                // 追加項目追加
                if (newItem != null)
                {
                    // アンカー更新
                    if (this.AnchorStartItem != newItem)
                        this.AnchorStartItem = newItem;
                    // A native selection resets both anchors to the newly selected container, so
                    // the next Shift gesture ranges from it.
                    if (this.AnchorEndItem != newItem)
                        this.AnchorEndItem = newItem;

                    // Because the new container is now the anchor start, adding it keeps its
                    // native IsSelected true.
                    this.AddToSelectedContainers(newItem);
                    isSelectedItemChanged = true;
                }
                else if (oldItem != null)
                {
                    // With no container for the new value, for example when the new value is null,
                    // only the old container leaves the multi-selection.
                    this.RemoveFromSelectedContainers(oldItem);
                    isSelectedItemChanged = true;
                }

                // 追加項目単独の場合以外はCTRL,SHIFTの管理とみなし単独選択を除去
                if (!IsControlKeyDown && !IsShiftKeyDown && (newItem != null) && (newItem != oldItem))
                {
                    // アイテム除去
                    var removeTvis = SelectedContainers.Where(i => i != newItem).ToArray();
                    // Without Ctrl or Shift, a native change collapses the selection to the new
                    // container. Example: A and B are selected and C is plain-clicked; the anchors
                    // move to C, C is added, A and B are removed, and one SelectedValuesChanged is
                    // raised. With Ctrl or Shift held, earlier containers are kept.
                    foreach (var i in removeTvis)
                    {
                        this.RemoveFromSelectedContainers(i);
                        isSelectedItemChanged = true;
                    }
                }

                // 選択イベント呼出
                if (isSelectedItemChanged)
                {
                    this.RefreshSelectedValues();
                    this.RaiseSelectedValuesChanged(this, EventArgs.Empty);
                }
            }

            // The base call runs in every case, so the native SelectedItemChanged event still
            // reaches its handlers.
            base.OnSelectedItemChanged(e);
        }

        /// <summary>
        /// Handles selection keys in the preview phase. Keys marked handled here are kept from the
        /// base TreeView navigation by OnKeyDown, so Shift gestures do not also move the native
        /// selection. Keys without Ctrl or Shift fall through to the base TreeView, and its
        /// selection change then arrives in OnSelectedItemChanged.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // The base preview handler runs before any case below, so marking a key handled
                // here affects only later handlers.
                base.OnPreviewKeyDown(e);
                if (IsControlKeyDown)
                {
                    // Control + ?
                    switch (e.Key)
                    {
                        // Ctrl+Space toggles the container at the anchor end, which acts as the
                        // cursor while Ctrl is held; Ctrl+Shift+Space is left to other handlers.
                        case Key.Space:
                            {
                                if (!this.IsShiftKeyDown)
                                {
                                    this.ToggleSelection(this.AnchorEndItem);
                                    e.Handled = true;
                                }
                            }
                            break;

                        case Key.Up:
                            {
                                var isNotSelectChanged = true;
                                // Ctrl+Up moves only the cursor: the anchor end goes one container
                                // up, clamped at the first, and the selection stays as it is. With
                                // Shift also held, the range from the anchor start to that
                                // container is added to the selection, and the anchor end moves
                                // only if that was not cancelled.
                                var newItem = this.GetRelativeItem(this.AnchorEndItem, -1);
                                if (this.IsShiftKeyDown)
                                {
                                    // Control + Shift + ↑
                                    isNotSelectChanged = this.AddSelectedItems(this.AnchorStartItem, newItem);
                                }

                                if (isNotSelectChanged && (AnchorEndItem != newItem))
                                    this.AnchorEndItem = newItem;
                            }
                            break;

                        case Key.Down:
                            {
                                var isNotSelectChanged = true;
                                // Same as Ctrl+Up, one container down and clamped at the last.
                                var newItem = this.GetRelativeItem(this.AnchorEndItem, 1);
                                if (this.IsShiftKeyDown)
                                {
                                    // Control + Shift + ↓
                                    isNotSelectChanged = this.AddSelectedItems(this.AnchorStartItem, newItem);
                                }

                                if (isNotSelectChanged && (AnchorEndItem != newItem))
                                    this.AnchorEndItem = newItem;
                            }
                            break;

                        case Key.Home:
                            {
                                var isNotSelectChanged = true;
                                // The target is the first realized container, or null when the
                                // tree has none.
                                var newItem = this.GetFirstItem();
                                if (this.IsShiftKeyDown)
                                {
                                    // Control + Shift + Home
                                    isNotSelectChanged = this.AddSelectedItems(this.AnchorStartItem, newItem);
                                }

                                if (isNotSelectChanged && (AnchorEndItem != newItem))
                                    this.AnchorEndItem = newItem;
                            }
                            break;

                        case Key.End:
                            {
                                var isNotSelectChanged = true;
                                // The target is the last realized container, or null when the tree
                                // has none.
                                var newItem = this.GetLastItem();
                                if (this.IsShiftKeyDown)
                                {
                                    // Control + Shift + End
                                    isNotSelectChanged = this.AddSelectedItems(this.AnchorStartItem, newItem);
                                }

                                if (isNotSelectChanged && (AnchorEndItem != newItem))
                                    this.AnchorEndItem = newItem;
                            }
                            break;
                    }
                }
                else
                {
                    // 単独キー
                    switch (e.Key)
                    {
                        // Shift+Up makes the selection the range from the anchor start to the
                        // container above the anchor end. Example: with the anchor start at index
                        // 2 and the anchor end at 4, the new end is 3 and the selection becomes
                        // indexes 2 and 3. The key is marked handled even when the change was
                        // cancelled, so the base TreeView never moves its native selection.
                        case Key.Up:
                            {
                                if (IsShiftKeyDown)
                                {
                                    // Shift + ↑
                                    var newAnchorEnd = this.GetRelativeItem(this.AnchorEndItem, -1);
                                    // ReplaceSelectedItems raises SelectedValuesChanging with the
                                    // range's values and returns false if it is cancelled; the
                                    // anchor end then stays put.
                                    var isSelectChanged = this.ReplaceSelectedItems(this.AnchorStartItem, newAnchorEnd, true);
                                    if (isSelectChanged)
                                    {
                                        // アンカー更新&& 選択更新 ?
                                        if (this.AnchorEndItem != newAnchorEnd)
                                            this.AnchorEndItem = newAnchorEnd;

                                        // Scrolls the new anchor end into view, so the moving edge
                                        // of the range stays visible.
                                        if (this.AnchorEndItem != null)
                                            this.AnchorEndItem.BringIntoView();
                                    }
                                    e.Handled = true;
                                }
                            }
                            break;

                        // Shift+Down mirrors Shift+Up one container down, clamped at the last.
                        case Key.Down:
                            {
                                if (IsShiftKeyDown)
                                {
                                    // Shift + ↓
                                    var newAnchorEnd = this.GetRelativeItem(this.AnchorEndItem, 1);
                                    var isSelectChanged = this.ReplaceSelectedItems(this.AnchorStartItem, newAnchorEnd, true);
                                    if (isSelectChanged)
                                    {
                                        // アンカー更新 && 選択更新 ?
                                        if (this.AnchorEndItem != newAnchorEnd)
                                            this.AnchorEndItem = newAnchorEnd;

                                        if (this.AnchorEndItem != null)
                                            this.AnchorEndItem.BringIntoView();
                                    }
                                    e.Handled = true;
                                }
                            }
                            break;

                        // Shift+Home makes the selection the range from the anchor start to the
                        // first realized container.
                        case Key.Home:
                            {
                                if (IsShiftKeyDown)
                                {
                                    // Shift + Home
                                    var newAnchorEnd = this.GetFirstItem();
                                    var isSelectChanged = this.ReplaceSelectedItems(this.AnchorStartItem, newAnchorEnd, true);
                                    if (isSelectChanged)
                                    {
                                        // アンカー更新 && 選択更新 ?
                                        if (this.AnchorEndItem != newAnchorEnd)
                                            this.AnchorEndItem = newAnchorEnd;

                                        if (this.AnchorEndItem != null)
                                            this.AnchorEndItem.BringIntoView();
                                    }
                                    e.Handled = true;
                                }
                            }
                            break;

                        // Shift+End makes the selection the range from the anchor start to the
                        // last realized container.
                        case Key.End:
                            {
                                if (IsShiftKeyDown)
                                {
                                    // Shift + End
                                    var newAnchorEnd = this.GetLastItem();
                                    var isSelectChanged = this.ReplaceSelectedItems(this.AnchorStartItem, newAnchorEnd, true);
                                    if (isSelectChanged)
                                    {
                                        // アンカー更新 && 選択更新 ?
                                        if (this.AnchorEndItem != newAnchorEnd)
                                            this.AnchorEndItem = newAnchorEnd;

                                        if (this.AnchorEndItem != null)
                                            this.AnchorEndItem.BringIntoView();
                                    }
                                    e.Handled = true;
                                }
                            }
                            break;

                        // Shift+PageUp is only swallowed, so neither this class nor the base
                        // TreeView acts on it.
                        case Key.Prior:
                            {
                                // EditableCodeのPageUp キー対応保留に対応
                                if (IsShiftKeyDown)
                                {
                                    // Shift + PageUp
                                    e.Handled = true;
                                }
                            }
                            break;

                        // Shift+PageDown is swallowed the same way.
                        case Key.Next:
                            {
                                // EditableCodeのPageDown キー対応保留に対応
                                if (IsShiftKeyDown)
                                {
                                    // Shift + PageDown
                                    e.Handled = true;
                                }
                            }
                            break;

                        // Shift+Left and Shift+Right are swallowed as well, so the base TreeView
                        // cannot act on them while Shift is held.
                        case Key.Left:
                        case Key.Right:
                            {
                                if (IsShiftKeyDown)
                                {
                                    // Shift + ← / →
                                    e.Handled = true;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Skips the base TreeView navigation for keys already handled in OnPreviewKeyDown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Sends Ctrl and Shift clicks to the multi-selection methods and marks them handled, so
        /// the base TreeView does not select natively. A plain click on an unselected container is
        /// left alone: the base selects it, and OnSelectedItemChanged collapses the selection to
        /// it.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                base.OnPreviewMouseLeftButtonDown(e);
                // Maps the clicked element, such as a text block inside the item template, to a
                // TreeViewItem above it; a null result ends handling here.
                var newContainer = FindParentTreeViewItem(e.OriginalSource);
                if (null != newContainer)
                {
                    // A disabled container gets no selection change here.
                    if (newContainer.IsEnabled)
                    {
                        if (this.IsControlKeyDown)
                        {
                            // Ctrl+Shift+click adds the range from the anchor start to the clicked
                            // container and keeps everything already selected.
                            if (this.IsShiftKeyDown)
                            {
                                // Control + Shift + 左クリック
                                var isSelectChanged = this.AddSelectedItems(this.AnchorStartItem, newContainer);
                                if (isSelectChanged)
                                {
                                    // アンカー更新 && 選択更新 ?
                                    if (AnchorEndItem != newContainer)
                                        AnchorEndItem = newContainer;
                                }
                                e.Handled = true;
                            }
                            else
                            {
                                // Control + 左クリック
                                var anchorCandidate = newContainer;
                                // Ctrl+click toggles the clicked container, and the anchor end
                                // follows it whether it was added or removed, unless
                                // SelectedValuesChanging cancelled.
                                var isSelectChanged = this.ToggleSelection(newContainer);
                                if (isSelectChanged)
                                {
                                    // アンカー更新 && 選択更新 ?
                                    if (AnchorEndItem != anchorCandidate)
                                        AnchorEndItem = anchorCandidate;
                                }
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            // Shift+click makes the selection exactly the range from the anchor
                            // start to the clicked container. Example: with the anchor start at
                            // index 1 and a click at index 4, the selection becomes indexes 1 to 4
                            // and the anchor end moves to 4.
                            if (this.IsShiftKeyDown)
                            {
                                // Shift + 左クリック
                                var isSelectChanged = this.ReplaceSelectedItems(this.AnchorStartItem, newContainer, true);
                                if (isSelectChanged)
                                {
                                    // アンカー更新 && 選択更新 ?
                                    if (AnchorEndItem != newContainer)
                                        AnchorEndItem = newContainer;
                                }
                                e.Handled = true;
                            }
                            else
                            {
                                // Plain click on an already selected container. If it is the
                                // anchor start, its native IsSelected is already true, so no
                                // SelectedItemChanged follows the click. Both anchors are moved
                                // here first; then ReplaceSelectedItems with a one-item range
                                // reduces the selection to this container without raising
                                // SelectedValuesChanging. The click is not marked handled, so the
                                // base handler still runs.
                                if (newContainer.IsSelected)
                                {
                                    // 選択中の場合は OnSelectedItemChanged 予定のアンカー変更を邪魔するため先回り
                                    if (AnchorStartItem != newContainer)
                                        AnchorStartItem = newContainer;
                                    if (AnchorEndItem != newContainer)
                                        AnchorEndItem = newContainer;

                                    // パラメータを再送して、選択シーケンスを一時除去
                                    var isSelectChanged = this.ReplaceSelectedItems(newContainer, newContainer, false);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// As in OnKeyDown, the base handler runs only when the preview handler did not mark the
        /// click handled.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                base.OnMouseLeftButtonDown(e);
            }
        }
        #endregion Protected Methods

        #region PrivateProperty
        /// <summary>
        /// Reads the live keyboard state at call time rather than state stored in an event, so it
        /// also works from OnSelectedItemChanged, which carries no key information.
        /// </summary>
        private bool IsControlKeyDown
        {
            get
            {
                return ((ModifierKeys.Control & Keyboard.Modifiers) == ModifierKeys.Control);
            }
        }

        /// <summary>
        /// Shift counterpart of IsControlKeyDown; other modifiers held at the same time do not
        /// change either result.
        /// </summary>
        private bool IsShiftKeyDown
        {
            get
            {
                return ((ModifierKeys.Shift & Keyboard.Modifiers) == ModifierKeys.Shift);
            }
        }
        #endregion PrivateProperty

        #region Private Methods
        /// <summary>
        /// Moves keyboard focus to a container unless the container or one of its descendants
        /// already holds it. If the first attempt fails, one retry is queued on the Livet UI
        /// dispatcher at ContextIdle priority, which runs after pending input, layout and render
        /// work, and the retry checks focus again before acting.
        /// </summary>
        private void FocusToItem(TreeViewItem container)
        {
            if ((container != null) && (!container.IsKeyboardFocusWithin))
            {
                Keyboard.Focus(container);
                // Keyboard.Focus can leave focus elsewhere; this check decides whether to queue
                // the retry.
                if (!container.IsKeyboardFocusWithin)
                {
                    Livet.DispatcherHelper.UIDispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            if (!container.IsKeyboardFocusWithin)
                            {
                                Keyboard.Focus(container);
                            }
                        }),
                        System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
        }

        /// <summary>
        /// Adds or removes one container, chosen by its IsItemSelected flag, after offering the
        /// resulting full selection to SelectedValuesChanging. Example: with A and B selected,
        /// toggling C proposes [A, B, C], and toggling B instead proposes [A]. Returns true only
        /// when the change was applied; a null container returns false with no events.
        /// </summary>
        private bool ToggleSelection(TreeViewItem container)
        {
            var isSelectChanged = false;
            // If no anchor start exists yet, the toggled container becomes it, so a later Shift
            // gesture has a start.
            if (container != null)
            {
                // 選択アンカー初回設定
                if (AnchorStartItem == null)
                    AnchorStartItem = container;

                try
                {
                    isMultiSelectionChangeActive = true;
                    // The attached flag, not the native IsSelected, tells whether the container is
                    // part of the multi-selection.
                    if (!GetIsItemSelected(container))
                    {
                        // 選択フラグの立っていないコンテナの場合

                        // 選択アイテム候補準備
                        var candidatedItems = new List<object>();
                        // The proposal lists data values, not containers, and the toggled value is
                        // not added a second time.
                        candidatedItems.AddRange(SelectedContainers.Select(i => i.DataContext));
                        if (!candidatedItems.Contains(container.DataContext))
                            candidatedItems.Add(container.DataContext);

                        // ユーザイベント発火
                        var eventArg = new CancelSelectValuesEventArgs(candidatedItems, false);
                        // A handler may set Cancel; nothing has been changed yet at this point.
                        RaiseSelectedValuesChanging(this, eventArg);

                        // 選択処理キャンセル確認
                        if (!eventArg.Cancel)
                        {
                            isSelectChanged = true;
                            
                            // コンテナの選択状態変更
                            this.AddToSelectedContainers(container);
                        }
                    }
                    else
                    {
                        // 選択中の場合

                        // 選択アイテム候補準備
                        var candidatedItems = new List<object>();
                        // Only the first entry equal to the DataContext is removed from the
                        // proposal.
                        candidatedItems.AddRange(SelectedContainers.Select(i => i.DataContext));
                        if (candidatedItems.Contains(container.DataContext))
                            candidatedItems.Remove(container.DataContext);

                        // ユーザイベント発火
                        var eventArg = new CancelSelectValuesEventArgs(candidatedItems, false);
                        // A handler may cancel the removal; the container stays selected in that
                        // case.
                        RaiseSelectedValuesChanging(this, eventArg);

                        // 選択処理キャンセル確認
                        if (!eventArg.Cancel)
                        {
                            isSelectChanged = true;
                            this.RemoveFromSelectedContainers(container);
                        }
                    }

                    if (isSelectChanged)
                    {
                        this.RefreshSelectedValues();
                        this.RaiseSelectedValuesChanged(this, EventArgs.Empty);
                    }
                }
                finally
                {
                    isMultiSelectionChangeActive = false;
                }
            }
            return isSelectChanged;
        }

        /// <summary>
        /// Adds the range between the two containers to the existing selection. The Changing
        /// proposal lists only the range's values, not the full resulting selection. Example: with
        /// the containers at indexes 0 and 5 selected and a range from 2 to 3, the proposal is [2,
        /// 3] and the result is 0, 2, 3 and 5. An empty range, as with a null or unrealized end,
        /// still passes the event, raises SelectedValuesChanged and returns true.
        /// </summary>
        private bool AddSelectedItems(TreeViewItem startContainer, TreeViewItem endContainer)
        {
            var isSelectChanged = false;
            try
            {
                isMultiSelectionChangeActive = true;
                // Range bounds are looked up in the flattened realized containers; an end not
                // among them yields an empty range.
                var newSelected = GetNewSelectedValuesCandidate(startContainer, endContainer);

                // 選択アイテム候補準備
                var candidatedItems = new List<object>();
                candidatedItems.AddRange(newSelected.Select(i => i.DataContext));

                // ユーザイベント発火
                var eventArg = new CancelSelectValuesEventArgs(candidatedItems, false);
                this.RaiseSelectedValuesChanging(this, eventArg);

                // 選択処理キャンセル確認
                if (!eventArg.Cancel)
                {
                    isSelectChanged = true;
                    foreach (var i in newSelected)
                        this.AddToSelectedContainers(i);

                    if (isSelectChanged)
                    {
                        this.RefreshSelectedValues();
                        this.RaiseSelectedValuesChanged(this, EventArgs.Empty);
                    }
                }
            }
            finally
            {
                isMultiSelectionChangeActive = false;
            }
            return isSelectChanged;
        }

        /// <summary>
        /// Makes the selection exactly the range between the two containers; with raiseEvent false,
        /// SelectedValuesChanging is skipped. Example: with indexes 0, 1, 2 and 5 selected and a
        /// range from 2 to 4, containers 0, 1 and 5 are removed and 3 and 4 are added. An empty
        /// range clears the whole selection. Returns false only when the event was cancelled.
        /// </summary>
        private bool ReplaceSelectedItems(TreeViewItem startContainer, TreeViewItem endContainer, bool raiseEvent)
        {
            var isSelectChanged = false;
            try
            {
                isMultiSelectionChangeActive = true;
                var newSelected = GetNewSelectedValuesCandidate(startContainer, endContainer);

                // イベント発火
                bool isEventCancel = false;
                if (raiseEvent)
                {
                    // 選択アイテム候補準備
                    var candidatedItems = new List<object>();
                    candidatedItems.AddRange(newSelected.Select(i => i.DataContext));

                    // ユーザイベント発火
                    var eventArg = new CancelSelectValuesEventArgs(candidatedItems, false);
                    this.RaiseSelectedValuesChanging(this, eventArg);
                    isEventCancel = eventArg.Cancel;
                }

                // 選択処理キャンセル確認
                if (!isEventCancel)
                {
                    // Without an event, or with one that was not cancelled, the change is always
                    // reported as made, even when the selection already equalled the range.
                    isSelectChanged = true;
                    // 不要アイテム無選択へ変更
                    foreach (var i in SelectedContainers.ToArray())
                    {
                        // The loop walks a snapshot taken with ToArray, because
                        // RemoveFromSelectedContainers removes entries from SelectedContainers
                        // while it runs.
                        if (!newSelected.Contains(i))
                            this.RemoveFromSelectedContainers(i);
                    }
                    // 必要アイテム選択へ変更
                    foreach (var i in newSelected)
                        this.AddToSelectedContainers(i);
                }

                // 選択状態終了
                if (isSelectChanged)
                {
                    this.RefreshSelectedValues();
                    this.RaiseSelectedValuesChanged(this, EventArgs.Empty);
                }
            }
            finally
            {
                isMultiSelectionChangeActive = false;
            }
            return isSelectChanged;
        }

        /// <summary>
        /// Returns the inclusive range between the two containers in flattened display order,
        /// whichever end comes first. For example, start at index 5 and end at index 2 gives the
        /// items at 2, 3, 4 and 5. Returns an empty list when the tree has no realized containers,
        /// or when either end is not among them, for example a null anchor start.
        /// </summary>
        private IList<TreeViewItem> GetNewSelectedValuesCandidate(TreeViewItem startContainer, TreeViewItem endContainer)
        {
            var containers = FlattenItems<TreeViewItem>(this);
            if (containers == null || !containers.Any())
                return new List<TreeViewItem>();

            var newValidContainers = new List<TreeViewItem>();
            int startItemIndex = containers.IndexOf(startContainer);
            int endItemIndex = containers.IndexOf(endContainer);
            if (0 <= startItemIndex && startItemIndex < containers.Count
                && 0 <= endItemIndex && endItemIndex < containers.Count)
            {
                if (startItemIndex > endItemIndex)
                {
                    var temp = startItemIndex;
                    startItemIndex = endItemIndex;
                    endItemIndex = temp;
                }

                for (var i = startItemIndex; i <= endItemIndex; ++i)
                {
                    newValidContainers.Add(containers[i]);
                }
            }
            return newValidContainers;
        }

        /// <summary>
        /// Depth-first search for the container of a data item: first among parentItem's direct
        /// items, then down each realized child container. UpdateLayout is forced before each
        /// lookup, because containers of a freshly expanded item are generated only during layout.
        /// Returns null when no container is found, including for a null target. With isNotChange
        /// true, the search can touch every branch, laying out each collapsed one it opens.
        /// </summary>
        private TreeViewItem GetTreeViewItemFromObject(
            ItemsControl parentItem,
            object targetObject,
            bool isNotChange = true
            )
        {
            // A null target, or a parent without a generator, ends the search with null at once.
            if (parentItem != null
                && parentItem.ItemContainerGenerator != null
                && targetObject != null)
            {
                // The TreeViewEx root counts as expanded, so the collapse step at the end applies
                // only to TreeViewItem parents.
                var currentExpanded = true;
                if (parentItem is TreeViewItem)
                {
                    // parentItemが折りたたまれてる場合だと配下の要素アイテムが作成されていないので、目的オブジェクトのコンテナを作成するために親を展開しておく
                    // 確認で戻す場合は保持しておく

                    currentExpanded = ((TreeViewItem)parentItem).IsExpanded;
                    // The parent is expanded only when isNotChange is true. If the target is not
                    // found below it, the parent is collapsed again after its children are
                    // searched. So a parent stays expanded only when it holds the target.
                    if (!((TreeViewItem)parentItem).IsExpanded && isNotChange)
                        ((TreeViewItem)parentItem).IsExpanded = true;
                }

                // 木構造変更通知 
                parentItem.UpdateLayout();

                // ContainerFromItem finds the target only among parentItem's own direct items.
                var container = parentItem.ItemContainerGenerator.ContainerFromItem(targetObject) as TreeViewItem;
                if (container != null)
                {
                    return container;
                }

                // ContainerFromIndex returns only realized child containers, so children that
                // never got one are not searched.
                for (int i = 0; i < parentItem.Items.Count; i++)
                {
                    container = parentItem.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                    if (container != null)
                    {
                        container = GetTreeViewItemFromObject(container, targetObject, isNotChange);
                        if (container != null)
                        {
                            return container;
                        }
                    }
                }

                if (!currentExpanded)
                {
                    // 確認のみの場合はもどしておく
                    if (parentItem is TreeViewItem)
                    {
                        ((TreeViewItem)parentItem).IsExpanded = false;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the container a given number of steps away in the flattened realized order,
        /// clamped to the ends. Example: with 5 containers, the current one at index 4 and a step
        /// of +1, the new index is 5, so the last container (index 4) is returned; from index 0
        /// with a step of -1, index 0 is returned. Returns null for a null input or for one not in
        /// the list.
        /// </summary>
        private TreeViewItem GetRelativeItem(TreeViewItem treeViewItem, int relativePosition)
        {
            if (treeViewItem == null)
                return null;

            var containers = FlattenItems<TreeViewItem>(this);
            if (containers == null || !containers.Any())
                return null;

            // 相対位置取得
            var currentIndex = containers.IndexOf(treeViewItem);
            if (0 <= currentIndex)
            {
                var newIndex = currentIndex + relativePosition;
                if (0 <= newIndex)
                {
                    if (newIndex < containers.Count)
                    {
                        // 範囲内の位置にある項目を返す
                        return containers[newIndex];
                    }
                    else
                    {
                        // 範囲以上を指している場合は最端の項目を返す
                        return containers[containers.Count - 1];
                    }
                }
                else
                {
                    // 範囲以下を指している場合は最端の項目を返す
                    return containers[0];
                }
            }
            return null;
        }

        private TreeViewItem GetFirstItem()
        {
            var containers = FlattenItems<TreeViewItem>(this);
            if (containers == null)
                return null;

            // ElementAtOrDefault yields null for an empty list instead of throwing.
            return containers.ElementAtOrDefault(0);
        }

        private TreeViewItem GetLastItem()
        {
            var containers = FlattenItems<TreeViewItem>(this);
            if (containers == null)
                return null;

            // On an empty list Count - 1 is -1, and ElementAtOrDefault returns null for it instead
            // of throwing.
            return containers.ElementAtOrDefault(containers.Count - 1);
        }

        /// <summary>
        /// Builds a pre-order depth-first list of realized containers: each container followed by
        /// all of its realized descendants. For expanded branches this matches top-to-bottom
        /// display order, and it defines every range and arrow step in this class.
        /// </summary>
        private IList<T> FlattenItems<T>(ItemsControl parentItem) where T : ItemsControl
        {
            ThrowIf.Null(parentItem, "parentItem");

            var itemList = new List<T>();
            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                // ContainerFromIndex gives null for items whose container has not been generated,
                // for example in a branch never expanded; such items are skipped along with their
                // subtree.
                var container = parentItem.ItemContainerGenerator.ContainerFromIndex(i) as T;
                if (container != null)
                {
                    itemList.Add(container);
                    var childrenItems = FlattenItems<T>(container);
                    if (childrenItems != null)
                        itemList.AddRange(childrenItems);
                }
            }
            return itemList;
        }

        /// <summary>
        /// Only Visual and Visual3D sources are walked up the visual tree. A click whose original
        /// source is a content element, such as a Run, returns null and is ignored by the click
        /// handler.
        /// </summary>
        private TreeViewItem FindParentTreeViewItem(object eventSource)
        {
            if (eventSource is Visual || eventSource is System.Windows.Media.Media3D.Visual3D)
            {
                DependencyObject orginalSource = eventSource as DependencyObject;
                return VisualTreeHelperEx.GetAncestorFromType<TreeViewItem>(orginalSource);
            }
            return null;
        }

        /// <summary>
        /// Invokes the handlers synchronously; they set Cancel on the shared argument object, which
        /// the caller reads right after this returns.
        /// </summary>
        private void RaiseSelectedValuesChanging(object sender, CancelSelectValuesEventArgs e)
        {
            if (this.SelectedValuesChanging != null)
                this.SelectedValuesChanging(sender, e);
        }

        /// <summary>
        /// Plain notification with empty arguments; handlers read SelectedValues to get the new
        /// state.
        /// </summary>
        private void RaiseSelectedValuesChanged(object sender, EventArgs e)
        {
            if (this.SelectedValuesChanged != null)
                this.SelectedValuesChanged(sender, e);
        }

        /// <summary>
        /// Adds one container to the multi-selection and keeps its IsItemSelected flag,
        /// SelectedContainers and SelectedValues in step. It also sets the anchor start's native
        /// IsSelected: true when the added container is the anchor start, false otherwise. Changing
        /// IsSelected raises the native SelectedItemChanged, which OnSelectedItemChanged skips
        /// while isMultiSelectionChangeActive is set.
        /// </summary>
        private void AddToSelectedContainers(TreeViewItem item)
        {
            if (!GetIsItemSelected(item))
                SetIsItemSelected(item, true);
            // The anchor start's IsSelected is written only when its value has to change, so no
            // extra SelectedItemChanged is raised.
            if (AnchorStartItem != null)
            {
                var isAnchor = (item == AnchorStartItem);
                if (isAnchor != AnchorStartItem.IsSelected)
                    AnchorStartItem.IsSelected = isAnchor;
            }

            // SelectedValues skips duplicate values and NamedObject placeholders, so two
            // containers with an equal DataContext share one entry.
            if (!SelectedContainers.Contains(item))
                SelectedContainers.Add(item);

            // SelectedItemに依存するIListを変更通知用に操作
            if ((SelectedValues != null)
                && !SelectedValues.Contains(item.DataContext)
                && !IsNamedObject(item.DataContext)
                )
                SelectedValues.Add(item.DataContext);
        }

        /// <summary>
        /// Reverse of AddToSelectedContainers. Removing the anchor start clears its native
        /// IsSelected; removing any other container sets the anchor start's IsSelected to true.
        /// </summary>
        private void RemoveFromSelectedContainers(TreeViewItem item)
        {
            if (GetIsItemSelected(item))
                SetIsItemSelected(item, false);
            if (AnchorStartItem != null)
            {
                var isAnchor = !(item == AnchorStartItem);
                if (isAnchor != AnchorStartItem.IsSelected)
                    AnchorStartItem.IsSelected = isAnchor;
            }

            // The DataContext is removed from SelectedValues even if another selected container
            // holds an equal value; the batch callers run RefreshSelectedValues afterwards, which
            // adds it back.
            if (SelectedContainers.Contains(item))
                SelectedContainers.Remove(item);

            // SelectedItemに依存するIListを変更通知用に操作
            if ((SelectedValues != null)
                && SelectedValues.Contains(item.DataContext))
                SelectedValues.Remove(item.DataContext);
        }

        /// <summary>
        /// Removes containers one by one over a snapshot, so their flags and SelectedValues entries
        /// are cleared along with the list.
        /// </summary>
        private void ClearSelectedContainers()
        {
            var selectedItems = this.SelectedContainers.ToArray();
            foreach (var i in selectedItems)
            {
                this.RemoveFromSelectedContainers(i);
            }
        }

        /// <summary>
        /// Makes SelectedValues hold exactly the DataContext values of SelectedContainers, leaving
        /// out NamedObject placeholders. Stale entries are first gathered in a separate list,
        /// because removing while enumerating SelectedValues would break the enumeration; missing
        /// values are then appended in SelectedContainers order. Entries already present keep their
        /// position.
        /// </summary>
        private void RefreshSelectedValues()
        {
            if (SelectedValues != null)
            {
                // Snapshot of the wanted values; a value may repeat if containers share a
                // DataContext.
                var correctCandidate = SelectedContainers.Select(c => c.DataContext).ToArray();
                // 古い選択値削除
                var removeCandidate = new List<object>();
                foreach (var selected in SelectedValues)
                {
                    if (!correctCandidate.Contains(selected))
                        removeCandidate.Add(selected);
                }
                foreach (var remove in removeCandidate)
                {
                    SelectedValues.Remove(remove);
                }

                // 新しい選択値登録
                foreach (var add in correctCandidate)
                {
                    // The Contains check keeps values unique even when a value repeats in
                    // correctCandidate.
                    if (!SelectedValues.Contains(add) && !IsNamedObject(add))
                        SelectedValues.Add(add);
                }
            }
        }

        /// <summary>
        /// Clears the caller's list in place; a null list is skipped.
        /// </summary>
        private void ClearSelectedValues()
        {
            if (SelectedValues != null)
                SelectedValues.Clear();
        }

        /// <summary>
        /// Detects WPF's internal NamedObject sentinel values by type name, since that type is not
        /// public. Such a value may appear as the DataContext of a container detached from its
        /// item, and is kept out of SelectedValues.
        /// </summary>
        private bool IsNamedObject(object value)
        {
            if (value != null && StringHelper.CompareOrdinal("MS.Internal.NamedObject", value.GetType().FullName))
                return true;
            return false;
        }
        #endregion Private Methods

        #region Private 

        /// <summary>
        /// Backing fields for the two anchors; the end field is written only through AnchorEndItem,
        /// so the IsItemAnchored flag moves with it.
        /// </summary>
        private TreeViewItem anchorStartItem = null;
        private TreeViewItem anchorEndItem = null;
        /// <summary>
        /// Backing list for SelectedContainers, created lazily.
        /// </summary>
        private List<TreeViewItem> selectedContainers = null;
        /// <summary>
        /// Set by batch methods inside try/finally, so native SelectedItemChanged notifications
        /// raised by their own IsSelected writes are ignored; the finally block resets it even when
        /// an event handler throws.
        /// </summary>
        private bool isMultiSelectionChangeActive = false;

        /// <summary>
        /// Derives from TreeViewAutomationPeer with no overrides, so automation behaves as for the
        /// base tree view.
        /// </summary>
        private class TreeViewExAutomationPeer : System.Windows.Automation.Peers.TreeViewAutomationPeer
        {
            public TreeViewExAutomationPeer(TreeViewEx owner)
                : base(owner)
            {

            }
        }

        #endregion Private
    }
}
