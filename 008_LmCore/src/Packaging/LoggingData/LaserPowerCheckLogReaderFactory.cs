/*
 * Maps a laser power check log kind to a LaserPowerCheckLogReader set up with that kind's file
 * type code, through one shared factory instance. The two supported kinds differ only in the first
 * code passed to the reader. Both pass 45057 as the second and third arguments, the same triple
 * that LaserPowerCheckLogWriterFactory gives its writers.
 */
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// <see cref="LaserPowerCheckLogReader"/> クラスのファクトリクラス。
    /// </summary>
    internal class LaserPowerCheckLogReaderFactory
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static LaserPowerCheckLogReaderFactory instance;

        /// <summary>
        /// 既定のコンストラクタを使用して、このクラスの新しいインスタンスを初期化します。
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private LaserPowerCheckLogReaderFactory() { }

        /// <summary>
        /// LaserPowerCheckLogReaderFactory のインスタンスを取得します。
        /// </summary>
        /// <returns> LaserPowerCheckLogReaderFactory のインスタンス </returns>
        [System.Diagnostics.DebuggerStepThrough]
        internal static LaserPowerCheckLogReaderFactory GetInstance()
        {
            // The instance is created on the first call, and the same one is returned on every
            // later call.
            return instance ?? (instance = new LaserPowerCheckLogReaderFactory());
        }

        /// <summary>
        /// <see cref="LaserPowerCheckLogReader"/> クラスを生成します。
        /// </summary>
        /// <param name="type">レーザーパワーチェックログ種類</param>
        /// <returns>
        /// <see cref="LaserPowerCheckLogReader"/> クラス
        /// </returns>
        internal LaserPowerCheckLogReader Create(LaserPowerCheckLogType type)
        {
            LaserPowerCheckLogReader result = null;
            switch (type)
            {
                case LaserPowerCheckLogType.MeasureLog:
                    // These are the same three codes LaserPowerCheckLogWriterFactory passes for
                    // MeasureLog, so the two factories must be changed together.
                    result = new LaserPowerCheckLogReader(45063, 45057, 45057);
                    break;

                case LaserPowerCheckLogType.CorrectionLog:
                    // CorrectionLog differs from MeasureLog only in the first code.
                    result = new LaserPowerCheckLogReader(45064, 45057, 45057);
                    break;

                // Any other kind leaves result null, so callers receive null rather than an
                // exception.
                default:
                    break;
            }

            return result;
        }
    }
}
