/*
 * Holds the settings of a two-dimensional code pattern for a marking object: an on/off flag, a
 * pattern code, laser power, scan speed and pulse cycle offsets, and a repeat count. Each setting
 * is exposed as a property-grid property with a display order, a converter and, where needed, a
 * named range. The private fields are the stored state for binary serialization. The constructor
 * sets the starting values. OnDeserializing gives the two optional fields their values before a
 * stream is read, so data written without those fields still loads.
 */
namespace LmCore.MarkingData {
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using LmCore.Utility;
    using LmData.Properties;

    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [LocalizedDisplayName("ObjTypeBarName")]
    public class TwoDimCodePatternSetting : SettingBase {
        /// <summary>
        /// The enum values feed PropertyOrder, so RepeatPrintCount, at position 5, is listed last
        /// even though it is declared before the offsets.
        /// </summary>
        private enum DisplayOrder {
            Enabled,
            PatternCode,
            LaserPowerOffset,
            ScanSpeedOffset,
            PulseCycleOffset,
            RepeatPrintCount
        }

        private bool enabled;

        private int patternCode;

        private int laserPowerOffset;

        private int scanSpeedOffset;

        /// <summary>
        /// [OptionalField] lets a stream without this field deserialize without error. The field
        /// then keeps the value set in OnDeserializing.
        /// </summary>
        [OptionalField]
        private int repeatCount;

        /// <summary>
        /// Binary deserialization does not run field initializers, so this default is assigned
        /// again in OnDeserializing.
        /// </summary>
        [OptionalField]
        private int pulseCycleOffset = Constants.Default.PulseCycleOffsetInit;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkingData.TwoDimCodePatternSetting"/> class.
        /// </summary>
        /// <param name="scope">上位の MarkingDataBase。</param>
        /// <param name="enabled">2次元コードパターンの三角印字の設定。</param>
        /// <param name="patternCode">2次元コードパターンコード</param>
        public TwoDimCodePatternSetting(MarkingDataBase scope, bool enabled, int patternCode) : base(scope, SettingType.TwoDimCodePatternSetting) {
            this.enabled = enabled;
            this.patternCode = patternCode;
            // Both offsets start at 1000 and the repeat count starts at 1. pulseCycleOffset keeps
            // its field initializer.
            this.laserPowerOffset = 1000;
            this.scanSpeedOffset = 1000;
            this.repeatCount = 1;
        }

        #region プロパティ
        /// <summary>
        /// 2次元コードパターンの三角印字の設定。
        /// </summary>
        [TypeConverter(typeof(BoolToOnOffConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.Enabled)]
        [LocalizedDisplayName("BarcodePatternEnabledName")]
        [LocalizedDescription("")]
        internal bool Enabled {
            get {
                return this.enabled;
            }

            // RefreshProperties.All makes a property grid read every property again after this
            // value changes.
            set {
                this.enabled = value;
            }
        }

        /// <summary>
        /// MergableProperty(false) keeps this property out of a property grid when several objects
        /// are selected together.
        /// </summary>
        [MergableProperty(false)]
        [TypeConverter(typeof(PatternCodeConverter))]
        [PropertyOrder((int)DisplayOrder.PatternCode)]
        [LocalizedDisplayName("BarcodePatternCodeName")]
        [LocalizedDescription("")]
        public int PatternCode {
            get {
                return this.patternCode;
            }

            set {
                this.patternCode = value;
            }
        }

        /// <summary>
        /// 2次元コードパターン印字の重ね書き。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
        [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_FEATURE_V2000_1 })]
        [PropertyOrder((int)DisplayOrder.RepeatPrintCount)]
        [LocalizedDisplayName("OverwritingCountName")]
        [LocalizedDescription("")]
        public int RepeatPrintCount {
            get {
                return this.repeatCount;
            }

            set {
                this.repeatCount = value;
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [PropertyOrder((int)DisplayOrder.LaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        public int LaserPowerOffset {
            get {
                return this.laserPowerOffset;
            }

            set {
                this.laserPowerOffset = value;
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [PropertyOrder((int)DisplayOrder.ScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName")]
        [LocalizedDescription("")]
        public int ScanSpeedOffset {
            get {
                return this.scanSpeedOffset;
            }

            set {
                this.scanSpeedOffset = value;
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [PropertyOrder((int)DisplayOrder.PulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_PULSECYCLE })]
        public int PulseCycleOffset {
            get {
                return this.pulseCycleOffset;
            }

            set {
                this.pulseCycleOffset = value;
            }
        }        
        #endregion

        public override string ToString() {
            // Returns an empty string, so showing the object itself as text displays nothing.
            return string.Empty;
        }

        /// <summary>
        /// Runs before the stream's values are applied. Fields present in the stream overwrite
        /// these defaults, while fields the stream lacks keep them. For example, data written
        /// without repeatCount loads as 1.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) {
            this.pulseCycleOffset = Constants.Default.PulseCycleOffsetInit;
            this.repeatCount = 1;
        }
    }
}
