/*
 * Runs the tool as a console application. Run stores a cancellation source in static fields so
 * that the static Terminate, called from the Ctrl+C handler, can cancel the work. OnRun then
 * prepares global state, executes the parsed command through CommandActionExecutor, reports the
 * result and sets Environment.ExitCode. OnRun's finally tears the prepared state down in order
 * and, when ResolveExitFlag agrees, ends the process with Environment.Exit.
 */
using System;
using System.Diagnostics;
using System.Threading;
using LmCore;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil
{
    internal class ConsoleApp
    {
        #region 処理キャンセル用ハンドル

        /// <summary>
        /// Volatile because Terminate reads these on the console cancel handler's thread while Run
        /// writes them on the main thread; IsRunning is true only between the start and the end of
        /// Run.
        /// </summary>
        private static volatile bool IsRunning = false;
        private static volatile CancellationTokenSource CancelToken = null;

        #endregion

        internal void Run(string[] args)
        {
            try
            {
                IsRunning = true;
                using (var cancelTokenSource = new CancellationTokenSource())
                {
                    // Published before OnRun starts, so a Ctrl+C during any step can reach it; the
                    // using disposes the source when OnRun returns.
                    CancelToken = cancelTokenSource;

                    this.OnRun(args, CancelToken);
                }
            }
            finally
            {
                CancelToken = null;
                IsRunning = false;
            }
        }

        #region 処理キャンセル

        /// <summary>
        /// Returns true only when a run is in progress and Cancel was requested on its source. If
        /// the source was already disposed, ObjectDisposedException is caught and false is
        /// returned. The caller uses the result as ConsoleCancelEventArgs.Cancel.
        /// </summary>
        internal static bool Terminate()
        {
            bool result = false;
            if (IsRunning)
            {
                try
                {
                    CancelToken.Cancel();
                    result = true;
                }
                catch (ObjectDisposedException)
                {
                    // do nothing.
                }
            }
            return result;
        }

        #endregion

        internal virtual void OnRun(string[] args, CancellationTokenSource cancelToken)
        {
            // DataManagerを無効化
            CommonFeatures.IsDataManagerDisabled = true;

            // 常駐型サービスを構築
            LmUtilServiceBuilder.GetInstance().BuildPermanentService();

            // 初期化
            var globalData = LmUtilGlobalData.GetInstance()
                .IdentifyAppEntryPoint().InitTempDirectoryName().InitLogWriter()
                .BuildUserSettings().BuildCommandParameters(args).PrepareWorkingDirectory();

            //----- As Console Application -----

            bool hasCriticalError = false;
            // The globalData setup above runs before this try because the finally below uses
            // globalData for cleanup.
            try
            {
                // (止める為の)CancelTokenを登録
                globalData.CancelTokenSource = cancelToken;

                // コマンド引数を解析して必要な処理を実行
                using (new LocalizationContext(LocalizationHelper.ENU)) // ※リソース無しの外間メッセージは英語とする
                {
                    // 実行
                    var result_info = new CommandActionExecutor().Execute();

                    // 結果報告
                    var result_rep = new ResultReporter(globalData.UserSettings, globalData.CommandParameters, args);
                    result_rep.OutputResult(result_info);

                    // コンソールアプリケーション結果
                    Environment.ExitCode = result_info.ToExitCode();
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes the executor or the reporter is logged with the
                // CriticalError exit code, and that code becomes the process exit code.
                hasCriticalError = true;

                // エラー発生
                var exitCode = new ResultInfo(ResultCode.CriticalError).ToExitCode();
                LmUtilLogWriter.WriteLog(ex, exitCode);
                Environment.ExitCode = exitCode;
            }
            finally
            {
                // (止める為の)CancelTokenを解除
                globalData.CancelTokenSource = null;

                // 追加プロセスが立ち上がっているときは強制終了させる
                bool resolveResult = this.ResolveExitFlag(hasCriticalError || cancelToken.IsCancellationRequested);

                // 作業フォルダの後片付け
                globalData.CleanupWorkingDirectory();

                // ログ出力を閉じる
                globalData.CloseLogWriter();

                // 常駐型サービスを廃棄
                LmUtilServiceBuilder.GetInstance().AbandonPermanentService();

                // DataManagerを有効化
                CommonFeatures.IsDataManagerDisabled = false;

                // When true, the process ends through Environment.Exit with the exit code set
                // above. When a debugger is attached, it first waits for a key press.
                if (resolveResult == true)
                {
                    // コンソールスリープ
                    if (Debugger.IsAttached == true)
                    {
                        Console.Write("続行するには何かキーを押してください...");
                        Console.ReadKey();
                    }

                    // 追加したプロセスをすべて終了させてから終了
                    Environment.Exit(Environment.ExitCode);
                }

                // 通常終了
            }
            return;
        }

        /// <summary>
        /// The base implementation ignores candidate and returns true, so a plain ConsoleApp always
        /// ends through Environment.Exit. candidate is true after a critical error or a requested
        /// cancellation.
        /// </summary>
        protected virtual bool ResolveExitFlag(bool candidate)
        {
            return true;
        }
    }
}
