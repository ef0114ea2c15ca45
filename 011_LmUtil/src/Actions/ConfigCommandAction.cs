/*
 * Reads and writes the tool's user settings from the command line. Execute picks the action by
 * argument count: none prints every setting, one prints the named setting, and two or more write
 * the setting named by the first argument with the value in the second. Setting names are compared
 * with StringHelper.CompareOrdinalIgnoreCase against the seven name constants. Reads produce
 * console output only. A successful write changes the shared UserSettings object from
 * LmUtilGlobalData and then saves it to the settings file path.
 */
using System;
using LmCore.Utility;
using System.Linq;
using System.Text;
using LmUtil.Core;

namespace LmUtil.Actions
{
    class ConfigCommandAction : ICommandAction
    {
        /// <summary>
        /// These keys are accepted on the command line and are also the names printed in the read
        /// output.
        /// </summary>
        static readonly string ConfigName_CharEncoding = "CHARENCODING";
        static readonly string ConfigName_Continue = "CONTINUE";
        static readonly string ConfigName_FunctionLimit = "FUNCTIONLIMIT";
        static readonly string ConfigName_IgnoreRecVer = "IGNORERECVER";
        static readonly string ConfigName_LogOutput = "LOGOUTPUT";
        static readonly string ConfigName_LogPath = "LOGPATH";
        static readonly string ConfigName_WithGraphics = "WITHGRAPHICS";

        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;
            switch (args.Length)
            {
                case 0:
                    return ReadAllConfig();
                case 1:
                    return ReadConfig(args[0]);
                default:
                    // WriteConfig uses only the first two arguments; any further arguments are
                    // ignored.
                    return new ResultInfo(WriteConfig(args));
            }
        }

        private ResultInfo ReadConfig(string readKey)
        {
            var settings = LmUtilGlobalData.GetInstance().UserSettings;
            // An unknown name yields ParameterError with no console text.
            if (TryBuildConfigText(readKey, settings, out var resultText))
            {
                return new ResultInfo(ResultCode.OK)
                {
                    OutputMode = ResultOutputMode.ConsoleOnly,
                    ConsoleOutputText = resultText.ToString(),
                };
            }
            return new ResultInfo(ResultCode.ParameterError)
            {
                OutputMode = ResultOutputMode.ConsoleOnly
            };
        }

        /// <summary>
        /// Maps a setting name to its current value boxed as object, so numbers and strings are
        /// both formatted by ToString. CHARENCODING reports StrCharEncoding rather than the numeric
        /// CharEncoding. Unknown names return false with a null value.
        /// </summary>
        private static bool TryBuildConfigText(string name, LmUtilSettings userSettings, out object value)
        {
            if (StringHelper.CompareOrdinalIgnoreCase(name, ConfigName_LogOutput))
            {
                value = userSettings.LogOutput;
                return true;
            }
            if (StringHelper.CompareOrdinalIgnoreCase(name, ConfigName_LogPath))
            {
                value = userSettings.LogPath;
                return true;
            }
            if (StringHelper.CompareOrdinalIgnoreCase(name, ConfigName_WithGraphics))
            {
                value = userSettings.WithGraphics;
                return true;
            }
            if (StringHelper.CompareOrdinalIgnoreCase(name, ConfigName_FunctionLimit))
            {
                value = userSettings.FunctionLimit;
                return true;
            }
            if (StringHelper.CompareOrdinalIgnoreCase(name, ConfigName_CharEncoding))
            {
                value = userSettings.StrCharEncoding;
                return true;
            }
            if (StringHelper.CompareOrdinalIgnoreCase(name, ConfigName_IgnoreRecVer))
            {
                value = userSettings.IgnoreRecVer;
                return true;
            }
            if (StringHelper.CompareOrdinalIgnoreCase(name, ConfigName_Continue))
            {
                value = userSettings.IsContinue;
                return true;
            }
            value = null;
            return false;
        }

