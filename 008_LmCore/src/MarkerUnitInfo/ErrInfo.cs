using System;
using System.Runtime.Serialization;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// LMDライブラリで管理しているエラーの情報を扱うクラス
    /// </summary>
    [Serializable]
    public class ErrInfo
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        private int errorCode;

        /// <summary>
        /// エラー種類
        /// </summary>
        private int errorType;

        /// <summary>
        /// FileNo.
        /// </summary>
        private int fileno;

        /// <summary>
        /// 発生日時
        /// </summary>
        private DateTime occurrenceDate = DateTime.MinValue;

        /// <summary>
        /// サブエラー
        /// </summary>
        [OptionalField]
        private uint subErrorCode;

        /// <summary>
        /// 指定された値を持つ LmCore.MarkerUnitInfo.ErrInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// GUIでは必要無いメソッド
        /// </remarks>
        [Obsolete("新たに生成不可")]
        public ErrInfo()
        {
        }

        /// <summary>
        /// 上書き用にエラー種類を取得します。
        /// </summary>
        internal int ErrorType { get => this.errorType; }

        /// <summary>
        /// 上書き用にエラーコードを取得します。
        /// </summary>
        internal int ErrorCode { get => this.errorCode; }

        /// <summary>
        /// 上書き用にFileNo.を取得します。
        /// </summary>
        internal int Fileno { get => this.fileno; }

        /// <summary>
        /// 上書き用にサブエラーを取得します。
        /// </summary>
        internal uint SubErrorCode { get => this.subErrorCode; }

        /// <summary>
        /// 上書き用に発生日時を取得します。
        /// </summary>
        internal DateTime OccurrenceDate { get => this.occurrenceDate; }
    }
}
