using Livet.Messaging;

namespace Navi.Process
{
    /// <summary>
    /// プロセスの基底クラス
    /// </summary>
    internal abstract class ProcessBase
    {
        /// <summary>
        /// Never null after construction.
        /// </summary>
        protected readonly Navi.Utilities.MessengerProxy _msgrProxy;

        /// <summary>
        /// インスタンスを初期化する。
        /// 引数で<see cref="MessengerProxy"/>が無指定の場合はデフォルト値を設定する
        /// </summary>
        /// <param name="msgrProxy">メッセージリレー</param>
        protected ProcessBase(Navi.Utilities.MessengerProxy msgrProxy)
        {
            // A null proxy is replaced with a fallback, so the helpers below use _msgrProxy
            // without null checks.
            _msgrProxy = msgrProxy ?? new Navi.Utilities.MessengerProxy(null);
        }

        /// <summary>
        /// メッセージのリレーが登録されているか
        /// </summary>
        /// <param name="token">リレーを取得するためのトークン</param>
        /// <returns>true:登録済み、false:未登録</returns>
        protected bool CanRaise(object token)
        {
            // Lets callers test a token before Raise or GetResponse look it up.
            return _msgrProxy.IsRegisted(token);
        }

        /// <summary>
        /// リレーに<see cref="InteractionMessage"/>を送信する
        /// </summary>
        /// <param name="token">リレーを取得するためのトークン</param>
        /// <param name="message">送信するメッセージ</param>
        protected void Raise(object token, InteractionMessage message)
        {
            _msgrProxy.GetInfo(token).Raise(message);
        }

        /// <summary>
        /// リレーから<see cref="InteractionMessage"/>の応答を取得する
        /// </summary>
        /// <param name="token">リレーを取得するためのトークン</param>
        /// <param name="message">取得する応答を持つメッセージ</param>
        /// <returns>メッセージのレスポンス</returns>
        protected T GetResponse<T>(object token, T message) where T : ResponsiveInteractionMessage
        {
            // The caller receives the same message object, with its Response filled in by whoever
            // handled it.
            return _msgrProxy.GetInfo(token).GetResponse(message);
        }
    }
}
