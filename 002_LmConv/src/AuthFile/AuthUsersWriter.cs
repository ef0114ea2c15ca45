/*
 * Writes an AuthUsers as the user file that AuthUsersReader reads. The base writer checks
 * CanWrite, then takes one root entry carrying FileVersion 2 and two primary entries. It calls
 * WriteElements once per primary type. Each group or user goes out as an element entry sized 12
 * plus its string blocks, followed by its fields.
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
    /// GroupInfo 及び UserInfo を認証ユーザファイル（id_info.bin）に書き込みます。
    /// <see cref="AuthUsersReader"/> が読む形です。
    /// </summary>
    internal class AuthUsersWriter : OriginalFileWriter
    {
        private readonly AuthUsers _users;

        internal AuthUsersWriter(AuthUsers users)
        {
            _users = users;
        }

        protected override Boolean CanWrite()
        {
            return null != _users;
        }

        protected override RootEntry CreateRootEntry()
        {
            // FileVersion is 2, so the reader takes each stored user string as a hash.
            return new RootEntry()
            {
                FileType = AuthUsersSpec.FileType,
                FileVersion = AuthUsersSpec.FileVersion,
                PrimaryStartAddress = RootEntry.ByteLength,
                PrimaryCount = 2,
            };
        }

        protected override IEnumerable<PrimEntry> CreatePrimEntries()
        {
            return new List<PrimEntry>()
            {
                new PrimEntry() { PrimaryType = AuthUsersSpec.PrimType_GroupInfoList, ElementCount = _users.GetGroupCount() },
                new PrimEntry() { PrimaryType = AuthUsersSpec.PrimType_UserInfoList, ElementCount = _users.GetUserCount() },
            };
        }

        protected override void WriteElements(BinaryWriter bw, UInt16 primType)
        {
            ThrowIf.Null(bw, nameof(bw));

            // Any other primary type writes nothing.
            if (AuthUsersSpec.PrimType_GroupInfoList == primType)
            {
                foreach (var group in _users.GroupInfoList)
                {
                    WriteElemEntry(bw, new ElemEntry()
                    {
                        ElementType = AuthUsersSpec.ElemType_GroupInfo,
                        ElementSize = (UInt16)(12 + OriginalFileStringWriter.GetUnicodeBlockLength(group.Name)),
                    });
                    // Fields in reader order: group id, name length, file number, then the name
                    // block.
                    bw.Write(group.GroupId);
                    bw.Write((UInt16)group.Name.Length);
                    bw.Write(group.FileNo);
                    OriginalFileStringWriter.WriteUnicodeBlock(bw, group.Name);
                }
            }
            else if (AuthUsersSpec.PrimType_UserInfoList == primType)
            {
                foreach (var user in _users.UserInfoList)
                {
                    // The hash string is what gets written for each user; its length sets both the
                    // ASCII block size and the length field.
                    var hash = user.GetPasswordHashString();
                    WriteElemEntry(bw, new ElemEntry()
                    {
                        ElementType = AuthUsersSpec.ElemType_UserInfo,
                        ElementSize = (UInt16)(12 + OriginalFileStringWriter.GetUnicodeBlockLength(user.Name) + OriginalFileStringWriter.GetAsciiBlockLength(hash)),
                    });
                    bw.Write(user.GroupId);
                    // Zero fills the user-block string length that the reader skips.
                    bw.Write((UInt16)0);
                    // Lengths are in characters: UTF-16 units for the name and ASCII bytes for the
                    // hash. The reader uses them to trim the padded blocks.
                    bw.Write((UInt16)user.Name.Length);
                    bw.Write((UInt16)hash.Length);
                    OriginalFileStringWriter.WriteUnicodeBlock(bw, user.Name);
                    OriginalFileStringWriter.WriteAsciiBlock(bw, hash);
                }
            }
        }
    }
}
