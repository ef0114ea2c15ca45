/*
 * Gives the rest of the program one place to control the camera of the currently selected laser
 * marker. Every call resolves CameraManager again from SelectedHostHolder.SelectedHost, so
 * changing the selected host redirects later calls. When the host is not a LaserMarker or has no
 * manager, each operation does nothing, and the methods that return a bool return false. Settings
 * go to the manager either one at a time, after a FinderSettingKind is mapped to an OpenCV
 * VideoCaptureProperties through a fixed table, or all together as a CommonFinderSetting. Capture
 * starts by connecting to the default camera with the marker's finder settings and then starting
 * shooting; stopping ends the manager's session.
 */
using System.Collections.Generic;

namespace LmCore.Utility
{
    using System.Diagnostics;
    using Cv = OpenCvSharp;
    using LmCore.MarkingData;
    using LmCore.Session;
    using OpenCvSharp;

    /// <summary>
    /// カメラに関するユーティリティをまとめたクラスです。
    /// </summary>
    public class CameraHelper
    {
        /// <summary>
        /// 唯一のインスタンスを保持するフィールドです。
        /// </summary>
        private static CameraHelper instance = null;

        /// <summary>
        /// 設定名に対するキャプチャ画像データのプロパティのテーブルです。
        /// </summary>
        private static readonly Dictionary<FinderSettingKind, VideoCaptureProperties> CameraSettingKindToVideoCapPropTable =
            new Dictionary<FinderSettingKind, VideoCaptureProperties>() {
                    { FinderSettingKind.Brightness, VideoCaptureProperties.Brightness },
                    { FinderSettingKind.Contrast, VideoCaptureProperties.Contrast },
                    { FinderSettingKind.Hue, VideoCaptureProperties.Hue },
                    { FinderSettingKind.Saturation, VideoCaptureProperties.Saturation },
                    { FinderSettingKind.Sharpness, VideoCaptureProperties.Sharpness },
                    { FinderSettingKind.GammaCorrection, VideoCaptureProperties.Gamma },
                    { FinderSettingKind.AutoExposure, VideoCaptureProperties.AutoExposure },
                    { FinderSettingKind.Gain, VideoCaptureProperties.Gain },
                    { FinderSettingKind.Exposure, VideoCaptureProperties.Exposure },
                };

        /// <summary>
        /// CameraHelperクラスのインスタンスを初期化します。
        /// </summary>
        public CameraHelper()
        {
        }

        /// <summary>
        /// カメラが接続されているかどうかを取得します。
        /// </summary>
        public bool IsConnectedCamera
        {
            get
            {
                // False both when no manager can be reached and when the manager reports that it
                // is not connected.
                return this.CameraManager?.IsConnected ?? false;
            }
        }

        /// <summary>
        /// 選択中の接続先のレーザーマーカーを取得します。
        /// </summary>
        private LmCore.LaserMarker ConnectedMarker
        {
            get
            {
                // Null whenever the selected host is not a LaserMarker, including when it is null.
                return SelectedHostHolder.SelectedHost as LmCore.LaserMarker;
            }
        }

        /// <summary>
        /// 接続先のカメラマネージャーを取得します。
        /// </summary>
        public CameraManager CameraManager
        {
            get
            {
                // Read on every access rather than stored, so it always follows the current
                // selection.
                return this.ConnectedMarker?.CameraManager;
            }
        }

        /// <summary>
        /// 自身のインスタンスを返します。
        /// </summary>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static CameraHelper GetInstance()
        {
            // Lazily creates the shared instance. Instances hold no state of their own, so one
            // made with the public constructor behaves the same.
            return instance ?? (instance = new CameraHelper());
        }

        /// <summary>
        /// カメラ設定の1項目を更新します。
        /// </summary>
        /// <param name="kind">カメラ設定項目の種類。</param>
        /// <param name="value"></param>
        public void SetSingleCameraParameter(LmCore.FinderSettingKind kind, int value)
        {
            // Reads the manager once so that the null check and the call use the same object.
            var manager = this.CameraManager;
            if (manager != null)
            {
                // Only the nine kinds in the table are forwarded; any other FinderSettingKind is
                // dropped without an error.
                if (CameraSettingKindToVideoCapPropTable.ContainsKey(kind))
                {
                    var cvKind = CameraSettingKindToVideoCapPropTable[kind];
                    manager.SetSingleCameraParameter(cvKind, value);
                }
            }
        }

        /// <summary>
        /// カメラ設定を更新します。
        /// </summary>
        /// <param name="setting">フアインダ設定。</param>
        public bool SetCameraParameters(CommonFinderSetting setting)
        {
            var manager = this.CameraManager;
            if (manager != null)
            {
                // The result is whatever the manager reports. With no manager the settings are not
                // applied and false is returned.
                return manager.SetCameraParameters(setting);
            }
            return false;
        }

        /// <summary>
        /// 固定値の露出、ゲイン情報を設定し自動調整を解除します。
        /// </summary>
        /// <param name="gain">固定値にしたい全体のゲイン補正値。</param>
        /// <param name="exposure">固定値にしたい全体の露出補正値。</param>
        public void SetAutoExposure(int gain, int exposure)
        {
            var manager = this.CameraManager;
            if (manager != null)
            {
                // Forwards both fixed values. With no manager the call does nothing.
                manager.SetAutoExposure(gain, exposure);
            }
        }

        /// <summary>
        /// カメラからのイメージ取得を開始します。
        /// </summary>
        /// <param name="processType"></param>
        /// <returns>カメラに接続して取得を開始できたら true 。</returns>
        public bool StartGettingCameraImage(CameraImageProcessType processType)
        {
            // None is rejected before any connection is tried.
            if (processType == CameraImageProcessType.None)
            {
                return false;
            }

            var manager = this.CameraManager;
            if (manager != null)
            {
                // Reads the marker again to get its finder settings. If UserEnvironment is
                // missing, null settings are passed to ConnectToDefaultCamera.
                var connectedMarker = this.ConnectedMarker;
                var commonFinderSetting = connectedMarker.UserEnvironment?.CommonFinderSetting;
                var connectResult = manager.ConnectToDefaultCamera(commonFinderSetting);
                if (connectResult)
                {
                    // Shooting starts only after a successful connection. A failed connection
                    // returns false and nothing is started.
                    manager.StartShootingCameraImage(processType);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// カメラからのイメージ取得を停止します。
        /// </summary>
        public void StopGettingCameraImage()
        {
            // Ends the session with isExpected set to true and does nothing when there is no
            // manager.
            this.CameraManager?.EndSession(isExpected: true);
        }

        /// <summary>
        /// カメラからのイメージ取得を指定して開始します。
        /// </summary>
        /// <param name="processType"></param>
        public void StartShootingCameraImage(CameraImageProcessType processType)
        {
            // Unlike StartGettingCameraImage, this neither connects first nor rejects None; it
            // only forwards to an existing manager.
            this.CameraManager?.StartShootingCameraImage(processType);
        }

        /// <summary>
        /// カメラからのイメージ取得を一時停止します。
        /// </summary>
        public void PauseShootingCameraImage()
        {
            // Does not call EndSession, unlike StopGettingCameraImage.
            this.CameraManager?.PauseShootingCameraImage();
        }
    }
}
