/*
 * Carries the restore-side result of reading an archive: backup info, file lists, root file,
 * filter results, resource cache, counters and environment setting. It has no altp info or logging
 * data, unlike the local view holder. Values are stored by reference through setters and returned
 * as they are.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging {
    ///<summary>
    /// RestoreData生成元データの保持クラス
    ///</summary>
    internal class ArchivedFileReadData {
        #region Fields

        /// <summary>
        /// Shared instance returned by the restore read on failure. None of its fields are set, so
        /// its getters return null, except GetFileConversionLog, which returns empty, and
        /// GetResourceFiles, which returns an empty sequence.
        /// </summary>
        internal static readonly ArchivedFileReadData InvalidData = new ArchivedFileReadData();

        private BackupInfo _backupInfo;
        private PackageFileList _packageFileList;
        private LmFileInfoList _lmFileInfoList;
        private RootFile _rootFile;
        private MarkingDataFilterResults _filterResults;
        private CachedResourceInfo _referenceResourceList;
        private CounterList _counterList;
        private EnvironmentSetting _envSetting;

        /// <summary>
        /// Starts empty rather than null, so a log is optional.
        /// </summary>
        private string _fileConversionLog = string.Empty;
        #endregion

        #region Constructors
        internal ArchivedFileReadData() {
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

        internal RootFile GetRootFile() {
            return _rootFile;
        }

        internal void SetRootFile(RootFile rootFile) {
            _rootFile = rootFile;
        }

        internal MarkingDataFilterResults GetFilterResults() {
            return _filterResults;
        }

        internal void SetFilterResults(MarkingDataFilterResults results) {
            _filterResults = results;
        }

        internal CachedResourceInfo GetReferenceResourceList() {
            return _referenceResourceList;
        }

        internal void SetReferenceResourceList(CachedResourceInfo list) {
            _referenceResourceList = list;
        }

        internal CounterList GetCounterList() {
            return _counterList;
        }

        internal void SetCounterList(CounterList list) {
            _counterList = list;
        }

        internal EnvironmentSetting GetEnvironmentSetting() {
            return _envSetting;
        }

        internal void SetEnvironmentSetting(EnvironmentSetting setting) {
            _envSetting = setting;
        }

        internal string GetFileConversionLog() {
            return _fileConversionLog;
        }

        internal void SetFileConversionLog(string log) {
            _fileConversionLog = log;
        }

        internal IEnumerable<ResourceFile> GetResourceFiles() {
            var resourceFiles = _rootFile?.ResourceFilesInternal?.Values;

            // A missing root file or resource dictionary gives an empty sequence, so callers can
            // enumerate the result without a null check.
            return resourceFiles ?? Enumerable.Empty<ResourceFile>();
        }
        #endregion
    }
}
