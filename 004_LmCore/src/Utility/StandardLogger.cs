/*
 * Writes trace messages to a text file with a timestamp in its name, inside a given log folder.
 * CreateListener builds the file listener for the base class. Each Write overload formats its
 * text, appends a cached version line and passes the result to InternalWrite. Each overload
 * returns at once while IsInitialized is false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace LmCore.Utility
{
    internal class StandardLogger : TraceSourceLogger
    {
        private readonly string _logDir;

        internal StandardLogger(string logDir)
            : base("MainTrace")
        {
            // ログフォルダはあらかじめ存在させておく
            _logDir = logDir;
        }

        protected override TextWriterTraceListener CreateListener()
        {
            if (!WinFileSystemHelper.DirectoryExists(_logDir))
            {
                // No listener is made when the folder is missing; this method never creates the
                // folder.
                return null;
            }

            // The name is stamped to the second and FileMode.Create is used, so a listener created
            // again within the same second overwrites that file.
            string baseName = "Log" + DateTime.Now.ToString("yyyyMMddHHmmss");
            string fileName = baseName + ".txt";
            string path = Path.Combine(_logDir, fileName);

            FileStream fileStreamNext = null;
            StreamWriter stream = null;
            TextWriterTraceListener traceListener = null;
            try
            {
                fileStreamNext = WinFileSystemHelper.CreateFileStream(
                    path, FileMode.Create, FileAccess.Write, FileShare.None);
                stream = new StreamWriter(fileStreamNext);

                // ログリスナークラスを生成
                traceListener = new TextWriterTraceListener(stream, baseName)
                {
                    Filter = new EventTypeFilter(LogLevel),
                    TraceOutputOptions =
                        TraceOptions.DateTime |
                        TraceOptions.ProcessId |
                        TraceOptions.ThreadId,
                };
            }
            catch
            {
                // Whatever was created before the failure is disposed, listener first and file
                // stream last, before the exception is rethrown; on success all three stay open
                // for the returned listener.
                traceListener?.Dispose();
                stream?.Dispose();
                fileStreamNext?.Dispose();
                throw;
            }

            return traceListener;
        }

        public void Write(TraceEventType eType, int id, string message)
        {
            if (!IsInitialized)
            {
                return;
            }

            var buffer = new StringBuilder();
            // A null message is written as an empty line, followed by the version text.
            buffer.AppendLine(message ?? string.Empty);
            buffer.Append(BuildVersionText());

            InternalWrite(eType, id, buffer.ToString());
        }

        public void Write(TraceEventType eType, int id, Exception e)
        {
            if (!IsInitialized)
            {
                return;
            }

            var buffer = new StringBuilder();
            buffer.AppendLine(e?.Message ?? string.Empty);
            buffer.AppendLine(e?.StackTrace ?? string.Empty);
            buffer.Append(BuildVersionText());

            InternalWrite(eType, id, buffer.ToString());
        }

        public void Write(TraceEventType eType)
        {
            if (!IsInitialized)
            {
                return;
            }

            // Frame 1 is the caller of this method, so the text names the method that called
            // Write, as 'Started Method = <type full name> <method>'.
            var stackFrame = new StackFrame(1);

            MethodBase ctorInfo = stackFrame.GetMethod();
            string methodName = ctorInfo?.Name ?? string.Empty;
            string nameSpace = ctorInfo?.ReflectedType?.FullName ?? string.Empty;

            var buffer = new StringBuilder();
            buffer.Append("Started Method = ").Append(nameSpace).Append(" ").AppendLine(methodName);
            buffer.Append(BuildVersionText());

            InternalWrite(eType, 0, buffer.ToString());
        }

        static string CachedVersionText;

        private static string BuildVersionText()
        {
            // The first result is cached, including the empty string when AppVersion.Create
            // returns null, so the version is built only once per process.
            if (CachedVersionText != null) return CachedVersionText;
            var version = AppVersion.Create();
            return CachedVersionText = version == null ? string.Empty : $"    Version={version.ToString(false)}";
        }
    }
}
