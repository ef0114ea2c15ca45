using System;
using System.Collections.Generic;
using LmConv.Common;
using LmCore.LoggingData.Conversion;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// Reads the laser (oscillator) error log records: byte 0 version, 1 unit combination, the
    /// time at 4, then the words of the laser error entry in order: device status, device
    /// temperature, digital interface, extended status, head temperature, main and HK voltage.
    /// Temperatures and voltages carry one decimal place.
    /// </summary>
    internal class LaserErrorLogInterpreter
    {
        internal const int DataLength = 12;

        internal const int ByteLength = DataLength * sizeof(uint);

        /// <summary>
        /// A missing log, or one without records, gives null. Short records are skipped.
        /// </summary>
        internal IEnumerable<MoldLaserErrorLogRecord> Interpret(LaserErrorLog log)
        {
            var blobs = log?.Blobs;
            if (blobs == null) return null;

            var result = new List<MoldLaserErrorLogRecord>();
            foreach (var blob in blobs)
            {
                if (blob == null || DataLength > blob.Length) continue;

                result.Add(Interpret(OriginalFileUtil.GetBytes(blob, ByteLength)));
            }
            return 0 < result.Count ? result : null;
        }

        internal MoldLaserErrorLogRecord Interpret(byte[] bytes)
        {
            var decimalConv = DeviceValueConverterFactory.GetDecimalPointConverter<uint>(1);
            return new MoldLaserErrorLogRecord
            {
                RecordVer = bytes[0],
                UnitCombi = bytes[1],
                Timestamp = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(bytes, 4)),
                DeviceStatus = BitConverter.ToUInt32(bytes, 8),
                DeviceTemp = decimalConv.Convert(BitConverter.ToUInt32(bytes, 12)),
                DigitalInterface = BitConverter.ToUInt32(bytes, 16),
                ExtendStatus = BitConverter.ToUInt32(bytes, 20),
                MainVoltage = decimalConv.Convert(BitConverter.ToUInt32(bytes, 28)),
                HKVoltage = decimalConv.Convert(BitConverter.ToUInt32(bytes, 32)),
            };
        }
    }
}
