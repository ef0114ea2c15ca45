/*
 * These helpers stamp a message key onto a Livet InteractionMessage and then raise it, so the view
 * can pick the message up by that key. The overloads that take a messenger validate their
 * arguments and do the work. The overloads without a messenger route through the static
 * RootMessenger and have no effect until it is assigned.
 */
using Livet.Messaging;

namespace DeleteUserData.Utility
{
    /// <summary>
    /// Livet の MessageKey に対応した InteractionMessenger の拡張メソッド
    /// </summary>
    internal static class MessengerHelper
    {
        #region Static member(s)
        /// <summary>
        /// This is process-wide. While it is null, the static Raise drops messages and the static
        /// GetResponse returns null.
        /// </summary>
        internal static InteractionMessenger RootMessenger { get; set; }
        #endregion

        #region LiVetMessengerのMessageKeyに対応した拡張メソッド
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

            // The key is written onto the caller's own message object. A message reused with
            // another key therefore carries only the last key set.
            message.MessageKey = messageKey;

            // メッセージ送信
            messenger.Raise(message);
        }

        /// <summary>
        /// 指定したメッセージをViewに送信する
        /// </summary>
        /// <param name="messageKey">ビューに送信したいメッセージのキー</param>
        /// <param name="message">InteractionMessage</param>
        internal static void Raise(string messageKey, InteractionMessage message)
        {
            var messenger = MessengerHelper.RootMessenger;
            // With no root messenger the message is silently discarded, not treated as an error.
            if (messenger != null)
            {
                MessengerHelper.Raise(messenger, messageKey, message);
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
            // Callers such as ShowConfirmationDialog read the Response from the returned message,
            // and they guard it with ?. because it can be null.
            return messenger.GetResponse(message);
        }

        /// <summary>
        /// 指定したメッセージをViewに送信し、その応答結果を返却させます
        /// </summary>
        /// <typeparam name="T">応答結果の型</typeparam>
        /// <param name="messageKey">ビューに送信したいメッセージのキー</param>
        /// <param name="message">ビューに送信したいメッセージ</param>
        /// <returns>応答結果</returns>
        internal static T GetResponse<T>(string messageKey, T message) where T : ResponsiveInteractionMessage
        {
            var messenger = MessengerHelper.RootMessenger;

            if (messenger == null)
            {
                // T is constrained to a reference type, so this is null. Callers must handle that
                // the same way they handle an absent response.
                return default(T);
            }
            return MessengerHelper.GetResponse(messenger, messageKey, message);
        }
        #endregion
    }
}
