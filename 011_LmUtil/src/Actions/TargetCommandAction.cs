/*
 * Connects the utility to a laser marker given as "address:port" and reports its information.
 * Execute parses the argument into an Ethernet connection method and begins a session, honouring
 * the IgnoreRecVer user setting. It then rejects the model unless it prefix-matches a supported
 * model name outside two excluded series, ending the session in that case. Connection failures are
 * mapped from marker error codes to result codes, and a successful connection prints the formatted
 * marker information to the console.
 */
using System;
using System.Linq;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using LmUtil.Core;

namespace LmUtil.Actions
{
    /// <summary>
    /// 接続先レーザーマーカーに対するサブコマンドのハンドラクラス。
    /// </summary>
    internal class TargetCommandAction : ICommandAction
    {
        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="actionParameter">アクション実行に必要なパラメータ。</param>
        /// <returns>実行結果。</returns>
        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;

            if (args.Length < 1)
            {
                throw new UnreachableException("ParameterErrorを事前に検出できていません。");
            }

            var connMethod = ToConnectionMethod(args[0]);
            if (connMethod == null)
            {
                return new ResultInfo(ResultCode.ParameterError);
            }

            var userSettings = LmUtilGlobalData.GetInstance().UserSettings;
            // Only the value 1 enables ignoring; any other value keeps the check.
            var ignoreRecVer = (userSettings.IgnoreRecVer == 1);
            var targetMarker = actionParameter.TargetMarker;

            var connectResult = Connect(connMethod, ignoreRecVer, targetMarker);
            var result = new ResultInfo(connectResult);

            if (connectResult == ResultCode.OK)
            {
                if (! IsSupportedModel(targetMarker.ModelName))
                {
                    // The session opened by Connect is ended before returning, so the marker does
                    // not stay connected after an unsupported-model error.
                    targetMarker.EndSession();

                    return new ResultInfo(ResultCode.UnsupportedModelError);
                }

                result.OutputMode = ResultOutputMode.ConsoleOnly;
                result.ConsoleOutputText = LmUtilTextFormatter.FormatMarkerInfo(targetMarker);
            }

            return result;
        }

        private static bool TryParseConnectionParams(string connectParam, out string ipAddress, out ushort ipPort)
        {
            ipAddress = string.Empty;
            ipPort = 0;

            var array = connectParam.Split(':');
            if(array.Length != 2)
            {
                return false;
            }

            ipAddress = array[0];

            if (!ushort.TryParse(array[1], out ipPort))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 接続パラーメータを接続方式の型に変換します。
        /// </summary>
        /// <param name="connectParam">判別対象の文字列。</param>
        /// <returns>接続方式を示す型。</returns>
        protected virtual ConnectionMethod ToConnectionMethod(string connectParam)
        {
            // A null return marks a malformed parameter, which Execute turns into ParameterError.
            if (!TryParseConnectionParams(connectParam, out var ipAddress, out var port))
            {
                return null;
            }

            return new EthConnectionMethod(ipAddress, port);
        }

        private ResultCode Connect(ConnectionMethod connMethod, bool ignoreRecVer, LmUtilLaserMarker targetMarker)
        {
            try
            {
                targetMarker.BeginSession(connMethod, ignoreRecVer);
            }
            catch (LaserMarkerException ex)
            {
                // Only LaserMarkerException is caught and its code mapped; other exceptions
                // propagate to the caller.
                return ToResultCode(ex.Code);
            }

            return ResultCode.OK;
        }

        private static bool IsSupportedModel(string modelName)
        {
            // Tool model names of all supported machines are deduplicated, and names starting with
            // the two series constants are removed. The connected model is supported when it
            // starts with any remaining name, so "X1" accepts "X1-20".
            var supportedModels = MachineParameterProvider
                                    .GetInstance()
                                    .GetSupportedMachines()
                                    .Select(m => m.ModelNameForTools)
                                    .Distinct()
                                    .ToList();

            supportedModels.RemoveAll(n => n.StartsWith(Constants.Default.SeriesNameLpGs));
            supportedModels.RemoveAll(n => n.StartsWith(Constants.Default.SeriesNameLpRc));
            return 0 <= supportedModels.FindIndex(n => modelName.StartsWith(n));
        }

        /// <summary>
        /// Unlisted codes fall back to FailedConnectingLaserMarker, so any session failure yields a
        /// non-OK code.
        /// </summary>
        private static ResultCode ToResultCode(string code)
        {
            switch(code)
            {
                case "E1101":
                    return ResultCode.FailedOpeningPort;

                case "E1102":
                    return ResultCode.FailedInitializingCommand;

                case "E2087":
                    return ResultCode.MinimumVersionError;

                case "E2074":
                    return ResultCode.RecommendVersionError;

                default:
                    return ResultCode.FailedConnectingLaserMarker;
            }
        }
    }
}
