/*
 * Reads a little-endian binary file made of a root entry, a table of primary entries, and chains
 * of size-prefixed elements. Read checks the signature and the file type given to the constructor,
 * then loads the primary table. It passes the table and the file version to the derived
 * ReadElements, which walks the elements it wants with ReadElementList or ReadSoleElement. A
 * mismatch or an empty table yields null rather than an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LmCore.Utility;
using System.Collections.Generic;

namespace LmConv.Common
{
    internal abstract class OriginalFileReader<TResult>
        where TResult : class
    {
        #region Ctor

        /// <summary>
        /// Read rejects any file whose file type field differs from this value.
        /// </summary>
        protected OriginalFileReader(UInt16 fileType)
        {
            _fileType = fileType;
        }

        #endregion

        #region Methods

        #region Methods - Interfaces

        internal TResult Read(String path, Encoding encoding)
        {
            ThrowIf.Null(encoding, nameof(encoding));

            #region Main

            // A missing file or an empty path gives null; only a null encoding throws.
            if (String.IsNullOrEmpty(path) ||
                (File.Exists(path) == false))
            {
                return default(TResult);
            }

            using (var fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Read(fs, encoding);
            }

            #endregion
        }

        internal TResult Read(Stream input, Encoding encoding)
        {
            ThrowIf.Null(input, nameof(input));
            ThrowIf.Null(encoding, nameof(encoding));

            #region Main

            TResult result = default;

            // Disposing this BinaryReader also closes input, so a caller's stream cannot be used
            // afterwards.
            using (var br = new BinaryReader(input, encoding))
            {
                br.Seek(0, SeekOrigin.Begin);

                var root = ReadRootEntry(br);
                // Null means the signature or the file type did not match.
                if (root == null) { return result; }

                var primaryStart = root.PrimaryStartAddress;
                var primaryCount = root.PrimaryCount;
                var primEntries = ReadPrimEntries(br, primaryStart, primaryCount);
                // A table with no entries is treated like an unreadable file.
                if ((primEntries == null) ||
                    (0 >= primEntries.Count()))
                {
                    return result;
                }

                var fileVersion = root.FileVersion;
                return ReadElements(br, fileVersion, primEntries);
            }

            #endregion
        }

        /// <summary>
        /// Receives a table with at least one entry; its result becomes Read's result.
        /// </summary>
        protected abstract TResult ReadElements(BinaryReader br, UInt16 fileVersion, PrimEntries primEntries);

        #endregion

        #region Methods - Private

        /// <summary>
        /// Reads the 12-byte root: a UInt32 signature, then the 16-bit file type, version, table
        /// address and entry count. Returns null at the first mismatch.
        /// </summary>
        private RootEntry ReadRootEntry(BinaryReader br)
        {
            ThrowIf.Null(br, nameof(br));

            #region Main

            RootEntry result = default;

            var signature = br.ReadUInt32();
            if (RootEntry.Signature != signature) { return result; }

            var fileType = br.ReadUInt16();
            if (_fileType != fileType) { return result; }

            // The version is not checked here; element readers branch on it.
            var fileVersion = br.ReadUInt16();

            var primStartAddress = br.ReadUInt16();
            var primCount = br.ReadUInt16();
            result = new RootEntry()
            {
                FileType = fileType,
                FileVersion = fileVersion,
                PrimaryStartAddress = primStartAddress,
                PrimaryCount = primCount,
            };

            return result;

            #endregion
        }

        /// <summary>
        /// Reads primCount consecutive 12-byte entries: a 16-bit type and fixed size, then a 32-bit
        /// element address and count.
        /// </summary>
        private PrimEntries ReadPrimEntries(BinaryReader br, UInt16 primStartAddress, UInt16 primCount)
        {
            ThrowIf.Null(br, nameof(br));

            #region Main

            br.Seek(primStartAddress, SeekOrigin.Begin);

            var list = new List<PrimEntry>();
            for (var i = 0; i < primCount; i++)
            {
                UInt16 primType = br.ReadUInt16();
                UInt16 fixedSize = br.ReadUInt16();
                UInt32 startAddr = br.ReadUInt32();
                UInt32 count = br.ReadUInt32();
                var entry = new PrimEntry()
                {
                    PrimaryType = primType,
                    FixedSize = fixedSize,
                    ElementStartAddress = startAddr,
                    ElementCount = count,
                };
                list.Add(entry);
            }
            return new PrimEntries(list);

            #endregion
        }

        /// <summary>
        /// Follows the chain of elements from ElementStartAddress for at most ElementCount steps
        /// and keeps every non-null result of readElement in order. A null primInfo or a null
        /// delegate gives an empty result.
        /// </summary>
        protected IEnumerable<TItem> ReadElementList<TItem>(BinaryReader br, PrimEntry primInfo, ReadElementItemDelegate<TItem> readElement, UInt16 fileVersion)
            where TItem : class
        {
            ThrowIf.Null(br, nameof(br));

            #region Main

            if (primInfo == null) { return Enumerable.Empty<TItem>(); } // 見つからない場合

            var primStartAddr = primInfo.ElementStartAddress;
            var primCount = primInfo.ElementCount;
            var primLength = br.GetLength();
            var result = new List<TItem>();
            var currentElemAddress = primStartAddr; // 先頭の要素開始位置
            for (var i = 0; i < primCount; i++) // プリムエントリの要素数分ループする
            {
                // With a length of 108, an element at 104 still has room for its header, but one
                // at 105 ends the walk.
                if ((currentElemAddress + ElemEntry.ByteLength) > primLength) // 要素エントリは4バイトあるのでそれを含めてダメなものは弾く
                {
                    break;
                }

                br.Seek(currentElemAddress, SeekOrigin.Begin); // 要素開始位置にシーク
                UInt16 elemType = br.ReadUInt16();
                UInt16 elemSize = br.ReadUInt16();
                var elemEntry = new ElemEntry()
                {
                    ElementType = elemType,
                    ElementSize = elemSize,
                };

                // 図形要素
                TItem item = readElement?.Invoke(br, elemEntry, fileVersion);
                // The delegate may read any amount, since the next address comes from the header's
                // size and the reader is re-seeked each step.
                if (item != null)
                {
                    result.Add(item);
                }

                // ElementSize counts the header too: an element at 100 of size 20 puts the next
                // one at 120.
                currentElemAddress += elemSize; // 次の要素開始位置
            }

            return result;

            #endregion
        }

        /// <summary>
        /// Does the same walk as ReadElementList, but returns the first non-null item and stops
        /// there. Returns null when no item is found or primInfo is null.
        /// </summary>
        protected TItem ReadSoleElement<TItem>(BinaryReader br, PrimEntry primInfo, ReadElementItemDelegate<TItem> readElement, UInt16 fileVersion)
            where TItem : class
        {
            ThrowIf.Null(br, nameof(br));

            #region Main

            if (primInfo == null) { return default; } // 見つからない場合

            var primStartAddr = primInfo.ElementStartAddress;
            var primCount = primInfo.ElementCount;
            var primLength = br.GetLength();
            var result = default(TItem);
            var currentElemAddress = primStartAddr; // 先頭の要素開始位置
            for (var i = 0; i < primCount; i++) // プリムエントリの要素数分ループする
            {
                if ((currentElemAddress + ElemEntry.ByteLength) > primLength) // 要素エントリは4バイトあるのでそれを含めてダメなものは弾く
                {
                    break;
                }

                br.Seek(currentElemAddress, SeekOrigin.Begin); // 要素開始位置にシーク
                UInt16 elemType = br.ReadUInt16();
                UInt16 elemSize = br.ReadUInt16();
                var item = new ElemEntry()
                {
                    ElementType = elemType,
                    ElementSize = elemSize,
                };
                result = readElement?.Invoke(br, item, fileVersion);
                if (result != null)
                {
                    break;
                }
                currentElemAddress += elemSize; // 次の要素開始位置
            }

            return result;

            #endregion
        }

        #endregion

        #endregion

        #region Delegates

        /// <summary>
        /// Called with the reader just past the 4-byte element header; returning null skips the
        /// element.
        /// </summary>
        protected delegate TItem ReadElementItemDelegate<TItem>(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
            where TItem : class;

        #endregion

        #region Private Fields

        private readonly UInt16 _fileType;

        #endregion
    }
}
