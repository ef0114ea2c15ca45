/*
 * Turns the bytes of a marking file into a MarkingFile. Both public Read overloads end in
 * ReadInto, which checks the root entry, finds the data primary entry and passes its elements to
 * ReadDataSection. ReadDataSection walks the elements with one offset into a single pinned buffer.
 * It keeps a current scope that starts at the file and moves to each group when that group's
 * element appears, so later objects, settings and names attach to that group. Object and parameter
 * elements go to converters; group, string and data elements are decoded here.
 */
using System;
using System.IO;

using LmConv.Common;
using LmConv.MarkFile.ElementConverters;
using LmConv.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile {
    /// <summary>
    /// マーキングファイル（LMF）を読み込み、<see cref="MarkingFile"/> を作成します。
    /// </summary>
    /// <remarks>
    /// <see cref="MarkFileWriter"/> が書く順に要素を読みます：マシン情報、スクリプト、ファイルの設定、
    /// 続いてグループごとにグループ要素・名前・グループの設定・図形要素（図形に付随する文字列/パラメータ要素を含む）。
    /// </remarks>
    public class MarkFileReader {
        /// <summary>
        /// ファイルを読み込みます。ファイルが無い場合、マーキングファイルでない場合は null を返します。
        /// </summary>
        /// <exception cref="EndOfStreamException">ファイルが途中で切れている場合</exception>
        public MarkingFile Read(string path) {
            // A missing path or file gives null, as a non-marking file does, rather than an
            // exception.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                return null;
            }

            // FileShare.Read lets other readers open the file while it is being read.
            using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                return this.Read(fs);
            }
        }

        /// <summary>
        /// ストリームの先頭から読み込みます。マーキングファイルでない場合は null を返します。
        /// </summary>
        /// <exception cref="EndOfStreamException">ファイルが途中で切れている場合</exception>
        public MarkingFile Read(Stream stream) {
            ThrowIf.Null(stream, nameof(stream));

            // Rewinding means the whole stream is always read from its start, whatever its
            // position was, so the stream must support seeking. The copy gives ReadInto one array
            // it can pin and index by file offsets.
            stream.Seek(0, SeekOrigin.Begin);
            using (var ms = new MemoryStream()) {
                stream.CopyTo(ms);
                return this.Read(ms.ToArray());
            }
        }

        private MarkingFile Read(byte[] data) {
            var file = new MarkingFile();
            // The MarkingFile is filled in place and dropped when ReadInto reports no data
            // section.
            return ReadInto(file, data, MarkFileSpec.FILE_TYPE) ? file : null;
        }

        /// <summary>
        /// Reads the data section of a file of <paramref name="fileType"/> into <paramref name="target"/>:
        /// a marking file, or the root file whose common settings file is read. Returns false where
        /// there is no data, another file type or no data section.
        /// </summary>
        /// <exception cref="EndOfStreamException">ファイルが途中で切れている場合</exception>
        internal static unsafe bool ReadInto(MarkingDataBase target, byte[] data, ushort fileType) {
            uint size = (uint)data.Length;
            // No data at all (a marker holding no current marking data sends none) is no marking file.
            if (size == 0) {
                return false;
            }
            // A non-empty buffer too short for the root entry counts as truncated, not as another
            // file type.
            if (size < sizeof(TRootEntry)) {
                throw new EndOfStreamException(Resources.MarkFileTruncated);
            }

            fixed (byte* buffer = data) {
                TRootEntry* root = (TRootEntry*)buffer;
                // A wrong signature or file type is a different file and returns false without
                // throwing.
                if (root->signature != RootEntry.Signature || root->file_type != fileType) {
                    return false;
                }

                // The primary entry table must end inside the buffer, for example prim_addr 64
                // with 3 entries needs 64 + 3 × sizeof(TPrimEntry) bytes.
                if (root->prim_addr + ((uint)root->prim_ncnt * (uint)sizeof(TPrimEntry)) > size) {
                    throw new EndOfStreamException(Resources.MarkFileTruncated);
                }

                TPrimEntry* prims = (TPrimEntry*)(buffer + root->prim_addr);
                // Only the first entry of the data type is read; any later one is ignored. Version
                // becomes the decimal text of file_version, for example 3200 gives "3200".
                for (int i = 0; i < root->prim_ncnt; i++) {
                    if (prims[i].prim_type == MarkFileSpec.PRIM_TYPE_DATA) {
                        if (target is MarkingFile file) {
                            file.Version = root->file_version.ToString();
                        }
                        ReadDataSection(target, buffer, prims[i].elem_addr, prims[i].elem_ncnt, size, root->file_version);
                        return true;
                    }
                }
                return false;
            }
        }

        private static unsafe void ReadDataSection(MarkingDataBase file, byte* buffer, uint offset, uint numOfElements, uint size, int version) {
            // Settings before the first group belong to the file, those after a group element to
            // that group.
            MarkingDataBase scope = file;
            int count = 0;

            while (count < numOfElements) {
                TElement* elem = (TElement*)(buffer + offset);
                // The element is checked before any field is used: it must start inside the
                // buffer, leave room for its header, declare a size at least as large as that
                // header, and end inside the buffer.
                if (offset > size || (size - offset) < sizeof(TElement) || elem->size < sizeof(TElement) || (size - offset) < elem->size) {
                    throw new EndOfStreamException(Resources.MarkFileTruncated);
                }

                switch ((ElementType)elem->type) {
                    case ElementType.Group:
                        var group = ReadGroupElement((TGroupElement*)elem);
                        file.AddDirect(group);
                        scope = group;
                        offset += elem->size;
                        count++;
                        break;

                    case ElementType.Object:
                        // offset and count are passed by reference, so the loop continues from
                        // wherever the converter leaves them.
                        var obj = ObjectElementConverter.Read(buffer, ref offset, ref count, size, numOfElements, version);
                        if (obj != null) {
                            scope.AddDirect(obj);
                        }
                        break;

                    case ElementType.Param:
                        var setting = ParamElementConverter.Read(buffer, ref offset, ref count, size, numOfElements, scope, version);
                        // Lot periods are applied to their lot; the reader returns a detached placeholder.
                        if (setting != null && !(setting is FunctionLotPeriodSetting)) {
                            scope.AddDirect(setting);
                        }
                        break;

                    case ElementType.String:
                        var str = (TStringElement*)elem;
                        // Only Name strings are used here, and only when the scope is a group. A
                        // name before the first group is skipped.
                        if ((StringType)str->type == StringType.Name && scope is ObjectGroup named) {
                            named.Name = StringElementConverter.Read(str);
                        }
                        offset += elem->size;
                        count++;
                        break;

                    case ElementType.Data:
                        // Script data is kept only for a MarkingFile target and skipped for any
                        // other target.
                        if (file is MarkingFile markingFile) {
                            ReadDataElement(markingFile, (TDataElement*)elem);
                        }
                        offset += elem->size;
                        count++;
                        break;

                    // Unknown element types are stepped over by their declared size.
                    default:
                        offset += elem->size;
                        count++;
                        break;
                }
            }
        }

        private static unsafe ObjectGroup ReadGroupElement(TGroupElement* element) {
            var group = new ObjectGroup((ObjectGroupType)element->group_type);
            group.ID = element->group_id;
            // Any non-zero enabled value makes the group markable.
            group.IsMarkable = Convert.ToBoolean(element->enabled);
            group.PositionX = element->x;
            group.PositionY = element->y;
            group.PositionZ = element->z;
            group.AngleZ = element->angle;
            group.OverWritingNumOfTimes = element->overwrite_count;
            group.OverWritingIntervalTime = element->overwrite_interval;
            group.TextBoldFillPitch = element->bold_pitch;
            group.BarcodeFillPitch = element->barcode_pitch;
            group.LineWidth = element->line_width;
            group.RelatedThreeDimensionalShapeId = element->surface;
            group.WorkDefocus = element->defocus;
            return group;
        }

        private static unsafe void ReadDataElement(MarkingFile file, TDataElement* element) {
            // The text is capped at the bytes after the header, and a negative result becomes
            // zero. For example, data_size 20 with 8 bytes after the header decodes 8 bytes.
            int length = Math.Min(element->data_size, element->element.size - sizeof(TDataElement));
            string text = EncodingBox.UTF8.GetString((byte*)(element + 1), Math.Max(0, length));
            switch ((DataType)element->type) {
                case DataType.MLSS:
                    file.ScriptOnProcessingStart = text;
                    break;
                case DataType.MLSE:
                    file.ScriptOnProcessingEnd = text;
                    break;
            }
        }
    }
}
