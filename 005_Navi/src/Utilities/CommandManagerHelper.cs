/*
 * Posts CommandManager.InvalidateRequerySuggested asynchronously to the Livet UI dispatcher, so
 * code on any thread can make WPF re-evaluate command CanExecute states.
 */
namespace Navi.Utilities
{
    using System.Windows.Input;
    using Livet;

    /// <summary>
    /// コマンドマネージャ ヘルパークラスです。
    /// </summary>
    internal class CommandManagerHelper
    {
        /// <summary>
        /// RequerySuggested イベント起因を発生します。
        /// </summary>
        internal static void RaiseRequerySuggested()
        {
            DispatcherHelper.UIDispatcher.BeginInvoke(new System.Action(() =>
                CommandManager.InvalidateRequerySuggested()));
        }
    }
}
