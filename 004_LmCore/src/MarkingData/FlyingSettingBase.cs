/*
 * Stores the full set of flying-marking parameters shared by the common and individual flying
 * settings. Each one is exposed as a property-grid entry with category, order, display name and
 * range attributes. Every setter stores the value and then raises a change notification named
 * after the property. Serialization hooks restore defaults for fields that older data may lack and
 * reattach inner settings to this object after reading. For external-data writes, they detach the
 * inner settings' owner before the write and reattach it afterwards.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// フライング加工の設定項目を格納するクラス
    /// </summary>
    [Serializable()]
    public abstract class FlyingSettingBase : SettingBase
    {
        #region 内部プロパティ順序
        /// <summary>
        /// Each member is cast to int for a PropertyOrder attribute, so the member order here is
        /// the order the grid shows the thirteen properties in (Mode is 0, QualityAdjustment is
        /// 12). Inserting a member shifts every later entry.
        /// </summary>
        private enum DisplayOrder
        {
            Mode,
            Direction,
            DelayDistance,
            Trigger,
            MarkingInterval,
            EncoderSignal,
            LineSpeed,
            EncoderPulse,
            AutoEncoderDistance,
            WorkReferencePosition,
            MarkingStartPosition,
            MultiTriggerTimeoutPeriod,
            QualityAdjustment
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// The enum fields have no initializer, so new objects start at each enum's zero value.
        /// </summary>
        private FlyingModeOptions mode;

        private FlyingDirectionOptions direction;

        /// <summary>
        /// Numeric defaults for a new object. Deserialization replaces them with the stored values,
        /// because field initializers do not run then.
        /// </summary>
        private int delayDistance = 30000;

        private FlyingTriggerOptions trigger;

        private int markingInterval = 100000;

        private EncoderSignalOptions encoderSignal;

        /// <summary>
        /// The initial line speed comes from the application settings constants rather than a
        /// literal, so changing that constant affects only newly created objects.
        /// </summary>
        private int lineSpeed = LmData.Properties.Constants.Default.LineSpeedInitial;

        private int encoderPulse = 100000;

        private int autoEncoderDistance = 10000;

        /// <summary>
        /// No initializer, so the reference position and the start position both begin at 0.
        /// </summary>
        private int workReferencePosition;

        private int markingStartPosition;

        /// <summary>
        /// OptionalField lets data written without this field still load. Because initializers are
        /// skipped during deserialization, OnDeserializing sets the default first, so such data
        /// gets the maximum timeout instead of 0.
        /// </summary>
        [OptionalField]
        private int multiTriggerTimeoutPeriod = LmData.Properties.Constants.Default.MultiTriggerTimeoutPeriodMax;

        /// <summary>
        /// Same pattern as the timeout: optional in older data, and reset to its initial constant
        /// in OnDeserializing before stream values are applied.
        /// </summary>
        [OptionalField]
        private int qualityAdjustment = LmData.Properties.Constants.Default.FlyingQualityAdjustmentInit;
        #endregion

        /// <summary>
        /// Protected, so only derived settings create instances; each passes its own SettingType to
        /// SettingBase along with the parent scope.
        /// </summary>
        protected FlyingSettingBase(MarkingDataBase scope, SettingType type)
            : base(scope, type)
        {
        }

        #region Public Properties

        /// <summary>
        /// フライングモードの種別
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.Mode)]
        [LocalizedDisplayName("FlyingModeName")]
        [LocalizedDescription("")]
        public FlyingModeOptions Mode
        {
            get { return mode; }
            // RefreshProperties.All on Mode, Trigger and EncoderSignal makes the property grid
            // re-read every property after a change. The name passed to RaisePropertyChanged must
            // match the property name exactly.
            set { mode = value; RaisePropertyChanged("Mode"); }
        }

        /// <summary>
        /// フライング対象ワーク移動方向
        /// </summary>
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.Direction)]
        [LocalizedDisplayName("FlyingDirectionName")]
        [LocalizedDescription("")]
        public FlyingDirectionOptions Direction
        {
            get { return direction; }
            set { direction = value; RaisePropertyChanged("Direction"); }
        }

        /// <summary>
        /// 加工開始待ち補正.エンコーダ位置から,加工開始タイミングまでのオフセット.
        /// この値が大きくなると,進行方向の先端から後端にかけての線がエンコーダ位置から遠くにマーキングされる
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [DelayDistanceRange]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.DelayDistance)]
        [LocalizedDisplayName("DelayDistanceName")]
        [LocalizedDescription("")]
        public int DelayDistance
        {
            get { return delayDistance; }
            set { delayDistance = value; RaisePropertyChanged("DelayDistance"); }
        }

        /// <summary>
        /// フライング加工のマーキング開始トリガ
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.Trigger)]
        [LocalizedDisplayName("FlyingTriggerName")]
        [LocalizedDescription("")]
        public FlyingTriggerOptions Trigger
        {
            get { return trigger; }
            // Trigger and Mode both feed FlyingSetting.GetMyValidFunction through the override
            // rules, so changing either can change which combination checks run.
            set { trigger = value; RaisePropertyChanged("Trigger"); }
        }

        /// <summary>
        /// 等距離マーキング単位.無用なトリガの再入力を防ぐために,エンコーダ位置がこの値以下の場合はトリガを無効とする
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("MarkingIntervalMin", "MarkingIntervalMax")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.MarkingInterval)]
        [LocalizedDisplayName("MarkingIntervalName")]
        [LocalizedDescription("")]
        public int MarkingInterval
        {
            get { return markingInterval; }
            set { markingInterval = value; RaisePropertyChanged("MarkingInterval"); }
        }

        /// <summary>
        /// エンコーダ入力信号制御
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.EncoderSignal)]
        [LocalizedDisplayName("EncoderSignalName")]
        [LocalizedDescription("")]
        public EncoderSignalOptions EncoderSignal
        {
            get { return encoderSignal; }
            set { encoderSignal = value; RaisePropertyChanged("EncoderSignal"); }
        }

        /// <summary>
        /// ラインスピード.フライング加工中に有効.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("LineSpeedMin", "LineSpeedMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.LineSpeed)]
        [LocalizedDisplayName("LineSpeedName")]
        [LocalizedDescription("")]
        public int LineSpeed
        {
            get { return lineSpeed; }
            // The range attribute names LineSpeedMin and LineSpeedMax with the E2018 error
            // resource; MarkingStartPosition uses the same message.
            set { lineSpeed = value; RaisePropertyChanged("LineSpeed"); }
        }

        /// <summary>
        /// エンコーダパルス.エンコーダパルス数は,エンコーダ設定を変更しない限り,変更されない.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("EncoderPulseMin", "EncoderPulseMax")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.EncoderPulse)]
        [LocalizedDisplayName("EncoderPulseName")]
        [LocalizedDescription("")]
        public int EncoderPulse
        {
            get { return encoderPulse; }
            set { encoderPulse = value; RaisePropertyChanged("EncoderPulse"); }
        }

        /// <summary>
        /// オートエンコーダ距離
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("AutoEncoderDistanceMin", "AutoEncoderDistanceMax")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.AutoEncoderDistance)]
        [LocalizedDisplayName("AutoEncoderDistanceName")]
        [LocalizedDescription("")]
        public int AutoEncoderDistance
        {
            get { return autoEncoderDistance; }
            set { autoEncoderDistance = value; RaisePropertyChanged("AutoEncoderDistance"); }
        }

        /// <summary>
        /// 対象ワーク基準位置.エンコーダ位置に加算される値.
        /// この値が大きくなると,進行方向の先端から後端にかけての線がエンコーダ位置から近くにマーキングされる
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("WorkReferencePositionMin", "WorkReferencePositionMax")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.WorkReferencePosition)]
        [LocalizedDisplayName("WorkReferencePositionName")]
        [LocalizedDescription("")]
        public int WorkReferencePosition
        {
            get { return workReferencePosition; }
            set { workReferencePosition = value; RaisePropertyChanged("WorkReferencePosition"); }
        }

        /// <summary>
        /// マーキング開始位置.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("MarkingStartPositionMin", "MarkingStartPositionMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.MarkingStartPosition)]
        [LocalizedDisplayName("MarkingStartPositionName")]
        [LocalizedDescription("")]
        public int MarkingStartPosition
        {
            get { return markingStartPosition; }
            set { markingStartPosition = value; RaisePropertyChanged("MarkingStartPosition"); }
        }

        /// <summary>
        /// トリガーのタイムアウト期間
        /// </summary>
        [TypeConverter(typeof(MultiTriggerTimeoutPeriodConverter))]
        [ShiftableRange("MultiTriggerTimeoutPeriodMin", "MultiTriggerTimeoutPeriodMax")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.MultiTriggerTimeoutPeriod)]
        [LocalizedDisplayName("MultiTriggerTimeoutPeriodName")]
        [LocalizedDescription("")]
        public int MultiTriggerTimeoutPeriod
        {
            // Uses its own converter and has no FixedPoint attribute, unlike the neighbouring
            // numeric properties.
            get { return multiTriggerTimeoutPeriod; }
            set { multiTriggerTimeoutPeriod = value; RaisePropertyChanged("MultiTriggerTimeoutPeriod"); }
        }

        /// <summary>
        /// 画質調整
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("FlyingQualityAdjustmentMin", "FlyingQualityAdjustmentMax")]
        [LocalizedCategoryName("FlyingCat")]
        [PropertyOrder((int)DisplayOrder.QualityAdjustment)]
        [LocalizedDisplayName("RES_FlyingQualityAdjustmentName")]
        [LocalizedDescription("")]
        public int QualityAdjustment
        {
            // Uses FixedPoint(0), where the distance-like properties use FixedPoint(3).
            get { return qualityAdjustment; }
            set { qualityAdjustment = value; RaisePropertyChanged("QualityAdjustment"); }
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// OnDeserializing
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before stream values are copied in. Fields present in the stream overwrite
            // these values, and fields missing from older data keep them.
            this.multiTriggerTimeoutPeriod = LmData.Properties.Constants.Default.MultiTriggerTimeoutPeriodMax;
            this.qualityAdjustment = LmData.Properties.Constants.Default.FlyingQualityAdjustmentInit;
        }

        /// <summary>
        /// OnDeserialized
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Reattaches the inner settings to this object after reading, since the owner link may
            // have been cleared when the data was written for external use. Skipped when there are
            // no inner settings.
            if (this.InnerSettings != null) { this.InnerSettings.Owner = this; }
        }

        /// <summary>
        /// OnSerializing
        /// </summary>
        /// <param name="context"></param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // Only external-data writes detach the owner; other serialization usages write the
            // inner settings with their owner link in place.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                // Cleared only for the duration of the write. OnSerialized sets it back, so both
                // hooks must test the same usage, or the inner settings are left with no owner
                // after saving.
                if (this.InnerSettings != null) { this.InnerSettings.Owner = null; }
            }
        }

        /// <summary>
        /// Gives the inner settings their owner back once an external-data write is done.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Mirrors the usage check in OnSerializing, so the owner is restored exactly when it
            // was cleared.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                if (this.InnerSettings != null) { this.InnerSettings.Owner = this; }
            }
        }
        #endregion
    }
}
