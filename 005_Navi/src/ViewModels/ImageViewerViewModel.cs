using Livet;
using Livet.Commands;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using Livet.Messaging.Windows;
using LmCore;
using LmCore.DrawingMedia;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData;
using LmData.Properties;
using LmVect;
using Navi.Models;
using Navi.Process;
using Navi.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Point = System.Windows.Point;
namespace Navi.ViewModels
{
	public class ImageViewerViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
	{
		private ImageSource _markingAreaImage;

		public ImageSource MarkingAreaImage
		{
			get
			{
				return _markingAreaImage;
			}
			private set
			{
				// The delegate given to SetPropertyValue takes the image still held in the field,
				// clears the field and calls Cleanup on it. Every image-layer property below
				// repeats this pattern, so each one has a hook to release the image it replaces.
				SetPropertyValue(value, ref _markingAreaImage, delegate
				{
					ImageSource markingAreaImage = _markingAreaImage;
					_markingAreaImage = null;
					markingAreaImage.Cleanup();
				}, isRaiseEvent: true);
			}
		}

		private ImageSource _cameraImage;

		/// <summary>
		/// Latest finder camera frame. It is private and passes isRaiseEvent false, so no view
		/// binds to it directly. It reaches the screen only when MakeMarkingAreaBackgroundImage
		/// draws it into the background layer.
		/// </summary>
		private ImageSource CameraImage
		{
			get
			{
				return _cameraImage;
			}
			set
			{
				SetPropertyValue(value, ref _cameraImage, delegate
				{
					ImageSource cameraImage = _cameraImage;
					_cameraImage = null;
					cameraImage.Cleanup();
				}, isRaiseEvent: false);
			}
		}

