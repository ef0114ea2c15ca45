/*
 * Base for loggers that write through a TraceSource to a listener supplied by the subclass.
 * Initialize builds the source with a switch that passes every level, strips the default listener
 * and adds the subclass listener. InternalWrite then traces and flushes each message, and does
 * nothing before Initialize succeeds or after Close. Close finds file-backed listeners whose files
 * are still empty, closes the source and deletes those files, swallowing any error.
 */
using LmData.Properties;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// TraceSource を使ったログ出力クラスの基底クラス
    /// </summary>
    public abstract class TraceSourceLogger
    {
        /// <summary>
        /// ログ出力に使用する TraceSource オブジェクト
        /// </summary>
        private TraceSource _traceSource;

        /// <summary>
        /// ログ出力ソースの名前
        /// </summary>
        private readonly string _sourceName = string.Empty;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sourceName">ログ出力ソース名</param>
        protected TraceSourceLogger(string sourceName)
        {
            // A null name becomes Unknown, so the TraceSource always receives a name.
            _sourceName = sourceName ?? "Unknown";
        }

        /// <summary>
        /// リスナーを作ります。
        /// </summary>
        /// <returns>作成したリスナー</returns>
        protected abstract TextWriterTraceListener CreateListener();

        /// <summary>
        /// ログ出力に用いられる TraceSource オブジェクトが生成済みかどうかを取得します。
        /// </summary>
        protected bool IsInitialized
        {
            get { return _traceSource != null; }
        }

        /// <summary>
        /// LogLevel で指定されたレベルのメッセージ出力を許可します。
        /// </summary>
        /// <remarks>
        /// ログレベルは未指定だと All になってしまうため Error を初期値にしています。
        /// </remarks>
        protected static SourceLevels LogLevel = SourceLevels.Error;

        internal void Initialize()
        {
            TraceSource trace = null;
            try
            {
                trace = new TraceSource(_sourceName);
                // Level All lets every event through the source switch to the listeners.
                trace.Switch.Level = SourceLevels.All;

                // Removing DefaultTraceListener keeps messages out of the debugger output, so only
                // the subclass listener receives them.
                RemoveDefalutListener(trace);
                var listener = CreateListener();
                if (listener != null)
                {
                    trace.Listeners.Add(listener);
                }
            }
            catch
            {
                // If setup fails, the partly built source is closed and the exception is rethrown,
                // leaving _traceSource as it was.
                trace?.Close();
                throw;
            }

            // Assigned only after setup completes, so IsInitialized never reports a partly
            // configured source.
            _traceSource = trace;
        }

        internal void Close()
        {
            try
            {
                // Empty files are found before the source is closed, because their lengths are
                // read from the listeners' open streams. Deletion comes afterwards, when the files
                // are no longer held open.
                var emptyLogFiles = FindEmptyLogFiles(_traceSource);

                _traceSource?.Close();
                _traceSource = null;

                foreach (var file in emptyLogFiles)
                {
                    WinFileSystemHelper.DeleteFile(file);
                }
            }
            catch
            {
                // 終了処理での例外は無視します。
            }
        }

        protected void InternalWrite(TraceEventType eventType, int id, string message)
        {
            if (_traceSource != null)
            {
                _traceSource.TraceEvent(eventType, id, message);
                // Flushing after each event writes the message out at once, at the cost of one
                // write per call.
                _traceSource.Flush();
            }
        }

        private void RemoveDefalutListener(TraceSource source)
        {
            var listeners = source?.Listeners;
            if (listeners != null)
            {
                // ToArray takes a snapshot, so listeners can be removed from the collection while
                // looping.
                var defaultListeners = listeners.OfType<DefaultTraceListener>().ToArray();
                foreach (var defaultListener in defaultListeners)
                {
                    listeners.Remove(defaultListener);
                    defaultListener.Dispose();
                }
            }
        }

        private IEnumerable<string> FindEmptyLogFiles(TraceSource trace)
        {
            if (trace == null || trace.Listeners == null)
            {
                return Enumerable.Empty<string>();
            }
            var emptyFiles = new List<string>();
            var textWriters = trace.Listeners.OfType<TextWriterTraceListener>().ToArray();
            foreach (var textWriter in textWriters)
            {
                if (textWriter.Writer is StreamWriter sw && sw.BaseStream is FileStream fs)
                {
                    // A length of 0 means nothing was written. fs.Name supplies the path used for
                    // deletion.
                    if (0 >= fs.Length)
                    {
                        emptyFiles.Add(fs.Name);
                    }
                }
            }
            return emptyFiles;
        }
    }
}
