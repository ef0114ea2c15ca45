/*
 * Writes log text to a file in a given directory, or sends an exception to the shared log writer.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilLogWriter
    {
        internal static bool WriteLog(string log, string dirPath, Encoding encoding)
        {
            try
            {
                // The file is opened in append mode with no sharing, and any I/O failure, such as
                // another writer holding it, is reported as false.
                using (var stream = new FileStream(
                    LmUtilSystemFile.BuildLogFilePath(dirPath),
                    FileMode.Append, FileAccess.Write, FileShare.None))
                using (var writer = new StreamWriter(stream, encoding))
                {
                    writer.WriteLine(log);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The exit code is passed on as the event ID of an Error entry.
        /// </summary>
        internal static void WriteLog(System.Exception ex, int exitCode)
        {
            LogWriter.Write(TraceEventType.Error, exitCode, ex);
        }
    }
}
