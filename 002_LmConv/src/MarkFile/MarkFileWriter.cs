/*
 * Serializes a MarkingFile into a binary layout made of a root header, a table of primary entries
 * and one data section of elements. Write fills the data section first: machine info, the optional
 * start and end scripts, file-level settings, then, for each object group, its group element, the
 * group's settings and its marking objects. The element converters all append to the shared buffer
 * and raise the shared element counter through ref. Only then is the root section built, because
 * its entry needs the finished element count and data size. The root bytes are written before the
 * data bytes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

using LmConv.Common;
using LmConv.MarkFile.ElementConverters;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile {
    public class MarkFileWriter {
        /// <summary>
        /// Growing buffer of data-section elements; its Length serves as the next write offset for
        /// groups, group settings and objects.
        /// </summary>
        private ExtendableBuffer dataSection = new ExtendableBuffer();
        private byte[] rootSection;

        /// <summary>
        /// Number of elements written to the data section, raised through ref by every converter
        /// and stored as the primary entry's element count.
        /// </summary>
        private int dataSectionCnt;
        /// <summary>
        /// Number of primary entries, which sets how large the root section is.
        /// </summary>
        private int sectionCount;

        public static int FileVersion {
            get { return MarkFileSpec.FILE_VERSION; }
        }

        public void Write(MarkingFile file, string path) {
            // FileMode.Create replaces any existing file contents, and FileShare.None keeps other
            // handles out while writing.
            using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None)) {
                this.Write(file, fs);
            }
        }

        public void Write(MarkingFile file, Stream stream) {
            this.MakeDataSection(file);
            // The single data section is counted before MakeRootSection so the root section has
            // room for its primary entry.
            this.sectionCount++;

            this.MakeRootSection();

            // Offsets in the root section are measured from the start of the output, so writing
            // begins at position 0.
            stream.Seek(0, SeekOrigin.Begin);
            stream.Write(this.rootSection, 0, this.rootSection.Length);
            stream.Write(this.dataSection.Buffer, 0, this.dataSection.Length);

            // The buffers are cleared but the counters are not reset, so each Write needs a new
            // writer.
            this.rootSection = null;
            this.dataSection = null;
        }

        private void MakeDataSection(MarkingFile file) {
            // The buffer is still empty here, so the first elements start at offset 0 and are laid
            // out in order through this running offset.
            int position = 0;

            MachineInfoParamConverter.Write(this.dataSection, ref position, ref this.dataSectionCnt);

            // A null or empty script produces no element; otherwise its UTF-8 bytes are stored as
            // an MLSS or MLSE data element.
            if (!String.IsNullOrEmpty(file.ScriptOnProcessingStart)) {
                byte[] scriptOnProcessingStart = EncodingBox.UTF8.GetBytes(file.ScriptOnProcessingStart);
                DataElementConverter.Write(this.dataSection, ref position, ref this.dataSectionCnt, DataType.MLSS, scriptOnProcessingStart);
            }

            if (!String.IsNullOrEmpty(file.ScriptOnProcessingEnd)) {
                byte[] scriptOnProcessingEnd = EncodingBox.UTF8.GetBytes(file.ScriptOnProcessingEnd);
                DataElementConverter.Write(this.dataSection, ref position, ref this.dataSectionCnt, DataType.MLSE, scriptOnProcessingEnd);
            }

            foreach (SettingBase setting in file.Settings) {
                ParamElementConverter.Write(setting, this.dataSection, ref position, ref this.dataSectionCnt);
            }

            ObservableCollection<ObjectGroup> objectGroups = file.ObjectGroups;
            // A null group list ends the data section after the file-level settings.
            if (objectGroups == null) {
                return;
            }

            foreach (ObjectGroup group in objectGroups) {
                // Each group and object starts at the buffer's current length, because every write
                // appends at the end.
                int groupPosition = this.dataSection.Length;
                this.WriteGroupElement(group, ref groupPosition, ref this.dataSectionCnt);
                this.WriteObjectGroupParams(group);

                ObservableCollection<MarkingObjectBase> markingObjects = group.MarkingObjects;
                if (markingObjects != null) {
                    foreach (MarkingObjectBase obj in markingObjects) {
                        int objectPosition = this.dataSection.Length;
                        ObjectElementConverter.Write(obj, this.dataSection, ref objectPosition, ref this.dataSectionCnt);
                    }
                }
            }
        }

        private void WriteObjectGroupParams(ObjectGroup objectGroup) {
            if ((objectGroup != null) && (objectGroup.Settings != null)) {
                int position = this.dataSection.Length;
                foreach (SettingBase setting in objectGroup.Settings) {
                    ParamElementConverter.Write(setting, this.dataSection, ref position, ref this.dataSectionCnt);
                }
            }
        }

        private void WriteObjectParams(MarkingObjectBase obj) {
            // Appends each of the object's settings at the current end of the data section, as
            // WriteObjectGroupParams does for groups.
            if (obj.Settings != null) {
                int position = this.dataSection.Length;
                foreach (SettingBase setting in obj.Settings) {
                    ParamElementConverter.Write(setting, this.dataSection, ref position, ref this.dataSectionCnt);
                }
            }
        }

        private unsafe void MakeRootSection() {
            // The root entry is followed by one primary entry per section; with one section, size
            // is sizeof(TRootEntry) plus sizeof(TPrimEntry).
            int size = sizeof(TRootEntry) + (sectionCount * sizeof(TPrimEntry));
            this.rootSection = new byte[size];

            fixed (byte* p1 = this.rootSection) {
                TRootEntry* root = (TRootEntry*)p1;

                *root = new TRootEntry(2, (ushort)MarkFileWriter.FileVersion);
                // The primary table directly follows the root entry, so its offset equals the root
                // entry's size.
                root->prim_addr = (ushort)sizeof(TRootEntry);

                TPrimEntry* section = (TPrimEntry*)(p1 + sizeof(TRootEntry));
                // Data is written right after the table, so the first section's elem_addr equals
                // size.
                uint primDataPosition = (uint)size;
                int j = 0;

                section[j] = new TPrimEntry(0x1002, 0);
                section[j].elem_addr = primDataPosition;
                section[j].elem_ncnt = (uint)this.dataSectionCnt;
                // Moves past this section to where a following section's data would start.
                primDataPosition += (uint)this.dataSection.Length;
                j++;
                // Records how many primary entries were filled, one here.
                root->prim_ncnt = (ushort)j;
            }
        }

        private unsafe void WriteGroupElement(ObjectGroup objectGroup, ref int position, ref int count) {
            int elementSize = sizeof(TGroupElement);

            // Space is reserved before pinning, so the struct written at position lies inside the
            // buffer.
            this.dataSection.Alloc(elementSize);

            fixed (byte* p1 = &this.dataSection.Buffer[position]) {
                TGroupElement* element = (TGroupElement*)p1;

                element->element.size = (ushort)elementSize;
                element->element.type = 0x2001;
                // The ushort casts keep only the low 16 bits, so an ID of 70000 is stored as 4464.
                element->group_id = (ushort)objectGroup.ID;
                element->enabled = Convert.ToByte(objectGroup.IsMarkable);
                element->group_type = Convert.ToByte(objectGroup.Type);
                element->x = objectGroup.PositionX;
                element->y = objectGroup.PositionY;
                element->z = objectGroup.PositionZ;
                element->angle = objectGroup.AngleZ;
                element->width = objectGroup.SizeX;
                element->height = objectGroup.SizeY;
                element->overwrite_count = (ushort)objectGroup.OverWritingNumOfTimes;
                element->overwrite_interval = (ushort)objectGroup.OverWritingIntervalTime;
                element->bold_pitch = (ushort)objectGroup.TextBoldFillPitch;
                element->barcode_pitch = (ushort)objectGroup.BarcodeFillPitch;
                element->line_width = (ushort)objectGroup.LineWidth;
                element->surface = (byte)objectGroup.RelatedThreeDimensionalShapeId;
                element->defocus = objectGroup.WorkDefocus;
            }

            // Moves past the fixed-size part and counts it, so the group's name string element
            // follows directly after it.
            position += elementSize;
            count++;

            StringElementConverter.Write(this.dataSection, ref position, ref count, StringType.Name, objectGroup.Name);
        }
    }
}
