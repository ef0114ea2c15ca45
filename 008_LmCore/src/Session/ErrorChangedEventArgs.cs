using System;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// エラー値が変更されたときに発生するイベントのデータです。
    /// </summary>
    public class ErrorChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 変更されたエラー値。
        /// </summary>
        public LaserMarkerException Exception { get; private set; }

        /// <summary>
        /// エラー イベントの種別。
        /// </summary>
        public ErrorEvent ErrorEvent { get; private set; }

        /// <summary>
        /// <see cref="ErrorChangedEventArgs"/>のインスタンスを初期化します。
        /// </summary>
        /// <param name="exception">変更されたエラー値。</param>
        /// <param name="errorEvent">エラー イベントの種別。</param>
        public ErrorChangedEventArgs(LaserMarkerException exception, ErrorEvent errorEvent)
        {
            // Both values are stored as given without a null check, so Exception can be null if
            // the caller passes null.
            this.Exception = exception;
            this.ErrorEvent = errorEvent;
        }
    }
}
