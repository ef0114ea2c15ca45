/*
 * Exports a logo image or source-figure file stored on the laser marker to the PC. Execute parses
 * the requested file name and destination, then finds the marker graphic file whose public name
 * matches the request ignoring case. It resolves the output path and requires its file type to
 * match the type of the requested name. It then fetches the file into the working directory and
 * writes it out, either by plain copy or by extracting the original from the VEC extended file.
 * Each failure maps to its own ResultCode, and any exception while writing becomes
 * FailedSavingFile.
 */
using System.IO;
using LmCore;
using LmCore.Session;
using LmCore.Utility;
using LmUtil.Core;
using LmVect.LogoConv;

namespace LmUtil.Actions {
    /// <summary>ロゴ画像または元図形式ファイルを
    /// Windows PC ドライブ上に保存するコマンドアクションです。
    /// </summary>
    class GetGraphicFileCommandAction: ICommandAction 
    {
        /// <returns>戻り値リソースを返します。</returns>
        public ResultInfo Execute( CommandActionParameter actionParameter) 
        {
            // コマンド引数確認

            string[] commandArgs = actionParameter.CommandArguments;

            // InterpretArgs fills this holder, and its values are only meaningful when it returns
            // OK.
            var interpretedArgs = new InterpretedArgs();
            ResultCode validationResult = InterpretArgs( commandArgs, interpretedArgs);
            if( ResultCode.OK != validationResult) {
                return new ResultInfo( validationResult);
            }

            string specifiedFileName = interpretedArgs.FileName;

            // レーザマーカ本体保持群中に図ファイルあるか確認

            LmUtilFileManager fileManager = actionParameter.TargetMarker.GetFileManager();

            // The match is made against the public names of the marker's graphic files, not
            // against their internal names.
            LmFileInfo fileInfo = FindGraphicFile( fileManager, specifiedFileName);
            if( null == fileInfo)
            {
                return new ResultInfo( ResultCode.FileNotExist);
            }

            // 第2引数 / 指定先ディレクトリまたはファイルパスの確認

            string exportingPath = interpretedArgs.GetResolvedFilePath( fileInfo);

            // 拡張子と出力形式の整合を確認

            LmFileType specifiedFileType
                = LmFileTypeExtention.GetFileType( specifiedFileName);

            // With an explicit destination, its extension must map to the same LmFileType as the
            // requested name. In directory mode the built name is the one that matched the
            // request.
            LmFileType exportingFileType 
                = LmFileTypeExtention.GetFileType( exportingPath);

            // A mismatch stops here with FileNameError, before anything is fetched from the
            // marker.
            if( specifiedFileType != exportingFileType) 
            {
                return new ResultInfo( ResultCode.FileNameError);
            }
            
            // 図ファイル出力

            string tempFilePath = Path.Combine( 
                LmUtilGlobalData.GetInstance().WorkingDirPath, specifiedFileName);
            // The temporary copy takes the requested name unchanged inside the working directory.
            ResultCode retrievingResult = LmUtilResourceFileUtil.GetInstance()
                .RetrieveFile( fileManager, tempFilePath, fileInfo);
            if( ResultCode.OK != retrievingResult)
            {
                return new ResultInfo( retrievingResult);
            }

            // Exceptions from either output path are reported as FailedSavingFile, and the
            // exception is discarded.
            try
            {
                LmFileType fileType = fileInfo.FileType;
                // Plain VEC files are copied unchanged. Every other type is stored as a VEC extended
                // file and its original is taken out through VecExFile,
                // which receives the machine's modified date.
                if( LmFileType.VecFile == fileType)
                {
                    File.Copy( tempFilePath, exportingPath, true);
                } else 
                {
                    VecExFileDecomposer vecExFile = VecExFile.GetDecomposer();
                    
                    vecExFile.ExtractOriginalFile( 
                        tempFilePath, exportingPath, fileInfo.DateModified, false);
                }
                
            } catch 
            {
                // PC出力エラー
                return new ResultInfo( ResultCode.FailedSavingFile);
            }

            return new ResultInfo( ResultCode.OK);
        }

        #region 内部クラス

        /// <summary>
        /// Holds the parsed arguments; the path is read back only through GetResolvedFilePath.
        /// </summary>
        private class InterpretedArgs
        {
            public string FileName { get; set; }
            public string ExportingPath { private get; set; }
            public bool IsDirectory { get; set; }

            /// <summary>
            /// For a directory destination, the first call appends the found file's public name and
            /// clears IsDirectory, so repeated calls return the same full path.
            /// </summary>
            public string GetResolvedFilePath( LmFileInfo fileInfo) 
            {
                if( IsDirectory)
                {
                    string fileName = LmUtilResourceFileUtil.BuildPublicFileName( fileInfo);
                    ExportingPath = Path.Combine( ExportingPath, fileName);

                    IsDirectory = false;
                }

                return ExportingPath;
            }

        }
        #endregion
        #region 引数解釈
         
        /// <summary>
        /// At least two arguments are expected; fewer throws UnreachableException because the count
        /// is checked earlier. The first argument is stored as given, and whether it exists is
        /// checked later in Execute.
        /// </summary>
        private static ResultCode InterpretArgs( string[] args, InterpretedArgs interpretedArgs) 
        {
            if( 2 > args.Length)
            {
                throw new UnreachableException( "ParameterErrorを事前に検出できていません。");
            }

            // 第1引数
            string fileName = args[ 0];

            // This placeholder is only the validator's default name; the real name for a directory
            // destination is built later from the found file.
            const string tempFileName = "temp";

            // 第2引数
            ResultCode destinationParamResult
                = CommandArgsGenericValidator.ValidateDirectoryOrFilePath( args[ 1], tempFileName,
                    out string exportingPath, out bool isDirectory);
            if( ResultCode.OK != destinationParamResult)
            {
                return destinationParamResult;
            }

            // 引数独自の制約による確認
            // 汎用チェックに通らない引数はなし

            interpretedArgs.FileName = fileName;
            interpretedArgs.ExportingPath = exportingPath;
            interpretedArgs.IsDirectory = isDirectory;

            return ResultCode.OK;
        }

        /// <summary>
        /// Scans the list from GetGraphicFileInfos(false) in order and returns the first entry
        /// whose public name equals the candidate ignoring case. Returns null when none matches.
        /// </summary>
        private static LmFileInfo FindGraphicFile( LmUtilFileManager fileManager, string candidate) 
        {
            var fileInfos = fileManager.GetGraphicFileInfos( false);
            foreach( var f in fileInfos) {
                string fileName = LmUtilResourceFileUtil.BuildPublicFileName( f);

                // ネーム出力機能でデータ名称を変更した可能性を考慮し、
                // ファイル名だけで検索対象を特定する
                if( StringHelper.CompareOrdinalIgnoreCase( fileName, candidate))
                {
                    return f;
                }
            }

            return null;
        }

        #endregion

    }

}// end of namespace LmUtil.Actions
