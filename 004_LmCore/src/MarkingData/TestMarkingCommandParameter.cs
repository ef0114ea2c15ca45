/*
 * Holds the four laser values for a test marking command (power, scan speed, pulse width and pulse
 * cycle) as ints that a property grid can edit, plus two hidden flags. A new instance starts from
 * the current machine parameters, fetched through the service locator. LoadFromLaserSetting can
 * later overwrite all four values from a LaserBaseSetting. The four laser values are written
 * through SetPropertyValue, while the two flags are plain fields. Attributes on each property tell
 * a property grid how to order, label, convert and range-check it, and the pn constants give the
 * property names as strings.
 */
namespace LmCore.MarkingData
{
    using LmCore.Utility;
    using System.ComponentModel;
    using LmData.Properties;

    [TypeConverter(typeof(TestMarkingCommandParameterConverter))]
    public class TestMarkingCommandParameter : MarkingOperationCommandParameter, ILaserSettingInfo
    {
        // プロパティ名
        public const string pnLaserPower = nameof(LaserPower);
        public const string pnPulseCycle = nameof(PulseCycle);
        public const string pnPulseWidth = nameof(PulseWidth);
        public const string pnScanSpeed = nameof(ScanSpeed);


        #region Private Member

        private int laserPower; //[WPT][Power]%
        private int scanSpeed; //[WPT][Speed]mm/s
        private int pulseCycle; //[WPT][CNT1]Hz
        private int pulseWidth; //[WPT][STD]S/CNT2
        private bool isOperatorEdit; //パラメータ入力画面で作業者編集が可能かどうか
        private bool isReadOnly; //読み取り専用にするかどうか

        #endregion

        #region Constructor

        public TestMarkingCommandParameter()
            :
            base()
        {
            // Machine parameters are read from the shared editing context once, at construction,
            // so an instance starts from whichever machine is current when it is created.
            MachineParameters machineParam = LmCore.Utility.ServiceLocator.Instance.GetService<LmCore.Utility.ISharedEditingContextProvider>().GetCurrentMachineParameters();

            // The backing fields are written directly, so construction bypasses the property
            // setters and SetPropertyValue.
            this.laserPower = machineParam.LaserPowerInitial;
            this.scanSpeed = machineParam.ScanSpeedInitial;
            this.pulseWidth = machineParam.PulseWidthInitial;
            // The initial pulse cycle is derived from the pulse width, so pulseWidth must be
            // assigned before this call.
            this.pulseCycle = machineParam.GetPulseCycleInitial(this.pulseWidth);
        }

        #endregion

        #region Public Browsable(false) Property

        [Browsable(false)]
        /// <summary>
        /// パラメータ入力画面で作業者編集が可能かどうか
        /// </summary>
        public bool IsOperatorEdit
        {
            get
            {
                return this.isOperatorEdit;
            }
            // Unlike the four laser values, both flags are stored without going through
            // SetPropertyValue.
            set
            {
                this.isOperatorEdit = value;
            }
        }

        [Browsable(false)]
        /// <summary>
        /// 読み取り専用にするかどうか
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }
            set
            {
                this.isReadOnly = value;
            }
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Member order sets each property's PropertyOrder rank, so PulseWidth ranks before
        /// PulseCycle even though PulseCycle is declared first in the class.
        /// </summary>
        private enum DisplayOrder
        {
            LaserPower,
            ScanSpeed,
            PulseWidth,
            PulseCycle
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [MachineSpecificRange(nameof(MachineParameters.LaserPowerMin), nameof(MachineParameters.LaserPowerMax), ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("TestMarkingCat")]
        [PropertyOrder((int)DisplayOrder.LaserPower)]
        [LocalizedDisplayName(@"LaserPowerName")]
        [LocalizedDescription("")]
        public int LaserPower //[WPT][Power]%
        {
            get
            {
                return this.laserPower;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this.laserPower, nameof(this.LaserPower));
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [MachineSpecificRange(nameof(MachineParameters.ScanSpeedMin), nameof(MachineParameters.ScanSpeedMax), ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [FixedPoint(0)]
        [LocalizedCategoryName("TestMarkingCat")]
        [PropertyOrder((int)DisplayOrder.ScanSpeed)]
        [LocalizedDisplayName(@"ScanSpeedName")]
        [LocalizedDescription("")]
        public int ScanSpeed //[WPT][Speed]mm/s
        {
            get
            {
                return this.scanSpeed;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this.scanSpeed, nameof(this.ScanSpeed));
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3, 1)]
        [PulseCycleRange()]
        [LocalizedCategoryName("TestMarkingCat")]
        [PropertyOrder((int)DisplayOrder.PulseCycle)]
        [LocalizedDisplayName("PulseCycleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_PULSECYCLE })]
        /// <summary>
        /// パルス周期
        /// </summary>
        public int PulseCycle //[WPT][CNT1]Hz
        {
            get
            {
                return this.pulseCycle;
            }
            set
            {

                this.SetPropertyValue<int>(value, ref this.pulseCycle, nameof(this.PulseCycle));

            }
        }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-read every property after PulseWidth
        /// changes. The function-limit keys here cover both the pulse cycle and the pulse width.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(PulseWidthConverter))]
        [LocalizedCategoryName("TestMarkingCat")]
        [PropertyOrder((int)DisplayOrder.PulseWidth)]
        [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_PULSECYCLE, FunctionLimitKeys.FLK_PULSEWIDTH })]
        [LocalizedDisplayName(@"RES_PulseWidthName")]
        [LocalizedDescription("")]
        [PulseWidthConfirmation()]
        public int PulseWidth //[WPT][STD]S/CNT2
        {
            get
            {
                return this.pulseWidth;
            }
            set
            {

                this.SetPropertyValue<int>(value, ref this.pulseWidth, nameof(this.PulseWidth));

            }
        }

        #endregion

        #region ILaserSettingInfo Members

        /// <summary>
        /// レーザ設定情報をロードします。
        /// </summary>
        /// <param name="laserSetting"></param>
        public void LoadFromLaserSetting(LaserBaseSetting laserSetting)
        {
            // A null setting is ignored and leaves all four values as they were.
            if (laserSetting != null)
            {
                // Values go through the public setters in the order power, speed, cycle, width, so
                // each passes through SetPropertyValue. The cycle is read from the setting's
                // PulseCycle3.
                this.LaserPower = laserSetting.LaserPower;
                this.ScanSpeed = laserSetting.ScanSpeed;
                this.PulseCycle = laserSetting.PulseCycle3;
                this.PulseWidth = laserSetting.PulseWidth;
            }
        }

        #endregion

    }
}
