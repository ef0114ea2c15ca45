/*
 * Builds the power-measurement rows from the same LaserPowerCheckLog that feeds the correction
 * view. The rated wattage is fixed at construction and used only to compute each row's initial
 * ratio. Build passes a non-null log to LaserPowerCheckLogInterpreter, then the Convert overloads
 * turn each interpreted record into a RefinedLaserPowerMeasureLogRecord of formatted strings. A
 * null log or a null interpreter result yields null, and null records are skipped.
 */
using System.Collections.Generic;

namespace LmCore.LoggingData
{
    internal class RefinedLaserPowerMeasureLogBuilder
    {
        /// <summary>
        /// This value is set once and is the only state the builder has, so one instance can
        /// convert several logs for the same wattage.
        /// </summary>
        readonly int _watt;

        internal RefinedLaserPowerMeasureLogBuilder(int watt)
        {
            _watt = watt;
        }

        internal IEnumerable<RefinedLaserPowerMeasureLogRecord> Build(LaserPowerCheckLog log)
        {
            if(log is null)
                return null;

            var interpreted = new LaserPowerCheckLogInterpreter().Interpret(log);
            return Convert(interpreted);
        }

        IEnumerable<RefinedLaserPowerMeasureLogRecord> Convert(IEnumerable<MoldLaserPowerCheckLogRecord> srcRecords)
        {
            if(srcRecords is null)
                return null;

            var results = new List<RefinedLaserPowerMeasureLogRecord>();
            foreach(var src in srcRecords)
            {
                var result = this.Convert(src);
                if(!(result is null))
                    results.Add(result);
            }
            return results;
        }

        RefinedLaserPowerMeasureLogRecord Convert(MoldLaserPowerCheckLogRecord srcRecord)
        {
            if(srcRecord is null)
                return null;

            return new RefinedLaserPowerMeasureLogRecord()
            {
                StartedDate = LoggingDataGenericFormatter.FormatTimestamp(srcRecord.Timestamp),
                OutputWithoutCorrection = LaserPowerCheckLogFormatter.FormatPower(srcRecord.Power),
                OutputWithCorrection = LaserPowerCheckLogFormatter.FormatPower(srcRecord.PowerCorr),
                InitialRatio = LaserPowerCheckLogFormatter.FormatInitRatio(srcRecord.Power, _watt),
                TotalRadiationTime = LaserPowerCheckLogFormatter.FormatRadiatedTime(srcRecord.RadiationTime),
                CorrectionFactor = LaserPowerCheckLogFormatter.FormatCorrRatio(srcRecord.CorrRatio),
                LaserInnerTemperature = LoggingDataGenericFormatter.FormatValue(srcRecord.LaserTempStart, "F1"),
                LaserUnitTemperature = LoggingDataGenericFormatter.FormatValue(srcRecord.LUnitBoardTemp, "F1"),
            };
        }
    }
}
