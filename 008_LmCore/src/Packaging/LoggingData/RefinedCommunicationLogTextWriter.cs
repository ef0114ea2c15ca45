/*
 * Exports refined communication log records as delimited text rows. Export throws
 * NotSupportedException for any input that is not a RefinedCommunicationLogTextWriterInput. It
 * does the same for any option that is not a CommunicationLogExportOption, a null option included.
 * With records present it writes one header row of display names, then one row per record in the
 * order given, applying the option's IsHex flag to each record first.
 */
using LmCore.LoggingData;
using LmCore.Utility;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    internal class RefinedCommunicationLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is RefinedCommunicationLogTextWriterInput source))
            {
                throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            if (!(option is CommunicationLogExportOption opt))
            {
                throw new System.NotSupportedException(ExceptionMessage_IncorrectOption);
            }

            var records = source.Records;
            // Null or empty records return before anything is written, even the header.
            if (null == records || 0 >= records.Count())
            {
                return;
            }

            WriteRow(BuildHeader());

            foreach (var record in records)
            {
                WriteRow(BuildRecord(record, opt.IsHex));
            }
        }

        private IEnumerable<string> BuildHeader()
        {
            // The record stays null; it appears only inside the lambdas so that GetDisplayName can
            // name each property.
            RefinedCommunicationLogRecord record = null;
            return new string[]
            {
                PropertyNameHelper.GetDisplayName(() => record.Timestamp),
                PropertyNameHelper.GetDisplayName(() => record.Port),
                PropertyNameHelper.GetDisplayName(() => record.DirectionText),
                PropertyNameHelper.GetDisplayName(() => record.FileNo),
                PropertyNameHelper.GetDisplayName(() => record.Content),
            };
        }

        private IEnumerable<string> BuildRecord(RefinedCommunicationLogRecord record, bool isHex)
        {
            // The flag is written onto the caller's record itself, before any of its five columns
            // is read. The column order matches BuildHeader.
            record.IsHex = isHex;
            return new string[]
            {
                record.Timestamp,
                record.Port,
                record.DirectionText,
                record.FileNo,
                record.Content,
            };
        }
    }

    public class CommunicationLogExportOption
    {
        public bool IsHex { get; set; }
    }

    internal class RefinedCommunicationLogTextWriterInput
    {
        internal IEnumerable<RefinedCommunicationLogRecord> Records { get; set; }

        internal bool HasData()
        {
            return null != Records && 0 < Records.Count();
        }
    }
}
