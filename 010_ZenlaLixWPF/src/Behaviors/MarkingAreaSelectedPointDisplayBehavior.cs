/*
 * Places a point marker over an Image that shows one corner of a marking area, and keeps that
 * marker in step with a FinderMarkingAreaMappingCorrectionViewModel. The view model holds corners
 * in pixels relative to a magnified display area, while the marker sits in control coordinates;
 * the two Convert methods map between them. A left-button release stores the clicked corner in the
 * view model. View-model events and binding updates redraw the marker from the stored value, and a
 * clear request resets it. Each corner behavior is told apart by Tag, which the code casts to int.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Livet.EventListeners.WeakEvents;
using LmCore.MarkingData;
using Navi.ViewModels;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Behaviors
{
    public class MarkingAreaSelectedPointDisplayBehavior : BehaviorBase<Image>
    {
        /// <summary>
        /// Holds the index of the corner this behavior edits. Every handler casts it to int, so it
        /// must hold a boxed int before any event arrives.
        /// </summary>
        public static readonly DependencyProperty TagProperty =
            DependencyProperty.Register(@"Tag", typeof(object), typeof(MarkingAreaSelectedPointDisplayBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Has no default value. Only the view-model subscriptions in OnSetup check it for null;
        /// the mouse and binding handlers use it directly.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(@"ViewModel", typeof(FinderMarkingAreaMappingCorrectionViewModel), typeof(MarkingAreaSelectedPointDisplayBehavior));

        /// <summary>
        /// Holds the one marker currently shown. RemoveAdorner always runs before a new marker is
        /// stored here.
        /// </summary>
        private FinderImageSelectedPointAdorner _imageAdorner;

        public object Tag
        {
            private get => GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }

        public FinderMarkingAreaMappingCorrectionViewModel ViewModel
        {
            private get => (FinderMarkingAreaMappingCorrectionViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        protected override void OnSetup()
        {
            Image image = AssociatedObject;
            if (image == null) { return; }

            SubscribeMouseUpEvent(image);
            SubscribeTargetUpdated(image);

            // Subscription tags include the Image's name, so behaviors on differently named images
            // register under different tags.
            if (ViewModel != null)
            {
                SubscribeMarkingAreaCornerPointChanged(
                    $@"{image.Name}CornerPointChangedHandler", OnMarkingAreaCornerPointChanged);
                SubscribeMarkingAreaSettingClearRequested(
                    $@"{image.Name}ClearRequestedHandler",
                    OnMarkingAreaSettingClearRequested);
            }
        }

        private void OnMarkingAreaCornerPointChanged(
            object sender,
            FinderMarkingAreaMappingCorrectionViewModel.MarkingAreaCornerPointChangedEventArgs e)
        {
            // The view model raises this event for every corner, so each behavior ignores changes
            // to corners other than its own.
            if (e.TargetCornerPoint != (int)Tag) { return; }

            RemoveAdorner();

            // NewPoint is taken as a relative pixel point and mapped back to control coordinates
            // for the marker.
            var point = ConvertToControlPoint(e.NewPoint);
            AddAdorner(point);
        }

        private void AddAdorner(Point newPoint)
        {
            var image = AssociatedObject;
            var adornerLayer = AdornerLayer.GetAdornerLayer(image);
            if (adornerLayer == null) { return; }

            _imageAdorner = CreateFinderImageSelectedPointAdorner(image, newPoint);

            adornerLayer.Add(_imageAdorner);
            _imageAdorner.InvalidateVisual();
        }

        private FinderImageSelectedPointAdorner CreateFinderImageSelectedPointAdorner(Image target, Point position)
        {
            var result = new FinderImageSelectedPointAdorner(target, position)
            {
                IsHitTestVisible = false // イベント委譲可能にするためにヒットテストを無効化する
            };

            return result;
        }

        private void OnMarkingAreaSettingClearRequested(
            object sender,
            FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventArgs e)
        {
            RemoveAdorner();

            // Besides removing the marker, writes INIT_POINT_VALUE back into the view model for
            // this corner.
            ViewModel.SetMarkingAreaSelectedPixelPoint(
                (int)Tag,
                FinderMarkingAreaMappingSetting.MarkingAreaCorners.INIT_POINT_VALUE);
        }

        private void RemoveAdorner()
        {
            var image = AssociatedObject;
            var adornerLayer = AdornerLayer.GetAdornerLayer(image);

            if (_imageAdorner != null && adornerLayer != null)
            {
                adornerLayer.Remove(_imageAdorner);
                _imageAdorner = null;
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeMouseUpEvent(Image image)
        {
            LmCore.Utility.ThrowIf.Null(image, nameof(image));

            const string here = "AssociatedObject_MouseLeftButtonUp";
            RemoveTaggedDisposable(here);

            var listener = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                h => h.Invoke,
                h => image.PreviewMouseLeftButtonUp += h,
                h => image.PreviewMouseLeftButtonUp -= h,
                OnPreviewMouseLeftButtonUp);

            AddTaggedDisposable(here, listener);
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var image = (Image)sender;
            var adornerLayer = AdornerLayer.GetAdornerLayer(image);
            // Returning here leaves the view model untouched, so a click with no adorner layer
            // stores nothing.
            if (adornerLayer == null) { return; }

            RemoveAdorner();

            // The marker is placed at this raw click position, while the view model receives the
            // converted pixel point.
            var point = e.GetPosition(image);

            ViewModel.SetMarkingAreaSelectedPixelPoint(
                (int)Tag,
                ConvertToRelativePixelPoint(point));

            _imageAdorner = CreateFinderImageSelectedPointAdorner(image, point);
            adornerLayer.Add(_imageAdorner);
            _imageAdorner.InvalidateVisual();

            // Marks this corner as current only after its point is stored, and only then refreshes
            // the preview.
            ViewModel.CurrentCornerPoint = (int)Tag;
            ViewModel.UpdatePreview();
        }

        /// <summary>
        /// Both axes are computed left to right in double: control coordinate times twice
        /// EXPANSION_REGION_SIZE, divided by the expanded image size, then by
        /// PIXEL_TO_EXPANSION_REGION_SIZE_RATE. The result is relative to the magnified area, not
        /// to the whole image.
        /// </summary>
        private Point ConvertToRelativePixelPoint(Point controlPoint)
        {
            /*
             * はみ出し領域でない領域座標の幅の割合 = コントロールの座標 / 拡大画像の幅
             * はみ出し領域でない領域座標の高さの割合 = コントロールの座標 / 拡大画像の高さ
             * はみ出し領域でない領域座標の幅 = はみ出し領域でない領域座標の幅の割合 * マーキング設定用の条件拡大コントロールのサイズ値
             * はみ出し領域でない領域座標の高さ = はみ出し領域でない領域座標の高さの割合 * マーキング設定用の条件拡大コントロールのサイズ値
             * 画像相対位置座標X = はみ出し領域でない領域座標の幅 / 拡大前ピクセル数
             * 画像相対位置座標Y = はみ出し領域でない領域座標の高さ / 拡大前ピクセル数
             */
            double markingAreaWidth = controlPoint.X
                                      * FinderMarkingAreaMappingCorrectionViewModel.EXPANSION_REGION_SIZE
                                      * 2
                                      / FinderMarkingAreaMappingCorrectionViewModel.EXPAND_IMAGE_WIDTH
                                      / FinderMarkingAreaMappingCorrectionViewModel
                                          .PIXEL_TO_EXPANSION_REGION_SIZE_RATE;
            double markingAreaHeight = controlPoint.Y
                                       * FinderMarkingAreaMappingCorrectionViewModel.EXPANSION_REGION_SIZE
                                       * 2
                                       / FinderMarkingAreaMappingCorrectionViewModel.EXPAND_IMAGE_HEIGHT
                                       / FinderMarkingAreaMappingCorrectionViewModel
                                           .PIXEL_TO_EXPANSION_REGION_SIZE_RATE;

            var result = new Point(markingAreaWidth, markingAreaHeight);

            return result;
        }

        /// <summary>
        /// Inverts ConvertToRelativePixelPoint: it multiplies by the expanded image size, divides
        /// by twice EXPANSION_REGION_SIZE and multiplies by the rate, so converting a point one way
        /// and then back gives the same point apart from rounding.
        /// </summary>
        private Point ConvertToControlPoint(Point relativePixelPoint)
        {
            double controlWidth = relativePixelPoint.X
                                  * FinderMarkingAreaMappingCorrectionViewModel.EXPAND_IMAGE_WIDTH
                                  / (FinderMarkingAreaMappingCorrectionViewModel.EXPANSION_REGION_SIZE * 2d)
                                  * FinderMarkingAreaMappingCorrectionViewModel.PIXEL_TO_EXPANSION_REGION_SIZE_RATE;
            double controlHeight = relativePixelPoint.Y
                                   * FinderMarkingAreaMappingCorrectionViewModel.EXPAND_IMAGE_HEIGHT
                                   / (FinderMarkingAreaMappingCorrectionViewModel.EXPANSION_REGION_SIZE * 2d)
                                   * FinderMarkingAreaMappingCorrectionViewModel.PIXEL_TO_EXPANSION_REGION_SIZE_RATE;

            var result = new Point(controlWidth, controlHeight);

            return result;
        }

        private void SubscribeTargetUpdated(Image image)
        {
            LmCore.Utility.ThrowIf.Null(image, nameof(image));

            const string here = "AssociatedObject_TargetUpdated";
            RemoveTaggedDisposable(here);

            var listener = new LivetWeakEventListener<EventHandler<DataTransferEventArgs>, DataTransferEventArgs>(
                h => h.Invoke,
                h => image.TargetUpdated += h,
                h => image.TargetUpdated -= h,
                OnTargetUpdated);

            AddTaggedDisposable(here, listener);
        }

        /// <summary>
        /// Redraws the marker from the saved corner whenever a binding on the Image pushes a new
        /// value, for example when the magnified area moves.
        /// </summary>
        private void OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            var tag = (int)Tag;

            var savedCornerPoint = ViewModel.MarkingAreaCornerPoints.GetMarkingAreaCorner(tag);

            var magnifiedDisplayAreaPixelRect = ViewModel.GetMagnifiedDisplayAreaPixelRect(tag);
            // When the view model has no rectangle for this corner, nothing is changed, and any
            // existing marker stays where it was.
            if (magnifiedDisplayAreaPixelRect != null)
            {
                // Turns the saved corner from image pixels into pixels relative to the magnified
                // area. For example, corner (130, 85) with rectangle origin (100, 60) becomes (30,
                // 25).
                double cornerPointX = savedCornerPoint.X - magnifiedDisplayAreaPixelRect.Value.X;
                double cornerPointY = savedCornerPoint.Y - magnifiedDisplayAreaPixelRect.Value.Y;

                RemoveAdorner();

                Point point = ConvertToControlPoint(new Point(cornerPointX, cornerPointY));

                AddAdorner(point);

                // Raised only after the marker is placed.
                ViewModel.RaiseMarkingAreaCornerPointsUpdated();
            }
        }

        /// <summary>
        /// Subscribes weakly to the view model's event, so the view model does not keep this
        /// behavior alive. Note that the view model is read when the listener attaches and
        /// detaches, not when the event is raised.
        /// </summary>
        private void SubscribeMarkingAreaCornerPointChanged(
            string tag,
            EventHandler<FinderMarkingAreaMappingCorrectionViewModel.MarkingAreaCornerPointChangedEventArgs> handler)
        {
            RemoveTaggedDisposable(tag);

            var listener = new
                LivetWeakEventListener<FinderMarkingAreaMappingCorrectionViewModel.MarkingAreaCornerPointChangedEventHandler,
                    FinderMarkingAreaMappingCorrectionViewModel.MarkingAreaCornerPointChangedEventArgs>(
                    h => h.Invoke,
                    h => ViewModel.MarkingAreaCornerPointChanged += h,
                    h => ViewModel.MarkingAreaCornerPointChanged -= h,
                    handler);

            AddTaggedDisposable(tag, listener);
        }

        private void SubscribeMarkingAreaSettingClearRequested(
            string tag,
            EventHandler<FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventArgs> handler)
        {
            RemoveTaggedDisposable(tag);

            var listener = new
                LivetWeakEventListener<FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventHandler,
                    FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventArgs>(
                    h => h.Invoke,
                    h => ViewModel.ClearMarkingAreaCornerPointsRequest += h,
                    h => ViewModel.ClearMarkingAreaCornerPointsRequest -= h,
                    handler);

            AddTaggedDisposable(tag, listener);
        }
    }
}
