/*
 * Drives one camera through OpenCvSharp. ConnectToDefaultCamera opens the first enumerated
 * DirectShow device and loads the finder settings and distortion tables. StartShootingCameraImage
 * then runs a BackgroundWorker loop that reads each frame, rotates it, undistorts it and encodes
 * the requested views as byte arrays. Results go through ReportProgress to
 * WorkerReadImage_ProgressChanged, which raises the public image events. A failed read or a worker
 * error ends the session as an unexpected disconnect. The loop and callers share state through two
 * static locks, and calibration requests are flags that a later frame consumes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using LmCore.Utility;

namespace LmCore.Session
{
    using OpenCvSharp;
    using MarkingData;
    using static LmCore.CommonFeatures;
    using Point = System.Windows.Point;

    /// <summary>
    /// マークング機を撮影する処理を実装します。
    /// </summary>
    public class CameraManager
    {
        #region フィールド

        // 定数
        private const double FrameWidth = 1280.0;
        private const double FrameHeight = 960.0;

        /// <summary>
        /// 台形変換画像の外周領域の大きさ。
        /// </summary>
        public static readonly int TRAPEZOID_IMAGE_EXTERIOR_AREA_SIZE = 50;

        // セッション
        private VideoCapture _session;

        // カメラ画像キャプチャースレッド
        private BackgroundWorker _workerReadImage;

        // 加工領域情報
        private MarkingAreaMapping _areaMappingInfo;

        // 補正変換用テーブル
        private double[,] _k;
        /// <summary>
        /// _k holds the 3x3 matrix and _d the five coefficients used for the active undistortion
        /// maps. The capture loop clones both under _memberLock on every frame, and
        /// UpdateCalibrationParameter may replace them while shooting.
        /// </summary>
        private double[] _d;

        // キャリブレーションのための変数
        private bool _isKeepingCapturedImageRequested = false;
        /// <summary>
        /// RequestCapture and RequestWarpTransform set these flags. WorkerReadImage_ProgressChanged
        /// clears them once a reported frame has been used for the request.
        /// </summary>
        private bool _isWarpTransformRequested = false;
        /// <summary>
        /// Copy of the points passed to RequestWarpTransform; the capture loop reads it only while
        /// the warp flag is set.
        /// </summary>
        private Point[] _trapezoidSourcePoints;
        /// <summary>
        /// Stores frames kept by RequestCapture. It is replaced on each new session and disposed by
        /// AbandonCameraCalibration.
        /// </summary>
        private CameraImageCapture _cameraImageCapture;
        private CameraCalibrator _cameraCalibrator;

        // デバッグ設定のための変数
        private double _sudoReferenceZ = 0.0;
        /// <summary>
        /// When not null, points 0 to 3 of this array and _sudoReferenceZ give the mapping for the
        /// corrected image in RawImage mode. SetTrapezoidSourcePoints(null) turns this off.
        /// </summary>
        private Point[] _sudoTrapezoidSourcePoints = null;

        // 同期
        private static readonly SyncLock _sessionLock = new SyncLock();
        /// <summary>
        /// Both locks are static, so all instances share them. _sessionLock guards _session, and
        /// _memberLock guards the tables, the area mapping, the calibration objects, the request
        /// flags and the sudo values.
        /// </summary>
        private static readonly SyncLock _memberLock = new SyncLock();

        #endregion フィールド

        #region プロパティ

        /// <summary>
        /// 接続中かどうか。
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // True only when a VideoCapture and a worker both exist. A device that failed to
                // open leaves _session null and reads as disconnected. The worker field is read
                // without a lock.
                var isSessionOpen = false;
                using (_sessionLock.Lock()) {
                    isSessionOpen = _session != null;
                }
                return isSessionOpen && _workerReadImage != null;
            }
        }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public CameraManager()
        {
        }

        #endregion コンストラクタ

        #region 事象ハンドラ

        /// <summary>
        /// カメラ映像を取得した場合に発生する事象です。
        /// </summary>
        public event CameraImageGotEventHandler CameraImageGot;

        /// <summary>
        /// カメラの接続状態が変更された場合に発生する事象です。
        /// </summary>
        public event CameraConnectionStatusChangedEventHandler CameraConnectionStatusChanged;

        /// <summary>
        /// カメラ映像の取得状態が変更された場合に発生する事象です。
        /// </summary>
        public event CameraImageGettingStatusChangedEventHandler CameraImageGettingStatusChanged;

        /// <summary>
        /// 歪み補正後のカメラの画像を取得した場合に発生する事象です。
        /// </summary>
        public event CameraUndistortedImageGotEventHandler CameraUndistortedImageGot;

        /// <summary>
        /// カメラの画像を保持した場合に発生する事象です。
        /// </summary>
        public event CameraRawImageCapturedEventHandler CameraRawImageCaptured;

        /// <summary>
        /// 与えられたカメラ画像を変換した場合に発生する事象です。
        /// </summary>
        public event CameraCapturedImageTransformedEventHandler CameraCapturedImageTransformed;

        #endregion 事象ハンドラ

        #region メソッド（接続関連）

        /// <summary>
        /// マークング機と接続する際の接続先のカメラが決定できた場合 true、それ以外は false を返します。
        /// </summary>
        internal bool ConnectToDefaultCamera(CommonFinderSetting finder)
        {
            // Returns false without touching the current session when no camera is found;
            // otherwise StartNewSession replaces any existing session.
            var cameraIndex = this.GetCameraIndex();
            return cameraIndex != null && StartNewSession(cameraIndex.Value, finder);
        }

        /// <summary>
        /// マークング機と接続する際の接続先のカメラ情報を返します。
        /// </summary>
        protected virtual int? GetCameraIndex()
        {
            // Picks the first device the enumerator reports; a null or empty list yields null.
            // Virtual so a subclass can choose another device.
            var availableCameras = VideoInputDeviceEnumerator.Enumerate();
            var firstCamera = availableCameras?.FirstOrDefault();
            if (firstCamera != null) {
                return firstCamera.CameraIndex;
            }
            return null;
        }

        /// <summary>
        /// マークング機（カメラ）との接続を作成します。
        /// </summary>
        protected virtual VideoCapture CreateSession(int cameraIndex)
        {
            // Opens the device through the DirectShow backend. A device that fails to open is
            // disposed at once and null is returned, so SetCameraParameters then fails on a real
            // camera and ends the session.
            var session = new VideoCapture(cameraIndex, VideoCaptureAPIs.DSHOW);
            if (session.IsOpened()) {
                return session;
            }
            session.Dispose();
            return null;
        }

        /// <summary>
        /// 歪み補正に必要なカメラ行列を与えられた設定値から生成して返します。
        /// </summary>
        private double[,] CreateDistortionCorrectionK(CommonFinderSetting finder)
        {
            if (finder == null)
            {
                return null;
            }
            // Copies the nine finder values row by row, so K_r_c lands at [r, c] of the 3x3
            // matrix.
            return new double[,] {
                    { finder.DistortionCorrection_K_0_0, finder.DistortionCorrection_K_0_1, finder.DistortionCorrection_K_0_2 },
                    { finder.DistortionCorrection_K_1_0, finder.DistortionCorrection_K_1_1, finder.DistortionCorrection_K_1_2 },
                    { finder.DistortionCorrection_K_2_0, finder.DistortionCorrection_K_2_1, finder.DistortionCorrection_K_2_2 }
                };
        }

        /// <summary>
        /// 歪み補正に必要な歪み係数を与えられた設定値から生成して返します。
        /// </summary>
        private double[] CreateDistortionCorrectionD(CommonFinderSetting finder)
        {
            if (finder == null)
            {
                return null;
            }
            // Keeps the finder's index order, d_0 at position 0 through d_4 at position 4.
            return new double[] { finder.DistortionCorrection_d_0,
                finder.DistortionCorrection_d_1,
                finder.DistortionCorrection_d_2,
                finder.DistortionCorrection_d_3,
                finder.DistortionCorrection_d_4 };
        }

        /// <summary>
        /// 新しいセッションを開始し成功した場合 true、それ以外は false を返します。
        /// </summary>
        private bool StartNewSession(int cameraIndex, CommonFinderSetting finder)
        {
            // A null finder is rejected before anything is ended, so the previous session stays
            // open in that case.
            if (finder == null)
            {
                return false;
            }
            // 既存のセッションが在った場合は終了
            EndSession();
            // セッションを作成
            using (_sessionLock.Lock()) {
                // EndSession has already run, so the old device, worker and calibration objects
                // are released before the new camera opens. CreateSession may store null here.
                _session = CreateSession(cameraIndex);
            }
            // カメラのパラメータを変更
            if (!SetCameraParameters(finder))
            {
                // On failure SetCameraParameters has already called EndSession, so nothing more
                // needs undoing here.
                return false;
            }
            // キャプチャスレッドを作成
            _workerReadImage = new BackgroundWorker()
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true,
            };
            // The worker supports cancellation and progress reporting. EndSession detaches its
            // three handlers again before stopping it.
            _workerReadImage.DoWork += WorkerReadImage_DoWork;
            _workerReadImage.ProgressChanged += WorkerReadImage_ProgressChanged;
            _workerReadImage.RunWorkerCompleted += WorkerReadImage_RunWorkerCompleted;
            // 補正変換マップの生成に必要な値をセット
            using (_memberLock.Lock()) {
                // The tables are written under _memberLock because the capture loop reads them
                // there. InitializeCameraCalibration must come after the session is open, since it
                // reads the frame size from the device.
                _k = this.CreateDistortionCorrectionK(finder);
                _d = this.CreateDistortionCorrectionD(finder);
                _areaMappingInfo = MarkingAreaMapping.Create(finder);
            }
            // カメラキャリブレーションの構成
            InitializeCameraCalibration();
            // 接続したイベントを発行
            RaiseCameraConnectionStatusChanged(CameraConnectionStatus.Connected);
            return true;
        }

        /// <summary>
        /// 現在のセッションを終了します。
        /// </summary>
        internal void EndSession(bool isExpected = true)
        {
            // 補正変換マップの生成に必要な値をクリア
            using (_memberLock.Lock()) {
                // Clearing the tables first makes a still-running capture loop find no maps and
                // drop frames until it is stopped.
                _areaMappingInfo = null;
                _k = null;
                _d = null;
            }
            // カメラ撮影を中止
            var isConnectionChanged = false;
            using (_sessionLock.Lock()) {
                // Only a session that actually existed counts as a change. A second EndSession
                // call therefore raises no further disconnect event.
                isConnectionChanged = _session != null;
                _session?.Dispose();
                _session = null;
            }
            if (_workerReadImage != null) {
                // カメラキャプチャスレッドのハンドラを解除
                _workerReadImage.DoWork -= WorkerReadImage_DoWork;
                _workerReadImage.ProgressChanged -= WorkerReadImage_ProgressChanged;
                _workerReadImage.RunWorkerCompleted -= WorkerReadImage_RunWorkerCompleted;
                // カメラキャプチャスレッドを終了
                TerminateBackgroundWorker();
                // カメラキャプチャスレッドを破棄
                _workerReadImage?.Dispose();
                _workerReadImage = null;
            }

            // The calibration objects are dropped with the session, so stored frames and the
            // calibrator's results are lost.
            AbandonCameraCalibration();

            if (isConnectionChanged) {
                // 未接続のイベントを発行
                var status = isExpected ? CameraConnectionStatus.Disconnected : CameraConnectionStatus.UnexpectedDiscconnect;
                RaiseCameraConnectionStatusChanged(status);
            }
        }

        #endregion メソッド（接続関連）

        #region メソッド（撮影カメラ画像関連）

        /// <summary>
        /// Pixel formats that SetCodec can request from the device; SetCameraParameters asks for
        /// MJPG.
        /// </summary>
        enum CodecType
        {
            YUY2,
            MJPG
        }

        /// <summary>
        /// 撮影カメラ画像の取得を開始します。
        /// </summary>
        internal void StartShootingCameraImage(CameraImageProcessType processType)
        {
            // None means no output was requested, so no worker is started and no status event is
            // raised.
            if (processType == CameraImageProcessType.None) {
                return;
            }
            // A worker that is already running is left alone, so a second call while shooting
            // changes neither the process type nor the image size.
            if (IsConnected && _workerReadImage != null && ! _workerReadImage.IsBusy) {
                // フレームのトリミングサイズを指定
                var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                var argument = new ReadImageArgument(processType, machineParameters.CameraImageSize);
                _workerReadImage.RunWorkerAsync(argument);
                // The getting-status event is raised true here and false only by
                // PauseShootingCameraImage. EndSession stops the worker without raising it.
                this.RaiseCameraImageGettingStatusChanged(true);
            }
        }
        
        /// <summary>
        /// 撮影カメラ画像の取得を一時停止します。（接続は継続）
        /// </summary>
        internal void PauseShootingCameraImage()
        {
            // Returns true only if a running worker was stopped, so pausing an idle camera raises
            // no event.
            var isChanged = TerminateBackgroundWorker();
            if (isChanged) {
                RaiseCameraImageGettingStatusChanged(false);
            }
        }

        /// <summary>
        /// カメラキャプチャスレッドを終了します。成功した場合は true、それ以外は false を返します。
        /// </summary>
        /// <returns>成功した場合 true、それ以外は false</returns>
        private bool TerminateBackgroundWorker()
        {
            if (_workerReadImage != null && _workerReadImage.IsBusy) {
                // バックグラウンドスレッドの終了を指示
                _workerReadImage.CancelAsync();
                // カメラキャプチャスレッドが破棄されるまで待機
                while (_workerReadImage != null && _workerReadImage.IsBusy) {
                    GuiMessagePump.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// マークング機のカメラのパラメータを書き込みます。
        /// </summary>
        internal bool SetCameraParameters(CommonFinderSetting setting)
        {
            // A virtual device takes no settings, so success is reported without touching the
            // session.
            if (IsVirtualCamera())
            {
                return true;
            }
            try {
                // Every write happens under _sessionLock, so none interleaves with a frame read in
                // the capture loop.
                using (_sessionLock.Lock()) {
                    // 常時変更する設定（最終的にパラメータチューニングコマンドのフィードバックに依存）
                    _session.Set(VideoCaptureProperties.Brightness, setting.Brightness);
                    _session.Set(VideoCaptureProperties.Contrast, setting.Contrast);
                    _session.Set(VideoCaptureProperties.Saturation, setting.Saturation);
                    _session.Set(VideoCaptureProperties.Hue, setting.Hue);
                    _session.Set(VideoCaptureProperties.Sharpness, setting.Sharpness);
                    _session.Set(VideoCaptureProperties.Gamma, setting.GammaCorrection);
                    // ホワイトバランス
                    // ※ 自動露出のオン・オフにかかわらず設定を反映（仕様）
                    var gain = 0;
                    var exposure = 0;
                    // Gain and exposure carry the setting only with auto exposure off; otherwise
                    // both are written as 0. Example: AutoExposureOff with Gain 8 and Exposure -5
                    // sends 8 and -5, and any other option sends 0 and 0.
                    if (setting.AutoExposure == AutoExposureOptions.AutoExposureOff) {
                        gain = setting.Gain;
                        exposure = setting.Exposure;
                    }
                    // The helper without a lock is used because _sessionLock is already held here.
                    SetAutoExposureWithoutLock(gain, exposure);
                    _session.Set(VideoCaptureProperties.WhiteBalanceBlueU, setting.WhiteBalance);

                    // 常時変更しない設定
                    _session.Set(VideoCaptureProperties.FrameWidth, FrameWidth);
                    _session.Set(VideoCaptureProperties.FrameHeight, FrameHeight);
                    SetCodec(_session, CodecType.MJPG);
                    return true;
                }
            }
            catch {
                // Any exception ends the session. A null session throws here too, and EndSession
                // then raises no disconnect event because no session existed.
                EndSession();
                return false;
            }
        }

        /// <summary>
        /// カメラの映像の調整コマンド（単一）を送信します。
        /// </summary>
        internal void SetSingleCameraParameter(VideoCaptureProperties property, int value)
        {
            if (IsVirtualCamera())
            {
                return;
            }
            try {
                using (_sessionLock.Lock()) {
                    // A failing write ends the whole session, as in SetCameraParameters.
                    _session.Set(property, value);
                }
            }
            catch {
                EndSession();
            }
        }

        /// <summary>
        /// 自動露出用にカメラのパラメータを書き込みます。
        /// </summary>
        internal void SetAutoExposure(int gain, int exposure)
        {
            if (IsVirtualCamera())
            {
                return;
            }
            try
            {
                // This entry takes _sessionLock itself, whereas SetAutoExposureWithoutLock expects
                // the caller to hold it.
                using (_sessionLock.Lock())
                {
                    SetAutoExposureWithoutLock(gain, exposure);
                }
            }
            catch
            {
                EndSession();
            }
        }

        /// <summary>
        /// The caller must hold _sessionLock. A null _session throws here, and the callers' catch
        /// blocks turn that into EndSession.
        /// </summary>
        private void SetAutoExposureWithoutLock(int gain, int exposure)
        {
            _session.Set(VideoCaptureProperties.Gain, gain);
            _session.Set(VideoCaptureProperties.Exposure, exposure);
        }

        private void SetCodec(VideoCapture camera, CodecType codecType)
        {
            // A closed or missing device is skipped without error.
            if (camera == null || !camera.IsOpened()) {
                return;
            }

            switch (codecType) {
                case CodecType.YUY2:
                    camera.Set(VideoCaptureProperties.FourCC, VideoWriter.FourCC('Y', 'U', 'Y', '2'));
                    break;
                case CodecType.MJPG:
                    camera.Set(VideoCaptureProperties.FourCC, VideoWriter.FourCC('M', 'J', 'P', 'G'));
                    break;
            }
        }

        /// <summary>
        /// 仮想デバイスを使用している場合は true、それ以外は false を返します。
        /// </summary>
        protected virtual bool IsVirtualCamera()
        {
            // The base class is a real camera. A subclass that returns true skips all parameter
            // writes, and the capture loop rewinds to frame 0 whenever a read gives an empty
            // image.
            return false;
        }

        #endregion メソッド（撮影カメラ画像関連）

        #region メソッド（カメラキャプチャスレッド用）

        /// <summary>
        /// カメラキャプチャスレッドの処理を実行します。
        /// </summary>
        private void WorkerReadImage_DoWork(object sender, DoWorkEventArgs e)
        {
            // A wrong argument, a None type, a zero image size or an unexpected sender ends the
            // worker with no Result. RunWorkerCompleted treats that as a normal end.
            if (!(e.Argument is ReadImageArgument argument)) {
                return;
            }
            var processType = argument.ProcessType;
            var cameraImageSize = argument.ImageSize;
            if (processType == CameraImageProcessType.None || cameraImageSize == 0) {
                return;
            }
            if (!(sender is BackgroundWorker worker)) {
                return;
            }
            // Two map caches live for the whole loop. undistortMaps uses the active tables _k and
            // _d, and undistortMaps2 uses the calibrator's current parameters for the provisional
            // image. Each is rebuilt only when its inputs change.
            using (var undistortMaps = new UndistortRectifyMaps())
            using (var undistortMaps2 = new UndistortRectifyMaps()) {
                while (true)
                {
                    // Cancellation is checked at the start of each frame and again after reading
                    // and after the maps are prepared.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    var isVirtualCamera = this.IsVirtualCamera();
                    // A fresh result is made for each frame; only its filled byte arrays decide
                    // whether anything is reported.
                    var resultImage = new ReadImageProgressInfo(processType);
                    using (var rotateImage = new Mat()) using (var image = new Mat()) {
                        // カメラで撮影
                        {
                            using (_sessionLock.Lock())
                            {
                                // A session closed by EndSession ends the worker with no Result.
                                if (_session == null)
                                {
                                    return;
                                }
                                var result = _session.Read(image);
                                // For a virtual device an empty frame is treated as the end of the
                                // source. The loop rewinds to frame 0 and retries, and continue
                                // disposes both Mats.
                                if (isVirtualCamera && image.Empty()) {
                                    _session.Set(VideoCaptureProperties.PosFrames, 0);
                                    continue;
                                }
                                // A failed read from a real camera returns a Result that
                                // RunWorkerCompleted turns into EndSession(false).
                                if (!result)
                                {
                                    e.Result = new ReadImageResult(isDisconnected: true);
                                    return;
                                }
                            }
                            // キャプチャした画像は反転して返されるので 180 度回転（np.rot90(V, 2) 相当）
                            Cv2.Rotate(image, rotateImage, RotateFlags.Rotate180);
                        }
                        if (worker.CancellationPending) {
                            e.Cancel = true;
                            return;
                        }
                        // レンズ補正後の画像に変換
                        {
                            // These locals take snapshots under _memberLock. The transforms below
                            // then run without the lock while callers change requests and tables.
                            var isWarpTransformRequested = false;
                            Point[] trapezoidSourcePoints = null;
                            MappingInfo mappingInfo = null;
                            using (_memberLock.Lock()) {
                                // The clones give the map cache value copies to compare. If
                                // UpdateCalibrationParameter changes _k or _d, the next frame sees
                                // different values and rebuilds the maps; identical values keep
                                // the old maps.
                                undistortMaps.CameraMat = (double[,])_k?.Clone();
                                undistortMaps.Coeff = (double[])_d?.Clone();

                                if (processType.HasFlag(CameraImageProcessType.RawImage)) {
                                    // The warp flag is copied here but cleared only in
                                    // ProgressChanged. Frames read before that report can
                                    // therefore also produce a trapezoid image.
                                    isWarpTransformRequested = _isWarpTransformRequested;
                                    undistortMaps2.CameraMat =
                                        CameraCalibrationUtil.GetCameraMatrix(_cameraCalibrator, doClone: true);
                                    undistortMaps2.Coeff =
                                        CameraCalibrationUtil.GetCoefficient(_cameraCalibrator, doClone: true);
                                    if (isWarpTransformRequested) {
                                        trapezoidSourcePoints = (Point[])_trapezoidSourcePoints?.Clone();
                                    }
                                    // With sudo points set, RawImage mode maps with them and
                                    // _sudoReferenceZ. Without them mappingInfo stays null unless
                                    // CorrectImage also applies.
                                    if (_sudoTrapezoidSourcePoints != null)
                                    {
                                        mappingInfo = new MappingInfo(
                                            _sudoReferenceZ,
                                            _sudoTrapezoidSourcePoints[0],
                                            _sudoTrapezoidSourcePoints[1],
                                            _sudoTrapezoidSourcePoints[2],
                                            _sudoTrapezoidSourcePoints[3]);
                                    }
                                }
                                // The CorrectImage mapping comes from the area mapping at the
                                // current marking file's reference Z, or 0 when there is no file
                                // or finder. It replaces any sudo mapping when both flags are
                                // present. It is null once EndSession has cleared
                                // _areaMappingInfo.
                                if (processType.HasFlag(CameraImageProcessType.CorrectImage))
                                {
                                    var markingFile = MarkingDataManager.GetCurrentFile();
                                    var referenceZ = markingFile?.Finder?.ReferenceZ ?? 0;
                                    mappingInfo = _areaMappingInfo?.CalcMappingInfo(referenceZ);
                                }
                            }
                            if (worker.CancellationPending) {
                                e.Cancel = true;
                                return;
                            }
                            // Init also compares the frame size, so a change of camera resolution
                            // rebuilds the maps too.
                            undistortMaps.Init(rotateImage);
                            if (processType.HasFlag(CameraImageProcessType.RawImage)) {
                                undistortMaps2.Init(rotateImage);
                            }
                            if (worker.CancellationPending) {
                                e.Cancel = true;
                                return;
                            }
                            // With no active maps, for example when _k or _d is null, the frame is
                            // dropped without a report.
                            if (undistortMaps.Map1 == null || undistortMaps.Map2 == null) {
                                continue;
                            }
                            if (processType.HasFlag(CameraImageProcessType.RawImage))
                            {
                                // The raw bytes are the rotated frame encoded by ToBytes. The
                                // provisional undistorted image is added only when the calibrator
                                // gives usable maps.
                                if (!rotateImage.Empty())
                                {
                                    resultImage.RawImageBytes = rotateImage.ToBytes();
                                    var raw2Map1 = undistortMaps2.Map1;
                                    var raw2Map2 = undistortMaps2.Map2;
                                    if (raw2Map1 != null && raw2Map2 != null)
                                    {
                                        var raw2TransformutilObj = new UndistortTransform();
                                        resultImage.TempUndistortedTargetImageBytes =
                                            raw2TransformutilObj.Transform(rotateImage, raw2Map1, raw2Map2);
                                    }
                                    var rawTransformutilObj = new UndistortTransform();
                                    resultImage.UndistortedTargetImageBytes =
                                        rawTransformutilObj.Transform(rotateImage, undistortMaps.Map1, undistortMaps.Map2);
                                }
                                // The trapezoid image uses the rotated frame, the active maps, the
                                // configured image size and the point snapshot.
                                if (isWarpTransformRequested) {
                                    var trapezoidTransformUtilObj = new TrapezoidTransform();
                                    resultImage.TrapezoidImageBytes = trapezoidTransformUtilObj.Transform(
                                        rotateImage, undistortMaps.Map1, undistortMaps.Map2,
                                        cameraImageSize, trapezoidSourcePoints);
                                }
                            }
                            if (processType.HasFlag(CameraImageProcessType.CorrectImage))
                            {
                                var transformutilObj = new CorrectedImageTransform();
                                resultImage.CorrectedImageBytes = transformutilObj.Transform(
                                    rotateImage, undistortMaps.Map1, undistortMaps.Map2,
                                    cameraImageSize, mappingInfo);
                            }
                            // In RawImage mode the corrected image is also built, with the mapping
                            // chosen above from the sudo points or the area mapping.
                            if (processType.HasFlag(CameraImageProcessType.RawImage))
                            {
                                var correctedImage2Transformutil = new CorrectedImageTransform();
                                resultImage.CorrectedImageBytes = correctedImage2Transformutil.Transform(
                                    rotateImage, undistortMaps.Map1, undistortMaps.Map2,
                                    cameraImageSize, mappingInfo);
                            }
                        }
                    }
                    // Frames that produced no bytes at all are not reported.
                    if (!resultImage.IsEmpty())
                    {
                        // ReportProgress passes the result to ProgressChanged on the context of
                        // the thread that called RunWorkerAsync; the percent value is unused.
                        worker.ReportProgress(0, resultImage);
                    }
                }
            }
        }

        /// <summary>
        /// カメラキャプチャスレッドの進捗状況が変わった際の処理を実行します。
        /// </summary>
        private void WorkerReadImage_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Only ReadImageProgressInfo payloads are handled, and the public events are raised
            // from this handler rather than from DoWork.
            if (!(e.UserState is ReadImageProgressInfo resultImage)) {
                return;
            }
            if (resultImage.ProcessType.HasFlag(CameraImageProcessType.RawImage)) {
                // The flags are read under the lock, and the events below are raised with the lock
                // released.
                var shouldRaiseCaptureEvent = false;
                var isWarpTransformRequested = false;
                using (_memberLock.Lock()) {
                    shouldRaiseCaptureEvent = _isKeepingCapturedImageRequested;
                    isWarpTransformRequested = _isWarpTransformRequested;
                }
                var undistortedImageGotEventArgs = resultImage.ToUndistortedImageGotEventArgs();
                this.RaiseCameraUndistortedImageGot(undistortedImageGotEventArgs);
                // A capture request is served by the first reported frame that has raw bytes. The
                // frame is decoded back into a Mat and stored, and the flag is cleared, so one
                // request stores one frame. Without a CameraImageCapture the flag stays set and no
                // event is raised.
                if (shouldRaiseCaptureEvent && resultImage.RawImageBytes != null) {
                    var isCapturedNow = false;
                    using (_memberLock.Lock()) {
                        if (_cameraImageCapture != null) {
                            _cameraImageCapture.Capture(Mat.FromImageData(resultImage.RawImageBytes));
                            _isKeepingCapturedImageRequested = false;
                            isCapturedNow = true;
                        }
                    }
                    if (isCapturedNow) {
                        var rawImageGotEventArgs = resultImage.ToRawImageCapturedEventArgs();
                        this.RaiseCameraRawImageCaptured(rawImageGotEventArgs);
                    }
                }
                // The warp request ends only when a report actually carries a trapezoid image,
                // which CameraCapturedImageTransformed then delivers.
                if (isWarpTransformRequested && resultImage.TrapezoidImageBytes != null) {
                    using (_memberLock.Lock()) {
                        _isWarpTransformRequested = false;
                    }
                    var capturedImageTransformEventArgs = resultImage.ToCapturedImageTransformedEventArgs();
                    this.RaiseCameraCapturedImageTransformed(capturedImageTransformEventArgs);
                }
                // CameraImageGot receives the corrected image; RaiseCameraImageGot ignores null
                // bytes.
                this.RaiseCameraImageGot(resultImage.CorrectedImageBytes);
            }
            if (resultImage.ProcessType.HasFlag(CameraImageProcessType.CorrectImage))
            {
                this.RaiseCameraImageGot(resultImage.CorrectedImageBytes);
            }
        }

        /// <summary>
        /// カメラキャプチャスレッドが完了した際の処理を実行します。
        /// </summary>
        private void WorkerReadImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in the loop counts as an unexpected disconnect and ends the
            // session.
            if (e.Error != null) {
                EndSession(false);
                return;
            }
            // A cancelled run is a pause and leaves the session open.
            if (e.Cancelled) {
                return;
            }
            // A Result exists only after a failed read; other normal ends leave the session as it
            // is.
            if (e.Result is ReadImageResult result) {
                if (result.IsDisconnected) {
                    EndSession(false);
                    return;
                }
            }
        }

        #region サブクラス

        /// <summary>
        /// カメラキャプチャスレッドの処理の引数情報を保持します。
        /// </summary>
        private class ReadImageArgument
        {
            /// <summary>
            /// 新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="processType">処理の種別</param>
            /// <param name="imageSize">画像の大きさ</param>
            public ReadImageArgument(CameraImageProcessType processType, int imageSize)
            {
                this.ProcessType = processType;
                this.ImageSize = imageSize;
            }

            public CameraImageProcessType ProcessType { get;private set; }
            public int ImageSize { get; private set; }
        }

        /// <summary>
        /// カメラキャプチャスレッドの処理の戻り値を保持します。
        /// </summary>
        private class ReadImageResult
        {
            /// <summary>
            /// 新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="isDisconnected">接続が切れた場合 true を格納する値</param>
            public ReadImageResult(bool isDisconnected)
            {
                this.IsDisconnected = isDisconnected;
            }

            /// <summary>
            /// 接続が切れたかどうか。
            /// </summary>
            public bool IsDisconnected { get; internal set; }
        }

        /// <summary>
        /// カメラキャプチャスレッドの進捗報告の情報を保持します。
        /// </summary>
        private class ReadImageProgressInfo
        {
            /// <summary>
            /// Carries one frame's outputs from the capture thread to ProgressChanged. Each byte
            /// array stays null when its view was not produced.
            /// </summary>
            public ReadImageProgressInfo(CameraImageProcessType processType)
            {
                this.ProcessType = processType;
            }

            public CameraImageProcessType ProcessType { get; private set; }
            public byte[] RawImageBytes { get; internal set; }
            public byte[] TempUndistortedTargetImageBytes { get; internal set; }
            public byte[] UndistortedTargetImageBytes { get; internal set; }
            public byte[] TrapezoidImageBytes { get; internal set; }
            public byte[] CorrectedImageBytes { get; internal set; }

            internal bool IsEmpty()
            {
                return RawImageBytes == null &&
                    TempUndistortedTargetImageBytes == null &&
                    UndistortedTargetImageBytes == null &&
                    TrapezoidImageBytes == null &&
                    CorrectedImageBytes == null;
            }

            /// <summary>
            /// Returns null when none of the three undistortion views exists, and
            /// RaiseCameraUndistortedImageGot then skips the event.
            /// </summary>
            internal CameraUndistortedImageGotEventArgs ToUndistortedImageGotEventArgs()
            {
                var rawImageBytes = this.RawImageBytes;
                var undTargetImageBytes = this.UndistortedTargetImageBytes;
                var tmpUndTargetImageBytes = this.TempUndistortedTargetImageBytes;
                if (rawImageBytes != null ||
                    undTargetImageBytes != null ||
                    tmpUndTargetImageBytes != null)
                {
                    return new CameraUndistortedImageGotEventArgs(
                        rawImageBytes, undTargetImageBytes, tmpUndTargetImageBytes);
                }
                return null;
            }

            /// <summary>
            /// The captured-frame event reuses CameraUndistortedImageGotEventArgs, without the
            /// provisional image.
            /// </summary>
            internal CameraUndistortedImageGotEventArgs ToRawImageCapturedEventArgs()
            {
                var rawImageBytes = this.RawImageBytes;
                var undTargetImageBytes = this.UndistortedTargetImageBytes;
                return new CameraUndistortedImageGotEventArgs(rawImageBytes, undTargetImageBytes, null);
            }

            internal CameraCapturedImageTransformedEventArgs ToCapturedImageTransformedEventArgs()
            {
                var trapezoidImageBytes = this.TrapezoidImageBytes;
                return new CameraCapturedImageTransformedEventArgs(trapezoidImageBytes);
            }
        }

        /// <summary>
        /// カメラキャプチャスレッドの処理中に使用する `cv2.undistortRectify` の変換マップを表現します。
        /// </summary>
        private class UndistortRectifyMaps : IDisposable
        {
            #region フィールド

            /// <summary>
            /// Last frame size and tables used for the maps; a change to any of them flags a
            /// rebuild.
            /// </summary>
            private double _width;
            private double _height;
            private double[,] _cameraMat;
            private double[] _coeff;

            private Mat _map1 = null;
            private Mat _map2 = null;

            // 状態
            private bool _needsInit = true;

            // リソース解放用のフィールド
            private bool _isDisposed = false;

            #endregion フィールド

            #region プロパティ

            /// <summary>
            /// These setters only flag a rebuild and always store the value; Init does the
            /// building.
            /// </summary>
            private double Width {
                set
                {
                    if (! value.Equals(_width)) {
                        _needsInit = true;
                    }
                    _width = value;
                }
            }

            private double Height
            {
                set
                {
                    if (!value.Equals(_height)) {
                        _needsInit = true;
                    }
                    _height = value;
                }
            }

            internal double[,] CameraMat {
                set
                {
                    // Contents are compared, not references, so fresh clones of unchanged tables
                    // keep the existing maps.
                    if (!IsSequenceEqual(value, _cameraMat)) {
                        _needsInit = true;
                    }
                    _cameraMat = value;
                }
            }

            internal double[] Coeff {
                set
                {
                    if (!IsSequenceEqual(value, _coeff)) {
                        _needsInit = true;
                    }
                    _coeff = value;
                }
            }

            internal Mat Map1
            {
                get
                {
                    return _map1;
                }
            }

            internal Mat Map2
            {
                get
                {
                    return _map2;
                }
            }

            #endregion プロパティ

            #region メソッド

            /// <summary>
            /// Call once per frame after setting CameraMat and Coeff. Example: the first call with
            /// a 1280x960 frame flags the new size, builds both maps and clears the flag, and later
            /// frames with the same size and tables reuse them. A null image sets the size to 0.
            /// </summary>
            internal void Init(Mat image)
            {
                Width = image?.Width ?? 0;
                Height = image?.Height ?? 0;
                // 変換マップ配列を生成
                if (_needsInit) {
                    _needsInit = false;
                    // The old maps are disposed before the rebuild. If either table is null both
                    // maps stay null, and the capture loop treats that as having no maps.
                    _map1?.Dispose();
                    _map2?.Dispose();
                    _map1 = null;
                    _map2 = null;
                    if (_cameraMat != null && _coeff != null) {
                        // カメラ行列と歪係数からマップを生成
                        using (var cameraMatIA = InputArray.Create(_cameraMat)) using (var coeffIA = InputArray.Create(_coeff)) {
                            // The helper may return null, which also leaves both maps null.
                            var result = CameraImageUtility.InitUndistortRectifyMap(cameraMatIA, coeffIA, _width, _height);
                            _map1 = result?.Item1;
                            _map2 = result?.Item2;
                        }
                    }
                }
            }

            #endregion メソッド

            #region IDisposable メンバー

            /// <summary>
            /// このクラスによって使用されたすべてのリソースを解放します。
            /// </summary>
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// アンマネージリソースを解放します。
            /// </summary>
            /// <param name="disposing">マネージ リソースの解放状態</param>
            private void Dispose(bool disposing)
            {
                // A second Dispose does nothing. A failure while disposing still marks the
                // instance as disposed, so it is not retried.
                if (!this._isDisposed) {
                    try {
                        if (disposing) {
                            _map1?.Dispose();
                            _map2?.Dispose();
                        }
                        _map1 = null;
                        _map2 = null;
                        _isDisposed = true;
                    } catch {
                        _isDisposed = true;
                    }
                }
            }

            /// <summary>
            /// 与えられた値がすべて同じ配列かどうか。
            /// </summary>
            private static bool IsSequenceEqual(double[,] value1, double[,] value2)
            {
                // Two nulls match and one null does not. Otherwise the rank, each dimension length
                // and then all elements in row-major order must match. Example: two 3x3 matrices
                // that differ only at [1,2] compare false.
                if (value1 == null && value2 == null) {
                    return true;
                }
                else if (value1 == null || value2 == null) {
                    return false;
                }
                else {
                    return value1.Rank == value2.Rank &&
                            Enumerable.Range(0, value1.Rank).All((dimension) => { return value1.GetLength(dimension) == value2.GetLength(dimension); }) &&
                            value1.Cast<double>().SequenceEqual(value2.Cast<double>());
                }
            }

            /// <summary>
            /// 与えられた値がすべて同じ配列かどうか。
            /// </summary>
            private static bool IsSequenceEqual(double[] value1, double[] value2)
            {
                // Same rule for one dimension: two nulls match, one null does not, otherwise
                // length and every element must be equal.
                if (value1 == null && value2 == null) {
                    return true;
                }
                else if (value1 == null || value2 == null) {
                    return false;
                }
                else {
                    return value1.Length == value2.Length &&
                            value1.SequenceEqual(value2);
                }
            }

            #endregion IDisposable メンバー
        }

        #endregion サブクラス

        #endregion メソッド（カメラキャプチャスレッド用）

        #region メソッド（事象発生用）

        /// <summary>
        /// CameraImageGot 事象を発生させます。
        /// </summary>
        private void RaiseCameraImageGot(byte[] imageBytes)
        {
            // Null bytes raise nothing, so listeners receive only real images.
            if (imageBytes != null) {
                CameraImageGot?.Invoke(this, new CameraImageGotEventArgs(imageBytes));
            }
        }

        /// <summary>
        /// CameraConnectionStatusChanged 事象を発生させます。
        /// </summary>
        private void RaiseCameraConnectionStatusChanged(CameraConnectionStatus status)
        {
            CameraConnectionStatusChanged?.Invoke(this, new CameraConnectionStatusChangedEventArgs(status));
        }

        /// <summary>
        /// CameraImageGettingStatusChanged 事象を発生させます。
        /// </summary>
        private void RaiseCameraImageGettingStatusChanged(bool isActive)
        {
            this.CameraImageGettingStatusChanged?.Invoke(this, new CameraImageGettingStatusChangedEventArgs(isActive));
        }

        private void RaiseCameraUndistortedImageGot(CameraUndistortedImageGotEventArgs e)
        {
            if (e != null) {
                this.CameraUndistortedImageGot?.Invoke(this, e);
            }
        }

        private void RaiseCameraRawImageCaptured(CameraUndistortedImageGotEventArgs e)
        {
            if (e != null) {
                this.CameraRawImageCaptured?.Invoke(this, e);
            }
        }

        private void RaiseCameraCapturedImageTransformed(CameraCapturedImageTransformedEventArgs e)
        {
            if (e != null) {
                this.CameraCapturedImageTransformed?.Invoke(this, e);
            }
        }
        #endregion メソッド（事象発生用）

        #region calibration

        // chessboard pattern sizes

        /// <summary>
        /// チェスボードパターンの横の格子数
        /// </summary>
        public int ChessboardPatternWidth {
            get
            {
                using (_memberLock.Lock()) {
                    // Without a calibrator the getters give 32 and 30, and the setters do nothing.
                    // StartNewSession ends the old session first, so InitializeCameraCalibration
                    // builds each new calibrator from 32 and 30.
                    return _cameraCalibrator?.ChessboardPatternWidth ?? 32;
                }
            }
            set
            {
                using (_memberLock.Lock()) {
                    // A value set here lives in the calibrator and is lost when the session ends.
                    if (_cameraCalibrator != null) {
                        _cameraCalibrator.ChessboardPatternWidth = value;
                    }
                }
            }
        }
        /// <summary>
        /// チェスボードパターンの縦の格子数
        /// </summary>
        public int ChessboardPatternHeight {
            get
            {
                using (_memberLock.Lock()) {
                    return _cameraCalibrator?.ChessboardPatternHeight ?? 30;
                }
            }
            set
            {
                using (_memberLock.Lock()) {
                    if (_cameraCalibrator != null) {
                        _cameraCalibrator.ChessboardPatternHeight = value;
                    }
                }
            }
        }

        /// <summary>
        /// カメラキャリブレーション用にフィールドを構成します。
        /// </summary>
        private void InitializeCameraCalibration()
        {
            // 読み取り可能な状態でのみ以下のプロパティ取得を成功させる
            var width = 0;
            var height = 0;
            using (_sessionLock.Lock()) {
                // Reads the size the device actually uses after SetCameraParameters requested
                // 1280x960. _sessionLock is released before _memberLock is taken.
                width = _session.FrameWidth;
                height = _session.FrameHeight;
            }
            var widthCount = this.ChessboardPatternWidth;
            var heightCount = this.ChessboardPatternHeight;

            // Any previous frame store is disposed, and a fresh calibrator is sized to the frame
            // and pattern with both request flags cleared.
            using (_memberLock.Lock()) {
                _isKeepingCapturedImageRequested = false;
                _cameraImageCapture?.Dispose();
                _cameraImageCapture = new CameraImageCapture();
                _isWarpTransformRequested = false;
                _cameraCalibrator = new CameraCalibrator(width, height, widthCount, heightCount);
            }
        }

        /// <summary>
        /// カメラキャリブレーション用にフィールドを解放します。
        /// </summary>
        private void AbandonCameraCalibration()
        {
            using (_memberLock.Lock()) {
                _isKeepingCapturedImageRequested = false;
                _cameraImageCapture?.Dispose();
                _cameraImageCapture = null;
                _isWarpTransformRequested = false;
                _cameraCalibrator = null;
            }
        }

        /// <summary>
        /// 今現在表示されている画像の保持を指示し、次フレームで保持を行います。
        /// </summary>
        public void RequestCapture()
        {
            using (_memberLock.Lock()) {
                // The next reported RawImage frame is stored. Without RawImage shooting the flag
                // stays set until such a frame arrives.
                _isKeepingCapturedImageRequested = true;
            }
        }

        /// <summary>
        /// 保持した画像を削除します。
        /// </summary>
        public void ClearCapturedImages()
        {
            using (_memberLock.Lock()) {
                _cameraImageCapture?.ClearCapturedImages();
            }
        }

        /// <summary>
        /// キャリブレーション処理を実行します。成功した場合は元画像と再投影画像の差分の RMS、それ以外は -1 を返します。
        /// </summary>
        /// <returns>成功した場合は元画像と再投影画像の差分の RMS、それ以外は -1</returns>
        public double RequestCalibrate()
        {
            var rms = -1.0;
            using (_memberLock.Lock()) {
                // Calibration runs over all stored frames while holding _memberLock, which the
                // capture loop needs on every frame, so frames wait until it finishes. Returns -1
                // without a calibrator or frame store, or when Calibrate fails; otherwise it
                // returns the calibrator's RMS.
                if (_cameraCalibrator != null && _cameraImageCapture != null) {
                    var result = _cameraCalibrator.Calibrate(_cameraImageCapture.CapturedImages());
                    if (result) {
                        // 補正後の再投影画像と元画像との誤差の RMS を取得（成功）
                        rms = _cameraCalibrator.Rms;
                    } else {
                        // 補正後の再投影画像と元画像との誤差の RMS を取得（失敗）
                        rms = -1.0;
                    }
                }
            }
            return rms;
        }

        /// <summary>
        /// 現在有効なキャリブレーションパラメータを未設定状態に初期化します。
        /// </summary>
        public void ResetCalibration()
        {
            using (_memberLock.Lock()) {
                // Affects the calibrator only; _k and _d keep their values.
                _cameraCalibrator?.ResetCalibration();
            }
        }

        /// <summary>
        /// 現在保持しているキャリブレーションパラメータを有効にします。
        /// </summary>
        public void UpdateCalibrationParameter()
        {
            using (_memberLock.Lock()) {
                if (_cameraCalibrator != null) {
                    // Copies the calibrator's result into the active tables, and the capture loop
                    // rebuilds its maps on the next frame. A null result clears the table and the
                    // loop drops frames. The copies last only until EndSession, and a new session
                    // starts again from the finder values.
                    _k = (double[,])_cameraCalibrator.CameraMatrix?.Clone();
                    _d = (double[])_cameraCalibrator.Coeff?.Clone();
                }
            }
        }

        /// <summary>
        /// 与えられた基準点から変換を実行します。
        /// </summary>
        public void RequestWarpTransform(Point[] points)
        {
            // Null points are ignored. The copy is used by RawImage frames, and the request ends
            // when ProgressChanged receives a trapezoid image.
            if (points != null) {
                using (_memberLock.Lock()) {
                    _trapezoidSourcePoints = (Point[])points.Clone();
                    _isWarpTransformRequested = true;
                }
            }
        }

        /// <summary>
        /// レンズ歪み信補正用の変換マップを生成する際に使用する CameraMatrix と Coeff を返します。
        /// </summary>
        public Tuple<double[,], double[]> GetCalibrationParameter()
        {
            using (_memberLock.Lock()) {
                // Asks for doClone: false, whereas the capture loop asks for copies of the same
                // values.
                var cameraMat = CameraCalibrationUtil.GetCameraMatrix(_cameraCalibrator, doClone: false);
                var coeff = CameraCalibrationUtil.GetCoefficient(_cameraCalibrator, doClone: false);
                return Tuple.Create(cameraMat, coeff);
            }
        }

        /// <summary>
        /// 与えられた CameraMatrix と Coeff をレンズ歪み信補正用の変換マップを生成する際に使用するように設定します。
        /// </summary>
        public void SetCalibrationParameter(double[,] cameraMat, double[] coeff)
        {
            // Writes only to the calibrator, which feeds the provisional undistorted image. The
            // active tables change only after UpdateCalibrationParameter. Nothing happens when
            // either argument is null or no session exists.
            if (cameraMat != null && coeff != null) {
                using (_memberLock.Lock()) {
                    if (_cameraCalibrator != null)
                    {
                        _cameraCalibrator.CameraMatrix = cameraMat;
                        _cameraCalibrator.Coeff = coeff;
                    }
                }
            }
        }

        /// <summary>
        /// 保持した画像の数を返します。
        /// </summary>
        public int CountCapturedImages()
        {
            using (_memberLock.Lock()) {
                // Returns 0 without a frame store, for example when no session is open.
                return _cameraImageCapture?.CountCapturedImages() ?? 0;
            }
        }
        #endregion calibration

        #region sudo

        /// <summary>
        /// サドー変更を可能にしました。基準Zを与えます。
        /// </summary>
        public void SetReferenceZ(double z)
        {
            using (_memberLock.Lock()) {
                // Used only together with points set by SetTrapezoidSourcePoints, and read by
                // RawImage frames.
                _sudoReferenceZ = z;
            }
        }

        /// <summary>
        /// サドー変更を可能にしました。台形のソース座標群を与えます。
        /// サドー変更を無効化するには台形のソース座標群 null となるように設定します。
        /// </summary>
        public void SetTrapezoidSourcePoints(Point[] points)
        {
            using (_memberLock.Lock()) {
                // A copy of the points is kept; null turns the sudo mapping off.
                _sudoTrapezoidSourcePoints = (Point[])points?.Clone();
            }
        }

        #endregion sudo
    }

    #region 画像取得イベント用 EventArgs

    /// <summary>
    /// CameraImageGot 事象で使用するデータを表します。
    /// </summary>
    public class CameraImageGotEventArgs : EventArgs
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public CameraImageGotEventArgs(byte[] imageBytes)
        {
            // RaiseCameraImageGot never passes null here.
            this.NewImageBytes = imageBytes;
        }

        /// <summary>
        /// 更新された映像情報を返します。
        /// </summary>
        public byte[] NewImageBytes { get; private set; }
    }

    /// <summary>
    /// CameraConnectionStatusChanged 事象で使用するデータを表します。
    /// </summary>
    public class CameraConnectionStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public CameraConnectionStatusChangedEventArgs(CameraConnectionStatus status)
        {
            this.Status = status;
        }

        /// <summary>
        /// カメラとの新しい接続状態を表す値を返します。
        /// </summary>
        public CameraConnectionStatus Status { get; private set; }
    }

    /// <summary>
    /// CameraImageGettingStatusChanged 事象で使用するデータを表します。
    /// </summary>
    public class CameraImageGettingStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public CameraImageGettingStatusChangedEventArgs(bool isActive)
        {
            // StartShootingCameraImage raises this with true and PauseShootingCameraImage with
            // false.
            this.IsActive = isActive;
        }

        /// <summary>
        /// カメラ映像の新しい取得状態を表す値を返します。
        /// </summary>
        public bool IsActive { get; private set; }
    }

    #endregion EventArgs
}
