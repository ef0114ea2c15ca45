/*
 * Holds the inputs for a laser power correction as shown in a property grid. DefaultPower is fixed
 * at construction, and UsedLaserPower always equals PowerMeasureInput.DefaultMeasuringPower.
 * NoCorrectionPower, CorrectionMode and CorrectionRatio are settable. Changing CorrectionMode
 * makes the grid requery its properties, and PowerCorrectionInputConverter then passes a true flag
 * for CorrectionRatio only in Manual mode.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// レーザーパワー補正量算出の入力情報
    /// </summary>
    [TypeConverter(typeof(PowerCorrectionInputConverter))]
    public class PowerCorrectionInput : ObservableObject
    {
        #region Field

        private readonly int _defaultPower;
        /// <summary>
        /// Initialized from the measuring-power constant shared with PowerMeasureInput, so the used
        /// power shown here matches the power that class starts its LaserPower with.
        /// </summary>
        private readonly int _usedLaserPower = PowerMeasureInput.DefaultMeasuringPower;
        /// <summary>
        /// Stays null until a value is assigned; the grid treats the property as read-only.
        /// </summary>
        private int? _noCorrectionPower;
        private PowerCorrectionMode _correctionMode;
        private int _correctionRatio;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="defaultPower">default power [0 ～ 10000]</param>
        public PowerCorrectionInput(int defaultPower)
        {
            _defaultPower = defaultPower;
        }

        #endregion

        #region Property

        /// <summary>
        /// Default Power
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft: 3, numberOfDecimal:1)]
        [PropertyOrder((int)DisplayOrder.DefaultPower)]
        [LocalizedDisplayName("RES_DefaultPower")]
        [LocalizedDescription("")]
        public int DefaultPower => _defaultPower;

        /// <summary>
        /// Used laser power
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:1)]
        [PropertyOrder((int)DisplayOrder.UsedLaserPower)]
        [LocalizedDisplayName("RES_UsedLaserPower")]
        [LocalizedDescription("")]
        public int UsedLaserPower => _usedLaserPower;

        /// <summary>
        /// No correction power
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:3, numberOfDecimal:1)]
        [PropertyOrder((int)DisplayOrder.NoCorrectionPower)]
        [LocalizedDisplayName("RES_MeasuredOutputPower")]
        [LocalizedDescription("")]
        public int? NoCorrectionPower
        {
            get { return _noCorrectionPower; }
            set
            {
                SetPropertyValue(value, ref _noCorrectionPower);
            }
        }

        /// <summary>
        /// Correction mode
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.CorrectionMode)]
        [LocalizedDisplayName("RES_CorrectionMode")]
        [LocalizedDescription("")]
        public PowerCorrectionMode CorrectionMode
        {
            get
            {
                return _correctionMode;
            }
            // RefreshProperties.All on this property makes the grid re-read all properties after
            // an edit. That re-runs PowerCorrectionInputConverter, so the flag for CorrectionRatio
            // follows the new mode.
            set
            {
                SetPropertyValue(value, ref _correctionMode);
            }
        }

        /// <summary>
        /// Correction ratio
        /// </summary>
        [ShiftableRange(typeof(int), "SysLaserPowerOffsetMin", "SysLaserPowerOffsetMax", 
        ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [PropertyOrder((int)DisplayOrder.CorrectionRatio)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:1)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        public int CorrectionRatio
        {
            get
            {
                return _correctionRatio;
            }
            // The ShiftableRange attribute names SysLaserPowerOffsetMin and SysLaserPowerOffsetMax
            // as its limits and resource E2018 as its error message. The setter itself stores any
            // value it receives.
            set
            {
                _correctionRatio = value;
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// The ordinals drive PropertyOrder, so the grid lists DefaultPower first and
        /// CorrectionRatio last.
        /// </summary>
        private enum DisplayOrder
        {
            DefaultPower,
            UsedLaserPower,
            NoCorrectionPower,
            CorrectionMode,
            CorrectionRatio,
        }
        #endregion
    }

    /// <summary>
    /// 補正入力情報 プロパティ表示制御
    /// </summary>
    class PowerCorrectionInputConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(
            object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor)
        {
            // Any value other than a PowerCorrectionInput, and every property other than
            // CorrectionRatio, gets the default descriptor; this converter never returns null.
            if (value is PowerCorrectionInput target &&
                descriptor.Name == nameof(PowerCorrectionInput.CorrectionRatio))
            {
                // True only for Manual; every other correction mode passes false.
                var enabled = (PowerCorrectionMode.Manual == target.CorrectionMode);
                return new DynamicDisplayDescriptor(descriptor, enabled);
            }

            return new DynamicDisplayDescriptor(descriptor);
        }
    }
}
