/*
 * Reads the authorization settings file into an AuthSettings. The base reader is given
 * SettingsFileType, and ReadElements pulls three element lists out by primary type, each through
 * one of the callbacks below. The callbacks read the field layout AuthSettingsWriter emits. Each
 * returns null for an element whose type code does not match its list. The settings are normalized
 * before they are returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.AuthFile
{
    /// <summary>
    /// 認証設定ファイルから編集可否・操作可否・編集範囲を読み込みます。
    /// </summary>
    internal class AuthSettingsReader : OriginalFileReader<AuthSettings>
    {
        internal AuthSettingsReader()
            : base(AuthUsersSpec.SettingsFileType)
        {
        }

        /// <summary>
        /// Each list is left empty when its primary entry is missing.
        /// </summary>
        protected override AuthSettings ReadElements(BinaryReader br, UInt16 fileVersion, PrimEntries primEntries)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));

            var settings = this.ReadElementList<EditableSetting>(br, primEntries.Find(AuthUsersSpec.PrimType_EditableSettingList), ReadEditableSetting, fileVersion);
            var operations = this.ReadElementList<ExecutableOperation>(br, primEntries.Find(AuthUsersSpec.PrimType_ExecutableOperationList), ReadExecutableOperation, fileVersion);
            var ranges = this.ReadElementList<EditableRange>(br, primEntries.Find(AuthUsersSpec.PrimType_EditableRangeList), ReadEditableRange, fileVersion);

            var authSettings = new AuthSettings(settings, operations, ranges);
            authSettings.Normalize();
            return authSettings;
        }

        private EditableSetting ReadEditableSetting(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            // An element with another type code gives null and reads nothing from the stream here.
            if (AuthUsersSpec.ElemType_EditableSetting != elemEntry.ElementType) { return null; }

            // Layout: UInt32 id, then one byte each for editable and browsable, where any nonzero
            // byte means true; the two padding bytes the writer adds after them are not read here.
            var id = br.ReadUInt32();
            var isEditable = br.ReadByte();
            var isBrowsable = br.ReadByte();
            return new EditableSetting(id, 0 != isEditable, 0 != isBrowsable);
        }

        private ExecutableOperation ReadExecutableOperation(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            if (AuthUsersSpec.ElemType_ExecutableOperation != elemEntry.ElementType) { return null; }

            // The id is read as a signed Int32 and cast straight to ExecutableOperationId, so a
            // number with no named member passes through as is; the three padding bytes after the
            // flag are not read.
            var id = br.ReadInt32();
            var canExecute = br.ReadByte();
            return new ExecutableOperation((ExecutableOperationId)id, 0 != canExecute);
        }

        private EditableRange ReadEditableRange(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            if (AuthUsersSpec.ElemType_EditableRange != elemEntry.ElementType) { return null; }

            // Four UInt16 header fields: collection id, range type, text length in UTF-16 units,
            // and a reserved word that is read and dropped.
            var id = br.ReadUInt16();
            var type = br.ReadUInt16();
            var textLen = br.ReadUInt16();
            br.ReadUInt16();

            // Bytes left after the 12 counted before the text. The text block is (length + 1) * 2
            // rounded up to 4: 5 chars give 12 bytes, and 6 chars give 14, rounded to 16. The read
            // is capped at the bytes left and floored at 0, so an undersized element never asks
            // ReadBytes for a negative count.
            var elemLength = elemEntry.ElementSize - 12;
            var align4Len = OriginalFileUtil.RoundTo4ByteBoundary((textLen + 1) * 2);
            var text = OriginalFileUtil.GetString(br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))), textLen, Encoding.Unicode);
            return new EditableRange((EditableRangeCollectionId)id, (EditableRangeType)type, text);
        }
    }
}
