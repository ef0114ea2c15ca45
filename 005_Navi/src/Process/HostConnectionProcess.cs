using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows;

using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;

using LmCore;
using LmCore.Exceptions;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;

namespace Navi.Process
{
 /// <summary>
 /// Process class for connection/disconnection of hosts.
 /// </summary>
 internal class HostConnectionProcess : ProcessBase {
  #region Construnctors
  /// <summary>
  /// Initializes a new instance of the <see cref="HostConnectionProcess" /> class.
  /// </summary>
  /// <param name="msgrProxy">A proxy object to messaging the process to the window.</param>
  internal HostConnectionProcess(MessengerProxy msgrProxy) : base(msgrProxy) {
  }
  #endregion

  #region Public methods
  /// <summary>
  /// Saving the previous host information when changing the control host.
  /// </summary>
  /// <returns>Returns Cancel when failed to save, NoSave when user does not want to save, Unnecessary when there is no need to save, Completed when save succeed.</returns>
  internal SaveProcessResult SaveWithConfirm() {
    // With CanKeep false, the backup-edit path asks about the archived .lmb and rolls back on No.
    // Target keeps its default.
    SaveConfirmOption options = new SaveConfirmOption() {
      CanKeep = false,
      RoutedAction = SaveConfirmRoutedAction.ChangeConnection
    };

    var saveProcess = InternalSaveProcessFactory.GetInstance().CreateSaveProcess(_msgrProxy);
    // With no host selected, nothing needs saving.
    SaveProcessResult result = (null == saveProcess) ?
        SaveProcessResult.Unnecessary : saveProcess.SaveWithConfirm(options);

    return result;
  }

  /// <summary>
  /// Performs the process of connecting the control host.
  /// </summary>
  /// <param name="newHost">Connection host.</param>
  internal void Connect(IControlHost newHost) {
    // The callbacks let the controller report a failed system-file read and ask whether to
    // continue when an upgrade is required.
    HostConnectionController.GetInstance().Connect(
        newHost,
        msg => ShowSystemFileReadFailed(msg),
        msg => ConfirmReqVersion(msg));
  }

  /// <summary>
  /// Performs the process of connecting to the .lmb file editing context.
  /// </summary>
  /// <param name="newContext">Connection host.</param>
  internal void Connect(ArchivedFileEditingContext newContext) {
    HostConnectionController.GetInstance().Connect(newContext);
  }

  /// <summary>
  /// Disconnect process of connected host.
  /// </summary>
  /// <param name="ignoreException">If true, exceptions generated internally are silenced.</param>
  internal static void Disconnect(bool ignoreException) {
    try {
      // False means no disconnect was started. Returning here skips the wait loop.
      bool doDisconnect = HostConnectionController.GetInstance().Disconnect();
      if (!doDisconnect) {
        return;
      }

      // Wait until the disconnection is complete, unless the application has ended.
      // If control is returned at this point, the save process may flow out of the "Main window" context and an unexpected error may occur.
      while (HostConnectionController.GetInstance().IsDoingDisconnect) {
        // This polls every 100 ms while pumping the dispatcher at ContextIdle, so the UI stays
        // responsive and work posted to the UI thread can still run.
        TaskUtil.WaitCompletedWithoutBlockingUI(
            () => Task.Delay(DisconnectWaitingDelay),
            DispatcherPriority.ContextIdle);
        // Application.Current becomes null during shutdown, and then waiting stops.
        if (Application.Current is null) {
          break;
        }
      }
    }
    catch {
      // With ignoreException set, any failure is swallowed, so callers on error paths do not get a
      // second exception.
      if (!ignoreException) {
        throw;
      }
    }
  }

  /// <summary>
  ///Execute the process at PrepareForExit.
  /// </summary>
  internal static void PrepareForExit() {
    // Online, the manager is left undisposed while it is busy. Offline, it is always disposed.
    if (SelectedHostHolder.IsOnline) {
      // In the online state, dispose only when the manager is not busy.
      if (!CommonFeatures.MarkingDataManager.IsBusy) {
        CommonFeatures.MarkingDataManager.Dispose();
      }
    }
    else {
      CommonFeatures.MarkingDataManager.Dispose();
    }

    // Save the settings when the settings service is registered.
    IServiceLocator locator = ServiceLocator.Instance;
    // Settings are saved only if a settings service has been registered.
    if (locator.IsRegistered<ISettingsService>()) {
      locator.GetService<ISettingsService>().Save();
    }
  }

  /// <summary>
  /// Create and notify the message if the ".lms" reading fails.
  /// </summary>
  /// <param name="messageText">Message text.</param>
  private void ShowSystemFileReadFailed(string messageText) {
    string caption = Resources.RES_Error;

    ConfirmationMessage2 message = new ConfirmationMessage2(
      messageText, caption, MessageBoxImage.None,
      MessageBoxButton.OK, MessageBoxResult.OK);

    Raise(HostConnectionProcessToken.Confirm, message);
  }

  /// <summary>
  /// Create is required to upgrade and the message.
  /// If you break off this message, false is returned.
  /// </summary>
  /// <param name="messageText">Message</param>
  /// <returns>An expression as to require upgrade.</returns>
  private bool ConfirmReqVersion(string messageText) {
    string caption = Resources.Information;

    ConfirmationMessage2 message = new ConfirmationMessage2(
      messageText, caption, MessageBoxImage.None,
      MessageBoxButton.YesNo, MessageBoxResult.No);

    ResponsiveInteractionMessage<bool?> dialogResult = null;
    // A null response, for example from a dismissed dialog, counts as No and returns false.
    dialogResult = GetResponse<ConfirmationMessage2>(HostConnectionProcessToken.Confirm, message);

    return dialogResult?.Response == true;
  }
  #endregion

  #region Private fields
  /// <summary>
  /// Dispatcher priority used when waiting for disconnection.
  /// </summary>
  private const DispatcherPriority DisconnectWaitingPriority = DispatcherPriority.ContextIdle;

  /// <summary>
  /// Interval between checks for completion of the disconnection.
  /// </summary>
  private static readonly TimeSpan DisconnectWaitingDelay = TimeSpan.FromMilliseconds(100);
  #endregion
 }
}
