/*
 * Verifies a current-format marker file against the connected marker. Arguments are a file number
 * and a path that must be a MarkerFile. The file is imported directly into the decompressed
 * directory through OpenImportingFile, with no model conversion, and the base class's Verify and
 * ToResultInfo produce the result.
 */
using LmCore;
using LmCore.Packaging;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Actions
{
    internal class VerifyMarkingFileCommandAction : VerifyMarkingFileCommandActionBase
    {
        private class InterpretedArgs
        {
            public int TargetFileNo { get; set; }
            public string VerifyingFilePath { get; set; }
        }

        public override ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;

            var interpretedArgs = new InterpretedArgs();

            var resultCode = InterpretArgs(args, interpretedArgs);
            if (resultCode != ResultCode.OK)
            {
                return new ResultInfo(resultCode);
            }

            // Verify receives the local import function, and the binDir it outputs goes to
            // ToResultInfo.
            var result = Verify(InvokeImportAsCompatibleFile, actionParameter.TargetMarker, interpretedArgs.TargetFileNo, out var binDir);
            return ToResultInfo(result, binDir);

            FileImportResult InvokeImportAsCompatibleFile(string decompressedDir, IFunctionLimitChecker funcLimChecker) => FileImportUtil.GetInstance().OpenImportingFile(interpretedArgs.VerifyingFilePath, decompressedDir, funcLimChecker);
        }

        private static ResultCode InterpretArgs(string[] args, InterpretedArgs interpretedArgs)
        {
            if (args.Length < 2)
            {
                throw new UnreachableException("ParameterErrorを事前に検出できていません。");
            }

            var resultCode = CommandArgsGenericValidator.ValidateMarkFileNo(args[0], out var id);
            if (resultCode != ResultCode.OK)
            {
                return resultCode;
            }

            // Only the MarkerFile type is accepted; path validation rejects other file types with
            // its own result code.
            var supportedFileTypes = new[] { NaviFileType.MarkerFile };

            resultCode = CommandArgsGenericValidator.ValidateReadingMarkFilePath(args[1], supportedFileTypes, out var wholePath);
            if (resultCode != ResultCode.OK)
            {
                return resultCode;
            }

            // Both values are stored only after the file number and the path have each validated.
            interpretedArgs.TargetFileNo = id;
            interpretedArgs.VerifyingFilePath = wholePath;

            return ResultCode.OK;
        }
    }
}
