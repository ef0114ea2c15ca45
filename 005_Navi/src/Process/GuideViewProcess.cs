using System;

using Livet.Messaging;
using Navi;
using Navi.Messaging;
using Navi.Utilities;
using Navi.ViewModels;

using LmCore;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Livet;

namespace Navi.Process
{
 /// <summary>
 /// Guide view process class.
 /// There are things that are not related to the forward view and are only processed by the piece guide.
 /// Also, there are common processes as a forward view.
 /// </summary>
 internal class GuideViewProcess : ProcessBase {
  #region Constructors
  /// <summary>
  /// Initializes a new instance of the <see cref="GuideViewProcess"/> class.
  /// </summary>
  /// <param name="msgrProxy">A proxy object for performing a messaging on the process according to the window.</param>
  internal GuideViewProcess(MessengerProxy msgrProxy) : base(msgrProxy) {
  }
  #endregion

  #region Public method
  /// <summary>
  /// Perform the preparatory process of the guide view.
  /// </summary>
  /// <param name="parameter">Information about the start of the view.</param>
  /// <returns>False if failed returns, otherwise, returns true.</returns>
  internal bool PreStartGuideView(GuideViewCommandParameter parameter) {
    // A null parameter throws, while a null parent file only returns false.
    LmCore.Utility.ThrowIf.Null(parameter, "parameter");

    var file = parameter.ParentFile;
    if (file == null) {
      return false;
    }

    // File validity.
    var saveProcess = new SaveProcess(_msgrProxy);
    if (!saveProcess.ValidateDataCondition(file)) {
      return false;
    }

    // TrueType objects are replaced only for the two spot piece guides. A false result aborts the
    // preparation.
    if ((GuideViewMode.OriginSpotPieceGuide == parameter.GuideViewMode) ||
        (GuideViewMode.LaserOffSpotPieceGuide == parameter.GuideViewMode)) {
      var trueTypeSaveProcess = new TrueTypeSaveProcess(_msgrProxy);
      if (!trueTypeSaveProcess.ReplaceTrueTypeObjectsWithConfirm(file)) {
        return false;
      }
    }

    // Turn off the camera.
    var cameraHelper = CameraHelper.GetInstance();
    // The camera is disconnected synchronously. The notice is queued at ContextIdle with
    // BeginInvoke, so this method returns true without waiting for the user to see it.
    if (cameraHelper.IsConnectedCamera) {
      CameraConnectionProcess exec = new CameraConnectionProcess(_msgrProxy);
      exec.Disconnect(true, false);

      // Notify that the finder camera was turned off.
      Livet.DispatcherHelper.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => {
        ConfirmationMessage2 message = new ConfirmationMessage2(
            LmData.Properties.Resources.RES_FinderCameraOFFMessage
          , LmData.Properties.Resources.RES_Confirmation
          , System.Windows.MessageBoxImage.None
          , System.Windows.MessageBoxButton.OK
          , System.Windows.MessageBoxResult.OK);
        Raise(CameraConnectionProcessToken.Confirm, message);
      }));
    }

    return true;
  }
  #endregion
 }
}
