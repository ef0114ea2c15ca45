/*
 * Holds one user's group ID, name, plain password and optional password hash. After construction,
 * Name and Password are never null. The hash arrives as a hexadecimal string, and DecodeFromString
 * turns it into bytes. The copy constructor assigns the same hash array reference instead of
 * duplicating it. Given null, it falls back to group ID 0 and empty strings.
 */
using System.Globalization;

namespace DeleteUserData.Controllers.Datas
{
    /// <summary>
    /// ユーザー情報を保持する
    /// </summary>
    internal class UserInfo
    {
        /// <summary>
        /// 無効なグループIDを示す値
        /// </summary>
        private const ushort InvalidGroupId = 0x0000;

        /// <summary>
        /// 指定した情報でユーザー情報を初期化したインスタンスを生成する
        /// </summary>
        /// <param name="id">グループID</param>
        /// <param name="name">ユーザー名、未設定の場合は空文字列</param>
        /// <param name="password">パスワード、未設定の場合は空文字列</param>
        /// <param name="passwordHashString"><see cref="DecodeFromString"/>でデコード可能な文字列</param>
        internal UserInfo(ushort id, string name, string password, string passwordHashString)
        {
            GroupId = id;
            Name = name ?? string.Empty;
            Password = password ?? string.Empty;

            // A null or empty hash string leaves PasswordHash null, which AuthUsers treats as no
            // hash being set.
            if (!string.IsNullOrEmpty(passwordHashString))
            {
                this.PasswordHash = DecodeFromString(passwordHashString);
            }
        }

        /// <summary>
        /// 指定したユーザー情報をコピーしたインスタンスを生成する
        /// </summary>
        /// <param name="orig">コピー元情報</param>
        internal UserInfo(UserInfo orig)
        {
            GroupId = orig != null ? orig.GroupId : InvalidGroupId;
            Name = orig?.Name ?? string.Empty;
            Password = orig?.Password ?? string.Empty;
            PasswordHash = orig?.PasswordHash;
        }

        /// <summary>
        /// グループID
        /// </summary>
        internal ushort GroupId
        {
            get;
            private set;
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string Name
        {
            get;
            internal set;
        }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password
        {
            get;
            internal set;
        }

        /// <summary>
        /// パスワードのハッシュ値
        /// </summary>
        public byte[] PasswordHash
        {
            get;
            internal set;
        }

        /// <summary>
        /// 文字列を16進数値を扱っているものとしてバイナリデータをデコードする
        /// </summary>
        /// <param name="hexString">デコード元文字列、nullの場合はnull</param>
        /// <returns>デコード結果、hexStringがnullまたは長さが2の倍数でない場合はnull</returns>
        private byte[] DecodeFromString(string hexString)
        {
            if (hexString == null)
            {
                return null;
            }

            // 文字列が2の倍数でない場合はデコード不可とみなす
            if (hexString.Length % 2 != 0)
            {
                return null;
            }

            // 先に領域を確保しておき、変換できた値を格納する
            var ret = new byte[hexString.Length / 2];
            // Each output byte comes from the two characters that start at index * 2; for example,
            // "0aFF" gives { 0x0A, 0xFF }.
            for (int index = 0; index < ret.Length; index++)
            {
                // 指定した位置から2桁を16進数値を扱う数字として数値に変換する
                byte data;
                // Upper- and lower-case hex digits both parse. A pair that does not parse, such as
                // "zz", leaves its byte at 0, and the decode still returns the array.
                if (byte.TryParse(hexString.Substring(index * 2, 2), NumberStyles.HexNumber, null, out data))
                {
                    ret[index] = data;
                }
            }

            return ret;
        }
    }
}
