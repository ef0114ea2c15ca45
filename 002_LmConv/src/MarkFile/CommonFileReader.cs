using System.IO;

using LmConv.Common;
using LmConv.MarkFile.ElementConverters;
using LmConv.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile {
    /// <summary>
    /// 共通設定ファイルを読み込み、その設定をルートファイルに加えます。
    /// </summary>
    public class CommonFileReader {
        /// <summary>
        /// ファイルの設定を <paramref name="rootFile"/> に加えます。ファイルが無い場合、共通設定ファイルでない場合は何もしません。
        /// </summary>
        /// <exception cref="EndOfStreamException">ファイルが途中で切れている場合</exception>
        public void Read(LmCore.MarkingData.RootFile rootFile, string path) {
            ThrowIf.Null(rootFile, nameof(rootFile));
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                return;
            }

            this.Read(rootFile, File.ReadAllBytes(path));
        }

        private unsafe void Read(LmCore.MarkingData.RootFile rootFile, byte[] data) {
            uint size = (uint)data.Length;
            // No data at all (a marker holding no current common settings sends none) is no common file.
            if (size == 0) {
                return;
            }
            if (size < sizeof(TRootEntry)) {
                throw new EndOfStreamException(Resources.MarkFileTruncated);
            }

            fixed (byte* buffer = data) {
                TRootEntry* root = (TRootEntry*)buffer;
                if (root->signature != RootEntry.Signature || root->file_type != MarkFileSpec.COMMON_FILE_TYPE) {
                    return;
                }
                if (root->prim_addr + ((uint)root->prim_ncnt * (uint)sizeof(TPrimEntry)) > size) {
                    throw new EndOfStreamException(Resources.MarkFileTruncated);
                }

                TPrimEntry* prims = (TPrimEntry*)(buffer + root->prim_addr);
                for (int i = 0; i < root->prim_ncnt; i++) {
                    if (prims[i].prim_type != MarkFileSpec.PRIM_TYPE_DATA) {
                        continue;
                    }

                    uint offset = prims[i].elem_addr;
                    int count = 0;
                    while (count < prims[i].elem_ncnt) {
                        TElement* elem = (TElement*)(buffer + offset);
                        if (offset > size || (size - offset) < sizeof(TElement) || elem->size < sizeof(TElement) || (size - offset) < elem->size) {
                            throw new EndOfStreamException(Resources.MarkFileTruncated);
                        }

                        if (elem->type == (ushort)ElementType.Param) {
                            var setting = ParamElementConverter.Read(buffer, ref offset, ref count, size, prims[i].elem_ncnt, rootFile, root->file_version);
                            // Lot periods are applied to their lot; the reader returns a detached placeholder.
                            if (setting != null && !(setting is FunctionLotPeriodSetting)) {
                                rootFile.AddDirect(setting);
                            }
                        } else {
                            offset += elem->size;
                            count++;
                        }
                    }
                }
            }
        }
    }
}
