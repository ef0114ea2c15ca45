/*
 * Reads a root file into an LmRootFile. The base reader parses the header and primary entries and
 * calls ReadElements. ReadElements then looks up each list by primary type and decodes each
 * element with one of the element readers here: file infos, the settings file info, font slots and
 * the font-change date. Every element reader returns null for an element of another type. All
 * names are UTF-16 text padded to 4 bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LmConv.Common;
using LmCore;
using LmCore.Session;
using LmCore.Utility;

namespace LmConv.RootFile
{
    /// <summary>
    /// ルートファイルからファイル一覧・共通設定ファイル・フォントスロットを読み込みます。
    /// </summary>
    internal class RootFileReader : OriginalFileReader<LmRootFile>
    {
        internal RootFileReader()
            : base(RootFileSpec.FileType)
        {
        }

        /// <summary>
        /// ルートファイルでない場合は null を返します。
        /// </summary>
        internal LmRootFile Read(String path)
        {
            // Encoding.Unicode is UTF-16 little-endian, the encoding of the names in this file.
            return this.Read(path, Encoding.Unicode);
        }

        /// <summary>
        /// ストリームの先頭から読み込みます。ルートファイルでない場合は null を返します。
        /// </summary>
        internal LmRootFile Read(Stream input)
        {
            return this.Read(input, Encoding.Unicode);
        }

        protected override LmRootFile ReadElements(BinaryReader br, UInt16 fileVersion, PrimEntries primEntries)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));

            var result = new LmRootFile();
            result.Files.AddRange(this.ReadElementList<LmFileInfo>(br, primEntries.Find(RootFileSpec.PrimType_FileInfoList), ReadFileInfo, fileVersion));
            // Settings is a single file info, decoded by the same reader as the file list.
            result.Settings = this.ReadSoleElement<LmFileInfo>(br, primEntries.Find(RootFileSpec.PrimType_Settings), ReadFileInfo, fileVersion);
            foreach (var font in this.ReadElementList<Tuple<Int32, String>>(br, primEntries.Find(RootFileSpec.PrimType_FontList), ReadFont, fileVersion))
            {
                result.AddToFonts(font.Item1, font.Item2);
            }
            var changed = this.ReadSoleElement<Tuple<DateTime>>(br, primEntries.Find(RootFileSpec.PrimType_FontChanged), ReadFontChanged, fileVersion);
            // changed is null when ReadFontChanged meets another element type; DateFontChanged
            // then keeps its value.
            if (changed != null)
            {
                result.DateFontChanged = changed.Item1;
            }
            return result;
        }

        private LmFileInfo ReadFileInfo(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            if (RootFileSpec.ElemType_FileInfo != elemEntry.ElementType) { return null; }

            // The fixed fields take 32 bytes in this order, with the date read last.
            var fileno = br.ReadInt32();
            var parent = br.ReadInt32();
            var fileSize = br.ReadUInt32();
            var localIndex = br.ReadUInt32();
            var fileType = br.ReadUInt16();
            var nameLen = br.ReadUInt16();
            var hashLen = br.ReadUInt16();
            // A 16-bit field is read and discarded, so the date follows it.
            br.ReadUInt16();
            var dateModified = DateTime.FromBinary(br.ReadInt64());

            var elemLength = elemEntry.ElementSize - RootFileSpec.FileInfoFixedLength;
            // The hash is read as a padded block, capped by the bytes left in the element. For
            // example, hashLen 18 reads a 20-byte block and keeps 18.
            var hashBlock = br.ReadBytes(Math.Max(0, Math.Min(elemLength, OriginalFileUtil.RoundTo4ByteBoundary(hashLen))));
            // A zero length gives a null hash, not an empty array.
            var hash = (0 < hashLen) ? hashBlock.Take(hashLen).ToArray() : null;

            // elemLength is reduced by the hash block, so the name is capped by what the element
            // has left.
            elemLength -= hashBlock.Length;
            // The name has a terminating character. For example, nameLen 4 needs (4 + 1) × 2 = 10
            // bytes, which is padded to 12.
            var align4Len = OriginalFileUtil.RoundTo4ByteBoundary((nameLen + 1) * 2);
            var name = OriginalFileUtil.GetString(br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))), nameLen, Encoding.Unicode);

            return new LmFileInfo(fileno, fileSize, (LmFileType)fileType, name, dateModified, hash, parent)
            {
                LocalIndex = localIndex,
            };
        }

        private Tuple<Int32, String> ReadFont(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            if (RootFileSpec.ElemType_Font != elemEntry.ElementType) { return null; }

            var slot = br.ReadInt32();
            var nameLen = br.ReadUInt16();
            br.ReadUInt16();

            var elemLength = elemEntry.ElementSize - 12;
            var align4Len = OriginalFileUtil.RoundTo4ByteBoundary((nameLen + 1) * 2);
            // The name bytes are capped by what the element holds, so a short element yields fewer
            // bytes rather than reading into the next element.
            var name = OriginalFileUtil.GetString(br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))), nameLen, Encoding.Unicode);
            return Tuple.Create(slot, name);
        }

        private Tuple<DateTime> ReadFontChanged(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            if (RootFileSpec.ElemType_FontChanged != elemEntry.ElementType) { return null; }

            // DateTime.FromBinary restores the Kind that ToBinary stored along with the ticks.
            return Tuple.Create(DateTime.FromBinary(br.ReadInt64()));
        }
    }
}
