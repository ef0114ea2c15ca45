/*
 * Turns a list of environment-setting failure messages into one user-facing text: an optional
 * header line, then one " - " bullet per message. The lines are separated by Environment.NewLine,
 * with no trailing newline. GetInstance creates a single instance on first use and returns it
 * afterwards.
 */
using LmCore.MarkingData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace LmCore.Utility
{
    public class EnvironmentSettingFailedMeesageFormatter
    {
        private static EnvironmentSettingFailedMeesageFormatter instance;

        [DebuggerStepThrough]
        private EnvironmentSettingFailedMeesageFormatter() { }

        [DebuggerStepThrough]
        public static EnvironmentSettingFailedMeesageFormatter GetInstance()
        {
            if (instance == null)
            {
                instance = new EnvironmentSettingFailedMeesageFormatter();
            }
            return instance;
        }

        public string ConvertToUserMessage(IEnumerable<EnvironmentSettingFailedMessage> errorContents, string header)
        {
            // A null or empty list gives an empty string even when a header is passed, so callers
            // can test the result for emptiness.
            if (errorContents == null || errorContents.Count() <= 0)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            if (!string.IsNullOrEmpty(header))
            {
                builder = builder.AppendLine(header);
            }

            // Only Content is shown; Type plays no part in the text.
            var messages = errorContents.Select(c => " - " + c.Content);
            builder = builder.Append(string.Join(Environment.NewLine, messages));

            return builder.ToString();
        }
    }

}
