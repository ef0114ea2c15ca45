/*
 * Exports refined laser power correction log records as delimited text. Export requires a
 * RefinedLaserPowerCorrectionLogTextWriterInput and a LaserPowerCheckLogExportOption, and
 * otherwise throws NotSupportedException. It then writes a header row and one row per record in
 * source order. The option's IsFullRemarks flag goes to both BuildHeader and BuildRecord, so the
 * header and every row gain or lack the same two temperature columns.
 */
using LmCore.LoggingData;
using LmCore.Utility;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    internal class RefinedLaserPowerCorrectionLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is RefinedLaserPowerCorrectionLogTextWriterInput source))
            {
                throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            if (!(option is LaserPowerCheckLogExportOption opt))
            {
                throw new System.NotSupportedException(ExceptionMessage_IncorrectOption);
            }

            var records = source.Records;
            // Null or empty records return before the header is written.
            if (null == records || 0 >= records.Count())
            {
                return;
            }

            WriteRow(BuildHeader(opt.IsFullRemarks));
            
            foreach (var record in records)
            {
                WriteRow(BuildRecord(record, opt.IsFullRemarks));
            }
        }

        /// <summary>
        /// Gives five display names, or seven when writeFullItems is true, with the two
        /// temperatures appended last.
        /// </summary>
        private IEnumerable<string> BuildHeader(bool writeFullItems)
        {
            // The null record only names properties inside the lambdas handed to GetDisplayName.
            RefinedLaserPowerCorrectionLogRecord record = null;
            var result = new List<string>
            {
                PropertyNameHelper.GetDisplayName(() => record.StartedDate),
                PropertyNameHelper.GetDisplayName(() => record.CorrectionFactor),
                PropertyNameHelper.GetDisplayName(() => record.OutputWithoutCorrection),
                PropertyNameHelper.GetDisplayName(() => record.OutputWithCorrection),
                PropertyNameHelper.GetDisplayName(() => record.TotalRadiationTime),
            };
            if (writeFullItems)
            {
                result.Add(PropertyNameHelper.GetDisplayName(() => record.LaserInnerTemperature));
                result.Add(PropertyNameHelper.GetDisplayName(() => record.LaserUnitTemperature));
            }
            return result;
        }

        /// <summary>
        /// Values follow the header's order. With writeFullItems false a row has five cells, and
        /// with true it has seven, matching BuildHeader for the same flag.
        /// </summary>
        private IEnumerable<string> BuildRecord(RefinedLaserPowerCorrectionLogRecord record, bool writeFullItems)
        {
            var items = new List<string>
            {
                record.StartedDate,
                record.CorrectionFactor,
                record.OutputWithoutCorrection,
                record.OutputWithCorrection,
                record.TotalRadiationTime,
            };
            if (writeFullItems)
            {
                items.Add(record.LaserInnerTemperature);
                items.Add(record.LaserUnitTemperature);
            }
            return items;
        }
    }

    internal class RefinedLaserPowerCorrectionLogTextWriterInput
    {
        internal IEnumerable<RefinedLaserPowerCorrectionLogRecord> Records { get; set; }

        internal bool HasData()
        {
            return null != Records && 0 < Records.Count();
        }
    }
}
