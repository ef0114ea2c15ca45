/*
 * Shows a common dialog modally on the UI thread, owned by the application's main window when one
 * exists, and returns whether the user accepted it.
 */
using Livet;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ZenlaLix.WPF.Utilities
{
    /// <summary>
    /// ダイアログ制御に関する拡張メソッドを提供します。
    /// </summary>
    public static class CommonDialogExtensionMethods
    {
        /// <summary>
        /// ダイアログのオーナーウィンドウにメインウィンドウを設定してダイアログを表示します。
        /// </summary>
        /// <param name="dialog">ダイアログ</param>
        public static bool ShowOnMainWindow(this CommonDialog dialog)
        {
            if (null == dialog)
            {
                return false;
            }

            bool result = false;
            // Invoke is synchronous, so result is assigned before the method returns, and callers
            // on other threads are marshalled to the UI dispatcher.
            DispatcherHelper.UIDispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
            {
                var owner = Application.Current.MainWindow;
                // A null ShowDialog result counts as false.
                result = null != owner
                    ? dialog.ShowDialog(owner) ?? false
                    : dialog.ShowDialog() ?? false;
            }));

            return result;
        }
    }
}
