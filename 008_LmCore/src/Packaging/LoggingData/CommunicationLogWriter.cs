/*
 * Writes a communication log in the format CommunicationLogReader reads: a root entry, one primary
 * entry of type 0xB001 whose count is the page count, then one element per page. Each element is
 * an element entry followed by the page index and 80 bytes of page data.
 */
using System.Collections.Generic;
using System.IO;
using LmConv.Common;
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// 端末通讯記録アーカイブファイル書込クラス(110)
    /// </summary>
    internal class CommunicationLogWriter : OriginalFileWriter
    {
        private readonly CommunicationLog _log;

        internal CommunicationLogWriter(CommunicationLog log)
        {
            _log = log;
        }

        protected override bool CanWrite()
        {
            // A null log or one with zero pages makes Write return false, so no file is written.
            return (_log != null) && (0u < _log.GetCount());
        }

        protected override RootEntry CreateRootEntry()
        {
            // These header values pair with the reader's file type 0xB004. The one primary entry
            // is counted here.
            return new RootEntry {
                FileType = 0xB004,
                FileVersion = 1,
                PrimaryStartAddress = 12,
                PrimaryCount = 1
            };
        }

        protected override IEnumerable<PrimEntry> CreatePrimEntries()
        {
            // CanWrite has already passed at this point, so the count is above zero.
            uint count = _log.GetCount();
            if (0u < count) {
                return new List<PrimEntry> {
                    new PrimEntry {
                        PrimaryType = 0xB001,
                        FixedSize = 0,
                        ElementCount = count
                    }
                };
            }
            return null;
        }

        protected override void WriteElements(BinaryWriter bw, ushort primType)
        {
            if (0xB001 == primType) {
                WritePages(bw);
                return;
            }
        }

        private void WritePages(BinaryWriter bw)
        {
            ThrowIf.Null(bw, nameof(bw));
            const int dataSize = 4 * 20;
            // A null Pages map is treated as empty, so no elements are written.
            foreach (KeyValuePair<int,uint[]> pair in _log.Pages ?? new Dictionary<int, uint[]>()) {
                int index = pair.Key;
                uint[] page = pair.Value;
                var elemEntry = new ElemEntry {
                    ElementType = 0xB001,
                    ElementSize = (ushort)(8 + dataSize)
                };
                WriteElemEntry(bw, elemEntry);
                bw.Write(index);
                bw.Write(OriginalFileUtil.GetBytes(page, dataSize));
            }
        }
    }
}
