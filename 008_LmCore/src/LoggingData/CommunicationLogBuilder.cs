/*
 * Turns command histories and mold records into fixed-size communication log rows of twenty 32-bit
 * words each. Build walks the history and converts each CommandInfo through the shared static
 * Convert. It keeps each non-empty row keyed by its position in the history. Both non-static
 * Convert overloads cast their fields to the widths the packed layout expects and hand them to the
 * same bit-packing routine, so the row format is defined in one place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkerUnitInfo;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// 通信ログ作成クラス
    /// </summary>
    internal
    class CommunicationLogBuilder
    {
        /// <summary>
        /// 新規通信ログ作成
        /// </summary>
        internal
        CommunicationLog Build(CommandHistoryInfo info)
        {
            if (null == info) {
                return null;
            }

            // OfType drops null entries and any items that are not CommandInfo before counting.
            var histories = info.Histories?.OfType<CommandInfo>();
            if(null == histories) {
                return null;
            }

            int maxItems = histories.Count();
            if (0 >= maxItems) {
                return null;
            }

            Dictionary<int, uint[]> rows = new Dictionary<int, uint[]>();
            
            for(int i = 0; i < maxItems; i++) {
                CommandInfo item = histories.ElementAtOrDefault(i);

                if (null == item) {
                    continue;
                }

                uint[] line = Convert(item);

                if ((null == line) || (0 == line.Length)) {
                    continue;
                }

                // The key is the index in the filtered history, so skipped items leave gaps in the
                // keys. If nothing converts, the result is a CommunicationLog with no rows rather
                // than null.
                rows.Add(i, line);
            }

            return new CommunicationLog(rows);
        }


        /// <summary>
        /// コマンド情報を1レコード分の通信ログに変換する
        /// </summary>
        private
        uint[] Convert(CommandInfo info)
        {
            if (null == info) {
                return null;
            }

            // CommandInfo rows are always stamped with record version 2. Each field is cast to a
            // byte or 16-bit type before packing, so higher bits are lost.
            return Convert((byte)2, (byte)info.Direction, (byte)info.Port, (byte)info.HeadFragment, (byte)info.TailFragment, (byte)info.HeadLength, (byte)info.EncodingType, info.Date, (short)info.FileNo, (ushort)info.OriginalDataLength, info.Data);
        }


        /// <summary>
        /// 1レコード分の通信ログに変換する
        /// </summary>
        internal
        uint[] Convert(MoldCommunicationLogRecord record)
        {
            if (null == record) {
                return null;
            }

            return Convert(record.RecordVer, record.Direction, record.Port, record.HeadFragment, record.TailFragment, record.HeadLength, (byte)record.Encoding, record.Timestamp, record.FileNo, record.DataLength, record.Data);
        }


        /// <summary>
        /// 1レコード分の通信ログに変換する
        /// </summary>
        private static
        uint[] Convert(byte version, byte direction, byte port, byte hFragment, byte tFragment, byte hLength, byte encoding, DateTime dt, short fno, ushort dlen, byte[] data)
        {
            // 1文字(byte)ずつの名前、説明で羅列したら効率悪いのでビット計算で行う
            uint left = (uint)((version)             |
                               ((direction & 0x01) << 8)    | ((port & 0x07) << 9) |
                               ((hFragment & 0x03) << 12)   | ((tFragment & 0x03) << 14) |
                               ((hLength & 0x7f) << 16)     | ((encoding & 0x0f) << 24));


            uint secs = (uint)DateTimeHelper.LocalTimeToSeconds(dt);
            uint subsec = DateTimeHelper.CalcSubsecFrom(dt);
            uint right = (uint)(((fno) & 0x3fff) | ((dlen) << 16));

            uint[] line = new uint[20];
            // Word 0 holds version in bits 0-7, direction in bit 8, port in bits 9-11, head
            // fragment in bits 12-13, tail fragment in bits 14-15, head length in bits 16-22 and
            // encoding in bits 24-27. For example, direction 1 and port 2 add 0x100 | 0x400 =
            // 0x500.
            line[0] = left;
            line[1] = secs;
            line[2] = subsec;
            // Word 3 keeps the low 14 bits of the file number in bits 0-13 and the data length in
            // bits 16-31.
            line[3] = right;

            // The four header words take 16 bytes, which leaves 64 bytes of the 80-byte row for
            // payload. Longer data is cut to its first 64 bytes, and shorter data leaves zeros
            // after it.
            int offset = 16; // Byte section size
            int srcLen = Buffer.ByteLength(data);
            int dstLen = Buffer.ByteLength(line) - offset;
            Buffer.BlockCopy(data, 0, line, offset, Math.Min(srcLen, dstLen));

            return line;
        }
    }
}
