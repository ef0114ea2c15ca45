/*
 * Sends a marking file or an XmlFile-type file to the target marker. Execute validates the
 * destination number and the path, which must be a MarkerFile or XmlFile type, and reads the
 * "+G"/"-G" graphics option. It then resolves defaults and calls the base Import. Import's read
 * callback either parses the XML directly with XMarkFileReader and runs it through the marking
 * data filter, or opens the file into the temporary directory through FileImportUtil. On failure,
 * any parse message Import collected is attached to the result as detailed log text.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using LmCore;
using LmCore.Backup;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Utility;
using LmCore.Xml;
using LmUtil.Core;

namespace LmUtil.Actions
{
    /// <summary>
    /// ＭＤファイルの行き先情報をもとに、ＭＤファイル(*.lmfd/*.lmssd)やＸ形式ＭＤファイルを転送する。
    /// ※Option指定が無い場合は既定値を取得する。
    /// <para/>
    /// Usage：LmUtil PutMarkingFileCommand 1 Desktop:\CorporationA\frame.lmfd
    /// </summary>
    internal class PutMarkingFileCommandAction : PutMarkingFileCommandActionBase
    {
        /// <summary>
        /// Parsed command values plus the graphics option logic; the option is null until an
        /// argument or a default sets it.
        /// </summary>
        private class InterpretedArgs
        {
            public int DstFileNo { get; set; }
            public string ImportingFilePath { get; set; }
            public bool? WithGraphics { get; set; }

            /// <summary>
            /// パーサーに渡されたパラメータのうち、該当する値の設定を試みる。
            /// </summary>
            /// <param name="parameter">文字列パラメータ</param>
            /// <returns>正常時にResultCode.OK</returns>
            public ResultCode TrySetWithGraphics(string parameter)
            {
                // The first "+G" or "-G" wins; later ones are ignored, and any other text leaves
                // the value unset.
                if (!WithGraphics.HasValue)
                {
                    if (OmittableCommandArgsInterpreter.IsMatch(parameter, "+G", false))
                    {
                        WithGraphics = true;
                    }
                    else if (OmittableCommandArgsInterpreter.IsMatch(parameter, "-G", false))
                    {
                        WithGraphics = false;
                    }
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// 未初期化のオプションがある場合は既定値を設定する。
            /// </summary>
            public void ResolveOptions()
            {
                // XML files always import without graphics, even when "+G" was given.
                if (IsXmlFormat())
                {
                    WithGraphics = false;
                    return;
                }

                if (!WithGraphics.HasValue)
                {
                    // A user setting of 1 means true; any other value, such as 0, means false.
                    WithGraphics = 1 == LmUtilGlobalData.GetInstance().UserSettings.WithGraphics;
                }
            }

            public bool IsXmlFormat()
            {
                // Depends on ImportingFilePath, so it is only meaningful after InterpretArgs has
                // set the path.
                var fileType = NaviFileTypeExtensions.GetFileType(ImportingFilePath);
                return NaviFileType.XmlFile == fileType;
            }
        }

        public override ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;

            var interpretedArgs = new InterpretedArgs();
            var resultCode = InterpretArgs(args, interpretedArgs);
            if (ResultCode.OK != resultCode)
            {
                return new ResultInfo(resultCode);
            }
            interpretedArgs.ResolveOptions();

            // The XML branch ignores decompressedDir and uses the marker's flying setting instead.
            // WithGraphics.Value is safe because ResolveOptions always leaves it set.
            resultCode = Import(
                (decompressedDir, funcLimChecker) =>
                {
                    if (interpretedArgs.IsXmlFormat())
                    {
                        var flyingSetting = actionParameter.TargetMarker.FlyingSetting;
                        return OpenImportingXmlFile(interpretedArgs, flyingSetting, funcLimChecker);
                    }
                    return FileImportUtil.GetInstance().OpenImportingFile(interpretedArgs.ImportingFilePath, decompressedDir, funcLimChecker);
                },
                actionParameter.TargetMarker,
                imptResult => MarkFileImportParameter.CreateForFromFile(imptResult, interpretedArgs.DstFileNo, PathHelper.GetFileName(interpretedArgs.ImportingFilePath), interpretedArgs.WithGraphics.Value),
                out string additionalLog);

            if (ResultCode.OK != resultCode)
            {
                // additionalLog carries the XMarkFileReadException message when parsing failed;
                // null is replaced with an empty string.
                return new ResultInfo(resultCode) { DetailedLogText = additionalLog ?? string.Empty };
            }
            return new ResultInfo(ResultCode.OK);
        }

        /// <summary>
        /// Same argument layout as the legacy action: number, path, then options, with the fields
        /// stored only after all checks pass.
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
            var exptectedFileTypes = new[] { NaviFileType.MarkerFile, NaviFileType.XmlFile, };
            resultCode = CommandArgsGenericValidator.ValidateReadingMarkFilePath(args[1], exptectedFileTypes, out string importingFilePath);
            if (ResultCode.OK != resultCode)
            {
                return resultCode;
            }

            var remainedArgs = args.Skip(2).ToArray();
            resultCode = SetOptions(remainedArgs, interpretedArgs);
            if (ResultCode.OK != resultCode)
            {
                return resultCode;
            }

            interpretedArgs.DstFileNo = dfNo;
            interpretedArgs.ImportingFilePath = importingFilePath;

            return ResultCode.OK;
        }

        private static ResultCode SetOptions(string[] args, InterpretedArgs interpretedArgs)
        {
            // The matcher accepts either "+G" or "-G", and TrySetWithGraphics decides which value
            // to store.
            bool IsMatchWithAbsentGraphicsOption(string p) => OmittableCommandArgsInterpreter.IsMatch(p, "+G", false) ||
                                                              OmittableCommandArgsInterpreter.IsMatch(p, "-G", false);
            var commandArgInterpreters = new List<(OmittableCommandArgMatcher, OmittableCommandArgSetter)>
            {
                (
                    p => IsMatchWithAbsentGraphicsOption(p),
                    p => interpretedArgs.TrySetWithGraphics(p)
                )
            };

            return OmittableCommandArgsInterpreter.InterpretArgs(args, commandArgInterpreters);
        }

        /// <summary>
        /// An unsuitable function limit checker yields InvalidData before the file is read. The
        /// read context takes the flying mode and trigger from the marker, and falls back to
        /// PlatformCompatibleMode.NotUsed when the provider returns null.
        /// </summary>
        private FileImportResult OpenImportingXmlFile(InterpretedArgs interpretedArgs, CommonFlyingSetting flyingSetting, IFunctionLimitChecker funcLimChecker)
        {
            if (!FileImportUtil.GetInstance().IsValidTargetFuncLimitChecker(funcLimChecker))
            {
                return FileImportResult.InvalidData;
            }
            var settingProvider = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();
            var readContext = new XMarkFileReadContext
            {
                FlyingMode = flyingSetting.Mode,
                FlyingTriggerMode = flyingSetting.Trigger
            };
            readContext.PlatformCompatibleMode = settingProvider.GetPlatformCompatibleMode() ?? PlatformCompatibleMode.NotUsed;

            var file = new XMarkFileReader().Read(interpretedArgs.ImportingFilePath, readContext);

            // The file system's last write time is stored on both the file and its FileInfo, so
            // both carry the same timestamp.
            var lastWriteTime = WinFileSystemHelper.GetLastWriteTime(interpretedArgs.ImportingFilePath);
            file.DateModified = lastWriteTime;
            file.FileInfo.DateModified = lastWriteTime;

            // Filtering uses the same function limit checker. Its results travel in the import
            // result for later validation by Import.
            var dataFilter = new LmCore.DataInvalidation.MarkingDataFilter(funcLimChecker);
            var dataFilterResults = new MarkingDataFilterResults();
            dataFilterResults.Append(dataFilter.FilterMarkingFile(file, false));

            // The spec version is taken from the same context object that was passed to Read.
            var specVersion = readContext.ReadingSpecVersion;
            var importResult = new FileImportResult();
            importResult.SetMarkFile(file);
            importResult.SetFilterResults(dataFilterResults);
            importResult.SetSpecVersion(specVersion);
            return importResult;
        }
    }
}
