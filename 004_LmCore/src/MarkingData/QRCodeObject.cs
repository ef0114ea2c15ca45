/*
 * Holds the settings for a QR-family two-dimensional barcode (standard QR, Micro QR and iQR,
 * selected by the inherited Kind) and checks whether marking text fits the chosen encoding mode. A
 * static constructor builds the version-label lists once, and the static version helpers translate
 * between a stored Version number, a list index and a label text; iQR rectangular versions are
 * stored as negative numbers. The constructor creates five pattern-setting objects, adds them to
 * the object's settings collection and exposes them through flat forwarding properties, and Clone
 * gives the copy fresh clones of them. QRMode and IQRMode share one backing field, which the
 * serialization hooks mirror into a legacy field and restore from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Class of an object which has the conditions to print a two-dimensional barcode.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(QRCodeConverter))]
    [LocalizedDisplayName("ObjTypeBarQRName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_BARCODE)]
    [CompatibilitySupport]
    public class QRCodeObject : TwoDimBarcodeObject, IEnumFilter
    {
        /// <summary>
        /// Highest version number offered for each variant. MAX_QR1_VER caps the list in
        /// GetVersionList for non-Model2 models under a non-Gbt18284 standard. The two iQR counts
        /// size iqrVersionList and split it into square indices 1..31 and rectangular indices
        /// 32..46.
        /// </summary>
        private const int MAX_QR1_VER = 14;
        private const int MAX_QR2_VER = 22;
        private const int MAX_MQR_VER = 4;
        private const int MAX_IQR_SQUARE_VER = 31;
        private const int MAX_IQR_RECT_VER = 15;

        /// <summary>
        /// Each pattern is a single bracket class because IsValidText tests one character at a time
        /// against it. CR and LF are allowed in both. ALNUM_REGEX adds uppercase letters, space and
        /// the listed symbols, so 'a' fails it while 'A' and '$' pass.
        /// </summary>
        private const string NUM_REGEX = @"[0-9\r\n]";
        private const string ALNUM_REGEX = @"[0-9A-Z $%*+\-./:\r\n]";

        /// <summary>
        /// The two dimensions of iQR rectangular versions R1..R15, one row per version in order.
        /// The static constructor reads row k for version k+1, so row 0 produces the label R1
        /// (5×19).
        /// </summary>
        private static readonly int[,] IQR_RECT =
        {
            {  5,  19 }, {  5,  29 }, {  7,  29 }, {  9,  29 }, {  9,  35 },
            { 11,  35 }, { 13,  35 }, { 15,  47 }, { 19,  59 }, { 23,  71 },
            { 27,  83 }, { 31,  95 }, { 35, 107 }, { 39, 119 }, { 43, 131 }
        };

        /// <summary>
        /// Version labels indexed by list position, built once in the static constructor. Index 0
        /// is always the automatic-size entry, so a stored Version of 0 maps to that label for
        /// every variant.
        /// </summary>
        private static readonly string[] qrVersionList;
        private static readonly string[] mqrVersionList;
        private static readonly string[] iqrVersionList;

        /// <summary>
        /// Sort keys for the property grid through PropertyOrder. Barcode settings start at 100 and
        /// pattern settings at 200, and later members are numbered implicitly: Model = 101, Version
        /// = 105, MarginRepeatPrintCount = 205, DarkModuleEnabled = 206. Within each pattern group
        /// the repeat count comes last even though its property is declared earlier. Inserting a
        /// member renumbers everything after it in its block.
        /// </summary>
        private enum DisplayOrder
        {
            Standard = 100,
            Model,
            QRMode,
            Mode,
            ErrorCorrectLevel,
            Version,
            MarginEnabled = 200,
            MarginPatternCode,
            MarginLaserPowerOffset,
            MarginScanSpeedOffset,
            MarginPulseCycleOffset,
            MarginRepeatPrintCount,
            DarkModuleEnabled,
            DarkModulePatternCode,
            DarkModuleLaserPowerOffset,
            DarkModuleScanSpeedOffset,
            DarkModulePulseCycleOffset,
            DarkModuleRepeatPrintCount,
            LightModuleEnabled,
            LightModulePatternCode,
            LightModuleLaserPowerOffset,
            LightModuleScanSpeedOffset,
            LightModulePulseCycleOffset,
            LightModuleRepeatPrintCount,
            AlignmentEnabled,
            AlignmentPatternCode,
            AlignmentLaserPowerOffset,
            AlignmentScanSpeedOffset,
            AlignmentPulseCycleOffset,
            AlignmentRepeatPrintCount,
            FinderEnabled,
            FinderPatternCode,
            FinderLaserPowerOffset,
            FinderScanSpeedOffset,
            FinderPulseCycleOffset,
            FinderRepeatPrintCount,
        }

        /// <summary>
        /// A new object starts as Model2 with error correction M, and version 0 selects the
        /// automatic-size label.
        /// </summary>
        private QRModel model = QRModel.Model2;
        /// <summary>
        /// standard is an OptionalField, so a stream without it deserializes with the 0 that
        /// OnDeserializing sets.
        /// </summary>
        [OptionalField] private int standard;
        private int version;
        private int mode = 1; // 旧バージョン互換用であり、実データで使用するものではない
        /// <summary>
        /// Holds the mode for both QRMode and IQRMode; the number is read through whichever enum
        /// fits Kind. It is nullable so OnDeserialized can tell that a stream lacked it and fall
        /// back to mode. Both mode getters read .Value, so it must hold a value before they run.
        /// </summary>
        [OptionalField] private int? mode2;
        private QRErrorCorrection errorCorrection = QRErrorCorrection.M;

        /// <summary>
        /// Each of these is created and added to the settings collection in the constructor and
        /// replaced as a set in Clone. The forwarding properties below dereference them without
        /// null checks.
        /// </summary>
        private TwoDimCodePatternSetting darkModule;
        private TwoDimCodePatternSetting alignment;
        private TwoDimCodePatternSetting lightModule;
        private TwoDimCodePatternSetting margin;
        private TwoDimCodePatternSetting finder;

        #region Constructor

        /// <summary>
        /// Fills the three label arrays before any instance or static helper reads them. An entry's
        /// position in its array is the list index that the version helpers use.
        /// </summary>
        static QRCodeObject()
        {
            // 自動
            qrVersionList = new string[MAX_QR2_VER + 1];
            qrVersionList[0] = LmData.Properties.Resources.AutoSymbolSize;
            // 1～22
            for (int i = 1; i <= MAX_QR2_VER; ++i)
            {
                // Standard QR side length grows by 4 modules per version: version 1 gives 21, so
                // its label is "1 (21×21)", and version 22 gives 105.
                int n = 17 + i * 4;
                qrVersionList[i] = string.Format("{0} ({1}×{1})", i, n);
            }

            // 自動
            mqrVersionList = new string[MAX_MQR_VER + 1];
            mqrVersionList[0] = LmData.Properties.Resources.AutoSymbolSize;
            // M1～M4
            for (int i = 1; i <= MAX_MQR_VER; ++i)
            {
                // Micro QR grows by 2 modules per version: M1 is 11×11 and M4 is 17×17.
                int n = 9 + i * 2;
                mqrVersionList[i] = string.Format("M{0} ({1}×{1})", i, n);
            }

            // 自動
            iqrVersionList = new string[1 + MAX_IQR_SQUARE_VER + MAX_IQR_RECT_VER];
            // The array holds the automatic entry, then 31 square and 15 rectangular labels, 47
            // entries in all.
            iqrVersionList[0] = LmData.Properties.Resources.AutoSymbolSize;
            // S01～S31
            for (int i = 1; i <= MAX_IQR_SQUARE_VER; ++i)
            {
                // Square iQR sides grow by 2 up to version 10 and by 4 after that: version 1 is 9,
                // version 10 is 27, version 11 is 31 and version 31 is 111.
                int n = (i <= 10) ? 7 + i * 2 : i * 4 - 13;
                iqrVersionList[i] = string.Format("{0} ({1}×{1})", i, n);
            }
            // R1～R15
            for (int i = 1; i <= MAX_IQR_RECT_VER; ++i)
            {
                // Rectangular labels follow the square ones, so R1 sits at index 32 and R15 at
                // index 46. k turns the 1-based version into a table row.
                int k = i - 1;
                iqrVersionList[MAX_IQR_SQUARE_VER + i] = string.Format("R{0} ({1}×{2})", i, IQR_RECT[k, 0], IQR_RECT[k, 1]);
            }
        }

        /// <summary>
        /// Creates the five pattern settings with this object as their owner. Only darkModule is
        /// created with true as the second argument, and the numeric third arguments are passed
        /// through unchanged. funcLimChecker goes to the base constructor and defaults to null.
        /// </summary>
        public QRCodeObject(BarcodeKind kind, IFunctionLimitChecker funcLimChecker = null)
            : base(kind, funcLimChecker)
        {
            // Patternオブジェクトの生成
            margin = new TwoDimCodePatternSetting(this, false, 8752);
            darkModule = new TwoDimCodePatternSetting(this, true, 33071);
            lightModule = new TwoDimCodePatternSetting(this, false, 33071);
            alignment = new TwoDimCodePatternSetting(this, false, 8755);
            finder = new TwoDimCodePatternSetting(this, false, 8754);

            // The settings are added in this order, and Clone re-adds its copies in the same
            // order.
            this.Add(margin);
            this.Add(darkModule);
            this.Add(lightModule);
            this.Add(alignment);
            this.Add(finder);

            // The initial mode value is 1, the same value OnDeserialized falls back to when a
            // stored mode is not defined.
            this.mode2 = 1;
        }
        #endregion //Constructor

        #region Properties

        [RefreshProperties(RefreshProperties.All)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1350_1)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Standard)]
        [LocalizedDisplayName("RES_QRCodeStandardName")]
        public QRStandard Standard
        {
            // Stored as an int, so the OnDeserializing default of 0 applies, and cast to
            // QRStandard on every read. Changing it can change the version list and the characters
            // IsValidText accepts in Kanji and Auto modes.
            get { return (QRStandard)standard; }
            set { standard = (int)value; RaisePropertyChanged("Standard"); }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Model)]
        [LocalizedDisplayName("BarcodeModelName")]
        public QRModel Model
        {
            get { return model; }
            // Read only by GetVersionList, and only for kinds other than Micro QR and iQR under a
            // non-Gbt18284 standard. Any model other than Model2 then limits the list to automatic
            // plus versions 1..14.
            set { model = value; RaisePropertyChanged("Model"); }
        }

        [TypeConverter(typeof(QRCodeVersionConverter))]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Version)]
        [LocalizedDisplayName("BarcodeVersionName")]
        public int Version
        {
            // Stored without range checks against the list for the current Kind. For iQR a
            // positive value is a square version and a negative value a rectangular one, so -3
            // means R3, as the static helpers below map it.
            get { return version; }
            set { version = value; RaisePropertyChanged("Version"); }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.QRMode)]
        [LocalizedDisplayName("QRBarcodeModeName")]
        public QRMode QRMode
        {
            // Reads and writes the same mode2 field as IQRMode and reinterprets the number through
            // QRMode. The change event names the property that applies to the current Kind, so for
            // iQR it reads IQRMode even when the value was set through QRMode.
            get { return (QRMode)mode2.Value; }
            set
            {
                mode2 = (int)value;
                if (Kind == BarcodeKind.IQR)
                    RaisePropertyChanged("IQRMode");
                else
                    RaisePropertyChanged("QRMode");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Mode)]
        [LocalizedDisplayName("IQRBarcodeModeName")]
        public IQRMode IQRMode
        {
            // Mirror of QRMode over the same field. Setting either one changes both, so the two
            // never disagree on the stored number, only on the enum it is read through.
            get { return (IQRMode)mode2.Value; }
            set
            {
                mode2 = (int)value;
                if (Kind == BarcodeKind.IQR)
                    RaisePropertyChanged("IQRMode");
                else
                    RaisePropertyChanged("QRMode");
            }
        }

        [TypeConverter(typeof(EnumFilterConverter))]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.ErrorCorrectLevel)]
        [LocalizedDisplayName("BarcodeErrorCorrName")]
        public QRErrorCorrection ErrorCorrection
        {
            // GetMembers below lists the allowed values for each Kind, but this setter does not
            // check them.
            get { return errorCorrection; }
            set { errorCorrection = value; RaisePropertyChanged("ErrorCorrection"); }
        }

        /// <summary>
        /// Internal access to the whole margin setting. The public Margin* properties forward
        /// single fields of it and raise change events under their own names.
        /// </summary>
        internal TwoDimCodePatternSetting Margin { get { return margin; } }

        [TypeConverter(typeof(BoolToOnOffConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.MarginEnabled)]
        [LocalizedDisplayName("BarcodePatternEnabledName", "BarcodeQuietZoneName")]
        [LocalizedDescription("")]
        public bool MarginEnabled
        {
            // IsNeedDrawQuietZone is the inverse of this flag, so turning the margin pattern on
            // reports that no separate quiet zone needs drawing.
            get { return margin.Enabled; }
            set { margin.Enabled = value; RaisePropertyChanged("MarginEnabled"); }
        }

        [TypeConverter(typeof(PatternCodeConverter))]
        [MergableProperty(false)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.MarginPatternCode)]
        [LocalizedDisplayName("BarcodePatternCodeName", "BarcodeQuietZoneName")]
        [LocalizedDescription("")]
        public int MarginPatternCode
        {
            // Forwarded without validation. MergableProperty(false) keeps it out of a property
            // grid when several objects are selected at once.
            get { return margin.PatternCode; }
            set { margin.PatternCode = value; RaisePropertyChanged("MarginPatternCode"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.MarginRepeatPrintCount)]
        [LocalizedDisplayName("OverwritingCountName", "BarcodeQuietZoneName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        public int MarginRepeatPrintCount
        {
            // The range comes from the named ShiftableRange keys, but this setter stores the value
            // unchecked.
            get { return margin.RepeatPrintCount; }
            set { margin.RepeatPrintCount = value; RaisePropertyChanged("MarginRepeatPrintCount"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.MarginLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName", "BarcodeQuietZoneName")]
        [LocalizedDescription("")]
        public int MarginLaserPowerOffset
        {
            get { return margin.LaserPowerOffset; }
            // Each offset property is a pass-through: get reads the setting's field, and set
            // writes it and raises a change named after this wrapper, not after the setting's own
            // property.
            set { margin.LaserPowerOffset = value; RaisePropertyChanged("MarginLaserPowerOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.MarginScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName", "BarcodeQuietZoneName")]
        [LocalizedDescription("")]
        public int MarginScanSpeedOffset
        {
            get { return margin.ScanSpeedOffset; }
            set { margin.ScanSpeedOffset = value; RaisePropertyChanged("MarginScanSpeedOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.MarginPulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName", "BarcodeQuietZoneName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int MarginPulseCycleOffset
        {
            get { return margin.PulseCycleOffset; }
            set { margin.PulseCycleOffset = value; RaisePropertyChanged("MarginPulseCycleOffset"); }
        }

        internal TwoDimCodePatternSetting DarkModule { get { return darkModule; } }

        [TypeConverter(typeof(BoolToOnOffConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.DarkModuleEnabled)]
        [LocalizedDisplayName("BarcodePatternEnabledName", "BarcodeDarkModuleName")]
        [LocalizedDescription("")]
        public bool DarkModuleEnabled
        {
            // Same forwarding pattern as the margin group. This flag does not affect
            // IsNeedDrawQuietZone, which looks only at the margin.
            get { return darkModule.Enabled; }
            set { darkModule.Enabled = value; RaisePropertyChanged("DarkModuleEnabled"); }
        }

        [TypeConverter(typeof(PatternCodeConverter))]
        [MergableProperty(false)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.DarkModulePatternCode)]
        [LocalizedDisplayName("BarcodePatternCodeName", "BarcodeDarkModuleName")]
        [LocalizedDescription("")]
        public int DarkModulePatternCode
        {
            get { return darkModule.PatternCode; }
            set { darkModule.PatternCode = value; RaisePropertyChanged("DarkModulePatternCode"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.DarkModuleRepeatPrintCount)]
        [LocalizedDisplayName("OverwritingCountName", "BarcodeDarkModuleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        public int DarkModuleRepeatPrintCount
        {
            get { return darkModule.RepeatPrintCount; }
            set { darkModule.RepeatPrintCount = value; RaisePropertyChanged("DarkModuleRepeatPrintCount"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.DarkModuleLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName", "BarcodeDarkModuleName")]
        [LocalizedDescription("")]
        public int DarkModuleLaserPowerOffset
        {
            get { return darkModule.LaserPowerOffset; }
            set { darkModule.LaserPowerOffset = value; RaisePropertyChanged("DarkModuleLaserPowerOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.DarkModuleScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName", "BarcodeDarkModuleName")]
        [LocalizedDescription("")]
        public int DarkModuleScanSpeedOffset
        {
            get { return darkModule.ScanSpeedOffset; }
            set { darkModule.ScanSpeedOffset = value; RaisePropertyChanged("DarkModuleScanSpeedOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.DarkModulePulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName", "BarcodeDarkModuleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int DarkModulePulseCycleOffset
        {
            get { return darkModule.PulseCycleOffset; }
            set { darkModule.PulseCycleOffset = value; RaisePropertyChanged("DarkModulePulseCycleOffset"); }
        }

        internal TwoDimCodePatternSetting LightModule { get { return lightModule; } }

        [TypeConverter(typeof(BoolToOnOffConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.LightModuleEnabled)]
        [LocalizedDisplayName("BarcodePatternEnabledName", "BarcodeLightModuleName")]
        [LocalizedDescription("")]
        public bool LightModuleEnabled
        {
            // Light-module group, forwarding to lightModule in the same six-property shape as the
            // margin group.
            get { return lightModule.Enabled; }
            set { lightModule.Enabled = value; RaisePropertyChanged("LightModuleEnabled"); }
        }

        [TypeConverter(typeof(PatternCodeConverter))]
        [MergableProperty(false)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.LightModulePatternCode)]
        [LocalizedDisplayName("BarcodePatternCodeName", "BarcodeLightModuleName")]
        [LocalizedDescription("")]
        public int LightModulePatternCode
        {
            get { return lightModule.PatternCode; }
            set { lightModule.PatternCode = value; RaisePropertyChanged("LightModulePatternCode"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.LightModuleRepeatPrintCount)]
        [LocalizedDisplayName("OverwritingCountName", "BarcodeLightModuleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        public int LightModuleRepeatPrintCount
        {
            get { return lightModule.RepeatPrintCount; }
            set { lightModule.RepeatPrintCount = value; RaisePropertyChanged("LightModuleRepeatPrintCount"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.LightModuleLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName", "BarcodeLightModuleName")]
        [LocalizedDescription("")]
        public int LightModuleLaserPowerOffset
        {
            get { return lightModule.LaserPowerOffset; }
            set { lightModule.LaserPowerOffset = value; RaisePropertyChanged("LightModuleLaserPowerOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.LightModuleScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName", "BarcodeLightModuleName")]
        [LocalizedDescription("")]
        public int LightModuleScanSpeedOffset
        {
            get { return lightModule.ScanSpeedOffset; }
            set { lightModule.ScanSpeedOffset = value; RaisePropertyChanged("LightModuleScanSpeedOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.LightModulePulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName", "BarcodeLightModuleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int LightModulePulseCycleOffset
        {
            get { return lightModule.PulseCycleOffset; }
            set { lightModule.PulseCycleOffset = value; RaisePropertyChanged("LightModulePulseCycleOffset"); }
        }

        internal TwoDimCodePatternSetting Alignment { get { return alignment; } }

        [TypeConverter(typeof(BoolToOnOffConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.AlignmentEnabled)]
        [LocalizedDisplayName("TwoDimSpecifiedPattern", "BarcodeAlignmentName")]
        [LocalizedDescription("")]
        public bool AlignmentEnabled
        {
            // The alignment group uses the TwoDimSpecifiedPattern display key for its flag, where
            // margin and the two module groups use BarcodePatternEnabledName. Its values otherwise
            // forward to alignment like the others.
            get { return alignment.Enabled; }
            set { alignment.Enabled = value; RaisePropertyChanged("AlignmentEnabled"); }
        }

        [TypeConverter(typeof(PatternCodeConverter))]
        [MergableProperty(false)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.AlignmentPatternCode)]
        [LocalizedDisplayName("BarcodePatternCodeName", "BarcodeAlignmentName")]
        [LocalizedDescription("")]
        public int AlignmentPatternCode
        {
            get { return alignment.PatternCode; }
            set { alignment.PatternCode = value; RaisePropertyChanged("AlignmentPatternCode"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.AlignmentRepeatPrintCount)]
        [LocalizedDisplayName("OverwritingCountName", "BarcodeAlignmentName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        public int AlignmentRepeatPrintCount
        {
            get { return alignment.RepeatPrintCount; }
            set { alignment.RepeatPrintCount = value; RaisePropertyChanged("AlignmentRepeatPrintCount"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.AlignmentLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName", "BarcodeAlignmentName")]
        [LocalizedDescription("")]
        public int AlignmentLaserPowerOffset
        {
            get { return alignment.LaserPowerOffset; }
            set { alignment.LaserPowerOffset = value; RaisePropertyChanged("AlignmentLaserPowerOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.AlignmentScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName", "BarcodeAlignmentName")]
        [LocalizedDescription("")]
        public int AlignmentScanSpeedOffset
        {
            get { return alignment.ScanSpeedOffset; }
            set { alignment.ScanSpeedOffset = value; RaisePropertyChanged("AlignmentScanSpeedOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.AlignmentPulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName", "BarcodeAlignmentName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int AlignmentPulseCycleOffset
        {
            get { return alignment.PulseCycleOffset; }
            set { alignment.PulseCycleOffset = value; RaisePropertyChanged("AlignmentPulseCycleOffset"); }
        }

        internal TwoDimCodePatternSetting Finder { get { return finder; } }

        [TypeConverter(typeof(BoolToOnOffConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.FinderEnabled)]
        [LocalizedDisplayName("TwoDimSpecifiedPattern", "BarcodeFinderName")]
        [LocalizedDescription("")]
        public bool FinderEnabled
        {
            // The finder group also uses the TwoDimSpecifiedPattern display key and forwards to
            // finder. It is the last block in DisplayOrder.
            get { return finder.Enabled; }
            set { finder.Enabled = value; RaisePropertyChanged("FinderEnabled"); }
        }

        [TypeConverter(typeof(PatternCodeConverter))]
        [MergableProperty(false)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.FinderPatternCode)]
        [LocalizedDisplayName("BarcodePatternCodeName", "BarcodeFinderName")]
        [LocalizedDescription("")]
        public int FinderPatternCode
        {
            get { return finder.PatternCode; }
            set { finder.PatternCode = value; RaisePropertyChanged("FinderPatternCode"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.FinderRepeatPrintCount)]
        [LocalizedDisplayName("OverwritingCountName", "BarcodeFinderName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        public int FinderRepeatPrintCount
        {
            get { return finder.RepeatPrintCount; }
            set { finder.RepeatPrintCount = value; RaisePropertyChanged("FinderRepeatPrintCount"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.FinderLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName", "BarcodeFinderName")]
        [LocalizedDescription("")]
        public int FinderLaserPowerOffset
        {
            get { return finder.LaserPowerOffset; }
            set { finder.LaserPowerOffset = value; RaisePropertyChanged("FinderLaserPowerOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.FinderScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName", "BarcodeFinderName")]
        [LocalizedDescription("")]
        public int FinderScanSpeedOffset
        {
            get { return finder.ScanSpeedOffset; }
            set { finder.ScanSpeedOffset = value; RaisePropertyChanged("FinderScanSpeedOffset"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.FinderPulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName", "BarcodeFinderName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int FinderPulseCycleOffset
        {
            get { return finder.PulseCycleOffset; }
            set { finder.PulseCycleOffset = value; RaisePropertyChanged("FinderPulseCycleOffset"); }
        }

        #endregion //Properties

        #region Functions

        public override int MinQuietCells
        {
            get
            {
                // Minimum quiet-zone width in cells for each Kind: Micro QR 2, iQR 1, and 4 for
                // every other kind.
                switch (Kind)
                {
                    case BarcodeKind.MicroQRCode:
                        return 2;
                    case BarcodeKind.IQR:
                        return 1;
                    default:
                        return 4;
                }
            }
        }

        /// <summary>
        /// True only while the margin pattern is disabled. The other four pattern flags play no
        /// part here.
        /// </summary>
        public override bool IsNeedDrawQuietZone { get { return margin.Enabled == false; } }

        /// <summary>
        /// Create clone
        /// </summary>
        /// <returns>Clone</returns>
        public override object Clone()
        {
            // base.Clone makes the copy, and the type test leaves any other returned type
            // untouched. For a QRCodeObject, the copy's settings collection is then rebuilt around
            // new pattern-setting objects.
            object clone = base.Clone();

            if (clone is QRCodeObject)
            {
                var qr = (QRCodeObject)clone;
                try
                {
                    // Collection-change notifications stay off while the settings are removed and
                    // re-added, so no event fires for each single remove or add.
                    qr.settings.SuppressRaiseCollectionChanged = true;

                    // The matches are copied to an array first, because removing from qr.settings
                    // while enumerating it would break the enumeration. Every
                    // TwoDimCodePatternSetting in the collection is removed, not only the five
                    // known ones.
                    var templetId = qr.settings.OfType<TwoDimCodePatternSetting>().ToArray();
                    foreach (var id in templetId)
                        qr.Remove(id);

                    // Each clone is both stored in the copy's field and added to its collection,
                    // so the field and the collection hold the same object. The clones are made
                    // from this instance's settings, in the constructor's order.
                    qr.Add(qr.margin = this.margin.CreateClone());
                    qr.Add(qr.darkModule = this.darkModule.CreateClone());
                    qr.Add(qr.lightModule = this.lightModule.CreateClone());
                    qr.Add(qr.alignment = this.alignment.CreateClone());
                    qr.Add(qr.finder = this.finder.CreateClone());

                    qr.settings.SuppressRaiseCollectionChanged = false;
                }
                catch
                {
                    // Notifications are turned back on before rethrowing, so a partly rebuilt copy
                    // is not left with them switched off.
                    qr.settings.SuppressRaiseCollectionChanged = false;
                    throw;
                }
            }

            return clone;
        }

        /// <summary>
        /// Determine whether the contents of the barcode are acceptable characters or not (common method, especially for edit distillation)
        /// </summary>
        /// <param name="s">Character string to determine</param>
        /// <param name="error">Error message (set only when string is not acceptable)</param>
        /// <param name="isCmp">Comparison-only use flag</param>
        /// <returns>True if the acceptable characters or empty (if Unicode undecoded characters are included, it is false).</returns>
        internal override bool IsValidText(string s, out string error, bool isCmp = false)
        {
            // Picks a converted copy of s and a per-character predicate for the current Kind and
            // mode, then IsAcceptableChars applies the predicate to the converted string.
            // errorMessage is the key handed to StringHelper.GetErrorMessage if a character is
            // refused.
            string errorMessage = "E2040";
            string regex = null;
            IsAcceptableCharDelegate f = null;
            string modeString = string.Empty;
            string str = s;
            // iQR objects branch on IQRMode and every other kind on QRMode; both read the same
            // mode2 value.
            if (Kind == BarcodeKind.IQR)
            {
                switch (IQRMode)
                {
                    case IQRMode.Num:
                        // Num, Text and Binary modes check the FullwidthToHalfwidth form of the
                        // input and Kanji mode the HalfwidthToFullwidth form, so the converted
                        // string, not s, is what gets tested.
                        str = s.FullwidthToHalfwidth();
                        regex = NUM_REGEX;
                        // Each character is tested alone against NUM_REGEX. For example "12A"
                        // fails at 'A', and 'A' is the character named in the error.
                        f = c => Regex.IsMatch(c.ToString(), regex);
                        break;
                    case IQRMode.Text:
                        str = s.FullwidthToHalfwidth();
                        f = IsAcceptableInIQRTextMode;
                        break;
                    case IQRMode.Binary:
                        str = s.FullwidthToHalfwidth();
                        f = IsAcceptableInBinaryMode;
                        break;
                    case IQRMode.Kanji:
                        str = s.HalfwidthToFullwidth();
                        f = c => IsAcceptableInKanjiMode(c);
                        break;
                    default:
                        // Any other mode value accepts every character except U+E032.
                        f = c => c != 0xE032;
                        break;
                }
                // The mode label in the error is the mode's display name followed by the
                // property's display name.
                modeString = IQRMode.GetDisplayName() + PropertyNameHelper.GetDisplayName(() => this.IQRMode);
            }
            else
            {
                switch (QRMode)
                {
                    case QRMode.Num:
                        str = s.FullwidthToHalfwidth();
                        regex = NUM_REGEX;
                        f = c => Regex.IsMatch(c.ToString(), regex);
                        break;
                    case QRMode.Alnum:
                        str = s.FullwidthToHalfwidth();
                        regex = ALNUM_REGEX;
                        // Tested one character at a time like Num mode, so "AB-1" passes while
                        // "ab" fails at 'a'.
                        f = c => Regex.IsMatch(c.ToString(), regex);
                        break;
                    case QRMode.Binary:
                        str = s.FullwidthToHalfwidth();
                        f = IsAcceptableInBinaryMode;

                        break;
                    case QRMode.Kanji:
                        str = s.HalfwidthToFullwidth();
                        // Kanji mode uses the GB2312-based Hanzi check for the Gbt18284 standard
                        // and IsAcceptableInKanjiMode for any other standard.
                        switch (Standard)
                        {
                            case QRStandard.Gbt18284:
                                f = IsAcceptableInHanziMode;
                                break;
                            default:
                                f = IsAcceptableInKanjiMode;
                                break;
                        }
                        break;
                    case QRMode.Auto:
                        // Auto mode leaves the width of s unchanged. It accepts a mix of ASCII,
                        // the U+E010..U+E031 range and double-byte characters, using GB2312 or
                        // Shift-JIS depending on Standard.
                        switch (Standard)
                        {
                            case QRStandard.Gbt18284:
                                f = IsAcceptableInMixedHanziMode;
                                break;
                            default:
                                f = IsAcceptableInMixedMode;
                                break;
                        }

                        break;
                    default:
                        f = c => c != 0xE032;
                        break;
                }
                modeString = QRMode.GetDisplayName() + PropertyNameHelper.GetDisplayName(() => this.QRMode);
            }

            char c1;
            // f is set on every branch above. When the check fails, c1 holds the refused
            // character, which is placed in the message together with the kind name and the mode
            // label.
            if (f != null && !IsAcceptableChars(f, str, out c1))
            {
                error = StringHelper.GetErrorMessage(errorMessage, Kind.GetDisplayName(), c1.ToString(), modeString);
                return false;
            }

            // On success error is an empty string, not null.
            error = string.Empty;
            return true;
        }

        internal static string[] GetVersionList(QRCodeObject qr)
        {
            // Micro QR and iQR always get their full static arrays, and callers receive those
            // arrays themselves. Other kinds get all 22 versions when the standard is Gbt18284 or
            // the model is Model2. Otherwise Take(15) makes a new array of the automatic entry
            // plus versions 1..14.
            switch (qr.Kind)
            {
                case BarcodeKind.MicroQRCode: return mqrVersionList;
                case BarcodeKind.IQR: return iqrVersionList;
                default:
                    if (qr.Standard == QRStandard.Gbt18284 || qr.Model == QRModel.Model2)
                        return qrVersionList;
                    else
                        return qrVersionList.Take(MAX_QR1_VER + 1).ToArray();
            }
        }

        internal static string GetVersionListIndex(QRCodeObject qr, int srcVersion)
        {
            // Returns the label text for a stored version. For iQR a negative version is
            // rectangular: -2 maps to index 2 + 31 = 33, which holds the R2 label. A version
            // outside an array's bounds throws IndexOutOfRangeException from the array access.
            switch (qr.Kind)
            {
                case BarcodeKind.MicroQRCode: return mqrVersionList[srcVersion];
                case BarcodeKind.IQR:
                    if (srcVersion >= 0)
                        return iqrVersionList[srcVersion];
                    else
                        return iqrVersionList[-srcVersion + MAX_IQR_SQUARE_VER];
            }
            return qrVersionList[srcVersion];
        }

        internal static int GetVersionValueFromListIndex(QRCodeObject qr, int index)
        {
            // Turns a list index back into a stored version. For iQR, indices above 31 become
            // negative rectangular versions, so 33 becomes -2. Square iQR indices and all indices
            // for other kinds pass through unchanged.
            switch (qr.Kind)
            {
                case BarcodeKind.IQR:
                    if (index > MAX_IQR_SQUARE_VER)
                        return -(index - MAX_IQR_SQUARE_VER);
                    else
                        return index;
            }
            return index;
        }

        internal static int LookUpVersion(QRCodeObject qr, string s)
        {
            // Finds the stored version for a label text. Array.IndexOf gives -1 for a label not in
            // the list, and for iQR a rectangular label such as R2 at index 33 becomes -2.
            switch (qr.Kind)
            {
                case BarcodeKind.MicroQRCode: return Array.IndexOf(mqrVersionList, s);
                case BarcodeKind.IQR:
                    int index = Array.IndexOf(iqrVersionList, s);
                    if (index > MAX_IQR_SQUARE_VER)
                        return -(index - MAX_IQR_SQUARE_VER);
                    else
                        return index;
            }
            return Array.IndexOf(qrVersionList, s);
        }

        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            // Base validation runs first. Which characters Data may hold depends on the mode
            // through IsValidText, so a change to either mode property is also reported as a Data
            // change.
            base.DoValidateInstance(changedObject, propertyName);
            if (propertyName == "QRMode" || propertyName == "IQRMode")
                RaisePropertyChanged("Data");
        }

        #region Function by mode
        /// <summary>
        /// Used for QR and iQR binary mode. Accepts CR, LF, printable ASCII 0x20..0x7E,
        /// U+E010..U+E02F and U+E031, and rejects everything else, including U+E030, U+E032 and any
        /// non-ASCII letter.
        /// </summary>
        private bool IsAcceptableInBinaryMode(char c)
        {
            switch (c)
            {
                case '\n':
                case '\r':
                    return true;
                default:
                    if (0x20 <= c && c <= 0x7E || 0xE010 <= c && c <= 0xE02F || c == 0xE031)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Rejects U+E010..U+E032 at once, then encodes the character with EncodingBox.GB2312_FB
        /// and inspects the bytes. A single byte passes only for CR or LF. Two bytes pass when the
        /// lead byte is 0xA1..0xA9 or 0xB0..0xF7 and the trail byte is 0xA1..0xFE. Any other byte
        /// count gives false.
        /// </summary>
        private bool IsAcceptableInHanziMode(char c)
        {
            try
            {
                if (0xE010 <= c && c <= 0xE032) return false;

                byte[] bytes = EncodingBox.GB2312_FB.GetBytes(new[] { c });
                //---1byte目判定（制御文字） ---//
                if (bytes.Length == 1)
                    return (bytes[0] == '\r' || bytes[0] == '\n');
                //---2byte目判定（文字） ---//
                else if (bytes.Length == 2)
                {
                    if (((0xA1 <= bytes[0] && bytes[0] <= 0xA9) || (0xB0 <= bytes[0] && bytes[0] <= 0xF7)) &&
                        (0xA1 <= bytes[1] && bytes[1] <= 0xFE) && bytes[1] != 0x7F)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (EncoderFallbackException)
            {
                // A fallback exception means the character could not be encoded, which counts as
                // not acceptable rather than as an error.
                return false;
            }
            catch (DecoderFallbackException)
            {
                return false;
            }
        }

        /// <summary>
        /// Mixed counterpart of the Hanzi check: U+E032 is rejected, and U+E010..U+E031 is accepted
        /// without encoding. Single-byte results also pass for printable ASCII, and two-byte
        /// results use the same GB2312 lead and trail ranges as IsAcceptableInHanziMode.
        /// </summary>
        private bool IsAcceptableInMixedHanziMode(char c)
        {
            try
            {
                if (c == 0xE032) return false;
                //制御文字・GS1
                if (0xE010 <= c && c <= 0xE031) return true;

                byte[] bytes = EncodingBox.GB2312_FB.GetBytes(new[] { c });
                //---1byte目判定（英数記号・制御文字） ---//
                if (bytes.Length == 1)
                    return (bytes[0] == '\r' || bytes[0] == '\n'
                         || (0x20 <= bytes[0] && bytes[0] <= 0x7E));
                //---2byte目判定（漢字） ---//
                else if (bytes.Length == 2)
                {
                    if (((0xA1 <= bytes[0] && bytes[0] <= 0xA9) || (0xB0 <= bytes[0] && bytes[0] <= 0xF7)) &&
                        (0xA1 <= bytes[1] && bytes[1] <= 0xFE) && bytes[1] != 0x7F)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
            catch (DecoderFallbackException)
            {
                return false;
            }
        }

        /// <summary>
        /// Shift-JIS counterpart of IsAcceptableInMixedHanziMode, using EncodingBox.SJIS_FB. A
        /// two-byte result passes when the lead byte is 0x81..0x9F or 0xE0..0xE9 with a trail of
        /// 0x40..0xFC, or when the lead is 0xEA with a trail of 0x40..0xA4. For example 0x88 0x9F
        /// passes the first test, while 0xEA 0xA5 fails both.
        /// </summary>
        private bool IsAcceptableInMixedMode(char c)
        {
            try
            {
                if (c == 0xE032) return false;
                //制御文字・GS1
                if (0xE010 <= c && c <= 0xE031) return true;

                byte[] bytes = EncodingBox.SJIS_FB.GetBytes(new[] { c });
                //---1byte目判定（英数記号・制御文字） ---//
                if (bytes.Length == 1)
                    return (bytes[0] == '\r' || bytes[0] == '\n'
                         || (0x20 <= bytes[0] && bytes[0] <= 0x7E));
                //---2byte目判定（漢字） ---//
                else if (bytes.Length == 2)
                {
                    if (((0x81 <= bytes[0] && bytes[0] <= 0x9F) || (0xE0 <= bytes[0] && bytes[0] < 0xEA)) &&
                        (0x40 <= bytes[1] && bytes[1] <= 0xFC) && bytes[1] != 0x7F)
                    {
                        return true;
                    }
                    else if (bytes[0] == 0xEA && (0x40 <= bytes[1] && bytes[1] <= 0xA4) && bytes[1] != 0x7F)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
            catch (DecoderFallbackException)
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts only the twelve listed private-use characters, CR, LF and printable ASCII '
        /// '..'~'. Other characters in U+E010..U+E031, such as U+E011, are rejected here even
        /// though binary mode accepts them.
        /// </summary>
        private bool IsAcceptableInIQRTextMode(char c)
        {
            switch (c)
            {
                case '\uE010':
                case '\uE012':
                case '\uE013':
                case '\uE014':
                case '\uE019':
                case '\uE01A':
                case '\uE01D':
                case '\uE02C':
                case '\uE02D':
                case '\uE02E':
                case '\uE02F':
                case '\uE031': return true;
                default:
                    switch (c)
                    {
                        case '\r':
                        case '\n': return true;
                    }
                    return (' ' <= c && c <= '~');
            }
        }
        #endregion //Function by mode

        #region IEnumFilter メンバ

        /// <summary>
        /// Supplies the ErrorCorrection choices for each Kind: Micro QR gets L, M and Q, iQR gets
        /// L, M, Q, H and S, and every other kind gets L, M, Q and H. Any other property gets null.
        /// </summary>
        public object[] GetMembers(PropertyDescriptor pd)
        {
            if (pd.Name == "ErrorCorrection")
            {
                List<object> members =  new List<object>()
                {
                    QRErrorCorrection.L, QRErrorCorrection.M, QRErrorCorrection.Q
                };

                if (Kind != BarcodeKind.MicroQRCode)
                    members.Add(QRErrorCorrection.H);

                if (Kind == BarcodeKind.IQR)
                    members.Add(QRErrorCorrection.S);

                return members.ToArray();
            }

            return null;
        }

        #endregion // IEnumFilter メンバ

        #region Serialize / Deserialize

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Only for external-data serialization, copies mode2 into the legacy mode field so the
            // stream carries a value there too; a mode2 of 4 is written as 1. Other contexts leave
            // mode unchanged.
            if (SerializationUsage.ExternalData == context.ConvertToUsage())
            {
                mode = mode2 == 4 ? 1 : mode2.Value;
            }
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before the stream's fields are read and gives the OptionalField members
            // explicit starting values. A stream without them leaves standard at 0 and mode2 null,
            // which OnDeserialized checks for.
            standard = 0;
            mode2 = null;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // For external data only. A missing mode2 is taken from the legacy mode field, and
            // then any value the enum for the current Kind does not define is reset to 1. For
            // example, a stream without mode2 and with mode = 2 ends with mode2 = 2 if 2 is
            // defined for that enum, and 1 otherwise.
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                if (!mode2.HasValue)
                    mode2 = mode;

                if (Kind == BarcodeKind.IQR)
                {
                    if (!Enum.IsDefined(typeof(IQRMode), mode2))
                        mode2 = 1;
                }
                else
                {
                    if (!Enum.IsDefined(typeof(QRMode), mode2))
                        mode2 = 1;
                }
            }
        }
        #endregion // Serialize / Deserialize
        #endregion // Function

    }
}
