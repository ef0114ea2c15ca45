/*
 * Holds the basic laser settings of one marking setting as a serializable object that a property
 * grid can edit. Each public property stores into a private field and raises a change
 * notification, while its attributes set display order, category, ranges, converters and the
 * function limits it depends on. The constructor fills the values from the machine parameters it
 * gets through the service locator. Pulse timing lives in a single field, pulseCycle3, which is
 * exposed both as PulseCycle3 (ns) and as LaserFrequency through UnitConverter. The serialization
 * hooks bridge older stream layouts: legacy pulse fields are filled on save, defaults are restored
 * before load, and a delayed Initialize fills in a missing pulse width once deserialization ends.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// marking設定のレーザ基本設定を提供します。
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(LaserBaseSettingConverter))]
    [LocalizedDisplayName("LsrBaseSetName")]
    [CompatibilitySupport]
    public class LaserBaseSetting : SettingBase, IUpdateByUpdatedProperties, ILaserSettingInfo, IDelayInitializeItem
    {
        // プロパティ名
        public const string EndPointBarcodePropName = nameof(EndPointBarcode);
        public const string EndPointPropName = nameof(EndPoint);
        public const string IsSeamlessLoopPropName = nameof(IsSeamlessLoop);
        public const string LaserFrequencyPropName = nameof(LaserFrequency);
        public const string MarkingEnergyThresholdMaxPropName = nameof(MarkingEnergyThresholdMax);
        public const string MarkingEnergyThresholdMinPropName = nameof(MarkingEnergyThresholdMin);
        public const string PointDetailBarcodePropName = nameof(PointDetailBarcode);
        public const string PrepRunPropName = nameof(PrepRun);
        public const string PulseCycle3PropName = nameof(PulseCycle3);
        public const string PulseWidthPropName = nameof(PulseWidth);
        public const string StartPointBarcodePropName = nameof(StartPointBarcode);
        public const string StartPointPropName = nameof(StartPoint);

        /// <summary>
        /// Zero marks a pulse width as unset. It is the field initializer of laserPulseWidth, and
        /// InitializePulseWidth replaces both zero and null with the machine's initial pulse width.
        /// </summary>
        private const int InvalidPulseWidth = 0;

        /// <summary>
        /// OnSerializing writes this code into the legacy pulse fields when the current frequency
        /// does not match a PulseCycleType member. It is cast to PulseCycleType directly, without
        /// an Enum.IsDefined check.
        /// </summary>
        private const byte ErrorPulseFreq = 100;

        /// <summary>
        /// 表示順を示す定数を提供します。
        /// </summary>
        private enum DisplayOrder : int
        {
            /// <summary>
            /// The members count up from zero, so inserting one shifts the PropertyOrder of every
            /// later property. PulseCycle is used by both PulseCycle3 and LaserFrequency, which
            /// therefore share a display slot.
            /// </summary>
            LaserPower = 0,
            ScanSpeed,
            PulseWidth,
            PulseCycle,
            IsSeamlessLoop,
            StartPoint,
            EndPoint,
            StartPointWait,
            Edge,
            Curve,
            JumpAdjust,
            PrepRun,
            RiseAdjustment,
            IsAdjustDotAlignment,
            SpotAveMode,
            PointDetailBarcode,
            StartPointBarcode,
            EndPointBarcode,
            MarkingEnergyThresholdEnable,
            MarkingEnergyThresholdMax,
            MarkingEnergyThresholdMin,
        }

        /// <summary>
        /// Backing fields for the settings that every stream carries. The constructor sets each of
        /// them through its property, so each one also raises PropertyChanged during construction.
        /// </summary>
        private int laserPower;

        private int scanSpeed;

        private int startPoint;

        private int endPoint;

        private int startPointWait;

        private int edge;

        private int curve;

        private int jumpAdjust;

        private int prepRun;

        /// <summary>
        /// Keep this initializer equal to the value OnDeserializing assigns. The same applies to
        /// isSeamlessLoop, isAdjustDotAlignment and the two energy thresholds, so that constructed
        /// and deserialized objects start alike.
        /// </summary>
        [OptionalField]
        private int riseAdjustment = Constants.Default.LaserRiseAdjustmentInit;

        /// <summary>
        /// Kept as an int rather than a bool. IsSeamlessLoop reaches it only through HasFlag and
        /// SetFlag with the flag value 1.
        /// </summary>
        [OptionalField]
        private int isSeamlessLoop = 0;

        /// <summary>
        /// Int form of a bool. The getter uses Convert.ToBoolean, so any nonzero stored value reads
        /// as true, and the setter stores 0 or 1.
        /// </summary>
        [OptionalField]
        private int isAdjustDotAlignment = 0;

        /// <summary>
        /// Holds the numeric value of a SpotUniformityMode. It starts as None, and the constructor
        /// changes it to FarArea only when 3D marking is supported.
        /// </summary>
        [OptionalField]
        private int spotAveMode = Convert.ToInt32(SpotUniformityMode.None);

        [OptionalField]
        private bool pointDetailBarcode = false;

        [OptionalField]
        private int startPointBarcode = 0;

        [OptionalField]
        private int endPointBarcode = 0;

        /// <summary>
        /// Int form of MarkingEnergyThresholdEnableType. The getter converts it back, with Disabled
        /// as the fallback.
        /// </summary>
        [OptionalField]
        private int markingEnergyThresholdEnable = 0;

        /// <summary>
        /// OnDeserializing sets the same default for a stream that lacks the field.
        /// </summary>
        [OptionalField]
        private int markingEnergyThresholdMax = 999999999;

        /// <summary>
        /// OnDeserializing also sets this to 100, so change both places together.
        /// </summary>
        [OptionalField]
        private int markingEnergyThresholdMin = 100;

        /// <summary>
        /// LaserBaseSettingインスタンスを生成します。
        /// </summary>
        /// <param name="scope">設定内容が所属するスコープ。</param>
        public LaserBaseSetting(MarkingDataBase scope, IFunctionLimitChecker funcLimChecker = null)
            : base(scope, SettingType.LaserBaseSetting)
        {
            // A null checker falls back to FunctionLimitChecker.Current. The checker is consulted
            // only once, below, to decide the spot averaging default.
            if (funcLimChecker == null)
            {
                funcLimChecker = FunctionLimitChecker.Current;
            }

            // Initial values come from the machine parameters that are current when the object is
            // built. Settings created under different machine parameters can therefore start with
            // different values.
            var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            this.LaserPower = machineParameters.LaserPowerInitial;
            this.ScanSpeed = machineParameters.ScanSpeedInitial;
            this.PulseWidth = machineParameters.PulseWidthInitial;
            // The initial pulse cycle is derived from the initial pulse width, so the two start as
            // a matching pair. UpdateByUpdatedProperties applies the same rule when PulseWidth
            // changes later.
            this.PulseCycle3 = machineParameters.GetPulseCycleInitial(machineParameters.PulseWidthInitial);
            this.IsAdjustDotAlignment = machineParameters.IsAdjustDotAlignmentInitial;
            // The delay and adjustment values start at zero whatever the machine parameters are.
            this.StartPoint = 0;
            this.EndPoint = 0;
            this.StartPointWait = 0;
            this.Edge = 0;
            this.Curve = 0;
            this.JumpAdjust = 0;
            this.PrepRun = 0;

            // Spot averaging defaults to FarArea only when FLK_3DMARKING is supported. Otherwise
            // spotAveMode keeps its initializer, None.
            if (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_3DMARKING))
            {
                this.SpotAveMode = SpotUniformityMode.FarArea;
            }
        }

        /// <summary>
        /// レーザーパワー（%）を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [MachineSpecificRange("LaserPowerMin", "LaserPowerMax"
            , ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [LocalizedCategoryName("BaseCat")]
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
                // Like every setter in this class, this stores the value as given, with no range
                // or equality check, and raises PropertyChanged even when nothing changed. The
                // range attributes above are not consulted here.
                this.laserPower = value;
                this.RaisePropertyChanged("LaserPower");
            }
        }

        /// <summary>
        /// スキャンスピードを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [MachineSpecificRange("ScanSpeedMin", "ScanSpeedMax"
            , ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [LocalizedCategoryName("BaseCat")]
        [PropertyOrder((int)DisplayOrder.ScanSpeed)]
        [LocalizedDisplayName("ScanSpeedName")]
        [LocalizedDescription("")]
        public int ScanSpeed
        {
            get
            {
                return this.scanSpeed;
            }

            set
            {
                this.scanSpeed = value;
                this.RaisePropertyChanged("ScanSpeed");
            }
        }

        /// <summary>
        /// パルス幅を取得または設定します。
        /// </summary>
        [PulseWidthConfirmation]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(PulseWidthConverter))]
        [LocalizedCategoryName("BaseCat")]
        [PropertyOrder((int)DisplayOrder.PulseWidth)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE, FunctionLimitKeys.FLK_PULSEWIDTH)]
        [LocalizedDisplayName("RES_PulseWidthName")]
        [LocalizedDescription("")]
        public int PulseWidth
        {
            get
            {
                // laserPulseWidth is nullable because a stream can lack it. Until
                // InitializePulseWidth runs, a null reads as 0, the same as InvalidPulseWidth.
                return this.laserPulseWidth ?? 0;
            }

            set
            {
                // Setting the width does not touch the pulse cycle here. UpdateByUpdatedProperties
                // resets PulseCycle3 when it finds the old and new widths differ.
                this.laserPulseWidth = value;
                this.RaisePropertyChanged("PulseWidth");
            }
        }

        /// <summary>
        /// パルス周期 (kHz) を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3, 1)]
        [PulseCycleRange]
        [LocalizedCategoryName("BaseCat")]
        [PropertyOrder((int)DisplayOrder.PulseCycle)]
        [LocalizedDisplayName("PulseCycleName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int PulseCycle3
        {
            get
            {
                // Reads the same field as LaserFrequency. A null, which a stream without
                // pulseCycle3 can leave when OnDeserialized skips restoring, reads as 0.
                return this.pulseCycle3 ?? 0;
            }

            set
            {
                this.pulseCycle3 = value;
                // The change is reported under PulseCycle3 when PropertyNameHelper returns a
                // current descriptor for it, and under LaserFrequency otherwise. Both properties
                // read this one field, so either name describes the change, and only one
                // notification is raised.
                var desc = PropertyNameHelper.GetCurrentPropertyDescriptor(this, "PulseCycle3");
                if (desc != null)
                {
                    this.RaisePropertyChanged("PulseCycle3");
                }
                else
                {
                    this.RaisePropertyChanged("LaserFrequency");
                }
            }
        }

        /// <summary>
        /// パルス周波数 (kHz) を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(LaserFrequencyConverter))]
        [LocalizedCategoryName("BaseCat")]
        [PropertyOrder((int)DisplayOrder.PulseCycle)]
        [LocalizedDisplayName("PulseCycleHzName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LASERFREQUENCY)]
        public int LaserFrequency
        {
            get
            {
                // Converts the stored ns cycle to the internal frequency on every read. Nothing is
                // cached, so the result always follows PulseCycle3.
                return UnitConverter.NsToInternalHz(this.PulseCycle3);
            }

            set
            {
                // Writes the backing field rather than going through the PulseCycle3 setter, so
                // exactly one PropertyChanged is raised. The descriptor check mirrors the one in
                // PulseCycle3, with the two names swapped.
                this.pulseCycle3 = UnitConverter.InternalHzToNs(value);
                var desc = PropertyNameHelper.GetCurrentPropertyDescriptor(this, "LaserFrequency");
                if (desc != null)
                {
                    this.RaisePropertyChanged("LaserFrequency");
                }
                else
                {
                    this.RaisePropertyChanged("PulseCycle3");
                }
            }
        }

        /// <summary>
        /// シームレスループモードを取得または設定します。
        /// </summary>
        [SeamlessLoopConfirmation]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.IsSeamlessLoop)]
        [LocalizedDisplayName("RES_SeamlessLoopModeName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1400_1, FunctionLimitKeys.FLK_FEATURE_V1250_1)]
        public bool IsSeamlessLoop
        {
            get
            {
                return this.isSeamlessLoop.HasFlag(1);
            }

            set
            {
                // SetFlag returns the updated int, which is stored back. Getter and setter both
                // use the flag value 1.
                this.isSeamlessLoop = this.isSeamlessLoop.SetFlag(1, value);
                this.RaisePropertyChanged("IsSeamlessLoop");
            }
        }

        /// <summary>
        /// スタートポイントディレイを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("StartPointMin", "StartPointMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.StartPoint)]
        [LocalizedDisplayName("StartPointName")]
        [LocalizedDescription("")]
        public int StartPoint
        {
            get
            {
                return this.startPoint;
            }

            set
            {
                this.startPoint = value;
                this.RaisePropertyChanged("StartPoint");
            }
        }

        /// <summary>
        /// エンドポイントディレイを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("EndPointMin", "EndPointMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.EndPoint)]
        [LocalizedDisplayName("EndPointName")]
        [LocalizedDescription("")]
        public int EndPoint
        {
            get
            {
                return this.endPoint;
            }

            set
            {
                this.endPoint = value;
                this.RaisePropertyChanged("EndPoint");
            }
        }

        /// <summary>
        /// スタートウェイトを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("StartWaitMin", "StartWaitMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.StartPointWait)]
        [LocalizedDisplayName("WaitName")]
        [LocalizedDescription("")]
        public int StartPointWait
        {
            get
            {
                return this.startPointWait;
            }

            set
            {
                this.startPointWait = value;
                this.RaisePropertyChanged("StartPointWait");
            }
        }

        /// <summary>
        /// エッジ調整を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("EdgeMin", "EdgeMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.Edge)]
        [LocalizedDisplayName("EdgeName")]
        [LocalizedDescription("")]
        public int Edge
        {
            get
            {
                return this.edge;
            }

            set
            {
                this.edge = value;
                this.RaisePropertyChanged("Edge");
            }
        }

        /// <summary>
        /// 曲線調整を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("CurveAdjustMin", "CurveAdjustMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.Curve)]
        [LocalizedDisplayName("CurveAdjustName")]
        [LocalizedDescription("")]
        public int Curve
        {
            get
            {
                return this.curve;
            }

            set
            {
                this.curve = value;
                this.RaisePropertyChanged("Curve");
            }
        }

        /// <summary>
        /// ジャンプ調整を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("JumpAdjustMin", "JumpAdjustMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.JumpAdjust)]
        [LocalizedDisplayName("JumpAdjustName")]
        [LocalizedDescription("")]
        public int JumpAdjust
        {
            get
            {
                return this.jumpAdjust;
            }

            set
            {
                this.jumpAdjust = value;
                this.RaisePropertyChanged("JumpAdjust");
            }
        }

        /// <summary>
        /// プレランを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("PrepRunMin", "PrepRunMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.PrepRun)]
        [LocalizedDisplayName("PrepRunName")]
        [LocalizedDescription("")]
        public int PrepRun
        {
            get
            {
                return this.prepRun;
            }

            set
            {
                this.prepRun = value;
                this.RaisePropertyChanged("PrepRun");
            }
        }

        /// <summary>
        /// レーザー立ち上がり調整を取得または設定します（ns）。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("LaserRiseAdjustmentMin", "LaserRiseAdjustmentMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.RiseAdjustment)]
        [LocalizedDisplayName("RES_LaserRiseAdjustmentName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LASER_RISE_ADJUSTMENT)]
        public int RiseAdjustment
        {
            get
            {
                return this.riseAdjustment;
            }

            set
            {
                this.riseAdjustment = value;
                this.RaisePropertyChanged("RiseAdjustment");
            }
        }

        /// <summary>
        /// スタートポイントドットを０にすることを行うかを取得または設定します。
        /// </summary>
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.IsAdjustDotAlignment)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_STARTPOINT_DOT_CONTROL, FunctionLimitKeys.FLK_PULSECYCLE)]
        [LocalizedDisplayName("RES_StartPointDotControllerName")]
        [LocalizedDescription("")]
        public bool IsAdjustDotAlignment
        {
            get
            {
                return Convert.ToBoolean(this.isAdjustDotAlignment);
            }

            set
            {
                this.isAdjustDotAlignment = Convert.ToInt32(value);
                this.RaisePropertyChanged("IsAdjustDotAlignment");
            }
        }

        /// <summary>
        /// スポット均一設定を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.SpotAveMode)]
        [LocalizedDisplayName("RES_SpotAveMode")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_3DMARKING)]
        public SpotUniformityMode SpotAveMode
        {
            get
            {
                // The cast to byte keeps only the low 8 bits of the stored int before
                // ConvertToEnum runs, with None as the fallback.
                return ((byte)this.spotAveMode).ConvertToEnum(SpotUniformityMode.None);
            }

            set
            {
                // Convert.ToInt32 on an enum value stores its underlying number.
                this.spotAveMode = Convert.ToInt32(value);
                this.RaisePropertyChanged("SpotAveMode");
            }
        }

        /// <summary>
        /// バーコード設定を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_PointDetailCat")]
        [PropertyOrder((int)DisplayOrder.PointDetailBarcode)]
        [LocalizedDisplayName("RES_PointDetailBarcodeName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POINTDETAIL)]
        public bool PointDetailBarcode
        {
            get
            {
                return this.pointDetailBarcode;
            }

            set
            {
                this.pointDetailBarcode = value;
                this.RaisePropertyChanged("PointDetailBarcode");
            }
        }

        /// <summary>
        /// スタートポイントディレイを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("StartPointMin", "StartPointMax")]
        [LocalizedCategoryName("RES_PointDetailCat")]
        [PropertyOrder((int)DisplayOrder.StartPointBarcode)]
        [LocalizedDisplayName("RES_StartPointBarcodeName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POINTDETAIL)]
        public int StartPointBarcode
        {
            // Uses the same StartPointMin and StartPointMax range keys as StartPoint, so both are
            // bounded alike. Only the category, order and display name differ.
            get
            {
                return this.startPointBarcode;
            }

            set
            {
                this.startPointBarcode = value;
                this.RaisePropertyChanged("StartPointBarcode");
            }
        }

        /// <summary>
        /// エンドポイントディレイを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("EndPointMin", "EndPointMax")]
        [LocalizedCategoryName("RES_PointDetailCat")]
        [PropertyOrder((int)DisplayOrder.EndPointBarcode)]
        [LocalizedDisplayName("RES_EndPointBarcodeName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POINTDETAIL)]
        public int EndPointBarcode
        {
            // Shares the EndPointMin and EndPointMax range keys with EndPoint.
            get
            {
                return this.endPointBarcode;
            }

            set
            {
                this.endPointBarcode = value;
                this.RaisePropertyChanged("EndPointBarcode");
            }
        }

        /// <summary>
        /// マーキングエネルギーしきい値機能を取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_MarkingEnergySettingCat")]
        [PropertyOrder((int)DisplayOrder.MarkingEnergyThresholdEnable)]
        [LocalizedDisplayName("RES_MarkingEnergyThreshold")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POWERMONITOR)]
        public MarkingEnergyThresholdEnableType MarkingEnergyThresholdEnable
        {
            // ReadOnly(true) only affects the property grid. The setter still stores and notifies
            // when called from code.
            get
            {
                return this.markingEnergyThresholdEnable.ConvertToEnum(MarkingEnergyThresholdEnableType.Disabled);
            }

            set
            {
                this.markingEnergyThresholdEnable = (int)value;
                this.RaisePropertyChanged("MarkingEnergyThresholdEnable");
            }
        }

        /// <summary>
        /// マーキングエネルギーしきい値機能の上限値を取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategoryName("RES_MarkingEnergySettingCat")]
        [PropertyOrder((int)DisplayOrder.MarkingEnergyThresholdMax)]
        [LocalizedDisplayName("RES_MarkingEnergyThresholdMax")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POWERMONITOR)]
        public int MarkingEnergyThresholdMax
        {
            get
            {
                return this.markingEnergyThresholdMax;
            }

            set
            {
                this.markingEnergyThresholdMax = value;
                this.RaisePropertyChanged("MarkingEnergyThresholdMax");
            }
        }

        /// <summary>
        /// マーキングエネルギーしきい値機能の下限値を取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategoryName("RES_MarkingEnergySettingCat")]
        [PropertyOrder((int)DisplayOrder.MarkingEnergyThresholdMin)]
        [LocalizedDisplayName("RES_MarkingEnergyThresholdMin")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POWERMONITOR)]
        public int MarkingEnergyThresholdMin
        {
            get
            {
                return this.markingEnergyThresholdMin;
            }

            set
            {
                this.markingEnergyThresholdMin = value;
                this.RaisePropertyChanged("MarkingEnergyThresholdMin");
            }
        }

        #region シリアライズ互換性確保の為のプロパティ群

        /// <summary>
        /// パルス周期 (ns) を取得または設定します。
        /// </summary>
        private int pulseCycle = 0;

        /// <summary>
        /// パルス周波数 (kHz) の型を取得または設定します。
        /// </summary>
        private int pulseCycleHz = 0;

        /// <summary>
        /// パルス周波数 (kHz) の単位を取得または設定します。
        /// </summary>
        private PulseCycleType pulseCycleType;

        /// <summary>
        /// ラインウィッドスケールを取得または設定します。
        /// </summary>
        private int lineWidth = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters().LineWidthDefault;

        /// <summary>
        /// エッジアングルを取得または設定します。
        /// </summary>
        private int edgeAngle = 45000;

        /// <summary>
        /// エンドポイントウェイトを取得または設定します。
        /// </summary>
        private int endPointWait = 0;

        /// <summary>
        /// 規定しきい値を取得または設定します。
        /// </summary>
        private int edgeThreshold = 45000;

        private int wait = 0;

        private int prescan = 0;

        private int postscan = 0;

        /// <summary>
        /// ジャンプスピードを取得または設定します。
        /// </summary>
        private int jumpSpeed = 3000;

        /// <summary>
        /// ランオプションを取得または設定します。
        /// </summary>
        private RunOptionType runOption = RunOptionType.DISABLE;

        /// <summary>
        /// パルス幅を取得または設定します。
        /// </summary>
        private PulseWidthType pulseWidth;

        /// <summary>
        /// パルスDUTYを取得または設定します。
        /// </summary>
        private int pulseDuty = 20;

        /// <summary>
        /// パルス周期設定（ns）を取得または設定します。
        /// </summary>
        [OptionalField]
        private int? pulseCycle3 = 0;

        /// <summary>
        /// パルス幅を取得または設定します。
        /// </summary>
        [OptionalField]
        private int? laserPulseWidth = InvalidPulseWidth;

        /// <summary>
        /// 点間待ち1を取得または設定します。
        /// </summary>
        private int pointIrradOnWait = 0;

        /// <summary>
        /// 点間待ち2を取得または設定します。
        /// </summary>
        private int pointIrradOffWait = 0;

        /// <summary>
        /// ジャンプディレイを取得または設定します。
        /// </summary>
        private int jumpSync = 0;

        private int lapRatio = 0;

        /// <summary>
        /// レーザーアングルを取得または設定します。
        /// </summary>
        private int laserAngle = 0;

        private SpotUniformityMode spotUniformityMode = SpotUniformityMode.FarArea;

        #endregion

        #region ILaserSettingInfo メンバー

        /// <summary>
        /// The ILaserSettingInfo members are hidden from the property grid. Unlike the browsable
        /// properties, they raise no PropertyChanged when set.
        /// </summary>
        [Browsable(false)]
        public int EndPointWait
        {
            get
            {
                return this.endPointWait;
            }

            set
            {
                this.endPointWait = value;
            }
        }

        [Browsable(false)]
        public int Prescan
        {
            get
            {
                return this.prescan;
            }

            set
            {
                this.prescan = value;
            }
        }

        [Browsable(false)]
        public int Postscan
        {
            get
            {
                return this.postscan;
            }

            set
            {
                this.postscan = value;
            }
        }

        /// <summary>
        /// lineWidth's initializer calls the service locator on every construction. When a
        /// formatter deserializes the object, that initializer does not run, and the value comes
        /// from the stream.
        /// </summary>
        [Browsable(false)]
        public int LineWidth
        {
            get
            {
                return this.lineWidth;
            }

            set
            {
                this.lineWidth = value;
            }
        }

        [Browsable(false)]
        public int EdgeAngle
        {
            get
            {
                return this.edgeAngle;
            }

            set
            {
                this.edgeAngle = value;
            }
        }

        #endregion

        #region IUpdateByUpdatedProperties メンバー

        /// <summary>
        /// マーキング設定の更新内容に基づき、設定値の更新を行います。
        /// </summary>
        /// <param name="oldData">外部設定部位の旧値。</param>
        void IUpdateByUpdatedProperties.UpdateByUpdatedProperties(object oldData)
        {
            // Passing null or an object of another type for oldData leaves this setting unchanged.
            var oldSetting = oldData as LaserBaseSetting;

            // パルス幅が変わっている場合は、パルス周期をパルス幅に応じた初期値としておく
            if (oldSetting != null && this.PulseWidth != oldSetting.PulseWidth)
            {
                // For example, if PulseWidth goes from 2 to 4, PulseCycle3 becomes
                // GetPulseCycleInitial(4), which replaces any cycle set before. If the width is
                // equal, the cycle is kept. The PulseCycle3 setter raises its own notification.
                var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                this.PulseCycle3 = machineParameters.GetPulseCycleInitial(this.PulseWidth);
            }
        }

        #endregion

        /// <summary>
        /// プロパティの更新時に、refreshPropertiesAttributeの変更値を取得する対象のプロパティか判定する
        /// </summary>
        /// <param name="propertyName">更新対象のプロパティ名</param>
        /// <returns>プロパティの更新時に、refreshPropertiesAttributeの変更値を取得する対象のプロパティならTrue</returns>
        protected override bool IsUpdateTargetProperty(string propertyName)
        {
            // Exactly one of the two pulse properties gets refresh handling. PulseCycle3 gets it
            // when IsDefinedLaserFrequencies is false, and LaserFrequency when it is true. Every
            // other name goes to the base rule.
            var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            switch (propertyName)
            {
                case "PulseCycle3":
                    return !machineParameters.IsDefinedLaserFrequencies;

                case "LaserFrequency":
                    return machineParameters.IsDefinedLaserFrequencies;

                default:
                    return base.IsUpdateTargetProperty(propertyName);
            }
        }

        #region serialization

        /// <summary>
        /// シリアライズの前処理。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // 外部ファイルに保存のときのみ保存
            if (SerializationUsage.ExternalData != SerializationContextHelper.ConvertToUsage(context))
            {
                // For any other usage, the legacy pulse fields keep whatever values they held
                // before.
                return;
            }

            // The legacy fields are derived from the current cycle: ns is converted to internal
            // Hz, and that number is then matched against the PulseCycleType members.
            int pulseFreq = UnitConverter.NsToInternalHz(this.PulseCycle3);
            PulseCycleType? newPulseCycleType;
            // An out-of-range or undefined frequency gets ErrorPulseFreq instead. Either branch
            // leaves newPulseCycleType non-null, so reading .Value below cannot throw.
            if (!TryConvertInternalHzToPulseCycleType1(pulseFreq, out newPulseCycleType))
            {
                newPulseCycleType = (PulseCycleType)ErrorPulseFreq;
            }

            // pulseCycle is recomputed from pulseCycleHz rather than copied from pulseCycle3. This
            // keeps the three legacy fields consistent with each other, even in the ErrorPulseFreq
            // case, where they no longer match pulseCycle3.
            this.pulseCycleHz = Convert.ToInt32(newPulseCycleType.Value);
            this.pulseCycleType = newPulseCycleType.Value;
            this.pulseCycle = UnitConverter.InternalHzToNs(this.pulseCycleHz);
        }

        /// <summary>
        /// デシリアライズの前処理。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Field initializers do not run when the formatter deserializes an object, so an
            // OptionalField missing from the stream would stay 0. These get their defaults here,
            // and values present in the stream overwrite them afterwards. The other optional
            // fields are not reset: absent ints stay 0 and absent nullable ints stay null.
            this.riseAdjustment = LmData.Properties.Constants.Default.LaserRiseAdjustmentInit;
            this.isSeamlessLoop = 0;
            this.isAdjustDotAlignment = 0;
            this.markingEnergyThresholdMax = 999999999;
            this.markingEnergyThresholdMin = 100;
        }

        /// <summary>
        /// デシリアライズの後処理。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // 外部ファイルに保存のときのみ復元
            if (DeserializationUsage.ExternalData != DeserializationContextHelper.ConvertToUsage(context))
            {
                // For other usages nothing is restored: a null pulseCycle3 stays null and reads as
                // 0, and no delayed pulse width initialization is registered.
                return;
            }

            // A stream without pulseCycle3 leaves it null. The legacy ns cycle is copied in, so
            // such data keeps its pulse timing.
            if (!this.pulseCycle3.HasValue)
            {
                this.pulseCycle3 = this.pulseCycle;
            }

            // 外部ファイルに保存のときのみ復元
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                // デシリアライズ終了時にInitializeする処理を登録
                DeserializationContextHelper.AddDelayInitializeItem(context, this);
            }
        }

        /// <summary>
        /// Runs once deserialization has finished, for instances registered in OnDeserialized,
        /// using the machine parameters the caller supplies. Pulse width is the only value set at
        /// this late stage.
        /// </summary>
        void IDelayInitializeItem.Initialize(MachineParameters machineParameters)
        {
            this.InitializePulseWidth(machineParameters);
        }

        /// <summary>
        /// パルス幅を初期化します。
        /// 初期化方法
        ///  - シリアライズでデータが無い場合 → laserPulseWidth は null なので マシンパラメータ から取得します。
        ///  - シリアライズでデータが有る場合 → laserPulseWidth は保存された値となります。
        /// </summary>
        private void InitializePulseWidth(MachineParameters machineParameters)
        {
            // Null (the field was absent from the stream) and zero (InvalidPulseWidth) both take
            // the machine's initial width, and any other stored value is kept. For example, a
            // stored 0 with PulseWidthInitial 3 becomes 3, while a stored 5 stays 5.
            if (!this.laserPulseWidth.HasValue || this.laserPulseWidth == InvalidPulseWidth)
            {
                this.laserPulseWidth = machineParameters.PulseWidthInitial;
            }
        }

        /// <summary>
        /// 内部周波数値をパルス周期種別に変換します。
        /// </summary>
        /// <param name="freq">内部周波数値。</param>
        /// <param name="type">変換後のパルス周期種別。</param>
        /// <returns>変換できた場合はtrue。</returns>
        private static bool TryConvertInternalHzToPulseCycleType1(int freq, out PulseCycleType? type)
        {
            type = null;
            // Values outside 0 to 255 are rejected before the byte cast, because the enum check
            // below works on a byte. For example, 300 returns false here instead of wrapping to
            // 44.
            if (freq < byte.MinValue || freq > byte.MaxValue)
            {
                return false;
            }

            byte value = (byte)freq;
            // A byte that matches no PulseCycleType member returns false and leaves type null.
            if (!Enum.IsDefined(typeof(PulseCycleType), value))
            {
                return false;
            }

            // Enum.ToObject builds the member from the byte. The out value is non-null only when
            // the method returns true.
            type = (PulseCycleType)Enum.ToObject(typeof(PulseCycleType), value);
            return true;
        }

        #endregion
    }
}
