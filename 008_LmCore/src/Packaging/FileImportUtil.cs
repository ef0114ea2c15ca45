/*
 * Opens a marking file, or a file of another format that is converted on the way, and turns the
 * read data into a FileImportResult. Both public open methods first require a function limit
 * checker that carries machine parameters. A reader then produces ArchivedFileReadData, and
 * MakeOpenFileResult uses it to build the marking file for file number 0, apply counter values,
 * collect referenced logo files and filter results, and fill the result. The RootFile taken from
 * the read data is released in a finally block whatever way MakeOpenFileResult ends. GetInstance
 * hands out one shared instance.
 */
using System.Linq;
using System.IO;

using LmCore.Conversion;
using LmCore.Exceptions;
using LmCore.DataInvalidation;
using LmCore.Session;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Packaging
{
    /// <summary>
    /// 刻印ファイルのインポートを行うユーティリティです。
    /// </summary>
    public class FileImportUtil
    {
        /// <summary>
        /// Holds the instance handed out by GetInstance; it stays null until the first call.
        /// </summary>
        private static FileImportUtil instance = null;

        private FileImportUtil()
        {
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        /// <returns>このクラスのインスタンスを返します。</returns>
        public static FileImportUtil GetInstance()
        {
            // The ?? assignment creates the object only while the field is still null, so later
            // calls return that same object.
            return (instance ?? (instance = new FileImportUtil()));
        }

        /// <summary>
        /// 関数制限チェッカー内の機械パラメータが適切かどうかを調べます。
        /// </summary>
        /// <param name="funcLimChecker">関数制限チェッカー</param>
        /// <returns>機械パラメータが適切であれば true, そうでなければ false</returns>
        public bool IsValidTargetFuncLimitChecker(IFunctionLimitChecker funcLimChecker)
        {
            // Returns false instead of throwing, so both open methods can turn a missing checker
            // or missing machine parameters into FileImportResult.InvalidData.
            if (null == funcLimChecker)
            {
                return false;
            }

            MachineParameters machParams = funcLimChecker.MachineParams;
            if (null == machParams)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 対象のファイルを開きます。
        /// </summary>
        /// <param name="path">開く刻印ファイルのパス</param>
        /// <param name="workingDir">必要なファイルを出力するディレクトリ 事前に空である必要があります</param>
        /// <param name="funcLimChecker">関数制限チェッカー</param>
        /// <returns>開いた結果が格納された FileImportResult を返します</returns>
        public FileImportResult OpenImportingFile(string path, string workingDir, IFunctionLimitChecker funcLimChecker)
        {
            // A missing file or working directory throws through ThrowIf, while an unusable
            // checker only yields InvalidData, so callers see the two kinds of bad input in
            // different ways.
            ThrowIf.FileNotFound(path, "path");
            ThrowIf.DirectoryNotFound(workingDir, "workingDir");
            if (!IsValidTargetFuncLimitChecker(funcLimChecker))
            {
                return FileImportResult.InvalidData;
            }

            // 複数の刻印ファイル形式はまだ調べていない場合もあるが、
            // 暫定版として ArchivedMarkingFileReaderFactory クラスで
            // 刻印ファイルの形式を明確に判定するため、ここで行う処理は
            // 1つだけとする
            ArchivedMarkingFileReader reader = ArchivedMarkingFileReaderFactory.GetInstance().Create(path);
            // The reader gets the same path the factory inspected, plus workingDir as the place it
            // writes the files it extracts.
            ArchivedFileReadData importData = reader.ReadImportData(path, workingDir, funcLimChecker);
            FileImportResult fileImportResult = MakeOpenFileResult(importData, funcLimChecker);

            // Turns a null result into LaserMarkerException E2501, so callers of this method never
            // receive null.
            if (null == fileImportResult)
            {
                // ここは通らないのが前提
                throw new LaserMarkerException
                (
                    "E2501",
                    LaserMarkerException.ErrorType.Error
                );
            }

            return fileImportResult;
        }

        /// <summary>
        /// 変換を利用したファイルを開きます。
        /// </summary>
        /// <param name="requestData">読み込み・変換に必要な情報を格納したデータ</param>
        /// <param name="funcLimChecker">関数制限チェッカー</param>
        /// <returns>開いた結果が格納された FileImportResult を返します</returns>
        /// <remarks>インポートを利用したファイルは刻印ファイルではなく、CSV ファイル等の
        /// 別の拡張子のファイルを対象とします。このファイルを開く時点では取り敢えず一時ファイルを
        /// 作成して変換を行い、刻印機用のデータに変換しファイルを開けることを保障します。
        /// その後、刻印サイズの検証を行い、在ればユーザーは刻印サイズを大きくするもしくは、
        /// 新規文字列データを使用するかどうかを選択します。
        /// この選択が行われた場合、リソースフォルダに一時ファイルが作成されますが、
        /// 実際の CSV のインポートは保存後に行われます。
        /// ユーザーが刻印を保存せず、新規文字列データを使用しないことを選択した場合は、
        /// 読み込んだファイルを閉じて、この操作自体をなかったことにします。
        /// </remarks>
        public FileImportResult OpenImportingCompatibleFile(FileConversionRequestData requestData, IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(requestData, "requestData");
            if (!IsValidTargetFuncLimitChecker(funcLimChecker))
            {
                return FileImportResult.InvalidData;
            }

            // The caller's requestData is changed here so that the reader converts the source file
            // against the checker's machine parameters; this must come before ReadImportData.
            requestData.TargetMachineParameters = funcLimChecker.MachineParams;

            // The reader type is chosen from the source file path alone.
            CompatibleMarkingFileReader reader = CompatibleMarkingFileReader.Create(requestData.SourceFilePath);
            ArchivedFileReadData importData = reader.ReadImportData(requestData);

            FileImportResult fileImportResult = MakeOpenFileResult(importData, funcLimChecker);
            if (null == fileImportResult)
            {
                // ここは通らないのが前提
                throw new LaserMarkerException
                (
                    "E2501",
                    LaserMarkerException.ErrorType.Error
                );
            }

            return fileImportResult;
        }

        /// <summary>
        /// 関数制限チェッカーを参照して、現在の機械パラメータに基づいてインポートしたファイルに制限を掛けます。
        /// </summary>
        /// <param name="importData">読み込んだ刻印ファイルのデータ</param>
        /// <param name="funcLimChecker">関数制限チェッカー</param>
        /// <returns>刻印機用の FileImportResult を生成して返します</returns>
        /// <remarks>TALSATRO は刻印ファイルを開いた直後に当該機種情報を得る仕組みがないため、
        /// データの取得後、このメソッドを呼ぶ必要があります。
        /// </remarks>
        private FileImportResult MakeOpenFileResult(ArchivedFileReadData importData, IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(importData, "importData");
            ThrowIf.Null(funcLimChecker, "funcLimChecker");

            // Taken before the try so the finally block releases it on every exit, including the
            // early InvalidData returns and any exception while the result is built.
            RootFile rootFile = importData.GetRootFile();
            try
            {
                // Building, counting and filtering of the marking file all run inside this context
                // for the checker's machine parameters; the context is disposed before the finally
                // cleanup of rootFile runs.
                using (new MachineParameterContext(funcLimChecker.MachineParams))
                {
                    PackagingUtil pkgUtil = PackagingUtil.GetInstance();

                    LmFileInfoList lmFileList = importData.GetLmFileInfoList();
                    PackageFileList pkgFileList = importData.GetPackageFileList();
                    if ((null == lmFileList) ||
                        (null == pkgFileList))
                    {
                        return FileImportResult.InvalidData;
                    }

                    // File number 0 is treated as the master file; without it there is nothing to
                    // build, and the import is InvalidData.
                    LmFileInfo masterFile = lmFileList.FindByMarkFileNo(0);
                    if (null == masterFile)
                    {
                        return FileImportResult.InvalidData;
                    }

                    PackageFileManager pkgMgr = new PackageFileManager(pkgFileList, lmFileList);
                    // PackageFileManager combines the package file list and the marking file list
                    // to assemble the MarkingFile for the master file number.
                    MarkingFile markFile = pkgMgr.MakeMarkingFile(masterFile.Fileno);

                    // rootFile is only checked here, after the marking file is built;
                    // CleanupRootFile accepts null, so the finally block does nothing in that
                    // case.
                    if ((null == rootFile) ||
                        (null == markFile))
                    {
                        return FileImportResult.InvalidData;
                    }

                    CounterList counters = importData.GetCounterList();

                    // カウントデータのセット
                    pkgUtil.SetCounterCurrentValues(masterFile.Fileno, markFile, counters);
                    // Counter values go into both the marking file and rootFile before logo
                    // references are looked up from the two of them.
                    pkgUtil.SetCounterCurrentValues(rootFile, counters);

                    // 刻印ファイルに参照されていたロゴファイルの情報を取得
                    var refLogoFiles = pkgUtil.FindReferenceLogoFiles(markFile, rootFile);

                    MarkingDataFilter filter = new MarkingDataFilter(funcLimChecker);
                    MarkingDataFilterResults filterResults = new MarkingDataFilterResults();

                    // RootFile は存在しているはずなのでマ刻印データのフィルタリング
                    filterResults.Append(filter.FilterMarkingFile(markFile, false));
                    // The result combines this method's own filtering of the marking file with the
                    // filter results the reader already produced while reading.
                    filterResults.Append(importData.GetFilterResults());

                    // A missing conversion log, backup info or spec version becomes an empty
                    // string, so neither value in the result is null.
                    string logMessage = importData.GetFileConversionLog() ?? string.Empty;
                    string specVersion = importData.GetBackupInfo()?.GetSpecVersion() ?? string.Empty;

                    FileImportResult fileImportResult = new FileImportResult();
                    fileImportResult.SetMarkFile(markFile);
                    fileImportResult.SetResourceFiles(refLogoFiles);
                    fileImportResult.SetFilterResults(filterResults);
                    fileImportResult.SetFileConversionLog(logMessage);
                    fileImportResult.SetSpecVersion(specVersion);

                    return fileImportResult;
                }
            }
            finally
            {
                CleanupRootFile(rootFile);
            }
        }

        /// <summary>
        /// Rootファイルに割り当てたリソースなどを解放します。
        /// </summary>
        /// <param name="rootFile">解放対象のRootファイルを指定します。</param>
        private void CleanupRootFile(RootFile rootFile)
        {
            if (null == rootFile)
            {
                return;
            }

            // Cleanup runs in the order: detach serialized files, remove each resource, then clean
            // the collections.
            rootFile.DetachSerializedFiles();

            // A null resource collection is treated as empty, so the loop simply does not run.
            var resourceFiles = rootFile.ResourceFilesInternal?.Values ?? Enumerable.Empty<ResourceFile>();
            // ToArray takes a snapshot first, so removals made by RemoveResource do not disturb
            // the enumeration.
            foreach (ResourceFile resource in resourceFiles.ToArray())
            {
                rootFile.RemoveResource(resource, false);
            }

            rootFile.CleanupCollections();
        }
    }
}
