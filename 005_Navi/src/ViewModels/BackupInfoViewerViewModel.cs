/*
 * Shows the details of one backup archive and lets the user confirm through ApplyAction. The
 * details are its creation time, comment, marker name, system information and per-slot file list.
 * Initialize reads everything from an ArchivedFileSnippetData into a new OverviewBackupInfo and
 * publishes it only after every part has been filled, disposing it if any step throws.
 * OverviewBackupInfo holds the values for the property view, builds its SystemInfo child from the
 * archive's system information and function limits, and rebuilds FileInfoList with one row per
 * possible marking file number.
 */
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Backup;
using LmCore.Packaging;
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// バックアップ情報を表示するビューモデルです。
    /// </summary>
    public class BackupInfoViewerViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region Fields

        private bool _allowMarkerName;
        private ICommand _applyCommand;
        private ICommand _cancelCommand;
        #endregion

        #region Constructors

        public BackupInfoViewerViewModel()
        {
            // Intentionally blank.
        }
        #endregion

        #region Events

        public event CancelEventHandler WindowCloseRequest;
        #endregion

        #region IWindowRequester members

        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }
        #endregion

        #region Properties

        public OverviewBackupInfo BackupInfo
        {
            get { return GetChildren<OverviewBackupInfo>(); }
            private set { SetChildren(value); }
        }

        public bool AllowMarkerName
        {
            get { return _allowMarkerName; }
            private set { SetPropertyValue(value, ref _allowMarkerName); }
        }
        #endregion

        #region Commands

        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCommand,
                    p => Cancel());
            }
        }
        #endregion

        #region Internal properties

        internal Action ApplyAction
        {
            private get;
            set;
        }
        #endregion

        #region Initializer

        internal void Initialize(ArchivedFileSnippetData snippet)
        {
            // The snippet must not be null; it is rejected here before any value is read.
            ThrowIf.Null(snippet, nameof(snippet));

            var backupTime = snippet.GetCreationTime();
            // A time is kept only for archives created from the control host. For any other
            // archive, CreationTime is null and IsUnknownTime becomes true.
            if (!snippet.GetIsCreatedFromControlHost())
                backupTime = null;

            // A missing comment becomes an empty string, while the marker name is passed through
            // unchanged.
            string comment = snippet.GetComment() ?? string.Empty;
            string name = snippet.GetMarkerName();
            var systemInfo = snippet.GetSystemInfo();
            var markLim = snippet.GetFunctionLimitChecker();

            var backupInfo = new OverviewBackupInfo
            {
                IsUnknownTime = !backupTime.HasValue,
                CreationTime = backupTime,
                Comment = comment,
                MarkerName = name,
            };
            // Both updates can throw, so the catch disposes the unpublished info rather than
            // leaving it with partly built children.
            try
            {
                backupInfo.UpdateSystemInfo(systemInfo, markLim);
                backupInfo.UpdateFileInfoList(snippet.GetMarkFileInfoList());
            }
            catch
            {
                backupInfo.Dispose();
                throw;
            }

            BackupInfo = backupInfo;
            // The marker name is allowed only when the archive's function limits support it.
            AllowMarkerName = markLim.IsSupported(FunctionLimitKeys.FLK_MARKERNAME);
        }
        #endregion

        #region Command delegates

        private bool CanApply()
        {
            return (ApplyAction != null);
        }

        private void Apply()
        {
            if (!CanApply())
                return;

            ApplyAction?.Invoke();
            // Confirming closes with Cancel set to false, unlike Cancel below.
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion
    }

    /// <summary>
    /// バックアップ情報を格納するクラスです。このクラスはプロパティビューW表示用です。
    /// </summary>
    public class OverviewBackupInfo : ViewModelBase
    {
        #region Fields

        private bool _isUnknownTime;
        private DateTime? _creationTime;
        private string _comment = string.Empty;
        private string _markerName = string.Empty;
        private DispatcherCollectionEx<MarkFileRowInfo> _fileInfoList;
        #endregion

        #region Constructors

        public OverviewBackupInfo()
        {
            // Seeds an empty list because UpdateFileInfoList returns without doing anything when
            // FileInfoList is null.
            SetFileInfoList(new DispatcherCollectionEx<MarkFileRowInfo>());
        }
        #endregion

        #region Properties

        [Browsable(false)]
        public bool IsUnknownTime
        {
            get { return _isUnknownTime; }
            internal set { SetPropertyValue(value, ref _isUnknownTime); }
        }

        [LocalizedDisplayName("RES_BackupCreationTime")]
        [LocalizedDescription("")]
        public DateTime? CreationTime
        {
            get { return _creationTime; }
            internal set { SetPropertyValue(value, ref _creationTime); }
        }

        [LocalizedDisplayName("RES_BackupComment")]
        [LocalizedDescription("")]
        public string Comment
        {
            get { return _comment; }
            internal set { SetPropertyValue(value, ref _comment); }
        }

        [LocalizedDisplayName("RES_MarkerName")]
        [LocalizedDescription("")]
        public string MarkerName
        {
            get { return _markerName; }
            internal set { SetPropertyValue(value, ref _markerName); }
        }

        public SystemInfoViewModel SystemInfo
        {
            get { return GetChildren<SystemInfoViewModel>(); }
            private set { SetChildren(value); }
        }

        public DispatcherCollectionEx<MarkFileRowInfo> FileInfoList
        {
            get { return _fileInfoList; }
            private set { SetFileInfoList(value); }
        }
        #endregion

        #region Private methods

        private void SetFileInfoList(DispatcherCollectionEx<MarkFileRowInfo> newList)
        {
            // Both the constructor and the FileInfoList setter go through here, so every list
            // assignment carries the same abandon callback.
            SetPropertyValue(newList, ref _fileInfoList,
                () => _fileInfoList.Abandon(() => _fileInfoList = null),
                true);
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// システム情報を更新します。
        /// </summary>
        /// <param name="systemInfo">
        /// システム情報です。
        /// </param>
        /// <param name="funcLimChecker">
        /// 機能制限のチェック操作です。
        /// </param>
        internal void UpdateSystemInfo(SystemInfo systemInfo, IFunctionLimitChecker funcLimChecker)
        {
            // The view model is built and initialized before it is assigned, so SystemInfo never
            // points at one whose Initialize failed.
            var systemInfoViewModel = new SystemInfoViewModel(systemInfo, funcLimChecker, false);
            try { systemInfoViewModel.Initialize(null); }
            catch { systemInfoViewModel.Dispose(); throw; }

            SystemInfo = systemInfoViewModel;
        }

        /// <summary>
        /// ファイル情報リストを更新します。
        /// </summary>
        /// <param name="infoList">
        /// ファイル情報を提供する列挙子です。
        /// </param>
        internal void UpdateFileInfoList(IEnumerable<LmFileInfo> infoList)
        {
            // Rows are swapped inside the existing collection rather than replacing it, so the
            // FileInfoList instance itself stays the same.
            var currentInfoList = FileInfoList;
            if (currentInfoList == null)
                return;

            var newInfoList = new List<MarkFileRowInfo>();
            try
            {
                var countOfMarkingData = LmData.Properties.Constants.Default.MarkingFileCountMax;
                // Produces exactly MarkingFileCountMax rows, one per file number starting at 0. If
                // the maximum were 4 and the archive held files 0 and 2, the rows would be file 0,
                // an empty row for 1, file 2 and an empty row for 3.
                for (int i = 0; i < countOfMarkingData; i++)
                {
                    var fileInfo = infoList.FindByFileNo(i);

                    var row = (fileInfo == null) ? new MarkFileRowInfo(i) : new MarkFileRowInfo(fileInfo);
                    newInfoList.Add(row);
                }
            }
            catch
            {
                // A failure partway through the loop disposes the rows built so far and rethrows
                // before the current list is touched, so the list keeps its old rows.
                var excessRows = newInfoList.ToArray();
                newInfoList.Clear();
                foreach (var row in excessRows)
                    row?.Dispose();
                throw;
            }

            // The old rows are disposed and the new ones added within a single Update call.
            currentInfoList.Update(target =>
            {
                target.ClearWithDispose();
                target.AddRange(newInfoList);
            }, true);
        }
        #endregion
    }
}
