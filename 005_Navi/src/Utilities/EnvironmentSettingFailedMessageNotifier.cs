/*
 * Turns a set of environment-setting failure records into one error dialog. NotifyMessage has the
 * formatter singleton build the text under a header. It then raises a ConfirmationMessage2 on the
 * "MK_ShowMessage" messenger key, with an error caption, a looked-up icon and a single OK button,
 * for whichever view listens on that key. The notifier is a lazily created singleton with no state
 * of its own.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using Livet.Messaging;

using LmData.Properties;

using LmCore.Utility;
using Navi.Messaging;

namespace Navi.Utilities
{
    /// <summary>
    /// (環境設定の読み込み、シリアライズ)等の失敗のメッセージを
    /// 通知する機能を提供するクラス。
    /// </summary>
    internal class EnvironmentSettingFailedMessageNotifier
    {

        #region 要素

        private static EnvironmentSettingFailedMessageNotifier instance;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 通知クラスを使用するのに、通知クラスのコンストラクタを使用することは禁じます。
        /// 新しい機能は、新規にインスタンスをかかずにGetInstance()してください。
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private EnvironmentSettingFailedMessageNotifier()
        {

        }
        #endregion

        #region シングルトン
        /// <summary>
        /// シングルトンパターンの実装を提供します（遅延初期化あり）
        /// </summary>
        /// <returns>EnvironmentSettingFailedMessageNotifierクラスのシングルトンインスタンス</returns>
        /// <exception cref="OutOfMemoryException">メモリ不足が発生した場合</exception>
        [System.Diagnostics.DebuggerStepThrough]
        internal static EnvironmentSettingFailedMessageNotifier GetInstance()
        {
            // The instance is created on the first call and the same one is returned afterwards.
            return instance ?? (instance = new EnvironmentSettingFailedMessageNotifier());
        }
        #endregion

        #region 通知メッセージ生成機能
        /// <summary>
        /// EnvironmentSettingFailedMessageのオブジェクトのリストから、適切なメッセージを
        /// 生成して、ユーザーに通知する。
        /// </summary>
        /// <param name="contents"></param>
        internal void NotifyMessage(IEnumerable<EnvironmentSettingFailedMessage> contents, string header)
        {
            // Null or empty input returns before any formatting or dialog.
            if (contents == null || contents.Count() == 0) { return; }

            var formatter = EnvironmentSettingFailedMeesageFormatter.GetInstance();
            string message = formatter.ConvertToUserMessage(contents, header);
            if (string.IsNullOrEmpty(message)){ return; } // 書式最終フィルターに引っ掛かっているため、再度フィルターチェック

            //ユーザーにメッセージを通知する。
            var caption = Resources.RES_Error;
            // The icon is looked up by a fixed key rather than passed in by the caller.
            var icon = MessageIconHelper.GetMessgeIcon("BackupEnvSettingFialedMessage");
            var messageBoxButton = System.Windows.MessageBoxButton.OK;
            var messageBoxResult = System.Windows.MessageBoxResult.OK;

            // Only an OK button is offered and OK is also the default result, so the dialog only
            // informs the user.
            var confrimation = new ConfirmationMessage2(message, caption, icon, messageBoxButton, messageBoxResult);
            MessengerHelper.Raise("MK_ShowMessage", confrimation);
        }
        #endregion
    }
}
