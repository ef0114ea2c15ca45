using System;
using System.Linq;
using System.Windows;

using LmCore;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using Navi.ViewModels;

namespace Navi.Process
{
 /// <summary>
 /// Process class to save backup edit file.
 /// </summary>
 internal class BackupEditSaveProcess : InternalSaveProcessBase {
  #region Constructor / Desctructor
  /// <summary>
  /// Initializes a new instance of the <see cref="BackupEditSaveProcess" /> class.
  /// </summary>
  /// <param name="msgrProxy">A proxy object to messanging the process to the window.</param>
  internal BackupEditSaveProcess(MessengerProxy msgrProxy) : base(msgrProxy) {
  }
  #endregion

  #region Protected methods
  /// <summary>
  /// Notice to the process for overwrite saving.
  /// </summary>
  internal override void OverwriteSave() {
    // Overwrite save goes through DoSaveArchivedFile, which switches to Save As when the archive
    // cannot be overwritten. The result is discarded here.
    DoSaveArchivedFile();
  }

  /// <summary>
  /// Notice to the process for saving with explicit specification of destination file.
  /// </summary>
  /// <param name="getSpecifiedFileInfo">Method to get specified destination file.</param>
  internal override void SaveWithSpecifiedFileNo(
      Func<SelectedMarkFileInfo> getSpecifiedFileInfo) {
    try {
      // The selector is held in a field only for this call so that TryGetSpecifiedFileInfo can
      // reach it. The finally clears it even if the save throws, so a later call never picks up a
      // stale selector.
      _getSpecifiedFileInfo = getSpecifiedFileInfo;
      DoSaveCurrentFileToSpecifiedFileNo();
    } finally {
      _getSpecifiedFileInfo = null;
    }
  }

  /// <summary>
  /// Notice to the process for executing the 'Save As' command.
  /// </summary>
  internal override void SaveAs() {
    InternalSaveAs();
  }

  /// <summary>
  /// Notice to the process for executing the 'Save as .lms from LaserMarker' command.
  /// </summary>
  internal override void SaveAsLmsFromHost() {
    var target = CommonFeatures.MarkingDataManager.GetCurrentFile();
    // The precondition is checked before committing resources, so an invalid file never has its
    // TrueType objects replaced.
    if (!CheckPrecondition(target)) {
      // Stop processing when no valid file exists.
      return;
    }
    if (!CommitEditingResources(target)) {
      // Storage space shortage occurred.
      // (For the present, the process is disrupted.)
      return;
    }

    // Execute the process.
    NaviFileExportProcess uniProcess = new NaviFileExportProcess(_msgrProxy);
    uniProcess.ExportMarkFile(target);
  }

  /// <summary>
  /// Notice to the process for executing the 'SaveWithConfirm' command.
  /// </summary>
  /// <param name="options">The object indicates various options for displaying confirmation message.</param>
  /// <returns>The result of saving process.</returns>
  internal override SaveProcessResult SaveWithConfirm(SaveConfirmOption options) {
    // Without CanKeep, the archived .lmb dirty flag decides whether to ask, and No also clears
    // that flag. With CanKeep, only the marking file's need-to-save state is consulted.
    if (!options.CanKeep) {
      return InternalSaveWithConfirm(options);
    }
    else {
      return SaveOrKeepWithConfirm(options);
    }
  }

  /// <summary>
  /// Save process executed by host connection control.
  /// </summary>
  /// <param name="options">The object indicates various options for displaying confirmation message.</param>
  /// <returns>Returns Cancel when failed to save, NoSave when user does not want to save, Unnecessary when there is no need to save, Completed when save succeed.</returns>
  private SaveProcessResult InternalSaveWithConfirm(SaveConfirmOption options) {
    // This is null when the selected host is not an archived-file context. In that case only
    // options.IsNeedToSave can trigger the prompt.
    ArchivedFileEditingContext targetContext = SelectedHostHolder.SelectedHost as ArchivedFileEditingContext;

    bool isNeedToSave = false;
    if (options.IsNeedToSave) {
      // Attempt to save if necessary regardless of whether the data has been modified.
      isNeedToSave = true;
    }
    else if (targetContext?.GetIsArchivedFileDirty() == true) {
      isNeedToSave = true;
    }

    SaveProcess saveProcess = new(_msgrProxy);
    // None remains when no prompt is shown, and maps to Unnecessary below.
    MessageBoxResult dialogResult = MessageBoxResult.None;

    if (isNeedToSave) {
      dialogResult = saveProcess.ConfirmCore(true, "E2111");
    }

    switch (dialogResult) {
    case MessageBoxResult.Yes:
      return DoSaveArchivedFile();

    case MessageBoxResult.No:
      // Rollback all data editing.
      SaveProcessUtil.RollbackEdit(options.Target == SaveConfirmTarget.All, false);
      // Clearing the dirty flag after the rollback keeps a later confirmation from asking again
      // about the discarded edits.
      targetContext?.SetIsArchivedFileDirty(false);
      return SaveProcessResult.NoSave;

    case MessageBoxResult.None:
      return SaveProcessResult.Unnecessary;

    // Cancel, and any other dialog result, stops the caller.
    default:
      return SaveProcessResult.Cancel;
    }
  }

