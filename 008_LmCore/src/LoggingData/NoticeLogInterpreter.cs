/*
 * Decodes notice log blobs into notice records. Each blob must have at least 4 uints; it is passed
 * to OriginalFileUtil.GetBytes with a length of 16, and the bytes are decoded by the byte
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
    internal class NoticeLogInterpreter
    {
        #region constants

        /// <summary>
        ///     ブロブデータ長
        /// </summary>
        internal const int DataLength = 4;

        /// <summary>
        ///     ブロブバイト長
        /// </summary>
        internal const int ByteLength = 16;

        #endregion

        internal IEnumerable<MoldNoticeLogRecord>? Interpret(NoticeLog? log)
        {
            var blobs = log?.Blobs;
            if (blobs == null) return null;

            var result = new List<MoldNoticeLogRecord>();
            foreach (var item in blobs)
            {
                if (item == null || DataLength > item.Length) return null;

                var record = Interpret(OriginalFileUtil.GetBytes(item, ByteLength));
                if (record == null) return null;

                result.Add(record);
            }

            return 0 < result.Count ? result : null;
        }

        internal MoldNoticeLogRecord? Interpret(byte[]? blob)
        {
            if (blob == null || ByteLength > blob.Length) return null;

            // Bytes 0 to 3 are single-byte fields, and bytes 4 to 7 are a seconds count turned
            // into local time; bytes 8 to 15 are not read.
            return new MoldNoticeLogRecord
            {
                RecordVer = blob.ElementAt(0),
                UnitCombi = blob.ElementAt(1),
                Valid = blob.ElementAt(2),
                Type = blob.ElementAt(3),
                Timestamp = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(blob, 4))
            };
        }
    }
}
