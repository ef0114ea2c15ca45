/*
 * Base for delimited text writers: a subclass sets HeaderLine, calls WriteHeader, then calls
 * WriteLine once per record into the TextWriter passed to the constructor.
 */
using LmCore.MarkingData;
using System.Globalization;
using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// CSVファイルを出力する。
    /// </summary>
    public abstract class CsvWriter
    {
        private readonly TextWriter writer;

        // 区切り文字
        protected string Delimiter { get; set; }

        // ヘッダー行
        protected string HeaderLine { get; set; }

        #region コンストラクタ
        protected CsvWriter(TextWriter writer)
        {
            this.writer = writer;
            Delimiter = ",";

            // 小数点に“,”は使われないように、地域設定を確認
            var numberFormat = CultureInfo.CurrentCulture.NumberFormat;
            // Numbers formatted with the current culture contain commas where that culture uses a
            // comma as the decimal separator, so a semicolon delimits fields there, as in
            // "1,5;2,0".
            Delimiter = numberFormat.NumberDecimalSeparator == "," ? ";" : ",";
        }
        #endregion

        #region ファイルに出力するメソッド

        /// <summary>
        /// ヘッダー行を出力する。
        /// </summary>
        protected void WriteHeader()
        {
            writer.WriteLine(HeaderLine);
        }

        /// <summary>
        /// 引数で受け取ったデータを出力する。
        /// </summary>
        /// <param name="data">データ</param>
        protected void WriteLine(params string[] data)
        {
            // Fields are joined by Delimiter, with the newline after the last field; an empty call
            // writes nothing, not even a newline.
            for (var i = 0; i < data.Length; i++)
            {
                writer.Write(data[i]);
                if (i == data.Length - 1)
                {
                    writer.Write(writer.NewLine);
                }
                else
                {
                    writer.Write(Delimiter);
                }
            }
        }
        #endregion
    }
}
