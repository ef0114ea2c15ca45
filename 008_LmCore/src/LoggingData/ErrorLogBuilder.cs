/*
 * Builds error logs as lists of twenty-word rows from two sources: communication-layer error
 * entries and application error history. Each source has its own Build and a private Convert that
 * casts its fields and passes them to one static Convert. That static Convert lays them out at
 * fixed offsets in an 80-byte record. Build then copies each record byte for byte into a uint[20]
 * row. A third Convert does the same for mold records and is reachable from elsewhere in the
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmCore.MarkerUnitInfo;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// エラーログビルダ
    /// </summary>
    internal
    class ErrorLogBuilder
    {
        /// <summary>
        /// エラーログ(LM_COMM 用)を作成する
        /// </summary>
        internal
        ErrorLog Build(IEnumerable<VeltaLor.ErrorLogEntry> entries)
        {
            // Null or empty input yields null rather than an empty log.
            if(null == entries) {
                return null;
            }

            int maxItems = entries.Count();
            if(0 >= maxItems) {
                return null;
            }

            List<uint[]> rows = new List<uint[]>();

            for(int i = 0; i < maxItems; i++) {
                var item = entries.ElementAtOrDefault(i);
                byte[] line = Convert(item);

                if ((null == line) || (0 == line.Length)) {
                    continue;
                }

                // ここまで来たらこの長さになる
                uint[] actual = new uint[20];

                // 不足分はコピーされずに無視される
                Buffer.BlockCopy(line, 0, actual, 0, Math.Min(Buffer.ByteLength(line), Buffer.ByteLength(actual)));

                // Rows are appended in order without keys, so a skipped entry leaves no gap. Each
                // 80-byte record fills its 20-word row exactly.
                rows.Add(actual);
            }

            return new ErrorLog(rows);
        }


        /// <summary>
        /// エラーログ(アプリ用)を作成する
        /// </summary>
        internal
        ErrorLog Build(ErrHistoryInfo info)
        {
            if(null == info) {
                return null;
            }

            var histories = info.Histories;
            if (null == histories) {
                return null;
            }

            int maxItems = histories.Count();
            if (0 >= maxItems) {
                return null;
            }

            List<uint[]> rows = new List<uint[]>();

            for (int i = 0; i < maxItems; i++) {
                var item = histories.ElementAtOrDefault(i);
                // Null history entries are skipped before conversion.
                if (null == item) {
                    continue;
                }

                byte[] line = Convert(item);

                if ((null == line) || (0 == line.Length)) {
                    continue;
                }

                // ここまで来たらこの長さになる
                uint[] actual = new uint[20];

                // 不足分はコピーされずに無視される
                Buffer.BlockCopy(line, 0, actual, 0, Math.Min(Buffer.ByteLength(line), Buffer.ByteLength(actual)));

                rows.Add(actual);
            }

            return new ErrorLog(rows);
        }


        /// <summary>
        /// エラー情報(LM_COMM)を生成する
        /// </summary>
        private
        byte[] Convert(VeltaLor.ErrorLogEntry entry)
        {
            // Entries keep their own log version and get unit combination 0. The file number is
            // cut to its low byte before widening, so 300 becomes 44.
            return Convert((byte)entry.log_version, (byte)0, entry.time, (Int16)entry.error, (Int16)entry.suberror, (byte)entry.type, (Int16)(byte)entry.file_number);
        }


        /// <summary>
        /// エラー情報(アプリ)を生成する
        /// </summary>
        private 
        byte[] Convert(ErrInfo info)
        {
            if(null == info) {
                return null;
            }

            // Application errors are always written as version 2, so their unit-combination byte
            // is never set. The file number is cut to its low byte as in the LM_COMM path.
            return Convert((byte)2, (byte)0, info.OccurrenceDate, (Int16)info.ErrorCode, (Int16)info.SubErrorCode, (byte)info.ErrorType, (Int16)(byte)info.Fileno);
        }


        /// <summary>
        /// 1レコード分のエラーログに変換する
        /// </summary>
        internal
        byte[] Convert(MoldErrorLogRecord record)
        {
            if (null == record) {
                return null;
            }

            // Mold records supply their own version and unit combination, so the unit byte is
            // written only when RecordVer is above 2.
            return Convert(record.RecordVer, record.UnitCombi, record.Timestamp, record.Code, record.SubCode, record.Type, record.FileNo);
        }


        /// <summary>
        /// 与えられた情報からエラー情報を生成する
        /// </summary>
        private static
        byte[] Convert(byte version, byte unitCombi, DateTime dt, Int16 code, Int16 subCode, byte type, Int16 fno)
        {
            // At 80 bytes the record fills a uint[20] row exactly; bytes not written below stay
            // zero.
            byte[] converted = new byte[80];

            byte[] cd = BitConverter.GetBytes(code);
            byte[] sub = BitConverter.GetBytes(subCode);
            byte[] fn = BitConverter.GetBytes(fno);

            // The pair's first value goes at offset 16 and its second at offset 20, with the
            // subsecond value at 24. BitConverter writes each of them in the host's byte order.
            var tsPair = DateTimeHelper.LocalTimeToSecondsPair(dt);
            byte[] secs = BitConverter.GetBytes(tsPair.Item1);

            byte[] unixTime = BitConverter.GetBytes(tsPair.Item2);
            uint subsec = DateTimeHelper.CalcSubsecFrom(dt);
            byte[] mSecs = BitConverter.GetBytes(subsec);

            converted[0] = version;
            converted[OFFSET_TYPE] = type;
            Buffer.BlockCopy(cd, 0, converted, OFFSET_CODE, cd.Length);
            Buffer.BlockCopy(sub, 0, converted, OFFSET_SUBCODE, sub.Length);
            
            // The unit-combination byte at offset 7 is written only for record versions above 2;
            // otherwise it stays zero.
            if(2 < version) {
                converted[OFFSET_UNIT_COMBI] = unitCombi;
            }

            Buffer.BlockCopy(fn, 0, converted, OFFSET_FILENUMBER, fn.Length);
            Buffer.BlockCopy(secs, 0, converted, OFFSET_SEC, secs.Length);
            Buffer.BlockCopy(unixTime, 0, converted, OFFSET_LUNIXTIME, unixTime.Length);
            Buffer.BlockCopy(mSecs, 0, converted, OFFSET_MSEC, mSecs.Length);

            return converted;
        }


        /// <summary>
        /// Byte offsets in the 80-byte record: type at 1, code at 2-3, subcode at 4-5, unit
        /// combination at 7, file number at 8-9, then the time fields from 16.
        /// </summary>
        private const int OFFSET_CODE = 2;
        private const int OFFSET_SUBCODE = 4;
        private const int OFFSET_UNIT_COMBI = 7;
        private const int OFFSET_TYPE = 1;
        private const int OFFSET_FILENUMBER = 8;
        private const int OFFSET_SEC = 16;
        private const int OFFSET_LUNIXTIME = 20;
        private const int OFFSET_MSEC = 24;
    }
}
