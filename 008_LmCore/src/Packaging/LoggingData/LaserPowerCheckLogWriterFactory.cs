/*
 * Builds a LaserPowerCheckLogWriter for a given log kind, binding the log to that kind's file type
 * code through one shared factory instance. MeasureLog and CorrectionLog differ only in the file
 * type, and both pass 45057 as the primary and element type.
 */
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// <see cref="LaserPowerCheckLogWriter"/> クラスのファクトリクラス。
    /// </summary>
    internal class LaserPowerCheckLogWriterFactory
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static LaserPowerCheckLogWriterFactory instance;
        /// <summary>
        /// 既定のコンストラクタを使用して、このクラスの新しいインスタンスを初期化します。
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private LaserPowerCheckLogWriterFactory() { }

        /// <summary>
        /// LaserPowerCheckLogWriterFactory のインスタンスを取得します。
        /// </summary>
        /// <returns> LaserPowerCheckLogWriterFactory のインスタンス </returns>
        [System.Diagnostics.DebuggerStepThrough]
        internal static LaserPowerCheckLogWriterFactory GetInstance()
        {
            // Created lazily on the first call and reused afterwards.
            return instance ?? (instance = new LaserPowerCheckLogWriterFactory());
        }

        /// <summary>
        /// <see cref="LaserPowerCheckLogWriter"/> クラスを生成します。
        /// </summary>
        /// <param name="type">レーザーパワーチェックログ種類</param>
        /// <param name="log">レーザーパワーチェックログ</param>
        /// <returns><see cref="LaserPowerCheckLogWriter"/> クラス</returns>
        internal LaserPowerCheckLogWriter Create(LaserPowerCheckLogType type, LaserPowerCheckLog log)
        {
            LaserPowerCheckLogWriter result = null;
            switch (type)
            {
                case LaserPowerCheckLogType.MeasureLog:
                    // These codes mirror LaserPowerCheckLogReaderFactory for MeasureLog; changing
                    // one side alone makes the written and read codes disagree.
                    result = new LaserPowerCheckLogWriter(log, 45063, 45057, 45057);
                    break;

                case LaserPowerCheckLogType.CorrectionLog:
                    // Same primary and element types as MeasureLog; only the file type code
                    // differs.
                    result = new LaserPowerCheckLogWriter(log, 45064, 45057, 45057);
                    break;

                // Unknown kinds return null, so callers must check the result before writing.
                default:
                    break;
            }

            return result;
        }
    }
}