		/// <summary>
		/// Returns null when there is no current file or the size is invalid; otherwise it returns
		/// a frozen 96 dpi bitmap the size of the canvas. Outside finder mode only the marking-area
		/// bounds are drawn. In finder mode the camera frame is drawn over the fixed background
		/// rectangle, rotated by HeadDirection.
		/// </summary>
		private RenderTargetBitmap MakeMarkingAreaBackgroundImage(Size imageSize)
		{
			if (CurrentFile == null || !ImageHelper.BoundsAreValid(imageSize))
			{
				return null;
			}
			bool renderBounds = true;
			bool renderCameraImage = false;
			MarkingAreaDrawingInfo markingAreaDrawingInfo = new MarkingAreaDrawingInfo();
			bool is3DMode = Is3DMode(CurrentFile);
			SetFlyingSettingRelatedData(markingAreaDrawingInfo, GetCommonFlyingSetting(), CurrentFile.FlyingSetting, is3DMode);
			markingAreaDrawingInfo.MarkingAreaRect = _markingArea;
			markingAreaDrawingInfo.WcsDispRegion = _wcsDispRegion;
			if (IsShowFinderViewer)
			{
				renderCameraImage = true;
				markingAreaDrawingInfo.MarkingAreaFixedRect = _markingAreaBackground;
				markingAreaDrawingInfo.CameraImage = CameraImage;
				markingAreaDrawingInfo.HeadDirection = HeadDirection;
				// WorkReferencePosition is filled in only by SetFlyingSettingRelatedData, and only
				// for a flying, non-3D file. So in still or 3D mode the finder shows the camera
				// frame without the bounds.
				if (!markingAreaDrawingInfo.WorkReferencePosition.HasValue)
				{
					renderBounds = false;
				}
			}
			RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)imageSize.Width, (int)imageSize.Height, 96.0, 96.0, PixelFormats.Default);
			DrawingVisual drawingVisual = new DrawingVisual();
			// The geometry object is disposed right after drawing. Scale and _offset must already
			// be current, which RefreshImages ensures by calling UpdateDisplayOffset first when
			// asked.
			using (MarkingAreaGeometry markingAreaGeometry = new MarkingAreaGeometry(Scale, _offset))
			{
				if (renderBounds)
				{
					markingAreaGeometry.RenderBounds(renderTargetBitmap, drawingVisual, markingAreaDrawingInfo);
				}
				if (renderCameraImage)
				{
					markingAreaGeometry.RenderCameraImage(renderTargetBitmap, drawingVisual, markingAreaDrawingInfo);
				}
			}
			// Freezing makes the bitmap read-only so WPF can hand it across threads. Every Make*
			// method here freezes its result before returning it.
			renderTargetBitmap.Freeze();
			return renderTargetBitmap;
		}

		/// <summary>
		/// Builds the axis layer on the same null and size rules as the background. When ShowGrid
		/// is on, the grid interval is read directly from ISettingsService and falls back to 5000
		/// if the service is not registered or has no settings. This value is separate from
		/// _gridInterval, which snapping uses, although ApplyVisualEffects fills that field from
		/// the same setting.
		/// </summary>
		private RenderTargetBitmap MakeMarkingAreaAxisImage(Size imageSize)
		{
			if (CurrentFile == null || !ImageHelper.BoundsAreValid(imageSize))
			{
				return null;
			}
			MarkingAreaDrawingInfo markingAreaDrawingInfo = new MarkingAreaDrawingInfo();
			bool is3DMode = Is3DMode(CurrentFile);
			SetFlyingSettingRelatedData(markingAreaDrawingInfo, GetCommonFlyingSetting(), CurrentFile.FlyingSetting, is3DMode);
			markingAreaDrawingInfo.MarkingAreaRect = _markingArea;
			markingAreaDrawingInfo.WcsDispRegion = _wcsDispRegion;
			if (ShowGrid)
			{
				VisualEffectsSettings visualEffectsSettings = null;
				IServiceLocator instance = ServiceLocator.Instance;
				if (instance.IsRegistered<ISettingsService>())
				{
					visualEffectsSettings = instance.GetService<ISettingsService>().VisualEffectsSettings;
				}
				markingAreaDrawingInfo.GridInterval = visualEffectsSettings?.GridInterval ?? 5000;
			}
			RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)imageSize.Width, (int)imageSize.Height, 96.0, 96.0, PixelFormats.Default);
			DrawingVisual drawingVisual = new DrawingVisual();
			using (MarkingAreaGeometry markingAreaGeometry = new MarkingAreaGeometry(Scale, _offset))
			{
				markingAreaGeometry.RenderAxis(renderTargetBitmap, drawingVisual, markingAreaDrawingInfo);
			}
			renderTargetBitmap.Freeze();
			return renderTargetBitmap;
		}

		/// <summary>
		/// Copies flying-related drawing data into info. With no common setting nothing is set. The
		/// mode and direction come from OverridingFlyingSetting, which combines the common setting
		/// with the file's own setting.
		/// </summary>
		private static void SetFlyingSettingRelatedData(MarkingAreaDrawingInfo info, CommonFlyingSetting common, FlyingSetting individual, bool is3DMode)
		{
			if (common == null)
			{
				return;
			}
			FlyingModeOptions mode = OverridingFlyingSetting.GetMode(common, individual);
			// The non-short-circuit | evaluates both operands. A mode other than FLYING, or a 3D
			// file, leaves both the reference position and the orientation unset.
			if ((FlyingModeOptions.FLYING != mode) | is3DMode)
			{
				return;
			}
			info.WorkReferencePosition = OverridingFlyingSetting.GetWorkReferencePosition(common, individual);
			FlyingDirectionOptions direction = OverridingFlyingSetting.GetDirection(common, individual);
			// Only the two X directions mark the area as horizontal. Any other direction leaves
			// IsHorizontalMarkingArea at its default.
			if (direction == FlyingDirectionOptions.TO_MINUS_X || FlyingDirectionOptions.TO_PLUS_X == direction)
			{
				info.IsHorizontalMarkingArea = true;
			}
		}

		private ImageSource _markingAreaPartsImage;

		public ImageSource MarkingAreaPartsImage
		{
			get
			{
				return _markingAreaPartsImage;
			}
			private set
			{
				SetPropertyValue(value, ref _markingAreaPartsImage, delegate
				{
					ImageSource markingAreaPartsImage = _markingAreaPartsImage;
					_markingAreaPartsImage = null;
					markingAreaPartsImage.Cleanup();
				}, isRaiseEvent: true);
			}
		}

		private ImageSource _markingDataImage;

		public ImageSource MarkingDataImage
		{
			get
			{
				return _markingDataImage;
			}
			private set
			{
				SetPropertyValue(value, ref _markingDataImage, delegate
				{
					ImageSource markingDataImage = _markingDataImage;
					_markingDataImage = null;
					markingDataImage.Cleanup();
				}, isRaiseEvent: true);
			}
		}

		/// <summary>
		/// Also returns null when the file has no ExternalOffset, since RenderMarkingObjects reads
		/// its CurrentPower. It returns null as well when the finder is shown with the marking
		/// layout hidden, which empties the data layer.
		/// </summary>
		private RenderTargetBitmap MakeMakingDataImage(Size imageSize)
		{
			if (CurrentFile == null || CurrentFile.ExternalOffset == null || (IsShowFinderViewer && !IsShowMarkingLayoutResolved) || !ImageHelper.BoundsAreValid(imageSize))
			{
				return null;
			}
			RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)imageSize.Width, (int)imageSize.Height, 96.0, 96.0, PixelFormats.Default);
			RenderMarkingObjects(renderTargetBitmap);
			renderTargetBitmap.Freeze();
			return renderTargetBitmap;
		}

		/// <summary>
		/// Draws one marking object per tracker into renderTarget, skipping groups, parentless
		/// objects and shapes outside the filter. It does nothing until a tracker manager exists.
		/// </summary>
		private void RenderMarkingObjects(RenderTargetBitmap renderTarget)
		{
			if (_trackerManager == null)
			{
				return;
			}
			// True when the external offset's CurrentPower is 0. It is passed to every
			// RenderObject call below as one of the drawing flags.
			bool current = CurrentFile.ExternalOffset.CurrentPower == 0;
			MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
			IEnumerable<ItemBase> currentSelection = selectionInfo.SelectedItems;
			bool hasSelection = currentSelection.Count() != 0;
			bool firstSelectedIsGroup = false;
			if (hasSelection)
			{
				firstSelectedIsGroup = currentSelection.FirstOrDefault() is ObjectGroup;
			}
			int? filterShapeId = selectionInfo.SelectedFilteringShapeId;
			// Edit viewers filter by the filtering shape id and Monitor viewers by the monitoring
			// shape id. A null id means no filtering.
			if (ImageViewerType.Monitor == _viewerType)
			{
				filterShapeId = selectionInfo.SelectedMonitoringShapeId;
			}
			DrawingVisual visual = new DrawingVisual();
			using MarkingDataGeometry geom = new MarkingDataGeometry(Scale, _offset, _transformParameter);
			geom.PrepareSysOffsetTransform();
			foreach (TrackerBase tracker in _trackerManager.Trackers)
			{
				// Group trackers are skipped because their child objects each have their own
				// tracker and are drawn one by one.
				if (tracker.RelatedMarkData is ObjectGroup)
				{
					continue;
				}
				// In finder mode objects that resolve as not markable are left out of the image. A
				// tracker whose data is not a marking object is skipped as well.
				if (!(tracker.RelatedMarkData is MarkingObjectBase markingObjectBase) || (IsShowFinderViewer && !MarkingObjectPropertyResolver.GetIsMarkableResolved(markingObjectBase)))
				{
					continue;
				}
				ObjectGroup objectGroup = markingObjectBase.GetParent<ObjectGroup>();
				if (objectGroup == null)
				{
					continue;
				}
				bool isSelected = _trackerManager.SelectedTrackers.Contains(tracker);
				// By default an object is drawn selected when its tracker is selected. When the
				// selection starts with a group and editing is allowed, an object is drawn
				// selected instead when its parent group is in the selection, so all children of a
				// selected group light up.
				if (hasSelection)
				{
					isSelected = ((!(firstSelectedIsGroup && AllowEdit)) ? _trackerManager.SelectedTrackers.Contains(tracker) : currentSelection.Contains(markingObjectBase.Parent));
				}
				// With filter id 3, an object whose group has shape id 5 is skipped, while one
				// with shape id 3 is drawn.
				if (filterShapeId.HasValue && filterShapeId.Value != objectGroup.RelatedThreeDimensionalShapeId)
				{
					continue;
				}
				// The transform is prepared per group, so each object is placed with its own
				// group's transform before it is rendered.
				geom.PrepareTransform(CurrentFile, objectGroup);
				geom.RenderObject(renderTarget, visual, markingObjectBase, current, isSelected, IsShowFinderViewer, _wcsDispRegion);
			}
		}

		private ImageSource _verticalRuler;

		public ImageSource VerticalRuler
		{
			get
			{
				return _verticalRuler;
			}
			private set
			{
				SetPropertyValue(value, ref _verticalRuler, delegate
				{
					ImageSource verticalRuler = _verticalRuler;
					_verticalRuler = null;
					verticalRuler.Cleanup();
				}, isRaiseEvent: true);
			}
		}

		private ImageSource _horizontalRuler;

		public ImageSource HorizontalRuler
		{
			get
			{
				return _horizontalRuler;
			}
			private set
			{
				SetPropertyValue(value, ref _horizontalRuler, delegate
				{
					ImageSource horizontalRuler = _horizontalRuler;
					_horizontalRuler = null;
					horizontalRuler.Cleanup();
				}, isRaiseEvent: true);
			}
		}

		private RenderTargetBitmap MakeRulerImage(Size imageSize, bool isHorizontal)
		{
			if (CurrentFile == null || !ImageHelper.BoundsAreValid(imageSize))
			{
				return null;
			}
			RenderTargetBitmap renderTargetBitmap = (isHorizontal ? new RenderTargetBitmap((int)imageSize.Width, 60, 96.0, 96.0, PixelFormats.Default) : new RenderTargetBitmap(60, (int)imageSize.Height, 96.0, 96.0, PixelFormats.Default));
			DrawingVisual drawingVisual = new DrawingVisual();
			using (RulerGeometry rulerGeometry = new RulerGeometry(Scale, _offset, imageSize, isHorizontal))
			{
				rulerGeometry.RenderTickMarks(renderTargetBitmap, drawingVisual, _markingArea, _wcsDispRegion);
			}
			renderTargetBitmap.Freeze();
			return renderTargetBitmap;
		}

		private ImageSource _trackerImageSource;

		public ImageSource TrackerImageSource
		{
			get
			{
				return _trackerImageSource;
			}
			private set
			{
				SetPropertyValue(value, ref _trackerImageSource, delegate
				{
					ImageSource trackerImageSource = _trackerImageSource;
					_trackerImageSource = null;
					trackerImageSource.Cleanup();
				}, isRaiseEvent: true);
			}
		}

		/// <summary>
		/// While a band selection is in progress the method returns an empty frozen bitmap, which
		/// hides all handles; the band itself is shown through SelectionRect. Otherwise the rotate
		/// handle is first resized for the current scale, then the trackers and the operation text
		/// are drawn at the cursor.
		/// </summary>
		private RenderTargetBitmap MakeTrackerImage(Size imageSize)
		{
			if (CurrentFile == null || _trackerManager == null || (IsShowFinderViewer && !IsShowMarkingLayoutResolved) || !ImageHelper.BoundsAreValid(imageSize))
			{
				return null;
			}
			RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)imageSize.Width, (int)imageSize.Height, 96.0, 96.0, PixelFormats.Default);
			DrawingVisual drawingVisual = new DrawingVisual();
			if (!_isInRectSelectMode)
			{
				_trackerManager.UpdateRotateHandle(Scale);
				IEnumerable<TrackerBase> trackers = ResolveRenderingTrackers();
				string infoText = ResolveOperationInfoText();
				using (TrackerGeometry trackerGeometry = new TrackerGeometry(Scale, _offset, _transformParameter))
				{
					trackerGeometry.PrepareTransform(CurrentFile);
					trackerGeometry.RenderTrackers(renderTargetBitmap, drawingVisual, trackers);
					trackerGeometry.RenderInfoText(renderTargetBitmap, drawingVisual, infoText, CursorPos);
				}
			}
			renderTargetBitmap.Freeze();
			return renderTargetBitmap;
		}

		/// <summary>
		/// Returns the selected trackers to draw. When the finder is shown with the layout visible,
		/// only markable groups and objects are kept. Otherwise the result is an array copy, so
		/// later selection changes do not affect a render already in progress.
		/// </summary>
		private IEnumerable<TrackerBase> ResolveRenderingTrackers()
		{
			IList<TrackerBase> selectedTrackers = _trackerManager?.SelectedTrackers;
			if (selectedTrackers == null)
			{
				return Enumerable.Empty<TrackerBase>();
			}
			if (IsShowFinderViewer && IsShowMarkingLayoutResolved)
			{
				List<TrackerBase> markableTrackers = new List<TrackerBase>();
				{
					foreach (TrackerBase item in selectedTrackers)
					{
						ItemBase relatedMarkData = item.RelatedMarkData;
						if (relatedMarkData is ObjectGroup objectGroup && objectGroup.IsMarkable)
						{
							markableTrackers.Add(item);
						}
						else if (relatedMarkData is MarkingObjectBase markingObjectBase && MarkingObjectPropertyResolver.GetIsMarkableResolved(markingObjectBase))
						{
							markableTrackers.Add(item);
						}
					}
					return markableTrackers;
				}
			}
			return selectedTrackers.ToArray();
		}

		/// <summary>
		/// The priority order is move, then rotate, then expand. Each text is filled by its
		/// Refresh* method during the drag and cleared by the matching End* method.
		/// </summary>
		private string ResolveOperationInfoText()
		{
			if (IsMoving)
			{
				return _objPosText;
			}
			if (IsRotating)
			{
				return _objAngleText;
			}
			if (IsExpanding)
			{
				return _objExpandText;
			}
			return string.Empty;
		}

		/// <summary>
		/// For a custom shape tracker with selected elements, the tracker manager formats the text
		/// itself. Otherwise the signed shift in X and Y is divided by 1000 before formatting, so a
		/// shift of 12500 appears as 12.5.
		/// </summary>
		private void RefreshObjectPosView()
		{
			if (_trackerManager == null)
			{
				return;
			}
			IEnumerable<CustomShapeElement> selectedCustomShapeElements = MyDataManager.SelectionInfo.SelectedCustomShapeElements;
			if (_operationBaseTracker is CustomShapeTracker customShapeTracker && selectedCustomShapeElements.Count() != 0)
			{
				_objPosText = _trackerManager.CreateCustomShapeMoveInfo(customShapeTracker);
				return;
			}
			_trackerManager.ParallelShiftedPos(_operationBaseTracker, out var dpSignedX, out var dpSignedY);
			_objPosText = string.Format(Resources.RES_ImageViewerPositionTooltipFormat, (double)dpSignedX / 1000.0, (double)dpSignedY / 1000.0);
		}

		/// <summary>
		/// The rotated angle is divided by 1000 for display, so 45000 is shown as 45.
		/// </summary>
		private void RefreshObjAngleView()
		{
			if (_trackerManager == null)
			{
				return;
			}
			int rotatedAngle = _trackerManager.RotatedAngle(_operationBaseTracker);
			_objAngleText = string.Format(Resources.RES_ImageViewerAngleTooltipFormat, (double)rotatedAngle / 1000.0);
		}

		/// <summary>
		/// Straight lines and text that is not straight get no size text. Custom shapes get text
		/// built by the tracker manager. All other objects show width and height divided by 1000,
		/// so 20000 by 5000 is shown as 20 and 5.
		/// </summary>
		private void RefreshExpandInfo()
		{
			if (_trackerManager == null)
			{
				return;
			}
			bool showsSize = true;
			if (_operationBaseTracker is StraightLineTracker)
			{
				showsSize = false;
			}
			else if (_operationBaseTracker is TextTracker textTracker && !textTracker.CurrentShape.IsStraightText())
			{
				showsSize = false;
			}
			string expandInfoText = string.Empty;
			if (showsSize)
			{
				if (_operationBaseTracker is CustomShapeTracker operationBaseTracker)
				{
					expandInfoText = _trackerManager.CreateCustomShapeExpandInfo(operationBaseTracker);
				}
				else
				{
					int dpWidth = 0, dpHeight = 0;
					_trackerManager.ExpandedObjSize(_operationBaseTracker, out dpWidth, out dpHeight);
					expandInfoText = string.Format(Resources.RES_ImageViewerSizeTooltipFormat, (double)dpWidth / 1000.0, (double)dpHeight / 1000.0);
				}
			}
			_objExpandText = expandInfoText;
		}

		/// <summary>
		/// Stays empty except during a band selection: ActRectSelect sets it and EndRectSelect
		/// resets it to Rect.Empty.
		/// </summary>
		private Rect _selectionRect = Rect.Empty;

		public Rect SelectionRect
		{
			get
			{
				return _selectionRect;
			}
			private set
			{
				this.SetPropertyValue(value, ref _selectionRect, "SelectionRect");
			}
		}

		public Brush SelectRectBrush => GeometryMakerColoring.SelectRectBrush;

		/// <summary>
		/// Invoked from a double-click with the logo object that was hit. The owner assigns it, and
		/// only this class reads it.
		/// </summary>
		internal System.Action<MarkingObjectBase> MouseDoubleClickedAction { private get; set; }

		/// <summary>
		/// Invoked by UpdateSystemOffsetReflects each time it rewrites whether the system offset
		/// applies.
		/// </summary>
		internal System.Action IsApplySysOffsetChangedAction { private get; set; }

		private TrackerAction _currentTrackerAction;

		private TrackerBase _operationBaseTracker;

		/// <summary>
		/// Setting NONE also drops the base tracker. Every path that ends or resets an operation
		/// therefore forgets which tracker it was working on.
		/// </summary>
		private TrackerAction CurrentTrackerAction
		{
			get
			{
				return _currentTrackerAction;
			}
			set
			{
				_currentTrackerAction = value;
				if (value == TrackerAction.NONE)
				{
					_operationBaseTracker = null;
				}
			}
		}

		private TrackerManager _trackerManager;

		internal TrackerManager CurrentTrackerManager => _trackerManager;

		internal CoordinateTransformParameter CurrentTransformParameter => _transformParameter;

		/// <summary>
		/// Replaces the tracker manager and registers a cleanup entry under a fixed tag that clears
		/// it and nulls the field. Removing the tag first leaves at most one entry for it.
		/// </summary>
		private void CreateTrackerManager(bool allowEdit)
		{
			string tag = "TrackerManager";
			RemoveTaggedDisposable(tag);
			_trackerManager = new TrackerManager(allowEdit);
			AddTaggedDisposable(tag, new AnonymousDisposable(delegate
			{
				_trackerManager?.Clear();
				_trackerManager = null;
			}));
		}

		private string _objPosText = string.Empty;

		private string _objAngleText = string.Empty;

		private string _objExpandText = string.Empty;

		private const bool DefaultIsShowGrid = false;

		private const bool DefaultIsSnapGrid = false;

		private const ImageOperationState DefaultOperationState = ImageOperationState.SELECT;

		private const bool DefaultIsShowOverview = true;

		/// <summary>
		/// Set in the static constructor from Constants.Default.ImageScaleInit and used when no
		/// scale is remembered for the viewer type.
		/// </summary>
		private static readonly double DefaultScale;

		private const double DefaultWcsDisplayCenterX = 0.0;

		private const double DefaultWcsDisplayCenterY = 0.0;

		/// <summary>
		/// These dictionaries are static and keyed by viewer type, so every viewer of one type
		/// shares them. Setters write to them, and the constructor reads them with the defaults
		/// above as fallback.
		/// </summary>
		private static readonly IDictionary<ImageViewerType, bool?> LastIsShowGrid;

		private static readonly IDictionary<ImageViewerType, bool?> LastIsSnapGrid;

		private static readonly IDictionary<ImageViewerType, ImageOperationState?> LastOperationState;

		private static readonly IDictionary<ImageViewerType, bool?> LastIsShowOverview;

		private static readonly IDictionary<ImageViewerType, double?> LastScale;

		private static readonly IDictionary<ImageViewerType, double?> LastWcsDisplayCenterX;

		private static readonly IDictionary<ImageViewerType, double?> LastWcsDisplayCenterY;

		private static readonly IDictionary<ImageViewerType, bool?> LastIsShowFinder;

		/// <summary>
		/// Creates the shared dictionaries and locks, then seeds every ImageViewerType key with
		/// null. Without that seeding, the constructor's direct indexer reads would throw for a
		/// missing key.
		/// </summary>
		static ImageViewerViewModel()
		{
			DefaultScale = Constants.Default.ImageScaleInit;
			LastIsShowGrid = new Dictionary<ImageViewerType, bool?>();
			LastIsSnapGrid = new Dictionary<ImageViewerType, bool?>();
			LastOperationState = new Dictionary<ImageViewerType, ImageOperationState?>();
			LastIsShowOverview = new Dictionary<ImageViewerType, bool?>();
			LastScale = new Dictionary<ImageViewerType, double?>();
			LastWcsDisplayCenterX = new Dictionary<ImageViewerType, double?>();
			LastWcsDisplayCenterY = new Dictionary<ImageViewerType, double?>();
			LastIsShowFinder = new Dictionary<ImageViewerType, bool?>();
			_locker = new AsyncLock();
			_refreshLocker = new AsyncLock();
			_activateLocker = new AsyncLock();
			InitializeToolBarInfo();
		}

		/// <summary>
		/// Restores the grid, snap, operation state, overview, scale and display center remembered
		/// for viewerType, or the defaults where nothing is stored. It creates the scroll bar
		/// parameters before SetScrollValues, which returns early while they are null.
		/// </summary>
		public ImageViewerViewModel(ImageViewerType viewerType)
		{
			_viewerType = viewerType;
			_showGrid = LastIsShowGrid[viewerType] ?? DefaultIsShowGrid;
			_snapGrid = LastIsSnapGrid[viewerType] ?? DefaultIsSnapGrid;
			_operationState = LastOperationState[viewerType] ?? DefaultOperationState;
			_isShownOverview = LastIsShowOverview[viewerType] ?? DefaultIsShowOverview;
			_scale = LastScale[viewerType] ?? DefaultScale;
			_wcsDispCenter.X = LastWcsDisplayCenterX[viewerType] ?? DefaultWcsDisplayCenterX;
			_wcsDispCenter.Y = LastWcsDisplayCenterY[viewerType] ?? DefaultWcsDisplayCenterY;
			SetOperationStateRelatedData(_operationState);
			VerticalScrollBar = new ImageViewerScrollBarParam();
			HorizontalScrollBar = new ImageViewerScrollBarParam();
			// The vertical scroll value is the negated center Y, matching the negation when the
			// center is read back from the scroll bar. No refresh happens here because the canvas
			// size is still 0 by 0.
			SetScrollValues((int)_wcsDispCenter.X, -(int)_wcsDispCenter.Y, doRefresh: false);
			UpdateDisplayOffset();
		}

		/// <summary>
		/// Clears the remembered state of every viewer type. Viewers created afterwards start from
		/// the defaults; viewers that already exist keep their own field values.
		/// </summary>
		internal static void InitializeToolBarInfo()
		{
			foreach (ImageViewerType value in Enum.GetValues(typeof(ImageViewerType)))
			{
				LastIsShowGrid[value] = null;
				LastIsSnapGrid[value] = null;
				LastOperationState[value] = null;
				LastIsShowOverview[value] = null;
				LastScale[value] = null;
				LastWcsDisplayCenterX[value] = null;
				LastWcsDisplayCenterY[value] = null;
				LastIsShowFinder[value] = null;
			}
		}

		/// <summary>
		/// Shared transform between world and display coordinates. It is rebuilt on scale, file and
		/// system-offset changes, patched on offset property changes, and handed to the renderers
		/// and tracker manager.
		/// </summary>
		private readonly CoordinateTransformParameter _transformParameter = new CoordinateTransformParameter();

		private Size _canvasSize = new Size(0.0, 0.0);

		private double _scale = DefaultScale;

		/// <summary>
		/// The zoom steps in percent, filled once by MakeScaleMenu and searched by ZoomIn and
		/// ZoomOut.
		/// </summary>
		private readonly List<int> _scaleItems = new List<int>();

		private Point _wcsDispCenter = new Point(0.0, 0.0);

		/// <summary>
		/// Interval used by FindNearestGridPoint for snapping. ApplyVisualEffects sets it from the
		/// settings or 5000.
		/// </summary>
		private int _gridInterval = VisualEffectsSettings.MinGridIntervalValue;

		private Rect _markingArea = Rect.Empty;

		private Rect _markingAreaBackground = Rect.Empty;

		private bool _isShownOverview = true;

		private bool _isShowMarkingLayout = true;

		private string _versionDiffText = string.Empty;

		/// <summary>
		/// Pixel position at which world coordinate zero appears on the canvas, computed by
		/// UpdateDisplayOffset.
		/// </summary>
		private Point _offset;

		/// <summary>
		/// Must run once after construction. It creates the tracker manager before MyDataManager
		/// and MyUndoManager are assigned, because their setters forward to the tracker manager
		/// only if it already exists. Only when isAllowFinder is true are the camera parts set up.
		/// </summary>
		internal void Initialize(bool allowEdit, bool useEstimatedMarkingTime, bool isAllowFinder = false)
		{
			AllowEdit = allowEdit;
			_isAllowFinder = isAllowFinder;
			CreateTrackerManager(AllowEdit);
			MarkingDataManager markingDataManager = (MyDataManager = CommonFeatures.MarkingDataManager);
			MarkingFile markFile = CurrentFile;
			// The transform needs the file, the environment's system offset setting and the
			// current scale; UpdateSystemOffsetReflects then decides whether that offset applies.
			EnvironmentSysOffsetSetting systemOffsetSetting = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>()?.GetSystemOffsetSetting();
			_transformParameter.Update(markFile, systemOffsetSetting, Scale);
			UpdateSystemOffsetReflects();
			ImageOverviewControlViewModel imageOverviewControlViewModel = CreateOverviewControlVM();
			SubscribeViewportMoved(imageOverviewControlViewModel);
			OverviewControlViewModel = imageOverviewControlViewModel;
			UpdateAllowShowOrHideOverview(markFile);
			UpdateFlyingDirection();
			// Loaded without refreshing, since the viewer is not activated yet and RefreshImages
			// would return at once anyway.
			LoadMarkingArea(doRefresh: false);
			IServiceLocator instance = ServiceLocator.Instance;
			ISettingsService settingsService = null;
			if (instance.IsRegistered<ISettingsService>())
			{
				settingsService = instance.GetService<ISettingsService>();
			}
			ApplyVisualEffects(settingsService?.VisualEffectsSettings, doRefresh: false);
			SubscribeLmDataSettingsPropertyChanged(settingsService);
			_refEditingContext = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>()?.GetContext();
			SubscribeSharedEditingContextPropertyChanged(_refEditingContext);
			SubscribeDataManagerStartProcess(markingDataManager);
			SubscribeDataManagerEndProcess(markingDataManager);
			SubscribeMarkingDataSelectionChanged(markingDataManager);
			SubscribeCurrentFilePropertyChanged(markingDataManager);
			SubscribeCurrentFileCollectionChanged(markingDataManager);
			SubscribeFileDataChanged(markingDataManager);
			MyUndoManager = CommonFeatures.UndoRedoManager;
			MakeScaleMenu();
			EditingError = CreateEditingErrorVM();
			IDestinationHost selectedHost = SelectedHostHolder.SelectedHost;
			EstimatedMarkingTime = CreateEstimatedMarkingTimeVM(useEstimatedMarkingTime);
			EstimatedMarkingTime?.UpdateIsSupported(selectedHost, markingDataManager?.MyRoot, markFile);
			EstimatedMarkingTime?.BeginMonitorUpdatedVectorData();
			// The snap control is shown only for editable viewers, and the overview can appear
			// only when a destination host is selected.
			IsSnapGridVisible = AllowEdit;
			UpdateVisibilities(selectedHost);
			CanVisibleOverviewRelatedView = selectedHost != null;
			if (isAllowFinder)
			{
				UpdateAllowShowOrHideMarkingLayout(markFile);
				InitializeFinderViewer();
			}
		}

		private bool _doRefreshImages;

		private bool _doMouseOperations;

		private ICommand _activateCommand;

		private ICommand _deactivateCommand;

		private bool _isActivating;

		/// <summary>
		/// Bound in the view. The actual work runs in the async Activate under the shared
		/// activation lock.
		/// </summary>
		public ICommand ActivateCommand => this.CreateRelayCommand(ref _activateCommand, delegate
		{
			Activate();
		});

		public bool IsActivated { get; set; }

		/// <summary>
		/// These locks are static, so they serialize work across every viewer instance. _locker
		/// covers the mouse handlers and gesture zoom, _refreshLocker covers RefreshImages, and
		/// _activateLocker covers activation and deactivation.
		/// </summary>
		private static readonly AsyncLock _locker;

		private static readonly AsyncLock _refreshLocker;

		private static readonly AsyncLock _activateLocker;

		/// <summary>
		/// Reads the head direction from the selected host (0 degrees when unknown), checks the
		/// file version, then rebuilds trackers and images. _isActivating is raised around
		/// UpdateFileImage so NeedRefresh is already true before IsActivated is set through its
		/// public setter.
		/// </summary>
		private async void Activate()
		{
			using (await _activateLocker.LockAsync())
			{
				AxisTransformSetting axisTransformSetting = SelectedHostHolder.SelectedHost?.UserEnvironment?.AxisTransformSetting;
				HeadDirection = axisTransformSetting?.AxisTransformType ?? AxisTransformType.Degree_0;
				ConfirmFileVersionDiff();
				_isActivating = true;
				UpdateFileImage(CurrentFile);
				_isActivating = false;
			}
		}

		public ICommand DeactivateCommand => this.CreateRelayCommand(ref _deactivateCommand, delegate
		{
			Deactivate();
		});

		/// <summary>
		/// IsActivated is cleared before waiting for the lock, so refreshes stop at once even while
		/// an activation still holds the lock.
		/// </summary>
		private async void Deactivate()
		{
			IsActivated = false;
			using (await _activateLocker.LockAsync())
			{
				EstimatedMarkingTime?.EndMonitorUpdatedVectorData();
			}
		}

		/// <summary>
		/// If Initialize throws, the new child is disposed before the exception is rethrown, so a
		/// half-built view model is never left alive. The two Create* methods below follow the same
		/// pattern.
		/// </summary>
		private ImageOverviewControlViewModel CreateOverviewControlVM()
		{
			ImageOverviewControlViewModel imageOverviewControlViewModel = new ImageOverviewControlViewModel();
			try
			{
				var (mode, direction) = GetFlyingOptions();
				imageOverviewControlViewModel.Initialize(mode, direction);
				return imageOverviewControlViewModel;
			}
			catch
			{
				imageOverviewControlViewModel.Dispose();
				throw;
			}
		}

		private EditingErrorViewModel CreateEditingErrorVM()
		{
			EditingErrorViewModel editingErrorViewModel = new EditingErrorViewModel();
			try
			{
				editingErrorViewModel.Initialize();
				return editingErrorViewModel;
			}
			catch
			{
				editingErrorViewModel.Dispose();
				throw;
			}
		}

		private EstimatedMarkingTimeViewModel CreateEstimatedMarkingTimeVM(bool isAllow)
		{
			if (!isAllow)
			{
				return null;
			}
			// The estimate view model receives a predicate that reports whether this viewer is
			// activating or activated. It returns null when the estimate is not wanted.
			EstimatedMarkingTimeViewModel estimatedMarkingTimeViewModel = new EstimatedMarkingTimeViewModel(() => _isActivating || IsActivated);
			try
			{
				estimatedMarkingTimeViewModel.Initialize();
				return estimatedMarkingTimeViewModel;
			}
			catch
			{
				estimatedMarkingTimeViewModel.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Recomputes the marking area from the flying settings and the fixed background rectangle,
		/// and collects which layers must be redrawn. A changed marking area marks background, axis
		/// and rulers and updates the overview; a changed background rectangle marks only the
		/// background. With doRefresh false the flags are discarded.
		/// </summary>
		private void LoadMarkingArea(bool doRefresh)
		{
			CommonFlyingSetting commonFlyingSetting = GetCommonFlyingSetting();
			FlyingSetting flyingSetting = CurrentFile?.FlyingSetting;
			Rect rect = _markingArea;
			Rect rect2 = _markingAreaBackground;
			Rect newMarkingArea = (Rect)MarkingAreaRect.Create(commonFlyingSetting, flyingSetting, Is3DMode(CurrentFile), false);
			Rect newMarkingAreaBackground = (Rect)MarkingAreaRect.Create(invertY: false);
			RefreshImageTarget refreshImageTarget = RefreshImageTarget.None;
			if (rect != newMarkingArea)
			{
				refreshImageTarget = RefreshImageTarget.AreaBackground | RefreshImageTarget.AreaAxis | RefreshImageTarget.Ruler;
				_markingArea = newMarkingArea;
				ImageOverviewControlViewModel overviewControlViewModel = OverviewControlViewModel;
				if (overviewControlViewModel != null)
				{
					overviewControlViewModel.MarkingArea = newMarkingArea;
				}
			}
			if (rect2 != newMarkingAreaBackground)
			{
				refreshImageTarget |= RefreshImageTarget.AreaBackground;
				_markingAreaBackground = newMarkingAreaBackground;
			}
			if (doRefresh)
			{
				RefreshImages(refreshImageTarget, doUpdateOffset: false);
			}
		}

		private CommonFlyingSetting GetCommonFlyingSetting()
		{
			return MyDataManager?.MyRoot?.FlyingSetting;
		}

		/// <summary>
		/// Listens for settings changes. The listener is kept under a tag so a second call replaces
		/// it, and no listener is added for a null service.
		/// </summary>
		private void SubscribeLmDataSettingsPropertyChanged(ISettingsService settings)
		{
			string tag = "LmDataSettings_PropertyChanged";
			RemoveTaggedDisposable(tag);
			if (settings != null)
			{
				IDisposable listener = EventListenerFactory.CreatePropertyChangedEventListener(settings, OnLmDataSettingsPropertyChanged, true);
				AddTaggedDisposable(tag, listener);
			}
		}

		/// <summary>
		/// Only a change of VisualEffectsSettings is handled, and it triggers a redraw.
		/// </summary>
		private void OnLmDataSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is ISettingsService settingsService && e.PropertyName == "VisualEffectsSettings")
			{
				ApplyVisualEffects(settingsService.VisualEffectsSettings, doRefresh: true);
			}
		}

		private void SubscribeSharedEditingContextPropertyChanged(SharedEditingContext context)
		{
			string tag = "SharedEditingContext_PropertyChanged";
			RemoveTaggedDisposable(tag);
			if (context != null)
			{
				IDisposable listener = EventListenerFactory.CreatePropertyChangedEventListener(context, OnSharedEditingContextPropertyChanged, true);
				AddTaggedDisposable(tag, listener);
			}
		}

		/// <summary>
		/// Reacts only when the context raising the event is the one captured in Initialize and the
		/// changed property is CurrentMachineModelName. In that case it reloads the marking area
		/// and redraws the affected layers.
		/// </summary>
		private void OnSharedEditingContextPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is SharedEditingContext sharedEditingContext) || sharedEditingContext != _refEditingContext || !StringHelper.CompareOrdinal(e.PropertyName, "CurrentMachineModelName"))
			{
				return;
			}
			LoadMarkingArea(doRefresh: true);
		}

		public event EventHandler ScrollBarParamInitialized;

		public event EventHandler ScrollBarParamValueChanged;

		private bool AllowEdit { get; set; }

		public EditingErrorViewModel EditingError
		{
			get
			{
				return this.GetChildren<EditingErrorViewModel>("EditingError");
			}
			private set
			{
				SetChildren(value, "EditingError", true);
			}
		}

		public EstimatedMarkingTimeViewModel EstimatedMarkingTime
		{
			get
			{
				return this.GetChildren<EstimatedMarkingTimeViewModel>("EstimatedMarkingTime");
			}
			private set
			{
				SetChildren(value, "EstimatedMarkingTime", true);
			}
		}

		/// <summary>
		/// Read from the global CommonFeatures manager on every access, not from MyDataManager, so
		/// it always reflects the global current file.
		/// </summary>
		private MarkingFile CurrentFile => CommonFeatures.MarkingDataManager.GetCurrentFile();

		/// <summary>
		/// True when either Shift or either Ctrl key is down, left or right.
		/// </summary>
		private bool IsEnterCtrlOrShift
		{
			get
			{
				if (!IsEnterShift)
				{
					return IsEnterCtrl;
				}
				return true;
			}
		}

		/// <summary>
		/// Polls the keyboard state at call time, so the answer reflects the keys held during the
		/// current mouse event, not the keys held when the drag started.
		/// </summary>
		private bool IsEnterCtrl
		{
			get
			{
				if ((Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) != KeyStates.Down)
				{
					return (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) == KeyStates.Down;
				}
				return true;
			}
		}

		private bool IsEnterShift
		{
			get
			{
				if ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) != KeyStates.Down)
				{
					return (Keyboard.GetKeyStates(Key.RightShift) & KeyStates.Down) == KeyStates.Down;
				}
				return true;
			}
		}

		private MarkingDataManager _dataManager;

		/// <summary>
		/// Also forwards the new manager to the tracker manager, which only works if
		/// CreateTrackerManager has already run.
		/// </summary>
		public MarkingDataManager MyDataManager
		{
			get
			{
				return _dataManager;
			}
			set
			{
				_dataManager = value;
				if (_trackerManager != null)
				{
					_trackerManager.MarkingDataManager = value;
				}
			}
		}

		private UndoRedoManager _undoManager;

		public UndoRedoManager MyUndoManager
		{
			get
			{
				return _undoManager;
			}
			set
			{
				_undoManager = value;
				if (_trackerManager != null)
				{
					_trackerManager.UndoRedoManager = value;
				}
			}
		}

		private Size CanvasSize => _canvasSize;

		/// <summary>
		/// Ignores invalid sizes. A valid new size redraws everything only when it differs from the
		/// old one and the scroll-bar update reports a non-zero result.
		/// </summary>
		internal void SetCanvasSize(Size newSize)
		{
			if (ImageHelper.BoundsAreValid(newSize))
			{
				Size size = _canvasSize;
				_canvasSize = newSize;
				if (size != newSize && OnUpdateScrollBarRelatedData() != 0)
				{
					RefreshImages(RefreshImageTarget.All, doUpdateOffset: true);
				}
			}
		}

		private SharedEditingContext _refEditingContext;

		public double Scale => _scale;

		/// <summary>
		/// Remembers the requested scale for the viewer type even when it hardly differs from the
		/// current one. On a real change it rebuilds the transform, re-runs the scroll-bar logic,
		/// redraws when that logic reports a change, and raises Scale.
		/// </summary>
		private void SetScale(double newValue)
		{
			LastScale[_viewerType] = newValue;
			double scale = _scale;
			if (!DoubleOperations.AreVirtuallyEqual(scale, newValue))
			{
				_scale = newValue;
				EnvironmentSysOffsetSetting systemOffsetSetting = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>()?.GetSystemOffsetSetting();
				_transformParameter.Update(CurrentFile, systemOffsetSetting, Scale);
				UpdateSystemOffsetReflects();
				if (OnUpdateScrollBarRelatedData() != 0)
				{
					RefreshImages(RefreshImageTarget.All, doUpdateOffset: true);
				}
				RaisePropertyChanged("Scale");
			}
		}

		private Cursor _cursor;

		public Cursor Cursor
		{
			get
			{
				return _cursor;
			}
			private set
			{
				this.SetPropertyValue(value, ref _cursor, "Cursor");
			}
		}

		public ImageOverviewControlViewModel OverviewControlViewModel
		{
			get
			{
				return this.GetChildren<ImageOverviewControlViewModel>("OverviewControlViewModel");
			}
			private set
			{
				SetChildren(value, "OverviewControlViewModel", true);
			}
		}

		private bool _allowShowOrHideOverview;

		private ICommand _cmdShowOverview;

		/// <summary>
		/// Toggles the remembered overview state and repaints the overview, which does nothing when
		/// the overview is not visible.
		/// </summary>
		public ICommand ShowOverviewCommand => this.CreateRelayCommand(ref _cmdShowOverview, delegate
		{
			IsShownOverview = !IsShownOverview;
			PaintOverview();
		}, (object p) => CanUseCommand());

		private bool _canVisibleOverviewRelatedView;

		public bool AllowShowOrHideOverview
		{
			get
			{
				return _allowShowOrHideOverview;
			}
			private set
			{
				this.SetPropertyValue(value, ref _allowShowOrHideOverview, "AllowShowOrHideOverview");
				RaisePropertyChanged("IsVisibleOverview");
			}
		}

		public bool IsShownOverview
		{
			get
			{
				return _isShownOverview;
			}
			private set
			{
				LastIsShowOverview[_viewerType] = value;
				this.SetPropertyValue(value, ref _isShownOverview, "IsShownOverview");
				RaisePropertyChanged("IsVisibleOverview");
			}
		}

		/// <summary>
		/// The stored flag is cleared while a file is loading and set again after a root file load.
		/// The getter also requires a current file.
		/// </summary>
		private bool CanVisibleOverviewRelatedView
		{
			get
			{
				if (_canVisibleOverviewRelatedView)
				{
					return CurrentFile != null;
				}
				return false;
			}
			set
			{
				_canVisibleOverviewRelatedView = value;
				RaisePropertyChanged("IsVisibleOverview");
			}
		}

		/// <summary>
		/// Visible only when the file allows an overview (it is not 3D), the related view may show,
		/// and the user has not hidden it.
		/// </summary>
		public bool IsVisibleOverview
		{
			get
			{
				if (AllowShowOrHideOverview && CanVisibleOverviewRelatedView)
				{
					return IsShownOverview;
				}
				return false;
			}
		}

		/// <summary>
		/// Paints the overview with the current world display region. Callers invoke it after the
		/// region changes.
		/// </summary>
		private void PaintOverview()
		{
			ImageOverviewControlViewModel overviewControlViewModel = OverviewControlViewModel;
			if (overviewControlViewModel != null && IsVisibleOverview)
			{
				overviewControlViewModel.Paint(_wcsDispRegion);
			}
		}

		private AxisTransformType _headDirection;

		public AxisTransformType HeadDirection
		{
			get
			{
				return _headDirection;
			}
			private set
			{
				this.SetPropertyValue(value, ref _headDirection, "HeadDirection");
			}
		}

		private bool _isVisibleHeadDirection;

		public bool IsVisibleHeadDirection
		{
			get
			{
				return _isVisibleHeadDirection;
			}
			private set
			{
				this.SetPropertyValue(value, ref _isVisibleHeadDirection, "IsVisibleHeadDirection");
			}
		}

		/// <summary>
		/// Uses a weak listener so the child overview does not keep this view model alive. The
		/// listener is stored under a tag so it can be replaced.
		/// </summary>
		private void SubscribeViewportMoved(ImageOverviewControlViewModel vm)
		{
			string tag = "ImageOverviewControlViewModel_ViewportMoved";
			RemoveTaggedDisposable(tag);
			if (vm != null)
			{
				IDisposable listener = new LivetWeakEventListener<EventHandler<ImageOverviewViewportMovedEventArgs>, ImageOverviewViewportMovedEventArgs>(
					(EventHandler<ImageOverviewViewportMovedEventArgs> h) => new EventHandler<ImageOverviewViewportMovedEventArgs>(h.Invoke),
					delegate(EventHandler<ImageOverviewViewportMovedEventArgs> h)
					{
						vm.ViewportMoved += h;
					},
					delegate(EventHandler<ImageOverviewViewportMovedEventArgs> h)
					{
						vm.ViewportMoved -= h;
					},
					ImageOverviewControlViewModel_ViewportMoved);
				AddTaggedDisposable(tag, listener);
			}
		}

		/// <summary>
		/// Multiplying the overview's move by Scale gives a display distance. ScrollTo converts it
		/// back to world units with the same scale.
		/// </summary>
		private void ImageOverviewControlViewModel_ViewportMoved(object sender, ImageOverviewViewportMovedEventArgs e)
		{
			double dcsMoveX = e.DcsMoveX * Scale;
			double dcsMoveY = e.DcsMoveY * Scale;
			ScrollTo(dcsMoveX, dcsMoveY);
		}

		/// <summary>
		/// Overview toggling is offered only for 2D files.
		/// </summary>
		private void UpdateAllowShowOrHideOverview(MarkingFile markingFile)
		{
			AllowShowOrHideOverview = !Is3DMode(markingFile);
			PaintOverview();
		}

		private void UpdateFlyingDirection()
		{
			ImageOverviewControlViewModel overviewControlViewModel = OverviewControlViewModel;
			if (overviewControlViewModel != null)
			{
				var (mode, direction) = GetFlyingOptions();
				overviewControlViewModel.ChangeDirection(mode, direction);
			}
		}

		/// <summary>
		/// Falls back to STILL and TO_MINUS_X when there is no common flying setting.
		/// </summary>
		private Tuple<FlyingModeOptions, FlyingDirectionOptions> GetFlyingOptions()
		{
			FlyingModeOptions mode = FlyingModeOptions.STILL;
			FlyingDirectionOptions direction = FlyingDirectionOptions.TO_MINUS_X;
			CommonFlyingSetting commonFlyingSetting = GetCommonFlyingSetting();
			FlyingSetting flyingSetting = CurrentFile?.FlyingSetting;
			if (commonFlyingSetting != null)
			{
				mode = OverridingFlyingSetting.GetMode(commonFlyingSetting, flyingSetting);
				direction = OverridingFlyingSetting.GetDirection(commonFlyingSetting, flyingSetting);
			}
			return Tuple.Create(mode, direction);
		}

		internal ImageViewerScrollBarParam VerticalScrollBar { get; private set; }

		internal ImageViewerScrollBarParam HorizontalScrollBar { get; private set; }

		/// <summary>
		/// The getter truncates to a whole number, so a center of 1234.7 reads as 1234. The setter
		/// also records the value for the viewer type.
		/// </summary>
		private double WcsDisplayCenterX
		{
			get
			{
				return (int)_wcsDispCenter.X;
			}
			set
			{
				LastWcsDisplayCenterX[_viewerType] = value;
				_wcsDispCenter.X = value;
			}
		}

		private double WcsDisplayCenterY
		{
			get
			{
				return (int)_wcsDispCenter.Y;
			}
			set
			{
				LastWcsDisplayCenterY[_viewerType] = value;
				_wcsDispCenter.Y = value;
			}
		}

		private ImageOperationState _operationState;

		/// <summary>
		/// Records the state for the viewer type, resets the cursor and tracker action for it, and
		/// refreshes IsGripScroll.
		/// </summary>
		internal ImageOperationState OperationState
		{
			get
			{
				return _operationState;
			}
			private set
			{
				LastOperationState[_viewerType] = value;
				_operationState = value;
				SetOperationStateRelatedData(value);
				RaisePropertyChanged("IsGripScroll");
			}
		}

		public enum ImageOperationState : byte
		{
			SELECT,
			SCROLL
		}

		/// <summary>
		/// SELECT clears the cursor and ends any tracker action. SCROLL only switches to the hand
		/// cursor.
		/// </summary>
		private void SetOperationStateRelatedData(ImageOperationState state)
		{
			switch (state)
			{
			case ImageOperationState.SELECT:
				Cursor = null;
				CurrentTrackerAction = TrackerAction.NONE;
				break;
			case ImageOperationState.SCROLL:
				Cursor = Cursors.Hand;
				break;
			}
		}

		private ICommand _cmdGripScrollEnable;

		public ICommand GripScrollEnableCommand => this.CreateRelayCommand(ref _cmdGripScrollEnable, delegate
		{
			GripScrollEnableChange();
		}, (object p) => CanUseCommand());

		private ICommand _cmdScaleUp;

		public ICommand ScaleUpCommand => this.CreateRelayCommand(ref _cmdScaleUp, delegate
		{
			ZoomIn();
		}, (object p) => CanUseCommand());

		private ICommand _cmdScaleDown;

		public ICommand ScaleDownCommand => this.CreateRelayCommand(ref _cmdScaleDown, delegate
		{
			ZoomOut();
		}, (object p) => CanUseCommand());

		private ICommand _cmdShowGrid;

		public ICommand ShowGridCommand => this.CreateRelayCommand(ref _cmdShowGrid, delegate
		{
			ToggleShowGrid();
		}, (object p) => CanUseCommand());

		private ICommand _cmdSnapGrid;

		public ICommand SnapGridCommand => this.CreateRelayCommand(ref _cmdSnapGrid, delegate
		{
			ChangeGridSnapEnable();
		}, (object p) => CanUseCommand());

		private ICommand _cmdShowFinderViewer;

		public ICommand ShowFinderViewerCommand => this.CreateRelayCommand(ref _cmdShowFinderViewer, delegate
		{
			ShowOrHideFinderImage();
		});

		private ICommand _cmdShowMarkingLayout;

		public ICommand ShowMarkingLayoutCommand => this.CreateRelayCommand(ref _cmdShowMarkingLayout, delegate
		{
			ShowOrHideMarkingLayout();
		}, (object p) => CanShowOrHideMarkingLayout());

		private ICommand _cmdPauseFinderViewer;

		public ICommand PauseFinderViewerCommand => this.CreateRelayCommand(ref _cmdPauseFinderViewer, delegate
		{
			PauseOrRestartCameraImageReceiving();
		}, (object p) => CanSwitchPauseFinderCommand());

		private readonly ImageViewerType _viewerType;

		private bool _showGrid;

		public bool ShowGrid => _showGrid;

		private bool _snapGrid;

		public bool SnapGrid
		{
			get
			{
				return _snapGrid;
			}
			private set
			{
				LastIsSnapGrid[_viewerType] = value;
				_snapGrid = value;
				RaisePropertyChanged("SnapGrid");
			}
		}

		private bool _allowCameraControl;

		public bool AllowCameraControl
		{
			get
			{
				return _allowCameraControl;
			}
			set
			{
				this.SetPropertyValue(value, ref _allowCameraControl, "AllowCameraControl");
			}
		}

		private bool _isShowFinderViewer;

		/// <summary>
		/// Changing the finder state also recomputes whether the marking layout can be toggled,
		/// which in turn updates whether the system offset applies.
		/// </summary>
		public bool IsShowFinderViewer
		{
			get
			{
				return _isShowFinderViewer;
			}
			private set
			{
				this.SetPropertyValue(value, ref _isShowFinderViewer, "IsShowFinderViewer");
				UpdateAllowShowOrHideMarkingLayout(CurrentFile);
			}
		}

		private bool _allowShowOrHideMarkingLayout;

		public bool AllowShowOrHideMarkingLayout
		{
			get
			{
				return _allowShowOrHideMarkingLayout;
			}
			private set
			{
				this.SetPropertyValue(value, ref _allowShowOrHideMarkingLayout, "AllowShowOrHideMarkingLayout");
				RaisePropertyChanged("IsShowMarkingLayoutResolved");
			}
		}

		public bool IsShowMarkingLayout
		{
			get
			{
				return _isShowMarkingLayout;
			}
			private set
			{
				this.SetPropertyValue(value, ref _isShowMarkingLayout, "IsShowMarkingLayout");
				RaisePropertyChanged("IsShowMarkingLayoutResolved");
			}
		}

		/// <summary>
		/// Reports the layout as shown only while toggling it is allowed, that is, while the finder
		/// is shown for a non-3D file.
		/// </summary>
		public bool IsShowMarkingLayoutResolved
		{
			get
			{
				if (AllowShowOrHideMarkingLayout)
				{
					return IsShowMarkingLayout;
				}
				return false;
			}
		}

		private bool _isPauseFinderViewer;

		public bool IsPauseFinderViewer
		{
			get
			{
				return _isPauseFinderViewer;
			}
			private set
			{
				this.SetPropertyValue(value, ref _isPauseFinderViewer, "IsPauseFinderViewer");
			}
		}

		private bool _isSnapGridVisible;

		public bool IsSnapGridVisible
		{
			get
			{
				return _isSnapGridVisible;
			}
			private set
			{
				this.SetPropertyValue(value, ref _isSnapGridVisible, "IsSnapGridVisible");
			}
		}

		public bool IsGripScroll => OperationState == ImageOperationState.SCROLL;

		/// <summary>
		/// Refreshes and mouse editing require an activating or activated viewer with a valid
		/// canvas size. RefreshImages and the select tool both check it first.
		/// </summary>
		public bool NeedRefresh
		{
			get
			{
				if (_isActivating || IsActivated)
				{
					return ImageHelper.BoundsAreValid(CanvasSize);
				}
				return false;
			}
		}

		/// <summary>
		/// IsMoving, IsRotating and IsExpanding are set by the Act* methods and cleared by the End*
		/// methods. ResolveOperationInfoText chooses its text from them.
		/// </summary>
		private bool _isMoving;

		public bool IsMoving
		{
			get
			{
				return _isMoving;
			}
			set
			{
				_isMoving = value;
			}
		}

		private bool _isRotating;

		public bool IsRotating
		{
			get
			{
				return _isRotating;
			}
			set
			{
				_isRotating = value;
			}
		}

		private bool _isExpanding;

		public bool IsExpanding
		{
			get
			{
				return _isExpanding;
			}
			set
			{
				_isExpanding = value;
			}
		}

		public bool IsDoingOperateTracker => CommonFeatures.IsDointOperateTracker;

		private Point _cursorPos;

		public Point CursorPos
		{
			get
			{
				return _cursorPos;
			}
			set
			{
				_cursorPos = value;
			}
		}

		public string VersionDiffText
		{
			get
			{
				return _versionDiffText;
			}
			private set
			{
				SetPropertyValue(value, ref _versionDiffText, "VersionDiffText");
			}
		}

		private bool _isScrolling;

		private Point _scrollPoint;

		/// <summary>
		/// Async void handler. It waits for the shared lock and marks a mouse operation in
		/// progress, during which camera frames are dropped. In SCROLL state it only records the
		/// grab point.
		/// </summary>
		internal async void OnMouseDown(Point mousePos)
		{
			using (await _locker.LockAsync())
			{
				using (new MouseOperationRegion(this))
				{
					switch (OperationState)
					{
					case ImageOperationState.SELECT:
						SelectTool_MouseDown(mousePos);
						break;
					case ImageOperationState.SCROLL:
						_isScrolling = true;
						_scrollPoint = mousePos;
						break;
					}
				}
			}
		}

		internal async void OnMouseUp()
		{
			using (await _locker.LockAsync())
			{
				using (new MouseOperationRegion(this))
				{
					switch (OperationState)
					{
					case ImageOperationState.SELECT:
						EndOperation();
						break;
					case ImageOperationState.SCROLL:
						_isScrolling = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// In SCROLL state it moves the view by the distance since the previous move event and then
		/// stores this position. For example, going from (100,100) to (110,95) scrolls by (10,-5)
		/// display units.
		/// </summary>
		internal async void OnMouseMove(Point mousePos)
		{
			using (await _locker.LockAsync())
			{
				using (new MouseOperationRegion(this))
				{
					CursorPos = mousePos;
					switch (OperationState)
					{
					case ImageOperationState.SELECT:
						SelectTool_MouseMove(mousePos);
						break;
					case ImageOperationState.SCROLL:
						if (_isScrolling)
						{
							double dcsMoveX = mousePos.X - _scrollPoint.X;
							double dcsMoveY = mousePos.Y - _scrollPoint.Y;
							ScrollTo(dcsMoveX, dcsMoveY);
							_scrollPoint.X = mousePos.X;
							_scrollPoint.Y = mousePos.Y;
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Ignored while a tracker operation runs. Ctrl with the wheel zooms by one step in the
		/// wheel's direction, Shift scrolls horizontally, and no modifier scrolls vertically.
		/// </summary>
		internal async void OnMouseWheel(int delta)
		{
			using (await _locker.LockAsync())
			{
				using (new MouseOperationRegion(this))
				{
					if (IsDoingOperateTracker)
					{
						return;
					}
					if (IsEnterCtrl)
					{
						if (0 < delta)
						{
							ZoomIn();
						}
						else if (0 > delta)
						{
							ZoomOut();
						}
					}
					else if (IsEnterShift)
					{
						ScrollByMouseWheel(delta, isHorizontal: true);
					}
					else
					{
						ScrollByMouseWheel(delta, isHorizontal: false);
					}
				}
			}
		}

		internal async void OnMouseDoubleClick(Point mousePos)
		{
			using (await _locker.LockAsync())
			{
				using (new MouseOperationRegion(this))
				{
					if (OperationState == ImageOperationState.SELECT)
					{
						SelectTool_MouseDoubleClick(mousePos);
					}
				}
			}
		}

		/// <summary>
		/// Called when the view's scroll bars move. The values are truncated to whole numbers and
		/// the images are redrawn.
		/// </summary>
		internal void OnScrollValueChanged(double hNewValue, double vNewValue)
		{
			SetScrollValues((int)hNewValue, (int)vNewValue, doRefresh: true);
		}

		/// <summary>
		/// Does nothing unless the viewer is ready, a file is open, the admin may edit, the layout
		/// is visible when the finder is shown, and a tracker manager exists. BeginOperateTracker
		/// started here is always paired with EndOperateTracker in EndOperation.
		/// </summary>
		public void SelectTool_MouseDown(Point mousePos)
		{
			if (!NeedRefresh || CurrentFile == null || !CommonFeatures.CanEditByAdmin || (IsShowFinderViewer && !IsShowMarkingLayoutResolved) || _trackerManager == null)
			{
				return;
			}
			CommonFeatures.BeginOperateTracker(delegate
			{
				CommandManagerHelper.RaiseRequerySuggested();
			});
			// The tracker manager decides from the hit position which action a press starts and
			// which tracker it is based on. The tag is passed on to StartTransform.
			TrackerAction nextAction = _trackerManager.GetNextAction(mousePos, _offset, Scale, _transformParameter, out var nextBaseTracker, out var tag);
			MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
			ObjectGroup objectGroup = nextBaseTracker?.RelatedMarkData?.GetParent<ObjectGroup>();
			// A hit on a group whose shape id differs from the filtering id is treated as a press
			// on empty space.
			if (objectGroup != null && selectionInfo.SelectedFilteringShapeId.HasValue && selectionInfo.SelectedFilteringShapeId != objectGroup.RelatedThreeDimensionalShapeId)
			{
				nextBaseTracker = null;
				nextAction = TrackerAction.NONE;
			}
			// In finder mode, a press on a non-markable object starts a band selection instead of
			// editing that object.
			if (nextBaseTracker != null && IsShowFinderViewer && IsShowMarkingLayoutResolved && nextBaseTracker.RelatedMarkData is MarkingObjectBase markingObjectBase && !MarkingObjectPropertyResolver.GetIsMarkableResolved(markingObjectBase))
			{
				nextBaseTracker = null;
				nextAction = TrackerAction.RECT_SELECT;
			}
			// Assigning the action first lets NONE clear any stale base tracker. The base tracker
			// is then set inside each case.
			CurrentTrackerAction = nextAction;
			switch (CurrentTrackerAction)
			{
			case TrackerAction.EXPAND:
				_trackerManager.StartTransform(tag);
				if (nextBaseTracker != null)
				{
					_operationBaseTracker = nextBaseTracker;
				}
				break;
			case TrackerAction.MOVE:
				if (nextBaseTracker != null)
				{
					// The selection before the press is kept so UpdateSelectedElements can tell
					// whether this object was the only one selected.
					List<ItemBase> beforeSelectedItems = selectionInfo.SelectedItems.ToList();
					AddSelectedTrackerForMove(nextBaseTracker);
					UpdateSelectedElements(nextBaseTracker, beforeSelectedItems);
					ItemBase itemBase = selectionInfo.SelectedItems.FirstOrDefault();
					if (itemBase != null)
					{
						Cursor = Cursors.SizeAll;
						_initializeDragPoint = mousePos;
						if (nextBaseTracker != null)
						{
							_operationBaseTracker = nextBaseTracker;
						}
						// When a single point-radiation tracker is selected, the selection is
						// narrowed to the element that was hit.
						if (1 == _trackerManager.SelectedTrackers.Count && nextBaseTracker is PointRadTracker pointRadTracker)
						{
							PointRadiationElement[] targets = new PointRadiationElement[1] { pointRadTracker.HitElement };
							selectionInfo.ReInitialize(targets);
						}
					}
				}
				break;
			// Rotation angle is accumulated from this point. Only object trackers become the base
			// tracker, and custom shape element selection is cleared.
			case TrackerAction.ROTATE:
				_previousDragPoint = mousePos;
				_rotateAngle = 0.0;
				if (nextBaseTracker != null && nextBaseTracker.IsObjectTracker)
				{
					_operationBaseTracker = nextBaseTracker;
				}
				selectionInfo.ClearCustomShapeElements();
				break;
			// A press on empty space without Ctrl or Shift clears the selection. Shift makes the
			// band invert its hits, and otherwise the band adds its hits to the selection.
			case TrackerAction.RECT_SELECT:
				if (nextBaseTracker == null && !IsEnterCtrlOrShift)
				{
					selectionInfo.ClearSelectedItems();
				}
				else if (IsEnterShift)
				{
					_isInvSelect = true;
				}
				else
				{
					_isInvSelect = false;
				}
				_mousePressedPoint = mousePos;
				_isDrag = true;
				break;
			case TrackerAction.NONE:
				if (nextBaseTracker == null)
				{
					selectionInfo.ClearSelectedItems();
				}
				break;
			}
		}

		/// <summary>
		/// Follows the action chosen on mouse down. All actions except NONE redraw the tracker
		/// layer, while NONE only updates the hover cursor.
		/// </summary>
		public void SelectTool_MouseMove(Point mousePos)
		{
			if (!NeedRefresh || CurrentFile == null || !CommonFeatures.CanEditByAdmin || (IsShowFinderViewer && !IsShowMarkingLayoutResolved))
			{
				return;
			}
			bool trackerActed = false;
			switch (CurrentTrackerAction)
			{
			case TrackerAction.EXPAND:
				ActExpantion(mousePos);
				trackerActed = true;
				break;
			case TrackerAction.MOVE:
				ActMove(mousePos);
				trackerActed = true;
				break;
			case TrackerAction.ROTATE:
				ActRotate(mousePos);
				trackerActed = true;
				break;
			case TrackerAction.RECT_SELECT:
				ActRectSelect(mousePos);
				trackerActed = true;
				break;
			case TrackerAction.NONE:
				ActNone(mousePos);
				break;
			}
			if (trackerActed)
			{
				RefreshImages(RefreshImageTarget.Tracker, doUpdateOffset: true);
			}
		}

		/// <summary>
		/// Acts only when exactly one item is selected and a tracker is under the pointer. Text,
		/// barcode, TrueType and lookup objects open their editors after resetting the action and
		/// state, and logos go to MouseDoubleClickedAction.
		/// </summary>
		internal void SelectTool_MouseDoubleClick(Point mousePos)
		{
			MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
			if (!CommonFeatures.CanEditByAdmin || CurrentFile == null || _trackerManager == null || 1 != selectionInfo.SelectedItems.Count() || (IsShowFinderViewer && !IsShowMarkingLayoutResolved))
			{
				return;
			}
			TrackerBase trackerBase = _trackerManager.FindTracker(mousePos, _offset, Scale, _transformParameter);
			if (trackerBase == null)
			{
				return;
			}
			if (IsShowFinderViewer && IsShowMarkingLayoutResolved && trackerBase.RelatedMarkData is MarkingObjectBase markingObjectBase && !MarkingObjectPropertyResolver.GetIsMarkableResolved(markingObjectBase))
			{
				return;
			}
			ItemBase relatedMarkData = trackerBase.RelatedMarkData;
			// Only system logos reset the action and state before the callback; other logos go to
			// the callback directly.
			if (relatedMarkData is LogoObject logoObject)
			{
				if (logoObject.FileType == LogoFileType.System)
				{
					CurrentTrackerAction = TrackerAction.NONE;
					OperationState = ImageOperationState.SELECT;
				}
				MouseDoubleClickedAction?.Invoke(logoObject);
				return;
			}
			if (relatedMarkData is TextObject textObject)
			{
				CurrentTrackerAction = TrackerAction.NONE;
				OperationState = ImageOperationState.SELECT;
				ShowFunctionTextEditor(textObject);
				return;
			}
			if (relatedMarkData is BarcodeObject barcode)
			{
				CurrentTrackerAction = TrackerAction.NONE;
				OperationState = ImageOperationState.SELECT;
				ShowBarcodeTextEditor(barcode);
				return;
			}
			if (relatedMarkData is TrueTypeObject trueTypeObject)
			{
				CurrentTrackerAction = TrackerAction.NONE;
				OperationState = ImageOperationState.SELECT;
				ShowTrueTypeTextEditor(trueTypeObject);
				return;
			}
			if (relatedMarkData is LookupTextObject lookupTextObject)
			{
				CurrentTrackerAction = TrackerAction.NONE;
				OperationState = ImageOperationState.SELECT;
				ShowLookupTextRowIndexSelector(lookupTextObject);
				return;
			}
			// Selects only the hit element and opens its editor through a view message. The editor
			// view model is disposed when this method returns.
			if (relatedMarkData is PointRadiationObject)
			{
				if (!(trackerBase is PointRadTracker pointRadTracker))
				{
					return;
				}
				PointRadiationElement hitElement = pointRadTracker.HitElement;
				if (hitElement == null)
				{
					return;
				}
				PointRadiationElement[] targets = new PointRadiationElement[1] { hitElement };
				selectionInfo.ReInitialize(targets);
				Func<bool> canUpdate = PointRadiationObjectInfo.CreateCanUpdateActionForElementEditor();
				Action<PointRadiationElementEditInfo> update = PointRadiationObjectInfo.CreateUpdateActionForElementEditor(hitElement);
				using PointRadiationElementEditorViewModel pointRadiationElementEditorViewModel = new PointRadiationElementEditorViewModel();
				pointRadiationElementEditorViewModel.Initialize(hitElement, update, canUpdate);
				GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(pointRadiationElementEditorViewModel);
				RaiseMessage("MK_ShowPointRadiationElementEditor", message);
			}
			else
			{
				// Custom shapes follow the same path as point radiation: select the hit element,
				// then show its editor.
				if (!(relatedMarkData is CustomShapeObject))
				{
					return;
				}
				if (!(trackerBase is CustomShapeTracker customShapeTracker))
				{
					return;
				}
				CustomShapeElement hitElement2 = customShapeTracker.HitElement;
				if (hitElement2 == null)
				{
					return;
				}
				CustomShapeElement[] targets2 = new CustomShapeElement[1] { hitElement2 };
				selectionInfo.ReInitialize(targets2);
				Func<bool> canUpdate2 = CustomShapeObjectInfo.CreateCanUpdateActionForElementEditor();
				Action<CustomShapeElementEditInfo> update2 = CustomShapeObjectInfo.CreateUpdateActionForElementEditor(hitElement2);
				using CustomShapeElementEditorViewModel customShapeElementEditorViewModel = new CustomShapeElementEditorViewModel();
				customShapeElementEditorViewModel.Initialize(hitElement2, update2, canUpdate2);
				GenericInteractionMessage<object> message2 = new GenericInteractionMessage<object>(customShapeElementEditorViewModel);
				RaiseMessage("MK_ShowCustomShapeElementEditor", message2);
			}
		}

		/// <summary>
		/// Edits a clone. The commit action replaces the source with the clone in a single
		/// UpdateMarkingData call, and the precondition blocks committing while marking data is
		/// being edited. The editor view model is disposed when the method returns.
		/// </summary>
		private void ShowFunctionTextEditor(TextObject source)
		{
			MarkingFile markingFile = source.GetParent<MarkingFile>();
			TextObject cloned = source.CreateClone<TextObject>();
			using FunctionTextEditorViewModel functionTextEditorViewModel = new FunctionTextEditorViewModel();
			functionTextEditorViewModel.Initialize(cloned, isCreateNew: false, markingFile);
			functionTextEditorViewModel.CheckPrecondition = () => !MarkingDataCondition.GetInstance().IsEditing;
			functionTextEditorViewModel.CommitAction = delegate
			{
				CommonFeatures.UpdateMarkingData(new Dictionary<MarkingDataBase, MarkingDataBase> { 
				{
					(MarkingDataBase)source,
					(MarkingDataBase)cloned
				} }, true, true, false);
			};
			GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(functionTextEditorViewModel);
			RaiseMessage("MK_ShowFunctionTextEditor", message);
		}

		private void ShowBarcodeTextEditor(BarcodeObject source)
		{
			MarkingFile markingFile = source.GetParent<MarkingFile>();
			BarcodeObject cloned = source.CreateClone<BarcodeObject>();
			using BarcodeTextEditorViewModel barcodeTextEditorViewModel = new BarcodeTextEditorViewModel();
			barcodeTextEditorViewModel.Initialize(cloned, isCreateNew: false, markingFile);
			barcodeTextEditorViewModel.AllowInputEditingText = true;
			barcodeTextEditorViewModel.AllowInputEditingTextFor2d = true;
			barcodeTextEditorViewModel.IsFocusTo2dSide = false;
			barcodeTextEditorViewModel.CheckPrecondition = () => !MarkingDataCondition.GetInstance().IsEditing;
			barcodeTextEditorViewModel.CommitAction = delegate
			{
				CommonFeatures.UpdateMarkingData(new Dictionary<MarkingDataBase, MarkingDataBase> { 
				{
					(MarkingDataBase)source,
					(MarkingDataBase)cloned
				} }, true, true, false);
			};
			// Composite codes use a separate message key from plain barcodes.
			string notificationKey = ((!barcodeTextEditorViewModel.IsComposite) ? "MK_ShowBarcodeTextEditor" : "MK_ShowCompositeCodeTextEditor");
			GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(barcodeTextEditorViewModel);
			RaiseMessage(notificationKey, message);
		}

		private void ShowTrueTypeTextEditor(TrueTypeObject source)
		{
			MarkingFile markingFile = source.GetParent<MarkingFile>();
			TrueTypeObject cloned = source.CreateClone<TrueTypeObject>();
			using TrueTypeTextEditorViewModel trueTypeTextEditorViewModel = new TrueTypeTextEditorViewModel();
			trueTypeTextEditorViewModel.Initialize(cloned, isCreateNew: false, markingFile);
			trueTypeTextEditorViewModel.CheckPrecondition = () => !MarkingDataCondition.GetInstance().IsEditing;
			trueTypeTextEditorViewModel.CommitAction = delegate
			{
				// The clone is flagged as editing before it replaces the source.
				cloned.IsEditing = true;
				CommonFeatures.UpdateMarkingData(new Dictionary<MarkingDataBase, MarkingDataBase> { 
				{
					(MarkingDataBase)source,
					(MarkingDataBase)cloned
				} }, true, true, false);
			};
			GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(trueTypeTextEditorViewModel);
			RaiseMessage("MK_ShowTrueTypeTextEditor", message);
		}

		private void ShowLookupTextRowIndexSelector(LookupTextObject source)
		{
			MarkingFile markingFile = source.GetParent<MarkingFile>();
			LookupTextObject cloned = source.CreateClone<LookupTextObject>();
			using LookupTextRowIndexSelectorViewModel lookupTextRowIndexSelectorViewModel = new LookupTextRowIndexSelectorViewModel();
			lookupTextRowIndexSelectorViewModel.Initialize(markingFile, cloned);
			lookupTextRowIndexSelectorViewModel.CheckPrecondition = () => !MarkingDataCondition.GetInstance().IsEditing;
			// The chosen start and end rows are written to the clone, which then replaces the
			// source in the same way as the other editors.
			lookupTextRowIndexSelectorViewModel.ApplyRowIndexesAction = delegate(int start, int end)
			{
				cloned.StartRowIndex = start;
				cloned.EndRowIndex = end;
				CommonFeatures.UpdateMarkingData(new Dictionary<MarkingDataBase, MarkingDataBase> { 
				{
					(MarkingDataBase)source,
					(MarkingDataBase)cloned
				} }, true, true, false);
			};
			GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(lookupTextRowIndexSelectorViewModel);
			RaiseMessage("MK_ShowLookupTextRowIndexSelector", message);
		}

		/// <summary>
		/// Leaving the canvas ends a select-tool operation or a scroll grab, exactly like releasing
		/// the button.
		/// </summary>
		public async void OnMouseLeave()
		{
			using (await _locker.LockAsync())
			{
				using (new MouseOperationRegion(this))
				{
					switch (OperationState)
					{
					case ImageOperationState.SELECT:
						EndOperation();
						break;
					case ImageOperationState.SCROLL:
						_isScrolling = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Finishes whatever action is running and redraws the tracker layer. It then always resets
		/// the action to NONE and ends the tracker operation begun on mouse down, even when no
		/// action was running.
		/// </summary>
		private void EndOperation()
		{
			bool trackerActionEnded = false;
			switch (CurrentTrackerAction)
			{
			case TrackerAction.EXPAND:
				EndExpantion();
				trackerActionEnded = true;
				break;
			case TrackerAction.MOVE:
				EndMove();
				trackerActionEnded = true;
				break;
			case TrackerAction.ROTATE:
				EndRotate();
				trackerActionEnded = true;
				break;
			case TrackerAction.RECT_SELECT:
				EndRectSelect();
				trackerActionEnded = true;
				break;
			case TrackerAction.NONE:
				break;
			}
			if (trackerActionEnded)
			{
				RefreshImages(RefreshImageTarget.Tracker, doUpdateOffset: true);
			}
			CurrentTrackerAction = TrackerAction.NONE;
			CommonFeatures.EndOperateTracker(delegate
			{
				CommandManagerHelper.RaiseRequerySuggested();
			});
		}

		/// <summary>
		/// Keeps an item only if its runtime type derives from MarkingObjectBase; null and any
		/// other type return null.
		/// </summary>
		private ItemBase FilterSelectedItem(ItemBase item)
		{
			if (item == null || !typeof(MarkingObjectBase).IsAssignableFrom(((object)item).GetType()))
			{
				return null;
			}
			return item;
		}

		/// <summary>
		/// Keeps groups and marking objects. When the finder is shown with the layout visible, only
		/// markable ones are kept. A null input gives an empty sequence.
		/// </summary>
		private IEnumerable<ItemBase> FilterSelectedItems(IEnumerable<ItemBase> items)
		{
			if (items != null)
			{
				List<ItemBase> markableItems = new List<ItemBase>();
				bool markableOnly = IsShowFinderViewer && IsShowMarkingLayoutResolved;
				foreach (ItemBase item in items)
				{
					if (item is ObjectGroup objectGroup)
					{
						if (!markableOnly || objectGroup.IsMarkable)
						{
							markableItems.Add(item);
							continue;
						}
					}
					if (item is MarkingObjectBase markingObjectBase && (!markableOnly || MarkingObjectPropertyResolver.GetIsMarkableResolved(markingObjectBase)))
					{
						markableItems.Add(item);
					}
				}
				return markableItems;
			}
			return Enumerable.Empty<ItemBase>();
		}

		private void AddTracker(TrackerBase tracker)
		{
			if (tracker == null)
			{
				return;
			}
			if (tracker.RelatedMarkData != null)
			{
				ItemBase itemBase = FilterSelectedItem(tracker.RelatedMarkData);
				if (itemBase != null)
				{
					MyDataManager.SelectionInfo.Add(itemBase);
				}
			}
		}

		/// <summary>
		/// Clears the tracker selection. A non-group tracker's object becomes the whole selection,
		/// after filtering; a group tracker clears the selection instead.
		/// </summary>
		private void SelectTracker(TrackerBase tracker)
		{
			if (tracker == null)
			{
				return;
			}
			if (tracker.RelatedMarkData != null)
			{
				_trackerManager?.ClearSelect();
				MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
				if (!tracker.IsObjectGroupTracker)
				{
					IEnumerable<ItemBase> targets = FilterSelectedItems(new ItemBase[1] { tracker.RelatedMarkData });
					selectionInfo.ReInitialize(targets);
				}
				else
				{
					selectionInfo.ClearSelectedItems();
				}
			}
		}

		private void RemoveTracker(TrackerBase tracker)
		{
			if (tracker == null)
			{
				return;
			}
			if (tracker.RelatedMarkData != null)
			{
				ItemBase itemBase = FilterSelectedItem(tracker.RelatedMarkData);
				if (itemBase != null)
				{
					MyDataManager.SelectionInfo.Remove(itemBase);
				}
			}
		}

		/// <summary>
		/// Refuses to mix groups and plain objects: an item is allowed only if it is of the same
		/// kind as the first selected item. An empty selection allows anything.
		/// </summary>
		private bool CanSelect(MarkingDataBase item)
		{
			ItemBase itemBase = MyDataManager.SelectionInfo.SelectedItems.FirstOrDefault();
			if (itemBase != null)
			{
				bool itemIsGroup = item is ObjectGroup;
				bool selectionIsGroup = itemBase is ObjectGroup;
				if (itemIsGroup && !selectionIsGroup)
				{
					return false;
				}
				if (!itemIsGroup && selectionIsGroup)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// These two flags remember whether the pressed object, and the hit custom shape element,
		/// were already selected before the press. EndMove uses them to turn a Ctrl or Shift click
		/// without dragging into a deselect.
		/// </summary>
		private bool _beforeObjTrackerIsSelected;

		private bool _beforeCSElementTrackerIsSelected;

		/// <summary>
		/// An already selected object is kept as it is. With Ctrl or Shift a compatible object is
		/// added, and otherwise the object becomes the only selection.
		/// </summary>
		private void AddSelectedTrackerForMove(TrackerBase tracker)
		{
			ThrowIf.Null(tracker, "tracker");
			_beforeObjTrackerIsSelected = MyDataManager.SelectionInfo.SelectedItems.Contains(tracker.RelatedMarkData);
			if (_beforeObjTrackerIsSelected)
			{
				return;
			}
			if (IsEnterCtrlOrShift)
			{
				if (CanSelect(tracker.RelatedMarkData))
				{
					AddTracker(tracker);
				}
			}
			else
			{
				SelectTracker(tracker);
			}
		}

		/// <summary>
		/// Acts only for a custom shape whose object was the only item selected before the press.
		/// Hitting no element clears the element selection. A new element is added, or with Ctrl or
		/// Shift it joins the selection and without them it replaces it. An element that was
		/// already selected is only flagged.
		/// </summary>
		private void UpdateSelectedElements(TrackerBase tracker, List<ItemBase> beforeSelectedItems)
		{
			ThrowIf.Null(tracker, "tracker");
			MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
			if (!(tracker is CustomShapeTracker customShapeTracker))
			{
				return;
			}
			if (beforeSelectedItems.Count != 1 || !beforeSelectedItems.Contains(tracker.RelatedMarkData))
			{
				return;
			}
			CustomShapeElement hitElement = customShapeTracker.HitElement;
			if (hitElement == null)
			{
				selectionInfo.ClearCustomShapeElements();
				return;
			}
			IEnumerable<CustomShapeElement> selectedCustomShapeElements = selectionInfo.SelectedCustomShapeElements;
			if (selectedCustomShapeElements.Count() == 0)
			{
				if (!selectedCustomShapeElements.Contains(hitElement))
				{
					selectionInfo.Add(hitElement);
				}
			}
			else if (!selectedCustomShapeElements.Contains(hitElement))
			{
				if (IsEnterCtrlOrShift)
				{
					selectionInfo.Add(hitElement);
				}
				else
				{
					selectionInfo.ReInitialize(new CustomShapeElement[1] { hitElement });
				}
			}
			else
			{
				_beforeCSElementTrackerIsSelected = true;
			}
		}

		/// <summary>
		/// The drag is measured from the press point, not from the previous move. For example,
		/// pressing at (100,100) and moving to (130,90) passes (30,-10) to the tracker manager,
		/// together with the snap setting and the Shift state.
		/// </summary>
		private void ActMove(Point mousePos)
		{
			double dragX = mousePos.X - _initializeDragPoint.X;
			double dragY = mousePos.Y - _initializeDragPoint.Y;
			_trackerManager?.Move(dragX, dragY, Scale, _transformParameter, SnapGrid, FindNearestGridPoint, IsEnterShift);
			if (_operationBaseTracker != null)
			{
				IsMoving = true;
				RefreshObjectPosView();
			}
		}

		/// <summary>
		/// After a Ctrl or Shift click without movement, an element that was already selected is
		/// deselected. The object itself is removed only if it was selected before and more items
		/// remain. For other trackers the already selected object is removed from the selection.
		/// </summary>
		private void EndMove()
		{
			Cursor = null;
			_trackerManager?.EndMove();
			_objPosText = string.Empty;
			if (_operationBaseTracker != null)
			{
				if (_operationBaseTracker is CustomShapeTracker customShapeTracker && customShapeTracker.HitElement != null)
				{
					if (IsEnterCtrlOrShift && !_isMoving)
					{
						MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
						if (_beforeCSElementTrackerIsSelected)
						{
							selectionInfo.Remove(customShapeTracker.HitElement);
						}
						if (_beforeObjTrackerIsSelected && 1 < selectionInfo.SelectedItems.Count())
						{
							RemoveTracker(_operationBaseTracker);
						}
					}
				}
				else if (IsEnterCtrlOrShift && !IsMoving && _beforeObjTrackerIsSelected)
				{
					RemoveTracker(_operationBaseTracker);
				}
			}
			IsMoving = false;
			_beforeObjTrackerIsSelected = false;
			_beforeCSElementTrackerIsSelected = false;
		}

		/// <summary>
		/// Shift is read again here for each move and passed to the tracker manager as a priority
		/// flag.
		/// </summary>
		private void ActExpantion(Point mousePos)
		{
			bool mouseHPositivePriority = ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) == KeyStates.Down || (Keyboard.GetKeyStates(Key.RightShift) & KeyStates.Down) == KeyStates.Down);
			_trackerManager?.Transform(mousePos, _offset, Scale, _transformParameter, SnapGrid, FindNearestGridPoint, mouseHPositivePriority);
			if (_operationBaseTracker != null)
			{
				IsExpanding = true;
				RefreshExpandInfo();
			}
		}

		private void EndExpantion()
		{
			_trackerManager?.EndTransform();
			_objExpandText = string.Empty;
			IsExpanding = false;
		}

		/// <summary>
		/// Each move rotates from the previous point to this one. The tracker manager returns the
		/// new total angle, which becomes 0 when there is no manager.
		/// </summary>
		private void ActRotate(Point mousePos)
		{
			_rotateAngle = _trackerManager?.Rotate(_rotateAngle, _previousDragPoint, mousePos, _offset, Scale, _transformParameter, IsEnterShift) ?? 0.0;
			_previousDragPoint = mousePos;
			if (_operationBaseTracker != null)
			{
				IsRotating = true;
				RefreshObjAngleView();
			}
		}

		private void EndRotate()
		{
			_rotateAngle = 0.0;
			_trackerManager?.EndRotate();
			_objAngleText = string.Empty;
			IsRotating = false;
		}

		private double _rotateAngle;

		private Point _previousDragPoint;

		private Point _initializeDragPoint;

		private Point _mousePressedPoint;

		private bool _isDrag;

		private bool _isInRectSelectMode;

		private const int DRAG_JUDGE_THRESHOLD = 10;

		private Point _rectSelectStartPoint;

		private Point _rectSelectEndPoint;

		private bool _isInvSelect;

		/// <summary>
		/// The band starts only after the pointer moves more than 10 display units from the press,
		/// the DRAG_JUDGE_THRESHOLD value. SelectionRect is reassigned only when the rectangle
		/// actually changes.
		/// </summary>
		private void ActRectSelect(Point mousePos)
		{
			if (_isDrag && new TMathVector(_mousePressedPoint, mousePos).Length > 10.0)
			{
				_isDrag = false;
				_isInRectSelectMode = true;
				_rectSelectStartPoint = _mousePressedPoint;
				_rectSelectEndPoint = new Point(mousePos.X, mousePos.Y);
			}
			if (!_isInRectSelectMode)
			{
				return;
			}
			_rectSelectEndPoint = mousePos;
			Rect rect = BuildSelectionRect(_rectSelectStartPoint, _rectSelectEndPoint);
			Rect selectionRect = SelectionRect;
			if (selectionRect.IsEmpty || selectionRect != rect)
			{
				SelectionRect = rect;
			}
		}

		/// <summary>
		/// Normalizes two corners into a rectangle with positive size. For example, (50,80) and
		/// (20,100) give x 20, y 80, width 30 and height 20.
		/// </summary>
		private Rect BuildSelectionRect(Point dcsStart, Point dcsEnd)
		{
			double x = Math.Min(dcsStart.X, dcsEnd.X);
			double y = Math.Min(dcsStart.Y, dcsEnd.Y);
			double width = Math.Abs(dcsEnd.X - dcsStart.X);
			double height = Math.Abs(dcsEnd.Y - dcsStart.Y);
			return new Rect(x, y, width, height);
		}

		/// <summary>
		/// Converts the band corners to world and then drawing coordinates, using a fresh transform
		/// that carries only the general-setting mode. It collects hit trackers outside any
		/// filtered-out shape, then either replaces, merges or inverts the selection. Band mode and
		/// SelectionRect are reset at the end.
		/// </summary>
		private void EndRectSelect()
		{
			if (!_isInRectSelectMode)
			{
				return;
			}
			Rect rect = BuildSelectionRect(_rectSelectStartPoint, _rectSelectEndPoint);
			CoordinateTransformParameter coordinateTransformParameter = new CoordinateTransformParameter();
			coordinateTransformParameter.UpdateGenRelatedMode(CurrentFile?.General);
			Point wcsStart = CoordinateConverter.ToWorldCoord(new Point(rect.X, rect.Y), _offset, Scale, coordinateTransformParameter);
			System.Drawing.Point drawStart = MyPointConverter.ConvertWindowPtToDrawPt(wcsStart);
			Point wcsEnd = CoordinateConverter.ToWorldCoord(new Point(rect.X + rect.Width, rect.Y + rect.Height), _offset, Scale, coordinateTransformParameter);
			System.Drawing.Point drawEnd = MyPointConverter.ConvertWindowPtToDrawPt(wcsEnd);
			List<TrackerBase> foundTrackers = _trackerManager?.FindTrackers(drawStart, drawEnd, _transformParameter)?.ToList();
			if (foundTrackers != null)
			{
				MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
				int? selectedShapeId = selectionInfo.SelectedFilteringShapeId;
				IEnumerable<TrackerBase> shapeTrackers = foundTrackers.Where(delegate(TrackerBase t)
				{
					ObjectGroup objectGroup = t?.RelatedMarkData?.GetParent<ObjectGroup>();
					if (objectGroup != null && selectedShapeId.HasValue && selectedShapeId != objectGroup.RelatedThreeDimensionalShapeId)
					{
						return false;
					}
					return true;
				});
				// The check uses all hits, before shape filtering. A band where only filtered-out
				// trackers were hit still replaces an empty selection with nothing.
				if (foundTrackers.Count != 0)
				{
					IEnumerable<ItemBase> items = shapeTrackers.Where((TrackerBase t) => t.RelatedMarkData != null).Select((TrackerBase t) => t.RelatedMarkData);
					IEnumerable<ItemBase> hitItems = FilterSelectedItems(items);
					IEnumerable<ItemBase> selectedItems = selectionInfo.SelectedItems;
					if (selectedItems.Count() != 0)
					{
						// Hits are merged only when their first item is the same kind as the
						// current selection, so groups and objects never mix.
						if (hitItems.Any() && CanSelect(hitItems.First()))
						{
							ItemBase[] mergedItems = selectedItems.Union(hitItems).ToArray();
							// Inverse selection keeps what is in exactly one of the two sets. For
							// example, selected {A,B} and hit {B,C} give the union {A,B,C} minus
							// the overlap {B}, which is {A,C}.
							if (_isInvSelect)
							{
								ItemBase[] first = selectedItems.Intersect(hitItems).ToArray();
								ItemBase[] targets = mergedItems.Except(first).ToArray();
								selectionInfo.ReInitialize(targets);
							}
							else
							{
								selectionInfo.ReInitialize(mergedItems);
							}
						}
					}
					else
					{
						selectionInfo.ReInitialize(hitItems);
					}
				}
			}
			_isInRectSelectMode = false;
			SelectionRect = Rect.Empty;
		}

		/// <summary>
		/// While idle, the cursor changes to the handle cursor under the pointer, with the current
		/// cursor as fallback.
		/// </summary>
		private void ActNone(Point mousePos)
		{
			if (NeedRefresh && CurrentFile != null && _trackerManager != null && CommonFeatures.CanEditByAdmin)
			{
				Cursor = _trackerManager.GetHandleCursor(mousePos, _offset, Scale, _transformParameter, Cursor);
			}
		}

		/// <summary>
		/// Builds the zoom steps in percent from the minimum to the maximum. Each step equals the
		/// power of ten of the value's leading digit. For example, a range from 10 to 400 gives 10,
		/// 20 up to 90, then 100, 200, 300 and 400.
		/// </summary>
		private void MakeScaleMenu()
		{
			int minScalePercent = Convert.ToInt32((double)Constants.Default.ImageScaleMin * 100.0);
			int maxScalePercent = Convert.ToInt32((double)Constants.Default.ImageScaleMax * 100.0);
			int i = minScalePercent;
			while (i <= maxScalePercent)
			{
				_scaleItems.Add(i);
				int digits = (i == 0) ? 1 : ((int)Math.Log10(i) + 1);
				i += (int)Math.Pow(10.0, digits - 1);
			}
		}

		/// <summary>
		/// Clamps the current percent into range and moves to the smallest step above it. For
		/// example, a scale of 1.5 gives 150, which moves to the 200 step and a scale of 2.0.
		/// </summary>
		private void ZoomIn()
		{
			if (!CanUseCommand())
			{
				return;
			}
			int minScalePercent = Convert.ToInt32((double)Constants.Default.ImageScaleMin * 100.0);
			int maxScalePercent = Convert.ToInt32((double)Constants.Default.ImageScaleMax * 100.0);
			int currentScale = Convert.ToInt32(Scale * 100.0);
			currentScale = Math.Max(minScalePercent, Math.Min(currentScale, maxScalePercent));
			if (currentScale < maxScalePercent)
			{
				int nextScalePercent = _scaleItems.Where((int i) => i > currentScale).Min();
				nextScalePercent = Math.Max(minScalePercent, Math.Min(nextScalePercent, maxScalePercent));
				SetScale((double)nextScalePercent / 100.0);
			}
		}

		/// <summary>
		/// The mirror of ZoomIn: 150 percent moves to the largest step below it, which is 100,
		/// giving a scale of 1.0.
		/// </summary>
		private void ZoomOut()
		{
			if (!CanUseCommand())
			{
				return;
			}
			int minScalePercent = Convert.ToInt32((double)Constants.Default.ImageScaleMin * 100.0);
			int maxScalePercent = Convert.ToInt32((double)Constants.Default.ImageScaleMax * 100.0);
			int currentScale = Convert.ToInt32(Scale * 100.0);
			currentScale = Math.Max(minScalePercent, Math.Min(currentScale, maxScalePercent));
			if (currentScale > minScalePercent)
			{
				int nextScalePercent = _scaleItems.Where((int i) => i < currentScale).Max();
				nextScalePercent = Math.Max(minScalePercent, Math.Min(nextScalePercent, maxScalePercent));
				SetScale((double)nextScalePercent / 100.0);
			}
		}

		private void GripScrollEnableChange()
		{
			if (OperationState == ImageOperationState.SELECT)
			{
				OperationState = ImageOperationState.SCROLL;
			}
			else if (OperationState == ImageOperationState.SCROLL)
			{
				OperationState = ImageOperationState.SELECT;
			}
		}

		/// <summary>
		/// Dragging content moves the view the other way, so the world distance is subtracted from
		/// each visible scroll bar. If either bar moved, the display center and region are updated,
		/// listeners are told, and every layer is redrawn with a new offset.
		/// </summary>
		private void ScrollTo(double dcsMoveX, double dcsMoveY)
		{
			ImageViewerScrollBarParam verticalScrollBar = VerticalScrollBar;
			ImageViewerScrollBarParam horizontalScrollBar = HorizontalScrollBar;
			if (verticalScrollBar == null || horizontalScrollBar == null)
			{
				return;
			}
			bool scrolled = false;
			if (horizontalScrollBar.ScrollBarVisible)
			{
				int pixel = (int)CoordinateConverter.ToWorldDistance(dcsMoveX, Scale);
				scrolled |= horizontalScrollBar.SetScrollValue(horizontalScrollBar.ScrollValue - pixel);
			}
			if (verticalScrollBar.ScrollBarVisible)
			{
				int pixel2 = (int)CoordinateConverter.ToWorldDistance(dcsMoveY, Scale);
				scrolled |= verticalScrollBar.SetScrollValue(verticalScrollBar.ScrollValue - pixel2);
			}
			if (scrolled)
			{
				WcsDisplayCenterX = horizontalScrollBar.ScrollValue;
				WcsDisplayCenterY = -verticalScrollBar.ScrollValue;
				if (UpdateDisplayRegion())
				{
					PaintOverview();
				}
				this.ScrollBarParamValueChanged?.Invoke(this, new EventArgs());
				RefreshImages(RefreshImageTarget.All, doUpdateOffset: true);
			}
		}

		/// <summary>
		/// A wheel delta is halved, negated and converted to world units for the current scale. For
		/// example, a delta of 120 at 10 units per pixel changes the scroll value by -600.
		/// </summary>
		private void ScrollByMouseWheel(int wheeldata, bool isHorizontal)
		{
			ImageViewerScrollBarParam verticalScrollBar = VerticalScrollBar;
			ImageViewerScrollBarParam horizontalScrollBar = HorizontalScrollBar;
			if (verticalScrollBar == null || horizontalScrollBar == null)
			{
				return;
			}
			ImageViewerScrollBarParam imageViewerScrollBarParam = (isHorizontal ? horizontalScrollBar : verticalScrollBar);
			bool scrolled = false;
			if (imageViewerScrollBarParam.ScrollBarVisible)
			{
				double umPerPx = DisplayScaleConverter.ToUmPerPx(Scale);
				int scrollDelta = (int)((double)wheeldata * -0.5 * umPerPx);
				scrolled |= imageViewerScrollBarParam.SetScrollValue(imageViewerScrollBarParam.ScrollValue + scrollDelta);
			}
			if (scrolled)
			{
				WcsDisplayCenterX = horizontalScrollBar.ScrollValue;
				WcsDisplayCenterY = -verticalScrollBar.ScrollValue;
				if (UpdateDisplayRegion())
				{
					PaintOverview();
				}
				this.ScrollBarParamValueChanged?.Invoke(this, new EventArgs());
				RefreshImages(RefreshImageTarget.All, doUpdateOffset: true);
			}
		}

		/// <summary>
		/// Sets both bars. When either changes, the center and region are updated; the overview and
		/// images are redrawn only when doRefresh is true.
		/// </summary>
		private void SetScrollValues(double hNewValue, double vNewValue, bool doRefresh)
		{
			ImageViewerScrollBarParam verticalScrollBar = VerticalScrollBar;
			ImageViewerScrollBarParam horizontalScrollBar = HorizontalScrollBar;
			if (verticalScrollBar == null || horizontalScrollBar == null)
			{
				return;
			}
			bool scrolled = false;
			scrolled |= horizontalScrollBar.SetScrollValue((int)hNewValue);
			scrolled |= verticalScrollBar.SetScrollValue((int)vNewValue);
			if (scrolled)
			{
				WcsDisplayCenterX = horizontalScrollBar.ScrollValue;
				WcsDisplayCenterY = -verticalScrollBar.ScrollValue;
				bool regionChanged = UpdateDisplayRegion();
				if (doRefresh)
				{
					if (regionChanged)
					{
						PaintOverview();
					}
					RefreshImages(RefreshImageTarget.All, doUpdateOffset: true);
				}
			}
		}

		/// <summary>
		/// Async void and serialized by the static refresh lock. It returns without work unless
		/// NeedRefresh holds. The requested layers are built on the UI dispatcher at Render
		/// priority and then assigned. _doRefreshImages is raised meanwhile so camera frames are
		/// dropped, and it is cleared again even when an exception is rethrown.
		/// </summary>
		private async void RefreshImages(RefreshImageTarget target, bool doUpdateOffset)
		{
			using (await _refreshLocker.LockAsync())
			{
				if (!NeedRefresh)
				{
					return;
				}
				if (doUpdateOffset)
				{
					UpdateDisplayOffset();
				}
				try
				{
					_doRefreshImages = true;
					// Only the requested layers appear in the result. A layer whose Make* method
					// returned null is still assigned, which clears it on screen.
					Dictionary<ImageType, ImageSource> images = await DispatcherHelper.UIDispatcher.InvokeAsync(() => RefreshImagesCore(target), DispatcherPriority.Render);
					if (images.TryGetValue(ImageType.AreaBackground, out var areaBackgroundImage))
					{
						MarkingAreaImage = areaBackgroundImage;
					}
					if (images.TryGetValue(ImageType.AreaAxis, out var areaAxisImage))
					{
						MarkingAreaPartsImage = areaAxisImage;
					}
					if (images.TryGetValue(ImageType.RulerV, out var verticalRulerImage))
					{
						VerticalRuler = verticalRulerImage;
					}
					if (images.TryGetValue(ImageType.RulerH, out var horizontalRulerImage))
					{
						HorizontalRuler = horizontalRulerImage;
					}
					if (images.TryGetValue(ImageType.MarkingData, out var markingDataImage))
					{
						MarkingDataImage = markingDataImage;
					}
					if (images.TryGetValue(ImageType.Tracker, out var trackerImage))
					{
						TrackerImageSource = trackerImage;
					}
					_doRefreshImages = false;
				}
				catch
				{
					_doRefreshImages = false;
					throw;
				}
			}
		}

		/// <summary>
		/// Bit flags for the layers. MarkingDataAndTracker is 0x8 combined with 0x10, and All
		/// covers all five bits, 0x1F.
		/// </summary>
		[Flags]
		private enum RefreshImageTarget
		{
			None = 0x0,
			AreaBackground = 0x1,
			AreaAxis = 0x2,
			Ruler = 0x4,
			MarkingData = 0x8,
			Tracker = 0x10,
			MarkingDataAndTracker = 0x18,
			All = 0x1F
		}

		/// <summary>
		/// One entry per image produced. The Ruler flag produces two, a vertical and a horizontal
		/// ruler.
		/// </summary>
		private enum ImageType
		{
			AreaBackground,
			AreaAxis,
			RulerV,
			RulerH,
			MarkingData,
			Tracker
		}

		/// <summary>
		/// Builds each flagged layer for the current canvas size and returns them keyed by image
		/// type.
		/// </summary>
		private Dictionary<ImageType, ImageSource> RefreshImagesCore(RefreshImageTarget target)
		{
			Dictionary<ImageType, ImageSource> images = new Dictionary<ImageType, ImageSource>();
			if (target.HasFlag(RefreshImageTarget.AreaBackground))
			{
				images.Add(ImageType.AreaBackground, MakeMarkingAreaBackgroundImage(CanvasSize));
			}
			if (target.HasFlag(RefreshImageTarget.AreaAxis))
			{
				images.Add(ImageType.AreaAxis, MakeMarkingAreaAxisImage(CanvasSize));
			}
			if (target.HasFlag(RefreshImageTarget.Ruler))
			{
				images.Add(ImageType.RulerV, MakeRulerImage(CanvasSize, isHorizontal: false));
				images.Add(ImageType.RulerH, MakeRulerImage(CanvasSize, isHorizontal: true));
			}
			if (target.HasFlag(RefreshImageTarget.MarkingData))
			{
				images.Add(ImageType.MarkingData, MakeMakingDataImage(CanvasSize));
			}
			if (target.HasFlag(RefreshImageTarget.Tracker))
			{
				images.Add(ImageType.Tracker, MakeTrackerImage(CanvasSize));
			}
			return images;
		}

		/// <summary>
		/// A pinch factor above 1.1 on either axis zooms in one step, and one below 0.9 zooms out
		/// one step. Checking zoom in first means a mixed gesture counts as zoom in.
		/// </summary>
		public async void ZoomByManipulation(double scaleX, double scaleY)
		{
			using (await _locker.LockAsync())
			{
				if (scaleX > 1.1 || scaleY > 1.1)
				{
					ZoomIn();
				}
				else if (scaleX < 0.9 || scaleY < 0.9)
				{
					ZoomOut();
				}
			}
		}

		private Rect _wcsDispRegion = Rect.Empty;

		/// <summary>
		/// Rebuilds the visible world rectangle around the display center and reports whether it
		/// changed. Its Y is half the height above the center because world Y is the negated
		/// vertical scroll value.
		/// </summary>
		private bool UpdateDisplayRegion()
		{
			Rect wcsDispRegion = _wcsDispRegion;
			double width = CoordinateConverter.ToWorldDistance((int)CanvasSize.Width, Scale);
			double height = CoordinateConverter.ToWorldDistance((int)CanvasSize.Height, Scale);
			_wcsDispRegion = new Rect(WcsDisplayCenterX - width / 2.0, WcsDisplayCenterY + height / 2.0, width, height);
			return !wcsDispRegion.Equals(_wcsDispRegion);
		}

		/// <summary>
		/// Re-initializes both scroll bars from the scale, region and marking area. When the result
		/// carries the Value flag the center is reread from the bars. A result of exactly Value
		/// raises ScrollBarParamValueChanged, and any other non-None result raises
		/// ScrollBarParamInitialized; the overview is repainted when the region moved.
		/// </summary>
		private ImageViewerScrollBarParamInitializeResult OnUpdateScrollBarRelatedData()
		{
			ImageViewerScrollBarParam verticalScrollBar = VerticalScrollBar;
			ImageViewerScrollBarParam horizontalScrollBar = HorizontalScrollBar;
			if (verticalScrollBar == null || horizontalScrollBar == null)
			{
				return ImageViewerScrollBarParamInitializeResult.None;
			}
			bool regionChanged = UpdateDisplayRegion();
			bool hasMarkingData = CurrentFile != null;
			ImageViewerScrollBarParamInitializeResult imageViewerScrollBarParamInitializeResult = ImageViewerScrollBarParam.Initialize(verticalScrollBar, horizontalScrollBar, Scale, _wcsDispRegion, _markingArea, hasMarkingData);
			if (imageViewerScrollBarParamInitializeResult.HasFlag(ImageViewerScrollBarParamInitializeResult.Value))
			{
				WcsDisplayCenterX = horizontalScrollBar.ScrollValue;
				WcsDisplayCenterY = -verticalScrollBar.ScrollValue;
				regionChanged |= UpdateDisplayRegion();
			}
			if (ImageViewerScrollBarParamInitializeResult.Value == imageViewerScrollBarParamInitializeResult)
			{
				this.ScrollBarParamValueChanged?.Invoke(this, new EventArgs());
			}
			else if (imageViewerScrollBarParamInitializeResult != ImageViewerScrollBarParamInitializeResult.None)
			{
				this.ScrollBarParamInitialized?.Invoke(this, new EventArgs());
			}
			if (regionChanged)
			{
				PaintOverview();
			}
			return imageViewerScrollBarParamInitializeResult;
		}

		/// <summary>
		/// Remembers the new value for the viewer type and redraws only the axis layer, where the
		/// grid is drawn.
		/// </summary>
		private void ToggleShowGrid()
		{
			bool newShowGrid = !ShowGrid;
			LastIsShowGrid[_viewerType] = newShowGrid;
			bool showGrid = _showGrid;
			if (showGrid != newShowGrid)
			{
				_showGrid = newShowGrid;
				RefreshImages(RefreshImageTarget.AreaAxis, doUpdateOffset: false);
				RaisePropertyChanged("ShowGrid");
			}
		}

		private void ChangeGridSnapEnable()
		{
			SnapGrid = !SnapGrid;
		}

		/// <summary>
		/// Shows the finder state first, then keeps it only if the camera connects. Hiding turns
		/// the light off and forgets the remembered state.
		/// </summary>
		private void ShowOrHideFinderImage()
		{
			if (IsShowFinderViewer)
			{
				HideFinderImage(turnOffLight: true, keepDispStatus: false, ignoreException: false, doRefresh: true);
				return;
			}
			IsShowFinderViewer = true;
			IsShowFinderViewer = TryShowFinderImage(showError: true);
		}

		/// <summary>
		/// Connects through a messenger that has the confirmation message registered, asking for
		/// corrected images and the light turned on. It returns whether the connection succeeded.
		/// </summary>
		private bool TryShowFinderImage(bool showError)
		{
			MessengerProxy msgr = new MessengerProxy(MessengerHelper.RootMessenger);
			msgr.Register(CameraConnectionProcessToken.Confirm, "MK_ShowMessage");
			CameraConnectionProcess cameraConnectionProcess = new CameraConnectionProcess(msgr);
			return cameraConnectionProcess.Connect(CameraImageProcessType.CorrectImage, showError, turnOnLight: true);
		}

		/// <summary>
		/// Starts listening for frames, marks the finder as shown and redraws the data and tracker
		/// layers, whose visibility depends on the finder state.
		/// </summary>
		private void HandleCameraConnected()
		{
			BeginReceiveCameraImage(CameraHelper.GetInstance().CameraManager);
			if (!IsShowFinderViewer)
			{
				IsShowFinderViewer = true;
			}
			RefreshImages(RefreshImageTarget.MarkingDataAndTracker, doUpdateOffset: false);
		}

		private bool _isConnectedCamera;

		/// <summary>
		/// A null keepDispStatus leaves the remembered finder state alone. True stores the current
		/// state, which is why this runs before IsShowFinderViewer is cleared, and false clears it.
		/// It then resets the finder flags, stops frame listening, drops the frame, optionally
		/// redraws, and disconnects the camera.
		/// </summary>
		internal void HideFinderImage(bool turnOffLight, bool? keepDispStatus, bool ignoreException, bool doRefresh)
		{
			if (keepDispStatus.HasValue)
			{
				LastIsShowFinder[_viewerType] = (keepDispStatus.Value ? new bool?(IsShowFinderViewer) : ((bool?)null));
			}
			IsShowFinderViewer = false;
			IsShowMarkingLayout = true;
			IsPauseFinderViewer = false;
			EndReceiveCameraImage();
			CameraImage = null;
			UpdateSystemOffsetReflects();
			if (doRefresh)
			{
				RefreshImages(RefreshImageTarget.AreaBackground | RefreshImageTarget.MarkingData | RefreshImageTarget.Tracker, doUpdateOffset: false);
			}
			MessengerProxy msgr = new MessengerProxy(MessengerHelper.RootMessenger);
			CameraConnectionProcess cameraConnectionProcess = new CameraConnectionProcess(msgr);
			cameraConnectionProcess.Disconnect(turnOffLight, ignoreException);
		}

		/// <summary>
		/// The system offset applies exactly when the marking layout is effectively shown.
		/// Listeners are notified every time.
		/// </summary>
		private void UpdateSystemOffsetReflects()
		{
			_transformParameter.IsApplySysOffset = IsShowMarkingLayoutResolved;
			IsApplySysOffsetChangedAction?.Invoke();
		}

		/// <summary>
		/// Layout toggling is allowed only with the finder shown and a non-3D file.
		/// </summary>
		private void UpdateAllowShowOrHideMarkingLayout(MarkingFile markingFile)
		{
			AllowShowOrHideMarkingLayout = (IsShowFinderViewer && !Is3DMode(markingFile));
			UpdateSystemOffsetReflects();
		}

		private bool CanShowOrHideMarkingLayout()
		{
			if (CanUseCommand())
			{
				return AllowShowOrHideMarkingLayout;
			}
			return false;
		}

		private void ShowOrHideMarkingLayout()
		{
			IsShowMarkingLayout = !IsShowMarkingLayout;
			UpdateSystemOffsetReflects();
			RefreshImages(RefreshImageTarget.MarkingDataAndTracker, doUpdateOffset: false);
		}

		/// <summary>
		/// Camera control requires the function to be supported, the host to be online, and the
		/// finder to be allowed. The remembered finder state is used once and then cleared. A
		/// camera that is already connected is adopted; otherwise the finder reconnects quietly
		/// only if it was showing before.
		/// </summary>
		private void InitializeFinderViewer()
		{
			AllowCameraControl = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.CameraControl) && SelectedHostHolder.IsOnline && _isAllowFinder;
			if (!AllowCameraControl)
			{
				LastIsShowFinder[_viewerType] = null;
				return;
			}
			CameraHelper instance = CameraHelper.GetInstance();
			SubscribeCameraConnectionStatusChanged(instance.CameraManager);
			bool wasShowingFinder = LastIsShowFinder[_viewerType] ?? false;
			LastIsShowFinder[_viewerType] = null;
			if (instance.IsConnectedCamera)
			{
				HandleCameraConnected();
			}
			else if (wasShowingFinder)
			{
				IsShowFinderViewer = TryShowFinderImage(showError: false);
			}
		}

		private bool _isAllowFinder;

		/// <summary>
		/// Toggles between paused and shooting corrected images. It does nothing when the finder is
		/// hidden.
		/// </summary>
		private void PauseOrRestartCameraImageReceiving()
		{
			if (IsShowFinderViewer)
			{
				if (!IsPauseFinderViewer)
				{
					IsPauseFinderViewer = true;
					CameraHelper.GetInstance().PauseShootingCameraImage();
					return;
				}
				IsPauseFinderViewer = false;
				CameraHelper.GetInstance().StartShootingCameraImage(CameraImageProcessType.CorrectImage);
			}
		}

		/// <summary>
		/// Rounds each coordinate to the nearest multiple of the grid interval. With an interval of
		/// 5000, an X of 7600 gives 1.52, which rounds to 2 and so to 10000. Math.Round rounds
		/// halves to even, so 2.5 becomes 2.
		/// </summary>
		private Point FindNearestGridPoint(Point wcsPoint)
		{
			Point result = default(Point);
			result.X = (int)Math.Round(wcsPoint.X / (double)_gridInterval) * _gridInterval;
			result.Y = (int)Math.Round(wcsPoint.Y / (double)_gridInterval) * _gridInterval;
			return result;
		}

		/// <summary>
		/// Runs only when the selection is not mid-update, the viewer is ready, and editing is
		/// allowed. It ignores selections from another file. The tracker selection is synced and
		/// redrawn only when its count or members differ from the filtered selection.
		/// </summary>
		private void OnSelectedItemsChanged(object sender, EventArgs e)
		{
			if (_trackerManager == null)
			{
				return;
			}
			MarkingDataSelectionInfo selectionInfo = MyDataManager.SelectionInfo;
			if (!selectionInfo.IsSelectedItemsUpdating && NeedRefresh && AllowEdit)
			{
				IEnumerable<ItemBase> filteredSelection = FilterSelectedItems(selectionInfo.SelectedItems);
				if (filteredSelection.Count() > 0 && filteredSelection.First().GetParent<MarkingFile>() != CurrentFile)
				{
					return;
				}
				List<ItemBase> trackedItems = _trackerManager.SelectedTrackers.Where((TrackerBase t) => t != null).Select((TrackerBase t) => t.RelatedMarkData).ToList();
				bool needsSync = false;
				if (trackedItems.Count != filteredSelection.Count())
				{
					needsSync = true;
				}
				else
				{
					foreach (ItemBase item in filteredSelection)
					{
						if (!trackedItems.Contains(item))
						{
							needsSync = true;
							break;
						}
					}
				}
				if (needsSync)
				{
					_trackerManager.SynchronizeSelect(filteredSelection.ToArray());
					RefreshImages(RefreshImageTarget.MarkingDataAndTracker, doUpdateOffset: false);
				}
			}
		}

		private void OnSelectedPointRadiationElementsChanged(object sender, EventArgs e)
		{
			RefreshImages(RefreshImageTarget.MarkingDataAndTracker, doUpdateOffset: false);
		}

		private void OnSelectedCustomShapeElementsChanged(object sender, EventArgs e)
		{
			RefreshImages(RefreshImageTarget.MarkingDataAndTracker, doUpdateOffset: false);
		}

		private void OnSelectedShapeIdChanged(object sender, EventArgs e)
		{
			RefreshImages(RefreshImageTarget.MarkingDataAndTracker, doUpdateOffset: false);
		}

		/// <summary>
		/// Raises _doMouseOperations for the lifetime of a using block. The camera frame handler
		/// reads this flag to skip frames during mouse work.
		/// </summary>
		private class MouseOperationRegion : IDisposable
		{
			public MouseOperationRegion(ImageViewerViewModel target)
			{
				_target = target;
				SetFlag(true);
			}

			public void Dispose()
			{
				SetFlag(false);
			}

			private void SetFlag(bool flag)
			{
				if (_target != null)
				{
					_target._doMouseOperations = flag;
				}
			}

			private readonly ImageViewerViewModel _target;
		}

		private void SubscribeDataManagerStartProcess(MarkingDataManager mgr)
		{
			string tag = "DataManager_StartProcess";
			RemoveTaggedDisposable(tag);
			IDisposable listener = EventListenerFactory.CreateStartProcessEventListener(mgr, MyDataManager_StartProcess);
			AddTaggedDisposable(tag, listener);
		}

		private void SubscribeDataManagerEndProcess(MarkingDataManager mgr)
		{
			string tag = "DataManager_EndProcess";
			RemoveTaggedDisposable(tag);
			IDisposable listener = EventListenerFactory.CreateEndProcessEventListener(mgr, MyDataManager_EndProcess);
			AddTaggedDisposable(tag, listener);
		}

		/// <summary>
		/// Drops all five selection listeners first. Item and element listeners are added only when
		/// editing as admin, and the viewer type chooses whether to follow the filtering or the
		/// monitoring shape id.
		/// </summary>
		private void SubscribeMarkingDataSelectionChanged(MarkingDataManager mgr)
		{
			string tag = "DataManager_SelectedItemsChanged";
			string tag2 = "DataManager_SelectedPointRadiationElementsChanged";
			string tag3 = "DataManager_SelectedCustomShapeElementsChanged";
			string tag4 = "DataManager_SelectedFilteringShapeIdChanged";
			string tag5 = "DataManager_SelectedMonitoringShapeIdChanged";
			RemoveTaggedDisposable(tag);
			RemoveTaggedDisposable(tag2);
			RemoveTaggedDisposable(tag3);
			RemoveTaggedDisposable(tag4);
			RemoveTaggedDisposable(tag5);
			if (mgr == null)
			{
				return;
			}
			if (mgr.IsEditAsAdmin)
			{
				IDisposable itemsListener = EventListenerFactory.CreateSelectedItemsChangedEventListener(mgr, OnSelectedItemsChanged);
				AddTaggedDisposable(tag, itemsListener);
				IDisposable pointRadiationElementsListener = EventListenerFactory.CreateSelectedPointRadiationElementsChangedEventListener(mgr, OnSelectedPointRadiationElementsChanged);
				AddTaggedDisposable(tag2, pointRadiationElementsListener);
				IDisposable customShapeElementsListener = EventListenerFactory.CreateSelectedCustomShapeElementsChangedEventListener(mgr, OnSelectedCustomShapeElementsChanged);
				AddTaggedDisposable(tag3, customShapeElementsListener);
			}
			switch (_viewerType)
			{
			case ImageViewerType.Edit:
			{
				IDisposable filteringShapeIdListener = EventListenerFactory.CreateSelectedFilteringShapeIdChangedEventListener(mgr, OnSelectedShapeIdChanged);
				AddTaggedDisposable(tag4, filteringShapeIdListener);
				break;
			}
			case ImageViewerType.Monitor:
			{
				IDisposable monitoringShapeIdListener = EventListenerFactory.CreateSelectedMonitoringShapeIdChangedEventListener(mgr, OnSelectedShapeIdChanged);
				AddTaggedDisposable(tag5, monitoringShapeIdListener);
				break;
			}
			}
		}

		private void SubscribeCurrentFilePropertyChanged(MarkingDataManager mgr)
		{
			string tag = "DataManagerCurrentFilePropertyChanged";
			RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				IDisposable listener = EventListenerFactory.CreateCurrentFilePropertyChangedEventListener(mgr, OnDataManagerCurrentFilePropertyChanged);
				AddTaggedDisposable(tag, listener);
			}
		}

		private void SubscribeCurrentFileCollectionChanged(MarkingDataManager mgr)
		{
			string tag = "DataManagerCurrentFileCollectionChanged";
			RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				IDisposable listener = EventListenerFactory.CreateCurrentFileCollectionChangedEventListener(mgr, OnDataManagerCurrentFileCollectionChanged);
				AddTaggedDisposable(tag, listener);
			}
		}

		private void SubscribeFileDataChanged(MarkingDataManager mgr)
		{
			string tag = "DataManagerFileDataChanged";
			RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				IDisposable listener = EventListenerFactory.CreateFileDataChangedEventListener(mgr, OnDataManagerFileDataChanged);
				AddTaggedDisposable(tag, listener);
			}
		}

		/// <summary>
		/// Rechecks the file version only after a read that includes a marking file.
		/// </summary>
		private void OnDataManagerFileDataChanged(object sender, FileDataChangedEventArgs e)
		{
			FileActionType action = e.Action;
			if (action == FileActionType.Read && (e.Files?.Any((LmFileInfo i) => LmFileType.MarkingFile == i.FileType) ?? false))
			{
				ConfirmFileVersionDiff();
			}
		}

		/// <summary>
		/// Unloading clears the tracker selection, and loading hides the overview until a root file
		/// load ends.
		/// </summary>
		private void MyDataManager_StartProcess(object sender, StartProcessEventArgs e)
		{
			if (e.Action == ActionState.UNLOAD)
			{
				_trackerManager?.ClearSelect();
			}
			else if (ActionState.LOAD == e.Action)
			{
				CanVisibleOverviewRelatedView = false;
			}
			ActionState action = e.Action;
			// Casting to uint means only underlying values 0 to 2 pass, because negative values
			// become large. For those actions camera shooting is paused unless the user has
			// already paused it, and EndProcess restarts it on the same rule.
			if ((uint)action <= 2u && !IsPauseFinderViewer)
			{
				CameraHelper.GetInstance().PauseShootingCameraImage();
			}
		}

		/// <summary>
		/// Collects which layers and which dependent states must update, based on the data types
		/// affected by the finished action, and then applies them in order.
		/// </summary>
		private void MyDataManager_EndProcess(object sender, EndProcessEventArgs e)
		{
			RefreshImageTarget refreshImageTarget = RefreshImageTarget.None;
			bool doRefresh = false;
			bool updateEstimate = false;
			bool reloadMarkingArea = false;
			bool updateOverviewPermission = false;
			bool updateHeadDirection = false;
			bool updateMarkingLayoutPermission = false;
			bool updateFlyingDirection = false;
			if (e.Action == ActionState.LOAD && e.Targets.Any((MarkingDataBase t) => t is RootFile))
			{
				updateEstimate = true;
				updateFlyingDirection = true;
				reloadMarkingArea = true;
				CanVisibleOverviewRelatedView = true;
			}
			// File, group, object and non-flying setting changes redraw the data and tracker
			// layers. Flying setting changes go through the marking area reload below instead.
			if (e.Targets.Any((MarkingDataBase t) => t is MarkingFile || t is ObjectGroup || t is MarkingObjectBase || (t is SettingBase && !(t is FlyingSettingBase))))
			{
				refreshImageTarget |= RefreshImageTarget.MarkingDataAndTracker;
			}
			if (e.Targets.Any((MarkingDataBase t) => t is FlyingSettingBase))
			{
				updateEstimate = true;
				updateFlyingDirection = true;
				reloadMarkingArea = true;
				updateOverviewPermission = true;
			}
			if (e.Targets.Any((MarkingDataBase t) => t is GeneralSetting))
			{
				refreshImageTarget |= RefreshImageTarget.MarkingDataAndTracker;
				updateEstimate = true;
				updateHeadDirection = true;
				reloadMarkingArea = true;
				updateOverviewPermission = true;
				updateMarkingLayoutPermission = true;
			}
			IDestinationHost selectedHost = SelectedHostHolder.SelectedHost;
			MarkingFile currentFile = CurrentFile;
			if (updateEstimate)
			{
				EstimatedMarkingTime?.UpdateIsSupported(selectedHost, MyDataManager?.MyRoot, currentFile);
				EstimatedMarkingTime?.BeginMonitorUpdatedVectorData();
			}
			if (updateHeadDirection)
			{
				UpdateHeadDirectionVisibility(selectedHost, currentFile);
			}
			if (updateFlyingDirection)
			{
				UpdateFlyingDirection();
			}
			if (updateMarkingLayoutPermission)
			{
				UpdateAllowShowOrHideMarkingLayout(currentFile);
			}
			if (reloadMarkingArea)
			{
				LoadMarkingArea(doRefresh: false);
				ImageViewerScrollBarParamInitializeResult imageViewerScrollBarParamInitializeResult = OnUpdateScrollBarRelatedData();
				// When the scroll bars report no change, or lack the Visible flag, every layer is
				// redrawn and the offset is recomputed, because no scroll-driven refresh will
				// follow.
				if (imageViewerScrollBarParamInitializeResult == ImageViewerScrollBarParamInitializeResult.None || !imageViewerScrollBarParamInitializeResult.HasFlag(ImageViewerScrollBarParamInitializeResult.Visible))
				{
					refreshImageTarget |= RefreshImageTarget.All;
					doRefresh = true;
				}
			}
			if (refreshImageTarget != RefreshImageTarget.None)
			{
				// doRefresh is passed as doUpdateOffset, so the offset is recomputed only in the
				// case above.
				RefreshImages(refreshImageTarget, doRefresh);
			}
			if (updateOverviewPermission)
			{
				UpdateAllowShowOrHideOverview(currentFile);
			}
			// When the data manager did not update the selection itself, the tracker selection is
			// resynced from the filtered selection.
			if (!e.DoUpdateSelectedItems)
			{
				IEnumerable<ItemBase> items = FilterSelectedItems(MyDataManager.SelectionInfo.SelectedItems);
				_trackerManager.SynchronizeSelect(items.ToArray());
			}
			ActionState action = e.Action;
			if ((uint)action <= 2u && !IsPauseFinderViewer)
			{
				CameraHelper.GetInstance().StartShootingCameraImage(CameraImageProcessType.CorrectImage);
			}
		}

		/// <summary>
		/// Patches the transform in place for offset changes on the current file instead of
		/// rebuilding it. Mode changes in the general setting also recheck the system offset.
		/// </summary>
		private void OnDataManagerCurrentFilePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is ExternalOffsetSetting refCurrentExternalOffsetSetting)
			{
				if (e.PropertyName == "ParallelValue" || e.PropertyName == "Usage" || e.PropertyName == "SerialOffsetData")
				{
					_transformParameter.UpdateExtOffset(refCurrentExternalOffsetSetting, Scale);
				}
				return;
			}
			if (sender is OffsetAdjustSetting item)
			{
				ExternalOffsetSetting externalOffset = CurrentFile?.ExternalOffset;
				if (externalOffset != null)
				{
					// An adjust setting matters only if it is the active one, meaning its index in
					// OffsetSettings equals ParallelValue. An item missing from the list, or a
					// null list, gives -1.
					int offsetIndex = externalOffset.OffsetSettings?.IndexOf(item) ?? (-1);
					if (offsetIndex == externalOffset.ParallelValue)
					{
						_transformParameter.UpdateExtOffset(item, Scale);
					}
				}
				return;
			}
			if (sender is GeneralSetting genSetting)
			{
				if (e.PropertyName == "XOffset" || e.PropertyName == "YOffset" || e.PropertyName == "ZOffset" || e.PropertyName == "RotateOffset" || e.PropertyName == "FlipHorizontal" || e.PropertyName == "FlipVertical")
				{
					_transformParameter.UpdateGenOffset(genSetting, Scale);
				}
				else if (e.PropertyName == "Is3DMode" || e.PropertyName == "IsFormerOffsetSpecEnabled")
				{
					_transformParameter.UpdateGenRelatedMode(genSetting);
					UpdateSystemOffsetReflects();
				}
			}
		}

		/// <summary>
		/// Rebuilds trackers for the file, reloads the marking area, syncs the tracker selection
		/// when editing, redraws everything with a new offset, and restarts estimate monitoring.
		/// </summary>
		private void UpdateFileImage(MarkingFile file)
		{
			LoadEditingFile(file);
			LoadMarkingArea(doRefresh: false);
			if (AllowEdit && _trackerManager != null)
			{
				IEnumerable<ItemBase> items = FilterSelectedItems(MyDataManager.SelectionInfo.SelectedItems);
				_trackerManager.SynchronizeSelect(items.ToArray());
			}
			RefreshImages(RefreshImageTarget.All, doUpdateOffset: true);
			RaisePropertyChanged("IsVisibleOverview");
			EstimatedMarkingTime?.BeginMonitorUpdatedVectorData();
		}

		/// <summary>
		/// Clears all trackers and adds one per group. The transform is rebuilt only when a file is
		/// given.
		/// </summary>
		private void LoadEditingFile(MarkingFile file)
		{
			if (_trackerManager == null)
			{
				return;
			}
			_trackerManager.Clear();
			if (file != null)
			{
				foreach (ObjectGroup item in file.FindGroups())
				{
					_trackerManager.AddNewTracker(item);
				}
				EnvironmentSysOffsetSetting systemOffsetSetting = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>()?.GetSystemOffsetSetting();
				_transformParameter.Update(CurrentFile, systemOffsetSetting, Scale);
				UpdateSystemOffsetReflects();
			}
		}

		/// <summary>
		/// Added data gets trackers and removed data loses them. Other collection actions are
		/// ignored.
		/// </summary>
		private void OnDataManagerCurrentFileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_trackerManager == null)
			{
				return;
			}
			switch (e.Action)
			{
			case NotifyCollectionChangedAction.Add:
				{
					foreach (object newItem in e.NewItems)
					{
						if (newItem is MarkingDataBase data)
						{
							_trackerManager.AddNewTracker(data);
						}
					}
					break;
				}
			case NotifyCollectionChangedAction.Remove:
				{
					foreach (object oldItem in e.OldItems)
					{
						if (oldItem is MarkingDataBase markingDataBase)
						{
							_trackerManager.RemoveTracker(markingDataBase);
						}
					}
					break;
				}
			}
		}

		private bool CanUseCommand()
		{
			return CurrentFile != null;
		}

		private bool CanSwitchPauseFinderCommand()
		{
			return true;
		}

		/// <summary>
		/// Places the display center at the canvas middle. For example, a width of 800 and a center
		/// X converting to 100 pixels give an offset X of 300. Y adds the converted value instead,
		/// because world Y points up.
		/// </summary>
		public void UpdateDisplayOffset()
		{
			_offset.X = CanvasSize.Width / 2.0 - (double)CoordinateConverter.ConvertUmToDispPx((int)WcsDisplayCenterX, Scale);
			_offset.Y = CanvasSize.Height / 2.0 + (double)CoordinateConverter.ConvertUmToDispPx((int)WcsDisplayCenterY, Scale);
		}

		private void UpdateVisibilities(IDestinationHost host)
		{
			MarkingFile file = CurrentFile;
			UpdateHeadDirectionVisibility(host, file);
		}

		/// <summary>
		/// Shown only with a host that is being backup-edited or is online, support for axis
		/// transform, and a non-3D file.
		/// </summary>
		private void UpdateHeadDirectionVisibility(IDestinationHost host, MarkingFile markFile)
		{
			bool headDirectionVisible = false;
			if (host != null && (SelectedHostHolder.IsBackupEdit || SelectedHostHolder.IsOnline) && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_AXISTRANSFORM) && !Is3DMode(markFile))
			{
				headDirectionVisible = true;
			}
			IsVisibleHeadDirection = headDirectionVisible;
		}

		/// <summary>
		/// Stores the snap grid interval, falling back to 5000. It notifies the selection brush
		/// binding and optionally redraws every layer except the trackers.
		/// </summary>
		public void ApplyVisualEffects(VisualEffectsSettings setting, bool doRefresh)
		{
			_gridInterval = setting?.GridInterval ?? 5000;
			RaisePropertyChanged("SelectRectBrush");
			if (doRefresh)
			{
				RefreshImages(RefreshImageTarget.AreaBackground | RefreshImageTarget.AreaAxis | RefreshImageTarget.Ruler | RefreshImageTarget.MarkingData, doUpdateOffset: false);
			}
		}

		/// <summary>
		/// Clears the warning, then sets the resource text when the current file is of a later
		/// marker file version.
		/// </summary>
		private void ConfirmFileVersionDiff()
		{
			VersionDiffText = string.Empty;
			MarkingFile file = MyDataManager.GetCurrentFile();
			if (MarkingDataManager.IsLaterMarkerFileVersion(file))
			{
				VersionDiffText = Resources.E2076;
			}
		}

		/// <summary>
		/// Subscribed only when a manager is given and the finder is allowed.
		/// </summary>
		private void SubscribeCameraConnectionStatusChanged(CameraManager mgr)
		{
			string tag = "CameraManager_CameraConnectionStatusChanged";
			RemoveTaggedDisposable(tag);
			if (mgr != null && _isAllowFinder)
			{
				IDisposable listener = EventListenerFactory.CreateCameraConnectionStatusChangedEventLisener(mgr, OnCameraManagerCameraConnectionStatusChanged);
				AddTaggedDisposable(tag, listener);
			}
		}

		private void BeginReceiveCameraImage(CameraManager mgr)
		{
			if (_isAllowFinder)
			{
				SubscribeCameraImageGot(mgr);
				SubscribeCameraImageGettingStatusChanged(mgr);
			}
		}

		/// <summary>
		/// Passing null removes both frame listeners without adding new ones.
		/// </summary>
		private void EndReceiveCameraImage()
		{
			if (_isAllowFinder)
			{
				SubscribeCameraImageGot(null);
				SubscribeCameraImageGettingStatusChanged(null);
			}
		}

		private void SubscribeCameraImageGot(CameraManager mgr)
		{
			string tag = "CameraManager_CameraImageGot";
			RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				IDisposable listener = EventListenerFactory.CreateCameraImageGotEventLisener(mgr, OnCameraManagerCameraImageGot);
				AddTaggedDisposable(tag, listener);
			}
		}

		private void SubscribeCameraImageGettingStatusChanged(CameraManager mgr)
		{
			string tag = "CameraManager_CameraImageGettingStatusChanged";
			RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				IDisposable listener = EventListenerFactory.CreateCameraImageGettingStatusChangedEventLisener(mgr, OnCameraManagerCameraImageGettingStatusChanged);
				AddTaggedDisposable(tag, listener);
			}
		}

		/// <summary>
		/// Must run on the UI thread, otherwise it throws. It records the connection state, adopts
		/// a connection, and hides the finder on disconnect. An unexpected disconnect keeps the
		/// light and the remembered state, while a normal disconnect turns the light off and
		/// forgets the state.
		/// </summary>
		private void OnCameraManagerCameraConnectionStatusChanged(object sender, CameraConnectionStatusChangedEventArgs e)
		{
			if (!DispatcherHelper.UIDispatcher.CheckAccess())
			{
				throw new InvalidOperationException("UIスレッドであるべき");
			}
			_isConnectedCamera = e.Status == CameraConnectionStatus.Connected;
			switch (e.Status)
			{
			case CameraConnectionStatus.Connected:
				HandleCameraConnected();
				break;
			case CameraConnectionStatus.UnexpectedDiscconnect:
				HideFinderImage(turnOffLight: false, keepDispStatus: null, ignoreException: false, doRefresh: true);
				break;
			case CameraConnectionStatus.Disconnected:
				HideFinderImage(turnOffLight: true, keepDispStatus: false, ignoreException: false, doRefresh: true);
				break;
			}
		}

		/// <summary>
		/// Drops the frame while a refresh or mouse operation runs, or while the data manager is
		/// missing or handling an end-process event. Otherwise the bitmap is decoded on the
		/// dispatcher, or set to null if the camera has disconnected meanwhile, and only the
		/// background layer is redrawn.
		/// </summary>
		private async void OnCameraManagerCameraImageGot(object sender, CameraImageGotEventArgs e)
		{
			if (!DispatcherHelper.UIDispatcher.CheckAccess())
			{
				throw new InvalidOperationException("UIスレッドであるべき");
			}
			if (_doRefreshImages || _doMouseOperations)
			{
				return;
			}
			if (MyDataManager?.IsHandlingEndProcessEvent ?? true)
			{
				return;
			}
			CameraImage = await DispatcherHelper.UIDispatcher.InvokeAsync(() => _isConnectedCamera ? ResourceHelper.CreateBitmap(e.NewImageBytes) : null, DispatcherPriority.Render);
			RefreshImages(RefreshImageTarget.AreaBackground, doUpdateOffset: false);
		}

		/// <summary>
		/// If capture becomes active while the viewer is paused, shooting restarts and the pause
		/// flag is cleared.
		/// </summary>
		private void OnCameraManagerCameraImageGettingStatusChanged(object sender, CameraImageGettingStatusChangedEventArgs e)
		{
			if (!DispatcherHelper.UIDispatcher.CheckAccess())
			{
				throw new InvalidOperationException("UIスレッドであるべき");
			}
			if (e.IsActive && IsPauseFinderViewer)
			{
				CameraHelper.GetInstance().StartShootingCameraImage(CameraImageProcessType.CorrectImage);
				IsPauseFinderViewer = false;
			}
		}

		/// <summary>
		/// False when the file or its general setting is missing.
		/// </summary>
		private static bool Is3DMode(MarkingFile markFile)
		{
			return markFile?.FindGeneralSetting()?.Is3DMode ?? false;
		}
	}
}
