/*
 * String formatters for maintenance log fields. Nulls become the not-entered placeholder, and
 * booleans and enums become fixed text or numbers.
 */
using LmData.Properties;
using LmCore.Utility;
using System;

namespace LmCore.LoggingData
{
    internal static class MaintenanceLogFormatter
    {
        internal static string BatteryStatusToDisplayName(BatteryStatus stat) => EnumHelper.GetDisplayName(stat);

        internal static string BatteryStatusToFixedName(BatteryStatus stat) => ((int)stat).ToString();

        internal static string FormatCurrentValue(object value) => $"{value}";

        /// <summary>
        /// A null threshold gives the placeholder. A threshold with an exceeded date becomes, for
        /// threshold 5000, "5000 (date)", with the date in the configured format.
        /// </summary>
        internal static string FormatThreshold(object threshold, DateTime? exceededDate)
        {
            if (null == threshold)
                return Resources.UnInputDataDispText;

            if (null == exceededDate)
                return $"{threshold}";

            var exceedDateTimeStr = ((DateTime)exceededDate).ToString(Constants.Default.DateTimeFormatForDotNet);

            return $"{threshold} ({exceedDateTimeStr})";
        }

        internal static string FormatMaintenanceDate(DateTime? dt, bool includeSec = false)
        {
            // Seconds are shown only when includeSec selects the configured format; otherwise the
            // fixed minute-precision pattern is used.
            var format = includeSec ? Constants.Default.DateTimeFormatForDotNet : "yyyy-MM-dd HH:mm";

            if (null == dt)
                return Resources.UnInputDataDispText;

            return ((DateTime)dt).ToString(format);
        }

        internal static string FormatIsEnabled(bool value) => value ? bool.TrueString : bool.FalseString;

        internal static string FormatElapsedHours(uint sec) => UnitConverter.SecondsToHours(sec).ToString();

        internal static string FormatAsNumeric(bool value) => (value ? 1 : 0).ToString();
    }
}
