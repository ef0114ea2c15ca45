/*
 * Holds the type codes shared by the auth readers and writers: file types, versions, primary-list
 * types and element types, for both the user file and the settings file.
 */
using System;

namespace LmConv.AuthFile
{
    /// <summary>
    /// 認証ユーザファイル・認証設定ファイルの種別値です。
    /// </summary>
    internal static class AuthUsersSpec
    {
        internal const UInt16 FileType = 0x3101;                 // ファイルタイプ AuthUsers
        internal const UInt16 FileVersion = 2;                   // 版数 2 からパスワードはハッシュ値
        /// <summary>
        /// A primary type may share its number with a file type or element type; these values go
        /// into different header fields.
        /// </summary>
        internal const UInt16 PrimType_GroupInfoList = 0x3101;   // プライマリタイプ GroupInfoList
        internal const UInt16 PrimType_UserInfoList = 0x3102;    // プライマリタイプ UserInfoList
        internal const UInt16 ElemType_GroupInfo = 0x3101;       // エレメンタリタイプ GroupInfo
        internal const UInt16 ElemType_UserInfo = 0x3102;        // エレメンタリタイプ UserInfo

        internal const UInt16 SettingsFileType = 0x3102;                   // ファイルタイプ AuthSettings
        /// <summary>
        /// Written by AuthSettingsWriter; AuthSettingsReader passes the version it reads to its
        /// callbacks, which do not branch on it.
        /// </summary>
        internal const UInt16 SettingsFileVersion = 1;
        internal const UInt16 PrimType_EditableSettingList = 0x3201;       // プライマリタイプ EditableSettingList
        internal const UInt16 PrimType_ExecutableOperationList = 0x3202;   // プライマリタイプ ExecutableOperationList
        internal const UInt16 PrimType_EditableRangeList = 0x3203;         // プライマリタイプ EditableRangeList
        internal const UInt16 ElemType_EditableSetting = 0x3201;
        internal const UInt16 ElemType_ExecutableOperation = 0x3202;
        internal const UInt16 ElemType_EditableRange = 0x3203;
    }
}
