using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using static Livet.DispatcherHelper;

using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

using VeltaLor;

using Navi.Commands;
using Navi.Commands.MarkerOperation;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ファインダーのカメラ補正用ViewModelクラス。
    /// </summary>
    public class FinderCameraCalibrationViewModel : FinderAdjustmentViewModelBase
    {
        /// <summary>
        /// キャリブレーションに最低限必要な画像数<br/>
        /// 基本的には1点補正が利用できればよいため1でよい
        /// </summary>
        private static readonly int MIN_NUM_OF_IMAGES_FOR_CALIBRATION = 1 ;
        /// <summary>
        /// チェスボードパターンのパターン数の最低数
        /// </summary>
        private static readonly int MIN_CHESSBOARD_PATTERN_SIZE = 3;

        #region フィールド
        /// <summary>
        /// キャリブレーション中か
        /// </summary>
        private bool _isCalibrating;

        /// <summary>
        /// キャリブレーションの補正行列は使えるか
        /// </summary>
        private bool _isCalibrated;

        /// <summary>
        /// 表示用画像(補正前)
        /// </summary>
        private ImageSource _finderRawImage;

        /// <summary>
        /// 表示用画像(補正後)
        /// </summary>
        private ImageSource _correctedDisplayImage;

        /// <summary>
        /// チェッカーパターンの幅
        /// </summary>
        private int _chessboardPatternWidth;

        /// <summary>
        /// チェッカーパターンの長さ
        /// </summary>
        private int _chessboardPatternHeight;

        /// <summary>
        /// キャプチャした画像の数
        /// </summary>
        private int _numOfCapturedImage;

        /// <summary>
        /// 再投影誤差
        /// </summary>
        private double _rms;

        private readonly Action _refreshEnvContents;

        #region コマンド

        private ICommand _captureImageCommand;
        private ICommand _clearCaptureImagesCommand;
        private ICommand _calibrateCameraCommand;
        private ICommand _applyFinderCameraCalibrationSettingCommand;
        private ICommand _saveCorrectedCameraCaptureImageCommand;
        private ICommand _saveRawCameraCaptureImageCommand;

        #endregion

        #endregion フィールド

        #region プロパティ

        /// <summary>
        /// 表示用画像(補正前)の ImageSource プロパティを取得/設定を行います。
        /// </summary>
        public ImageSource RawDisplayImage
        {
            get { return _finderRawImage; }
            private set
            {
                SetPropertyValue(value, ref _finderRawImage, () =>
                {
                    var tmp = _finderRawImage;
                    _finderRawImage = null;
                    tmp.Cleanup();
                });
            }
        }

        /// <summary>
        /// 表示用画像(補正後)の ImageSource プロパティを取得します。
        /// </summary>
        public ImageSource CorrectedDisplayImage
        {
            get { return _correctedDisplayImage; }
            private set
            {
                SetPropertyValue(value, ref _correctedDisplayImage, () =>
                {
                    var tmp = _correctedDisplayImage;
                    _correctedDisplayImage = null;
                    tmp.Cleanup();
                });
            }
        }

        /// <summary>
        /// チェッカーパターンの幅
        /// </summary>
        public int ChessboardPatternWidth
        {
            get { return CameraHelper.GetInstance().CameraManager?.ChessboardPatternWidth ?? 0; }
            set
            {
                SetPropertyValue(value, ref _chessboardPatternWidth);
                var mgr = CameraHelper.GetInstance().CameraManager;
                if (mgr != null)
                {
                    mgr.ChessboardPatternWidth = _chessboardPatternWidth;
                }
            }
        }

        /// <summary>
        /// チェッカーパターンの高さ
        /// </summary>
        public int ChessboardPatternHeight
        {
            get { return CameraHelper.GetInstance().CameraManager?.ChessboardPatternHeight ?? 0; }
            set
            {
                SetPropertyValue(value, ref _chessboardPatternHeight);
                var mgr = CameraHelper.GetInstance().CameraManager;
                if (mgr != null)
                {
                    mgr.ChessboardPatternHeight = _chessboardPatternHeight;
                }
            }
        }

        /// <summary>
        /// キャプチャした画像の数
        /// <para/>
        /// 事前に CameraManager で CountCapturedImage を呼び出す必要がある
        /// </summary>
        public int NumberOfCapturedImage
        {
            get => _numOfCapturedImage;
            private set => SetPropertyValue(value, ref _numOfCapturedImage);
        }

        /// <summary>
        /// 再投影誤差
        /// </summary>
        public double RMS
        {
            get => _rms;
            private set => SetPropertyValue(value, ref _rms);
        }

        #endregion プロパティ

        #region プロセス

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FinderCameraCalibrationViewModel(Action refreshEnvContents)
        {
            _numOfCapturedImage = CameraHelper.GetInstance().CameraManager?.CountCapturedImages() ?? 0;
            _refreshEnvContents = refreshEnvContents;
        }

        /// <summary>
        /// Override
        /// </summary>
        protected override void SetupOnStartCapture()
        {
            // システム詳細設定で編集した補正パラメータを取得
            base.SetupOnStartCapture();
            SystemReserveSetting sysReserveSetting = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;
            if (sysReserveSetting != null)
            {
                double[,] intrinsicMtx = new double[3, 3];
                double[] distortionCoeffs = new double[5];
                intrinsicMtx[0, 0] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_0, ConfigAddr.finder_hizumi_config_k_1);
                intrinsicMtx[0, 1] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_2, ConfigAddr.finder_hizumi_config_k_3);
                intrinsicMtx[0, 2] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_4, ConfigAddr.finder_hizumi_config_k_5);
                intrinsicMtx[1, 0] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_6, ConfigAddr.finder_hizumi_config_k_7);
                intrinsicMtx[1, 1] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_8, ConfigAddr.finder_hizumi_config_k_9);
                intrinsicMtx[1, 2] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_10, ConfigAddr.finder_hizumi_config_k_11);
                intrinsicMtx[2, 0] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_12, ConfigAddr.finder_hizumi_config_k_13);
                intrinsicMtx[2, 1] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_14, ConfigAddr.finder_hizumi_config_k_15);
                intrinsicMtx[2, 2] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_k_16, ConfigAddr.finder_hizumi_config_k_17);

                distortionCoeffs[0] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_d_0, ConfigAddr.finder_hizumi_config_d_1);
                distortionCoeffs[1] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_d_2, ConfigAddr.finder_hizumi_config_d_3);
                distortionCoeffs[2] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_d_4, ConfigAddr.finder_hizumi_config_d_5);
                distortionCoeffs[3] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_d_6, ConfigAddr.finder_hizumi_config_d_7);
                distortionCoeffs[4] = ConvertTwoIntsToDouble(sysReserveSetting, ConfigAddr.finder_hizumi_config_d_8, ConfigAddr.finder_hizumi_config_d_9);
                CameraHelper.GetInstance().CameraManager?.SetCalibrationParameter(intrinsicMtx, distortionCoeffs);
            }
        }

        /// <summary>
        /// int型の値2つをdouble型に変換する
        /// </summary>
        /// <param name="sysReserve"></param>
        /// <param name="addr1"></param>
        /// <param name="addr2"></param>
        /// <returns></returns>
        protected double ConvertTwoIntsToDouble(SystemReserveSetting sysReserve, ConfigAddr addr1, ConfigAddr addr2)
        {
            byte[] valueFirst = BitConverter.GetBytes(sysReserve.Dict[Enum.GetName(typeof(ConfigAddr), addr1)]);
            byte[] valueLast = BitConverter.GetBytes(sysReserve.Dict[Enum.GetName(typeof(ConfigAddr), addr2)]);
            var targetValue = new byte[] { valueLast[0], valueLast[1], valueLast[2], valueLast[3], valueFirst[0], valueFirst[1], valueFirst[2], valueFirst[3] };
            return BitConverter.ToDouble(targetValue, 0);
        }

        #region 画像の取得と補正の取り出し

        /// <summary>
        /// カメラマネージャから補正前画像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnCameraManagerCameraUndistortedImageGot(object sender, CameraUndistortedImageGotEventArgs e)
        {
            if (!UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }

            RawDisplayImage = await UIDispatcher.InvokeAsync(() =>
            {
                if (!IsConnectedInternal)
                {
                    return null;
                }
                return ResourceHelper.CreateBitmap(e.SourceImageBytes);
            }, DispatcherPriority.Render);

            CorrectedDisplayImage = await UIDispatcher.InvokeAsync(() =>
            {
                if (!IsConnectedInternal)
                {
                    return null;
                }
                return ResourceHelper.CreateBitmap(e.TempTargetImageBytes);
            }, DispatcherPriority.Render);
        }

        /// <summary>
        /// カメラマネージャからのキャプチャ画像の数を取得
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCameraManagerCameraRawImageCaptured(object sender, CameraUndistortedImageGotEventArgs e)
        {
            if (!UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }

            // キャプチャした画像の数を取得
            NumberOfCapturedImage = CameraHelper.GetInstance().CameraManager?.CountCapturedImages() ?? 0;
        }

        #endregion 画像の取得と補正の取り出し

        #region カメラ 接続/切断

        /// <summary>
        /// カメラマネージャのイベント購読と購読解除
        /// </summary>
        public void ConnectCameraManager()
        {
            var mgr = CameraHelper.GetInstance().CameraManager;
            SubscribeCameraConnectionStatusChanged(mgr);
            SubscribeCameraUndistortedImageGot(mgr);
            SubscribeCameraRawImageCaptured(mgr);
        }

        /// <summary>
        /// カメラの接続状態変更イベントを購読
        /// </summary>
        private void SubscribeCameraConnectionStatusChanged(CameraManager mgr)
        {
            var tag = "CameraManager_CameraConnectionStatusChanged";
            RemoveTaggedDisposable(tag);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraConnectionStatusChangedEventLisener(mgr, OnCameraManagerCameraConnectionStatusChanged);
                AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// カメラの補正済み画像取得完了イベントを購読
        /// </summary>
        private void SubscribeCameraUndistortedImageGot(CameraManager mgr)
        {
            var tag = "CameraManager_CameraUndistortedImageGot";
            RemoveTaggedDisposable(tag);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraUndistortedImageGotEventLisener(mgr, OnCameraManagerCameraUndistortedImageGot);
                AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// カメラの取得完了イベントを購読
        /// </summary>
        private void SubscribeCameraRawImageCaptured(CameraManager mgr)
        {
            var tag = "CameraManager_CameraRawImageCaptured";
            RemoveTaggedDisposable(tag);
            if (mgr != null)
            {
                var disposable = EventListenerFactory.CreateCameraRawImageCapturedEventLisener(mgr, OnCameraManagerCameraRawImageCaptured);
                AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// カメラの接続状態変更イベントを受信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCameraManagerCameraConnectionStatusChanged(object sender, CameraConnectionStatusChangedEventArgs e)
        {
            if (!UIDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("UIスレッドであるべき");
            }

            var isConnected = e.Status == CameraConnectionStatus.Connected;
            IsConnectedInternal = isConnected;

            // カメラが接続済み以外になったら画像を削除
            if (e.Status != CameraConnectionStatus.Connected)
            {
                ClearAllImages();
            }

            // 切断されたときはメッセージを表示して全ての画像を削除
            if (e.Status == CameraConnectionStatus.Disconnected)
            {
                UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
                {
                    // カメラが切断された
                    ClearAllImages();
                    var msg = CameraConnectionProcess.CreateConnectionLostMessage();
                    RaiseMessage("MK_ShowMessageOnFinderCorrectionView", msg);
                }));

                ClearCaptureImages();
                RMS = 0;
                _isCalibrated = false;
            }
        }

        private void ClearAllImages()
        {
            RawDisplayImage = null;
            CorrectedDisplayImage = null;
        }

        #endregion カメラ 接続/切断

        #region コマンド処理

        #region キャプチャ

        public ICommand CaptureImageCommand => CreateRelayCommand(
            ref _captureImageCommand,
            p => CaptureImage(),
            p => CanCaptureImage());

        private bool CanCaptureImage()
        {
            return CameraHelper.GetInstance().IsConnectedCamera;
        }

        private void CaptureImage()
        {
            CameraHelper.GetInstance().CameraManager?.RequestCapture();
        }

        #endregion キャプチャ

        #region キャプチャした画像を削除

        public ICommand ClearCaptureImagesCommand => CreateRelayCommand(
            ref _clearCaptureImagesCommand,
            p => ClearCaptureImages(),
            p => CanClearCaptureImages());

        private bool CanClearCaptureImages()
        {
            return (0 < NumberOfCapturedImage);
        }

        private void ClearCaptureImages()
        {
            var mgr = CameraHelper.GetInstance().CameraManager;
            mgr?.ClearCapturedImages();
            NumberOfCapturedImage = mgr?.CountCapturedImages() ?? 0;
        }

        #endregion キャプチャした画像を削除

        #region キャリブレーション

        public ICommand CalibrateCameraCommand => CreateRelayCommand(
            ref _calibrateCameraCommand,
            p => CalibrateCamera(),
            p => CanCalibrateCamera());

        private bool CanCalibrateCamera()
        {
            var mgr = CameraHelper.GetInstance().CameraManager;
            if (mgr == null)
            {
                return false;
            }

            return 
                (mgr.CountCapturedImages() >= MIN_NUM_OF_IMAGES_FOR_CALIBRATION) &&
                (!_isCalibrating) &&
                (ChessboardPatternWidth >= MIN_CHESSBOARD_PATTERN_SIZE) &&
                (ChessboardPatternHeight >= MIN_CHESSBOARD_PATTERN_SIZE);
        }

        private void CalibrateCamera()
        {
            if (!CanCalibrateCamera()) { return; }

            try
            {
                _isCalibrating = true;

                RMS = 0;
                RMS = CameraHelper.GetInstance().CameraManager?.RequestCalibrate() ?? -1;
            }
            finally
            {
                _isCalibrating = false;
            }

            if (!_isCalibrated)
            {
                _isCalibrated = RMS >= 0;
            }
        }

        public ICommand ApplyFinderCameraCalibrationSettingCommand => CreateRelayCommand(
            ref _applyFinderCameraCalibrationSettingCommand,
            p => ApplyFinderCameraCalibrationSetting(),
            p => CanApplyFinderCameraCalibrationSetting());

        private bool CanApplyFinderCameraCalibrationSetting()
        {
            if (!_isCalibrated) { return false; }

            var cmd = MarkerOperationCommands.GetInstance().GetCommand<ApplyFinderCameraCalibrationSettingCommand>();
            return ((System.Windows.Input.ICommand)cmd).CanExecute(null);
        }

        private void ApplyFinderCameraCalibrationSetting()
        {
            var param = CreateApplyFinderCameraCalibrationParam();
            if (param == null || !CanApplyFinderCameraCalibrationSetting()) { return; }

            var cmd = MarkerOperationCommands.GetInstance().GetCommand<ApplyFinderCameraCalibrationSettingCommand>();
            ((System.Windows.Input.ICommand)cmd).Execute(param);
            CameraHelper.GetInstance().CameraManager?.UpdateCalibrationParameter();

            UpdateSystemReserveSetting();

            _refreshEnvContents?.Invoke();
        }

        private void UpdateSystemReserveSetting()
        {
            var setting = SelectedHostHolder.SelectedHost?.UserEnvironment?.SystemReserveSetting;
            if (setting == null)
            {
                return;
            }

            var calibrationParameter = CameraHelper.GetInstance().CameraManager?.GetCalibrationParameter();
            double[,] intrinsicMtx = calibrationParameter?.Item1;
            double[] distortionCoeffs = calibrationParameter?.Item2;
            if (intrinsicMtx == null || distortionCoeffs == null)
            {
                return;
            }

            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[0, 0], ConfigAddr.finder_hizumi_config_k_0, ConfigAddr.finder_hizumi_config_k_1);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[0, 1], ConfigAddr.finder_hizumi_config_k_2, ConfigAddr.finder_hizumi_config_k_3);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[0, 2], ConfigAddr.finder_hizumi_config_k_4, ConfigAddr.finder_hizumi_config_k_5);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[1, 0], ConfigAddr.finder_hizumi_config_k_6, ConfigAddr.finder_hizumi_config_k_7);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[1, 1], ConfigAddr.finder_hizumi_config_k_8, ConfigAddr.finder_hizumi_config_k_9);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[1, 2], ConfigAddr.finder_hizumi_config_k_10, ConfigAddr.finder_hizumi_config_k_11);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[2, 0], ConfigAddr.finder_hizumi_config_k_12, ConfigAddr.finder_hizumi_config_k_13);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[2, 1], ConfigAddr.finder_hizumi_config_k_14, ConfigAddr.finder_hizumi_config_k_15);
            SetDoubleParameterToSystemReserve(setting, intrinsicMtx[2, 2], ConfigAddr.finder_hizumi_config_k_16, ConfigAddr.finder_hizumi_config_k_17);

            SetDoubleParameterToSystemReserve(setting, distortionCoeffs[0], ConfigAddr.finder_hizumi_config_d_0, ConfigAddr.finder_hizumi_config_d_1);
            SetDoubleParameterToSystemReserve(setting, distortionCoeffs[1], ConfigAddr.finder_hizumi_config_d_2, ConfigAddr.finder_hizumi_config_d_3);
            SetDoubleParameterToSystemReserve(setting, distortionCoeffs[2], ConfigAddr.finder_hizumi_config_d_4, ConfigAddr.finder_hizumi_config_d_5);
            SetDoubleParameterToSystemReserve(setting, distortionCoeffs[3], ConfigAddr.finder_hizumi_config_d_6, ConfigAddr.finder_hizumi_config_d_7);
            SetDoubleParameterToSystemReserve(setting, distortionCoeffs[4], ConfigAddr.finder_hizumi_config_d_8, ConfigAddr.finder_hizumi_config_d_9);
        }

        private void SetDoubleParameterToSystemReserve(SystemReserveSetting sysReserve, double value, ConfigAddr addr1, ConfigAddr addr2)
        {
            var valueIntPair = ConvertDoubleToIntPair(value);
            sysReserve.Dict[Enum.GetName(typeof(ConfigAddr), addr1)] = valueIntPair.Item1;
            sysReserve.Dict[Enum.GetName(typeof(ConfigAddr), addr2)] = valueIntPair.Item2;
        }

        private Tuple<int, int> ConvertDoubleToIntPair(double dValue)
        {
            byte[] tmp = BitConverter.GetBytes(dValue);
            var tmp0 = new byte[] { tmp[4], tmp[5], tmp[6], tmp[7] };
            var first = BitConverter.ToInt32(tmp0, 0);
            var tmp1 = new byte[] { tmp[0], tmp[1], tmp[2], tmp[3] };
            var last = BitConverter.ToInt32(tmp1, 0);
            return new Tuple<int, int>(first, last);
        }

        private ApplyFinderCameraCalibrationParam CreateApplyFinderCameraCalibrationParam()
        {
            var setting = new FinderCameraCalibrationSetting();

            var calibrationParameter = CameraHelper.GetInstance().CameraManager?.GetCalibrationParameter();
            double[,] intrinsicMtx = calibrationParameter?.Item1;
            double[] distortionCoeffs = calibrationParameter?.Item2;
            if (intrinsicMtx == null || distortionCoeffs == null)
            {
                return null;
            }

            int offset = 0;
            var rows = intrinsicMtx.GetLength(0);
            var cols = intrinsicMtx.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    setting.CameraCalibrationSetting[offset] = intrinsicMtx[i, j];
                    offset++;
                }
            }
            {
                int l = distortionCoeffs.Length;
                for (int k = 0; k < l; k++)
                {
                    setting.CameraCalibrationSetting[offset] = distortionCoeffs[k];
                    offset++;
                }
            }

            return new ApplyFinderCameraCalibrationParam(setting, _isCalibrated);
        }

        #endregion キャリブレーション

        #region 画像保存

        #region 補正前画像の保存

        public ICommand SaveRawCameraCaptureImageCommand => CreateRelayCommand(
            ref _saveRawCameraCaptureImageCommand,
            p => SaveRawCapturImage(),
            p => CanSaveRawCapturedImage());

        private bool CanSaveRawCapturedImage()
        {
            return CameraHelper.GetInstance().IsConnectedCamera;
        }

        private void SaveRawCapturImage()
        {
            FileSelectionAndSaveImage(RawDisplayImage?.Clone());
        }

        #endregion 補正前画像の保存

        #region 補正後画像の保存

        public ICommand SaveCorrectedCameraCaptureImageCommand => CreateRelayCommand(
            ref _saveCorrectedCameraCaptureImageCommand,
            p => SaveCorrectedCapturImage(),
            p => CanSaveCorrectedCapturImage());

        private bool CanSaveCorrectedCapturImage()
        {
            return CameraHelper.GetInstance().IsConnectedCamera && _isCalibrated;
        }

        private void SaveCorrectedCapturImage()
        {
            FileSelectionAndSaveImage(CorrectedDisplayImage?.Clone());
        }

        #endregion 補正後画像の保存

        private void FileSelectionAndSaveImage(ImageSource targetImage)
        {
            if (targetImage is BitmapSource bitmap)
            {
                // 現在登録されているプロセスコールバック等を削除し、新規で必要なもののみを登録
                var proxy2 = CreateMessengerProxy();
                proxy2.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnFinderCorrectionView");
                proxy2.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnFinderCameraCalibrationView");
                var proc = new WinFileSaveProcess(proxy2);

                // 保存ファイル形式のタイプを作成、キャプチャ画像画像のファイル保存選択ウインドウの表示・各種設定
                var type = LmFileType.BmpFile;
                var param = new SavingFileSelectionMessage2()
                {
                    FileName = string.Empty,
                    AddExtension = true,
                    CreatePrompt = false,
                    Filter = type.GetFileDialogFilter(),
                    OverwritePrompt = true,
                    Title = string.Empty,
                    DefaultExt = type.GetFileExtension(),
                    SupportedExtentions = type.GetFileExtensions().ToArray(),
                };

                proc.SaveToLocalFile(saveFilePath => SaveHelper.SaveToLocalFile(tmpPath => ResourceHelper.SaveBitmap(bitmap, tmpPath), saveFilePath), param);
            }
        }

        #endregion 画像保存

        #endregion コマンド処理
        internal override void ProcessOnCloseDialog()
        {
            // カメラ補正情報をリセット、画像の削除も行うメソッド
            var mgr = CameraHelper.GetInstance().CameraManager;
            if (mgr != null)
            {
                mgr.ResetCalibration();
                mgr.ClearCapturedImages();
            }
        }

        #endregion プロセス
    }
}
