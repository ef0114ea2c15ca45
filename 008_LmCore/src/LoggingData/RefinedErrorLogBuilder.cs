/*
 * Builds the rows for the error-log view. Build hands a non-null ErrorLog to ErrorLogInterpreter,
 * then the Convert overloads map each interpreted record to a RefinedErrorLogRecord of formatted
 * strings. A null log or a null interpreter result yields null, not an empty list, and null source
 * records are left out. Unlike the communication builder, it checks only the log itself for null
 * before interpreting it.
 */
using System.Collections.Generic;

namespace LmCore.LoggingData
{
    internal class RefinedErrorLogBuilder
    {
        internal IEnumerable<RefinedErrorLogRecord> Build(ErrorLog log)
        {
            if(log is null)
                return null;

            var interpreted = new ErrorLogInterpreter().Interpret(log);
            return Convert(interpreted);
        }

        IEnumerable<RefinedErrorLogRecord> Convert(IEnumerable<MoldErrorLogRecord> srcRecords)
        {
            if(srcRecords is null)
                return null;

            var results = new List<RefinedErrorLogRecord>();
            foreach(var src in srcRecords)
            {
                var result = this.Convert(src);
                if(!(result is null))
                    results.Add(result);
            }
            return results;
        }

        RefinedErrorLogRecord Convert(MoldErrorLogRecord srcRecord)
        {
            if(srcRecord is null)
                return null;

            // FormatTimestamp is used here, whereas communication records go through
            // FormatMsecTimestamp.
            var timestamp = LoggingDataGenericFormatter.FormatTimestamp(srcRecord.Timestamp);
            var type = ErrorLogFormatter.TypeToDisplayName(srcRecord.Type);
            // Code and Message are both derived from the same Code and SubCode pair, so the two
            // columns stay consistent for each record.
            var code = ErrorLogFormatter.FormatCode(srcRecord.Code, srcRecord.SubCode);
            var fileNo = LoggingDataGenericFormatter.FormatFileNo(srcRecord.FileNo, "D4");
            var message = ErrorLogFormatter.FormatMessage(srcRecord.Code, srcRecord.SubCode);
            return new RefinedErrorLogRecord()
            {
                Timestamp = timestamp,
                Type = type,
                Code = code,
                FileNo = fileNo,
                Message = message,
            };
        }
    }
}
