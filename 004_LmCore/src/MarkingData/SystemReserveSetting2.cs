using System;
using LmCore.Utility;
using System.ComponentModel;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// システム予約設定(表示用).
    /// </summary>
    [Serializable]
    public class SystemReserveSetting2 : INotifyPropertyChanged
    {
        /// <summary>
        /// システム予約設定.
        /// </summary>
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private SystemReserveSetting systemReserveSetting;

        /// <summary>
        /// システム予約設定一時.
        /// </summary>
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private SystemReserveSetting param;

        /// <summary>
        /// 値が変更されたイベント.
        /// </summary>
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public SystemReserveSetting2()
        {
        }
    }
}
