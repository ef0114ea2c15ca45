/*
 * Sends an older-format marking file to the target marker after converting it for that marker's
 * model. Execute parses a destination file number, a path limited to NlmFile or ZlmFile types, and
 * the optional "+AutoFocus" and "Model=" arguments, then fills any option left unset. It then
 * checks the source model against the marker's model before calling the base Import. The
 * conversion itself runs inside the callback passed to Import, using the temporary directory
 * Import creates as its working directory.
 */
using System.Linq;
using System.Collections.Generic;
using LmCore;
using LmCore.Backup;
using LmCore.Conversion;
using LmCore.Packaging;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Actions
{
    /// <summary>
    /// ＭＤファイルの行き先情報をもとに、旧形式ファイル(*.laserfs/*.laserssd)を転送する。
    /// ※Option指定が無い場合は既定値を取得する。
    /// <para/>
    /// Usage：LmUtil PutLegacyMarkingFileCommand 1 Desktop:\CorporationA\frame.laserfs
    /// </summary>
    internal class PutLegacyMarkingFileCommandAction : PutMarkingFileCommandActionBase
    {
        /// <summary>
        /// Holds the parsed command values; a null option means it was not given, and
        /// ResolveOptions fills it in before Execute reads it.
        /// </summary>
        private class InterpretedArgs
        {
            public int DstFileNo { get; set; }
            public string ImportingFilePath { get; set; }
            public bool? WithAutoFocus { get; set; }
            public string SourceModelName { get; set; }
        }

        /// <summary>
        /// ResolveOptions must run after InterpretArgs because the default model name is derived
        /// from ImportingFilePath. The model combination is checked only after that, so a
        /// path-derived model name is validated as well as an explicit one.
        /// </summary>
        public override ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;

            var interpretedArgs = new InterpretedArgs();
            var resultCode = InterpretArgs(args, interpretedArgs);
            if (ResultCode.OK != resultCode)
            {
                return new ResultInfo(resultCode);
            }
            ResolveOptions(interpretedArgs);

            resultCode = LmUtilLegacyFileConversionUtil.ValidateModelCombination(
                interpretedArgs.SourceModelName, actionParameter.TargetMarker.ModelName);
            if (ResultCode.OK != resultCode)
            {
                return new ResultInfo(resultCode);
            }

            // WithAutoFocus.Value cannot throw here because ResolveOptions has already set it. The
            // parameter factory passes false as the last argument, where
            // PutMarkingFileCommandAction passes its graphics option.
            resultCode = Import(
                (decompressedDir, funcLimChecker) =>
                {
                    var reqData = new FileConversionRequestData
                    {
                        SourceFilePath = interpretedArgs.ImportingFilePath,
                        SourceModelName = interpretedArgs.SourceModelName,
                        TargetModelName = actionParameter.TargetMarker.ModelName,
                        UseExternalSensor = interpretedArgs.WithAutoFocus.Value,

                        WorkingDir = decompressedDir
                    };
                    return FileImportUtil.GetInstance().OpenImportingCompatibleFile(reqData, funcLimChecker);
                },
                actionParameter.TargetMarker,
                imptResult => MarkFileImportParameter.CreateForFromFile(imptResult, interpretedArgs.DstFileNo, PathHelper.GetFileName(interpretedArgs.ImportingFilePath), false),
                out string additionalLog);

            // Any code from Import other than OK, whether from reading, host status, the import
            // service or a mapped exception, is returned unchanged.
            if (ResultCode.OK != resultCode)
            {
                return new ResultInfo(resultCode);
            }
            return new ResultInfo(ResultCode.OK);
        }

        /// <summary>
        /// args[0] is the destination file number and args[1] the source path; everything after
        /// them is treated as options. Fewer than two arguments throws, because the caller is
        /// expected to have rejected that earlier. DstFileNo and ImportingFilePath are stored only
        /// after every check passes.
        /// </summary>
        private static ResultCode InterpretArgs(string[] args, InterpretedArgs interpretedArgs)
        {
            if (2 > args.Length)
            {
                throw new UnreachableException("ParameterErrorを事前に検出できていません。");
            }

            var resultCode = CommandArgsGenericValidator.ValidateMarkFileNo(args[0], out int dfNo);
            if (ResultCode.OK != resultCode)
            {
                return resultCode;
            }
            var exptectedFileTypes = new[] { NaviFileType.NlmFile, NaviFileType.ZlmFile, };
            resultCode = CommandArgsGenericValidator.ValidateReadingMarkFilePath(args[1], exptectedFileTypes, out string importingFilePath);
            if (ResultCode.OK != resultCode)
            {
                return resultCode;
            }

            var remainedArgs = args.Skip(2).ToArray();
            // The file type comes from the already validated path and is passed to SetOptions, so
            // a "Model=" value is looked up only among models compatible with that type.
            var fileType = ConversionUtil.GetInstance().ConvertToFileType(importingFilePath);
            resultCode = SetOptions(remainedArgs, fileType, interpretedArgs);
            if (ResultCode.OK != resultCode)
            {
                return resultCode;
            }

            interpretedArgs.DstFileNo = dfNo;
            interpretedArgs.ImportingFilePath = importingFilePath;

            return ResultCode.OK;
        }

        private static ResultCode SetOptions(string[] args, NaviFileType fileType, InterpretedArgs interpretedArgs)
        {
            // Each entry pairs a matcher with the setter that runs for a matching argument. The
            // "+AutoFocus" setter ignores the argument text and always sets true.
            var commandArgInterpreters = new List<(OmittableCommandArgMatcher, OmittableCommandArgSetter)>
            {
                (
                    p => OmittableCommandArgsInterpreter.IsMatch(p, "+AutoFocus", false),
                    a => OmittableCommandArgSetter_WithAutoFocus(true, interpretedArgs)
                ),
                (
                    p => OmittableCommandArgsInterpreter.IsMatch(p, "Model=", true),
                    p => OmittableCommandArgSetter_SourceModelName(p, fileType, interpretedArgs)
                )
            };

            return OmittableCommandArgsInterpreter.InterpretArgs(args, commandArgInterpreters);
        }
        
        /// <summary>
        /// Fills options that were not given. Auto focus defaults to false, and the source model
        /// defaults to the model read from the import file path.
        /// </summary>
        private static void ResolveOptions(InterpretedArgs interpretedArgs)
        {
            if (!interpretedArgs.WithAutoFocus.HasValue)
            {
                interpretedArgs.WithAutoFocus = false;
            }

            if (null == interpretedArgs.SourceModelName)
            {
                interpretedArgs.SourceModelName = ConversionUtil.GetInstance().GetModelName(interpretedArgs.ImportingFilePath);
            }
        }
        #region オプション引数解析処理で使用する、匿名メソッドの実装

        /// <summary>
        /// Only the first occurrence sets the value; a repeated "+AutoFocus" leaves it unchanged.
        /// </summary>
        private static ResultCode OmittableCommandArgSetter_WithAutoFocus(bool value, InterpretedArgs interpretedArgs)
        {
            if (!interpretedArgs.WithAutoFocus.HasValue)
            {
                interpretedArgs.WithAutoFocus = value;
            }
            return ResultCode.OK;
        }

        /// <summary>
        /// Only the first "Model=" argument is used. For "Model=ABC", the prefix is removed and
        /// "ABC" is looked up for the file type. A failed lookup returns ParameterOutOfRange. A
        /// null result is stored as an empty string, which is not null, so ResolveOptions will not
        /// replace it with the path-derived model.
        /// </summary>
        private static ResultCode OmittableCommandArgSetter_SourceModelName(string parameter, NaviFileType fileType, InterpretedArgs interpretedArgs)
        {
            if (null == interpretedArgs.SourceModelName)
            {
                var basedModelName = parameter.Remove(0, "Model=".Length);
                if (!LmUtilLegacyFileConversionUtil.TryFindCompatibleModelName(basedModelName, fileType, out string modelName))
                {
                    return ResultCode.ParameterOutOfRange;
                }
                interpretedArgs.SourceModelName = modelName ?? string.Empty;
            }
            return ResultCode.OK;
        }
        #endregion
    }
}
