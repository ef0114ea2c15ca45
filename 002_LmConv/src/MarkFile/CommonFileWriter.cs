/*
 * Serializes the root file's settings into a common settings file. Each setting becomes a
 * parameter element in a growing buffer. A root entry and a single data primary entry are then
 * built in front of that buffer by overlaying the header structs on a byte array, and both parts
 * are written out.
 */
using System.IO;

using LmConv.Common;
using LmConv.MarkFile.ElementConverters;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile {
    /// <summary>
    /// ルートファイルの共通設定（共通カウンタ、共通期限、共通ロット、共通ルックアップリスト）を共通設定ファイルに書き込みます。
    /// </summary>
    /// <remarks>
    /// 形式はマーキングファイルと同じで、ファイルタイプが <see cref="MarkFileSpec.COMMON_FILE_TYPE"/>、
    /// データ部はパラメータ要素だけです。
    /// </remarks>
    public class CommonFileWriter {
        public void Write(LmCore.MarkingData.RootFile rootFile, string path) {
            // FileMode.Create replaces any existing file, and FileShare.None keeps others from
            // opening it during the write.
            using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None)) {
                this.Write(rootFile, fs);
            }
        }

        public unsafe void Write(LmCore.MarkingData.RootFile rootFile, Stream stream) {
            ThrowIf.Null(rootFile, nameof(rootFile));
            ThrowIf.Null(stream, nameof(stream));

            var dataSection = new ExtendableBuffer();
            int position = 0;
            // position and count are carried across all settings by reference; count ends as the
            // element count stored in the primary entry.
            int count = 0;
            foreach (SettingBase setting in rootFile.Settings) {
                ParamElementConverter.Write(setting, dataSection, ref position, ref count);
            }

            var rootSection = new byte[sizeof(TRootEntry) + sizeof(TPrimEntry)];
            fixed (byte* p = rootSection) {
                TRootEntry* root = (TRootEntry*)p;
                *root = new TRootEntry(MarkFileSpec.COMMON_FILE_TYPE, MarkFileSpec.FILE_VERSION);
                root->prim_addr = (ushort)sizeof(TRootEntry);
                root->prim_ncnt = 1;

                TPrimEntry* section = (TPrimEntry*)(p + sizeof(TRootEntry));
                *section = new TPrimEntry(MarkFileSpec.PRIM_TYPE_DATA, 0);
                // Elements start right after the header: with 12-byte TRootEntry and TPrimEntry,
                // prim_addr is 12 and elem_addr is 24.
                section->elem_addr = (uint)rootSection.Length;
                section->elem_ncnt = (uint)count;
            }

            stream.Seek(0, SeekOrigin.Begin);
            stream.Write(rootSection, 0, rootSection.Length);
            stream.Write(dataSection.Buffer, 0, dataSection.Length);
        }
    }
}
