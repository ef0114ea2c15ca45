/*
 * Registers a DXF figure file as a laser marker resource; this is the DXF variant of
 * PutGraphicFileCommandActionBase, accepting only the DXF type and no options. ReadAndConvertFile
 * copies the file to the working directory and builds a VecConvertParameter with no root file. It
 * then checks that the data can be upgraded to a VEC extended file and regenerates the converted
 * file at the current machine VecScale. Finally it creates the resource from the resolved graphic
 * and size cache paths. A VSD generation error gives FailedConvertingLogo, and any other failed
 * upgrade check gives DxfFileFormatError.
 */
using System.Collections.Generic;
using System.IO;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmUtil.Core;
using LmVect;
using LmVect.LogoConv;

namespace LmUtil.Actions {

    class PutDxfGraphicFileCommandAction: PutGraphicFileCommandActionBase
    {
        protected override InterpretedArgs CreateNewInterpretedArgs() {
            return new InterpretedArgs();
        }

        protected override IEnumerable<LmFileType> GetSupportedTypes()
        {
            yield return LmFileType.DxfFile;
        }

        /// <summary>
        /// The extra arguments are not inspected, so any that are given are accepted.
        /// </summary>
        protected override ResultCode SetOptions( string[] args, InterpretedArgs interpretedArgs) {
            return ResultCode.OK;
        }

        protected override void ResolveOptions( InterpretedArgs interpretedArgs) {
        }

        protected override ResultCode ReadAndConvertFile( InterpretedArgs interpretedArgs,
            out ResourceFile resourceFile)
        {
            // resourceFile stays null on every error return.
            resourceFile = null;

            // 指定の図ファイル(DXFファイル)を一時ディレクトリにコピー
            string winFilePath = CopyToWorkingDir( interpretedArgs);

            // 図ファイル(ベクトルデータ ないしは DXFファイル)から、
            // グラフィックファイル / サイズキャッシュファイル を自動生成
            RootFile rootFile = null;
            VecConvertParameter vecConvParam = VecConvertParameterFactory.GetInstance().Create( winFilePath, 
                rootFile, FunctionLimitChecker.Current);
            // The using block disposes the parameter on every return path, including the early
            // error returns.
            using( vecConvParam)
            {   // 引数解釈結果からVecConvertParameterを生成 
                vecConvParam.IsFixedVecConvertParameter = false;

                LogoFileRegistrationSpec fileRegSpec = LogoFileRegistrationSpec.GetInstance();

                // 図データからシステムが確保可能な作業用一時ファイルが生成可能か確認
                if ( !fileRegSpec.CanUpgradeVecExFile( vecConvParam, out string failureReason)) 
                {
                    // The intermediate error code set during the check decides which of the two
                    // failure codes is returned.
                    string intermediateErrorCode = vecConvParam.IntermediateDataGenerationErrorCode;
                    if( StringHelper.CompareOrdinal( EnumHelper.GetErrorCode( 
                        VecReturnCode.VsdGenerateError), intermediateErrorCode))
                    {
                        return ResultCode.FailedConvertingLogo;
                    }

                    return ResultCode.DxfFileFormatError;
                }

                // The original file's last write time is read before conversion and passed on when
                // resolving the converted file paths.
                System.DateTime vecFileDataModified 
                        = LmCore.Utility.WinFileSystemHelper.GetLastWriteTime( vecConvParam.OriginalFilePath);
                    
                // 現在の系定数を取得
                MachineParameters machineParams = ServiceLocator.Instance
                    .GetService< ISharedEditingContextProvider>().GetCurrentMachineParameters();
                
                // 変換前の元図を再度変倍し、一時データが保持する既存のベクトルデータの置き換えを実施
                VecExConversion.GetInstance().GenerateConvertedFileWithoutVecData(
                    vecConvParam, machineParams.VecScale);

                (string gvdFilePath, string sizeCacheFilePath)
                    = ResolveConvertedFilePaths( vecConvParam, vecFileDataModified);

                // 編集中のマーキングファイルに取り込まれるのと同様に、
                // リソースファイルを生成
                resourceFile = fileRegSpec.CreateNewResource( gvdFilePath, string.Empty, sizeCacheFilePath);
            }

            return ResultCode.OK;
        }
    }
}
