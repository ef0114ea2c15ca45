/*
 * Runs a batch of commands listed in a text file against the target marker. The file is read with
 * the configured character encoding, and blank lines and lines starting with # are dropped. Every
 * remaining line is split and interpreted into command parameters before anything runs. Each row
 * then goes through a shared CommandActionExecutor with its result written only to the log. The
 * run stops at the first failed row unless the Continue setting is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmCore.Utility;
using LmUtil.Commands;
using LmUtil.Core;

namespace LmUtil.Actions
{
    class ExecuteCommandAction : ICommandAction
    {
        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;
            if (1 > args.Length) throw new UnreachableException("ParameterErrorを事前に検出できていません。");

            // Environment variables in the list path are expanded before the readability check.
            string listfilepath = WinFilePath.ExpandEnvironmentVariables(args[0]);
            if (!WinFilePath.IsReadableFilePath(listfilepath)) return new ResultInfo(ResultCode.FileNotExist);

            var settings = LmUtilGlobalData.GetInstance().UserSettings;
            var fileEncoding = settings.CharEncodingResolved;
            var commandList = ReadCommandList(listfilepath, fileEncoding);
            if (commandList == null) return new ResultInfo(ResultCode.FailedReadingListFile);
            var rowCommands = InterpretOptionList(commandList).ToArray();
            // The whole list is rejected before execution if any row begins with an unknown
            // command, so no row runs from a partly invalid file.
            if (rowCommands.Any(o => o.First().IsUnknown)) return new ResultInfo(ResultCode.FailedInterpretingListFile);

            OutputStartLog();

            var hasError = false;
            var executor = new CommandActionExecutor();
            var cancelToken = new CancellationTokenProxy(LmUtilGlobalData.GetInstance().CancelTokenSource);
            var laserMarker = actionParameter.TargetMarker;
            foreach (var rowOptions in rowCommands)
            {
                // Cancellation is checked before each row and once more after the loop, so a
                // request during the last row still ends in OperationCanceledException.
                if (cancelToken.IsCancel()) throw new OperationCanceledException();

                if (!ExecuteRow(executor, rowOptions, laserMarker, settings))
                {
                    hasError = true;
                    if (settings.IsContinue == 0) break;
                }
            }

            if (cancelToken.IsCancel()) throw new OperationCanceledException();
            // With Continue enabled every row runs, but a single failure still makes the overall
            // result FailedExecutingOption.
            if (hasError) return new ResultInfo(ResultCode.FailedExecutingOption);
            return new ResultInfo(ResultCode.OK);
        }

        public bool ExecuteRow(CommandActionExecutor executor, IEnumerable<CommandParameter> rowOptions, LmUtilLaserMarker laserMarker, LmUtilSettings userSettings)
        {
            // A row with no options counts as success.
            if (rowOptions.Count() == 0) return true;

            var rowResultReporter = new ResultReporter(userSettings, rowOptions, null);
            void reportResult(ResultInfo result)
            {
                result!.OutputMode = ResultOutputMode.LogOnly;
                rowResultReporter!.OutputResult(result);
            }

            var optionCount = rowOptions.Count();
            // Each row must hold exactly one command; for example, two options on one line are
            // logged as ParameterError and the row fails.
            if (optionCount != 1)
            {
                var errorResult = new ResultInfo(ResultCode.ParameterError);
                reportResult(errorResult);
                return false;
            }

            var option = rowOptions.First();
            // Commands whose spec does not allow batch use are refused with
            // UnsupportedExecuteOption.
            if (!option.Spec.CanBatch)
            {
                var errorResult = new ResultInfo(ResultCode.UnsupportedExecuteOption);
                reportResult(errorResult);
                return false;
            }

            var result = executor.Execute(option, laserMarker);
            reportResult(result);

            return result.Code == ResultCode.OK;
        }

        /// <summary>
        /// Returns null on any read error, which Execute maps to FailedReadingListFile.
        /// </summary>
        IEnumerable<string>? ReadCommandList(string filePath, Encoding fileEncoding)
        {
            try
            {
                var list = new List<string>();
                using (var sr = new System.IO.StreamReader(filePath, fileEncoding))
                {
                    string? row;
                    while ((row = sr.ReadLine()) != null)
                    {
                        if (string.IsNullOrEmpty(row) || row.StartsWith("#")) continue;
                        list.Add(row);
                    }
                }
                return list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        IEnumerable<IEnumerable<CommandParameter>> InterpretOptionList(IEnumerable<string> optionList)
        {
            foreach (var row in optionList)
            {
                var args = CommandArgsBuilder.BuildArgs(row);
                // Lines that split into no arguments are skipped rather than interpreted.
                if (args.Length == 0) continue;
                yield return CommandArgsInterpreter.Interpret(args);
            }
        }

        static void OutputStartLog()
        {
            var globalData = LmUtilGlobalData.GetInstance();
            // START is logged with the tool's own command parameters, before any row result.
            var reporter = new ResultReporter(globalData.UserSettings, globalData.CommandParameters, null);

            var info = new ResultInfo(ResultCode.OK)
            {
                OutputMode = ResultOutputMode.LogOnly,
                LogOutputText = "START"
            };
            reporter.OutputResult(info);
        }
    }
}
