/*
 * Reads a compatible marking file in one of two legacy formats and turns it into the archive or
 * import data used by the packaging layer. Create picks, from the file type, a pair of singletons:
 * a machine-parameter list and a file converter. Every later read goes through that pair. Both
 * public read methods run inside a MachineParameterContext for the target machine. They build a
 * conversion context from the source INI data, convert it within a logging session, and register
 * the resulting marking file as record 0 in fresh package lists. The archive read also fills in
 * backup, environment and filter information.
 */
using System;
using System.Collections.Generic;
using LmCore.Conversion.Utilities;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Utility;
using LmCore.Session;
using LmCore.Exceptions;
using LmCore.Conversion.Nlm;
using LmCore.Conversion.Nlm.Internals.SectionConverters;
using LmCore.Conversion.Zlm;
using LmCore.Conversion.Zlm.Internals.SectionConverters;

namespace LmCore.Conversion
{
    /// <summary>
    /// 指定されたファイルの読み込みを行うクラス。
    /// </summary>
    internal class CompatibleMarkingFileReader
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="machineInfoList">機種情報リストを示すインスタンス。</param>
        /// <param name="fileConverter">適切な型のファイル変換処理を示すインスタンス。</param>
        private CompatibleMarkingFileReader(CompatibleMachineParameters machineInfoList, CompatibleMarkingFileConverter fileConverter)
        {
            // Both collaborators are required because every read uses them; the constructor is
            // private, so instances come only from Create.
            ThrowIf.Null(machineInfoList, "machineInfoList");
            ThrowIf.Null(fileConverter, "fileConverter");

            _machineInfoList = machineInfoList;
            _fileConverter = fileConverter;
        }

        /// <summary>
        /// 指定したファイルを変換するオブジェクトを生成します。
        /// </summary>
        /// <param name="path">生成するオブジェクトが変換対象とするファイルのパス。</param>
        /// <returns>生成したファイル変換オブジェクトインスタンス。</returns>
        internal static CompatibleMarkingFileReader Create(string path)
        {
            // Only Lmj and Rld files produce a reader. UnknownFile is the result for unrecognised
            // or missing paths, and backup directories (Lmd, Lmf) fall to the default branch, so
            // all of these throw NotSupportedException.
            NaviFileType fileType = ConversionUtil.GetInstance().ConvertToFileType(path);
            // The default label shares the UnknownFile branch, so any type other than the two file
            // formats is rejected here.
            switch (fileType)
            {
                default:
                case NaviFileType.UnknownFile:
                    throw new NotSupportedException("対応していないファイルです。: " + path);
                case NaviFileType.NlmFile:
                    {
                        var machineInfoList = LmdauMachineParameters.GetInstance();
                        var fileConverter = NlmFileConverter.GetInstance();
                        return new CompatibleMarkingFileReader(machineInfoList, fileConverter);
                    }
                case NaviFileType.ZlmFile:
                    {
                        var machineInfoList = LmuMachineParameters.GetInstance();
                        var fileConverter = ZlmFileConverter.GetInstance();
                        return new CompatibleMarkingFileReader(machineInfoList, fileConverter);
                    }
            }
        }

        /// <summary>
        /// 指定したファイルのバックアップ名を返します。
        /// </summary>
        /// <param name="path">バックアップ名を調べる対象のファイルのパス。</param>
        /// <returns>バックアップ名。</returns>
        internal static string GetBackupName(string path)
        {
            // The name is the file name with its extension removed; a null from PathHelper becomes
            // an empty string, so callers never receive null.
            ThrowIf.FileNotFound(path, "path");
            string backupName = PathHelper.GetFileNameWithoutExtension(path);
            return backupName ?? string.Empty;
        }

        /// <summary>
        /// 指定したファイルの機種名を返します。
        /// </summary>
        /// <param name="path">機種名を調べる対象のファイルのパス。</param>
        /// <returns>機種名。</returns>
        internal static string GetModelName(string path)
        {
            ThrowIf.FileNotFound(path, "path");
            NaviFileType fileType = ConversionUtil.GetInstance().ConvertToFileType(path);
            // The model name is read from the file's own model section by the section converter
            // for its format; a null name becomes an empty string.
            switch (fileType)
            {
                case NaviFileType.NlmFile:
                    return NlmModelSectionConverter.GetNameFromFile(path) ?? string.Empty;
                case NaviFileType.ZlmFile:
                    return ZlmModelSectionConverter.GetNameFromFile(path) ?? string.Empty;
                default:
                    throw new NotSupportedException("対応していないファイルタイプです。: " + fileType);
            }
        }

