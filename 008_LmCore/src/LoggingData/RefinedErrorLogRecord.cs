/*
 * Represents one error-log entry as a bindable row of preformatted strings. Each property notifies
 * through ObservableObject's SetPropertyValue and takes its column header from a
 * LocalizedDisplayName resource key. The setters are internal, so only the builder in this
 * assembly can fill a row.
 */
using LmCore.Utility;
using Properties = LmData.Properties;

namespace LmCore.LoggingData
{
    public class RefinedErrorLogRecord : ObservableObject
    {
        /// <summary>
        /// Each field starts empty rather than null, so a row that is never filled still binds to
        /// empty text.
        /// </summary>
        string _timestamp = string.Empty;
        string _type = string.Empty;
        string _code = string.Empty;
        string _fileNo = string.Empty;
        string _message = string.Empty;

        /// <summary>
        /// The internal constructor means rows come only from RefinedErrorLogBuilder.
        /// </summary>
        internal RefinedErrorLogRecord()
        {
        }

        [LocalizedDisplayName(nameof(Properties.Resources.OccurrenceDate))]
        public string Timestamp
        {
            get => _timestamp;
            internal set => this.SetPropertyValue(value, ref _timestamp);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.Type))]
        public string Type
        {
            get => _type;
            internal set => this.SetPropertyValue(value, ref _type);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.Code))]
        public string Code
        {
            get => _code;
            internal set => this.SetPropertyValue(value, ref _code);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.FileIDName))]
        public string FileNo
        {
            get => _fileNo;
            internal set => this.SetPropertyValue(value, ref _fileNo);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.Explanation))]
        public string Message
        {
            get => _message;
            internal set => this.SetPropertyValue(value, ref _message);
        }
    }
}
