/*
 * Collects conversion log entries for one file at a time, writes each file's entries to an XML
 * file in the log directory, and later reads those files back to format a report. A single lazily
 * created instance holds the state: the current session name, the paths written in that session,
 * and the container for the file being converted. Calls must run in order: BeginLogSession, then
 * for each file BeginFileConversion, Add or RemoveLogs, and EndFileConvertion, then EndLogSession,
 * whose returned paths can be passed to FormatLogs.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
namespace LmCore.Conversion
{
    /// <summary>
    /// compatible ファイル用の LOG 書き込みを行うクラスです。
    /// </summary>
    internal class FileConversionLogger
    {
        #region constants
        /// <summary>
        /// Placeholders are session name, file number and a six-digit hex index; session "ABC",
        /// file 3, index 0 gives FpcABC_3_000000.txt.
        /// </summary>
        private const string FILENAME_FORMAT_DEV = "Fpc{0}_{1}_{2:X6}.txt";
        #endregion

        #region static variables
        private static FileConversionLogger _instance;
        #endregion

        #region instance fields
        private FileConversionLogContainer _logContainer;
        private List<string> _logFilepaths;
        private string _currentSession = string.Empty;
        #endregion

        #region ctor
        private FileConversionLogger()
        {
            // NOP
        }
        #endregion

        #region methods
        public static FileConversionLogger GetInstance()
        {
            return FileConversionLogger._instance ?? (FileConversionLogger._instance = new FileConversionLogger());
        }

        internal void LogOutOfRange(params string[] names)
        {
        }

        internal void LogNotConversionTarget(params string[] names)
        {
        }

        internal void LogInvalidFormat(params string[] names)
        {
        }

        /// <summary>
        /// Needs the container created by BeginFileConversion; null entries are ignored.
        /// </summary>
        public void Add(FileConversionLog log)
        {
            if (log != null) {
                this._logContainer.Logs.Add(log);
            }
        }

        public void RemoveLogs(string oldName)
        {
            this._logContainer.Logs.RemoveAll(l => l.OldNames.Contains(oldName));
        }

        /// <summary>
        /// Files are deserialized lazily as the formatter enumerates them, and any that deserialize
        /// to null are skipped.
        /// </summary>
        public string FormatLogs(IList<string> logFilepaths)
        {
            var logContainers = this.ReadLogForDevelopment(logFilepaths);
            return FileConversionLogFormatter.GetInstance().Format(logContainers);
        }

        internal void BeginFileConversion(int fileNo, string name)
        {
            this._logContainer = new FileConversionLogContainer(fileNo, name);
        }

        /// <summary>
        /// Writes the current container to a new file, records its path once per session, then
        /// drops the container, so the next file needs BeginFileConversion again.
        /// </summary>
        internal void EndFileConvertion()
        {
            var filepath = this.WriteLogForDevelopment();
            if (!string.IsNullOrEmpty(filepath) && !this._logFilepaths.Contains(filepath)) {
                this._logFilepaths.Add(filepath);
            }
            this._logContainer = null;
        }

        internal string BeginLogSession()
        {
            this._currentSession = GetNewSessionName();
            this._logFilepaths = new List<string>();
            return this._currentSession;
        }

        /// <summary>
        /// Only the matching session is closed, its paths copied out and its state reset; any other
        /// name gets an empty list and leaves the current session open.
        /// </summary>
        internal IList<string> EndLogSession(string sessionName)
        {
            var logFilepaths = new List<string>();
            if (string.Compare(this._currentSession, sessionName) == 0) {
                this._currentSession = string.Empty;
                logFilepaths = new List<string>(this._logFilepaths);
                this._logFilepaths = null;
            }
            return logFilepaths;
        }

        private string WriteLogForDevelopment()
        {
            var foledrPath = SystemDirectory.PrepareLogDirectory();
            var filepath = string.Empty;
            // Takes the first index whose file does not exist yet, so repeated conversions of one
            // file number in a session get 000000, 000001 and so on.
            for (uint index = 0; index <= 0xffffff; index++) {
                var filename = string.Format(FILENAME_FORMAT_DEV, this._currentSession, this._logContainer.FileNo, index);
                var temp = Path.Combine(foledrPath, filename);
                if (!File.Exists(temp)) {
                    filepath = temp;
                    break;
                }
            }
            XmlSerializationUtil.Serialize(filepath, this._logContainer);
            return filepath;
        }

        private IEnumerable<FileConversionLogContainer> ReadLogForDevelopment(IList<string> logFilepaths)
        {
            if (logFilepaths != null && 0 < logFilepaths.Count) {
                foreach (var filepath in logFilepaths) {
                    var container = XmlSerializationUtil.Deserialize<FileConversionLogContainer>(filepath);
                    if (container != null) {
                        yield return container;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the current UTC time as an OLE Automation date, reinterprets the double's 64 bits
        /// as an unsigned integer and writes that in base 36, so the name changes with the clock.
        /// </summary>
        private static string GetNewSessionName()
        {
            var now = DateTime.Now.ToUniversalTime();
            var dateValue = now.ToOADate();
            var pack = new DoubleToUInt64() { d = dateValue };
            return ToBase36String(pack.ul);
        }

        /// <summary>
        /// Builds digits from the least significant up, using 0-9 then A-Z; 71 gives remainder 35
        /// ('Z') then 1, so "1Z". The do-while makes zero yield "0".
        /// </summary>
        private static string ToBase36String(ulong value)
        {
            ulong radix = 36;
            string ret = string.Empty;
            do {
                var remainder = value % radix;
                ret = ((char)((remainder <= 9) ? (remainder + '0') : ((remainder - 10) + 'A'))) + ret;
                value = value / radix;
            } while (0 < value);
            return ret;
        }
        #endregion

        #region nested classes
        /// <summary>
        /// Both fields share offset zero, so writing d and reading ul yields the raw bit pattern of
        /// the double with no numeric conversion.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct DoubleToUInt64
        {
            [FieldOffset(0)]
            internal double d;
            [FieldOffset(0)]
            internal ulong ul;
        }
        #endregion
    }
}
