/*
 * Reads the older Lmp backup, a single serialized backup root holding environment settings,
 * marking data, error records and operation records, and turns it into package data. Only the
 * archive read and the restore read are implemented; the snippet and export reads throw
 * NotSupportedException. Both implemented paths deserialize the root, reset system info for data
 * not created from the control host, and detach the marking files from the root file. They then
 * register each in-range marking file with a new PackageFileManager, filter and register resource
 * files, and build a result object. The restore path also reports progress, polls cancellation,
 * validates counts and feeds sizes into the capacity checker that the base ReadRestoreData
 * supplies.
 */
using System;
using System.Linq;
using LmCore.Session;
using LmCore.Utility;
using LmCore.MarkingData;
using LmCore.DataInvalidation;
using LmCore.LoggingData;
using LmCore.Exceptions;
using LmCore.Conversion;
using LmCore.Packaging.LoggingData;
using System.Collections.Generic;

namespace LmCore.Packaging
{
    /// <summary>
    /// バケージファイルV1を読み込むクラス。
    /// </summary>
    internal class ArchivedBackupFileReaderV1 : ArchivedBackupFileReader
    {
        #region メソッド

        #region ArchivedBackupFileReader 実装

        // バックアップファイル(アーカイブ)からローカルにエクスポートするデータを読み取ります。
        protected override ArchivedFileLocalData InternalReadArchiveData(ArchivedFileLocalDataReadContext readContext)
        {
            var util = PackagingUtil.GetInstance();

            // The manager writes into packFileList and lmFileInfoList. Both are later set on the
            // result, so the result exposes everything the manager registered.
            var lmFileInfoList = new LmFileInfoList();
            var packFileList = new PackageFileList();
            var packFileManager = new PackageFileManager(packFileList, lmFileInfoList);

            // 退避ファイルの逆シリアライズ
            var backup = SerializationUtil.GetInstance()
                .DeserializeBackupRoot(readContext.SourceFilePath, out var serializerItems);
            // A missing backup root, environment or marking data returns InvalidData instead of
            // throwing.
            if (backup == null) return ArchivedFileLocalData.InvalidData;
            var environment = backup.Environment;
            var rootFile = backup.MarkingData;
            if (environment == null || rootFile == null) return ArchivedFileLocalData.InvalidData;

            // If Parse returns null, specVersion is null as well, through the null-conditional
            // call.
            var naviVersion = NaviVersion.Parse(rootFile.SerializedVersion);
            var specVersion = naviVersion?.ToSpecVersion();

            // The machine parameters come from the backup's target model, and their ModelName is
            // what BackupInfo records here.
            var machineParams = readContext.GetOrFailMachineParameters(rootFile.TargetModelName);

            var modelName = machineParams.ModelName;
            var workingDir = readContext.WorkingDir;

            using (new MachineParameterContext(machineParams))
            {
                // レーザーマーカー本体のバージョン
                var laserMarkerVersion = string.Empty;

                var systemInfo = environment.SystemInfoSetting;
                var versionInfo = environment.VersionInfoSetting;

                // マーカー名
                var markerName = environment.MarkerName;

                // For control-host data, the marker version string is kept and later passed to
                // CreateFunctionLimitChecker. Otherwise the string stays empty, and both the
                // system info and the system reserve settings are reset before use.
                var isCreatedFromControlHost = util.IsCreatedFromControlHost(systemInfo.MainVersion);
                if (isCreatedFromControlHost)
                {
                    // 新ホストでのデータならバージョン情報をそのまま残す
                    laserMarkerVersion = systemInfo.MainVersion ?? string.Empty;
                }
                else
                {
                    // 古いデータならバージョンを初期化
                    util.WashSystemInfo(systemInfo, versionInfo);
                    util.WashSystemReserve(environment.SystemReserveSetting);
                }

                // シリアライズ処理にあたって生成されたアイテムに初期値を設定する
                util.SetInitialValuesWithMachineParameters(serializerItems, machineParams);

                // 機種情報が空白なら埋める
                util.SetSystemInfoModelTypeIfEmpty(systemInfo, modelName);

                // バックアップ情報の作成
                var backupInfo = new BackupInfo(NaviFileType.Lmp, modelName,
                    naviVersion, specVersion, systemInfo, versionInfo, markerName,
                    isCreatedFromControlHost);

                // マーキングデータファイルをデタッチして変換
                var markingFiles = SerializationUtil.GetInstance().DetachMarkingFiles(rootFile);

                // 今回マーキングデータから参照していて保存しておくべきリソースファイル
                var refResourceList = new CachedResourceInfo();
                // カウンターリスト
                var counterList = new CounterList();

                var rootFileNo = rootFile.FileInfo.Fileno;  // FileInfoは常にnon-null

                // マーキングデータファイルを変換
                foreach (var markingFile in markingFiles)
                {
                    // Marking files without FileInfo are skipped, as are file numbers outside the
                    // marking-file range, so neither kind reaches the package.
                    if (markingFile.FileInfo == null) continue;

                    {
                        var fileNoFromItem = markingFile.FileInfo.Fileno;
                        // PrepareArchiveFile updates refResourceList and counterList from this
                        // file. The entry for this number is then removed before the prepared file
                        // is added under it.
                        if (LmFileSpec.IsInRangeMarkingFileNo(fileNoFromItem))
                        {
                            // 有効な個数データを取得
                            util.PrepareArchiveFile(
                                fileNoFromItem, markingFile, rootFile, refResourceList, counterList);

                            // 不備なファイルは登録しない
                            packFileManager.RemoveMarkingFile(fileNoFromItem);

                            // 絞り込みまたはアップグレードされた結果を登録
                            packFileManager.AddMarkingFile(
                                fileNoFromItem, markingFile, workingDir, rootFileNo, true);
                        }
                    }
                }

                // エラーログ
                var errorLog = new ErrorLogBuilder().Build(backup.Errors);
                // The error log built from the backup's error records is registered here and also
                // reused below for the refined logging data.
                packFileManager.AddErrorLog(errorLog, workingDir);

                // レガシーとの整合性チェック
                util.RemoveUnsupportedFontFiles(rootFile, naviVersion);

                // バックアップするマーカーのデバイスパラメーター
                var functionLimitChecker = util.CreateFunctionLimitChecker(
                    machineParams, laserMarkerVersion, environment.SystemReserveSetting);

                // Filtering uses a function-limit checker built from the source machine
                // parameters, the kept or empty version string and the system reserve settings.
                var filterResults = util.Filter(rootFile, environment, functionLimitChecker);

                {
                    // Here resources always take the legacy route: missing font models are
                    // generated and the filtered set itself is registered. Unlike the restore
                    // path, no upgraded objects are used and no removal step runs.
                    var resourceFiles =
                        rootFile.ResourceFilesInternal?.Values ?? Enumerable.Empty<ResourceFile>();

                    // レガシーファイルでは、フォント情報が間接的にしか推定できないため、
                    // 不足しているフォントモデルを先に生成する
                    util.MakeMissingFontFiles(resourceFiles);

                    // 保持すべきリソースファイルを追加
                    util.AddFsysResourceFiles(resourceFiles, workingDir, packFileManager);

                    // ALTPファイル
                    var fontFile = ResourceFileUtil.GetInstance().FindFirst(LmFileType.AlSettingFile, resourceFiles);
                    // The first AlSettingFile among the resources becomes the ALTP entity, which
                    // both the environment setting and the result reference.
                    var altpFileEntity = packFileManager.AddAltpFileEntity(fontFile, workingDir);
                
                    // メンテナンスログ
                    var maintenanceLog =
                        new MaintenanceLogBuilder().Build(backup.Operations, environment.SystemReserveSetting);
                    packFileManager.AddMaintenanceLog(maintenanceLog, workingDir);
                    // The maintenance log is wrapped with no notice information so it can be
                    // passed to the refined logging data.
                    var currentMaintLog = new AggregatedMaintenanceLog
                    {
                        MaintLog = maintenanceLog,
                        NoticeInfo = null
                    };

                    // 環境設定
                    packFileManager.AddEnvironmentSetting(
                        environment, rootFile.FlyingSetting, altpFileEntity,
                        workingDir, functionLimitChecker, true);

                    // Every collected piece is set on the result. packFileList and lmFileInfoList
                    // carry what packFileManager registered above.
                    var archiveData = new ArchivedFileLocalData();

                    archiveData.SetBackupInfo(backupInfo);
                    archiveData.SetRootFile(rootFile);
                    archiveData.SetPackageFileList(packFileList);
                    archiveData.SetLmFileInfoList(lmFileInfoList);
                    archiveData.SetAltpInfo(altpFileEntity);
                    archiveData.SetEnvironmentSetting(environment);
                    archiveData.SetReferenceResourceList(refResourceList);
                    archiveData.SetFilterResults(filterResults);
                    archiveData.SetCounterList(counterList);

                    // Only the error log and the maintenance log come from the backup; every other
                    // Make call receives null.
                    var refinedLog = new ArchivedFileRefinedLoggingData();
                    refinedLog.Make(errorLog);
                    refinedLog.Make((LaserErrorLog) null);
                    refinedLog.Make(currentMaintLog, functionLimitChecker);
                    refinedLog.Make((CommunicationLog) null);
                    refinedLog.Make((LaserPowerCheckLog) null, 0);
                    refinedLog.Make((LaserPowerCheckLog) null);
                    archiveData.SetLoggingData(refinedLog);

                    return archiveData;
                }
            }
        }

