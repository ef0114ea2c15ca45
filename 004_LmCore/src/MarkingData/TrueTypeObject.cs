/*
 * Holds the editable parameters of a TrueType text marking object and exposes each one as a
 * property-grid property that raises a change notification when set. The constructor takes its
 * initial sizes from the current machine parameters, found through the service locator, so that
 * service must be registered before an instance is built. Editing state and whether the object's
 * data resource exists in its parent RootFile decide CanEditParam. They also decide the E2091
 * error set when the "Vector" property is validated. A Data-type resource update stores the
 * resource's inner file path when that file exists. IsInstalledFont checks the chosen family
 * against the fonts installed on the system.
 */
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Drawing.Text;
using System.IO;
using System.Runtime.Serialization;


namespace LmCore.MarkingData
{
    /// <summary>
    /// TTF文字オブジェクトを表す基本クラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TrueTypeObjectConverter))]
    [LocalizedDisplayName("ObjTypeTrueTypeName")]
    [CompatibilitySupport]
    public class TrueTypeObject : ResourcedObjectBase, IFunctionTextHandler, IResourceEdit
    {
        #region Configuration Values

        /// <summary>
        /// Range limits used by the ShiftableRange attributes below, given as scaled integers. The
        /// properties carry FixedPoint(3), so for example BaseAngleMax 180000 is handled as
        /// 180.000.
        /// </summary>
        private const int TextCenterXMin = -999999;
        private const int TextCenterXMax = 999999;
        private const int TextCenterYMin = -999999;
        private const int TextCenterYMax = 999999;
        private const int BaseAngleMin = -180000;
        private const int BaseAngleMax = 180000;
        private const int HatchingPitchMin = 10;
        private const int HatchingPitchMax = 10000;
        private const int HatchingMarginMin = -10000;
        private const int HatchingMarginMax = 10000;

        #endregion

        /// <summary>
        ///  Property parameters
        /// </summary>
        private string fontFamilyName;
        /// <summary>
        /// Backing fields for the text and layout properties, all set in the constructor. The
        /// setters below store values without comparing them to the old value. Range limits are
        /// declared only in attributes, so code that writes these fields or properties directly
        /// gets no range check.
        /// </summary>
        private int charHeight;
        private int charWidth;
        private int charInterval;
        private int textWidth;
        private int lineInterval;
        private int radius;
        private int charIntervalAngle;
        private int arcOpenAngle;
        private int hatchingPitch;
        private int hatchingMargin;
        private TrueTypeShape shape;
        private TrueTypeHOrigin hOrigin;
        private TrueTypeVOrigin vOrigin;
        private TrueTypeLayout layout;
        private bool isKerningEnabled;
        private bool isBold;
        private bool isItalic;
        private bool isHatched;
        private bool isWithoutOutline;
        private TrueTypeHatchingDirection hatchingDirection;

        /// <summary>
        /// Not serialized, so a deserialized instance starts with false here whatever the saved
        /// object held.
        /// </summary>
        [NonSerialized]
        private bool isGenerateError;

        /// <summary>
        /// A plain flag with no change notification, set and read by code outside this class.
        /// </summary>
        [Browsable(false)]
        public bool IsGenerateError
        {
            get => isGenerateError;
            set => isGenerateError = value;
        }

        #region Editing status

        /// <summary>
        /// Hidden from the grid. RefreshProperties.All makes a property grid re-query every
        /// property when this one changes.
        /// </summary>
        [Browsable(false)]
        [ForceRefresh]
        [RefreshProperties(RefreshProperties.All)]
        public bool CanEditParam
        {
            get
            {
                // The resource check runs only when the object sits under a RootFile. A detached
                // object skips it and depends only on the editing flag.
                var rootFile = this.GetParent<RootFile>();
                if (rootFile != null)
                {
                    var resource = rootFile.GetResource(this.DataResourceKey);
                    // A RootFile that does not hold the resource for DataResourceKey blocks
                    // parameter editing, whatever the editing flag says.
                    if(resource == null)
                        return false;
                }
                // Editing the parameters is allowed only while the object is not in editing
                // status.
                return !this.isEditing;
            }
        }

        /// <summary>
		/// edit status
		/// </summary>
		[OptionalField]
        private bool isEditing;

