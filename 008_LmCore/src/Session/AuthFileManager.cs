/*
 * Reads and writes the board's authentication data through a FileManager, in one of two formats.
 * The newer format is a users file plus one settings file, picked through the file numbers in the
 * users' group entries. The older format is a single serialized file. Reading tries the new format
 * only when the function-limit checker reports support, then converts the legacy file, and as a
 * last step builds a default AuthFile. Writing uses the same support check to choose the format,
 * and CanWrite and AddAuthFileSize measure that same choice beforehand. Initialize must supply the
 * FileManager before any read or write, or those paths throw InvalidOperationException.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using LmConv.AuthFile;
using LmConv.Common;

using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Utility;

namespace LmCore.Session
{
    public class AuthFileManager
    {
        #region -- Fields,Constructor --

        /// <summary>
        /// Fixed file number under which the users part of the new format is both looked up and
        /// sent.
        /// </summary>
        private const int AuthUsersFileNo = 131067;

        /// <summary>
        /// Fixed file number of the single legacy file. It is used when reading the fallback and
        /// when writing for boards without new-format support.
        /// </summary>
        private const int LegacyAuthSettingsFileNo = 131070;

        /// <summary>
        /// Assigned only by Initialize. Every read and write path checks it through
        /// ThrowIfNotInitialized before touching the file system.
        /// </summary>
        private FileManager _fileManager;

        /// <summary>
        /// Leaves the manager unusable until Initialize is called with a FileManager.
        /// </summary>
        internal AuthFileManager()
        {
        }

        internal void Initialize(FileManager fileManager)
        {
            this._fileManager = fileManager;
        }

        private void ThrowIfNotInitialized()
        {
            if (this._fileManager == null) { throw new System.InvalidOperationException("AuthFileManager is initialized."); }
        }
        #endregion

        #region -- Read --

        /// <summary>
        /// Static so that AddAuthFileSize can use it without an instance. The same answer decides
        /// both which format is read first and which format is written.
        /// </summary>
        internal static bool IsAuthFileSupported(IFunctionLimitChecker funcLimChecker)
        {
            // 機能制限
            return funcLimChecker.IsSupported(FunctionLimitKeys.AuthFile);
        }

        /// <summary>
        /// Falls back in three steps: new format (only when supported), then the legacy file
        /// converted to an AuthFile, then a default file with no users. For example, on a supported
        /// board with no users file, ReadAuthFileCore returns null and the legacy file is tried. If
        /// that is absent too, Convert receives null, and whether the default step runs depends on
        /// what Convert returns for it.
        /// </summary>
        internal AuthFile ReadAuthFile(IFunctionLimitChecker funcLimChecker)
        {
            AuthFile authFile = null;

            // 新形式
            if (IsAuthFileSupported(funcLimChecker))
            {
                authFile = this.ReadAuthFileCore();
            }

            // 旧形式
            if (authFile == null)
            {
                AccessAuthorities legacyAuth = this.ReadLegacyAuthSettings();
                authFile = AuthFileConverter.GetInstance().Convert(legacyAuth);
            }

            // データなし
            if (authFile == null)
            {
                authFile = AuthFile.CreateDefaultFile(null);
            }

            return authFile;
        }

        /// <summary>
        /// Returns null when there is no users file, so ReadAuthFile falls back to the legacy
        /// format. Otherwise it walks the groups and builds the AuthFile from the users plus the
        /// settings of the first group that has an existing, in-range settings file.
        /// </summary>
        private AuthFile ReadAuthFileCore()
        {
            LmFileInfo userFileInfo = this.ReadAuthUsersInfo();
            if (userFileInfo == null) { return null; }

            bool emptyAuthUsers = false;
            AuthUsers authUsers = this.ReadAuthUsers(userFileInfo);
            if (authUsers == null)
            {
                // 読み込めるデータがなければ既定値を使用
                authUsers = AuthUsers.CreateDefaultUsers();
                // Records that the users came from defaults. If no settings file is then found,
                // null is returned instead of a default file, so ReadAuthFile moves on to the
                // legacy file.
                emptyAuthUsers = true;
            }

            AuthFile authFile = null;
            // Guards against a users object without a group list; an empty sequence simply skips
            // the loop.
            IEnumerable<GroupInfo> groupInfoList = authUsers?.GroupInfoList ?? Enumerable.Empty<GroupInfo>();
            foreach (GroupInfo groupInfo in groupInfoList)
            {
                // The group's file number names the settings file to look up for this group.
                int fno = (int)groupInfo.FileNo;

                LmFileInfo settingsFileInfo = this.ReadAuthSettingsInfo(fno);
                if (settingsFileInfo != null)
                {
                    AuthSettings authSettings = this.ReadAuthSettings(settingsFileInfo);
                    if (authSettings == null)
                    {
                        // 読み込めるデータがなければ既定値を使用
                        authSettings = new AuthSettings();
                    }

                    authFile = new AuthFile(authUsers, authSettings, fno);
                    // Only the first group with an existing settings file is used; later groups
                    // are never read.
                    break;
                }
            }

            // A readable users file with no matching settings file still produces a file, built by
            // CreateDefaultFile around the users that were read.
            if ((authFile == null) && !emptyAuthUsers)
            {
                authFile = AuthFile.CreateDefaultFile(authUsers);
            }

            return authFile;
        }

        /// <summary>
        /// Returns the info of the fixed users file, or null when FileManager reports no such file.
        /// </summary>
        private LmFileInfo ReadAuthUsersInfo()
        {
            this.ThrowIfNotInitialized();

            int fno = AuthUsersFileNo;
            LmFileInfo fileInfo = this._fileManager.GetFileInfo(fno);

            return fileInfo;
        }

        private AuthUsers ReadAuthUsers(LmFileInfo fileInfo)
        {
            this.ThrowIfNotInitialized();

            if (fileInfo == null) { return null; }

            using (MemoryStream stream = new System.IO.MemoryStream())
            {
                // A failed retrieve is treated like a missing file. The null result makes
                // ReadAuthFileCore use default users.
                if (this._fileManager.RetrieveFile(fileInfo.Fileno, stream) == false) { return null; }

                AuthUsersReader reader = new AuthUsersReader();

                // Nullの場合はファイル不正と判断する
                AuthUsers authUsers = reader.Read(stream, EncodingBox.UTF8);

                return authUsers;
            }
        }

        private LmFileInfo ReadAuthSettingsInfo(int fno)
        {
            this.ThrowIfNotInitialized();

            // Numbers outside the settings range count as having no settings file, so the caller
            // goes on to the next group.
            if (!LmFileSpec.IsInRangeAuthSettingsFileNo(fno)) { return null; }

            LmFileInfo fileInfo = this._fileManager.GetFileInfo(fno);

            return fileInfo;
        }

        private AuthSettings ReadAuthSettings(LmFileInfo fileInfo)
        {
            this.ThrowIfNotInitialized();

            if (fileInfo == null) { return null; }

            using (MemoryStream stream = new System.IO.MemoryStream())
            {
                // A failed retrieve returns null, and ReadAuthFileCore then substitutes an empty
                // AuthSettings.
                if (this._fileManager.RetrieveFile(fileInfo.Fileno, stream) == false) { return null; }

                AuthSettingsReader reader = new AuthSettingsReader();

                // Nullの場合はファイル不正と判断する
                AuthSettings authSettings = reader.Read(stream, EncodingBox.UTF8);

                return authSettings;
            }
        }
        #endregion

        #region -- Read(Legacy) --

        /// <summary>
        /// Returns null when the legacy file is missing or cannot be retrieved; otherwise it
        /// returns the deserialized object.
        /// </summary>
        private AccessAuthorities ReadLegacyAuthSettings()
        {
            this.ThrowIfNotInitialized();

            int fno = LegacyAuthSettingsFileNo;
            LmFileInfo fileInfo = this._fileManager.GetFileInfo(fno);
            if (fileInfo == null) { return null; }

            using (MemoryStream stream = new System.IO.MemoryStream())
            {
                if (this._fileManager.RetrieveFile(fno, stream) == false) { return null; }

                // Rewinds so deserialization starts at the first byte of what RetrieveFile put
                // into the stream.
                stream.Position = 0;
                AccessAuthorities auth = SerializationUtil.GetInstance().DeserializeAccessAuthorities(stream);
                return auth;
            }
        }
        #endregion

        #region -- Write --

        /// <summary>
        /// Only measures; nothing is written. The checker is bound to the current FileManager and
        /// given the size of whatever Write would send. It returns false with a capacity message
        /// when space is short, otherwise true with an empty message.
        /// </summary>
        internal bool CanWrite(AuthFile authFile, IFunctionLimitChecker funcLimChecker, out string errorMessage)
        {
            this.ThrowIfNotInitialized();

            using (ClusterCapacityChecker capacityChecker = new ClusterCapacityChecker(this._fileManager))
            {
                AddAuthFileSize(authFile, funcLimChecker, capacityChecker);

                if (capacityChecker.HasCapacity() == false)
                {
                    errorMessage = ClusterCapacityCheckerFacade.BuildCapacityErrorMessage();
                    return false;
                }
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Adds the size of the format that Write would pick for the same checker answer, so the
        /// capacity check matches the later write. For unsupported boards the AuthFile is converted
        /// first and the legacy object is measured.
        /// </summary>
        internal static void AddAuthFileSize(AuthFile authFile, IFunctionLimitChecker funcLimChecker, ClusterCapacityChecker capacityChecker)
        {
            ThrowIf.Null(authFile, nameof(authFile));
            ThrowIf.Null(capacityChecker, nameof(capacityChecker));

            if (IsAuthFileSupported(funcLimChecker))
            {
                capacityChecker.ReflectAuthFileSizeChange(authFile);
            }
            else
            {
                AccessAuthorities legacyAuth = AuthFileConverter.GetInstance().Convert(authFile);
                capacityChecker.ReflectAuthFileSizeChange(legacyAuth);
            }
        }

        internal void Write(AuthFile authFile, IFunctionLimitChecker funcLimChecker)
        {
            // A null AuthFile is silently ignored here, while the private overloads throw on null.
            if (authFile == null) { return; }

            if (IsAuthFileSupported(funcLimChecker))
            {
                this.Write(authFile);
            }
            else
            {
                AccessAuthorities legacyAuth = AuthFileConverter.GetInstance().Convert(authFile);
                this.Write(legacyAuth);
            }
        }

        private void Write(AuthFile authFile)
        {
            ThrowIf.Null(authFile, nameof(authFile));

            this.ThrowIfNotInitialized();

            // One timestamp is shared so the users file and the settings file carry the same
            // modified time.
            System.DateTime dateModified = System.DateTime.Now;

            LmFileInfo usersFileInfo = this.CreateAuthUsersFileInfo(dateModified);
            AuthUsersWriter usersWriter = new AuthUsersWriter(authFile.Users);
            // The users file is always sent first, whatever FileNo holds.
            this.Write(usersFileInfo, usersWriter, EncodingBox.UTF8);

            int? fileNo = authFile.FileNo;
            if (fileNo.HasValue)
            {
                int baseFno = fileNo.Value;
                // A null FileNo or an out-of-range number ends the write after the users file, so
                // no settings file is sent.
                if (!LmFileSpec.IsInRangeAuthSettingsFileNo(baseFno)) { return; }

                LmFileInfo fileInfo = this.CreateAuthSettingsFileInfo(baseFno, dateModified);
                AuthSettingsWriter writer = new AuthSettingsWriter(authFile.Settings);
                this.Write(fileInfo, writer, EncodingBox.UTF8);
            }
        }

        private void Write(LmFileInfo fileInfo, OriginalFileWriter writer, Encoding encoding)
        {
            ThrowIf.Null(fileInfo, nameof(fileInfo));
            ThrowIf.Null(writer, nameof(writer));
            ThrowIf.Null(encoding, nameof(encoding));

            using (MemoryStream stream = new System.IO.MemoryStream())
            {
                // When the writer reports failure, nothing is sent for that file and the caller is
                // not told.
                if (writer.Write(stream, encoding) == false) { return; }

                // Rewinds after writing so SendFile reads the serialized content from its start.
                stream.Position = 0;
                this._fileManager.SendFile(fileInfo, stream);
            }
        }

        private void Write(AccessAuthorities legacyAuth)
        {
            ThrowIf.Null(legacyAuth, nameof(legacyAuth));

            this.ThrowIfNotInitialized();

            using (MemoryStream stream = new System.IO.MemoryStream())
            {
                SerializationUtil.GetInstance().SerializeAccessAuthorities(legacyAuth, stream);

                stream.Position = 0;
                int fileNo = LegacyAuthSettingsFileNo;
                // The legacy file always goes to the fixed legacy number, stamped with the current
                // time. The trailing -1 is the same value passed for the new-format file infos.
                LmFileInfo fileInfo = new LmFileInfo(fileNo, LmFileType.AUTH, LmFileSpec.AUTH_FILENAME, System.DateTime.Now, -1);

                this._fileManager.SendFile(fileInfo, stream);
            }
        }

        private LmFileInfo CreateAuthUsersFileInfo(System.DateTime dateModified)
        {
            int fno = AuthUsersFileNo;
            LmFileInfo fileInfo = new LmFileInfo(fno, LmFileType.AuthUsers, LmFileSpec.AUTH_USERS_FILENAME, dateModified, -1);

            return fileInfo;
        }

        private LmFileInfo CreateAuthSettingsFileInfo(int fno, System.DateTime dateModified)
        {
            LmFileInfo fileInfo = new LmFileInfo(fno, LmFileType.AuthSettings, LmFileSpec.AUTH_SETTINGS_FILENAME, dateModified, -1);

            return fileInfo;
        }
        #endregion
    }
}
