/*
 * Exports a marking file, chosen by its file number on the laser marker, to the PC as either an
 * LZS package or an XML file. Execute parses the number, the destination and an optional Format=
 * option, then creates an empty retrieving directory. It fetches the marking file and every logo
 * or TrueType resource it references into that directory. It copies the marker's counter current
 * values into the file and attaches the collected resources as its root, then writes the chosen
 * format. The retrieving directory is deleted in a finally block on every path. Only save failures
 * become FailedSavingFile; other exceptions leave Execute.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using LmCore;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using LmCore.Xml;
using LmUtil.Core;

namespace LmUtil.Actions {
  
    /// <summary>マーキングファイルを
    /// Windows PC ドライブ上に保存するコマンドアクションです。
    /// </summary>
    class GetMarkingFileCommandAction: ICommandAction 
    {

        /// <returns>戻り値リソースを返します。</returns>
        public ResultInfo Execute( CommandActionParameter actionParameter) {
            // コマンド引数確認

            string[] commandArgs = actionParameter.CommandArguments;

            var interpretedArgs
                = new InterpretedArgs();
            // InterpretArgs also fixes the output format, so nothing after this point inspects the
            // option again.
            ResultCode validationResult = InterpretArgs( commandArgs, interpretedArgs);
            if( ResultCode.OK != validationResult) {
                return new ResultInfo( validationResult);
            }

            // 作業用一時ディレクトリ確認
            
            string tempDir = LmUtilSystemDirectory.CreateEmptySubDirectory(
                LmUtilGlobalData.GetInstance().WorkingDirPath,
                LmUtilSystemDirectory.RetrievingDirName);

            // The try/finally covers every step after the retrieving directory exists, so early
            // returns and exceptions also remove it.
            try
            {
                LmUtilFileManager fileManager = actionParameter.TargetMarker.GetFileManager();

                // 第1引数に指定のFileNoからマーキングファイルを生成

                ResultCode markFileConversionResult = ConvertToMarkingFile( 
                    interpretedArgs, fileManager, tempDir, out MarkingFile markingFile);
                // A missing file number, a failed fetch or a failed conversion each returns its
                // own code here.
                if( ResultCode.OK != markFileConversionResult)
                {
                    return new ResultInfo( markFileConversionResult);
                }

                // Any failure inside RetrieveRefResources is reported as
                // FailedGettingRefResources.
                if( ResultCode.OK != RetrieveRefResources( fileManager, markingFile, 
                    tempDir, out RootFile refRootFile))
                {
                    return new ResultInfo( ResultCode.FailedGettingRefResources);
                }

                // This must run after both fetches, because it needs the converted marking file
                // and the root built from its resources.
                ResolveMarkingFile( markingFile, fileManager, refRootFile);

                try
                {
                    string exportingPath = interpretedArgs.GetResolvedFilePath();
                    // FileType was fixed while parsing arguments. XML output needs the marker's
                    // flying setting and the environment settings, while LZS output needs the
                    // model name.
                    if( NaviFileType.XmlFile == interpretedArgs.FileType)
                    {
                        CommonFlyingSetting flyingSetting 
                            = actionParameter.TargetMarker.FlyingSetting;
                        IEnvironmentSettingProvider envSettingProvider 
                            = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();

                        ExportMarkingFileToXmlFile( markingFile, 
                            flyingSetting, envSettingProvider, exportingPath);
                    } else 
                    {
                        string modelName = actionParameter.TargetMarker.ModelName;

                        ExportMarkingFileToLzsFile( markingFile, 
                            refRootFile, exportingPath, modelName);
                    }
                    
                } catch( Exception e)
                {
                    // Only exceptions in which FindException locates a SaveException are handled
                    // here.
                    Exception saveExc = e.FindException< LmCore.Utility.SaveException>();
                    if( null == saveExc)
                    {
                        // Any other exception is rethrown, and the finally block still removes the
                        // retrieving directory.
                        throw e;
                    }

                    string detailedLogText = string.Empty;
                    // When the save failure wraps an XMarkFileWriteException, its message becomes
                    // DetailedLogText; otherwise the log text stays empty.
                    if( saveExc.InnerException is XMarkFileWriteException xmlExc)
                    {
                        detailedLogText = xmlExc.Message;
                    }

                    return new ResultInfo( ResultCode.FailedSavingFile) { DetailedLogText = detailedLogText};
                }


                return new ResultInfo( ResultCode.OK);
            } finally 
            {   // 本コマンドアクションが使用した一時リソース削除
                WinFileSystemHelper.DeleteDirectory( tempDir);
            }
        }

        #region 内部クラス
        /// <summary>
        /// FileType starts as UnknownFile until ResolveFileType sets it, and FormatString stays
        /// null until a valid Format= option is accepted.
        /// </summary>
        private class InterpretedArgs 
        {
            public NaviFileType FileType { get; private set; }
                = NaviFileType.UnknownFile;

            public string ExportingPath { private get; set; }
            public int SpecifiedFileNo { get; set; }
            public bool IsDirectory { get; set; }

            public string FormatString { get; set; }
            private static readonly string Format_LZS = "LZS";
            private static readonly string Format_XML = "XML";

            /// <summary>
            /// Once a format has been accepted, later Format= options are ignored and return OK, so
            /// the first valid one wins. For example, "Format=xml" has the prefix stripped to
            /// "xml", which matches "XML" ignoring case and stores "XML". Any other value returns
            /// ParameterOutOfRange and leaves FormatString null.
            /// </summary>
            public ResultCode TrySetFormat( string parameter)
            {
                if( null != FormatString)
                {
                    return ResultCode.OK;
                }

                string value = parameter.Remove( 0, ParamPrefix_Format.Length);
                foreach( var format in new string[] { Format_LZS, Format_XML})
                {
                    if( StringHelper.CompareOrdinalIgnoreCase( value, format))
                    {
                        FormatString = format;
                        return ResultCode.OK;
                    }
                }

                return ResultCode.ParameterOutOfRange;
            }

            /// <summary>
            /// A marker package type reported by PackagingUtil takes priority. Otherwise the XML
            /// extension is compared ignoring case. A null or empty path, or any other extension,
            /// gives UnknownFile.
            /// </summary>
            public static NaviFileType DetermineFileType( string path)
            {
                NaviFileType fileType = PackagingUtil.GetInstance().ConvertToFileType( path);
                if( NaviFileType.MarkerFile == fileType)
                {
                    return NaviFileType.MarkerFile;
                }

                string xmlFileExt = NaviFileTypeExtensions.GetFileExtension( NaviFileType.XmlFile);
                if( !string.IsNullOrEmpty( path)
                    && StringHelper.CompareOrdinalIgnoreCase( xmlFileExt, PathHelper.GetExtension( path)))
                {
                    return NaviFileType.XmlFile;
                }

                return NaviFileType.UnknownFile;
            }

            /// <summary>
            /// A directory destination or an explicit format decides the type from the format,
            /// falling back to LZS when no format was given. For example, a directory with no
            /// option compares "XML" with "LZS", finds no match, and selects MarkerFile. Only a
            /// file path without Format= takes its type from the path.
            /// </summary>
            public void ResolveFileType( string path, bool isDirectory)
            {
                if( isDirectory || !string.IsNullOrEmpty( FormatString)) {
                    bool isXmlFormat 
                        = StringHelper.CompareOrdinalIgnoreCase( Format_XML, FormatString ?? Format_LZS);

                    FileType = isXmlFormat ? NaviFileType.XmlFile : NaviFileType.MarkerFile;
                    return;
                }

                FileType = DetermineFileType( path);
            }

            /// <summary>
            /// For a directory destination, the first call appends a name built from FileType and
            /// the file number, then clears IsDirectory so repeated calls return the same path.
            /// </summary>
            public string GetResolvedFilePath()
            {
                if( IsDirectory)
                {
                    string fileName = BuildFileName( FileType, SpecifiedFileNo);
                    ExportingPath = Path.Combine( ExportingPath, fileName);

                    IsDirectory = false;
                }

                return ExportingPath;
            }

            /// <summary>
            /// The number is padded to at least four digits, so XmlFile with 7 gives "XML0007" plus
            /// the XML extension, and MarkerFile with 12 gives "LZS0012" plus the marker extension.
            /// Larger numbers are not truncated.
            /// </summary>
            public string BuildFileName( NaviFileType fileType, int fileNo)
            {
                string format = NaviFileType.XmlFile == fileType ? Format_XML : Format_LZS;

                return $"{format}{fileNo:0000}{NaviFileTypeExtensions.GetFileExtension( fileType)}";
            }
        }

        #endregion

        #region 引数解釈

        /// <summary>
        /// Checks run in this order: file number, destination, options from the third argument on,
        /// then the output type and its agreement with an explicit path. At least two arguments are
        /// expected; fewer throws UnreachableException.
        /// </summary>
        private static ResultCode InterpretArgs( string[] args, InterpretedArgs interpretedArgs)
        {
            if( 2 > args.Length)
            {
                throw new UnreachableException( "ParameterErrorを事前に検出できていません。");
            }

            // 第1引数
            ResultCode fileNoParamResult 
                = CommandArgsGenericValidator.ValidateMarkFileNo( args[ 0], out int fileNo);

            if( ResultCode.OK != fileNoParamResult)
            {
                return fileNoParamResult;
            }

            // This LZS-form name is used here only as the validator's default name. In directory
            // mode the exported name is rebuilt later from the resolved FileType.
            string specifiedNoFileName = interpretedArgs.BuildFileName( NaviFileType.MarkerFile, fileNo);

            // 第2引数
            ResultCode exportingParamResult 
                = CommandArgsGenericValidator.ValidateDirectoryOrFilePath( args[ 1], specifiedNoFileName,
                    out string exportingPath, out bool isDirectory);
            
            if( ResultCode.OK != exportingParamResult)
            {
                return exportingParamResult;
            }

            // 引数独自の制約による確認
            ResultCode optionSetResult 
                = SetOptions( args.Skip(2).ToArray(), interpretedArgs);

            if( ResultCode.OK != optionSetResult)
            {
                return optionSetResult;
            }

            // This must follow SetOptions, because the format option decides the type for
            // directories and option-given formats.
            interpretedArgs.ResolveFileType( exportingPath, isDirectory);

            // For an explicit file path, an unrecognised extension gives FileNameError. A
            // recognised one that disagrees with the chosen format, such as an XML path with
            // Format=LZS, gives ParameterError. Without Format= both come from the same path, so
            // only the first check can fail.
            if ( !isDirectory) 
            {
                NaviFileType path = InterpretedArgs.DetermineFileType( exportingPath);
                if( NaviFileType.UnknownFile == path) {
                    return ResultCode.FileNameError;
                }
                if( interpretedArgs.FileType != path) {
                    return ResultCode.ParameterError;
                }
            }

            interpretedArgs.SpecifiedFileNo = fileNo;
            interpretedArgs.ExportingPath = exportingPath;
            interpretedArgs.IsDirectory = isDirectory;

            return ResultCode.OK;
        }

        /// <summary>
        /// Only one rule is registered: arguments matching the Format= prefix go to TrySetFormat,
        /// and the interpreter's combined result is returned.
        /// </summary>
        private static ResultCode SetOptions( string[] args, InterpretedArgs interpretedArgs) 
        {
            var optionInterpretationRules = new List<( OmittableCommandArgMatcher, OmittableCommandArgSetter)>() {
                ( 
                    ( p) => OmittableCommandArgsInterpreter.IsMatch( p, ParamPrefix_Format, true), 
                    ( p) => interpretedArgs.TrySetFormat( p)
                ),
            };

            return OmittableCommandArgsInterpreter.InterpretArgs( args, optionInterpretationRules);
        }

        #endregion
        #region マーキング替え

        /// <summary>
        /// TrySetFormat also uses this prefix, to strip it from the option before comparing the
        /// value.
        /// </summary>
        private static readonly string ParamPrefix_Format = "Format=";

        /// <summary>
        /// Takes the first marking file whose Fileno equals the requested number. It fetches that
        /// file into the retrieving directory under the Windows file name from
        /// WorkgroupSynchronizer, then converts it. markingFile is null on every non-OK return.
        /// </summary>
        private ResultCode ConvertToMarkingFile( InterpretedArgs interpretedArgs, LmUtilFileManager fileManager, 
            string retrievingDir, out MarkingFile markingFile)
        {
            var markingFileInfos = fileManager.GetMarkingFileInfos();

            markingFile = null;
            LmFileInfo foundFileInfo = markingFileInfos.
                FirstOrDefault( f => f.Fileno == interpretedArgs.SpecifiedFileNo);
            if( null == foundFileInfo) {
                // 該当ファイルNoのマーキングファイル存在せず
                return ResultCode.FileNotExist;
            }

            string winFileName = WorkgroupSynchronizer.GetWinFileName( foundFileInfo);
            string winFilePath = Path.Combine( retrievingDir, winFileName);

            ResultCode retrievingResult = LmUtilMarkFileUtil.RetrieveMarkingFile( 
                fileManager, winFilePath, foundFileInfo);
            if( ResultCode.OK != retrievingResult) {
                return retrievingResult;
            }

            markingFile = LmFileConverter.ConvertToMarkingFile( foundFileInfo, winFilePath);

            if( null == markingFile) {
                // 既に外部のプロセスが一時ディレクトリ上のファイルを開いている等
                return ResultCode.FailedGettingFile;
            }

            return ResultCode.OK;
        }

        private void ResolveMarkingFile( MarkingFile markFile, 
            LmUtilFileManager fileManager, RootFile refRootFile)
        {
            SyncCounterCurrentValues( markFile, fileManager);
            markFile.SetCurrentRoot( refRootFile);
        }

        /// <summary>
        /// Does nothing when the file has no counters or the marker returns no value table for this
        /// file number. Otherwise the counters take the marker's current values.
        /// </summary>
        private void SyncCounterCurrentValues( MarkingFile markFile, LmUtilFileManager fileManager) 
        {
            var syncroniser = new CounterCurrentValueSynchronizer( markFile.FindCounters(false));
            if( !syncroniser.HasTargets()) {
                return;
            }
            int specifiedFileNo = markFile.FileInfo.Fileno;
            CounterCurrentValueTable currentValues 
                = fileManager.GetCounterCurrentValues( specifiedFileNo);

            if( null == currentValues) {
                return;
            }

            syncroniser.Synchronize( currentValues, false);
        }
        
        #endregion
        #region ファイルLZS化

        /// <summary>指定のマーキングファイルをLZSファイルに変換して出力します。</summary>
        /// <param name="markingFile">マーキングファイル</param>
        /// <param name="refRootFile">マーキングファイルで参照しているリソースファイルの情報を
        ///     保持した(仮想的な)ルートファイル</param>
        /// <param name="dstFilePath">出力先ファイルパス</param>
        /// <param name="dstModelName">出力先モデル名</param>
        private void ExportMarkingFileToLzsFile( MarkingFile markingFile, RootFile refRootFile, 
            string dstFilePath, string dstModelName)
        {
            // 作業用一時ディレクトリ作成、終了時削除
            string workingDir = LmUtilSystemDirectory.CreateEmptySubDirectory(
                LmUtilGlobalData.GetInstance().WorkingDirPath, LmUtilSystemDirectory.PackingDirName);
            // The packing directory is removed even when the export throws, and the exception
            // still reaches the save handling in Execute.
            try
            {
                FileExportUtil.GetInstance().ExportMarkFile( NaviFileType.MarkerFile, 
                    markingFile, refRootFile, dstFilePath, dstModelName, workingDir);

            } finally
            {
                WinFileSystemHelper.DeleteDirectory( workingDir);
            }
        }
        #endregion
        #region ファイルXML化

        /// <summary>
        /// SaveHelper supplies the path that the callback writes the XML to. The
        /// platform-compatible mode falls back to NotUsed when the provider returns null.
        /// </summary>
        private void ExportMarkingFileToXmlFile( MarkingFile markingFile, 
            CommonFlyingSetting flyingSetting, IEnvironmentSettingProvider envSettingProvider, string dstFilePath)
        {
            SaveHelper.SaveToLocalFile( ( tmpPath) => {
                    var wc = new XMarkFileWriteContext {
                        MarkFile = markingFile,
                        FlyingMode = flyingSetting.Mode,
                        FlyingTriggerMode = flyingSetting.Trigger,
                        PlatformCompatibleMode
                            = envSettingProvider.GetPlatformCompatibleMode()
                                ?? LmCore.MarkingData.PlatformCompatibleMode.NotUsed,
                        FuncLimChecker = FunctionLimitChecker.Current};

                    XMarkFileWriter writer = new XMarkFileWriter();

                    writer.Write( tmpPath, wc);
                }, dstFilePath);
            
            // After saving, read-only and hidden attributes are cleared and the last write time is
            // set to the marking file's modified date.
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes( dstFilePath);
            WinFileSystemHelper.SetLastWriteTime( dstFilePath, markingFile.DateModified);
        }

        #endregion

        /// <summary>指定のマーキングファイルが参照する外部ファイルを
        /// 本体から取得し、指定した一時ディレクトリに集約して保存します。</summary>
        /// <param name="fileManager">レーザーマーカ対象の独自ファイル管理</param>
        /// <param name="markingFile">参照元のマーキングファイル</param>
        /// <param name="retrievingDir">出力先ディレクトリパス</param>
        /// <param name="rootFile">出力した一時ファイルを含めたルートファイル情報</param>
        private ResultCode RetrieveRefResources( LmUtilFileManager fileManager, 
            MarkingFile markingFile, string retrievingDir, out RootFile rootFile) 
        {
            // The root takes the modified date of the marker's root file info. The file manager is
            // cast to FileManager to reach the marker's root file.
            var refRootFile = new RootFile(
                ((FileManager)fileManager).LmRootFileInfo.DateModified, string.Empty);

            // Resource keys are collected from logo and TrueType objects, with duplicates removed
            // ignoring case, so each resource is fetched once.
            IEnumerable<string> resourceKeyNames = markingFile
                .FindObjects< ResourcedObjectBase>( o => o is LogoObject || o is TrueTypeObject)
                .Select( ro => ro.DataResourceKey).Distinct( StringComparer.OrdinalIgnoreCase);

            var lmRootFile = ((FileManager)fileManager).LmRootFile;
            var files = lmRootFile.Files;
            LmUtilResourceFileUtil resourceFileUtil = LmUtilResourceFileUtil.GetInstance();

            foreach( var o in resourceKeyNames) {
                // Lookup ignores the extension, and keys with no matching marker file are skipped.
                LmFileInfo foundFileInfo = files.FindByFileNameIgnoreExtension(o);
                if( null == foundFileInfo) {
                    continue;
                }

                string winFilePath = Path.Combine( retrievingDir, foundFileInfo.Filename);

                // The first failed fetch stops the whole collection, with a null root and
                // FailedGettingRefResources.
                if( ResultCode.OK != resourceFileUtil.RetrieveFile( 
                    fileManager, winFilePath, foundFileInfo)) 
                {
                    rootFile = null;
                    return ResultCode.FailedGettingRefResources;
                }

                ResourceFile resource = LmFileConverter.ConvertToResourceFile( 
                    foundFileInfo, retrievingDir, lmRootFile);
                // A file that fetches but does not convert to a resource is skipped rather than
                // failing the export.
                if( null == resource) {
                    continue;
                }
                refRootFile.AddResource( resource);
            }

            rootFile = refRootFile;
            return ResultCode.OK;
        }
    }// end of class GetMarkingFileCommandAction

} // end of namespace LmUtil.Actions