        /// <summary>
        /// PropertyOrder(3) is the same position as DisplayOrder.IsEditing, which is the fourth
        /// enum member. This keeps it right after BaseAngle in the grid.
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder(3)]
        [LocalizedDisplayName("RES_TrueTypeIsEditingName")]
        [MergableProperty(false)]
        public bool IsEditing
        {
            get => isEditing;
            set
            {
                // CanEditParam is computed from this flag, so its notification is raised too.
                // Without it, bound views would keep showing the old editability.
                isEditing = value;
                this.RaisePropertyChanged("IsEditing");
                this.RaisePropertyChanged("CanEditParam");
            }
        }

        #endregion

        /// <summary>
        /// Starts as true for a new instance. The field is marked NonSerialized, so runtime
        /// deserialization leaves it false because field initializers are not run.
        /// </summary>
        [NonSerialized]
        private bool resouceUpdated = true;

        [Browsable(false)]
        public bool ResourceUpdated
        {
            get => this.resouceUpdated;
            // Raises ResourceUpdated on every set, even when the value does not change.
            set
            {
                this.resouceUpdated = value;
                this.RaisePropertyChanged("ResourceUpdated");
			
            }
        }

        /// <summary>
        /// Runtime-only flag with no notification, unlike ResourceUpdated. It is false after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        private bool isChangedByOtherObject;

        [Browsable(false)]
        public bool IsChangedByOtherObject
        {
            get => this.isChangedByOtherObject;
            set => this.isChangedByOtherObject = value;
        }

        /// <summary>
        /// Text to display.
        /// </summary>
        private string text = string.Empty;

        /// <summary>
        /// Written by UpdateResource and by the VECFilePath setter. It is NonSerialized, so it is
        /// not saved with the object.
        /// </summary>
        [NonSerialized]
        private string vecFilePath = string.Empty;

        /// <summary>
        /// Passes TRUETYPE and an empty string to the base class. Every parameter below gets a
        /// starting value here.
        /// </summary>
        public TrueTypeObject() : base(MarkingObjectType.TRUETYPE, string.Empty)
        {
            // Needs an ISharedEditingContextProvider from the service locator. Character height,
            // width, text width and line interval follow the active machine's initial values.
            MachineParameters machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            int lineWidthDefault = machineParameters.LineWidthDefault;
            this.Name = string.Empty;
            this.fontFamilyName = "Arial";
            // Font family is fixed to "Arial" above. Height, width, text width and line interval
            // come from the machine parameters read above.
            this.charHeight = machineParameters.TextCharHeightInitial;
            this.charWidth = machineParameters.TextCharWidthInitial;
            this.charInterval = 0;
            this.textWidth = machineParameters.TextWidthInitial;
            this.lineInterval = machineParameters.TextLineIntervalInitial;
            // The radius comes from the constants defaults, not from the machine parameters.
            this.radius = LmData.Properties.Constants.Default.TextRadiusInit;
            this.charIntervalAngle = 0;
            // 90000 is read with three implied decimals like the other angle fields, that is
            // 90.000.
            this.arcOpenAngle = 90000;
            // Integer division truncates. A LineWidthDefault of 25 gives a hatching pitch of 12.
            this.hatchingPitch = lineWidthDefault / 2;
            this.hatchingMargin = 0;
            this.shape = TrueTypeShape.StraightHorizontal;
            this.hOrigin = TrueTypeHOrigin.Left;
            this.vOrigin = TrueTypeVOrigin.FirstLine;
            this.layout = TrueTypeLayout.Proportional;
            // Kerning starts on. Bold, italic, hatching and outline removal all start off.
            this.isKerningEnabled = true;
            this.isBold = false;
            this.isItalic = false;
            this.isHatched = false;
            this.isWithoutOutline = false;
            this.hatchingDirection = TrueTypeHatchingDirection.LeftToRight;
        }

        #region DisplayOrder

