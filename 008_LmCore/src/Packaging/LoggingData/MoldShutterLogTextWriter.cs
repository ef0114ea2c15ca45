/*
 * Writes a ShutterLog as a four-column header followed by one row per record from
 * ShutterLogInterpreter. Each record's action and consumed time are rendered by
 * ShutterLogFormatter and its timestamp by LoggingDataGenericFormatter. The option is ignored, a
 * non-ShutterLog input throws NotSupportedException, and an empty result writes nothing, not even
 * the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    internal class MoldShutterLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is ShutterLog)) throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);

            var result = new LmCore.LoggingData.ShutterLogInterpreter().Interpret(input as ShutterLog);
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
                "UnitCombi",
                "DateTime",
                "Action",
                "ConsumedTime"
            };
        }

        /// <summary>
        /// Cell order must stay in step with BuildHeader: UnitCombi, DateTime, Action,
        /// ConsumedTime.
        /// </summary>
        private IEnumerable<string> BuildRecord(MoldShutterLogRecord record)
        {
            return new List<string>()
            {
                record.UnitCombi.ToString(),
                LoggingDataGenericFormatter.FormatTimestamp(record.Timestamp),
                ShutterLogFormatter.ActionToFixedName(record.Action),
                ShutterLogFormatter.FormatTime(record.ConsumedTime)
            };
        }
    }
}
