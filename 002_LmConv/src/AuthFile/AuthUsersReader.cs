/*
 * Reads the authorization user file into an AuthUsers holding groups and users. The base reader is
 * given FileType, and ReadElements pulls the group and user lists by primary type through
 * per-element callbacks. It copies each list into a List and builds the result. The file version
 * passed to the user callback decides whether each stored string is a plain password or a hash.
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
    /// 認証ユーザファイル（id_info.bin）から GroupInfo 及び UserInfo を読み込みます。
    /// </summary>
    internal class AuthUsersReader : OriginalFileReader<AuthUsers>
    {
        #region Constructor

        internal AuthUsersReader()
            : base(AuthUsersSpec.FileType)
        {
        }

        #endregion

        #region Reading of Elements

        protected override AuthUsers ReadElements(BinaryReader br, UInt16 fileVersion, PrimEntries primEntries)
        {
            ThrowIf.Null(br, nameof(br));
            ThrowIf.Null(primEntries, nameof(primEntries));

            var groups = new List<GroupInfo>(this.ReadElementList<GroupInfo>(br, primEntries.Find(AuthUsersSpec.PrimType_GroupInfoList), ReadGroupInfo, fileVersion));
            var users = new List<UserInfo>(this.ReadElementList<UserInfo>(br, primEntries.Find(AuthUsersSpec.PrimType_UserInfoList), ReadUserInfo, fileVersion));

            var authUsers = new AuthUsers(groups, users);
            // 重複ユーザの削除も兼ねた正規化
            authUsers.Normalize();
            return authUsers;
        }

        private GroupInfo ReadGroupInfo(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            if (AuthUsersSpec.ElemType_GroupInfo != elemEntry.ElementType) { return null; }

            // Group layout: UInt16 id, UInt16 name length in UTF-16 units, UInt32 file number,
            // then the name block.
            var groupID = br.ReadUInt16();
            var nameLen = br.ReadUInt16();
            var fileNo = br.ReadUInt32();

            var elemLength = elemEntry.ElementSize - 12;
            // Block size is (nameLen + 1) * 2 rounded to 4; for example, 3 chars give 8 bytes. The
            // read is capped at the bytes left after the 12 counted before the text.
            var align4Len = OriginalFileUtil.RoundTo4ByteBoundary((nameLen + 1) * 2);
            var name = OriginalFileUtil.GetString(br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))), nameLen, Encoding.Unicode);

            return new GroupInfo(groupID, fileNo, name);
        }

        private UserInfo ReadUserInfo(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            if (AuthUsersSpec.ElemType_UserInfo != elemEntry.ElementType) { return null; }

            var groupID = br.ReadUInt16();
            // ユーザブロック文字列の長さ は飛ばす
            br.ReadUInt16();
            var nameLen = br.ReadUInt16();
            var pwdLen = br.ReadUInt16();

            var elemLength = elemEntry.ElementSize - 12;
            var align4Len = OriginalFileUtil.RoundTo4ByteBoundary((nameLen + 1) * 2);
            var name = OriginalFileUtil.GetString(br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))), nameLen, Encoding.Unicode);

            // The name block's padded length is taken off, so the password read is capped by what
            // remains of the element.
            elemLength -= align4Len;
            // ASCII takes one byte per character plus a terminator: 7 characters give 8 bytes, and
            // 8 give 9, rounded to 12.
            align4Len = OriginalFileUtil.RoundTo4ByteBoundary(pwdLen + 1);
            var pwd = OriginalFileUtil.GetString(br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))), pwdLen, Encoding.ASCII);

            // 版数 2 からはパスワードのハッシュ値を保持する
            return (fileVersion < 2)
                ? new UserInfo(groupID, name, pwd, String.Empty)
                : new UserInfo(groupID, name, String.Empty, pwd);
        }

        #endregion
    }
}
