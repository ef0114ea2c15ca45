/*
 * Formats laser power check values for display, truncating or rounding each to the precision
 * shown.
 */
using System;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.LoggingData
{
    /*
     * LaserPowerReport 内から呼ばれるようになったが、念のためinternalを継続.
     */
    internal class LaserPowerCheckLogFormatter
    {
        /// <summary>
        /// Rounds twice, away from zero: first power*1000/watt to per-mille, then to a whole
        /// percent. For example, 0.999 with watt 1000 gives 999, then 99.9, then "100".
        /// </summary>
        internal static string FormatInitRatio(double power, int watt)
        {
            var power_mW = power * 1000;
            var value = (int)Math.Round((power_mW / (double)watt) * 1000, MidpointRounding.AwayFromZero);

            // 四捨五入
            return ((int)Math.Round(value * 0.1, MidpointRounding.AwayFromZero)).ToString();
        }

        /// <summary>
        /// Truncates toward zero after dividing by 10; for example 1234 gives "123".
        /// </summary>
        internal static string FormatCorrRatio(uint value)
        {
            return ((int)(value * 0.1)).ToString();
        }

        internal static string FormatPower(double value)
        {
            // Floors to one decimal rather than rounding; for example 12.38 gives 12.3 and -1.23
            // gives -1.3.
            var power = Math.Floor(value * 10) / 10;
            return LoggingDataGenericFormatter.FormatValue(power, "F1");
        }

        internal static string FormatPower(double value, bool isProcessing) 
        {
            if (isProcessing)
                return Resources.UnInputDataDispText;

            return FormatPower(value);
        }


        internal static string FormatRadiatedTime(uint sec)
        {
            // 日本:小数第二位切り捨てを第一位切り捨てに変更 2019/7/1
            double value = Math.Floor(UnitConverter.SecondsToHours((double)sec) * 10) * 0.1;
            return LoggingDataGenericFormatter.FormatValue(value, "F1");
        }


    }
}
