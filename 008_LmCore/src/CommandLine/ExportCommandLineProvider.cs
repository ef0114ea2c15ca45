using System.IO;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Packaging.LoggingData;
using LmCore.Utility;

namespace LmCore.CommandLine
{
    /// <summary>
    /// Runs the exports asked for on the command line, e.g.
    /// <c>-export:serviceinfo -source:&lt;backup&gt; -output:&lt;folder&gt;</c>, without windows.
    /// </summary>
    internal class ExportCommandLineProvider : ICommandLineProvider
    {
        /// <summary>
        /// Console mode is needed when an export type is given.
        /// </summary>
        public bool IsNeedConsoleMode(CommandLineOption option)
        {
            return (option != null) && (option.ExportType != CommandLineExportType.None);
        }

        /// <summary>
        /// Runs the exports of the option.
        /// </summary>
        /// <exception cref="CommandLineException">The source file or the output folder does not exist.</exception>
        public void RunConsoleMode(CommandLineOption option)
        {
            ThrowIf.Null(option, nameof(option));

            if (option.ExportType.HasFlag(CommandLineExportType.ServiceInfo))
            {
                ExportServiceInfo(option.SourceFilePathResolved, option.OutputFilePathResolved);
            }
        }

        /// <summary>
        /// Exports the service information of a backup archive into a new folder under the output
        /// folder: the same files the online export writes for a connected marker.
        /// </summary>
        private static void ExportServiceInfo(string sourcePath, string outputDir)
        {
            if (!File.Exists(sourcePath))
            {
                throw new CommandLineException("The source file is not found: " + sourcePath);
            }
            if (!Directory.Exists(outputDir))
            {
                throw new CommandLineException("The output folder is not found: " + outputDir);
            }

            var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ArchivedFile);
            var exportDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.MoldLoggingExport);
            try
            {
                var reader = ArchivedBackupFileReaderFactory.GetInstance().Create(sourcePath);
                var data = reader.ReadExportingData(sourcePath, workingDir, ArchivedFileExportingDataReadType.ServiceInfo);
                var backupInfo = data.GetBackupInfo();
                var sysReserve = data.GetSystemReserve();

                var mp = MachineParameterProvider.GetInstance().GetOrFailByModelName(backupInfo.GetModelName());
                var funcLimChecker = PackagingUtil.GetInstance().CreateFunctionLimitChecker(mp, backupInfo.GetShortMainVersion(), sysReserve);

                // The backup's model stands in for the connected marker while the files are
                // written. The two limits are the ones an opened backup archive exports under.
                using (new MachineParameterContext(mp))
                {
                    var provider = ArchivedLoggingDataProviderFactory.GetInstance().Create(
                        data.GetPackageFileList(), sysReserve, backupInfo,
                        funcLimChecker.IsSupported(FunctionLimitKeys.BackupTpl),
                        funcLimChecker.IsSupported(FunctionLimitKeys.Report));
                    var args = MoldLoggingDataExportArgsFactory.GetInstance().Create(exportDir, backupInfo, funcLimChecker, provider);
                    var result = new MoldLoggingDataExportManager().ExportAsync(args).GetAwaiter().GetResult();

                    new MoldLoggingDataExportDirectory(exportDir, result).CopyTempDirectoryFiles(outputDir);
                }
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(exportDir);
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
        }
    }
}
