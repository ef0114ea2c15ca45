/*
 * Serializes a MonitoringLog into the packaged binary form that MonitoringLogReader reads back.
 * CanWrite admits only a non-null log with at least one entry. The root entry names the
 * MonitoringLog file type, version 1 and one primary entry, and CreatePrimEntries supplies that
 * single Sector entry with the log's count. WriteElements routes the Sector type to WriteSectors,
 * which emits an element header, the sector number and a fixed-length data block for each sector.
 */
using LmConv.Common;
using DataType = LmCore.Packaging.BackupContentFileType;
using LmCore.Utility;
using System.Collections.Generic;
using System.IO;

namespace LmCore.Packaging.LoggingData
{
    internal class MonitoringLogWriter : OriginalFileWriter
    {
        private readonly LmCore.LoggingData.MonitoringLog _log;

        internal MonitoringLogWriter(LmCore.LoggingData.MonitoringLog log)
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
                FileType = (ushort)DataType.MonitoringLog,
                FileVersion = 1,
                PrimaryStartAddress = 12,
                PrimaryCount = 1,
            };
        }

        protected override IEnumerable<PrimEntry> CreatePrimEntries()
        {
            // A zero count gives null rather than an empty list.
            var count = _log.GetCount();
            if (0 < count)
            {
                return new List<PrimEntry>
                {
                    new PrimEntry
                    {
                        PrimaryType = (ushort)PrimaryType.Sector,
                        FixedSize = 0,
                        ElementCount = count,
                    },
                };
            }
            return null;
        }

        protected override void WriteElements(BinaryWriter bw, ushort primType)
        {
            if ((ushort)PrimaryType.Sector == primType)
            {
                WriteSectors(bw);
                return;
            }
        }

        private void WriteSectors(BinaryWriter bw)
        {
            ThrowIf.Null(bw, nameof(bw));

            var sectors = _log.Sectors;
            if (null == sectors)
            {
                return;
            }

            // 4096 bytes equal the 1024 uint values that MonitoringLogReader copies into. The
            // declared size, 8 + 4096 = 4104, fits the ushort field.
            int max = 4096;

            foreach (var (no, data) in sectors)
            {
                ElemEntry element = new ElemEntry
                {
                    ElementType = (ushort)PrimaryType.Sector,
                    ElementSize = (ushort)(8 + max),
                };
                WriteElemEntry(bw, element);

                bw.Write(no);
                bw.Write(OriginalFileUtil.GetBytes(data, max));
            }
        }
    }
}
