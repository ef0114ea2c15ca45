/*
 * Shows filtering results to the user through messenger dialogs. One variant asks yes or no and
 * returns the answer; the other only informs. Both skip the dialog entirely for an empty message,
 * and both use the Confirm token of MarkingDataFilteringProcessToken.
 */
using Livet.Messaging;
using LmData.Properties;
using LmCore;
using Navi.Messaging;
using Navi.Utilities;
using System.Windows;

namespace Navi.Process
{
    /// <summary>
    /// マーキング データ内の絞り込みを行うプロセスです。
    /// </summary>
    internal class MarkingDataFilteringProcess : ProcessBase
    {
        /// <summary>
        /// <see cref="MarkingDataFilteringProcess"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシー。設定不可なら nullを設定してください。</param>
        internal MarkingDataFilteringProcess(MessengerProxy msgrProxy) : base(msgrProxy)
        {
        }

        #region 内部メソッド

        /// <summary>
        /// 絞り込み結果を表示してはい／いいえで回答してもらいます。
        /// </summary>
        /// <param name="msgText">表示するメッセージ。</param>
        /// <returns>絞り込みを行う場合は true。それ以外の場合は false。</returns>
        internal bool ConfirmFilterResults(string msgText)
        {
            if (string.IsNullOrEmpty(msgText))
            {
                // With no message there is nothing to confirm, so filtering goes ahead as if the
                // answer were yes.
                return true;
            }

            string caption = Resources.Information;
            MessageBoxImage icon = MessageBoxImage.None;
            MessageBoxButton buttons = MessageBoxButton.YesNo;
            MessageBoxResult defaultResult = MessageBoxResult.No;

            var msg = new ConfirmationMessage2(msgText, caption, icon, buttons, defaultResult);
            bool? doFilter = GetResponse(MarkingDataFilteringProcessToken.Confirm, msg)?.Response;

            // A missing response, such as when no handler answers the message, is treated as No.
            if (!doFilter.HasValue)
            {
                return false;
            }

            return doFilter.Value;
        }

        /// <summary>
        /// 絞り込み結果を表示します。
        /// </summary>
        /// <param name="msgText">表示するメッセージ。</param>
        internal void ShowFilterResults(string msgText)
        {
            if (string.IsNullOrEmpty(msgText))
            {
                // An empty message shows nothing and returns at once.
                return;
            }

            string caption = Resources.Information;
            MessageBoxImage icon = MessageBoxImage.None;
            MessageBoxButton buttons = MessageBoxButton.OK;
            MessageBoxResult defaultResult = MessageBoxResult.OK;

            var msg = new ConfirmationMessage2(msgText, caption, icon, buttons, defaultResult);
            // The OK-only dialog is raised without reading any response.
            Raise(MarkingDataFilteringProcessToken.Confirm, msg);
        }

        #endregion

    }
}
