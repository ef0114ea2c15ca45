/*
 * Reads and writes a system configuration stored as one element of type 0xB001 through the
 * OriginalFileReader and OriginalFileWriter base classes. The writer always records an element
 * size of 4 plus 8192 data bytes. The reader subtracts that 4 and loads the bytes into a
 * 2048-entry uint array, which is exactly 8192 bytes, so a written file reads back in full.
 */
#region

#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using LmConv.Common;
using LmCore.Utility;

#endregion

#endregion

namespace LmCore.Packaging
{
    internal class SystemConfig
    {
        internal SystemConfig(uint[] data)
        {
            Data = data;
        }

        internal uint[] Data { get; private set; }
    }

    internal class SystemConfigReader : OriginalFileReader<SystemConfig>
    {
        internal SystemConfigReader() : base(0xB001)
        {
        }

        protected override SystemConfig ReadElements(BinaryReader br, ushort fileVersion, PrimEntries primEntries)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));

            var primEntry = primEntries.Find(0xB001);

            if (primEntry == null)
            {
                // A file without a 0xB001 primary entry yields null rather than an exception.
                return null;
            }

            return ReadSoleElement(br, primEntry, ReadSystemConfig, fileVersion);
        }

        private SystemConfig ReadSystemConfig(BinaryReader br, ElemEntry elemEntry, ushort fileVersion)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(elemEntry, nameof(elemEntry));

            if (0xB001 != elemEntry.ElementType)
            {
                return null;
            }

            // The element size counts 4 bytes beyond the data, matching the 4 the writer adds; a
            // size below 4 gives a negative length, which is clamped to zero so nothing is read.
            var len = elemEntry.ElementSize - 4;
            var count = Math.Max(0, len);
            var bytes = br.ReadBytes(count);
            // Always 2048 values whatever the stored size: a size of 100 reads 96 bytes and fills
            // data[0] to data[23], leaving the rest zero, while bytes beyond 8192 are dropped.
            // BlockCopy copies raw bytes in machine order, and a byte count not divisible by 4
            // leaves the last value partly filled.
            var data = new uint[2048];
            var srcLen = System.Buffer.ByteLength(bytes);
            var dstLen = System.Buffer.ByteLength(data);

            System.Buffer.BlockCopy(bytes, 0, data, 0, Math.Min(srcLen, dstLen));

            return new SystemConfig(data);
        }
    }

    internal class SystemConfigWriter : OriginalFileWriter
    {
        private readonly SystemConfig _systemConfig;

        internal SystemConfigWriter(SystemConfig systemConfig)
        {
            _systemConfig = systemConfig;
        }

        protected override bool CanWrite()
        {
            // A null or empty array means there is nothing to write.
            return _systemConfig != null && _systemConfig.Data != null && (0 < _systemConfig.Data.Length);
        }

        protected override RootEntry CreateRootEntry()
        {
            return new RootEntry
            {
                FileType = 0xB001,
                FileVersion = 1,
                PrimaryStartAddress = 12,
                PrimaryCount = 1
            };
        }

        protected override System.Collections.Generic.IEnumerable<PrimEntry> CreatePrimEntries()
        {
            return new System.Collections.Generic.List<PrimEntry>
            {
                new PrimEntry
                {
                    PrimaryType = 0xB001,
                    FixedSize = 0,
                    ElementCount = 1
                }
            };
        }

        protected override void WriteElements(BinaryWriter bw, ushort primType)
        {
            // Only the 0xB001 primary type declared in CreatePrimEntries has an element; any other
            // type writes nothing.
            if (0xB001 == primType)
            {
                WriteSystemConfig(bw);
            }
        }

        [SuppressMessage("Style", "IDE0060:未使用のパラメーターを削除します", Justification = "<保留中>")]
        private void WriteSystemConfig(BinaryWriter bw)
        {
            ThrowIf.Null(bw, nameof(bw));

            var data = _systemConfig.Data;

            // NOTE - システム情報のバイト数は常に固定とする。
            var dataLength = 8192;
            // 4 + 8192 = 8196 fits in the ushort size field, and the reader's 2048-value array
            // holds exactly these 8192 bytes.
            var elemEntry = new ElemEntry
            {
                ElementType = 0xB001,
                ElementSize = (ushort)(4 + dataLength)
            };

            WriteElemEntry(bw, elemEntry);
            bw.Write(OriginalFileUtil.GetBytes(data, dataLength));
        }
    }
}
