/*
 * Chooses the concrete LoggingDataTextWriter for an export, through one lazily created shared
 * instance. User-facing writers are picked by the runtime type of the input object, and
 * maker-facing writers by a LoggingDataType value. Both methods return a new writer on each call
 * and return null when nothing matches, so callers must check for null before calling Export.
 */
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// <see cref="LoggingDataTextWriter"/> クラスのファクトリクラス。
    /// </summary>
    internal class LoggingDataTextWriterFactory
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static LoggingDataTextWriterFactory instance;
        /// <summary>
        /// 既定のコンストラクタを使用して、このクラスの新しいインスタンスを初期化します。
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private LoggingDataTextWriterFactory() { }

        /// <summary>
        /// LoggingDataTextWriterFactory のインスタンスを取得します。
        /// </summary>
        /// <returns> LoggingDataTextWriterFactory のインスタンス </returns>
        [System.Diagnostics.DebuggerStepThrough]
        internal static LoggingDataTextWriterFactory GetInstance()
        {
            // The first call creates the instance; later calls return the same one.
            return instance ?? (instance = new LoggingDataTextWriterFactory());
        }

        /// <summary>
        /// ユーザー向けの <see cref="LoggingDataTextWriter"/> クラスを生成します。
        /// </summary>
        /// <param name="input">入力データオブジェクト</param>
        /// <returns>
        /// <see cref="LoggingDataTextWriter"/> クラス
        /// </returns>
        internal LoggingDataTextWriter CreateRefinedLogWriter(object input)
        {
            // The tests run in this order and the first matching input type wins. An input that is
            // an instance of several of these types gets the earliest writer.
            if (input is RefinedCommunicationLogTextWriterInput)
            {
                return new RefinedCommunicationLogTextWriter();
            }

            if (input is RefinedErrorLogTextWriterInput)
            {
                return new RefinedErrorLogTextWriter();
            }

            if (input is RefinedLaserPowerMeasureLogTextWriterInput)
            {
                return new RefinedLaserPowerMeasureLogTextWriter();
            }

            if (input is RefinedLaserPowerCorrectionLogTextWriterInput)
            {
                return new RefinedLaserPowerCorrectionLogTextWriter();
            }

            if (input is RefinedMaintenanceLogTextWriterInput)
            {
                return new RefinedMaintenanceLogTextWriter();
            }

            // Null input and unrecognised input types both end here.
            return null;
        }

        /// <summary>
        /// メーカー向けの <see cref="LoggingDataTextWriter"/> クラスを生成します。
        /// </summary>
        /// <param name="type">ログ種類</param>
        /// <returns>
        /// <see cref="LoggingDataTextWriter"/> クラス
        /// </returns>
        internal LoggingDataTextWriter CreateMoldLogWriter(LoggingDataType type)
        {
            // Each case returns a new writer; paired log types below share one writer class.
            switch (type)
            {
                case LoggingDataType.CommunicationLog:
                    return new MoldCommunicationLogTextWriter();

                case LoggingDataType.ErrorLog:
                    return new MoldErrorLogTextWriter();

                case LoggingDataType.LaserErrorLog:
                    return new MoldLaserErrorLogTextWriter();

                // Measure and correction logs both reach MoldLaserPowerCheckLogTextWriter, which
                // accepts any LaserPowerCheckLog and emits the same 20 columns for either.
                case LoggingDataType.LaserPowerMeasureLog:
                case LoggingDataType.LaserPowerCorrectionLog:
                    return new MoldLaserPowerCheckLogTextWriter();

                case LoggingDataType.MonitoringLog:
                    return new MoldMonitoringLogTextWriter();

                case LoggingDataType.MaintenanceLog:
                    return new MoldMaintenanceLogTextWriter();

                case LoggingDataType.NoticeLog:
                    return new MoldNoticeLogTextWriter();

                // Both shutter log types share one writer.
                case LoggingDataType.ShutterLog1:
                case LoggingDataType.ShutterLog2:
                    return new MoldShutterLogTextWriter();

                // The two summarized shutter log types likewise share one writer.
                case LoggingDataType.SummarizedShutterLog1:
                case LoggingDataType.SummarizedShutterLog2:
                    return new MoldSummarizedShutterLogTextWriter();

                case LoggingDataType.SystemInfo:
                    return new MoldSystemInfoTextWriter();

                case LoggingDataType.UnitCombinationLog:
                    return new MoldUnitCombinationLogTextWriter();

                // Any LoggingDataType without a case yields null.
                default:
                    return null;
            }
        }
    }
}
