/*
 * Rebuilds a NoticeLog from its packaged binary form. ReadElements finds the Blob primary entry
 * and lets the base ReadElementList call ReadBlobs per element. It returns null when the entry is
 * missing or yields no elements.
 */
using LmConv.Common;
using DataType = LmCore.Packaging.BackupContentFileType;
using LmCore.LoggingData;
using LmCore.Utility;
using System.IO;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    internal class NoticeLogReader : OriginalFileReader<LmCore.LoggingData.NoticeLog>
    {
        internal NoticeLogReader() : base((ushort)DataType.NoticeLog)
        {
        }

        protected override LmCore.LoggingData.NoticeLog ReadElements(BinaryReader br, ushort fileVersion, PrimEntries primEntries)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));

            var pe = primEntries.Find((ushort)PrimaryType.Blob);
            if (pe == null)
            {
                return null;
            }

            var data = ReadElementList(br, pe, ReadBlobs, fileVersion);
            if (0 >= data.Count())
            {
                return null;
            }

            return new LmCore.LoggingData.NoticeLog(data);
        }

        private uint[] ReadBlobs(BinaryReader br, ElemEntry elemEntry, ushort fileVersion)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(elemEntry, nameof(elemEntry));

            if ((ushort)PrimaryType.Blob != elemEntry.ElementType)
            {
                return null;
            }

            // The element size minus 4 is the payload. NoticeLogWriter declares 4 + 16, which
            // gives 16 bytes, and the Max clamp makes a size below 4 read nothing.
            int count = elemEntry.ElementSize - 4;
            int read = System.Math.Max(0, count);
            var bytes = br.ReadBytes(read);
            
            // Each blob becomes exactly four uint values (16 bytes). Shorter payloads leave
            // trailing zeros, and longer ones are cut.
            var data = new uint[4];
            int src = System.Buffer.ByteLength(bytes);
            int dst = System.Buffer.ByteLength(data);
            System.Buffer.BlockCopy(bytes, 0, data, 0, System.Math.Min(src, dst));

            return data;
        }
    }
}
