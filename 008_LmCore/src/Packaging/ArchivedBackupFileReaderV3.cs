/*
 * Reads a compressed backup archive into one of four results: full local view data with logs,
 * snippet data built from three management files, restore data with marking files prepared and
 * capacity checked, or export data limited to selected files. Each path extracts into the caller's
 * working directory and wraps the extracted file list and an LmFileInfoList in a
 * PackageFileManager. It then derives backup info, system config and, where needed, the
 * environment setting and root file, each later step mostly taking an earlier result as input. A
 * failed null check returns the matching InvalidData or NoData sentinel rather than throwing. The
 * snippet and restore paths poll IsCancelRequested between stages, and the restore path reports
 * progress from 0 to 100 in fixed bands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using LmCore.DataInvalidation;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.Packaging.LoggingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging {
    /// <summary>
    /// lmpgファイルの読み込みクラス
    /// </summary>
    internal class ArchivedBackupFileReaderV3 : ArchivedBackupFileReader {
        /// <summary>
        /// Builds the read-only view of a backup. Unlike the restore path, it loads logging data
        /// and altp info and runs the display/edit filter at once, but it neither checks
        /// cancellation nor reports progress. Every failing null check returns the shared
        /// ArchivedFileLocalData.InvalidData.
        /// </summary>
        protected override ArchivedFileLocalData InternalReadArchiveData(ArchivedFileLocalDataReadContext readContext) {
            var pu = PackagingUtil.GetInstance();
            var workingDir = readContext.WorkingDir;

            // 解凍
            var fileList = Decompress(readContext.SourceFilePath, workingDir, EmptyReportAction);
            if (fileList == null) return ArchivedFileLocalData.InvalidData;

            // Session情報
            var infoList = PackageFileManager.MakeLmFileInfoList(fileList, null, null);

            // 管理ファイル読み込み
            var fileMgr = new PackageFileManager(fileList, infoList);

            // バックアップ情報
            var info = fileMgr.MakeBackupInfo();
            if (info == null) return ArchivedFileLocalData.InvalidData;

            // パラメータ取得
            var mp = readContext.GetOrFailMachineParameters(info.GetModelName());

            var modelName = mp.ModelName;
            // Everything below runs with mp installed as the machine parameter context. The early
            // returns inside also leave through this using block, so the context is disposed on
            // every exit.
            using (new MachineParameterContext(mp)) {
                var version = info.GetShortMainVersion();

                // システム情報
                var sysConfig = fileMgr.MakeSystemConfig(info);
                if (sysConfig == null) return ArchivedFileLocalData.InvalidData;

                // 環境設定
                var envSetting = fileMgr.MakeEnvironmentSetting(sysConfig, mp);
                if (envSetting == null) return ArchivedFileLocalData.InvalidData;

                var systemInfoSetting = envSetting.SystemInfoSetting;
                // System info and system reserve are washed only when the backup was not created
                // from the control host; otherwise the stored values are kept as read.
                if (!info.GetIsCreatedFromControlHost()) {
                    pu.WashSystemInfo(systemInfoSetting, envSetting.VersionInfoSetting);
                    pu.WashSystemReserve(envSetting.SystemReserveSetting);
                }

                // altp情報
                var altpInfo = fileMgr.MakeAltpInfo(sysConfig);

                // ルートファイル
                var rootFile = fileMgr.MakeRootFile(modelName, sysConfig, altpInfo);
                if (rootFile == null) return ArchivedFileLocalData.InvalidData;

                // 以降、未設定があればDefault値設定起動
                pu.SetInitialValuesWithMachineParameters(envSetting, mp);
                pu.SetInitialValuesWithMachineParameters(rootFile, mp);
                pu.SetSystemInfoModelTypeIfEmpty(systemInfoSetting, modelName);

                // カウンター情報
                var counterList = fileMgr.MakeCounterList();

                // リソースキャッシュ
                var initialCachedResourceInfo = fileMgr.MakeReferenceResourceInfo();

                // 機能制限チェッカー
                var funcLimChecker = pu.CreateFunctionLimitChecker(mp, version, envSetting.SystemReserveSetting);

                // 表示/編集可否フィルター
                var filterResults = pu.Filter(rootFile, envSetting, funcLimChecker);

                // ログデータ
                bool isLepCompatible = funcLimChecker.IsSupported(FunctionLimitKeys.LaserWavelength1064);
                bool onlyForDefault = false;
                var loggingDataProvider = ArchivedLoggingDataProviderFactory.GetInstance().Create(fileList,
                                                                                                  envSetting.SystemReserveSetting,
                                                                                                  info,
                                                                                                  isLepCompatible,
                                                                                                  onlyForDefault);

                var errorLog = loggingDataProvider.GetErrorLog();
                var laserErrorLog = loggingDataProvider.GetLaserErrorLog();
                var commLog = loggingDataProvider.GetCommunicationLog();
                // The power measure log comes back paired with the laser plate serial number, and
                // both go to the same Make overload below.
                var (laserPowerMeasureLog, laserPlateSerialNumber) = loggingDataProvider.GetLaserPowerMeasureLog();
                var laserPowerCorrectionLog = loggingDataProvider.GetLaserPowerCorrectionLog();
                // The maintenance log and the periodic maintenance notices are combined so that
                // one Make call, which also takes the function limit checker, refines them
                // together.
                var maintenanceLog = new AggregatedMaintenanceLog() {
                    MaintLog = loggingDataProvider.GetMaintenanceLog(),
                    NoticeInfo = loggingDataProvider.GetPeriodicMaintenance()
                };

                // Called once every log has been fetched from the provider. It passes the root
                // file's flying setting, the altp info, the working directory and the checker to
                // the manager.
                fileMgr.AddEnvironmentSetting(envSetting, rootFile.FlyingSetting, altpInfo, workingDir, funcLimChecker, true);

                // The result keeps references to the objects built above, including the same file
                // list and info list the manager was built from.
                var readData = new ArchivedFileLocalData();
                readData.SetBackupInfo(info);
                readData.SetRootFile(rootFile);
                readData.SetPackageFileList(fileList);
                readData.SetLmFileInfoList(infoList);
                readData.SetAltpInfo(altpInfo);
                readData.SetEnvironmentSetting(envSetting);
                readData.SetReferenceResourceList(initialCachedResourceInfo);
                readData.SetFilterResults(filterResults);
                readData.SetCounterList(counterList);

                // Each log kind goes through its own Make overload, and all of them land in one
                // refined logging object attached to the result.
                var loggingData = new ArchivedFileRefinedLoggingData();
                loggingData.Make(errorLog);
                loggingData.Make(laserErrorLog);
                loggingData.Make(maintenanceLog, funcLimChecker);
                loggingData.Make(commLog);
                loggingData.Make(laserPowerMeasureLog, laserPlateSerialNumber);
                loggingData.Make(laserPowerCorrectionLog);
                readData.SetLoggingData(loggingData);

                return readData;
            }
        }

        /// <summary>
        /// Reads only what a snippet needs: backup info, the file lists and the system reserve.
        /// Cancellation is checked before extraction, after extraction and before assembly, and
        /// each check returns ArchivedFileSnippetData.NoData.
        /// </summary>
        protected override ArchivedFileSnippetData InternalReadSnippetData(string path, string workingDir) {
            if (this.IsCancelRequested()) return ArchivedFileSnippetData.NoData;

            // 解凍(スニペット関連ファイルのみ)
            var fileList = DecompressSnippetSourceFiles(path, workingDir);
            if (fileList == null) return ArchivedFileSnippetData.NoData;

            if (this.IsCancelRequested()) return ArchivedFileSnippetData.NoData;

            // Session情報
            var infoList = PackageFileManager.MakeLmFileInfoListFromManageFile(fileList);

            // 管理ファイル読み込み
            var fileMgr = new PackageFileManager(fileList, infoList);

            // バックアップ情報
            var info = fileMgr.MakeBackupInfo();
            ThrowIfInvalidSourceModelName(info.GetModelName());

            // システム情報
            var sysConfig = fileMgr.MakeSystemConfig(info);

            // システム予約情報
            var sysReserve = fileMgr.MakeSystemReserve(sysConfig, info);

            if (this.IsCancelRequested()) return ArchivedFileSnippetData.NoData;

            var readData = new ArchivedFileReadData();
            readData.SetBackupInfo(info);
            readData.SetPackageFileList(fileList);
            readData.SetLmFileInfoList(infoList);

            return ArchivedFileSnippetDataFactory.GetInstance().Create(readData, sysReserve);
        }

        /// <summary>
        /// Restore read. Progress runs 0 to 29 during extraction, 30 to 49 while file info is
        /// listed, 50 once the settings are built, 50 to 95 over the marking files and 100 at the
        /// end. Each cancel check returns ArchivedFileReadData.InvalidData.
        /// </summary>
        protected override ArchivedFileReadData InternalReadRestoreData(string path, string workingDir, ClusterCapacityChecker capacityChecker, IFunctionLimitChecker funcLimChecker) {
            var pu = PackagingUtil.GetInstance();

            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;
            this.ReportProgress(0);

            // Extraction progress arrives as ProgressChangedEventArgs and is rescaled with the
            // bounds 0 and 29.
            Action<ProgressChangedEventArgs> reportAction = e => {
                var percent = ProgressValueHelper.CalcPercentage(e.ProgressPercentage, 0, 29);

                this.ReportProgress(percent);
            };

            // 解凍
            var fileList = Decompress(path, workingDir, reportAction);
            if (fileList == null) return ArchivedFileReadData.InvalidData;
            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

            // Listing progress arrives as an int and is rescaled with the bounds 30 and 49. The
            // same listing call also receives the cancel check, so a long listing can observe a
            // cancel request.
            Action<int> reportProgressInProcessing = p => {
                var percent = ProgressValueHelper.CalcPercentage(p, 30, 49);

                this.ReportProgress(percent);
            };

            // Session情報
            var infoList = PackageFileManager.MakeLmFileInfoList(fileList, reportProgressInProcessing, () => this.IsCancelRequested());

            // 管理ファイル読み込み
            var fileMgr = new PackageFileManager(fileList, infoList);

            // バックアップ情報
            var info = fileMgr.MakeBackupInfo();
            ThrowIfInvalidSourceModelName(info.GetModelName());

            // システム情報
            var sysConfig = fileMgr.MakeSystemConfig();
            if (sysConfig == null) return ArchivedFileReadData.InvalidData;

            // パラメータ取得
            var mp = funcLimChecker.MachineParams;

            // 環境設定
            var envSetting = fileMgr.MakeEnvironmentSetting(sysConfig, mp);

            // No altp info is read on this path: MakeRootFile receives null, and the result stores
            // no altp info.
            var altpInfo = default(LmAltpInfo);

            // ルートファイル
            var modelName = mp.ModelName;
            var rootFile = fileMgr.MakeRootFile(modelName, sysConfig, altpInfo);

            // Both the environment setting and the root file are built before either is checked,
            // and a null in either one ends the read.
            if (envSetting == null || rootFile == null) return ArchivedFileReadData.InvalidData;

            // 以降、未設定があればDefault値設定起動
            pu.SetInitialValuesWithMachineParameters(envSetting, mp);
            pu.SetInitialValuesWithMachineParameters(rootFile, mp);
            pu.SetSystemInfoModelTypeIfEmpty(envSetting.SystemInfoSetting, modelName);

            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;
            this.ReportProgress(50);

            // 表示/編集可否フィルター(Write時にラベルデータを与えるため、入れ物を作るだけ)
            var filterResults = new MarkingDataFilterResults();

            // マーキングファイルリスト
            var markFileInfoList = infoList.FindAllSortedMarkFileInfo();
            // These three collections are shared by every PrepareRestoringMarkFile call in the
            // loop and are checked together after it.
            var exceedingCacheFiles = new List<string>();
            var cachedResourceInfo = new CachedResourceInfo();
            var counterList = new CounterList();

            // マーキングファイル数によって、50%～95%を超えないように等分進捗を報告する
            using (var progressContext = new DecimatedProgressContext(markFileInfoList.Count())) {
                // Every marking file is re-added with the root file's number as its owner.
                var ownerCommonFileNo = rootFile.FileInfo.Fileno;

                // Marking files are visited in the order FindAllSortedMarkFileInfo returns. An id
                // for which MakeMarkingFile returns null is not re-added, but it still counts as a
                // progress step.
                foreach (var markFileInfo in markFileInfoList) {
                    var fileId = markFileInfo.Fileno;
                    var markFile = fileMgr.MakeMarkingFile(fileId);

                    if (markFile != null) {
                        PrepareRestoringMarkFile(fileId, markFile, rootFile, exceedingCacheFiles, filterResults, cachedResourceInfo, counterList, capacityChecker, funcLimChecker);

                        // The manager's entry for fileId is removed and the prepared markFile is
                        // added under the same id, so the manager ends up holding the prepared
                        // version.
                        fileMgr.RemoveMarkingFile(fileId);
                        fileMgr.AddMarkingFile(fileId, markFile,workingDir, ownerCommonFileNo, false);
                    }

                    // 文章数が多いと%表示の間隔が開いて分かりにくくなるため、間引いたタイミングで報告する。
                    if (progressContext.PerformStep()) {
                        // Cancellation is checked only when the decimated context reports a step,
                        // so a cancel request can go unseen across several files.
                        if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

                        var progress = progressContext.GetProgress();
                        var percent = ProgressValueHelper.CalcPercentage(progress, 50, 95);
                        this.ReportProgress(percent);
                    }
                }
            }

            // 文章ファイルがなくても100%を報告するために保険で入れる
            if (markFileInfoList.Count() == 0) {
                this.ReportProgress(95);
            }

            //文章数のチェック
            ThrowIfInvalidDataCount(rootFile, counterList, exceedingCacheFiles);

            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

            //リソースファイルの検査
            filterResults.Append(PrepareRestoringResourceFiles(rootFile, funcLimChecker, workingDir, fileMgr, false));
            fileMgr.AddCommonFile(rootFile, workingDir);
            capacityChecker.ReflectCommonFileSizeChange(rootFile);
            capacityChecker.ReflectResourceFileSizeChanges(rootFile?.ResourceFilesInternal?.Values);
            capacityChecker.ReflectRootFileSizeChange();

            //環境設定
            var markingDataFilter = new MarkingDataFilter(funcLimChecker);
            // A new MarkingDataFilter built on the same checker filters the environment setting,
            // and its results join the same collection.
            filterResults.Append(markingDataFilter.FilterEnvironment(envSetting));

            //認証ファイルのサイズを容量チェックに反映
            AuthFileManager.AddAuthFileSize(envSetting.AuthFile, funcLimChecker, capacityChecker);

            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;
            this.ReportProgress(100);

            var readData = new ArchivedFileReadData();
            readData.SetBackupInfo(info);
            readData.SetPackageFileList(fileList);
            readData.SetLmFileInfoList(infoList);
            readData.SetRootFile(rootFile);
            readData.SetFilterResults(filterResults);
            readData.SetReferenceResourceList(cachedResourceInfo);
            readData.SetCounterList(counterList);
            readData.SetEnvironmentSetting(envSetting);

            return readData;
        }

        /// <summary>
        /// Export read: extracts only the files that readType selects and returns backup info, the
        /// file list and the system reserve. Parameters are resolved from the backup's own model
        /// name through MachineParameterProvider.
        /// </summary>
        protected override ArchivedFileExportingData InternalReadExportingData(string path, string workingDir, ArchivedFileExportingDataReadType readType) {
            // 解凍
            var fileList = DecompressExportingDataSourceFiles(path, workingDir, readType);
            if (fileList == null) return ArchivedFileExportingData.InvalidData;

            // LmFileInfoListを作らずに、ファイルリストからInfo情報だけ取得し、最低限の情報からLmFileInfoListを空で作成する
            var fileMgr = new PackageFileManager(fileList, new LmFileInfoList());

            // バックアップ情報
            var info = fileMgr.MakeBackupInfo();
            if (info == null) return ArchivedFileExportingData.InvalidData;

            // 機種名
            var modelName = info.GetModelName();
            ThrowIfInvalidSourceModelName(modelName);

            // パラメータ取得
            var mp = MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName);

            // The parameter context stays installed while the system config and reserve are built.
            // It is disposed on return even though the result is returned from inside the block.
            using (new MachineParameterContext(mp)) {
                // システム情報
                var sysConfig = fileMgr.MakeSystemConfig(info);

                // システム予約情報
                var sysReserve = fileMgr.MakeSystemReserve(sysConfig, info);

                // データ作成
                var data = new ArchivedFileExportingData();
                data.SetBackupInfo(info);
                data.SetPackageFileList(fileList);
                data.SetSystemReserve(sysReserve);

                return data;
            }
        }

        ///<summary>
        ///lmpgファイルを、指定した作業ディレクトリに解凍
        ///</summary>
        private PackageFileList Decompress(string path, string workingDir, Action<ProgressChangedEventArgs> reportAction) {
            const ushort readableFileVersion = 256;

            var compFile = new CompressedFile(new HeaderedZipFile(readableFileVersion));

            // While Uncompress runs, the reader's cancel check and the given progress callback are
            // attached to the compressed file.
            using (new CancellableInsideAsyncOperationContext(compFile, this))
            using (new ReportableInsideAsyncOperationContext(compFile, reportAction)) {
                // A failed extraction yields null, and both callers turn it into their InvalidData
                // result.
                if (!compFile.Uncompress(path, workingDir)) return null;

                // The list holds every top-level file in workingDir after extraction, so any file
                // already present there is included too.
                return new PackageFileList(Directory.GetFiles(workingDir, "*"));
            }
        }

        ///<summary>
        ///スニペット用のlmpgファイルを、指定した作業ディレクトリ内のスニペット関連ファイルのみ解凍
        ///</summary>
        private PackageFileList DecompressSnippetSourceFiles(string path, string workingDir) {
            const ushort readableFileVersion = 256;

            var compFile = new CompressedFile(new HeaderedZipFile(readableFileVersion));

            var formatter = PackageFileNameFormatter.GetInstance();
            var backupInfo = formatter.FormatManageFileName(ManageFileType.BackupInfo);
            var fileList = formatter.FormatManageFileName(ManageFileType.LmFileList);
            var systemConfig = formatter.FormatBackupContentFileName(BackupContentFileType.SystemConfig);
            var snippetSourceFileNames = new[] {
                backupInfo,
                fileList,
                systemConfig,
            };

            // Only the three named entries are requested, and no cancel or progress context is
            // attached. The caller checks cancellation before and after this call.
            if (!compFile.Uncompress(path, workingDir, snippetSourceFileNames)) return null;

            return new PackageFileList(Directory.GetFiles(workingDir, "*"));
        }

        ///<summary>
        ///管理情報＋選択データに必要なファイルのみ含まれるように解凍
        ///</summary>
        private PackageFileList DecompressExportingDataSourceFiles(string path, string workingDir, ArchivedFileExportingDataReadType readType) {
            const ushort readableFileVersion = 256;

            var compFile = new CompressedFile(new HeaderedZipFile(readableFileVersion));

            // 解凍するファイルを制限して容量を削減する
            var formatter = PackageFileNameFormatter.GetInstance();

            // Backup info and system config are always extracted.
            var exportingFileNames = new List<string>(){
                formatter.FormatManageFileName(ManageFileType.BackupInfo),
                formatter.FormatBackupContentFileName(BackupContentFileType.SystemConfig)
            };
            // The ServiceInfo flag adds ten log and info files. Without it, only the two base
            // names are extracted.
            if (readType.HasFlag(ArchivedFileExportingDataReadType.ServiceInfo)) {
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.TermLog));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.ErrLogBlob));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.LerLogBlob));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.PowMeasLog));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.PowCorrLog));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.MonitoringLog));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.MtrxInfo));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.NoticeLog));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.ShutterLog));
                exportingFileNames.Add(formatter.FormatBackupContentFileName(BackupContentFileType.UnitCombinationLog));
            }

            if (!compFile.Uncompress(path, workingDir, exportingFileNames)) return null;

            return new PackageFileList(Directory.GetFiles(workingDir, "*"));
        }
    }
}
