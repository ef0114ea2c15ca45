using System;
using System.Collections.Generic;
using LmConv.Common;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// Reads the error log records in the layout ErrorLogBuilder packs: byte 0 version, 1 type,
    /// 2-3 code, 4-5 sub code, 7 unit combination, 8-9 file number, the time of day at 16, the day
    /// count at 20 and the milliseconds at 24.
    /// </summary>
    internal class ErrorLogInterpreter
    {
        internal const int DataLength = 20;

        internal const int ByteLength = DataLength * sizeof(uint);

        /// <summary>
        /// A missing log, or one without records, gives null. Short records are skipped.
        /// </summary>
        internal IEnumerable<MoldErrorLogRecord> Interpret(ErrorLog log)
        {
            var blobs = log?.Blobs;
            if (blobs == null) return null;

            var result = new List<MoldErrorLogRecord>();
            foreach (var blob in blobs)
            {
                if (blob == null || DataLength > blob.Length) continue;

                result.Add(Interpret(OriginalFileUtil.GetBytes(blob, ByteLength)));
            }
            return 0 < result.Count ? result : null;
        }

        internal MoldErrorLogRecord Interpret(byte[] bytes)
        {
            var time = BitConverter.ToUInt32(bytes, 16);
            var date = BitConverter.ToUInt32(bytes, 20);
            return new MoldErrorLogRecord
            {
                RecordVer = bytes[0],
                Type = bytes[1],
                Code = BitConverter.ToInt16(bytes, 2),
                SubCode = BitConverter.ToInt16(bytes, 4),
                UnitCombi = bytes[7],
                FileNo = BitConverter.ToInt16(bytes, 8),
                Timestamp = DateTimeHelper.SecondsToLocalTime(time, date).AddMilliseconds(BitConverter.ToUInt32(bytes, 24)),
            };
        }
    }
}
