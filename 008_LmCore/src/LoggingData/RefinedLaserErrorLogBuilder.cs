/*
 * Converts a LaserErrorLog into rows for display. Build requires the log's Blobs collection to
 * exist, then passes the whole log to LaserErrorLogInterpreter. Each interpreted record becomes a
 * RefinedLaserErrorLogRecord: the three status values become binary digit strings, while the
 * temperature and the two voltages are formatted with "F1". A null log, null blobs or a null
 * interpreter result gives null, and null records are skipped.
 */
using System.Collections.Generic;

namespace LmCore.LoggingData
{
    internal class RefinedLaserErrorLogBuilder
    {
        internal IEnumerable<RefinedLaserErrorLogRecord> Build(LaserErrorLog log)
        {
            var blobs = log?.Blobs;
            // As with the communication builder, Blobs serves only as a presence check; the
            // interpreter receives the whole log.
            if(blobs is null)
                return null;

            var interpreted = new LaserErrorLogInterpreter().Interpret(log);
            return Convert(interpreted);
        }

        IEnumerable<RefinedLaserErrorLogRecord> Convert(IEnumerable<MoldLaserErrorLogRecord> srcRecords)
        {
            if(srcRecords is null)
                return null;

            var results = new List<RefinedLaserErrorLogRecord>();
            foreach(var src in srcRecords)
            {
                var result = this.Convert(src);
                if(!(result is null))
                    results.Add(result);
            }
            return results;
        }

        RefinedLaserErrorLogRecord Convert(MoldLaserErrorLogRecord srcRecord)
        {
            if(srcRecord is null)
                return null;

            // The "F1" format string is used for every numeric reading here, matching the
            // temperature columns of the power-check builders.
            return new RefinedLaserErrorLogRecord()
            {
                Timestamp = LoggingDataGenericFormatter.FormatTimestamp(srcRecord.Timestamp),
                DeviceStatus = LaserErrorLogFormatter.ToBinaryDigitString(srcRecord.DeviceStatus),
                DeviceTemp = LoggingDataGenericFormatter.FormatValue(srcRecord.DeviceTemp, "F1"),
                DigitalInterface = LaserErrorLogFormatter.ToBinaryDigitString(srcRecord.DigitalInterface),
                ExtendStatus = LaserErrorLogFormatter.ToBinaryDigitString(srcRecord.ExtendStatus),
                MainVoltage = LoggingDataGenericFormatter.FormatValue(srcRecord.MainVoltage, "F1"),
                HKVoltage = LoggingDataGenericFormatter.FormatValue(srcRecord.HKVoltage, "F1"),
            };
        }
    }
}
