/*
 * Parses a laser output log file, either measurement or correction, depending on the file, primary
 * and element types given at construction. ReadElements finds the primary entry for the configured
 * type and reads each element as an index plus a 64-byte payload. CreateSortedLog gathers those
 * payloads by index into a sorted log, keeping the first of any repeated index. The result is null
 * when the entry is missing or no payload survives.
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
    /// レーザ出力記録アーカイブファイル読込クラス(120/130)
    /// </summary>
    internal class LaserPowerCheckLogReader : OriginalFileReader<LaserPowerCheckLog>
    {
        private readonly ushort _primType;
        /// <summary>
        /// The primary and element types are fixed per instance, so one class serves both log
        /// variants.
        /// </summary>
        private readonly ushort _elemType;

        internal LaserPowerCheckLogReader(
            ushort fileType,
            ushort primType,
            ushort elemType
        ) : base(fileType)
        {
            _primType = primType;
            _elemType = elemType;
        }

        protected override LaserPowerCheckLog ReadElements(
            BinaryReader br,
            ushort fileVersion,
            PrimEntries primEntries
        )
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));
            var primEntry = primEntries.Find(_primType);
            if (primEntry == null) {
                return null;
            }
            var pages = ReadElementList(br, primEntry, ReadElement, fileVersion);
            return CreateSortedLog(pages);
        }

        private Tuple<int,byte[]> ReadElement(BinaryReader br, ElemEntry elemEntry, ushort fileVersion)
        {
            int reqSize; /* 8 + 64(cast(power_message_certification_param as bytes)) */
            int index;
            byte[] bytes;
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(elemEntry, nameof(elemEntry));
            if (_elemType != elemEntry.ElementType) {
                // Elements of any other type give null instead of a page.
                return null;
            }
            index = br.ReadInt32();
            reqSize = elemEntry.ElementSize - 8;
            bytes = br.ReadBytes(Math.Max(0, reqSize));
            // Only a payload of exactly 64 bytes is kept. For example, an ElementSize of 72 gives
            // 64 bytes and a page, while 70 gives 62 bytes and null.
            return (64 == (bytes?.Length ?? 0)) ? Tuple.Create(index, bytes) : null;
        }

        private static LaserPowerCheckLog CreateSortedLog(IEnumerable<Tuple<int,byte[]>> pages)
        {
            if (pages == null) {
                return null;
            }
            var pageMap = new SortedList<int,byte[]>();
            foreach (var page in pages) {
                int index = page.Item1;
                byte[] data = page.Item2;
                // A repeated index keeps the first payload, and a null payload is skipped.
                if (pageMap.ContainsKey(index) || (data == null)) {
                    continue;
                }
                pageMap.Add(index, data);
            }
            // An empty map gives null rather than an empty log.
            return (0 < pageMap.Count) ? new LaserPowerCheckLog(pageMap) : null;
        }
    }
}
