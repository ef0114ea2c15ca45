/*
 * Shared string formatters for logging data. Timestamps and values use the current culture with
 * the formats from Constants, and negative file numbers map to the unselected placeholder.
 */
using LmData.Properties;
using System;

namespace LmCore.LoggingData
{
    internal static class LoggingDataGenericFormatter
    {
        internal static string FormatTimestamp(DateTime dt) => dt.ToString(Constants.Default.DateTimeFormatForDotNet);

        internal static string FormatMsecTimestamp(DateTime dt) => dt.ToString(Constants.Default.DateTimeFormatForCommandHistory);

        internal static string FormatFileNo(int fno, string format = "D4")
        {
            // For example, -1 gives UnselectedFileNo and 7 gives "0007" with the default D4.
            if (0 > fno)
                return Constants.Default.UnselectedFileNo;

            return fno.ToString(format);
        }

        internal static string FormatValue(double value, string format = "F1") => value.ToString(format);
    }
}