        private ResultCode WriteConfig(string[] confParams)
        {
            var settings = LmUtilGlobalData.GetInstance().UserSettings;
            var settingsName = confParams[0];
            var valueText = confParams[1];

            // Each branch validates first and changes the setting only when the value passes, so a
            // rejected value leaves the settings untouched and nothing is written to disk.
            if (StringHelper.CompareOrdinalIgnoreCase(settingsName, ConfigName_LogOutput))
            {
                var result = TryParseToZeroOrOne(valueText, out var value);
                if (result != ResultCode.OK) return result;

                settings.LogOutput = value;
            }
            else if (StringHelper.CompareOrdinalIgnoreCase(settingsName, ConfigName_LogPath))
            {
                // Paths longer than 260 characters are rejected before the directory existence
                // check.
                if (260 < valueText.Length) return ResultCode.ParameterOutOfRange; // ファイルパス上限
                if (!WinFileSystemHelper.DirectoryExists(valueText)) return ResultCode.LogOutputPathNotExist;

                settings.LogPath = valueText;
            }
            else if (StringHelper.CompareOrdinalIgnoreCase(settingsName, ConfigName_WithGraphics))
            {
                var result = TryParseToZeroOrOne(valueText, out var value);
                if (result != ResultCode.OK) return result;

                settings.WithGraphics = value;
            }
            else if (StringHelper.CompareOrdinalIgnoreCase(settingsName, ConfigName_FunctionLimit))
            {
                var result = TryParseToZeroOrOne(valueText, out var value);
                if (result != ResultCode.OK) return result;

                settings.FunctionLimit = value;
            }
            else if (StringHelper.CompareOrdinalIgnoreCase(settingsName, ConfigName_CharEncoding))
            {
                // The default encoding name is stored as code page 0. Any other name must be known
                // to Encoding.GetEncoding; for example, utf-8 is stored as 65001.
                if (StringHelper.CompareOrdinalIgnoreCase(valueText, LmUtilSettings.Default_CharEncodingName))
                {
                    settings.CharEncoding = 0;
                }
                else try
                {
                    var enc = Encoding.GetEncoding(valueText);
                    settings.CharEncoding = enc.CodePage;
                }
                catch
                {
                    // Any exception from GetEncoding, such as one for an unrecognised name, is
                    // reported as ParameterOutOfRange.
                    return ResultCode.ParameterOutOfRange;
                }
            }
            else if (StringHelper.CompareOrdinalIgnoreCase(settingsName, ConfigName_IgnoreRecVer))
            {
                var result = TryParseToZeroOrOne(valueText, out var value);
                if (result != ResultCode.OK) return result;

                settings.IgnoreRecVer = value;
            }
            else if (StringHelper.CompareOrdinalIgnoreCase(settingsName, ConfigName_Continue))
            {
                var result = TryParseToZeroOrOne(valueText, out var value);
                if (result != ResultCode.OK) return result;

                settings.IsContinue = value;
            }
            else
            {
                // Unknown setting names return here, before the settings file is touched.
                return ResultCode.ParameterError;
            }

            // Reached only after a setting was changed in memory. A failed save returns
            // FailedWritingEnvSetting, and the in-memory value stays changed.
            string confpath = LmUtilSystemFile.GetSettingsFilePath();
            if (!LmUtilSettingsSerializer.GetInstance().Write(confpath, settings))
            {
                return ResultCode.FailedWritingEnvSetting;
            }
            return ResultCode.OK;
        }

        /// <summary>
        /// Parses a 0/1 flag: "1" gives OK with 1, "2" gives ParameterOutOfRange, and non-numeric
        /// text such as "on" gives ParameterError. The callers discard intValue unless the result
        /// is OK.
        /// </summary>
        private static ResultCode TryParseToZeroOrOne(string valueText, out int intValue)
        {
            if (!int.TryParse(valueText, out intValue)) return ResultCode.ParameterError;
            if (0 > intValue || 1 < intValue) return ResultCode.ParameterOutOfRange;
            return ResultCode.OK;
        }

        private static ResultInfo ReadAllConfig()
        {
            var settings = LmUtilGlobalData.GetInstance().UserSettings;
            return new ResultInfo(ResultCode.OK)
            {
                OutputMode = ResultOutputMode.ConsoleOnly,
                ConsoleOutputText = BuildAllConfigText(settings),
            };
        }

        private static string BuildAllConfigText(LmUtilSettings userSettings)
        {
            // Output order is fixed by this array, one NAME=value line per setting, for example
            // LOGOUTPUT=1.
            var configList = new[]
            {
                (ConfigName_LogOutput, userSettings.LogOutput as object),
                (ConfigName_LogPath, userSettings.LogPath as object),
                (ConfigName_WithGraphics, userSettings.WithGraphics as object),
                (ConfigName_FunctionLimit, userSettings.FunctionLimit as object),
                (ConfigName_CharEncoding, userSettings.StrCharEncoding as object),
                (ConfigName_IgnoreRecVer, userSettings.IgnoreRecVer as object),
                (ConfigName_Continue, userSettings.IsContinue as object),
            };
            var results = configList.Select(i => $"{i.Item1}={i.Item2}");
            return string.Join(Environment.NewLine, results);
        }
    }
}
