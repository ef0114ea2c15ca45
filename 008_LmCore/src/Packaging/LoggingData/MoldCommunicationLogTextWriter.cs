/*
 * Exports a CommunicationLog as a maker-facing delimited text table. The log is interpreted into
 * records, and if any exist, a six-column header is written followed by one row per record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// メーカー向けの通信ログテキストファイルを出力する Writer を表します。
	/// </summary>
	internal class MoldCommunicationLogTextWriter : LoggingDataTextWriter
    {
        /// <summary>
        /// 指定された入力オブジェクトを出力します。
        /// </summary>
        /// <param name="input">Logging Data オブジェクト</param>
        /// <param name="option">入力オプション情報</param>
        /// <exception cref="NotSupportedException"></exception>
        protected override void Export(object input, object option)
        {
            // Any other input type is rejected with NotSupportedException. Null input never gets
            // here, because the base Export returns early.
            if (!(input is CommunicationLog commLog))
            {
                throw new NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            var records = new CommunicationLogInterpreter().Interpret(commLog);
            // No records means no output at all, not even the header line.
            if (records == null || 0 >= records.Count())
            {
                return;
            }

            // Header and record columns are matched only by position, so BuildHeader and
            // BuildRecord must list fields in the same order.
            this.WriteRow(this.BuildHeader());

            // Rows follow the order in which the interpreter returns the records.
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
            // Six names, one for each value BuildRecord produces.
            return new[]
                   {
                       "RecordVer",
                       "DateTime",
                       "Port",
                       "Direction",
                       "FileNo",
                       "Data",
                   };
        }

        /// <summary>
        /// レコードの生データを構築します。
        /// </summary>
        /// <param name="record">通信ログ</param>
        /// <returns>生成したレコードデータ</returns>
        private IEnumerable<string> BuildRecord(MoldCommunicationLogRecord record)
        {
            // The timestamp uses the millisecond formatter, unlike the other Mold writers. Port
            // and Direction are cast to CommandPort and CommandDirection before being named, and
            // FileNo uses format D.
            return new[]
                   {
                       record.RecordVer
                             .ToString(),
                       LoggingDataGenericFormatter.FormatMsecTimestamp(record.Timestamp),
                       CommunicationLogFormatter.PortToFixedName((CommandPort)record.Port),
                       CommunicationLogFormatter.DirectionToFixedName((CommandDirection)record.Direction),
                       LoggingDataGenericFormatter.FormatFileNo(record.FileNo, "D"),
                       CommunicationLogFormatter.BuildEncodedContent(record),
                   };
        }
    }
}
