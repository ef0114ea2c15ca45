/*
 * Holds the settings for a laser power measurement shown in a property grid. The constructor
 * starts LaserPower at the shared DefaultMeasuringPower and takes pulse width and pulse cycle from
 * the system reserve setting. After construction, only MeasureType and LaserPower can be changed
 * from outside. Choosing Recommend resets LaserPower to the measuring power.
 * PowerMeasureInputConverter passes LaserPower a flag that is true exactly in Recommend mode.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkerUnitInfo
{
   /// <summary>
    /// レーザーパワー測定情報
    /// </summary>
    [TypeConverter(typeof(PowerMeasureInputConverter))]
    public class PowerMeasureInput : ObservableObject
    {
        #region Field

        /// <summary>
        /// Read once from the application constants; PowerCorrectionInput also reads it for its
        /// used laser power.
        /// </summary>
        internal static readonly int DefaultMeasuringPower = LmData.Properties.Constants.Default.DefaultMeasuringPower;
        private PowerMeasureType _measureType;
        private int _laserPower ; 
        private int _pulseWidth;
        private int _pulseCycle;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PowerMeasureInput(LmCore.MarkingData.SystemReserveSetting sysReserve)
        {
            _laserPower = DefaultMeasuringPower;
            // A null system reserve setting gives 0.
            _pulseWidth = sysReserve?.pmonx_config_pulse_width ?? 0;
            var _pulse = sysReserve?.pmonx_config_pulse ?? 0;
            // The raw pulse value becomes a cycle by adding one and multiplying by 20. A raw 4
            // gives (4 + 1) * 20 = 100, and a null setting gives (0 + 1) * 20 = 20.
            _pulseCycle = (_pulse + 1) * 20;
        }

        #endregion

        #region Property

        /// <summary>
        /// 測定種別
        /// </summary>
        /// <value>
        /// <para>アプリケーションが測定時に使用するレーザパワー（測定用パワー又は推奨パワー）を指定する</para>
        /// <para>"推奨パワーでの測定" を指定した場合、推奨パワーの入力は出来ない</para>
        /// <para>PowerMeasureType.Recommend = 推奨パワーでの測定</para>
        /// <para>PowerMeasureType.Manual = 操作者の指定</para>
        /// </value>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.MeasureType)]
        [LocalizedDisplayName("LsrBaseSetName")]
        [LocalizedDescription("")]
        public PowerMeasureType MeasureType
        {
            get
            {
                return _measureType;
            }
            set
            {
                // 値が "推奨パワー" に設定された場合は Laser Power を測定用パワーに戻す
                if (value == PowerMeasureType.Recommend)
                {
                    LaserPower = DefaultMeasuringPower;
                }

                // Switching to Manual leaves LaserPower as it is; only Recommend resets it, and
                // the reset happens before the new type is stored.
                SetPropertyValue(value, ref _measureType); 
            }
        }

        /// <summary>
        /// Laser power
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:1)]
        [MachineSpecificRange("LaserPowerMin", "LaserPowerMax",
        ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [PropertyOrder((int)DisplayOrder.LaserPower)]
        [LocalizedDisplayName("LaserPowerName")]
        [LocalizedDescription("")]
        public int LaserPower
        {
            get
            {
                return _laserPower;
            }
            set
            {
                // The MachineSpecificRange attribute names LaserPowerMin and LaserPowerMax as its
                // limits and E2018 as its error message. The setter stores any value it receives.
                bool isUpdated =  SetPropertyValue(value, ref _laserPower);
            }
        }

        /// <summary>
        /// Pulse width
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:3)]
        [PropertyOrder((int)DisplayOrder.PulseWidth)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE, FunctionLimitKeys.FLK_PULSEWIDTH)]
        [LocalizedDisplayName("RES_PulseWidthName")]
        [LocalizedDescription("")]
        public int PulseWidth
        {
            get
            {
                return _pulseWidth;
            }
            private set
            {
                var isUpdated = SetPropertyValue(value, ref _pulseWidth);
            }
        }

        /// <summary>
        /// Pulse cycle (x20us)
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:3, numberOfDecimal:1)]
        [PropertyOrder((int)DisplayOrder.PulseCycle)]
        [LocalizedDisplayName("PulseCycleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]       
        public int PulseCycle
        {
            get { return _pulseCycle; }
            private set
            {
                var isUpdated = SetPropertyValue(value, ref _pulseCycle);
            }
        }

        #endregion
        #region Method

        /// <summary>
        /// The ordinals 0 to 3 set the grid order through PropertyOrder.
        /// </summary>
        private enum DisplayOrder
        {
            MeasureType,
            LaserPower,
            PulseWidth,
            PulseCycle
        }

        public bool IsDefaultMeasuringPower()
        {
            // True while LaserPower still equals the measuring power, for example right after
            // construction or after choosing Recommend.
            return (LaserPower == DefaultMeasuringPower);
        }

        #endregion
    }
    /// <summary>
    /// 測定用情報 プロパティ表示カテゴライズ
    /// </summary>
    class PowerMeasureInputConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor)
        {
            // A value of any other type gets null instead of a descriptor.
            if (!(value is PowerMeasureInput target))
            {
                return null;
            }

            if (descriptor.Name == nameof(PowerMeasureInput.LaserPower))
            {
                // Only LaserPower gets a conditional descriptor, and its third argument is true
                // exactly when MeasureType is Recommend. RefreshProperties on MeasureType makes
                // the grid ask for it again after each change.
                var isRecommend = (target.MeasureType == PowerMeasureType.Recommend);
                return new DynamicDisplayDescriptor(descriptor, true, isRecommend);
            }

            return new DynamicDisplayDescriptor(descriptor);
        }
    }
}
