using System;
using System.Diagnostics;
using System.Linq;

using LmCore;
using LmCore.Exceptions;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;

using Livet.Messaging;
using System.Windows;
using System.Windows.Threading;
using System.Threading;

namespace Navi.Process
{
 /// <summary>
 /// Process class that acts in case of abnormal break.
 /// </summary>
 internal class IllegalDisconnectionProcess : ProcessBase {

  #region Construnctors
  /// <summary>
  /// Initializes a new instance of the <see cref="IllegalDisconnectionProcess" /> class.
  /// </summary>
  /// <param name="msgrProxy">A proxy object to messaging the process to the window.</param>
  internal IllegalDisconnectionProcess(MessengerProxy msgrProxy) : base(msgrProxy) {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="IllegalDisconnectionProcess" /> class
  /// that uses the specified method when messaging is not available.
  /// </summary>
  /// <param name="alternateMessaging">Method used to show a message when messaging is not available.</param>
  internal IllegalDisconnectionProcess(Action<ConfirmationMessage2> alternateMessaging) : base(null) {
    // The base receives a null proxy. ShowMessage falls back to this delegate whenever CanRaise
    // reports that messaging is unavailable.
    this.alternateMessaging = alternateMessaging;
  }
  #endregion

  #region Public methods
  /// <summary>
  /// Conducts pre-abort processing.
  /// </summary>
  /// <param name="ex">Exception that caused the failure.</param>
  /// <param name="isRequiredAbort">Whether to terminate the application on behalf of the caller.</param>
  internal void HandleUnhandledException(Exception ex, out bool isRequiredAbort) {
    isRequiredAbort = false;
    // A LaserMarkerException anywhere in the chain is handled without abort. Any other exception
    // is logged and shown, then ends in a disconnect and an abort request.
    var laserEx = ex.FindException<LaserMarkerException>();
    if (laserEx is not null) {
      DoMyExceptionProcess(laserEx);
    }
    else {
      ex.WriteFlattenedExceptionToLog();

      ShowUnhandledExceptionMessage(ex);

      isRequiredAbort = true;
      // Exceptions from the disconnect are ignored, so handling one failure cannot raise another.
      HostConnectionProcess.Disconnect(true);
    }
  }
  #endregion

  #region Private methods
  /// <summary>
  /// Unique exception processing of this software.
  /// </summary>
  /// <param name="ex">LasermarkerException class instance.</param>
  private void DoMyExceptionProcess(LaserMarkerException ex) {
    // The lock is per instance, but the counter is static. While any forced disconnect is running,
    // further LaserMarkerExceptions are neither logged nor shown.
    lock (syncObject) {
      if (0 == Interlocked.Read(ref isDisconnectingCount)) {
        WriteLog(ex);
        if (ex.ForceDisconnect) {
          ForceDisconnect(ex);
        }
        else {
          ShowLaserMarkerExceptionMessage(ex);
        }
      }
    }
  }

  /// <summary>
  /// The one that performs forced disconnection.
  /// </summary>
  /// <param name="ex">Representing the exception that occurred.</param>
  private void ForceDisconnect(LaserMarkerException ex) {
    // Returns if a forced disconnect is already running. The counter is set to 1 below and reset
    // to 0 in the finally.
    if (0 != Interlocked.Read(ref isDisconnectingCount)) {
      return;
    }

    Interlocked.Exchange(ref isDisconnectingCount, 1);

    // Create a temporary directory to place the rescued copy of the mark file.
    // The directories created are delete via the finally block.
    string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Unclassified);
    // Any exception in this block is swallowed. The temporary directory and the counter are still
    // reset in the finally.
    try {
      // Copy the mark file that was edited just before it was forced to disconnect.
      var saveProcess = new SaveProcess(_msgrProxy);
      // This stays empty when no host is selected, and is still passed to SaveRescuedFileAs.
      string destFile = string.Empty;
      if (SelectedHostHolder.SelectedHost is not null) {
        // The rescued copy is made before the disconnect below, while the host's data is still
        // selected.
        destFile = saveProcess.CreateRescuedFile(tempDirPath);
      }

      // Execute a forced disconnect.
      HostConnectionProcess.Disconnect(true);

      // Present the error to the user after the forced disconnection is complete.
      Livet.DispatcherHelper.UIDispatcher.Invoke(new Action(() => {
        // Close the messages currently being displayed.
        MessageBoxClosingHelper.CloseAll();

        // Abnormal break notification.
        ShowLaserMarkerExceptionMessage(ex);
      }));

      // Save the rescued file.
      saveProcess.SaveRescuedFileAs(destFile);
    }
    catch {
      // Ignore exceptions that occur during salvage file operations.
    }
    finally {
      WinFileSystemHelper.DeleteDirectory(tempDirPath);
      // The counter is reset last, so the next LaserMarkerException is handled only after cleanup.
      Interlocked.Exchange(ref isDisconnectingCount, 0);
    }
  }

