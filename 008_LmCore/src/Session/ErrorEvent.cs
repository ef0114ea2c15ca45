using System.Diagnostics.CodeAnalysis;

namespace LmCore.Session {
    /// <summary>
    /// エラーのイベントの種類を定義します。
    /// </summary>
    public enum ErrorEvent {

        /// <summary>
        /// 新規のエラーが発生した旨を表します。
        /// </summary>
        NewError,

        /// <summary>
        /// 対処の内容が厳しくなるエラーが発生した旨を表します。
        /// </summary>
        BiggerRiskError,

        /// <summary>
        /// エラーがリセットされた旨を表します。
        /// </summary>
        ErrorReset,

        /// <summary>
        /// その他取るに足らないエラーが発生した、もしくはエラーがリセットされた旨を表します。
        /// </summary>
        None
    }
}
