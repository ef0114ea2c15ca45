/*
 * Implements IWinFileSystem over System.IO, turning most failures into false, null, zero or an
 * empty string instead of exceptions. Existence and size checks share InternalGetFileSizeInBytes.
 * It first asks IsOnNetwork whether the path is a UNC path or sits on a network drive, then reads
 * the length from FileInfo for local files or from a read-only FileStream otherwise. The
 * write-permission checks read the access rules of the file, its parent folder or the folder
 * itself, and HasPermission weighs those rules against the current Windows user, using IsInRole to
 * match each rule's identity. CreateFileStream and the access-control reads do not catch, so their
 * exceptions reach the caller.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace LmCore.Utility
{
    /// <summary>
    /// IWinFileSystemを実装したクラスです。
    /// </summary>
    internal class WinFileSystemWrapper : IWinFileSystem
    {
        #region Constants
        /// <summary>
        /// ディレクトリ作成の再試行回数
        /// </summary>
        private const int RetryCount = 10;

        /// <summary>
        /// ディレクトリ作成を待機するミリ秒
        /// </summary>
        private const int MillisecondsTimeout = 50;
        #endregion Constants

        #region Methods(Public)
        /// <summary>
        /// 指定したファイルが存在するかどうかを確認する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool FileExists(string path)
        {
            // A file counts as existing only if its size can be read. On a network path this means
            // it must open with FileShare.Read, so a file another process holds open for writing
            // reports false.
            return (InternalGetFileSizeInBytes(path) != null);
        }

        /// <summary>
        /// 指定したファイルサイズを取得する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public long GetFileSizeInBytes(string path)
        {
            long? result = InternalGetFileSizeInBytes(path);
            // A missing or unreadable file and an empty file both give 0, so callers cannot tell
            // them apart from this value.
            return (result == null) ? 0 : (long)result;
        }

        /// <summary>
        /// 現在の作業ディレクトリのパスを取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurrentDirectory()
        {
            try
            {
                return Directory.GetCurrentDirectory();
            }
            catch
            {
                // Any failure to read the working directory comes back as an empty string rather
                // than an exception.
                return string.Empty;
            }
        }

        /// <summary>
        /// 指定したディレクトリが存在するかどうかを確認する。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool DirectoryExists(string path)
        {
            try
            {
                // A null or empty path gives false without touching the file system.
                if (string.IsNullOrEmpty(path))
                    return false;

                // ※File.Exists は Directory.Exists より先に判定する事
                if (File.Exists(path))
                    return false;

                return Directory.Exists(path);
            }
            catch
            {
                // Any exception from the checks above also gives false.
                return false;
            }
        }

        /// <summary>
        /// 指定したパスを基にディレクトリが存在しないときにのみ作成する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool TryCreateDirectory(string path)
        {
            // A null or empty path counts as success, and nothing is created.
            if (string.IsNullOrEmpty(path))
                return true;

            // An existing directory also counts as success without calling CreateDirectory.
            if (Directory.Exists(path))
                return true;

            try
            {
                Directory.CreateDirectory(path);
            }
            catch
            {
                // Any exception from CreateDirectory gives false, and the polling below is
                // skipped.
                return false;
            }

            // 作成を確認
            for (int i = 0; i < RetryCount; i++)
            {
                // The new directory is polled up to RetryCount times with a MillisecondsTimeout
                // pause after each miss. In the worst case that is 10 × 50 = 500 ms before giving
                // up with false.
                if (!Directory.Exists(path))
                {
                    Thread.Sleep(MillisecondsTimeout);
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定したパス文字列がディレクトリを表しているか。
        /// </summary>
        /// <remarks>
        /// パスが存在しない場合や失敗した時は null を返す
        /// </remarks>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool? PathIsDirectory(string path)
        {
            try
            {
                bool? result = null;
                // A path that names neither a directory nor a file leaves result null, so null
                // means "does not exist" as well as "failed".
                if (Directory.Exists(path) || File.Exists(path))
                {
                    // ファイルやフォルダが存在する場合
                    FileAttributes attributes = File.GetAttributes(path);
                    // The Directory attribute decides the answer, so a path with that attribute
                    // gives true and a plain file gives false.
                    result = attributes.HasFlag(FileAttributes.Directory);
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// ファイルストリームを作成する
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="mode"></param>
        /// <param name="access"></param>
        /// <param name="share"></param>
        /// <returns></returns>
        public FileStream CreateFileStream(string filepath, FileMode mode, FileAccess access, FileShare share)
        {
            // No exception handling here. The caller owns the returned stream and must dispose it.
            return new FileStream(filepath, mode, access, share);
        }

        /// <summary>
        /// 指定したファイルへの書き込み権限を持っているかを判定する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool HasWriteFilePermission(string path)
        {
            // A null or empty path is treated as having no write permission.
            if (string.IsNullOrEmpty(path))
                return false;

            if (WinFileSystemHelper.FileExists(path))
            {
                // ファイルが既に存在する場合
                var fileInfo = new FileInfo(path);
                // GetAccessRules(true, true, typeof(SecurityIdentifier)) returns explicit and
                // inherited rules with identities given as SIDs, which is the form IsInRole checks
                // first.
                var accessControl = fileInfo.GetAccessControl();
                var authorizationRuleCollection = accessControl?.GetAccessRules(true, true, typeof(SecurityIdentifier));
                return HasPermission(authorizationRuleCollection, FileSystemRights.Write);
            }
            else
            {
                // ファイルが存在しない場合は親ディレクトリの権限で判定する
                var fileInfo = new FileInfo(path);
                // For a file that does not exist yet, the parent folder's rules decide. A path
                // with no parent, or with a parent that does not exist, falls through to false.
                var directoryInfo = fileInfo.Directory;
                if (directoryInfo != null && directoryInfo.Exists)
                {
                    var directorySecurity = fileInfo.Directory.GetAccessControl();
                    var authorizationRuleCollection = directorySecurity?.GetAccessRules(true, true, typeof(SecurityIdentifier));
                    return HasPermission(authorizationRuleCollection, FileSystemRights.Write);
                }
            }
            return false;
        }

        /// <summary>
        /// 指定したフォルダへの書き込み権限を持っているかを判定する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool HasWriteDirectoryPermission(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            // ディレクトリパスに対して以下のように実行した場合は、ディレクトリそのものへの権限があるかを判定する
            var directoryInfo = new DirectoryInfo(path);
            if (directoryInfo != null && directoryInfo.Exists)
            {
                // The folder's own rules are checked, not those of a file inside it. Exceptions
                // from reading them are not caught here.
                var directorySecurity = directoryInfo.GetAccessControl();
                var authorizationRuleCollection = directorySecurity?.GetAccessRules(true, true, typeof(SecurityIdentifier));
                return HasPermission(authorizationRuleCollection, FileSystemRights.Write);
            }
            return false;
        }
        #endregion Methods(Public)

        #region Methods(Private)
        /// <summary>
        /// 指定したファイルのサイズを取得します。
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns>取得できない場合は null を返します。</returns>
        private long? InternalGetFileSizeInBytes(string filepath)
        {
            // A null or empty path is rejected here before IsOnNetwork, so its argument guard is
            // never reached from this method.
            if (string.IsNullOrEmpty(filepath))
                return null;

            var isOnNetwork = IsOnNetwork(filepath);
            // When the location cannot be determined, the size is unknown, and FileExists reports
            // false.
            if (isOnNetwork == null)
                return null;

            // ローカル環境の場合
            if (!(bool)isOnNetwork)
            {
                try
                {
                    if (!File.Exists(filepath))
                        return null;
                    var fInfo = new FileInfo(filepath);
                    // Refresh reloads the file's attributes so Length reflects the file as it is
                    // now.
                    fInfo.Refresh();
                    return fInfo.Length;
                }
                catch
                {
                    return null;
                }
            }
            // ネットワーク環境の場合
            else
            {
                try
                {
                    // For network files the length is read from an opened stream; the using block
                    // closes the stream again before the value is returned.
                    using (FileStream fs = WinFileSystemHelper.CreateFileStream(filepath, FileMode.Open,
                                                                       FileAccess.Read, FileShare.Read))
                        return fs.Length;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 指定したファイルがネットワーク上に存在する場合はtrue、
        /// ローカル環境に存在する場合はfalse。
        /// 取得することが不可能な場合は null を返す。
        /// Filepathが指定されていない場合はArgumentException
        /// をスローする。
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        private bool? IsOnNetwork(string filepath)
        {
            // This guard sits outside the try block, so its exception is not turned into null.
            ThrowIf.NullOrEmpty(filepath, nameof(filepath));

            try
            {
                var fileInfo = new FileInfo(filepath);
                fileInfo.Refresh();
                var uri = new Uri(fileInfo.FullName);
                // UNC paths are reported as network files without looking up a drive.
                if (uri.IsUnc) // 対象がUnc パスか否か。
                    return true;

                // ドライブのルートディレクトリフルパスを取得する
                string driveName = fileInfo.Directory?.Root?.FullName ?? fileInfo.FullName;
                var driveInfo = new DriveInfo(driveName);
                // Only DriveType.Network counts as network. Other drive types, such as removable
                // drives, count as local.
                return (DriveType.Network == driveInfo.DriveType);
            }
            catch
            {
                // Any failure, including an invalid path or drive name, gives null.
                return null;
            }
        }

        /// <summary>
        /// 指定した権限のRuleの有無をtrueかfalseでチェック
        /// </summary>
        /// <param name="rules"></param>
        /// <param name="rights"></param>
        /// <returns></returns>
        private static bool HasPermission(AuthorizationRuleCollection rules, FileSystemRights rights)
        {
            // Without rules there is nothing that grants the right, so the answer is false.
            if (rules == null)
                return false;

            // The identity is disposed when the block ends, and the principal built from it is
            // used only inside the block.
            using (var currentIdentity = WindowsIdentity.GetCurrent())
            {
                if (currentIdentity == null)
                    return false;

                bool isAllow = false;
                bool isDeny = false;
                var windowsPrincipal = new WindowsPrincipal(currentIdentity);
                foreach (FileSystemAccessRule rule in rules)
                {
                    // A rule counts only if it contains every bit of the requested rights and its
                    // identity matches the user. FileSystemRights.Write combines several write
                    // bits, so a rule granting WriteData alone is skipped.
                    if (((int)rights != (int)(rule.FileSystemRights & rights)) ||
                        (IsInRole(windowsPrincipal, rule) == false))
                        continue;

                    switch (rule.AccessControlType)
                    {
                        // The first matching explicit rule decides at once: explicit Allow returns
                        // true and explicit Deny returns false. Inherited rules only set flags.
                        case AccessControlType.Allow:
                            if (rule.IsInherited)
                                isAllow = true;
                            else
                                return true;
                            break;
                        case AccessControlType.Deny:
                            if (rule.IsInherited)
                                isDeny = true;
                            else
                                return false;
                            break;
                    }
                }
                // Without a deciding explicit rule, access needs an inherited Allow and no
                // inherited Deny. For example, inherited Allow plus inherited Deny gives false,
                // and no matching rule at all also gives false.
                return (isAllow && (isDeny == false));
            }
        }

        /// <summary>
        /// ロールチェック
        /// </summary>
        /// <param name="principal"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        private static bool IsInRole(WindowsPrincipal principal, FileSystemAccessRule rule)
        {
            var identity = rule.IdentityReference;
            // A rule without an identity cannot be matched to the user.
            if (null == identity)
                return false;

            var value = identity.Value;
            // Identities in SID string form are checked as SIDs, and other strings are checked as
            // role names. The rules this class reads are fetched as SecurityIdentifier, so they
            // take the SID branch.
            if (value.StartsWith("S-1-"))
            {
                var sid = new SecurityIdentifier(value);
                if (principal.IsInRole(sid) == false)
                    return false;
            }
            else if (principal.IsInRole(value) == false)
                return false;

            return true;
        }
        #endregion Methods(Private)

    }
}
