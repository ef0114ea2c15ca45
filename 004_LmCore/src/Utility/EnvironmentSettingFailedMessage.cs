/*
 * Pairs the text of one environment-setting failure with the SettingType it belongs to; both are
 * fixed at construction.
 */
using LmCore.MarkingData;

namespace LmCore.Utility
{
    public class EnvironmentSettingFailedMessage
    {
        public EnvironmentSettingFailedMessage(string content, SettingType type)
        {
            this.Content = content;
            this.Type = type;
        }

        public string Content { get; private set; }

        public SettingType Type { get; private set; }
    }
}
