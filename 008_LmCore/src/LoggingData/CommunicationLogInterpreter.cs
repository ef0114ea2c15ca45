using System;
using System.Collections.Generic;
using System.Linq;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// Reads the communication log records in the layout CommunicationLogBuilder packs: word 0
    /// holds version, direction, port, fragment and head lengths and encoding; word 1 the seconds,
    /// word 2 the milliseconds, word 3 file number and data length; bytes 16 to 79 the data.
    /// </summary>
    internal class CommunicationLogInterpreter
    {
        internal const int DataLength = 20;

        internal const int ByteLength = DataLength * sizeof(uint);

        private const int DataOffset = 16;

        /// <summary>
        /// Records come in page order. A missing log, or one without records, gives null.
        /// </summary>
        internal IEnumerable<MoldCommunicationLogRecord> Interpret(CommunicationLog log)
        {
            var pages = log?.Pages;
            if (pages == null) return null;

            var result = new List<MoldCommunicationLogRecord>();
            foreach (var page in pages.OrderBy(p => p.Key))
            {
                var record = Interpret(page.Value);
                if (record != null)
                {
                    result.Add(record);
                }
            }
            return 0 < result.Count ? result : null;
        }

        internal MoldCommunicationLogRecord Interpret(uint[] page)
        {
            if (page == null || DataLength > page.Length) return null;

            var bytes = OriginalFileUtil.GetBytes(page, ByteLength);
            uint left = page[0];
            uint right = page[3];
            return new MoldCommunicationLogRecord
            {
                RecordVer = (byte)(left & 0xff),
                Direction = (byte)((left >> 8) & 0x01),
                Port = (byte)((left >> 9) & 0x07),
                HeadFragment = (byte)((left >> 12) & 0x03),
                TailFragment = (byte)((left >> 14) & 0x03),
                HeadLength = (byte)((left >> 16) & 0x7f),
                Encoding = (CommandEncodingOptions)((left >> 24) & 0x0f),
                Timestamp = DateTimeHelper.SecondsToLocalTime(page[1]).AddMilliseconds(page[2]),
                FileNo = (short)(right & 0x3fff),
                DataLength = (ushort)(right >> 16),
                Data = bytes.Skip(DataOffset).ToArray(),
            };
        }
    }
}
