/*
 * Turns a CommunicationLog into display rows. Build checks that the log and its page collection
 * exist, then passes the whole log to CommunicationLogInterpreter. The Convert overloads map each
 * interpreted record to a RefinedCommunicationLogRecord whose fields are already formatted
 * strings. A null log, null pages or a null interpreter result gives null rather than an empty
 * list, and null entries inside the interpreted sequence are dropped.
 */
using System.Collections.Generic;

namespace LmCore.LoggingData
{
    internal class RefinedCommunicationLogBuilder
    {
        internal IEnumerable<RefinedCommunicationLogRecord> Build(CommunicationLog log)
        {
            // The page values serve only as a presence check: the interpreter receives the whole
            // log, not this collection.
            var records = log?.Pages?.Values;
            if(records is null)
                return null;

            var interpreted = new CommunicationLogInterpreter().Interpret(log);
            return Convert(interpreted);
        }

        IEnumerable<RefinedCommunicationLogRecord> Convert(IEnumerable<MoldCommunicationLogRecord> srcRecords)
        {
            if(srcRecords is null)
                return null;

            var results = new List<RefinedCommunicationLogRecord>();
            foreach(var src in srcRecords)
            {
                var result = this.Convert(src);
                // Skipping nulls keeps the returned list free of null rows, so consumers can bind
                // it without per-item checks.
                if(!(result is null))
                    results.Add(result);
            }
            return results;
        }

        RefinedCommunicationLogRecord Convert(MoldCommunicationLogRecord srcRecord)
        {
            if(srcRecord is null)
                return null;

            var timestamp = LoggingDataGenericFormatter.FormatMsecTimestamp(srcRecord.Timestamp);
            var port = CommunicationLogFormatter.PortToDisplayName((CommandPort)srcRecord.Port);
            // Direction stays an enum here, because the record's Direction setter derives its own
            // display text on assignment.
            var direction = (CommandDirection)srcRecord.Direction;
            // The "D4" format string matches the one the error-log builder passes for its file
            // numbers.
            var fileNo = LoggingDataGenericFormatter.FormatFileNo(srcRecord.FileNo, "D4");
            // Both the text and the hex forms are built up front, so the record can switch between
            // them through IsHex without going back to the source record.
            var encoded = CommunicationLogFormatter.BuildEncodedContent(srcRecord);
            var hex = CommunicationLogFormatter.BuildHexadecimalContent(srcRecord);
            return new RefinedCommunicationLogRecord()
            {
                Timestamp = timestamp,
                Port = port,
                Direction = direction,
                FileNo = fileNo,
                NormalContent = encoded,
                HexContent = hex,
            };
        }
    }
}