  /// <summary>
  /// Processing when the 'Save' by Save and keep property method was selected.
  /// </summary>
  /// <param name="options">Indicates various options for displaying confirmation message.</param>
  /// <returns>Returns Cancel when failed to save, NoSave when user does not want to save, Unnecessary when there is no need to save, Completed when save succeed.</returns>
  private SaveProcessResult SaveOrKeepWithConfirm(SaveConfirmOption options) {
    if (CommonFeatures.MarkingDataManager.IsNeedToSaveMarkingFile) {
      // Display confirmation message before saving.
      SaveProcess saveProcess = new SaveProcess(_msgrProxy);
      var dialogResult = saveProcess.ConfirmSave(options, false);

      switch (dialogResult) {
      case MessageBoxResult.Yes:
        // [Yes] Save the file.
        return DoSaveCurrentFile();

      case MessageBoxResult.No:
        // [No] Roll back the edits without saving.
        SaveProcessUtil.RollbackEdit(false, false);
        return SaveProcessResult.NoSave;

      default:
        // [Cancel]
        return SaveProcessResult.Cancel;
      }
    }

    // No changes have been made, so there is nothing to save.
    return SaveProcessResult.Unnecessary;
  }
  #endregion

  #region Private methods
  /// <summary>
  /// Whether you need save to a different name during save process.
  /// </summary>
  /// <returns>Returns true if save destination file does not been specified.</returns>
  protected override bool IsNeedSaveToAnotherFile() {
    // This defaults to true. Any host that is not an archived-file context, or one that cannot
    // overwrite its archive, is saved under a new name.
    bool isNeedToSaveDifferentName = true;

    var ctx = SelectedHostHolder.SelectedHost as ArchivedFileEditingContext;
    if (ctx is not null) {
      // .lmb file context.
      if (ctx.CanOverwriteArchivedFile()) {
        isNeedToSaveDifferentName = false;
      }
    }

    return isNeedToSaveDifferentName;
  }

  /// <summary>
  /// Execute save process of backup edit file.
  /// </summary>
  /// <returns>The result of saving process.</returns>
  private SaveProcessResult DoSaveArchivedFile() {
    MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

    MarkingFile targetFile = mgr.GetCurrentFile();
    EnvironmentSetting envSetting = mgr.Host?.GetEditingEnvironmentSetting();

    if (!CheckPrecondition(targetFile)) {
      return SaveProcessResult.Cancel;
    }
    if (!CheckPrecondition(envSetting)) {
      return SaveProcessResult.Cancel;
    }

    // This is checked before committing resources, because InternalSaveAs repeats the checks and
    // the commit itself.
    if (IsNeedSaveToAnotherFile()) {
      // Switch to another file name saving methods when destination file is not specified.
      return InternalSaveAs();
    }

    if (!CommitEditingResources(targetFile)) {
      // Storage space shortage occurred.
      // (For the present, the process is disrupted.)
      return SaveProcessResult.Cancel;
    }

    // It is determined whether or not the file can be edited.
    bool isCurrentFileEditablePage = IsCurrentFileEditablePage();

    // Process to save data to editing file.
    try {
      mgr.BeginSaveProcess();
      // The current file is written into the archive data only while the file editor page is
      // showing. Otherwise only the opened archive is saved.
      if (isCurrentFileEditablePage) {
        mgr.SaveCurrentFile(false, true);
      }

      // The async archive save runs with Busy messages raised to the window. It sits inside the
      // try so that a SaveException reaches the catch below.
      LongOperationExecuter.Execute(
          async () => {
            await mgr.SaveOpenedArchivedFileAsync();
          },
          m => Raise(SaveProcessToken.Busy, m));

      SaveProcessUtil.CompleteEdit(true);
    }
    catch (Exception ex) {
      // The exception chain is searched, so a SaveException wrapped in another exception is still
      // recognized.
      var saveEx = ex.FindException<SaveException>();
      var reason = saveEx?.Reason;
      if (reason == SaveFailureReason.NotEnoughFreeSpace) {
        // キャッシュフォルダの空き容量不足の場合は別名で保存させる。

        WinFileSaveProcess saveProcess = new WinFileSaveProcess(_msgrProxy);
        saveProcess.ShowNotEnoughFreeSpaceError();

        var message = CreateShowSaveFileDialogMessage(new[] { NaviFileType.BackupFile });
        // False here means the current file is not written again on this fallback path. On
        // success, execution falls through to the finally and the edit status is cleared.
        if (!SaveAsCore(message, false)) {
          return SaveProcessResult.Cancel;
        }
      }
      else if (reason == SaveFailureReason.Write ||
               reason == SaveFailureReason.FileProcessing) {
        // 書き込み失敗や、一時ファイル関連の処理の失敗の場合はエラーを通知して実行中処理終了とする。
        WinFileSaveProcess saveProcess = new WinFileSaveProcess(_msgrProxy);
        saveProcess.ShowFileSaveFailed(saveEx);

        return SaveProcessResult.Cancel;
      }
      else {
        // Any other failure is rethrown after the finally has ended the save process.
        throw;
      }
    }
    finally {
      // This pairs with BeginSaveProcess on every path, including the fallback Save As, the Cancel
      // returns and the rethrow.
      mgr.EndSaveProcess();
    }

    // Reached after a normal save or after a successful fallback Save As. Both leave the archive
    // saved.
    ClearLmbFileEditStatus();
    return SaveProcessResult.Completed;
  }

