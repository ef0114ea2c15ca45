/*
 * Reads the UserCom section of a ZLM input file and carries its serial-port values into the target
 * environment's RS232C settings. OnConvert builds a throwaway RS232CSetting and has
 * OnConvertRS232C fill it key by key from context.InputData. It copies stop bits, parity, baud
 * rate, delimiter and checksum onto targets.Env.RS232C only when every key that is present parsed
 * as an integer. Integer codes become setting enums through the static lookup tables at the end of
 * the class; a code missing from its table is logged as invalid and leaves that property as the
 * constructor set it. A key that fails to parse makes the whole section count as invalid format,
 * and nothing is copied.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmData;
using LmVect;
using System.Collections.Generic;

using resource = LmCore.Conversion.Properties.Resources;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmUserComSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Returns null, which matches OnInitialize below: that method throws
        /// InvalidOperationException if it is ever reached, so this converter does conversion work
        /// only.
        /// </summary>
        internal override int? InitializationPriority
        {
            get { return null; }
        }

        internal override int? ConversionPriority
        {
            get { return 1; }
        }

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            throw new System.InvalidOperationException("呼び出し不可");
        }

        /// <summary>
        /// Reads first, then either commits or reports. Because rs232c is a local object, values
        /// mapped before a failing key never reach targets.Env.RS232C, so the environment settings
        /// change all at once or not at all for this section.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            var rs232c = new RS232CSetting(null);
            if (this.OnConvertRS232C(context, rs232c))
            {
                // DataLength is not among the copied properties, since the Bit key is only checked
                // and never stored.
                var environmentRs232c = targets.Env.RS232C;
                environmentRs232c.StopBits = rs232c.StopBits;
                environmentRs232c.Parity = rs232c.Parity;
                environmentRs232c.BaudRate = rs232c.BaudRate;
                environmentRs232c.Delimiter = rs232c.Delimiter;
                environmentRs232c.DisplayedCheckSum = rs232c.DisplayedCheckSum;
            }
            else
            {
                // Every log that OnConvertRS232C writes carries the ZLM_Rs232c category, so
                // RemoveLogs is given that category before a single InvalidFormat entry naming the
                // setting type is added.
                context.Logger2.RemoveLogs(resource.ZLM_Rs232c);
                var categories = new string[] { resource.ZLM_EnvironmentSettings, resource.ZLM_Communication_IOSettings, resource.ZLM_Rs232c };
                var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(rs232c.GetType()) };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, categories, contextParameters));
            }
        }

        /// <summary>
        /// Keys are checked in the fixed order Channel, Bit, Stop, Parity, Bps, Delimit, CheckSum,
        /// and a missing key is simply skipped. The method returns false as soon as a present key
        /// cannot be read as an int, and the keys after it are never examined. A value that is
        /// readable but unmapped only adds a log and still allows true.
        /// </summary>
        private bool OnConvertRS232C(FileConversionContext context, RS232CSetting rs232c)
        {
            var sectionName = "UserCom";

            // A readable Channel value is not carried over. It only produces a
            // not-a-conversion-target log for the port number, so its number matters only for the
            // parse check.
            if (context.InputData.HasEntry(sectionName, "Channel"))
            {
                int channel;
                if (context.InputData.TryParse<int>(sectionName, "Channel", out channel))
                {
                    context.Logger2.LogNotConversionTarget(
                        resource.ZLM_EnvironmentSettings,
                        resource.ZLM_Communication_IOSettings,
                        resource.ZLM_Rs232c,
                        resource.ZLM_PortNumber);
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Bit"))
            {
                int _bit;
                if (context.InputData.TryParse<int>(sectionName, "Bit", out _bit))
                {
                    // Only a data length of 8 passes without a log. For example, Bit=7 adds an
                    // Unsupported entry carrying 7. In neither case is DataLength written.
                    if (8 != _bit)
                    {
                        var categories = new string[] { resource.ZLM_EnvironmentSettings, resource.ZLM_Communication_IOSettings, resource.ZLM_Rs232c, resource.ZLM_DataLength };
                        var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(rs232c.GetType()), PropertyNameHelper.GetDisplayName(() => rs232c.DataLength) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, categories, contextParameters, _bit));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Stop"))
            {
                int stop;
                if (context.InputData.TryParse<int>(sectionName, "Stop", out stop))
                {
                    // Stop codes 1 and 2 map to Stop1 and Stop2. Any other integer, such as 3,
                    // logs InvalidValue with the read value and StopBitsType.Stop1, and StopBits
                    // keeps its constructed value.
                    if (dictStopBitsType.ContainsKey(stop))
                    {
                        rs232c.StopBits = dictStopBitsType[stop];
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_EnvironmentSettings, resource.ZLM_Communication_IOSettings, resource.ZLM_Rs232c, resource.ZLM_StopBits };
                        var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(rs232c.GetType()), PropertyNameHelper.GetDisplayName(() => rs232c.StopBits) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, stop, StopBitsType.Stop1));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Parity"))
            {
                int parity;
                if (context.InputData.TryParse<int>(sectionName, "Parity", out parity))
                {
                    // Parity codes 0, 1 and 2 become None, Odd and Even. Other codes log
                    // InvalidValue together with ParityType.None.
                    if (dictParityType.ContainsKey(parity))
                    {
                        rs232c.Parity = dictParityType[parity];
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_EnvironmentSettings, resource.ZLM_Communication_IOSettings, resource.ZLM_Rs232c, resource.ZLM_Parity };
                        var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(rs232c.GetType()), PropertyNameHelper.GetDisplayName(() => rs232c.Parity) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, parity, ParityType.None));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Bps"))
            {
                int bps;
                if (context.InputData.TryParse<int>(sectionName, "Bps", out bps))
                {
                    // Bps holds the literal rate, so 19200 maps to Rate19200. A rate outside the
                    // eight table entries, such as 14400, logs InvalidValue with 14400 and
                    // Rate9600 and leaves BaudRate as constructed.
                    if (dictBaudRateType.ContainsKey(bps))
                    {
                        rs232c.BaudRate = dictBaudRateType[bps];
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_EnvironmentSettings, resource.ZLM_Communication_IOSettings, resource.ZLM_Rs232c, resource.ZLM_BoudRate };
                        var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(rs232c.GetType()), PropertyNameHelper.GetDisplayName(() => rs232c.BaudRate) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, bps, BaudRateType.Rate9600));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Delimit"))
            {
                int delimit;
                if (context.InputData.TryParse<int>(sectionName, "Delimit", out delimit))
                {
                    // Delimit 0 means no delimiter and 1 means CRLF. Any other code is logged and
                    // Delimiter stays unchanged.
                    if (dictDelimiterType.ContainsKey(delimit))
                    {
                        rs232c.Delimiter = dictDelimiterType[delimit];
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_EnvironmentSettings, resource.ZLM_Communication_IOSettings, resource.ZLM_Rs232c, resource.ZLM_Delimit };
                        var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(rs232c.GetType()), PropertyNameHelper.GetDisplayName(() => rs232c.Delimiter) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, delimit, DelimiterType.None));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "CheckSum"))
            {
                int checkSum;
                if (context.InputData.TryParse<int>(sectionName, "CheckSum", out checkSum))
                {
                    // CheckSum codes 0 and 1 map to Disable and Enable. Other codes log
                    // InvalidValue with DisplayedCheckSum.Disable.
                    if (dictCheckSumType.ContainsKey(checkSum))
                    {
                        rs232c.DisplayedCheckSum = dictCheckSumType[checkSum];
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_EnvironmentSettings, resource.ZLM_Communication_IOSettings, resource.ZLM_Rs232c, resource.ZLM_CheckSum };
                        var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(rs232c.GetType()), PropertyNameHelper.GetDisplayName(() => rs232c.DisplayedCheckSum) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, checkSum, DisplayedCheckSum.Disable));
                    }
                }
                else
                {
                    return false;
                }
            }

            // Reaching here means every present key was readable as an int, even if some values
            // were logged as unsupported or invalid.
            return true;
        }

        #region 非公開フィールド

        // StopBitsType
        private static readonly Dictionary<int, StopBitsType> dictStopBitsType = new Dictionary<int, StopBitsType>()
        {
            { 1, StopBitsType.Stop1 },
            { 2, StopBitsType.Stop2 },
        };

        // Parity Type
        private static readonly Dictionary<int, ParityType> dictParityType = new Dictionary<int, ParityType>()
        {
            { 0, ParityType.None },
            { 1, ParityType.Odd },
            { 2, ParityType.Even },
        };

        // BaudRateType
        private static readonly Dictionary<int, BaudRateType> dictBaudRateType = new Dictionary<int, BaudRateType>()
        {
            { 1200, BaudRateType.Rate1200 },
            { 2400, BaudRateType.Rate2400 },
            { 4800, BaudRateType.Rate4800 },
            { 9600, BaudRateType.Rate9600 },
            { 19200, BaudRateType.Rate19200 },
            { 38400, BaudRateType.Rate38400 },
            { 57600, BaudRateType.Rate57600 },
            { 115200, BaudRateType.Rate115200 },
        };

        // DelimiterType
        private static readonly Dictionary<int, DelimiterType> dictDelimiterType = new Dictionary<int, DelimiterType>()
        {
            { 0, DelimiterType.None },
            { 1, DelimiterType.CRLF },
        };

        // DisplayedCheckSum
        private static readonly Dictionary<int, DisplayedCheckSum> dictCheckSumType = new Dictionary<int, DisplayedCheckSum>()
        {
            { 0, DisplayedCheckSum.Disable },
            { 1, DisplayedCheckSum.Enable },
        };

        #endregion
    }

}
