/*
 * Static registry of TraceSourceLogger instances, set up once per process. Initialize stores and
 * initializes the loggers, and Close closes each of them. The Write overloads forward to the first
 * registered StandardLogger that Find returns. Before Initialize, or when no StandardLogger is
 * registered, writes are silently dropped.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// ログ出力をするクラスを表します。
    /// </summary>
    public static class LogWriter
    {
        #region プロパティ

        private static TraceSourceLogger[] Loggers;

        #endregion


        #region メソッド

        /// <summary>
        /// 複数の Logger を初期化する。
        /// </summary>
        /// <param name="loggers">TraceSourceLogger[]</param>
        public static void Initialize(params TraceSourceLogger[] loggers)
        {
            // Only the first call takes effect; Close does not clear Loggers, so a later
            // Initialize is ignored even after Close.
            if (Loggers != null)
                return;

            // An explicit null array becomes an empty one, which still counts as initialized and
            // makes every later Write a no-op.
            Loggers = loggers ?? new TraceSourceLogger[0];
            foreach (var logger in Loggers)
                logger.Initialize();
        }

        /// <summary>
        /// すべての Logger の実行を終了する。
        /// </summary>
        public static void Close()
        {
            if (Loggers != null)
            {
                foreach (var logger in Loggers)
                    logger.Close();
            }
        }

        /// <summary>
        /// 標準ロガーに対し、メッセージを登録します。
        /// </summary>
        /// <param name="eType">エラーのレベルを表します。</param>
        /// <param name="id">原因を特定するIDを表します。</param>
        /// <param name="message">詳細メッセージを表します。</param>
        internal static void Write(TraceEventType eType, int id, string message)
        {
            // The null-conditional call turns a missing StandardLogger into a no-op instead of an
            // exception.
            var logger = Find<StandardLogger>();
            logger?.Write(eType, id, message);
        }

        /// <summary>
        /// 標準ロガーに対し、ログを書き込みます。
        /// </summary>
        /// <param name="eType">エラーのレベルを表します。</param>
        /// <param name="id">原因を特定するIDを表します。</param>
        /// <param name="e">保存するログの内容のオブジェクトを表します。</param>
        public static void Write(TraceEventType eType, int id, Exception e)
        {
            var logger = Find<StandardLogger>();
            logger?.Write(eType, id, e);
        }

        /// <summary>
        /// 標準ロガーに対し、ログを書き込みます。
        /// </summary>
        /// <param name="eType">エラーのレベルを表します。</param>
        internal static void Write(TraceEventType eType = TraceEventType.Information)
        {
            var logger = Find<StandardLogger>();
            logger?.Write(eType);
        }

        internal static TLogger Find<TLogger>() 
            where TLogger : TraceSourceLogger
        {
            if (Loggers == null)
                return default(TLogger);

            // Returns the first logger of the requested type in registration order, so a second
            // StandardLogger is never written to.
            return Loggers.OfType<TLogger>().FirstOrDefault();
        }

        #endregion
    }
}