  /// <summary>
  /// Execute current file save process.
  /// </summary>
  /// <returns>The result of saving process.</returns>
  private SaveProcessResult DoSaveCurrentFile() {
    MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

    MarkingFile targetFile = mgr.GetCurrentFile();
    if (!CheckPrecondition(targetFile)) {
      return SaveProcessResult.Cancel;
    }

    if (!CommitEditingResources(targetFile)) {
      // Storage space shortage occurred.
      // (For the present, the process is disrupted.)
      return SaveProcessResult.Cancel;
    }

    // Process to save current file data in original file.
    try {
      mgr.BeginSaveProcess();
      // Unlike the archived path, this writes only the current marking file and leaves the .lmb
      // dirty flag as is.
      mgr.SaveCurrentFile(false, true);

      SaveProcessUtil.CompleteEdit(false);
    }
    finally {
      mgr.EndSaveProcess();
    }
    return SaveProcessResult.Completed;
  }

  /// <summary>
  /// Execute saving in not onlined state by explicitly specifying destination file.
  /// </summary>
  private void DoSaveCurrentFileToSpecifiedFileNo() {
    MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

    MarkingFile targetFile = mgr.GetCurrentFile();
    if (!CheckPrecondition(targetFile)) {
      return;
    }

    // Null means the selection was cancelled. Nothing has been committed at this point.
    var fileInfo = TryGetSpecifiedFileInfo();
    if (fileInfo is null) {
      return;
    }

    int dstFileNo = fileInfo.FileNo;
    // The destination number is passed so that resources are committed for the target file number
    // rather than the one taken from the file information.
    if (!CommitEditingResources(targetFile, dstFileNo)) {
      return;
    }

    // Process to save data to explicitly specified original file.
    try {
      mgr.BeginSaveProcess();
      mgr.SaveCurrentFileToSpecifiedFileNo(dstFileNo, false);

      SaveProcessUtil.CompleteEdit(false);
    }
    finally {
      mgr.EndSaveProcess();
    }

    // After the data is written under the chosen number, the editor switches to that file unless
    // it is already current.
    SelectEditingFileIfNeeded(fileInfo.FileNo);
  }

  /// <summary>
  /// "Save As" process with the editing file.
  /// </summary>
  /// <returns>The result of saving process.</returns>
  private SaveProcessResult InternalSaveAs() {
    MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

    MarkingFile targetFile = mgr.GetCurrentFile();
    EnvironmentSetting envSetting = mgr.Host?.GetEditingEnvironmentSetting();

    if (!CheckPrecondition(targetFile)) {
      return SaveProcessResult.Cancel;
    }
    if (!CheckPrecondition(envSetting)) {
      return SaveProcessResult.Cancel;
    }
    if (!CommitEditingResources(targetFile)) {
      // Storage space shortage occurred.
      // (For the present, the process is disrupted.)
      return SaveProcessResult.Cancel;
    }

    var isCurrentFileEditablePage = IsCurrentFileEditablePage();

    // Show the save file dialog.
    var message = CreateShowSaveFileDialogMessage(new[] { NaviFileType.BackupFile });
    // Here the current file is written along with the archive only if the editor page is showing.
    if (!SaveAsCore(message, isCurrentFileEditablePage)) {
      return SaveProcessResult.Cancel;
    }

    ClearLmbFileEditStatus();

    return SaveProcessResult.Completed;
  }

  /// <summary>
  /// Check if the current file is editable.
  /// </summary>
  /// <returns>True if the current page is the file editor page.</returns>
  private bool IsCurrentFileEditablePage() {
    // Each step is null-conditional, so a missing main window, a different DataContext or no
    // current page all yield false.
    IPageContentViewModel currentPageViewModel = (Application.Current.MainWindow?.DataContext as MainWindowViewModel)
                                       ?.PageNavigator
                                       ?.CurrentPage;
    return (currentPageViewModel is FileEditorPageViewModel);
  }

  /// <summary>
  /// Clearing editing status after save process.
  /// </summary>
  private void ClearLmbFileEditStatus() {
    var ctx = SelectedHostHolder.SelectedHost as ArchivedFileEditingContext;
    ctx?.SetIsArchivedFileDirty(false);
  }
  #endregion
}
}
