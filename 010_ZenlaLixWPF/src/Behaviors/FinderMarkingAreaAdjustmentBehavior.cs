/*
 * Lets the user place marking-area corners by clicking on an Image, keeping each corner in two
 * coordinate spaces: control coordinates for drawing and pixel coordinates for the view model.
 * While the view model reports a capture, a left-button release stores the clicked point under the
 * view model's current corner, converts it to pixels, sends the pixel set back and redraws an
 * adorner. The view model can also push a full pixel set, which is scaled to control space and
 * redrawn, or request a clear, which drops the adorner and both sets. All hookups are weak
 * listeners stored by tag and released together on cleanup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using LmCore.MarkingData;
using Livet.EventListeners.WeakEvents;
using Navi.ViewModels;
using ZenlaLix.WPF.UserControls;
using LmCore.Utility;
using ViewModel = Navi.ViewModels.FinderMarkingAreaMappingCorrectionViewModel;
using ItemInfoUpdatedEventArgs = Navi.ViewModels.FinderMarkingAreaMappingCorrectionViewModel.MarkingAreaCornerPointsUpdatedEventArgs;

namespace ZenlaLix.WPF.Behaviors
{
	public class FinderMarkingAreaAdjustmentBehavior : BehaviorBase<Image>
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
			nameof(ViewModel),
			typeof(ViewModel),
			typeof(FinderMarkingAreaAdjustmentBehavior));

		/// <summary>
		/// The getter is private, so the view model can be set from XAML binding but is read only
		/// inside this behavior.
		/// </summary>
		public ViewModel ViewModel
		{
			private get => (ViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
		
		private FinderMarkingAreaMappingSetting.MarkingAreaCorners MarkingAreaPixelCorners
		{
			get
			{
				return _markingAreaPixelCorners;
			}
			set
			{
				_markingAreaPixelCorners = value;
			}
		}

		/// <summary>
		/// Corner positions in the Image's own coordinate space, as given by
		/// MouseButtonEventArgs.GetPosition; these are what the adorner draws.
		/// </summary>
		private FinderMarkingAreaMappingSetting.MarkingAreaCorners _markingAreaCornerPoints = new FinderMarkingAreaMappingSetting.MarkingAreaCorners();
		/// <summary>
		/// The same corners in pixel space; this set is what gets handed to the view model.
		/// </summary>
		private FinderMarkingAreaMappingSetting.MarkingAreaCorners _markingAreaPixelCorners = new FinderMarkingAreaMappingSetting.MarkingAreaCorners();
		private FinderImageMarkingAreaAdorner _imageAdorner;

		/// <summary>
		/// View model events are hooked only if ViewModel is already set when setup runs; a view
		/// model assigned later gets no subscriptions from this method.
		/// </summary>
		protected override void OnSetup()
		{
			var image = AssociatedObject;
			if (image != null)
			{
				SubscribePreviewMouseUpEvent(image);
			}

			if (ViewModel != null)
			{
				SubscribeMarkingAreaSettingClearRequested("FinderMarkingAreaAdjustmentBehavior_ClearRequested", OnMarkingAreaSettingClearRequested);
				SubscribeMarkingAreaCornerPointsUpdated("FinderMarkingAreaAdjustmentBehavior_PointsUpdated", OnMarkingAreaCornerPointsUpdated);
			}
		}

		/// <summary>
		/// The incoming pixel corners become the pixel set, and a scaled copy becomes the drawn
		/// set, so both stay in step before the adorner is rebuilt.
		/// </summary>
		private void OnMarkingAreaCornerPointsUpdated(object sender, ItemInfoUpdatedEventArgs e)
		{
			MarkingAreaPixelCorners = e.MarkingAreaCorners;
			_markingAreaCornerPoints = ConvertToControlPoints(e.MarkingAreaCorners);
			
			RemoveAdorner();
			AddAdorner(_markingAreaCornerPoints);
		}

		/// <summary>
		/// Walks every value of the corner enum and scales each pixel point by image size over
		/// pixel size, the inverse of GetPixelPoint. For example, with an image width of 400 and a
		/// pixel width of 1600, pixel X 800 maps to control X 200.
		/// </summary>
		private FinderMarkingAreaMappingSetting.MarkingAreaCorners ConvertToControlPoints(FinderMarkingAreaMappingSetting.MarkingAreaCorners pixelCorners)
		{
			var controlPoints = new FinderMarkingAreaMappingSetting.MarkingAreaCorners();
			var markingAreaCorners = (FinderMarkingAreaMappingSetting.MarkingAreaCorner[])Enum.GetValues(
				typeof(FinderMarkingAreaMappingSetting.MarkingAreaCorner));
			foreach (FinderMarkingAreaMappingSetting.MarkingAreaCorner markingAreaCorner in markingAreaCorners)
			{
				var pixelPoint = pixelCorners.GetMarkingAreaCorner((int)markingAreaCorner);
				var endX= pixelPoint.X*ViewModel.WHOLE_IMAGE_WIDTH/ViewModel.WHOLE_PIXEL_WIDTH;
				var endY=pixelPoint.Y*ViewModel.WHOLE_IMAGE_HEIGHT/ViewModel.WHOLE_PIXEL_HEIGHT;
				controlPoints.SetMarkingAreaCorner((int)markingAreaCorner, new Point(endX, endY));
			}

			return controlPoints;
		}

		private void SubscribeMarkingAreaCornerPointsUpdated(string tag,
			EventHandler<ItemInfoUpdatedEventArgs> handler)
		{
			// Clears whatever is stored under this tag first, so running setup again does not
			// leave two listeners for the same event.
			RemoveTaggedDisposable(tag);
			
			var eventDisposable = new LivetWeakEventListener<FinderMarkingAreaMappingCorrectionViewModel.MarkingAreaCornerPointsUpdatedEventHandler, 
				ItemInfoUpdatedEventArgs>(
			h => new FinderMarkingAreaMappingCorrectionViewModel.MarkingAreaCornerPointsUpdatedEventHandler(h.Invoke),
			h => ViewModel.MarkingAreaCornerPointsUpdated += h,
			h => ViewModel.MarkingAreaCornerPointsUpdated -= h,
			handler);
			AddTaggedDisposable(tag, eventDisposable);
		}

		private void OnMarkingAreaSettingClearRequested(object sender, FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventArgs e)
		{
			RemoveAdorner();
			// Both sets are replaced with fresh empty instances rather than edited, so later
			// clicks start from an empty corner set.
			_markingAreaCornerPoints = new FinderMarkingAreaMappingSetting.MarkingAreaCorners();
			MarkingAreaPixelCorners = new FinderMarkingAreaMappingSetting.MarkingAreaCorners();
		}

		protected override void OnCleanup()
		{
			RemoveAllTaggedDisposables();
		}

		private void SubscribePreviewMouseUpEvent(Image image)
		{
			ThrowIf.Null(image, nameof(image));

			var tag = "AssociatedObject_MouseLeftButtonUp";
			RemoveTaggedDisposable(tag);
			
			var eventDisposable = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
				h => new MouseButtonEventHandler(h.Invoke),
				h => image.PreviewMouseLeftButtonUp += h,
				h => image.PreviewMouseLeftButtonUp -= h,
				OnPreviewMouseLeftButtonUp);
			AddTaggedDisposable(tag, eventDisposable);
		}

		private void SubscribeMarkingAreaSettingClearRequested(string tag,
			EventHandler<ViewModel.ClearMarkingAreaCornerPointsEventArgs> handler)
		{
			RemoveTaggedDisposable(tag);
			
			var eventDisposable = new LivetWeakEventListener<FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventHandler, 
				FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventArgs>(
			h => new FinderMarkingAreaMappingCorrectionViewModel.ClearMarkingAreaCornerPointsEventHandler(h.Invoke),
			h => ViewModel.ClearMarkingAreaCornerPointsRequest+= h,
			h => ViewModel.ClearMarkingAreaCornerPointsRequest -= h,
			handler);
			AddTaggedDisposable(tag, eventDisposable);
		}

		private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			//調整位置に管理用クラスに現在位置のX,Y座標を入れる
			if(ViewModel.IsCaptured)
			{
				var cornerPoint = ViewModel.CurrentCornerPoint;
				var image = (Image)sender;
				var position = e.GetPosition(image);

				_markingAreaCornerPoints.SetMarkingAreaCorner(cornerPoint, position);

				// The origin is fixed at zero, so the pixel point is only the scaled click
				// position.
				var imageOriginX = 0;
				var imageOriginY = 0;
				
				var pixelPoint = GetPixelPoint(imageOriginX, imageOriginY, position);
				MarkingAreaPixelCorners.SetMarkingAreaCorner(cornerPoint,pixelPoint);
				// The whole pixel set is sent, not just the changed corner.
				ViewModel.SetMarkingAreaCornerPoints(MarkingAreaPixelCorners);
				
				// The old adorner is removed before a new one is added, so at most one adorner is
				// tracked at a time.
				RemoveAdorner();
				AddAdorner(_markingAreaCornerPoints);
				
				ViewModel.UpdatePreview();
			}
		}

		private void AddAdorner(FinderMarkingAreaMappingSetting.MarkingAreaCorners controlPoints)
		{
			var image = AssociatedObject;
			var layer = AdornerLayer.GetAdornerLayer(image);
			// An Image with no adorner layer above it, for example one not yet in a visual tree
			// with an AdornerDecorator, is left without drawing.
			if (layer == null)
			{
				return;
			}
			
			_imageAdorner = CreateFinderImageMarkingAreaAdorner(image, controlPoints);
			layer.Add(_imageAdorner);
			_imageAdorner.InvalidateVisual();
		}
		
		private FinderImageMarkingAreaAdorner CreateFinderImageMarkingAreaAdorner(Image target,
			FinderMarkingAreaMappingSetting.MarkingAreaCorners corners)
		{
			var adorner = new FinderImageMarkingAreaAdorner(target, corners)
			{
				IsHitTestVisible = false,
			};

			return adorner;
		}
		
		private void RemoveAdorner()
		{
			var image = AssociatedObject;
			var layer = AdornerLayer.GetAdornerLayer(image);
			// With no adorner layer, the reference is kept as it is.
			if (_imageAdorner != null && layer != null)
			{
				layer.Remove(_imageAdorner);
				_imageAdorner = null;
			}
		}

		private Point GetPixelPoint(int originX, int originY, Point position)
		{
			// Floating-point scaling by pixel size over image size. For example, with an image
			// width of 400 and a pixel width of 1600, a click at X 100 gives pixel X 400.
			var pixelX = originX + position.X * ViewModel.WHOLE_PIXEL_WIDTH /ViewModel.WHOLE_IMAGE_WIDTH;
			var pixelY = originY + position.Y * ViewModel.WHOLE_PIXEL_HEIGHT /ViewModel.WHOLE_IMAGE_HEIGHT;
			var result = new Point(pixelX, pixelY);
			
			return result;
		}
	}
}
