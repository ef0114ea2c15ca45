/*
 * Reads current packages, which are headered zip archives. Both paths decompress into the working
 * folder and list every file found there. They then build the lm file info list, prune it with
 * WashLmFileInfoList and read the backup info, returning invalid data if decompression fails or no
 * backup info exists. The root file is rebuilt from the logo entries of the info list rather than
 * deserialized. The local path resolves machine parameters from the model recorded in the backup
 * info and opens its own context. The import path uses the importing checker's parameters and
 * hands filtering to PrepareImportingResourceFiles without the legacy flag.
 */
using System;
using System.IO;
using System.Linq;
using LmCore.DataInvalidation;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
namespace LmCore.Packaging
{
    /// <summary>
    /// 指定されたファイルを解凍し、
    /// 内容に含まれるマーキングファイルをインポートします。
    /// </summary>
    internal class ArchivedMarkingFileReaderV3 : ArchivedMarkingFileReader
    {
        /// <summary>
        /// ローカルへ保存された複合形式ファイルのデータを返します。
        /// </summary>
        protected override ArchivedFileLocalData InternalReadArchiveData(ArchivedFileLocalDataReadContext readContext)
        {
            var util     = PackagingUtil.GetInstance();
            string workingDir = readContext.WorkingDir;

            // ファイルを解凍
            PackageFileList packageFiles = Decompress(readContext.SourceFilePath, workingDir);
            // Null means the archive could not be uncompressed.
            if (packageFiles == null) return ArchivedFileLocalData.InvalidData;

            // The info list is built from the extracted files alone; the two other sources are
            // passed as null.
            LmFileInfoList lmFileInfoList = PackageFileManager.MakeLmFileInfoList(packageFiles, null, null);
            var workFileManager  = new PackageFileManager(packageFiles, lmFileInfoList);
            // Pruning happens before backup info, references and counters are derived, so those
            // see only the retained entries.
            WashLmFileInfoList(workFileManager, lmFileInfoList);

            // 各種作成に必要な情報を抜き出す。
            BackupInfo info = workFileManager.MakeBackupInfo();
            if (info == null) return ArchivedFileLocalData.InvalidData;

            string modelName = info.GetModelName();
            // The model comes from the package's backup info, so local data is read with the
            // parameters of the machine that wrote it.
            MachineParameters machineParams = readContext.GetOrFailMachineParameters(modelName);

            using (new MachineParameterContext(machineParams))
            {
                EnvironmentSetting env = util.CreateDefaultEnvironmentSetting(machineParams, false);

                // ルートファイルの作成
                RootFile rootFile = MakeRootFile(info, machineParams, workFileManager, lmFileInfoList);

                IFunctionLimitChecker functionChecker = util.CreateFunctionLimitChecker(machineParams);
                // The root file above and this filtering run inside the context, with a checker
                // for the package's own model rather than the current machine.
                MarkingDataFilterResults filterResult = util.Filter(rootFile, functionChecker);

                // Reference and counter lists come from the package manager and are washed for
                // number 0.
                CachedResourceInfo refResourceList = MakeReferenceResourceList(workFileManager);

                CounterList counterList = MakeCounterList(workFileManager);

                ArchivedFileLocalData localData = new ArchivedFileLocalData();
                localData.SetBackupInfo(info);
                localData.SetPackageFileList(packageFiles);
                localData.SetLmFileInfoList(lmFileInfoList);
                localData.SetAltpInfo(null);
                localData.SetEnvironmentSetting(env);
                localData.SetRootFile(rootFile);
                localData.SetFilterResults(filterResult);
                localData.SetReferenceResourceList(refResourceList);
                localData.SetCounterList(counterList);

                return localData;
            }
        }

        /// <summary>
        /// 他マシン出力された複合形式ファイルのデータを返します。
        /// </summary>
        protected override ArchivedFileReadData InternalReadImportData(string path, string workingDir, IFunctionLimitChecker funcLimChecker)
        {
            var util = PackagingUtil.GetInstance();

            // ファイルを解凍
            PackageFileList packageFiles = Decompress(path, workingDir);
            if (packageFiles == null) return ArchivedFileReadData.InvalidData;

            // 各種作成に必要な情報を抜き出す。
            LmFileInfoList lmFileInfoList = PackageFileManager.MakeLmFileInfoList(packageFiles, null, null);
            var workFileManager = new PackageFileManager(packageFiles, lmFileInfoList);
            WashLmFileInfoList(workFileManager, lmFileInfoList);

            BackupInfo info = workFileManager.MakeBackupInfo();
            if (info == null) return ArchivedFileReadData.InvalidData;

            // Read before the root file is built; this call already runs inside the base class's
            // context for the importing machine.
            CounterList counterList = MakeCounterList(workFileManager);

            // 初期化の際の値は取得先の機種パラメータを使わず、
            // 読み取り先の機種パラメータを利用する（機能制限が掛かっている場合もここで掛けてしまう為）
            MachineParameters machineParams = funcLimChecker.MachineParams;

            // ルートファイルの作成
            RootFile rootFile = MakeRootFile(info, machineParams, workFileManager, lmFileInfoList);

            // Without the legacy flag no FSYS files are added, but resources lost in filtering are
            // still removed from the package manager.
            MarkingDataFilterResults filterResult = PrepareImportingResourceFiles(rootFile, funcLimChecker, workingDir, workFileManager, false);

            var importData = new ArchivedFileReadData();
            importData.SetPackageFileList(packageFiles);
            importData.SetLmFileInfoList(lmFileInfoList);
            importData.SetRootFile(rootFile);
            importData.SetFilterResults(filterResult);
            importData.SetCounterList(counterList);
            // Unlike V1 import data, the backup info read from the package is attached.
            importData.SetBackupInfo(info);

            return importData;
        }