        // バックアップファイル(アーカイブ)から復元するにあたって必要なスニペットデータを取得
        protected override ArchivedFileSnippetData InternalReadSnippetData(string path, string workingDir)
        {
            // Snippet reads are not supported for this format. The base ReadSnippetData does not
            // catch this exception, so it reaches the caller after the argument checks.
            throw new NotSupportedException("対応していないファイルです。: " + path);
        }

        // バックアップファイル(アーカイブ)から復元するにあたりのデータを取得
        protected override ArchivedFileReadData InternalReadRestoreData(
            string path, string workingDir, ClusterCapacityChecker capacityChecker,
            IFunctionLimitChecker funcLimChecker)
        {
            var util = PackagingUtil.GetInstance();

            #region Stage1: ファイルの読み取りから取捨選択まで

            // すでにキャンセル状態
            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

            // 退避ファイルの逆シリアライズ
            this.ReportProgress(0);
            // Progress starts at 0 before deserializing and reaches 50 once the header is handled.
            // The marking-file loop maps its share into 50 to 95, and 100 is reported only after
            // the final cancel check.
            var backup = SerializationUtil.GetInstance()
                .DeserializeBackupRoot(path, out var serializerItems);
            if (backup == null) return ArchivedFileReadData.InvalidData;
            var environment = backup.Environment;
            var rootFile = backup.MarkingData;
            if (environment == null || rootFile == null) return ArchivedFileReadData.InvalidData;

            // A missing model name becomes an empty string before validation. The source model is
            // only validated and recorded in BackupInfo; the machine parameters used for the rest
            // of the read come from funcLimChecker.
            var sourceModelName = rootFile.TargetModelName ?? string.Empty;
            ThrowIfInvalidSourceModelName(sourceModelName);

            var machineParams = funcLimChecker.MachineParams;

            // シリアライズ処理にあたって生成されたアイテムに初期値を設定する
            util.SetInitialValuesWithMachineParameters(serializerItems, machineParams);

            // 機種情報が空白なら埋める
            util.SetSystemInfoModelTypeIfEmpty(environment.SystemInfoSetting, machineParams.ModelName);

            var naviVersion = NaviVersion.Parse(rootFile.SerializedVersion);
            var specVersion = naviVersion?.ToSpecVersion();
            var systemInfo = environment.SystemInfoSetting;
            var versionInfo = environment.VersionInfoSetting;
            var markerName = environment.MarkerName;

            var isCreatedFromControlHost = util.IsCreatedFromControlHost(systemInfo.MainVersion);
            // Unlike the archive read, only the system info and version info are reset here; the
            // system reserve setting is left as read.
            if (!isCreatedFromControlHost)
            {
                // 古いデータならバージョンを初期化
                util.WashSystemInfo(systemInfo, versionInfo);
            }

            var backupInfo = new BackupInfo(NaviFileType.Lmp, sourceModelName,
                naviVersion, specVersion, systemInfo, versionInfo, markerName,
                isCreatedFromControlHost);

            // すでにキャンセル状態
            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

            // ここまで50%
            this.ReportProgress(50);

            // マーキングデータファイルをデタッチして変換
            var markingFiles = SerializationUtil.GetInstance().DetachMarkingFiles(rootFile);

            // These collections are filled across the loop and both stages, and all of them end up
            // on the result.
            var lmFileInfoList = new LmFileInfoList();
            var packFileList = new PackageFileList();
            var packFileManager = new PackageFileManager(packFileList, lmFileInfoList);
            var filterResults = new MarkingDataFilterResults();
            // 今回無効として倒されるマーキングデータのエラーメッセージ
            List<string> markFileErrorMessages = new List<string>();
            // 今回マーキングデータから参照していて保存しておくべきリソースファイル
            var refResourceList = new CachedResourceInfo();
            // カウンターリスト
            var counterList = new CounterList();

            // ReSharper disable once PossibleMultipleEnumeration
            using (var progress = new DecimatedProgressContext(markingFiles.Count()))
            {
                var rootFileNo = rootFile.FileInfo.Fileno;  // FileInfoは常にnon-null

                // マーキングデータファイルを絞り込む
                // ReSharper disable once PossibleMultipleEnumeration
                foreach (var markingFile in markingFiles)
                {
                    var fileNoFromItem = markingFile.FileInfo.Fileno;   // FileInfoは常にnon-null
                    // PrepareRestoringMarkFile filters the file, adds its count messages to
                    // markFileErrorMessages and reflects its size. The entry is then registered
                    // again under the same number.
                    if (LmFileSpec.IsInRangeMarkingFileNo(fileNoFromItem))
                    {
                        PrepareRestoringMarkFile(fileNoFromItem, markingFile, rootFile,
                            markFileErrorMessages, filterResults,
                            refResourceList, counterList, capacityChecker, funcLimChecker);

                        // フルパスに展開できているもの
                        packFileManager.RemoveMarkingFile(fileNoFromItem);

                        // フルパスに拡張する
                        packFileManager.AddMarkingFile(
                            fileNoFromItem, markingFile, workingDir, rootFileNo, false);
                    }

                    // Cancellation and progress are handled only when PerformStep signals that a
                    // report is due, not for every file. A cancel between reports is caught at the
                    // next report or at a later check.
                    if (progress.PerformStep())
                    {
                        // すでにキャンセル状態
                        if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;
                        // The loop's progress is mapped into the 50 to 95 band reserved for this
                        // stage.
                        var percentage = ProgressValueHelper.CalcPercentage(progress.GetProgress(), 50, 95);
                        this.ReportProgress(percentage);
                    }
                }
            }

            // ReSharper disable once PossibleMultipleEnumeration
            if (markingFiles.Count() == 0)
            {
                // With no marking files the loop never reports, so the end of the band is reported
                // directly.
                this.ReportProgress(95);
            }

            // Count validation runs once all files are processed, so counterList holds every user
            // counter and all per-file messages are merged into one E2020.
            ThrowIfInvalidDataCount(rootFile, counterList, markFileErrorMessages);

            // すでにキャンセル状態
            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

            #endregion Stage1: ファイルの読み取りから取捨選択まで

            #region Stage2: 絞り込みまたはアップグレード

            // レガシーとの整合性チェック
            util.RemoveUnsupportedFontFiles(rootFile, naviVersion);

            // Resources are handled on the legacy path, and their root-file filter results join
            // the marking-file results.
            filterResults.Append(
                PrepareRestoringResourceFiles(rootFile, funcLimChecker, workingDir, packFileManager, true));

            packFileManager.AddCommonFile(rootFile, workingDir);

            // #237776
            // ロード時は、共通ファイルの絞込み「後」にマーキングファイルを処理するため、
            // 共有ファイルのサイズがサポート対象でもチェックが正しく行われない
            // そのためここでサイズの反映を行う
            capacityChecker.ReflectCommonFileSizeChange(rootFile);

            // #233693の修正に伴い、ロード時にはリソースファイルサイズもロード後に反映する必要がある
            capacityChecker.ReflectResourceFileSizeChanges(rootFile?.ResourceFilesInternal?.Values);

            // #249879
            // ここで一度ルートファイルの容量を増やして再度チェックして調整する
            // そのためここでサイズの反映を行う
            capacityChecker.ReflectRootFileSizeChange();

            // Environment settings are filtered last, with the same target function-limit checker.
            var filter = new MarkingDataFilter(funcLimChecker);
            filterResults.Append(filter.FilterEnvironment(environment));

            // The authentication file's size is added to the capacity checker. The base
            // ReadRestoreData calls HasCapacity after this method returns, so every size must
            // already be reflected by then.
            AuthFileManager.AddAuthFileSize(environment.AuthFile, funcLimChecker, capacityChecker);

            #endregion Stage2: 絞り込みまたはアップグレード

            if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;
            this.ReportProgress(100);

            // The restore result carries no ALTP entity and no logging data, unlike the archive
            // result.
            var data = new ArchivedFileReadData();
            data.SetBackupInfo(backupInfo);
            data.SetPackageFileList(packFileList);
            data.SetLmFileInfoList(lmFileInfoList);
            data.SetRootFile(rootFile);
            data.SetFilterResults(filterResults);
            data.SetReferenceResourceList(refResourceList);
            data.SetCounterList(counterList);
            data.SetEnvironmentSetting(environment);

            return data;
        }

        // バックアップファイル(アーカイブ)からエクスポートするにあたりのデータを取得
        protected override ArchivedFileExportingData InternalReadExportingData(
            string path, string workingDir, ArchivedFileExportingDataReadType readType)
        {
            // Export reads are not supported for this format; the base ReadExportingData does not
            // catch this exception.
            throw new NotSupportedException("対応していないファイルです。: " + path);
        }

        #endregion ArchivedBackupFileReader 実装

        #endregion メソッド
    }
}
