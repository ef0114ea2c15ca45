/*
 * Turns a headerless error log file into an ErrorLog. The file is read through BlobReader in
 * 80-byte records, and each record becomes a 20-value array in file order.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// 処理錯誤記録アーカイブファイル読込クラス(141)
    /// </summary>
    internal class ErrorLogReader : BlobReader<ErrorLog>
    {
        internal ErrorLogReader()
        {
        }

        /// <summary>
        /// This size must match the 80 bytes per record that ErrorLogWriter writes.
        /// </summary>
        protected override int GetByteLength()
        {
            /* 20 * 4 byte */
            return 4 * 20;
        }

        protected override ErrorLog Create(IEnumerable<byte[]> blobs)
        {
            if (blobs == null) {
                return null;
            }
            var list = new List<uint[]>();
            foreach (byte[] bytes in blobs) {
                var blob = new uint[20];
                int srcLength = System.Buffer.ByteLength(bytes);
                int dstLength = System.Buffer.ByteLength(blob);
                // BlockCopy copies raw bytes, so each value is read in the machine's byte order,
                // and every record fills all 20 values.
                System.Buffer.BlockCopy(
                    bytes,
                    0,
                    blob,
                    0,
                    System.Math.Min(srcLength, dstLength)
                );
                list.Add(blob);
            }
            return new ErrorLog(list);
        }
    }
}
