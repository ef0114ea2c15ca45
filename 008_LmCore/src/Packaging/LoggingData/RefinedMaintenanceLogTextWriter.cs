/*
 * Exports refined maintenance data as delimited text, possibly as two tables. Export requires a
 * RefinedMaintenanceLogTextWriterInput and writes the maintenance log header and rows. When
 * AllowNotice is set, a blank row and a periodic maintenance table follow. AllowNotice also adds a
 * guide column to the first table and lets periodic records alone count as data in HasData.
 */
using LmCore.LoggingData;
using LmCore.Utility;
using LmData.Properties;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    internal class RefinedMaintenanceLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is RefinedMaintenanceLogTextWriterInput source))
            {
                throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            // When HasData returns false nothing is written.
            var mainLogRecords = source.MaintLogRecords ?? Enumerable.Empty<RefinedMaintenanceLogRecord>();
            if (!source.HasData())
            {
                return;
            }

            // If only periodic records exist, the first table still gets its header but no rows.
            // For example, zero maintenance records and two periodic ones with AllowNotice give a
            // header, a blank row, a second header and two rows.
            var allowNotice = source.AllowNotice;

            WriteRow(BuildMaintLogHeader(allowNotice));

            foreach (var record in mainLogRecords)
            {
                WriteRow(BuildRecord(record, allowNotice));
            }

            if (allowNotice)
            {
                var periodicMaintRecords = source.PeriodicMaintRecords;
                // Null or empty periodic records end the export after the first table, without the
                // blank separator row.
                if (null == periodicMaintRecords || 0 >= periodicMaintRecords.Count())
                {
                    return;
                }

                WriteRow();
                WriteRow(BuildPeriodicMaintenanceHeader());

                foreach (var record in periodicMaintRecords)
                {
                    WriteRow(BuildRecord(record));
                }
            }
        }


        /// <summary>
        /// Two columns, or three when allowNotice adds the guide header; the first BuildRecord
        /// overload must match.
        /// </summary>
        private IEnumerable<string> BuildMaintLogHeader(bool allowNotice)
        {
            var items = new List<string>
            {
                Resources.RES_OperationInfoItemHeader,
                Resources.RES_OperationInfoCurrentHeader,
            };
            if (allowNotice)
            {
                items.Add(Resources.RES_OperationInfoMtncGuideHeader);
            }
            return items;
        }

        private IEnumerable<string> BuildPeriodicMaintenanceHeader()
        {
            return new string[]
            {
                Resources.RES_MaintenanceItemHeader,
                Resources.RES_MaintenanceAnnouncementHeader,
                Resources.RES_MaintenanceNextMtncHeader,
                Resources.RES_MaintenanceLastMtncHeader,
            };
        }

        private IEnumerable<string> BuildRecord(RefinedMaintenanceLogRecord record, bool allowNotice)
        {
            // A null element among the records throws here, partway through the output.
            ThrowIf.Null(record, "record");

            var items = new List<string>
            {
                record.ItemName,
                record.CurrentValue,
            };
            if (allowNotice)
            {
                // The threshold lines up under the guide header.
                items.Add(record.Threshold);
            }
            return items;
        }

        private IEnumerable<string> BuildRecord(RefinedPeriodicMaintenanceRecord record)
        {
            ThrowIf.Null(record, "record");
            // IsEnabled is the only value formatted here; the others are written as the record
            // holds them.
            return new string[]
            {
                record.ItemName,
                MaintenanceLogFormatter.FormatIsEnabled(record.IsEnabled),
                record.Message,
                record.PrevDate,
            };
        }
    }

    internal class RefinedMaintenanceLogTextWriterInput
    {
        internal IEnumerable<RefinedMaintenanceLogRecord> MaintLogRecords { get; set; }

        internal IEnumerable<RefinedPeriodicMaintenanceRecord> PeriodicMaintRecords { get; set; }

        internal bool AllowNotice { get; set; }

        /// <summary>
        /// Periodic records count only with AllowNotice: no maintenance records, AllowNotice false
        /// and three periodic records give false.
        /// </summary>
        internal bool HasData()
        {
            return (null != MaintLogRecords && 0 < MaintLogRecords.Count())
                || (AllowNotice && null != PeriodicMaintRecords && 0 < PeriodicMaintRecords.Count());
        }
    }
}
