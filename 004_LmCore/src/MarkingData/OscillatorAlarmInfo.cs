/*
 * Holds a set of oscillator alarm counters and an error-log string as a serializable setting under
 * a MarkingDataBase scope, for display in a sorted, localized property view. The counters can be
 * set only from inside the assembly, and each setter stores the value and then raises a change
 * notification carrying the property's own name. Serialization callbacks reset the fields before
 * data is read. They also clear and restore the Owner link of the inherited InnerSettings around
 * writes, and relink it after reads. The error log is excluded from serialization, so a
 * deserialized instance always starts with an empty log.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [Serializable]
    [LocalizedDisplayName("RES_OscillatorAlarmCountName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_INFO)]
    public class OscillatorAlarmInfo : SettingBase
    {
        /// <summary>
        /// The position of each member becomes the PropertyOrder value of the matching property, so
        /// inserting or moving a member shifts the display position of every property after it;
        /// BackReflectionCount is 0 and OscillatorErrorLog is 6.
        /// </summary>
        private  enum DisplayOrder
        {
            BackReflectionCount,
            AlarmCountMainSupply,
            AlarmCountHkSupply,
            AlarmCountSystem,
            AlarmCountTemperature,
            AlarmtCountHedTemperature,
            OscillatorErrorLog
        }

        private int backReflectionCount;
        private int mainSupplyAlarmCount;
        private int hkSupplyAlarmCount;
        private int systemAlarmCount;
        private int temperatureAlarmCount;
        private int headTemperatureAlarmCount;
        /// <summary>
        /// Marked NonSerialized, so after deserialization this field holds what InitializeFields
        /// set in OnDeserializing rather than anything from the stream.
        /// </summary>
        [NonSerialized]
        private string oscillatorErrorLog = string.Empty;

        public OscillatorAlarmInfo(MarkingDataBase scope) : base(scope, SettingType.OscillatorAlarmInfo)
        {
            // Sets every counter to zero and the log to empty; the same routine runs again in
            // OnDeserializing.
            this.InitializeFields();
        }
        #region Attribute
        [PropertyOrder((int)DisplayOrder.BackReflectionCount)]
        [LocalizedDisplayName("RES_BackReflectionCountName")]
        public int BackReflectionCount
        {
            get { return this.backReflectionCount; }
            // Internal, so code outside the assembly can read but not change the count; the string
            // passed to RaisePropertyChanged is the property's name and must be kept in step if
            // the property is renamed.
            internal set
            {
                this.backReflectionCount = value;
                this.RaisePropertyChanged("BackReflectionCount");
            }
        }

        /// <summary>
        /// Gets number of alarm counts of main power supply. 
        /// </summary>
        [PropertyOrder((int)DisplayOrder.AlarmCountMainSupply)]
        [LocalizedDisplayName("RES_24VMainSupplyAlCountName")]
        public int MainSupplyAlarmCount
        {
            get { return this.mainSupplyAlarmCount; }
            internal set
            {
                this.mainSupplyAlarmCount = value;
                this.RaisePropertyChanged("MainSupplyAlarmCount");
            }
        }

        /// <summary>
        /// Gets number of alarm counts of housekeeping supply.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.AlarmCountHkSupply)]
        [LocalizedDisplayName("RES_24VHkSupplyAlCountName")]
        public int HkSupplyAlarmCount
        {
            get { return this.hkSupplyAlarmCount; }
            internal set
            {
                this.hkSupplyAlarmCount = value;
                this.RaisePropertyChanged("HkSupplyAlarmCount");
            }
        }

        /// <summary>
        /// Gets number of alarm counts of oscillator system fault.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.AlarmCountSystem)]
        [LocalizedDisplayName("RES_SystemAlCountName")]
        public int SystemAlarmCount
        {
            get { return this.systemAlarmCount; }
            internal set
            {
                this.systemAlarmCount = value;
                this.RaisePropertyChanged("SystemAlarmCount");
            }
        }

        /// <summary>
        /// Gets number of alarm count of temperature.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.AlarmCountTemperature)]
        [LocalizedDisplayName("RES_TemperatureAlCountName")]
        public int TemperatureAlarmCount
        {
            get { return this.temperatureAlarmCount; }
            internal set
            {
                this.temperatureAlarmCount = value;
                this.RaisePropertyChanged("TemperatureAlarmCount");
            }
        }

        /// <summary>
        /// Gets number of alarm count of temperature of oscillator head.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.AlarmtCountHedTemperature)]
        [LocalizedDisplayName("RES_HeadTemperatureAlCountName")]
        public int HeadTemperatureAlarmCount
        {
            get { return this.headTemperatureAlarmCount; }
            internal set
            {
                this.headTemperatureAlarmCount = value;
                this.RaisePropertyChanged("HeadTemperatureAlarmCount");
            }
        }
        /// <summary>
        ///Implement OscillatorError.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.OscillatorErrorLog)]
        [LocalizedDisplayName("RES_OscillatorErrorLogName")]
        [TypeConverter(typeof(OscillatorErrorLogConverter))]
        public String OsilattorErrorLog
        {
            get { return this.oscillatorErrorLog; }
            // Unlike the counters, this setter is public, and the event name it raises uses the
            // property's own spelling, OsilattorErrorLog.
            set
            {
                this.oscillatorErrorLog = value;
                this.RaisePropertyChanged("OsilattorErrorLog");
            }
        }

        #endregion Attribute
        #region Event Handlers

        [OnSerializing()]
        private void OnSerializing(StreamingContext context)
        {
            // do not serialize the settins in this object settings.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) &&
                this.InnerSettings != null)
            {
                this.InnerSettings.Owner = null;
            }
        }

        [OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
            // The live instance keeps using its inner settings after writing, so link them back.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) &&
                this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
        }

        [OnDeserializing()]
        private void OnDeserializing(StreamingContext context)
        {
            // A formatter-created object runs neither the constructor nor the field initializers,
            // so fields are reset here before the stream's values are applied; without this,
            // oscillatorErrorLog, which is never read from the stream, would stay null.
            this.InitializeFields();
        }

        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs for every usage, not only ExternalData, so any deserialized InnerSettings
            // points back at this instance, including one whose Owner was written as null.
            if (this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
        }

        #endregion Event Handlers
        /// <summary>
        /// Shared by the constructor and OnDeserializing so both paths start from zero counts and
        /// an empty log.
        /// </summary>
        private void InitializeFields()
        {
            this.backReflectionCount = 0;
            this.mainSupplyAlarmCount = 0;
            this.hkSupplyAlarmCount = 0;
            this.systemAlarmCount = 0;
            this.temperatureAlarmCount = 0;
            this.headTemperatureAlarmCount = 0;
            this.oscillatorErrorLog = string.Empty;
        }


    }
}
