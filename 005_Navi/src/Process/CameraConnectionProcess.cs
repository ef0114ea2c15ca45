/*
 * Starts and stops the camera image feed for the currently selected control host and can switch
 * that host's light to match the outcome. Connect checks its conditions in order: a selected host
 * must exist, an already connected camera counts as success, and a host in the Stopping marking
 * state is refused; only after these checks is the image feed started. Errors reach the user as
 * OK-only confirmation messages built by the static factory methods and raised through the
 * messenger under one Confirm token. Disconnect stops the feed only when the camera is connected
 * and can swallow any exception, so shutdown paths can continue.
 */
using System.Windows;

using LmCore;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;

using LmData.Properties;

using Navi.Messaging;
using Navi.Utilities;

namespace Navi.Process
{
    /// <summary>
    /// カメラ接続処理クラスです。
    /// </summary>
    internal class CameraConnectionProcess : ProcessBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシ。</param>
        internal CameraConnectionProcess(MessengerProxy msgrProxy)
            : base(msgrProxy)
        {
        }

        #endregion コンストラクタ

        /// <summary>
        /// カメラとの接続を開始します。
        /// </summary>
        /// <param name="processType">処理種別。</param>
        /// <param name="showError">失敗時にメッセージボックスを表示する場合はtrue。</param>
        /// <param name="turnOnLight">成功時に点灯し、失敗時に消灯する場合はtrue。</param>
        /// <returns>接続できた時はtrue。それ以外はfalse。</returns>
        internal bool Connect(CameraImageProcessType processType, bool showError, bool turnOnLight)
        {
            // Without a selected control host there is nothing to connect for, so the method
            // returns false without raising a message, even when showError is true.
            var selectedControlHost = SelectedHostHolder.SelectedControlHost;
            if (selectedControlHost == null)
            {
                return false;
            }

            var camera = CameraHelper.GetInstance();
            // This early success leaves the light untouched, so turnOnLight has no effect when the
            // camera was already connected.
            if (camera.IsConnectedCamera)
            {
                return true;
            }

            // A missing status is treated as Standby. Only the Stopping state blocks the
            // connection.
            var markingStatus = selectedControlHost?.Status?.MarkingStatus ?? MarkingStatus.Standby;
            // Refusing here means StartGettingCameraImage is never called while the host is
            // stopping, and the light is not switched in either direction.
            if (MarkingStatus.Stopping == markingStatus)
            {
                if (showError)
                {
                    var message = CreateConnectionRejectedMessage();
                    this.Raise(CameraConnectionProcessToken.Confirm, message);
                }

                return false;
            }

            // The light is switched only once the start result is known, so it is turned on only
            // for a working feed and turned off after a failure.
            if (camera.StartGettingCameraImage(processType))
            {
                if (turnOnLight) selectedControlHost.TurnOnLight();
                return true;
            }

            // 失敗時の処理。
            if (turnOnLight) selectedControlHost.TurnOffLight();

            if (showError)
            {
                var message = CreateConnectionFailedMessage();
                this.Raise(CameraConnectionProcessToken.Confirm, message);
            }

            return false;
        }

        /// <summary>
        /// カメラとの接続を解除します。
        /// </summary>
        /// <param name="turnOffLight">消灯する場合はtrue。</param>
        /// <param name="ignoreException">例外を投げても終了する場合はtrue。</param>
        internal void Disconnect(bool turnOffLight, bool ignoreException)
        {
            var selectedControlHost = SelectedHostHolder.SelectedControlHost;
            if (selectedControlHost == null)
            {
                return;
            }

            // The stop call and the light switch share one try block, so an exception from
            // stopping the camera also skips turning the light off. With ignoreException true the
            // error is dropped; otherwise it is rethrown unchanged.
            try
            {
                var camera = CameraHelper.GetInstance();
                if (camera.IsConnectedCamera)
                {
                    camera.StopGettingCameraImage();
                }
                if (turnOffLight) selectedControlHost.TurnOffLight();
            }
            catch
            {
                if (!ignoreException) throw;
            }
        }

        #region Method

        private static ConfirmationMessage2 CreateConnectionRejectedMessage()
        {
            var text = Resources.RES_CanNotStartFinderCameraMessage;
            var caption = Resources.RES_Error;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            return new ConfirmationMessage2(text, caption, image, button, defaultResult);
        }

        private static ConfirmationMessage2 CreateConnectionFailedMessage()
        {
            var text = Resources.RES_ConnectCameraError;
            var caption = Resources.RES_Error;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            return new ConfirmationMessage2(text, caption, image, button, defaultResult);
        }

        /// <summary>
        /// Uses the same text and caption as the connection-failed message, but is internal so that
        /// other code can report a lost connection in the same form.
        /// </summary>
        internal static ConfirmationMessage2 CreateConnectionLostMessage()
        {
            var text = Resources.RES_ConnectCameraError;
            var caption = Resources.RES_Error;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            return new ConfirmationMessage2(text, caption, image, button, defaultResult);
        }

        #endregion Method
    }
}