        /// <summary>
        /// 解凍して展開データを返します。
        /// </summary>
        /// <param name="path">解凍元のパス。</param>
        /// <param name="workingDir">解凍先の作業ディレクトリ</param>
        private PackageFileList Decompress(string path, string workingDir)
        { 
            // The V3 writer builds its HeaderedZipFile with this same header version.
            ushort version = 257;
            var file = new CompressedFile(new HeaderedZipFile(version));
            bool success = file.Uncompress(path, workingDir);
            if (!success)
            {
                return null;
            }

            // Lists every file directly in the working folder after extraction; subfolders are not
            // searched.
            var dirPaths = Directory.GetFiles(workingDir, "*");
            return new PackageFileList(dirPaths);
        }

        /// <summary>
        /// lm**ファイル情報リストの内容からlm**ファイル、マーキングデータファイル(ロゴ除く)をパッケージファイルリストから除外します。
        /// </summary>
        /// <param name="packFileManager">パッケージファイルマネージャ。</param>
        /// <param name="infoList">lm**ファイル情報リスト。</param>
        private void WashLmFileInfoList(PackageFileManager packFileManager, LmFileInfoList infoList)
        {
            // A copy is iterated so the loop is unaffected if removals through the manager change
            // the list.
            foreach (var info in infoList.ToArray())
            {
                switch (info.FileType)
                {
                    // Font and graphic (logo) entries keep their files.
                    case LmFileType.FontFile:
                    case LmFileType.VecFile:
                    case LmFileType.DxfFile:
                    case LmFileType.HpglFile:
                    case LmFileType.BmpFile:
                    case LmFileType.JpegFile:
                    case LmFileType.TtdFile:
                        continue;

                    case LmFileType.MarkingFile:
                        // A marking file entry with file number 0 keeps its marking file. Any other
                        // number has its marking file removed.
                        if (info.Fileno == 0) continue;

                        // Marking entries never reach RemoveLmFile below: number 0 skips
                        // everything, and any other number, say 5, only has RemoveMarkingFile(5)
                        // called.
                        packFileManager.RemoveMarkingFile(info.Fileno);
                        continue;

                    case LmFileType.RootFile:
                    default:
                        break;
                }

                // Only RootFile and types not listed above reach this point, and they lose their lm
                // file.
                packFileManager.RemoveLmFile(info.Fileno);
            }
        }

        /// <summary>
        /// 複合形式ファイル情報からルートファイルを作成します。
        /// </summary>
        /// <param name="backupInfo">複合形式ファイル情報。</param>
        /// <param name="packFileManager">マーキングデータを構築するパッケージファイルマネージャ。</param>
        /// <param name="infoList">lmXXファイル情報リスト。</param>
        private RootFile MakeRootFile(BackupInfo backupInfo, MachineParameters machineParameters,
            PackageFileManager packFileManager, LmFileInfoList infoList)
        {
            // Falls back to the current time when the creation time comes back null, for example
            // when backupInfo is null.
            DateTime createTime = backupInfo?.GetCreationTime() ?? DateTime.Now;
            RootFile rootFile = PackagingUtil.GetInstance().CreateDefaultRootFile(createTime, machineParameters);

            // ロゴファイルはlmxxファイル情報から復元する
            foreach (LmFileInfo info in infoList.FindAllSortedLogoFileInfo())
            {
                // Logos are added in the order the info list sorts them; entries for which no logo
                // file can be made are skipped.
                ResourceFile logo = packFileManager.MakeLogoFile(info);
                if (logo != null)
                {
                    rootFile.AddResource(logo, true, false, false);
                }
            }

            // Washing after the logos are added strips any of them whose type is not one of the
            // kept graphic types.
            WashRootFile(rootFile);

            return rootFile;
        }

        /// <summary>
        /// パッケージファイルマネージャから、参照情報リストを作成します。
        /// </summary>
        /// <param name="packFileManager">パッケージファイルマネージャ。</param>
        private CachedResourceInfo MakeReferenceResourceList(PackageFileManager packFileManager)
        {
            CachedResourceInfo refResourceList = packFileManager.MakeReferenceResourceInfo();
            // Washed for marking number 0, the only marking entry WashLmFileInfoList keeps.
            PackagingUtil.GetInstance().WashReferenceResourceList(refResourceList, 0);

            return refResourceList;
        }

        /// <summary>
        /// パッケージファイルマネージャからカウンタ情報を取得します。
        /// </summary>
        /// <param name="packFileManager">パッケージファイルマネージャ。</param>
        private CounterList MakeCounterList(PackageFileManager packFileManager)
        {
            CounterList counterList = packFileManager.MakeCounterList();
            // Washed for number 0 as well, with the same false flag the V1 reader passes.
            PackagingUtil.GetInstance().WashCounterList(counterList, 0, false);

            return counterList;
        }

    }
}
