/*
 * Saves the font file bound to a given font slot on the laser marker to a path on the PC. Execute
 * parses the slot token and destination with InterpretArgs, then looks up the marker's font files
 * for that slot. It fetches the first match into the working directory, converts that temporary
 * file in place with FontConverter, and copies it to the resolved destination, overwriting any
 * existing file. Each failing step returns its own ResultCode and stops there, so later steps
 * never run on a missing or half-fetched file.
 */
using System;
using System.IO;
using System.Linq;
using LmCore;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using LmUtil.Core;
using ConstantValues = LmData.Properties.Constants;

namespace LmUtil.Actions {
    /// <summary>レーザマーカ本体の文字フォント種に紐付く文字フォントファイルを
    /// Windows PC ドライブ上に保存するコマンドアクションです。
    /// </summary>
    class GetFontFileCommandAction: ICommandAction 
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

            // 文字フォント確認

            LmUtilFileManager fileManager = actionParameter.TargetMarker.GetFileManager();

            int specifiedSlotNo = interpretedArgs.SlotNo;

            // ToArray fixes the sequence, so the Count and First calls below see the same items.
            var fontFiles 
                = LmUtilResourceFileUtil.GetInstance()
                .FindFontFiles( fileManager, specifiedSlotNo).ToArray();
                
            // If no font is registered for the slot, the result is FileNotExist; if several match,
            // only the first is exported.
            if( 0 == fontFiles.Count())
            { 
                return new ResultInfo( ResultCode.FileNotExist);
            }

            // 文字フォントファイル出力

            var fontFile = fontFiles.First();

            // The temporary name is "f" plus the slot number, so slot 3 becomes "f3" in the
            // working directory.
            string tempFileName = "f" + specifiedSlotNo.ToString();
            string tempFilePath = Path.Combine( 
                LmUtilGlobalData.GetInstance().WorkingDirPath, tempFileName);

            // Each match pairs a slot number (Key) with the marker's file info (Value), and only
            // the file info is needed to fetch the data.
            ResultCode retrievingResult = LmUtilResourceFileUtil.GetInstance()
                .RetrieveFile( fileManager, tempFilePath, fontFile.Value);
            if( ResultCode.OK != retrievingResult)
            {
                return new ResultInfo( retrievingResult);
            }

// Both flags come from the matched slot number and tell the converter how to treat the data.
;           bool is2DFontFilePath 
                = ConstantValues.Default.FontSlotNo2D == fontFile.Key;
            bool isGbFontFilePath  
                = FontSlot.IsGbFont( fontFile.Key);
            
            // Source and destination are the same path, so the converted content replaces the
            // fetched file before it is copied out.
            FontConverter.ConvertFonxToFon( tempFilePath, tempFilePath, 
                is2DFontFilePath, isGbFontFilePath);

            // Any exception from resolving the path or copying is reported as FailedSavingFile,
            // and the exception itself is discarded.
            try
            {
                string exportingPath = interpretedArgs.GetResolvedFilePath( fontFile.Value);

                // The third argument true overwrites an existing file at the destination.
                File.Copy( tempFilePath, exportingPath, true);
            } catch
            {
                // PC出力エラー
                return new ResultInfo( ResultCode.FailedSavingFile);
            }
            
            return new ResultInfo( ResultCode.OK);
        }

        #region 内部クラス

        /// <summary>
        /// Holds the parsed arguments; ExportingPath can only be set from outside, so callers get
        /// the final path only through GetResolvedFilePath.
        /// </summary>
        private class InterpretedArgs
        {
            public int SlotNo { get; set; }
            public string ExportingPath { private get; set; }
            public bool IsDirectory { get; set; }

            /// <summary>
            /// For a directory destination, the first call appends the public file name and clears
            /// IsDirectory, so a second call returns the same full path instead of appending the
            /// name again. For example, "C:\out" becomes "C:\out\&lt;public name&gt;".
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
        /// is checked earlier. An unrecognised slot token (ToFontSlotNo returns -1) gives
        /// ParameterError.
        /// </summary>
        private static ResultCode InterpretArgs( string[] args, InterpretedArgs interpretedArgs) 
        {
            if( 2 > args.Length)
            {
                throw new UnreachableException( "ParameterErrorを事前に検出できていません。");
            }
            // 第1引数
            string slotToken = args[ 0];

            int slot = FontFileUtil.ToFontSlotNo( slotToken);
            if( -1 == slot)
            {
                return ResultCode.ParameterError;
            }

            // The slot token plus the font file extension is the default name the validator uses
            // when the second argument names a directory.
            string fileName = slotToken 
                + LmFileTypeExtention.GetFileExtension( LmFileType.FontFile);

            // 第2引数
            ResultCode destinationParamResult = CommandArgsGenericValidator.ValidateDirectoryOrFilePath( args[ 1], fileName,
                out string exportingPath, out bool isDirectory);
            if( ResultCode.OK != destinationParamResult)
            {
                return destinationParamResult;
            }

            // An explicit file path must have an extension that maps to FontFile, otherwise
            // FileNameError; directories skip this check because the name is built later.
            if( !isDirectory)
            {
                LmFileType exportingFileType 
                    = LmFileTypeExtention.GetFileType( exportingPath);
                if( LmFileType.FontFile != exportingFileType)
                {
                    return ResultCode.FileNameError;
                }
            }

            // 引数独自の制約による確認
            // 汎用チェックに通らない引数はなし

            interpretedArgs.SlotNo = slot;
            // The holder is written only after every check has passed.
            interpretedArgs.ExportingPath = exportingPath;
            interpretedArgs.IsDirectory = isDirectory;

            return ResultCode.OK;
        }

        #endregion

    }

}// end of namespace LmUtil.Actions
