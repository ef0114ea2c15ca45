/*
 * Verifies a legacy NLM or ZLM marking file against the connected marker by converting it for the
 * target model. Arguments are a file number, the legacy file path and optional "+AutoFocus" and
 * "Model=" options. Unset options are then filled in: autofocus defaults off and the source model
 * defaults to the one read from the file. After the source and target model pair is validated,
 * verification runs through the base Verify with a local function that performs the
 * compatible-file import, and ToResultInfo builds the result.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.Conversion;
using LmCore.Packaging;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Actions
{
    internal class VerifyLegacyMarkingFileCommandAction : VerifyMarkingFileCommandActionBase
    {
        private class InterpretedArgs
        {
            public int TargetFileNo { get; set; }
            public string VerifyingFilePath { get; set; }
            /// <summary>
            /// Nullable so an option that was not given can be told apart until ResolveOptions sets
            /// the default false.
            /// </summary>
            public bool? WithAutoFocus { get; set; }
            public string SourceModelName { get; set; }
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

            // Must run before model validation, which needs SourceModelName, and before Verify,
            // since InvokeImportAsCompatibleFile reads WithAutoFocus.Value.
            ResolveOptions(interpretedArgs);

            resultCode = LmUtilLegacyFileConversionUtil.ValidateModelCombination(interpretedArgs.SourceModelName, actionParameter.TargetMarker.ModelName);
            if (resultCode != ResultCode.OK)
            {
                return new ResultInfo(resultCode);
            }

            // The local import function is handed to Verify, and the binDir it outputs is passed
            // on to ToResultInfo.
            var result = Verify(InvokeImportAsCompatibleFile, actionParameter.TargetMarker, interpretedArgs.TargetFileNo, out var binDir);
            return ToResultInfo(result, binDir);

            // Captures interpretedArgs and actionParameter to build a conversion request from the
            // legacy file to the target marker's model, using the working directory and checker
            // that Verify supplies.
            FileImportResult InvokeImportAsCompatibleFile(string decompressedDir, IFunctionLimitChecker funcLimChecker)
            {
                var request = new FileConversionRequestData()
                {
                    SourceFilePath = interpretedArgs.VerifyingFilePath,
                    SourceModelName = interpretedArgs.SourceModelName,
                    TargetModelName = actionParameter.TargetMarker.ModelName,
                    UseExternalSensor = interpretedArgs.WithAutoFocus.Value,
                    WorkingDir = decompressedDir
                };

                return FileImportUtil.GetInstance().OpenImportingCompatibleFile(request, funcLimChecker);
            }
        }

        private static ResultCode InterpretArgs(string[] args, InterpretedArgs interpretedArgs)
        {
            // Two arguments, file number and path, are expected to be guaranteed before this
            // action runs; fewer throw instead of returning a code.
            if (args.Length < 2)
            {
                throw new UnreachableException("ParameterErrorを事前に検出できていません。");
            }

            var resultCode = CommandArgsGenericValidator.ValidateMarkFileNo(args[0], out var fileId);
            if (resultCode != ResultCode.OK)
            {
                return resultCode;
            }

            var supportedFileTypes = new[] { NaviFileType.NlmFile, NaviFileType.ZlmFile };

            resultCode = CommandArgsGenericValidator.ValidateReadingMarkFilePath(args[1], supportedFileTypes, out var wholePath);
            if (resultCode != ResultCode.OK)
            {
                return resultCode;
            }

            var optArgs = args.Skip(2).ToArray();
            // The file type is derived from the validated path before options are parsed, because
            // SetSourceModelName needs it to find compatible models.
            var fileType = ConversionUtil.GetInstance().ConvertToFileType(wholePath);

            resultCode = SetOptions(optArgs, fileType, interpretedArgs);
            if (resultCode != ResultCode.OK)
            {
                return resultCode;
            }

            // These are set only after all options parsed successfully.
            interpretedArgs.TargetFileNo = fileId;
            interpretedArgs.VerifyingFilePath = wholePath;

            return ResultCode.OK;
        }

        private static ResultCode SetOptions(string[] args, NaviFileType fileType, InterpretedArgs interpretedArgs)
        {
            var parseRules = new List<(OmittableCommandArgMatcher matcher, OmittableCommandArgSetter setter)>
            {
                (
                    p => OmittableCommandArgsInterpreter.IsMatch(p, "+AutoFocus", false),
                    _ => SetWithAutoFocus(value: true)
                ),

                (
                    p => OmittableCommandArgsInterpreter.IsMatch(p, "Model=", true),
                    parameter => SetSourceModelName(parameter)
                )
            };

            return OmittableCommandArgsInterpreter.InterpretArgs(args, parseRules);

            ResultCode SetWithAutoFocus(bool value)
            {
                // The first occurrence wins; a repeated +AutoFocus leaves the earlier value.
                if (!interpretedArgs.WithAutoFocus.HasValue)
                {
                    interpretedArgs.WithAutoFocus = value;
                }

                return ResultCode.OK;
            }

            ResultCode SetSourceModelName(string parameter)
            {
                if (interpretedArgs.SourceModelName == null)
                {
                    // "Model=" is 6 characters, so "Model=ABC" yields the candidate "ABC". It must
                    // map to a model compatible with the file type, or ParameterOutOfRange is
                    // returned. Only the first Model= option is evaluated, and later ones are
                    // ignored unchecked.
                    var modelIndex = "Model=".Length;

                    if (!LmUtilLegacyFileConversionUtil.TryFindCompatibleModelName(parameter.Remove(0, modelIndex), fileType,
                            out var modelName))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }

                    // A null found name is stored as an empty string; being non-null, it keeps
                    // ResolveOptions from replacing it with the model read from the file.
                    interpretedArgs.SourceModelName = modelName ?? string.Empty;
                }

                return ResultCode.OK;
            }
        }

        private static void ResolveOptions(InterpretedArgs interpretedArgs)
        {
            if (!interpretedArgs.WithAutoFocus.HasValue)
            {
                interpretedArgs.WithAutoFocus = false;
            }

            if (interpretedArgs.SourceModelName == null)
            {
                // Without a Model= option, the source model is taken from the legacy file itself.
                interpretedArgs.SourceModelName = ConversionUtil.GetInstance().GetModelName(interpretedArgs.VerifyingFilePath);
            }
        }
    }
}
