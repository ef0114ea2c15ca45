/*
 * Renders laser error log records as multi-line text. The output is a count header, then for each
 * record a dashed separator, seven label lines built from Constants format strings, and a blank
 * line.
 */
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LmCore.LoggingData
{
    public static class LaserErrorLogFormatter
    {
        private static readonly string LogSeparater = "-----";
        private static readonly string ByteSeparater = " ";

        /// <summary>
        /// Bytes come from BitConverter in machine order, and on a little-endian machine bytes[3]
        /// is the most significant, so the text reads high byte first; for example 5 gives
        /// "00000000 00000000 00000000 00000101".
        /// </summary>
        internal static string ToBinaryDigitString(uint value)
        {
            var bytes = BitConverter.GetBytes(value);
            var tmp = new string[]
            {
                Convert.ToString(bytes[3], 2).PadLeft(8, '0'),
                Convert.ToString(bytes[2], 2).PadLeft(8, '0'),
                Convert.ToString(bytes[1], 2).PadLeft(8, '0'),
                Convert.ToString(bytes[0], 2).PadLeft(8, '0'),
            };
            return string.Join(ByteSeparater, tmp);
        }

        public static string FormatLog(IEnumerable<RefinedLaserErrorLogRecord> records)
        {
            var cnst = Constants.Default;

            // A null sequence still yields the count line, showing 0 records, so the output always
            // starts with a header.
            if (records == null)
            {
                return new StringBuilder().AppendLine(string.Format(cnst.OsciErrLogCntFormat, 0)).ToString();
            }

            // The sequence is enumerated twice, once by Count and once by the loop, so a lazily
            // built query runs twice.
            var sb = new StringBuilder().AppendLine(string.Format(cnst.OsciErrLogCntFormat, records.Count()));
            foreach (var elem in records)
            {
                sb = sb
                    .AppendLine(LogSeparater)
                    .AppendLine(string.Format(cnst.OsciErrLogTimeFormat, elem.Timestamp))
                    .AppendLine(string.Format(cnst.OsciErrLogDevStatusFormat, elem.DeviceStatus))
                    .AppendLine(string.Format(cnst.OsciErrLogDevTempFormat, elem.DeviceTemp))
                    .AppendLine(string.Format(cnst.OsciErrLogDigiInterfaceFormat, elem.DigitalInterface))
                    .AppendLine(string.Format(cnst.OsciErrLogExtStatusFormat, elem.ExtendStatus))
                    .AppendLine(string.Format(cnst.OsciErrLogMainVoltageFormat, elem.MainVoltage))
                    .AppendLine(string.Format(cnst.OsciErrLogHkVoltageFormat, elem.HKVoltage))
                    .AppendLine()
                    ;
            }

            return sb.ToString();
        }
    }
}
