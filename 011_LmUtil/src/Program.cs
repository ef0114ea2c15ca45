/*
 * Entry point that disables the console close button and hooks the Ctrl+C, process exit and
 * unhandled exception events before running a ConsoleApp. The exit and exception handlers share
 * Abandon, which unhooks all three handlers and re-enables the close button only once.
 */
using System;
using LmCore;
using LmUtil.Core;

namespace LmUtil
{
    public class Program
    {
        [STAThread]
        static public void Main(string[] args)
        {
            // コンソールのクローズボタンの無効化（コンソールアプリ時のみ）
            NativeMethods.DisableConsoleCloseButton();

            // Ctrl+C処理
            Console.CancelKeyPress += OnCancelKeyPress;

            // CLR終了時の後始末
            AppDomain.CurrentDomain.ProcessExit += OnProcessExit;

            // Excpetion処理
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            var app = CreateApp();
            app.Run(args);
        }

        #region 後始末（プロセス終了時に自動で呼び出されるように登録したもの）

        /// <summary>
        /// Set by the first Abandon call, so a second event, such as ProcessExit after an unhandled
        /// exception, returns at once.
        /// </summary>
        private static bool abandoned = false;

        private static void OnProcessExit(object sender, EventArgs e)
        {
            Abandon();
        }

        private static void OnUnhandledException(object sender, EventArgs e)
        {
            Abandon();
        }

        private static void Abandon()
        {
            if (abandoned == true)
            {
                return;
            }
            abandoned = true;

            // 以降のハンドラは受け取らない。
            try
            {
                // Failures while unhooking or re-enabling the close button are swallowed, so
                // Abandon does not throw from an event handler.
                AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
                Console.CancelKeyPress -= OnCancelKeyPress;

                // コンソールを閉じるボタンを有効化する
                NativeMethods.EnableConsoleCloseButton();
            }
            catch
            {
                // do nothing.
            }
        }

        #endregion

        #region アプリケーションインスタンスを生成

        static private ConsoleApp CreateApp()
        {
            return new ConsoleApp();
        }

        #endregion

        #region
        // Ctrl+C押下時に呼び出されるイベントハンドラ
        private static void OnCancelKeyPress(object sender, ConsoleCancelEventArgs e)
        {
            // Ctrl+C and Ctrl+Break ask ConsoleApp.Terminate to cancel the running command. Cancel
            // set to true keeps the process alive so OnRun's cleanup can run, while false, when
            // nothing is running, lets the default termination proceed.
            switch (e.SpecialKey)
            {
                case ConsoleSpecialKey.ControlC:
                case ConsoleSpecialKey.ControlBreak:
                    // アプリケーションの終了
                    e.Cancel = ConsoleApp.Terminate();
                    break;
            }
        }
        #endregion
    }
}
