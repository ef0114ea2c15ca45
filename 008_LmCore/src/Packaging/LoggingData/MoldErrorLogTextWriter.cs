/*
 * Exports an ErrorLog as a maker-facing delimited text table. Records from ErrorLogInterpreter
 * become one row each under a six-column header, and an empty result produces no output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// メーカー向けのエラーログテキストファイルを出力する Writer を表します。
	/// </summary>
	internal class MoldErrorLogTextWriter : LoggingDataTextWriter
    {
        /// <summary>
        /// 指定された入力オブジェクトを出力します。
        /// </summary>
        /// <param name="input">Logging Data オブジェクト</param>
        /// <param name="option">入力オプション情報</param>
        /// <exception cref="NotSupportedException"></exception>
        protected override void Export(object input, object option)
        {
            // Throws NotSupportedException for an input that is not an ErrorLog; the base class
            // has already returned on null.
            if (!(input is ErrorLog errorLog))
            {
                throw new NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            var records = new ErrorLogInterpreter().Interpret(errorLog);

            // Returning here writes neither the header nor any rows, so an empty log leaves the
            // output untouched.
            if (records == null || 0 >= records.Count())
            {
                return;
            }

            // The header is written once, before the first record.
            this.WriteRow(this.BuildHeader());

            foreach (var record in records)
            {
                this.WriteRow(this.BuildRecord(record));
            }
        }

        /// <summary>
        /// ヘッダデータを構築します。
        /// </summary>
        /// <returns>生成したヘッダデータ</returns>
        private IEnumerable<string> BuildHeader()
        {
            // The header is positional, so its order must match BuildRecord.
            return new[]
                   {
                       "RecordVer",
                       "UnitCombi",
                       "DateTime",
                       "Code",
                       "Type",
                       "FileNo",
                   };
        }

        /// <summary>
        /// レコードの生データを構築します。
        /// </summary>
        /// <param name="record">ログ</param>
        /// <returns>生成したレコードデータ</returns>
        private IEnumerable<string> BuildRecord(MoldErrorLogRecord record)
        {
            // Code and SubCode are merged into the single Code column. Type is shown by its fixed
            // name, and FileNo is formatted with D.
            return new[]
                   {
                       record.RecordVer
                             .ToString(),
                       record.UnitCombi
                             .ToString(),
                       LoggingDataGenericFormatter.FormatTimestamp(record.Timestamp),
                       ErrorLogFormatter.FormatCode(record.Code, record.SubCode),
                       ErrorLogFormatter.TypeToFixedName(record.Type),
                       LoggingDataGenericFormatter.FormatFileNo(record.FileNo, "D"),
                   };
        }
    }
}
