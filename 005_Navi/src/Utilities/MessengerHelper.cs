using Livet.Messaging;
using LmCore.Utility;

namespace Navi.Utilities
{
    /// <summary>
    /// Livet の MessageKey に対応した InteractionMessenger の拡張メソッド
    /// </summary>
    internal static class MessengerHelper
    {
        /// <summary>
        /// メイン ウィンドウのメッセンジャー。キーだけを指定するオーバーロードはこれを通して送信します
        /// (未設定の間は何も送信せず、既定値を返します)。
        /// </summary>
        internal static InteractionMessenger RootMessenger { get; set; }

        /// <summary>
        /// 指定したメッセージをViewに送信する
        /// </summary>
        /// <param name="messenger">InteractionMessenger</param>
        /// <param name="messageKey">ビューに送信したいメッセージのキー</param>
        /// <param name="message">InteractionMessage</param>
        internal static void Raise(this InteractionMessenger messenger, string messageKey, InteractionMessage message)
        {
            ThrowIf.Null(messenger, nameof(messenger));
            ThrowIf.NullOrEmpty(messageKey, nameof(messageKey));
            ThrowIf.Null(message, nameof(message));

            message.MessageKey = messageKey;
            messenger.Raise(message);
        }

        /// <summary>
        /// 指定したメッセージをメイン ウィンドウのViewに送信する
        /// </summary>
        /// <param name="messageKey">ビューに送信したいメッセージのキー</param>
        /// <param name="message">InteractionMessage</param>
        internal static void Raise(string messageKey, InteractionMessage message)
        {
            var messenger = RootMessenger;
            if (messenger != null)
            {
                Raise(messenger, messageKey, message);
            }
        }

        /// <summary>
        /// 指定したメッセージをViewに送信し、その応答結果を返却させます
        /// </summary>
        /// <typeparam name="T">応答結果の型</typeparam>
        /// <param name="messenger">InteractionMessenger</param>
        /// <param name="messageKey">ビューに送信したいメッセージのキー</param>
        /// <param name="message">ビューに送信したいメッセージ</param>
        /// <returns>応答結果</returns>
        internal static T GetResponse<T>(this InteractionMessenger messenger, string messageKey, T message) where T : ResponsiveInteractionMessage
        {
            ThrowIf.Null(messenger, nameof(messenger));
            ThrowIf.NullOrEmpty(messageKey, nameof(messageKey));
            ThrowIf.Null(message, nameof(message));

            message.MessageKey = messageKey;
            return messenger.GetResponse(message);
        }

        /// <summary>
        /// 指定したメッセージをメイン ウィンドウのViewに送信し、その応答結果を返却させます
        /// </summary>
        /// <typeparam name="T">応答結果の型</typeparam>
        /// <param name="messageKey">ビューに送信したいメッセージのキー</param>
        /// <param name="message">ビューに送信したいメッセージ</param>
        /// <returns>応答結果 (メッセンジャー未設定の場合は null)</returns>
        internal static T GetResponse<T>(string messageKey, T message) where T : ResponsiveInteractionMessage
        {
            var messenger = RootMessenger;
            if (messenger == null)
            {
                return default(T);
            }
            return GetResponse(messenger, messageKey, message);
        }
    }
}
