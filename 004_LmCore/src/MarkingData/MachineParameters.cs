/*
 * Holds one machine model's marking limits and defaults, read from and written to XML through
 * XmlSerializer. Most values are plain properties filled from XML elements. Their Min and Max
 * partners are either fixed numbers, values from Constants.Default or resources, or are worked out
 * from MarkingAreaSize. The string indexer reads any public property by its exact name through
 * reflection. Pulse timing is described in one of two forms: laser frequency groups, or pulse
 * cycle specs that pulse widths can point to by key. ValidateDefinitions checks that the
 * definition holds together, and the pulse lookups rely on those rules, because their Single()
 * calls throw when no element or more than one element matches.
 */
namespace LmCore.MarkingData {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;
    using LmCore.Utility;
    using LmData.Properties;

    /// <summary>
    /// マシンパラメータ。
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "MachineParameters", IsNullable = false)]
    public class MachineParameters {
        /// <summary>
        /// [NonSerialized] keeps this field out of binary serialization of this [Serializable]
        /// class. After such a round trip the field is null, so ModelNameForTools returns
        /// ModelName. XmlSerializer goes through the public property instead.
        /// </summary>
        [NonSerialized]
        private string modelNameForTools = string.Empty;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Every value stays at its default (0,
        /// false or null) until it is set from XML or by code, including all three pulse
        /// containers.
        /// </summary>
        public MachineParameters() {
        }

        /// <summary>
        /// Finds a public property whose name matches parameterName exactly, compared with ==
        /// (ordinal and case-sensitive). It returns the value boxed, for example
        /// this["MarkingAreaSize"] gives an int. An unknown name returns null, and so does a
        /// property whose value is null. Each call scans every public property again.
        /// </summary>
        public object this[string parameterName] {
            get {
                PropertyInfo targetProperty = this.GetType().GetProperties().FirstOrDefault(pi => pi.Name == parameterName);
                if (targetProperty != null) {
                    object value = targetProperty.GetValue(this, null);
                    if (value != null) {
                        return value;
                    }
                }

                return null;
            }
        }

        #region XMLデータ
        [XmlElement("ModelNumber", typeof(uint))]
        public uint ModelNumber { get; set; }

        [XmlElement("ModelName")]
        public string ModelName { get; set; }

        [XmlElement("IsCustomModel")]
        public bool IsCustomModel { get; set; }

        [XmlElement("ModelNameForTools")]
        public string ModelNameForTools {
            // An override counts only when it is non-empty. Both null and the empty string fall
            // back to ModelName. XmlSerializer writes what this getter returns, so ModelName is
            // saved under this element when no override is set.
            get {
                if (!string.IsNullOrEmpty(this.modelNameForTools)) {
                    return this.modelNameForTools;
                }

                return this.ModelName;
            }

            set {
                this.modelNameForTools = value;
            }
        }

        /// <summary>
        /// Several derived limits follow this value: MarkingAreaRangeMax, the marking start
        /// positions, CircleRadiusMax, the dashed-line maximums and DelayDistanceMin.
        /// </summary>
        [XmlElement("MarkingAreaSize", typeof(int))]
        public int MarkingAreaSize { get; set; }

        [XmlElement("MarkingPixel", typeof(int))]
        public int MarkingPixel { get; set; }

        [XmlElement("VecScaleMode", typeof(int))]
        public int VecScaleMode { get; set; }

        [XmlIgnore]
        public bool IsEnableVecScale {
            // Vector scaling is on only when VecScaleMode is exactly 1. The value 0 and every
            // other value mean it is off.
            get { return 1 == this.VecScaleMode; }
        }

        [XmlElement("VecScale", typeof(uint))]
        public uint VecScale { get; set; }

        [XmlElement("LineWidthDefault", typeof(int))]
        public int LineWidthDefault { get; set; }

        [XmlElement("JumpScanSpeed", typeof(int))]
        public int JumpScanSpeed { get; set; }

        [XmlElement("TermWait", typeof(int))]
        public int TermWait { get; set; }

        [XmlElement("PositionZMin", typeof(int))]
        public int PositionZMin { get; set; }

        [XmlElement("PositionZMax", typeof(int))]
        public int PositionZMax { get; set; }

        [XmlElement("WorkDistance", typeof(int))]
        public int WorkDistance { get; set; }

        [XmlElement("LaserPowerInitial", typeof(int))]
        public int LaserPowerInitial { get; set; }

        [XmlElement("LaserPowerMin", typeof(int))]
        public int LaserPowerMin { get; set; }

        [XmlElement("LaserPowerMax", typeof(int))]
        public int LaserPowerMax { get; set; }

        [XmlElement("ScanSpeedInitial", typeof(int))]
        public int ScanSpeedInitial { get; set; }

        /// <summary>
        /// This fixed lower bound has no setter, so XmlSerializer neither reads nor writes it and
        /// no XML file can change it. The same holds for the other getter-only Min properties.
        /// </summary>
        public int ScanSpeedMin {
            get { return 1; }
        }

        [XmlElement("ScanSpeedMax", typeof(int))]
        public int ScanSpeedMax { get; set; }

        public int GuideLaserScanSpeedMin {
            get { return 1; }
        }

        [XmlElement("GuideLaserScanSpeedMax", typeof(int))]
        public int GuideLaserScanSpeedMax { get; set; }

        [XmlElement("TextCharHeightInitial", typeof(int))]
        public int TextCharHeightInitial { get; set; }

        [XmlElement("TextCharHeightMin", typeof(int))]
        public int TextCharHeightMin { get; set; }

        [XmlElement("TextCharHeightMax", typeof(int))]
        public int TextCharHeightMax { get; set; }

        [XmlElement("TextCharWidthInitial", typeof(int))]
        public int TextCharWidthInitial { get; set; }

        [XmlElement("TextCharWidthMin", typeof(int))]
        public int TextCharWidthMin { get; set; }

        [XmlElement("TextCharWidthMax", typeof(int))]
        public int TextCharWidthMax { get; set; }

        [XmlElement("TextCharIntervalInitial", typeof(int))]
        public int TextCharIntervalInitial { get; set; }

        public int TextCharIntervalMin {
            get { return 0; }
        }

        [XmlElement("TextCharIntervalMax", typeof(int))]
        public int TextCharIntervalMax { get; set; }

        [XmlElement("TextLineIntervalInitial", typeof(int))]
        public int TextLineIntervalInitial { get; set; }

        public int TextLineIntervalMin {
            get { return 0; }            
        }

        [XmlElement("TextLineIntervalMax", typeof(int))]
        public int TextLineIntervalMax { get; set; }

        [XmlElement("TextWidthInitial", typeof(int))]
        public int TextWidthInitial { get; set; }

        public int TextBoldWeightMin {
            get { return 0; }
        }

        [XmlElement("TextBoldWeightMax", typeof(int))]
        public int TextBoldWeightMax { get; set; }

        #region 1次元バーコード
        [XmlElement("OneDimBarcodeHeightInitial", typeof(int))]
        public int OneDimBarcodeHeightInitial { get; set; }

        [XmlElement("OneDimBarcodeHeightMin", typeof(int))]
        public int OneDimBarcodeHeightMin { get; set; }

        [XmlElement("OneDimBarcodeHeightMax", typeof(int))]
        public int OneDimBarcodeHeightMax { get; set; }

        [XmlElement("TwoDimBarcodeModuleFillLinesInitial", typeof(int))]
        public int TwoDimBarcodeModuleFillLinesInitial { get; set; }

        #endregion

        #region 2次元バーコード
        [XmlElement("TwoDimBarcodeQuietZoneModuleFillLinesInitial", typeof(int))]
        public int TwoDimBarcodeQuietZoneModuleFillLinesInitial { get; set; }

        [XmlElement("TwoDimBarcodeModuleSizeInitial", typeof(int))]
        public int TwoDimBarcodeModuleSizeInitial { get; set; }

        [XmlElement("TwoDimBarcodeModuleDiameterInitial", typeof(int))]
        public int TwoDimBarcodeModuleDiameterInitial { get; set; }

        [XmlElement("CameraImageSize", typeof(int))]
        public int CameraImageSize { get; set; }

        [XmlElement("LPABR30ReadDistanceInitial", typeof(int))]
        public int LPABR30ReadDistanceInitial { get; set; }
        #endregion

        [XmlElement("LPABR30TRPROIParameter", typeof(string))]
        public string LPABR30TRPROIParameter { get; set; }

        [XmlArray("LimitedFunctions")]
        [XmlArrayItem(typeof(FunctionLimitKeys))]
        public FunctionLimitKeys[] LimitedFunctions { get; set; }        

        #endregion

        /// <summary>
        /// 選択できるモデル？
        /// </summary>
        public bool IsSelectableModel {
            // Standard models can always be chosen. A custom model can be chosen only when an
            // ISettingsService is registered and reports ModelName as in use. With no service
            // registered, a custom model gives false.
            get {
                if (!this.IsCustomModel) {
                    return true;
                }

                IServiceLocator serviceLocator = ServiceLocator.Instance;
                return (serviceLocator.IsRegistered<ISettingsService>() &&
                    serviceLocator.GetService<ISettingsService>().HasUsingModel(this.ModelName));
            }

            // The assigned value is not read. For a custom model, any assignment passes ModelName
            // to AddUsingModel when the service is registered. For a standard model, assignment
            // does nothing.
            set {
                if (!this.IsCustomModel) {
                    return;
                }

                IServiceLocator serviceLocator = ServiceLocator.Instance;
                if (serviceLocator.IsRegistered<ISettingsService>()) {
                    serviceLocator.GetService<ISettingsService>().AddUsingModel(this.ModelName);
                }
            }
        }

        /// <summary>
        /// マーキング可能範囲の下・左境界座標。
        /// </summary>
        public int MarkingAreaRangeMin {
            get {
                return 0;
            }
        }

        /// <summary>
        /// マーキング可能範囲の上・右境界座標。
        /// </summary>
        public int MarkingAreaRangeMax {
            get {
                // With MarkingAreaRangeMin fixed at 0, the markable range runs from 0 to the area
                // size. For example, size 100 gives 0..100.
                return this.MarkingAreaSize;
            }
        }

        [XmlElement("ElementWidthInitial", typeof(int))]
        public int ElementWidthInitial { get; set; }

        public uint LaserGroup {
            // LaserType 2 or 3 maps to group 1. Every other value, including 0, 1 and negative
            // numbers, maps to group 0.
            get {
                switch (this.LaserType) {
                case 2:
                case 3:
                    return 1;
                }

                return 0;
            }
        }
        
        [XmlElement("LaserType", typeof(int))]
        public int LaserType { get; set; }

        public int MarkingStartPositionMin {
            get {
                // The unary minus is applied before the division, and C# integer division
                // truncates toward zero. So size 100 gives -50, and size 101 gives -101 / 2 = -50.
                return -this.MarkingAreaSize / 2;
            }            
        }

        public int MarkingStartPositionMax {
            get {
                // Size 101 gives 50, so the start position range stays symmetric around 0 even for
                // an odd size.
                return this.MarkingAreaSize / 2;
            }
        }

        [XmlElement("TextBoldFillPitchInitial", typeof(int))]
        public int TextBoldFillPitchInitial { get; set; }

        [XmlElement("BarcodeFillPitchInitial", typeof(int))]
        public int BarcodeFillPitchInitial { get; set; }

        [XmlElement("BarcodeBidirectionInitial")]
        public bool BarcodeBidirectionInitial { get; set; }

        [XmlElement("FontSlotNumberInitial", typeof(int))]
        public int FontSlotNumberInitial { get; set; }

        [XmlElement("BarcodeFontSlotNumberInitial", typeof(int))]
        public int BarcodeFontSlotNumberInitial { get; set; }

        #region レーザ周波数とパルス幅
        /// <summary>
        /// パルスサイクルコンテナ。
        /// </summary>
        [XmlArray("PulseCycleContainer")]
        [XmlArrayItem("PulseCycle", typeof(PulseCycleSpec))]
        public List<PulseCycleSpec> PulseCycleContainer { get; set; }

        /// <summary>
        /// パルス幅コンテナ
        /// </summary>
        /// <remarks>
        /// 各パルス幅と、参照するパルスサイクル定義のキーの組みを定義する。
        /// デフォルト指定のパルス幅は1つだけとする。
        /// </remarks>
        [XmlArray("PulseWidthContainer")]
        [XmlArrayItem("PulseWidth", typeof(PulseWidth))]
        public List<PulseWidth> PulseWidthContainer { get; set; }

        /// <summary>
        /// レーザ周波数コンテナ。
        /// </summary>
        [XmlArray("LaserFrequencyContainer")]
        [XmlArrayItem("LaserFrequencies", typeof(LaserFrequencies))]
        public List<LaserFrequencies> LaserFrequencyContainer { get; set; }

        /// <summary>
        /// 測定で使用する際のデフォルトパルスサイクル。
        /// </summary>
        [XmlElement("RecommendedPulseCycleForMeasurement", typeof(int))]
        public int RecommendedPulseCycleForMeasurement { get; set; }

        /// <summary>
        /// 測定で使用する際のデフォルトパルス幅。
        /// </summary>
        [XmlElement("RecommendedPulseWidthForMeasurement", typeof(int))]
        public int RecommendedPulseWidthForMeasurement { get; set; }

        /// <summary>
        /// LPV 互換の入力データで受け付けるパルス幅 [ns] の定義。
        /// </summary>
        [XmlElement("PulseWidthForLPVCompatibility", typeof(int))]
        public int PulseWidthForLPVCompatibility { get; set; }

        /// <summary>
        /// LPMS 互換の入力データで受け付けるパルス幅 [ns] の定義。
        /// </summary>
        [XmlElement("PulseWidthForLPMSCompatibility", typeof(int))]
        public int PulseWidthForLPMSCompatibility { get; set; }        
        #endregion

        public int LineSpeedMin {
            // Math.Min keeps this minimum from ever going above LineSpeedMax. When LineSpeedMax is
            // lower than the constant, for example 0 because the element is absent, the minimum
            // drops to that value.
            get { return Math.Min(this.LineSpeedMax, Constants.Default.LineSpeedMin); }
        }

        [XmlElement("LineSpeedMax", typeof(int))]
        public int LineSpeedMax { get; set; }

        /// <summary>
        /// パルス幅の初期値。
        /// </summary>
        /// <remarks>
        /// パルス幅コンテナが定義されていない場合は 0 を返す。
        /// </remarks>
        public int PulseWidthInitial {
            // Single() throws unless exactly one pulse width is marked IsDefault.
            // ValidateDefinitions enforces that count, so run it before reading this value.
            get {
                if (!this.IsDefinedArrayOfPulseWidth) {
                    return 0;
                }
                
                return this.PulseWidthContainer.Single(w => w.IsDefault).Value;
            }
        }

        /// <summary>
        /// パルス周波数コンテナが定義されている？
        /// </summary>
        public bool IsDefinedLaserFrequencies {
            get {
                return !this.LaserFrequencyContainer.IsNullOrEmpty();
            }
        }

        /// <summary>
        /// パルス幅コンテナが定義されている？
        /// </summary>
        public bool IsDefinedArrayOfPulseWidth {
            get {
                return !this.PulseWidthContainer.IsNullOrEmpty();
            }
        }

        public int DashedLineLengthMin {
            get { return 10; }
        }

        public int DashedLineLengthMax {
            // The dashed-line length and pitch maximums follow the marking area size. For example,
            // size 100 caps both at 100.
            get { return this.MarkingAreaRangeMax; }
        }

        public int DashedLinePitchMin {
            get { return 0; }            
        }

        public int DashedLinePitchMax {
            get { return this.MarkingAreaRangeMax; }
        }

        #region 機種によらない範囲
        // These limits are the same for every model; range attributes name them through nameof.

        public int BarcodeElementWidthMin {
            get { return Constants.Default.BarcodeElementWidthMin; }
        }

        public int BarcodeElementWidthMax {
            get { return Constants.Default.BarcodeElementWidthMax; }
        }

        public int BarcodeQuietNarrowRatioMin {
            get { return Constants.Default.BarcodeQuietNarrowRatioMin; }
        }

        public int BarcodeQuietNarrowRatioMax {
            get { return Constants.Default.BarcodeQuietNarrowRatioMax; }
        }

        public int StackedBarcodeRowHeightRatioMin {
            get { return Constants.Default.StackedBarcodeRowHeightRatioMin; }
        }

        public int StackedBarcodeRowHeightRatioMax {
            get { return Constants.Default.StackedBarcodeRowHeightRatioMax; }
        }

        public int PDF417ColumnsMin {
            get { return Constants.Default.PDF417ColumnsMin; }
        }

        public int PDF417ColumnsMax {
            get { return Constants.Default.PDF417ColumnsMax; }
        }

        public int PDF417RowsMin {
            get { return Constants.Default.PDF417RowsMin; }
        }

        public int PDF417RowsMax {
            get { return Constants.Default.PDF417RowsMax; }
        }

        public int PDF417EcLevelValueMin {
            get { return Constants.Default.PDF417EcLevelValueMin; }
        }

        public int PDF417EcLevelValueMax {
            get { return Constants.Default.PDF417EcLevelValueMax; }
        }

        public int BarcodeWideNarrowRatioMin {
            // The resource text is parsed on every read. Text that is not an integer makes the
            // getter throw FormatException.
            get { return int.Parse(Resources.BarcodeWideNarrowRatioMin); }
        }

        public int BarcodeWideNarrowRatioMax {
            get { return int.Parse(Resources.BarcodeWideNarrowRatioMax); }
        }
        #endregion

        public int CircleRadiusMin {
            get { return 10; }
        }

        public int CircleRadiusMax {
            // Half the area size, truncated: size 101 gives 50.
            get { return (this.MarkingAreaSize / 2); }
        }

        [XmlElement("IsAdjustDotAlignmentInitial", typeof(bool))]
        public bool IsAdjustDotAlignmentInitial { get; set; }

        [XmlElement("IsAlternateMarking", typeof(bool))]
        public bool IsAlternateMarking { get; set; }

        public int DelayDistanceMin {
            // Size 100 gives -50. There is no matching maximum property here.
            get { return -this.MarkingAreaRangeMax / 2; }
        }

        /// <summary>
        /// Both outputs stay 0 when laser frequencies are defined. Otherwise the range comes from
        /// the pulse cycle chosen for this width. For example, a spec with min 5 and max 50 gives
        /// min = 5 and max = 50.
        /// </summary>
        public void GetTargetPulseCycleRange(int pulseWidth, out int min, out int max) {
            min = 0;
            max = 0;

            if (!this.IsDefinedLaserFrequencies) {
                PulseCycleSpec pulse = this.GetPulseCycle(pulseWidth);
                min = pulse.Min;
                max = pulse.Max;
            }
        }

        /// <summary>
        /// パルスサイクルの初期値を取得する。
        /// </summary>
        /// <param name="pulseWidth">パルス幅</param>
        /// <returns>パルスサイクルの初期値。</returns>
        public int GetPulseCycleInitial(int pulseWidth) {
            // Chooses among three cases. Frequencies without pulse widths: the single default
            // frequency across all groups, converted by UnitConverter.InternalHzToNs, and
            // pulseWidth is ignored. Frequencies with pulse widths: the result stays 0, a
            // combination ValidateDefinitions rejects. No frequencies: the Default of the pulse
            // cycle chosen for pulseWidth.
            int initial = 0;
            if (this.IsDefinedLaserFrequencies) {
                if (!this.IsDefinedArrayOfPulseWidth) {
                    // SelectMany flattens every frequency group, so exactly one IsDefault entry
                    // must exist across all groups, not one per group. Otherwise Single() throws.
                    LaserFrequency frequency = this.LaserFrequencyContainer.SelectMany(f => f.Array).Single(f => f.IsDefault);
                    initial = UnitConverter.InternalHzToNs(frequency.Value);
                }
            } else {
                initial = this.GetPulseCycle(pulseWidth).Default;
            }

            return initial;
        }

        /// <summary>
        /// 指定したパルス幅からパルスサイクルに関する属性を取得する。
        /// </summary>
        /// <param name="pulseWidth">次元定義による含意パルス幅 [ns]。</param>
        /// <returns>属性。</returns>
        /// <remarks>
        /// パルス幅に対応するパルスサイクルが定義されていなかった場合は、デフォルトが使用される。
        /// </remarks>
        private PulseCycleSpec GetPulseCycle(int pulseWidth) {
            // Example: widths {10 (default, refCycle "A"), 20 (refCycle "B")}. Asking for 20
            // selects cycle "B". Asking for 15 has no exact match and falls back to the default's
            // "A". When several entries share a width value, FirstOrDefault takes the first.
            if (this.IsDefinedArrayOfPulseWidth) {
                PulseWidth width = this.PulseWidthContainer.FirstOrDefault(w => w.Value == pulseWidth);
                string key = string.Empty;
                if (width != null) {
                    key = width.RefCycle;
                } else {
                    key = this.PulseWidthContainer.Single(w => w.IsDefault).RefCycle;
                }

                // Single() throws when no cycle key matches, and also when more than one does.
                return this.PulseCycleContainer.Single(c => StringHelper.CompareOrdinal(c.Key, key));
            }

            // Without pulse widths there is nothing to pick a cycle by, so the container must hold
            // exactly one spec or Single() throws.
            return this.PulseCycleContainer.Single();
        }

        /// <summary>
        /// 設定できるレーザ周波数を取得する。
        /// </summary>
        internal IEnumerable<int> GetLaserFrequencies() {
            if (this.IsDefinedLaserFrequencies) {
                // Only one frequency group is supported here, because Single() throws when several
                // are defined. The projection is deferred, so it reads the list when the caller
                // enumerates it.
                return this.LaserFrequencyContainer.Single().Array.Select(f => f.Value);
            }

            return Enumerable.Empty<int>();
        }

        /// <summary>
        /// 設定できるパルス幅を取得する。
        /// </summary>
        internal IEnumerable<int> GetPulseWidths() {
            if (!this.IsDefinedArrayOfPulseWidth) {
                return Enumerable.Empty<int>();
            }

            // Returns values in container order, and deferred like GetLaserFrequencies.
            return this.PulseWidthContainer.Select(w => w.Value);
        }

        /// <summary>
        /// 定義を検証する。
        /// </summary>
        internal void ValidateDefinitions() {
            bool isDefinedPulseCycle = !this.PulseCycleContainer.IsNullOrEmpty();
            // The two forms exclude each other. Having both a frequency container and a pulse
            // cycle container fails, and so does having neither.
            if (this.IsDefinedLaserFrequencies == isDefinedPulseCycle) {
                throw new InvalidOperationException("Machine parameter is invalid definition");
            }

            if (this.IsDefinedLaserFrequencies) {
                // Pulse widths depend on pulse cycles through RefCycle. This combination leaves
                // nothing for them to point to, so it is rejected here.
                if (this.IsDefinedArrayOfPulseWidth) {
                    throw new ArgumentException("Machine parameter is invalid definition");
                }

                if (1 != this.LaserFrequencyContainer.SelectMany(f => f.Array).Where(pw => pw.IsDefault).Count()) {
                    throw new ArgumentException("Default LaserFrequency is not defined");
                }
            }

            if (this.IsDefinedArrayOfPulseWidth) {
                // This count backs the Single(w => w.IsDefault) calls in PulseWidthInitial and
                // GetPulseCycle.
                if (1 != this.PulseWidthContainer.Where(pw => pw.IsDefault).Count()) {
                    throw new ArgumentException("Default PulseWidth is not defined");
                }

                var keys = this.PulseWidthContainer.Select(w => w.RefCycle);
                // Keys are checked in container order, and the first empty or unmatched RefCycle
                // throws. That guarantees GetPulseCycle always finds at least one cycle for any
                // width.
                foreach (var key in keys) {
                    if (string.IsNullOrEmpty(key)) {
                        throw new ArgumentException("Reference PulseCycle key is invalid");
                    }

                    if (!this.PulseCycleContainer.Any(c => StringHelper.CompareOrdinal(c.Key, key))) {
                        throw new ArgumentException("PulseCycle related to PulseWidth is not defined");
                    }
                }
            }
        }
    }

    /// <summary>
    /// パルスサイクルの取り得る値の範囲を表現する。
    /// </summary>
    public class PulseCycleSpec {
        /// <summary>
        /// Matched against PulseWidth.RefCycle through StringHelper.CompareOrdinal in GetPulseCycle
        /// and ValidateDefinitions.
        /// </summary>
        [XmlAttribute("key")]
        public string Key { get; set; }

        /// <summary>
        /// GetPulseCycleInitial returns this value when no laser frequencies are defined.
        /// </summary>
        [XmlAttribute("default")]
        public int Default { get; set; }

        /// <summary>
        /// GetTargetPulseCycleRange copies Min and Max to its out parameters.
        /// </summary>
        [XmlAttribute("min")]
        public int Min { get; set; }

        [XmlAttribute("max")]
        public int Max { get; set; }
    }

    /// <summary>
    /// パルス幅の属性。
    /// </summary>
    public class PulseWidth {
        /// <summary>
        /// パルス幅のデフォルトとして使用するか否か。
        /// </summary>
        [XmlAttribute("isDefault")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// パルス幅 [ns]。
        /// </summary>
        [XmlAttribute("value")]
        public int Value { get; set; }

        /// <summary>
        /// パルス周波数定義のキー。
        /// </summary>
        [XmlAttribute("refFreq")]
        public string RefFreq { get; set; }

        /// <summary>
        /// パルスサイクル定義のキー。
        /// </summary>
        [XmlAttribute("refCycle")]
        public string RefCycle { get; set; }
    }

    /// <summary>
    /// レーザ周波数の属性群。
    /// </summary>
    public class LaserFrequencies {
        /// <summary>
        /// コンテナを辞書とみなした時のキー文字列。
        /// </summary>
        [XmlAttribute("key")]
        public string Key { get; set; }

        /// <summary>
        /// パルス周波数の定義。
        /// </summary>
        [XmlElement("LaserFrequency")]
        public List<LaserFrequency> Array { get; set; }
    }

    /// <summary>
    /// レーザ周波数の属性。
    /// </summary>
    public class LaserFrequency {
        /// <summary>
        /// レーザ周波数のデフォルトとして使用するか否か。
        /// </summary>
        [XmlAttribute("isDefault")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// パルス周波数 [kHz]。
        /// </summary>
        [XmlAttribute("value")]
        public int Value { get; set; }
    }
}
