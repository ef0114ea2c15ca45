/*
 * Sends a vector graphic file to the marker through PutGraphicFileCommandActionBase. This class
 * supplies argument parsing with an optional "Model=" option, VecFile as the only supported type,
 * and the file conversion step. ReadAndConvertFile copies the file to a working location and
 * checks its contents. When a model was given, it rescales the file for that model, then creates
 * the resource to register.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LmCore;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Actions
{
    /// <summary>
    /// Vecファイル(*.vec)を転送する。
    /// </summary>
    internal class PutVecGraphicFileCommandAction
        : PutGraphicFileCommandActionBase
    {
        #region コマンド引数制御

        /// <summary>
        /// Adds ModelName, which stays null until a "Model=" argument is accepted.
        /// </summary>
        private class VecInterpretedArgs : InterpretedArgs
        {
            public string ModelName { get; private set; }

            /// <summary>
            /// パーサーに渡されたパラメータのうち、該当する値の設定を試みる。
            /// </summary>
            /// <param name="parameter">文字列パラメータ</param>
            /// <returns>正常時にResultCode.OK</returns>
            public ResultCode TrySetModelName(string parameter)
            {
                // Only the first "Model=" argument is used; later ones leave ModelName unchanged.
                if (null == ModelName)
                {
                    var modelNameParam = parameter.Remove(0, ParamPrefix_Model.Length);
                    var modelName = string.Empty;
                    if (!TryTakeModelName(modelNameParam, ref modelName))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    ModelName = modelName ?? string.Empty;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// Names are tried longest first, so with known names "AB" and "ABC" the candidate
            /// "abc1" matches "ABC" rather than "AB". Matching ignores case and only requires a
            /// prefix, and the stored name is the one from the list, not the user's text.
            /// </summary>
            private static bool TryTakeModelName(string candidate, ref string modelName)
            {
                foreach (var searchName in ConversionUtil.GetInstance().GetAllModelNames().OrderByDescending(s => s.Length))
                {
                    if (candidate.StartsWith(searchName, StringComparison.OrdinalIgnoreCase))
                    {
                        modelName = searchName;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Used both to match the argument and to strip it, so the removed length always equals the
        /// matched prefix.
        /// </summary>
        private static readonly string ParamPrefix_Model = "Model=";

        #endregion

        protected override PutGraphicFileCommandActionBase.InterpretedArgs CreateNewInterpretedArgs()
        {
            return new VecInterpretedArgs();
        }

        protected override IEnumerable<LmFileType> GetSupportedTypes()
        {
            yield return LmFileType.VecFile;
        }

        protected override ResultCode SetOptions(string[] args, PutGraphicFileCommandActionBase.InterpretedArgs interpretedArgs)
        {
            // The base class gets its argument object from CreateNewInterpretedArgs, which returns
            // a VecInterpretedArgs here.
            var myArgs = interpretedArgs as VecInterpretedArgs ?? throw new UnreachableException("VecInterpretedArgsが渡されてません。");
            var commandArgInterpreters = new List<(OmittableCommandArgMatcher, OmittableCommandArgSetter)>
            {
                (
                    p => OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Model, true), 
                    p => myArgs.TrySetModelName(p)
                )
            };

            return OmittableCommandArgsInterpreter.InterpretArgs(args, commandArgInterpreters);
        }

        /// <summary>
        /// No defaults are needed; a null ModelName simply means no rescaling.
        /// </summary>
        protected override void ResolveOptions(PutGraphicFileCommandActionBase.InterpretedArgs interpretedArgs)
        {
        }

        /// <summary>
        /// ファイルを読み込んでファイル登録情報を作る。
        /// </summary>
        protected override ResultCode ReadAndConvertFile(
            PutGraphicFileCommandActionBase.InterpretedArgs interpretedArgs, out ResourceFile resourceFile)
        {
            resourceFile = null;
            var myArgs = interpretedArgs as VecInterpretedArgs ?? throw new UnreachableException("VecInterpretedArgsが渡されてません。");
            var file = CopyToWorkingDir(myArgs);

            if (!LmUtilResourceFileUtil.ValidateVecFileContents(file))
            {
                return ResultCode.VecFileFormatError;
            }

            var modelName = myArgs.ModelName;
            // Rescaling happens only when a model name was given. If it fails,
            // FailedConvertingLogo is returned and no resource is created.
            if (!(string.IsNullOrEmpty(modelName)) && !VecFileHelper.ChangeVecScale(modelName, file))
            {
                return ResultCode.FailedConvertingLogo;
            }

            var service = LogoFileRegistrationSpec.GetInstance();
            // resourceFile stays null on every path that returns an error code.
            resourceFile = service.CreateNewResource(file, string.Empty, string.Empty);
            return ResultCode.OK;
        }
    }
}