        /// <summary>
        /// 座標表示順定義
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// The position of each member sets its PropertyOrder index, starting at 0. Inserting
            /// or reordering members moves every later property in the grid.
            /// </summary>
            TextCenterX,
            TextCenterY,
            BaseAngle,
            IsEditing,
            DataResourceKey,
            Text,
            FontFamilyName,
            IsBold,
            IsItalic,
            Shape,
            HOrigin,
            VOrigin,
            Layout,
            IsKerningEnabled,
            CharHeight,
            CharWidth,
            CharInterval,
            TextWidth,
            LineInterval,
            Radius,
            CharIntervalAngle,
            TextOpenAngle,
            IsHatched,
            IsWithoutOutline,
            HatchingDirection,
            HatchingPitch,
            HatchingMargin
        }

        #endregion

        #region Public Property

        /// <summary>
        /// リソースキー
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.DataResourceKey)]
        [LocalizedDisplayName("FilterType_TrueTypeFileName")]
        public override string DataResourceKey
        {
            // Passes straight through to the base class. The override exists only to attach grid
            // attributes, which show the key read-only under the text settings category.
            get => base.DataResourceKey;
            set => base.DataResourceKey = value;
        }


        /// <summary>
        /// TrueTypeオブジェクトの場合はフォントの定義がないので0固定
        /// </summary>
        [Browsable(false)]
        public override int Font
        {
            // Always reports 0 and ignores any value assigned.
            get => 0;
            set
            { }
        }

        /// <summary>
        /// ベクターファイルのフルパスを返す
        /// </summary>
        [Browsable(false)]
        public string VECFilePath
        {
            // The getter builds the path each time from the logo directory and the resource key.
            // Neither the stored vecFilePath field nor UpdateResource changes what it returns.
            get => SystemDirectory.PrepareLogoDirectory() + DataResourceKey;

            set
            {
                // Stores the value and raises VECFilePath. The getter above still computes its own
                // path.
                this.vecFilePath = value;
                this.RaisePropertyChanged("VECFilePath");
            }
        }


        /// <summary>
        /// 文字列の中心位置(X軸)
        /// </summary>
        [LocalizedCategoryName("LayoutCat")]
        [PropertyOrder((int)DisplayOrder.TextCenterX)]
        [LocalizedDisplayName("TextCenterXPosName")]
        [LocalizedDescription(GeneralApplicationConstant.orgSetPosXPosYRange)]
        [ShiftableRange(
                TextCenterXMin,
                TextCenterXMax,
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [TrackerUpdateTarget(true)]
        public int TextCenterX
        {
            // Another name for the base PositionX, so changing either one changes the other. The
            // TrackerUpdateTarget attribute also marks it for tracker updates.
            get => PositionX;
            set
            {
                PositionX = value;
                this.RaisePropertyChanged("TextCenterX");
            }
        }


        /// <summary>
        /// 文字列の中心位置(Y軸)
        /// </summary>
        [LocalizedCategoryName("LayoutCat")]
        [PropertyOrder((int)DisplayOrder.TextCenterY)]
        [LocalizedDisplayName("TextCenterYPosName")]
        [LocalizedDescription(GeneralApplicationConstant.orgSetPosXPosYRange)]
        [ShiftableRange(
                TextCenterYMin,
                TextCenterYMax,
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [TrackerUpdateTarget(true)]
        public int TextCenterY
        {
            // Another name for the base PositionY, kept in the same units as TextCenterX.
            get => PositionY;
            set
            {
                PositionY = value;
                this.RaisePropertyChanged("TextCenterY");
            }
        }


        /// <summary>
        /// 文字列の角度
        /// </summary>
        [LocalizedCategoryName("LayoutCat")]
        [PropertyOrder((int)DisplayOrder.BaseAngle)]
        [LocalizedDisplayName("TextBaseAngleName")]
        [LocalizedDescription(GeneralApplicationConstant.charAngleRange)]
        [ShiftableRange(
                BaseAngleMin,
                BaseAngleMax,
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        public int BaseAngle
        {
            // Reads the base Angle directly.
            get => Angle;
            set
            {
                // The value goes through GeometryHelper.NormalizeMdegAngle before it is stored. A
                // value read back can therefore differ from the one written.
                Angle = GeometryHelper.NormalizeMdegAngle(value);
                this.RaisePropertyChanged("BaseAngle");
            }
        }


        /// <summary>
        /// 表示文字
        /// </summary>
        [MergableProperty(false)]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Text)]
        [LocalizedDisplayName("MarkCharName")]
        [StringLengthEx("DecodeFuncCharMaxV1")]
        [TypeConverter(typeof(FunctionTextConverter))]
        [LimitableProperty]
        public string Data
        {
            // Returns the marking text held in the text field, which starts as an empty string.
            // StringLengthEx limits its length using the DecodeFuncCharMaxV1 setting.
            get => this.text;
            set
            {
                this.text = value;
                this.RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// 文字高さ
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharHeight)]
        [LocalizedDisplayName("TextCharHeightName")]
        [MachineSpecificRange(
                "TextCharHeightMin",
                "TextCharHeightMax",
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        [TrackerUpdateTarget(true)]
        public int CharHeight
        {
            // Range limits come from machine-specific settings named in the attribute, not from
            // this class's constants.
            get => this.charHeight;
            set
            {
                this.charHeight = value;
                this.RaisePropertyChanged("CharHeight");
            }
        }

        /// <summary>
        /// 文字幅
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharWidth)]
        [LocalizedDisplayName("TextCharWidthName")]
        [MachineSpecificRange(
                "TextCharWidthMin",
                "TextCharWidthMax",
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        [TrackerUpdateTarget(true)]
        public int CharWidth
        {
            // Uses the machine-specific TextCharWidthMin and TextCharWidthMax limits, checked by
            // the attribute rather than the setter.
            get => this.charWidth;
            set
            {
                this.charWidth = value;
                this.RaisePropertyChanged("CharWidth");
            }
        }

        /// <summary>
        /// 文字間隔
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharInterval)]
        [LocalizedDisplayName("TextCharIntName")]
        [MachineSpecificRange(
                "TextCharIntervalMin",
                "TextCharIntervalMax",
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        [TrackerUpdateTarget(true)]
        public int CharInterval
        {
            // Starts at 0 from the constructor, unlike height and width.
            get => this.charInterval;
            set
            {
                this.charInterval = value;
                this.RaisePropertyChanged("CharInterval");
            }
        }

        /// <summary>
        /// 文字列の横幅
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.TextWidth)]
        [LocalizedDisplayName("TextStrWidthName")]
        [MachineSpecificRange(
                "TextCharIntervalMin",
                "TextCharIntervalMax",
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        [TrackerUpdateTarget(true)]
        public int TextWidth
        {
            // Its MachineSpecificRange attribute names the TextCharInterval limits.
            get => this.textWidth;
            set
            {
                this.textWidth = value;
                this.RaisePropertyChanged("TextWidth");
            }
        }

        /// <summary>
        /// 行間隔
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
		[PropertyOrder((int)DisplayOrder.LineInterval)]
        [LocalizedDisplayName("TextLineIntName")]
        [MachineSpecificRange(
                "TextLineIntervalMin",
                "TextLineIntervalMax",
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        [TrackerUpdateTarget(true)]
        public int LineInterval
        {
            // Starts from TextLineIntervalInitial in the machine parameters.
            get => this.lineInterval;
            set
            {
                this.lineInterval = value;
                this.RaisePropertyChanged("LineInterval");
            }
        }

        /// <summary>
        /// 文字列の半径
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Radius)]
        [LocalizedDisplayName("TextRadiusName")]
        [ShiftableRange("TextRadiusMin", "TextRadiusMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        public int Radius
        {
            // Limits come from the TextRadiusMin and TextRadiusMax settings named in
            // ShiftableRange. No error resource is given here, unlike the position properties.
            get => this.radius;
            set
            {
                this.radius = value;
                this.RaisePropertyChanged("Radius");
            }
        }

        /// <summary>
        /// 文字間角度
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharIntervalAngle)]
        [LocalizedDisplayName("TextCharIntAngleName")]
        [ShiftableRange("CharIntervalAngleMin", "CharIntervalAngleMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        public int CharIntervalAngle
        {
            get => this.charIntervalAngle;
            set
            {
                // Normalized the same way as BaseAngle before it is stored.
                this.charIntervalAngle = GeometryHelper.NormalizeMdegAngle(value);
                this.RaisePropertyChanged("CharIntervalAngle");
            }
        }

        /// <summary>
        /// 円弧角度
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.TextOpenAngle)]
        [LocalizedDisplayName("TextStrOpenAngleName")]
        [ShiftableRange("TextOpenAngleMin", "TextOpenAngleMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        public int ArcOpenAngle
        {
            // Stored as given. Its range comes only from the TextOpenAngle settings named in
            // ShiftableRange.
            get => this.arcOpenAngle;
            set
            {
                this.arcOpenAngle = value;
                this.RaisePropertyChanged("ArcOpenAngle");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Shape)]
        [LocalizedDisplayName("TextTypeName")]
        [LimitableProperty]
        public TrueTypeShape Shape
        {
            // Marked RefreshProperties.All, so changing the shape makes a property grid reload
            // every property.
            get => this.shape;
            set
            {
                this.shape = value;
                this.RaisePropertyChanged("Shape");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Layout)]
        [LocalizedDisplayName("TextLayoutTypeName")]
        [LimitableProperty]
        public TrueTypeLayout Layout
        {
            // Also marked RefreshProperties.All, like Shape.
            get => this.layout;
            set
            {
                this.layout = value;
                this.RaisePropertyChanged("Layout");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.HOrigin)]
        [LocalizedDisplayName("TextOriginName")]
        [LimitableProperty]
        public TrueTypeHOrigin HOrigin
        {
            // Horizontal origin, Left by default.
            get => this.hOrigin;
            set
            {
                this.hOrigin = value;
                this.RaisePropertyChanged("HOrigin");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.VOrigin)]
        [LocalizedDisplayName("TextVertOriginName")]
        [LimitableProperty]
        public TrueTypeVOrigin VOrigin
        {
            // Vertical origin, FirstLine by default.
            get => this.vOrigin;
            set
            {
                this.vOrigin = value;
                this.RaisePropertyChanged("VOrigin");
            }
        }

        /// <summary>
        /// フォント名
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.FontFamilyName)]
        [LocalizedDisplayName("TrueTypeFontFamilyName")]
        [TypeConverter(typeof(FontFamilyNameConverter))]
        [LimitableProperty]
        public string FontFamilyName
        {
            // Stored as given. IsInstalledFont checks this name against the installed families.
            get => this.fontFamilyName;
            set
            {
                this.fontFamilyName = value;
                this.RaisePropertyChanged("FontFamilyName");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.IsBold)]
        [LocalizedDisplayName("TrueTypeIsBoldName")]
        [LimitableProperty]
        public bool IsBold
        {
            // Bold flag, shown in the grid right after FontFamilyName.
            get => this.isBold;
            set
            {
                this.isBold = value;
                this.RaisePropertyChanged("IsBold");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.IsItalic)]
        [LocalizedDisplayName("TrueTypeIsItalicName")]
        [LimitableProperty]
        public bool IsItalic
        {
            // Italic flag, shown right after IsBold.
            get => this.isItalic;
            set
            {
                this.isItalic = value;
                this.RaisePropertyChanged("IsItalic");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.IsKerningEnabled)]
        [LocalizedDisplayName("TrueTypeIsKerningEnabledName")]
        [LimitableProperty]
        public bool IsKerningEnabled
        {
            // Starts true from the constructor.
            get => this.isKerningEnabled;
            set
            {
                this.isKerningEnabled = value;
                this.RaisePropertyChanged("IsKerningEnabled");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.IsHatched)]
        [LocalizedDisplayName("TrueTypeIsHatchedName")]
        [LimitableProperty]
        public bool IsHatched
        {
            // Changing hatching refreshes the whole grid, like Shape and Layout.
            get => this.isHatched;
            set
            {
                this.isHatched = value;
                this.RaisePropertyChanged("IsHatched");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.IsWithoutOutline)]
        [LocalizedDisplayName("TrueTypeIsWithoutOutlineName")]
        [LimitableProperty]
        public bool IsWithoutOutline
        {
            // Starts false from the constructor.
            get => this.isWithoutOutline;
            set
            {
                this.isWithoutOutline = value;
                this.RaisePropertyChanged("IsWithoutOutline");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.HatchingDirection)]
        [LocalizedDisplayName("TrueTypeHatchingDirectionName")]
        [LimitableProperty]
        public TrueTypeHatchingDirection HatchingDirection
        {
            // Starts as LeftToRight from the constructor.
            get => this.hatchingDirection;
            set
            {
                this.hatchingDirection = value;
                this.RaisePropertyChanged("HatchingDirection");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.HatchingPitch)]
        [LocalizedDisplayName("TrueTypeHatchingPitchName")]
        [ShiftableRange(
                HatchingPitchMin,
                HatchingPitchMax,
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        public int HatchingPitch
        {
            // Limited to 10 to 10000 by the class constants.
            get => this.hatchingPitch;
            set
            {
                this.hatchingPitch = value;
                this.RaisePropertyChanged("HatchingPitch");
            }
        }

        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.HatchingMargin)]
        [LocalizedDisplayName("TrueTypeHatchingMarginName")]
        [ShiftableRange(
                HatchingMarginMin,
                HatchingMarginMax,
                ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018),
                ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LimitableProperty]
        public int HatchingMargin
        {
            // Limited to -10000 to 10000 by the class constants.
            get => this.hatchingMargin;
            set
            {
                this.hatchingMargin = value;
                this.RaisePropertyChanged("HatchingMargin");
            }
        }
        #endregion

        /// <summary>
        /// Free-form error text with no change notification.
        /// </summary>
        [Browsable(false)]
        public string TextErrors { get; set; }

        public bool IsAcceptsReturnForEdit()
        {
            // Always true for this type. It answers the IFunctionTextHandler query about whether
            // editing accepts Return.
            return true;
        }

        /// <summary>
        /// 変換パラメータのコピー
        /// </summary>
        /// <param name="original"></param>
        public void CopyConvertParam(TrueTypeObject original)
        {
            // Copies 22 text and geometry settings. It leaves position, base angle, resource key
            // and editing state alone. Each value goes through its setter, so every one raises its
            // own change notification, and CharIntervalAngle is normalized again.
            this.Data = original.Data;
            this.FontFamilyName = original.FontFamilyName;
            this.Shape = original.Shape;
            this.Layout = original.Layout;
            this.HOrigin = original.HOrigin;
            this.VOrigin = original.VOrigin;
            this.IsKerningEnabled = original.IsKerningEnabled;
            this.IsBold = original.IsBold;
            this.IsItalic = original.IsItalic;
            this.CharHeight = original.CharHeight;
            this.CharWidth = original.CharWidth;
            this.CharInterval = original.CharInterval;
            this.LineInterval = original.LineInterval;
            this.TextWidth = original.TextWidth;
            this.Radius = original.Radius;
            this.CharIntervalAngle = original.CharIntervalAngle;
            this.ArcOpenAngle = original.ArcOpenAngle;
            this.IsHatched = original.IsHatched;
            this.IsWithoutOutline = original.IsWithoutOutline;
            this.HatchingDirection = original.HatchingDirection;
            this.HatchingPitch = original.HatchingPitch;
            this.HatchingMargin = original.HatchingMargin;
        }



        /// <summary>
        /// The resource update callback
        /// </summary>
        /// <param name="type">information type</param>
        /// <param name="resource">resource file information. Specify contained file information.</param>
        protected override void UpdateResource(ResourceType type, ResourceFile resource)
        {
            // The base class handles the update first. The code below only adds path tracking.
            base.UpdateResource(type, resource);

            // Only Data resource notifications change the stored path. Other resource events
            // stop here.
            if (type != ResourceType.Data)
				return;
            
			// A null resource leaves the stored path unchanged.
			if (resource == null)
				return;
            
			// The path is stored only when the file exists on disk. Otherwise the earlier value
			// stays.
			string filePath = resource.InnerFilepath;
            if (File.Exists(filePath))
                this.vecFilePath = filePath;
        }

        /// <summary>
        /// Instance validation
        /// </summary>
        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            // Base validation runs for every property. The check below runs only for "Vector".
            base.DoValidateInstance(changedObject, propertyName);

			if (propertyName != "Vector")
				return;
			
			// One error ID covers the missing-resource case. When the check does not run, or the
			// resource is found, the message passed on stays empty.
			const string errId = "E2091";
			string errorMessage = string.Empty;

			var t = this.VECFilePath;
            // The existence check is skipped while editing is in progress.
            if (!this.IsEditing)
            {
                var rootFile = this.GetParent<RootFile>();
                if (rootFile != null)
                {
                    // Uses the same GetResource lookup as CanEditParam. A missing resource adds
                    // the E2091 message, formatted with the resource key.
                    var resource = this.GetParent<RootFile>().GetResource(this.DataResourceKey);
                    if (resource == null)
                        errorMessage += StringHelper.GetErrorMessage(errId, this.DataResourceKey);
                }
            }
            // Runs on every "Vector" validation, with an empty message when no missing resource
            // was found.
            this.SetInstanceError(errId, errorMessage);
        }

        /// <summary>
        /// font existence check.
        /// Check if the target font exists.
        /// </summary>
        /// <returns></returns>
        internal bool IsInstalledFont()
        {
            // A null name is treated as empty, and an empty name returns false before any fonts
            // are listed.
            string fontFamilyName = this.FontFamilyName ?? string.Empty;
            if (string.IsNullOrEmpty(fontFamilyName))
                return false;

            // Each call to FontFamily.Families returns an array of FontFamily objects. The finally
            // block disposes all of them whether or not a match is found.
            System.Drawing.FontFamily[] fontFamilies = System.Drawing.FontFamily.Families;
            try
            {
                // Returns true as soon as any installed family matches under
                // StringHelper.CompareOrdinal. A null entry or null name is compared as an empty
                // string.
                return Array.Exists(fontFamilies, f => StringHelper.CompareOrdinal(fontFamilyName, (f?.Name) ?? string.Empty));
            }
            finally
            {
                // Runs after the return value has been computed, so the result never depends on
                // families that have already been disposed.
                foreach (System.Drawing.FontFamily fontFamily in fontFamilies)
                    fontFamily.Dispose();
            }
        }
    }
}
