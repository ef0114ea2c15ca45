/*
 * Serializes a NoticeLog into the binary form that NoticeLogReader reads. CanWrite requires a
 * non-null log with at least one entry. The root entry names the NoticeLog file type, version 1
 * and one primary entry, and CreatePrimEntries returns that single Blob entry carrying the log's
 * count. WriteElements routes the Blob type to WriteBlobs, which writes an element header and a
 * fixed 16-byte block for every blob; any other primary type writes nothing.
 */
using LmConv.Common;
using DataType = LmCore.Packaging.BackupContentFileType;
using LmCore.Utility;
using System.Collections.Generic;
using System.IO;

namespace LmCore.Packaging.LoggingData
{
    internal class NoticeLogWriter : OriginalFileWriter
    {
        private readonly LmCore.LoggingData.NoticeLog _log;

        internal NoticeLogWriter(LmCore.LoggingData.NoticeLog log)
        {
            _log = log;
        }

        protected override bool CanWrite()
        {
            return null != _log && 0 < _log.GetCount();
        }

        protected override RootEntry CreateRootEntry()
        {
            return new RootEntry
            {
                FileType = (ushort)DataType.NoticeLog,
                FileVersion = 1,
                PrimaryStartAddress = 12,
                PrimaryCount = 1,
            };
        }

        protected override IEnumerable<PrimEntry> CreatePrimEntries()
        {
            // Zero entries produce null instead of an empty list.
            var count = _log.GetCount();
            if (0 < count)
            {
                return new List<PrimEntry>
                {
                    new PrimEntry
                    {
                        PrimaryType = (ushort)PrimaryType.Blob,
                        FixedSize = 0,
                        ElementCount = count,
                    },
                };
            }
            return null;
        }

        protected override void WriteElements(BinaryWriter bw, ushort primType)
        {
            if ((ushort)PrimaryType.Blob == primType)
            {
                WriteBlobs(bw);
                return;
            }
        }

        private void WriteBlobs(BinaryWriter bw)
        {
            ThrowIf.Null(bw, nameof(bw));

            var blobs = _log.Blobs;
            if (null == blobs)
            {
                return;
            }

            // 16 bytes hold the four uint values that NoticeLogReader copies into, and each
            // element declares 4 + 16 = 20 bytes.
            int max = 16;

            foreach (var data in blobs)
            {
                ElemEntry element = new ElemEntry
                {
                    ElementType = (ushort)PrimaryType.Blob,
                    ElementSize = (ushort)(4 + max),
                };
                WriteElemEntry(bw, element);

                bw.Write(OriginalFileUtil.GetBytes(data, max));
            }
        }
    }
}
