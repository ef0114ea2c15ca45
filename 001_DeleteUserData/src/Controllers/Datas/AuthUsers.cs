/*
 * Holds the group and user lists read from the marker's user-management file and answers questions
 * about the single legacy user. Normalize filters both lists in place. It checks groups first and
 * collects their IDs, then keeps only the users that point at one of those IDs, so the group pass
 * must run before the user pass. GetLegacyUser recognizes the legacy layout: one group and one
 * nameless user with group ID 0. HasLegacyUserPassword and VerifyLegacyUserPassword both build on
 * that user.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DeleteUserData.Controllers.Datas
{
    /// <summary>
    /// レーザーマーカー本体に設定されている初期設定ファイルの情報を保持する
    /// </summary>
    public class AuthUsers
    {
        /// <summary>
        /// ユーザー管理情報として保持可能なユーザー管理情報数
        /// </summary>
        const int MaxUserCount = 100;

        /// <summary>
        /// マーカー本体内で使われているユーザー管理情報格納先ファイル番号の開始番号
        /// </summary>
        const int FirstAuthSettingsFileNo = 130967;

        /// <summary>
        /// マーカー本体内で使われているユーザー管理情報格納先ファイル番号の終了番号
        /// </summary>
        const int LastAuthSettingsFileNo = FirstAuthSettingsFileNo + MaxUserCount - 1;

        /// <summary>
        /// 旧仕様時のユーザーのグループID
        /// </summary>
        const ushort FirstUserGroupId = 0;

        /// <summary>
        /// グループ情報リスト
        /// </summary>
        private readonly IList<GroupInfo> _groupInfoList;

        /// <summary>
        /// ユーザー情報リスト
        /// </summary>
        private readonly IList<UserInfo> _userInfoList;

        /// <summary>
        /// ユーザー管理情報を空にして初期化したインスタンスを生成する
        /// </summary>
        internal AuthUsers()
        {
            _groupInfoList = new List<GroupInfo>();
            _userInfoList = new List<UserInfo>();
        }

        /// <summary>
        /// 指定した情報でユーザー管理情報を初期化したインスタンスを生成する
        /// </summary>
        /// <param name="groups">グループ情報リスト</param>
        /// <param name="users">ユーザー情報リスト</param>
        internal AuthUsers(IEnumerable<GroupInfo> groups, IEnumerable<UserInfo> users)
        {
            // ToList copies both inputs into new lists, so later changes to the caller's sequences
            // do not reach this instance. A null input becomes an empty list.
            _groupInfoList = groups?.ToList() ?? new List<GroupInfo>();
            _userInfoList = users?.ToList() ?? new List<UserInfo>();
        }

        /// <summary>
        /// グループ情報リストを取得する
        /// </summary>
        internal IEnumerable<GroupInfo> GroupInfoList => _groupInfoList;

        /// <summary>
        /// ユーザー情報リストを取得する
        /// </summary>
        internal IEnumerable<UserInfo> UserInfoList => _userInfoList;

        /// <summary>
        /// 格納されているグループ情報の数を取得する
        /// </summary>
        /// <returns>グループ情報の数</returns>
        internal uint GetGroupCount() => (uint)_groupInfoList.Count;

        /// <summary>
        /// 格納されているユーザー情報の数を取得する
        /// </summary>
        /// <returns>ユーザー情報の数</returns>
        internal uint GetUserCount() => (uint)_userInfoList.Count;

        /// <summary>
        /// 旧仕様時のユーザー情報を取得する
        /// </summary>
        /// <returns>ユーザー情報、取得できないと判断した場合はnull</returns>
        private UserInfo GetLegacyUser()
        {
            // グループとユーザーの数が共に1つの場合のみ、旧仕様によるユーザー管理が設定されている設備と判断する
            if (1u != GetGroupCount() || 1u != GetUserCount())
            {
                // Any other count, including zero groups or zero users, means there is no legacy
                // user.
                return null;
            }

            var firstUserInfo = _userInfoList.First();

            // ユーザー名は無しかつ属性も無しであれば、旧仕様時のユーザー情報とする
            if (firstUserInfo.GroupId != FirstUserGroupId ||
                !string.IsNullOrEmpty(firstUserInfo.Name))
            {
                return null;
            }

            return firstUserInfo;
        }

        /// <summary>
        /// 旧仕様時のユーザーに対して、管理パスワードを設定しているかどうかを取得する
        /// </summary>
        /// <returns>true: 管理パスワードを設定している、false: 管理パスワードを設定いていない/判断できない</returns>
        public bool HasLegacyUserPassword()
        {
            var firstUserInfo = this.GetLegacyUser();
            // Returns true when the legacy user has a non-empty plain password or any decoded
            // hash. With no legacy user, both tests fail and the result is false.
            return !string.IsNullOrEmpty(firstUserInfo?.Password) ||
                firstUserInfo?.PasswordHash != null;
        }

        /// <summary>
        /// 旧仕様時のユーザーのパスワードが入力されたパスワードと一致するかどうかを確認する
        /// </summary>
        /// <param name="password">ユーザーが入力したパスワード</param>
        /// <returns>パスワード検証結果、一致する場合はtrue、これ以外はfalse</returns>
        public bool VerifyLegacyUserPassword(string password)
        {
            var firstUserInfo = this.GetLegacyUser();
            // A hash takes precedence: when PasswordHash is set, the plain Password is not
            // consulted.
            if (firstUserInfo?.PasswordHash != null)
            {
                // パスワードハッシュだけがセットされている場合は、ユーザーが入力したパスワードからハッシュ値を計算して
                // 比較を行う
                if (string.IsNullOrEmpty(password))
                {
                    // 入力されていない場合は一致しないと即判断する
                    return false;
                }

                using (var hash = SHA256.Create())
                {
                    // The input is encoded as UTF-8 and hashed with SHA-256, giving 32 bytes.
                    // SequenceEqual also compares lengths, so a stored hash decoded from anything
                    // other than 64 hex digits never matches.
                    var inputHash = hash.ComputeHash(Encoding.UTF8.GetBytes(password));
                    return firstUserInfo.PasswordHash.SequenceEqual(inputHash);
                }
            }
            else
            {
                // パスワードが何も設定されていない時は、何も値の入っていない文字列と比較する
                return (firstUserInfo?.Password == null) ||
                    (string.CompareOrdinal(firstUserInfo.Password, password) == 0);
            }
        }

        /// <summary>
        /// 収集した情報が致命的な不備が含まれていないかを検査した上で、ユーザー管理情報を修正する
        /// </summary>
        internal void Normalize()
        {
            // Collects each accepted group ID. It is used both to drop duplicate groups and to
            // filter users afterwards.
            var validIds = new List<ushort>();

            // 範囲から外れるグループ情報を削除する
            var groupList = new List<GroupInfo>(_groupInfoList);
            // The live list is cleared and refilled from a snapshot, so rejected groups are simply
            // not re-added and the survivors keep their original order.
            _groupInfoList.Clear();
            foreach (var groupInfo in groupList)
            {
                var currentGroupId = groupInfo.GroupId;
                // Only the first group with a given ID survives. Later duplicates are dropped even
                // when their file number is valid.
                if (validIds.Contains(currentGroupId))
                {
                    continue;
                }

                // グループ情報の使用先ファイル番号がユーザー管理情報の使用先ファイル番号の範囲内にあるか確認する
                var fileNo = (int)groupInfo.FileNo;
                // The accepted range is 130967 to 131066 inclusive, 100 numbers. For example,
                // FileNo 131066 is kept and 131067 is dropped; a uint too large for int turns
                // negative and is dropped too.
                if (fileNo < FirstAuthSettingsFileNo || LastAuthSettingsFileNo < fileNo)
                {
                    continue;
                }

                // 使用先情報が不正な値になっていないグループ情報であれば使用可とする
                _groupInfoList.Add(groupInfo);
                validIds.Add(currentGroupId);

                // ユーザー管理数の上限に達した場合は中断する
                if (_groupInfoList.Count == MaxUserCount)
                {
                    break;
                }
            }

            // 存在しないユーザー属性を指定している場合、ユーザー情報を削除する
            var userList = new List<UserInfo>(_userInfoList);
            _userInfoList.Clear();
            foreach (var userInfo in userList)
            {
                // 正常な属性指定以外は無視する
                if (!validIds.Contains(userInfo.GroupId))
                {
                    continue;
                }

                // ユーザー情報を格納する
                _userInfoList.Add(userInfo);

                // ユーザー管理数の上限に達した場合は中断する
                if (_userInfoList.Count == MaxUserCount)
                {
                    // Users are capped at 100 in the same way as groups.
                    break;
                }
            }
        }
    }
}
