using System.Collections.Generic;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// Logging Data テキストファイルを出力する Writer の抽象クラスを表します。
	/// </summary>
	internal abstract class LoggingDataTextWriter
    {
        #region Fields

        /// <summary>
        /// This is set only while one Export call runs. WriteRow does nothing while it is null.
        /// </summary>
        private IDelimitedTextWriter _writer;

        #endregion

        #region Constructors

        /// <summary>
        /// 既定のコンストラクタを使って、<see cref="LoggingDataTextWriter" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected LoggingDataTextWriter() { }

		#endregion

		#region Methods

		/// <summary>
		/// 指定される Logging Data アイテムから生成されたテキスト情報を出力します。
		/// </summary>
		/// <param name="writer">使用するデータライターの引数を表すオブジェクト</param>
		/// <param name="input">Logging Data アイテム</param>
		/// <param name="option">入力オプション情報</param>
		internal void Export(IDelimitedTextWriter writer, object input, object option)
        {
            // Null input writes nothing and never reaches the subclass.
            if (input == null)
            {
                return;
            }

            try
            {
                // The target is held in a field, so one instance must not run two exports at once.
                this._writer = writer;
                this.Export(input, option);
            }
            finally
            {
                // This is cleared even when the subclass throws, so the instance keeps no
                // reference to the caller's writer afterwards.
                this._writer = null;
            }
        }

        /// <summary>
        /// 指定したフィールド値を使ってデータ行を書き込みます。
        /// </summary>
        /// <param name="values">フィールド値の配列を表す IEnumerable インスタンス</param>
        protected void WriteRow(IEnumerable<object> values)
        {
            // A null set of values writes no row at all, not even an empty one.
            if (values != null)
            {
                this._writer?.WriteFields(values);
            }
        }

        /// <summary>
        /// 空のデータ行を書き込みます。
        /// </summary>
        protected void WriteRow()
        {
            this._writer?.WriteLine();
        }

		/// <summary>
		/// 引数の入力タイプが <see langword="null" /> の場合にスローされる例外にセットされるメッセージを表します。
		/// </summary>
		protected static readonly string ExceptionMessage_IncorrectInputType = "input type is incorrect.";

        /// <summary>
        /// 引数の入力オプションが <see langword="null" /> の場合にスローされる例外にセットされるメッセージを表します。
        /// </summary>
        protected static readonly string ExceptionMessage_IncorrectOption = "option is incorrect.";

        #endregion

#region Abstract Methods

        /// <summary>
        /// 指定された入力オブジェクトを出力します。
        /// </summary>
        /// <param name="input">Logging Data オブジェクト</param>
        /// <param name="option">入力オプション情報</param>
        /// <exception cref="System.NotSupportedException"></exception>
        protected abstract void Export(object input, object option);

#endregion
    }
}
