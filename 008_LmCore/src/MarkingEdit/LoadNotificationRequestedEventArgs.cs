/*
 * Event data that asks for notifications after a marking file has been loaded. It holds the
 * message text from data conversion and from validation, a clock-setting notice type, and a flag
 * for a unit serial number notice. All values are set once by the internal constructor.
 */
using System;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// マーキングファイル読み込み後に通知プロセスを要求するイベントに付随する情報を保持するクラスを表します。
    /// </summary>
    public class LoadNotificationRequestedEventArgs : EventArgs
    {
        #region コンストラクタ

        /// <summary>
        /// Both strings are stored as given. Nothing here turns null into empty text, so a handler
        /// may receive either.
        /// </summary>
        internal LoadNotificationRequestedEventArgs(string convertedMsg, string validatedMsg, ClockConfigNotificationType clockNotice, bool unitSerialNoNotice)
        {
            DataConvertedMessages = convertedMsg;
            DataValidatedMessages = validatedMsg;
            ClockConfigNotice = clockNotice;
            UnitSerialNoNotice = unitSerialNoNotice;
        }

        #endregion


        #region 公開プロパティ

        /// <summary>
        /// データ変換時のメッセージを取得します。
        /// </summary>
        public string DataConvertedMessages { get; private set; }

        /// <summary>
        /// データ検証時のメッセージを取得します。
        /// </summary>
        public string DataValidatedMessages { get; private set; }

        /// <summary>
        /// 時計設定に関する通知の種別を取得します。
        /// </summary>
        public ClockConfigNotificationType ClockConfigNotice { get; private set; }

        /// <summary>
        /// ユニットシリアルNoに関する通知を行うか否かを取得します。
        /// </summary>
        public bool UnitSerialNoNotice { get; private set; }

        #endregion
    }
}
