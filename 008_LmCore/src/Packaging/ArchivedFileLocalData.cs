/*
 * Holds the results of a full archive read for local viewing: backup info, root file, file lists,
 * altp info, environment setting, resource cache, filter results, counters and refined logging
 * data. Values are stored by reference through getter and setter pairs. Every field stays null
 * until set, except the file conversion log, which starts empty. It also derives version strings
 * from the backup info and exposes the root file's resource files.
 */
using System.Collections.Generic;
using LmCore.DataInvalidation;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.Packaging.LoggingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging {
    /// <summary>
    /// アーカイブファイルのローカル読み込みのデータインターフェイス
    /// </summary>
    public class ArchivedFileLocalData {
        #region Fields
        /// <summary>
        /// Shared instance returned by InternalReadArchiveData on a failed check. None of its
        /// fields are set, so callers can recognise a failed read by comparing the reference
        /// against it.
        /// </summary>
        internal static readonly ArchivedFileLocalData InvalidData = new ArchivedFileLocalData();

        private BackupInfo _backupInfo;
        private RootFile _rootFile;
        private PackageFileList _packageFileList;
        private LmFileInfoList _lmFileInfoList;
        private LmAltpInfo _altpInfo;
        private EnvironmentSetting _envSetting;
        private CachedResourceInfo _referenceResourceList;
        private MarkingDataFilterResults _filterResults;
        private CounterList _counterList;
        private ArchivedFileRefinedLoggingData _loggingData;

        /// <summary>
        /// Starts as an empty string rather than null, so GetFileConversionLog returns empty until
        /// a log is set.
        /// </summary>
        private string _fileConversionLog = string.Empty;
        #endregion

        #region Constructors
        internal ArchivedFileLocalData() {
            // Do nothing
        }
        #endregion
        #region Methods

        internal BackupInfo GetBackupInfo() {
            return _backupInfo;
        }

        internal void SetBackupInfo(BackupInfo info) {
            _backupInfo = info;
        }

        /// <summary>
        /// Falls back to an empty string when no backup info is set, as on InvalidData. The spec
        /// version getter below behaves the same way.
        /// </summary>
        internal string GetArchivedHostVersion() {
            return _backupInfo?.GetShortMainVersion() ?? string.Empty;
        }

        internal string GetArchivedSpecVersion() {
            return _backupInfo?.GetSpecVersion() ?? string.Empty;
        }

        internal RootFile GetRootFile() {
            return _rootFile;
        }

        internal void SetRootFile(RootFile rootFile) {
            _rootFile = rootFile;
        }

        internal PackageFileList GetPackageFileList() {
            return _packageFileList;
        }

        internal void SetPackageFileList(PackageFileList list) {
            _packageFileList = list;
        }

        internal LmFileInfoList GetLmFileInfoList() {
            return _lmFileInfoList;
        }

        internal void SetLmFileInfoList(LmFileInfoList list) {
            _lmFileInfoList = list;
        }

        internal LmAltpInfo GetAltpInfo() {
            return _altpInfo;
        }

        internal void SetAltpInfo(LmAltpInfo info) {
            _altpInfo = info;
        }
        internal EnvironmentSetting GetEnvironmentSetting() {
            return _envSetting;
        }

        internal void SetEnvironmentSetting(EnvironmentSetting setting) {
            _envSetting = setting;
        }

        internal CachedResourceInfo GetReferenceResourceList() {
            return _referenceResourceList;
        }

        internal void SetReferenceResourceList(CachedResourceInfo list) {
            _referenceResourceList = list;
        }

        internal MarkingDataFilterResults GetFilterResults() {
            return _filterResults;
        }

        internal void SetFilterResults(MarkingDataFilterResults results) {
            _filterResults = results;
        }

        internal CounterList GetCounterList() {
            return _counterList;
        }

        internal void SetCounterList(CounterList list) {
            _counterList = list;
        }

        internal string GetFileConversionLog() {
            return _fileConversionLog;
        }

        internal void SetFileConversionLog(string log) {
            _fileConversionLog = log;
        }

        /// <summary>
        /// Returns null when the root file or its resource dictionary is missing.
        /// ArchivedFileReadData.GetResourceFiles returns an empty sequence in that case instead.
        /// </summary>
        internal IEnumerable<ResourceFile> GetResourceFiles() {
            return _rootFile?.ResourceFilesInternal?.Values;
        }

        internal ArchivedFileRefinedLoggingData GetLoggingData() {
            return _loggingData;
        }

        internal void SetLoggingData(ArchivedFileRefinedLoggingData data) {
            _loggingData = data;
        }

        #endregion
    }
}
