/*
 * Carries out the parsed command line. Execute validates the global CommandParameters, creates the
 * laser marker, and runs the first primary command. If that succeeds, it runs the first secondary
 * command, then commits the marker's file manager when the secondary outcome allows. Every failure
 * is folded into a ResultInfo, and once the marker has been created it is abandoned on all paths.
 */
using System;
using System.Linq;
using LmCore.Utility;
using LmUtil.Actions;
using LmUtil.Commands;

namespace LmUtil.Core
{
    internal class CommandActionExecutor
    {
        internal ResultInfo Execute()
        {
            // コマンド指定の検証
            var cmdParams = LmUtilGlobalData.GetInstance().CommandParameters;
            var valResult = cmdParams.Validate();
            // A validation failure returns its code before any marker is created, so there is
            // nothing to abandon.
            if (ResultCode.OK != valResult)
            {
                return new ResultInfo(valResult);
            }

            // メインオペレーション
            LmUtilLaserMarker laserMarker = null;
            ResultInfo result = null;
            try
            {
                laserMarker = LmUtilLaserMarkerFactory.GetInstance().Create();

                result = this.Execute(laserMarker);
            }
            catch (OperationCanceledException)
            {
                // An OperationCanceledException becomes ForceCancel and, unlike other exceptions,
                // is not logged.
                result = new ResultInfo(ResultCode.ForceCancel);
            }
            catch (Exception ex)
            {
                // 致命的なエラー
                result = new ResultInfo(ResultCode.CriticalError);

                // エラー発生
                LmUtilLogWriter.WriteLog(ex, result.ToExitCode());
            }
            finally
            {
                // Runs after both success and failure; laserMarker is still null if Create itself
                // threw.
                laserMarker?.Abandon();
            }

            return result;
        }

        private ResultInfo Execute(LmUtilLaserMarker laserMarker)
        {
            // 引数解析後、実行すべきオペレーションの全選定を行う。
            var cmdParams = LmUtilGlobalData.GetInstance().CommandParameters;
            var settings = LmUtilGlobalData.GetInstance().UserSettings;

            // Only the first primary and the first secondary are run. First throws on an empty
            // primary list, and the outer Execute turns that into CriticalError.
            var primaries = cmdParams.GetPrimaries();
            var secondaries = cmdParams.GetSecondaries();

            // メインオペレーション（プライマリー）を実行
            ResultInfo result = this.Execute(primaries.First(), laserMarker);

            // サブオペレーション（セカンダリー）を実行
            if (ResultCode.OK == result.Code && 0 < secondaries.Count())
            {
                // プライマリーオペレーションが成功していたらサブオペレーションを続行
                result = this.Execute(secondaries.First(), laserMarker);

                // サブオペレーション終了後にLMファイルをコミットする必要があるか
                if (ResultCode.OK == result.Code || (ResultCode.FailedExecutingOption == result.Code && 1 == settings.IsContinue))
                {
                    // The commit is reached only after a secondary ran and returned OK, or
                    // returned FailedExecutingOption with IsContinue equal to 1. A primary run
                    // alone never commits here.
                    laserMarker.GetFileManager().Commit();
                }
            }

            return result;
        }

        internal ResultInfo Execute(CommandParameter commandParameter, LmUtilLaserMarker laserMarker)
        {
            // A null action means the code has no action in CommandActionFactory; the
            // UnreachableException marks a code that passed Validate without one.
            ICommandAction action = CommandActionFactory.GetInstance().Create(commandParameter.Code);
            if (null == action)
            {
                // ここには来ない
                throw new UnreachableException("CommandParameterListのValidateで検証漏れがある。");
            }

            // 実行オペレーションの引数の数で検証
            int argCnt = commandParameter.Arguments.Length;
            var spec = commandParameter.Spec;
            // A null MaxArgLength means no upper bound. Example: a spec with min 2 and max 2
            // rejects 1 or 3 arguments with ParameterError, while with max null, 5 arguments pass.
            if ((argCnt < spec.MinArgLength) || (spec.MaxArgLength.HasValue && (spec.MaxArgLength.Value < argCnt)))
            {
                return new ResultInfo(ResultCode.ParameterError);
            }

            // コマンド引数取り出し
            var args = commandParameter.Arguments;

            CommandActionParameter param = new CommandActionParameter(args, laserMarker);

            return action.Execute(param);
        }
    }
}
