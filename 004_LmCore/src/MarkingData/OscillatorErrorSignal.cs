/*
 * Decodes a packed integer of oscillator signals into four single-bit pin states and a localized
 * error message, for read-only display in a sorted property view. The raw integer is the only
 * stored state; each pin property shifts and masks one bit on every read. ErrorStatus then
 * combines those pins through GetErrorStatus. Bit 23 feeds Power, bit 22 Pin11, bit 21 Pin21 and
 * bit 20 Pin16, and all other bits are ignored.
 */
namespace LmCore.MarkingData
{
    using System;
    using System.ComponentModel;
    using LmCore.Utility;
    /// <summary>
    /// Perform the listing of error signals.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class OscillatorErrorSignal
    {
        /// <summary>
        /// Member positions give the PropertyOrder values, so Pin21 is shown before Pin16, and
        /// Power comes after all three pins with ErrorStatus last.
        /// </summary>
        private enum DisplayOrder
        {
            Pin11,
            Pin21,
            Pin16,
            Power,
            ErrorStatus
        }

        private int oscillatorSignals;

        /// <summary>
        /// With the default argument the signal word is zero, so no bits are set.
        /// </summary>
        public OscillatorErrorSignal(int oscillatorSignals = 0)
        {
            this.OscillatorSignals = oscillatorSignals;
        }
        #region Attributes
        /// <summary>
        /// Hidden from property browsing, so only the decoded pins and ErrorStatus are shown;
        /// changing it raises no notification, and readers see new values only when they read
        /// again.
        /// </summary>
        [Browsable(false)]
        public int OscillatorSignals
        {
            get { return this.oscillatorSignals; }
            set { this.oscillatorSignals = value; }
        }

        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.Pin11)]
        [LocalizedDisplayName("RES_Pin11")]
        [TypeConverter(typeof(ReadOnlyEnumTextConverter))]
        public OscillatorErrorStatus Pin11
        {
            // Shifts bit 22 down and masks it, then casts the resulting 0 or 1 directly to
            // OscillatorErrorStatus.
            get { return (OscillatorErrorStatus)((this.OscillatorSignals >> 22) & 0x01); }
        }
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.Pin21)]
        [LocalizedDisplayName("RES_Pin21")]
        [TypeConverter(typeof(ReadOnlyEnumTextConverter))]
        public OscillatorErrorStatus Pin21
        {
            get
            {
                // Inverted relative to the other pins: a set bit 21 reads as Low and a clear one
                // as High, so a signal word of 0x00200000 gives Low and 0 gives High.
                if ((((this.OscillatorSignals >> 21) & 0x01))!=0)
                {
                    return OscillatorErrorStatus.Low;
                }
                else
                {
                    return OscillatorErrorStatus.High;
                }
            }
        }
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.Pin16)]
        [LocalizedDisplayName("RES_Pin16")]
        [TypeConverter(typeof(ReadOnlyEnumTextConverter))]
        public OscillatorErrorStatus Pin16
        {
            // Same shift-and-mask pattern as Pin11, on bit 20.
            get { return (OscillatorErrorStatus)((this.OscillatorSignals >> 20) & 0x01); }
        }
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.Power)]
        [LocalizedDisplayName("RES_Power")]
        [TypeConverter(typeof(ReadOnlyEnumTextConverter))]
        public OscillatorErrorStatus Power
        {
            // Bit 23; GetErrorStatus checks this pin before any other.
            get { return (OscillatorErrorStatus)((this.OscillatorSignals >> 23) & 0x01); }

        }
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ErrorStatus)]
        [LocalizedDisplayName("RES_ErrorStatus")]
        public string ErrorStatus
        {
            // Computed again on each read, so it follows any later change to OscillatorSignals.
            get { return this.GetErrorStatus(); }
        }
        #endregion Attributes
        /// <summary>
        /// Checks Power first; when it is High the other pins are ignored and the no-power message
        /// is returned. Otherwise Pin11, Pin21 and Pin16 select one of eight outcomes, two of which
        /// are reserved.
        /// </summary>
        private string GetErrorStatus()
        {
            //Pin23 Power
            if (this.Power==OscillatorErrorStatus.High)
            {
                return LmData.Properties.Resources.RES_NoPowerSuppliedName;
            }
            // With Pin11 Low, reading Pin21 then Pin16: Low/Low gives temperature alarm, Low/High
            // back reflection, High/Low normal operation and High/High system alarm.
            switch (this.Pin11)
            {
                case OscillatorErrorStatus.Low:                   
                    switch (this.Pin21)
                    {
                        case OscillatorErrorStatus.Low:
                            switch (this.Pin16)
                            {
                                case OscillatorErrorStatus.Low:
                                    return LmData.Properties.Resources.RES_TemperatureAlarmName;
                                case OscillatorErrorStatus.High:
                                    return LmData.Properties.Resources.RES_BackReflectionAlarmName;
                                default:
                                    break;
                            }
                            break;
                        case OscillatorErrorStatus.High:
                            switch (this.Pin16)
                            {
                                case OscillatorErrorStatus.Low:
                                    return LmData.Properties.Resources.RES_NormalOperationName;
                                case OscillatorErrorStatus.High:
                                    return LmData.Properties.Resources.RES_SystemAlarmName;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // With Pin11 High, Pin16 High is reserved whatever Pin21 reads; Pin16 Low gives a
                // power supply alarm when Pin21 is Low and not ready for emission when Pin21 is
                // High.
                case OscillatorErrorStatus.High:
                    switch (this.Pin21)
                    {
                        case OscillatorErrorStatus.Low:
                            switch (this.Pin16)
                            {
                                case OscillatorErrorStatus.Low:
                                    return LmData.Properties.Resources.RES_PowerSupplyAlarmName;
                                case OscillatorErrorStatus.High:
                                    return LmData.Properties.Resources.RES_ReservedName;
                                default:
                                    break;
                            }
                            break;
                        case OscillatorErrorStatus.High:
                            switch (this.Pin16)
                            {
                                case OscillatorErrorStatus.Low:
                                    return LmData.Properties.Resources.RES_LaserIsNotReadyForEmissionName;
                                case OscillatorErrorStatus.High:
                                    return LmData.Properties.Resources.RES_ReservedName;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            // Reached only when a pin reads a value other than Low or High, which the default
            // branches let through.
            return string.Empty;
        }
    }
}
