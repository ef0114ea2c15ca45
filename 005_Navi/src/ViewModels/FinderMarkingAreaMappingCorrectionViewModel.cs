/*
 * Lets the user mark the four corners of a marking area on a captured, undistorted camera frame
 * for one of three surfaces (Near, Base, Far), preview the perspective-corrected result, and save
 * the corners back to the host's system reserve settings. At construction the corner points are
 * unpacked from the system reserve dictionary into a FinderMarkingAreaMappingSetting, and the
 * selected surface's mapping becomes the working corner set. ConnectCameraManager subscribes to
 * camera manager events, and each handler must run on the UI dispatcher. A capture replaces the
 * working corners with a clone of the stored mapping. The transformed-image event then builds
 * 60-pixel crops around each corner and records their rectangles, and those rectangles bound every
 * later coordinate edit. PreviewImage copies the working corners back into the stored setting and
 * requests a warp transform, and Apply packs all twelve points back into the dictionary.
 */
using LmCore;
using LmCore.MarkingData;
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using LmCore.Utility;
using System.Windows.Threading;
using Livet;
using Navi.Commands.MarkerOperation;
using Navi.Commands;
using Navi.Utilities;
using Navi.Process;
using Navi.Messaging;
using static LmCore.MarkingData.FinderMarkingAreaMappingSetting;

namespace Navi.ViewModels
{
    /// <summary>
    /// Relies on members of FinderAdjustmentViewModelBase, such as SetPropertyValue,
    /// CreateRelayCommand, the tagged disposable store, RaiseMessage and IsConnectedInternal. The
    /// corner index used throughout is 0 top-left, 1 top-right, 2 bottom-left and 3 bottom-right.
    /// </summary>
    public class FinderMarkingAreaMappingCorrectionViewModel : FinderAdjustmentViewModelBase
    {
        /// <summary>
        /// Half the side of the expanded corner view; the two EXPAND_IMAGE constants below are
        /// twice this, 240 by 240.
        /// </summary>
        public static readonly int EXPANSION_REGION_SIZE = 120;
        public static readonly int EXPAND_IMAGE_WIDTH = EXPANSION_REGION_SIZE * 2;
        public static readonly int EXPAND_IMAGE_HEIGHT = EXPANSION_REGION_SIZE * 2;
        /// <summary>
        /// Fixed display sizes, in pixels, for the whole and corrected image views.
        /// </summary>
        public static readonly int WHOLE_IMAGE_WIDTH = 320;
        public static readonly int WHOLE_IMAGE_HEIGHT = 240;
        public static readonly int CORRECTED_IMAGE_WIDTH = 320;
        /// <summary>
        /// Side of the expanded checking image; OnCameraManagerCameraImageGot halves it to give a
        /// 150-unit tile per corner.
        /// </summary>
        public static readonly int MARKING_AREA_EXPAND_IMAGE_SIZE = 300;
        /// <summary>
        /// Side length, in source pixels, of each corner crop made by GetCroppedBitmapImage.
        /// </summary>
        public static readonly int CROPPED_IMAGE_PIXEL_SIZE = 60;

        /// <summary>
        /// 120 / 60 = 2.0, the scale between one cropped source pixel and the expansion region; the
        /// double cast keeps the fraction for sizes that do not divide evenly.
        /// </summary>
        public static readonly double PIXEL_TO_EXPANSION_REGION_SIZE_RATE = (double)EXPANSION_REGION_SIZE / CROPPED_IMAGE_PIXEL_SIZE;


        /// <summary>
        /// Pixel dimensions of the undistorted camera image, read from the application's constant
        /// settings.
        /// </summary>
        public static readonly int WHOLE_PIXEL_WIDTH = LmData.Properties.Constants.Default.UndistortedImageWidth;
        public static readonly int WHOLE_PIXEL_HEIGHT = LmData.Properties.Constants.Default.UndistortedImageHeight;

        /// <summary>
        /// Corner currently being edited, from 0 to 3, which indexes _cornerSelection,
        /// _magnifiedDisplayAreaPixelRect and GetMarkingAreaCorner.
        /// </summary>
        private int _currentCorner = 0;

        /// <summary>
        /// Working corner set shown and edited by the view. Before a capture it is the stored
        /// mapping object for the selected surface; after a capture it is a clone of that mapping.
        /// </summary>
        private MarkingAreaCorners _markingAreaCornerPoints = new MarkingAreaCorners();

        /// <summary>
        /// Selected surface stored as its integer enum value, which is also used as the index into
        /// _surfaceSelection; it starts at Base.
        /// </summary>
        private int _currentSurface = (int)FinderMarkingAreaMappingSetting.MarkingSurface.Base;

        /// <summary>
        /// Last tab page index written by the view; it stays -1 until the view sets it.
        /// </summary>
        private int _currentTabPage = -1;

        /// <summary>
        /// When true, each corner edit that goes through UpdatePreview also requests a new
        /// corrected image.
        /// </summary>
        private bool _isAutoPreview = false;

        /// <summary>
        /// Zoomed crops of the captured frame around each corner, used on the correction tab.
        /// </summary>
        private ImageSource _topLeftImage = null;
        private ImageSource _topRightImage = null;
        private ImageSource _bottomLeftImage = null;
        private ImageSource _bottomRightImage = null;
        /// <summary>
        /// Perspective-corrected result returned by the camera manager's warp transform.
        /// </summary>
        private ImageSource _correctedImage = null;
        /// <summary>
        /// Live or captured undistorted frame; GetCroppedBitmapImage crops the corner views from
        /// it.
        /// </summary>
        private ImageSource _undistortImage = null;

        /// <summary>
        /// Corner tiles for the checking tab, built from the camera image event.
        /// </summary>
        private ImageSource _cameraImageTopLeft = null;
        private ImageSource _cameraImageTopRight = null;
        private ImageSource _cameraImageBottomLeft = null;
        private ImageSource _cameraImageBottomRight = null;

        /// <summary>
        /// Source-pixel rectangle of each corner crop, recorded when the crop is made. It is null
        /// before that and after ClearMagnifiedImageArea, and while it is null the coordinate
        /// setters, arrow moves and point conversions for that corner do nothing.
        /// </summary>
        private Int32Rect?[] _magnifiedDisplayAreaPixelRect = new Int32Rect?[4];

        /// <summary>
        /// Command fields are filled by CreateRelayCommand the first time each command property is
        /// read.
        /// </summary>
        private ICommand _captureImageCommand = null;
        private ICommand _cancelCaptureCommand = null;
        private ICommand _previewImageCommand = null;
        private ICommand _applyMarkingAreaMappingSettingCommand = null;

        private ICommand _moveUpMarkingAreaCornerPointCommand = null;
        private ICommand _moveDownMarkingAreaCornerPointCommand = null;
        private ICommand _moveLeftMarkingAreaCornerPointCommand = null;
        private ICommand _moveRightMarkingAreaCornerPointCommand = null;

        /// <summary>
        /// Backing flags for the corner radio buttons; top-left is selected at start.
        /// </summary>
        private readonly bool[] _cornerSelection = new bool[] { true, false, false, false };
        /// <summary>
        /// One flag per surface, indexed by the MarkingSurface integer value.
        /// </summary>
        private readonly bool[] _surfaceSelection = new bool[] { false, true, false };
        /// <summary>
        /// Flags for the correction tab (index 0) and the checking tab (index 1).
        /// </summary>
        private readonly bool[] _tabSelection = new bool[] { true, false };

        /// <summary>
        /// The view receives single-corner moves in crop-relative coordinates, requests to clear
        /// all markers, and a snapshot of all corners when a capture is requested.
        /// </summary>
        public event MarkingAreaCornerPointChangedEventHandler MarkingAreaCornerPointChanged;
        public event ClearMarkingAreaCornerPointsEventHandler ClearMarkingAreaCornerPointsRequest;
        public event MarkingAreaCornerPointsUpdatedEventHandler MarkingAreaCornerPointsUpdated;

        /// <summary>
        /// Set once in the constructor; when false, only the checking tab is shown.
        /// </summary>
        private readonly bool _allowEdit;
        /// <summary>
        /// Invoked after a successful Apply so other content is reloaded from the updated
        /// environment.
        /// </summary>
        private readonly Action _refreshEnvContents;

