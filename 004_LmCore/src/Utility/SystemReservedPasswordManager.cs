/*
 * Maps an entered password to one of four user roles and tracks the current role. Setting
 * CurrentPassword stores the text, derives the role again, and raises ModeChanged only when the
 * role differs from the previous one. ValidatePassword derives a role without changing any state.
 * DetermineUserRole yields a single role, never a combination, so at most one of the Is...Mode
 * flag checks is true at a time.
 */
using LmCore.Utility;
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// システム予約パスワードの管理を行うクラス
    /// </summary>
    /// <remarks>
    /// パスワードが変更された場合、モードも変更となる可能性があります。モードが変更されたらイベント通知を行います。
    /// </remarks>
    public class SystemReservedPasswordManager : ISystemReservedPasswordProvider
    {
        /// <summary>
        /// 権限設定区分
        /// </summary>
        [Flags]
        private enum UserRoleType
        {
            /// <summary>
            /// 通常
            /// </summary>
            Normal = 0,
            /// <summary>
            /// 製造権限
            /// </summary>
            Manufacture = 1,
            /// <summary>
            /// 機種依存権限
            /// </summary>
            Service = 1 << 1,
            /// <summary>
            /// 開発権限
            /// </summary>
            Development = 1 << 2
        }

        #region private フィールド

        /// <summary>
        /// A role is selected only by an exact, case-sensitive match with one of these constants.
        /// Any other text, including null or empty, gives Normal.
        /// </summary>
        private const string PASS_MANUFACTURE = "<MANUFACTURE_PASSWORD>";
        private const string PASS_SERVICE = "<SERVICE_PASSWORD>";
        private const string PASS_DEVELOPMENT = "<DEVELOPMENT_PASSWORD>";

        /// <summary>
        /// Starts as Normal, the enum's zero value, so a first unrecognised password raises no
        /// event.
        /// </summary>
        private UserRoleType _currentUserRole;
        private string currentPassword = string.Empty;

        #endregion

        #region public イベント

        /// <summary>
        /// モードが変更されたときに発生するイベントです。
        /// </summary>
        public event EventHandler ModeChanged;

        #endregion

        #region public プロパティ

        /// <summary>
        /// 入力パスワードを設定/取得します。
        /// </summary>
        /// <remarks>
        /// パスワードを設定すると、パスワードを評価し、モードの変更があれば、変更イベントを発生します。
        /// </remarks>
        public string CurrentPassword
        {
            get { return currentPassword; }
            set
            {
                currentPassword = value;
                OnPasswordEntered(value);
            }
        }

        /// <summary>
        /// 製造モードであるかどうかを取得します。
        /// </summary>
        public bool IsManufactureMode { get { return _currentUserRole.HasFlag(UserRoleType.Manufacture); } }

        /// <summary>
        /// サービスモードであるかどうかを取得します。
        /// </summary>
        public bool IsServiceMode { get { return _currentUserRole.HasFlag(UserRoleType.Service); } }

        /// <summary>
        /// 開発モードであるかどうかを取得します。
        /// </summary>
        public bool IsDevelopmentMode { get { return _currentUserRole.HasFlag(UserRoleType.Development); } }

        #endregion

        #region public メソッド

        /// <summary>
        /// 指定されたパスワードが有効か検証する
        /// </summary>
        /// <param name="password">検証データ</param>
        /// <returns>パスワードが有効であればtrue</returns>
        public bool ValidatePassword(string password)
        {
            UserRoleType userRole = DetermineUserRole(password);
            // True for any of the three reserved passwords. Nothing is stored and no event is
            // raised.
            return userRole != UserRoleType.Normal;
        }

        #endregion

        #region private メソッド

        private void OnPasswordEntered(string newPassword)
        {
            UserRoleType oldRole = _currentUserRole;
            UserRoleType newRole = DetermineUserRole(newPassword);
            // Roles are compared, not passwords. Switching between two unrecognised passwords, or
            // entering the same reserved password again, raises no event.
            if (oldRole != newRole)
            {
                _currentUserRole = newRole;
                // The role is updated before the event, so handlers that read the Is...Mode
                // properties see the new mode.
                ModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private UserRoleType DetermineUserRole(string password)
        {
            var role = UserRoleType.Normal;
            if (!String.IsNullOrEmpty(password))
            {
                switch (password)
                {
                    case PASS_MANUFACTURE:
                        role = UserRoleType.Manufacture;
                        break;
                    case PASS_SERVICE:
                        role = UserRoleType.Service;
                        break;
                    case PASS_DEVELOPMENT:
                        role = UserRoleType.Development;
                        break;
                    default:
                        break;
                }
            }
            return role;
        }

        #endregion
    }
}
