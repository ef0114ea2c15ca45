/*
 * Lets the user drag a TreeView item and drop it before, onto or after another item, drawing a
 * preview of the dragged data next to the cursor and a frame or line at the drop spot. A
 * left-button press records a DragInfo. A mouse move beyond the system drag distance builds a
 * one-item DragData and runs the blocking DragDrop.DoDragDrop, and while that runs the drop-side
 * handlers build a fresh DropInfo on every DragEnter, DragOver and Drop. The optional
 * IDragDropHandler makes the start and drop decisions and performs the drop; with none set,
 * dragging and dropping are allowed but no data is touched. The _dragInfo field links the source
 * side to the target side, so only drags started by this same behavior instance can be dropped
 * here. Both adorners are swapped through properties that detach the old one before attaching the
 * new one.
 */
using LmCore.Utility;
using Livet.EventListeners.WeakEvents;
using Navi.Utilities;
using ZenlaLix.WPF.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// TreeView + DragDrop.
    /// 
    /// 参考:
    /// WPF DragDrop 機能を Commands + Behaviors で完全に独立させ、さらに ListBoxItem 以外にも対応する (WPF 4.5)
    /// WPFリストボックスをドラッグ＆ドロップで並び替え
    /// http://www.atmarkit.co.jp/fdotnet/dotnettips/1022drapdroplistbox/drapdroplistbox.html
    /// </summary>
    public class TreeViewDragDropBehavior : BehaviorBase<FrameworkElement>
    {
        #region DragDropHandler 依存プロパティ

        /// <summary>
        /// Optional callback object that CanStartDrag, CanDrop, Drop and the cancel, completion and
        /// failure notifications go through. Each call site treats null as permission to drag and
        /// drop, with no drop action performed and any drag exception swallowed.
        /// </summary>
        public static readonly DependencyProperty DragDropHandlerProperty =
            DependencyProperty.Register("DragDropHandler", typeof(IDragDropHandler), typeof(TreeViewDragDropBehavior),
                                        new PropertyMetadata(null));
        #endregion

        #region AllowCopy 依存プロパティ

        /// <summary>
        /// When true, PrepareDrag offers Copy in addition to Move, and RefreshEffects reports Copy
        /// while Ctrl is held. When false, every drop that passes CanDrop reports Move.
        /// </summary>
        public static readonly DependencyProperty AllowCopyProperty =
            DependencyProperty.Register("AllowCopy", typeof(bool), typeof(TreeViewDragDropBehavior),
                                        new PropertyMetadata(false));
        #endregion

        #region DragSourceAdornerTemplate 依存プロパティ

        /// <summary>
        /// Template for the preview that follows the cursor. It is applied to the DragData object
        /// rather than to the dragged item, so its bindings see Items and Count. With neither this
        /// nor the selector set, no preview is drawn.
        /// </summary>
        public static readonly DependencyProperty DragSourceAdornerTemplateProperty =
            DependencyProperty.Register("DragSourceAdornerTemplate", typeof(DataTemplate),
                                        typeof(TreeViewDragDropBehavior), new PropertyMetadata(null));
        #endregion

        #region DragSourceAdornerTemplateSelector 依存プロパティ

        /// <summary>
        /// Alternative to the template that picks the preview per DragData. Either one alone is
        /// enough for CreateDragSourceAdorner to build the preview.
        /// </summary>
        public static readonly DependencyProperty DragSourceAdornerTemplateSelectorProperty =
            DependencyProperty.Register("DragSourceAdornerTemplateSelector", typeof(DataTemplateSelector),
                                        typeof(TreeViewDragDropBehavior), new PropertyMetadata(null));
        #endregion

        #region DropTargetAdornerBrush 依存プロパティ

        /// <summary>
        /// Colour of the drop marker, gray by default. The change callback stores it on the shared
        /// DropTargetAdornerFactory, not on this behavior instance.
        /// </summary>
        public static readonly DependencyProperty DropTargetAdornerBrushProperty =
            DependencyProperty.Register("DropTargetAdornerBrush", typeof(Brush), typeof(TreeViewDragDropBehavior),
                                        new PropertyMetadata(Brushes.Gray, OnDropTargetAdornerBrushChanged));

        /// <summary>
        /// Copies a new brush onto the single factory instance, so the latest change from any
        /// behavior instance colours every marker created after it. A non-Brush or null value is
        /// ignored and leaves the previous brush in place. The gray default never reaches this
        /// callback; the factory falls back to gray on its own.
        /// </summary>
        private static void OnDropTargetAdornerBrushChanged(DependencyObject o,
                                                            DependencyPropertyChangedEventArgs e)
        {
            Brush brush;
            if (null != (brush = e.NewValue as Brush))
            {
                DropTargetAdornerFactory.GetInstance().BorderBrush = brush;
            }
        }

        #endregion

        /// <summary>
        /// Adorner フレームワーク用の基底クラス
        /// </summary>
        /// <remarks>
        /// 参考：
        /// ドラッグアンドドロップで上下に並び替え、再利用可能なBehaviorを作る
        /// </remarks>
        #region Nested class : DragDropAdornerBase

        private abstract class DragDropAdornerBase : Adorner
        {
            #region constructor / destructor

            /// <summary>
            /// 基底コンストラクタ
            /// </summary>
            protected DragDropAdornerBase(UIElement adornedElement)
                : base(adornedElement)
            {
                // GetAdornerLayer returns null when no AdornerLayer exists above the element. The
                // field then stays null, and Attach, Detatch and Update all do nothing.
                this.adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
                // Hit testing and drops are turned off so the adorner drawn under the cursor never
                // becomes the target of the drag events it is drawn for.
                this.IsHitTestVisible = false;
                this.AllowDrop = false;
            }

            #endregion

            #region AdornerLayer の制御

            /// <summary>
            /// AdornerLayer に対して Adorner の表示を登録する
            /// </summary>
            public void Attach()
            {
                // The isAttached flag makes Attach idempotent, so the same adorner is never added
                // to the layer twice.
                if (null != this.adornerLayer)
                {
                    if (!this.isAttached)
                    {
                        this.adornerLayer.Add(this);
                        this.isAttached = true;
                    }
                }
            }

            /// <summary>
            /// AdornerLayer に対して Adorner の表示を解除する
            /// </summary>
            public void Detatch()
            {
                // Mirrors Attach: the adorner is removed only while attached, so calling this on
                // an adorner that is already detached, or was never attached, does nothing.
                if (null != this.adornerLayer)
                {
                    if (this.isAttached)
                    {
                        this.adornerLayer.Remove(this);
                        this.isAttached = false;
                    }
                }
            }

            /// <summary>
            /// AdornerLayer に登録されている Adorner に再描画の必要が生じたことを通知する
            /// </summary>
            protected void Update()
            {
                // Refreshes only an attached adorner. The layer update lets a changed transform
                // take effect, which is how DragSourceAdorner's new position is applied, and
                // InvalidateVisual requests OnRender again.
                if (null != this.adornerLayer)
                {
                    if (this.isAttached)
                    {
                        this.adornerLayer.Update(this.AdornedElement);
                        this.InvalidateVisual();
                    }
                }
            }

            #endregion

            #region フィールド

            /// <summary>
            /// AdornedElement に対し AdornerLayer が取得できたかどうかの情報を保持する
            /// </summary>
            private readonly AdornerLayer adornerLayer;

            /// <summary>
            /// AdornerLayer に Adorner が登録されておおり表示可能かどうかの情報を保持する
            /// </summary>
            private bool isAttached;

            #endregion
        }

        #endregion

        #region Nested class : DragSourceAdorner

        /// <summary>
        /// ドラッグ中にマウスカーソルの位置にドラッグ中の要素と同じ内容を表示する
        /// 
        /// 参考:
        /// ListBox ドラッグ アンド ドロップのアイテムプレビュー
        /// </summary>
        private class DragSourceAdorner : DragDropAdornerBase
        {
            #region constructor
            /// <summary>
            /// Hosts the preview element, a ContentPresenter built in CreateDragSourceAdorner, over
            /// the window's root content, so the preview can follow the cursor beyond the
            /// TreeView's bounds.
            /// </summary>
            public DragSourceAdorner(UIElement adornedElement, UIElement adornment)
                : base(adornedElement)
            {
                this.IsHitTestVisible = false;
                this.adornment = adornment;
            }

            #endregion

            #region methods

            /// <summary>
            /// Places the preview 20 units right of and 4 units below the cursor, and pulls it left
            /// when it would overflow the adorned element. Example: cursor at (100, 50), last known
            /// preview width 250, adorned width 300. The offset gives (120, 54); the right edge at
            /// 370 exceeds 300 by 70, so X becomes 50.
            /// </summary>
            public void Move(DragEventArgs e)
            {
                Point currentPosition = new Point();

                // A position with negative X or Y is not used; the preview then starts from (0, 0)
                // before the offset is added.
                var relativePosition = TreeViewDragDropBehavior.SafeGetPosition(e, this.AdornedElement);
                if (0.0 <= relativePosition.X && 0.0 <= relativePosition.Y)
                {
                    currentPosition = relativePosition;
                }

                // Before the first layout the render size is zero, so the last non-empty size is
                // used for the overflow check. That size is kept in a static field shared by all
                // previews. While it is still Size.Empty, its width is negative infinity and no
                // shift happens.
                if (0.0 < RenderSize.Width && 0.0 < RenderSize.Height)
                {
                    prevSize = RenderSize;
                }

                currentPosition.Offset(20.0, 4.0);

                var adornedElementWidth = this.AdornedElement.RenderSize.Width;
                var x = currentPosition.X + prevSize.Width;
                if (x > adornedElementWidth)
                {
                    var scrollOffset = adornedElementWidth - x;
                    currentPosition.Offset(scrollOffset, 0.0);
                }

                // Stored before Update so that GetDesiredTransform reads the new position when the
                // layer refreshes.
                this.currentPosition = currentPosition;
                this.Update();
            }
            #endregion

            #region Layout 関連

            /// <summary>
            /// レイアウトを整える (DesiredSize = ActualSize でない場合にここでレイアウトを整える)
            /// </summary>
            protected override Size ArrangeOverride(Size finalSize)
            {
                // Places the preview at the adorner's own origin. The move to the cursor position
                // comes from GetDesiredTransform, not from arrangement.
                if (null != this.adornment)
                {
                    this.adornment.Arrange(new Rect(finalSize));
                }

                return finalSize;
            }

            /// <summary>
            /// 推奨するサイズを計算する
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                // The adorner takes the preview's desired size, which later shows up as RenderSize
                // in Move and feeds prevSize.
                if (null != this.adornment)
                {
                    this.adornment.Measure(constraint);
                    return this.adornment.DesiredSize;
                }

                return constraint;
            }

            /// <summary>
            /// 描画時の変換を取得 desiredTransform と transform とを GeneralTransformGroup で結合して返す
            /// </summary>
            public override GeneralTransform
                GetDesiredTransform(GeneralTransform transform)
            {
                // The translation is added after the layer's own transform, so currentPosition
                // offsets the preview from the adorned element's top-left corner in that element's
                // coordinates.
                var group = new GeneralTransformGroup();
                group.Children.Add(base.GetDesiredTransform(transform));
                group.Children.Add(
                    new TranslateTransform(this.currentPosition.X, this.currentPosition.Y));
                return group;
            }

            /// <summary>
            /// 指定した index で Visual 子を取得する
            /// </summary>
            protected override Visual GetVisualChild(int index)
            {
                // Returns the single preview element for any index. adornment is not null here,
                // because CreateDragSourceAdorner builds this adorner only after it has a preview
                // element.
                return this.adornment;
            }

            /// <summary>
            /// 現在ビジュアル ツリーの一部であるこの ContainerVisual の子の個数
            /// </summary>
            protected override int VisualChildrenCount
            {
                // Exactly one visual child, the preview element.
                get { return 1; }
            }
            #endregion

            #region フィールド

            /// <summary>
            /// adornment 描画情報の一時記録用
            /// </summary>
            private static Size prevSize = Size.Empty;

            /// <summary>
            /// 描画対象の要素
            /// </summary>
            private readonly UIElement adornment;

            /// <summary>
            /// 現在の位置
            /// </summary>
            private Point currentPosition;
            #endregion
        }

        #endregion

        #region Nested class : DropTargetAdornerBase

        /// <summary>
        /// ドロップ可能な位置であることを描画する基底クラス
        /// </summary>
        private abstract class DropTargetAdornerBase : DragDropAdornerBase
        {
            #region constructor
            /// <summary>
            /// Snaps to device pixels so the thin pen strokes of the marker stay sharp. The
            /// DropInfo passed in decides where OnRender draws.
            /// </summary>
            protected DropTargetAdornerBase(UIElement adornedElement, DropInfo dropInfo, Pen pen)
                : base(adornedElement)
            {
                this.SnapsToDevicePixels = true;
                this.dropInfo = dropInfo;
                this.Pen = pen;
            }
            #endregion

            #region properties
            /// <summary>
            /// ドロップ用アドーナの表示色
            /// </summary>
            public Pen Pen { get; set; }

            /// <summary>
            /// Assigning a DropInfo redraws only when the object differs. OnDragEnterOrOver builds
            /// a new DropInfo on every event, so in practice each DragOver redraws the marker.
            /// </summary>
            public DropInfo DropInfo
            {
                get { return this.dropInfo; }
                set
                {
                    if (this.dropInfo != value)
                    {
                        this.dropInfo = value;
                        this.InvalidateVisual();
                    }
                }
            }
            #endregion

            #region フィールド
            /// <summary>
            /// Last drop position to draw; set by the constructor and by the DropInfo setter.
            /// </summary>
            private DropInfo dropInfo;
            #endregion
        }
        #endregion

        #region Nested class : DropTargetRectAdorner

        /// <summary>
        /// ドロップ場所が TreeViewItem 上にある場合、その TreeViewItem に枠を付けて表示する
        /// </summary>
        private class DropTargetRectAdorner : DropTargetAdornerBase
        {
            #region constructor
            /// <summary>
            /// Frame marker used for DropOnto. It is drawn on the adorner layer over the chosen
            /// presenter and does not change the target item itself.
            /// </summary>
            public DropTargetRectAdorner(UIElement adornedElement, DropInfo dropInfo, Pen pen)
                : base(adornedElement, dropInfo, pen)
            {
            }
            #endregion

            #region methods
            /// <summary>
            /// 上書きのレンダリング動作を定義するよう要求
            /// </summary>
            protected override void OnRender(DrawingContext drawingContext)
            {
                // Only VisualTargetItem matters here; when there is no target item, nothing is
                // drawn.
                var dropInfo = DropInfo;
                TreeViewItem targetItem;
                if (null != (targetItem = dropInfo.VisualTargetItem))
                {
                    // The frame is inset 20 units from the item's left edge, and by half the pen
                    // thickness so the stroke stays inside the item. Example: pen 2, item 200×24
                    // at (0, 48). The rect starts at (20, 49) and is 179×22.
                    Point translatePoint = targetItem.TranslatePoint(new Point(), AdornedElement);
                    const int indent = 20;
                    double edge = Pen.Thickness;
                    double half = edge / 2.0;
                    double headerPlus = indent + half;
                    translatePoint.Offset(indent, half);
                    double width = targetItem.RenderSize.Width - (headerPlus);
                    double height = targetItem.RenderSize.Height - (edge);
                    var rect = new Rect(translatePoint, new Size(width, height));
                    // No fill and a corner radius of 2, so the item's content stays visible
                    // through the frame.
                    drawingContext.DrawRoundedRectangle(null, Pen, rect, 2.0, 2.0);
                }
            }
            #endregion
        }
        #endregion

        #region Nested class : DropTargetLineAdorner

        /// <summary>
        /// ドロップ場所が TreeViewItem と TreeViewItem との隙間にある場合、隙間に線を引いて表示する
        /// </summary>
        private class DropTargetLineAdorner : DropTargetAdornerBase
        {
            #region constructor
            /// <summary>
            /// Insertion-line marker for DropBefore and DropAfter: a small circle at the left end
            /// and a line running to the right edge of the neighbouring container.
            /// </summary>
            public DropTargetLineAdorner(UIElement adornedElement, DropInfo dropInfo, Pen pen)
                : base(adornedElement, dropInfo, pen)
            {
            }

            #endregion

            #region methods

            /// <summary>
            /// 上書きのレンダリング動作を定義するよう要求
            /// </summary>
            protected override void OnRender(DrawingContext drawingContext)
            {
                // The line is placed relative to the container at InsertIndex within the
                // ItemsControl that holds the target item, which is either the TreeView itself or
                // a parent TreeViewItem.
                var dropInfo = DropInfo;
                ItemsControl parent;
                TreeView treeView;
                if (null != (treeView = dropInfo.VisualTarget))
                {
                    parent = treeView;
                    TreeViewItem targetItem;
                    if (null != (targetItem = dropInfo.VisualTargetItem))
                    {
                        // For a nested item this is the parent TreeViewItem, so InsertIndex is
                        // read against that item's children, the same collection DropInfo used
                        // when it computed the index.
                        parent = ItemsControl.ItemsControlFromItemContainer(targetItem);
                        if (null == parent)
                        {
                            return;
                        }
                    }

                    // parent 上で新しいアイテムを挿入しようとする Index
                    int itemCount = parent.Items.Count;
                    // InsertIndex may equal the item count, meaning after the last item. It is
                    // clamped to the last index, and the line is moved below that container
                    // further down. Example: 5 items and InsertIndex 5 use container 4, and the
                    // line sits at its bottom edge.
                    int insertIndex = Math.Min(dropInfo.InsertIndex, itemCount - 1);
                    // When the index has no generated container, ContainerFromIndex gives no
                    // UIElement and nothing is drawn.
                    var element = parent.ItemContainerGenerator.ContainerFromIndex(insertIndex) as UIElement;
                    if (null != element)
                    {
                        var translatePoint = element.TranslatePoint(new Point(), AdornedElement);
                        var targetRect = new Rect(translatePoint, element.RenderSize);
                        // Only the append case moves the line down. For a lower InsertIndex the
                        // line stays on the top edge of that container, between it and the item
                        // above.
                        if (dropInfo.InsertIndex == itemCount)
                        {
                            if (0 < itemCount)
                            {
                                targetRect.Y += element.RenderSize.Height;
                            }
                            else
                            {
                                // With no items in the parent, the line is placed one pen
                                // thickness below the element's top.
                                targetRect.Y += Pen.Thickness;
                            }
                        }

                        // The circle's centre is kept at least ellipseRadius (4) from the left, so
                        // the circle does not reach negative X. The line then starts at the
                        // circle's right edge. Example: targetRect.X = 0 gives a circle centred at
                        // (4, Y) and a line from (8, Y) to the right edge.
                        var point0 = new Point(Math.Max(ellipseRadius, targetRect.X), targetRect.Y);
                        var point1 = new Point(targetRect.Right, targetRect.Y);
                        drawingContext.DrawEllipse(null, Pen, point0, ellipseRadius, ellipseRadius);
                        point0.Offset(ellipseRadius, 0.0);
                        drawingContext.DrawLine(Pen, point0, point1);
                    }
                }
            }

            #endregion

            #region フィールド

            /// <summary>
            /// Radius of the end circle, in device-independent units.
            /// </summary>
            private const int ellipseRadius = 4;

            #endregion
        }
        #endregion

        #region Nested class : DropTargetAdornerFactory

        /// <summary>
        /// ドロッップ可能位置であることを表示する目的で利用する DropTargetAdornerBase シングルトンファクトリ
        /// </summary>
        private class DropTargetAdornerFactory
        {
            #region singleton methods

            /// <summary>
            /// シングルトンのインスタンスを取得する
            /// </summary>
            public static DropTargetAdornerFactory GetInstance()
            {
                // Created on first use and then shared by all behavior instances, so the
                // BorderBrush it holds applies to every TreeView using this behavior.
                return instance ?? (instance = new DropTargetAdornerFactory());
            }
            #endregion

            #region constructor
            private DropTargetAdornerFactory()
            {
            }
            #endregion

            #region properties

            /// <summary>
            /// Set only by OnDropTargetAdornerBrushChanged. While it is null, Create falls back to
            /// gray.
            /// </summary>
            public Brush BorderBrush { get; internal set; }
            #endregion

            #region methods
            /// <summary>
            /// Builds a new adorner of the requested marker type with a new 2-unit pen. Any type
            /// other than the two marker classes yields null, which RefreshDropTargetAdorner treats
            /// as no marker.
            /// </summary>
            public DropTargetAdornerBase Create(Type type, UIElement adornedElement, DropInfo dropInfo)
            {
                DropTargetAdornerBase result = null;
                var pen = new Pen(BorderBrush ?? Brushes.Gray, 2.0);

                if (typeof(DropTargetRectAdorner) == type)
                {
                    result = new DropTargetRectAdorner(adornedElement, dropInfo, pen);
                }
                else if (typeof(DropTargetLineAdorner) == type)
                {
                    result = new DropTargetLineAdorner(adornedElement, dropInfo, pen);
                }

                return result;
            }
            #endregion

            #region static フィールド

            private static DropTargetAdornerFactory instance = null;

            #endregion
        }
        #endregion

        #region Nested class : DragInfo

        /// <summary>
        /// ドラッグ元の情報
        /// </summary>
        private class DragInfo
        {
            /// <summary>
            /// Starts with Effects at None. PrepareDrag later sets Move, plus Copy when allowed,
            /// and the mouse-move handler starts DoDragDrop only when Effects is not None.
            /// </summary>
            public DragInfo()
            {
                this.Effects = DragDropEffects.None;
            }

            /// <summary>
            /// ドラッグ対象となっている コンテナ
            /// </summary>
            public TreeView VisualSource { get; private set; }

            /// <summary>
            /// ドラッグ対象となっている TreeViewItem
            /// </summary>
            public TreeViewItem VisualSourceItem { get; private set; }

            /// <summary>
            /// ドラッグ開始位置
            /// </summary>
            public Point DragStartPosition { get; private set; }

            /// <summary>
            /// ドラッグ開始時に押されていたボタン
            /// </summary>
            public MouseButton MouseButton { get; private set; }

            /// <summary>
            /// ドラッグ対象要素
            /// </summary>
            public object SourceItem { get; private set; }

            /// <summary>
            /// ドロップ時の動作
            /// </summary>
            public DragDropEffects Effects { get; set; }

            /// <summary>
            /// ドラッグ対象のデータ
            /// </summary>
            public DragData Data { get; set; }


            /// <summary>
            /// DragInfo を初期化する
            /// </summary>
            public void Initialize(object associatedObj, MouseButtonEventArgs e)
            {
                // A sender that is not a TreeView leaves VisualSource null. SafeGetPosition then
                // returns (0, 0), no item is looked up, and the mouse-down handler discards this
                // DragInfo.
                this.VisualSource = associatedObj as TreeView;
                // The start position is in TreeView coordinates, the same frame the mouse-move
                // handler uses for its distance check.
                this.DragStartPosition = TreeViewDragDropBehavior.SafeGetPosition(e, this.VisualSource);
                this.MouseButton = e.ChangedButton;

                if (null != this.VisualSource)
                {
                    TreeViewItem treeViewItem = null;
                    DependencyObject originalSource;
                    if (null != (originalSource = e.OriginalSource as DependencyObject))
                    {
                        // e.OriginalSource is the innermost element under the pointer, so the
                        // TreeViewItem is taken from it through GetAncestorFromType. If no item is
                        // found, VisualSourceItem stays null and no drag starts.
                        treeViewItem = VisualTreeHelperEx.GetAncestorFromType<TreeViewItem>(originalSource);
                    }
                    this.VisualSourceItem = treeViewItem;
                    if (null != treeViewItem)
                    {
                        var itemsControl = ItemsControl.ItemsControlFromItemContainer(treeViewItem);
                        if (null != itemsControl)
                        {
                            // The data item is resolved through the generator of the container's
                            // own parent, which is a TreeViewItem for nested nodes, because that
                            // generator is the one that maps this container back to its item.
                            this.SourceItem = itemsControl.ItemContainerGenerator.ItemFromContainer(treeViewItem);
                        }
                    }
                }
            }
        }
        #endregion

        #region Nested class : DragData

        /// <summary>
        /// ドラッグ対象要素の情報
        /// </summary>
        private class DragData
        {
            /// <summary>
            /// Copies the sequence into a list once, so Items can be enumerated again and Count
            /// matches it. PrepareDrag always passes exactly one item.
            /// </summary>
            public DragData(IEnumerable items)
            {
                var itemList = items.Cast<object>().ToList();
                this.Items = itemList;
                this.Count = itemList.Count;
            }

            /// <summary>
            /// ドラッグ対象要素
            /// </summary>
            public IEnumerable Items { get; private set; }

            /// <summary>
            /// ドラッグ対象要素の個数
            /// </summary>
            public int Count { get; private set; }
        }
        #endregion

        #region Nested class : DropInfo

        /// <summary>
        /// ドロップ先の情報
        /// </summary>
        private class DropInfo
        {
            /// <summary>
            /// Effects starts as None and DropTargetAdornerType as null. Both keep these values
            /// unless CanDrop succeeds, in which case the drag shows an allowed effect and a marker
            /// appears.
            /// </summary>
            public DropInfo()
            {
                this.Effects = DragDropEffects.None;
            }

            /// <summary>
            /// ドロップ先になっている コンテナ
            /// </summary>
            public TreeView VisualTarget { get; private set; }

            /// <summary>
            /// ドロップ先になっている TreeViewItem
            /// </summary>
            public TreeViewItem VisualTargetItem { get; private set; }

            /// <summary>
            /// ドロップ位置
            /// </summary>
            public Point DropPosition { get; private set; }

            /// <summary>
            /// ドロップ時に押されていたキー状態
            /// </summary>
            public DragDropKeyStates KeyStates { get; private set; }

            /// <summary>
            /// ドロップ先の要素
            /// </summary>
            public object TargetItem { get; private set; }

            /// <summary>
            /// inserting 挿入位置
            /// </summary>
            public int InsertIndex { get; private set; }


            /// <summary>
            /// ドロップ動作
            /// </summary>
            public DropDestination DropDestination { get; private set; }

            /// <summary>
            /// ドロップ時の動作
            /// </summary>
            public DragDropEffects Effects { get; set; }

            /// <summary>
            /// ドロップしてドロップ先要素に対して行うドロップ動作
            /// </summary>
            public DropMode DropMode { get; private set; }

            /// <summary>
            /// ドロップ先か否かを表示するための Adorner
            /// </summary>
            public Type DropTargetAdornerType { get; set; }

            /// <summary>
            /// ScrollViewer
            /// </summary>
            public ScrollViewer Scroller { get; private set; }


            /// <summary>
            /// DropInfo を初期化する
            /// </summary>
            public void Initialize(object sender, DragEventArgs e)
            {
                // A sender that is not a TreeView leaves VisualTarget null and every other target
                // field at its default, so CanDrop rejects the drop.
                this.VisualTarget = sender as TreeView;
                this.DropPosition = TreeViewDragDropBehavior.SafeGetPosition(e, this.VisualTarget);
                this.KeyStates = e.KeyStates;

                // The ScrollViewer found under the TreeView is used by Scroll to auto-scroll near
                // the top and bottom edges.
                this.Scroller = VisualTreeHelperEx.GetDescendantFromType<ScrollViewer>(this.VisualTarget);

                // DropMode follows only the Ctrl key, whatever AllowCopy says. The drag effect is
                // decided separately in RefreshEffects.
                this.DropMode = (this.KeyStates.HasFlag(DragDropKeyStates.ControlKey) ? DropMode.Copy : DropMode.Move);

                if (null != this.VisualTarget)
                {
                    // InputHitTest returns the topmost element under the drop point, and the
                    // TreeViewItem is then taken from its ancestors.
                    var hit = this.VisualTarget.InputHitTest(DropPosition);
                    TreeViewItem hitItem = null;
                    DependencyObject hitElement;
                    if (null != (hitElement = hit as DependencyObject))
                    {
                        hitItem = VisualTreeHelperEx.GetAncestorFromType<TreeViewItem>(hitElement);
                    }

                    if (null == hitItem)
                    {
                        // ItemsControl にアイテムが存在、かつ、マウス位置が横線に対してヒットするか調べる、
                        // ヒットしていればそのアイテムを hitItem とする 
                        hitItem = this.FilledHorizontalHitTest(this.VisualTarget, DropPosition);
                    }

                    if (null != hitItem)
                    {
                        // The container has to belong to an ItemsControl. Otherwise the hit item
                        // is ignored and all drop fields keep their defaults.
                        ItemsControl targetItmes = ItemsControl.ItemsControlFromItemContainer(hitItem);
                        if (null != targetItmes)
                        {
                            this.VisualTargetItem = hitItem;
                            this.TargetItem = targetItmes.ItemContainerGenerator.ItemFromContainer(hitItem);

                            bool hasChildren = false;
                            // An expanded item with children is taller than its header, because
                            // its RenderSize includes the child rows. For such an item only the
                            // PART_Header presenter's height is used for the thirds below.
                            if (hitItem.IsExpanded && hitItem.HasHeader && hitItem.HasItems)
                            {
                                hasChildren = true;
                            }

                            double itemHeight = hitItem.RenderSize.Height;
                            if (hasChildren)
                            {
                                var contentPresenter = VisualTreeHelperEx.GetDescendantFromName<ContentPresenter>(hitItem, "PART_Header");
                                if (null != contentPresenter)
                                {
                                    itemHeight = contentPresenter.ActualHeight;
                                }
                            }

                            // The pointer's Y inside the hit item decides the destination by
                            // thirds. Example: a header height of 20 gives thresholds 6 and 14. Y
                            // = 3 is DropBefore, Y = 10 is DropOnto, and Y = 17 is DropAfter.
                            var c = SafeGetPosition(e, hitItem).Y;
                            var topThreshold = itemHeight * 0.3;
                            var bottomThreshold = itemHeight * 0.7;

                            // 0      topThreshold              bottomThreshold      itemHeight
                            // ┌────────────┬─────────────────┬────────────────────┐
                            // │            │                 │                    │
                            // │            │                 │                    │
                            // └────────────┴─────────────────┴────────────────────┘

                            if (hasChildren)
                            {
                                // Index of the hit item within its parent's collection, used for
                                // the before and onto cases.
                                var index = targetItmes.ItemContainerGenerator.IndexFromContainer(hitItem);
                                if (c < topThreshold)
                                {
                                    this.InsertIndex = index;
                                    this.DropDestination = DropDestination.DropBefore;
                                }
                                else
                                {
                                    // For an expanded parent, the lower third points into its
                                    // child list: InsertIndex 0 with DropAfter, and the first
                                    // child's container and data item become VisualTargetItem and
                                    // TargetItem. The line adorner therefore draws at the top of
                                    // that child.
                                    if (bottomThreshold < c)
                                    {
                                        this.InsertIndex = 0;
                                        this.DropDestination = DropDestination.DropAfter;
                                        // If the first child has no generated container,
                                        // VisualTargetItem becomes null and CanDrop rejects the
                                        // position.
                                        var firstItem = hitItem.ItemContainerGenerator.ContainerFromIndex(0) as global::System.Windows.Controls.TreeViewItem;
                                        this.VisualTargetItem = firstItem;
                                        this.TargetItem = (null != firstItem) ? hitItem.ItemContainerGenerator.ItemFromContainer(firstItem) : null;
                                    }
                                    else
                                    {
                                        this.InsertIndex = index;
                                        this.DropDestination = DropDestination.DropOnto;
                                    }
                                }
                            }
                            else
                            {
                                if (c < topThreshold)
                                {
                                    var index = targetItmes.ItemContainerGenerator.IndexFromContainer(hitItem);
                                    this.InsertIndex = index;
                                    this.DropDestination = DropDestination.DropBefore;
                                }
                                else
                                {
                                    // Without expanded children, the lower third means after the
                                    // item itself: InsertIndex is its index plus one, so index 2
                                    // gives 3.
                                    if (bottomThreshold < c)
                                    {
                                        var index = targetItmes.ItemContainerGenerator.IndexFromContainer(hitItem);
                                        this.InsertIndex = (1 + index);
                                        this.DropDestination = DropDestination.DropAfter;
                                    }
                                    else
                                    {
                                        var index = targetItmes.ItemContainerGenerator.IndexFromContainer(hitItem);
                                        this.InsertIndex = index;
                                        this.DropDestination = DropDestination.DropOnto;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when no item was hit, even by the horizontal line test, such as
                        // in the empty area below the last row. An empty TreeView sets nothing
                        // here, so nothing can be dropped.
                        var items = this.VisualTarget.Items;
                        if (0 < items.Count)
                        {
                            // Only a point inside the TreeView's top padding counts as before the
                            // first item. Any other point, including one with negative Y, is
                            // treated as after the last top-level item.
                            double topThreshold = this.VisualTarget.Padding.Top;
                            if (0.0 <= this.DropPosition.Y)
                            {
                                if (this.DropPosition.Y <= topThreshold)
                                {
                                    this.InsertIndex = 0;
                                    this.DropDestination = DropDestination.DropBefore;
                                    var firstItem = this.VisualTarget.ItemContainerGenerator.ContainerFromIndex(0) as global::System.Windows.Controls.TreeViewItem;
                                    this.VisualTargetItem = firstItem;
                                    this.TargetItem = (null != firstItem) ? this.VisualTarget.ItemContainerGenerator.ItemFromContainer(firstItem) : null;
                                    // Returns early so that the after-last assignment below does
                                    // not overwrite the before-first result.
                                    return;
                                }
                            }

                            // The last top-level item becomes the target, with InsertIndex equal
                            // to the item count. The line adorner turns this into a line under
                            // that item.
                            var lastIndex = (items.Count - 1);
                            this.InsertIndex = (1 + lastIndex);
                            this.DropDestination = DropDestination.DropAfter;
                            var lastItem = this.VisualTarget.ItemContainerGenerator.ContainerFromIndex(lastIndex) as global::System.Windows.Controls.TreeViewItem;
                            this.VisualTargetItem = lastItem;
                            this.TargetItem = (null != lastItem) ? this.VisualTarget.ItemContainerGenerator.ItemFromContainer(lastItem) : null;
                        }
                    }
                }
            }

            /// <summary>
            /// position を通る横線ジオメトリに対してヒットテスト可能な TreeViewItem を取得
            /// </summary>
            private TreeViewItem FilledHorizontalHitTest(TreeView parent, Point position)
            {
                // Builds a horizontal line across the full TreeView width at the pointer's Y.
                // GetHitElementFromGeometry then looks for a TreeViewItem on that line, which
                // catches points beside an item rather than on it.
                var p0 = new Point(0.0, position.Y);
                var p1 = new Point(parent.RenderSize.Width, position.Y);
                var lineGeometry = new LineGeometry(p0, p1);
                return VisualTreeHelperEx.GetHitElementFromGeometry<TreeViewItem>(parent, lineGeometry);
            }
        }
        #endregion

        #region フィールド

        /// <summary>
        /// 現在ドラッグ対象となっている DragDropAdornerBase オブジェクト
        /// </summary>
        private DragSourceAdorner _currentDragSourceAdorner;

        /// <summary>
        /// 現在ドロップ対象となっている DragDropAdornerBase オブジェクト
        /// </summary>
        private DropTargetAdornerBase _currentDropTargetAdorner;

        /// <summary>
        /// ドラッグ情報を記録したオブジェクト
        /// </summary>
        private DragInfo _dragInfo;

        /// <summary>
        /// ドラッグ中か否か、ドラッグ中の AdornedElement で 2 重に MouseMove が捕捉される問題の せき止めに ...
        /// StackPanel のように Margin = 0 が設定されているコンテナでドラッグ操作を開始したさい、
        /// MouseMove が 2 重に捕捉され ContainerFromElement が呼び出された段階で例外となるのを防止する
        /// </summary>
        private bool _isDragging;
        #endregion

        /// <summary>
        /// Nothing is set up here; events are subscribed in OnSetup once the behavior is attached.
        /// </summary>
        public TreeViewDragDropBehavior()
        {

        }

        /// <summary>
        /// CLR wrapper over DragDropHandlerProperty; read on every drag and drop decision, so a
        /// binding change takes effect on the next event.
        /// </summary>
        public IDragDropHandler DragDropHandler
        {
            get { return (IDragDropHandler) GetValue(DragDropHandlerProperty); }
            set { SetValue(DragDropHandlerProperty, value); }
        }

        public bool AllowCopy
        {
            get { return (bool)GetValue(AllowCopyProperty); }
            set { SetValue(AllowCopyProperty, value); }
        }

        #region Overridden Attachable Behavior methods

        /// <summary>
        /// Runs on attach: any leftover cursor is reset, the source-side mouse listeners are
        /// registered, and then the element accepts drops and the target-side listeners are
        /// registered.
        /// </summary>
        protected override void OnSetup()
        {
            var element = AssociatedObject;

            if (null != element)
            {
                this.ClearMouseCursor(element);

                this.SubscribeDragEvents(element);

                element.AllowDrop = true;
                this.SubscribeDropEvents(element);
            }
        }

        /// <summary>
        /// Undoes OnSetup: drops are refused again, the cursors are reset, and every listener
        /// stored with AddTaggedDisposable is handed to RemoveAllTaggedDisposables.
        /// </summary>
        protected override void OnCleanup()
        {
            var element = this.AssociatedObject;

            if (null != element)
            {
                element.AllowDrop = false;
            }

            // Runs even when AssociatedObject is null, because ClearMouseCursor still resets
            // Mouse.OverrideCursor in that case.
            this.ClearMouseCursor(element);

            this.RemoveAllTaggedDisposables();
        }

        /// <summary>
        /// 各要素要素にかかったマウスカーソルの形状を破棄し、既定値に戻す
        /// </summary>
        private void ClearMouseCursor(FrameworkElement element)
        {
            // 子要素ドラッグ中に AssociatedObject.Cursor 変更を行った場合 ...
            // 親要素に対して指定していないと、子要素に対してマウスカーソルの形状が伝線する、
            // それゆえ、最後（OnCleanup）にマウスカーソルの形状をリセットする
            if ((null != element) && (null != element.Cursor))
            {
                element.Cursor = null;
            }
            // Mouse.OverrideCursor applies to the whole application, so it is reset here as well.
            if (null != Mouse.OverrideCursor)
            {
                Mouse.OverrideCursor = null;
            }
        }

        // o がマウスカーソルの親となるオブジェクトでなかった場合に SafeGetPosition 呼び出しが例外となる問題の回避策
        internal static Point SafeGetPosition(MouseEventArgs e, object o)
        {
            // Returns the origin when o is null or is not an IInputElement, for example when
            // DragInfo.Initialize is given a sender that is not a TreeView.
            IInputElement relativeTo;
            if (null == (relativeTo = o as IInputElement))
            {
                return new Point(0.0, 0.0);
            }

            return e.GetPosition(relativeTo);
        }

        // o がマウスカーソルの親となるオブジェクトでなかった場合に SafeGetPosition 呼び出しが例外となる問題の回避策
        internal static Point SafeGetPosition(DragEventArgs e, object o)
        {
            // The same guard for drag events. DropInfo, the preview adorner and the scroll logic
            // all get their positions through this overload.
            IInputElement relativeTo;
            if (null == (relativeTo = o as IInputElement))
            {
                return new Point(0.0, 0.0);
            }

            return e.GetPosition(relativeTo);
        }
        #endregion

        #region DragSourceAdorner 系フィールド

        /// <summary>
        /// ドラッグ中、ドラッグ元の要素の複製を描画するための DataTemplate
        /// </summary>
        public DataTemplate DragSourceAdornerTemplate
        {
            get { return (DataTemplate) GetValue(DragSourceAdornerTemplateProperty); }
            set { SetValue(DragSourceAdornerTemplateProperty, value); }
        }

        /// <summary>
        /// ドラッグ中、ドラッグ元の要素の複製を描画するための DataTemplateSelector
        /// </summary>
        public DataTemplateSelector DragSourceAdornerTemplateSelector
        {
            get { return (DataTemplateSelector) GetValue(DragSourceAdornerTemplateSelectorProperty); }
            set { SetValue(DragSourceAdornerTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// 現在ドラッグ対象となっている DragDropAdornerBase オブジェクト
        /// </summary>
        private DragSourceAdorner CurrentDragSourceAdorner
        {
            get { return this._currentDragSourceAdorner; }
            set
            {
                // Assigning detaches the previous preview first, so at most one preview from this
                // behavior is attached at a time. Assigning null, as ClearAdorners does, only
                // removes the current preview.
                if (null != this._currentDragSourceAdorner)
                {
                    this._currentDragSourceAdorner.Detatch();
                }

                this._currentDragSourceAdorner = value;

                if (null != this._currentDragSourceAdorner)
                {
                    this._currentDragSourceAdorner.Attach();
                }
            }
        }
        #endregion

        #region DropTargetAdorner 系フィールド

        /// <summary>
        /// ドロップ先の Adorner 描画の描画色を指定する
        /// </summary>
        public Brush DropTargetAdornerBrush
        {
            get { return (Brush) GetValue(DropTargetAdornerBrushProperty); }
            set { SetValue(DropTargetAdornerBrushProperty, value); }
        }

        /// <summary>
        /// 現在ドロップ対象となっている DragDropAdornerBase オブジェクト
        /// </summary>
        private DropTargetAdornerBase CurrentDropTargetAdorner
        {
            get { return _currentDropTargetAdorner; }
            set
            {
                // Same swap rule as the preview: the old marker leaves the layer before the new
                // one is attached, and null only removes it.
                if (null != this._currentDropTargetAdorner)
                {
                    this._currentDropTargetAdorner.Detatch();
                }

                this._currentDropTargetAdorner = value;

                if (null != this._currentDropTargetAdorner)
                {
                    this._currentDropTargetAdorner.Attach();
                }
            }
        }
        #endregion

        #region DropDestinationAdorner 関連
        /// <summary>
        /// Adornor を破棄する
        /// </summary>
        private void ClearAdorners()
        {
            // Both adorners are removed together. DragLeave, Drop, and a cancelled or Escape-ended
            // drag all call this.
            this.CurrentDragSourceAdorner = null;
            this.CurrentDropTargetAdorner = null;
        }

        /// <summary>
        /// 指定した DropInfo を基に必要であれば dragAdorner を作成し表示する
        /// </summary>
        private void MoveDragSourceAdorner(DragInfo dragInfo, DropInfo dropInfo, DragEventArgs e)
        {
            // The preview is built lazily on the first DragEnter or DragOver and reused
            // afterwards; only its position changes per event. With no template or selector set,
            // creation yields null and is tried again on every event.
            if (null == this.CurrentDragSourceAdorner)
            {
                this.CurrentDragSourceAdorner = this.CreateDragSourceAdorner(dragInfo, dropInfo);
            }

            if (null != this.CurrentDragSourceAdorner)
            {
                // Repositions the preview from the pointer location carried by this drag event.
                this.CurrentDragSourceAdorner.Move(e);
            }
        }

        /// <summary>
        /// 描画対象となる対象となる DragSourceAdorner を作成して返却する
        /// </summary>
        private DragSourceAdorner CreateDragSourceAdorner(DragInfo dragInfo, DropInfo dropInfo)
        {
            DragSourceAdorner result = null;
            if ((null != dragInfo) && (null != dropInfo))
            {
                DataTemplate template = this.DragSourceAdornerTemplate;
                DataTemplateSelector selector = this.DragSourceAdornerTemplateSelector;
                UIElement adornment = null;

                if (null != dragInfo)
                {
                    if (null != template || null != selector)
                    {
                        // The ContentPresenter shows the DragData wrapper, so the template or
                        // selector receives a DragData rather than the source item.
                        var cp = new ContentPresenter
                        {
                            Content = dragInfo.Data,
                            ContentTemplate = template,
                            ContentTemplateSelector = selector
                        };
                        adornment = cp;
                    }
                }

                if (null != adornment)
                {
                    // ドラッグ元とドロップ先が TreeView だけでない可能性を考慮し最上位の VisualTarget を 
                    // AdornerLayer のためのコンテナに設定 
                    var parent = Window.GetWindow(dropInfo.VisualTarget ?? (DependencyObject)dragInfo.VisualSource);
                    if (null != parent)
                    {
                        UIElement adornedElement;
                        if (null != (adornedElement = parent.Content as UIElement))
                        {
                            result = new DragSourceAdorner(adornedElement, adornment);
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region ドラッグ操作関連

        /// <summary>
        /// ドラッグイベントのハンドラを関連付ける
        /// </summary>
        private void SubscribeDragEvents(FrameworkElement element)
        {
            // WPF DragDrop 機能を Commands + Behaviors で完全に独立させ、さらに ListBoxItem 以外にも対応する (WPF 4.5)

            ThrowIf.Null(element, "element");

            // Four source-side listeners: mouse down records a possible drag, mouse up forgets it,
            // mouse move starts DoDragDrop, and QueryContinueDrag cleans up on cancel.
            this.SubscribePreviewMouseDownEvent(element);
            this.SubscribePreviewMouseUpEvent(element);
            this.SubscribePreviewMouseMoveEvent(element);
            this.SubscribeQueryContinueDragEvent(element);
        }

        /// <summary>
        /// PreviewMouseDown ハンドラを登録する
        /// </summary>
        private void SubscribePreviewMouseDownEvent(FrameworkElement element)
        {
            // Each subscription is kept under a fixed tag. RemoveTaggedDisposable runs with that
            // tag first, then the new listener is stored under it.
            const string tag = "AssociatedObject_PreviewMouseLeftButtonDown";
            this.RemoveTaggedDisposable(tag);

            // Despite the tag name, this hooks PreviewMouseLeftButtonDown, so only the left button
            // can start a drag. The listener object is what gets stored and later disposed.
            var wrapper =
                new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                    h => new MouseButtonEventHandler(h.Invoke),
                    h => element.PreviewMouseLeftButtonDown += h,
                    h => element.PreviewMouseLeftButtonDown -= h,
                    this.AssociatedObject_PreviewMouseLeftButtonDown);

            this.AddTaggedDisposable(tag, wrapper);
        }

        /// <summary>
        /// PreviewMouseUp ハンドラを登録する
        /// </summary>
        private void SubscribePreviewMouseUpEvent(FrameworkElement element)
        {
            // PreviewMouseUp fires for any button, so releasing any button before the drag starts
            // clears the pending record.
            const string tag = "AssociatedObject_PreviewMouseUp";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                    h => new MouseButtonEventHandler(h.Invoke),
                    h => element.PreviewMouseUp += h,
                    h => element.PreviewMouseUp -= h,
                    this.AssociatedObject_PreviewMouseUp);

            this.AddTaggedDisposable(tag, wrapper);
        }

        /// <summary>
        /// PreviewMouseMove ハンドラを登録する
        /// </summary>
        private void SubscribePreviewMouseMoveEvent(FrameworkElement element)
        {
            // PreviewMouseMove tunnels, so the behavior sees moves over any descendant item before
            // the item itself does.
            const string tag = "AssociatedObject_PreviewMouseMove";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<MouseEventHandler, MouseEventArgs>(
                    h => new MouseEventHandler(h.Invoke),
                    h => element.PreviewMouseMove += h,
                    h => element.PreviewMouseMove -= h,
                    this.AssociatedObject_PreviewMouseMove);

            this.AddTaggedDisposable(tag, wrapper);
        }

        /// <summary>
        /// QueryContinueDrag ハンドラを登録する
        /// </summary>
        private void SubscribeQueryContinueDragEvent(FrameworkElement element)
        {
            // QueryContinueDrag is raised on the drag source while DoDragDrop runs, so this
            // listener fires only for drags started from this element.
            const string tag = "AssociatedObject_QueryContinueDrag";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<QueryContinueDragEventHandler, QueryContinueDragEventArgs>(
                    h => new QueryContinueDragEventHandler(h.Invoke),
                    h => element.QueryContinueDrag += h,
                    h => element.QueryContinueDrag -= h,
                    this.AssociatedObject_QueryContinueDrag);

            this.AddTaggedDisposable(tag, wrapper);
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any earlier record is dropped first, so a press that fails the checks below leaves
            // no drag pending.
            this._dragInfo = null;

            // Double and triple clicks never start a drag; they are left to the TreeView.
            if (1 != e.ClickCount)
            {
                return;
            }

            var dragInfo = new DragInfo();
            dragInfo.Initialize(sender, e);

            // ドラッグが始められる ItemView の特定に成功していなければ始めない
            if (null == dragInfo.VisualSource || null == dragInfo.VisualSourceItem)
            {
                return;
            }

            // アイテムのフォーカスをセット
            if (null != dragInfo.VisualSource)
            {
                if (!dragInfo.VisualSource.IsFocused)
                {
                    // Focus goes to the TreeView itself, not to the clicked item.
                    dragInfo.VisualSource.Focus();
                }
            }

            // The handler is asked at press time. If it refuses, no DragInfo is kept and later
            // moves do nothing.
            if (!this.CanStartDrag(dragInfo))
            {
                return;
            }

            this._dragInfo = dragInfo;
        }

        private void AssociatedObject_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // DoDragDrop blocks this handler while input keeps being processed, so mouse moves
            // raised during the drag would re-enter here; the flag turns them away.
            if (this._isDragging)
            {
                return;
            }

            // ドラッグ操作情報が記録されていなければ始めない
            if (null == this._dragInfo || sender != this._dragInfo.VisualSource)
            {
                return;
            }

            // 左ボタンが押されているかのチェック
            if (MouseButton.Left == this._dragInfo.MouseButton)
            {
                // If the button was released without enough movement, the pending drag is
                // discarded, just as PreviewMouseUp does.
                if (MouseButtonState.Pressed != e.LeftButton)
                {
                    this._dragInfo = null;
                    return;
                }
            }

            var visualSource = this._dragInfo.VisualSource;
            if (null != visualSource)
            {
                // Releases mouse capture from the TreeView before the distance check. This runs on
                // every move until the drag starts.
                visualSource.ReleaseMouseCapture();
            }

            // Both points are TreeView-relative, and moving far enough on either axis is enough.
            // Example: with a minimum distance of 4, a move from (10, 10) to (12, 14) passes on Y
            // alone.
            Point p1 = TreeViewDragDropBehavior.SafeGetPosition(e, sender);
            Point p0 = this._dragInfo.DragStartPosition; ;

            // ドラッグ開始位置を記録
            // 一定以上に操作移勤しなければドラッグ開始させない
            if (false == CheckDragDistance(p1, p0))
            {
                return;
            }

            // ドラッグ可能かチェックし、ドラッグデータを生成
            if (this.CanStartDrag(this._dragInfo))
            {
                // CanStartDrag is asked again here. If it now refuses, PrepareDrag is skipped,
                // Data stays null, and the check below discards the drag.
                this.PrepareDrag(this._dragInfo);
            }

            // データが生成出来ていなければ始めない
            if (null == this._dragInfo.Data)
            {
                this._dragInfo = null;
                return;
            }

            // エフェクトが取得できていなければドラッグ化生出来体ともみなす
            if (DragDropEffects.None != this._dragInfo.Effects)
            {
                try
                {
                    // Set before DoDragDrop and cleared in finally, so it covers the whole
                    // blocking drag loop.
                    this._isDragging = true;

                    // 通常なら this._dragInfo.Data を入れるべき第 2 引数に独自組成のデータを指定 ...
                    // publish する独自データ情報を DataObject に集約して第 2 引数に指定する
                    var data = new DataObject(System.Windows.DataFormats.GetDataFormat("NaviDragData").Name, this._dragInfo.Data);

                    // DoDragDrop 工程を開始し結果を受け取る
                    DragDropEffects resultEffect = DragDrop.DoDragDrop(this._dragInfo.VisualSource,
                                                                       data,
                                                                       this._dragInfo.Effects);

                    // A None result means the drag was cancelled or the drop refused. The handler
                    // then hears DragCancelled and, right after it, DragDropCompleted(None) as
                    // well.
                    if (DragDropEffects.None == resultEffect)
                    {
                        this.OnDragCancelled();
                    }
                    this.OnDragDropCompleted(resultEffect);
                }
                catch (Exception ex)
                {
                    // OnDragDropFailed returning true swallows the exception. With no handler set,
                    // that is always the outcome; otherwise the handler decides, and false
                    // rethrows the exception.
                    if (false == this.OnDragDropFailed(ex))
                    {
                        throw;
                    }
                }
                finally
                {
                    // Whatever happened, the drag record is released so the next press starts
                    // clean.
                    this._isDragging = false;
                    this._dragInfo = null;
                }
            }
        }

        private void AssociatedObject_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this._dragInfo = null;
        }

        private void AssociatedObject_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // ドラッグ操作が中断された場合は Adorner とマウスカーソルをクリアする
            if ((DragAction.Cancel == e.Action) || e.EscapePressed)
            {
                // Cancel or Escape clears both adorners and the cursors. A completed drop is
                // cleaned up by the Drop handler instead.
                this.ClearAdorners();
                this.ClearMouseCursor(sender as FrameworkElement);
            }
        }

        /// <summary>
        /// ドラッグ操作が一定距離移動したか否か
        /// </summary>
        private bool CheckDragDistance(Point a, Point b)
        {
            // ドラッグ開始位置を記録
            // 一定以上に操作移勤しなければドラッグ開始させない
            return (Math.Abs(a.X - b.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(a.Y - b.Y) >= SystemParameters.MinimumVerticalDragDistance);
        }

        /// <summary>
        /// ドラッグ操作可能か否かを確認する
        /// </summary>
        private bool CanStartDrag(DragInfo dragInfo)
        {
            // With no handler, dragging is always allowed; otherwise the decision rests on the
            // source data item alone.
            var dragDropEventHandler = this.DragDropHandler;
            if (null == dragDropEventHandler)
            {
                return true;
            }

            return dragDropEventHandler.CanStartDrag(dragInfo.SourceItem);
        }

        private void PrepareDrag(DragInfo dragInfo)
        {
            // Exactly one item, the clicked node's data item, goes into DragData. Count is
            // therefore 1, and Effects becomes Move, plus Copy when AllowCopy is true.
            dragInfo.Data = new DragData(Enumerable.Repeat(dragInfo.SourceItem, 1));
            if (0 < dragInfo.Data.Count)
            {
                dragInfo.Effects = DragDropEffects.Move;
                if (this.AllowCopy)
                {
                    dragInfo.Effects |= DragDropEffects.Copy;
                }
            }
            else
            {
                dragInfo.Effects = DragDropEffects.None;
            }
        }

        private void OnDragCancelled()
        {
            // Reported when DoDragDrop returns None.
            var dragDropHandler = this.DragDropHandler;
            if (null != dragDropHandler)
            {
                dragDropHandler.DragCancelled();
            }
        }

        private void OnDragDropCompleted(DragDropEffects effects)
        {
            var dragDropHandler = this.DragDropHandler;
            if (null != dragDropHandler)
            {
                dragDropHandler.DragDropCompleted(effects);
            }
        }

        private bool OnDragDropFailed(Exception exception)
        {
            // The return value tells the caller whether to swallow the exception; without a
            // handler, it is swallowed.
            var dragDropHandler = this.DragDropHandler;
            if (null == dragDropHandler)
            {
                return true;
            }

            return dragDropHandler.DragDropFailed(exception);
        }
        #endregion

        #region ドロップ操作関連

        private void SubscribeDropEvents(FrameworkElement element)
        {
            // WPF DragDrop 機能を Commands + Behaviors で完全に独立させ、さらに ListBoxItem 以外にも対応する (WPF 4.5)

            ThrowIf.Null(element, "element");

            // Five target-side listeners: enter and over share one code path, leave and drop clear
            // the adorners, and GiveFeedback keeps the default cursors.
            this.SubscribeDragEnterEvent(element);
            this.SubscribeDragLeaveEvent(element);
            this.SubscribeDragOverEvent(element);
            this.SubscribeDropEvent(element);
            this.SubscribeGiveFeedbackEvent(element);
        }

        /// <summary>
        /// DragEnter ハンドラを登録する
        /// </summary>
        private void SubscribeDragEnterEvent(FrameworkElement element)
        {
            // DragEnter is hooked through PreviewDragEnter, the tunneling form, while leave, over
            // and drop use the bubbling events.
            const string tag = "AssociatedObject_DragEnter";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<DragEventHandler, DragEventArgs>(
                    h => new DragEventHandler(h.Invoke),
                    h => element.PreviewDragEnter += h,
                    h => element.PreviewDragEnter -= h,
                    this.AssociatedObject_DragEnter);

            this.AddTaggedDisposable(tag, wrapper);
        }

        /// <summary>
        /// DragLeave ハンドラを登録する
        /// </summary>
        private void SubscribeDragLeaveEvent(FrameworkElement element)
        {
            // DragLeave bubbles up from child elements too, so the adorners may be cleared while
            // the pointer is still over the TreeView; the next DragEnter or DragOver rebuilds
            // them.
            const string tag = "AssociatedObject_DragLeave";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<DragEventHandler, DragEventArgs>(
                    h => new DragEventHandler(h.Invoke),
                    h => element.DragLeave += h,
                    h => element.DragLeave -= h,
                    this.AssociatedObject_DragLeave);

            this.AddTaggedDisposable(tag, wrapper);
        }

        /// <summary>
        /// DragOver ハンドラを登録する
        /// </summary>
        private void SubscribeDragOverEvent(FrameworkElement element)
        {
            const string tag = "AssociatedObject_DragOver";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<DragEventHandler, DragEventArgs>(
                    h => new DragEventHandler(h.Invoke),
                    h => element.DragOver += h, h => element.DragOver -= h,
                    this.AssociatedObject_DragOver);

            this.AddTaggedDisposable(tag, wrapper);
        }

        // 実装時、Drop ハンドラを呼び出されるためには AssociatedObject で AllowDrop = true が必要
        /// <summary>
        /// Drop ハンドラを登録する
        /// </summary>
        private void SubscribeDropEvent(FrameworkElement element)
        {
            const string tag = "AssociatedObject_Drop";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<DragEventHandler, DragEventArgs>(
                    h => new DragEventHandler(h.Invoke),
                    h => element.Drop += h,
                    h => element.Drop -= h,
                    this.AssociatedObject_Drop);

            this.AddTaggedDisposable(tag, wrapper);
        }

        /// <summary>
        /// GiveFeedback ハンドラを登録する
        /// </summary>
        private void SubscribeGiveFeedbackEvent(FrameworkElement element)
        {
            // GiveFeedback is raised on the drag source, so it only affects drags started from
            // this element.
            const string tag = "AssociatedObject_GiveFeedback";
            this.RemoveTaggedDisposable(tag);

            var wrapper =
                new LivetWeakEventListener<GiveFeedbackEventHandler, GiveFeedbackEventArgs>(
                    h => new GiveFeedbackEventHandler(h.Invoke),
                    h => element.GiveFeedback += h,
                    h => element.GiveFeedback -= h,
                    this.AssociatedObject_GiveFeedback);

            this.AddTaggedDisposable(tag, wrapper);
        }

        /// <summary>
        /// Entering runs the same code as hovering: a fresh DropInfo, the preview, auto-scroll and
        /// the marker.
        /// </summary>
        private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
        {
            this.OnDragEnterOrOver(sender, e);
        }

        private void AssociatedObject_DragLeave(object sender, DragEventArgs e)
        {
            this.ClearAdorners();
        }

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
            this.OnDragEnterOrOver(sender, e);
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            // _dragInfo is still set here because DoDragDrop in the mouse-move handler has not
            // returned yet. A drag from anywhere else leaves it null, and CanDrop refuses.
            DragInfo dragInfo = this._dragInfo;

            var dropInfo = new DropInfo();
            dropInfo.Initialize(sender, e);

            // ドロップ完了したので、adorner 描画クリア
            this.ClearAdorners();

            // The hover checks are repeated at the final pointer position before the handler's
            // Drop is called, using data items, destination and mode.
            if (this.CanDrop(dragInfo, dropInfo))
            {
                // ドロップ実行
                this.RefreshEffects(dropInfo);
                this.RefreshDropTargetAdornerType(dropInfo);
                this.Drop(dragInfo, dropInfo);
            }

            // Dropped is sent even when CanDrop refused and Drop did not run.
            this.OnDropped();

            // The effect reported here becomes DoDragDrop's return value on the source side; it is
            // None when the drop was refused.
            e.Effects = dropInfo.Effects;
            e.Handled = true;

            this.ClearMouseCursor(sender as FrameworkElement);
        }

        private void AssociatedObject_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // The standard drag cursors are used, and any cursor override is reset on every
            // feedback event.
            e.UseDefaultCursors = true;
            e.Handled = true;

            this.ClearMouseCursor(sender as FrameworkElement);
        }

        private void OnDragEnterOrOver(object sender, DragEventArgs e)
        {
            // Over a scroll bar the drop is refused and nothing else runs, so the preview and the
            // marker are not updated during that event.
            Point pos = SafeGetPosition(e, sender);
            if (VisualTreeHelperEx.IsHitElementFromPosition<ScrollBar>(sender as DependencyObject, pos))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return; // 垂直スクロールバー操作を優先して、ドロップ出来ないようにしている
            }

            DragInfo dragInfo = this._dragInfo;

            var dropInfo = new DropInfo();
            dropInfo.Initialize(sender, e);

            // When CanDrop refuses, Effects stays None and no adorner type is set, so
            // RefreshDropTargetAdorner below removes the marker.
            if (this.CanDrop(dragInfo, dropInfo))
            {
                this.RefreshEffects(dropInfo);
                this.RefreshDropTargetAdornerType(dropInfo);
            }

            // The preview moves even over positions that cannot take the drop, and auto-scroll is
            // checked either way.
            this.MoveDragSourceAdorner(dragInfo, dropInfo, e);
            this.Scroll(dropInfo, e);
            this.RefreshDropTargetAdorner(dropInfo);

            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private void Scroll(DropInfo dropInfo, DragEventArgs e)
        {
            if ((null == dropInfo) || (null == dropInfo.Scroller))
            {
                return;
            }

            ScrollViewer scroller = dropInfo.Scroller;

            Point position = SafeGetPosition(e, dropInfo.Scroller);
            // The edge band is twice the font size, capped at half the viewer height. Example:
            // FontSize 12 and height 300 give a band of 24. Y ≥ 276 scrolls down unless already at
            // the bottom, and Y < 24 scrolls up unless already at the top.
            double delta = Math.Min(scroller.FontSize * 2, scroller.ActualHeight / 2.0);

            if ((position.Y >= (scroller.ActualHeight - delta)) && (scroller.VerticalOffset < (scroller.ExtentHeight - scroller.ViewportHeight)))
            {
                // Scrolls one line per event while the pointer stays inside the band.
                scroller.LineDown();
            }
            else if ((position.Y < delta) && (0.0 < scroller.VerticalOffset))
            {
                scroller.LineUp();
            }
        }

        /// <summary>
        /// ドロップ可能か否か、つまり
        /// ドロップ対象が TreeViewItem 要素上かつ ドラッグ元とドロップ先の TreeViewItem が異なるか
        /// </summary>
        private bool CanDrop(DragInfo dragInfo, DropInfo dropInfo)
        {
            if ((null == dragInfo) || (null == dropInfo))
            {
                return false;
            }

            // Requires both a source TreeView and a source item, which only a drag begun by this
            // behavior provides.
            if ((null == dragInfo.VisualSource) || (null == dragInfo.VisualSourceItem))
            {
                return false;
            }

            // A drop position with no target item, such as an empty TreeView or an ungenerated
            // container, is refused.
            if ((null == dropInfo.VisualTarget) || (null == dropInfo.VisualTargetItem))
            {
                return false;
            }

            // Dropping an item onto itself is refused; dropping it before or after itself is
            // passed on to the handler.
            if ((DropDestination.DropOnto == dropInfo.DropDestination)
                && (dragInfo.VisualSourceItem == dropInfo.VisualTargetItem))
            {
                // ドラッグ元とドロップ先が同じ TreeViewItem 要素上 かつ parent か移動か否か
                return false;
            }

            var dragDropEventHandler = this.DragDropHandler;
            if (null == dragDropEventHandler)
            {
                return true;
            }

            // The handler receives data items rather than containers, plus the destination and the
            // Ctrl-derived mode.
            return dragDropEventHandler.CanDrop(dragInfo.SourceItem, dropInfo.TargetItem, dropInfo.DropDestination, dropInfo.DropMode);
        }


        /// <summary>
        /// Copy only when AllowCopy is true and Ctrl is held; otherwise Move. Example: with
        /// AllowCopy false and Ctrl held, Effects is Move while DropMode is Copy.
        /// </summary>
        private void RefreshEffects(DropInfo dropInfo)
        {
            // ドラッグ方法を判別 Ctrl+ドラッグ or ドラッグ
            dropInfo.Effects =
                (this.AllowCopy && dropInfo.KeyStates.HasFlag(System.Windows.DragDropKeyStates.ControlKey) ? System.Windows.DragDropEffects.Copy : System.Windows.DragDropEffects.Move);
        }

        /// <summary>
        /// ドロップ情報中の Target に応じ 表示すべきドロップアドーナ種類を TreeView に対しレジスト / アンレジストする
        /// </summary>
        private void RefreshDropTargetAdornerType(DropInfo dropInfo)
        {
            // DropOnto gets the frame, and DropBefore and DropAfter get the line. Any other value
            // leaves the type null.
            if ((DropDestination.DropOnto == dropInfo.DropDestination))
            {
                dropInfo.DropTargetAdornerType = typeof(DropTargetRectAdorner);
            }
            else if ((DropDestination.DropBefore == dropInfo.DropDestination) || (DropDestination.DropAfter == dropInfo.DropDestination))
            {
                dropInfo.DropTargetAdornerType = typeof(DropTargetLineAdorner);
            }
        }

        private void RefreshDropTargetAdorner(DropInfo dropInfo)
        {
            // No type means CanDrop refused, so the marker is removed.
            if (null == dropInfo.DropTargetAdornerType)
            {
                this.CurrentDropTargetAdorner = null;
            }
            else
            {
                // A new marker adorner is created only when the wanted kind (frame or line)
                // differs from the current one. Otherwise the current adorner stays attached and
                // receives the new DropInfo.
                if (!dropInfo.DropTargetAdornerType.IsInstanceOfType(this.CurrentDropTargetAdorner))
                {
                    // The marker is attached to the first ItemsPresenter under the TreeView,
                    // otherwise to its ScrollContentPresenter, otherwise to the TreeView itself.
                    // OnRender translates the line and frame positions into that element's
                    // coordinates.
                    TreeView parent = dropInfo.VisualTarget;
                    if (null != parent)
                    {
                        // 親である TreeViewItem ごとに総描画
                        UIElement adornedElement = null;

                        // ツリー状になっている場合、アイテムの数や内容によっては追加ドラッグ可能位置が縮小しているので、余地表示を優先する
                        ItemsPresenter itemsPresenter = VisualTreeHelperEx.GetDescendantFromType<ItemsPresenter>(parent);
                        {
                            UIElement t;
                            if (null != (t = itemsPresenter))
                            {
                                adornedElement = t;
                            }
                        }

                        if (null == adornedElement)
                        {
                            ScrollContentPresenter scrollContentPresenter = VisualTreeHelperEx.GetDescendantFromType<ScrollContentPresenter>(parent);
                            {
                                UIElement t;
                                if (null != (t = scrollContentPresenter))
                                {
                                    adornedElement = t;
                                }
                            }
                        }

                        if (null == adornedElement)
                        {
                            adornedElement = parent;
                        }

                        if (null != adornedElement)
                        {
                            // Create returns null for an unknown type, and the null check below
                            // then leaves no marker.
                            this.CurrentDropTargetAdorner = DropTargetAdornerFactory.GetInstance().Create(dropInfo.DropTargetAdornerType, adornedElement, dropInfo);
                            if (null != this.CurrentDropTargetAdorner)
                            {
                                this.CurrentDropTargetAdorner.DropInfo = dropInfo;
                            }
                        }
                    }
                }
                else
                {
                    this.CurrentDropTargetAdorner.DropInfo = dropInfo;
                }
            }
        }

        private void Drop(DragInfo dragInfo, DropInfo dropInfo)
        {
            // Without a handler, no data changes; the effect is still reported back to the drag
            // source.
            var dragDropEventHandler = this.DragDropHandler;
            if (null != dragDropEventHandler)
            {
                dragDropEventHandler.Drop(dragInfo.SourceItem, dropInfo.TargetItem, dropInfo.DropDestination, dropInfo.DropMode);
            }
        }

        private void OnDropped()
        {
            // Notifies after every Drop event, whether or not the handler's Drop ran.
            var dragDropEventHandler = this.DragDropHandler;
            if (null != dragDropEventHandler)
            {
                dragDropEventHandler.Dropped();
            }
        }
        #endregion
    }
}
