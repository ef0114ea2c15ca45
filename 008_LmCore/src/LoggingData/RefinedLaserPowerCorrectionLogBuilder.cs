/*
 * Builds the power-correction rows from a LaserPowerCheckLog. Build passes a non-null log to
 * LaserPowerCheckLogInterpreter, and the Convert overloads map each interpreted record to a
 * RefinedLaserPowerCorrectionLogRecord. Each record is classified by the signs of its two power
 * values, and that flag controls how both power columns are formatted. A null log or a null
 * interpreter result yields null, and null records are skipped. The measure builder reads the same
 * log type through the same interpreter.
 */
using System;
using System.Collections.Generic;

namespace LmCore.LoggingData
{
    internal class RefinedLaserPowerCorrectionLogBuilder
    {
        internal IEnumerable<RefinedLaserPowerCorrectionLogRecord> Build(LaserPowerCheckLog log)
        {
            if(log is null)
                return null;

            var interpreted = new LaserPowerCheckLogInterpreter().Interpret(log);
            return Convert(interpreted);
        }

        IEnumerable<RefinedLaserPowerCorrectionLogRecord> Convert(IEnumerable<MoldLaserPowerCheckLogRecord> srcRecords)
        {
            if(srcRecords is null)
                return null;

            var results = new List<RefinedLaserPowerCorrectionLogRecord>();
            foreach(var src in srcRecords)
            {
                var result = this.Convert(src);
                if(!(result is null))
                    results.Add(result);
            }
            return results;
        }

        RefinedLaserPowerCorrectionLogRecord Convert(MoldLaserPowerCheckLogRecord srcRecord)
        {
            if(srcRecord is null)
                return null;

            // The flag is true when the signs of the two power values cancel out. For example, 0
            // and 0 give 0+0=0, which is true; 5 and -3 give 1+(-1)=0, which is also true; 5 and 4
            // give 1+1=2, which is false.
            var isProcessing = (Math.Sign(srcRecord.Power) + Math.Sign(srcRecord.PowerCorr)) == 0;
            return new RefinedLaserPowerCorrectionLogRecord()
            {
                StartedDate = LoggingDataGenericFormatter.FormatTimestamp(srcRecord.Timestamp),
                IsProcessingPointAdgusterLog = isProcessing,
                OutputWithoutCorrection = LaserPowerCheckLogFormatter.FormatPower(srcRecord.Power, isProcessing),
                OutputWithCorrection = LaserPowerCheckLogFormatter.FormatPower(srcRecord.PowerCorr, isProcessing),
                TotalRadiationTime = LaserPowerCheckLogFormatter.FormatRadiatedTime(srcRecord.RadiationTime),
                CorrectionFactor = LaserPowerCheckLogFormatter.FormatCorrRatio(srcRecord.CorrRatio),
                LaserInnerTemperature = LoggingDataGenericFormatter.FormatValue(srcRecord.LaserTempStart, "F1"),
                LaserUnitTemperature = LoggingDataGenericFormatter.FormatValue(srcRecord.LUnitBoardTemp, "F1"),
            };
        }
    }
}
