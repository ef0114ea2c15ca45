/*
 * Provides the shared entry points for reading a backup archive in four ways: local archive data,
 * restore snippet, restore data and export data. Each internal virtual method checks its arguments
 * and calls an abstract Internal… method that a version-specific reader implements. A null result
 * from that method becomes LaserMarkerException E2501. Cancellation and progress go through the
 * two interface properties that the async caller sets. The snippet and restore reads poll
 * IsCancelRequested and return a NoData or InvalidData marker instead of throwing. Protected
 * helpers hold the restore steps that version readers share: per-marking-file preparation,
 * resource-file filtering, count validation and model-name validation.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using LmCore.DataInvalidation;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging
{
    /// <summary>
    /// バックアップファイルを読みだすクラスの基部分。
    /// </summary>
    internal abstract class ArchivedBackupFileReader :
        ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation
    {
        /// <summary>
        /// レポートが何もしない処理を示すアクション。
        /// </summary>
        protected static readonly Action<ProgressChangedEventArgs> EmptyReportAction = e => { };

        #region ICancellableReportableInsideAsyncOperation用実装

        // 操作をキャンセルするどうか調べるハンドラ
        Func<bool> ICancellableInsideAsyncOperation.CurrentCancelFunc { get; set; }

        // 進捗をレポートするハンドラ
        Action<ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction
        { get; set; }

        #endregion ICancellableReportableInsideAsyncOperation用実装

        #region メソッド

        /// <summary>
        /// バックアップファイル(アーカイブ)からローカルにエクスポートするデータを読み取ります。
        /// </summary>
        /// <exception cref="LaserMarkerException">
        /// 読み取り処理に失敗した場合。
        /// </exception>
        internal virtual ArchivedFileLocalData ReadArchiveData(
            ArchivedFileLocalDataReadContext readContext)
        {
            ThrowIf.Null(readContext, nameof(readContext));

            // The concrete reader does the work, and any null it returns becomes E2501 here, so
            // this method does not hand null back to its caller.
            var info = InternalReadArchiveData(readContext);

            if (info == null)
                throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Error);

            return info;
        }

        /// <summary>
        /// バックアップファイル(アーカイブ)を復元するのに必要なスニペットデータを読み取ります。
        /// </summary>
        /// <exception cref="LaserMarkerException">
        /// 読み取り処理に失敗した場合。
        /// </exception>
        internal virtual ArchivedFileSnippetData ReadSnippetData(string path, string workingDir)
        {
            ThrowIf.FileNotFound(path, nameof(path));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // A cancel that is already pending skips the read entirely. A cancel raised during the
            // read discards its result, so a cancelled call yields NoData rather than a snippet.
            if (this.IsCancelRequested()) return ArchivedFileSnippetData.NoData;

            var info = InternalReadSnippetData(path, workingDir);
            if (this.IsCancelRequested()) return ArchivedFileSnippetData.NoData;

            return info;
        }

        /// <summary>
        /// バックアップファイル(アーカイブ)から復元するにあたりのデータを読み取ります。
        /// </summary>
        /// <exception cref="LaserMarkerException">
        /// 読み取り処理に失敗した場合。
        /// </exception>
        internal virtual ArchivedFileReadData ReadRestoreData(
            string path, FileManager fileManager, string workingDir,
            IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.FileNotFound(path, nameof(path));
            ThrowIf.Null(fileManager, nameof(fileManager));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));
            ThrowIf.Null(funcLimChecker, nameof(funcLimChecker));

            // The capacity checker and the MachineParameterContext over
            // funcLimChecker.MachineParams stay open for the whole read. The concrete reader
            // records size changes into this checker, and both are disposed when the block exits,
            // including when it throws.
            using (var capacityChecker = new ClusterCapacityChecker(fileManager))
            using (new MachineParameterContext(funcLimChecker.MachineParams))
            {
                // すでにキャンセル状態
                if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

                // Cancellation is checked before the null test. A read cancelled midway therefore
                // returns InvalidData even if the reader gave back null, instead of throwing
                // E2501.
                var info = InternalReadRestoreData(path, workingDir, capacityChecker, funcLimChecker);

                // 処理中にキャンセルされたかの確認
                if (this.IsCancelRequested()) return ArchivedFileReadData.InvalidData;

                // 中身の取得に失敗してたら例外
                if (info == null)
                    throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Error);

                // 容量検証
                if (!capacityChecker.HasCapacity())
                    throw new LaserMarkerException("E2122", LaserMarkerException.ErrorType.Warning);

                // The capacity test above relies on the concrete reader having reflected every
                // file size into the checker; a shortfall throws E2122 as a warning. This last
                // cancel check means a cancel arriving during those checks still discards the
                // finished result.
                return this.IsCancelRequested() ? ArchivedFileReadData.InvalidData : info;
            }
        }

        /// <summary>
        /// バックアップファイル(アーカイブ)からエクスポートするにあたりのデータを読み取ります。
        /// </summary>
        /// <exception cref="LaserMarkerException">
        /// 読み取り処理に失敗した場合。
        /// </exception>
        internal virtual ArchivedFileExportingData ReadExportingData(
            string path, string workingDir, ArchivedFileExportingDataReadType readType)
        {
            ThrowIf.FileNotFound(path, nameof(path));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // A null from the concrete reader throws E2501; any other value, including whatever
            // the reader uses for invalid data, is returned as is.
            var info = InternalReadExportingData(path, workingDir, readType);
            if (info == null)
                throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Error);

            return info;
        }

        /// <summary>
        /// 復元にあたり、マーキングデータを絞りこみ、またFsysで保持すべきファイルとして加えます。
        /// </summary>
        protected void PrepareRestoringMarkFile(
            int fno,
            MarkingFile markFile,
            RootFile rootFile,
            List<string> errorMessageList,
            MarkingDataFilterResults filterResults,
            CachedResourceInfo refResourceList,
            CounterList counterList,
            ClusterCapacityChecker capacityChecker,
            IFunctionLimitChecker funcLimChecker)
        {
            // Every collaborator except fno must be non-null. A null one throws before any step
            // runs, so the shared collections are not left partly updated.
            ThrowIf.Null(markFile, nameof(markFile));
            ThrowIf.Null(rootFile, nameof(rootFile));
            ThrowIf.Null(errorMessageList, nameof(errorMessageList));
            ThrowIf.Null(filterResults, nameof(filterResults));
            ThrowIf.Null(refResourceList, nameof(refResourceList));
            ThrowIf.Null(counterList, nameof(counterList));
            ThrowIf.Null(capacityChecker, nameof(capacityChecker));
            ThrowIf.Null(funcLimChecker, nameof(funcLimChecker));

            // 存在個数検証
            MarkingDataExistingCountValidationHelper.Validate(markFile, true, ref errorMessageList);

            // マーキングデータを絞り込む
            var filter = new MarkingDataFilter(funcLimChecker);
            // Count validation runs on the unfiltered file, before filtering. Its messages go into
            // errorMessageList, which the restore reader later passes to ThrowIfInvalidDataCount.
            // Filter results are appended to the caller's shared filterResults, so one object
            // collects the results for every marking file.
            filterResults.Append(filter.FilterMarkingFile(markFile, true));

            // 参照されるリソースファイルを明示する
            refResourceList.Set(markFile);

            // カウンターリストを更新(ユーザーカウンターのみ)
            var util = PackagingUtil.GetInstance();
            // The counter list and script are updated after filtering, and the size is reflected
            // last. The capacity checker therefore sees the file as it will be stored under number
            // fno.
            util.UpdateCounterList(counterList, fno, markFile, rootFile);

            // スクリプトを反映
            ScriptHelper.UpdateScript(markFile);

            // サイズ容量を反映
            capacityChecker.ReflectMarkingFileSizeChange(markFile, fno);
        }

        /// <summary>
        /// 復元にあたり、リソースファイルを絞りこみ、またアップグレードします。
        /// </summary>
        protected MarkingDataFilterResults PrepareRestoringResourceFiles(
            RootFile rootFile,
            IFunctionLimitChecker funcLimChecker,
            string workingDir,
            PackageFileManager packFileManager,
            bool isLegacy)
        {
            // Only rootFile is checked here; funcLimChecker, workingDir and packFileManager are
            // passed on to the filter and utility calls as given.
            ThrowIf.Null(rootFile, nameof(rootFile));

            var util = PackagingUtil.GetInstance();
            var filter = new MarkingDataFilter(funcLimChecker);

            var upgraded = util.ReplaceToUpgradedVecExFiles(rootFile);
            // originals is copied with ToArray before FilterRootFile runs, so it keeps the
            // pre-filter set. resourceFiles below is the live Values view after filtering. A null
            // ResourceFilesInternal yields an empty sequence in both cases.
            var originals = rootFile.ResourceFilesInternal?.Values.ToArray() ?? Enumerable.Empty<ResourceFile>();

            var filterResults = filter.FilterRootFile(rootFile, RootFileInvalidateBehavior.All);
            var resourceFiles = rootFile.ResourceFilesInternal?.Values
                ?? Enumerable.Empty<ResourceFile>();
            // Name and count validation run on the filtered set, after filtering may already have
            // dropped files.
            util.ThrowIfInvalidResourceFileNames(resourceFiles);
            util.ThrowIfInvalidResourceFileCount(resourceFiles);

            // isLegacy chooses which objects are registered. On the legacy path, missing font
            // models are generated first and then the filtered set itself is registered. Otherwise
            // the objects returned by ReplaceToUpgradedVecExFiles are registered.
            if (isLegacy)
            {
                // レガシーファイルでは、フォント情報が間接的にしか推定できないため、
                // 不足しているフォントモデルを先に生成する
                util.MakeMissingFontFiles(resourceFiles);
                // 保持すべきリソースファイルを追加
                util.AddFsysResourceFiles(resourceFiles, workingDir, packFileManager);
            }
            else
            {
                // 保持すべきリソースファイルはVecExに切り替わっているため
                // アップグレードされたオブジェクトを使用する
                util.AddFsysResourceFiles(upgraded, workingDir, packFileManager);
            }
            // レガシーリソースファイルは削除
            var legacyFilesToRemove = originals.Except(resourceFiles).ToList();
            // Except compares originals with the post-filter set, so each resource present before
            // filtering but absent after is removed from the package. For example, originals {A,
            // B, C} and a filtered set {A, C} remove only B.
            util.RemoveFsysResourceFiles(legacyFilesToRemove, packFileManager);

            // The caller appends these root-file results to its own filterResults.
            return filterResults;
        }

        /// <summary>
        /// 復元にあたり、データ数の検証を行います。
        /// </summary>
        protected void ThrowIfInvalidDataCount(
            RootFile rootFile, CounterList counterList,
            IEnumerable<string> markFileErrorMessages)
        {
            if (rootFile == null) return;   // nullならチェックしない(現状は常時非null)

            // A null counterList counts as zero used counters. The value is then cast to int for
            // the validator.
            var usedCountNum = counterList?.GetUsedCountNum() ?? 0;

            var messageList = new List<string>();
            MarkingDataExistingCountValidationHelper.Validate(rootFile, (int) usedCountNum, ref messageList);

            // マーキングデータファイルの検証に問題発生時はメッセージをマージする
            List<string> unifiedMessageList = new List<string>();
            // Marking-file messages come first and root-file messages follow. With, say, two file
            // messages and one root message, all three go into a single E2020 exception.
            unifiedMessageList.AddRange(markFileErrorMessages ?? Enumerable.Empty<string>());
            unifiedMessageList.AddRange(messageList);

            if (0 < unifiedMessageList.Count)
            {
                // 個数制限エラー発生
                var errorMessage =
                    MarkingDataExistingCountValidationHelper.Format(unifiedMessageList);
                throw new LaserMarkerException(
                    "E2020", LaserMarkerException.ErrorType.Error, errorMessage);
            }
        }

        /// <summary>
        /// 復元にあたり、モデル名の検証を行います。
        /// </summary>
        protected static void ThrowIfInvalidSourceModelName(string srcModelName)
        {
            // srcModelName must match a known machine parameter set; a name with no match throws
            // E2502.
            var param = MachineParameterProvider.GetInstance().FindByModelName(srcModelName);
            if (param == null) throw new LaserMarkerException("E2502", LaserMarkerException.ErrorType.Error);
        }

        #endregion メソッド

        #region 抽象メソッド

        /// <summary>
        /// バックアップファイル(アーカイブ)からローカルにエクスポートするデータを読み取ります。
        /// </summary>
        protected abstract ArchivedFileLocalData InternalReadArchiveData(
            ArchivedFileLocalDataReadContext readContext);

        /// <summary>
        /// バックアップファイル(アーカイブ)から復元するにあたって必要なスニペットデータを取得します。
        /// </summary>
        protected abstract ArchivedFileSnippetData InternalReadSnippetData(string path, string workingDir);

        /// <summary>
        /// バックアップファイル(アーカイブ)から復元するにあたりのデータを取得します。
        /// </summary>
        protected abstract ArchivedFileReadData InternalReadRestoreData(
            string path, string workingDir, ClusterCapacityChecker capacityChecker,
            IFunctionLimitChecker funcLimChecker);

        /// <summary>
        /// <para>
        /// バックアップファイル(アーカイブ)からエクスポートするにあたりのデータを取得します。
        /// </para>
        /// <para>
        /// エクスポート対象のデータは様々な形式があり得るため、
        /// ArchivedFileExportingDataReadTypeで対象を特定します。
        /// </para>
        /// </summary>
        protected abstract ArchivedFileExportingData InternalReadExportingData(
            string path, string workingDir, ArchivedFileExportingDataReadType readType);
        #endregion 抽象メソッド
    }
}
