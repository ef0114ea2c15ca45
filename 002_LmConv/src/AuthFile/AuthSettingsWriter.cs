/*
 * Writes an AuthSettings as the settings file in the layout AuthSettingsReader reads back. The
 * base writer drives the steps. CanWrite allows writing only when a settings object is present.
 * CreateRootEntry and CreatePrimEntries describe one root entry and three primary entries.
 * WriteElements is called with a primary type and emits that list's elements, each as an element
 * entry followed by its fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LmConv.Common;
using LmConv.Utility;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.AuthFile
{
    /// <summary>
    /// 編集可否・操作可否・編集範囲を認証設定ファイルに書き込みます。<see cref="AuthSettingsReader"/> が読む形です。
    /// </summary>
    internal class AuthSettingsWriter : OriginalFileWriter
    {
        /// <summary>
        /// May be null, in which case CanWrite returns false.
        /// </summary>
        private readonly AuthSettings _settings;

        internal AuthSettingsWriter(AuthSettings settings)
        {
            _settings = settings;
        }

        protected override Boolean CanWrite()
        {
            return null != _settings;
        }

        protected override RootEntry CreateRootEntry()
        {
            // The primary table starts right after the root entry, and PrimaryCount must equal the
            // three entries CreatePrimEntries returns.
            return new RootEntry()
            {
                FileType = AuthUsersSpec.SettingsFileType,
                FileVersion = AuthUsersSpec.SettingsFileVersion,
                PrimaryStartAddress = RootEntry.ByteLength,
                PrimaryCount = 3,
            };
        }

        protected override IEnumerable<PrimEntry> CreatePrimEntries()
        {
            // Each ElementCount comes from the settings object and must equal the number of
            // elements WriteElements emits for that list.
            return new List<PrimEntry>()
            {
                new PrimEntry() { PrimaryType = AuthUsersSpec.PrimType_EditableSettingList, ElementCount = _settings.GetSettingCount() },
                new PrimEntry() { PrimaryType = AuthUsersSpec.PrimType_ExecutableOperationList, ElementCount = _settings.GetOperationCount() },
                new PrimEntry() { PrimaryType = AuthUsersSpec.PrimType_EditableRangeList, ElementCount = _settings.GetRangeCount() },
            };
        }

        protected override void WriteElements(BinaryWriter bw, UInt16 primType)
        {
            ThrowIf.Null(bw, nameof(bw));

            // A primary type outside the three cases writes nothing.
            switch (primType)
            {
                case AuthUsersSpec.PrimType_EditableSettingList:
                    foreach (var item in _settings.EditableSettingList)
                    {
                        // ElementSize 12 covers the 8 bytes of fields below (4 + 1 + 1 + 2) plus
                        // the element entry, the same 12 the reader subtracts before a text block.
                        WriteElemEntry(bw, new ElemEntry() { ElementType = AuthUsersSpec.ElemType_EditableSetting, ElementSize = 12 });
                        bw.Write(item.UnifiedId);
                        // Convert.ToByte gives 1 for true and 0 for false; the reader treats any
                        // nonzero byte as true.
                        bw.Write(Convert.ToByte(item.IsEditable));
                        bw.Write(Convert.ToByte(item.IsBrowsable));
                        bw.Write((UInt16)0);
                    }
                    break;

                case AuthUsersSpec.PrimType_ExecutableOperationList:
                    foreach (var item in _settings.ExecutableOperationList)
                    {
                        WriteElemEntry(bw, new ElemEntry() { ElementType = AuthUsersSpec.ElemType_ExecutableOperation, ElementSize = 12 });
                        // Int32 id, one flag byte and three zero bytes make 8 bytes of fields,
                        // matching the fixed ElementSize of 12.
                        bw.Write((Int32)item.OperationId);
                        bw.Write(Convert.ToByte(item.CanExecute));
                        bw.Write(new Byte[3]);
                    }
                    break;

                case AuthUsersSpec.PrimType_EditableRangeList:
                    foreach (var item in _settings.EditableRangeList)
                    {
                        WriteElemEntry(bw, new ElemEntry()
                        {
                            ElementType = AuthUsersSpec.ElemType_EditableRange,
                            ElementSize = (UInt16)(12 + OriginalFileStringWriter.GetUnicodeBlockLength(item.RangeText)),
                        });
                        bw.Write((UInt16)item.CollectionId);
                        bw.Write((UInt16)item.Type);
                        // Length is in UTF-16 code units, the count the reader uses as textLen to
                        // trim the padded block.
                        bw.Write((UInt16)item.RangeText.Length);
                        bw.Write((UInt16)0);
                        OriginalFileStringWriter.WriteUnicodeBlock(bw, item.RangeText);
                    }
                    break;
            }
        }
    }
}
