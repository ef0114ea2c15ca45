/*
 * Exports refined laser power measurement log records as delimited text. Export requires a
 * RefinedLaserPowerMeasureLogTextWriterInput and a LaserPowerCheckLogExportOption, the same option
 * type the correction log uses, and throws NotSupportedException otherwise. It writes a header
 * row, then one row per record in source order. IsFullRemarks decides, for header and rows alike,
 * whether the two temperature columns follow the six base columns.
 */
using LmCore.LoggingData;
using LmCore.Utility;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    internal class RefinedLaserPowerMeasureLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            if (!(input is RefinedLaserPowerMeasureLogTextWriterInput source))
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
        /// Six display names, or eight with writeFullItems, with the inner and unit temperatures
        /// added at the end.
        /// </summary>
        private IEnumerable<string> BuildHeader(bool writeFullItems)
        {
            // The null record only names properties inside the lambdas handed to GetDisplayName.
            RefinedLaserPowerMeasureLogRecord record = null;
            var result = new List<string>
            {
                PropertyNameHelper.GetDisplayName(() => record.StartedDate),
                PropertyNameHelper.GetDisplayName(() => record.OutputWithoutCorrection),
                PropertyNameHelper.GetDisplayName(() => record.OutputWithCorrection),
                PropertyNameHelper.GetDisplayName(() => record.InitialRatio),
                PropertyNameHelper.GetDisplayName(() => record.CorrectionFactor),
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
        /// Six cells per row, or eight when writeFullItems is true. The order must stay in step
        /// with BuildHeader, here InitialRatio before CorrectionFactor.
        /// </summary>
        private IEnumerable<string> BuildRecord(RefinedLaserPowerMeasureLogRecord record, bool writeFullItems)
        {
            var items = new List<string>
            {
                record.StartedDate,
                record.OutputWithoutCorrection,
                record.OutputWithCorrection,
                record.InitialRatio,
                record.CorrectionFactor,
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

    internal class RefinedLaserPowerMeasureLogTextWriterInput
    {
        internal IEnumerable<RefinedLaserPowerMeasureLogRecord> Records { get; set; }

        internal bool HasData()
        {
            return null != Records && 0 < Records.Count();
        }
    }
}
