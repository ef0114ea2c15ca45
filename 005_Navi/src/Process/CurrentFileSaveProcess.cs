using Navi.Utilities;

namespace Navi.Process
{
 /// <summary>
 /// Processing class that saves the current file.
 /// </summary>
 internal class CurrentFileSaveProcess : ProcessBase {

  #region Constructors
  /// <summary>
  /// Initializes a new instance of the <see cref="CurrentFileSaveProcess"/> class.
  /// </summary>
  /// <param name="msgrProxy">A proxy object for performing a messaging on the process according to the window.</param>
  internal CurrentFileSaveProcess(MessengerProxy msgrProxy) : base(msgrProxy) {
  }

  #endregion

  #region Public Methods
  /// <summary>
  /// Executes the saving process of the current file.
  /// </summary>
  /// <param name="routedAction">Represent the destination when the save is confirmed.</param>
  /// <returns>The type that represents the result of the save process.</returns>
  internal SaveProcessResult SaveWithConfirm(SaveConfirmRoutedAction routedAction) {
    // The factory returns null when no host is selected, so there is nothing to save.
    var saveProcess = InternalSaveProcessFactory.GetInstance().CreateSaveProcess(_msgrProxy);
    if (saveProcess is null) {
      return SaveProcessResult.Unnecessary;
    }

    // The MarkingFileOnly target limits a rollback in the backup-edit path. CanKeep follows the
    // selected host.
    SaveConfirmOption options = new SaveConfirmOption() {
      CanKeep = SaveProcessUtil.GetCanKeepWithSelectedHost(),
      Target = SaveConfirmTarget.MarkingFileOnly,
      RoutedAction = routedAction
    };

    return saveProcess.SaveWithConfirm(options);
  }
  #endregion
 }
}
