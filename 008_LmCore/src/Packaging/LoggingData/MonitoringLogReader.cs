/*
 * Rebuilds a MonitoringLog from its packaged binary form. ReadElements looks up the Sector primary
 * entry and lets the base ReadElementList call ReadSectors once per element. It wraps the
 * resulting (number, sector data) pairs in a new MonitoringLog. A missing Sector entry or an empty
 * element list yields null instead.
 */
using LmConv.Common;
using DataType = LmCore.Packaging.BackupContentFileType;
using LmCore.LoggingData;
using LmCore.Utility;
using System;
using System.IO;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    internal class MonitoringLogReader : OriginalFileReader<LmCore.LoggingData.MonitoringLog>
    {
        internal MonitoringLogReader() : base((ushort)DataType.MonitoringLog)
        {
        }

        protected override LmCore.LoggingData.MonitoringLog ReadElements(BinaryReader br, ushort fileVersion, PrimEntries primEntries)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));

            var pe = primEntries.Find((ushort)PrimaryType.Sector);
            if (pe == null)
            {
                return null;
            }

            var tuples = ReadElementList(br, pe, ReadSectors, fileVersion);
            if (0 >= tuples.Count())
            {
                return null;
            }

            return new LmCore.LoggingData.MonitoringLog(tuples.Select(i => i.ToValueTuple()));
        }

        private Tuple<int, uint[]> ReadSectors(BinaryReader br, ElemEntry elemEntry, ushort fileVersion)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(elemEntry, nameof(elemEntry));

            if ((ushort)PrimaryType.Sector != elemEntry.ElementType)
            {
                return null;
            }

            int no = br.ReadInt32();

            // The element size minus 8 is taken as the sector payload. MonitoringLogWriter
            // declares 8 + 4096, which gives 4096 bytes, and the Max clamp makes a size below 8
            // read nothing.
            int count = elemEntry.ElementSize - 8;
            int read = Math.Max(0, count);
            var bytes = br.ReadBytes(read);
            
            // The target always holds 1024 values (4096 bytes). A shorter payload leaves the tail
            // zero, and a longer one is cut at 4096 bytes.
            var data = new uint[1024];
            int src = Buffer.ByteLength(bytes);
            int dst = Buffer.ByteLength(data);
            Buffer.BlockCopy(bytes, 0, data, 0, Math.Min(src, dst));

            return Tuple.Create(no, data);
        }
    }
}
