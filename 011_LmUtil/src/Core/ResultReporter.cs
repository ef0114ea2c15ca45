/*
 * Sends a ResultInfo to the log file and the console according to its OutputMode flags, using log
 * settings captured at construction. The log write runs first because a failed write sets
 * LogOutputResult to 1, which the console text then reports through the exit code. Log lines echo
 * the command: the raw arguments after an option error, otherwise each command's long option with
 * its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmUtil.Commands;
using LmCore.Utility;
using LmCore;

namespace LmUtil.Core
{
    /// <summary>
    /// コマンド実行の結果を指定された出力先で出力する機能を提供します。
    /// </summary>
    internal class ResultReporter
    {
        private readonly bool _enableLog;
        private readonly string _logPath;
        private readonly Encoding _encoding;
        private readonly IEnumerable<CommandParameter> _commandParameters;
        private readonly string[] _originalArgs;

        /// <summary>
        /// <see cref="ResultReporter"/>のインスタンスを生成します。
        /// </summary>
        /// <param name="userSettings">LmUtilの設定</param>
        /// <param name="commandParameters">コマンドラインから読み取ったコマンドと引数の組のリスト</param>
        /// <param name="originalArgs">呼び出し元から渡されたコマンドライン引数</param>
        internal ResultReporter(
            LmUtilSettings userSettings, IEnumerable<CommandParameter> commandParameters, string[] originalArgs = default)
        {
            // A null settings object falls back to a default one; logging is on only when
            // LogOutput is exactly 1, and environment variables in LogPath are expanded once here.
            if (null == userSettings) userSettings = new LmUtilSettings();
            _enableLog = 1 == userSettings.LogOutput;
            _logPath = WinFilePath.ExpandEnvironmentVariables(userSettings.LogPath);
            _encoding = userSettings.CharEncodingResolved;
            _commandParameters = commandParameters ?? Enumerable.Empty<CommandParameter>();
            _originalArgs = originalArgs ?? new string[] { };
        }

        /// <summary>
        /// コマンドの実行結果を指定された出力先で出力します。
        /// </summary>
        /// <param name="result">結果情報を保持したコンテナ</param>
        internal void OutputResult(ResultInfo result)
        {
            // Each flag is tested separately, so a mode carrying both writes both; the log is
            // skipped entirely when logging is disabled, leaving LogOutputResult unchanged.
            if (result.OutputMode.HasFlag(ResultOutputMode.LogOnly) &&
                _enableLog && !LmUtilLogWriter.WriteLog(BuildLogOutput(result), _logPath, _encoding))
                result.LogOutputResult = 1;

            if (result.OutputMode.HasFlag(ResultOutputMode.ConsoleOnly))
                System.Console.WriteLine(BuildConsoleOutput(result));
        }

        private static string BuildConsoleOutput(ResultInfo result)
        {
            var exitCodeText = result.FormatResultForConsole();
            // On an option error the command help text is shown above the result line, separated
            // by an empty line.
            if (ResultCode.OptionError == result.Code)
                return new StringBuilder()
                    .AppendLine(HelpFileReader.GetInstance().ReadCommandsHelp())
                    .AppendLine()
                    .Append(exitCodeText)
                    .ToString();
            return exitCodeText;
        }

        private string BuildLogOutput(ResultInfo result)
        {
            var args = new List<string>
            {
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                result.FormatResultForLog()
            };
            if (ResultCode.OptionError == result.Code)
            {
                // On an option error the arguments are logged as typed instead of from the parsed
                // commands.
                args.AddRange(EncloseWithinDoubleQuotes(_originalArgs));
            }
            else
            {
                foreach (var parameter in _commandParameters)
                {
                    // Unknown commands have an empty Option, so only their arguments are logged.
                    if (!parameter.IsUnknown) args.Add(parameter.Spec.Option);
                    args.AddRange(EncloseWithinDoubleQuotes(parameter.Arguments));
                }
            }
            var text = new StringBuilder().Append(string.Join(" ", args));
            if (string.IsNullOrEmpty(result.DetailedLogText)) return text.ToString();
            // Detailed text goes on a second line indented by four spaces.
            return text.AppendLine().Append("    ").Append(result.DetailedLogText).ToString();
        }

        private static IEnumerable<string> EncloseWithinDoubleQuotes(IEnumerable<string> args)
        {
            foreach (var arg in args)
            {
                var outputText = arg;
                // Example: my file.lmd is logged as "my file.lmd"; arguments without spaces are
                // left as they are.
                if (arg.Contains(" "))
                    outputText = "\"" + arg + "\"";
                yield return outputText;
            }
        }
    }
}
