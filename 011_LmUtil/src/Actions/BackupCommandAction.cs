/*
 * Runs the full-backup command against the target laser marker. Execute builds a default file name
 * from the marker's model name and serial number, then parses the export path and the optional
 * Comment= option into an InterpretedArgs holder. If no comment was given it uses an empty one,
 * and then it runs the marker's full-backup service. A directory argument becomes a file path by
 * appending the default file name. Cancellation is checked through a proxy over the global cancel
 * token source, and a cancelled run always ends in OperationCanceledException, whatever the backup
 * returned or threw.
 */
using LmCore.Backup;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LmUtil.Core;

namespace LmUtil.Actions
{
    class BackupCommandAction : ICommandAction
    {
        /// <summary>
        /// Option prefix; the argument text after it becomes the backup comment.
        /// </summary>
        const string CommentParamName = "Comment=";

        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var laserMarker = actionParameter.TargetMarker;
            var defaultFileName = FullBackupParameter.BuildDefaultFileName(laserMarker.ModelName, laserMarker.SerialNumber);
            var args = actionParameter.CommandArguments;
            var interpretedArgs = new InterpretedArgs(defaultFileName);
            // Argument errors are returned as a ResultInfo before the backup service is created.
            var result = InterpretArgs(args, interpretedArgs);
            if (result != ResultCode.OK) return new ResultInfo(result);

            ResolveOptions(interpretedArgs);
            var cancelToken = new CancellationTokenProxy(LmUtilGlobalData.GetInstance().CancelTokenSource);
            try
            {
                var execResult = Backup(interpretedArgs.GetResolvedFilePath(), interpretedArgs.Comment, laserMarker, cancelToken);
                // A run that finishes while cancellation is requested is still reported as
                // cancelled, not with its result.
                if (cancelToken.IsCancel())
                {
                    throw new OperationCanceledException();
                }
                return execResult;
            }
            catch (Exception)
            {
                // Any exception seen after cancellation was requested is replaced by
                // OperationCanceledException; otherwise it is rethrown unchanged.
                if (cancelToken.IsCancel())
                {
                    throw new OperationCanceledException();
                }
                else
                {
                    throw;
                }
            }
        }

        static ResultCode InterpretArgs(string[] args, InterpretedArgs interpretedArgs)
        {
            // Callers are expected to have rejected an empty argument list already, so reaching
            // here with none is treated as a program error.
            if (1 > args.Length) throw new UnreachableException("ParameterErrorを事前に検出できていません。");

            var defaultFileName = interpretedArgs.DefaultFileName;
            // args[0] is the export target; isDirectory reports whether it named a directory, in
            // which case the default file name is appended later.
            var result = CommandArgsGenericValidator.ValidateDirectoryOrFilePath(args[0], defaultFileName, out var exportPath, out var isDirectory);
            if (result != ResultCode.OK) return result;
            // Only an explicit file name has its file type checked; a directory is later combined
            // with the default name built by FullBackupParameter.
            if (!isDirectory && !FullBackupParameter.ValidateFileType(exportPath)) return ResultCode.FileNameError;

            // Every argument after the first is treated as an option; the path fields are set only
            // once the options are accepted.
            result = SetOptions(args.Skip(1).ToArray(), interpretedArgs);
            if (result != ResultCode.OK) return result;

            interpretedArgs.ExportingPath = exportPath;
            interpretedArgs.IsDirectory = isDirectory;

            return ResultCode.OK;
        }

        static ResultCode SetOptions(string[] args, InterpretedArgs interpretedArgs)
        {
            var matchers = new List<(OmittableCommandArgMatcher, OmittableCommandArgSetter)>
            {
                (new OmittableCommandArgMatcher(p => OmittableCommandArgsInterpreter.IsMatch(p, CommentParamName, true)),
                new OmittableCommandArgSetter(parameter =>
                {
                    // Only the first Comment= option counts, and later ones are accepted but
                    // ignored. A comment containing a double quote, or failing the length check,
                    // yields ParameterError.
                    if (interpretedArgs.Comment != null) return ResultCode.OK;

                    var comment = parameter.Remove(0, CommentParamName.Length);
                    if (comment.Contains("\"")) return ResultCode.ParameterError;
                    if (!FullBackupParameter.ValidateCommentLength(comment)) return ResultCode.ParameterError;
                    interpretedArgs.Comment = comment ?? string.Empty;

                    return ResultCode.OK;
                }))
            };
            return OmittableCommandArgsInterpreter.InterpretArgs(args, matchers);
        }

        static void ResolveOptions(InterpretedArgs interpretedArgs)
        {
            // Without a Comment= option the backup gets an empty comment rather than null.
            if (interpretedArgs.Comment == null) interpretedArgs.Comment = string.Empty;
        }

        ResultInfo Backup(string exportPath, string comment, LmUtilLaserMarker laserMarker, CancellationTokenProxy cancelToken)
        {
            var modelName = laserMarker.ModelName;
            // Machine parameters for the marker's model are held in a context that is disposed
            // when Backup returns.
            using var context = new MachineParameterContext(MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName));

            var parameter = new FullBackupParameter(exportPath, comment);
            var service = laserMarker.CreateFullBackupService();

            FullBackupResult? result = null;
            bool isFailed;
            try
            {
                result = service.Execute(parameter, cancelToken);
                // The backup counts as failed when the service returns no result or the result
                // lists any error content.
                isFailed = result == null || 0 < (result.ErrorContents?.Count() ?? 0);
            }
            catch (Exception e)
            {
                // An exception in which FindException locates a SaveException becomes
                // FailedSavingFile; any other exception propagates to Execute's cancellation
                // handling.
                var saveException = e.FindException<SaveException>();
                if (saveException == null) throw;

                return new ResultInfo(ResultCode.FailedSavingFile);
            }
            finally
            {
                // Cleanup runs whenever the service returned a result, even if evaluating that
                // result then throws.
                result?.Cleanup();
            }

            // Failures reported by the service map to FailedGettingFile, separate from the
            // FailedSavingFile case above.
            if (isFailed) return new ResultInfo(ResultCode.FailedGettingFile);
            return new ResultInfo(ResultCode.OK);
        }

        /// <summary>
        /// Holds the parsed arguments for one invocation. ExportingPath can be set from outside but
        /// not read, so callers get the path only through GetResolvedFilePath.
        /// </summary>
        private class InterpretedArgs
        {
            public InterpretedArgs(string defaultName)
            {
                DefaultFileName = defaultName;
            }

            public string DefaultFileName { get; private set; }

            string? exportingPath;
            public string? ExportingPath
            {
                private get => exportingPath;
                set { exportingPath = value; }
            }
            public bool IsDirectory { get; set; }
            public string? Comment { get; set; }



            /// <summary>
            /// 解決済みのファイルパスを取得します。
            /// </summary>
            /// <returns>解決済みのファイルパス</returns>
            public string? GetResolvedFilePath()
            {
                // Resolving a directory rewrites the stored path and clears IsDirectory, so
                // repeated calls return the same path; for example, directory D with default name
                // N resolves to Path.Combine(D, N).
                if (IsDirectory)
                {
                    exportingPath = Path.Combine(exportingPath!, DefaultFileName);
                    IsDirectory = false;
                }
                return exportingPath;
            }
        }
    }
}
