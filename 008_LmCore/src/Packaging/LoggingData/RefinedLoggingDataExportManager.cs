/*
 * Drives the export of one kind of refined logging data to a delimited UTF-8 text file. The public
 * Export logs an Information trace entry and passes on the stored provider. The private Export
 * asks CreateInput for a typed input object and opens the output file. It wraps the file in a
 * StreamWriter and a DelimitedTextWriter, then lets the writer that LoggingDataTextWriterFactory
 * picks for that input fill it. Only the communication, error, laser power measure, laser power
 * correction and maintenance types get an input; every other type, and any type with no data, ends
 * before a file is opened.
 */
using LmCore.Utility;
using System.IO;

using LoggingDataType = LmCore.LoggingData.LoggingDataType;

namespace LmCore.Packaging.LoggingData
{
    public class RefinedLoggingDataExportManager
    {
        /// <summary>
        /// The provider is set once by the constructor and not checked until Export runs, so a null
        /// provider throws only at export time.
        /// </summary>
        private readonly LmCore.LoggingData.IRefinedLoggingDataProvider _provider;

        public RefinedLoggingDataExportManager(LmCore.LoggingData.IRefinedLoggingDataProvider provider)
        {
            _provider = provider;
        }

        public void Export(LoggingDataType type, string outFilePath, object option = null)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);

            Export(_provider, type, outFilePath, option);
        }

        private void Export(LmCore.LoggingData.IRefinedLoggingDataProvider provider, LoggingDataType type, string outFilePath, object option)
        {
            ThrowIf.Null(provider, "provider");

            var input = CreateInput(type, provider);
            // Returning here leaves outFilePath untouched: no file is created or truncated when
            // there is nothing to export.
            if (null == input)
            {
                return;
            }

            var factory = LoggingDataTextWriterFactory.GetInstance();
            // FileMode.Create replaces an existing file, and FileShare.None keeps other openers
            // out while writing. The nested using blocks dispose the delimited writer, then the
            // StreamWriter, then the file.
            using (var file = WinFileSystemHelper.CreateFileStream(outFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (var textWriter = new StreamWriter(file, EncodingBox.UTF8))
                {
                    using (var dtw = new DelimitedTextWriter(textWriter, BackupFileSpec.Delimiter))
                    {
                        LoggingDataTextWriter writer = factory.CreateRefinedLogWriter(input);
                        // If the factory has no writer for the input, the file has already been
                        // created and is left empty.
                        if (null == writer)
                        {
                            return;
                        }
                        writer.Export(dtw, input, option);
                    }
                }
            }
        }

        private static object CreateInput(LoggingDataType type, LmCore.LoggingData.IRefinedLoggingDataProvider provider)
        {
            // Each supported case fills an input from the provider and returns it only when
            // HasData reports records. Callers therefore get null both for an empty log and for an
            // unsupported type.
            switch (type)
            {
                case LoggingDataType.CommunicationLog:
                    RefinedCommunicationLogTextWriterInput input001 = new RefinedCommunicationLogTextWriterInput
                    {
                        Records = provider.GetRefinedCommunicationLog(),
                    };
                    return input001.HasData() ? (object)input001 : null;
                case LoggingDataType.ErrorLog:
                    RefinedErrorLogTextWriterInput input002 = new RefinedErrorLogTextWriterInput
                    {
                        Records = provider.GetRefinedErrorLog(),
                    };
                    return input002.HasData() ? (object)input002 : null;
                case LoggingDataType.LaserPowerMeasureLog:
                    RefinedLaserPowerMeasureLogTextWriterInput input003 = new RefinedLaserPowerMeasureLogTextWriterInput
                    {
                        Records = provider.GetRefinedLaserPowerMeasureLog(),
                    };
                    return input003.HasData() ? (object)input003 : null;
                case LoggingDataType.LaserPowerCorrectionLog:
                    RefinedLaserPowerCorrectionLogTextWriterInput input004 = new RefinedLaserPowerCorrectionLogTextWriterInput
                    {
                        Records = provider.GetRefinedLaserPowerCorrectionLog(),
                    };
                    return input004.HasData() ? (object)input004 : null;
                case LoggingDataType.MaintenanceLog:
                    // The maintenance input also records whether the maintenance notification
                    // function is supported. That flag decides whether periodic maintenance counts
                    // as data and is exported.
                    RefinedMaintenanceLogTextWriterInput input005 = new RefinedMaintenanceLogTextWriterInput
                    {
                        MaintLogRecords = provider.GetRefinedMaintenanceLog(),
                        PeriodicMaintRecords = provider.GetRefinedPeriodicMaintenance(),
                        AllowNotice = FunctionLimitChecker.Current.IsSupported(LmCore.MarkingData.FunctionLimitKeys.FLK_MAINTENANCE_NOTIFICATION),
                    };
                    return input005.HasData() ? (object)input005 : null;
                case LoggingDataType.LaserErrorLog:
                case LoggingDataType.MonitoringLog:
                case LoggingDataType.NoticeLog:
                case LoggingDataType.SummarizedShutterLog1:
                case LoggingDataType.ShutterLog2:
                case LoggingDataType.SummarizedShutterLog2:
                case LoggingDataType.SystemInfo:
                case LoggingDataType.UnitCombinationLog:
                default:
                    return null;
            }
        }
    }
}
