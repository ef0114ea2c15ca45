/*
 * Writes a NoticeLog as rows: a fixed four-column header (RecordVer, UnitCombi, DateTime, Type),
 * then one row per record from NoticeLogInterpreter. The columns do not vary by model, so the
 * option is neither needed nor checked. An input of another type throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    internal class MoldNoticeLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is NoticeLog)) throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);

            var result = new NoticeLogInterpreter().Interpret(input as NoticeLog);
            // An empty result returns before the header, so nothing at all is written.
            if (null == result || 0 >= result.Count()) return;
            
            WriteRow(BuildHeader());

            foreach (var record in result)
            {
                WriteRow(BuildRecord(record));
            }
        }

        private IEnumerable<string> BuildHeader()
        {
            return new List<string>()
            {
                "RecordVer",
                "UnitCombi",
                "DateTime",
                "Type"
            };
        }

        private IEnumerable<string> BuildRecord(MoldNoticeLogRecord record)
        {
            return new List<string>()
            {
                record.RecordVer.ToString(),
                record.UnitCombi.ToString(),
                LoggingDataGenericFormatter.FormatTimestamp(record.Timestamp),
                record.Type.ToString()
            };
        }
    }
}
