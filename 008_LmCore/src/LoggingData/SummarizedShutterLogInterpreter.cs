/*
 * Decodes the same ShutterLog blob type as the plain shutter interpreter, but reads each blob as a
 * summary over a time span. Each blob must have at least 7 uints; it is passed to
 * OriginalFileUtil.GetBytes with a length of 28, and the bytes are decoded by the byte overload. A
 * null or short blob or a failed decode makes the whole result null, and so does an empty log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmConv.Common;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    internal class SummarizedShutterLogInterpreter
    {
        #region constants

        /// <summary>
        ///     ブロブデータ長
        /// </summary>
        internal const int DataLength = 7;

        /// <summary>
        ///     ブロブバイト長
        /// </summary>
        internal const int ByteLength = 28;

        #endregion

        internal IEnumerable<MoldSummarizedShutterLogRecord>? Interpret(ShutterLog? log)
        {
            var blobs = log?.Blobs;
            if (blobs == null) return null;

            var result = new List<MoldSummarizedShutterLogRecord>();
            foreach (var item in blobs)
            {
                // Seven uints match the 28-byte layout the byte overload needs, since 7 × 4 = 28.
                if (item == null || DataLength > item.Length) return null;

                var record = Interpret(OriginalFileUtil.GetBytes(item, ByteLength));
                if (record == null) return null;

                result.Add(record);
            }

            return 0 < result.Count ? result : null;
        }

        internal MoldSummarizedShutterLogRecord? Interpret(byte[]? blob)
        {
            if (blob == null || ByteLength > blob.Length) return null;

            // Start and end times are second counts at offsets 0 and 4, and bytes 9 to 11 are not
            // read. The open group at 12 to 19 and the close group at 20 to 27 each hold a count
            // followed by minimum, maximum and average times as ushorts.
            return new MoldSummarizedShutterLogRecord
            {
                StartDateTime = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(blob, 0)),
                EndDateTime = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(blob, 4)),
                UnitCombi = blob.ElementAt(8),

                OpenCount = BitConverter.ToUInt16(blob, 12),
                OpenTimeMin = BitConverter.ToUInt16(blob, 14),
                OpenTimeMax = BitConverter.ToUInt16(blob, 16),
                OpenTimeAve = BitConverter.ToUInt16(blob, 18),

                CloseCount = BitConverter.ToUInt16(blob, 20),
                CloseTimeMin = BitConverter.ToUInt16(blob, 22),
                CloseTimeMax = BitConverter.ToUInt16(blob, 24),
                CloseTimeAve = BitConverter.ToUInt16(blob, 26)
            };
        }
    }
}
