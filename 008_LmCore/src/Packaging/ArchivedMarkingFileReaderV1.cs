/*
 * Reads legacy packages, which hold a serialized root file instead of a compressed archive. Both
 * paths deserialize and wash the root file, detach its first marking file and register it under
 * number 0 in freshly created package lists. The local path resolves machine parameters from the
 * model the file targets and opens its own MachineParameterContext. It filters the root file,
 * registers the remaining resources as FSYS files and adds backup info and a default environment.
 * The import path uses the importing checker's parameters and leaves filtering and FSYS
 * registration to PrepareImportingResourceFiles with the legacy flag set.
 */
using System.Collections.Generic;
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
    internal class ArchivedMarkingFileReaderV1 : ArchivedMarkingFileReader
    {
        /// <summary>
        /// ローカルへ保存された複合形式ファイルのデータを返します。
        /// </summary>
        protected override ArchivedFileLocalData InternalReadArchiveData(ArchivedFileLocalDataReadContext readContext)
        {
            var util = PackagingUtil.GetInstance();

            // rootファイルをデシリアライズ
            RootFile rootFile = DeserializeRootFile(readContext.SourceFilePath, out var initItems);
            // FileInfo must be present because AddMarkingFile later reads its file number.
            if (rootFile == null || rootFile.FileInfo == null) return ArchivedFileLocalData.InvalidData;

            // 読み込んだラベルファイルのNaviバージョンをもとに仕様バージョンを決める。
            NaviVersion naviVersion = NaviVersion.Parse(rootFile?.SerializedVersion);
            // A version string that does not parse makes the whole file invalid; the spec version
            // is then derived from the parsed version.
            if (naviVersion == null) return ArchivedFileLocalData.InvalidData;
            SpecVersion specVersion = naviVersion?.ToSpecVersion();

            // Parameters come from the model named in the file, not from the current machine,
            // unlike the import path.
            MachineParameters machineParams = readContext.GetOrFailMachineParameters(rootFile.TargetModelName);

            string modelName = machineParams.ModelName;

            string workingDir = readContext.WorkingDir;

            using (new MachineParameterContext(machineParams))
            {
                // Items whose initialization was deferred during deserialization get their values
                // here, before the marking file is prepared and the root file is filtered.
                util.SetInitialValuesWithMachineParameters(initItems, machineParams);

                // BackupInfoを定義。
                var info        = new BackupInfo(NaviFileType.Bitmap, modelName, naviVersion, specVersion);
                // The backup info above is fixed to the Bitmap navi file type; the environment is
                // the default one for these parameters.
                var enviroment  = util.CreateDefaultEnvironmentSetting(machineParams, false);

                //markingFile生成。
                var markingFile = GetMarkingFileCandidate(rootFile);
                // Returns invalid data when the root file contains no marking file.
                if (markingFile == null) return ArchivedFileLocalData.InvalidData;

                // パッケージファイルリスト、パッケージファイルマネージャ
                var lmFileInfos = new LmFileInfoList();
                var packageFiles = new PackageFileList();
                var packageFileMgr = new PackageFileManager(packageFiles, lmFileInfos);

                // 旧複合形式ファイルの定義は全て各参照テーブル(登録済み)
                var cachedRefResourceTable = new CachedResourceInfo();
                var counterList = new CounterList();

                // Registers the marking file under number 0 and fills the reference table and
                // counter list passed in.
                AddMarkingFile(markingFile, rootFile, cachedRefResourceTable, counterList, packageFileMgr, workingDir);

                var functionChecker = util.CreateFunctionLimitChecker(machineParams);
                // The checker is built from the file's own machine parameters, so local data is
                // filtered by the limits of the model that wrote it.
                var filterResult    = util.Filter(rootFile, functionChecker);

                //legacyLMPFファイルから抽出した写真画像はFSYSフォルダに移動。
                IEnumerable<ResourceFile> rescs = rootFile.ResourceFilesInternal?.Values ?? Enumerable.Empty<ResourceFile>();
                // Read after filtering, so only resources that survived are registered as FSYS
                // files in the package manager.
                util.AddFsysResourceFiles(rescs, workingDir, packageFileMgr);

                var archiveData = new ArchivedFileLocalData();
                archiveData.SetBackupInfo(info);
                archiveData.SetRootFile(rootFile);
                archiveData.SetPackageFileList(packageFiles);
                archiveData.SetLmFileInfoList(lmFileInfos);
                // No altp information is set for legacy data.
                archiveData.SetAltpInfo(null); //null.
                archiveData.SetEnvironmentSetting(enviroment);
                archiveData.SetReferenceResourceList(cachedRefResourceTable);
                archiveData.SetFilterResults(filterResult);
                archiveData.SetCounterList(counterList);

                return archiveData;
            }
        }

        /// <summary>
        /// 他マシン出力された複合形式ファイルのデータを返します。
        /// </summary>
        protected override ArchivedFileReadData InternalReadImportData(string path, string workingDir, IFunctionLimitChecker funcLimChecker)
        {
            var util = PackagingUtil.GetInstance();

            // rootファイルをデシリアライズ
            RootFile rootFile = DeserializeRootFile(path, out var initItems);
            if (rootFile == null || rootFile.FileInfo == null) return ArchivedFileReadData.InvalidData;

            // 初期化の際の値は取得先の機種パラメータを使わず、
            // 読み取り先の機種パラメータを利用する（機能制限が掛かっている場合もここで掛けてしまう為）
            MachineParameters machineParams = funcLimChecker.MachineParams;
            // Deferred items take values from the importing machine's parameters. No context is
            // opened here because the base ReadImportData already wraps this call in one for the
            // same parameters.
            util.SetInitialValuesWithMachineParameters(initItems, machineParams);

            // 読み込んだデータの元になったマーキングファイルの取得
            var markingFile = GetMarkingFileCandidate(rootFile);
            if (markingFile == null) return ArchivedFileReadData.InvalidData;

            // パッケージファイルリスト、パッケージファイルマネージャ
            var lmFileInfos = new LmFileInfoList();
            var packageFiles = new PackageFileList();
            var packageFileMgr = new PackageFileManager(packageFiles, lmFileInfos);

            // 旧複合形式ファイルの定義は全て各参照テーブル(登録済み)
            var cachedRefResourceTable = new CachedResourceInfo();
            var counterList = new CounterList();

            AddMarkingFile(markingFile, rootFile, cachedRefResourceTable, counterList, packageFileMgr, workingDir);

            // With the legacy flag set, this also registers the surviving resources as FSYS files
            // and drops package entries for resources that were lost.
            var filterResult = PrepareImportingResourceFiles(rootFile, funcLimChecker, workingDir, packageFileMgr, true);

            // Unlike the local path, no backup info or environment setting is attached.
            var importData = new ArchivedFileReadData();
            importData.SetPackageFileList(packageFiles);
            importData.SetLmFileInfoList(lmFileInfos);
            importData.SetRootFile(rootFile);
            importData.SetFilterResults(filterResult);
            importData.SetCounterList(counterList);

            return importData;
        }

        /// <summary>
        /// ファイルパスからRootFileをデシリアライズして返します。
        /// angularDataの情報から各項目の値を設定して返します。
        /// </summary>
        /// <param name="path">デシリアライズ対象のパス。</param>
        private RootFile DeserializeRootFile(string path, out IEnumerable<IDelayInitializeItem> delayInitializeItems)
        {
            RootFile rootFile = SerializationUtil.GetInstance().DeserializeRootFile(path, out delayInitializeItems);
            // Washing right after deserialization means every later step sees only graphic
            // resources; a null root file passes through unchanged.
            WashRootFile(rootFile);

            return rootFile;
        }



        /// <summary>
        /// rootFileから内包しているマーキングファイルを探し返します。
        /// </summary>
        /// <param name="rootFile">マーキングファイルを探すRootFile</param>
        private MarkingFile GetMarkingFileCandidate(RootFile rootFile)
        {
            var serializeUtil = SerializationUtil.GetInstance();
            var markFiles     = serializeUtil.DetachMarkingFiles(rootFile);

            // Only the first detached marking file is used and any others are ignored; null comes
            // back when there are none.
            return (markFiles).FirstOrDefault();
        }

        /// <summary>
        /// 旧複合形式ファイルの定義時と同様にIDの変換を行います。
        /// </summary>
        /// <param name="markFile">追加するためのマーキングファイル</param>
        /// <param name="rootFile">支援情報を取得するためのルートファイル</param>
        /// <param name="refResourceList">登録済みの参照情報リスト</param>
        /// <param name="counterList">複合形式ファイルのカウンタリスト</param>
        /// <param name="packFileManager">パッケージファイルマネージャ</param>
        /// <param name="workingDir">作業ディレクトリ</param>
        private void AddMarkingFile(MarkingFile markFile, RootFile rootFile, CachedResourceInfo refResourceList,
            CounterList counterList, PackageFileManager packFileManager, string workingDir)
        {
            var util = PackagingUtil.GetInstance();
            // Legacy data is always placed under marking number 0, the same number the V3 reader
            // keeps and washes for.
            int mark = 0;

            util.PrepareArchiveFile(mark, markFile, rootFile, refResourceList, counterList);

            // Both lists are washed for number 0 after preparation has filled them.
            util.WashReferenceResourceList(refResourceList, mark);
            util.WashCounterList(counterList, mark, false);

            // The file number from the root file's info is passed to the package manager together
            // with number 0.
            int fno = rootFile.FileInfo.Fileno;

            // Removing number 0 first means the add below starts from an empty slot.
            packFileManager.RemoveMarkingFile(mark);
            packFileManager.AddMarkingFile(mark, markFile, workingDir, fno, true);
        }

    }


}
