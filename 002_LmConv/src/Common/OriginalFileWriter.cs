/*
 * Writes the same layout the reader expects: the root entry at offset 0, the primary table at
 * PrimaryStartAddress, then the element data. Element data is written first, just past the space
 * reserved for the table, so each entry's ElementStartAddress is known. The writer then seeks back
 * and fills in the table. Derived classes supply the root, the entries and each entry's elements.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LmCore.Utility;
using System.Collections.Generic;

namespace LmConv.Common
{
    internal abstract class OriginalFileWriter
    {
        #region Methods

        #region Methods - Interfaces

        /// <summary>
        /// FileMode.Create truncates an existing file, but only after CanWrite has returned true; a
        /// false CanWrite leaves the file untouched.
        /// </summary>
        internal Boolean Write(String path, Encoding encoding)
        {
            ThrowIf.NullOrEmpty(path, nameof(path));
            ThrowIf.Null(encoding, nameof(encoding));

            if (!CanWrite()) { return false; }

            using (var fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                InternalWrite(fs, encoding);
                return true;
            }
        }

        internal Boolean Write(Stream output, Encoding encoding)
        {
            ThrowIf.Null(output, nameof(output));
            ThrowIf.Null(encoding, nameof(encoding));

            if (!CanWrite()) { return false; }

            InternalWrite(output, encoding);
            return true;
        }

        /// <summary>
        /// ファイル出力可能ならtrueを返す
        /// </summary>
        protected abstract Boolean CanWrite();

        protected abstract RootEntry CreateRootEntry();

        protected abstract IEnumerable<PrimEntry> CreatePrimEntries();

        protected abstract void WriteElements(BinaryWriter bw, UInt16 primType);

        private void InternalWrite(Stream output, Encoding encoding)
        {
            ThrowIf.Null(output, nameof(output));
            ThrowIf.Null(encoding, nameof(encoding));

            // leaveOpen is true, so the caller's stream stays open after writing.
            using (var bw = new BinaryWriter(output, encoding, true))
            {
                bw.Seek(0, SeekOrigin.Begin);

                var root = CreateRootEntry();
                WriteRootEntry(bw, root);

                var primStartLength = root.PrimaryStartAddress;
                var primCount = root.PrimaryCount;
                var primLength = (primCount * PrimEntry.ByteLength);
                // With PrimaryStartAddress 12 and 3 entries, the table takes 36 bytes, so element
                // data starts at 48.
                var primEnd = (primStartLength + primLength);

                bw.Seek(primEnd, SeekOrigin.Begin);
                // PrimaryCount must match the number of entries, since only that many 12-byte
                // slots are reserved before the element data.
                var prims = (CreatePrimEntries() ?? Enumerable.Empty<PrimEntry>());
                foreach (var entry in prims)
                {
                    // Records where this entry's elements begin, before WriteElements advances the
                    // writer.
                    entry.ElementStartAddress = (UInt32)bw.GetPosition();
                    WriteElements(bw, entry.PrimaryType);
                }

                // Back-fills the table now that every start address is set.
                bw.Seek(primStartLength, SeekOrigin.Begin);
                foreach (var entry in prims)
                {
                    WritePrimEntry(bw, entry);
                }
            }
        }

        private void WriteRootEntry(BinaryWriter bw, RootEntry entry)
        {
            ThrowIf.Null(bw, nameof(bw));
            ThrowIf.Null(entry, nameof(entry));

            bw.Write(RootEntry.Signature);
            bw.Write(entry.FileType);
            bw.Write(entry.FileVersion);
            bw.Write(entry.PrimaryStartAddress);
            bw.Write(entry.PrimaryCount);
        }

        private void WritePrimEntry(BinaryWriter bw, PrimEntry entry)
        {
            ThrowIf.Null(bw, nameof(bw));
            ThrowIf.Null(entry, nameof(entry));

            bw.Write(entry.PrimaryType);
            bw.Write(entry.FixedSize);
            bw.Write(entry.ElementStartAddress);
            bw.Write(entry.ElementCount);
        }

        /// <summary>
        /// ElementSize must include these 4 header bytes, because the reader steps to the next
        /// element by that size.
        /// </summary>
        protected void WriteElemEntry(BinaryWriter bw, ElemEntry entry)
        {
            ThrowIf.Null(bw, nameof(bw));
            ThrowIf.Null(entry, nameof(entry));

            bw.Write(entry.ElementType);
            bw.Write(entry.ElementSize);
        }

        #endregion

        #endregion
    }
}
