/*
 * Takes the same ShutterLog input as MoldShutterLogTextWriter but runs it through
 * SummarizedShutterLogInterpreter. Each row therefore holds a summary record: a start and end
 * time, open and close counts, and minimum, maximum and average open and close times. The header
 * has 11 columns and each record supplies 11 cells in the same order. The option is ignored, a
 * wrong input type throws NotSupportedException, and an empty result writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    internal class MoldSummarizedShutterLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is ShutterLog)) throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);

            var result = new SummarizedShutterLogInterpreter().Interpret(input as ShutterLog);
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
                "StartDateTime",
                "EndDateTime",
                "OpenCount",
                "CloseCount",
                "OpenTimeMin",
                "OpenTimeMax",
                "OpenTimeAve",
                "CloseTimeMin",
                "CloseTimeMax",
                "CloseTimeAve"
            };
        }

        /// <summary>
        /// The six time cells go through ShutterLogFormatter.FormatTime, the same formatter the
        /// per-record writer uses for ConsumedTime. The trailing comma after the last element is
        /// legal in a C# collection initializer and adds no cell.
        /// </summary>
        private IEnumerable<string> BuildRecord(MoldSummarizedShutterLogRecord record)
        {
            return new List<string>()
            {
                record.UnitCombi.ToString(),
                LoggingDataGenericFormatter.FormatTimestamp(record.StartDateTime),
                LoggingDataGenericFormatter.FormatTimestamp(record.EndDateTime),
                record.OpenCount.ToString(),
                record.CloseCount.ToString(),
                ShutterLogFormatter.FormatTime(record.OpenTimeMin),
                ShutterLogFormatter.FormatTime(record.OpenTimeMax),
                ShutterLogFormatter.FormatTime(record.OpenTimeAve),
                ShutterLogFormatter.FormatTime(record.CloseTimeMin),
                ShutterLogFormatter.FormatTime(record.CloseTimeMax),
                ShutterLogFormatter.FormatTime(record.CloseTimeAve),
            };
        }
    }
}
