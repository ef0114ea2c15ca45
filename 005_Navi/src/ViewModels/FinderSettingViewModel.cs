/*
 * Drives a camera finder settings dialog by wrapping a CommonFinderSetting and a FinderSetting in
 * a FinderSettingInfo and watching it for property changes. Each changed value is pushed to the
 * selected control host, then to the camera if one is connected, and is then copied back into the
 * common setting when there is one. Initialize must run before the dialog is used: it decides
 * whether the camera on/off commands may run and attaches the change listener. Camera on/off runs
 * through a new CameraConnectionProcess each time. ReferenceZ changes go to no hardware and are
 * instead recorded as a marking-data update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    public class FinderSettingViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// Both values come from the caller and are passed unchanged to Connect whenever the camera
        /// is turned on.
        /// </summary>
        private readonly CameraImageProcessType _processType;
        private readonly bool _turnOnLight;
        /// <summary>
        /// Set only in Initialize; both camera commands stay disabled while this is false.
        /// </summary>
        private bool _allowCameraControl;
        private ICommand closeCommand;
        private ICommand cameraOnCommand;
        private ICommand cameraOffCommand;

        public event CancelEventHandler WindowCloseRequest;

        internal FinderSettingViewModel(CameraImageProcessType processType, bool turnOnLight)
        {
            _processType = processType;
            _turnOnLight = turnOnLight;
        }

        #region property
        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        public bool AllowCameraControl
        {
            get { return _allowCameraControl; }
            private set { SetPropertyValue(value, ref _allowCameraControl, "AllowCameraControl"); }
        }
        public ICommand CameraOnCommand
        {
            get { return CreateRelayCommand(ref cameraOnCommand, (Action<object>)(p => CameraOn()), (p => CanCameraOn())); }
        }
        public ICommand CameraOffCommand
        {
            get { return CreateRelayCommand(ref cameraOffCommand, (Action<object>)(p => CameraOff()), (p => CanCameraOff())); }
        }
        public ICommand CloseCommand
        {
            get { return CreateRelayCommand(ref closeCommand, (Action<object>)(p => CloseView())); }
        }

        /// <summary>
        /// Stored as a child of this view model; the private setter is only used by Initialize.
        /// </summary>
        public FinderSettingInfo FinderSettingInfo
        {
            get { return this.GetChildren<FinderSettingInfo>("FinderSettingInfo"); }
            private set { this.SetChildren(value, "FinderSettingInfo", true); }
        }
        #endregion

        #region 動作制限処理
        /// <summary>
        /// With control allowed, CanCameraOn and CanCameraOff give opposite answers, so at most one
        /// of the two camera commands is enabled at any time.
        /// </summary>
        private bool CanCameraOn()
        {
            var cameraHelper = CameraHelper.GetInstance();
            return AllowCameraControl && !cameraHelper.IsConnectedCamera;
        }

        private bool CanCameraOff()
        {
            var cameraHelper = CameraHelper.GetInstance();
            return AllowCameraControl && cameraHelper.IsConnectedCamera;
        }
        #endregion

        #region カメラオン＆オフ
        private void CameraOn()
        {
            var proxy = CreateMessengerProxy();
            // The Confirm token is registered on the proxy before the proxy is handed to the
            // connection process.
            proxy.Register(CameraConnectionProcessToken.Confirm, "MK_ShowMessageOnFinderSettingEditor");

            var cameraConnectionProcess = new CameraConnectionProcess(proxy);
            cameraConnectionProcess.Connect(_processType, true, _turnOnLight);
        }

        private void CameraOff()
        {
            var proxy = CreateMessengerProxy();

            var cameraConnectionProcess = new CameraConnectionProcess(proxy);
            cameraConnectionProcess.Disconnect(true, false);
        }
        #endregion

        #region ウィンドウを閉じる
        private void CloseView()
        {
            // Cancel starts as false in the event args.
            WindowCloseRequest?.Invoke(this, new CancelEventArgs(false));
        }
        #endregion

        internal void Initialize(CommonFinderSetting commonfinder, FinderSetting finder, bool allowCameraControl)
        {
            // Evaluated only once here, e.g. allowCameraControl true with the host offline gives
            // false, and it is not recomputed if the host later comes online.
            AllowCameraControl = allowCameraControl && SelectedHostHolder.IsOnline;

            FinderSettingInfo = new FinderSettingInfo(commonfinder, finder);
            // Subscribes after the property is assigned, so the listener is attached to the new
            // FinderSettingInfo.
            SubscribeFinderSettingEvents(FinderSettingInfo);
        }

        // 変更の検知
        private void SubscribeFinderSettingEvents(FinderSettingInfo info)
        {
            const string tag = "FinderSettingPropertyChanged";
            // Removing the tagged listener first means a repeated Initialize does not leave a
            // listener on the previous FinderSettingInfo, which would apply each change twice.
            RemoveTaggedDisposable(tag);
            var disposable = EventListenerFactory.CreatePropertyChangedEventListener(info, OnFinderSettingPropertyChanged, true);
            // A null listener is skipped, and then no changes are forwarded.
            if (disposable != null)
            {
                AddTaggedDisposable(tag, disposable);
            }
        }

        private void OnFinderSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from any other sender type are ignored.
            var info = sender as FinderSettingInfo;
            if (info == null)
            {
                return;
            }

            // When the common setting is null, changes still reach the host and the camera but are
            // not copied anywhere else.
            CommonFinderSetting commonSetting = info.SourceCommonFinder;
            string propertyName = e.PropertyName;

            // Property names not listed fall to default and change nothing in this switch.
            switch (propertyName)
            {
                case "Brightness":
                    SetSingleFinderParameter(FinderSettingKind.Brightness, info.Brightness);
                    if (commonSetting != null)
                    {
                        commonSetting.Brightness = info.Brightness;
                    }
                    break;

                case "Contrast":
                    SetSingleFinderParameter(FinderSettingKind.Contrast, info.Contrast);
                    if (commonSetting != null)
                    {
                        commonSetting.Contrast = info.Contrast;
                    }
                    break;

                case "Hue":
                    SetSingleFinderParameter(FinderSettingKind.Hue, info.Hue);
                    if (commonSetting != null)
                    {
                        commonSetting.Hue = info.Hue;
                    }
                    break;

                case "Saturation":
                    SetSingleFinderParameter(FinderSettingKind.Saturation, info.Saturation);
                    if (commonSetting != null)
                    {
                        commonSetting.Saturation = info.Saturation;
                    }
                    break;

                case "Sharpness":
                    SetSingleFinderParameter(FinderSettingKind.Sharpness, info.Sharpness);
                    if (commonSetting != null)
                    {
                        commonSetting.Sharpness = info.Sharpness;
                    }
                    break;

                case "GammaCorrection":
                    SetSingleFinderParameter(FinderSettingKind.GammaCorrection, info.GammaCorrection);
                    if (commonSetting != null)
                    {
                        commonSetting.GammaCorrection = info.GammaCorrection;
                    }
                    break;

                case "AutoExposure":
                    // Auto exposure goes through SetAutoExposure, which also needs the current
                    // gain and exposure values.
                    SetAutoExposure(info.AutoExposure, info.Gain, info.Exposure);
                    if (commonSetting != null)
                    {
                        commonSetting.AutoExposure = info.AutoExposure;
                    }
                    break;

                case "Gain":
                    SetSingleFinderParameter(FinderSettingKind.Gain, info.Gain);
                    if (commonSetting != null)
                    {
                        commonSetting.Gain = info.Gain;
                    }
                    break;

                case "Exposure":
                    SetSingleFinderParameter(FinderSettingKind.Exposure, info.Exposure);
                    if (commonSetting != null)
                    {
                        commonSetting.Exposure = info.Exposure;
                    }
                    break;

                case "Light1Brightness":
                    SetSingleFinderParameter(FinderSettingKind.Light1Brightness, info.Light1Brightness);
                    if (commonSetting != null)
                    {
                        commonSetting.Light1Brightness = info.Light1Brightness;
                    }
                    break;

                case "Light2Brightness":
                    SetSingleFinderParameter(FinderSettingKind.Light2Brightness, info.Light2Brightness);
                    if (commonSetting != null)
                    {
                        commonSetting.Light2Brightness = info.Light2Brightness;
                    }
                    break;

                default:
                    break;
            }

            // The second switch runs after the first for the same property name and handles
            // ReferenceZ only.
            FinderSetting sourceSetting = info.SourceFinder;
            switch (propertyName)
            {
                case "ReferenceZ":
                    //情報表示のみで変更できないようになっているが、履歴を保存しておく
                    if (!MarkingDataCondition.GetInstance().IsEditing && info.ReferenceZ != sourceSetting.ReferenceZ)
                    {
                        // The source setting is left as it is; a clone carrying the new ReferenceZ
                        // is passed as its replacement. When the value equals the source's, or
                        // editing is in progress, nothing is recorded.
                        FinderSetting cloneFinder = sourceSetting.CreateClone<FinderSetting>();
                        cloneFinder.ReferenceZ = info.ReferenceZ;
                        var markingDataDic = new Dictionary<MarkingDataBase, MarkingDataBase>() { { sourceSetting, cloneFinder } };
                        CommonFeatures.UpdateMarkingData(markingDataDic, true, true, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// The value goes to the host whenever one is selected, whether or not a camera is
        /// connected; the camera branch runs only while connected.
        /// </summary>
        private void SetSingleFinderParameter(FinderSettingKind kind, int value)
        {
            IControlHost controller = SelectedHostHolder.SelectedControlHost;
            controller?.ApplySingleFinderSetting(kind, value);

            var cameraHelper = CameraHelper.GetInstance();
            if (cameraHelper.IsConnectedCamera)
            {
                if (kind == FinderSettingKind.Light1Brightness || kind == FinderSettingKind.Light2Brightness)
                {
                    // 照明ONをスキップする状態でスライダーバーの値を操作しないように(throw回避)、照明点灯のみ要求を送信している。
                    controller?.TurnOnLight();
                }
                else
                {
                    // Every kind except the two light brightness kinds is also sent directly to
                    // the camera.
                    cameraHelper.SetSingleCameraParameter(kind, value);
                }
            }
        }

        /// <summary>
        /// The option is sent to the host as its int value, then the camera gets gain and exposure
        /// if one is connected.
        /// </summary>
        private void SetAutoExposure(AutoExposureOptions option, int gain, int exposure)
        {
            IControlHost controller = SelectedHostHolder.SelectedControlHost;
            controller?.ApplySingleFinderSetting(FinderSettingKind.AutoExposure, (int)option);

            var cameraHelper = CameraHelper.GetInstance();
            if (cameraHelper.IsConnectedCamera)
            {
                // With auto exposure off, zeros are sent, e.g. gain 12 and exposure 300 become
                // SetAutoExposure(0, 0); with any other option the current values are passed
                // unchanged.
                if (option == AutoExposureOptions.AutoExposureOff)
                {
                    gain = 0;
                    exposure = 0;
                }
                cameraHelper.SetAutoExposure(gain, exposure);
            }
        }

    }
}
