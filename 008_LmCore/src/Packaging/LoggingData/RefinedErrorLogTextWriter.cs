/*
 * Exports refined error log records as delimited text: a header row of property display names,
 * then one row per record. Input other than RefinedErrorLogTextWriterInput throws
 * NotSupportedException, and the option argument is not used.
 */
using LmCore.LoggingData;
using LmCore.Utility;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    internal class RefinedErrorLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is RefinedErrorLogTextWriterInput source))
            {
                throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            var records = source.Records;
            // Null or empty records leave the output untouched, header included.
            if (null == records || 0 >= records.Count())
            {
                return;
            }

            WriteRow(BuildHeader());

            // Rows come out in reverse of the source order: records A, B, C are written as C, B, A
            // after the header.
            var rev = records.Reverse();
            foreach (var record in rev)
            {
                WriteRow(BuildRecord(record));
            }
        }

        private IEnumerable<string> BuildHeader()
        {
            // The null record only names properties inside the lambdas handed to GetDisplayName.
            RefinedErrorLogRecord record = null;
            return new string[]
            {
                PropertyNameHelper.GetDisplayName(() => record.Timestamp),
                PropertyNameHelper.GetDisplayName(() => record.Type),
                PropertyNameHelper.GetDisplayName(() => record.FileNo),
                PropertyNameHelper.GetDisplayName(() => record.Code),
                PropertyNameHelper.GetDisplayName(() => record.Message),
            };
        }

        /// <summary>
        /// Columns follow BuildHeader's order, five per row.
        /// </summary>
        private IEnumerable<string> BuildRecord(RefinedErrorLogRecord record)
        {
            return new string[]
            {
                record.Timestamp,
                record.Type,
                record.FileNo,
                record.Code,
                record.Message,
            };
        }
    }

    internal class RefinedErrorLogTextWriterInput
    {
        internal IEnumerable<RefinedErrorLogRecord> Records { get; set; }

        internal bool HasData()
        {
            return null != Records && 0 < Records.Count();
        }
    }
}
