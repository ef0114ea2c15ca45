/*
 * Decodes shutter log blobs into shutter records. Each blob must have at least 2 uints; it is
 * passed to OriginalFileUtil.GetBytes with a length of 8, and the bytes are decoded by the byte
 * overload. A null or short blob or a failed decode makes the whole result null, and so does an
 * empty log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmConv.Common;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    internal class ShutterLogInterpreter
    {
        #region constants

        /// <summary>
        ///     ブロブデータ長
        /// </summary>
        internal const int DataLength = 2;

        /// <summary>
        ///     ブロブバイト長
        /// </summary>
        internal const int ByteLength = 8;

        #endregion

        internal IEnumerable<MoldShutterLogRecord>? Interpret(ShutterLog? log)
        {
            var blobs = log?.Blobs;
            if (blobs == null) return null;

            var result = new List<MoldShutterLogRecord>();
            foreach (var item in blobs)
            {
                if (item == null || DataLength > item.Length) return null;

                var record = Interpret(OriginalFileUtil.GetBytes(item, ByteLength));
                if (record == null) return null;

                result.Add(record);
            }

            return 0 < result.Count ? result : null;
        }

        internal MoldShutterLogRecord? Interpret(byte[]? blob)
        {
            if (blob == null || ByteLength > blob.Length) return null;

            // The timestamp is a seconds count in bytes 0 to 3, two single-byte fields follow at 4
            // and 5, and the ushort at 6 to 7 fills the 8-byte blob exactly.
            return new MoldShutterLogRecord
            {
                Timestamp = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(blob, 0)),
                UnitCombi = blob.ElementAt(4),
                Action = blob.ElementAt(5),
                ConsumedTime = BitConverter.ToUInt16(blob, 6)
            };
        }
    }
}
