/*
 * Holds an oscillator's device ID, serial number and revision as strings in a serializable setting
 * under a MarkingDataBase scope, shown in a sorted, localized property view. The values can be set
 * only inside the assembly, and each setter raises a change notification with the property's name.
 * Fields are reset before reading. The Owner of InnerSettings is cleared before an ExternalData
 * write, restored after it, and relinked after every read.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [Serializable]
    [LocalizedDisplayName("RES_OscillatorInfoName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_INFO)]
    public class OscillatorInfo : SettingBase
    {
        /// <summary>
        /// Member positions set the PropertyOrder values, giving Id 0, Serial 1 and Revision 2.
        /// </summary>
        private enum DisplayOrder
        {
            Id,
            Serial,
            Rivision,
        }

        /// <summary>
        /// Each string starts empty, and InitializeFields sets the same values again for both
        /// construction and deserialization.
        /// </summary>
        private string id = string.Empty;
        private string serial = string.Empty;
        private string revision = string.Empty;

        /// <summary>
        /// Initialize a new instance of the developed oscillator.
        /// </summary>
        /// <param name="scope">The scope.</param>
        public OscillatorInfo(MarkingDataBase scope) : base(scope, SettingType.OscillatorInfo)
        {
            this.InitializeFields();
        }
        #region Attribute
        /// <summary>
        /// Gets Device ID of this oscillator.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Id)]
        [LocalizedDisplayName("RES_OscillatorDeviceIdName")]
        public string Id {
            get { return this.id; }
            // Internal, so only code in this assembly can change the ID; the raised name must
            // match the property if it is renamed.
            internal set
            {
                this.id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets Serial number of this oscillator.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Serial)]
        [LocalizedDisplayName("RES_OscillatorSerialNumName")]
        public string Serial {
            get { return this.serial; }
            internal set
            {
                this.serial = value;
                this.RaisePropertyChanged("Serial");
            }
        }

        /// <summary>
        /// Gets firmware version of this oscillator.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Rivision)]
        [LocalizedDisplayName("RES_OscillatorFWRevisionName")]
        public string Revision {
            get { return this.revision; }
            internal set
            {
                this.revision = value;
                this.RaisePropertyChanged("Revision");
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
                // Cleared only for ExternalData usage, so a write of that kind stores the inner
                // settings with no back-link to this object.
                this.InnerSettings.Owner = null;
            }
        }

        [OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) &&
                this.InnerSettings != null)
            {
                // Restores the link cleared in OnSerializing, under the same condition, so the
                // live object still owns its inner settings after the write.
                this.InnerSettings.Owner = this;
            }
        }

        [OnDeserializing()]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before stream values are applied, because a formatter-created instance skips
            // both the constructor and the field initializers.
            this.InitializeFields();
        }

        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            if (this.InnerSettings != null)
            {
                // Relinks for every usage, including ExternalData streams whose Owner was written
                // as null.
                this.InnerSettings.Owner = this;
            }
        }

        #endregion Event Handlers
        /// <summary>
        /// Shared by the constructor and OnDeserializing so both paths start from empty strings.
        /// </summary>
        private void InitializeFields()
        {
            this.id = string.Empty;
            this.serial = string.Empty;
            this.revision = string.Empty;
        }
    }
}
