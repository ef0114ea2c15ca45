/*
 * Restores a laser marker from a full backup file named on the command line. Execute first
 * interprets the arguments: a file path, then optional +IP, +Name, +EIP and +Camera flags, each
 * allowed only if the current function-limit checker lists it as editable. Restore then reads the
 * file into temporary directories, vets the read data, checks the marker's host status and sends
 * the data through the marker's restore service. LaserMarkerException codes that have a mapping
 * become result codes, and other exceptions propagate. A cancellation requested during the run
 * surfaces as OperationCanceledException, and temporary results and directories are cleaned up in
 * a finally block whatever the restore stage's outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Backup;
using LmCore.Exceptions;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Actions
{
    internal class RestoreCommandAction : ICommandAction
    {
        /// <summary>
        /// Collects the import path and the enabled restore options, rejecting any option type
        /// outside the supported set given at construction.
        /// </summary>
        private class InterpretedArgs
        {
            private readonly IEnumerable<FullRestoreOptionType> _supportedTypes;
            /// <summary>
            /// Holds every occurrence that passed SetOption, repeats included. A type found here
            /// skips the support check on later occurrences.
            /// </summary>
            private readonly IList<FullRestoreOptionType> _interpretedTypes = new List<FullRestoreOptionType>();

            public FullRestoreOptions Options { get; private set; } = new FullRestoreOptions();

            public InterpretedArgs(IEnumerable<FullRestoreOptionType> supportedTypes)
            {
                // A null supported set becomes empty, so every option flag then fails with
                // RestoreFunctionLimitError.
                _supportedTypes = supportedTypes ?? Enumerable.Empty<FullRestoreOptionType>();
            }

            public string ImportingFilePath { get; set; }

            /// <summary>
            /// An unsupported type returns RestoreFunctionLimitError without being recorded. A type
            /// already recorded returns OK again without touching Options, so "+IP +IP" is accepted
            /// when IP is supported.
            /// </summary>
            public ResultCode SetOption(FullRestoreOptionType type)
            {
                if (! _interpretedTypes.Contains(type))
                {
                    if (! _supportedTypes.Contains(type))
                    {
                        return ResultCode.RestoreFunctionLimitError;
                    }

                    Options[type] = true;
                }

                _interpretedTypes.Add(type);

                return ResultCode.OK;
            }
        }

        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;
            var funcLimChecker = FunctionLimitChecker.Current;

            // The editable options for the current function-limit checker form the supported set,
            // so a flag the checker disallows fails during argument parsing, before any file is
            // read.
            var interpretedArgs = new InterpretedArgs(FullRestoreOptions.GetEditableOptions(funcLimChecker));

            var resultCode = InterpretArgs(args, interpretedArgs);
            if (resultCode != ResultCode.OK)
            {
                return new ResultInfo(resultCode);
            }

            var cancelToken = new CancellationTokenProxy(LmUtilGlobalData.GetInstance().CancelTokenSource);

            try
            {
                var result = Restore(interpretedArgs.ImportingFilePath, interpretedArgs.Options, actionParameter.TargetMarker, funcLimChecker, cancelToken);

                // Cancellation is checked both after Restore returns and when it throws. Either
                // the result or the original exception is then replaced by
                // OperationCanceledException.
                if(cancelToken.IsCancel())
                {
                    throw new OperationCanceledException();
                }
                else
                {
                    return result;
                }
            }
            catch
            {
                if(cancelToken.IsCancel())
                {
                    throw new OperationCanceledException();
                }
                else
                {
                    throw;
                }
            }
        }

        private ResultCode InterpretArgs(string[] args, InterpretedArgs interpretedArgs)
        {
            // The argument count is expected to be checked before this action runs; reaching here
            // with no arguments throws instead of returning a result code.
            if (args.Length < 1)
            {
                throw new UnreachableException("ParameterErrorを事前に検出できていません。");
            }            

            // The first argument is the backup path and the rest are option flags. The path is
            // stored only after the flags also parse, so a failed interpretation leaves
            // ImportingFilePath null.
            var resultCode = ValidatePath(args[0], out var path);
            if (resultCode != ResultCode.OK)
            {
                return resultCode;
            }

            var optArgs = args.Skip(1).ToArray();
            resultCode = SetOptions(optArgs, interpretedArgs);
            if (resultCode != ResultCode.OK)
            {
                return resultCode;
            }

            interpretedArgs.ImportingFilePath = path;

            return ResultCode.OK;
        }

        private static ResultCode ValidatePath(string path, out string resolved)
        {
            // Environment variables are expanded before any check, so a path written with %TEMP%
            // is tested in its resolved form. A missing or unreadable file is reported before a
            // wrong file type.
            resolved = WinFilePath.ExpandEnvironmentVariables(path);
            if (! WinFilePath.IsReadableFilePath(resolved))
            {
                return ResultCode.FileNotExist;
            }

            if (! FullRestoreParameter.ValidateFileType(resolved))
            {
                return ResultCode.FileNameError;
            }
            
            return ResultCode.OK;
        }

        private static ResultCode SetOptions(string[] args, InterpretedArgs interpretedArgs)
        {
            // Each rule pairs a flag matcher with a setter. The setters ignore the matched text
            // and only report SetOption's result code.
            var parseRules = new List<(OmittableCommandArgMatcher matcher, OmittableCommandArgSetter setter)>
            {
                (p => OmittableCommandArgsInterpreter.IsMatch(p, "+IP", false), _ => interpretedArgs.SetOption(FullRestoreOptionType.IpAdress)),
                (p => OmittableCommandArgsInterpreter.IsMatch(p, "+Name", false), _ => interpretedArgs.SetOption(FullRestoreOptionType.MarkerName)),
                (p => OmittableCommandArgsInterpreter.IsMatch(p, "+EIP", false), _ => interpretedArgs.SetOption(FullRestoreOptionType.EtherNetIp)),
                (p => OmittableCommandArgsInterpreter.IsMatch(p, "+Camera", false), _ => interpretedArgs.SetOption(FullRestoreOptionType.FinderSetting))
            };
            
            return OmittableCommandArgsInterpreter.InterpretArgs(args, parseRules);
        }
        
        private ResultInfo Restore(string importPath,
                                FullRestoreOptions options,
                                LmUtilLaserMarker laserMarker,
                                IFunctionLimitChecker funcLimChecker,
                                CancellationTokenProxy cancelToken
        )
        {
            // Two temporary paths are used: one for the data read from the import file and one
            // handed to the marker's restore service.
            var tempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Restore);
            var deviceTempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Restore);

            PrepareRestorationResult readResults = null;
            FullRestoreResult restoreResult = null;

            try
            {
                IFullRestoreService restoreSession = laserMarker.CreateFullRestoreService(deviceTempDir);

                {
                    //Load Import File

                    try
                    {
                        // Each run gets a new passphrase: the 16 bytes of a fresh GUID encoded as
                        // a 24-character Base64 string, passed with the file to ReadFullData.
                        string passPhrase = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                        var parameter = new PrepareRestorationParameter(importPath, passPhrase, tempDir, funcLimChecker);
                        readResults = restoreSession.ReadFullData(parameter, cancelToken);
                    }
                    catch (Exception ex)
                    {
                        // The exception is searched for a LaserMarkerException. A mapped code
                        // becomes the returned result, while OK (no marker exception, or an
                        // unmapped code) rethrows the original exception.
                        var laserMarkerException = ex.FindException<LaserMarkerException>();
                        var errCode = ToResultCode(laserMarkerException);

                        if (errCode == ResultCode.OK)
                        {
                            throw;
                        }

                        return new ResultInfo(errCode);
                    }

                    // The read data is vetted before any device status check or transfer, so a bad
                    // file never reaches the marker.
                    var resultCode = HandleRestoreData(readResults);
                    if (resultCode != ResultCode.OK)
                    {
                        return new ResultInfo(resultCode);
                    }
                }

                {
                    //Restore

                    if (!laserMarker.IsUpdateableHostStatus())
                    {
                        // The host status is checked only after the file was read and vetted, so a
                        // file error is reported ahead of a status error.
                        return new ResultInfo(ResultCode.HostStatusError);
                    }

                    // Starts true so that only a completed Execute with a non-null result and no
                    // error contents counts as success. A null ErrorContents counts as zero
                    // errors.
                    var failure = true;

                    try
                    {
                        var parameter = new FullRestoreParameter(readResults, options);
                        restoreResult = restoreSession.Execute(parameter, cancelToken);

                        failure = (restoreResult == null) || (restoreResult.ErrorContents?.Count() ?? 0) > 0;
                    }
                    catch (Exception ex)
                    {
                        var laserMarkerException = ex.FindException<LaserMarkerException>();
                        var errCode = ToResultCode(laserMarkerException);

                        if (errCode == ResultCode.OK)
                        {
                            throw;
                        }

                        return new ResultInfo(errCode);
                    }

                    if (failure)
                    {
                        // Any reported error content yields the single code FailedSendingFile; the
                        // individual errors are not returned.
                        return new ResultInfo(ResultCode.FailedSendingFile);
                    }
                }
            }
            finally
            {
                // The finally block also runs on every early return above, so results are cleaned
                // up and both temp directories deleted on failure too. The null-conditional calls
                // cover a stage that never produced a result.
                readResults?.Cleanup();
                restoreResult?.Cleanup();

                WinFileSystemHelper.DeleteDirectory(tempDir);
                WinFileSystemHelper.DeleteDirectory(deviceTempDir);
            }

            // Success is written to console and log, with console text carrying the exit code.
            return new ResultInfo(ResultCode.OK)
            {
                OutputMode = ResultOutputMode.ConsoleOnly | ResultOutputMode.LogOnly | ResultOutputMode.ConsoleTextWithExitCode,
                ConsoleOutputText = LmUtilTextFormatter.FormatRestoreSuccessMessage()
            };
        }

        /// <summary>
        /// Checks run in order and the first failure wins: a missing read result, a newer spec
        /// version, filter results under the function limit, then vector file contents.
        /// </summary>
        private static ResultCode HandleRestoreData(PrepareRestorationResult result)
        {
            if (result == null)
            {
                //復元することはないだろう
                return ResultCode.BackupFileReadingFailed;
            }

            // The backup's spec version comes from its snippet and is compared against
            // SpecVersion.Current; when IsNewerVersion reports true, restore is refused.
            if (SpecVersion.Current.IsNewerVersion(result.GetSnippet().GetSpecVersion()))
            {
                return ResultCode.NewerSpecVersion;
            }

            var errCode = HandleFilterResults(result.FilterResults);
            if (errCode != ResultCode.OK)
            {
                return errCode;
            }

            errCode = HandleVecFileContents(result.GetResourceFiles());
            if (errCode != ResultCode.OK)
            {
                return errCode;
            }

            return ResultCode.OK;
        }

        private static ResultCode HandleFilterResults(MarkingDataFilterResults filterResults)
        {
            // When the user setting FunctionLimit is 0, any non-empty restore report built from
            // the filter results blocks the restore. With any other setting the filter results are
            // not checked here.
            var userSettings = LmUtilGlobalData.GetInstance().UserSettings;

            //機能制限
            if (userSettings.FunctionLimit == 0 && (! string.IsNullOrEmpty(MarkingDataFilterResultsFormatter.BuildForRestore(filterResults))))
            {
                return ResultCode.RestoreFunctionLimitError;
            }

            return ResultCode.OK;
        }

        private static ResultCode HandleVecFileContents(IEnumerable<LmCore.MarkingData.ResourceFile> resourceFiles)
        {
            // Every vector file path taken from the resource files must pass content validation.
            // The first invalid one stops with VecFileFormatError, and an empty set passes.
            var vecFilePaths = LmUtilResourceFileUtil.TakeVecFilePath(resourceFiles);

            foreach (var vp in vecFilePaths)
            {
                if (! LmUtilResourceFileUtil.ValidateVecFileContents(vp))
                {
                    return ResultCode.VecFileFormatError;
                }
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// E1006 and E2501 both map to BackupFileReadingFailed, and E1103 and E2203 both map to
        /// FailedSendingFile. A null exception or any other code yields OK, which callers treat as
        /// "no mapping" and rethrow.
        /// </summary>
        private static ResultCode ToResultCode(LaserMarkerException markerException)
        {
            if (markerException != null)
            {
                switch (markerException.Code)
                {
                    case "E1006":
                        return ResultCode.BackupFileReadingFailed;

                    case "E2501":
                        return ResultCode.BackupFileReadingFailed;

                    case "E2122":
                        return ResultCode.ExceedClusterCapacity;

                    case "E1103":
                    case "E2203":
                        return ResultCode.FailedSendingFile;
                }
            }

            return ResultCode.OK;
        }
    }
}
