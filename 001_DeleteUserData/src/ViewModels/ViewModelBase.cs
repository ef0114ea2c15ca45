/*
 * Base class for this application's view models. SetPropertyValue assigns a backing field and
 * raises PropertyChanged only when the value actually changes, and subclass property setters route
 * through it. Each instance also owns a lazily created Livet InteractionMessenger. RaiseMessage
 * and GetMessageResponse send keyed messages over that messenger via MessengerHelper, and the view
 * uses those keys to decide which dialog or window action to perform.
 */
using System;
using System.ComponentModel;
using DeleteUserData.Utility;
using Livet.Messaging;

namespace DeleteUserData.ViewModels
{
    /// <summary>
    /// ビューモデルの仕様規約を定義するクラス
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Created on first access. Each view model has its own messenger, which is why a dialog's
        /// error box is raised on that dialog's messenger.
        /// </summary>
        private InteractionMessenger messenger;

        #region INotifyPropertyChanged メンバー
        /// <summary>
        /// プロパティが変化したときに発生するイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChangedイベントを発生させる
        /// </summary>
        /// <param name="propertyName"></param>
        protected internal virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// プロパティ値の設定を行う。
        /// 戻り値はプロパティの値が変化したどうかで、変化した場合はPropertyChangedイベントを発生させる。
        /// </summary>
        /// <typeparam name="T">値の型</typeparam>
        /// <param name="value">設定する値</param>
        /// <param name="field">プロパティのバックフィールド</param>
        /// <param name="propertyName">プロパティの名前</param>
        protected internal void SetPropertyValue<T>(T value, ref T field, string propertyName)
        {
            bool isChanged = false;
            // For double and float, a NaN on either side always counts as a change. For example,
            // setting NaN over NaN still notifies, because NaN never equals itself in a numeric
            // comparison.
            if(typeof(T) == typeof(double))
            {   // double型のみ
                double newValue = Convert.ToDouble(value);
                double oldValue = Convert.ToDouble(field);

                if(double.IsNaN(newValue) || double.IsNaN(oldValue) || !newValue.Equals(oldValue))
                {
                    isChanged = true;
                }
            }
            else if(typeof(T) == typeof(float))
            {   // float型のみ
                float newValue = Convert.ToSingle(value);
                float oldValue = Convert.ToSingle(field);

                if(float.IsNaN(newValue) || float.IsNaN(oldValue) || !newValue.Equals(oldValue))
                {
                    isChanged = true;
                }
            }
            else if((value != null && !value.Equals(field)) ||
                (value == null && field != null))
            {   // その他の型
                // Other types compare with value.Equals(field). Null over null is no change, and
                // null over a non-null value is a change.
                isChanged = true;
            }

            if(isChanged)
            {
                // The field is updated even when propertyName is null or empty. Only the
                // notification is skipped.
                field = value;
                if(!string.IsNullOrEmpty(propertyName))
                {   // proeprtyNameがnullまたは空文字の場合は、プロパティの変化通知を行わない
                    RaisePropertyChanged(propertyName);
                }
            }

        }

        /// <summary>
        /// ViewModelとViewで通信する場合にViewに対して現在出力中のメッセージを取得するMessengerを取得します。
        /// </summary>
        public InteractionMessenger Messenger
        {
            get
            {
                if (this.messenger == null)
                {   // メッセージが登録されていない場合はMessengerを生成
                    this.messenger = new InteractionMessenger();
                }
                return this.messenger;
            }
        }
        #endregion

        /// <summary>
        /// 指定したメッセージをViewに送ります。
        /// </summary>
        /// <param name="messageKey">メッセージのキー</param>
        /// <param name="message">送信するメッセージ</param>
        internal void RaiseMessage(string messageKey, InteractionMessage message)
        {
            // メッセージ送信
            MessengerHelper.Raise(Messenger, messageKey, message);
        }

        /// <summary>
		/// 指定したメッセージをViewに送り、その応答を取得します。
		/// </summary>
		/// <typeparam name="T">応答型</typeparam>
		/// <param name="messageKey">メッセージのキー</param>
		/// <param name="message">送信するメッセージ</param>
		/// <returns>メッセージに対する応答メッセージを返し</returns>
		internal T GetMessageResponse<T>(string messageKey, T message)
            where T : ResponsiveInteractionMessage
        {
            // MessengerHelper writes messageKey onto the message object before sending it, so the
            // caller's message carries this key afterwards.
            return MessengerHelper.GetResponse(Messenger, messageKey, message);
        }
    }
}
