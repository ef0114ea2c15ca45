/*
 * Reads a zip backup archive in two ways: as local data for browsing (InternalReadArchiveData) or
 * as restore data for writing back (InternalReadRestoreData). Both paths share the same steps:
 * Decompress into a working directory, build the backup root from the extracted files, reject the
 * archive when the root or its environment or marking data is missing, and fill delay-initialized
 * items with machine parameters. They then detach and re-add each deserialized marking file into a
 * fresh PackageFileList through a second PackageFileManager. That fresh list, not the extracted
 * one, is what the returned data holds. Snippet and exporting reads are not supported and throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LmCore.MarkingData;
using LmCore.DataInvalidation;
using LmCore.LoggingData;
using LmCore.Packaging.LoggingData;
using LmCore.Session;
using LmCore.Utility;
namespace LmCore.Packaging
{
    /// <summary>
    /// Overrides the base reader's Internal* hooks; decompression is private to this class and
    /// shared by both supported read paths.
    /// </summary>
    internal class ArchivedBackupFileReaderV2 : ArchivedBackupFileReader
    {
        /// <summary>
        /// Each early failure returns ArchivedFileLocalData.InvalidData rather than throwing: a
        /// failed decompression, a null root, or a root without environment or marking data.
        /// </summary>
        protected override ArchivedFileLocalData InternalReadArchiveData(ArchivedFileLocalDataReadContext readContext)
        {
            PackagingUtil packaging = PackagingUtil.GetInstance();
            // 一時ディレクトリを取得
            string tmpDir = readContext.WorkingDir;
            // 解凍
            var fileList = Decompress(readContext.SourceFilePath, tmpDir, EmptyReportAction);
            if (fileList == null)
            {
                return ArchivedFileLocalData.InvalidData;
            }
            // Two managers are used: opener reads the extracted archive files, while tmpOpener
            // writes corrected files into tmpFileList and lmFileInfoList, which end up in the
            // returned local data.
            var opener = new PackageFileManager(fileList, new LmFileInfoList());
            // 一時パッケージファイルを準備
            var lmFileInfoList = new LmFileInfoList();
            var tmpFileList = new PackageFileList();
            var tmpOpener = new PackageFileManager(tmpFileList, lmFileInfoList);
            // ルートから保存情報を作る
            IEnumerable<IDelayInitializeItem> initializeQueues;
            var root = opener.MakeBackupRoot(out initializeQueues);
            if (root == null)
            {
                return ArchivedFileLocalData.InvalidData;
            }
            EnvironmentSetting environment = root.Environment;
            RootFile markingData = root.MarkingData;
            if (environment == null || markingData == null)
            {
                return ArchivedFileLocalData.InvalidData;
            }
            NaviVersion naviVer = NaviVersion.Parse(markingData.SerializedVersion);
            // specVer is null whenever the parsed NaviVersion is null, and BackupInfo receives
            // both as they are.
            SpecVersion specVer = naviVer?.ToSpecVersion();
            // 型式マスタを取得する
            MachineParameters machineParams = readContext.GetOrFailMachineParameters(markingData.TargetModelName);
            string modelName = machineParams.ModelName;
            // The machine parameter context stays open for the rest of the method, including the
            // return, so every step that depends on the model runs inside it.
            using (new MachineParameterContext(machineParams))
            {
                // システム情報及び機種型式
                string controlHostMainVer = string.Empty;
                SystemInfo systemInfo = environment.SystemInfoSetting;
                // バックアップ情報
                VersionInfo verInfo = environment.VersionInfoSetting;
                string markerName = environment.MarkerName;
                bool isCreatedFromControlHost = packaging.IsCreatedFromControlHost(systemInfo.MainVersion);
                // Control host backups keep their system info untouched; other backups have their
                // system info reconciled with the version info and their maintenance reserve
                // adjusted.
                if (isCreatedFromControlHost)
                {
                    controlHostMainVer = systemInfo.MainVersion ?? string.Empty;
                }
                else
                {
                    // システム情報と辻褄合わせ
                    packaging.WashSystemInfo(systemInfo, verInfo);
                    // 保守日数を調整
                    packaging.WashSystemReserve(environment.SystemReserveSetting);
                }
                // The delay-initialize items returned by MakeBackupRoot are completed here, after
                // the system info handling and before any marking file is deserialized.
                packaging.SetInitialValuesWithMachineParameters(initializeQueues, machineParams);
                packaging.SetSystemInfoModelTypeIfEmpty(systemInfo, modelName);
                var backupInfo = new BackupInfo(NaviFileType.Data, modelName, naviVer, specVer, systemInfo, verInfo, markerName, isCreatedFromControlHost);
                // 無効化情報を作成し直すため、マーキングファイル(のfileno情報)は切り離し
                SerializationUtil.GetInstance().DetachMarkingFiles(markingData);
                var reference = new CachedResourceInfo();
                var counterList = new CounterList();
                // Every marking file is added relative to the root file's own number.
                int baseFileno = markingData.FileInfo.Fileno;
                // マーキングファイルを再構築
                foreach (var serializedMkFilePath in fileList.FindAllSerializedMarkingFilePath())
                {
                    if (string.IsNullOrEmpty(serializedMkFilePath) || !File.Exists(serializedMkFilePath))
                    {
                        continue;
                    }
                    var mkFile = SerializationUtil.GetInstance().DeserializeMarkingFile(serializedMkFilePath, out var initializeQueues2);
                    if (mkFile == null)
                    {
                        continue;
                    }
                    packaging.SetInitialValuesWithMachineParameters(initializeQueues2, machineParams);
                    int fileno = mkFile.FileInfo.Fileno;
                    // In this path, files whose number is outside the valid marking range are
                    // skipped entirely; the restore path has no such check.
                    if (!LmFileSpec.IsInRangeMarkingFileNo(fileno))
                    {
                        continue;
                    }
                    // 補正したらシリアライズしなおす
                    packaging.PrepareArchiveFile(fileno, mkFile, markingData, reference, counterList);
                    tmpOpener.RemoveMarkingFile(fileno);
                    tmpOpener.AddMarkingFile(fileno, mkFile, tmpDir, baseFileno, true);
                }
                // Both flags are fixed to false for this read, so the provider is created with
                // large error bits and forced laser power cut checks switched off.
                bool isIgnoreLargeErrorBit = false;
                bool isForceCutErrorLaserPowerCheck = false;
                var logProvider = ArchivedLoggingDataProviderFactory.GetInstance().Create(fileList, environment.SystemReserveSetting, backupInfo, isIgnoreLargeErrorBit, isForceCutErrorLaserPowerCheck);
                // When the archive supplies an error log, it is used as is and not added to the
                // temporary package; only a log rebuilt from the root's error entries is
                // serialized into tmpDir.
                ErrorLog errorLog = logProvider.GetErrorLog();
                // エラーログが無い場合
                if (errorLog == null)
                {
                    var builder = new ErrorLogBuilder();
                    errorLog = builder.Build(root.Errors);
                    tmpOpener.AddErrorLog(errorLog, tmpDir);
                }
                LaserErrorLog laserErrorLog = logProvider.GetLaserErrorLog();
                // The serialized error and laser error blobs are carried over by path into the
                // temporary list without being read; a missing or empty path is skipped.
                var blobTypes = new BackupContentFileType[] { BackupContentFileType.ErrLogBlob, BackupContentFileType.LerLogBlob };
                foreach (var blobType in blobTypes)
                {
                    var serializedBlobFilePath = fileList.FindBackupContentFilePath(blobType);
                    if (string.IsNullOrEmpty(serializedBlobFilePath) || !File.Exists(serializedBlobFilePath))
                    {
                        continue;
                    }
                    tmpFileList.AddOrUpdate(serializedBlobFilePath);
                }
                // The command log is always rebuilt from the root's command entries and
                // serialized, unlike the error log.
                var sourceCommLog = root.Commands;
                var commLogBuilder = new CommunicationLogBuilder();
                CommunicationLog commLog = commLogBuilder.Build(sourceCommLog);
                tmpOpener.AddCommandLog(commLog, tmpDir);
                packaging.RemoveUnsupportedFontFiles(markingData, naviVer);
                // マーキングデータ内の値がFC30Kサイズを則っていることを保証する
                IFunctionLimitChecker funcLimChecker = packaging.CreateFunctionLimitChecker(machineParams, controlHostMainVer, environment.SystemReserveSetting);
                MarkingDataFilterResults markingDataFilterResults = packaging.Filter(markingData, environment, funcLimChecker);
                // A root without a resource dictionary is treated as having no resource files.
                IEnumerable<ResourceFile> sourceResFiles = markingData.ResourceFilesInternal?.Values ?? Enumerable.Empty<ResourceFile>();
                // フォントファイル(*.fnt)が欠損している場合はダミーファイルで補間する
                packaging.MakeMissingFontFiles(sourceResFiles);
                packaging.AddFsysResourceFiles(sourceResFiles, tmpDir, tmpOpener);
                // The first flying setting file among the resources produces the ALTP information;
                // that information is needed by the environment setting added below and is also
                // stored in the result.
                var flyingSetting = ResourceFileUtil.GetInstance().FindFirst(LmFileType.AlSettingFile, sourceResFiles);
                LmAltpInfo altpInfo = tmpOpener.AddAltpFileEntity(flyingSetting, tmpDir);
                var operationLog = root.Operations;
                var maintLogBuilder = new MaintenanceLogBuilder();
                MaintenanceLog maintLog = maintLogBuilder.Build(operationLog, environment.SystemReserveSetting);
                tmpOpener.AddMaintenanceLog(maintLog, tmpDir);
                var aggregatedMaintLog = new AggregatedMaintenanceLog { MaintLog = maintLog, NoticeInfo = null }; // 復元時には&*,&+が入ることは無いのでnullを入れておく
                // Added last because it needs altpInfo and the function limit checker, both
                // created just above.
                tmpOpener.AddEnvironmentSetting(environment, markingData.FlyingSetting, altpInfo, tmpDir, funcLimChecker, true);
                // The result carries the temporary lists and the counters and references gathered
                // while preparing the marking files.
                var localData = new ArchivedFileLocalData(); // ローカル側
                {
                    localData.SetBackupInfo(backupInfo);
                    localData.SetRootFile(markingData);
                    localData.SetPackageFileList(tmpFileList);
                    localData.SetLmFileInfoList(lmFileInfoList);
                    localData.SetAltpInfo(altpInfo);
                    localData.SetEnvironmentSetting(environment);
                    localData.SetReferenceResourceList(reference);
                    localData.SetFilterResults(markingDataFilterResults);
                    localData.SetCounterList(counterList);
                }
                // The laser power check logs are always given default values, since this path
                // reads none from the archive.
                var logging = new ArchivedFileRefinedLoggingData();
                {
                    logging.Make(errorLog);
                    logging.Make(laserErrorLog);
                    logging.Make(aggregatedMaintLog, funcLimChecker);
                    logging.Make(commLog);
                    logging.Make(default(LaserPowerCheckLog), 0);
                    logging.Make(default(LaserPowerCheckLog));
                }
                localData.SetLoggingData(logging);
                return localData;
            }
        }
        /// <summary>
        /// Snippet reads are rejected for every path, with the path included in the message.
        /// </summary>
        protected override ArchivedFileSnippetData InternalReadSnippetData(string path, string workingDir)
        {
            throw new NotSupportedException("対応していないファイルです。: " + path);
        }
        /// <summary>
        /// Unlike the archive path, the machine parameters come from the given function limit
        /// checker, and progress and cancellation are reported. Every cancellation check returns
        /// InvalidData. Progress runs 0 to 49 during decompression, 50 to 95 over the marking
        /// files, and 100 at the end.
        /// </summary>
        protected override ArchivedFileReadData InternalReadRestoreData(string path, string workingDir, ClusterCapacityChecker capacityChecker, IFunctionLimitChecker funcLimChecker)
        {
            PackagingUtil packaging = PackagingUtil.GetInstance();
            if (this.IsCancelRequested())
            {
                return ArchivedFileReadData.InvalidData;
            }
            this.ReportProgress(0);
            // Maps the decompressor's own percentage into the 0 to 49 band, so the later stages
            // can use 50 and above.
            Action<System.ComponentModel.ProgressChangedEventArgs> reportAction = e =>
            {
                var percentage = ProgressValueHelper.CalcPercentage(e.ProgressPercentage, 0, 49);
                this.ReportProgress(percentage);
            };
            // 一時フォルダに解凍
            PackageFileList fileList = Decompress(path, workingDir, reportAction);
            if (fileList == null)
            {
                return ArchivedFileReadData.InvalidData;
            }
            var opener = new PackageFileManager(fileList, new LmFileInfoList());
            // ルートから保存情報を作る
            IEnumerable<IDelayInitializeItem> initializeQueues;
            LocalArchiver.BackupRoot root = opener.MakeBackupRoot(out initializeQueues);
            if (root == null)
            {
                return ArchivedFileReadData.InvalidData;
            }
            EnvironmentSetting environment = root.Environment;
            RootFile markingData = root.MarkingData;
            if (environment == null || markingData == null)
            {
                return ArchivedFileReadData.InvalidData;
            }
            // A null target model name is turned into an empty string before validation, so the
            // validator never receives null.
            string srcModelName = markingData.TargetModelName ?? string.Empty;
            ArchivedBackupFileReader.ThrowIfInvalidSourceModelName(srcModelName);
            MachineParameters machineParams = funcLimChecker.MachineParams;
            // Here initialization and the model type fallback run before the system info is
            // reconciled, and the maintenance reserve is not adjusted at all.
            packaging.SetInitialValuesWithMachineParameters(initializeQueues, machineParams);
            packaging.SetSystemInfoModelTypeIfEmpty(environment.SystemInfoSetting, machineParams.ModelName);
            NaviVersion naviVer = NaviVersion.Parse(markingData.SerializedVersion);
            SpecVersion specVer = naviVer?.ToSpecVersion();
            SystemInfo systemInfo = environment.SystemInfoSetting;
            VersionInfo verInfo = environment.VersionInfoSetting;
            string markerName = environment.MarkerName;
            bool isCreatedFromControlHost = packaging.IsCreatedFromControlHost(systemInfo.MainVersion);
            if (!isCreatedFromControlHost)
            {
                // システム情報と辻褄合わせ
                packaging.WashSystemInfo(systemInfo, verInfo);
            }
            // The backup info records the model name stored in the archive, not the model name of
            // the current machine parameters.
            var backupInfo = new BackupInfo(NaviFileType.Data, srcModelName, naviVer, specVer, systemInfo, verInfo, markerName, isCreatedFromControlHost);
            if (this.IsCancelRequested())
            {
                return ArchivedFileReadData.InvalidData;
            }
            this.ReportProgress(50);
            // マーキングファイルを再構築
            // 無効化情報を作成し直すため、マーキングファイル(のfileno情報)は切り離し
            var sUtil = SerializationUtil.GetInstance();
            sUtil.DetachMarkingFiles(markingData);
            PackageFileList deserializedMkFilePaths = fileList.FindAllSerializedMarkingFilePath();
            // 準備
            var lmFileInfoList = new LmFileInfoList();
            var tmpFileList = new PackageFileList();
            var tmpOpener = new PackageFileManager(tmpFileList, lmFileInfoList);
            // Collects filter results from every marking file, then from the resource files and
            // the environment, and is returned as one list.
            var perMkFileFilterResultList = new MarkingDataFilterResults();
            var freeCommentIndexList = new List<string>();
            var reference = new CachedResourceInfo();
            var counterList = new CounterList();
            // マーキングファイルを安全に読み込む
            using (var progressContext = new DecimatedProgressContext(deserializedMkFilePaths.Count))
            {
                int baseFileno = markingData.FileInfo.Fileno;
                // マーキングファイルを安全に読み込む
                foreach (var deserializedMkFilePath in deserializedMkFilePaths)
                {
                    if (string.IsNullOrEmpty(deserializedMkFilePath) || !File.Exists(deserializedMkFilePath))
                    {
                        continue;
                    }
                    var mkFile = SerializationUtil.GetInstance().DeserializeMarkingFile(deserializedMkFilePath, out var initializeQueues2);
                    // A file that fails to deserialize is skipped but still counts as a progress
                    // step. No file number range check is made here.
                    if (mkFile != null)
                    {
                        packaging.SetInitialValuesWithMachineParameters(initializeQueues2, machineParams);
                        int fileno = mkFile.FileInfo.Fileno;
                        // 補正したらシリアライズしなおす
                        PrepareRestoringMarkFile(fileno, mkFile, markingData, freeCommentIndexList, perMkFileFilterResultList, reference, counterList, capacityChecker, funcLimChecker);
                        tmpOpener.RemoveMarkingFile(fileno);
                        tmpOpener.AddMarkingFile(fileno, mkFile, workingDir, baseFileno, false);
                    }
                    if (progressContext.PerformStep())
                    {
                        if (this.IsCancelRequested())
                        {
                            return ArchivedFileReadData.InvalidData;
                        }
                        int percentage = ProgressValueHelper.CalcPercentage(progressContext.GetProgress(), 50, 95);
                        this.ReportProgress(percentage);
                    }
                }
            }
            // プログレスを95に持ってくる
            if (deserializedMkFilePaths.Count == 0)
            {
                this.ReportProgress(95);
            }
            // The counts are validated only after all marking files are prepared, so the totals
            // cover the whole archive.
            ThrowIfInvalidDataCount(markingData, counterList, freeCommentIndexList);
            if (this.IsCancelRequested())
            {
                return ArchivedFileReadData.InvalidData;
            }
            packaging.RemoveUnsupportedFontFiles(markingData, naviVer);
            // Unsupported fonts are removed first, so the resource preparation that follows only
            // sees fonts this version can keep.
            perMkFileFilterResultList.Append(PrepareRestoringResourceFiles(markingData, funcLimChecker, workingDir, tmpOpener, true));
            // シリアライズしなおし
            tmpOpener.AddCommonFile(markingData, workingDir);
            // ファイル容量をリソースファイル容量情報に反映
            capacityChecker.ReflectCommonFileSizeChange(markingData);
            capacityChecker.ReflectResourceFileSizeChanges(markingData?.ResourceFilesInternal?.Values);
            capacityChecker.ReflectRootFileSizeChange();
            // マーキングデータ内の値がFC30Kサイズを則っていることを保証する
            var filter = new MarkingDataFilter(funcLimChecker);
            perMkFileFilterResultList.Append(filter.FilterEnvironment(environment));
            // The environment is filtered after the resource files, and the auth file size is then
            // added to the same capacity checker.
            AuthFileManager.AddAuthFileSize(environment.AuthFile, funcLimChecker, capacityChecker);
            if (this.IsCancelRequested())
            {
                return ArchivedFileReadData.InvalidData;
            }
            this.ReportProgress(100);
            // Unlike the local data, the restore data carries no ALTP info and no logging data.
            var readData = new ArchivedFileReadData();
            readData.SetBackupInfo(backupInfo);
            readData.SetPackageFileList(tmpFileList);
            readData.SetLmFileInfoList(lmFileInfoList);
            readData.SetRootFile(markingData);
            readData.SetFilterResults(perMkFileFilterResultList);
            readData.SetReferenceResourceList(reference);
            readData.SetCounterList(counterList);
            readData.SetEnvironmentSetting(environment);
            return readData;
        }
        /// <summary>
        /// Returns null on failure, which both callers turn into InvalidData. The two contexts link
        /// the decompressor's cancellation to this reader and its progress to reportAction. On
        /// success, the listed files are taken with a non-recursive search of workingDir, so any
        /// file already there would be included too.
        /// </summary>
        private PackageFileList Decompress(string path, string workingDir, Action<System.ComponentModel.ProgressChangedEventArgs> reportAction)
        {
            var lmz = new CompressedFile(new ZipPackageFile());
            using (var cancel = new CancellableInsideAsyncOperationContext(lmz, this))
            using (var progress = new ReportableInsideAsyncOperationContext(lmz, reportAction))
            {
                // 解凍先が空でないと結果は保障されない
                bool isSucceeded = lmz.Uncompress(path, workingDir);
                return isSucceeded ? new PackageFileList(Directory.GetFiles(workingDir, "*")) : null;
            }
        }
        /// <summary>
        /// Exporting reads are rejected for every path and read type.
        /// </summary>
        protected override ArchivedFileExportingData InternalReadExportingData(string path, string workingDir, ArchivedFileExportingDataReadType readType)
        {
            // LM-EFV2では対象外のデータ
            throw new NotSupportedException("対応していないファイルです。: " + path);
        }
    }
}
