/*
 * Lets the user pick a folder of old-format backups, lists the backup subdirectories found there,
 * and passes the chosen subdirectory's full path to a caller-supplied completion command.
 * SelectOldBackupDirectoryExecute asks the view for a folder through a messenger, and
 * TrySelectOldBackupDirectory hands that path to OldBackupDirectoryInfo. OldBackupDirectoryInfo
 * accepts the folder itself if its name is one of the target names, or otherwise its matching
 * immediate children, and turns their subdirectories into OldBackupSubDirectoryInfo entries. When
 * entries are found, the view model refills its list, records the path and may save it to settings
 * so the next browse starts there. Apply executes CompleteCommand with the selection and asks for
 * a close; Cancel asks for a close with the cancel flag set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using LmCore;
using LmCore.Conversion;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using Livet.Messaging;

namespace Navi.ViewModels
{
    public class OldBackupDirectorySelectorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region private fields

        /// <summary>
        /// Starts empty so CanApplyExecute stays false until a directory has been accepted by
        /// TrySelectOldBackupDirectory.
        /// </summary>
        private string currentDirectoryPath = string.Empty;
        private ICommand selectOldBackupDirectoryCommand;
        private ICommand applyCommand;
        private ICommand cancelCommand;
        private DispatcherCollectionEx<OldBackupSubDirectoryInfo> subDirectories;
        private OldBackupSubDirectoryInfo selectedSubDirectory;

        #endregion

        #region Constructor

        public OldBackupDirectorySelectorViewModel()
        {
            // The collection is created once here; later selections refill it in place through
            // Update rather than assigning a new one.
            this.SubDirectories = new DispatcherCollectionEx<OldBackupSubDirectoryInfo>();
        }

        #endregion

        #region Public Event

        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region Public Properties

        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        public string CurrentDirectoryPath
        {
            get { return this.currentDirectoryPath; }
            private set { this.SetPropertyValue(value, ref this.currentDirectoryPath); }
        }

        public DispatcherCollectionEx<OldBackupSubDirectoryInfo> SubDirectories
        {
            get { return this.subDirectories; }
            private set
            {
                // The third argument is a callback that abandons the collection currently in the
                // field and then clears the field.
                this.SetPropertyValue(value, ref this.subDirectories, () =>
                {
                    this.subDirectories.Abandon(() => this.subDirectories = null);
                });
            }
        }

        public OldBackupSubDirectoryInfo SelectedSubDirectory
        {
            get { return this.selectedSubDirectory; }
            set { this.SetPropertyValue(value, ref this.selectedSubDirectory); }
        }

        #region Command Properties

        public ICommand SelectOldBackupDirectoryCommand
        {
            get { return this.CreateRelayCommand(ref this.selectOldBackupDirectoryCommand, p => this.SelectOldBackupDirectoryExecute()); }
        }

        public ICommand ApplyCommand
        {
            // Apply is only enabled while CanApplyExecute holds, that is, once a directory is
            // accepted and a subdirectory is selected.
            get { return this.CreateRelayCommand(ref this.applyCommand, p => this.ApplyExecute(), p => this.CanApplyExecute()); }
        }

        public ICommand CancelCommand
        {
            get { return this.CreateRelayCommand(ref this.cancelCommand, p => this.CloseExecute()); }
        }

        /// <remarks>
        /// コマンド処理側のみが使用するコマンドです。View からの使用は想定していないため、ゲッターは非公開としています。
        /// </remarks>
        public ICommand CompleteCommand { private get; set; }

        #endregion

        #endregion

        /// <remarks>
        /// 前回選択時のパス、あるいは、空文字を返します。
        /// </remarks>
        private string GetLastSelectedFormerBackupDirPath()
        {
            // Returns an empty string both when no settings service is registered and when the
            // stored path is null, so callers never receive null.
            var serviceLocator = ServiceLocator.Instance;

            if (!serviceLocator.IsRegistered<LmData.Properties.ISettingsService>())
            {
                return string.Empty;
            }

            return serviceLocator.GetService<LmData.Properties.ISettingsService>().LastSelectedFormerBackupDirPath ?? string.Empty;
        }

        private void SetLastSelectedFormerBackupDirPath(string path)
        {
            var serviceLocator = ServiceLocator.Instance;

            // Without a registered settings service the path is simply not remembered and no error
            // is raised.
            if (!serviceLocator.IsRegistered<LmData.Properties.ISettingsService>())
            {
                return;
            }

            var setting = serviceLocator.GetService<LmData.Properties.ISettingsService>();
            setting.LastSelectedFormerBackupDirPath = path;
            // Saved immediately, so the path persists even if the dialog is later cancelled.
            setting.Save();
        }

        /// <summary>
        /// Restores the previously used directory; isNeedUserSetting is false because the path came
        /// from settings. The result is ignored, so a stale or invalid path just leaves the list
        /// empty.
        /// </summary>
        internal void SelectLastSelectedOldBackupDirectory()
        {
            var lastSelectedPath = GetLastSelectedFormerBackupDirPath();
            TrySelectOldBackupDirectory(lastSelectedPath, false);
        }

        #region private methods

        private void SelectOldBackupDirectoryExecute()
        {
            // The folder dialog opens at the last remembered path, or with an empty SelectedPath
            // when there is none.
            var message = new FolderSelectionMessage()
            {
                Description = LmData.Properties.Resources.RES_OldBackupDirectorySelectorProcedure1,
                AllowCreateNewFolder = false,
                SelectedPath = GetLastSelectedFormerBackupDirPath()
            };

            // A null or empty response means the user closed the dialog without choosing, so
            // nothing changes.
            var path = MessengerHelper.GetResponse("MK_ShowFolderBrowserDialog", message)?.Response ?? string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // A chosen folder that yields no backup subdirectories raises error E2800; the current
            // path and list stay as they were, because TrySelectOldBackupDirectory changes nothing
            // when it fails.
            if (!TrySelectOldBackupDirectory(path, true))
            {
                throw new LaserMarkerException(
                    "E2800", LaserMarkerException.ErrorType.Error);
            }
        }

        /// <remarks>
        /// 指定したパス、あるいはその配下にバックアップおよびログディレクトリの親が存在すればそれを
        /// 選択したことにして、子ディレクトリを彼らの親の情報から一覧構築して、<c>true</c> を返します。
        /// 指定パスおよびその配下には、当該ディレクトリが含まれていなければ、選択したことにせず、
        /// <c>false</c> を返します。
        /// </remarks>
        private bool TrySelectOldBackupDirectory(string path, bool isNeedUserSetting)
        {
            // Constructing OldBackupDirectoryInfo scans the file system right away; it never
            // throws for empty or missing paths and just yields no entries.
            var info = new OldBackupDirectoryInfo(path);
            // EnteredDirectoryPath is only set once at least one subdirectory was collected, so
            // both checks together mean the scan found something usable.
            if (!string.IsNullOrEmpty(info.EnteredDirectoryPath) && 0 < info.SubDirectories.Count())
            {
                // This is the path the user entered, which may be the parent of the matched backup
                // folder, not that folder itself.
                this.CurrentDirectoryPath = info.EnteredDirectoryPath;
                // Replaces the list contents inside Update, so bindings keep the same collection
                // object.
                this.SubDirectories.Update(target => target.ReInitialize(info.SubDirectories));

                if (isNeedUserSetting)
                {
                    // Only user-initiated browsing records the path, using the entered path so the
                    // next dialog opens at the same place.
                    SetLastSelectedFormerBackupDirPath(this.CurrentDirectoryPath);
                }

                return true;
            }

            return false;
        }

        private bool CanApplyExecute()
        {
            if (string.IsNullOrEmpty(this.CurrentDirectoryPath))
            {
                return false;
            }

            return null != this.SelectedSubDirectory;
        }

        private void ApplyExecute()
        {
            // With no CompleteCommand or no selection, the window still closes with Cancel false,
            // but no result is delivered.
            if (null != this.CompleteCommand)
            {
                var conversion = this.SelectedSubDirectory;
                if (null != conversion)
                {
                    // The receiver gets the subdirectory's full path as a string, not the info
                    // object.
                    this.CompleteCommand.Execute(conversion.FullName);
                }
            }

            // Cancel false here versus true in CloseExecute lets the close handler tell Apply from
            // Cancel.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void CloseExecute()
        {
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion
    }

    internal class OldBackupDirectoryInfo
    {
        #region private fields

        /// <summary>
        /// Filled once by the static constructor with the directory names of the two backup file
        /// types; matching uses only these names.
        /// </summary>
        private static readonly IList<string> TargetDirectoryNames;

        #endregion

        #region Static Constructor

        static OldBackupDirectoryInfo()
        {
            TargetDirectoryNames = new List<string>()
            {
                NaviFileType.SolsaviaBkupDirectory.GetDirectoryName(),
                NaviFileType.SolsaviaBackupDirectory.GetDirectoryName()
            };
        }

        #endregion

        #region Constructor

        public OldBackupDirectoryInfo(string path)
        {
            this.Initialize(path);
        }

        #endregion

        #region Internal Properties

        internal string EnteredDirectoryPath { get; private set; }

        internal List<OldBackupSubDirectoryInfo> SubDirectories { get; private set; }

        #endregion

        /// <summary>
        /// Compares only the last path segment, e.g. the folder name of C:\data\X is X;
        /// string.Compare is culture-sensitive and case-sensitive, and the loop stops at the first
        /// match.
        /// </summary>
        private bool IsValidDirectory(System.IO.DirectoryInfo dirInfo)
        {
            var result = false;

            foreach (var directoryName in TargetDirectoryNames)
            {
                if (string.Compare(directoryName, dirInfo.Name) == 0)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        #region private methods

        private void Initialize(string inputPath)
        {
            // Created before any early return, so SubDirectories is never null, even when
            // EnteredDirectoryPath stays null.
            this.SubDirectories = new List<OldBackupSubDirectoryInfo>();

            if (string.IsNullOrEmpty(inputPath))
            {
                return;
            }

            var inputDirInfo = new System.IO.DirectoryInfo(inputPath);
            if (!inputDirInfo.Exists)
            {
                return;
            }

            var enterdDirs = new List<string>();

            // If the entered folder itself has a target name, only it is scanned and its children
            // are not searched; otherwise each immediate child with a target name is used, one
            // level deep only.
            var isValid = IsValidDirectory(inputDirInfo);
            if (isValid)
            {
                enterdDirs.Add(inputPath);
            }
            else
            {

                var dirs = System.IO.Directory.GetDirectories(inputPath);
                if (0 < dirs.Count())
                {
                    foreach (var dir in dirs)
                    {
                        var dirInfo = new System.IO.DirectoryInfo(dir);
                        if (IsValidDirectory(dirInfo))
                        {
                            isValid = true;
                            enterdDirs.Add(dirInfo.FullName);
                        }
                    }
                }
            }

            // No matching folder was found, so the object keeps an empty list and a null
            // EnteredDirectoryPath.
            if (!isValid || enterdDirs.Count < 1)
            {
                return;
            }

            foreach (var d in enterdDirs)
            {
                // The candidates are the direct subdirectories of each matched folder; entries
                // from several matched folders are collected into one list.
                var subDirs = System.IO.Directory.GetDirectories(d);

                if (0 < subDirs.Count())
                {
                    foreach (var subDir in subDirs)
                    {
                        var subDirInfo = new OldBackupSubDirectoryInfo(subDir);
                        // A null FullName means OldBackupSubDirectoryInfo rejected the folder's
                        // file layout, so it is left out.
                        if (!string.IsNullOrEmpty(subDirInfo.FullName))
                        {
                            this.SubDirectories.Add(subDirInfo);
                        }
                    }

                    if (0 < this.SubDirectories.Count)
                    {
                        // Always set to the original input rather than the matched folder d. For
                        // example, a chosen parent containing one matched folder with two valid
                        // backups gives the parent path and two entries.
                        this.EnteredDirectoryPath = inputPath;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 変換前のバックアップサブディレクトリ情報提供クラス
    /// </summary>
    public class OldBackupSubDirectoryInfo
    {
        #region Constructor

        public OldBackupSubDirectoryInfo(string path)
        {
            this.Initialize(path);
        }

        #endregion

        #region public Properties

        /// <summary>
        /// バックアップ名
        /// </summary>
        [LocalizedDisplayName("RES_OldBackupSubDirectoryInfoBackupName")]
        public string Name { get; private set; }

        /// <summary>
        /// ディレクトリ名
        /// </summary>
        [LocalizedDisplayName("RES_OldBackupSubDirectoryInfoDirectoryName")]
        public string DirectoryName { get; private set; }

        /// <summary>
        /// モデル名
        /// </summary>
        [LocalizedDisplayName("RES_ModelName")]
        public string ModelName { get; private set; }

        /// <summary>
        /// シリアルナンバ—
        /// </summary>
        [LocalizedDisplayName("RES_SerialNumber")]
        public string SerialNumber { get; private set; }

        #endregion

        #region Internal Properties

        /// <summary>
        /// ディレクトリのフルパス
        /// </summary>
        internal string FullName { get; private set; }

        #endregion

        #region private methods

        /// <summary>
        /// When IsValidFileComposition fails, every property stays null, which the scan uses as the
        /// signal to drop the entry.
        /// </summary>
        private void Initialize(string path)
        {
            var conUtil = ConversionUtil.GetInstance();

            if (!conUtil.IsValidFileComposition(path))
            {
                return;
            }

            var inputDirInfo = new System.IO.DirectoryInfo(path);

            // FullName and DirectoryName come from DirectoryInfo, while the name, model and serial
            // number are read through ConversionUtil from the same path.
            this.FullName = inputDirInfo.FullName;
            this.DirectoryName = inputDirInfo.Name;
            this.Name = conUtil.GetBackupName(path);
            this.ModelName = conUtil.GetModelName(path);
            this.SerialNumber = conUtil.GetSerialNumber(path);
        }

        #endregion
    }
}
