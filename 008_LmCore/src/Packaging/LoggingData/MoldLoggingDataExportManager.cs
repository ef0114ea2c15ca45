/*
 * Exports a provider's mold logging data as one delimited UTF-8 text file per log type into the
 * target directory. ExportAsync runs Export on a separate task. Export reads the logging start
 * date once and picks the log types from the model-name prefix. For each type it fetches input
 * from the provider with CreateInput, names the file with GetFileName and hands the input to a
 * writer from LoggingDataTextWriterFactory. Every writer gets the same
 * MoldLoggingDataExportOption. The returned result repeats the model name, the serial number and
 * that start date.
 */
using LmCore.LoggingData;
using LmData.Properties;
using LmCore.Utility;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// Keeps no state of its own, so each call builds its option and result from the arguments and
    /// the provider alone.
    /// </summary>
    public class MoldLoggingDataExportManager
    {
        /// <summary>
        /// Validates args on the calling thread, so a null argument throws before any task is
        /// started; all file work then runs inside Export on the factory task.
        /// </summary>
        public async Task<MoldLoggingDataExportResult> ExportAsync(MoldLoggingDataExportArgs args)
        {
            ThrowIf.Null(args, "args");
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);

            // ★ログ出力処理を別タスクで動作させる
            MoldLoggingDataExportResult result =
                await Task<MoldLoggingDataExportResult>.Factory.StartNew(() => { return Export(args); });

            return result;
        }

        /// <summary>
        /// Throws ArgumentException when args carries no provider, because every CreateInput call
        /// needs it.
        /// </summary>
        private MoldLoggingDataExportResult Export(MoldLoggingDataExportArgs args)
        {
            ThrowIf.Null(args, "args");
            ILoggingDataProvider provider = args.Provider;
            if (provider == null)
            {
                throw new ArgumentException("Provider is NULL.", "args");
            }

            string modelName = args.ModelName;
            // Fetched once so that every written file and the returned result carry the same start
            // date, or null when the provider cannot determine one.
            DateTime? loggingStartedDate = provider.DetermineLoggingStartedDate();
            // An unrecognised model name yields an empty list, so no files are written and a
            // result is still returned.
            IEnumerable<LoggingDataType> targetTypes = GetTargetTypes(modelName);
            LoggingDataTextWriterFactory factory = LoggingDataTextWriterFactory.GetInstance();

            // One option instance is shared by every writer in the loop below and is not changed
            // between types.
            MoldLoggingDataExportOption option = new MoldLoggingDataExportOption()
            {
                ModelName = modelName,
                FuncLimChecker = args.FuncLimChecker,
                LoggingStartedDate = loggingStartedDate,
            };

            foreach (LoggingDataType type in targetTypes)
            {
                // A null input skips the type before its file is opened, so no file is created for
                // it.
                object input = CreateInput(type, provider);
                if (input == null)
                {
                    continue;
                }

                string fileName = GetFileName(type);
                // The file name comes from GetFileName, which has a case for every type that
                // GetTargetTypes can return.
                string filePath = Path.Combine(args.TargetDir, fileName);

                // FileMode.Create overwrites any existing file of the same name, and
                // FileShare.None keeps the file exclusive while it is being written.
                using (var stream = WinFileSystemHelper.CreateFileStream(filePath,
                    FileMode.Create, FileAccess.Write, FileShare.None))
                using (var sw = new StreamWriter(stream, EncodingBox.UTF8))
                using (var writer = new DelimitedTextWriter(sw, BackupFileSpec.Delimiter))
                using (new LocalizationContext(LocalizationHelper.ENU)) // 英語で出力する。
                {
                    // Looked up after the file is opened, so this happens inside the using scope.
                    LoggingDataTextWriter textWriter = factory.CreateMoldLogWriter(type);
                    if (textWriter == null)
                    {
                        // Leaving through continue still disposes the localization context, the
                        // delimited writer, the StreamWriter and the stream before the next type.
                        continue;
                    }

                    textWriter.Export(writer, input, option);
                }
            }

            // SerialNumber is passed through from args unchanged; only the start date comes from
            // the provider.
            return new MoldLoggingDataExportResult()
            {
                ModelName = modelName,
                SerialNumber = args.SerialNumber,
                LoggingStartedDate = loggingStartedDate,
            };
        }

        /// <summary>
        /// The ZV prefix is tested first, so a name matching both prefixes gets the ZV list of 14
        /// types; the RH list has 7. Any other name gets none.
        /// </summary>
        private static IEnumerable<LoggingDataType> GetTargetTypes(string modelName)
        {
            Constants constants = Constants.Default;
            if (modelName.StartsWith(constants.SeriesNameLpZv))
            {
                return new LoggingDataType[]
                {
                    LoggingDataType.CommunicationLog,
                    LoggingDataType.ErrorLog,
                    LoggingDataType.LaserErrorLog,
                    LoggingDataType.LaserPowerMeasureLog,
                    LoggingDataType.LaserPowerCorrectionLog,
                    LoggingDataType.MonitoringLog,
                    LoggingDataType.MaintenanceLog,
                    LoggingDataType.NoticeLog,
                    LoggingDataType.ShutterLog1,
                    LoggingDataType.SummarizedShutterLog1,
                    LoggingDataType.ShutterLog2,
                    LoggingDataType.SummarizedShutterLog2,
                    LoggingDataType.SystemInfo,
                    LoggingDataType.UnitCombinationLog,
                };
            }
            else if (modelName.StartsWith(constants.SeriesNameLpRh))
            {
                return new LoggingDataType[]
                {
                    LoggingDataType.CommunicationLog,
                    LoggingDataType.ErrorLog,
                    LoggingDataType.MonitoringLog,
                    LoggingDataType.MaintenanceLog,
                    LoggingDataType.NoticeLog,
                    LoggingDataType.SystemInfo,
                    LoggingDataType.UnitCombinationLog,
                };
            }

            return Enumerable.Empty<LoggingDataType>();
        }

        /// <summary>
        /// Maps each log type to its configured file name; types outside the switch get an empty
        /// string.
        /// </summary>
        private static string GetFileName(LoggingDataType type)
        {
            Constants constants = Constants.Default;

            switch (type)
            {
                case LoggingDataType.CommunicationLog:
                    return constants.CommunicationLogTextFileName;
                case LoggingDataType.ErrorLog:
                    return constants.ErrorLogTextFileName;
                case LoggingDataType.LaserErrorLog:
                    return constants.LaserErrorLogTextFileName;
                case LoggingDataType.LaserPowerMeasureLog:
                    return constants.LaserPowerMeasureLogTextFileName;
                case LoggingDataType.LaserPowerCorrectionLog:
                    return constants.LaserPowerCorrectionLogTextFileName;
                case LoggingDataType.MonitoringLog:
                    return constants.MonitoringLogTextFileName;
                case LoggingDataType.MaintenanceLog:
                    return constants.MaintenanceLogTextFileName;
                case LoggingDataType.NoticeLog:
                    return constants.NoticeLogTextFileName;
                case LoggingDataType.ShutterLog1:
                    return constants.ShutterLog1TextFileName;
                case LoggingDataType.SummarizedShutterLog1:
                    return constants.SummarizedShutterLog1TextFileName;
                case LoggingDataType.ShutterLog2:
                    return constants.ShutterLog2TextFileName;
                case LoggingDataType.SummarizedShutterLog2:
                    return constants.SummarizedShutterLog2TextFileName;
                case LoggingDataType.SystemInfo:
                    return constants.SystemInfoTextFileName;
                case LoggingDataType.UnitCombinationLog:
                    return constants.UnitCombinationLogTextFileName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the object the matching writer expects for a type. A null return makes Export
        /// skip the type, and unknown types return null.
        /// </summary>
        private static object CreateInput(LoggingDataType type, ILoggingDataProvider provider)
        {
            ThrowIf.Null(provider, "provider");

            switch (type)
            {
                case LoggingDataType.CommunicationLog:
                    return provider.GetCommunicationLog();
                case LoggingDataType.ErrorLog:
                    return provider.GetErrorLog();
                case LoggingDataType.LaserErrorLog:
                    return provider.GetLaserErrorLog();
                case LoggingDataType.LaserPowerMeasureLog:
                    // Only the first element of the tuple is exported; the rest of the result is
                    // not passed to the writer.
                    return provider.GetLaserPowerMeasureLog().Item1;
                case LoggingDataType.LaserPowerCorrectionLog:
                    return provider.GetLaserPowerCorrectionLog();
                case LoggingDataType.MonitoringLog:
                    return provider.GetMonitoringLog();
                case LoggingDataType.MaintenanceLog:
                    // The maintenance writer needs both the maintenance log and the
                    // periodic-maintenance notice info, so they are bundled into one input.
                    var maintLogSet = new AggregatedMaintenanceLog()
                    {
                        MaintLog = provider.GetMaintenanceLog(),
                        NoticeInfo = provider.GetPeriodicMaintenance(),
                    };
                    // Returning null when the bundle has no data makes Export skip the maintenance
                    // file entirely.
                    return maintLogSet.HasData() ? maintLogSet : null;
                case LoggingDataType.NoticeLog:
                    return provider.GetNoticeLog();
                case LoggingDataType.ShutterLog1:
                    return provider.GetShutterLog(ShutterLogType.ShutterLog1);
                case LoggingDataType.SummarizedShutterLog1:
                    return provider.GetShutterLog(ShutterLogType.SummarizedShutterLog1);
                case LoggingDataType.ShutterLog2:
                    return provider.GetShutterLog(ShutterLogType.ShutterLog2);
                case LoggingDataType.SummarizedShutterLog2:
                    return provider.GetShutterLog(ShutterLogType.SummarizedShutterLog2);
                case LoggingDataType.SystemInfo:
                    return provider.GetSystemInfo();
                case LoggingDataType.UnitCombinationLog:
                    return provider.GetUnitCombinationLog();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Carries the settings shared by every writer during one export; only the writers in this
    /// assembly read it.
    /// </summary>
    internal class MoldLoggingDataExportOption
    {
        internal string ModelName { get; set; }
        internal IFunctionLimitChecker FuncLimChecker { get; set; }
        internal DateTime? LoggingStartedDate { get; set; }
    }

    /// <summary>
    /// Lets the caller identify the exported set without reopening the files.
    /// </summary>
    public class MoldLoggingDataExportResult
    {
        public string ModelName { get; set; }
        public string SerialNumber { get; set; }
        public DateTime? LoggingStartedDate { get; set; }
    }
}
