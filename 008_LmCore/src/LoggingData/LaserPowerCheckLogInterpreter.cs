/*
 * Decodes raw laser power check log pages into MoldLaserPowerCheckLogRecord objects. Each page has
 * a fixed binary layout of at least 64 bytes, read with BitConverter in machine byte order.
 * Several fields pass through DeviceValueConverterFactory converters to become scaled doubles. The
 * log is decoded as a unit: if any page cannot be decoded, or the log has no pages, the result is
 * null rather than a partial list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmCore.LoggingData.Conversion;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// LoggingDataKind.LaserPowerCheckLog
    /// </summary>
    internal class LaserPowerCheckLogInterpreter
    {
        internal const int ByteLength = 64;

        internal IEnumerable<MoldLaserPowerCheckLogRecord> Interpret(LaserPowerCheckLog log)
        {
            // Records follow the enumeration order of Pages.Values; a null log or a null page
            // dictionary returns null.
            var pages = log?.Pages?.Values;
            if (null == pages)
                return null;

            var records = new List<MoldLaserPowerCheckLogRecord>();
            foreach (var page in pages)
            {
                var entry = this.Interpret(page);
                // One short or null page discards every record already decoded.
                if (null == entry)
                    return null;

                records.Add(entry);
            }

            if (0 >= records.Count)
                return null;

            return records;
        }

        internal MoldLaserPowerCheckLogRecord Interpret(byte[] blob)
        {
            // Blobs longer than 64 bytes are accepted and the extra bytes ignored; byte 2 and
            // bytes 60 to 63 are never read.
            if (null == blob || LaserPowerCheckLogInterpreter.ByteLength > blob.Length)
                return null;

            var intLaserCurrConv = DeviceValueConverterFactory.GetLaserCurrentConverter();
            var intShortConv     = DeviceValueConverterFactory.GetDecimalPointConverter<short>(1);
            var intUintConv      = DeviceValueConverterFactory.GetDecimalPointConverter<uint>(3);
            var intTempConv      = DeviceValueConverterFactory.GetTemperatureConverter();

            // Multi-byte fields sit at fixed offsets from 4 to 58. DetachLimitHi and DetachLimitLo
            // are read unsigned and reinterpreted as short, so 0xFFFF becomes -1.
            return new MoldLaserPowerCheckLogRecord()
            {
                RecordVer        = blob.ElementAt(0),
                UnitCombi        = blob.ElementAt(1),
                Type             = blob.ElementAt(3),
                Timestamp        = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(blob, 4)),
                Offset           = BitConverter.ToUInt32(blob, 8),
                RawPower         = BitConverter.ToUInt32(blob,  12),
                RawPowerCorr     = BitConverter.ToUInt32(blob,  16),
                Power            = intUintConv.Convert(BitConverter.ToUInt32(blob, 20)),
                PowerCorr        = intUintConv.Convert(BitConverter.ToUInt32(blob, 24)),
                PumpingTime      = BitConverter.ToUInt32(blob,  28),
                RadiationTime    = BitConverter.ToUInt32(blob,  32),
                CorrRatio        = BitConverter.ToUInt32(blob,  36),
                LaserTempStart   = intShortConv .Convert(BitConverter.ToInt16( blob,  40)),
                LaserTempEnd     = intShortConv .Convert(BitConverter.ToInt16( blob,  42)),
                LaserCurrStart   = intLaserCurrConv.Convert(CalcLaserCurrentAD(BitConverter.ToUInt32(blob,  44))),
                LaserCurrEnd     = intLaserCurrConv.Convert(CalcLaserCurrentAD(BitConverter.ToUInt32(blob,  48))),
                LUnitBoardTemp   = intShortConv .Convert(BitConverter.ToInt16( blob,  52)),
                HeadBoardTemp    = intTempConv  .Convert(BitConverter.ToUInt16(blob,  54)),
                DetachLimitHi    = (short)BitConverter.ToUInt16(              blob,  56),
                DetachLimitLo    = (short)BitConverter.ToUInt16(              blob,  58),
            };
        }

        /// <summary>
        /// Keeps the low 22 bits, drops the low 4 by integer division by 16, then divides by 40
        /// with truncation. For example, 0xFFFFFFFF masks to 4194303, then becomes 262143, then
        /// 6553.
        /// </summary>
        private static uint CalcLaserCurrentAD(uint raw)
        {
            // 下位22bitが有効
            // 最下位4bitは使用しない
            //その後、40で割って端数切捨AD値へ変換
            return (raw & 0x003FFFFF) / 16 / 40;
        }
    }
}
