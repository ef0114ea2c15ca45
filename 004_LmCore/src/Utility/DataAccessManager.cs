using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides the access management depends on current mode.
    /// </summary>
    public class DataAccessManager
    {
        /// <summary>
        /// False marks the administrator side: IsAdminMode is then always true and IsOperatorMode
        /// always false, whatever mode is set.
        /// </summary>
        private readonly bool _isOnline;
        private DataAccessMode _currentMode = DataAccessMode.UNKNOWN;
        private AuthFile _savedAuthFile;

        /// <summary>
        /// Initializes a new instabce of the DataAccessManager class.
        /// </summary>
        /// <param name="isOnline">true if the operator side ROBO station; otherwise, false.</param>
        public DataAccessManager(bool isOnline)
        {
            _isOnline = isOnline;
        }

        /// <summary>
        /// Gets or sets DataAccessMode instance.
        /// </summary>
        /// <remarks>
        /// Setter is internal because it crashes when accessing constant members with static property if the property setter was executed after some static constructors were done.
        /// Multithread initialization causes deadlock between static constructors in the static constructor and assigned static property of another class.
        /// </remarks>
        public static DataAccessManager Current { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the instance was loaded correctly or not.
        /// </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the current access level is admin or not.
        /// </summary>
        /// <remarks>
        /// An admin user can access all of settings and all of marking applications with no limit.<br/>
        /// This property returns true if this instance is for the administrator side, or the current mode is admin mode.
        /// </remarks>
        public bool IsAdminMode
        {
            // An offline instance counts as admin even while the mode is still UNKNOWN.
            get { return !_isOnline || GetAccessMode() == DataAccessMode.ADMIN; }
        }

        /// <summary>
        /// Gets a value indicating whether the current access level is operator or not.
        /// </summary>
        /// <remarks>
        /// An operator user can access all of settings and marking applications limited.<br/>
        /// This property returns true if this instance is for the operator side, and the current mode is operator mode.
        /// </remarks>
        public bool IsOperatorMode
        {
            // Operator mode needs both the online side and the OPERATOR mode, so an offline
            // instance is never in operator mode.
            get { return _isOnline && DataAccessMode.OPERATOR == GetAccessMode(); }
        }

        public bool IsAdminPasswordRequired
        {
            get
            {
                // Offline never asks for the admin password. Online it asks only when an auth file
                // is loaded and its users hold a legacy password.
                if (!_isOnline)
                    return false;

                return _savedAuthFile?.Users?.HasLegacyUserPassword() ?? false;
            }
        }

        private DataAccessMode GetAccessMode()
        {
            return _currentMode;
        }

        /// <summary>
        /// Returns true only when the mode actually changes. Setting the current mode again returns
        /// false, so callers can skip their follow-up work.
        /// </summary>
        internal bool SetAccessMode(DataAccessMode newMode)
        {
            var accessChanged = false;
            if (_currentMode != newMode)
            {
                _currentMode = newMode;
                accessChanged = true;
            }

            return accessChanged;
        }

        internal void Load(AuthFile authFile)
        {
            // A null auth file throws. Use Unload to clear the saved state.
            ThrowIf.Null(authFile, nameof(authFile));

            // Keeps a new AuthFile built from the argument, not the caller's instance itself.
            _savedAuthFile = new AuthFile(authFile);
        }

        internal void Unload()
        {
            // Once unloaded, online password checks pass, operator permissions are all denied and
            // range texts come back empty.
            _savedAuthFile = null;
        }

        internal void SaveTo(EnvironmentSetting setting, AuthFile newAuthFile)
        {
            // Null input is ignored without an error.
            if (setting == null || newAuthFile == null)
                return;

            // Normalized first, so both the setting and the saved auth file are reconfigured from
            // the same normalized data.
            newAuthFile.Normalize();

            var authFile = setting.AuthFile;
            // Skipped when the setting already holds newAuthFile, which would otherwise be
            // reconfigured from itself.
            if (setting.AuthFile != newAuthFile) {
                authFile.Reconfigure(newAuthFile);
            }

            // The saved auth file is updated only while one is loaded, so operator checks see the
            // new permissions without a reload.
            _savedAuthFile?.Reconfigure(newAuthFile);
        }

        #region Legacy Interface

        public bool VerifyAdminPassword(string password)
        {
            if (!_isOnline)
                return true;

            // Offline always passes. Online it also passes when no auth file or no user list is
            // loaded.
            return _savedAuthFile?.Users?.VerifyLegacyUserPassword(password) ?? true;
        }

        public bool CanOperate(ExecutableOperationId id)
        {
            // ADMIN may do everything. OPERATOR needs a matching setting with CanExecute, and a
            // missing setting denies. UNKNOWN and any other mode deny everything.
            switch (GetAccessMode()) {
                case DataAccessMode.ADMIN:
                    return true;
                
                case DataAccessMode.OPERATOR:
                    return _savedAuthFile?.Settings?.Find(id)?.CanExecute ?? false;
                
                default:
                    return false;
            }
        }

        public string GetLookupListIndexRangeText(bool isCommon, bool isForEdit)
        {
            var rangeCollectionId = isCommon ?
                EditableRangeCollectionId.CommonLookupList :
                EditableRangeCollectionId.LookupList;

            var rangeType = isForEdit ?
                EditableRangeType.ForEdit :
                EditableRangeType.ForBrowse;

            var range = _savedAuthFile?.Settings?.Find(rangeCollectionId, rangeType);
            // Returns an empty string when no auth file is loaded or the collection has no range
            // of that type.
            return range?.RangeText ?? string.Empty;
        }

        public IDictionary<string, EditableSetting> GetEditableSettings(Type type)
        {
            var impl = AuthEditableSettingDefinitionTable.GetInstance();
            var defs = impl.GetDefinitions(type, FunctionLimitChecker.Current);
            // Keys compare ordinally. Two definitions with the same PropertyName that both have a
            // setting make Add throw.
            var ret = new Dictionary<string, EditableSetting>(StringComparer.Ordinal);
            foreach (var def in defs)
            {
                var s = _savedAuthFile?.Settings?.Find(def.UnifiedId);
                // Definitions with no matching setting are left out, so a missing key means no
                // entry, not a setting that cannot be edited.
                if (s != null)
                    ret.Add(def.PropertyName, s);
            }

            return ret;
        }

        public bool CanEdit(Type type, string propertyName)
        {
            var impl = AuthEditableSettingDefinitionTable.GetInstance();
            var defs = impl.GetDefinitions(type, FunctionLimitChecker.Current);
            // Property names match ordinally and the first matching definition wins. A property
            // without a definition is never editable.
            var def = defs.FirstOrDefault(d => StringHelper.CompareOrdinal(d.PropertyName, propertyName));
            if (def == null)
                return false;

            var setting = _savedAuthFile?.Settings?.Find(def.UnifiedId);
            return setting?.IsEditable ?? false;
        }

        public bool IsInRange(MarkingDataBase source, EditableRangeType rangeType)
        {
            if (source == null)
                return false;

            var colId = ConvertToRangeCollectionId(source);
            // Sources with no range collection, such as any type not listed in
            // ConvertToRangeCollectionId, are always in range.
            if (colId == null)
                return true;

            var range = _savedAuthFile?.Settings?.Find(colId.Value, rangeType);
            var text = range?.RangeText ?? string.Empty;
            // An empty or missing range text means nothing of that collection is in range.
            if (string.IsNullOrEmpty(text))
                return false;
            
            // A source with no ID property is in range as soon as the range text is non-empty.
            var idProp = source.GetType().GetProperty(@"ID");
            if (null != idProp)
            {
                var id = Convert.ToInt32(idProp.GetValue(source, null));
                var min = EditableRange.GetMinimum(colId.Value);
                var max = EditableRange.GetMaximum(colId.Value);
                // The text is parsed within the collection's own bounds. For example, with text
                // "1-3,5", ID 4 is out of range.
                var list = EditableRangeParser.Parse(text, min, max);
                if (!list.Contains(id))
                    return false;
            }

            return true;
        }

        private EditableRangeCollectionId? ConvertToRangeCollectionId(MarkingDataBase source)
        {
            // Marking objects are checked first. For counters, limit dates and lots, a RootFile
            // parent selects the common collection and any other parent selects the per-file one.
            if (source is MarkingObjectBase)
                return EditableRangeCollectionId.MarkingObject;

            if (source is FunctionCounterSetting counter)
                return (counter.Parent is RootFile ?
                    EditableRangeCollectionId.CommonCounter :
                    EditableRangeCollectionId.Counter);

            if (source is FunctionLimitDateSetting timer)
                return (timer.Parent is RootFile ?
                    EditableRangeCollectionId.CommonLimitDate :
                    EditableRangeCollectionId.LimitDate);

            if (source is FunctionLotSetting lot)
                return (lot.Parent is RootFile ?
                    EditableRangeCollectionId.CommonLot :
                    EditableRangeCollectionId.Lot);

            return null;
        }

        #endregion
    }
}
