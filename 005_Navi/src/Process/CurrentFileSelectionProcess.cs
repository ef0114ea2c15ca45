using LmCore;
using LmCore.DataInvalidation;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.Process
{
 /// <summary>
 /// The class that performs the process of selecting the current file.
 /// </summary>
 internal class CurrentFileSelectionProcess : ProcessBase {

  #region Constructors
  /// <summary>
  /// Initializes a new instance of the <see cref="CurrentFileSelectionProcess"/> class.
  /// </summary>
  /// <param name="msgrProxy">A proxy object for performing a messaging on the process according to the window.</param>
  internal CurrentFileSelectionProcess(MessengerProxy msgrProxy)
      : base(msgrProxy) {
  }
  #endregion

  #region Process Methods
  /// <summary>
  /// Selects the file number (targeting the current control host file list).
  /// If the binary file does not exist, the file is created using the specified file number.
  /// </summary>
  /// <param name="fileNo">File number to select.</param>
  internal void SelectFile(int fileNo) {

    var currentHost = SelectedHostHolder.SelectedHost;
    // The lookup result is passed on unchanged. The overload below handles a file whose conversion
    // yields null.
    LmFileInfo targetFileInfo = currentHost.GetAllMarkingFileList().FindByFileNo(fileNo);

    SelectFile(fileNo, targetFileInfo);
  }

  /// <summary>
  /// Main process method.
  /// </summary>
  /// <param name="fileNo">File number.</param>
  /// <param name="fileInfo">Information about the file to read and select.</param>
  internal void SelectFile(int fileNo, LmFileInfo fileInfo) {
    // Delete all temporary TrueType files before reading the mark file.
    // Create an empty mark file when the data file does not exist.
    var tempDir = SystemDirectory.GetTrueTypeTempDirectoryPath();
    WinFileSystemHelper.DeleteDirectory(tempDir);

    // Read binary data of mark file.
    MarkingDataManager mgr = CommonFeatures.MarkingDataManager;
    var markFile = mgr.ConvertToMarkingFile(fileInfo, false);

    if (markFile != null) {
      var filter = new MarkingDataFilter(FunctionLimitChecker.Current);
      // Every loaded file is filtered against the current function limits. The results are shown
      // only in backup edit, but they are always logged.
      var res = filter.FilterMarkingFile(markFile, false);

      if (SelectedHostHolder.IsBackupEdit) {
        // Show the filtering results when editing a backup file.
        string msg = MarkingDataFilterResultsFormatter.BuildForMarkFileSelect(res);
        if (!string.IsNullOrEmpty(msg)) {
          MarkingDataFilteringProcess process = new MarkingDataFilteringProcess(_msgrProxy);
          process.ShowFilterResults(msg);
        }
      }

      // When res is null, nothing is logged.
      res?.WriteLog(LmData.Properties.Constants.Default.ConversionLogHeaderOpenFile);
    }
    else {
      // A file that does not exist
      // If the root file exists, create a new empty file.
      var rootfile = mgr.MyRoot;
      // Without a root file no new file is created, markFile stays null, and null is registered as
      // the current file below.
      if (rootfile != null) {
        markFile = mgr.CreateNewFile();
        // The new empty file takes the requested number, so it is handled as that file.
        markFile.FileInfo.Fileno = fileNo;
      }
    }

    if (markFile != null) {
      // It is necessary to share the counter information.
      // Even in the case of an empty file, it has absolute
      // co-ordinates of dot, laser OFF origin, laser OFF test,
      // so it must be synchronized to the counter information
      // of the current file synchronization property.
      mgr.SyncCounterCurrentValues(
          CounterCurrentValueSyncMode.MarkFileOnly,
          (RootFile)null,
          markFile,
          false);
    }

    // Set (register) file to manager as current file.
    mgr.ForceUpdateCurrentFile(markFile);

    // Read file.
    mgr.SetFileToMark(fileNo);
  }
  #endregion
 }
}
