using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Navi.Messaging;
using Navi.Utilities;
using LmCore;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace Navi.Process
{
 /// <summary>
 /// Base class of saving process in each offline online situation.
 /// </summary>
 internal abstract class InternalSaveProcessBase : ProcessBase {

  #region Fields
  /// <summary>
  /// Method to get specified destination file.
  /// </summary>
  protected Func<SelectedMarkFileInfo>? _getSpecifiedFileInfo;
  #endregion

  #region Constructor / Destructor
  /// <summary>
  /// Initializes a new instance of the <see cref="InternalSaveProcessBase" /> class.
  /// </summary>
  /// <param name="msgrProxy">A proxy object to messaging the process to the window.</param>
  protected InternalSaveProcessBase(MessengerProxy msgrProxy) : base(msgrProxy) {
  }
  #endregion

  #region Internal methods
  /// <summary>
  /// Notice to the process for overwrite saving.
  /// </summary>
  internal abstract void OverwriteSave();

  /// <summary>
  /// Notice to the process for saving with explicit specification of destination file.
  /// </summary>
  /// <param name="getSpecifiedFileInfo">Method to get specified destination file.</param>
  internal abstract void SaveWithSpecifiedFileNo(Func<SelectedMarkFileInfo>? getSpecifiedFileInfo);

  /// <summary>
  /// Notice to the process for executing the 'Save As' command.
  /// </summary>
  internal abstract void SaveAs();

  /// <summary>
  /// Notice to the process for executing the 'Save as .lms from LaserMarker' command.
  /// </summary>
  internal abstract void SaveAsLmsFromHost();

  /// <summary>
  /// Notice to the process for executing the 'SaveWithConfirm' command.
  /// </summary>
  /// <param name="options">The object indicates various options for displaying confirmation message.</param>
  /// <returns>The result of saving process.</returns>
  internal abstract SaveProcessResult SaveWithConfirm(SaveConfirmOption options);
  #endregion

  #region Protected methods
  /// <summary>
  /// Whether you need save to a different name during save process.
  /// </summary>
  /// <returns>Returns true if save destination file does not been specified.</returns>
  protected abstract bool IsNeedSaveToAnotherFile();

  /// <summary>
  /// Confirmation method of processing target file.
  /// </summary>
  /// <param name="targetFile">Target marking file.</param>
  /// <returns>Returns true if confirmation is done.</returns>
  protected bool CheckPrecondition(MarkingFile? targetFile) {
    // A new SaveProcess is created for each check, so validation uses this instance's messenger
    // proxy.
    var saveProcess = new SaveProcess(_msgrProxy);
    return saveProcess.ValidateDataCondition(targetFile);
  }

  /// <summary>
  /// Confirmation method of device settin file.
  /// </summary>
  /// <param name="envSetting">Target device setting.</param>
  /// <returns>Returns true if confirmation is done.</returns>
  protected bool CheckPrecondition(EnvironmentSetting? envSetting) {
    var saveProcess = new SaveProcess(_msgrProxy);
    return saveProcess.ValidateDataCondition(envSetting);
  }

  /// <summary>
  /// Get specified save destination file information.
  /// </summary>
  /// <returns>Information on the save destination file.</returns>
  protected SelectedMarkFileInfo? TryGetSpecifiedFileInfo() {
    // Throws InvalidOperationException unless a subclass has set the selector, as
    // SaveWithSpecifiedFileNo does for the duration of its call.
    if (_getSpecifiedFileInfo is null) {
      throw new InvalidOperationException("ファイル選択処理が登録されていません。");
    }

    // Here you can cancel the save process.
    var fileInfo = _getSpecifiedFileInfo();
    // A null result means the save was cancelled, and callers must stop.
    return fileInfo;
  }

  /// <summary>
  /// Switch the editing file when necessary.
  /// </summary>
  /// <param name="fileNo">The file number of the file to be switched.</param>
  protected void SelectEditingFileIfNeeded(int fileNo) {
    bool needsSelect = false;
    var currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
    // With no current file, the target is always selected. A current file whose FileInfo is null
    // causes no selection.
    if (currentFile is null) {
      needsSelect = true;
    }
    else if (currentFile.FileInfo is not null &&
              currentFile.FileInfo.Fileno != fileNo) {
      needsSelect = true;
    }

    if (needsSelect) {
      CurrentFileSelectionProcess selectionProcess = new CurrentFileSelectionProcess(_msgrProxy);
      selectionProcess.SelectFile(fileNo);
    }
  }

  /// <summary>
  /// Execute the commit edit resource process through TrueTypeSaveProcess.
  /// </summary>
  /// <param name="targetFile">The target file of resource edit commit</param>
  /// <param name="dstFileNo">Destination file number of file. If null, it is automatically set from file information.</param>
  /// <returns>
  /// Returns True on success, false on storage capacity shortage.
  /// (For the present, the process is disrupted when the storage shortage occurred.)
  /// </returns>
  protected bool CommitEditingResources(MarkingFile targetFile, int? dstFileNo = null) {
    TrueTypeSaveProcess ttsp = new TrueTypeSaveProcess(_msgrProxy);
    // False means storage ran short. Callers abort without saving.
    bool checkSpace = ttsp.ReplaceTrueTypeObjects(targetFile, dstFileNo);
    if (!checkSpace) {
      // Storage space shortage occurred.
      // (For the present, the process is disrupted.)
      return false;
    }

    return true;
  }

  /// <summary>
  /// Generates a message for SaveFileDialog.
  /// </summary>
  /// <param name="filterItems">filter items.</param>
  /// <returns>A message for SaveFileDialog.</returns>
  protected SavingFileSelectionMessage2 CreateShowSaveFileDialogMessage(params NaviFileType[] filterItems) {
    string filter = filterItems.GetFileDialogFilter(false);
    IEnumerable<string> extendList = filterItems.SelectMany(t => t.GetFileExtensions());
    // First throws if the filter list yields no extension. The first extension of the first type
    // is both the suffix of the default name and DefaultExt.
    string supportedExt = extendList.First();

    string currentDialogName = string.Empty;
    string defaultArchivedFileName = CommonFeatures.MarkingDataManager.GetDefaultArchivedFileName();
    // With no default archive name, the dialog opens with an empty file name.
    if (!string.IsNullOrEmpty(defaultArchivedFileName)) {
      currentDialogName = defaultArchivedFileName + supportedExt;
    }

    SavingFileSelectionMessage2 message = new SavingFileSelectionMessage2() {
      FileName = currentDialogName,
      AddExtension = true,
      CreatePrompt = false,
      Filter = filter,
      OverwritePrompt = true,
      Title = String.Empty,
      DefaultExt = extendList.First(),
      SupportedExtentions = extendList
    };

    return message;
  }

  /// <summary>
  /// Calls SaveFileDialog and processes file save.
  /// </summary>
  /// <param name="message">Message for SaveFileDialog.</param>
  /// <param name="needsSaveCurrentFile">Set true when save and edit file simultaneously.</param>
  /// <returns>Returns true when file save complete.</returns>
  protected bool SaveAsCore(SavingFileSelectionMessage2 message, bool needsSaveCurrentFile) {
    var mgr = CommonFeatures.MarkingDataManager;

    // Set only once the save callback actually runs, so EndSaveProcess is paired only with a
    // BeginSaveProcess that happened.
    bool isBeganSaveProcess = false;
    bool result = false;

    try {
      WinFileSaveProcess winSaveProcess = new WinFileSaveProcess(_msgrProxy);
      var saveResults = winSaveProcess.SaveToLocalFile(saveFilePath => {
        // Begin runs inside the callback after the path is chosen. The flag is set right away so
        // the finally ends the process even if the writes below throw.
        mgr.BeginSaveProcess();
        isBeganSaveProcess = true;

        if (needsSaveCurrentFile) {
          mgr.SaveCurrentFile(false, false);
        }

        LongOperationExecuter.Execute(
            async () => {
              await mgr.SaveOpenedArchivedFileAsAsync(saveFilePath);
            },
            m => Raise(SaveProcessToken.Busy, m));
      }, message);

      result = (saveResults.Result == WinFileSaveResults.ResultType.Succeeded);

      if (result) {
        // SavedFileName is taken as non-null on success. The coalescing below only guards the
        // access-list update.
        mgr.SetSavedFilePath(saveResults.SavedFileName!);
        SaveProcessUtil.CompleteEdit(true);

        var savedFilenamePath = saveResults.SavedFileName ?? string.Empty;
        LastAccessFileHelper.GetInstance().UpdateAccessFilesList(savedFilenamePath);
      }
    }
    finally {
      // There is no catch, so exceptions reach the caller after the save process is ended.
      if (isBeganSaveProcess) {
        mgr.EndSaveProcess();
      }
    }

    return result;
  }
  #endregion
 }
}
