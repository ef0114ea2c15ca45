/*
 * Decodes unit combination log blobs into records of the board types, versions, models, serial
 * strings and lot strings of the main, head and LUnit parts. Each blob must have at least 75
 * uints; it is passed to OriginalFileUtil.GetBytes with a length of 300, and the bytes are decoded
 * by the byte overload. A null or short blob or a failed decode makes the whole result null, as
 * does an empty log. Three static helpers decode the strings and versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmConv.Common;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    internal class UnitCombinationLogInterpreter
    {
        #region constants

        /// <summary>
        ///     ブロブデータ長
        /// </summary>
        internal const int DataLength = 75;

        /// <summary>
        ///     ブロブバイト長
        /// </summary>
        internal const int ByteLength = 300;

        #endregion

        internal IEnumerable<MoldUnitCombinationLogRecord>? Interpret(UnitCombinationLog? log)
        {
            var blobs = log?.Blobs;
            if (blobs == null) return null;

            var result = new List<MoldUnitCombinationLogRecord>();
            foreach (var item in blobs)
            {
                if (item == null || DataLength > item.Length) return null;

                var record = Interpret(OriginalFileUtil.GetBytes(item, ByteLength));
                if (record == null) return null;

                result.Add(record);
            }

            return 0 < result.Count ? result : null;
        }

        internal MoldUnitCombinationLogRecord? Interpret(byte[]? blob)
        {
            if (blob == null || ByteLength > blob.Length) return null;

            // Offset 1 and offsets 12 to 23 hold single-byte fields; bytes 0, 2 to 11, and 18 to
            // 19 are not read.
            var record = new MoldUnitCombinationLogRecord
            {
                UnitCombi = blob.ElementAt(1),

                MainBoardType = blob.ElementAt(12),
                MainBoardVer = blob.ElementAt(13),
                HeadBoardType = blob.ElementAt(14),
                HeadBoardVer = blob.ElementAt(15),
                LUnitBoardType = blob.ElementAt(16),
                LUnitBoardVer = blob.ElementAt(17),

                PowerType = blob.ElementAt(20),

                MainModel = blob.ElementAt(21),
                HeadModel = blob.ElementAt(22),
                LUnitModel = blob.ElementAt(23)
            };

            // Each part has a serial length byte and a lot length byte, then two unread bytes, a
            // 16-byte serial field and an 8-byte lot field. The head and LUnit blocks repeat the
            // main layout 52 and 104 bytes further on.
            var mainSerialLength = blob.ElementAt(48);
            var mainLotLength = blob.ElementAt(49);
            record.MainSerial = GetString(blob, 52, mainSerialLength, 16, EncodingBox.ASCII);
            record.MainLot = GetString(blob, 68, mainLotLength, 8, EncodingBox.ASCII);

            var headSerialLength = blob.ElementAt(100);
            var headLotLength = blob.ElementAt(101);
            record.HeadSerial = GetString(blob, 104, headSerialLength, 16, EncodingBox.ASCII);
            record.HeadLot = GetString(blob, 120, headLotLength, 8, EncodingBox.ASCII);

            var lUnitSerialLength = blob.ElementAt(152);
            var lUnitLotLength = blob.ElementAt(153);
            record.LUnitSerial = GetString(blob, 156, lUnitSerialLength, 16, EncodingBox.ASCII);
            record.LUnitLot = GetString(blob, 172, lUnitLotLength, 8, EncodingBox.ASCII);

            // Main and Term versions are built from the whole uint by
            // SystemConfigVersionInfo.Create, while head and LUnit versions use only its top three
            // bytes. A version that fails validation becomes an empty string.
            record.MainVersion = GetVersion(BitConverter.ToUInt32(blob, 24));
            record.TermVersion = GetVersion(BitConverter.ToUInt32(blob, 28));
            record.HeadVersion = GetVersionFromTetramericBytes(BitConverter.ToUInt32(blob, 32));
            record.LUnitVersion = GetVersionFromTetramericBytes(BitConverter.ToUInt32(blob, 36));

            // These four fields are not read from the blob and are set to empty strings.
            record.AnybusInfo = string.Empty;
            record.ConsoleInfo = string.Empty;
            record.ConsoleMainVer = string.Empty;
            record.ConsoleTermVer = string.Empty;

            return record;
        }

        /// <summary>
        /// Reads at most maxLength bytes even when the stored length is larger: a length byte of 20
        /// for the 16-byte serial field reads 16 bytes, and a length of 0 gives an empty string.
        /// Trailing NUL characters are trimmed.
        /// </summary>
        private static string GetString(byte[] src, int startIndex, int dataLength, int maxLength, Encoding encoding)
        {
            var length = Math.Min(dataLength, maxLength);
            var result = encoding.GetString(src, startIndex, length);
            return result?.TrimEnd('\0') ?? string.Empty;
        }

        private static string GetVersion(uint data)
        {
            var version = SystemConfigVersionInfo.Create(data);
            if (!version.Validate()) return string.Empty;

            return version.ToString();
        }

        /// <summary>
        /// Takes the three high bytes as major, middle and minor and ignores the lowest byte, so
        /// 0x01020300 gives 1, 2 and 3.
        /// </summary>
        private static string GetVersionFromTetramericBytes(uint data)
        {
            var major = (data & 0xFF000000) >> 24;
            var middle = (data & 0x00FF0000) >> 16;
            var minor = (data & 0x0000FF00) >> 8;

            var version = SystemConfigVersionInfo.Create(major, middle, minor);
            if (!version.Validate()) return string.Empty;

            return version.ToString();
        }
    }
}
