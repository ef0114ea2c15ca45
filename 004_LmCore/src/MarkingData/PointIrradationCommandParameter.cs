/*
 * Holds the settings for an irradiation command at the origin point: laser power, pulse width,
 * pulse cycle, an optional system offset power and an irradiation duration. The pulse cycle can
 * also be read and written as a frequency. Component-model attributes set display order,
 * conversion and range checks. The constructor takes its starting power, width and cycle from the
 * current machine parameters, which it gets through the service locator. When PulseWidth changes
 * outside a BeginInit/EndInit pair, the pulse cycle is reset to the machine's initial cycle for
 * the new width. That reset goes through whichever of PulseCycle or LaserFrequency the current
 * property descriptors expose. The duration is stored in seconds and shown in whole minutes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 原点照射指令クラス.
    /// </summary>
    [TypeConverter(typeof(PointIrradationCommandParameterConverter))]
    public class PointIrradationCommandParameter : ObservableObject, ISupportInitialize, ILaserSettingInfo
    {
        // プロパティ名
        public const string LaserFrequencyPropName = nameof(LaserFrequency);
        /// <summary>
        /// Built with nameof, so these names follow any rename of the properties they refer to.
        /// </summary>
        public const string MinutesPropName = nameof(Minutes);
        public const string PulseCyclePropName = nameof(PulseCycle);

        #region private member

        /// <summary>
        /// Has three states: null before any BeginInit call, true between BeginInit and EndInit,
        /// and false afterwards. Only true suppresses the pulse-width coupling in
        /// OnBeforeRaisePropertyChanged.
        /// </summary>
        private bool? initializing;     // 初期化中の場合に何かしらの値をもつ（初期化中をみるなら、コンストラクトで初期化しないこと）

        /// <summary>
        /// private member of LaserPower property
        /// </summary>
        private int laserPower;

        /// <summary>
        /// private member of PulseCycle property
        /// </summary>
        private int pulseCycle;

        /// <summary>
        /// private member of PulseWidth property
        /// </summary>
        private int laserPulseWidth;

        /// <summary>
        /// private member of ApplySystemOffsetPower property
        /// </summary>
        private bool applySystemOffsetPower;

        /// <summary>
        /// private member of SystemOffsetPower property
        /// </summary>
        private int systemOffsetPower;

        /// <summary>
        /// private member of Seconds property
        /// </summary>
        private int seconds = 60; // materialsで60秒がデフォルトとなっているため、そちらに合わす

        #endregion private member

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PointIrradationCommandParameter"/> class.
        /// </summary>
        public PointIrradationCommandParameter()
        {
            // The fields are assigned directly rather than through the properties, so no change
            // notification and no pulse-width coupling runs during construction.
            MachineParameters current = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            this.laserPower = current.LaserPowerInitial;
            this.laserPulseWidth = current.PulseWidthInitial;
            // Must come after the width assignment, because the initial cycle is looked up for the
            // width just stored; the three starting values therefore match the current machine.
            this.pulseCycle = current.GetPulseCycleInitial(this.PulseWidth);
        }

        #endregion constructor

        #region enum

        /// <summary>
        /// DisplayOrder of Properties.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>LaserPowerの表示順</summary>
            LaserPower,

            /// <summary>PulseWidthの表示順</summary>
            PulseWidth,

            /// <summary>PulseCycleの表示順</summary>
            PulseCycle,

            /// <summary>ApplySystemOffsetPowerの表示順</summary>
            ApplySystemOffsetPower,

            /// <summary>SystemOffsetPowerの表示順.</summary>
            SystemOffsetPower,

            /// <summary>Minutesの表示順.</summary>
            Minutes,
        }

        #endregion enum

        #region property

        /// <summary>
        /// Gets or sets 出力.
        /// </summary>
        /// <value>出力</value>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [MachineSpecificRange("LaserPowerMin", "LaserPowerMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("IrradiationCat")]
        [PropertyOrder((int)DisplayOrder.LaserPower)]
        [LocalizedDisplayName("LaserPowerName")]
        [LocalizedDescription("")]
        public int LaserPower
        {
            get
            {
                return this.laserPower;
            }

            set
            {
                // Stores any integer. Display scaling and range checking come from the attributes,
                // not from this setter.
                this.SetPropertyValue<int>(value, ref this.laserPower, "LaserPower");
            }
        }

        /// <summary>
        /// Gets or sets 周波数.
        /// </summary>
        /// <value>周波数</value>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3, 1)]
        [PulseCycleRange]
        [LocalizedCategoryName("IrradiationCat")]
        [PropertyOrder((int)DisplayOrder.PulseCycle)]
        [LocalizedDisplayName("PulseCycleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int PulseCycle
        {
            get
            {
                return this.pulseCycle;
            }

            set
            {
                // Stores any integer and leaves range checking to the PulseCycleRange attribute.
                // Changing the cycle does not touch PulseWidth; the coupling runs only from width
                // to cycle.
                this.SetPropertyValue<int>(value, ref this.pulseCycle, "PulseCycle");
            }
        }

        /// <summary>
        /// Gets or sets 周波数.
        /// </summary>
        /// <value>周波数</value>
        [TypeConverter(typeof(LaserFrequencyConverter))]
        [LocalizedCategoryName("IrradiationCat")]
        [PropertyOrder((int)DisplayOrder.PulseCycle)]
        [LocalizedDisplayName("PulseCycleHzName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LASERFREQUENCY)]
        public int LaserFrequency
        {
            // The frequency is not stored; UnitConverter computes it from pulseCycle on every
            // read. PulseCycle and LaserFrequency therefore always reflect one field, and both use
            // the PulseCycle display slot.
            get { return UnitConverter.NsToInternalHz(this.PulseCycle); }
            // Writes the converted value straight into pulseCycle without SetPropertyValue and
            // raises only the LaserFrequency notification.
            set { this.pulseCycle = UnitConverter.InternalHzToNs(value); this.RaisePropertyChanged("LaserFrequency"); }
        }

        /// <summary>
        /// Gets or sets パルス幅.
        /// </summary>
        /// <value>パルス幅</value>
        [RefreshProperties(RefreshProperties.All)]
        [PulseWidthConfirmation]
        [TypeConverter(typeof(PulseWidthConverter))]
        [LocalizedCategoryName("IrradiationCat")]
        [PropertyOrder((int)DisplayOrder.PulseWidth)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE, FunctionLimitKeys.FLK_PULSEWIDTH)]
        [LocalizedDisplayName("RES_PulseWidthName")]
        [LocalizedDescription("")]
        public int PulseWidth
        {
            get
            {
                return this.laserPulseWidth;
            }

            set
            {
                // When this change is announced under the name PulseWidth,
                // OnBeforeRaisePropertyChanged resets the pulse cycle for the new width, unless
                // initialization is in progress. RefreshProperties.All makes a property browser
                // re-read every property, so the new cycle appears.
                this.SetPropertyValue<int>(value, ref this.laserPulseWidth, "PulseWidth");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 補正加算を使用するか.
        /// </summary>
        /// <value>補正加算を使用するか</value>
        [LocalizedCategoryName("IrradiationCat")]
        [PropertyOrder((int)DisplayOrder.ApplySystemOffsetPower)]
        [LocalizedDisplayName("RES_ApplySystemOffsetPowerName")]
        [LocalizedDescription("")]
        [RefreshProperties(RefreshProperties.All)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_SPOT_SYSOFFSET)]
        public bool ApplySystemOffsetPower
        {
            get
            {
                return this.applySystemOffsetPower;
            }

            set
            {
                // RefreshProperties.All makes a browser re-query the other properties after this
                // flag flips. The setter itself leaves SystemOffsetPower unchanged.
                this.SetPropertyValue<bool>(value, ref this.applySystemOffsetPower, "ApplySystemOffsetPower");
            }
        }

        /// <summary>
        /// Gets or sets 補正後 出力値.
        /// </summary>
        /// <value>補正後 出力値</value>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("IrradiationCat")]
        [PropertyOrder((int)DisplayOrder.SystemOffsetPower)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_SPOT_SYSOFFSET)]
        public int SystemOffsetPower
        {
            get
            {
                return this.systemOffsetPower;
            }

            set
            {
                // ReadOnly applies only to display; the setter is public and stores whatever value
                // it is given.
                this.SetPropertyValue<int>(value, ref this.systemOffsetPower, "SystemOffsetPower");
            }
        }

        /// <summary>
        /// Gets or sets 照射秒.
        /// </summary>
        /// <value>照射秒</value>
        /// <remarks>
        /// 本プロパティはシリアライズ対象のため、プロパティ名の変更時は注意（逆方向は問題ない）。
        /// </remarks>
        [Browsable(false)]
        public int Seconds
        {
            get
            {
                return this.seconds;
            }

            set
            {
                // A plain field write with no notification; only the Minutes setter announces a
                // change of duration. The default of 60 seconds reads back as one minute.
                this.seconds = value;
            }
        }

        /// <summary>
        /// Gets or sets 照射時間.
        /// </summary>
        /// <value>照射時間</value>
        /// <remarks>
        /// 本プロパティをROにしてしまうと、CommonSettingDialogViewModelの初期化でエラーとなる不具合あり。
        /// </remarks>
        [LocalizedCategoryName("IrradiationCat")]
        [PropertyOrder((int)DisplayOrder.Minutes)]
        [LocalizedDisplayName("RES_RadiationTimeName")]
        [LocalizedDescription("")]
        [ShiftableRange("LaserIrradiationTimeMin", "LaserIrradiationTimeMax")]
        public int Minutes
        {
            get
            {
                // Truncates to whole minutes. For example, 150 seconds gives 2.5 minutes, returned
                // as 2, and anything under 60 seconds reads as 0.
                return (int)TimeSpan.FromSeconds(this.seconds).TotalMinutes;
            }

            set
            {
                // Converts minutes to seconds before storing, so 3 minutes is stored as 180. The
                // notification is named Minutes even though the seconds field is what changes.
                this.SetPropertyValue<int>((int)TimeSpan.FromMinutes(value).TotalSeconds, ref this.seconds, "Minutes");
            }
        }

        #endregion property

        #region method

        #region method(ISupportInitialize)

        /// <summary>初期化開始をマークする。</summary>
        public void BeginInit()
        {
            // From here until EndInit, OnBeforeRaisePropertyChanged skips the pulse-width
            // coupling.
            this.initializing = true;
        }

        /// <summary>初期化終了をマークする。</summary>
        public void EndInit()
        {
            // 初期化中の場合のみ、マークを初期化終了に変更する
            if (this.initializing.HasValue)
            {
                // A call to EndInit without a prior BeginInit leaves null in place, so the field
                // still records that initialization never started.
                this.initializing = false;
            }
        }
        #endregion method(ISupportInitialize)

        #region method(ObservableObject)

        /// <summary>
        /// プロパティ変更通知が発火する前に、必要な処理を行う.
        /// </summary>
        /// <param name="e">プロパティのイベント状態を格納しているイベントデータ</param>
        protected override void OnBeforeRaisePropertyChanged(PropertyChangedEventArgs e)
        {
            // 親へ通知
            base.OnBeforeRaisePropertyChanged(e);

            // Only true skips the coupling; both null and false let it run. The base notification
            // handling has already run at this point.
            if (this.initializing == true)
            {
                return;
            }

            // パルス幅が変更されたら周波数を変更する
            if (e.PropertyName.CompareOrdinal("PulseWidth"))
            {
                // The machine parameters are fetched again at change time rather than cached, so
                // the new cycle follows whichever machine is current.
                MachineParameters current = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                var pulseCycleInitial = current.GetPulseCycleInitial(this.PulseWidth);
                // プロパティが公開されているかの判定
                var descripter = this.GetCurrentPropertyDescriptors();
                // PulseCycle is preferred when the descriptors expose both properties. When
                // neither is exposed, the cycle is left unchanged.
                if (descripter.FirstOrDefault(d => d.Name == "PulseCycle") != null)
                {
                    // If this assignment re-enters this method, the property name is not
                    // PulseWidth, so the coupling does not repeat.
                    this.PulseCycle = pulseCycleInitial;
                }
                else if (descripter.FirstOrDefault(d => d.Name == "LaserFrequency") != null)
                {
                    // Converts the initial cycle to the frequency unit; the LaserFrequency setter
                    // converts it back before storing it in pulseCycle.
                    this.LaserFrequency = UnitConverter.NsToInternalHz(pulseCycleInitial);
                }
            }
        }
        #endregion method(ObservableObject)

        #endregion method
    }
}
