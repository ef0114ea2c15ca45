/*
 * Represents one communication-log entry as a bindable row. Each settable property notifies
 * through ObservableObject, and LocalizedDisplayName attributes pick the column headers from
 * resources. DirectionText and Content have no setters of their own, so the properties they depend
 * on raise their change notifications by hand. IsHex is the only public setter, which lets a
 * viewer switch Content between the text and hexadecimal forms of the same message.
 */
using LmCore.Utility;
using Properties = LmData.Properties;

namespace LmCore.LoggingData
{
    public class RefinedCommunicationLogRecord : ObservableObject
    {
        /// <summary>
        /// Holds the enum's zero value until Direction is assigned, while _directionText stays
        /// empty until then rather than matching it.
        /// </summary>
        CommandDirection _direction = default;
        string _timestamp = string.Empty;
        string _port = string.Empty;
        string _directionText = string.Empty;
        string _fileNumber = string.Empty;
        string _normalContent = string.Empty;
        string _hexContent = string.Empty;
        bool _isHex = default;

        /// <summary>
        /// The internal constructor means rows come only from the builder in this assembly.
        /// </summary>
        internal RefinedCommunicationLogRecord()
        {
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_SendReceiveDate))]
        public string Timestamp
        {
            get => _timestamp;
            internal set => this.SetPropertyValue(value, ref _timestamp);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_CommunicationType))]
        public string Port
        {
            get => _port;
            internal set => this.SetPropertyValue(value, ref _port);
        }

        /// <summary>
        /// Direction carries no display-name attribute; the DirectionText property supplies the
        /// shown value instead.
        /// </summary>
        public CommandDirection Direction
        {
            get => _direction;
            internal set
            {
                this.SetPropertyValue(value, ref _direction);
                // The text is recomputed and DirectionText is notified on every assignment,
                // whether or not SetPropertyValue saw a change.
                _directionText = CommunicationLogFormatter.DirectionToDisplayName(value);
                this.RaisePropertyChanged(nameof(this.DirectionText));
            }
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_SendReceiveDirection))]
        public string DirectionText => _directionText;

        [LocalizedDisplayName(nameof(Properties.Resources.FileIDName))]
        public string FileNo
        {
            get => _fileNumber;
            internal set => this.SetPropertyValue(value, ref _fileNumber);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_Contents))]
        public string Content => this._isHex ? _hexContent : _normalContent;

        internal string NormalContent
        {
            get => _normalContent;
            set
            {
                _normalContent = value;
                // Only the form that Content is currently showing triggers a refresh, so updating
                // the hidden form makes no visible change.
                if(!this.IsHex)
                    this.RaisePropertyChanged(nameof(Content));
            }
        }

        internal string HexContent
        {
            get => _hexContent;
            set
            {
                _hexContent = value;
                if(this.IsHex)
                    this.RaisePropertyChanged(nameof(Content));
            }
        }

        public bool IsHex
        {
            get => _isHex;
            set
            {
                // No change notification is raised for IsHex itself; only Content is notified, and
                // that happens even when the value is unchanged.
                _isHex = value;
                this.RaisePropertyChanged(nameof(Content));
            }
        }
    }
}
