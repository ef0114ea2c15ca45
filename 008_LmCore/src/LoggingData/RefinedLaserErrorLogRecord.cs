/*
 * Represents one laser-error entry as a bindable row of preformatted strings, filled by
 * RefinedLaserErrorLogBuilder. Each property notifies through ObservableObject's SetPropertyValue
 * and has an internal setter. Unlike the other refined records, no property carries a
 * LocalizedDisplayName attribute, so no localized header key is attached to any column.
 */
using LmCore.Utility;

namespace LmCore.LoggingData
{
    public class RefinedLaserErrorLogRecord : ObservableObject
    {
        /// <summary>
        /// Each field starts empty rather than null, so an unfilled row still binds to empty text.
        /// </summary>
        string _timestamp = string.Empty;
        string _deviceStatus = string.Empty;
        string _deviceTemp = string.Empty;
        string _digitalInterface = string.Empty;
        string _extendStatus = string.Empty;
        string _mainVoltage = string.Empty;
        string _hKVoltage = string.Empty;

        /// <summary>
        /// The internal constructor means rows come only from the builder in this assembly.
        /// </summary>
        internal RefinedLaserErrorLogRecord()
        {

        }

        public string Timestamp
        {
            get => _timestamp;
            internal set => this.SetPropertyValue(value, ref _timestamp);
        }
        /// <summary>
        /// DeviceStatus, DigitalInterface and ExtendStatus hold binary digit strings produced by
        /// LaserErrorLogFormatter.
        /// </summary>
        public string DeviceStatus
        {
            get => _deviceStatus;
            internal set => this.SetPropertyValue(value, ref _deviceStatus);
        }
        public string DeviceTemp
        {
            get => _deviceTemp;
            internal set => this.SetPropertyValue(value, ref _deviceTemp);
        }
        public string DigitalInterface
        {
            get => _digitalInterface;
            internal set => this.SetPropertyValue(value, ref _digitalInterface);
        }
        public string ExtendStatus
        {
            get => _extendStatus;
            internal set => this.SetPropertyValue(value, ref _extendStatus);
        }
        public string MainVoltage
        {
            get => _mainVoltage;
            internal set => this.SetPropertyValue(value, ref _mainVoltage);
        }
        public string HKVoltage
        {
            get => _hKVoltage;
            internal set => this.SetPropertyValue(value, ref _hKVoltage);
        }
    }
}
