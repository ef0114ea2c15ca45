/*
 * Turns a headerless laser error log file into a LaserErrorLog. The file is read through
 * BlobReader in 48-byte records, and each record becomes a 12-value array in file order.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// レーザエラー記録アーカイブファイル読込クラス(145)
    /// </summary>
    internal class LaserErrorLogReader : BlobReader<LaserErrorLog>
    {
        internal LaserErrorLogReader()
        {
        }

        /// <summary>
        /// This size must match the 48 bytes per record that LaserErrorLogWriter writes.
        /// </summary>
        protected override int GetByteLength()
        {
            /* 12 * 4 byte */
            return 4 * 12;
        }

        protected override LaserErrorLog Create(IEnumerable<byte[]> blobs)
        {
            if (blobs == null) {
                return null;
            }
            var list = new List<uint[]>();
            foreach (byte[] bytes in blobs) {
                var blob = new uint[12];
                int srcLength = System.Buffer.ByteLength(bytes);
                int dstLength = System.Buffer.ByteLength(blob);
                // BlockCopy fills each 12-value array from the raw bytes in the machine's byte
                // order.
                System.Buffer.BlockCopy(
                    bytes,
                    0,
                    blob,
                    0,
                    System.Math.Min(srcLength, dstLength)
                );
                list.Add(blob);
            }
            return new LaserErrorLog(list);
        }
    }
}
