/*
 * Reads a binary auth-users file in the container format that OriginalFileReader walks, and builds
 * an AuthUsers from its group and user records. The base Read checks the root entry against
 * FileType_AuthUsers and loads the primary table, then calls ReadElements. ReadElements looks up
 * the group-list and user-list primaries and passes each one to ReadElementList, with
 * ReadGroupInfo or ReadUserInfo as the callback for single elements. Each callback starts reading
 * just after the element's 4-byte type/size header. A callback returns null for an element of
 * another type, so that element is dropped. The combined result is normalized before it is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeleteUserData.Controllers.Datas;
using System.Text;
using System.Linq;

namespace DeleteUserData.Utility
{
    /// <summary>
    /// AuthUsers(id_info.bin) から GroupInfo及びUserInfo情報を抽出する
    /// レーザクラフトおよびレーザクラフトファミリーの、AuthUsers から
    /// GroupInfo及びUserInfo情報を抽出する
    /// </summary>
    internal class AuthUsersReader : OriginalFileReader<AuthUsers>
    {
        #region Constants
        /// <summary>
        /// Handed to the base constructor. ReadRootEntry compares it with the file-type field, and
        /// a mismatch makes Read return null before ReadElements runs.
        /// </summary>
        private const UInt16 FileType_AuthUsers = 0x3101;      // ファイルタイプ
        /// <summary>
        /// The primary-type constants are matched only by PrimEntries.Find. The element-type
        /// constants are matched only against ElemEntry.ElementType. A value shared with the file
        /// type therefore never clashes, because each is compared in a different field.
        /// </summary>
        private const UInt16 PrimType_GroupInfoList = 0x3101;  // プライマリタイプ GroupInfoList
        private const UInt16 PrimType_UserInfoList = 0x3102;   // プライマリタイプ UserInfoList
        private const UInt16 ElemType_GroupInfo = 0x3101;      // エレメンタリタイプ GroupInfo
        private const UInt16 ElemType_UserInfo = 0x3102;       // エレメンタリタイプ UserInfo
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal AuthUsersReader() : base(FileType_AuthUsers)
        {
            // do nothing.
        }
        #endregion

        #region Reading of Elements
        /// <summary>
        /// Either primary may be absent. Its list then stays empty instead of failing, so a file
        /// that holds only users still yields an AuthUsers.
        /// </summary>
        protected override AuthUsers ReadElements(BinaryReader br, UInt16 fileVersion, PrimEntries primEntries)
        {
            ThrowIf.Null(br, "br");
            ThrowIf.Null(primEntries, "primEntries");

            // 返却用のリスト取得
            List<GroupInfo> groupInfoList = new List<GroupInfo>();
            List<UserInfo> userInfoList = new List<UserInfo>();

            // 先ず、GroupInfo を収集する
            PrimEntry primInfo = primEntries.Find(PrimType_GroupInfoList);
            if (primInfo != null)
            {
                groupInfoList.AddRange(
                    this.ReadElementList<GroupInfo>(br, primInfo, ReadGroupInfo, fileVersion)
                );
            }

            // 続いて、UserInfo を収集する
            primInfo = primEntries.Find(PrimType_UserInfoList);
            if (primInfo != null)
            {
                userInfoList.AddRange(
                    this.ReadElementList<UserInfo>(br, primInfo, ReadUserInfo, fileVersion)
                );
            }

            // Normalize runs only after both lists are complete, so it sees every group and user
            // at once.
            AuthUsers authUsers = new AuthUsers(groupInfoList, userInfoList);
            // 重複ユーザの削除も兼ねた正規化
            authUsers.Normalize();

            return authUsers;
        }

        /// <summary>
        /// GroupInfoを読み込む
        /// </summary>
        /// <param name="br">入力元</param>
        /// <param name="elemEntry">読み込むエレメンタリ情報</param>
        /// <param name="fileVersion">ファイルのバージョン</param>
        /// <returns>読み込まれたデータ</returns>
        private GroupInfo ReadGroupInfo(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            ThrowIf.Null(br, "br");
            ThrowIf.Null(elemEntry, "elemEntry");

            // Returning before any read leaves the stream mid-element. This is harmless because
            // ReadElementList seeks to each element from the header sizes.
            if (ElemType_GroupInfo != elemEntry.ElementType)
            {   // 読めないものは飛ばす
                return null;
            }
            // GroupID の読み込み
            var groupID = br.ReadUInt16();
            // グループ名文字列の長さの読み込み
            var blockNameLen = br.ReadUInt16();
            // AuthCode の読み込み
            var authCode = br.ReadUInt32();

            // グループ名の読み込み
            var elemLength = elemEntry.ElementSize - 12;
            // ElementSize counts the 4-byte header plus the 8 fixed bytes read above, so
            // subtracting 12 leaves the bytes available for the name. The name is UTF-16 with a
            // terminator, padded to 4 bytes. For example, blockNameLen 4 gives (4+1)*2 = 10, which
            // rounds to 12. The read is capped by the remaining size and floored at 0, so a small
            // ElementSize reads nothing. GetString then keeps at most blockNameLen characters and
            // trims trailing NULs.
            var align4Len = OriginalFileUtil.RoundTo4ByteBoundary((blockNameLen + 1) * 2);
            var blockName = OriginalFileUtil.GetString(
                br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))),
                blockNameLen,
                Encoding.Unicode);

            // グループ情報作成
            return new GroupInfo(groupID, authCode, blockName);
        }

        /// <summary>
        /// ユーザ情報を読み込む
        /// </summary>
        /// <param name="br">入力元</param>
        /// <param name="elemEntry">読み込むエレメンタリ情報</param>
        /// <param name="fileVersion">ファイルのバージョン</param>
        /// <returns>読み込まれたデータ</returns>
        private UserInfo ReadUserInfo(BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion)
        {
            ThrowIf.Null(br, "br");
            ThrowIf.Null(elemEntry, "elemEntry");

            // Other element types give null and are skipped by the caller, which still advances by
            // their header size.
            if (ElemType_UserInfo != elemEntry.ElementType)
            {   // 読めないものは飛ばす
                return null;
            }

            // ユーザID の読み込み
            var userID = br.ReadUInt16();
            // ユーザブロック文字列の長さ は飛ばす
            br.ReadUInt16();
            // ユーザ名文字列の長さの読み込み
            var nameLen = br.ReadUInt16();
            // パスワード文字列の長さの読み込み
            var pwdLen = br.ReadUInt16();

            // ユーザ名の読み込み
            var elemLength = elemEntry.ElementSize - 12;
            // As in ReadGroupInfo, the 12 bytes are the header plus four UInt16 fields. For
            // example, nameLen 5 gives (5+1)*2 = 12, which is already aligned, so 12 bytes are
            // read.
            var align4Len = OriginalFileUtil.RoundTo4ByteBoundary((nameLen + 1) * 2);
            var userName = OriginalFileUtil.GetString(
                br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))),
                nameLen,
                Encoding.Unicode);

            // パスワードの読み込み
            string password = string.Empty;
            string encryptedPassword = string.Empty;
            // The padded name length is removed from the remaining size so that the password read
            // cannot run past the element. The unclamped padded value is used, so elemLength can
            // go negative, and the Math.Max(0, …) below then makes the read empty.
            elemLength -= align4Len;
            // The password is single-byte ASCII plus a terminator. For example, pwdLen 6 gives 7,
            // which rounds to 8 bytes.
            align4Len = OriginalFileUtil.RoundTo4ByteBoundary(pwdLen + 1);
            // Versions 0 and 1 store the text in password. Version 2 and later store the same
            // bytes in encryptedPassword. Whichever one is not filled stays empty.
            if (fileVersion < 2)
            {
                password = OriginalFileUtil.GetString(
                    br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))),
                    pwdLen,
                    Encoding.ASCII);
            }
            else
            {
                encryptedPassword = OriginalFileUtil.GetString(
                    br.ReadBytes(Math.Max(0, Math.Min(elemLength, align4Len))),
                    pwdLen,
                    Encoding.ASCII);
            }

            // ユーザ情報を作成
            return new UserInfo(userID, userName, password, encryptedPassword);
        }
        #endregion
    }
}