  /// <summary>
  /// Building and notifying the message window for an unhandled exception.
  /// </summary>
  /// <param name="ex">Exception that occurred.</param>
  private void ShowUnhandledExceptionMessage(Exception ex) {
    string message =
        StringHelper.GetErrorMessage("E2999");

    // Error (E2999) display, Error in title bar, Error for message box icon
    string caption = Resources.RES_Error;
    MessageBoxImage icon = System.Windows.MessageBoxImage.Error;
    MessageBoxButton btn = MessageBoxButton.OK;
    MessageBoxResult ret = MessageBoxResult.OK;

    ConfirmationMessage2 infoMessage = new ConfirmationMessage2(message,
      caption, icon, btn, ret);
    ShowMessage(infoMessage);
  }

  /// <summary>
  /// Build an icon according to the value type of MesageBox with a ConfirmationMessage2 class instance.
  /// </summary>
  /// <param name="ex">LasermarkerException class instance.</param>
  private void ShowLaserMarkerExceptionMessage(LaserMarkerException ex) {
    string message = ex.Message;
    string caption = EnumHelper.GetDisplayName(ex.Type);
    // The icon comes from a fixed code rather than from the exception. Only the caption varies
    // with ex.Type.
    MessageBoxImage icon = Navi.Utilities.MessageIconHelper.GetMessgeIcon("E2048");

    MessageBoxButton btn = MessageBoxButton.OK;
    MessageBoxResult ret = MessageBoxResult.OK;

    ConfirmationMessage2 infoMessage = new ConfirmationMessage2(message, caption, icon, btn, ret);
    ShowMessage(infoMessage);
  }

  /// <summary>
  /// Display the created message window.
  /// </summary>
  /// <param name="message">ConfirmationMessage2 class instance.</param>
  private void ShowMessage(ConfirmationMessage2 message) {
    // If neither messaging nor an alternate delegate is available, the message is not shown.
    if (CanRaise(IllegalDisconnectionProcessToken.Confirm)) {
      Raise(IllegalDisconnectionProcessToken.Confirm, message);
    }
    else if (alternateMessaging is not null) {
      alternateMessaging(message);
    }
  }

  /// <summary>
  /// Log output of exception details.
  /// </summary>
  /// <param name="ex">LasermarkerException class instance.</param>
  private void WriteLog(LaserMarkerException ex) {
    // Output to log file.
    // The log level is chosen from the error type; the event id is the error code without the leading "E".
    TraceEventType traceLevel = TraceEventType.Information;
    // Types not listed keep the Information level.
    switch (ex.Type) {
    case LaserMarkerException.ErrorType.Fatal:
    case LaserMarkerException.ErrorType.Critical:
      // Forced termination
      traceLevel = TraceEventType.Critical;
      break;

    case LaserMarkerException.ErrorType.Error:
      traceLevel = TraceEventType.Error;
      break;

    case LaserMarkerException.ErrorType.Warning:
      traceLevel = TraceEventType.Warning;
      break;

    default:
      break;
    }
    // Every "E" is removed before parsing. For example, code "E1234" gives event id 1234.
    LogWriter.Write(traceLevel, Convert.ToInt32(ex.Code.Replace("E", string.Empty)), ex);
  }
  #endregion

  #region Static field
  /// <summary>
  /// Flag of whether or not you are disconnecting.
  /// It is an interlock flag to prevent the disconnection from being processed more than once.
  /// </summary>
  private static long isDisconnectingCount = 0;
  #endregion

  #region Non-static fields
  /// <summary>
  /// Use for a message if message is not registered.
  /// </summary>
  private readonly Action<ConfirmationMessage2> alternateMessaging;

  /// <summary>
  /// Synchronization object.
  /// </summary>
  private readonly object syncObject = new object();
  #endregion
 }
}
