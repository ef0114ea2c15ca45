/*
 * Lets a ViewModel send Livet interaction messages without holding the messenger and key itself.
 * Each token registered with MessengerProxy is mapped, once, to a MessengerInfo that pairs an
 * InteractionMessenger with a message key. Later, GetInfo(token) returns that pair, and its Raise
 * or GetResponse hands the message to MessengerHelper along with them.
 */
using System;
using Livet;
using LmCore.Utility;
using System.Collections.Generic;
using Livet.Messaging;

namespace Navi.Utilities
{
    /// <summary>
    /// ViewModelからMessengerを操作するためのプロキシクラスです。
    ///     操作方法：ViewModel側でRegisterして、メッセージレイズ時にRaiseを使用して処理する。
    /// </summary>
    internal class MessengerProxy
    {
        /// <summary>
        /// The table is keyed by the token object with the dictionary's default equality, which is
        /// reference identity unless the token type overrides Equals.
        /// </summary>
        private readonly IDictionary<object, MessengerInfo> _table;
        private readonly InteractionMessenger _defaultMessenger;

        /// <summary>
        /// MessengerProxyの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="messenger">ViewModelで既定のメッセンジャーを指定する場合は指定する。</param>
        internal MessengerProxy(InteractionMessenger messenger)
        {
            this._table = new Dictionary<object, MessengerInfo>();
            this._defaultMessenger = messenger;
        }

        /// <summary>
        /// A null token makes Dictionary.ContainsKey throw ArgumentNullException.
        /// </summary>
        internal bool IsRegisted(object token)
        {
            return this._table.ContainsKey(token);
        }

        /// <summary>
        /// 【既定のメッセージプロキシ使用時のみ
        /// tokenに対応するMessageKeyをメッセージプロキシに登録します。
        /// いわゆるViewModelのRegionNameです。
        /// </summary>
        /// <param name="token">一位性を確定させるなにか。RegionNameだと似たり寄ったり過ぎて意味を成さない。多分ViewModelのインスタンス</param>
        /// <param name="messageKey">メッセージキー</param>
        internal void Register(object token, string messageKey)
        {
            // This overload works only when the constructor received a messenger. Otherwise it
            // throws before anything is stored.
            if (this._defaultMessenger == null)
            {
                throw new InvalidOperationException("既定のMessengerがNULLです。");
            }

            this.Register(token, this._defaultMessenger, messageKey);
        }

        /// <summary>
        /// tokenに対応するMessageKeyをメッセージプロキシに登録します。
        /// </summary>
        /// <param name="token">一位性を確定させるなにか。RegionNameだと似たり寄ったり過ぎて意味を成さない。多分ViewModelのインスタンス</param>
        /// <param name="messageKey">メッセージキー</param>
        private void Register(object token, InteractionMessenger messenger, string messageKey)
        {
            ThrowIf.Null(token, "token");
            ThrowIf.Null(messenger, "messenger");
            ThrowIf.NullOrEmpty(messageKey, "messageKey");

            // A token can be registered only once. A second Register for the same token throws
            // instead of replacing the entry.
            if (this._table.ContainsKey(token))
            {
                throw new InvalidOperationException("tokenに対応するMessageKeyは既に登録されています。");
            }

            this._table[token] = new MessengerInfo(messenger, messageKey);
        }

        internal MessengerInfo GetInfo(object token)
        {
            // An unregistered token throws NotImplementedException rather than returning null.
            if (!this._table.ContainsKey(token))
            {
                throw new NotImplementedException("tokenに対応するMessageKeyが登録されていません。");
            }

            return this._table[token];
        }
    }

    internal class MessengerInfo
    {
        private readonly InteractionMessenger _messenger;
        private readonly string _messageKey = String.Empty;

        /// <summary>
        /// MessengerInfoの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="messenger">対象メッセンジャー、指定しない場合はMessengerHelper.RootMessengerが使用されます。</param>
        /// <param name="messageKey">対象メッセージキー</param>
        internal MessengerInfo(InteractionMessenger messenger, string messageKey)
        {
            // Falls back to MessengerHelper.RootMessenger when messenger is null.
            this._messenger = messenger ?? MessengerHelper.RootMessenger;
            this._messageKey = messageKey;
        }

        internal void Raise(InteractionMessage message)
        {
            MessengerHelper.Raise(this._messenger, this._messageKey, message);
        }

        /// <summary>
        /// The response comes back typed as the same T that was sent.
        /// </summary>
        internal T GetResponse<T>(T message) where T : ResponsiveInteractionMessage
        {
            return MessengerHelper.GetResponse(this._messenger, this._messageKey, message);
        }
    }
}
