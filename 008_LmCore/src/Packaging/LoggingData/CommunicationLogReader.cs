/*
 * Parses the communication log file, whose file type matches the one CommunicationLogWriter
 * writes. The base reader hands ReadElements the primary entries, and ReadElements reads every
 * element of the 0xB001 entry through ReadPage. Each element gives a page index and a 20-value
 * page. The pages are gathered into a SortedList keyed by index, and the first page wins on a
 * repeated index. The result is null when there is no such entry or no page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LmConv.Common;
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// 端末通讯記録アーカイブファイル読込クラス(110)
    /// </summary>
    internal class CommunicationLogReader : OriginalFileReader<CommunicationLog>
    {
        /// <summary>
        /// The file type given to the base reader equals the FileType the writer puts in its root
        /// entry.
        /// </summary>
        internal CommunicationLogReader() : base(
            0xB004
        )
        {
        }

        protected override CommunicationLog ReadElements(
            BinaryReader br,
            ushort fileVersion,
            PrimEntries primEntries
        )
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));
            // Without the primary entry the writer creates, the file yields null rather than an
            // empty log.
            PrimEntry primEntry = primEntries.Find(0xB001);
            if (primEntry == null) {
                return null;
            }
            IEnumerable<Tuple<int, uint[]>> pages = ReadElementList<Tuple<int,uint[]>>(
                br,
                primEntry,
                ReadPage,
                fileVersion
            );
            var pageMap = new SortedList<int, uint[]>();
            foreach (Tuple<int, uint[]> page in pages) {
                // On a repeated index, the first page read is kept and later ones are skipped.
                if (pageMap.ContainsKey(page.Item1)) {
                    continue; /* 同一インデックスがあった時は違反 */
                }
                pageMap.Add(page.Item1, page.Item2);
            }
            CommunicationLog ret = null;
            if (0 < pageMap.Count) {
                ret = new CommunicationLog(pageMap);
            }
            return ret;
        }

        private Tuple<int,uint[]> ReadPage(BinaryReader br, ElemEntry elemEntry, ushort fileVersion)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(elemEntry, nameof(elemEntry));
            if (0xB001 != elemEntry.ElementType) {
                return null;
            }
            int index = br.ReadInt32();
            // The writer sets ElementSize to 8 plus the 80 bytes of page data. Subtracting 8 gives
            // the data length, for example 88 - 8 = 80, clamped to 0 for a size under 8.
            int reqByteSize = elemEntry.ElementSize - 8;
            int readByteSize = Math.Max(0, reqByteSize);
            byte[] bytes = br.ReadBytes(readByteSize);
            var page = new uint[20];
            int srcLength = System.Buffer.ByteLength(bytes);
            int dstLength = System.Buffer.ByteLength(page);
            // At most 80 bytes are copied into the 20-value page. A shorter payload leaves the
            // rest zero, and a longer one is cut off after being consumed from the stream.
            System.Buffer.BlockCopy(
                bytes,
                0,
                page,
                0,
                Math.Min(srcLength, dstLength)
            );
            return Tuple.Create(index, page);
        }
    }
}