        /// <summary>
        /// アーカイブファイルとして読み込み処理を行います。
        /// </summary>
        /// <param name="requestData">変換オプションを示すインスタンス。</param>
        /// <returns>変換後のファイルの情報を示すインスタンス。</returns>
        internal ArchivedFileLocalData ReadArchiveData(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, "requestData");
            // The context object lives for the whole read and is disposed when the block exits,
            // including when the read throws.
            using (new MachineParameterContext(requestData.TargetMachineParameters))
            {
                var archFileLocalData = InternalReadArchiveData(requestData);
                // A null result from the internal read is reported as warning E2501 rather than
                // returned.
                if (archFileLocalData == null)
                {
                    throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Warning);
                }
                return archFileLocalData;
            }
        }

        /// <summary>
        /// 取込ファイルとして読み込み処理を行います。
        /// </summary>
        /// <param name="requestData">変換オプションを示すインスタンス。</param>
        /// <returns>変換後のファイルの情報を示すインスタンス。</returns>
        internal ArchivedFileReadData ReadImportData(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, "requestData");
            // Same pattern as ReadArchiveData: the import read runs inside the target machine
            // context, and a null result becomes warning E2501.
            using (new MachineParameterContext(requestData.TargetMachineParameters))
            {
                var archFileReadData = InternalReadImportData(requestData);
                if (archFileReadData == null)
                {
                    throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Warning);
                }
                return archFileReadData;
            }
        }

        /// <summary>
        /// アーカイブファイルとして読み込み処理を行います。
        /// </summary>
        /// <param name="requestData">変換オプションを示すインスタンス。</param>
        /// <returns>変換後のファイルの情報を示すインスタンス。</returns>
        private ArchivedFileLocalData InternalReadArchiveData(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, "requestData");
            var currParams = requestData.TargetMachineParameters;
            // Checked here as well as in CreateConverterContext because the model name and default
            // root file below are taken from these parameters.
            if (currParams == null)
            {
                const string errorMessage = "requestData.TargetMachineParameters is NULL";
                throw new ArgumentException(errorMessage, "requestData");
            }

            var packUtil = PackagingUtil.GetInstance();
            // Source parameters come from the list chosen in Create, looked up by the source model
            // name given in the request.
            var sourceMachineParams = _machineInfoList.GetParameters(requestData.SourceModelName);
            var modelName = currParams.ModelName;
            var convContext = CreateConverterContext(sourceMachineParams, requestData);
            // Missing or empty INI input gives InvalidData instead of an exception; the "?? true"
            // treats a null InputData as empty.
            if (convContext.InputData?.IsEmpty() ?? true)
            {
                return ArchivedFileLocalData.InvalidData;
            }

            // The converter result is null when conversion produced no marking file, and that case
            // also ends in InvalidData.
            var tuple = ConvertSettingFile(_fileConverter, convContext);
            var markFile = tuple?.Item1;
            var logs = tuple?.Item2;
            if (markFile == null)
            {
                return ArchivedFileLocalData.InvalidData;
            }

            // Backup info always records the ZlmFile type and the current navigator and spec
            // versions, whatever the source format, together with the target model name.
            var backupInfo = new BackupInfo(NaviFileType.ZlmFile, modelName, NaviVersion.Current, SpecVersion.Current);
            // This root file, stamped at conversion time, is the one stored in the result, not the
            // one inside the conversion context.
            var rootFile = packUtil.CreateDefaultRootFile(DateTime.Now, currParams);
            var env = packUtil.CreateDefaultEnvironmentSetting(currParams, false);
            var infoList = new LmFileInfoList();
            var packFileList = new PackageFileList();
            var packFileMgr = new PackageFileManager(packFileList, infoList);
            var refResourceList = new CachedResourceInfo();
            var counterList = new CounterList();
            // Fills rootFile, refResourceList, counterList and the package lists in place, so it
            // must run before they are stored below.
            AddMarkingFile(markFile, rootFile, refResourceList, counterList, packFileMgr, infoList, requestData.WorkingDir);

            var functionLimitCheker = packUtil.CreateFunctionLimitChecker(currParams);
            // Filtering runs after the marking file has been added, so the target machine's
            // function limits are applied to the root file as filled above.
            packUtil.Filter(rootFile, functionLimitCheker);
            // The filter results stored in the result are a new, empty instance, not the output of
            // the Filter call above.
            var laserFilter = new MarkingDataFilterResults();

            var archFileData = new ArchivedFileLocalData();
            archFileData.SetBackupInfo(backupInfo);
            archFileData.SetRootFile(rootFile);
            archFileData.SetPackageFileList(packFileList);
            archFileData.SetLmFileInfoList(infoList);
            archFileData.SetAltpInfo(null);
            archFileData.SetEnvironmentSetting(env);
            archFileData.SetReferenceResourceList(refResourceList);
            archFileData.SetFilterResults(laserFilter);
            archFileData.SetCounterList(counterList);
            archFileData.SetFileConversionLog(logs);
            return archFileData;
        }

        /// <summary>
        /// 取込ファイルとして読み込み処理を行います。
        /// </summary>
        /// <param name="requestData">変換オプションを示すインスタンス。</param>
        /// <returns>変換後のファイルの情報を示すインスタンス。</returns>
        private ArchivedFileReadData InternalReadImportData(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, "requestData");
            var packUtil = PackagingUtil.GetInstance();
            var sourceMachineParams = _machineInfoList.GetParameters(requestData.SourceModelName);
            var convContext = CreateConverterContext(sourceMachineParams, requestData);
            if (convContext.InputData?.IsEmpty() ?? true)
            {
                return ArchivedFileReadData.InvalidData;
            }
            var tuple = ConvertSettingFile(_fileConverter, convContext);
            var markFile = tuple?.Item1;
            var logs = tuple?.Item2;
            if (markFile == null)
            {
                return ArchivedFileReadData.InvalidData;
            }

            // The import read builds the same lists as the archive read but skips backup info,
            // environment settings and function-limit filtering. TargetMachineParameters is not
            // null here, because CreateConverterContext has already thrown on null.
            var rootFile = packUtil.CreateDefaultRootFile(DateTime.Now, requestData.TargetMachineParameters);
            var infoList = new LmFileInfoList();
            var packFileList = new PackageFileList();
            var packFileMgr = new PackageFileManager(packFileList, infoList);
            var refResourceList = new CachedResourceInfo();
            var counterList = new CounterList();
            AddMarkingFile(markFile, rootFile, refResourceList, counterList, packFileMgr, infoList, requestData.WorkingDir);

            var archFileData = new ArchivedFileReadData();
            archFileData.SetPackageFileList(packFileList);
            archFileData.SetLmFileInfoList(infoList);
            archFileData.SetRootFile(rootFile);
            archFileData.SetCounterList(counterList);
            archFileData.SetFileConversionLog(logs);
            return archFileData;
        }

        /// <summary>
        /// マーキングデータ変換に必要な情報を設定したインスタンスを生成します。
        /// </summary>
        /// <param name="sourceMachineParameters">変換元の機種情報を示すインスタンス。</param>
        /// <param name="requestData">変換オプションを示すインスタンス。</param>
        /// <returns>生成した変換に必要な情報を設定したインスタンス。</returns>
        private FileConversionContext CreateConverterContext(IniFileData sourceMachineParameters, FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, "requestData");
            ThrowIf.Null(sourceMachineParameters, "sourceMachineParameters");
            var currParams = requestData.TargetMachineParameters;
            if (currParams == null)
            {
                const string errorMessage = "requestData.TargetMachineParameters is NULL";
                throw new ArgumentException(errorMessage, "requestData");
            }
            // The whole source file is read as INI data up front; its emptiness is what the
            // callers test before converting.
            var iniFile = IniFileReaderEx.ReadAllValues(requestData.SourceFilePath);
            // This root file serves only as the converter's target; the read methods build a
            // separate root file for their result.
            var rootFile = new RootFile(DateTime.Now, currParams.ModelName);
            // WorkingDir is left empty and TargetEnvironment null in the context; the request's
            // working directory is used only later, when the marking file is added.
            return new FileConversionContext
            {
                InputData = iniFile,
                TargetMachineParameters = currParams,
                Logger2 = FileConversionLogger.GetInstance(),
                Validator = new CompatibleFileValidator(),
                TargetRootFile = rootFile,
                SourceMachineParameters = sourceMachineParameters,
                TargetEnvironment = null,
                WorkingDir = string.Empty,
                UseExternalSensor = requestData.UseExternalSensor
            };
        }

        /// <summary>
        /// 互換ファイルとマーキングデータ間で変換を行います。
        /// </summary>
        /// <param name="converter">ファイルタイプに対応した変換処理を示すインスタンス。</param>
        /// <param name="convContext">変換に必要な情報を設定したインスタンス。</param>
        /// <returns>変換後のマーキングファイルを示すインスタンス。</returns>
        private Tuple<MarkingFile, string> ConvertSettingFile(CompatibleMarkingFileConverter converter, FileConversionContext convContext)
        {
            ThrowIf.Null(converter, "converter");
            ThrowIf.Null(convContext, "convContext");
            MarkingFile markFile = null;
            var logger = FileConversionLogger.GetInstance();
            string sessionID = string.Empty;
            IList<string> tuple = null;
            // The finally block ends the log session even if Read throws, so a session begun here
            // is not left open; the exception still propagates to the caller.
            try
            {
                sessionID = logger.BeginLogSession();
                markFile = converter.Read(convContext);
            }
            finally
            {
                tuple = logger.EndLogSession(sessionID);
            }

            // Log entries are formatted only when a marking file came out; otherwise the ended
            // session's entries are dropped and null is returned.
            if (markFile != null)
            {
                string logs = logger.FormatLogs(tuple);
                return Tuple.Create(markFile, logs);
            }
            return null;
        }

        /// <summary>
        /// マーキングファイルを追加します。
        /// </summary>
        /// <param name="markFile">マーキングファイルを示すインスタンス。</param>
        /// <param name="rootFile">ルートファイルを示すインスタンス。</param>
        /// <param name="refResourceList">参照リソース情報を示すインスタンス。</param>
        /// <param name="counterList">カウンタリストを示すインスタンス</param>
        /// <param name="packFileManager">パッケージ化対象ファイルリストを管理するインスタンス。</param>
        /// <param name="infoList">ファイル管理リストを示すインスタンス。</param>
        /// <param name="workingDir">マーキングファイルに含まれるファイルの展開先。</param>
        private void AddMarkingFile(MarkingFile markFile, RootFile rootFile, CachedResourceInfo refResourceList, CounterList counterList, PackageFileManager packFileManager, LmFileInfoList infoList, string workingDir)
        {
            ThrowIf.Null(markFile, "markFile");
            ThrowIf.Null(rootFile, "rootFile");
            ThrowIf.Null(refResourceList, "refResourceList");
            ThrowIf.Null(counterList, "counterList");
            ThrowIf.Null(packFileManager, "packFileManager");
            ThrowIf.Null(infoList, "infoList");
            // The working directory must already exist, since it is where the marking file's
            // contents are placed.
            ThrowIf.DirectoryNotFound(workingDir, "workingDir");

            var packUtil = PackagingUtil.GetInstance();
            // Record number 0 is used throughout because each read handles exactly one marking
            // file.
            int recordNo = 0;
            // Preparation works on record 0 first; the resource and counter lists are then washed
            // for the same record, in this order.
            packUtil.PrepareArchiveFile(recordNo, markFile, rootFile, refResourceList, counterList);
            packUtil.WashReferenceResourceList(refResourceList, recordNo);
            packUtil.WashCounterList(counterList, recordNo, false);

            // The file number is read after preparation, and any existing record 0 is removed
            // before adding, so that record holds only this marking file.
            var fileno = rootFile.FileInfo.Fileno;
            packFileManager.RemoveMarkingFile(recordNo);
            packFileManager.AddMarkingFile(recordNo, markFile, workingDir, fileno, true);
        }

        /// <summary>
        /// 機種情報リストを示すインスタンス。
        /// </summary>
        private readonly CompatibleMachineParameters _machineInfoList;

        /// <summary>
        /// 適切な型のファイル変換処理を示すインスタンス。
        /// </summary>
        private readonly CompatibleMarkingFileConverter _fileConverter;
    }
}