        /// <summary>
        /// Holds the Near, Base and Far mappings. ReadMarkingAreaMappingSetting fills it,
        /// PreviewImage updates it and UpdateSystemReserveSetting writes it back.
        /// </summary>
        private readonly FinderMarkingAreaMappingSetting _finderMarkingAreaMappingSetting = new FinderMarkingAreaMappingSetting();

        /// <summary>
        /// The settings are read before SetCurrentCornerPointsForSelectedSurface so the working
        /// corners start as the loaded Base mapping. IsCaptured is set to false first so that the
        /// MarkingAreaCornerPoints setter makes no crops at this point.
        /// </summary>
        public FinderMarkingAreaMappingCorrectionViewModel(Action refreshEnvContents, bool allowEdit = true)
        {
            IsCaptured = false;
            ReadMarkingAreaMappingSetting();
            SetCurrentCornerPointsForSelectedSurface();
            _allowEdit = allowEdit;
            // In read-only mode the checking tab is selected instead of the correction tab.
            if (!allowEdit)
            {
                IsCorrectionSelected = false;
                IsCheckingSelected = true;
            }

            _refreshEnvContents = refreshEnvContents;
        }


        /// <summary>
        /// Assigns the stored mapping object itself, not a copy, so edits made before a capture
        /// change the stored setting directly. Any surface value other than the three named ones
        /// falls back to Near.
        /// </summary>
        private void SetCurrentCornerPointsForSelectedSurface()
        {
            switch((FinderMarkingAreaMappingSetting.MarkingSurface)_currentSurface)
            {
                case FinderMarkingAreaMappingSetting.MarkingSurface.Near:
                    MarkingAreaCornerPoints = _finderMarkingAreaMappingSetting.NearMarkingAreaMapping;
                    break;

                case FinderMarkingAreaMappingSetting.MarkingSurface.Base:
                    MarkingAreaCornerPoints = _finderMarkingAreaMappingSetting.BaseMarkingAreaMapping;
                    break;

                case FinderMarkingAreaMappingSetting.MarkingSurface.Far:
                    MarkingAreaCornerPoints = _finderMarkingAreaMappingSetting.FarMarkingAreaMapping;
                    break;

                default:
                    MarkingAreaCornerPoints = _finderMarkingAreaMappingSetting.NearMarkingAreaMapping;
                    break;
            }
        }
        /// <summary>
        /// When the selected host, its environment or its system reserve setting is missing, the
        /// three mappings keep the values of a newly created setting.
        /// </summary>
        private void ReadMarkingAreaMappingSetting()
        {
            var sysReserve = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;

            if (sysReserve != null)
            {
                // Keys ending in 0 to 3 hold the top-left, top-right, bottom-left and bottom-right
                // corners of each surface.
                _finderMarkingAreaMappingSetting.NearMarkingAreaMapping.TopLeft = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_near_0);
                _finderMarkingAreaMappingSetting.NearMarkingAreaMapping.TopRight = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_near_1);
                _finderMarkingAreaMappingSetting.NearMarkingAreaMapping.BottomLeft = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_near_2);
                _finderMarkingAreaMappingSetting.NearMarkingAreaMapping.BottomRight = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_near_3);

                _finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.TopLeft = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_base_0);
                _finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.TopRight = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_base_1);
                _finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.BottomLeft = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_base_2);
                _finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.BottomRight = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_base_3);

                _finderMarkingAreaMappingSetting.FarMarkingAreaMapping.TopLeft = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_far_0);
                _finderMarkingAreaMappingSetting.FarMarkingAreaMapping.TopRight = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_far_1);
                _finderMarkingAreaMappingSetting.FarMarkingAreaMapping.BottomLeft = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_far_2);
                _finderMarkingAreaMappingSetting.FarMarkingAreaMapping.BottomRight = GetMappingPoint(sysReserve, VeltaLor.ConfigAddr.finder_area_config_far_3);
            }
        }
        /// <summary>
        /// Looks up the entry whose key is the enum member's name and unpacks it as Y from the low
        /// 16 bits and X from the high 16 bits. For example, the value 6553650 gives bytes
        /// 50,0,100,0, which decode to Y 50 and X 100.
        /// </summary>
        private Point GetMappingPoint(LmCore.MarkingData.SystemReserveSetting sysReserve, VeltaLor.ConfigAddr addr)
        {
            var val = sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), addr)];
            var mappingPoint = new Point();
            // BitConverter uses the machine's byte order, as does ConvertMappingPointToInt, so
            // packing and unpacking on the same machine round-trip.
            byte[] bytes = BitConverter.GetBytes(val);
            mappingPoint.Y = BitConverter.ToInt16(bytes, 0);
            mappingPoint.X = BitConverter.ToInt16(bytes, 2);
            return mappingPoint;
        }

        /// <summary>
        /// Each value from 0 to 3 names a corner; any other value throws at the array index.
        /// </summary>
        public int CurrentCornerPoint
        {
            get { return _currentCorner; }
            set
            {
                // Only the chosen flag is set true and the other flags are left as they are. All
                // four change notifications are raised so that bound radio buttons reread their
                // state.
                _currentCorner = value;
                _cornerSelection[value] = true;
                RaisePropertyChanged("IsTopLeftCorner");
                RaisePropertyChanged("IsTopRightCorner");
                RaisePropertyChanged("IsBottomLeftCorner");
                RaisePropertyChanged("IsBottomRightCorner");
            }
        }

        /// <summary>
        /// Frame from which the corner crops are cut; the setter is private.
        /// </summary>
        public ImageSource UndistortDisplayImage
        {
            get { return _undistortImage; }
            private set
            {
                // The callback releases the image currently held: it keeps a reference, sets the
                // field to null, then calls Cleanup on the old image. Every image property below
                // uses the same pattern.
                SetPropertyValue(value, ref _undistortImage, () =>
                {
                    var oldImage = _undistortImage;
                    _undistortImage = null;
                    oldImage.Cleanup();
                });
            }
        }

        public ImageSource CorrectedDisplayImage
        {
            get { return _correctedImage; }
            private set
            {
                SetPropertyValue(value, ref _correctedImage, () =>
                {
                    var oldImage = _correctedImage;
                    _correctedImage = null;
                    oldImage.Cleanup();
                });
            }
        }

        /// <summary>
        /// Zoomed crops are assigned only by UpdateMagnifiedImages and ClearMagnifiedImageArea, so
        /// their setters are private.
        /// </summary>
        public ImageSource TopLeftImage
        {
            get { return _topLeftImage; }
            private set
            {
                SetPropertyValue(value, ref _topLeftImage, () =>
                {
                    var oldImage = _topLeftImage;
                    _topLeftImage = null;
                    oldImage.Cleanup();
                });
            }
        }
        public ImageSource TopRightImage
        {
            get { return _topRightImage; }
            private set
            {
                SetPropertyValue(value, ref _topRightImage, () =>
                {
                    var oldImage = _topRightImage;
                    _topRightImage = null;
                    oldImage.Cleanup();
                });
            }
        }
        public ImageSource BottomLeftImage
        {
            get { return _bottomLeftImage; }
            private set
            {
                SetPropertyValue(value, ref _bottomLeftImage, () =>
                {
                    var oldImage = _bottomLeftImage;
                    _bottomLeftImage = null;
                    oldImage.Cleanup();
                });
            }
        }
        public ImageSource BottomRightImage
        {
            get { return _bottomRightImage; }
            private set
            {
                SetPropertyValue(value, ref _bottomRightImage, () =>
                {
                    var oldImage = _bottomRightImage;
                    _bottomRightImage = null;
                    oldImage.Cleanup();
                });
            }
        }

        /// <summary>
        /// Checking-tab tiles have public setters, unlike the correction-tab crops.
        /// </summary>
        public ImageSource CameraImageTopLeft
        {
            get { return _cameraImageTopLeft; }
            set
            {
                SetPropertyValue(value, ref _cameraImageTopLeft, () =>
                {
                    var oldImage = _cameraImageTopLeft;
                    _cameraImageTopLeft = null;
                    oldImage.Cleanup();
                });
            }
        }
        public ImageSource CameraImageTopRight
        {
            get { return _cameraImageTopRight; }
            set
            {
                SetPropertyValue(value, ref _cameraImageTopRight, () =>
                {
                    var oldImage = _cameraImageTopRight;
                    _cameraImageTopRight = null;
                    oldImage.Cleanup();
                });
            }
        }
        public ImageSource CameraImageBottomLeft
        {
            get { return _cameraImageBottomLeft; }
            set
            {
                SetPropertyValue(value, ref _cameraImageBottomLeft, () =>
                {
                    var oldImage = _cameraImageBottomLeft;
                    _cameraImageBottomLeft = null;
                    oldImage.Cleanup();
                });

            }
        }
        public ImageSource CameraImageBottomRight
        {
            get { return _cameraImageBottomRight; }
            set
            {
                SetPropertyValue(value, ref _cameraImageBottomRight, () =>
                {
                    var oldImage = _cameraImageBottomRight;
                    _cameraImageBottomRight = null;
                    oldImage.Cleanup();
                });
            }
        }

        /// <summary>
        /// Setting false only stores the flag. Setting true also makes this the current corner,
        /// which re-raises all four corner flags.
        /// </summary>
        public bool IsTopLeftCorner
        {
            get { return _cornerSelection[0]; }
            set
            {
                SetPropertyValue(value, ref _cornerSelection[0], "IsTopLeftCorner");
                if (_cornerSelection[0])
                {
                    CurrentCornerPoint = 0;
                }
            }
        }

        public bool IsTopRightCorner
        {
            get { return _cornerSelection[1]; }
            set
            {
                SetPropertyValue(value, ref _cornerSelection[1], "IsTopRightCorner");
                if (_cornerSelection[1])
                {
                    CurrentCornerPoint = 1;
                }
            }
        }

        public bool IsBottomLeftCorner
        {
            get { return _cornerSelection[2]; }
            set
            {
                SetPropertyValue(value, ref _cornerSelection[2], "IsBottomLeftCorner");
                if (_cornerSelection[2])
                {
                    CurrentCornerPoint = 2;
                }
            }
        }

        public bool IsBottomRightCorner
        {
            get { return _cornerSelection[3]; }
            set
            {
                SetPropertyValue(value, ref _cornerSelection[3], "IsBottomRightCorner");
                if (_cornerSelection[3])
                {
                    CurrentCornerPoint = 3;
                }
            }
        }

        /// <summary>
        /// Selecting a surface cancels any capture, loads that surface's corners and sends its Z
        /// height to the camera. Clearing the flag only stores it.
        /// </summary>
        public bool IsNearSurface
        {
            get { return _surfaceSelection[(int)FinderMarkingAreaMappingSetting.MarkingSurface.Near]; }
            set
            {
                SetPropertyValue(value, ref _surfaceSelection[(int)FinderMarkingAreaMappingSetting.MarkingSurface.Near], "IsNearSurface");
                if (value)
                {
                    _currentSurface = (int)FinderMarkingAreaMappingSetting.MarkingSurface.Near;
                    UpdateCurrentCornerPointsForSelectedSurface();
                    UpdateSudoReferenceZForSelectedSurface(FinderMarkingAreaMappingSetting.MarkingSurface.Near);
                }
            }
        }

        public bool IsBaseSurface
        {
            get { return _surfaceSelection[(int)FinderMarkingAreaMappingSetting.MarkingSurface.Base]; }
            set
            {
                SetPropertyValue(value, ref _surfaceSelection[(int)FinderMarkingAreaMappingSetting.MarkingSurface.Base], "IsBaseSurface");
                if (value)
                {
                    _currentSurface = (int)FinderMarkingAreaMappingSetting.MarkingSurface.Base;
                    UpdateCurrentCornerPointsForSelectedSurface();
                    UpdateSudoReferenceZForSelectedSurface(FinderMarkingAreaMappingSetting.MarkingSurface.Base);
                }
            }
        }

        public bool IsFarSurface
        {
            get { return _surfaceSelection[(int)FinderMarkingAreaMappingSetting.MarkingSurface.Far]; }
            set
            {
                SetPropertyValue(value, ref _surfaceSelection[(int)FinderMarkingAreaMappingSetting.MarkingSurface.Far], "IsFarSurface");
                if (value)
                {
                    _currentSurface = (int)FinderMarkingAreaMappingSetting.MarkingSurface.Far;
                    UpdateCurrentCornerPointsForSelectedSurface();
                    UpdateSudoReferenceZForSelectedSurface(FinderMarkingAreaMappingSetting.MarkingSurface.Far);
                }
            }
        }

        /// <summary>
        /// Any capture is cancelled first, which clears the images and crop rectangles, before the
        /// new surface's stored mapping becomes the working corner set.
        /// </summary>
        private void UpdateCurrentCornerPointsForSelectedSurface()
        {
            if (IsCaptured)
            {
                CancelCapture();
            }
            SetCurrentCornerPointsForSelectedSurface();
        }
        /// <summary>
        /// Picks the surface's Z height from the system reserve setting and sends it to the camera
        /// manager. Unknown surfaces use the Near height, and nothing happens when the system
        /// reserve setting or the camera manager is missing.
        /// </summary>
        private void UpdateSudoReferenceZForSelectedSurface(FinderMarkingAreaMappingSetting.MarkingSurface surface)
        {
            var sysReserve = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;
            if (sysReserve != null)
            {
                double val;
                switch(surface)
                {
                    case FinderMarkingAreaMappingSetting.MarkingSurface.Base:
                        val = sysReserve.finder_config_base_z_height;
                        break;
                    case FinderMarkingAreaMappingSetting.MarkingSurface.Far:
                        val = sysReserve.finder_config_far_z_height;
                        break;
                    case FinderMarkingAreaMappingSetting.MarkingSurface.Near:
                        val = sysReserve.finder_config_near_z_height;
                            break;
                    default:
                        val = sysReserve.finder_config_near_z_height;
                        break;
                }
                CameraHelper.GetInstance().CameraManager?.SetReferenceZ(val);
            }
        }
        /// <summary>
        /// The two tab flags are stored independently; setting one does not change the other here.
        /// </summary>
        public bool IsCorrectionSelected
        {
            get { return _tabSelection[0]; }
            set { SetPropertyValue(value, ref _tabSelection[0], "IsCorrectionSelected"); }
        }

        public bool IsCheckingSelected
        {
            get { return _tabSelection[1]; }
            set { SetPropertyValue(value, ref _tabSelection[1], "IsCheckingSelected"); }
        }
        /// <summary>
        /// Plain property with no change notification; commands read it through their CanExecute
        /// checks.
        /// </summary>
        public bool IsCaptured { get; set; }

        /// <summary>
        /// Enabling runs UpdatePreview at once, which only previews when a capture exists and all
        /// four corners are set. Disabling only stores the flag.
        /// </summary>
        public bool IsAutoPreview
        {
            get { return _isAutoPreview; }
            set
            {
                this.SetPropertyValue(value, ref _isAutoPreview, "IsAutoPreview");
                if (_isAutoPreview)
                {
                    UpdatePreview();
                }
            }
        }

        /// <summary>
        /// Public entry point for replacing the whole working corner set; null is ignored.
        /// </summary>
        public void SetMarkingAreaCornerPoints(MarkingAreaCorners corners)
        {
            if (corners != null)
            {
                MarkingAreaCornerPoints = corners;
            }
        }

        public MarkingAreaCorners MarkingAreaCornerPoints
        {
            get
            {
                return _markingAreaCornerPoints;
            }
            // A null value leaves the working corners unchanged.
            private set
            {
                if (value == null) { return; }

                _markingAreaCornerPoints = value;

                // While captured, the crops are recomputed from the new points (which also
                // refreshes the crop rectangles), and the selection moves to the next corner.
                if (IsCaptured)
                {
                    UpdateMagnifiedImages();
                    UpdateCurrentCornerToNext();
                }
                RaisePropertyChangedForMarkingAreaCornerPointXY();

                // One event per corner; the helper raises it only for corners whose crop rectangle
                // exists and whose relative point is valid.
                for (int i = 0; i < MarkingAreaCorners.NUM_OF_CORNERS; ++i)
                {
                    RaiseCurrentMarkingAreaCornerPointChanged(i, value.GetMarkingAreaCorner(i));
                }

                // The camera manager is always given the latest corners, even though no warp is
                // requested here.
                SetLatestTrapezoidSourcePoints();
            }
        }

        /// <summary>
        /// Sends a clone, so the camera manager never holds the working object. The order is TL,
        /// TR, BL, BR, the same as in RequestCorrectedImage.
        /// </summary>
        private void SetLatestTrapezoidSourcePoints()
        {
            var cornerClone = MarkingAreaCornerPoints.Clone();
            Point[] points = new Point[]
            {
                    cornerClone.TopLeft,
                    cornerClone.TopRight,
                    cornerClone.BottomLeft,
                    cornerClone.BottomRight
            };
            CameraHelper.GetInstance().CameraManager?.SetTrapezoidSourcePoints(points);
        }

        /// <summary>
        /// Runs synchronously on the UI dispatcher. When the camera is not connected all four crops
        /// are cleared; otherwise each crop is rebuilt and its rectangle recorded.
        /// </summary>
        private void UpdateMagnifiedImages()
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                bool isMagnifiedImagesEnabled = IsConnectedInternal;
                TopLeftImage = isMagnifiedImagesEnabled ? GetCroppedBitmapImage(0) : null;
                TopRightImage = isMagnifiedImagesEnabled ? GetCroppedBitmapImage(1) : null;
                BottomLeftImage = isMagnifiedImagesEnabled ? GetCroppedBitmapImage(2) : null;
                BottomRightImage = isMagnifiedImagesEnabled ? GetCroppedBitmapImage(3) : null;
            });
        }

        /// <summary>
        /// Cycles the selection 0, 1, 2, 3 and back to 0.
        /// </summary>
        private void UpdateCurrentCornerToNext()
        {
            CurrentCornerPoint = (CurrentCornerPoint + 1) % 4;
        }

        /// <summary>
        /// The point is relative to the corner's crop. If no crop rectangle exists or the point is
        /// not set, the corner is reset to INIT_POINT_VALUE. Trapezoid points and the XY properties
        /// are refreshed afterwards, but no preview is requested.
        /// </summary>
        public void SetMarkingAreaSelectedPixelPoint(int corner, Point value)
        {
            Point? absolutePoint = ConvertToPixelPoint(corner, value);
            if (absolutePoint.HasValue)
            {
                MarkingAreaCornerPoints.SetMarkingAreaCorner(corner, absolutePoint.Value);
            }
            else
            {
                MarkingAreaCornerPoints.SetMarkingAreaCorner(corner, MarkingAreaCorners.INIT_POINT_VALUE);
            }
            SetLatestTrapezoidSourcePoints();
            RaisePropertyChangedForMarkingAreaCornerPointXY();
        }
        /// <summary>
        /// Internal so that other code can request a refresh. It previews only when auto preview is
        /// on, a capture exists and all corners are set.
        /// </summary>
        internal void UpdatePreview()
        {
            if (IsAutoPreview && CanCreatePreviewImage())
            {
                PreviewImage();
            }
        }

        /// <summary>
        /// Adds the crop origin to a crop-relative point. For example, origin (130, 90) and
        /// relative (12, 30) give (142, 120). Returns null without a crop rectangle or when
        /// IsCornerPointSet rejects the input.
        /// </summary>
        private Point? ConvertToPixelPoint(int cornerPoint, Point relativePixelPoint)
        {
            Point? pixelPoint = null;
            Int32Rect? cornerRect = _magnifiedDisplayAreaPixelRect[cornerPoint];
            if (cornerRect.HasValue && MarkingAreaCorners.IsCornerPointSet(relativePixelPoint))
            {
                double absPointX = (double)cornerRect.Value.X + relativePixelPoint.X;
                double absPointY = (double)cornerRect.Value.Y + relativePixelPoint.Y;

                pixelPoint = new Point(absPointX, absPointY);
            }
            return pixelPoint;
        }

        /// <summary>
        /// Inverse of ConvertToPixelPoint: (142, 120) with origin (130, 90) gives (12, 30). Nothing
        /// is returned when the stored point or the difference fails IsCornerPointSet.
        /// </summary>
        private Point? ConvertToRelativePixelPoint(int cornerPoint, Point pixelPoint)
        {
            Point? relativePixelPoint = null;
            Int32Rect? cornerRect = _magnifiedDisplayAreaPixelRect[cornerPoint];
            if (cornerRect.HasValue && MarkingAreaCorners.IsCornerPointSet(pixelPoint))
            {
                double relativePointX = (double)pixelPoint.X - cornerRect.Value.X;
                double relativePointY = (double)pixelPoint.Y - cornerRect.Value.Y;

                if (MarkingAreaCorners.IsCornerPointSet(new Point(relativePointX, relativePointY)))
                {
                    relativePixelPoint = new Point(relativePointX, relativePointY);
                }
            }
            return relativePixelPoint;
        }

        /// <summary>
        /// The getter truncates toward zero. The setter is ignored until corner 0 has a crop
        /// rectangle, clamps the value into the crop's horizontal span, notifies the view and
        /// refreshes the preview.
        /// </summary>
        public int TopLeftX
        {
            get { return (int)MarkingAreaCornerPoints.TopLeft.X; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[0];
                if (rect.HasValue)
                {
                    // For example, with a crop X of 130 and a width of 60, input 200 is stored as
                    // 190 and input 120 is stored as 130.
                    MarkingAreaCornerPoints.TopLeft.X = GetNormalizedCornerPoint(rect.Value.X, rect.Value.Width, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(0, MarkingAreaCornerPoints.TopLeft);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Same handling as TopLeftX, clamped against the crop's Y and Height.
        /// </summary>
        public int TopLeftY
        {
            get { return (int)MarkingAreaCornerPoints.TopLeft.Y; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[0];
                if (rect.HasValue)
                {
                    MarkingAreaCornerPoints.TopLeft.Y = GetNormalizedCornerPoint(rect.Value.Y, rect.Value.Height, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(0, MarkingAreaCornerPoints.TopLeft);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Corner index 1; clamped into the top-right crop's horizontal span.
        /// </summary>
        public int TopRightX
        {

            get { return (int)MarkingAreaCornerPoints.TopRight.X; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[1];
                if (rect.HasValue)
                {
                    MarkingAreaCornerPoints.TopRight.X = GetNormalizedCornerPoint(rect.Value.X, rect.Value.Width, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(1, MarkingAreaCornerPoints.TopRight);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Corner index 1; clamped into the top-right crop's vertical span.
        /// </summary>
        public int TopRightY
        {
            get { return (int)MarkingAreaCornerPoints.TopRight.Y; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[1];
                if (rect.HasValue)
                {
                    MarkingAreaCornerPoints.TopRight.Y = GetNormalizedCornerPoint(rect.Value.Y, rect.Value.Height, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(1, MarkingAreaCornerPoints.TopRight);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Corner index 2; clamped into the bottom-left crop's horizontal span.
        /// </summary>
        public int BottomLeftX
        {
            get { return (int)MarkingAreaCornerPoints.BottomLeft.X; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[2];
                if (rect.HasValue)
                {
                    MarkingAreaCornerPoints.BottomLeft.X = GetNormalizedCornerPoint(rect.Value.X, rect.Value.Width, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(2, MarkingAreaCornerPoints.BottomLeft);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Corner index 2; clamped into the bottom-left crop's vertical span.
        /// </summary>
        public int BottomLeftY
        {
            get { return (int)MarkingAreaCornerPoints.BottomLeft.Y; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[2];
                if (rect.HasValue)
                {
                    MarkingAreaCornerPoints.BottomLeft.Y = GetNormalizedCornerPoint(rect.Value.Y, rect.Value.Height, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(2, MarkingAreaCornerPoints.BottomLeft);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Corner index 3; clamped into the bottom-right crop's horizontal span.
        /// </summary>
        public int BottomRightX
        {
            get { return (int)MarkingAreaCornerPoints.BottomRight.X; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[3];
                if (rect.HasValue)
                {
                    MarkingAreaCornerPoints.BottomRight.X = GetNormalizedCornerPoint(rect.Value.X, rect.Value.Width, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(3, MarkingAreaCornerPoints.BottomRight);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Corner index 3; clamped into the bottom-right crop's vertical span.
        /// </summary>
        public int BottomRightY
        {
            get { return (int)MarkingAreaCornerPoints.BottomRight.Y; }
            set
            {
                Int32Rect? rect = _magnifiedDisplayAreaPixelRect[3];
                if (rect.HasValue)
                {
                    MarkingAreaCornerPoints.BottomRight.Y = GetNormalizedCornerPoint(rect.Value.Y, rect.Value.Height, value);
                    RaiseCurrentMarkingAreaCornerPointChanged(3, MarkingAreaCornerPoints.BottomRight);
                    if (_isAutoPreview)
                    {
                        UpdatePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null until the corner has been cropped; corner must be from 0 to 3.
        /// </summary>
        public Int32Rect? GetMagnifiedDisplayAreaPixelRect(int corner)
        {
            return _magnifiedDisplayAreaPixelRect[corner];
        }

        /// <summary>
        /// Clamps value into the inclusive range origin to origin + range. With origin 130 and
        /// range 60, 120 gives 130, 150 stays 150 and 200 gives 190, so 61 positions are allowed.
        /// </summary>
        private int GetNormalizedCornerPoint(int origin, int range, int value)
        {
            if (origin > value)
            {
                return origin;
            }

            if (origin + range >= value)
            {
                return value;
            }

            return origin + range;
        }
        /// <summary>
        /// Each write while captured runs PreviewImage, which copies the working corners into the
        /// stored setting and requests a warp.
        /// </summary>
        public int TabPage
        {
            get { return _currentTabPage; }
            set
            {
                _currentTabPage = value;
                if (IsCaptured)
                {
                    PreviewImage();
                }
            }
        }

        public bool AllowEdit
        {
            get { return _allowEdit; }
        }

        /// <summary>
        /// The correction tab is collapsed when editing is not allowed.
        /// </summary>
        public Visibility CorrectionTabVisibility
        {
            get { return _allowEdit ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Each subscribe helper first removes its earlier listener by key, so repeated calls
        /// replace the subscriptions instead of doubling them. With a null manager the helpers only
        /// remove.
        /// </summary>
        public void ConnectCameraManager()
        {
            var mgr = CameraHelper.GetInstance().CameraManager;
            SubscribeCameraCapturedImageTransformed(mgr);
            SubscribeCameraConnectionStatusChanged(mgr);
            SubscribeCameraUndistortedImageGot(mgr);
            SubscribeCameraRawImageCaptured(mgr);

            SubscribeCameraImageGot(mgr);
        }

        private void SubscribeCameraConnectionStatusChanged(LmCore.Session.CameraManager mgr)
        {
            // Key under which the listener's disposable is kept in the base class store.
            var eventKey = "CameraManager_CameraConnectionStatusChangedOnCalibration";
            RemoveTaggedDisposable(eventKey);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraConnectionStatusChangedEventLisener(
                    mgr, OnCameraManagerCameraConnectionStatusChanged);
                AddTaggedDisposable(eventKey, disposable);
            }
        }

        private void SubscribeCameraUndistortedImageGot(LmCore.Session.CameraManager mgr)
        {
            var eventKey = "CameraManager_CameraUndistortedImageGot";
            RemoveTaggedDisposable(eventKey);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraUndistortedImageGotEventLisener(
                    mgr, OnCameraManagerCameraUndistortedImageGot);
                AddTaggedDisposable(eventKey, disposable);
            }
        }

        private void SubscribeCameraRawImageCaptured(LmCore.Session.CameraManager mgr)
        {
            var eventKey = "CameraManager_CameraRawImageCaptured";
            RemoveTaggedDisposable(eventKey);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraRawImageCapturedEventLisener(
                    mgr, OnCameraManagerCameraRawImageCaptured);
                AddTaggedDisposable(eventKey, disposable);
            }
        }

        private void SubscribeCameraCapturedImageTransformed(LmCore.Session.CameraManager mgr)
        {
            var eventKey = "CameraManager_CameraCapturedImageTransformed";
            RemoveTaggedDisposable(eventKey);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraCapturedImageTransformedEventLisener(
                    mgr, OnCameraManagerCameraCapturedImageTransformed);
                AddTaggedDisposable(eventKey, disposable);
            }
        }

        private void SubscribeCameraImageGot(LmCore.Session.CameraManager mgr)
        {
            var eventKey = "CameraManager_CameraImageGot";
            RemoveTaggedDisposable(eventKey);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraImageGotEventLisener(
                    mgr, OnCameraManagerCameraImageGot);
                AddTaggedDisposable(eventKey, disposable);
            }
        }

        /// <summary>
        /// Builds the four checking-tab tiles from each camera image.
        /// </summary>
        private async void OnCameraManagerCameraImageGot(object sender, LmCore.Session.CameraImageGotEventArgs e)
        {
            // The handlers touch bound properties, so calls from any other thread are rejected
            // with an exception.
            if (!DispatcherHelper.UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }
            // InvokeAsync on the same dispatcher queues the bitmap creation at Render priority,
            // and the handler resumes after it. Null is returned when disconnected, which makes
            // each tile null.
            var camImg = await DispatcherHelper.UIDispatcher.InvokeAsync(() =>
            {
                if (!IsConnectedInternal)
                {
                    return null;
                }

                return ResourceHelper.CreateBitmap(e.NewImageBytes);
            }, DispatcherPriority.Render);

            var bmpImage = camImg;

            // 300 / 2 = 150 units per tile; with a rate of 0.8 the camera corner is 120 units and
            // the margin is 30.
            double magnifiedSourcePixelSize = MARKING_AREA_EXPAND_IMAGE_SIZE / 2d;
            double cameraImageOfCornerRate = 0.8d;

            CameraImageTopLeft = GetMagnifiedImageForChecking(
                FinderMarkingAreaMappingSetting.MarkingAreaCorner.TopLeft, magnifiedSourcePixelSize, cameraImageOfCornerRate, bmpImage);
            CameraImageTopRight = GetMagnifiedImageForChecking(
                FinderMarkingAreaMappingSetting.MarkingAreaCorner.TopRight, magnifiedSourcePixelSize, cameraImageOfCornerRate, bmpImage);
            CameraImageBottomLeft = GetMagnifiedImageForChecking(
                FinderMarkingAreaMappingSetting.MarkingAreaCorner.BottomLeft, magnifiedSourcePixelSize, cameraImageOfCornerRate, bmpImage);
            CameraImageBottomRight = GetMagnifiedImageForChecking(
                FinderMarkingAreaMappingSetting.MarkingAreaCorner.BottomRight, magnifiedSourcePixelSize, cameraImageOfCornerRate, bmpImage);
        }

        /// <summary>
        /// Status changes are mirrored into IsConnectedInternal, and the images are cleared for any
        /// status other than Connected.
        /// </summary>
        private void OnCameraManagerCameraConnectionStatusChanged(object sender, LmCore.Session.CameraConnectionStatusChangedEventArgs e)
        {
            if (!DispatcherHelper.UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }
            IsConnectedInternal = e.Status == LmCore.Session.CameraConnectionStatus.Connected;
            if (e.Status != LmCore.Session.CameraConnectionStatus.Connected)
            {
                ClearAllImages();
            }
            // On unexpected disconnect the capture is cancelled at once. The queued ContextIdle
            // action runs later, clears the images again and asks the view to show the
            // connection-lost message.
            if (e.Status == LmCore.Session.CameraConnectionStatus.UnexpectedDiscconnect)
            {
                DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    ClearAllImages();
                    var message = CameraConnectionProcess.CreateConnectionLostMessage();
                    RaiseMessage("MK_ShowMessageOnFinderCorrectionView", message);
                }));

                CancelCapture();
            }
        }

        /// <summary>
        /// Also empties the crop rectangles through ClearMagnifiedImageArea.
        /// </summary>
        private void ClearAllImages()
        {
            UndistortDisplayImage = null;
            CorrectedDisplayImage = null;
            ClearMagnifiedImageArea();
        }

        /// <summary>
        /// Live frames are ignored while captured, so the captured frame stays as the crop source.
        /// </summary>
        private async void OnCameraManagerCameraUndistortedImageGot(object sender, LmCore.Session.CameraUndistortedImageGotEventArgs e)
        {
            if (!DispatcherHelper.UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }
            
            if (IsCaptured)
            {
                return;
            }
            UndistortDisplayImage = await DispatcherHelper.UIDispatcher.InvokeAsync(() =>
            {
                if (!IsConnectedInternal)
                {
                    return null;
                }

                return ResourceHelper.CreateBitmap(e.TargetImageBytes);
            }, DispatcherPriority.Render);
        }

        /// <summary>
        /// Shows the captured frame, enters captured state and loads the selected surface's stored
        /// corners as a clone.
        /// </summary>
        private async void OnCameraManagerCameraRawImageCaptured(object sender, LmCore.Session.CameraUndistortedImageGotEventArgs e)
        {
            if (!DispatcherHelper.UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }
            UndistortDisplayImage = await DispatcherHelper.UIDispatcher.InvokeAsync(() =>
            {
                if (!IsConnectedInternal)
                {
                    return null;
                }

                return ResourceHelper.CreateBitmap(e.TargetImageBytes);
            }, DispatcherPriority.Render);

            // Each surface check overwrites the previous one, so the last selected flag decides
            // which mapping is cloned.
            IsCaptured = true;
            MarkingAreaCorners corner = null;
            if (IsNearSurface)
            {
                corner = _finderMarkingAreaMappingSetting.NearMarkingAreaMapping.Clone();
            }
            if (IsBaseSurface)
            {
                corner = _finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.Clone();
            }
            if (IsFarSurface)
            {
                corner = _finderMarkingAreaMappingSetting.FarMarkingAreaMapping.Clone();
            }

            // Assigned to the field directly, bypassing the property setter, so no crops or events
            // happen here; crops follow when the transformed image arrives.
            _markingAreaCornerPoints = corner;
            // A warp is requested only when all four stored corners are set; otherwise the user
            // must place the missing corners first.
            if (IsAllMarkingAreaCornerPointsFilled())
            {
                RequestCorrectedImage();
            }
        }

        /// <summary>
        /// After the corrected image is shown, the corner crops are rebuilt, which records the crop
        /// rectangles used by later edits.
        /// </summary>
        private async void OnCameraManagerCameraCapturedImageTransformed(object sender, LmCore.Session.CameraCapturedImageTransformedEventArgs e)
        {
            if (!DispatcherHelper.UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }
            CorrectedDisplayImage = await DispatcherHelper.UIDispatcher.InvokeAsync(() =>
            {
                if (!IsConnectedInternal)
                {
                    return null;
                }

                return ResourceHelper.CreateBitmap(e.TrapezoidImageBytes);
            }, DispatcherPriority.Render);

            UpdateMagnifiedImages();
        }

        public ICommand CaptureImageCommand
        {
            get
            {
                return CreateRelayCommand(ref _captureImageCommand,
                    p => CaptureImage(),
                    p => CanCaptureImage());
            }
        }

        /// <summary>
        /// Requires a connected camera and no capture already held.
        /// </summary>
        private bool CanCaptureImage()
        {
            return CameraHelper.GetInstance().IsConnectedCamera && !IsCaptured;
        }

        /// <summary>
        /// Earlier captured images in the manager are cleared before a new capture is requested;
        /// the frame arrives through the raw captured event.
        /// </summary>
        private void CaptureImage()
        {
            var camera = CameraHelper.GetInstance().CameraManager;
            if (camera != null)
            {
                camera.ClearCapturedImages();
                camera.RequestCapture();
            }

            // The snapshot of the current working corners is sent immediately, before the capture
            // completes.
            RaiseMarkingAreaCornerPointsUpdated();
        }

        /// <summary>
        /// Public so the view can ask for a snapshot at any time; the event args hold a clone.
        /// </summary>
        public void RaiseMarkingAreaCornerPointsUpdated()
        {
            MarkingAreaCornerPointsUpdated?.Invoke(this, new MarkingAreaCornerPointsUpdatedEventArgs(MarkingAreaCornerPoints));
        }


        public ICommand CancelCaptureCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCaptureCommand,
                    p => CancelCapture(),
                    p => CanCancelCapture());
            }
        }

        private bool CanCancelCapture()
        {
            return IsCaptured;
        }

        /// <summary>
        /// IsCaptured is cleared first so that the final reload does not call CancelCapture again.
        /// Images and crop rectangles are cleared, the view is told to remove its markers, top-left
        /// is reselected, auto preview is turned off, and the surface's stored mapping becomes the
        /// working set again.
        /// </summary>
        private void CancelCapture()
        {
            IsCaptured = false;
            ClearAllImages();
            ClearMarkingAreaCornerPointsRequest?.Invoke(this, new ClearMarkingAreaCornerPointsEventArgs());

            IsTopLeftCorner = true;
            RaisePropertyChangedForMarkingAreaCornerPointXY();
            IsAutoPreview = false;
            UpdateCurrentCornerPointsForSelectedSurface();
        }

        /// <summary>
        /// Images are cleared synchronously on the UI dispatcher. The rectangle array is then
        /// replaced with four nulls, which disables coordinate edits until new crops are made.
        /// </summary>
        private void ClearMagnifiedImageArea()
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                TopLeftImage = null;
                TopRightImage = null;
                BottomLeftImage = null;
                BottomRightImage = null;
            });
            _magnifiedDisplayAreaPixelRect = new Int32Rect?[4];
        }

        public ICommand PreviewImageCommand
        {
            get
            {
                return CreateRelayCommand(ref _previewImageCommand,
                    p => PreviewImage(),
                    p => CanPreviewImage());
            }
        }

        /// <summary>
        /// Manual preview is disabled while auto preview is on.
        /// </summary>
        private bool CanPreviewImage()
        {
            return CanCreatePreviewImage() && !IsAutoPreview;
        }

        private bool CanCreatePreviewImage()
        {
            return IsCaptured && IsAllMarkingAreaCornerPointsFilled();
        }

        /// <summary>
        /// True only when IsCornerPointSet accepts all four working corners.
        /// </summary>
        private bool IsAllMarkingAreaCornerPointsFilled()
        {
            bool result = MarkingAreaCorners.IsCornerPointSet(MarkingAreaCornerPoints.TopLeft) &&
                MarkingAreaCorners.IsCornerPointSet(MarkingAreaCornerPoints.TopRight) &&
                MarkingAreaCorners.IsCornerPointSet(MarkingAreaCornerPoints.BottomLeft) &&
                MarkingAreaCorners.IsCornerPointSet(MarkingAreaCornerPoints.BottomRight);

            return result;
        }

        /// <summary>
        /// Copies a clone of the working corners into the selected surface's slot, then requests a
        /// warp. After a capture, this copy is the only way edits reach the setting that Apply
        /// saves.
        /// </summary>
        private void PreviewImage()
        {
            if (IsNearSurface)
            {
                _finderMarkingAreaMappingSetting.NearMarkingAreaMapping = MarkingAreaCornerPoints.Clone();
            }
            if (IsBaseSurface)
            {
                _finderMarkingAreaMappingSetting.BaseMarkingAreaMapping = MarkingAreaCornerPoints.Clone();
            }
            if (IsFarSurface)
            {
                _finderMarkingAreaMappingSetting.FarMarkingAreaMapping = MarkingAreaCornerPoints.Clone();
            }

            RequestCorrectedImage();
        }

        /// <summary>
        /// Sends cloned points in the order TL, TR, BL, BR; the corrected image returns through the
        /// transformed-image event.
        /// </summary>
        private void RequestCorrectedImage()
        {
            var cornerClone = MarkingAreaCornerPoints.Clone();
            Point[] points = new Point[]
            {
                    cornerClone.TopLeft,
                    cornerClone.TopRight,
                    cornerClone.BottomLeft,
                    cornerClone.BottomRight
            };

            CameraHelper.GetInstance().CameraManager?.RequestWarpTransform(points);
        }

        public ICommand ApplyMarkingAreaMappingSettingCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyMarkingAreaMappingSettingCommand,
                    p => ApplyMarkingAreaMappingSetting(),
                    p => CanApplyMarkingAreaMappingSetting());
            }
        }

        /// <summary>
        /// Requires a capture and the apply command's own CanExecute, with a parameter that wraps
        /// the whole three-surface setting.
        /// </summary>
        private bool CanApplyMarkingAreaMappingSetting()
        {
            var applyCommand = MarkerOperationCommands.GetInstance().GetCommand<ApplyFinderMarkingAreaMappingSettingCommand>();
            var param = CreateApplyFinderMarkingAreaMappingSettingParam();
            return IsCaptured && ((System.Windows.Input.ICommand)applyCommand).CanExecute(param);
        }

        /// <summary>
        /// CanExecute is checked again so a direct call cannot skip it. After the command runs, the
        /// points are packed back into the system reserve dictionary and the refresh callback runs.
        /// </summary>
        private void ApplyMarkingAreaMappingSetting()
        {
            var param = CreateApplyFinderMarkingAreaMappingSettingParam();
            if (!CanApplyMarkingAreaMappingSetting())
            {
                return;
            }

            var applyCommand = MarkerOperationCommands.GetInstance().GetCommand<ApplyFinderMarkingAreaMappingSettingCommand>();
            ((System.Windows.Input.ICommand)applyCommand).Execute(param);
            UpdateSystemReserveSetting();
            _refreshEnvContents?.Invoke();
        }

        /// <summary>
        /// Mirror of ReadMarkingAreaMappingSetting; writes nothing when the system reserve setting
        /// is missing.
        /// </summary>
        private void UpdateSystemReserveSetting()
        {
            var sysReserve = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;
            if (sysReserve != null)
            {
                // ConvertMappingPointToInt throws for coordinates outside 0 to 32767, which stops
                // the remaining writes.
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_near_0)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.NearMarkingAreaMapping.TopLeft);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_near_1)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.NearMarkingAreaMapping.TopRight);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_near_2)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.NearMarkingAreaMapping.BottomLeft);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_near_3)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.NearMarkingAreaMapping.BottomRight);

                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_base_0)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.TopLeft);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_base_1)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.TopRight);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_base_2)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.BottomLeft);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_base_3)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.BaseMarkingAreaMapping.BottomRight);

                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_far_0)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.FarMarkingAreaMapping.TopLeft);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_far_1)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.FarMarkingAreaMapping.TopRight);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_far_2)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.FarMarkingAreaMapping.BottomLeft);
                sysReserve.Dict[Enum.GetName(typeof(VeltaLor.ConfigAddr), VeltaLor.ConfigAddr.finder_area_config_far_3)] = ConvertMappingPointToInt(_finderMarkingAreaMappingSetting.FarMarkingAreaMapping.BottomRight);
            }
        }


        /// <summary>
        /// Wraps the setting object itself, so the command sees the latest values copied in by
        /// PreviewImage.
        /// </summary>
        private ApplyFinderMarkingAreaMappingSettingParam CreateApplyFinderMarkingAreaMappingSettingParam()
        {
            var setting = _finderMarkingAreaMappingSetting;
            return new ApplyFinderMarkingAreaMappingSettingParam(setting);
        }

        /// <summary>
        /// Packs Y into the low 16 bits and X into the high 16 bits. For example, (100.9, 50.2)
        /// truncates to 100 and 50, giving bytes 50,0,100,0 and the value 6553650.
        /// </summary>
        private int ConvertMappingPointToInt(Point point)
        {
            int pointX = (int)point.X;
            int pointY = (int)point.Y;
            // Each coordinate must fit in 16 non-negative bits so the two halves cannot overlap.
            // The int cast truncates toward zero, so -0.5 becomes 0 and passes.
            if (!((pointX <= Int16.MaxValue && pointX >= 0) && (pointY <= Int16.MaxValue && pointY >= 0)))
            {
                throw new ArgumentException("ConvertMappingPointToUint");
            }

            var sourceX = BitConverter.GetBytes(pointX);
            var sourceY = BitConverter.GetBytes(pointY);
            var destBytes = new byte[] { sourceY[0], sourceY[1], sourceX[0], sourceX[1] };

            return BitConverter.ToInt32(destBytes, 0);
        }

        /// <summary>
        /// Up subtracts 1 from Y, since image Y grows downward.
        /// </summary>
        public ICommand MoveUpMarkingAreaCornerPointCommand
        {
            get
            {
                return CreateRelayCommand(ref _moveUpMarkingAreaCornerPointCommand,
                    p => MoveMarkingAreaCornerPoint(0, -1),
                    p => CanMoveMarkingAreaCornerPoint());
            }
        }
        public ICommand MoveDownMarkingAreaCornerPointCommand
        {
            get
            {
                return CreateRelayCommand(ref _moveDownMarkingAreaCornerPointCommand,
                    p => MoveMarkingAreaCornerPoint(0, 1),
                    p => CanMoveMarkingAreaCornerPoint());
            }
        }
        public ICommand MoveLeftMarkingAreaCornerPointCommand
        {
            get
            {
                return CreateRelayCommand(ref _moveLeftMarkingAreaCornerPointCommand,
                    p => MoveMarkingAreaCornerPoint(-1, 0),
                    p => CanMoveMarkingAreaCornerPoint());
            }
        }
        public ICommand MoveRightMarkingAreaCornerPointCommand
        {
            get
            {
                return CreateRelayCommand(ref _moveRightMarkingAreaCornerPointCommand,
                    p => MoveMarkingAreaCornerPoint(1, 0),
                    p => CanMoveMarkingAreaCornerPoint());
            }
        }

        /// <summary>
        /// The arrow commands are enabled only when the current corner has a set point.
        /// </summary>
        private bool CanMoveMarkingAreaCornerPoint()
        {
            Point cornerPoint = MarkingAreaCornerPoints.GetMarkingAreaCorner(_currentCorner);
            return MarkingAreaCorners.IsCornerPointSet(cornerPoint);
        }

        /// <summary>
        /// Moves the current corner by one pixel. The move is dropped, not clamped, when it would
        /// leave the inclusive crop rectangle; with a crop X of 130 and a width of 60, Right at X
        /// 190 does nothing.
        /// </summary>
        private void MoveMarkingAreaCornerPoint(int moveX, int moveY)
        {
            Int32Rect? rect = _magnifiedDisplayAreaPixelRect[_currentCorner];
            if (rect.HasValue)
            {
                Point cornerPointOld = MarkingAreaCornerPoints.GetMarkingAreaCorner(_currentCorner);
                var newX = cornerPointOld.X + moveX;
                var newY = cornerPointOld.Y + moveY;
                
                int cornerRectOriginX = rect.Value.X;
                int cornerRectOriginY = rect.Value.Y;
                int cornerRectLimitX = rect.Value.X + rect.Value.Width;
                int cornerRectLimitY = rect.Value.Y + rect.Value.Height;

                if (newX >= cornerRectOriginX && newX <= cornerRectLimitX && newY >= cornerRectOriginY && newY <= cornerRectLimitY)
                {
                    Point cornerPointNew = new Point(cornerPointOld.X + moveX, cornerPointOld.Y + moveY);
                    MarkingAreaCornerPoints.SetMarkingAreaCorner(_currentCorner, cornerPointNew);
                    SetLatestTrapezoidSourcePoints();

                    // After a move, the XY bindings, the view marker and the preview are all
                    // refreshed.
                    RaisePropertyChangedForMarkingAreaCornerPointXY();
                    RaiseCurrentMarkingAreaCornerPointChanged(_currentCorner, cornerPointNew);
                    UpdatePreview();
                }

            }
        }

        /// <summary>
        /// The view receives crop-relative coordinates; nothing is raised when the conversion
        /// fails.
        /// </summary>
        private void RaiseCurrentMarkingAreaCornerPointChanged(int corner, Point newPoint)
        {
            Point? relativePoint = ConvertToRelativePixelPoint(corner, newPoint);
            if (relativePoint.HasValue)
            {
                var e2 = new MarkingAreaCornerPointChangedEventArgs(corner, relativePoint.Value);
                MarkingAreaCornerPointChanged?.Invoke(this, e2);
            }
        }

        private void RaisePropertyChangedForMarkingAreaCornerPointXY()
        {
            RaisePropertyChanged("TopLeftX");
            RaisePropertyChanged("TopLeftY");
            RaisePropertyChanged("TopRightX");
            RaisePropertyChanged("TopRightY");
            RaisePropertyChanged("BottomLeftX");
            RaisePropertyChanged("BottomLeftY");
            RaisePropertyChanged("BottomRightX");
            RaisePropertyChanged("BottomRightY");
        }

        /// <summary>
        /// Needs working corners, an undistorted BitmapSource and a set corner. The crop rectangle
        /// comes from CameraImageUtility.CreateCroppingRect, using the corner position, a size of
        /// 60 and the frame's pixel size, and is recorded before cropping. Otherwise null is
        /// returned and any earlier rectangle is kept.
        /// </summary>
        private CroppedBitmap GetCroppedBitmapImage(int corner)
        {
            if (_markingAreaCornerPoints != null)
            {
                if (UndistortDisplayImage is BitmapSource resourceImage)
                {
                    Point cornerPoint = _markingAreaCornerPoints.GetMarkingAreaCorner(corner);
                    if (MarkingAreaCorners.IsCornerPointSet(cornerPoint))
                    {
                        int wholeImageWidth = resourceImage.PixelWidth;
                        int wholeImageHeight = resourceImage.PixelHeight;
                        var rect = CameraImageUtility.CreateCroppingRect(
                            (int)cornerPoint.X, (int)cornerPoint.Y, CROPPED_IMAGE_PIXEL_SIZE,
                            wholeImageWidth, wholeImageHeight);
                        _magnifiedDisplayAreaPixelRect[corner] = rect;
                        var croppedBitmap = new CroppedBitmap(resourceImage, rect);
                        // Freezing makes the crop read-only, so WPF can share it across threads.
                        croppedBitmap.Freeze();
                        return croppedBitmap;
                    }
                }
            }

            return null;
        }
        

        /// <summary>
        /// Draws a gray square of drawingImageSize and overlays the camera corner crop when one is
        /// made. Returns null when image is not a BitmapSource, including null.
        /// </summary>
        private ImageSource GetMagnifiedImageForChecking(FinderMarkingAreaMappingSetting.MarkingAreaCorner corner, double drawingImageSize, double cameraImageSizeRate, ImageSource image)
        {
            if (image is BitmapSource)
            {
                DrawingGroup drawingGroup = new DrawingGroup();

                var baseRectImage = GenerateBaseRectDrawing(drawingImageSize);
                drawingGroup.Children.Add(baseRectImage);

                ImageSource croppedImage = GetCornerImageForChecking(corner, drawingImageSize, cameraImageSizeRate, image);
                if (croppedImage != null)
                {
                    ImageDrawing cameraImage = GenerateCameraImageDrawing(corner, drawingImageSize, cameraImageSizeRate, croppedImage);
                    drawingGroup.Children.Add(cameraImage);
                }

                var drawingImage = new DrawingImage(drawingGroup);
                drawingImage.Freeze();
                return drawingImage;
            }
            return null;
        }
        /// <summary>
        /// Gray background square whose pen has zero thickness, so it has no visible outline.
        /// </summary>
        private GeometryDrawing GenerateBaseRectDrawing(double drawingImageSize)
        {
            SolidColorBrush fillColor = Brushes.LightSlateGray;
            Rect rect = new Rect(0, 0, drawingImageSize, drawingImageSize);
            var geometry = new RectangleGeometry(rect);
            var drawing = new GeometryDrawing(fillColor, new Pen(Brushes.Black, 0), geometry);

            return drawing;
        }

        /// <summary>
        /// Cuts a square of drawingImageSize * rate from the chosen camera corner, using an offset
        /// computed from the image width. For example, width 320 and size 120 give 200, so
        /// top-right starts at (200, 0).
        /// </summary>
        private ImageSource GetCornerImageForChecking(FinderMarkingAreaMappingSetting.MarkingAreaCorner corner, double drawingImageSize, double cameraImageSizeRate, ImageSource image)
        {
            if (image is BitmapSource bitmapSource)
            {
                double bitmapSourceWidth = bitmapSource.Width;
                int cameraSize = (int)(drawingImageSize * cameraImageSizeRate);
                int left = 0;
                int top = 0;
                int maxCorner = (int)(bitmapSourceWidth - cameraSize);

                switch (corner)
                {
                    case FinderMarkingAreaMappingSetting.MarkingAreaCorner.TopLeft:
                        left = 0;
                        top = 0;
                        break;
                    case FinderMarkingAreaMappingSetting.MarkingAreaCorner.TopRight:
                        left = maxCorner;
                        top = 0;
                        break;
                    case FinderMarkingAreaMappingSetting.MarkingAreaCorner.BottomLeft:
                        left = 0;
                        top = maxCorner;
                        break;
                    case FinderMarkingAreaMappingSetting.MarkingAreaCorner.BottomRight:
                        left = maxCorner;
                        top = maxCorner;
                        break;
                }

                // Arguments are passed top first, then left.
                return GetCroppedCornerImage(top, left, cameraSize, bitmapSource);
            }
            return null;
        }

        /// <summary>
        /// Int32Rect takes x (left) before y (top).
        /// </summary>
        private CroppedBitmap GetCroppedCornerImage(int top, int left, int size, ImageSource image)
        {
            if (image is BitmapSource bitmapSource)
            {
                return new CroppedBitmap(bitmapSource, new Int32Rect(left, top, size, size));
            }
            return null;
        }

        /// <summary>
        /// Tile 150 and rate 0.8 give a 120-unit image and a 30-unit margin. Item1 of the position
        /// is top and Item2 is left.
        /// </summary>
        private ImageDrawing GenerateCameraImageDrawing(FinderMarkingAreaMappingSetting.MarkingAreaCorner corner, double drawingImageSize, double cameraImageSizeRate, ImageSource croppedImage)
        {
            double imageSize = drawingImageSize * cameraImageSizeRate;
            double marginSize = drawingImageSize * (1d - cameraImageSizeRate);
            var pos = GetCameraImageLayoutPosition(corner, marginSize);

            var imageArea = new Rect(pos.Item2, pos.Item1, imageSize, imageSize);
            return new ImageDrawing(croppedImage, imageArea);
        }

        /// <summary>
        /// Places the camera corner against the tile's inner side, leaving the gray margin along
        /// its outer edges; for example, top-left is drawn at (30, 30).
        /// </summary>
        private Tuple<double, double> GetCameraImageLayoutPosition(FinderMarkingAreaMappingSetting.MarkingAreaCorner corner, double marginSize)
        {
            switch (corner)
            {
                case FinderMarkingAreaMappingSetting.MarkingAreaCorner.TopLeft:
                    return new Tuple<double, double>(marginSize, marginSize);
                case FinderMarkingAreaMappingSetting.MarkingAreaCorner.TopRight:
                    return new Tuple<double, double>(marginSize, 0);
                case FinderMarkingAreaMappingSetting.MarkingAreaCorner.BottomLeft:
                    return new Tuple<double, double>(0, marginSize);
                case FinderMarkingAreaMappingSetting.MarkingAreaCorner.BottomRight:
                    return new Tuple<double, double>(0, 0);
                default:
                    return new Tuple<double, double>(0, 0);
            }

        }
        /// <summary>
        /// Carries a corner index from 0 to 3 and its position relative to that corner's crop.
        /// </summary>
        public class MarkingAreaCornerPointChangedEventArgs : EventArgs
        {
            public MarkingAreaCornerPointChangedEventArgs(int targetCornerPoint, Point newPoint)
            {
                TargetCornerPoint = targetCornerPoint;
                NewPoint = newPoint;
            }

            public int TargetCornerPoint { get; private set; }
            public Point NewPoint { get; private set; }
        }

        public class ClearMarkingAreaCornerPointsEventArgs : EventArgs
        {
            public ClearMarkingAreaCornerPointsEventArgs()
            {
            }
        }

        /// <summary>
        /// Stores a clone, so subscribers get a snapshot that later edits cannot change; null stays
        /// null.
        /// </summary>
        public class MarkingAreaCornerPointsUpdatedEventArgs : EventArgs
        {
            public MarkingAreaCornerPointsUpdatedEventArgs(MarkingAreaCorners corners)
            {

                MarkingAreaCorners = corners?.Clone();
            }

            public MarkingAreaCorners MarkingAreaCorners { get; private set; }
        }

        public delegate void MarkingAreaCornerPointChangedEventHandler(object sender, MarkingAreaCornerPointChangedEventArgs e);
        
        public delegate void ClearMarkingAreaCornerPointsEventHandler(object sender, ClearMarkingAreaCornerPointsEventArgs e);
        public delegate void MarkingAreaCornerPointsUpdatedEventHandler(object sender, MarkingAreaCornerPointsUpdatedEventArgs e);
    }
}
