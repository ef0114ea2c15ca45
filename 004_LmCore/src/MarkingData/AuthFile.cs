/*
 * Holds an authorization configuration: user groups and users with password hashes, plus per-file
 * editable settings, executable operations and editable ID ranges. AuthFile pairs one AuthUsers
 * with one AuthSettings and records which settings file number the pair belongs to. Every
 * container offers a Reconfigure that clears its lists and refills them with per-item copies,
 * which the copy constructors also use. Normalize drops duplicate, disabled or out-of-range
 * entries, with the first occurrence winning. The legacy-user methods act only when the users list
 * has exactly one unnamed user in group zero, the shape CreateDefaultUsers builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmCore.Session;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Root object that owns one users container and one settings container; both fields are
    /// readonly, so Reconfigure changes their contents in place and never replaces the instances.
    /// </summary>
    public class AuthFile
    {
        /// <summary>
        /// Group IDs run from 0 to 99 inclusive. MaxUserCount is the cap that AuthUsers.Normalize
        /// applies to both the group list and the user list; the Invalid values are all zero.
        /// </summary>
        internal const int FirstGroupId = 0;
        internal const int LastGroupId = 99;
        internal const int MaxUserCount = 100;
        internal const UInt16 InvalidGroupId = 0;
        internal const UInt32 InvalidFileNo = 0;
        internal const UInt32 InvalidUnifiedId = 0;

        private readonly AuthUsers _users;
        private readonly AuthSettings _settings;
        /// <summary>
        /// Nullable because the copy constructor given a null original, and therefore
        /// CreateEmptyFile, leaves it without a file number.
        /// </summary>
        private Int32? _fileNo;

        // Internal Constructors

        internal AuthFile(AuthUsers users, AuthSettings settings, Int32 fileNo)
        {
            // A null argument becomes an empty container, so Users and Settings are never null
            // after construction.
            this._users = users ?? new AuthUsers();
            this._settings = settings ?? new AuthSettings();
            this._fileNo = fileNo;
        }

        // Public Constructors

        public AuthFile(AuthFile orig)
        {
            // The AuthUsers and AuthSettings copy constructors accept null and then stay empty, so
            // a null orig gives an empty file with a null FileNo.
            this._users = new AuthUsers(orig?._users);
            this._settings = new AuthSettings(orig?._settings);
            this._fileNo = orig?._fileNo;
        }

        // Internal Factory Methods

        internal static AuthFile CreateEmptyFile()
        {
            // Passing null to the copy constructor is what makes the file empty: no groups, no
            // users, no settings and no file number.
            var file = new AuthFile(null);
            return file;
        }

        internal static AuthFile CreateDefaultFile(AuthUsers users)
        {
            // A null or group-less users container is replaced by the single default group and
            // user. This guarantees First() below has an element to read.
            if (users == null || 0 >= users.GetGroupCount())
            {
                users = AuthUsers.CreateDefaultUsers();
            }
            var settings = new AuthSettings();
            // The file number comes from the first group in list order, not from the group with
            // the lowest number. With default users it is LmFileSpec.FirstAuthSettingsFileNo.
            var minFileNo = users.GroupInfoList.First().FileNo;
            var file = new AuthFile(users, settings, (Int32)minFileNo);
            return file;
        }

        // Public Properties

        public AuthUsers Users
        {
            get { return this._users; }
        }

        public AuthSettings Settings
        {
            get { return this._settings; }
        }

        // Internal Properties

        internal Int32? FileNo
        {
            get { return this._fileNo; }
            set { this._fileNo = value; }
        }

        // Internal Methods

        internal void Normalize()
        {
            // Each container filters its own lists independently. The file number is left
            // untouched.
            this.Users.Normalize();
            this.Settings.Normalize();
        }

        /// <summary>
        /// Copies the contents of source into the existing containers. A null source clears both
        /// containers and sets FileNo to null.
        /// </summary>
        internal void Reconfigure(AuthFile source)
        {
            this.Users.Reconfigure(source?.Users);
            this.Settings.Reconfigure(source?.Settings);
            this.FileNo = source?.FileNo;
        }
    }

    /// <summary>
    /// Three independent lists. Entries are keyed by unified ID, by operation ID, and by the pair
    /// of collection ID and range type. Add updates an existing entry instead of adding a second
    /// one.
    /// </summary>
    public class AuthSettings
    {
        private readonly IList<EditableSetting> _editableSettingList;
        private readonly IList<ExecutableOperation> _executableOperationList;
        private readonly IList<EditableRange> _editableRangeList;

        // Internal Constructors

        internal AuthSettings()
        {
            this._editableSettingList = new List<EditableSetting>();
            this._executableOperationList = new List<ExecutableOperation>();
            this._editableRangeList = new List<EditableRange>();
        }

        /// <summary>
        /// Takes a snapshot of each sequence with ToList, so later changes to the caller's
        /// collections do not reach this object.
        /// </summary>
        internal AuthSettings(IEnumerable<EditableSetting> settings, IEnumerable<ExecutableOperation> operations, IEnumerable<EditableRange> ranges)
        {
            this._editableSettingList = settings?.ToList() ?? new List<EditableSetting>();
            this._executableOperationList = operations?.ToList() ?? new List<ExecutableOperation>();
            this._editableRangeList = ranges?.ToList() ?? new List<EditableRange>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the lists exist before Reconfigure
        /// clears and fills them.
        /// </summary>
        internal AuthSettings(AuthSettings orig)
            : this()
        {
            this.Reconfigure(orig);
        }

        // Internal Properties

        internal IEnumerable<EditableSetting> EditableSettingList
        {
            get { return this._editableSettingList; }
        }

        internal IEnumerable<ExecutableOperation> ExecutableOperationList
        {
            get { return this._executableOperationList; }
        }

        internal IEnumerable<EditableRange> EditableRangeList
        {
            get { return this._editableRangeList; }
        }

        // Internal Methods

        internal UInt32 GetTotalCount()
        {
            // Sum of the three list sizes. For example, 4 settings, 2 operations and 3 ranges give
            // 7... no: 4 + 2 + 3 gives 9.
            UInt32 count = 0;
            count += this.GetSettingCount();
            count += this.GetOperationCount();
            count += this.GetRangeCount();
            return count;
        }

        internal UInt32 GetSettingCount()
        {
            return (UInt32)this._editableSettingList.Count;
        }

        internal UInt32 GetOperationCount()
        {
            return (UInt32)this._executableOperationList.Count;
        }

        internal UInt32 GetRangeCount()
        {
            return (UInt32)this._editableRangeList.Count;
        }

        // Public Methods

        public EditableSetting Find(UInt32 unifiedId)
        {
            // Returns the first match or null. Add relies on the null result to decide between
            // updating an entry and appending one.
            var result = this._editableSettingList.FirstOrDefault(d => d.UnifiedId == unifiedId);
            return result;
        }

        public ExecutableOperation Find(ExecutableOperationId id)
        {
            var result = this._executableOperationList.FirstOrDefault(o => o.OperationId == id);
            return result;
        }

        public EditableRange Find(EditableRangeCollectionId id, EditableRangeType type)
        {
            var result = this._editableRangeList.FirstOrDefault(r => r.CollectionId == id && r.Type == type);
            return result;
        }

        /// <summary>
        /// The definition can withhold a capability. If def.HasEditability is false, isEditable is
        /// forced to false whatever the caller passed, and the same holds for browsability, so a
        /// flag is stored only where the definition permits it.
        /// </summary>
        public void Add(Utility.AuthEditableSettingDefinition def, Boolean isEditable, Boolean isBrowsable)
        {
            Utility.ThrowIf.Null(def, "def");
            var id = def.UnifiedId;
            if (!def.HasEditability)
            {
                isEditable = false;
            }
            if (!def.HasBrowsability)
            {
                isBrowsable = false;
            }
            this.Add(id, isEditable, isBrowsable);
        }

        /// <summary>
        /// Upsert: an existing entry with the same unified ID gets both flags overwritten,
        /// otherwise a new entry is appended. Entries with both flags false are still stored here
        /// and are removed only by Normalize.
        /// </summary>
        private void Add(UInt32 id, Boolean isEditable, Boolean isBrowsable)
        {
            var item = this.Find(id);
            if (item != null)
            {
                item.IsEditable = isEditable;
                item.IsBrowsable = isBrowsable;
                return;
            }
            var newItem = new EditableSetting(id, isEditable, isBrowsable);
            this._editableSettingList.Add(newItem);
        }

        /// <summary>
        /// Same upsert pattern keyed by operation ID. Passing false keeps the entry, with
        /// CanExecute false, until Normalize runs.
        /// </summary>
        public void Add(ExecutableOperationId id, Boolean canExecute)
        {
            var item = this.Find(id);
            if (item != null)
            {
                item.CanExecute = canExecute;
                return;
            }
            var newItem = new ExecutableOperation(id, canExecute);
            this._executableOperationList.Add(newItem);
        }

        /// <summary>
        /// Keyed by the collection and type pair, so one collection can hold a ForEdit entry and a
        /// ForBrowse entry side by side. An existing entry only has its text replaced; a null text
        /// reaches RangeText unchanged on update but becomes empty on creation.
        /// </summary>
        public void Add(EditableRangeCollectionId id, EditableRangeType type, String text)
        {
            var item = this.Find(id, type);
            if (item != null)
            {
                item.RangeText = text;
                return;
            }
            var newItem = new EditableRange(id, type, text);
            this._editableRangeList.Add(newItem);
        }

        /// <summary>
        /// Removes every range of the collection, of any type. Returns true if at least one entry
        /// was removed.
        /// </summary>
        internal Boolean RemoveAll(EditableRangeCollectionId id)
        {
            var removed = false;
            // ToArray takes a snapshot of the matches first; removing from the list while the lazy
            // Where query still enumerates it would throw InvalidOperationException.
            foreach (var item in this._editableRangeList.Where(r => r.CollectionId == id).ToArray())
            {
                removed |= this._editableRangeList.Remove(item);
            }
            return removed;
        }

        internal void Normalize()
        {
            // Each normalizer copies its list, clears it and re-adds only the qualifying items, so
            // relative order is kept.
            this.NormalizeSettings();
            this.NormalizeOperations();
            this.NormalizeRanges();
        }

        private void NormalizeSettings()
        {
            // The first enabled entry for an ID wins. A disabled entry is skipped without
            // recording its ID, so a later duplicate with a flag set is still kept: [5 none, 5
            // edit] keeps the second entry.
            var dedupIds = new List<UInt32>();
            var sourceItems = new List<EditableSetting>(this._editableSettingList);
            this._editableSettingList.Clear();
            foreach (var item in sourceItems)
            {
                var id = item.UnifiedId;
                if (!dedupIds.Contains(id))
                {
                    // An entry with neither flag adds nothing beyond the default, so it is
                    // dropped.
                    if (item.IsEditable || item.IsBrowsable)
                    {
                        this._editableSettingList.Add(item);
                        dedupIds.Add(id);
                    }
                }
            }
        }

        private void NormalizeOperations()
        {
            // Same first-enabled-wins rule as the settings, with entries whose CanExecute is false
            // dropped and not recorded.
            var dedupIds = new List<ExecutableOperationId>();
            var sourceItems = new List<ExecutableOperation>(this._executableOperationList);
            this._executableOperationList.Clear();
            foreach (var item in sourceItems)
            {
                var id = item.OperationId;
                // Enum.IsDefined rejects values cast from integers that have no named member.
                // Unknown is excluded explicitly because it is a defined member.
                if (!dedupIds.Contains(id) && Enum.IsDefined(typeof(ExecutableOperationId), id) && id != ExecutableOperationId.Unknown)
                {
                    if (item.CanExecute)
                    {
                        this._executableOperationList.Add(item);
                        dedupIds.Add(id);
                    }
                }
            }
        }

        private void NormalizeRanges()
        {
            // Duplicates are tracked per type, so each collection keeps at most one ForEdit range
            // and one ForBrowse range.
            var dedupForEditIds = new List<EditableRangeCollectionId>();
            var dedupForBrowseIds = new List<EditableRangeCollectionId>();
            var sourceItems = new List<EditableRange>(this._editableRangeList);
            this._editableRangeList.Clear();
            foreach (var item in sourceItems)
            {
                var id = item.CollectionId;
                if (Enum.IsDefined(typeof(EditableRangeCollectionId), id) && id != EditableRangeCollectionId.Unknown)
                {
                    // An empty range text is treated as no restriction entry and dropped before
                    // its type is checked.
                    if (!String.IsNullOrEmpty(item.RangeText))
                    {
                        var type = item.Type;
                        // The switch has no default, so ranges of any other type, such as Unknown,
                        // are never re-added and disappear here.
                        switch (type)
                        {
                            case EditableRangeType.ForEdit:
                                if (!dedupForEditIds.Contains(id))
                                {
                                    this._editableRangeList.Add(item);
                                    dedupForEditIds.Add(id);
                                }
                                break;
                            case EditableRangeType.ForBrowse:
                                if (!dedupForBrowseIds.Contains(id))
                                {
                                    this._editableRangeList.Add(item);
                                    dedupForBrowseIds.Add(id);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the lists first, so a null source leaves all three empty. Each item is rebuilt
        /// through its copy constructor, so later changes to this object's entries do not affect
        /// the source.
        /// </summary>
        public void Reconfigure(AuthSettings source)
        {
            this._editableSettingList.Clear();
            this._executableOperationList.Clear();
            this._editableRangeList.Clear();
            if (source != null)
            {
                foreach (var e in source._editableSettingList)
                {
                    this._editableSettingList.Add(new EditableSetting(e));
                }
                foreach (var e in source._executableOperationList)
                {
                    this._executableOperationList.Add(new ExecutableOperation(e));
                }
                foreach (var e in source._editableRangeList)
                {
                    this._editableRangeList.Add(new EditableRange(e));
                }
            }
        }
    }

    /// <summary>
    /// One setting's permission, keyed by unified ID. The ID is fixed after construction; only the
    /// two flags can be changed, by code inside this assembly.
    /// </summary>
    public class EditableSetting
    {
        internal EditableSetting(UInt32 id, Boolean isEditable, Boolean isBrowsable)
        {
            this.UnifiedId = id;
            this.IsEditable = isEditable;
            this.IsBrowsable = isBrowsable;
        }

        /// <summary>
        /// A null original yields ID 0 with both flags false, and such an entry is dropped by
        /// Normalize.
        /// </summary>
        internal EditableSetting(EditableSetting orig)
        {
            this.UnifiedId = orig?.UnifiedId ?? 0;
            this.IsEditable = orig?.IsEditable ?? false;
            this.IsBrowsable = orig?.IsBrowsable ?? false;
        }

        internal UInt32 UnifiedId
        {
            get;
            private set;
        }

        public Boolean IsEditable
        {
            get;
            internal set;
        }

        public Boolean IsBrowsable
        {
            get;
            internal set;
        }
    }

    public class ExecutableOperation
    {
        internal ExecutableOperation(ExecutableOperationId id, Boolean canExecute)
        {
            this.OperationId = id;
            this.CanExecute = canExecute;
        }

        /// <summary>
        /// A null original yields Unknown, which NormalizeOperations always removes.
        /// </summary>
        internal ExecutableOperation(ExecutableOperation orig)
        {
            this.OperationId = orig?.OperationId ?? ExecutableOperationId.Unknown;
            this.CanExecute = orig?.CanExecute ?? false;
        }

        internal ExecutableOperationId OperationId
        {
            get;
            private set;
        }

        public Boolean CanExecute
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// One ID range text for one collection and one purpose (edit or browse). Static helpers supply
    /// each collection's allowed bounds and validate range text against them.
    /// </summary>
    public class EditableRange
    {
        internal EditableRange(EditableRangeCollectionId id, EditableRangeType type, String text)
        {
            this.CollectionId = id;
            this.Type = type;
            // Stored text is never null from construction, which lets NormalizeRanges test only
            // for emptiness.
            this.RangeText = text ?? String.Empty;
        }

        internal EditableRange(EditableRange orig)
        {
            this.CollectionId = orig?.CollectionId ?? EditableRangeCollectionId.Unknown;
            this.Type = orig?.Type ?? EditableRangeType.Unknown;
            this.RangeText = orig?.RangeText ?? String.Empty;
        }

        public EditableRangeCollectionId CollectionId
        {
            get;
            private set;
        }

        internal EditableRangeType Type
        {
            get;
            private set;
        }

        public String RangeText
        {
            get;
            internal set;
        }

        // Static Methods

        public static String GetSampleText(EditableRangeCollectionId id)
        {
            // Formats the full allowed span as "min-max". If a collection allowed 1 to 10, the
            // sample text would be "1-10".
            var min = GetMinimum(id);
            var max = GetMaximum(id);
            return String.Format("{0}-{1}", min, max);
        }

        public static Boolean IsValid(EditableRangeCollectionId id, String newRangeText, out String errorMessage)
        {
            // Null is treated as empty text, and empty text is checked like any other: first its
            // length, then its parse.
            var text = newRangeText ?? String.Empty;
            var maxLength = LmData.Properties.Constants.Default.SimpleTextMax;
            var lengthAttr = new Utility.StringLengthExAttribute(maxLength);
            // The length check runs first, so overlong text reports the length error even if it
            // would also fail to parse.
            if (!lengthAttr.IsValid(text))
            {
                errorMessage = lengthAttr.FormatErrorMessage(String.Empty);
                return false;
            }

            var min = GetMinimum(id);
            var max = GetMaximum(id);
            String invalidText;
            // Only invalidText is examined; the parsed result is discarded. A non-empty invalid
            // fragment becomes the error message. An id with no bounds makes GetMinimum throw
            // ArgumentOutOfRangeException instead of returning false.
            Utility.EditableRangeParser.Parse(text, min, max, out invalidText);
            if (!String.IsNullOrEmpty(invalidText))
            {
                errorMessage = Utility.StringHelper.GetErrorMessage(invalidText);
                return false;
            }

            errorMessage = String.Empty;
            return true;
        }

        public static Int32 GetMinimum(EditableRangeCollectionId id)
        {
            // Common collections and individual collections have separate lower bounds. The
            // lookup-list cases take a row index from LookupListSetting, with true selecting the
            // common list.
            switch (id)
            {
                case EditableRangeCollectionId.MarkingObject:
                    return LmData.Properties.Constants.Default.MarkingObjectIDMin;

                case EditableRangeCollectionId.CommonCounter:
                    return LmData.Properties.Constants.Default.CommonCounterIDMin;

                case EditableRangeCollectionId.Counter:
                    return LmData.Properties.Constants.Default.IndvidualCounterIDMin;

                case EditableRangeCollectionId.CommonLimitDate:
                    return LmData.Properties.Constants.Default.CommonLimitDateIDMin;

                case EditableRangeCollectionId.LimitDate:
                    return LmData.Properties.Constants.Default.IndvidualLimitDateIDMin;

                case EditableRangeCollectionId.CommonLot:
                    return LmData.Properties.Constants.Default.CommonLotIDMin;

                case EditableRangeCollectionId.Lot:
                    return LmData.Properties.Constants.Default.IndvidualLotIDMin;

                case EditableRangeCollectionId.CommonLookupList:
                    return LookupListSetting.GetFirstRowIndex(true);

                case EditableRangeCollectionId.LookupList:
                    return LookupListSetting.GetFirstRowIndex(false);
            }
            // Unknown and any other unlisted ID reach this line. The same IDs are handled here and
            // in GetMaximum, so GetMinimum throws first in IsValid and GetSampleText.
            throw new ArgumentOutOfRangeException("id");
        }

        public static Int32 GetMaximum(EditableRangeCollectionId id)
        {
            // Must list the same cases as GetMinimum so that every collection has both bounds.
            switch (id)
            {
                case EditableRangeCollectionId.MarkingObject:
                    return LmData.Properties.Constants.Default.MarkingObjectIDMax;

                case EditableRangeCollectionId.CommonCounter:
                    return LmData.Properties.Constants.Default.CommonCounterIDMax;

                case EditableRangeCollectionId.Counter:
                    return LmData.Properties.Constants.Default.IndvidualCounterIDMax;

                case EditableRangeCollectionId.CommonLimitDate:
                    return LmData.Properties.Constants.Default.CommonLimitDateIDMax;

                case EditableRangeCollectionId.LimitDate:
                    return LmData.Properties.Constants.Default.IndvidualLimitDateIDMax;

                case EditableRangeCollectionId.CommonLot:
                    return LmData.Properties.Constants.Default.CommonLotIDMax;

                case EditableRangeCollectionId.Lot:
                    return LmData.Properties.Constants.Default.IndvidualLotIDMax;

                case EditableRangeCollectionId.CommonLookupList:
                    return LookupListSetting.GetLastRowIndex(true);

                case EditableRangeCollectionId.LookupList:
                    return LookupListSetting.GetLastRowIndex(false);
            }
            throw new ArgumentOutOfRangeException("id");
        }
    }

    /// <summary>
    /// Groups map to settings file numbers, and users refer to groups by group ID. Normalize keeps
    /// that link consistent by dropping users whose group did not survive.
    /// </summary>
    public class AuthUsers
    {
        private readonly IList<GroupInfo> _groupInfoList;
        private readonly IList<UserInfo> _userInfoList;

        // Internal Constructors

        internal AuthUsers()
        {
            this._groupInfoList = new List<GroupInfo>();
            this._userInfoList = new List<UserInfo>();
        }

        internal AuthUsers(IEnumerable<GroupInfo> groups, IEnumerable<UserInfo> users)
        {
            this._groupInfoList = groups?.ToList() ?? new List<GroupInfo>();
            this._userInfoList = users?.ToList() ?? new List<UserInfo>();
        }

        internal AuthUsers(AuthUsers orig)
            : this()
        {
            this.Reconfigure(orig);
        }

        // Internal Factory Methods

        internal static AuthUsers CreateDefaultUsers()
        {
            // Builds the minimal legacy shape: group 0 on the first settings file number and one
            // nameless user in group 0 with an empty password. That password leaves the user's
            // hash null.
            var groupId = AuthFile.FirstGroupId;
            var minFileNo = LmFileSpec.FirstAuthSettingsFileNo;
            var groups = new List<GroupInfo>
            {
                new GroupInfo((UInt16)groupId, (UInt32)minFileNo, String.Empty),
            };
            var users = new List<UserInfo>
            {
                new UserInfo((UInt16)groupId, String.Empty, String.Empty, String.Empty),
            };
            return new AuthUsers(groups, users);
        }

        // Internal Properties

        internal IEnumerable<GroupInfo> GroupInfoList
        {
            get { return this._groupInfoList; }
        }

        internal IEnumerable<UserInfo> UserInfoList
        {
            get { return this._userInfoList; }
        }

        // Internal Methods

        internal UInt32 GetGroupCount()
        {
            var count = (UInt32)this._groupInfoList.Count;
            return count;
        }

        internal UInt32 GetUserCount()
        {
            var count = (UInt32)this._userInfoList.Count;
            return count;
        }

        private UserInfo GetLegacyUser()
        {
            // The legacy layout requires exactly one group and one user; anything else means named
            // multi-user mode, and the legacy methods below then do nothing.
            if (1 != this.GetGroupCount() || 1 != this.GetUserCount())
            {
                return null;
            }
            var user = this._userInfoList.First();
            // The single user must also be in group 0 and have an empty name.
            if (AuthFile.FirstGroupId != user.GroupId || !String.IsNullOrEmpty(user.Name))
            {
                return null;
            }
            return user;
        }

        // Public Methods

        public Boolean HasLegacyUserPassword()
        {
            var user = this.GetLegacyUser();
            // True if the legacy user has a plain password or a stored hash. A default user with
            // an empty password and no hash string has a null hash, so the result is false.
            var result = !String.IsNullOrEmpty(user?.Password) || null != user?.PasswordHash;
            return result;
        }

        public String GetLegacyUserPassword()
        {
            var user = this.GetLegacyUser();
            var password = user?.Password ?? String.Empty;
            return password;
        }

        public Boolean VerifyLegacyUserPassword(String password)
        {
            var user = this.GetLegacyUser();
            // Without a legacy user, the ?? fallback makes the result true.
            var result = user?.VerifyPassword(password) ?? true;
            return result;
        }

        public void SetLegacyUserPassword(String password)
        {
            var user = this.GetLegacyUser();
            // A null password is stored as empty, which makes ComputeHash return null and leaves
            // the user with no hash.
            user?.SetNewPassword(password ?? String.Empty);
        }

        internal void Normalize()
        {
            // Groups are kept by first occurrence of their ID, and only if their file number is
            // within the auth-settings file range.
            var dedupIds = new List<UInt16>();
            var sourceGroups = new List<GroupInfo>(this._groupInfoList);
            this._groupInfoList.Clear();
            foreach (var item in sourceGroups)
            {
                var id = item.GroupId;
                if (!dedupIds.Contains(id) && LmFileSpec.IsInRangeAuthSettingsFileNo((Int32)item.FileNo))
                {
                    this._groupInfoList.Add(item);
                    dedupIds.Add(id);
                    // Stops once 100 groups are kept; the rest are discarded.
                    if (this._groupInfoList.Count == AuthFile.MaxUserCount)
                    {
                        break;
                    }
                }
            }
            var sourceUsers = new List<UserInfo>(this._userInfoList);
            this._userInfoList.Clear();
            foreach (var item in sourceUsers)
            {
                // A user survives only if its group ID was kept above, so users of rejected or
                // duplicate groups are dropped. The user list is capped at 100 in the same way as
                // the group list.
                if (dedupIds.Contains(item.GroupId))
                {
                    this._userInfoList.Add(item);
                    if (this._userInfoList.Count == AuthFile.MaxUserCount)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clears both lists, then adds per-item copies; a null source leaves both lists empty.
        /// </summary>
        internal void Reconfigure(AuthUsers source)
        {
            this._groupInfoList.Clear();
            this._userInfoList.Clear();
            if (source != null)
            {
                foreach (var e in source._groupInfoList)
                {
                    this._groupInfoList.Add(new GroupInfo(e));
                }
                foreach (var e in source._userInfoList)
                {
                    this._userInfoList.Add(new UserInfo(e));
                }
            }
        }
    }

    /// <summary>
    /// Links a group ID to the settings file number that group uses. Both are fixed after
    /// construction; only the name can be changed.
    /// </summary>
    internal class GroupInfo
    {
        internal GroupInfo(UInt16 id, UInt32 fileNo, String name)
        {
            this.GroupId = id;
            this.FileNo = fileNo;
            this.Name = name ?? String.Empty;
        }

        internal GroupInfo(GroupInfo orig)
        {
            this.GroupId = orig?.GroupId ?? 0;
            this.FileNo = orig?.FileNo ?? 0;
            this.Name = orig?.Name ?? String.Empty;
        }

        internal UInt16 GroupId
        {
            get;
            private set;
        }

        internal UInt32 FileNo
        {
            get;
            private set;
        }

        public String Name
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// A user in a group, holding a plain password and an optional SHA-256 hash. A null hash means
    /// no hash is stored, and VerifyPassword then falls back to comparing the plain text.
    /// </summary>
    internal class UserInfo
    {
        internal UserInfo(UInt16 id, String name, String password, String passwordHashString)
        {
            this.GroupId = id;
            this.Name = name ?? String.Empty;
            this.Password = password ?? String.Empty;
            // A supplied hex string takes precedence. Otherwise the hash is computed from the
            // password, and an empty password gives a null hash.
            this.PasswordHash = !String.IsNullOrEmpty(passwordHashString) ? DecodeFromString(passwordHashString) : ComputeHash(this.Password);
        }

        internal UserInfo(UserInfo orig)
        {
            this.GroupId = orig?.GroupId ?? 0;
            this.Name = orig?.Name ?? String.Empty;
            this.Password = orig?.Password ?? String.Empty;
            // The byte array reference is shared with the original. SetNewPassword assigns a new
            // array rather than writing into it, so the two copies stay independent only while the
            // array itself is not modified.
            this.PasswordHash = orig?.PasswordHash;
        }

        internal UInt16 GroupId
        {
            get;
            private set;
        }

        public String Name
        {
            get;
            internal set;
        }

        public String Password
        {
            get;
            internal set;
        }

        public Byte[] PasswordHash
        {
            get;
            internal set;
        }

        public String GetPasswordHashString()
        {
            // Uppercase hex, two characters per byte; a null hash gives an empty string.
            return EncodeToString(this.PasswordHash);
        }

        public void SetNewPassword(String password)
        {
            // The plain password and its hash are updated together, so the hash always matches the
            // stored plain text after this call.
            this.Password = password;
            this.PasswordHash = ComputeHash(password);
        }

        public Boolean VerifyPassword(String password)
        {
            // When a hash exists, only the hash is compared and the plain Password is ignored.
            if (null != this.PasswordHash)
            {
                // An empty candidate can never match a stored hash, because ComputeHash returns
                // null for empty input.
                if (String.IsNullOrEmpty(password))
                {
                    return false;
                }
                var passwordHash = ComputeHash(password);
                return this.PasswordHash.SequenceEqual(passwordHash);
            }
            else
            {
                // Without a hash, the candidate is compared against the plain password; a null
                // plain password accepts any candidate.
                if (null != this.Password)
                {
                    return Utility.StringHelper.CompareOrdinal(this.Password, password);
                }
                return true;
            }
        }

        // Private Methods

        private static Byte[] ComputeHash(String value)
        {
            // Null or empty input has no hash, which is how callers detect that no password is
            // set.
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }
            using (var hasher = System.Security.Cryptography.SHA256.Create())
            {
                // The text is hashed as UTF-8 bytes from Utility.EncodingBox, and SHA-256 always
                // yields 32 bytes.
                var unicodeData = Utility.EncodingBox.UTF8.GetBytes(value);
                var hashData = hasher.ComputeHash(unicodeData);
                return hashData;
            }
        }

        private Byte[] DecodeFromString(String hexString)
        {
            if (hexString == null)
            {
                return null;
            }
            // Each byte needs exactly two hex digits, so odd-length text is rejected with null.
            if (hexString.Length % 2 != 0)
            {
                return null;
            }
            // Reads consecutive two-character pairs. For example, "0A1B" yields the bytes 0x0A and
            // 0x1B, the inverse of EncodeToString.
            var data = new Byte[hexString.Length / 2];
            for (var i = 0; i < data.Length; ++i)
            {
                Byte n;
                if (Byte.TryParse(hexString.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out n))
                {
                    data[i] = n;
                }
            }
            return data;
        }

        private String EncodeToString(Byte[] data)
        {
            if (null == data)
            {
                return String.Empty;
            }
            // The capacity is exact: two characters per byte, so a 32-byte SHA-256 hash becomes 64
            // characters.
            var sb = new StringBuilder(data.Length * 2);
            foreach (var d in data)
            {
                sb = sb.AppendFormat("{0:X2}", d);
            }
            return sb.ToString();
        }
    }
}
