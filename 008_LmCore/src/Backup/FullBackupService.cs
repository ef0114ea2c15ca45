/*
 * Builds a full backup archive from the registered numbered files, environment settings, logs and
 * reference resource data. Each item is first written into a temporary working directory and
 * recorded in an ArchivedFileWriteData, then an archive writer chosen by the destination file's
 * type writes everything to the destination path. Execute runs the steps in a fixed order (files,
 * environment settings, logs, reference resources, write) and deletes the working directory in a
 * finally block whatever the outcome. ExecuteAsync runs Execute on a WrappedBackgroundWorker
 * through DoExecute, which either hands a non-null result to the worker or cleans it up. Progress
 * goes through the _progressReporter field, which Execute sets and the helpers and the writer
 * callback share, so concurrent calls on one instance share it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using LmCore.DataInvalidation;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using LmCore.LoggingData;

namespace LmCore.Backup
{
    /// <summary>
    ///     フルバックアップ機能を提供するクラスです。
    /// </summary>
    internal class FullBackupService : IFullBackupService, IAsyncFullBackupService
    {
        /// <summary>
        /// File numbers checked one at a time in GetRegisteredFileNumbers, next to the marking,
        /// resource and auth-settings ranges from LmFileSpec; the file under EnvironmentFileNo is
        /// not packaged as retrieved but converted to an auth file in BackupLmFiles.
        /// </summary>
        private const Int32 AccountInfoFileNo = 131067;
        private const Int32 SingleResourceGroupInfoFileNo = 131068;
        private const Int32 VariableTextGroupFileNo = 131069;
        private const Int32 EnvironmentFileNo = 131070;
        private const Int32 SingleResourceGroupInfo2FileNo = 131071;

        private readonly FileOperator _fileOperator;
        private readonly FileManager _fileManager;
        private readonly EnvironmentSettingManager _envManager;
        private readonly ILoggingDataProvider _loggingDataProvider;
        private readonly IFunctionLimitChecker _funcLimChecker;
        private readonly CachedResourceInfo _refResourceList;
        /// <summary>
        /// True only when the constructor received no resource list; BackupLmFiles then fills the
        /// new list from each marking file it backs up, while a list supplied by the caller is
        /// copied into the archive without being filled again.
        /// </summary>
        private readonly Boolean _needsInitRefResourceList;
        /// <summary>
        /// Replaced only when Execute receives a non-null reporter, so a call without one reports
        /// through whatever reporter an earlier call on this instance left here, or nowhere if none
        /// was ever set.
        /// </summary>
        private FullBackupProgressReporter _progressReporter;

        /// <summary>
        /// Any dependency except refResourceList may be null: BackupLmFiles returns false without
        /// the file operator or file manager, and the environment, Altp and logging steps are
        /// skipped when their managers are missing.
        /// </summary>
        internal FullBackupService(
            FileOperator fileOperator,
            FileManager fileManager,
            EnvironmentSettingManager envManager,
            ILoggingDataProvider loggingDataProvider,
            IFunctionLimitChecker funcLimChecker,
            CachedResourceInfo refResourceList)
        {
            _fileOperator = fileOperator;
            _fileManager = fileManager;
            _envManager = envManager;
            _loggingDataProvider = loggingDataProvider;
            _funcLimChecker = funcLimChecker;
            _refResourceList = refResourceList ?? new CachedResourceInfo();
            _needsInitRefResourceList = (refResourceList == null);
        }

        /// <summary>
        ///     フルバックアップを非同期に実行します。
        /// </summary>
        /// 
        /// <param name="parameter">バックアップパラメータです。</param>
        /// 
        /// <returns>
        ///     バックアップ要求を表すWrappedBackgroundWorkerインスタンスです。<br />
        ///     <paramref name="parameter" /> がnullの場合や、パスが指定されていない場合、
        ///     または引数が不正な場合、nullを返します。
        /// </returns>
        public WrappedBackgroundWorker ExecuteAsync(
            FullBackupParameter parameter)
        {
            if (parameter == null) { return null; }

            String destFilePath = parameter.DestFilePath;
            var pc = parameter.GetProgressChangedAction();
            var cc = parameter.GetCompletedAction();
            // Returns null without starting a worker unless a destination path and both callbacks
            // exist; the remaining checks on the parameter happen later in Execute through
            // IsExecutable.
            if (String.IsNullOrEmpty(destFilePath) || pc == null || cc == null) { return null; }

            var bw = new WrappedBackgroundWorker();
            var bwArgument = new FullBackupArgument(parameter);
            // The caller gets the worker back at once; DoExecute runs on it with the wrapped
            // parameter and leaves the backup result in the worker context's Result.
            bw.RunAsync(bwArgument, this.DoExecute, pc, cc, true);

            return bw;
        }

        /// <summary>
        ///     フルバックアップを実行します。
        /// </summary>
        /// 
        /// <param name="parameter">バックアップパラメータです。</param>
        /// <param name="cancelToken">処理がユーザーキャンセルされたかを返します。</param>
        /// <param name="progressReporter">バックアップ進捗報告処理を行います。</param>
        /// 
        /// <returns>
        ///     バックアップが成功した場合はバックアップ結果、失敗した場合はnullを返します。
        /// </returns>
        public FullBackupResult Execute(
            FullBackupParameter parameter,
            CancellationTokenProxy cancelToken,
            BackupProgressReporter progressReporter)
        {
            ThrowIf.Null(parameter, nameof(parameter));
            ThrowIf.Null(cancelToken, nameof(cancelToken));

            // An unusable parameter yields null rather than an exception; only a null parameter or
            // null token throws.
            if (parameter.IsExecutable() == false) { return null; }

            String destFilePath = parameter.DestFilePath;
            String comment = parameter.Comment;

            // The archive format, and with it the writer and the write data layout, follows from
            // the destination path; a type for which the factory gives no writer ends the call
            // with null at the next check.
            NaviFileType fileType = PackagingUtil.GetInstance().ConvertToFileType(destFilePath);
            ArchivedBackupFileWriter writer = ArchivedBackupFileWriterFactory.GetInstance().Create(fileType);

            if (writer == null) { return null; }

            // 保存動作中に進捗報告できるように初期化しておく
            if (progressReporter != null)
            {
                _progressReporter = new FullBackupProgressReporter(progressReporter, destFilePath);
            }

            String currentMachineModelName = ISharedEditingContextProviderExtensionMethods
                .GetCurrentMachineModelName(ServiceLocator.Instance.GetService<ISharedEditingContextProvider>());

            ArchivedFileWriteData writeData = ArchivedFileWriteDataFactory.GetInstance()
                .Create(fileType, currentMachineModelName);
            // The backup info is stamped with the comment, the local creation time and the
            // control-host flag before any content is gathered; BackupEnvSetting later adds the
            // system info and marker name.
            BackupInfo backupInfo = writeData.GetBackupInfo();
            backupInfo.SetComment(comment);
            backupInfo.SetCreationTime(DateTime.Now);
            backupInfo.SetIsCreatedFromControlHost(true);

            IList<EnvironmentSettingFailedMessage> envSettingCautions = null;

            // The path is obtained before the try so the finally block always has a directory to
            // delete; every intermediate file the helpers produce is placed under it.
            String workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Backup);
            try
            {
                // Cancellation is checked only here, after the logs, inside BackupLmFiles and
                // through the writer context; the environment setting and logging steps run
                // without a check.
                if (cancelToken.IsCancel()) { return null; }

                if (BackupLmFiles(writeData, workingDir, cancelToken) == false) { return null; }

                // Failed Anybus reads are collected here as cautions and returned in the result
                // instead of aborting the backup.
                envSettingCautions = BackupEnvSetting(writeData, workingDir);

                BackupLoggingData(writeData, workingDir);

                if (cancelToken.IsCancel()) { return null; }

                // Copied after BackupLmFiles because that step may have filled the list from the
                // marking files.
                _refResourceList?.CopyTo(writeData.GetReferenceResourceList());

                // BackupLmFiles reported converting values from 0 up to 18; this fixed 20 closes
                // the converting phase before the writer's saving progress begins.
                _progressReporter?.ReportConvertingStatus(20);

                // Both contexts wrap only the Write call, so the writer can poll the token and
                // report progress while writing; they are disposed before the working directory is
                // deleted, even if Write throws.
                using (new CancellableInsideAsyncOperationContext(
                    writer,
                    () => { return cancelToken.IsCancel(); }))
                using (new ReportableInsideAsyncOperationContext(
                    writer,
                    e => {
                        ReportWriteFileProgress(e); }))
                {
                    writer.Write(destFilePath, writeData, workingDir);
                }
            }
            finally
            {
                // Runs on success, on every early null return and on exceptions such as the fatal
                // error from GetExtraEnvSetting.
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }

            // The caution list is null when there is no environment setting manager and otherwise
            // a list that may be empty.
            return new FullBackupResult(destFilePath, envSettingCautions);
        }

        /// <summary>
        /// Worker body that runs Execute with a cancellation token and progress reporter bound to
        /// the worker context and stores the result as the context's Result.
        /// </summary>
        private void DoExecute(BwDoWorkEventContext bwContext)
        {
            // A null context is replaced by Empty so the code below needs no null checks on it.
            bwContext = bwContext ?? BwDoWorkEventContext.Empty;

            var argument = bwContext.Argument as FullBackupArgument;
            if (argument == null) { return; }

            FullBackupParameter parameter = argument.Parameter;
            if (parameter == null) { return; }

            FullBackupResult result = null;
            // Marks ownership of the result: once it is stored in bwContext.Result the worker side
            // owns it; otherwise the finally block calls Cleanup and clears Result, covering a
            // cancel noticed after Execute returned, a null result and an exception thrown by
            // Execute.
            Boolean handedOver = false;
            try
            {
                result = this.Execute(
                    parameter,
                    new CancellationTokenProxy(bwContext),
                    new BackupProgressReporter(bwContext));

                // A cancel that arrives after Execute finished still discards the result, because
                // handedOver stays false.
                if (bwContext.IsCancel()) { return; }

                if (result != null)
                {
                    bwContext.Result = result;
                    handedOver = true;
                }
            }
            finally
            {
                if (handedOver == false)
                {
                    result?.Cleanup();
                    bwContext.Result = null;
                }
            }
        }

        /// <summary>
        /// Retrieves each registered numbered file and its info into the working directory and
        /// records them in the write data, gathers counter values and, when this instance owns the
        /// reference list, the resources used by marking files; then adds the Altp file if there is
        /// one and lets PackagingUtil check the resource file names. Returns false when a
        /// dependency is missing or the user cancels.
        /// </summary>
        private Boolean BackupLmFiles(
            ArchivedFileWriteData writeData,
            String workingDir,
            CancellationTokenProxy cancelToken)
        {
            if (writeData == null || _fileOperator == null || _fileManager == null) { return false; }
            _progressReporter?.ReportConvertingStatus(0);

            // The table is refreshed before GetRegisteredFileNumbers reads it through IsFree.
            _fileOperator.RefreshTable();
            IEnumerable<Int32> registeredNos = GetRegisteredFileNumbers(_fileOperator, _funcLimChecker);
            PackageFileList packageFileList = writeData.GetPackageFileList();
            LmFileInfoList lmFileInfoList = writeData.GetLmFileInfoList();
            CounterList counterList = writeData.GetCounterList();
            Boolean hasSetCmnCnt = false;
            PackagingUtil funcUtil = PackagingUtil.GetInstance();

            // One progress step per registered file number, counted from the sorted list built
            // above.
            using (DecimatedProgressContext progressCtx = new DecimatedProgressContext(registeredNos.Count()))
            {
                PackageFileNameFormatter fmtr = PackageFileNameFormatter.GetInstance();
                MarkingDataFilter filter = new MarkingDataFilter(_funcLimChecker);

                foreach (Int32 fileNo in registeredNos)
                {
                    String writeTarget = Path.Combine(workingDir, fmtr.FormatLmFileInfoFileName(fileNo));
                    // A null info skips the number entirely except for its progress step.
                    LmFileInfo info = _fileManager.RetrieveFileInfo(writeTarget, fileNo);

                    if (info != null)
                    {
                        String writeTarget2 = Path.Combine(workingDir, fmtr.FormatLmFileName(fileNo));
                        // The paths are recorded only when the file itself was retrieved; a failed
                        // retrieval records nothing but still reaches the counter step for marking
                        // files.
                        if (_fileManager.RetrieveFile(writeTarget2, info))
                        {
                            if (EnvironmentFileNo != fileNo)
                            {
                                lmFileInfoList.AddOrUpdate(info);
                                packageFileList.AddOrUpdate(writeTarget);
                                packageFileList.AddOrUpdate(writeTarget2);
                            }
                            else
                            {
                                // The file under EnvironmentFileNo is read back as access
                                // authorities and packaged as an auth file through
                                // PackageFileManager instead of its raw info and file; a null
                                // conversion packages nothing for that number.
                                AccessAuthorities authObj = SerializationUtil.GetInstance()
                                    .DeserializeAccessAuthorities(writeTarget2);
                                AuthFile authFile = AuthFileConverter.GetInstance().Convert(authObj);

                                if (authFile != null)
                                {
                                    PackageFileManager fileMgr = new PackageFileManager(packageFileList,
                                        lmFileInfoList);
                                    fileMgr.AddAuthFile(authFile, workingDir);
                                }
                            }
                        }

                        // The first marking file that yields non-null counter values also supplies
                        // the common counters, and each marking file with values gets its own
                        // entry; with two such files, the common set comes from the first and both
                        // get entries.
                        if (info.FileType == LmFileType.MarkingFile)
                        {
                            IDictionary<Int32, Int32?> cmnCntValues = _fileManager.GetEnabledCounterCurrentValues(fileNo);

                            if (cmnCntValues != null)
                            {
                                if (hasSetCmnCnt == false)
                                {
                                    hasSetCmnCnt = true;
                                    counterList.AddOrUpdateCommon(cmnCntValues);
                                }

                                counterList.AddOrUpdate(fileNo, cmnCntValues);
                            }

                            // File.Exists skips files that RetrieveFile did not produce, so only
                            // marking files actually on disk feed the reference list.
                            if (_needsInitRefResourceList && String.IsNullOrEmpty(writeTarget2) == false && File.Exists(writeTarget2))
                            {
                                MarkingFile mkgFile = LmFileConverter.ConvertToMarkingFile(info, writeTarget2);
                                if (mkgFile != null)
                                {
                                    // The marking file is filtered before its resources are
                                    // recorded in the reference list.
                                    filter.FilterMarkingFile(mkgFile, true);
                                    _refResourceList?.Set(mkgFile);
                                }
                            }
                        }
                    }

                    // PerformStep returning true gates both the cancel check and the progress
                    // report, so inside the loop cancellation is noticed only at those steps.
                    if (progressCtx.PerformStep())
                    {
                        if (cancelToken.IsCancel()) { return false; }

                        Int32 backupProgress = ProgressValueHelper.CalcPercentage(progressCtx.GetProgress(), 0, 80);
                        // The loop's value is computed with bounds 0 and 80, then with 0 and 16,
                        // matching the 16 reported in one go when no file is registered.
                        Int32 converterProgress = ProgressValueHelper.CalcPercentage(backupProgress, 0, 16);
                        _progressReporter?.ReportConvertingStatus(converterProgress);
                    }
                }
            }

            // 登録済みのファイル数が0の場合は、ファイルバックアップ分の進捗をまとめて報告する
            if (registeredNos.Count() == 0)
            {
                _progressReporter?.ReportConvertingStatus(16);
            }

            // バックアップ対象がない場合も、共通カウンタだけは登録しておく
            if (hasSetCmnCnt == false)
            {
                // File number 0 is used here because no marking file supplied counter values.
                IDictionary<Int32, Int32?> cmnCntValues = _fileManager.GetEnabledCounterCurrentValues(0);
                if (cmnCntValues != null)
                {
                    counterList.AddOrUpdateCommon(cmnCntValues);
                }
            }

            // Last cancellation point before the Altp step, after which converting progress is
            // reported as 18.
            if (cancelToken.IsCancel()) { return false; }
            _progressReporter?.ReportConvertingStatus(18);

            LmAltpInfo altpInfo = null;

            if (_envManager != null)
            {
                #region Altpファイルの関連データのバックアップ
                // The null-conditional chain can pass a null version to GetAltpFileItems, which
                // forwards it to ComponentVersion.Parse.
                String mainVersion = _envManager.UserEnvironment?.SystemInfoSetting?.MainVersion;
                var items = GetAltpFileItems(_envManager, _funcLimChecker, workingDir, mainVersion);

                LmAltpInfo info = items.Item1;
                String writeTarget = items.Item2;

                if (info != null)
                {
                    altpInfo = info;
                    // Only the Altp file path goes into the package list; its info is not added to
                    // the file info list but is passed alongside it to the resource name check
                    // below.
                    packageFileList.AddOrUpdate(writeTarget);
                }
                #endregion
            }
            funcUtil.ThrowIfInvalidResourceFileNames(lmFileInfoList, altpInfo);

            return true;
        }

        /// <summary>
        /// Returns the registered file numbers to back up, sorted ascending: the marking and
        /// resource ranges, the fixed group files, and either the auth files or the
        /// EnvironmentFileNo file.
        /// </summary>
        private static IEnumerable<Int32> GetRegisteredFileNumbers(FileOperator fileOperator, IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(fileOperator, nameof(fileOperator));

            List<Int32> nos = new List<Int32>();

            // 複数ファイルを登録済みかで判定して追加する
            void addIfRegistered1(Int32 first, Int32 last)
            {
                // Both bounds are inclusive.
                for (Int32 no = first; no <= last; no++)
                {
                    if (fileOperator.IsFree(no) == false)
                    {
                        nos.Add(no);
                    }
                }
            }

            // 指定のファイルが登録済みかで判定して追加する
            void addIfRegistered2(Int32 fno)
            {
                if (fileOperator.IsFree(fno) == false)
                {
                    nos.Add(fno);
                }
            }

            // マーキング情報、リソース関連ファイルは固定でバックアップする
            addIfRegistered1(LmFileSpec.FirstMarkingFileNo, LmFileSpec.LastMarkingFileNo);
            addIfRegistered1(LmFileSpec.FirstResourceFileNo, LmFileSpec.LastResourceFileNo);
            addIfRegistered2(SingleResourceGroupInfoFileNo);
            addIfRegistered2(VariableTextGroupFileNo);
            addIfRegistered2(SingleResourceGroupInfo2FileNo);

            // アクセス権限管理機能の設定ファイルは搭載時のみバックアップする。
            // また、アクセス権限管理機能が搭載で、
            // 且つ、アカウント情報ファイルを登録済みであればバックアップする
            Boolean doBackupFileList = true;
            
            if (AuthFileManager.IsAuthFileSupported(funcLimChecker))
            {
                Int32 prevCount = nos.Count;
                addIfRegistered1(LmFileSpec.FirstAuthSettingsFileNo, LmFileSpec.LastAuthSettingsFileNo);
                addIfRegistered2(AccountInfoFileNo);
                // EnvironmentFileNo is added only when no auth-settings or account file was found;
                // for example, with auth supported and the account file registered, the count
                // grows, doBackupFileList becomes false and EnvironmentFileNo is left out. Without
                // auth support it is always checked.
                doBackupFileList = (nos.Count == prevCount);
            }

            if (doBackupFileList)
            {
                addIfRegistered2(EnvironmentFileNo);
            }

            // Sorting makes files be processed and progress-stepped in number order regardless of
            // which range added them.
            nos.Sort((a, b) => { return (a.CompareTo(b)); });
            return (nos);
        }

        /// <summary>
        /// Returns the Altp file info together with the path it was written to under workingDir, or
        /// (null, null) when the version comparison rules it out, no info exists or the file could
        /// not be retrieved.
        /// </summary>
        private static (LmAltpInfo, String) GetAltpFileItems(
            EnvironmentSettingManager envManager,
            IFunctionLimitChecker funcLimChecker,
            String workingDir,
            String versionText)
        {
            ThrowIf.Null(envManager, nameof(envManager));

            var ver = ComponentVersion.Parse(versionText);
            var toCompare = new ComponentVersion(1, 1, 0);
            // Only the Old and Equal results of comparing against 1.1.0 lead to a retrieval; New
            // or any other result falls through to the default.
            var compareResult = ComponentVersionComparer.Compare(ver, toCompare);
            switch (compareResult)
            {
                case VersionCompareResult.Old:
                case VersionCompareResult.Equal:
                    LmAltpInfo info = envManager.RetrieveAltpFileInfo(funcLimChecker);
                    if (info == null) { break; }

                    PackageFileNameFormatter fmtr = PackageFileNameFormatter.GetInstance();
                    String writeTarget = Path.Combine(workingDir, fmtr.FormatAltpFileName());

                    if (envManager.RetrieveAltpFile(writeTarget, info, funcLimChecker) == false) { break; }

                    return (info, writeTarget);

                case VersionCompareResult.New:
                default:
                    break;
            }

            // The default tuple is (null, null), which BackupLmFiles treats as having no Altp
            // file.
            return (default((LmAltpInfo, String)));
        }

        /// <summary>
        /// Packages the system config pages and the extra environment settings and copies system
        /// info and marker name into the backup info; returns the messages from failed Anybus
        /// reads, or null when there is no environment manager.
        /// </summary>
        private IList<EnvironmentSettingFailedMessage> BackupEnvSetting(ArchivedFileWriteData writeData, String workingDir)
        {
            ThrowIf.Null(writeData, nameof(writeData));

            if (_envManager == null) { return null; }

            PackageFileList packageFileList = writeData.GetPackageFileList();
            LmFileInfoList lmFileInfoList = writeData.GetLmFileInfoList();
            BackupInfo backupInfo = writeData.GetBackupInfo();

            SystemConfig systemConfig = GetSystemConfig(_envManager);

            List<EnvironmentSettingFailedMessage> errors = new List<EnvironmentSettingFailedMessage>();
            EnvSetting envSetting = GetExtraEnvSetting(_envManager, errors, _funcLimChecker);

            PackageFileManager packageFileManager = new PackageFileManager(packageFileList, lmFileInfoList);
            packageFileManager.AddSystemConfig(systemConfig, workingDir);
            packageFileManager.AddExtraEnvSetting(envSetting, workingDir);
            backupInfo.SetSystemInfo(systemConfig);
            backupInfo.SetMarkerName(systemConfig);

            return errors;
        }

        private static SystemConfig GetSystemConfig(EnvironmentSettingManager envManager)
        {
            ThrowIf.Null(envManager, nameof(envManager));

            // Null when the pages cannot be read or the page array is null or empty; otherwise the
            // pages are wrapped unchanged.
            if (envManager.GetConfigPages(out uint[] pages) == false
                    || pages == null || pages.Length == 0)
            {
                return null;
            }

            return new SystemConfig(pages);
        }

        /// <summary>
        /// Returns null when no communication version is available; each Anybus setting is read
        /// only when its function limit key is supported, with failures appended to errorContents
        /// rather than thrown.
        /// </summary>
        private static EnvSetting GetExtraEnvSetting(
            EnvironmentSettingManager envManager,
            IList<EnvironmentSettingFailedMessage> errorContents,
            IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(envManager, nameof(envManager));

            System.UInt32? commVersion = envManager.GetCommVersion();
            if (commVersion == null) { return null; }

            var mtrxLeftAnybus = (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_PROFINET)) ?
                envManager.GetMtrxAnybus(SettingType.ProfinetSetting, errorContents) : null;

            var mtrxRightAnybus = (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_ETHERNETIP)) ?
                envManager.GetMtrxAnybus(SettingType.EtherNetIpSetting, errorContents) : null;

            Byte[] bufIntegrityCheck = null;
            // When FLK_OSCILLATOR_INFO is supported, the blob is required. A failed read throws an
            // unrecoverable error and aborts the whole backup.
            if (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_OSCILLATOR_INFO) &&
                    envManager.GetOscillatorInfoBlob(out bufIntegrityCheck) == false)
            {
                throw new LmCore.Exceptions.LaserMarkerException(
                    "E1100",
                    LmCore.Exceptions.LaserMarkerException.ErrorType.Fatal);
            }

            return new EnvSetting(
                commVersion.Value,
                mtrxLeftAnybus,
                mtrxRightAnybus,
                bufIntegrityCheck);
        }

        /// <summary>
        /// Skipped entirely without a logging provider; all ten logs are read first and then added
        /// to the package, and the power measure log contributes only Item1 of its tuple.
        /// </summary>
        private void BackupLoggingData(ArchivedFileWriteData writeData, String workingDir)
        {
            ThrowIf.Null(writeData, nameof(writeData));

            ILoggingDataProvider loggingDataProvider = _loggingDataProvider;
            if (loggingDataProvider == null) { return; }

            PackageFileList packageFileList = writeData.GetPackageFileList();
            LmFileInfoList lmFileInfoList = writeData.GetLmFileInfoList();
            PackageFileManager packageFileManager = new PackageFileManager(packageFileList, lmFileInfoList);

            var maintenanceLog = loggingDataProvider.GetMaintenanceLog();
            var commandLog = loggingDataProvider.GetCommunicationLog();
            var errorLog = loggingDataProvider.GetErrorLog();
            var laserErrorLog = loggingDataProvider.GetLaserErrorLog();
            var monitoringLog = loggingDataProvider.GetMonitoringLog();
            var shutterLog = loggingDataProvider.GetShutterLog();
            var powMeasLog = loggingDataProvider.GetLaserPowerMeasureLog().Item1;
            var powCorrLog = loggingDataProvider.GetLaserPowerCorrectionLog();
            var unitCombinationLog = loggingDataProvider.GetUnitCombinationLog();
            var noticeLog = loggingDataProvider.GetNoticeLog();

            packageFileManager.AddMaintenanceLog(maintenanceLog, workingDir);
            packageFileManager.AddCommandLog(commandLog, workingDir);
            packageFileManager.AddErrorLog(errorLog, workingDir);
            packageFileManager.AddLaserErrorLog(laserErrorLog, workingDir);
            packageFileManager.AddMonitoringLog(monitoringLog, workingDir);
            packageFileManager.AddShutterLog(shutterLog, workingDir);
            packageFileManager.AddPowMeasLog(powMeasLog, workingDir);
            packageFileManager.AddPowCorrLog(powCorrLog, workingDir);
            packageFileManager.AddUnitCombinationLog(unitCombinationLog, workingDir);
            packageFileManager.AddNoticeLog(noticeLog, workingDir);
        }

        /// <summary>
        /// Called from the writer's progress context during Write; the writer's percentage is
        /// computed with bounds 20 and 100 and reported as saving status rather than converting
        /// status.
        /// </summary>
        private void ReportWriteFileProgress(ProgressChangedEventArgs e)
        {
            var progressPercentage = e.ProgressPercentage;
            var currentProgress = ProgressValueHelper.CalcPercentage(
                progressPercentage, 20, 100); // ファイルバックアップで先に 20% 進捗しているため

            _progressReporter?.ReportSavingStatus(currentProgress);
        }

        /// <summary>
        /// Carries the parameter through the worker so DoExecute can recover it by casting the
        /// context's Argument.
        /// </summary>
        private class FullBackupArgument : BwArgumentBase
        {
            public FullBackupArgument(FullBackupParameter parameter)
            {
                this.Parameter = parameter;
            }

            public FullBackupParameter Parameter { get; private set; }
        }

        /// <summary>
        /// Sends converting and saving reports with a shared shortened file name; every report is
        /// dropped when the wrapped reporter is null.
        /// </summary>
        private class FullBackupProgressReporter
        {
            private readonly BackupProgressReporter _reporter;
            private readonly string _convertingStatusName;
            private readonly string _savingStatusName;
            private readonly string _reportingFileName;

            public FullBackupProgressReporter(BackupProgressReporter reporter, String exportPath)
            {
                _reporter = reporter;
                // The file name of the export path is shortened through StringHelper.Truncate with
                // a limit of 20 and an ellipsis marker.
                _reportingFileName = StringHelper.Truncate(PathHelper.GetFileName(exportPath), 20, "...");
                // Only the converting label has a tab appended; the saving label is used as it is.
                _convertingStatusName = LmData.Properties.Resources.RES_ProgressMessage + "\t";
                _savingStatusName = LmData.Properties.Resources.SavingSettings;
            }

            public void ReportConvertingStatus(int newProgressValue)
            {
                _reporter?.Report(newProgressValue, _convertingStatusName, _reportingFileName);
            }

            public void ReportSavingStatus(int newProgressValue)
            {
                _reporter?.Report(newProgressValue, _savingStatusName, _reportingFileName);
            }
        }
    }
}
