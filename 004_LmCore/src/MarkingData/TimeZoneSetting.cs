/*
 * Holds a single UTC offset as a setting owned by a MarkingDataBase scope, an Int32 edited through
 * a property grid with its own converter and validation attribute. Serialization callbacks manage
 * the InnerSettings back-reference to this object: it is detached while external data is written,
 * then restored after writing and after reading.
 */
namespace LmCore.MarkingData
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using LmCore.Utility;

    [Serializable]
    [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_TIMEZONE })]
    public class TimeZoneSetting : SettingBase
    {
        private Int32 utcOffset;

        private enum DisplayOrder
        {
            UtcOffset,
        }

        #region Properties

        /// <summary>
        /// サーバー側の時刻に対する[標準時刻帯]のオフセット値（分）
        /// </summary>
        [TypeConverter(typeof(TimeZoneSettingUtcOffsetConverter))]
        [UtcOffsetValidation]
        [PropertyOrder((int)DisplayOrder.UtcOffset), LocalizedDisplayName(@"RES_UtcOffset"), LocalizedDescription("")]
        public Int32 UtcOffset
        {
            get
            {
                return this.utcOffset;
            }
            set
            {
                // There is no equality check, so every assignment raises PropertyChanged, even
                // when the value is unchanged.
                this.utcOffset = value;
                this.RaisePropertyChanged(nameof(this.UtcOffset));
            }
        }

        #endregion Properties

        /// <summary>
        /// [コンストラクタ]
        /// </summary>
        /// <param name="scope"></param>
        internal TimeZoneSetting(MarkingDataBase scope)
            : base(scope,LmCore.MarkingData.SettingType.TimeZoneSetting)
        {
        }

        // Restores the Owner link on the inner settings after reading, since external data is
        // written without it.
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
        }

        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // For external data only, Owner is set to null before writing so the back-reference is
            // left out of the written graph; OnSerialized puts it back afterward.
            if ((SerializationUsage.ExternalData == context.ConvertToUsage())
                && (this.InnerSettings != null))
            {
                this.InnerSettings.Owner = null;
            }
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            if ((SerializationUsage.ExternalData == context.ConvertToUsage())
                && (this.InnerSettings != null))
            {
                this.InnerSettings.Owner = this;
            }
        }
    }
}
