/*
 * Serializes an LmRootFile into the root file layout through the OriginalFileWriter overrides. A
 * Write overload stores the model in _rootFile and hands a path or stream to the base writer with
 * UTF-16 text. The overrides describe the root entry, announce four primary entries with their
 * element counts, and emit each primary's elements. File list and settings entries share one
 * record layout, fonts carry a key and a name, and the last primary holds a single timestamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LmConv.Common;
using LmConv.Utility;
using LmCore.Session;
using LmCore.Utility;

namespace LmConv.RootFile
{
    /// <summary>
    /// ファイル一覧・共通設定ファイル・フォントスロットをルートファイルに書き込みます。
    /// <see cref="RootFileReader"/> が読む形です。
    /// </summary>
    internal class RootFileWriter : OriginalFileWriter
    {
        /// <summary>
        /// Model being written. Each Write overload replaces it and every override below reads it,
        /// so it must be set before the base Write runs.
        /// </summary>
        private LmRootFile _rootFile;

        /// <summary>
        /// Both overloads store the model before calling the base Write, since CanWrite and the
        /// element hooks read _rootFile; a null model makes CanWrite return false.
        /// </summary>
        internal void Write(LmRootFile rootFile, String path)
        {
            _rootFile = rootFile;
            this.Write(path, Encoding.Unicode);
        }

        internal void Write(LmRootFile rootFile, Stream output)
        {
            _rootFile = rootFile;
            this.Write(output, Encoding.Unicode);
        }

        protected override Boolean CanWrite()
        {
            return null != _rootFile;
        }

        /// <summary>
        /// PrimaryStartAddress places the primary entries directly after the root entry, and
        /// PrimaryCount has to equal the number of entries CreatePrimEntries returns.
        /// </summary>
        protected override RootEntry CreateRootEntry()
        {
            return new RootEntry()
            {
                FileType = RootFileSpec.FileType,
                FileVersion = RootFileSpec.FileVersion,
                PrimaryStartAddress = RootEntry.ByteLength,
                PrimaryCount = 4,
            };
        }

        protected override IEnumerable<PrimEntry> CreatePrimEntries()
        {
            // The counts announced here must match what WriteElements emits for the same type:
            // Settings gives 1 or 0 by the same null check, a null Fonts gives 0, and the
            // font-change primary always holds one fixed 12-byte element.
            return new List<PrimEntry>()
            {
                new PrimEntry() { PrimaryType = RootFileSpec.PrimType_FileInfoList, ElementCount = (UInt32)_rootFile.Files.Count },
                new PrimEntry() { PrimaryType = RootFileSpec.PrimType_Settings, ElementCount = (UInt32)((null != _rootFile.Settings) ? 1 : 0) },
                new PrimEntry() { PrimaryType = RootFileSpec.PrimType_FontList, ElementCount = (UInt32)(_rootFile.Fonts?.Count ?? 0) },
                new PrimEntry() { PrimaryType = RootFileSpec.PrimType_FontChanged, FixedSize = 12, ElementCount = 1 },
            };
        }

        protected override void WriteElements(BinaryWriter bw, UInt16 primType)
        {
            ThrowIf.Null(bw, nameof(bw));

            // Each case writes exactly the ElementCount elements of the matching PrimEntry; an
            // unknown primary type writes nothing.
            switch (primType)
            {
                case RootFileSpec.PrimType_FileInfoList:
                    foreach (var info in _rootFile.Files)
                    {
                        WriteFileInfo(bw, info);
                    }
                    break;

                case RootFileSpec.PrimType_Settings:
                    // The settings element uses the same record layout as a file list entry.
                    if (null != _rootFile.Settings)
                    {
                        WriteFileInfo(bw, _rootFile.Settings);
                    }
                    break;

                case RootFileSpec.PrimType_FontList:
                    // A null Fonts enumerates as empty, in step with its zero count.
                    foreach (var font in _rootFile.Fonts ?? Enumerable.Empty<KeyValuePair<Int32, String>>())
                    {
                        // ElementSize is 12 for the entry and fixed fields plus the name block. A
                        // 3-character name gives (3+1)*2 = 8 bytes, already a multiple of 4, so
                        // the element is 20 bytes.
                        WriteElemEntry(bw, new ElemEntry()
                        {
                            ElementType = RootFileSpec.ElemType_Font,
                            ElementSize = (UInt16)(12 + OriginalFileStringWriter.GetUnicodeBlockLength(font.Value)),
                        });
                        bw.Write(font.Key);
                        // Length in characters, not bytes. A null name counts as 0 and still gets
                        // a 4-byte block holding the terminator.
                        bw.Write((UInt16)(font.Value ?? String.Empty).Length);
                        // A zero UInt16 completes the 8 bytes of fixed fields (Int32 key plus two
                        // UInt16s) written after the entry.
                        bw.Write((UInt16)0);
                        OriginalFileStringWriter.WriteUnicodeBlock(bw, font.Value);
                    }
                    break;

                case RootFileSpec.PrimType_FontChanged:
                    WriteElemEntry(bw, new ElemEntry() { ElementType = RootFileSpec.ElemType_FontChanged, ElementSize = 12 });
                    // ToBinary packs the DateTime and its Kind into one 64-bit value, the 8 bytes
                    // this 12-byte element carries after its entry.
                    bw.Write(_rootFile.DateFontChanged.ToBinary());
                    break;
            }
        }

        /// <summary>
        /// Writes one file-info element: fixed fields, then the hash padded to a 4-byte multiple,
        /// then the terminated UTF-16 name. ElementSize sums all three. Example: a 20-byte hash and
        /// the name "ab" give 36 + 20 + 8 = 64.
        /// </summary>
        private void WriteFileInfo(BinaryWriter bw, LmFileInfo info)
        {
            // Null name and hash are written as empty, so their length fields are 0 and the hash
            // adds no bytes, while the name block still holds its terminator.
            var name = info.Filename ?? String.Empty;
            var hash = info.HashCode ?? new Byte[0];
            var hashBlockLength = OriginalFileUtil.RoundTo4ByteBoundary(hash.Length);
            WriteElemEntry(bw, new ElemEntry()
            {
                ElementType = RootFileSpec.ElemType_FileInfo,
                ElementSize = (UInt16)(RootFileSpec.FileInfoFixedLength + hashBlockLength + OriginalFileStringWriter.GetUnicodeBlockLength(name)),
            });
            bw.Write(info.Fileno);
            bw.Write(info.ParentFileno);
            bw.Write(info.FileSize);
            bw.Write(info.LocalIndex);
            bw.Write((UInt16)info.FileType);
            // The name length counts characters, while the hash length counts bytes before
            // padding.
            bw.Write((UInt16)name.Length);
            bw.Write((UInt16)hash.Length);
            bw.Write((UInt16)0);
            bw.Write(info.DateModified.ToBinary());
            // The hash is written out to hashBlockLength, so a 5-byte hash fills an 8-byte block.
            bw.Write(OriginalFileUtil.GetBytes(hash, hashBlockLength));
            OriginalFileStringWriter.WriteUnicodeBlock(bw, name);
        }
    }
}
