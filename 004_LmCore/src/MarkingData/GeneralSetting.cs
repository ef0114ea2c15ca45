/*
 * Holds the file-wide marking settings edited in a property grid: offsets, mirroring, trigger and
 * scan-count rules, the auto-focus range, image-processor position correction and code-read
 * inspection, plus compatibility options. Each property writes a private field and raises
 * PropertyChanged, while attributes give category, order, range and the values other properties
 * need before it becomes editable. Several enum settings are kept as int or int? so a stream may
 * hold values the enum lacks. Serialization callbacks set defaults before reading, fill paired
 * code-read fields on save, and leave -1 sentinels that machine parameters later replace.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Properties = LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 全体設定データです。
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralSettingConverter))]
    [LocalizedDisplayName("GenSetName")]
    [CompatibilitySupport]
    public class GeneralSetting : SettingBase, IDelayInitializeItem
    {
        // プロパティ名
        public const string CodeReadImageProcessorTypePropName = nameof(CodeReadImageProcessorType);
        /// <summary>
        /// Both constants hold property names produced by nameof, so callers that look these
        /// properties up by string keep matching if the properties are renamed.
        /// </summary>
        public const string PosCorImageProcessorTypePropName = nameof(PosCorImageProcessorType);

        #region フィールド
        /// <summary>
        /// The offset and flip fields are plain values; the range limits are declared on the
        /// matching properties through ShiftableRange or MachineSpecificRange and are not enforced
        /// in the setters, so code that writes these fields directly does not go through them.
        /// </summary>
        private int xOffset;
        private int yOffset;
        private int zOffset;
        private bool flipVertical;
        private bool flipHorizontal;
        private int rotateOffset;
        /// <summary>
        /// [OptionalField] lets a stream without this field still deserialize; the field then keeps
        /// whatever OnDeserializing assigned, or the type default where OnDeserializing does not
        /// touch it, as with delayTime, which stays 0.
        /// </summary>
        [OptionalField]
        private int delayTime;
        /// <summary>
        /// Sentinel for lowerValidDisplacement and upperValidDisplacement meaning no range yet;
        /// InitializeValidDisplacement replaces it with the machine's PositionZMin or PositionZMax,
        /// and a stored value of exactly -1 is treated the same way and replaced too.
        /// </summary>
        private const int InvalidDisplacement = -1;
        [OptionalField]
        private int autoFocus;
        /// <summary>
        /// posCorDo and the three fields after it map one-to-one onto the PosCor properties and are
        /// serialized as they are, with no nullable counterpart like the code-read model and flag
        /// have.
        /// </summary>
        private DisplayedDoNot posCorDo;
        private ImageProcessorType posCorImageProcessorType;
        private int posCorImageProsessor;
        private SignalInputTiming posCorBundleControl;
        /// <summary>
        /// codeReadDo and codeReadImageProcessorType have no property of their own: OnSerializing
        /// fills them from isEnabledImageInspection and imageProcessorModelForCodeRead, and
        /// OnDeserialized copies them back only when those nullable fields come out of the stream
        /// as null.
        /// </summary>
        private DisplayedDoNot codeReadDo;
        private ImageProcessorType codeReadImageProcessorType;
        private int codeReadImageProsessor;
        private SignalInputTiming codeReadBundleControl;
        /// <summary>
        /// Null means no value was read; CodeReadImageProcessorType then reports PV230, and
        /// OnDeserialized takes the value from codeReadImageProcessorType instead.
        /// </summary>
        [OptionalField]
        private int? imageProcessorModelForCodeRead;
        [OptionalField]
        private int targetObjectNo;
        [OptionalField]
        private int codeOrCharacterObjectCheckerNo;
        [OptionalField]
        private bool isVerifyHumanReadableCharacter;
        [OptionalField]
        private bool isVerifyHumanReadableCharacterFor2D;
        [OptionalField]
        private int humanReadableCharacterCheckerNo;
        [OptionalField]
        private bool lpabr30LoadSetup;
        /// <summary>
        /// Sentinel for formerBarcodeDirection, outside the 0/1 pair the FormerBarcodeDirection
        /// setter writes; InitializeBarcodeBidirection replaces it, and any other value besides 0
        /// and 1, with the machine's BarcodeBidirectionInitial.
        /// </summary>
        private const int InvalidFormerBarcodeDirection = -1;
        [OptionalField]
        private int formerBarcodeSkipMarking;
        [OptionalField]
        private bool is3DMode;
        /// <summary>
        /// Enum settings such as this one, triggerMode and formerTextKerning are stored as int;
        /// initializers set defaults for objects built by the constructor, while objects read from
        /// a stream get them from OnDeserializing, because formatter deserialization runs neither
        /// the constructor nor field initializers.
        /// </summary>
        [OptionalField]
        private int eastAsianFont = Convert.ToInt32(EastAsianFontOptions.Japanese);
        [OptionalField]
        private int triggerMode = Convert.ToInt32(TriggerModeOptions.Single);
        [Obsolete("1.3.xではマスクする", true)]
        [OptionalField]
        private int isPrecompiled = Convert.ToInt32(false);
        [OptionalField]
        private int allowToStopHalfway = Convert.ToInt32(false);
        /// <summary>
        /// minScanningTimes, maxScanningTimes and scanningInterval start at the Constants.Default
        /// limits; InitializeTriggerModeValues restores these same starting values together with
        /// the trigger mode and both flags.
        /// </summary>
        [OptionalField]
        private int minScanningTimes = Properties.Constants.Default.ScanningTimesMin;
        [OptionalField]
        private int maxScanningTimes = Properties.Constants.Default.ScanningTimesMax;
        [OptionalField]
        private int scanningInterval = Properties.Constants.Default.ScanningIntervalMin;
        /// <summary>
        /// Stored as an int flag; while it is nonzero, the MinScanningTimes setter raises
        /// maxScanningTimes when needed so the maximum never drops below the minimum.
        /// </summary>
        [OptionalField]
        private int isMaxScanningTimesEnabled = Convert.ToInt32(true);
        /// <summary>
        /// Both bounds start at the sentinel, so the constructor's InitializeValidDisplacement call
        /// replaces them with the current machine's Z range.
        /// </summary>
        [OptionalField]
        private int upperValidDisplacement = InvalidDisplacement;
        [OptionalField]
        private int lowerValidDisplacement = InvalidDisplacement;
        /// <summary>
        /// Not marked [OptionalField], so a stream is expected to carry it; its property is hidden
        /// and read-only in the grid, and OnDeserializing also sets 1 before reading.
        /// </summary>
        private int posCorImagingTime = 1;
        [OptionalField]
        private int posCorResponseTimeOut = Properties.Constants.Default.ResponseTimeOutMax;
        private int codeReadImagingTime = 1;
        /// <summary>
        /// Null stands for an absent value: IsEnabledImageInspection reads it as Not, OnSerializing
        /// writes codeReadDo as Not, and OnDeserialized derives it from codeReadDo.
        /// </summary>
        [OptionalField]
        private int? isEnabledImageInspection = 0;
        [OptionalField]
        private int imageInspectionResponseTimeOut = Properties.Constants.Default.ResponseTimeOutMax;
        /// <summary>
        /// Only used while CodeReadImageProcessorType is PV230; the ImageInspectionType property
        /// ignores the stored value for any other model.
        /// </summary>
        [OptionalField]
        private int imageInspectionType = Convert.ToInt32(ImageInspectionType.CodeRead);
        [OptionalField]
        private int humanReadableCharacterCheckerNoFor2D = 1;
        [OptionalField]
        private int lpabr30SetupNo = 1;
        /// <summary>
        /// Kept as an int and read as true for any nonzero value.
        /// </summary>
        [OptionalField]
        private int isFormerOffsetSpecEnabled = Properties.Constants.Default.IsFormerOffsetSpecEnabledInit;
        [OptionalField]
        private int formerTextKerning = Convert.ToInt32(TextKerning.Level3);
        /// <summary>
        /// Starts at the sentinel; the constructor's InitializeBarcodeBidirection call turns it
        /// into 0 or 1 from machine parameters, and until then FormerBarcodeDirection reads false.
        /// </summary>
        [OptionalField]
        private int formerBarcodeDirection = InvalidFormerBarcodeDirection;
        #endregion フィールド

        /// <summary>
        /// 全体設定データを初期化します。
        /// </summary>
        /// <param name="scope">スコープ</param>
        public GeneralSetting(MarkingDataBase scope) : base(scope, SettingType.GeneralSetting)
        {
            // Runs after the field initializers, so the environment-provided East Asian font
            // overrides the Japanese initializer; isRaiseEvents is false, so construction raises
            // no PropertyChanged for it.
            InitializeEastAsianFont(false, true);
            // A new setting starts with PV230 as code-read model, so the nullable field holds a
            // value and the else branch of OnSerializing, which reads .Value, has one to read.
            imageProcessorModelForCodeRead = Convert.ToInt32(ImageProcessorType.PV230);

            // Reads the machine parameters of the current editing context, so the
            // ISharedEditingContextProvider service must be obtainable from ServiceLocator
            // whenever a GeneralSetting is constructed.
            var machine = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // Both calls act only on sentinels, which still hold -1 from the initializers at this
            // point, so each value takes the machine default; for example PositionZMin -2000 and
            // PositionZMax 3000 give lower -2000 and upper 3000.
            this.InitializeValidDisplacement(machine);
            this.InitializeBarcodeBidirection(machine);
        }
        #region プロパティ
        /// <summary>
        /// プロパティ表示順序の定数です。
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// The numbers feed PropertyOrder on each property and decide grid order, not
            /// declaration order: ScanningInterval (11) is listed before MinScanningTimes (12)
            /// although it is declared after MaxScanningTimes. The enum is private, so the values
            /// matter only inside this class.
            /// </summary>
            Is3dMode = 0,
            XOffset = 1,
            YOffset = 2,
            ZOffset = 3,
            RotateOffset = 4,
            FlipVertical = 5,
            FlipHorizontal = 6,
            EastAsianFont = 7,
            TriggerDelayTime = 8,
            TriggerMode = 9,
            AllowToStopHalfway = 10,
            ScanningInterval = 11,
            MinScanningTimes = 12,
            IsMaxScanningTimesEnabled = 13,
            MaxScanningTimes = 14,
            AutoFocus = 15,
            UpperValidDisplacement = 16,
            LowerValidDisplacement = 17,
            PosCorDo = 18,
            PosCorImageProcessorType = 19,
            PosCorImageProsessor = 20,
            PosCorResponseTimeOut = 21,
            PosCorBundleControl = 22,
            PosCorImagingTime = 23,
            PremarkingInspectionApplication = 24,
            IsEnabledImageInspection = 25,
            CodeReadImageProcessorType = 26,
            LPABR30LoadSetup = 27,
            LPABR30SetupFileNo = 28,
            CodeReadImageProsessor = 29,
            ImageInspectionResponseTimeOut = 30,
            CodeReadBundleControl = 31,
            ImageInspectionType = 32,
            TargetObjectNo = 33,
            CodeReaderCheckerNo = 34,
            IsVerifyHumanReadableCharacter = 35,
            HumanReadableCharacterCheckerNo = 36,
            IsVerifyHumanReadableCharacter_2D = 37,
            HumanReadableCharacterCheckerNoFor2D = 38,
            CodeReadImagingTime = 39,
            IsFormerOffsetSpecEnabled = 40,
            FormerTextKerning = 41,
            FormerBarcodeDirection = 42,
            FormerBarcodeSkipMarking = 43,
        }

        /// <summary>
        /// Shown through BoolToOnOffConverter; when true, GetMyValidFunction adds THREE_D to the
        /// list it returns.
        /// </summary>
        [TypeConverter(typeof(BoolToOnOffConverter))]
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.Is3dMode)]
        [LocalizedDisplayName("RES_Is3DModeName")]
        [LocalizedDescription("RES_Is3DModeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_3DMARKING)]
        public bool Is3DMode
        {
            get
            {
                return is3DMode;
            }
            set
            {
                is3DMode = value;
                RaisePropertyChanged(nameof(Is3DMode));
            }
        }

        /// <summary>
        /// X方向オフセット量を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange(typeof(int), "XOffsetMin", "XOffsetMax",
            ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.XOffset)]
        [LocalizedDisplayName("XOffsetName")]
        [LocalizedDescription("XOffsetDescription")]
        public int XOffset
        {
            get
            {
                return xOffset;
            }
            // The setter stores any int; the limits named in ShiftableRange are attached as an
            // attribute rather than checked here, and FixedPointConverter with FixedPoint(3)
            // governs how the integer is shown and parsed.
            set
            {
                xOffset = value;
                RaisePropertyChanged(nameof(XOffset));
            }
        }

        /// <summary>
        /// Y方向オフセット量を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange(typeof(int), "YOffsetMin", "YOffsetMax",
            ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.YOffset)]
        [LocalizedDisplayName("YOffsetName")]
        [LocalizedDescription("YOffsetDescription")]
        public int YOffset
        {
            get
            {
                return yOffset;
            }
            set
            {
                yOffset = value;
                RaisePropertyChanged(nameof(YOffset));
            }
        }

        /// <summary>
        /// Z方向オフセット量を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange(nameof(MachineParameters.PositionZMin), nameof(MachineParameters.PositionZMax),
            ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.ZOffset)]
        [LocalizedDisplayName("ZOffsetName")]
        [LocalizedDescription("ZOffsetDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FOCALOFFSET)]
        public int ZOffset
        {
            get
            {
                return zOffset;
            }
            // Unlike X, Y and rotation, the Z offset is bounded by the machine's PositionZMin and
            // PositionZMax through MachineSpecificRange, the same range the auto-focus bounds use.
            set
            {
                zOffset = value;
                RaisePropertyChanged(nameof(ZOffset));
            }
        }

        /// <summary>
        /// 回転方向オフセット量を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange(typeof(int), "RotateOffsetMin", "RotateOffsetMax",
            ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.RotateOffset)]
        [LocalizedDisplayName("RotateOffsetName")]
        [LocalizedDescription("RotateOffsetDescription")]
        public int RotateOffset
        {
            get
            {
                return rotateOffset;
            }
            set
            {
                rotateOffset = value;
                RaisePropertyChanged(nameof(RotateOffset));
            }
        }

        /// <summary>
        /// 鏡像（垂直方向）を行うかどうかを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.FlipVertical)]
        [LocalizedDisplayName("FlipVerticalName")]
        [LocalizedDescription("FlipVerticalDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MIRRORTRANSFORM)]
        public bool FlipVertical
        {
            get
            {
                return flipVertical;
            }
            set
            {
                // Both flip flags are gated by FLK_MIRRORTRANSFORM but are independent of each
                // other; setting both to true is accepted.
                flipVertical = value;
                RaisePropertyChanged(nameof(FlipVertical));
            }
        }

        /// <summary>
        /// 鏡像（水平方向）を行うかどうかを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.FlipHorizontal)]
        [LocalizedDisplayName("FlipHorizontalName")]
        [LocalizedDescription("FlipHorizontalDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MIRRORTRANSFORM)]
        public bool FlipHorizontal
        {
            get
            {
                return flipHorizontal;
            }
            set
            {
                flipHorizontal = value;
                RaisePropertyChanged(nameof(FlipHorizontal));
            }
        }

        /// <summary>
        /// 東アジア圏フォントを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("WholeMarkingSettingCat")]
        [PropertyOrder((int)DisplayOrder.EastAsianFont)]
        [LocalizedDisplayName("RES_EastAsianFont")]
        [LocalizedDescription("RES_EastAsianFontDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1400_1)]
        public EastAsianFontOptions EastAsianFont
        {
            get
            {
                // After reading a stream the field can hold an int that is no EastAsianFontOptions
                // member; Japanese is passed to ConvertToEnum as the fallback, and OnDeserialized
                // normalizes the stored int the same way.
                return this.eastAsianFont.ConvertToEnum(EastAsianFontOptions.Japanese);
            }
            set
            {
                this.eastAsianFont = Convert.ToInt32(value);
                RaisePropertyChanged(nameof(EastAsianFont));
            }
        }

        /// <summary>
        /// トリガ遅延時間を取得または設定します。
        /// </summary>
        [ShiftableRange(typeof(int), "TriggerDelayTimeMin", "TriggerDelayTimeMax",
            ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("TriggerConditionCat")]
        [PropertyOrder((int)DisplayOrder.TriggerDelayTime)]
        [LocalizedDisplayName("TriggerDelayTimeName")]
        [LocalizedDescription("TriggerDelayTimeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TRIGGERDELAY)]
        public int TriggerDelayTime
        {
            get
            {
                return delayTime;
            }
            set
            {
                // The setter accepts any int; the limits come from TriggerDelayTimeMin and
                // TriggerDelayTimeMax through ShiftableRange, and the value is stored in
                // delayTime.
                delayTime = value;
                RaisePropertyChanged(nameof(TriggerDelayTime));
            }
        }

        /// <summary>
        /// トリガ入力モードを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("TriggerConditionCat")]
        [PropertyOrder((int)DisplayOrder.TriggerMode)]
        [LocalizedDisplayName("RES_TriggerModeName")]
        [LocalizedDescription("RES_TriggerModeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
        public TriggerModeOptions TriggerMode
        {
            get
            {
                // Single is passed as the fallback for a stored int outside TriggerModeOptions;
                // RefreshProperties.All makes the grid re-query every property after a change, so
                // the values that depend on the mode are read again.
                return this.triggerMode.ConvertToEnum(TriggerModeOptions.Single);
            }
            set
            {
                // Changing the mode leaves allowToStopHalfway untouched; switching to Single keeps
                // a stored true, and AllowToStopHalfwayResolved is what masks it.
                this.triggerMode = Convert.ToInt32(value);
                RaisePropertyChanged(nameof(TriggerMode));
            }
        }

        /// <summary>
        /// 途中での終了を許可するかどうかを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("TriggerConditionCat")]
        [PropertyOrder((int)DisplayOrder.AllowToStopHalfway)]
        [LocalizedDisplayName("RES_AllowToStopHalfwayName")]
        [LocalizedDescription("RES_AllowToStopHalfwayDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
        public bool AllowToStopHalfway
        {
            get
            {
                return Convert.ToBoolean(this.allowToStopHalfway);
            }
            set
            {
                // Setting true while the mode is Single throws InvalidOperationException before
                // anything is stored, while false is always accepted. OnDeserializing and
                // InitializeTriggerModeValues write the field directly and do not pass through
                // this check.
                if (value && TriggerModeOptions.Single == this.TriggerMode)
                {
                    throw new InvalidOperationException("トリガ入力モードがシングルトリガの場合、途中での終了を許可をONに設定できません。");
                }
                this.allowToStopHalfway = Convert.ToInt32(value);
                RaisePropertyChanged(nameof(AllowToStopHalfway));
            }
        }

        /// <summary>
        /// Hidden, read-only value that combines mode and flag: Single gives false, and Continuous
        /// or any other mode gives the stored flag. Example: Continuous with the flag true gives
        /// true; after switching to Single it gives false while the flag stays true.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        internal bool AllowToStopHalfwayResolved
        {
            get
            {
                var innnerTriggerMode = this.TriggerMode;
                switch (innnerTriggerMode)
                {
                    case TriggerModeOptions.Single:
                        return false;
                    case TriggerModeOptions.Continuous:
                    default:
                        return this.AllowToStopHalfway;
                }
            }
        }

        /// <summary>
        /// 最小捜査マーキング値を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("TriggerConditionCat")]
        [PropertyOrder((int)DisplayOrder.MinScanningTimes)]
        [LocalizedDisplayName("RES_MinScanningTimesName")]
        [LocalizedDescription("RES_MinScanningTimesDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("ScanningTimesMin", "ScanningTimesMax")]
        public int MinScanningTimes
        {
            get
            {
                return this.minScanningTimes;
            }
            set
            {
                // Keeps max at least min only while the max limit is enabled. Example: min 1, max
                // 5, enabled; setting min to 8 first raises max to 8 with its own change event,
                // then stores min 8. With the limit disabled, max stays 5 and min becomes 8.
                if (value > this.maxScanningTimes && this.IsMaxScanningTimesEnabled)
                {
                    this.maxScanningTimes = value;
                    this.RaisePropertyChanged(nameof(this.MaxScanningTimes));
                }
                this.minScanningTimes = value;
                this.RaisePropertyChanged(nameof(MinScanningTimes));
            }
        }

        /// <summary>
        /// 最大捜査マーキング値を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("TriggerConditionCat")]
        [PropertyOrder((int)DisplayOrder.IsMaxScanningTimesEnabled)]
        [LocalizedDisplayName("RES_IsMaxScanningTimesEnabledName")]
        [LocalizedDescription("RES_IsMaxScanningTimesEnabledDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
        public bool IsMaxScanningTimesEnabled
        {
            get
            {
                return Convert.ToBoolean(this.isMaxScanningTimesEnabled);
            }
            set
            {
                // Acts only on a real change: toggling either way resets maxScanningTimes to
                // Constants.Default.ScanningTimesMax and discards any user-set maximum. Only this
                // property's change is raised; RefreshProperties.All makes the grid re-read
                // MaxScanningTimes. Assigning the current value again changes and raises nothing.
                if (Convert.ToBoolean(this.isMaxScanningTimesEnabled) != value)
                {
                    this.isMaxScanningTimesEnabled = Convert.ToInt32(value);
                    this.maxScanningTimes = Properties.Constants.Default.ScanningTimesMax;
                    this.RaisePropertyChanged(nameof(this.IsMaxScanningTimesEnabled));
                }
            }
        }

        /// <summary>
        /// 最大捜査マーキング値を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("TriggerConditionCat")]
        [PropertyOrder((int)DisplayOrder.MaxScanningTimes)]
        [LocalizedDisplayName("RES_MaxScanningTimesName")]
        [LocalizedDescription("RES_MaxScanningTimesDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("ScanningTimesMin", "ScanningTimesMax")]
        public int MaxScanningTimes
        {
            get
            {
                return this.maxScanningTimes;
            }
            set
            {
                // Lowers min instead of rejecting the value, whether or not the max limit is
                // enabled. Example: min 5, max 10; setting max to 3 sets min to 3, raises
                // MinScanningTimes, then stores max 3.
                if (value < this.minScanningTimes)
                {
                    this.minScanningTimes = value;
                    this.RaisePropertyChanged(nameof(this.MinScanningTimes));
                }
                this.maxScanningTimes = value;
                this.RaisePropertyChanged(nameof(MaxScanningTimes));
            }
        }

        /// <summary>
        /// 捜査インターバルを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("TriggerConditionCat")]
        [PropertyOrder((int)DisplayOrder.ScanningInterval)]
        [LocalizedDisplayName("RES_ScanningIntervalName")]
        [LocalizedDescription("RES_ScanningIntervalDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3, 1)]
        [ShiftableRange("ScanningIntervalMin", "ScanningIntervalMax")]
        public int ScanningInterval
        {
            get
            {
                return this.scanningInterval;
            }
            set
            {
                // Limits come from ScanningIntervalMin and ScanningIntervalMax; unlike the other
                // fixed-point settings this one passes a second argument to FixedPoint.
                this.scanningInterval = value;
                RaisePropertyChanged(nameof(ScanningInterval));
            }
        }

        /// <summary>
        /// オートフォーカス種別を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(IntToAutoFocusTypeConverter))]
        [LocalizedCategoryName("RES_AutoFocusCategoryName")]
        [PropertyOrder((int)DisplayOrder.AutoFocus)]
        [LocalizedDisplayName("RES_AutoFocusName")]
        [LocalizedDescription("RES_AutoFocusDescription")]
        [TargetFunctionLimits(typeof(GeneralSetting), "CheckAutoFocusLimitation")]
        public int AutoFocus
        {
            get
            {
                return autoFocus;
            }
            // The TargetFunctionLimits attribute here and on both displacement bounds names
            // CheckAutoFocusLimitation by string together with this type, so renaming that method
            // means updating all three attributes.
            set
            {
                autoFocus = value;
                RaisePropertyChanged(nameof(AutoFocus));
            }
        }

        /// <summary>
        /// オートフォーカス条件の判定範囲の上限値を取得または設定します。(FL値)
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange(nameof(MachineParameters.PositionZMin), nameof(MachineParameters.PositionZMax),
            ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("RES_AutoFocusCategoryName")]
        [PropertyOrder((int)DisplayOrder.UpperValidDisplacement)]
        [LocalizedDisplayName("RES_UpperValidDisplacementName")]
        [LocalizedDescription("RES_UpperValidDisplacementDescription")]
        [TargetFunctionLimits(typeof(GeneralSetting), "CheckAutoFocusLimitation")]
        public int UpperValidDisplacement
        {
            get
            {
                return upperValidDisplacement;
            }
            set
            {
                // The setter does not compare with the lower bound; an inverted pair is accepted
                // here and reported as E2920 by DoValidateInstance when auto focus is active.
                upperValidDisplacement = value;
                RaisePropertyChanged(nameof(UpperValidDisplacement));
            }
        }

        /// <summary>
        /// オートフォーカス条件の判定範囲の下限値を取得または設定します。(FL値)
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange(nameof(MachineParameters.PositionZMin), nameof(MachineParameters.PositionZMax),
            ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("RES_AutoFocusCategoryName")]
        [PropertyOrder((int)DisplayOrder.LowerValidDisplacement)]
        [LocalizedDisplayName("RES_LowerValidDisplacementName")]
        [LocalizedDescription("RES_LowerValidDisplacementDescription")]
        [TargetFunctionLimits(typeof(GeneralSetting), "CheckAutoFocusLimitation")]
        public int LowerValidDisplacement
        {
            get
            {
                return lowerValidDisplacement;
            }
            set
            {
                lowerValidDisplacement = value;
                RaisePropertyChanged(nameof(LowerValidDisplacement));
            }
        }

        /// <summary>
        /// イメージプロセッサ位置補正を行うかどうかを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_ImageCheckBeforeMarkingCategoryName")]
        [PropertyOrder((int)DisplayOrder.PosCorDo)]
        [LocalizedDisplayName("RES_ImageCheckBeforeMarking")]
        [LocalizedDescription("RES_imageCHecktaisyounoaaaa")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        public DisplayedDoNot PosCorDo
        {
            get
            {
                return this.posCorDo;
            }
            set
            {
                // Do here, or Do in IsEnabledImageInspection, makes GetMyValidFunction add
                // IMAGE_PROCESSOR.
                this.posCorDo = value;
                RaisePropertyChanged(nameof(PosCorDo));
            }
        }

        /// <summary>
        /// イメージプロセッサ位置補正の位置補正器種別を取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_ImageCheckBeforeMarkingCategoryName")]
        [PropertyOrder((int)DisplayOrder.PosCorImageProcessorType)]
        [LocalizedDisplayName("ImageProcessorTypeName")]
        [LocalizedDescription("ImageProcessorTypeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        [TypeConverter(typeof(ImageProcessorTypeConverter))]
        public ImageProcessorType PosCorImageProcessorType
        {
            get
            {
                return this.posCorImageProcessorType;
            }

            set
            {
                // ReadOnly in the grid, yet the public setter stays writable from code;
                // PosCorImageProcessorTypePropName gives this property's name as a string.
                this.posCorImageProcessorType = value;
                RaisePropertyChanged(nameof(PosCorImageProcessorType));
            }
        }

        /// <summary>
        /// イメージプロセッサ位置補正画像処理機種を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("RES_ImageCheckBeforeMarkingCategoryName")]
        [PropertyOrder((int)DisplayOrder.PosCorImageProsessor)]
        [LocalizedDisplayName("ImageProcessorVarietyName")]
        [LocalizedDescription("ImageProcessorVarietyDescription")]
        [ShiftableRange("ImageProsessorMin", "ImageProsessorMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_POSCOR_FILE_SELECT)]
        public int PosCorImageProsessor
        {
            get
            {
                return posCorImageProsessor;
            }
            set
            {
                // The only position-correction property gated by FLK_POSCOR_FILE_SELECT in
                // addition to FLK_IMAGEPROCESSOR.
                posCorImageProsessor = value;
                RaisePropertyChanged(nameof(PosCorImageProsessor));
            }
        }

        /// <summary>
        /// イメージプロセッサ応答待ちタイムアウトを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("RES_ImageCheckBeforeMarkingCategoryName")]
        [PropertyOrder((int)DisplayOrder.PosCorResponseTimeOut)]
        [LocalizedDisplayName("RES_ResponseTimeOutName")]
        [LocalizedDescription("RES_ResponseTimeOutDescription")]
        [ShiftableRange("ResponseTimeOutMin", "ResponseTimeOutMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        public int PosCorResponseTimeOut
        {
            get
            {
                // Starts at Constants.Default.ResponseTimeOutMax both in the initializer and in
                // OnDeserializing, so an absent value means the longest allowed wait.
                return posCorResponseTimeOut;
            }
            set
            {
                posCorResponseTimeOut = value;
                RaisePropertyChanged(nameof(PosCorResponseTimeOut));
            }
        }

        /// <summary>
        /// イメージプロセッサ位置補正バンドル統合撮像を実施するか否かを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("RES_ImageCheckBeforeMarkingCategoryName")]
        [PropertyOrder((int)DisplayOrder.PosCorBundleControl)]
        [LocalizedDisplayName("BundleControlName")]
        [LocalizedDescription("BundleControlDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        public SignalInputTiming PosCorBundleControl
        {
            get
            {
                return posCorBundleControl;
            }
            set
            {
                posCorBundleControl = value;
                RaisePropertyChanged(nameof(PosCorBundleControl));
            }
        }

        /// <summary>
        /// 撮像時間を取得もしくは設定します。
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [LocalizedCategoryName("RES_ImageCheckBeforeMarkingCategoryName")]
        [PropertyOrder((int)DisplayOrder.PosCorImagingTime)]
        [LocalizedDisplayName("ImagingTimeName")]
        [LocalizedDescription("ImagingTimeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        public int PosCorImagingTime
        {
            get
            {
                // Hidden and read-only in the grid; new objects and objects read from a stream
                // both start at 1.
                return this.posCorImagingTime;
            }
            set
            {
                this.posCorImagingTime = value;
                this.RaisePropertyChanged(nameof(this.PosCorImagingTime));
            }
        }

        /// <summary>
        /// 事前検査として動作させる機能を取得もしくは設定します。
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategoryName("RES_ImageCheckBeforeMarkingCategoryName")]
        [PropertyOrder((int)DisplayOrder.PremarkingInspectionApplication)]
        [LocalizedDisplayName("RES_ImageInspectionTypeName")]
        [LocalizedDescription("RES_ImageInspectionTypeDescription")]
        public PremarkingImageInspectionType PremarkingInspectionApplication
        {
            get
            {
                // Getter-only and constant: pre-marking inspection always reports
                // PositionCorrection, and no field stores it.
                return PremarkingImageInspectionType.PositionCorrection;
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査を行うかどうかを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.IsEnabledImageInspection)]
        [LocalizedDisplayName("ImageProcessorCodeReaderName")]
        [LocalizedDescription("ImageProcessorCodeReaderDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        public DisplayedDoNot IsEnabledImageInspection
        {
            get
            {
                // Null exists between OnDeserializing, which clears the field, and OnDeserialized,
                // which fills it; the getter reports Not for it. Many code-read properties list
                // this one in EditableRelatedValues, and RefreshProperties.All makes the grid
                // re-read them after a change.
                if (!this.isEnabledImageInspection.HasValue)
                {
                    return DisplayedDoNot.Not;
                }
                return this.isEnabledImageInspection.Value.ConvertToEnum(DisplayedDoNot.Not);
            }
            set
            {
                this.isEnabledImageInspection = Convert.ToInt32(value);
                this.RaisePropertyChanged(nameof(this.IsEnabledImageInspection));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査の検査機能を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.ImageInspectionType)]
        [LocalizedDisplayName("RES_ImageInspectionTypeName")]
        [LocalizedDescription("RES_ImageInspectionTypeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1, IsReadOnly = true)]
        [TypeConverter(typeof(ImageInspectionTypeConverter))]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [UpdatePriority(Priority = 2U)]
        public ImageInspectionType ImageInspectionType
        {
            get
            {
                // Only the PV230 model keeps a choice: for any other code-read model the getter
                // returns CodeRead whatever is stored. Example: stored CharacterRead with model
                // ABR30 reads as CodeRead; switching the model back to PV230 brings CharacterRead
                // back.
                switch (this.CodeReadImageProcessorType)
                {
                    case ImageProcessorType.PV230:
                        return this.imageInspectionType.ConvertToEnum(ImageInspectionType.CodeRead);
                    default:
                        return ImageInspectionType.CodeRead;
                }
            }
            set
            {
                // Stores the value only for PV230 and otherwise drops it, but raises
                // PropertyChanged in both cases. UpdatePriority 1 on CodeReadImageProcessorType
                // and 2 here rank the two for the update machinery, which matters because this
                // setter reads the model.
                switch (this.CodeReadImageProcessorType)
                {
                    case ImageProcessorType.PV230:
                        this.imageInspectionType = Convert.ToInt32(value);
                        break;
                }
                this.RaisePropertyChanged(nameof(this.ImageInspectionType));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査プロセッサ機種を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.CodeReadImageProcessorType)]
        [LocalizedDisplayName("ImageProcessorTypeName")]
        [LocalizedDescription("ImageProcessorTypeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        [TypeConverter(typeof(ImageProcessorTypeConverter))]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [UpdatePriority(Priority = 1U)]
        public ImageProcessorType CodeReadImageProcessorType
        {
            get
            {
                // Null gives PV230, and PV230 is also passed to ConvertToEnum as the fallback for
                // a stored int outside ImageProcessorType.
                return this.imageProcessorModelForCodeRead.HasValue
                    ? this.imageProcessorModelForCodeRead.Value.ConvertToEnum(ImageProcessorType.PV230)
                    : ImageProcessorType.PV230;
            }
            set
            {
                // Changing the model does not reset imageInspectionType; ImageInspectionType just
                // reads CodeRead until the model is PV230 again.
                // CodeReadImageProcessorTypePropName gives this property's name as a string.
                this.imageProcessorModelForCodeRead = Convert.ToInt32(value);
                this.RaisePropertyChanged(nameof(this.CodeReadImageProcessorType));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査PV機種を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.CodeReadImageProsessor)]
        [LocalizedDisplayName("ImageProcessorVarietyName")]
        [LocalizedDescription("ImageProcessorVarietyDescription")]
        [ShiftableRange("ImageProsessorMin", "ImageProsessorMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.PV230)]
        public int CodeReadImageProsessor
        {
            get
            {
                // Editable only with inspection enabled and the PV230 model, per its two
                // EditableRelatedValues; the stored value is kept when another model is chosen.
                return codeReadImageProsessor;
            }
            set
            {
                codeReadImageProsessor = value;
                RaisePropertyChanged(nameof(CodeReadImageProsessor));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査応答待ちタイムアウトを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.ImageInspectionResponseTimeOut)]
        [LocalizedDisplayName("RES_ResponseTimeOutName")]
        [LocalizedDescription("RES_ResponseTimeOutDescription")]
        [ShiftableRange("ResponseTimeOutMin", "ResponseTimeOutMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        public int ImageInspectionResponseTimeOut
        {
            get
            {
                return imageInspectionResponseTimeOut;
            }
            set
            {
                imageInspectionResponseTimeOut = value;
                RaisePropertyChanged(nameof(ImageInspectionResponseTimeOut));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査対象物設定No.を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.TargetObjectNo)]
        [LocalizedDisplayName("RES_TargetObjectNoName")]
        [LocalizedDescription("RES_TargetObjectNoDescription")]
        [ShiftableRange("TargetObjectNoMin", "TargetObjectNoMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead, ImageInspectionType.CharacterRead)]
        public int TargetObjectNo
        {
            get
            {
                // Editable for CodeRead and CharacterRead but not for CaptureAndInspect;
                // OnDeserializing sets 0, so an absent value reads 0.
                return targetObjectNo;
            }
            set
            {
                targetObjectNo = value;
                RaisePropertyChanged(nameof(TargetObjectNo));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査詳細条件設定1.コードの詳細条件設定No.を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.CodeReaderCheckerNo)]
        [LocalizedDisplayName("RES_CodeReaderCheckerNoName")]
        [LocalizedDescription("RES_CodeReaderCheckerNoDescription")]
        [ShiftableRange("CheckerNoMin", "CheckerNoMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.PV230)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead, ImageInspectionType.CharacterRead)]
        public int CodeOrCharacterObjectCheckerNo
        {
            get
            {
                return this.codeOrCharacterObjectCheckerNo;
            }
            set
            {
                // Needs the PV230 model on top of the inspection-flag and inspection-type
                // conditions that TargetObjectNo has.
                this.codeOrCharacterObjectCheckerNo = value;
                this.RaisePropertyChanged(nameof(this.CodeOrCharacterObjectCheckerNo));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査詳細条件設定1.人が読める文字を検証するかどうかを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.IsVerifyHumanReadableCharacter)]
        [LocalizedDisplayName("RES_VerifyHumanReadableCharacterName")]
        [LocalizedDescription("RES_VerifyHumanReadableCharacterDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(BoolToOnOffConverter))]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.PV230)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead)]
        public bool IsVerifyHumanReadableCharacter
        {
            get
            {
                return this.isVerifyHumanReadableCharacter;
            }
            set
            {
                // Heads a chain of edit conditions: the 2D flag and both checker numbers list this
                // flag in EditableRelatedValues, and the 2D checker number also needs the 2D flag.
                this.isVerifyHumanReadableCharacter = value;
                this.RaisePropertyChanged(nameof(this.IsVerifyHumanReadableCharacter));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査詳細条件設定1.2次元コードの人が読める文字を検証するかどうかを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.IsVerifyHumanReadableCharacter_2D)]
        [LocalizedDisplayName("RES_VerifyHumanReadableCharacterFor2DName")]
        [LocalizedDescription("RES_VerifyHumanReadableCharacterFor2DDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(BoolToOnOffConverter))]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.PV230)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead)]
        [EditableRelatedValues(nameof(IsVerifyHumanReadableCharacter), true)]
        public bool IsVerifyHumanReadableCharacterFor2D
        {
            get
            {
                return this.isVerifyHumanReadableCharacterFor2D;
            }
            set
            {
                this.isVerifyHumanReadableCharacterFor2D = value;
                this.RaisePropertyChanged(nameof(this.IsVerifyHumanReadableCharacterFor2D));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査詳細条件設定1.文字の詳細条件設定No.を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.HumanReadableCharacterCheckerNo)]
        [LocalizedDisplayName("RES_CharacterCheckerNoName")]
        [LocalizedDescription("RES_CharacterCheckerNoDescription")]
        [ShiftableRange("CheckerNoMin", "CheckerNoMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.PV230)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead)]
        [EditableRelatedValues(nameof(IsVerifyHumanReadableCharacter), true)]
        public int HumanReadableCharacterCheckerNo
        {
            get
            {
                return humanReadableCharacterCheckerNo;
            }
            set
            {
                // OnDeserializing resets this to 0 and its 2D counterpart to 1, matching their
                // field initializers.
                humanReadableCharacterCheckerNo = value;
                RaisePropertyChanged(nameof(HumanReadableCharacterCheckerNo));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査詳細条件設定1.2次元コードの文字の詳細条件設定No.を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.HumanReadableCharacterCheckerNoFor2D)]
        [LocalizedDisplayName("RES_CharacterCheckerNoFor2DName")]
        [LocalizedDescription("RES_CharacterCheckerNoFor2DDescription")]
        [ShiftableRange("CheckerNoMin", "CheckerNoMax")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR, FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.PV230)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead)]
        [EditableRelatedValues(nameof(IsVerifyHumanReadableCharacter), true)]
        [EditableRelatedValues(nameof(IsVerifyHumanReadableCharacterFor2D), true)]
        public int HumanReadableCharacterCheckerNoFor2D
        {
            get
            {
                return humanReadableCharacterCheckerNoFor2D;
            }
            set
            {
                humanReadableCharacterCheckerNoFor2D = value;
                RaisePropertyChanged(nameof(HumanReadableCharacterCheckerNoFor2D));
            }
        }

        /// <summary>
        /// イメージプロセッサコード読取検査バンドル統合撮像を実施するか否かを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.CodeReadBundleControl)]
        [LocalizedDisplayName("BundleControlName")]
        [LocalizedDescription("BundleControlDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        public SignalInputTiming CodeReadBundleControl
        {
            get
            {
                return codeReadBundleControl;
            }
            set
            {
                // Its only edit condition is IsEnabledImageInspection, so it stays editable for
                // every code-read model.
                codeReadBundleControl = value;
                RaisePropertyChanged(nameof(CodeReadBundleControl));
            }
        }

        /// <summary>
        /// 撮像時間を取得もしくは設定します。
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.CodeReadImagingTime)]
        [LocalizedDisplayName("ImagingTimeName")]
        [LocalizedDescription("ImagingTimeDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_IMAGEPROCESSOR)]
        public int CodeReadImagingTime
        {
            get
            {
                return this.codeReadImagingTime;
            }
            set
            {
                // Hidden and read-only like PosCorImagingTime, and set to 1 the same way for new
                // and deserialized objects.
                this.codeReadImagingTime = value;
                this.RaisePropertyChanged(nameof(this.CodeReadImagingTime));
            }
        }

        /// <summary>
        /// LPAB-R30 初期設定情報を読み込むかどうかを取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.LPABR30LoadSetup)]
        [LocalizedDisplayName("RES_LPABR30LoadSetup")]
        [LocalizedDescription("RES_LPABR30LoadSetupDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LPABR30)]
        [TypeConverter(typeof(BoolToOnOffConverter))]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.ABR30)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead)]
        public bool LPABR30LoadSetup
        {
            get
            {
                // Editable only with inspection enabled, the ABR30 model and CodeRead inspection.
                // On save OnSerializing writes ABR30 into codeReadImageProcessorType as PV230,
                // while imageProcessorModelForCodeRead keeps ABR30.
                return lpabr30LoadSetup;
            }
            set
            {
                lpabr30LoadSetup = value;
                RaisePropertyChanged(nameof(LPABR30LoadSetup));
            }
        }

        /// <summary>
        /// LPAB-R30 初期設定情報No.を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("ImageProcessorCodeReaderCat")]
        [PropertyOrder((int)DisplayOrder.LPABR30SetupFileNo)]
        [LocalizedDisplayName("RES_LPABR30SetupNo")]
        [LocalizedDescription("RES_LPABR30SetupNoDescription")]
        [ShiftableRange("LPABR30SetupNoMin", "LPGQF97IvfpaJzYlp")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LPABR30)]
        [EditableRelatedValues(nameof(IsEnabledImageInspection), true)]
        [EditableRelatedValues(nameof(CodeReadImageProcessorType), ImageProcessorType.ABR30)]
        [EditableRelatedValues(nameof(ImageInspectionType), ImageInspectionType.CodeRead)]
        [EditableRelatedValues(nameof(LPABR30LoadSetup), true)]
        public int LPABR30SetupNo
        {
            get
            {
                // Also needs LPABR30LoadSetup; the initializer gives 1, but OnDeserializing does
                // not set it, so an absent value reads 0 after deserialization.
                return lpabr30SetupNo;
            }
            set
            {
                lpabr30SetupNo = value;
                RaisePropertyChanged(nameof(LPABR30SetupNo));
            }
        }

        /// <summary>
        /// 従来機種救済オフセット値設定を使用するかどうかを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("RES_PlatformCompatibilityCat")]
        [PropertyOrder((int)DisplayOrder.IsFormerOffsetSpecEnabled)]
        [LocalizedDisplayName("RES_IsFormerOffsetSpecEnabled")]
        [LocalizedDescription("RES_IsFormerOffsetSpecEnabledDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        public bool IsFormerOffsetSpecEnabled
        {
            get
            {
                // Any nonzero stored int reads true, and the setter writes only 1 or 0; other
                // items reach this value through GetIsFormerOffsetSpecEnabledFrom.
                return 0 != isFormerOffsetSpecEnabled;
            }
            set
            {
                isFormerOffsetSpecEnabled = value ? 1 : 0;
                RaisePropertyChanged(nameof(IsFormerOffsetSpecEnabled));
            }
        }

        /// <summary>
        /// V.1.4.0以前のLD-S9100シリーズ向けの文字ピッチ(カーニング値)を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("RES_PlatformCompatibilityCat")]
        [PropertyOrder((int)DisplayOrder.FormerTextKerning)]
        [LocalizedDisplayName("RES_FormerTextKerning")]
        [LocalizedDescription("RES_FormerTextKerningDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        public TextKerning FormerTextKerning
        {
            get
            {
                // Level3 is both the initial value and the fallback, and OnDeserialized resets a
                // stored int outside TextKerning to Level3; GetKerningFrom reads this for items
                // under a MarkingFile.
                return this.formerTextKerning.ConvertToEnum(TextKerning.Level3);
            }
            set
            {
                this.formerTextKerning = Convert.ToInt32(value);
                RaisePropertyChanged(nameof(FormerTextKerning));
            }
        }

        /// <summary>
        /// 従来機種救済バーコード方向の取得または設定をします。
        /// </summary>
        [TypeConverter(typeof(BoolToBiDirectionConverter))]
        [LocalizedCategoryName("RES_PlatformCompatibilityCat")]
        [PropertyOrder((int)DisplayOrder.FormerBarcodeDirection)]
        [LocalizedDisplayName("RES_FormerBarcodeDirectionName")]
        [LocalizedDescription("RES_FormerBarcodeDirectionDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        public bool FormerBarcodeDirection
        {
            get
            {
                // Only 1 reads true; 0 and the -1 sentinel both read false, so a setting whose
                // sentinel InitializeBarcodeBidirection has not yet replaced reports false.
                return 1 == this.formerBarcodeDirection;
            }
            set
            {
                this.formerBarcodeDirection = value ? 1 : 0;
                RaisePropertyChanged(nameof(FormerBarcodeDirection));
            }
        }

        /// <summary>
        /// バーコード範囲1点測定時にマーキングをスキップするかどうかを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("RES_PlatformCompatibilityCat")]
        [PropertyOrder((int)DisplayOrder.FormerBarcodeSkipMarking)]
        [LocalizedDisplayName("RES_FormerBarcodeSkipMarkingName")] 
        [LocalizedDescription("RES_FormerBarcodeSkipMarkingDescription")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        public bool FormerBarcodeSkipMarking
        {
            get
            {
                // Any nonzero value reads true; OnDeserialized resets stored values above 1 to 0.
                return this.formerBarcodeSkipMarking != 0;
            }
            set
            {
                this.formerBarcodeSkipMarking = value ? 1 : 0;
                RaisePropertyChanged(nameof(FormerBarcodeSkipMarking));
            }
        }

        #endregion プロパティ
        #region メソッド

        /// <summary>
        /// 値を検証します。
        /// </summary>
        /// <param name="changedObject">変更されたオブジェクト</param>
        /// <param name="propertyName">プロパティ名</param>
        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            // Base validation runs first, then the auto-focus range check below.
            base.DoValidateInstance(changedObject, propertyName);

            // オートフォーカス条件が現在の機種で使えるものなので、上下限値をチェック
            {
                // E2920 is set on each call, with the localized message only when GetAutoFocus is
                // nonzero and lower exceeds upper, and an empty message otherwise. Example: lower
                // 1200, upper 800 with auto focus active sets the message; with auto focus 0 the
                // same pair gives an empty message, and equal bounds pass.
                var code = "E2920";
                var message = String.Empty;
                if (this.GetAutoFocus() != 0 && this.LowerValidDisplacement > this.UpperValidDisplacement)
                {
                    message = StringHelper.GetErrorMessage(code);
                }
                SetInstanceError(code, message);
            }
        }
        /// <summary>
        /// 設定が有効かどうかを判定するときに用いる条件を取得します。
        /// </summary>
        /// <returns>条件一覧</returns>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
        {
            // Four independent checks give zero to four entries in the order THREE_D,
            // IMAGE_PROCESSOR, CONTINUOUS_TRIGGER, AUTO_FOCUS. Example: 3D off, position
            // correction Do, Continuous trigger and auto focus 0 give IMAGE_PROCESSOR then
            // CONTINUOUS_TRIGGER.
            IList<MarkingDataBase.CombCheckFunctions> list = new List<MarkingDataBase.CombCheckFunctions>();

            if (this.Is3DMode)
            {
                list.Add(MarkingDataBase.CombCheckFunctions.THREE_D);
            }

            // Either image-processor feature is enough, and both together still add a single
            // IMAGE_PROCESSOR entry.
            if (DisplayedDoNot.Do == this.PosCorDo || DisplayedDoNot.Do == this.IsEnabledImageInspection)
            {
                list.Add(MarkingDataBase.CombCheckFunctions.IMAGE_PROCESSOR);
            }

            if (TriggerModeOptions.Continuous == this.TriggerMode)
            {
                list.Add(MarkingDataBase.CombCheckFunctions.CONTINUOUS_TRIGGER);
            }

            if (this.GetAutoFocus() != 0)
            {
                list.Add(MarkingDataBase.CombCheckFunctions.AUTO_FOCUS);
            }

            return list;
        }

        /// <summary>
        /// トリガ入力モード関連の値を初期化します。
        /// </summary>
        /// <param name="isRaiseEvents">PropertyChanged通知を行うかどうか</param>
        internal void InitializeTriggerModeValues(bool isRaiseEvents)
        {
            // Writes the fields directly, so neither the Single check in AllowToStopHalfway nor
            // the min/max coupling in the setters runs; the values written (Single, stop off, max
            // limit on) need no such check.
            this.triggerMode = Convert.ToInt32(TriggerModeOptions.Single);
            this.allowToStopHalfway = Convert.ToInt32(false);
            this.minScanningTimes = Properties.Constants.Default.ScanningTimesMin;
            this.maxScanningTimes = Properties.Constants.Default.ScanningTimesMax;
            this.scanningInterval = Properties.Constants.Default.ScanningIntervalMin;
            this.isMaxScanningTimesEnabled = Convert.ToInt32(true);

            // Events are raised only on request and only after every field is written, so a
            // listener never reads a partly reset group.
            if (isRaiseEvents)
            {
                this.RaisePropertyChanged(nameof(this.TriggerMode));
                this.RaisePropertyChanged(nameof(this.AllowToStopHalfway));
                this.RaisePropertyChanged(nameof(this.MinScanningTimes));
                this.RaisePropertyChanged(nameof(this.MaxScanningTimes));
                this.RaisePropertyChanged(nameof(this.ScanningInterval));
                this.RaisePropertyChanged(nameof(this.IsMaxScanningTimesEnabled));
            }
        }

        /// <summary>
        /// 東アジア圏フォント関連の値を初期化します。
        /// </summary>
        /// <param name="isRaiseEvents">PropertyChanged通知を行うかどうか</param>
        /// <param name="useEnvSetting">環境設定ファイルの設定情報を使うかどうか</param>
        internal void InitializeEastAsianFont(bool isRaiseEvents, bool useEnvSetting)
        {
            // Japanese is used when useEnvSetting is false; OnDeserializing passes false, so no
            // service lookup happens while a stream is read, while the constructor passes true.
            var deafultOption = EastAsianFontOptions.Japanese;
            if (useEnvSetting)
            {
                // With useEnvSetting true the IEnvironmentSettingProvider service must be
                // obtainable from ServiceLocator.
                var provider = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();
                deafultOption = provider.GetDefaultEastAsianFontResolved();
            }
            this.eastAsianFont = Convert.ToInt32(deafultOption);

            if (isRaiseEvents)
            {
                this.RaisePropertyChanged(nameof(this.EastAsianFont));
            }
        }

        /// <summary>
        /// 保存する直前のオブジェクトの検証を行います。
        /// </summary>
        /// <param name="context">シリアライズのストリーミングコンテキスト</param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Runs before each save and writes the paired fields so the stream carries both forms:
            // ABR10 and ABR30 go into codeReadImageProcessorType as PV230 and any other model is
            // copied. The else branch reads .Value, so the nullable model must hold a value here,
            // which the constructor and OnDeserialized both assign.
            if (this.imageProcessorModelForCodeRead.HasValue
                && (Convert.ToInt32(ImageProcessorType.ABR10) == this.imageProcessorModelForCodeRead
                    || Convert.ToInt32(ImageProcessorType.ABR30) == this.imageProcessorModelForCodeRead))
            {
                // 直列化されなくなる機種については、PV機種として保存する。
                this.codeReadImageProcessorType = ImageProcessorType.PV230;
            }
            else
            {
                this.codeReadImageProcessorType = this.imageProcessorModelForCodeRead.Value.ConvertToEnum(ImageProcessorType.PV230);
            }

            // codeReadDo becomes Not when the flag is null or when CharacterRead or
            // CaptureAndInspect is active, and otherwise mirrors the flag. Example: inspection Do
            // with CodeRead writes Do; inspection Do with CharacterRead on PV230 writes Not, while
            // isEnabledImageInspection itself is still saved as Do.
            if (!this.isEnabledImageInspection.HasValue
                || this.IsCharacterVerify || this.IsTriggerOnlyVerify)
            {
                // 現行機種と同じ形式に直列化されなくなる機種で、
                // 従来フォーマットで保存する時は、
                // 文字検証、トリガ検証を「使わない」に。
                this.codeReadDo = DisplayedDoNot.Not;
            }
            else
            {
                this.codeReadDo = this.isEnabledImageInspection.Value.ConvertToEnum(DisplayedDoNot.Not);
            }
        }

        /// <summary>
        /// Goes through the ImageInspectionType property, so it can be true only with the PV230
        /// model; for other models the type reads CodeRead.
        /// </summary>
        private bool IsCharacterVerify
        {
            get
            {
                return this.IsEnabledImageInspection == DisplayedDoNot.Do
                    && this.ImageInspectionType == ImageInspectionType.CharacterRead;
            }
        }

        /// <summary>
        /// Same rule as IsCharacterVerify, for CaptureAndInspect.
        /// </summary>
        private bool IsTriggerOnlyVerify
        {
            get
            {
                return this.IsEnabledImageInspection == DisplayedDoNot.Do
                    && this.ImageInspectionType == ImageInspectionType.CaptureAndInspect;
            }
        }

        /// <summary>
        /// デシリアライズする直前のオブジェクトの検証を行います。
        /// </summary>
        /// <param name="context">シリアライズのストリーミングコンテキスト</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // 通常はデシリアライズ後に、整合性のとれた値を入れるが、
            // リソースファイルは、初期化前に確認するため、ここで値を補完
            this.codeReadImagingTime = 1;
            // Values set in this method last only for fields the stream lacks; each field present
            // in the stream overwrites what was set here.
            this.posCorImagingTime = 1;

            // バージョン1.1.0以前/LJ系救済対応
            {
                // 特別な初期化を行っているプロパティについては、元の値を再設定
                // また、未設定の場合は、ここで（基本）初期値にもどす

                // TriggerMode/AllowToStopHalfway/MinScanningTimes/MaxScanningTimes/ScanningInterval
                this.InitializeTriggerModeValues(false);
                // IsFormerOffsetSpecEnabled
                this.isFormerOffsetSpecEnabled = Properties.Constants.Default.IsFormerOffsetSpecEnabledInit;
                // FormerTextKerning
                this.formerTextKerning = Convert.ToInt32(TextKerning.Level3);
                // EastAsianFont
                this.InitializeEastAsianFont(false, false);
            }

            {
                // バージョン1.2.0以前 救済対応
                // 通常のHasValueのない状態と同じ初期化を明示
                this.imageProcessorModelForCodeRead = null;
                // With the two null assignments this block repeats the optional-field initial
                // values, except that the nullable model and inspection flag become null instead
                // of the values a new object gets, which lets OnDeserialized tell that they were
                // absent.
                this.posCorResponseTimeOut = Properties.Constants.Default.ResponseTimeOutMax;

                this.isEnabledImageInspection = null;
                this.imageInspectionResponseTimeOut = Properties.Constants.Default.ResponseTimeOutMax;
                this.imageInspectionType = Convert.ToInt32(ImageInspectionType.CodeRead);
                this.targetObjectNo = 0;
                this.codeOrCharacterObjectCheckerNo = 0;
                this.isVerifyHumanReadableCharacter = false;
                this.isVerifyHumanReadableCharacterFor2D = false;
                this.humanReadableCharacterCheckerNo = 0;
                this.humanReadableCharacterCheckerNoFor2D = 1;
                this.formerBarcodeSkipMarking = 0;

                // Nothing in this method fills these sentinels; on a deserialized object only
                // IDelayInitializeItem.Initialize replaces them, so until it runs the bounds read
                // -1.
                this.lowerValidDisplacement = InvalidDisplacement;
                this.upperValidDisplacement = InvalidDisplacement;
                this.formerBarcodeDirection = InvalidFormerBarcodeDirection;
            }

            // Only external-data reads register this object for delayed initialization with
            // machine parameters; for other usages the sentinels stay as they are.
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                // 外部データのデシリアライズ時に、特別な初期値設定を行うためのマーキングを追加
                DeserializationContextHelper.AddDelayInitializeItem(context, this);
            }
        }

        /// <summary>
        /// デシリアライズ後の値検証を行います。
        /// </summary>
        /// <param name="context">シリアライズのストリーミングコンテキスト</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after all fields are read and repairs values the stream may carry out of range:
            // an undefined trigger mode becomes Single and an undefined kerning Level3, and the
            // font is normalized through ConvertToEnum.
            if (!Enum.IsDefined(typeof(TriggerModeOptions), this.triggerMode))
            {
                this.triggerMode = Convert.ToInt32(TriggerModeOptions.Single);
            }

            if (!Enum.IsDefined(typeof(TextKerning), this.formerTextKerning))
            {
                this.formerTextKerning = Convert.ToInt32(TextKerning.Level3);
            }

            this.eastAsianFont = Convert.ToInt32(this.eastAsianFont.ConvertToEnum(EastAsianFontOptions.Japanese));

            {
                // バージョン1.2.0以前 救済対応
                if (!this.imageProcessorModelForCodeRead.HasValue)
                {
                    // Null means the stream lacked the nullable field, so the model comes from
                    // codeReadImageProcessorType; when both are present the nullable field wins,
                    // which is how ABR10 and ABR30 come back after a save that wrote PV230 into
                    // the paired field.
                    this.imageProcessorModelForCodeRead = Convert.ToInt32(this.codeReadImageProcessorType);
                }
                // Enum.IsDefined gets the boxed int, so a stored number that is no
                // ImageProcessorType member falls back to PV230.
                if (!Enum.IsDefined(typeof(ImageProcessorType), this.imageProcessorModelForCodeRead))
                {
                    this.imageProcessorModelForCodeRead = Convert.ToInt32(ImageProcessorType.PV230);
                }

                if (!this.isEnabledImageInspection.HasValue)
                {
                    // Same pattern for the inspection flag: taken from codeReadDo when absent,
                    // then forced to Not if undefined; when the nullable field is present a Do is
                    // kept even though codeReadDo was saved as Not.
                    this.isEnabledImageInspection = Convert.ToInt32(this.codeReadDo);
                }
                if (!Enum.IsDefined(typeof(DisplayedDoNot), this.isEnabledImageInspection))
                {
                    this.isEnabledImageInspection = Convert.ToInt32(DisplayedDoNot.Not);
                }
                if (!Enum.IsDefined(typeof(ImageInspectionType), this.imageInspectionType))
                {
                    this.imageInspectionType = Convert.ToInt32(ImageInspectionType.CodeRead);
                }
            }

            // Values 0 and 1 are kept; anything larger is reset to 0, which reads as false.
            if (1 < this.formerBarcodeSkipMarking)
            {
                this.formerBarcodeSkipMarking = 0;
            }
        }

        #endregion メソッド
        #region メソッド (IDelayInitializeItem のメソッド)

        /// <summary>
        /// <see cref="MachineParameters" />を使用して、マーキング情報を初期化します。
        /// </summary>
        /// <param name="machineParameters"><see cref="MachineParameters" />のインスタンス</param>
        void IDelayInitializeItem.Initialize(MachineParameters machineParameters)
        {
            // Fills only sentinels: bounds still at -1 get the machine's Z range, and a direction
            // outside 0/1 gets BarcodeBidirectionInitial. Example: a stream with lower 500 and no
            // upper keeps lower 500 and sets upper to PositionZMax.
            this.InitializeValidDisplacement(machineParameters);
            this.InitializeBarcodeBidirection(machineParameters);
        }
        #endregion インターフェイス IDelayInitializeItem のメソッド
        #region メソッド (有効機能による検証メソッド)

        /// <summary>
        /// オートフォーカス条件の判定範囲のエラーチェックを行うオートフォーカス有効機能のチェッカーです。
        /// </summary>
        /// <param name="funcLimChecker">有効機能のチェッカーのカウント</param>
        /// <returns>有効機能による検証結果</returns>
        private static bool CheckAutoFocusLimitation(IFunctionLimitChecker funcLimChecker)
        {
            // A missing focal-offset feature alone gives true, while the auto-focus keys give true
            // only when internal and external are both unsupported. Example: internal unsupported,
            // external supported and focal offset supported give false.
            bool isDisplacementLimited = funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FOCALOFFSET);
            bool isInternalAfLimited = funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_INTERNAL_AUTOFOCUS);
            bool isExternalAfLimited = funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_EXTERNAL_AUTOFOCUS);
            return isDisplacementLimited || (isInternalAfLimited && isExternalAfLimited);
        }
        #endregion メソッド (有効機能による検証メソッド)
        #region メソッド (極小範囲文字検査の初期値やデータ救済のメソッド)

        /// <summary>
        /// オートフォーカス条件のZ方向変位値の判定範囲を初期化します。
        /// </summary>
        /// <param name="machineParameters">機種依存パラメータ</param>
        private void InitializeValidDisplacement(MachineParameters machineParameters)
        {
            // Each bound is checked on its own, so one can take the machine value while the other
            // keeps its stored one.
            if (InvalidDisplacement == this.lowerValidDisplacement)
            {
                this.lowerValidDisplacement = machineParameters.PositionZMin;
            }
            if (InvalidDisplacement == this.upperValidDisplacement)
            {
                this.upperValidDisplacement = machineParameters.PositionZMax;
            }
        }

        /// <summary>
        /// バーコードの方向を初期化します。
        /// </summary>
        /// <param name="machineParameters">機種依存パラメータ</param>
        private void InitializeBarcodeBidirection(MachineParameters machineParameters)
        {
            // 0 and 1 are the values the property writes and are kept; anything else, including
            // the -1 sentinel, becomes 1 when BarcodeBidirectionInitial is true and 0 otherwise.
            switch (this.formerBarcodeDirection)
            {
                case 0:
                case 1:
                    break;
                default:
                    this.formerBarcodeDirection = machineParameters.BarcodeBidirectionInitial
                        ? 1 : 0;
                    break;
            }
        }

        #endregion メソッド (極小範囲文字検査の初期値やデータ救済のメソッド)
        #region メソッド (従来機種救済オフセット機能の取得データのメソッド)

        /// <summary>
        /// 指定データの従来機種救済オフセット値設定を使用するかどうかを取得します。
        /// </summary>
        /// <param name="data">マーキング情報</param>
        /// <returns>使うかどうか</returns>
        public static bool GetIsFormerOffsetSpecEnabledFrom(MarkingDataBase data)
        {
            // 従来機種救済オフセット機能が利用可能かどうか
            var compatibilityMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(data);
            // Under NotUsed compatibility the result is always false, whatever the stored flag
            // says.
            if (PlatformCompatibleMode.NotUsed != compatibilityMode)
            {
                // ファイル/全体設定の場合は、その値を返す
                if (data is GeneralSetting setting)
                {
                    return setting.IsFormerOffsetSpecEnabled;
                }

                // 設定群の要素の場合は、親のファイル情報から取得する
                if ((data is ItemBase) && !(data is RootFile))
                {
                    // Items inside a file use the nearest MarkingFile's General setting; a
                    // RootFile, an item with no parent file, or a file without a General setting
                    // falls through to false.
                    var file = data.GetParent<MarkingFile>();
                    if (null != file && null != file.General)
                    {
                        return file.General.IsFormerOffsetSpecEnabled;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 指定データ群で使われているV.1.4.0以前のLD-S9100シリーズ向けの文字ピッチ(カーニング値)を取得します。
        /// </summary>
        /// <param name="data">マーキング情報</param>
        /// <returns>結果</returns>
        internal static TextKerning? GetKerningFrom(MarkingDataBase data)
        {
            // 従来機種救済オフセット機能が利用可能かどうか
            var compatibilityMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(data);
            // Unlike GetIsFormerOffsetSpecEnabledFrom there is no separate branch for a
            // GeneralSetting passed in; the kerning comes only through a parent MarkingFile's
            // General, and null means compatibility is NotUsed or no such file or setting was
            // found.
            if (PlatformCompatibleMode.NotUsed != compatibilityMode)
            {
                // 設定群の要素の場合は、親のファイル情報から取得する
                if ((data is ItemBase) && !(data is RootFile))
                {
                    var file = data.GetParent<MarkingFile>();
                    if (null != file && null != file.General)
                    {
                        // The kerning is returned even when IsFormerOffsetSpecEnabled is false;
                        // the compatibility mode is the only gate here.
                        return file.General.FormerTextKerning;
                    }
                }
            }

            return null;
        }

        #endregion メソッド (従来機種救済オフセット機能の取得データのメソッド)
    }
}
