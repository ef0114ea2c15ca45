/*
 * Start-page view model exposing the detected device info and a Detected flag for the view. Both
 * are set once in the constructor from the DeviceInfo the main window passes, which is null when
 * no marker was found.
 */
using DeleteUserData.Controllers.Datas;
using DeleteUserData.Utility;

namespace DeleteUserData.ViewModels
{
    /// <summary>
    /// 開始画面ビューモデルクラス
    /// </summary>
    public class StartPageViewModel : ViewModelBase
    {
        private DeviceInfo laserMarkerInfo;
        private bool detected;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="deviceInfo">デバイス情報(DeviceInfo)</param>
        public StartPageViewModel(DeviceInfo deviceInfo)
        {
            // Detected reflects only whether an info object was passed in. On the null path
            // LaserMarkerInfo stays null.
            if(deviceInfo != null)
            {   // 検出成功の場合
                LaserMarkerInfo = deviceInfo;
                Detected = true;
            }
            else
            {   // 検出失敗の場合
                Detected = false;
            }
        }

        #region Public propertiesの定義
        /// <summary>
        /// デバイス情報
        /// </summary>
        public DeviceInfo LaserMarkerInfo
        {
            get { return laserMarkerInfo; }
            set { SetPropertyValue(value, ref laserMarkerInfo, nameof(LaserMarkerInfo)); }
        }

        /// <summary>
        /// レーザマーカ検出フラグ
        /// </summary>
        public bool Detected
        {
            get { return detected; }
            set { SetPropertyValue(value, ref detected, nameof(Detected)); }
        }
        #endregion
    }
}
