/*
 * Abstract base for barcode marking objects. It holds the barcode kind, the data string, pattern
 * settings, overall and marginless size, and the human-readable text layout with its laser
 * offsets, each shown in a property grid in the order given by the private DisplayOrder enum.
 * Setters store the field and raise a change notification. InternalRaisePropertyChanged watches
 * those notifications and rebuilds a cached function-character interpretation of Data, which
 * GetFuncCharInterpretedResults otherwise builds lazily. The constructor takes defaults from the
 * current machine parameters, the deserialization hook resets optional fields before stored values
 * are read, and instance validation sets a projection error that depends on the owning group's 3D
 * shape.
 */
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Represents an abstract class of barcode object.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(BarcodeConverter))]
    public abstract class BarcodeObject : ResourcedObjectBase, IFunctionTextHandler
    {
        protected const char LF = '\n';
        protected const char CR = '\r';
        /// <summary>
        /// Code points in the Unicode private-use area (U+E000 to U+F8FF), so they cannot collide
        /// with ordinary characters in barcode data; each is named after the control character, or
        /// FNC1, that it corresponds to.
        /// </summary>
        protected const char ALTCHAR_NUL = '\uE010';
        protected const char ALTCHAR_STX = '\uE012';
        protected const char ALTCHAR_ETX = '\uE013';
        protected const char ALTCHAR_EOT = '\uE014';
        protected const char ALTCHAR_HT = '\uE019';
        protected const char ALTCHAR_LF = '\uE01A';
        protected const char ALTCHAR_CR = '\uE01D';
        protected const char ALTCHAR_FS = '\uE02C';
        protected const char ALTCHAR_GS = '\uE02D';
        protected const char ALTCHAR_RS = '\uE02E';
        protected const char ALTCHAR_US = '\uE02F';
        protected const char ALTCHAR_DEL = '\uE031';
        protected const char ALTCHAR_FNC1 = '\uE032';

        /// <summary>
        /// Cast to int for the PropertyOrder attributes. Negative values place ID and the two
        /// former object numbers ahead of Name (0). The pattern and human-readable group runs
        /// continuously from 100 to 119; Font and IsHumanReadableAutoAdjust are written as literals
        /// 105 and 106, which equal Bidirection + 5 and + 6. The size group starts at 1000 so it
        /// sorts last.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// The following members take the values -3 and -2, so LayerId is set explicitly to -1
            /// to close the sequence just before Name.
            /// </summary>
            ID = -4,
            FormerObjectNumber1 = ID + 1,
            FormerObjectNumber2 = FormerObjectNumber1 + 1,
            LayerId = -1,

            Name = 0,
            Kind = Name + 1,
            Data = Name + 2,
            BarcodeDataCheckSetting = Name + 3,
            BarcodeCheckWait = Name + 4,

            Bidirection = 100,
            FillPitch = Bidirection + 1,
            Invert = Bidirection + 2,
            UseHumanReadable = Bidirection + 3,

            CompositeUseHumanReadable = Bidirection + 4,

            /// <summary>
            /// Must stay equal to Bidirection + 5; otherwise it collides with, or leaves a gap next
            /// to, the values derived from Bidirection.
            /// </summary>
            Font = 105,
            IsHumanReadableAutoAdjust = 106,
            TextOffsetX = Bidirection + 7,
            TextOffsetY = Bidirection + 8,

            CompositeTextOffsetX = Bidirection + 9,
            CompositeTextOffsetY = Bidirection + 10,

            CharHeight = Bidirection + 11,
            CharWidth = Bidirection + 12,

            CharInterval = Bidirection + 13,
            IsInsertLineFeeds = Bidirection + 14,
            LineInterval = Bidirection + 15,
            BoldWeight = Bidirection + 16,
            HumanReadableLaserPowerOffset = Bidirection + 17,
            HumanReadableScanSpeedOffset = Bidirection + 18,
            HumanReadablePulseCycleOffset = Bidirection + 19,

            // FullBarcodeSize
            WholeHeight = 1000,
            /// <summary>
            /// Gives 1001, so width is listed after height.
            /// </summary>
            WholeWidth = WholeHeight + 1,
        }

        //--------
        // data member
        //--------
        private BarcodeKind kind;                                  // バーコード種類
        /// <summary>
        /// Bidirection's initial value is overwritten in the constructor by the machine's
        /// BarcodeBidirectionInitial; this default only matters for paths that skip the
        /// constructor.
        /// </summary>
        private bool bidirection = false;                          // 双方向印字
        private bool invert = false;                               // 白黒反転
        private int boldWeight = 0;
        private int wholeWidth = 0;
        private int wholeHeight = 0;

        // The left and right quiet zone widths are not included.
        [NonSerialized]
        private int marginlessWidth = 0;

        // The top and bottom quiet zone heights are not included.
        [NonSerialized]
        private int marginlessHeight = 0;

        /// <summary>
        /// The enum's zero value; the constructor then sets Disable explicitly through the
        /// property.
        /// </summary>
        private BarcodeDataCheckSettingType barcodeDataCheck = 0;

        /// <summary>
        /// Gets or sets a flag indicating whether line feeds should be ignored before and after human-readable text.
        /// This member is available from Ver.1.3.0.0.
        /// </summary>
        [OptionalField]
        private byte isIgnoreLineFeed = 0;

        /// <summary>
        /// Holds the part of Data beyond DecodeFuncCharMaxV1 characters. It is null when Data fits.
        /// Because it is marked optional, streams without it still deserialize, and OnDeserializing
        /// sets it to null first.
        /// </summary>
        [OptionalField]
        private string dataAppx = null;

        /// <summary>
        /// Together with dataAppx this forms the Data property; see the Data setter for how a value
        /// is split.
        /// </summary>
        private string data = string.Empty;
        /// <summary>
        /// Only used when FillPitch finds no value from a parent ObjectGroup.
        /// </summary>
        private int pitch = 35;
        private bool useHumanReadable = true;

        [OptionalField]
        private bool isHumanReadableAutoAdjust = true;

        /// <summary>
        /// These four defaults equal the results of CalcCharWidth, CalcCharHeight, CalcCharInterval
        /// and CalcLineInterval for a reference value of 200: 1000, 1200, 900 and 1500.
        /// </summary>
        private int charWidth = 1000;
        private int charHeight = 1200;
        private int charInterval = 900;
        private int lineInterval = 1500;
        private int textOffsetX = -8100;
        /// <summary>
        /// With the default CharHeight of 1200, CalcTextOffsetY(4600) gives -2300 - 1800 = -4100,
        /// the same value as this default.
        /// </summary>
        private int textOffsetY = -4100;
        private int humanReadableLaserPowerOffset = 500;
        private int humanReadableScanSpeedOffset = 500;

        /// <summary>
        /// Optional for older streams; OnDeserializing sets it to this same initial constant before
        /// reading.
        /// </summary>
        [OptionalField]
        private int humanReadablePulseCycleOffset = Constants.Default.PulseCycleOffsetInit;

        private string decodedData = string.Empty;

        //--------
        // class method
        //--------
        /// <summary>
        /// Initializes a new instance of the BarcodeObject class.
        /// </summary>
        protected BarcodeObject(BarcodeKind kind, IFunctionLimitChecker funcLimChecker)
            : base(MarkingObjectType.BARCODE, string.Empty)
        {
            // A null checker is allowed; the process-wide FunctionLimitChecker.Current is used
            // instead, so the feature check below always has a checker.
            if (funcLimChecker == null)
            {
                funcLimChecker = FunctionLimitChecker.Current;
            }

            Name = string.Empty;
            this.kind = kind;
            // The default font and the bidirection setting come from the machine parameters of the
            // current shared editing context, so two new objects can start with different defaults
            // depending on the machine being edited.
            var machineParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var envSettingProvider = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();
            Font = envSettingProvider.GetDefaultHumanReadableFontNumber(machineParam);
            Bidirection = machineParam.BarcodeBidirectionInitial;
            BarcodeDataCheckSetting = BarcodeDataCheckSettingType.Disable;

            // Overrides the field's default of true. Objects created for a machine without the
            // V2000_1 feature start with auto-adjust off.
            if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V2000_1))
            {
                IsHumanReadableAutoAdjust = false;
            }
        }

        /// <summary>
        /// Overridden only to attach attributes; RefreshProperties.All makes the grid re-read the
        /// dependent former-number properties when ID changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.ID)]
        public override int ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        /// <summary>
        /// Recomputed from ID on every read, so it always follows the current ID; it is read-only
        /// and not mergeable across a multi-selection.
        /// </summary>
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber1)]
        [LocalizedDisplayName("RES_FormerBarcodeObjectNumber1")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        public int? FormerObjectNumber1 => LmdauObjectNumberConverter.GetInstance().TryConvertToFormerBarcodeObjectNumber(ID);

        /// <summary>
        /// Same as FormerObjectNumber1, but it uses the other converter and is gated by the MSZ
        /// compatibility function limit.
        /// </summary>
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber2)]
        [LocalizedDisplayName("RES_FormerBarcodeObjectNumber2")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        public int? FormerObjectNumber2 => LmuObjectNumberConverter.GetInstance().TryConvertToFormerBarcodeObjectNumber(ID);

        /// <summary>
        /// Gets or sets the value representing the kind of barcode.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Kind)]
        [LocalizedDisplayName("BarcodeKindName")]
        [LocalizedDescription("")]
        public BarcodeKind Kind
        {
            get
            {
                return this.kind;
            }

            // Only code in this assembly can change the kind after construction.
            internal set
            {
                this.kind = value;
                this.RaisePropertyChanged("Kind");
            }
        }

        /// <summary>
        /// Gets or sets the string value of barcode.
        /// This value is formatted by the FunctionTextConverter.
        /// </summary>
        [MergableProperty(false)]
        [TypeConverter(typeof(FunctionTextConverter))]
        [BarcodeTextValid(false)]
        [DecodeFuncCharValidation]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Data)]
        [LocalizedDisplayName("BarcodeDataName")]
        [LocalizedDescription("")]
        public string Data
        {
            // Rejoins the two stored parts. If both are null, such as after assigning null, the
            // concatenation yields an empty string rather than null.
            get
            {
                return data + dataAppx;
            }

            // Splits the value so that data never holds more than DecodeFuncCharMaxV1 characters.
            // For example, a value three characters longer than the limit keeps the first limit
            // characters in data and the last three in dataAppx, and the getter returns the full
            // value again.
            set
            {
                int definedMaxChars = Constants.Default.DecodeFuncCharMaxV1;
                // Null and empty both count as length 0 and take the else branch, so data stores
                // the value as given and dataAppx is cleared.
                int valueLength = (string.IsNullOrEmpty(value)) ? 0 : value.Length;

                if (valueLength > definedMaxChars)
                {
                    data = value.Substring(0, definedMaxChars);
                    dataAppx = value.Substring(definedMaxChars);
                }
                else
                {
                    data = value;
                    dataAppx = null;
                }

                // "Data" is the name that IsFuncCharContainingPropertyName matches by default, so
                // this notification leads to the cached function-character interpretation being
                // rebuilt.
                this.RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// Gets or sets the setting of invalid data check.
        /// </summary>
        [Browsable(false)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.BarcodeDataCheckSetting)]
        [LocalizedDisplayName("BarcodeDataCheckSettingName")]
        [LocalizedDescription("")]
        public BarcodeDataCheckSettingType BarcodeDataCheckSetting
        {
            get
            {
                return this.barcodeDataCheck;
            }

            set
            {
                this.barcodeDataCheck = value;
                RaisePropertyChanged("BarcodeDataCheckSetting");
            }
        }

        /// <summary>
        /// Gets or sets the time that wait ready to check barcode.
        /// This parameter effect on the check function.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.BarcodeCheckWait)]
        [LocalizedDisplayName("BarcodeCheckWaitName")]
        [LocalizedDescription("")]
        public int BarcodeCheckWait { get; set; }

        /// <summary>
        /// Gets or sets the pixel size of width.
        /// </summary>
        [TypeConverter(typeof(BarcodeSizeConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.WholeWidth)]
        [LocalizedDisplayName("BarcodeWholeWidthName")]
        [LocalizedDescription("")]
        public int WholeWidth
        {
            get
            {
                return this.wholeWidth;
            }

            // Only assembly code sets the size; DoValidateInstance returns early for WholeWidth
            // and WholeHeight, so these notifications do not re-run instance validation.
            internal set
            {
                this.wholeWidth = value;
                RaisePropertyChanged("WholeWidth");
            }
        }

        /// <summary>
        /// Not serialized and raises no notification; after deserialization it reads 0 until it is
        /// assigned again.
        /// </summary>
        internal int MarginlessWidth
        {
            get
            {
                return this.marginlessWidth;
            }

            set
            {
                this.marginlessWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the pixel size of height.
        /// </summary>
        [TypeConverter(typeof(BarcodeSizeConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.WholeHeight)]
        [LocalizedDisplayName("BarcodeWholeHeightName")]
        [LocalizedDescription("")]
        public int WholeHeight
        {
            get
            {
                return this.wholeHeight;
            }

            internal set
            {
                this.wholeHeight = value;
                RaisePropertyChanged("WholeHeight");
            }
        }

        /// <summary>
        /// Same rules as MarginlessWidth: not serialized, no notification, 0 after deserialization
        /// until assigned again.
        /// </summary>
        internal int MarginlessHeight
        {
            get
            {
                return this.marginlessHeight;
            }

            set
            {
                this.marginlessHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bidirectional print for barcode line are enable.
        /// </summary>
        [TypeConverter(typeof(BoolToBiDirectionConverter))]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.Bidirection)]
        [LocalizedDisplayName("BarcodeBidirectionName")]
        [LocalizedDescription("")]
        public bool Bidirection
        {
            get
            {
                return this.bidirection;
            }

            set
            {
                this.bidirection = value;
                RaisePropertyChanged("Bidirection");
            }
        }

        /// <summary>
        /// Gets or sets the value of fill pitch.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "BarcodeFillPitchMin", "BarcodeFillPitchMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.FillPitch)]
        [LocalizedDisplayName("BarcodeFillPitchName")]
        [LocalizedDescription("")]
        public int FillPitch
        {
            get
            {
                // An enclosing ObjectGroup's BarcodeFillPitch takes precedence. The object's own
                // pitch (default 35) is returned only when that lookup yields null, for example
                // when the barcode has no parent group.
                var parent = this.GetParent<ObjectGroup>();
                return (parent?.BarcodeFillPitch ?? this.pitch);
            }

            // Private and hidden from the grid, so the stored pitch changes only from inside this
            // class; callers normally see the group's value.
            private set
            {
                this.pitch = value;
                RaisePropertyChanged("FillPitch");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether barcode are inverted.
        /// </summary>
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.Invert)]
        [LocalizedDisplayName("BarcodeInvertName")]
        [LocalizedDescription("")]
        public virtual bool Invert
        {
            get
            {
                return this.invert;
            }

            set
            {
                this.invert = value;
                RaisePropertyChanged("Invert");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether human-readable are drawn.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.UseHumanReadable)]
        [LocalizedDisplayName("BarcodeUseHumanReadableName")]
        [LocalizedDescription("")]
        [TypeConverter(typeof(BoolToOnOffConverter))]
        public virtual bool UseHumanReadable
        {
            get
            {
                return this.useHumanReadable;
            }

            set
            {
                this.useHumanReadable = value;
                RaisePropertyChanged("UseHumanReadable");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether human-readable are automatically adjusted.
        /// This member is available from Ver.2.0.0.0.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.IsHumanReadableAutoAdjust)]
        [LocalizedDisplayName("RES_SelfAdjustName")]
        [LocalizedDescription("")]
        public virtual bool IsHumanReadableAutoAdjust
        {
            get
            {
                return this.isHumanReadableAutoAdjust;
            }

            set
            {
                this.isHumanReadableAutoAdjust = value;
                RaisePropertyChanged("IsHumanReadableAutoAdjust");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetXMin", "TextOffsetXMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.TextOffsetX)]
        [LocalizedDisplayName("BarcodeTextOffsetXName")]
        [LocalizedDescription("")]
        public virtual int TextOffsetX
        {
            get
            {
                return this.textOffsetX;
            }

            set
            {
                this.textOffsetX = value;
                RaisePropertyChanged("TextOffsetX");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetYMin", "TextOffsetYMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.TextOffsetY)]
        [LocalizedDisplayName("BarcodeTextOffsetYName")]
        [LocalizedDescription("")]
        public virtual int TextOffsetY
        {
            get
            {
                return this.textOffsetY;
            }

            set
            {
                this.textOffsetY = value;
                RaisePropertyChanged("TextOffsetY");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharHeightMin", "TextCharHeightMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CharHeight)]
        [LocalizedDisplayName("TextCharHeightName")]
        [LocalizedDescription("")]
        public virtual int CharHeight
        {
            get
            {
                return this.charHeight;
            }

            set
            {
                this.charHeight = value;
                RaisePropertyChanged("CharHeight");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharWidthMin", "TextCharWidthMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CharWidth)]
        [LocalizedDisplayName("TextCharWidthName")]
        [LocalizedDescription("")]
        public virtual int CharWidth
        {
            get
            {
                return this.charWidth;
            }

            set
            {
                this.charWidth = value;
                RaisePropertyChanged("CharWidth");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharIntervalMin", "TextCharIntervalMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CharInterval)]
        [LocalizedDisplayName("TextCharIntName")]
        [LocalizedDescription("")]
        public virtual int CharInterval
        {
            get
            {
                return this.charInterval;
            }

            set
            {
                this.charInterval = value;
                RaisePropertyChanged("CharInterval");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextLineIntervalMin", "TextLineIntervalMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.LineInterval)]
        [LocalizedDisplayName("TextLineIntName")]
        [LocalizedDescription("")]
        public virtual int LineInterval
        {
            get
            {
                return this.lineInterval;
            }

            set
            {
                this.lineInterval = value;
                RaisePropertyChanged("LineInterval");
            }
        }

        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.Font)]
        [LocalizedDisplayName("TextFontName")]
        [LocalizedDescription("")]
        public override int Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextBoldWeightMin", "TextBoldWeightMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.BoldWeight)]
        [LocalizedDisplayName("TextBoldWeightName")]
        [LocalizedDescription("")]
        public int BoldWeight
        {
            get
            {
                return this.boldWeight;
            }

            set
            {
                this.boldWeight = value;
                RaisePropertyChanged("BoldWeight");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.HumanReadableLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        public int HumanReadableLaserPowerOffset
        {
            get
            {
                return this.humanReadableLaserPowerOffset;
            }

            set
            {
                this.humanReadableLaserPowerOffset = value;
                this.RaisePropertyChanged("HumanReadableLaserPowerOffset");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.HumanReadableScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName")]
        [LocalizedDescription("")]
        public int HumanReadableScanSpeedOffset
        {
            get
            {
                return this.humanReadableScanSpeedOffset;
            }

            set
            {
                this.humanReadableScanSpeedOffset = value;
                this.RaisePropertyChanged("HumanReadableScanSpeedOffset");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.HumanReadablePulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int HumanReadablePulseCycleOffset
        {
            get
            {
                return this.humanReadablePulseCycleOffset;
            }

            set
            {
                this.humanReadablePulseCycleOffset = value;
                this.RaisePropertyChanged("HumanReadablePulseCycleOffset");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore line feeds just before and from human-readable text.
        /// This property is available from Ver.1.3.0.0.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(BoolToOnOffConverter))]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.IsInsertLineFeeds)]
        [LocalizedDisplayName("RES_IsInsertLineFeedsName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        public virtual bool IsInsertLineFeeds
        {
            // The stored byte is inverted: 0 means line feeds are inserted and 1 means they are
            // ignored. Because OnDeserializing resets it to 0, streams that lack the field read
            // back as inserting line feeds.
            get { return (this.isIgnoreLineFeed == 0); }
            set
            {
                this.isIgnoreLineFeed = Convert.ToByte((value) ? 0 : 1);
                RaisePropertyChanged("IsInsertLineFeeds");
            }
        }

        /// <summary>
        /// 空文字列を常に返します。
        /// </summary>
        [Browsable(false)]
        public string TextErrors { get { return String.Empty; } }

        [Browsable(false)]
        public override string DataResourceKey
        {
            get
            {
                return base.DataResourceKey;
            }

            // Assignments are discarded, so the key always comes from the base implementation.
            set { }
        }

        [Browsable(false)]
        public virtual bool IsNeedDrawQuietZone { get { return true; } }

        /// <summary>
        /// Checks characters in order and stops at the first one the predicate rejects, returning
        /// it in nonAcceptable. An empty string returns true with nonAcceptable left as '\0', and a
        /// null string throws when the foreach starts.
        /// </summary>
        protected bool IsAcceptableChars(IsAcceptableCharDelegate isAcceptable, string s, out char nonAcceptable)
        {
            nonAcceptable = '\0';
            foreach (char c in s)
            {
                if (!isAcceptable(c))
                {
                    nonAcceptable = c;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Data文字列を編集する場合に、Enterキー押下時に改行追加可能かどうかを返します。
        /// 現状はバーコードの全種別でtrueを返します。
        /// </summary>
        /// <returns></returns>
        public virtual bool IsAcceptsReturnForEdit()
        {
            return true;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before the stored fields are read, so these values survive only when the stream
            // lacks the field. Fields that are present overwrite them.
            this.humanReadablePulseCycleOffset = LmData.Properties.Constants.Default.PulseCycleOffsetInit;
            this.isIgnoreLineFeed = 0;
            this.dataAppx = null;
            // Uses the property rather than the field, so a change notification is raised during
            // deserialization. Unlike new objects, which default to true, streams without this
            // field load with auto-adjust off.
            this.IsHumanReadableAutoAdjust = false;
        }

        /// <summary>
        /// Cals the referenced value to character width.
        /// This member is available from Ver.2.0.0.0.
        /// </summary>
        public int CalcCharWidth(int width)
        {
            // For example, a reference width of 200 gives 1000, the default CharWidth.
            return width * 5;
        }

        /// <summary>
        /// Calcs the referenced value to character height.
        /// This member is available from Ver.2.0.0.0.
        /// </summary>
        public int CalcCharHeight(int height)
        {
            // For example, a reference height of 200 gives 1200, the default CharHeight.
            return height * 6;
        }

        /// <summary>
        /// Calcs the referenced value to character interval.
        /// This member is available from Ver.2.0.0.0.
        /// </summary>
        public int CalcCharInterval(int width)
        {
            // Multiplies before dividing to keep precision; the integer division still truncates,
            // so 200 gives 900 while 201 gives 1809 / 2 = 904.
            return width * 9 / 2;
        }

        /// <summary>
        /// Calcs the referenced value to line interval.
        /// This member is available from Ver.2.0.0.0.
        /// </summary>
        public int CalcLineInterval(int width)
        {
            // Same order as CalcCharInterval; for example, 200 gives 3000 / 2 = 1500, the default
            // LineInterval.
            return width * 15 / 2;
        }

        /// <summary>
        /// Calcs the X-directional offset of the human-readable from the string of it.
        /// This member is available from Ver.2.0.0.0.
        /// </summary>
        public int CalcTextOffsetXFromHumanReadable(string humanReadable)
        {
            // Stays 0 for a null or empty string, which gives -(CharWidth - CharInterval) / 2;
            // with the defaults that is -(1000 - 900) / 2 = -50.
            int maxLength = 0;

            if (!string.IsNullOrEmpty(humanReadable))
            {
                var rows = TextEditHelper.SplitIntoRows(humanReadable, true);

                if (rows.Length > 0)
                {
                    // Only the longest row counts, because the offset centres the widest line of
                    // the text.
                    maxLength = rows.Max(r => r.Length);
                }
            }

            // Negative half of the text's total width, which is CharWidth plus CharInterval times
            // (characters - 1). With defaults and a 13-character longest row: 1000 + 900 * 12 =
            // 11800, giving -5900.
            return -(CharWidth + (CharInterval * (maxLength - 1))) / 2;
        }

        /// <summary>
        /// Calcs the Y-directional offset of the human-readable.
        /// This member is available from Ver.2.0.0.0.
        /// </summary>
        public int CalcTextOffsetY(int height)
        {
            // Half the given height plus one and a half character heights, negated. With the
            // default CharHeight, a height of 4600 gives -2300 - 1800 = -4100.
            return -(height / 2) - (CharHeight * 3 / 2);
        }

        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The interpretation is rebuilt before the notification is passed on, so listeners
            // reacting to a Data change already find the new results.
            if (IsFuncCharContainingPropertyName(e.PropertyName))
            {
                UpdateFuncCharInterpretedResults();
            }

            base.InternalRaisePropertyChanged(sender, e);
        }

        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            // Base validation runs first and is not skipped by the early returns below.
            base.DoValidateInstance(changedObject, propertyName);

            // Only changes to this object itself re-evaluate the projection error.
            if (changedObject != this)
            {
                return;
            }

            // Size changes are set internally and do not affect the projection check, so they
            // return without touching the E2612 error.
            if (propertyName == "WholeWidth" || propertyName == "WholeHeight")
            {
                return;
            }

            bool projectionResolved = false;
            // The 3D shape is looked up only when the object resolves as markable or as shown in
            // the work image, and only when it sits in a group inside a MarkingFile whose general
            // setting is in 3D mode. Any missing link leaves projectionResolved false.
            if (this.GetIsMarkableResolved() || this.GetIsWorkImageResolved())
            {
                var group = this.GetParent<ObjectGroup>();
                var file = group?.GetParent<MarkingFile>();
                if (file != null && group != null)
                {
                    var generalSetting = file.FindGeneralSetting();
                    bool is3DMode = generalSetting?.Is3DMode ?? false;
                    if (is3DMode)
                    {
                        // check the shape of this barcode's owner group.
                        ThreeDimensionalShape shape = file.FindShapeByShapeId(group.RelatedThreeDimensionalShapeId);
                        if (shape != null)
                        {
                            projectionResolved = shape.GetIsProjectionResolved();
                        }
                    }
                }
            }

            // The same key is always set. When the condition does not hold, an empty message is
            // passed, which replaces a message set on an earlier validation.
            string key = "E2612";
            string errorMessage = string.Empty;
            if (projectionResolved)
            {
                errorMessage = StringHelper.GetErrorMessage(key, Resources.RES_ProjectionType, Resources.RES_Projection);
            }
            SetInstanceError(key, errorMessage);
        }

        public FuncCharInterpretedResults GetFuncCharInterpretedResults()
        {
            // The cache is not serialized, so after deserialization, or before the first Data
            // notification, it is built here on first request.
            if (this._funcCharInterpretedResults == null)
            {
                UpdateFuncCharInterpretedResults();
            }

            return _funcCharInterpretedResults;
        }

        /// <summary>
        /// Replaces the cache unconditionally. Callers that change inputs of the interpretation
        /// without raising a matching notification must call this themselves.
        /// </summary>
        public void UpdateFuncCharInterpretedResults()
        {
            this._funcCharInterpretedResults = CreateNewFuncCharInterpretedResults();
        }

        protected virtual bool IsFuncCharContainingPropertyName(string propertyName)
        {
            // Case-sensitive ordinal match on "Data" only; subclasses override this to add other
            // properties whose text holds function characters.
            return StringHelper.CompareOrdinal("Data", propertyName);
        }

        protected virtual FuncCharInterpretedResults CreateNewFuncCharInterpretedResults()
        {
            var serv = ServiceLocator.Instance.GetService<IFuncCharInterpretationProvider>();
            // Interprets the joined Data value, so any overflow held in dataAppx is included.
            return serv.InterpretFuncChar(this.Data);
        }

        /// <summary>
        /// Null until first built; filled by UpdateFuncCharInterpretedResults through either the
        /// lazy getter or a Data change notification.
        /// </summary>
        [NonSerialized]
        private FuncCharInterpretedResults _funcCharInterpretedResults;

        public abstract void AdjustHumanReadable(string humanReadable, bool centeringOnly, bool edit2D = false);
        /// <summary>
        /// Reports through the out parameter the error text for an invalid string. Because the
        /// member is internal abstract, only classes in this assembly can derive from
        /// BarcodeObject.
        /// </summary>
        internal abstract bool IsValidText(string s, out string error, bool isCmp = false);

        /// <summary>
        /// Per-character predicate passed to IsAcceptableChars; it returns false for a character
        /// the barcode kind cannot encode.
        /// </summary>
        protected delegate bool IsAcceptableCharDelegate(char c);
    }
}
