/*
 * Opens marking data for editing from one of three sources: a new blank file for a model, an
 * existing archive file, or an older-format file or backup directory that must be converted first.
 * Each public entry point checks its input and, if a host is selected, offers to save and then
 * disconnects it. It then posts the actual open to the UI dispatcher at ContextIdle priority. The
 * open routines run the marking data manager's async open through LongOperationExecuter, connect
 * the resulting editing context through HostConnectionProcess, and dispose the context if a later
 * step fails or is declined. Dialogs are raised as messenger messages keyed by
 * NaviFileOpenProcessToken values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using LmCore;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Packaging;
using LmCore.Utility;
using LmData.Properties;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;
using Navi.ViewModels;

namespace Navi.Process
{
    internal class NaviFileOpenProcess : ProcessBase
    {
        public NaviFileOpenProcess(MessengerProxy msgrProxy)
            : base(msgrProxy)
        {
        }

        /// <summary>
        /// Backing value for IsDoingAsyncOpenFile, shared by all instances. It is a long so that
        /// Interlocked.Read and Interlocked.Exchange can be used on it: 0 means idle and 1 means an
        /// open is in progress.
        /// </summary>
        private static long isDoingAsyncOpenFile = 0;

        public static bool IsDoingAsyncOpenFile
        {
            get
            {
                var state = System.Threading.Interlocked.Read(ref isDoingAsyncOpenFile);
                return state != 0;
            }
            set
            {
                System.Threading.Interlocked.Exchange(ref isDoingAsyncOpenFile, value ? 1 : 0);
                // Requerying after each change lets command CanExecute bindings pick up the new
                // flag value.
                CommandManagerHelper.RaiseRequerySuggested();
            }
        }

        /// <summary>
        /// An empty model name does nothing, and so does a cancelled save prompt while
        /// disconnecting. isBackup selects BackupFile over MarkerFile.
        /// </summary>
        public void OpenNewFile(string modelName, bool isBackup)
        {
            if (string.IsNullOrEmpty(modelName))
            {
                return;
            }

            if (!DisconnectBeforeOpenFile())
            {
                return;
            }

            // Posting at ContextIdle runs the open after pending higher-priority dispatcher work
            // such as input and rendering, so this call returns before the file is opened.
            Livet.DispatcherHelper.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
            {
                var fileType = isBackup ? NaviFileType.BackupFile : NaviFileType.MarkerFile;
                OpenNewArchivedFile(fileType, modelName);
            }));
        }

        /// <summary>
        /// Shows the open dialog and opens the chosen file. It returns without action when the
        /// dialog is cancelled or the extension is rejected.
        /// </summary>
        public void OpenFile(IEnumerable<NaviFileType> filterItems)
        {
            string selectedFilepath;
            if (!ShowOpenFileDialog(filterItems, out selectedFilepath))
            {
                return;
            }

            OpenFileCore(selectedFilepath);
        }

        /// <summary>
        /// Returns true with the chosen path only when a file was picked and
        /// MarkFileRegistrationSpec accepts its extension for filterItems; otherwise filepath stays
        /// empty. filterItems must be non-empty, because First() throws on an empty sequence when
        /// DefaultExt is built.
        /// </summary>
        public bool ShowOpenFileDialog(IEnumerable<NaviFileType> filterItems, out string filepath)
        {
            filepath = string.Empty;
            var filter = filterItems.GetFileDialogFilter(true);
            var fileDlgMsg = new OpeningFileSelectionMessage2()
            {
                FileName = string.Empty,
                AddExtension = true,
                Filter = filter,
                Title = string.Empty,
                MultiSelect = false,
                DefaultExt = filterItems.First().GetFileExtension(),
            };

            var responsive = GetResponse(NaviFileOpenProcessToken.OpenFile, fileDlgMsg);
            // A null response and an empty array are both treated as a cancelled dialog.
            var selFilepaths = responsive?.Response;
            if (selFilepaths == null || selFilepaths.Length == 0)
            {
                return false;
            }

            // MultiSelect is false, so only the first entry is relevant.
            var selectedFilepath = selFilepaths.First();
            var mgr = MarkFileRegistrationSpec.GetInstance();
            string message;
            // On rejection, the message filled in by the spec check is shown as an error dialog
            // and the dialog result is discarded.
            if (!mgr.IsRegistrableFileExtension(selectedFilepath, filterItems, out message))
            {
                ShowError(message);
                return false;
            }

            filepath = selectedFilepath;
            return true;
        }

        /// <summary>
        /// A null FileInfo or a missing file is ignored silently. This differs from OpenFileCore,
        /// whose validation throws.
        /// </summary>
        public void OpenFile(FileInfo fileInfo)
        {
            var filepath = fileInfo?.FullName ?? string.Empty;
            if (string.IsNullOrEmpty(filepath) || !File.Exists(filepath))
            {
                return;
            }

            OpenFileCore(filepath);
        }

        /// <summary>
        /// Throws InvalidOperationException when the path is empty, points to a directory, or names
        /// a file that does not exist. Callers do not catch it.
        /// </summary>
        private void ValidateOpenFilePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new InvalidOperationException("指定したファイルのファイルパスが空白です。");
            }

            var fileInfo = new FileInfo(path);
            var isDir = fileInfo.Attributes.HasFlag(FileAttributes.Directory);
            if (isDir || (!isDir && !fileInfo.Exists))
            {
                throw new InvalidOperationException("指定したファイルが存在しません。");
            }
        }

        /// <summary>
        /// With a selected host, the user is asked to save first: Cancel returns false and leaves
        /// the connection in place, and any other result disconnects. Returns true once no host is
        /// selected.
        /// </summary>
        private bool DisconnectBeforeOpenFile()
        {
            var host = SelectedHostHolder.SelectedHost;
            if (host != null)
            {
                var proc = new HostConnectionProcess(_msgrProxy);
                if (SaveProcessResult.Cancel == proc.SaveWithConfirm())
                {
                    return false;
                }

                HostConnectionProcess.Disconnect(false);
            }

            // Guards against opening over a host that is still connected after Disconnect; in that
            // case it throws instead of returning false.
            if (SelectedHostHolder.SelectedHost != null)
            {
                throw new InvalidOperationException("ファイルを開く前に切断する必要があります。");
            }

            return true;
        }

        /// <summary>
        /// Validation and the disconnect prompt run synchronously, so path errors and the save
        /// question come before any deferred work is queued.
        /// </summary>
        private void OpenFileCore(string filepath)
        {
            ValidateOpenFilePath(filepath);

            if (!DisconnectBeforeOpenFile())
            {
                return;
            }

            Livet.DispatcherHelper.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
            {
                // The native archive check comes first, and conversion is tried only when
                // PackagingUtil reports UnknownFile. When both report UnknownFile, nothing is
                // opened and no message is shown.
                var pkgUtil = PackagingUtil.GetInstance();
                var type = pkgUtil.ConvertToFileType(filepath);
                if (NaviFileType.UnknownFile != type)
                {
                    OpenArchivedFile(filepath);
                    return;
                }

                var cnvUtil = ConversionUtil.GetInstance();
                var cType = cnvUtil.ConvertToFileType(filepath);
                if (NaviFileType.UnknownFile != cType)
                {
                    OpenCompatibleFileOrDirectory(filepath);
                }
            }));
        }

        /// <summary>
        /// Opens an older-format file or directory through conversion after the user picks source
        /// and target models. A null request means that dialog was cancelled.
        /// </summary>
        private void OpenCompatibleFileOrDirectory(string path)
        {
            var requestData = GetFileConversionTargetModels(path, isFixedTargetModel: false);
            if (requestData == null)
            {
                return;
            }

            // The model selector fills in only model names and the sensor option, so the source
            // path is added here.
            requestData.SourceFilePath = path;
            bool isSucceeded = false;
            var mgr = CommonFeatures.MarkingDataManager;
            ArchivedFileEditingContext editorCtx = null;
            try
            {
                // The flag is raised before the long operation and cleared in finally, so it
                // resets even when the open throws.
                IsDoingAsyncOpenFile = true;

                // The second delegate forwards LongOperationExecuter's busy message to the view
                // through the Busy token. A null context is treated as nothing opened.
                editorCtx = LongOperationExecuter.Execute(async () =>
                {
                    return await mgr.OpenCompatibleFileAsync(requestData);
                }
                , m => GetResponse(NaviFileOpenProcessToken.Busy, m)
                );

                if (editorCtx == null)
                {
                    return;
                }

                var conversionLog = string.Empty;
                editorCtx.GetFileConversionResult(out conversionLog);
                // The conversion log dialog appears only when the log text is non-empty.
                ShowOldFileConversionLogDialog(conversionLog);

                var proc = new HostConnectionProcess(_msgrProxy);
                proc.Connect(editorCtx);

                isSucceeded = true;
            }
            finally
            {
                IsDoingAsyncOpenFile = false;

                // isSucceeded is set only after Connect returns, so the context is disposed if
                // Connect or anything before it throws. On success, the connection keeps the
                // context.
                if (!isSucceeded)
                {
                    editorCtx?.Dispose();
                    editorCtx = null;
                }
            }

            // Reached only after a successful connect, because the early return and any exception
            // both leave the method before this point.
            var helper = LastAccessFileHelper.GetInstance();
            helper.UpdateAccessFilesList(path);
        }

        /// <summary>
        /// Same open-and-connect pattern for a new file. There is no version check, and the
        /// recent-files list is not updated.
        /// </summary>
        private void OpenNewArchivedFile(NaviFileType fileType, string modelName)
        {
            bool isSucceeded = false;
            var mgr = CommonFeatures.MarkingDataManager;
            ArchivedFileEditingContext editorCtx = null;
            try
            {
                IsDoingAsyncOpenFile = true;

                editorCtx = LongOperationExecuter.Execute(async () =>
                {
                    return await mgr.OpenNewFileAsync(fileType, modelName);
                }
                , m => GetResponse(NaviFileOpenProcessToken.Busy, m)
                );

                if (editorCtx == null)
                {
                    return;
                }

                var proc = new HostConnectionProcess(_msgrProxy);
                proc.Connect(editorCtx);

                isSucceeded = true;
            }
            finally
            {
                IsDoingAsyncOpenFile = false;

                if (!isSucceeded)
                {
                    editorCtx?.Dispose();
                    editorCtx = null;
                }
            }
        }

        /// <summary>
        /// Opens a native archive file. If the file's spec version is newer and the user declines,
        /// the context is disposed and nothing is connected.
        /// </summary>
        private void OpenArchivedFile(string path)
        {
            bool isSucceeded = false;
            var mgr = CommonFeatures.MarkingDataManager;
            ArchivedFileEditingContext editorCtx = null;
            try
            {
                IsDoingAsyncOpenFile = true;

                editorCtx = LongOperationExecuter.Execute(async () =>
                {
                    return await mgr.OpenFileAsync(path);
                }
                , m => GetResponse(NaviFileOpenProcessToken.Busy, m)
                );

                if (editorCtx == null)
                {
                    return;
                }

                var specVer = string.Empty;
                editorCtx.GetFileOpenResult(out specVer);
                // A declined confirmation returns with isSucceeded still false, so finally
                // disposes the context and the recent-files list is not updated.
                var isOK = ConfirmSpecVersion(specVer);
                if (!isOK)
                {
                    return;
                }

                var proc = new HostConnectionProcess(_msgrProxy);
                proc.Connect(editorCtx);

                isSucceeded = true;
            }
            finally
            {
                IsDoingAsyncOpenFile = false;

                if (!isSucceeded)
                {
                    editorCtx?.Dispose();
                    editorCtx = null;
                }
            }

            var helper = LastAccessFileHelper.GetInstance();
            helper.UpdateAccessFilesList(path);
        }

        /// <summary>
        /// The default source model and the file type are both derived from the path by
        /// ConversionUtil before the selector dialog is shown.
        /// </summary>
        internal FileConversionRequestData GetFileConversionTargetModels(string path, bool isFixedTargetModel)
        {
            var defaultSourceModel = ConversionUtil.GetInstance().GetModelName(path);
            var fileType = ConversionUtil.GetInstance().ConvertToFileType(path);
            return OpenOldFileConversionTargetModelSelector(fileType, isFixedTargetModel, defaultSourceModel);
        }

        /// <summary>
        /// Lets the user pick an older backup directory and opens it through the conversion path. A
        /// cancel or a nonexistent directory returns silently.
        /// </summary>
        public void OpenCompatibleBackupDirectory()
        {
            var result = ShowOldBackupDirectorySelector();
            var isCancel = result.Item2;
            if (isCancel)
            {
                return;
            }

            var directoryPath = result.Item1;
            var dirInfo = new DirectoryInfo(directoryPath);
            if (!dirInfo.Exists)
            {
                return;
            }

            var fileInfo = new FileInfo(directoryPath);
            var isDir = fileInfo.Attributes.HasFlag(FileAttributes.Directory);

            // dirInfo.Exists was already confirmed, so this throws only when the attributes do not
            // mark the path as a directory.
            if (!isDir || (isDir && !dirInfo.Exists))
            {
                throw new InvalidOperationException("指定したBKUP配下のディレクトリが存在しません。");
            }

            if (!DisconnectBeforeOpenFile())
            {
                return;
            }

            // As in OpenFileCore, a path that ConversionUtil reports as UnknownFile is dropped
            // without a message.
            Livet.DispatcherHelper.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
            {
                var cnvUtil = ConversionUtil.GetInstance();
                var cType = cnvUtil.ConvertToFileType(directoryPath);
                if (NaviFileType.UnknownFile != cType)
                {
                    OpenCompatibleFileOrDirectory(directoryPath);
                    return;
                }
            }));
        }

        /// <summary>
        /// The error dialog has only an OK button and is raised without reading a response.
        /// </summary>
        private void ShowError(string errorMessage)
        {
            var caption = LmData.Properties.Resources.RES_Error;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;
            var msg = new ConfirmationMessage2(errorMessage, caption, image, button, defaultResult);
            Raise(NaviFileOpenProcessToken.Confirm, msg);
        }

        /// <summary>
        /// Returns true without asking unless SpecVersion.Current.IsNewerVersion reports true for
        /// the file's version. In that case a Yes/No dialog with No as the default is shown, and a
        /// missing response counts as No.
        /// </summary>
        private bool ConfirmSpecVersion(string specVersion)
        {
            var ver = SpecVersion.Current;
            if (!ver.IsNewerVersion(specVersion))
            {
                return true;
            }

            var errMsg = StringHelper.GetErrorMessage("E2088", LmData.Properties.Constants.Default.ApplicationName);
            var title = LmData.Properties.Resources.Information;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.YesNo;
            var defaultResult = MessageBoxResult.No;
            var msg = new ConfirmationMessage2(errMsg, title, image, button, defaultResult);
            var responsive = GetResponse(NaviFileOpenProcessToken.Confirm, msg);
            var isOK = responsive?.Response ?? false;
            if (!isOK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the model names of the machines the provider reports for the given list. ToArray
        /// gives callers a fixed snapshot.
        /// </summary>
        public static IEnumerable<string> GetSelectableModels()
        {
            var machines = MachineParameterProvider.GetInstance().GetSelectableMachines(new string[] { "LP-GS051-RL" });
            return machines.Select(m => m.ModelName).ToArray();
        }

        /// <summary>
        /// Returns the chosen path and a cancel flag. Unless CompleteCommand runs while Raise is
        /// handling the dialog, the path stays empty and the flag stays true. The values are read
        /// right after Raise, so the code relies on the dialog finishing before Raise returns.
        /// </summary>
        private Tuple<string, bool> ShowOldBackupDirectorySelector()
        {
            var dirPath = string.Empty;
            var isCanceled = true;
            using (var viewModel = new OldBackupDirectorySelectorViewModel())
            {
                viewModel.SelectLastSelectedOldBackupDirectory();
                viewModel.CompleteCommand = new Commands.RelayCommand<string>(path =>
                {
                    dirPath = path;
                    isCanceled = false;
                });

                var msg = new GenericInteractionMessage<object>(viewModel);
                Raise(NaviFileOpenProcessToken.CompatDir, msg);
            }

            return Tuple.Create(dirPath, isCanceled);
        }

        /// <summary>
        /// Lists the source models for the file type and their compatible targets, then lets the
        /// user pick one of each. The result is null if the dialog closes without completing, and a
        /// null tuple yields empty model names. UseExternalSensor starts as false.
        /// </summary>
        public LmCore.Conversion.FileConversionRequestData OpenOldFileConversionTargetModelSelector(LmCore.NaviFileType fileType, bool isFixedTargetModel, string defaultSourceModel)
        {
            LmCore.Conversion.FileConversionRequestData requestData = null;
            var sModels = ConversionUtil.GetInstance().GetModelNames(fileType);
            var tModels = ConversionUtil.GetInstance().GetCompatibleTargetModels(sModels);
            using (var viewModel = new OldFileConversionTargetModelSelectorViewModel(allowSourceUnspecified: false))
            {
                viewModel.Initialize(sModels, tModels);
                viewModel.FixTargetModelByCurrentMachine(isFixedTargetModel);
                viewModel.SetDefaultSourceModel(defaultSourceModel);
                viewModel.CompleteCommand = new Commands.RelayCommand<Tuple<string, string>>(p =>
                {
                    requestData = new LmCore.Conversion.FileConversionRequestData()
                    {
                        SourceModelName = p?.Item1 ?? string.Empty,
                        TargetModelName = p?.Item2 ?? string.Empty,
                        UseExternalSensor = false,
                    };
                });

                var msg = new GenericInteractionMessage<object>(viewModel);
                Raise(NaviFileOpenProcessToken.CompatModel, msg);
            }

            if (requestData != null)
            {
                var sourceModel = requestData.SourceModelName ?? string.Empty;
                // Both patterns are anchored, so they match only a fixed prefix followed by digits
                // and nothing else. Trailing letters after the digits do not match and skip the
                // option dialog.
                if (Regex.IsMatch(sourceModel, @"^LP-M[\d]+$") ||
                    Regex.IsMatch(sourceModel, @"^LP-MA[\d]+$"))
                {
                    var result = ShowConversionOptionEditor();
                    if (result.HasValue)
                    {
                        requestData.UseExternalSensor = result.Value;
                    }
                    else
                    {
                        // Cancelling the option editor discards the whole request, so the caller
                        // treats the conversion as cancelled.
                        requestData = null;
                    }
                }
            }
            return requestData;
        }

        /// <summary>
        /// A null or empty log shows nothing.
        /// </summary>
        public void ShowOldFileConversionLogDialog(string log)
        {
            if (!string.IsNullOrEmpty(log))
            {
                using (var viewModel = new OldFileConversionLogDialogViewModel())
                {
                    viewModel.LogText = log;
                    var msg = new GenericInteractionMessage<object>(viewModel);
                    Raise(NaviFileOpenProcessToken.CompatLog, msg);
                }
            }
        }

        /// <summary>
        /// Returns null when ApplyAction never runs, which callers treat as a cancel. Otherwise it
        /// returns the chosen external-sensor flag.
        /// </summary>
        private bool? ShowConversionOptionEditor()
        {
            bool? useExternalSensor = null;
            using (var viewModel = new OldFileConversionOptionEditorViewModel())
            {
                viewModel.ApplyAction = result =>
                {
                    useExternalSensor = result;
                };
                var msg = new GenericInteractionMessage<object>(viewModel);
                Raise(NaviFileOpenProcessToken.CompatOption, msg);
            }
            return useExternalSensor;
        }
    }
}
