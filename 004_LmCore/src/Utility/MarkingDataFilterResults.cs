/*
 * Accumulates a user-facing message and a log message by appending strings. The log part is
 * written through a trace logger that opens a timestamped ConvertLog text file in the log
 * directory. The logger skips empty bodies, puts an optional header on its own line, and drops
 * messages until its base logger is initialized.
 */
using System.Text;

namespace LmCore.Utility {
    public class MarkingDataFilterResults {
        /// <summary>
        /// Both messages start as empty strings, so appends never begin from null.
        /// </summary>
        public MarkingDataFilterResults() {
            this.UserMessage = string.Empty;
            this.LogMessage = string.Empty;
        }

        public MarkingDataFilterResults(string userMessage, string logMessage) : this() {
            this.Append(userMessage, logMessage);
        }

        public string UserMessage { get; private set; }

        public string LogMessage { get; private set; }

        /// <summary>
        /// Null results, or null parts within them, are ignored. Text is concatenated with no
        /// separator, so callers supply their own line breaks.
        /// </summary>
        public void Append(MarkingDataFilterResults results) {
            if (results != null) {
                this.UserMessage += results.UserMessage ?? string.Empty;
                this.LogMessage += results.LogMessage ?? string.Empty;
            }
        }

        public void Append(string userMessage, string logMessage) {
            this.UserMessage += userMessage ?? string.Empty;
            this.LogMessage += logMessage ?? string.Empty;
        }

        /// <summary>
        /// Writes nothing when no logger of this type is found through LogWriter or when the log
        /// message is empty.
        /// </summary>
        public void WriteLog(string header) {
            var logger = Utility.LogWriter.Find<MarkingDataFilterResultsLogger>();
            var body = this.LogMessage ?? string.Empty;
            logger?.Write(header, body);
        }
    }

    internal class MarkingDataFilterResultsLogger : TraceSourceLogger {
        internal MarkingDataFilterResultsLogger() : base("ConvertTrace") {
        }

        protected override System.Diagnostics.TextWriterTraceListener CreateListener() {
            // The listener name and the file name carry the local time formatted as
            // yyyyMMddHHmmss. FileMode.Create replaces an existing file of that name, and
            // FileShare.None holds the file exclusively while it is open.
            var name = $"ConvertLog{System.DateTime.Now.ToString("yyyyMMddHHmmss")}";
            var file = $"{name}.txt";
            var fullName = System.IO.Path.Combine(Utility.SystemDirectory.PrepareLogDirectory(), file);
            System.IO.FileStream fstream = null;
            System.IO.StreamWriter writer = null;
            CustomTraceListener customListener = null;
            try {
                fstream = WinFileSystemHelper.CreateFileStream(fullName,
                    System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                writer = new System.IO.StreamWriter(fstream);
                customListener = new CustomTraceListener(writer, name) {
                    Filter = new System.Diagnostics.EventTypeFilter(TraceSourceLogger.LogLevel),
                    TraceOutputOptions = System.Diagnostics.TraceOptions.DateTime,
                };
            } catch {
                // On any failure, the partly built objects are disposed in reverse order of
                // creation and the exception is rethrown.
                customListener?.Dispose();
                writer?.Dispose();
                fstream?.Dispose();
                throw;
            }
            return customListener;
        }

        private class CustomTraceListener : System.Diagnostics.TextWriterTraceListener {
            public CustomTraceListener(System.IO.TextWriter file, string name) : base(file, name) { }

            public override void TraceEvent(
                System.Diagnostics.TraceEventCache eventCache,
                string source, System.Diagnostics.TraceEventType eventType, int id,
                string message) {

                // Ignores eventType and id; writes the current local time on its own line,
                // followed by the message.
                var output = new StringBuilder().
                   AppendLine(System.DateTime.Now.ToString()).
                   Append(message).
                   ToString();

                this.WriteLine(output);
            }
        }

        public void Write(string header, string body) {
            if (string.IsNullOrEmpty(body)) {
                return;
            }
            var builder = new StringBuilder();
            if (!string.IsNullOrEmpty(header)) {
                // For the convenience of log output, a blank line is not inserted between header and body.
                builder = builder.AppendLine(header);
            }
            builder = builder.Append(body);
            this.Write(builder.ToString());
        }

        public void Write(string message) {
            if (!base.IsInitialized) {
                // Recording is skipped if the initialization has not been completed.
                return;
            }
            // Every message is sent with event type Error and id 0, so the EventTypeFilter built
            // from LogLevel passes it whenever that level admits errors.
            this.InternalWrite(System.Diagnostics.TraceEventType.Error, 0, message);
        }
    }
}
