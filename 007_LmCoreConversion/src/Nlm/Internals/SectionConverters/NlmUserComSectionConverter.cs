/*
 * Converts the "UserCom" section into the serial port settings at targets.Env.RS232C. Each key is
 * handled in its own block. Channel is only reported as not converted, and Bit is compared with 8
 * but never written. Stop, Parity, Bps, Delimit and CheckSum are each mapped through a static
 * table into the matching RS232C property. A value outside a table leaves that property unchanged
 * and adds an InvalidValue log, while a data length other than 8 adds an Unsupported log. Only
 * OnConvert does work; OnInitialize throws.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// [UserCom]セクションの変換クラス
    /// </summary>
    internal class NlmUserComSectionConverter : NlmSectionConverter
    {
        /// <summary>
        /// A null initialization priority goes with OnInitialize below, which throws on every call.
        /// </summary>
        internal override int? InitializationPriority => null;
        internal override int? ConversionPriority => 1;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Throws InvalidOperationException unconditionally, so this converter provides no
            // initialization step.
            throw new InvalidOperationException("呼び出し不可");
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // rs232c is the single target for every block below. A missing value here would fail
            // as soon as StopBits, Parity or the other properties are set.
            var rs232c = targets.Env.RS232C;

            var sectionName = "UserCom";
            // Channel スロットのチャンネル番号
            {
                // Presence-only: any integer that TryGetInt32 accepts triggers the not-converted
                // log, and the value itself is discarded.
                if (context.InputData.TryGetInt32(sectionName, "Channel", out _))
                {
                    //試した限りこの値は無視されるように見える。例えば値が9であっても無視される。
                    context.Logger2.LogNotConversionTarget(
                          Properties.Resources.NLM_EnvironmentSettings,
                          Properties.Resources.NLM_Communication_IOSettings,
                          Properties.Resources.NLM_Rs232c,
                          Properties.Resources.NLM_PortNumber
                          );
                }
            }

            // Bit = 8
            {
                // The default of 8 means a missing key produces no log. Any other value, for
                // example 7, is logged as Unsupported. DataLength is not assigned in either case.
                var bit = context.InputData.GetInt32(sectionName, "Bit", 8);
                //EVでは6や7が指定できたが、NLMとLM-X/LMのソフトでは指定できる項目が無いため変換しない
                if (8 != bit)
                {
                    var notCoversionNames = new string[]
                    {
                            Properties.Resources.NLM_EnvironmentSettings,
                            Properties.Resources.NLM_Communication_IOSettings,
                            Properties.Resources.NLM_Rs232c,
                            Properties.Resources.NLM_DataLength,
                    };
                    var notCoversionPropNames = new string[]
                    {
                            PropertyNameHelper.ToDisplayName(rs232c.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> rs232c.DataLength),
                    };
                    // This log uses Unsupported and passes null after the raw value, whereas the
                    // table-lookup failures below use InvalidValue with an enum value.
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.Unsupported,
                             notCoversionNames,
                             notCoversionPropNames,
                             bit,
                             null
                             ));
                }
            }

            // Stop = 1
            {
                // A missing key defaults to 1, which maps to Stop1. Only 1 and 2 are keys, so 0 or
                // 3 leaves StopBits unchanged and is logged with Stop1.
                var stop = context.InputData.GetInt32(sectionName, "Stop", 1);
                if (dictStopBitsType.ContainsKey(stop))
                {
                    rs232c.StopBits = dictStopBitsType[stop];
                }
                else
                {
                    var notCoversionNames = new string[]
                    {
                            Properties.Resources.NLM_EnvironmentSettings,
                            Properties.Resources.NLM_Communication_IOSettings,
                            Properties.Resources.NLM_Rs232c,
                            Properties.Resources.NLM_StopBits,
                    };
                    var notCoversionPropNames = new string[]
                    {
                            PropertyNameHelper.ToDisplayName(rs232c.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> rs232c.StopBits),
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             stop,
                             StopBitsType.Stop1
                             ));
                }
            }

            // Parity
            {
                // A missing key defaults to 0, which maps to None. Values 1 and 2 give Even and
                // Odd, and any other value leaves Parity unchanged.
                var parity = context.InputData.GetInt32(sectionName, "Parity", 0);
                if (dictParityType.ContainsKey(parity))
                {
                    rs232c.Parity = dictParityType[parity];
                }
                else
                {
                    var notCoversionNames = new string[]
                    {
                            Properties.Resources.NLM_EnvironmentSettings,
                            Properties.Resources.NLM_Communication_IOSettings,
                            Properties.Resources.NLM_Rs232c,
                            Properties.Resources.NLM_Parity,
                    };
                    var notCoversionPropNames = new string[]
                    {
                            PropertyNameHelper.ToDisplayName(rs232c.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> rs232c.Parity),
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             parity,
                             ParityType.None
                             ));
                }
            }

            // Bps
            {
                // Bps keys are the actual baud numbers and not indices. For example, 19200 maps to
                // Rate19200, while 14400 is not a key and is logged with its raw value and
                // Rate9600.
                var bps = context.InputData.GetInt32(sectionName, "Bps", 9600);
                if (dictBaudRateType.ContainsKey(bps))
                {
                    rs232c.BaudRate = dictBaudRateType[bps];
                }
                else
                {
                    var notCoversionNames = new string[]
                    {
                            Properties.Resources.NLM_EnvironmentSettings,
                            Properties.Resources.NLM_Communication_IOSettings,
                            Properties.Resources.NLM_Rs232c,
                            Properties.Resources.NLM_BoudRate,
                    };
                    var notCoversionPropNames = new string[]
                    {
                            PropertyNameHelper.ToDisplayName(rs232c.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> rs232c.BaudRate),
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             bps,
                             BaudRateType.Rate9600
                             ));
                }
            }

            // Delimit = 0
            {
                // 0 maps to CR and 1 to CRLF. A missing key defaults to 0, so CR is set.
                var delimit = context.InputData.GetInt32(sectionName, "Delimit", 0);
                if (dictDelimiterType.ContainsKey(delimit))
                {
                    rs232c.Delimiter = dictDelimiterType[delimit];
                }
                else
                {
                    var notCoversionNames = new string[]
                    {
                            Properties.Resources.NLM_EnvironmentSettings,
                            Properties.Resources.NLM_Communication_IOSettings,
                            Properties.Resources.NLM_Rs232c,
                            Properties.Resources.NLM_Delimit,
                    };
                    var notCoversionPropNames = new string[]
                    {
                            PropertyNameHelper.ToDisplayName(rs232c.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> rs232c.Delimiter),
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             delimit,
                             DelimiterType.CR
                             ));
                }
            }

            // CheckSum = 0
            {
                // The mapping is inverted relative to the numbers: 0 gives Enable and 1 gives
                // Disable. A missing key therefore defaults to Enable.
                var checkSum = context.InputData.GetInt32(sectionName, "CheckSum", 0);
                if (dictCheckSumType.ContainsKey(checkSum))
                {
                    rs232c.DisplayedCheckSum = dictCheckSumType[checkSum];
                }
                else
                {
                    var notCoversionNames = new string[]
                    {
                            Properties.Resources.NLM_EnvironmentSettings,
                            Properties.Resources.NLM_Communication_IOSettings,
                            Properties.Resources.NLM_Rs232c,
                            Properties.Resources.NLM_CheckSum,
                    };
                    var notCoversionPropNames = new string[]
                    {
                            PropertyNameHelper.ToDisplayName(rs232c.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> rs232c.DisplayedCheckSum)
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             checkSum,
                             DisplayedCheckSum.Enable
                             ));
                }
            }
        }

        /// <summary>
        /// Keyed by the literal stop-bit count.
        /// </summary>
        private static readonly Dictionary<int, StopBitsType> dictStopBitsType
            = new Dictionary<int, StopBitsType> {
                    { 1, StopBitsType.Stop1},
                    { 2, StopBitsType.Stop2}
            };

        /// <summary>
        /// 0, 1 and 2 give None, Even and Odd; other parity codes are logged.
        /// </summary>
        private static readonly Dictionary<int, ParityType> dictParityType
            = new Dictionary<int, ParityType> {
                    { 0, ParityType.None},
                    { 1, ParityType.Even},
                    { 2, ParityType.Odd}
            };
        /// <summary>
        /// Eight accepted rates from 1200 to 115200; any other number, including 0 or a negative
        /// value, is logged.
        /// </summary>
        private static readonly Dictionary<int, BaudRateType> dictBaudRateType
            = new Dictionary<int, BaudRateType> {
                    { 1200, BaudRateType.Rate1200},
                    { 2400, BaudRateType.Rate2400},
                    { 4800, BaudRateType.Rate4800},
                    { 9600, BaudRateType.Rate9600},
                    {19200, BaudRateType.Rate19200},
                    {38400, BaudRateType.Rate38400},
                    {57600, BaudRateType.Rate57600},
                   {115200, BaudRateType.Rate115200},
            };

        /// <summary>
        /// Two delimiter codes only; values other than 0 and 1 are logged.
        /// </summary>
        private static readonly Dictionary<int, DelimiterType> dictDelimiterType
            = new Dictionary<int, DelimiterType> {
                    { 0, DelimiterType.CR},
                    { 1, DelimiterType.CRLF}
            };

        /// <summary>
        /// 0 means Enable and 1 means Disable; the block above relies on this when the key is
        /// absent.
        /// </summary>
        private static readonly Dictionary<int, DisplayedCheckSum> dictCheckSumType
            = new Dictionary<int, DisplayedCheckSum> {
                    { 0, DisplayedCheckSum.Enable},
                    { 1, DisplayedCheckSum.Disable}
            };
    }
}
