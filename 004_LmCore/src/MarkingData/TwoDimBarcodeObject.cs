/*
 * Holds the settings shared by two-dimensional barcode marking objects: module pitch and size,
 * fill pattern, spot time, skip marking and how the quiet zone is filled. Each setting is a
 * property-grid property whose attributes give its category, order, range and fixed-point display.
 * Setters store the field and raise change notices for the property itself and for any derived
 * property that reads the same field, such as the fill pitches computed from sizes, pitches and
 * line counts. Defaults come from the current machine parameters in the constructor. On
 * deserialization, newer fields are reset to defaults before the stream is read and an unknown
 * quiet-zone fill type is corrected afterwards; a quiet-zone line count absent from the stream
 * stays at a zero sentinel until IDelayInitializeItem supplies machine parameters. The class also
 * tests whether a character falls in two two-byte encoded ranges for kanji mode, and adds skip
 * marking to the functions it reports.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using LmCore.Utility;
using LmData.Properties;
using System.Collections.Generic;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Abstract base for the concrete two-dimensional barcode kinds; subclasses supply
    /// MinQuietCells and the kind passed to the base constructor, and the IDelayInitializeItem
    /// implementation lets a deserialized instance receive machine parameters after its stream has
    /// been read.
    /// </summary>
    [Serializable]
    public abstract class TwoDimBarcodeObject : BarcodeObject, IDelayInitializeItem
    {
        /// <summary>
        /// The numeric values order the properties in the property grid through PropertyOrder, with
        /// gaps separating the pattern, skip marking, size and quiet-zone fill groups; ModulePitchH
        /// and ModulePitchV take the ModuleWidth and ModuleHeight slots.
        /// </summary>
        private enum DisplayOrder
        {
            PatternType           =  50,
            ModuleSizeH           =  51,
            ModuleSizeV           =  52,
            ModuleFillLines       =  53,
            ModuleFillPitch       =  54,
            ModuleFillDirectionHorizontal =  55,
            ModuleFillDirectionVertical =  56,
            RadiationTime         =  57,
            ModuleDiameter        =  58,

            SkipMarking           = 150,

            QuietZoneSize         = 500,
            QuietCells            = 501,
            ModuleHeight          = 502,
            ModuleWidth           = 503,

            QuietZoneFillType              = 600,
            QuietZoneModuleFillLines       = 601,
            QuietZoneFillPitchHorizontal   = 602,
            QuietZoneFillPitchVertical     = 603,
            QuietZoneFillLaserPowerOffset  = 604,
            QuietZoneFillScanSpeedOffset   = 605,
            QuietZoneFillPulseCycleOffset  = 606,
        }

        /// <summary>
        /// ModulePitchH and ModulePitchV are the numerators of the quiet-zone fill pitches, and
        /// AdjustHumanReadable uses ModulePitchH as the base for every text metric it derives.
        /// </summary>
        private int modulePitchH;                                 // ドット間ピッチ横
        private int modulePitchV;                                 // ドット間ピッチ縦
        private int quietCells;                                   // QuietZoneサイズ
        private int moduleRadiationTime;                          // ドット位置のマーキング時間
        private TwoDimCodePatternType patternType;               // Pattern
        private SkipMarking skipMarking;                         // スキップマーキング
        /// <summary>
        /// One integer backs both ModuleFillDirectionHorizontal and ModuleFillDirectionVertical,
        /// which only cast it to their own enum, so the two views always hold the same number.
        /// </summary>
        private int moduleFillDirection;                         // 書き込み方向
        private int moduleSizeH;                                  // ドットサイズ横
        private int moduleSizeV;                                  // ドットサイズ縦
        private int moduleFillLines;                             // 書き込み本数
        /// <summary>
        /// Read by ModuleFillPitch only when PatternType is none of the four horizontal or vertical
        /// kinds; for those kinds the pitch is computed from the module size and line count
        /// instead.
        /// </summary>
        private int moduleFillPitch;                             // 書き込みピッチ
        private int moduleDiameter;                               // ドット上を塗りつぶす際のドットサイズ
        private bool surfacePreparation;                          // 表面あらし
        private int surfacePrepFillPitch;                        // 表面あらし印字ピッチ
        private int surfacePrepLaserPowerOffset = 1000;         // 表面あらし レーザパワーオフセット
        private int surfacePrepScanSpeedOffset = 1000;          // 表面あらし スキャンスピードオフセット
        /// <summary>
        /// Fields marked OptionalField may be absent from older streams; OnDeserializing writes
        /// their defaults before the stream is applied, so an absent field keeps that default
        /// rather than zero.
        /// </summary>
        [OptionalField]
        private int quietZoneFillType;                           // Quiet Zone塗りつぶし種別
        [OptionalField]
        private int quietZoneModuleFillLines;                    // Quiet Zone塗りつぶしモジュール単位塗りつぶし線数
        [OptionalField]
        private int quietZoneFillLaserPowerOffset;               // Quiet Zone塗りつぶ しレーザパワーオフセット
        [OptionalField]
        private int quietZoneFillScanSpeedOffset;                // Quiet Zone塗りつぶし スキャンスピードオフセット
        [OptionalField]
        private int quietZoneFillPulseCycleOffset;               // Quiet Zone塗りつぶし パルスサイクルオフセット

        /// <summary>
        /// Zero marks a quiet-zone line count that has not been set;
        /// InitializeQuietZoneModuleFillLines replaces only this value, so a stream that stores
        /// zero is treated the same as one that lacks the field.
        /// </summary>
        private const int InvalidQuietZoneModuleFillLines = 0;

        /// <summary>
        /// Defaults are read from the current machine parameters obtained through the service
        /// locator, so a shared editing context must be available whenever a subclass is
        /// constructed.
        /// </summary>
        protected TwoDimBarcodeObject(BarcodeKind kind, IFunctionLimitChecker funcLimChecker)
            : base(kind, funcLimChecker)
        {
            // This one object supplies every machine-dependent default below, including the
            // quiet-zone line count loaded at the end of the constructor.
            MachineParameters machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

            modulePitchH = machineParameters.TwoDimBarcodeModuleSizeInitial;
            modulePitchV = machineParameters.TwoDimBarcodeModuleSizeInitial;
            // With a horizontal pattern as the default, ModuleFillPitch is first computed as
            // moduleSizeV divided by moduleFillLines, not read from moduleFillPitch.
            patternType = TwoDimCodePatternType.Horizontal;
            skipMarking = SkipMarking.None;
            moduleFillDirection = 0;                                                         // 横方向
            // Size starts equal to pitch, and both directions start from the same initial machine
            // value, so a new code has square modules with matching size and pitch.
            moduleSizeH = modulePitchH;
            moduleSizeV = modulePitchV;
            moduleFillLines = machineParameters.TwoDimBarcodeModuleFillLinesInitial;
            // Integer division halves the default line width and drops any remainder: a width of
            // 101 gives 50.
            moduleFillPitch = machineParameters.LineWidthDefault / 2;
            // Spot time is the one pattern default taken from Constants rather than from machine
            // parameters.
            moduleRadiationTime = Constants.Default.ModuleRadiationTime;
            moduleDiameter = machineParameters.TwoDimBarcodeModuleDiameterInitial;
            // Same halving of the default line width as the module fill pitch above.
            surfacePrepFillPitch = machineParameters.LineWidthDefault / 2;

            InitializeOptionalFields();
            // quietZoneModuleFillLines still holds its default of 0 here, equal to
            // InvalidQuietZoneModuleFillLines, so this call always loads the machine's initial
            // quiet-zone line count for a new object.
            InitializeQuietZoneModuleFillLines(machineParameters);
        }

        /// <summary>ドット間ピッチ横</summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "TwoDimModuleWidthMin", "TwoDimModuleWidthMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.ModuleWidth)]
        [LocalizedDisplayNameAttribute("BarcodeModuleWidthName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int ModulePitchH
        {
            get { return modulePitchH; }
            set
            {
                modulePitchH = value;
                RaisePropertyChanged("ModulePitchH");
                // QuietZoneFillPitchHorizontal divides this pitch by the quiet-zone line count, so
                // its shown value changes whenever this pitch does.
                RaisePropertyChanged("QuietZoneFillPitchHorizontal");
            }
        }

        /// <summary>
        /// ドット間ピッチ縦
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "TwoDimModuleHeightMin", "TwoDimModuleHeightMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.ModuleHeight)]
        [LocalizedDisplayNameAttribute("BarcodeModuleHeightName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int ModulePitchV
        {
            get { return modulePitchV; }
            set
            {
                modulePitchV = value;
                RaisePropertyChanged("ModulePitchV");
                // The vertical quiet-zone pitch divides this value, so it is notified alongside.
                RaisePropertyChanged("QuietZoneFillPitchVertical");
            }
        }

        /// <summary>
        /// QuietZoneサイズ
        /// </summary>
        [TypeConverter(typeof(TwoDimCodeQuietCellsConverter))]
        [ShiftableRange("TwoDimQuietCellsMin", "TwoDimQuietCellsMax")]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.QuietCells)]
        [LocalizedDisplayNameAttribute("BarcodeQuietCellsName")]
        [LocalizedDescription("")]
        public int QuietCells
        {
            get { return quietCells; }
            set
            {
                quietCells = value;
                RaisePropertyChanged("QuietCells");
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid reread every property after a change, which matters
        /// because ModuleFillPitch switches between a computed and a stored value depending on this
        /// pattern.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.PatternType)]
        [LocalizedDisplayNameAttribute("BarcodePatternTypeName")]
        [LocalizedDescription("")]
        public TwoDimCodePatternType PatternType
        {
            get { return patternType; }
            set
            {
                patternType = value;
                RaisePropertyChanged("PatternType");
            }
        }

        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.SkipMarking)]
        [LocalizedDisplayNameAttribute("BarcodeSkipMarkingName")]
        [LocalizedDescription("")]
        public SkipMarking SkipMarking
        {
            get { return skipMarking; }
            set
            {
                skipMarking = value;
                RaisePropertyChanged("SkipMarking");
            }
        }

        /// <summary>ドットサイズ横</summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "TwoDimModuleWidthMin", "TwoDimModuleWidthMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.ModuleSizeH)]
        [LocalizedDisplayNameAttribute("BarcodeModuleSizeHName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int ModuleSizeH
        {
            get { return moduleSizeH; }
            set
            {
                moduleSizeH = value;
                RaisePropertyChanged("ModuleSizeH");
                // ModuleFillPitch reads moduleSizeH for vertical patterns, so its notice is raised
                // on every change, even when the current pattern leaves the pitch unchanged.
                RaisePropertyChanged("ModuleFillPitch");
            }
        }

        /// <summary>
        /// ドットサイズ縦
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "TwoDimModuleHeightMin", "TwoDimModuleHeightMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.ModuleSizeV)]
        [LocalizedDisplayNameAttribute("BarcodeModuleSizeVName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int ModuleSizeV
        {
            get { return moduleSizeV; }
            set
            {
                moduleSizeV = value;
                RaisePropertyChanged("ModuleSizeV");
                // For horizontal patterns moduleSizeV is the dividend of ModuleFillPitch, hence
                // the second notice.
                RaisePropertyChanged("ModuleFillPitch");
            }
        }

        /// <summary>
        /// 書き込み本数
        /// </summary>
        [ShiftableRange(typeof(int), "TwoDimModuleFillLinesMin", "TwoDimModuleFillLinesMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.ModuleFillLines)]
        [LocalizedDisplayNameAttribute("BarcodeModuleFillLinesName")]
        [LocalizedDescription("")]
        public int ModuleFillLines
        {
            get { return moduleFillLines; }
            set
            {
                moduleFillLines = value;
                RaisePropertyChanged("ModuleFillLines");
                // The line count is the divisor of ModuleFillPitch for all four computed patterns.
                RaisePropertyChanged("ModuleFillPitch");
            }
        }

        /// <summary>
        /// 書き込みピッチ（読み取り専用）
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.ModuleFillPitch)]
        [LocalizedDisplayNameAttribute("RES_TwoDimCodeModuleFillPitchName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        [ShiftableRange(int.MinValue, int.MaxValue)]
        public int ModuleFillPitch
        {
            get
            {
                // Example: a horizontal pattern with moduleSizeV 50 and moduleFillLines 4 gives 50
                // / 4 = 12.5, rounded away from zero to 13; Horizontal and RasterHorizontal divide
                // the vertical size, Vertical and RasterVertical the horizontal size.
                switch (patternType)
                {
                    case TwoDimCodePatternType.Horizontal:
                    case TwoDimCodePatternType.RasterHorizontal:
                        return (int)Math.Round((double)(moduleSizeV) / (double)(moduleFillLines), MidpointRounding.AwayFromZero);
                    case TwoDimCodePatternType.Vertical:
                    case TwoDimCodePatternType.RasterVertical:
                        return (int)Math.Round((double)(moduleSizeH) / (double)(moduleFillLines), MidpointRounding.AwayFromZero);
                    default:
                        // Any other pattern returns the value last written by the setter; under
                        // the four computed patterns that stored value is kept but not read.
                        return moduleFillPitch;
                }
            }
            set
            {
                // ReadOnly(true) stops the property grid from editing this property, but code can
                // still write the stored value here.
                moduleFillPitch = value;
                RaisePropertyChanged("ModuleFillPitch");
            }
        }

        /// <summary>
        /// 書き込み方向
        /// </summary>
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.ModuleFillDirectionHorizontal)]
        [LocalizedDisplayNameAttribute("BarcodeModuleFillDirectionHorizontalName")]
        [LocalizedDescription("")]
        public TwoDimCodeHorizontalDirection ModuleFillDirectionHorizontal
        {
            // The cast keeps whatever integer is stored, including one the enum does not name.
            get { return (TwoDimCodeHorizontalDirection)moduleFillDirection; }
            set
            {
                moduleFillDirection = (int)value;
                RaisePropertyChanged("ModuleFillDirectionHorizontal");
                // Both notices are raised because the vertical view reads the same field and
                // changes with it.
                RaisePropertyChanged("ModuleFillDirectionVertical");
            }
        }

        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.ModuleFillDirectionVertical)]
        [LocalizedDisplayNameAttribute("BarcodeModuleFillDirectionVerticalName")]
        [LocalizedDescription("")]
        public TwoDimCodeVerticalDirection ModuleFillDirectionVertical
        {
            get { return (TwoDimCodeVerticalDirection)moduleFillDirection; }
            set
            {
                moduleFillDirection = (int)value;
                RaisePropertyChanged("ModuleFillDirectionVertical");
                RaisePropertyChanged("ModuleFillDirectionHorizontal");
            }
        }

        /// <summary>
        /// ドット位置のマーキング時間
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange(typeof(int), "TwoDimSpotTimeMin", "TwoDimSpotTimeMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.RadiationTime)]
        [LocalizedDisplayNameAttribute("BarcodeSpotTimeName")]
        [LocalizedDescription("")]
        public int RadiationTime
        {
            get { return moduleRadiationTime; }
            set
            {
                moduleRadiationTime = value;
                RaisePropertyChanged("RadiationTime");
            }
        }

        /// <summary>ドット上を塗りつぶす際のドットサイズ</summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "TwoDimModuleHeightMin", "TwoDimModuleHeightMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.ModuleDiameter)]
        [LocalizedDisplayNameAttribute("BarcodeModuleDiameterName")]
        [LocalizedDescription("")]
        public int ModuleDiameter
        {
            get { return moduleDiameter; }
            set
            {
                moduleDiameter = value;
                RaisePropertyChanged("ModuleDiameter");
            }
        }

        /// <summary>Quiet Zoneの塗りつぶし種別</summary>
        [LocalizedCategoryName("RES_TwoDimCodeQuietZoneFillCat")]
        [PropertyOrder((int)DisplayOrder.QuietZoneFillType)]
        [LocalizedDisplayNameAttribute("RES_TwoDimCodeQuietZoneFillTypeName")]
        [LocalizedDescription("")]
        [RefreshProperties(RefreshProperties.All)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TWODIM_QUIETZONE)]
        public TwoDimCodeQuietZoneFill QuietZoneFillType
        {
            // The stored integer is cast without a check here; an undefined value is only
            // corrected after deserialization.
            get { return (TwoDimCodeQuietZoneFill)quietZoneFillType; }
            set
            {
                quietZoneFillType = (int)value;
                RaisePropertyChanged("QuietZoneFillType");
            }
        }

        /// <summary>
        /// Quiet Zoneの塗りつぶし種別が"Specified"であるときの
        /// モジュール単位塗りつぶし線数
        /// </summary>
        [ShiftableRange(typeof(int), "TwoDimModuleFillLinesMin", "TwoDimModuleFillLinesMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [LocalizedCategoryName("RES_TwoDimCodeQuietZoneFillCat")]
        [PropertyOrder((int)DisplayOrder.QuietZoneModuleFillLines)]
        [LocalizedDisplayNameAttribute("RES_TwoDimCodeQuietZoneModuleFillLinesName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TWODIM_QUIETZONE)]
        public int QuietZoneModuleFillLines
        {
            get { return quietZoneModuleFillLines; }
            set
            {
                quietZoneModuleFillLines = value;
                RaisePropertyChanged("QuietZoneModuleFillLines");
                // Both quiet-zone pitches divide by this count, so both are notified although only
                // one property was set.
                RaisePropertyChanged("QuietZoneFillPitchHorizontal");
                RaisePropertyChanged("QuietZoneFillPitchVertical");
            }
        }

        /// <summary>
        /// 横方向塗りつぶしピッチ
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("RES_TwoDimCodeQuietZoneFillCat")]
        [PropertyOrder((int)DisplayOrder.QuietZoneFillPitchHorizontal)]
        [LocalizedDisplayNameAttribute("RES_TwoDimCodeQuietZoneFillPitchHorizontalName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        [ShiftableRange(int.MinValue, int.MaxValue)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TWODIM_QUIETZONE)]
        public int QuietZoneFillPitchHorizontal
        {
            // A half rounds away from zero, as in ModuleFillPitch: a pitch of 25 over 2 lines gives
            // 13. The result is meaningful only after QuietZoneModuleFillLines holds a nonzero
            // count.
            get { return (int)Math.Round((double)modulePitchH / (double)QuietZoneModuleFillLines, MidpointRounding.AwayFromZero); }
        }

        /// <summary>
        /// 縦方向塗りつぶしピッチ
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("RES_TwoDimCodeQuietZoneFillCat")]
        [PropertyOrder((int)DisplayOrder.QuietZoneFillPitchVertical)]
        [LocalizedDisplayNameAttribute("RES_TwoDimCodeQuietZoneFillPitchVerticalName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        [ShiftableRange(int.MinValue, int.MaxValue)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TWODIM_QUIETZONE)]
        public int QuietZoneFillPitchVertical
        {
            // This uses the same rounding as the horizontal pitch and has the same nonzero
            // precondition on the line count.
            get { return (int)Math.Round((double)modulePitchV / (double)QuietZoneModuleFillLines, MidpointRounding.AwayFromZero); }
        }

        /// <summary>
        /// Quiet Zone塗りつぶし部 レーザパワーオフセット
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [LocalizedCategoryName("RES_TwoDimCodeQuietZoneFillCat")]
        [PropertyOrder((int)DisplayOrder.QuietZoneFillLaserPowerOffset)]
        [LocalizedDisplayNameAttribute("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        [FixedPoint(1, 0)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TWODIM_QUIETZONE)]
        public int QuietZoneFillLaserPowerOffset
        {
            get { return quietZoneFillLaserPowerOffset; }
            set
            {
                quietZoneFillLaserPowerOffset = value;
                RaisePropertyChanged("QuietZoneFillLaserPowerOffset");
            }
        }

        /// <summary>
        /// Quiet Zone塗りつぶし部 スキャンスピードオフセット
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [LocalizedCategoryName("RES_TwoDimCodeQuietZoneFillCat")]
        [PropertyOrder((int)DisplayOrder.QuietZoneFillScanSpeedOffset)]
        [LocalizedDisplayNameAttribute("ScanSpeedOffsetName")]
        [LocalizedDescription("")]
        [FixedPoint(1, 0)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TWODIM_QUIETZONE)]
        public int QuietZoneFillScanSpeedOffset
        {
            get { return quietZoneFillScanSpeedOffset; }
            set
            {
                quietZoneFillScanSpeedOffset = value;
                RaisePropertyChanged("QuietZoneFillScanSpeedOffset");
            }
        }

        /// <summary>
        /// Quiet Zone塗りつぶし部 パルスサイクルオフセット
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("RES_TwoDimCodeQuietZoneFillCat")]
        [PropertyOrder((int)DisplayOrder.QuietZoneFillPulseCycleOffset)]
        [LocalizedDisplayNameAttribute("PulseCycleOffsetName")]
        [LocalizedDescription("")]
        [FixedPoint(1, 0)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE, FunctionLimitKeys.FLK_TWODIM_QUIETZONE)]
        public int QuietZoneFillPulseCycleOffset
        {
            get { return quietZoneFillPulseCycleOffset; }
            set
            {
                quietZoneFillPulseCycleOffset = value;
                RaisePropertyChanged("QuietZoneFillPulseCycleOffset");
            }
        }

        /// <summary>
        /// QuietZoneサイズの最小値（セル数）
        /// </summary>
        [Browsable(false)]
        public abstract int MinQuietCells { get; }

        /// <summary>
        /// 書き込み方向
        /// </summary>
        [Browsable(false)]
        public int ModuleFillDirection
        {
            // Raw integer access to the shared direction field; it raises the notices of the two
            // enum views rather than one for its own name, since those are the properties the grid
            // shows.
            get { return moduleFillDirection; }
            set
            {
                moduleFillDirection = value;
                RaisePropertyChanged("ModuleFillDirectionVertical");
                RaisePropertyChanged("ModuleFillDirectionHorizontal");
            }
        }

        /// <summary>
        /// 白黒反転
        /// </summary>
        [Browsable(false)]
        public override bool Invert
        {
            // This and the next three overrides only delegate to the base and add
            // Browsable(false), which hides the inherited setting from the property grid for
            // two-dimensional codes.
            get { return base.Invert; }
            set { base.Invert = value; }
        }

        /// <summary>
        /// レーザーパワー可変制御値調整値（1.0%単位）
        /// </summary>
        [Browsable(false)]
        public override int LaserPowerOffset
        {
            get { return base.LaserPowerOffset; }
            set { base.LaserPowerOffset = value; }
        }

        /// <summary>
        /// 走査スピード可変制御値調整値（1.0%単位）
        /// </summary>
        [Browsable(false)]
        public override int ScanSpeedOffset
        {
            get { return base.ScanSpeedOffset; }
            set { base.ScanSpeedOffset = value; }
        }

        /// <summary>
        /// パルスサイクル可変制御値調整値（1.0%単位）
        /// </summary>
        [Browsable(false)]
        public override int PulseCycleOffset
        {
            get { return base.PulseCycleOffset; }
            set { base.PulseCycleOffset = value; }
        }

        /// <summary>
        /// Each text metric still at zero is derived from ModulePitchH while nonzero metrics keep
        /// their values; the horizontal text offset is then recomputed from the string on every
        /// call, and the vertical offset from WholeHeight only when centeringOnly is false.
        /// </summary>
        public override void AdjustHumanReadable(string humanReadable, bool centeringOnly, bool edit2D = false)
        {
            if (this.CharWidth == 0)
            {
                this.CharWidth = this.CalcCharWidth(this.ModulePitchH);
            }

            if (this.CharHeight == 0)
            {
                this.CharHeight = this.CalcCharHeight(this.ModulePitchH);
            }

            if (this.CharInterval == 0)
            {
                this.CharInterval = this.CalcCharInterval(this.ModulePitchH);
            }
            if (this.LineInterval == 0)
            {
                this.LineInterval = this.CalcLineInterval(this.ModulePitchH);
            }
            this.TextOffsetX = this.CalcTextOffsetXFromHumanReadable(humanReadable);
            if (!centeringOnly)
            {
                this.TextOffsetY = this.CalcTextOffsetY(this.WholeHeight);
            }
        }

        /// <summary>
        /// Encodes the one character with EncodingBox.SJIS_FB and accepts it when the resulting
        /// code lies in one of two inclusive two-byte ranges or is a line feed or carriage return;
        /// a fallback exception from the encoding makes it unacceptable.
        /// </summary>
        protected bool IsAcceptableInKanjiMode(char c)
        {
            try
            {
                byte[] bytes = EncodingBox.SJIS_FB.GetBytes(new[] { c });
                // Two bytes are joined high byte first, so bytes 0x88 and 0x9F give 0x889F, which
                // lies in the first range; a single byte is used as it is.
                var rawData = (ushort)(bytes.Length > 1 ? bytes[0] << 8 | bytes[1] : bytes[0]);

                // 改行文字は"漢字モード"での入力可否判定では例外扱いとする
                return (rawData == '\n' ||
                        rawData == '\r' ||
                        (rawData >= 0x8140 && rawData <= 0x9FFC) ||
                        (rawData >= 0xE040 && rawData <= 0xEAA4));
            }
            catch (EncoderFallbackException)
            {
                // Either fallback exception means the character has no usable encoding, so it is
                // rejected here instead of being passed to the caller.
                return false;
            }
            catch (DecoderFallbackException)
            {
                return false;
            }
        }

        /// <summary>
        /// 設定可能機能リストを返す
        /// </summary>
        /// <returns>設定可能機能リスト</returns>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
        {

            // The base list is only appended to; every early return hands it back unchanged.
            IList<MarkingDataBase.CombCheckFunctions> result = base.GetMyValidFunction();

            // An object not resolved as markable adds nothing.
            if (!MarkingObjectPropertyResolver.GetIsMarkableResolved(this))
            {
                return result;
            }

            // A missing parent group, or one that is not markable, likewise adds nothing.
            var group = this.GetParent<ObjectGroup>();

            if (group == null || !group.IsMarkable)
            {
                return result;
            }

            // In LpMSZCompat mode skip marking is reported from the file-level
            // FormerBarcodeSkipMarking flag regardless of this object's SkipMarking; in any other
            // mode it is reported when SkipMarking is anything other than None.
            PlatformCompatibleMode platformMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(this);
            if (platformMode == PlatformCompatibleMode.LpMSZCompat)
            {
                var file = this.GetParent<MarkingFile>();
                // A missing file or missing General section counts as the flag being off.
                if (file != null && file.General != null && file.General.FormerBarcodeSkipMarking)
                {
                    result.Add(MarkingDataBase.CombCheckFunctions.SKIP_MARKING);
                }
            }
            else
            {
                if (this.SkipMarking != SkipMarking.None)
                {
                    result.Add(MarkingDataBase.CombCheckFunctions.SKIP_MARKING);
                }
            }
            return result;
        }

        /// <summary>
        /// Shared by the constructor and OnDeserializing so new and deserialized objects start from
        /// the same quiet-zone defaults: fill type LightModule and each of the three offsets at
        /// 1000.
        /// </summary>
        private void InitializeOptionalFields()
        {
            this.quietZoneFillType = (int)TwoDimCodeQuietZoneFill.LightModule;
            this.quietZoneFillLaserPowerOffset = 1000;
            this.quietZoneFillScanSpeedOffset = 1000;
            this.quietZoneFillPulseCycleOffset = 1000;
        }

        /// <summary>
        /// Runs before the formatter applies the stream's values, so an OptionalField missing from
        /// an older stream keeps the default set here.
        /// </summary>
        [OnDeserializing]
        [SuppressMessage("Microsoft.Usage", "CA1801:AvoidUnusedParameters", MessageId = "context", Justification = "WPFにシリアライズ・デシリアライズするため")]
        private void OnDeserializing(StreamingContext context)
        {
            this.InitializeOptionalFields();
            // Set explicitly because a deserialized object runs neither its constructor nor its
            // field initializers; a stream without this field leaves the sentinel in place.
            this.quietZoneModuleFillLines = InvalidQuietZoneModuleFillLines;

            // Only for ExternalData usage is the object registered with the context as a
            // delay-initialize item; for other usages this method leaves the line count as read or
            // at the sentinel.
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                DeserializationContextHelper.AddDelayInitializeItem(context, this);
            }
        }

        [OnDeserialized]
        [SuppressMessage("Microsoft.Usage", "CA1801:AvoidUnusedParameters", MessageId = "context", Justification = "WPFにシリアライズ・デシリアライズするため")]
        private void OnDeserialized(StreamingContext context)
        {
            // An integer that matches no enum member, for example from a newer or damaged stream,
            // is replaced with LightModule.
            if (!Enum.IsDefined(typeof(TwoDimCodeQuietZoneFill), quietZoneFillType))
            {
                // 値不正時は"ドットで塗りつぶし"に補正
                quietZoneFillType = (int)TwoDimCodeQuietZoneFill.LightModule;
            }
        }

        /// <summary>
        /// Receives machine parameters after deserialization and replaces the quiet-zone line count
        /// only when the stream left the sentinel, so a nonzero stored count survives.
        /// </summary>
        void IDelayInitializeItem.Initialize(MachineParameters machineParameters)
        {
            this.InitializeQuietZoneModuleFillLines(machineParameters);
        }

        private void InitializeQuietZoneModuleFillLines(MachineParameters machineParameters)
        {
            if (this.quietZoneModuleFillLines == InvalidQuietZoneModuleFillLines)
            {
                // Example: an external object whose stream had no line count ends with the
                // machine's TwoDimBarcodeQuietZoneModuleFillLinesInitial.
                this.quietZoneModuleFillLines = machineParameters.TwoDimBarcodeQuietZoneModuleFillLinesInitial;
            }
        }
    }
}
