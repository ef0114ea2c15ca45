/*
 * Build hands the log to a MaintenanceLogInterpreter and makes nine fixed rows from the counters
 * it returns. When notice settings are present, the same interpreter then fills the notice fields
 * of that same counter object, and the air filter and emission port rows are added. Create gives
 * each row its name, value and a threshold formatted from nulls; CreateNotice then replaces that
 * threshold with the cycle.
 */
using System.Collections.Generic;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// Turns the maintenance counters into the operation information rows. Times are shown in
    /// hours; the air filter and emission port rows appear only when notice settings are attached
    /// and show their notice cycle in the guide column.
    /// </summary>
    internal class RefinedMaintenanceLogBuilder
    {
        /// <summary>
        /// Only passed on to each MaintenanceLogInterpreter the builder creates.
        /// </summary>
        private readonly IFunctionLimitChecker _funcLimChecker;

        internal RefinedMaintenanceLogBuilder(IFunctionLimitChecker funcLimChecker)
        {
            _funcLimChecker = funcLimChecker;
        }

        internal IEnumerable<RefinedMaintenanceLogRecord> Build(MaintenanceLog log)
        {
            var interpreter = new MaintenanceLogInterpreter(_funcLimChecker);
            var mold = interpreter.Interpret(log);
            // No counters means no rows at all: the result is null, not an empty list.
            if (mold is null)
                return null;

            // The nine counter rows are always present and stay in this order; any notice rows
            // follow them.
            var results = new List<RefinedMaintenanceLogRecord>
            {
                Create(MetricTypeEx.MainPowerTime, MaintenanceLogFormatter.FormatElapsedHours(mold.PowerTime)),
                Create(MetricTypeEx.HeadReikiTime, MaintenanceLogFormatter.FormatElapsedHours(mold.PumpingTime)),
                Create(MetricTypeEx.HeadLaserTime, MaintenanceLogFormatter.FormatElapsedHours(mold.RadiationTime)),
                Create(MetricTypeEx.HeadShutterCount, MaintenanceLogFormatter.FormatCurrentValue(mold.ShutterCount)),
                Create(MetricTypeEx.MainPowerCount, MaintenanceLogFormatter.FormatCurrentValue(mold.PowerCount)),
                Create(MetricTypeEx.HeadMarkCount, MaintenanceLogFormatter.FormatCurrentValue(mold.TriggerCount)),
                Create(MetricTypeEx.HeadFanTime, MaintenanceLogFormatter.FormatElapsedHours(mold.HeadFanTime)),
                Create(MetricTypeEx.MainFanTime, MaintenanceLogFormatter.FormatElapsedHours(mold.ControllerFanTime)),
                Create(MetricTypeEx.ClockBattery, MaintenanceLogFormatter.BatteryStatusToDisplayName(mold.BatteryStatus)),
            };

            if (!(log.NoticeInfo is null))
            {
                // By ref, so the notice fields land in mold; the two rows below must read them
                // only after this call.
                interpreter.Interpret(ref mold, log.NoticeInfo);
                // The date the cycle was exceeded is passed only while the notice flag is set;
                // otherwise null goes to the threshold.
                results.Add(CreateNotice(MetricTypeEx.AirFilter, mold.FilterElapsed, mold.FilterCycle, mold.FilterNotice ? mold.FilterDateTime : null));
                results.Add(CreateNotice(MetricTypeEx.EmissionPortCleaning, mold.LPortElapsed, mold.LPortCycle, mold.LPortNotice ? mold.LPortDateTime : null));
            }
            return results;
        }

        private static RefinedMaintenanceLogRecord Create(MetricTypeEx type, string currentValue)
        {
            return new RefinedMaintenanceLogRecord()
            {
                ItemName = EnumHelper.GetDisplayName(type),
                CurrentValue = currentValue,
                Threshold = MaintenanceLogFormatter.FormatThreshold(null, null),
                ResetType = type,
            };
        }

        private static RefinedMaintenanceLogRecord CreateNotice(MetricTypeEx type, long elapsed, uint cycle, System.DateTime? exceededDate)
        {
            // elapsed is signed; a negative value is clamped to 0 before the cast, so -3600
            // formats as 0 rather than wrapping to a huge unsigned number.
            var record = Create(type, MaintenanceLogFormatter.FormatElapsedHours((uint)System.Math.Max(0, elapsed)));
            // Replaces the threshold Create set, putting the cycle and any exceeded date in the
            // guide column.
            record.Threshold = MaintenanceLogFormatter.FormatThreshold(MaintenanceLogFormatter.FormatElapsedHours(cycle), exceededDate);
            return record;
        }
    }
}
