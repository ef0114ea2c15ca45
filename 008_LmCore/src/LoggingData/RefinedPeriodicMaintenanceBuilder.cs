using System.Collections.Generic;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.LoggingData
{
    /// <summary>
    /// Turns the maintenance notice settings into the periodic maintenance rows (emission port
    /// cleaning and air filter). With no notice settings there are no rows.
    /// </summary>
    internal class RefinedPeriodicMaintenanceBuilder
    {
        private readonly IFunctionLimitChecker _funcLimChecker;

        internal RefinedPeriodicMaintenanceBuilder(IFunctionLimitChecker funcLimChecker)
        {
            _funcLimChecker = funcLimChecker;
        }

        internal IEnumerable<RefinedPeriodicMaintenanceRecord> Build(PickedSystemConfig noticeInfo)
        {
            if (noticeInfo is null)
                return null;

            var mold = new MoldMaintenanceLog();
            new MaintenanceLogInterpreter(_funcLimChecker).Interpret(ref mold, noticeInfo);

            return new List<RefinedPeriodicMaintenanceRecord>
            {
                Create(MetricTypeEx.EmissionPortCleaning, mold.LPortNoticeEnable, mold.LPortNotice, mold.LPortDateTime, mold.LPortElapsed, mold.LPortCycle),
                Create(MetricTypeEx.AirFilter, mold.FilterNoticeEnable, mold.FilterNotice, mold.FilterDateTime, mold.FilterElapsed, mold.FilterCycle),
            };
        }

        /// <summary>
        /// The message gives the hours left until the next maintenance, or the date the cycle was
        /// exceeded once it has been.
        /// </summary>
        private static RefinedPeriodicMaintenanceRecord Create(MetricTypeEx type, uint enable, bool exceeded, System.DateTime? date, long elapsed, uint cycle)
        {
            var message = exceeded
                ? string.Format(Resources.RES_PeriodicMaintenanceMessageFormat2, MaintenanceLogFormatter.FormatMaintenanceDate(date))
                : string.Format(Resources.RES_PeriodicMaintenanceMessageFormat1, MaintenanceLogFormatter.FormatElapsedHours((uint)System.Math.Max(0, cycle - elapsed)));
            return new RefinedPeriodicMaintenanceRecord()
            {
                ItemName = EnumHelper.GetDisplayName(type),
                IsEnabled = enable != 0,
                Message = message,
                PrevDate = MaintenanceLogFormatter.FormatMaintenanceDate(date),
                ItemType = type,
                ResetType = type,
                Interval = cycle,
            };
        }
    }
}
