/*
 * Restores a full backup in two phases: it first reads a backup archive, either just its snippet
 * data or its full contents into a working directory, and then applies that data to the
 * environment settings, the communication directory and the file manager. Each phase has a
 * synchronous method that takes a cancellation proxy and an optional progress reporter. Each also
 * has an Async variant that runs a Do* method on a WrappedBackgroundWorker. The Do* methods throw
 * away the partial result when the call returns null or the worker was cancelled; the read phases
 * also delete the working directory. The Report* helpers rescale nested progress into the shared
 * _progressReporter field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using LmConv.RootFile;

namespace LmCore.Backup
{
    // 2020/03/27 LMB-2136 フル復元処理のサービスクラスを作成。
    internal class FullRestoreService : IFullRestoreService, IAsyncFullRestoreService
    {
        /// <summary>
        /// Target of the restored marking files. It builds the WorkgroupSynchronizer and resets and
        /// sets counter enables. When it is null, the marking-file and counter steps of Execute are
        /// skipped.
        /// </summary>
        private readonly FileManager _fileManager;
        /// <summary>
        /// When this is null, environment settings are not restored and the restored-setting
        /// callback is not invoked. WriteFilesToComm also returns null, so no files are written or
        /// synchronized.
        /// </summary>
        private readonly EnvironmentSettingManager _envManager;
        private readonly INaviCommands _commands;
        private readonly MarkingOperationManager _opeManager;
        /// <summary>
        /// Directory that WriteFilesToComm deletes, recreates and fills with the restored files.
        /// The synchronizer then enters this directory for a local-to-remote sync.
        /// </summary>
        private readonly string _commDir;
        /// <summary>
        /// Invoked after the environment step with the manager's current UserEnvironment, even when
        /// the backup held no environment setting.
        /// </summary>
        private readonly Action<EnvironmentSetting> _onEnvSettingRestored;
        /// <summary>
        /// Receives a fresh CachedResourceInfo copied from the backup's reference resource list, or
        /// an empty one.
        /// </summary>
        private readonly Action<CachedResourceInfo> _onRefResourceListResolved;

        /// <summary>
        /// ReadFullData and Execute replace this only when they are given a reporter. Every Report*
        /// helper calls it null-conditionally, so while it is null, progress is silently dropped.
        /// </summary>
        private FullRestoreProgressReporter _progressReporter;

        internal FullRestoreService(FileManager fileManager, EnvironmentSettingManager envManager, INaviCommands commands,
                                    MarkingOperationManager opeManager, string commDir, Action<EnvironmentSetting> onEnvSettingRestored,
                                    Action<CachedResourceInfo> onRefResourceListResolved)
        {
            _fileManager = fileManager;
            _envManager = envManager;
            _commands = commands;
            _opeManager = opeManager;
            _commDir = commDir;
            _onEnvSettingRestored = onEnvSettingRestored;
            _onRefResourceListResolved = onRefResourceListResolved;
        }

        /// <summary>
        /// Returns null without starting anything when the parameter, its source path, its target
        /// session id or either callback is missing. Otherwise the returned worker runs
        /// DoReadSnippetData in the background.
        /// </summary>
        public WrappedBackgroundWorker ReadSnippetDataAsync(PrepareRestorationParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(parameter.SrcFilePath) || String.IsNullOrEmpty(parameter.TargetSessionId))
            {
                return null;
            }

            var reportAction = parameter.GetProgressChangedAction();
            var doneAction = parameter.GetCompletedAction();
            if (reportAction == null || doneAction == null)
            {
                return null;
            }

            var worker = new WrappedBackgroundWorker();
            var argument = new PrepareRestorationArgument(parameter);
            worker.RunAsync(argument, this.DoReadSnippetData, reportAction, doneAction, true);
            return worker;
        }

        /// <summary>
        /// Uses the same checks as ReadSnippetDataAsync. The worker runs DoReadFullData, which also
        /// feeds extraction and validation progress to the worker.
        /// </summary>
        public WrappedBackgroundWorker ReadFullDataAsync(PrepareRestorationParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(parameter.SrcFilePath) || String.IsNullOrEmpty(parameter.TargetSessionId))
            {
                return null;
            }

            var reportAction = parameter.GetProgressChangedAction();
            var doneAction = parameter.GetCompletedAction();
            if (reportAction == null || doneAction == null)
            {
                return null;
            }

            var worker = new WrappedBackgroundWorker();
            var argument = new PrepareRestorationArgument(parameter);
            worker.RunAsync(argument, this.DoReadFullData, reportAction, doneAction, true);
            return worker;
        }

        /// <summary>
        /// Only the target session id is checked here, not the source path. The worker runs
        /// DoExecute with a FullRestoreArgument.
        /// </summary>
        public WrappedBackgroundWorker ExecuteAsync(FullRestoreParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(parameter.TargetSessionId))
            {
                return null;
            }

            var reportAction = parameter.GetProgressChangedAction();
            var doneAction = parameter.GetCompletedAction();
            if (reportAction == null || doneAction == null)
            {
                return null;
            }

            var worker = new WrappedBackgroundWorker();
            var argument = new FullRestoreArgument(parameter);
            worker.RunAsync(argument, this.DoExecute, reportAction, doneAction, false);
            return worker;
        }

        /// <summary>
        /// Reads only the snippet data, using a reader that the factory picks for the backup file
        /// name and the parameter's working directory. Returns null when the parameter is not
        /// executable or the reader yields nothing.
        /// </summary>
        public PrepareRestorationResult ReadSnippetData(PrepareRestorationParameter parameter, CancellationTokenProxy cancelToken)
        {
            ThrowIf.Null(parameter, nameof(parameter));
            ThrowIf.Null(cancelToken, nameof(cancelToken));

            // バックアップファイルパスが設定されていない場合は復元処理を実施できない。
            if (!parameter.IsExecutable(false))
            {
                return null;
            }

            var backupFileName = parameter.SrcFilePath;
            var workingDir = parameter.WorkingDir;
            var archivedFileReader = ArchivedBackupFileReaderFactory.GetInstance().Create(backupFileName);
            // Ties the reader to the token's IsCancel check while the read is in progress; the tie
            // is released when the using block ends.
            using (new CancellableInsideAsyncOperationContext(archivedFileReader, () => cancelToken.IsCancel()))
            {
                var archivedFileSnippetData = archivedFileReader.ReadSnippetData(backupFileName, workingDir);
                return archivedFileSnippetData != null ? new PrepareRestorationResult(parameter, archivedFileSnippetData) : null;
            }
        }

        /// <summary>
        /// Extracts the whole backup through the reader into the working directory, passing along
        /// the file manager and FuncLimChecker. Reader progress below 50 is reported as extracting,
        /// and from 50 up as validating.
        /// </summary>
        public PrepareRestorationResult ReadFullData(PrepareRestorationParameter parameter, CancellationTokenProxy cancelToken, BackupProgressReporter progressReporter)
        {
            ThrowIf.Null(parameter, nameof(parameter));
            ThrowIf.Null(cancelToken, nameof(cancelToken));

            // バックアップファイルパスが設定されていない場合は復元処理を実施できない。
            if (!parameter.IsExecutable(true))
            {
                return null;
            }

            var backupFileName = parameter.SrcFilePath;
            var workingDir = parameter.WorkingDir;
            var funcLimChecker = parameter.FuncLimChecker;

            if (progressReporter != null)
            {
                _progressReporter = new FullRestoreProgressReporter(progressReporter, backupFileName);
            }
            // The 0 report goes to the reporter that was just installed, before the archive reader
            // is even created.
            _progressReporter?.ReportExtractingStatus(0);

            var archivedFileReader = ArchivedBackupFileReaderFactory.GetInstance().Create(backupFileName);
            using (new CancellableInsideAsyncOperationContext(archivedFileReader, () => cancelToken.IsCancel()))
            using (new ReportableInsideAsyncOperationContext(archivedFileReader, (e) => this.ReportReadFullDataProgress(e.ProgressPercentage)))
            {
                var archivedFileReadData = archivedFileReader.ReadRestoreData(backupFileName, _fileManager, workingDir, funcLimChecker);
                return archivedFileReadData != null ? new PrepareRestorationResult(parameter, archivedFileReadData) : null;
            }
        }

        /// <summary>
        /// Applies data that ReadFullData read earlier and that now sits in parameter.RestoreData,
        /// in a fixed order. Converting progress goes 0, then 4, then values with bounds 4 and 45
        /// while marking files are written, 45, values with bounds 45 and 50 while counters are
        /// washed, and 50. Committing values with bounds 50 and 100 follow, and finally 100.
        /// Cancellation is not checked between the steps.
        /// </summary>
        public FullRestoreResult Execute(FullRestoreParameter parameter, CancellationTokenProxy cancelToken, BackupProgressReporter progressReporter)
        {
            ThrowIf.Null(parameter, nameof(parameter));
            ThrowIf.Null(cancelToken, nameof(cancelToken));

            // パラメータが復元処理の実行に適合しない場合は何もしない
            if (!parameter.IsExecutable())
            {
                return null;
            }

            var backupFileName = parameter.SrcFilePath;
            var restoreData = parameter.RestoreData;
            var options = parameter.Options;

            if (progressReporter != null)
            {
                _progressReporter = new FullRestoreProgressReporter(progressReporter, backupFileName);
            }
            _progressReporter?.ReportConvertingStatus(0);

            // ①環境設定ファイルの復元
            var failedMessages = this.RestoreEnvSetting(restoreData, options);

            // ②共通フライング設定ファイルの復元
            var rootFile = restoreData.GetRootFile();
            // Uses the root file from the backup. A missing root file or flying setting skips this
            // step, and the same null root file later makes PrepareLmFiles do nothing.
            this.RestoreFlyingSetting(rootFile);

            _progressReporter?.ReportConvertingStatus(4);

            // ③マーキングデータの復元
            WorkgroupSynchronizer synchronizer;
            SyncOperationStatistics statistics;
            // The synchronizer and statistics created here are held until the final step, so the
            // commit runs only after the counters and the resource list have been handled. Both
            // stay null when no files could be written, which turns RestoreLmFiles into a no-op.
            this.PrepareLmFiles(restoreData, rootFile, out synchronizer, out statistics);

            // ④カウンタ設定の復元
            _progressReporter?.ReportConvertingStatus(45);
            this.RestoreCounterEnables(restoreData.GetCounterList());

            // ⑤参照リソースファイル情報のキャッシュを復元
            _progressReporter?.ReportConvertingStatus(50);
            this.OnRefResourceListResolved(restoreData.GetReferenceResourceList());

            // ⑥復元結果確定
            this.RestoreLmFiles(synchronizer, statistics);
            // Reported even when RestoreLmFiles skipped the commit.
            _progressReporter?.ReportCommittedStatus();

            // failedMessages is null when there was no environment manager or the backup held no
            // environment setting.
            return new FullRestoreResult(parameter, failedMessages);
        }

        // 非同期処理でのスニペットデータ読み込み処理の実行主体。
        // LMB-2136 : スニペットデータ読み込みのコードを分離整理。
        // 以下では、復元対象ファイルが非同期実行の要件を満たしているかどうかは判定しない。
        private void DoReadSnippetData(BwDoWorkEventContext bwContext)
        {
            // A null context is replaced by the Empty instance, so the member accesses below need
            // no null checks.
            bwContext = bwContext ?? BwDoWorkEventContext.Empty;
            var bwArgument = bwContext.Argument as PrepareRestorationArgument;
            if (bwArgument == null)
            {
                return;
            }

            var parameter = bwArgument.Parameter;
            if (parameter == null)
            {
                return;
            }

            PrepareRestorationResult result = null;
            bool succeeded = false;
            // succeeded becomes true only when a non-null result was stored and the worker was not
            // cancelled. Every other exit, including an exception, runs the cleanup in finally.
            try
            {
                result = this.ReadSnippetData(parameter, new CancellationTokenProxy(bwContext));
                // Cancellation is checked only after the read returns. Returning here leaves
                // succeeded false, so a read that completed but was cancelled is still cleaned up.
                if (bwContext.IsCancel())
                {
                    return;
                }

                if (result != null)
                {
                    bwContext.Result = result;
                    succeeded = true;
                }
            }
            finally
            {
                if (!succeeded)
                {
                    // Removes whatever was extracted into the working directory, then releases the
                    // result and clears Result so the completion handler receives nothing.
                    WinFileSystemHelper.DeleteDirectory(parameter.WorkingDir);
                    result?.Cleanup();
                    bwContext.Result = null;
                }
            }
        }

        // 非同期処理での一時バックアップファイル展開処理の実行主体。
        // LMB-2136 : 一時バックアップファイル展開のコードを分離整理。
        // 以下では、復元対象ファイルが非同期実行の要件を満たしているかどうかは判定しない。
        private void DoReadFullData(BwDoWorkEventContext bwContext)
        {
            // Follows the same flow as DoReadSnippetData. The difference is that ReadFullData is
            // given a BackupProgressReporter built on the worker context.
            bwContext = bwContext ?? BwDoWorkEventContext.Empty;
            var bwArgument = bwContext.Argument as PrepareRestorationArgument;
            if (bwArgument == null)
            {
                return;
            }

            var parameter = bwArgument.Parameter;
            if (parameter == null)
            {
                return;
            }

            PrepareRestorationResult result = null;
            bool succeeded = false;
            try
            {
                result = this.ReadFullData(parameter, new CancellationTokenProxy(bwContext), new BackupProgressReporter(bwContext));
                if (bwContext.IsCancel())
                {
                    return;
                }

                if (result != null)
                {
                    bwContext.Result = result;
                    succeeded = true;
                }
            }
            finally
            {
                if (!succeeded)
                {
                    // Failure or cancellation discards the extracted files, so the caller has to
                    // read the backup again before it can call Execute.
                    WinFileSystemHelper.DeleteDirectory(parameter.WorkingDir);
                    result?.Cleanup();
                    bwContext.Result = null;
                }
            }
        }

        // 非同期処理でのフル復元処理の実行主体。
        // LMB-2136 : フル復元処理のコードを分離整理。
        private void DoExecute(BwDoWorkEventContext bwContext)
        {
            // Follows the same flow as the read workers. On failure, no working directory is
            // deleted; only the result's Cleanup runs.
            bwContext = bwContext ?? BwDoWorkEventContext.Empty;
            var bwArgument = bwContext.Argument as FullRestoreArgument;
            if (bwArgument == null)
            {
                return;
            }

            var parameter = bwArgument.Parameter;
            if (parameter == null)
            {
                return;
            }

            FullRestoreResult result = null;
            bool succeeded = false;
            try
            {
                result = this.Execute(parameter, new CancellationTokenProxy(bwContext), new BackupProgressReporter(bwContext));
                if (bwContext.IsCancel())
                {
                    return;
                }

                if (result != null)
                {
                    bwContext.Result = result;
                    succeeded = true;
                }
            }
            finally
            {
                if (!succeeded)
                {
                    result?.Cleanup();   // 正常に終了しなかった場合の一時ファイルの掃除
                    bwContext.Result = null;
                }
            }
        }

        /// <summary>
        /// Splits the reader's progress at 50 without rescaling it: a value of 30 is reported as
        /// extracting 30, and 70 as validating 70.
        /// </summary>
        private void ReportReadFullDataProgress(int progressPercentage)
        {
            if (50 > progressPercentage)
            {
                _progressReporter?.ReportExtractingStatus(progressPercentage);
                return;
            }

            _progressReporter?.ReportValidatingStatus(progressPercentage);
        }

        // LMB-2136 : 戻り値を追加
        private IList<EnvironmentSettingFailedMessage> RestoreEnvSetting(ArchivedFileReadData restoreData, FullRestoreOptions options)
        {
            // Without an environment manager, nothing is restored and the callback is not invoked.
            if (_envManager == null)
            {
                return null;
            }

            IList<EnvironmentSettingFailedMessage> failedMessages = null;
            var envSetting = restoreData.GetEnvironmentSetting();
            if (envSetting != null)
            {
                failedMessages = _envManager.RestoreEnvironmentSetting(envSetting, options);
            }

            // Read after the restore, so the callback gets the user environment as it stands once
            // the backup settings have been applied.
            var userEnv = _envManager.UserEnvironment;
            _onEnvSettingRestored?.Invoke(userEnv);
            return failedMessages;
        }

        private void RestoreFlyingSetting(RootFile rootFile)
        {
            // Either a null root file or a root file without a flying setting leaves the current
            // setting untouched.
            var commonFlyingSetting = rootFile?.FlyingSetting;
            if (commonFlyingSetting == null)
            {
                return;
            }

            var writer = new CommonFlyingSettingWriter(_commands, _opeManager);
            // The main version comes from the possibly just-restored user environment. It is null
            // when any link in that chain is missing.
            var version = _envManager?.UserEnvironment?.SystemInfoSetting?.MainVersion;
            writer.Write(commonFlyingSetting, version);
        }

        // OPT-I-258-1 : フル復元のパフォーマンス向上
        // 復元情報に含まれるファイルをカレントセッションに持ち込んだ後で、
        // 組版設定を第0章、画像（関連ファイル等を含む）を第1章以降にそれぞれ復元するよう処理の順番を変更。
        //   - プレビュー再表示はなるべく１回で済むように制御する
        //   - コントローラ側もカレントセッションの更新回数が少なくなるよう変更している
        // LMB-2136 : 以下の項目を追加変更
        //   - 以前の工程番号を保ったまま復元するような実装に置換
        //   - プログレス比率のズレ抑制はなし
        //   - 以下の項目はフル復元テスト用にクラス化
        //     *組版設定と画像情報を約9対10に分けて復元する工程
        //     *カウンタ設定項目
        //   - 以下の項目は同期処理に集約
        //     *環境設定の展開処理
        //     *共通フライング設定の展開、書込処理
        //     *マーキング設定の展開、書込処理
        //   - それ以外の工程は非同期を継続
        //     *カウンタ設定項目の展開、書込処理
        //     *OnRefResourceListResolved() の処理
        // LMB-2205 : 関数の目的を明確にするためリネーム FinishPreparingRestorationAsynchronously→RestoreLmFiles
        // LMB-2245 : ドローイングが重くなる不具合を修正
        private void PrepareLmFiles(ArchivedFileReadData restoreData, RootFile rootFile, out WorkgroupSynchronizer synchronizer, out SyncOperationStatistics statistics)
        {
            // Both outputs are cleared first, so every early return hands null to RestoreLmFiles.
            statistics = null;
            synchronizer = null;
            if (rootFile == null || _fileManager == null)
            {
                return;
            }

            // ③マーキングデータの復元（組版ファイルと画像ファイルを書き出す工程－約３割を占める）
            var currentRootFile = WriteFilesToComm(_envManager, restoreData, _commDir, (p) => this.ReportPrepareLmFilesProgress(p));
            if (currentRootFile == null)
            {
                return;
            }

            synchronizer = new WorkgroupSynchronizer(_fileManager);
            // Enters the freshly written communication directory for a local-to-remote sync.
            // StartSync returns the statistics that Commit consumes later.
            synchronizer.Enter(currentRootFile, _commDir, WorkgroupSynchronizer.SyncDirection.LocalToRemote);
            statistics = synchronizer.StartSync();

            // Null statistics leave nothing to mark, and RestoreLmFiles then skips the commit. A
            // null ConflictedItems list is treated as empty.
            if (statistics != null)
            {
                // キャッシュ上書き的な感じなので競合データは上書き
                // （上書き意図でないものは、フル復元用の処理でないようにするべき）
                foreach (var item in statistics.ConflictedItems ?? Enumerable.Empty<ConflictedItem>())
                {
                    item.Decision = ConflictedItem.DecisionType.Overwrite;
                }
            }
        }

        /// <summary>
        /// ワークグループ情報作成時と同じ方法でコミュニティを生成する。
        /// 事前にコミュニティに登録していた設定ファイル、
        /// 組み版ファイル、画像ファイルをすべて削除する。
        /// </summary>
        private static LmRootFile WriteFilesToComm(EnvironmentSettingManager envManager, ArchivedFileReadData restoreData, string targetDir, Action<int> reportAction)
        {
            // Without an environment manager, the target directory is not touched and null is
            // returned.
            if (envManager == null)
            {
                return null;
            }

            // 0フォルダを強制的に作成する。
            reportAction?.Invoke(0);
            // Deleting before creating leaves the target directory holding only what this method
            // copies into it.
            WinFileSystemHelper.DeleteDirectory(targetDir);
            WinFileSystemHelper.CreateDirectory(targetDir);

            // The backup's root file is read again here; its file number names the root file
            // written at the end.
            var rootFile = restoreData.GetRootFile();

            // New root file that lists only the files that are actually copied below.
            var currentRootFile = new LmRootFile();
            foreach (var resource in restoreData.GetResourceFiles())
            {
                // Resource files are copied first, after which progress jumps from 0 to 10.
                currentRootFile.CopyAndAddFile(resource, targetDir);
            }
            reportAction?.Invoke(10);

            // トータルファイル、マークファイルを保存する。
            var fileInfoList = restoreData.GetLmFileInfoList();
            var lmFileInfo = fileInfoList.FindAllSortedMarkFileInfo();
            var packageFileList = restoreData.GetPackageFileList();
            var nameFormatter = PackageFileNameFormatter.GetInstance();

            // The context is sized to the number of mark files and decides which loop steps
            // produce a report.
            using (var progreessContext = new DecimatedProgressContext(lmFileInfo.Count()))
            {
                foreach (var file in lmFileInfo)
                {
                    string markFilePath = packageFileList.FindLmFilePath(file);

                    // An entry whose package path is empty or whose file is missing is skipped and
                    // left out of the new root file, but it still advances the progress.
                    if (!String.IsNullOrEmpty(markFilePath) && File.Exists(markFilePath))
                    {
                        currentRootFile.Files.Add(file);

                        int fileNo = file.Fileno;
                        // Each copy is named by the formatter from the file number and overwrites
                        // any existing file of that name.
                        string destPath = Path.Combine(targetDir, nameFormatter.FormatLmFileName(fileNo));
                        WinFileSystemHelper.Copy(markFilePath, destPath, true);
                    }
                    if (reportAction != null && progreessContext.PerformStep())
                    {
                        // 進捗率の見積精度はざっくりでいい。
                        var newProgressValue = ProgressValueHelper.CalcPercentage(progreessContext.GetProgress(), 10, 90);
                        reportAction.Invoke(newProgressValue);
                    }
                }
            }
            // With no mark files, the loop never reports, so 90 is sent directly.
            if (!lmFileInfo.Any())
            {
                reportAction?.Invoke(90);
            }

            // The settings file is looked up separately by this fixed number and copied under the
            // same number. It is also stored as the new root file's Settings entry.
            int settingsFileNo = 131069;
            var settingsLmFileInfo = fileInfoList.FindByFileNo(settingsFileNo);
            if (settingsLmFileInfo != null)
            {
                var markFilePath = packageFileList.FindLmFilePath(settingsLmFileInfo);
                if (!String.IsNullOrEmpty(markFilePath) && File.Exists(markFilePath))
                {
                    currentRootFile.Settings = settingsLmFileInfo;
                    currentRootFile.Files.Add(settingsLmFileInfo);

                    string destPath2 = Path.Combine(targetDir, nameFormatter.FormatLmFileName(settingsFileNo));
                    WinFileSystemHelper.Copy(markFilePath, destPath2, true);
                }
            }
            // Sent whether or not a settings file was found.
            reportAction?.Invoke(90);

            // LMB-2135 : フル復元-textedit.dmp ファイルファイルにフォント情報が残ってしまうことによる復元失敗
            currentRootFile.ResetFonts(rootFile);

            // ルートファイルを保存。
            var rootFileNo = rootFile.FileInfo.Fileno;
            var destPath3 = Path.Combine(targetDir, nameFormatter.FormatLmFileName(rootFileNo));

            var writer = new RootFileWriter();
            writer.Write(currentRootFile, destPath3);
            reportAction?.Invoke(100);
            // The caller enters the synchronizer with this instance.
            return currentRootFile;
        }

        /// <summary>
        /// Takes WriteFilesToComm's 0–100 through bounds 2 and 90, then through bounds 4 and 45.
        /// The second pair matches the converting values that Execute reports just before and just
        /// after this step.
        /// </summary>
        private void ReportPrepareLmFilesProgress(int progressPercentage)
        {
            // 進捗の割合を変換する
            var rate1 = ProgressValueHelper.CalcPercentage(progressPercentage, 2, 90);
            var rate2 = ProgressValueHelper.CalcPercentage(rate1, 4, 45);
            _progressReporter?.ReportConvertingStatus(rate2);
        }

        /// <summary>
        /// Clears the file manager's counters, takes the enable list from the backup, and washes it
        /// while reporting progress. Only the washed list is set afterwards.
        /// </summary>
        private void RestoreCounterEnables(CounterList counterList)
        {
            if (_fileManager == null)
            {
                return;
            }

            _fileManager.ResetCounterList();
            var enables = counterList.GetEnableList(true);
            using (new ReportableInsideAsyncOperationContext(_fileManager, (e) => this.ReportWashCounterEnablesProgress(e.ProgressPercentage)))
            {
                _fileManager.WashCounterEnableListBeforeFileTransfer(enables);
            }
            _fileManager.SetCounterEnableList(false, enables);
        }

        /// <summary>
        /// Uses bounds 90 and 100, then 45 and 50. The second pair matches the converting values
        /// that Execute reports around the counter step.
        /// </summary>
        private void ReportWashCounterEnablesProgress(int progressPercentage)
        {
            var rate1 = ProgressValueHelper.CalcPercentage(progressPercentage, 90, 100);
            var rate2 = ProgressValueHelper.CalcPercentage(rate1, 45, 50);
            _progressReporter?.ReportConvertingStatus(rate2);
        }

        /// <summary>
        /// The callback always receives a new instance. It is filled from the backup list when
        /// there is one and left empty otherwise.
        /// </summary>
        private void OnRefResourceListResolved(CachedResourceInfo restoringList)
        {
            var resourceInfo = new CachedResourceInfo();
            restoringList?.CopyTo(resourceInfo);
            _onRefResourceListResolved?.Invoke(resourceInfo);
        }

        /// <summary>
        /// Does nothing unless PrepareLmFiles produced both objects. Otherwise it commits while
        /// relaying commit progress, and then leaves the synchronizer.
        /// </summary>
        private void RestoreLmFiles(WorkgroupSynchronizer synchronizer, SyncOperationStatistics statistics)
        {
            if (synchronizer == null || statistics == null)
            {
                return;
            }
            using (new ReportableInsideAsyncOperationContext(synchronizer, e => this.ReportCommitLmFilesProgress(e)))
            {
                synchronizer.Commit(statistics);
            }
            synchronizer.Leave();
        }

        /// <summary>
        /// The event's UserState text becomes the status string. The percentage is computed with
        /// bounds 50 and 100, following the 50 that Execute reported before this step.
        /// </summary>
        private void ReportCommitLmFilesProgress(ProgressChangedEventArgs e)
        {
            var rate = ProgressValueHelper.CalcPercentage(e.ProgressPercentage, 50, 100);
            _progressReporter?.ReportCommittingStatus(rate, e.UserState?.ToString());
        }

        /// <summary>
        /// Carries the parameter into the worker. The Do* methods cast Argument back to this type
        /// and stop if the cast fails.
        /// </summary>
        private class PrepareRestorationArgument : BwArgumentBase
        {
            public PrepareRestorationArgument(PrepareRestorationParameter parameter)
            {
                this.Parameter = parameter;
            }
            public PrepareRestorationParameter Parameter { get; private set; }
        }

        /// <summary>
        /// Worker argument for DoExecute, checked the same way by a cast.
        /// </summary>
        private class FullRestoreArgument : BwArgumentBase
        {
            public FullRestoreArgument(FullRestoreParameter parameter)
            {
                this.Parameter = parameter;
            }
            public FullRestoreParameter Parameter { get; private set; }
        }

        // フル復元の進捗出力を制御するヘルパクラス
        private class FullRestoreProgressReporter
        {
            private readonly BackupProgressReporter _reporter;
            private readonly string _reportingFileName;
            private readonly string _extractingStatusName;
            private readonly string _validatingStatusName;
            private readonly string _convertingStatusName;

            public FullRestoreProgressReporter(BackupProgressReporter reporter, string path)
            {
                _reporter = reporter;
                // Only the backup's file name is shown, cut to 20 characters with an ellipsis.
                _reportingFileName = StringHelper.Truncate(PathHelper.GetFileName(path), 20, "...");
                // Each status label is the resource message followed by a tab.
                _extractingStatusName = LmData.Properties.Resources.RES_ProgressMessage + "\t";
                _validatingStatusName = LmData.Properties.Resources.RES_ProgressMessage + "\t";
                _convertingStatusName = LmData.Properties.Resources.RES_ProgressMessage + "\t";
            }

            public void ReportExtractingStatus(int newProgressValue)
            {
                _reporter?.Report(newProgressValue, _extractingStatusName, _reportingFileName);
            }

            public void ReportValidatingStatus(int newProgressValue)
            {
                _reporter?.Report(newProgressValue, _validatingStatusName, _reportingFileName);
            }

            public void ReportConvertingStatus(int newProgressValue)
            {
                _reporter?.Report(newProgressValue, _convertingStatusName, _reportingFileName);
            }

            /// <summary>
            /// Committing uses the status text supplied by the synchronizer instead of a fixed
            /// label.
            /// </summary>
            public void ReportCommittingStatus(int newProgressValue, string status)
            {
                _reporter?.Report(newProgressValue, status, _reportingFileName);
            }

            /// <summary>
            /// Final report at 100, with a null status and no file name.
            /// </summary>
            public void ReportCommittedStatus()
            {
                _reporter?.Report(100, null);
            }
        }
    }
}
