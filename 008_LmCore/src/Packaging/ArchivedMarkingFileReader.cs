/*
 * Base for the package readers. The two internal entry points check their arguments, hand the work
 * to a version-specific override and turn a null result into a LaserMarkerException, so callers
 * get either data or an exception. The import entry point runs its override inside a
 * MachineParameterContext built from the checker's machine parameters. The local entry point
 * leaves any such context to the override. Subclasses share two helpers: WashRootFile strips
 * resources that are not graphic file types, and PrepareImportingResourceFiles filters a root file
 * against function limits, validates what is left and drops package entries for resources that
 * were lost.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.DataInvalidation;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
namespace LmCore.Packaging
{
    /// <summary>
    /// 指定されたファイルを解凍し、
    /// 内容に含まれるマーキングファイルをインポートします。
    /// </summary>
    internal abstract class ArchivedMarkingFileReader
    {
        /// <summary>
        /// ローカルへ保存された複合形式ファイルのデータを返します。
        /// </summary>
        protected abstract ArchivedFileLocalData InternalReadArchiveData(
            ArchivedFileLocalDataReadContext readContext);
        /// <summary>
        /// 他マシン出力された複合形式ファイルのデータを返します。
        /// </summary>
        protected abstract ArchivedFileReadData InternalReadImportData(string path, string workingDir, IFunctionLimitChecker funcLimChecker);

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        protected ArchivedMarkingFileReader() { }

        /// <summary>
        /// ローカルへ保存された複合形式ファイルのデータを返します。
        /// </summary>
        /// <param name="readContext">読み込むファイルの内容。</param>
        internal ArchivedFileLocalData ReadArchiveData(ArchivedFileLocalDataReadContext readContext)
        {
            ThrowIf.Null(readContext, nameof(readContext));

            ArchivedFileLocalData localData = InternalReadArchiveData(readContext);
            // Only null becomes an exception here; a non-null invalid-data object returned by an
            // override is handed back unchanged.
            if (localData == null)
                throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Error);

            return localData;
        }
        /// <summary>
        /// 他マシン出力された複合形式ファイルのデータを返します。
        /// </summary>
        /// <param name="path">圧縮パッケージのファイルパス。</param>
        /// <param name="workingDir">解凍ファイルの作業フォルダ</param>
        /// <param name="funcLimChecker">機能制限チェックオブジェクト。</param>
        internal ArchivedFileReadData ReadImportData(string path, string workingDir, IFunctionLimitChecker funcLimChecker)
        {
            // The path must name an existing file and the working folder must already exist;
            // nothing is created here.
            ThrowIf.FileNotFound(path, nameof(path));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));
            ThrowIf.Null(funcLimChecker, nameof(funcLimChecker));

            // The context stays open for the whole override call and is disposed when it returns
            // or throws, so the override runs under the importing machine's parameters.
            using (new MachineParameterContext(funcLimChecker.MachineParams))
            {
                ArchivedFileReadData importData = InternalReadImportData(path, workingDir, funcLimChecker);
                if (importData == null)
                    throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Error);

                return importData;
            }
        }
        /// <summary>
        /// ルートファイルから
        /// 写真資源ファイルと基3Dファイル以外のリソースファイルを除外します。
        /// </summary>
        protected void WashRootFile(RootFile rootFile)
        {
            // A null root file does nothing, and a missing resource table is treated as empty.
            if (rootFile == null) return;

            IEnumerable<ResourceFile> refs = rootFile.ResourceFilesInternal?.Values
                ?? Enumerable.Empty<ResourceFile>();

            // A copy is iterated so that removing resources inside the loop does not change the
            // collection being enumerated.
            foreach (var r in refs.ToArray())
            {
                switch (r.FileType)
                {
                    // Only the graphic (logo) files are kept. Every other resource type is
                    // removed.
                    case LmFileType.VecFile:
                    case LmFileType.DxfFile:
                    case LmFileType.HpglFile:
                    case LmFileType.BmpFile:
                    case LmFileType.JpegFile:
                    case LmFileType.TtdFile:
                        break;
                    default:
                        rootFile.RemoveResource(r, false);
                        break;
                }
            }
        }

        /// <summary>
        /// 読み込んだデータをマーキングファイルへと取り込む準備を整えます。
        /// </summary>
        /// <param name="rootFile">処理で使用する基本ファイル</param>
        /// <param name="funcLimChecker">パラメータチェックオブジェクト。</param>
        /// <param name="workingDir">写真画像ファイルのある作業ディレクトリ。</param>
        /// <param name="packFileManager">パッケージファイルマネージャオブジェクト。</param>
        /// <param name="isLegacy">レガシー複合形式ファイルかどうか。</param>
        protected MarkingDataFilterResults PrepareImportingResourceFiles(RootFile rootFile,
            IFunctionLimitChecker funcLimChecker, string workingDir, PackageFileManager packFileManager,
            bool isLegacy)
        {
            var util = PackagingUtil.GetInstance();
            var filter = new MarkingDataFilter(funcLimChecker);
            // Copied to an array before filtering, so it keeps the resources as they were; the
            // cursor below is a live view of what remains afterwards.
            IEnumerable<ResourceFile> oldResources = rootFile.ResourceFilesInternal?.Values.ToArray()
                        ?? Enumerable.Empty<ResourceFile>();

            // Filtering may remove resources from the root file, and whatever it removes shows up
            // in the difference computed below.
            var result = filter.FilterRootFile(rootFile, RootFileInvalidateBehavior.All);

            IEnumerable<ResourceFile> cursor = rootFile.ResourceFilesInternal?.Values
                        ?? Enumerable.Empty<ResourceFile>();

            // 写真ファイル名の検証
            util.ThrowIfInvalidResourceFileNames(cursor);
            // 写真ファイル個数の検証
            util.ThrowIfInvalidResourceFileCount(cursor);

            // レガシー複合形式ファイルの写真は、3Dモデルを含むすべて
            // FSYSフォルダ内に格納するのがデフォルト
            // fno値も互換性のため、upperlimit + 追い番
            if (isLegacy)
                util.AddFsysResourceFiles(cursor, workingDir, packFileManager);

            // ファイルが存在しないなどでAddResourceに失敗した分の
            // 写真ファイルはパッケージファイルマネージャから除外
            var failedAddResources = oldResources.Except(cursor).ToList();
            // The difference is only evaluated now, after the FSYS step, so resources lost to
            // filtering or to that step are removed from the package manager; for example,
            // resources A, B and C before and A and C now leave B to remove.
            util.RemoveFsysResourceFiles(failedAddResources, packFileManager);

            return result;
        }
    }
}
