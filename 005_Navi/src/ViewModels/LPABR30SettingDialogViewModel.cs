/*
 * Drives an LPABR30 reader from a settings dialog: after Initialize hands it an ICommunicator, it
 * wraps it in an LPABR30Control, confirms the device is in standby, subscribes to the control's
 * events, builds the tuning, read-test and transmission-setting state, and starts a 500 ms timer.
 * The timer copies the control's Status into CurrentStatus, whose setter derives every mode flag
 * and every button-enable flag, so all command availability follows from that one value. Most
 * commands toggle: from Standby they start a device operation, and while that operation runs the
 * same command cancels it. Control events report progress, images, decoded reads and connection
 * loss, and UI-facing updates are posted to the UI dispatcher. Closing the window closes the
 * communicator, after which the completion and connection-lost handlers return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Livet;
using Livet.Messaging;
using static LmCore.CommonFeatures;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using LmVect;
using LPABRControl;
using Navi.Messaging;
using Navi.Utilities;
using NaviResources = LmData.Properties.Resources;
using VerificationType = LPABRControl.VerificationType;

namespace Navi.ViewModels
{
    /// <summary>
    /// Acts as both the source of close requests (through WindowCloseRequest) and the handler asked
    /// whether the window may close (through CanCloseWindow).
    /// </summary>
    public class LPABR30SettingDialogViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosingHandler
    {
        #region フィールド

        //プログレスバーの最小値
        private static readonly int PROGRESS_MIN = 0;

        //プログレスバーの最大値
        private static readonly int PROGRESS_MAX = 100;

        //読みとりテスト回数の初期値
        private static readonly int TEST_COUNT_INIT = 10;

        //ボタンの制御に使用するフィールド
        private bool _isEnabledInIdle = true;
        /// <summary>
        /// All enable flags start true and only change inside the CurrentStatus setter. Initialize
        /// writes the first status straight into the field without running the setter, so they stay
        /// true until polling reports a status different from that first one.
        /// </summary>
        private bool _isEnabledInLive = true;
        private bool _isEnabledInFocusTuning = true;
        private bool _isEnabledInAutoTuning = true;
        private bool _isEnabledInReadTesting = true;
        private bool _isEnabledInContinuousRead = true;

        //コマンドフィールド
        private ICommand _closeCommand;
        /// <summary>
        /// Backing stores handed by ref to CreateRelayCommand in the matching command properties
        /// below.
        /// </summary>
        private ICommand _liveCommand;
        private ICommand _focusTuningCommand;
        private ICommand _readTestCommand;
        private ICommand _singleReadCommand;
        private ICommand _continuousReadCommand;
        private ICommand _AutoTuningCommand;
        private ICommand _deleteReadResultCommand;
        private ICommand _liveHelpCommand;
        private ICommand _focusHelpCommand;
        private ICommand _autoTurningHelpCommand;
        private ICommand _readTestHelpCommand;
        private ICommand _KeystoneCorrectionCommand;

        //プレビューチャット
        private bool _isLive;

        //読みとりテストチャット
        private bool _isReadTest;
        /// <summary>
        /// Mirrors CurrentStatus == ContinuousRead and is written only by the CurrentStatus setter.
        /// </summary>
        private bool _isContinuousRead;

        //自動調整チャット
        private bool _isFocusTuning;
        private bool _isAutoTuning;

        /// <summary>
        /// Percentages in the range PROGRESS_MIN to PROGRESS_MAX. They are computed as 100 *
        /// current / total in the progress handlers and forced to an end value by the completion
        /// handlers.
        /// </summary>
        private int _focusTuningProgressValue = PROGRESS_MIN;
        private int _readTestProgressValue = PROGRESS_MIN;
        private int _autoTuningProgressValue = PROGRESS_MIN;

        //LPABR30通信
        private ICommunicator _communicator;
        /// <summary>
        /// Turns the BmpData carried by image and read events into a WPF ImageSource in UpdateImage
        /// and OnReadingDone.
        /// </summary>
        private readonly ImageSourceConverter _imageSourceConverter = new ImageSourceConverter();
        /// <summary>
        /// Created in StartStatusWatching. Its tick calls CheckStatus, and that call is the only
        /// path by which device status reaches CurrentStatus.
        /// </summary>
        private DispatcherTimer _timer;

        //LPABR30制御
        private LPABR30Control _control;

        //状態表示チャット
        private Status _currentStatus;

        //プレビューチャット
        public const double DispLiveImageWidth = 306d;
        /// <summary>
        /// Display size of the live image. The raw image is 2448 x 2048, so both axes scale by
        /// exactly 8 (2448 / 306 and 2048 / 256), which the two region converters depend on.
        /// </summary>
        public const double DispLiveImageHeight = 256d;
        private const double RawLiveImageWidth = 2448d;
        /// <summary>
        /// Raw region sizes are clamped between RawLiveImageMinLength (75) and
        /// RawLiveImageMaxLength (640) raw pixels in ConvertFromBrightnessRegion and in
        /// InitializeBrightnessRegionRange.
        /// </summary>
        private const double RawLiveImageHeight = 2048d;
        //必要最低値設定用
        private const double RawLiveImageMinLength = 75d;
        //必要最高値設定用
        private const double RawLiveImageMaxLength = 640d;

        private ImageSource _imageSource;
        /// <summary>
        /// True only while CurrentStatus is Live, because the CurrentStatus setter sets it from the
        /// same comparison.
        /// </summary>
        private bool _isShowBrightnessRegion;
        /// <summary>
        /// Cached delegate, created on first read of BrightnessRegionChangedAction, so the view
        /// receives the same instance on every read.
        /// </summary>
        private Action<Rect> _brightnessRegionChangedAction;
        //読み取りパラメータ
        private LPABR30ReadParameter _tableNumberForRead;
        /// <summary>
        /// Holds only the first string of the decoded data list from the most recent read. A read
        /// that decodes nothing leaves the previous text in place.
        /// </summary>
        private string _decodeText = string.Empty;
        private LPABR30ReadInfo _readInfo;
        private LPABR30FocusTuningSetting _focusTuningSetting;
        private LPABR30AutoTuningSetting _autoTuningSetting;
        /// <summary>
        /// TestCount is set to TEST_COUNT_INIT (10) in Initialize and passed to StartReadTest.
        /// </summary>
        private LPABR30ReadTestSetting _readTestSetting;

        //読み取りパフォーマンスチェック
        private List<LPABR30ReadTestValue> _readTestValues;

        //伝送設定
        private ExternalDeviceSettingTreeNodeCollection _externalDeviceSettingNodes;
        /// <summary>
        /// Holds at most one node, because CanSelectNodes rejects any selection of more than one
        /// ExternalDeviceSettingTreeNode.
        /// </summary>
        private ExternalDeviceSettingTreeNodeCollection _selectedExternalDeviceSettingNodes;
        private Func<IEnumerable, bool> _canSelectNodesFunc;
        private Action _selectNodesChangedAction;
        /// <summary>
        /// Set to true only while the ExternalDeviceSettingNodes setter runs, so
        /// OnSelectNodesChanged ignores selection changes raised while the tree is being replaced.
        /// </summary>
        private bool _isNodesInitializeActive;

        //読み取り結果
        private DispatcherCollectionEx<LPABR30ReadResult> _readResultValues;

        //台形補正
        private bool _isEnableTrapezoidCorrection;

        #endregion
        #region ライブラリクラス
        /// <summary>
        /// Raised by Close with a CancelEventArgs whose Cancel is preset to true. What the
        /// subscriber does with that flag is up to the subscriber.
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;
        #endregion

        #region コマンド
        /// <summary>
        /// Closing is only offered in Standby, so the window cannot be closed from this command
        /// while a live view, tuning, test or read is running.
        /// </summary>
        public ICommand CloseCommand => CreateRelayCommand(ref this._closeCommand,
            p => this.Close(),
            p => this.CanClose());

        private bool CanClose()
        {
            return this.CurrentStatus == Status.Standby;
        }

        private void Close()
        {
            this.WindowCloseRequest?.Invoke(this, new CancelEventArgs(true));
        }

        /// <summary>
        /// Closes the communicator if it is still open and always returns true, so this handler
        /// never blocks closing. Once the port is closed, OnConnectionLost and every completion
        /// handler see IsOpen as false and do nothing.
        /// </summary>
        public bool CanCloseWindow()
        {
            if (this._communicator.IsOpen)
            {
                this._communicator.Close();
            }
            return true;
        }
        #endregion

        #region プロパティ
        //プレビュー操作
        public ICommand LiveCommand => CreateRelayCommand(ref this._liveCommand,
            p => this.Live(),
            p => this.IsEnabledInLive);

        //自動調整
        public ICommand FocusTuningCommand => CreateRelayCommand(ref this._focusTuningCommand,
            p => this.FocusTuning(),
            p => this.IsEnabledInFocusTuning);

        //読みとりテスト
        public ICommand ReadTestCommand => CreateRelayCommand(ref this._readTestCommand,
            p => this.ReadTest(),
            p => this.IsEnabledInReadTesting);
        //自動調整最適値調査
        public ICommand AutoTuningCommand => CreateRelayCommand(ref this._AutoTuningCommand,
            p => this.AutoTuning(),
            p => this.IsEnabledInAutoTuning);

        //読み取り操作
        public ICommand SingleReadCommand => CreateRelayCommand(ref this._singleReadCommand,
            p => this.SingleRead(),
            p => this.IsEnabledInIdle);
        public ICommand ContinuousReadCommand => CreateRelayCommand(ref this._continuousReadCommand,
            p => this.ContinuousRead(),
            p => this.IsEnabledInContinuousRead);
        public ICommand DeleteReadResultCommand => CreateRelayCommand(ref this._deleteReadResultCommand,
            p => this.DeleteReadResults());

        //操作説明リンク
        public ICommand LiveHelpCommand => CreateRelayCommand(ref this._liveHelpCommand, 
            p => this.ShowMessage(nameof(NaviResources.RES_LPABR30LiveHelp), NaviResources.RES_LPABR30Help),
            p => this.IsEnabledInIdle);
        public ICommand FocusHelpCommand => CreateRelayCommand(ref this._focusHelpCommand, 
            p => this.ShowMessage(nameof(NaviResources.RES_LPABR30FocusHelp), NaviResources.RES_LPABR30Help),
            p => this.IsEnabledInIdle);
        public ICommand AutoTurningHelpCommand => CreateRelayCommand(ref this._autoTurningHelpCommand, 
            p => ShowMessage(nameof(NaviResources.RES_LPABR30AutoTurningHelp), NaviResources.RES_LPABR30Help),
            p => this.IsEnabledInIdle);
        public ICommand ReadTestHelpCommand => CreateRelayCommand(ref this._readTestHelpCommand, 
            p => this.ShowMessage(nameof(NaviResources.RES_LPABR30ReadTestHelp), NaviResources.RES_LPABR30Help),
            p => this.IsEnabledInIdle);

        public ICommand TrapezoidCorrectionCommand => CreateRelayCommand(ref this._KeystoneCorrectionCommand, 
            p => this.KeystoneCorrection(),
            p => this.IsEnabledInIdle);

        /// <summary>
        /// 輝度調整領域チャットの表示状態に変化がないときでも、画面間移動時に必ず輝度調整領域チャットを閉じる
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>
        /// 輝度調整領域チャットを表示し、指定した値のみ調整可能にする
        /// </summary>
        public bool IsShowBrightnessRegion
        {
            get => this._isShowBrightnessRegion;
            set => this.SetPropertyValue(value, ref this._isShowBrightnessRegion);
        }

        /// <summary>
        /// 輝度調整領域
        /// </summary>
        public ObservableRect BrightnessRegion
        {
            // Created lazily the first time Live starts. Replacing it does not dispose the
            // previous instance (disposePrevious is false).
            get => this.GetChildren<ObservableRect>();
            private set => this.SetChildren(value, disposePrevious: false);
        }

        /// <summary>
        /// 輝度調整領域が変化した場合の処理
        /// </summary>
        public Action<Rect> BrightnessRegionChangedAction =>
            this._brightnessRegionChangedAction ??
            (this._brightnessRegionChangedAction = this.OnBrightnessRegionChanged);

        /// <summary>
        /// ライブモードの輝度調整領域の最小の幅
        /// </summary>
        public double BrightnessRegionMinWidth
        {
            get => this._brightnessRegionMinWidth;
            private set => SetPropertyValue(value, ref _brightnessRegionMinWidth);
        }
        /// <summary>
        /// Defaults of 1 and the full display size (306 x 256) apply until Live calls
        /// InitializeBrightnessRegionRange. That call narrows them to 9 and 80 on both axes,
        /// because 75 / 8 = 9.375 rounds to 9 and 640 / 8 = 80.
        /// </summary>
        private double _brightnessRegionMinWidth = 1d;

        /// <summary>
        /// ライブモードの輝度調整領域の最大の幅
        /// </summary>
        public double BrightnessRegionMaxWidth
        {
            get => this._brightnessRegionMaxWidth;
            private set => SetPropertyValue(value, ref _brightnessRegionMaxWidth);
        }
        private double _brightnessRegionMaxWidth = DispLiveImageWidth;

        /// <summary>
        /// ライブモードの輝度調整領域の最小の高さ
        /// </summary>
        public double BrightnessRegionMinHeight
        {
            get => this._brightnessRegionMinHeight;
            private set => SetPropertyValue(value, ref _brightnessRegionMinHeight);
        }
        private double _brightnessRegionMinHeight = 1d;

        /// <summary>
        /// ライブモードの輝度調整領域の最大の高さ
        /// </summary>
        public double BrightnessRegionMaxHeight
        {
            get => this._brightnessRegionMaxHeight;
            private set => SetPropertyValue(value, ref _brightnessRegionMaxHeight);
        }
        private double _brightnessRegionMaxHeight = DispLiveImageHeight;

        /// <summary>
        /// LPABR30の状況
        /// </summary>
        public Status CurrentStatus
        {
            // Polling writes the same status every 500 ms. Because the whole body is guarded by an
            // inequality check, notifications and the derived flag updates only happen on a real
            // transition.
            get => this._currentStatus;
            set
            {
                // NOTE: ポーリングしていると同じ状態が繰り返し設定されるため、currentStatusの変化があるときのみ必要な処理を行うように改造。
                if (value != this._currentStatus)
                {
                    // NOTE: プロパティ変化時以外で更新通知
                    this.SetPropertyValue(value, ref this._currentStatus);

                    //LPABR30の状態をチェック
                    IsShowBrightnessRegion = value == Status.Live;
                    // Exactly one mode flag is true for a given status. Any other status, for
                    // example Standby or SingleRead, clears all of them.
                    IsLive = value == Status.Live;
                    IsReadTest = value == Status.ReadTest;
                    IsContinuousRead =  value == Status.ContinuousRead;
                    IsFocusTuning = value == Status.FocusTuning;
                    IsAutoTuning = value == Status.AutoTuning;

                    //ボタンの制御
                    IsEnabledInIdle = value == Status.Standby;
                    // Standby enables every command. In an active mode only that mode's own toggle
                    // stays enabled, so the user can stop the mode but cannot start another one,
                    // and SingleRead enables none of them.
                    IsEnabledInLive = value == Status.Standby || value == Status.Live;
                    IsEnabledInFocusTuning = value == Status.Standby || value == Status.FocusTuning;
                    IsEnabledInAutoTuning = value == Status.Standby || value == Status.AutoTuning;
                    IsEnabledInReadTesting = value == Status.Standby || value == Status.ReadTest;
                    IsEnabledInContinuousRead = value == Status.Standby || value == Status.ContinuousRead;
                }
            }
        }

        /// <summary>
        /// Gates SingleRead, the help links and keystone correction, and also selects the start
        /// branch inside the toggle methods (Live, FocusTuning, AutoTuning, ReadTest,
        /// ContinuousRead).
        /// </summary>
        public bool IsEnabledInIdle
        {
            get => this._isEnabledInIdle;
            private set => this.SetPropertyValue(value, ref this._isEnabledInIdle);
        }

        public bool IsEnabledInLive
        {
            get => this._isEnabledInLive;
            private set => this.SetPropertyValue(value, ref this._isEnabledInLive);
        }

        public bool IsEnabledInFocusTuning
        {
            get => this._isEnabledInFocusTuning;
            private set => this.SetPropertyValue(value, ref this._isEnabledInFocusTuning);
        }

        public bool IsEnabledInAutoTuning
        {
            get => this._isEnabledInAutoTuning;
            private set => this.SetPropertyValue(value, ref this._isEnabledInAutoTuning);
        }

        public bool IsEnabledInReadTesting
        {
            get => this._isEnabledInReadTesting;
            private set => this.SetPropertyValue(value, ref this._isEnabledInReadTesting);
        }

        public bool IsEnabledInContinuousRead
        {
            get => this._isEnabledInContinuousRead;
            private set => this.SetPropertyValue(value, ref this._isEnabledInContinuousRead);
        }

        public bool IsLive
        {
            get => this._isLive;
            private set => this.SetPropertyValue(value, ref this._isLive);
        }

        public bool IsReadTest
        {
            get => this._isReadTest;
            private set => this.SetPropertyValue(value, ref this._isReadTest);
        }

        public bool IsFocusTuning
        {
            get => this._isFocusTuning;
            private set => this.SetPropertyValue(value, ref this._isFocusTuning);
        }

        public bool IsAutoTuning
        {
            get => this._isAutoTuning;
            private set => this.SetPropertyValue(value, ref this._isAutoTuning);
        }

        public bool IsContinuousRead
        {
            get => this._isContinuousRead;
            private set => this.SetPropertyValue(value, ref this._isContinuousRead);
        }

        /// <summary>
        /// Public setters, but in this class they are written only by the tuning and read-test
        /// methods and handlers.
        /// </summary>
        public int ReadTestProgressValue
        {
            get => this._readTestProgressValue;
            set => this.SetPropertyValue(value, ref this._readTestProgressValue);
        }

        public int FocusTuningProgressValue
        {
            get => this._focusTuningProgressValue;
            set => this.SetPropertyValue(value, ref this._focusTuningProgressValue);
        }

        public int AutoTuningProgressValue
        {
            get => this._autoTuningProgressValue;
            set => this.SetPropertyValue(value, ref this._autoTuningProgressValue);
        }

        /// <summary>
        /// 読みとり画像から生成したBmpDataをここで画面に表示
        /// </summary>
        public ImageSource ImageSource
        {
            get => this._imageSource;
            // The callback takes the image currently held in the field, nulls the field, and only
            // then calls Cleanup on that image, so the field never refers to an image that has
            // already been cleaned up.
            private set => SetPropertyValue(value, ref _imageSource, () =>
                {
                    var backup = this._imageSource;
                    this._imageSource = null;
                    backup.Cleanup();
                });
        }

        /// <summary>
        /// 読みとり画像を表示
        /// </summary>
        public bool ShowCaptureImage
        {
            // Forwards straight to the control and raises no property-changed notification of its
            // own.
            get => this._control.ShowImage;
            set => this._control.ShowImage = value;
        }

        //読み取り操作
        public LPABR30ReadParameter ReadParameter
        {
            // Its Number is the table number passed to both SingleRead and StartContinuousRead.
            get => this._tableNumberForRead;
            set => this.SetPropertyValue(value, ref this._tableNumberForRead);
        }

        public string DecodeText
        {
            get => this._decodeText;
            set => this.SetPropertyValue(value, ref this._decodeText);
        }

        public LPABR30ReadInfo ReadInfo
        {
            get => this._readInfo;
            set => this.SetPropertyValue(value, ref this._readInfo);
        }

        // 読み取り結果
        public DispatcherCollectionEx<LPABR30ReadResult> ReadResultValues
        {
            get => this._readResultValues;
            // The callback abandons the collection it currently holds and nulls the field from
            // inside the abandon callback.
            private set => this.SetPropertyValue(value, ref this._readResultValues, () =>
            {
                this._readResultValues.Abandon(() => this._readResultValues = null);
            });
        }

        public LPABR30FocusTuningSetting FocusTuningSetting
        {
            get => this._focusTuningSetting;
            set => this.SetPropertyValue(value, ref this._focusTuningSetting);
        }

        public LPABR30AutoTuningSetting AutoTuningSetting
        {
            get => this._autoTuningSetting;
            set => this.SetPropertyValue(value, ref this._autoTuningSetting);
        }

        public LPABR30ReadTestSetting ReadTestParams
        {
            get => this._readTestSetting;
            set => this.SetPropertyValue(value, ref this._readTestSetting);
        }

        #region 台形補正
        /// <summary>
        /// Set once in Initialize from the function-limit check. Nothing else in this class changes
        /// it.
        /// </summary>
        public bool IsEnableTrapezoidCorrection
        {
            get => this._isEnableTrapezoidCorrection;
            set => this.SetPropertyValue(value, ref this._isEnableTrapezoidCorrection);
        }
        #endregion 台形補正

        #endregion
        #region メソッド
        /// <summary>
        /// The order matters. The control and the status field are set first, then the standby
        /// check runs, and a failed check returns before any event subscription, setting, node tree
        /// or timer exists. The timer starts last, so polling never sees half-built state. On a
        /// failed check the error message and close have already been queued by OnConnectionLost.
        /// </summary>
        public void Initialize(ICommunicator communicator)
        {
            this._communicator = communicator;
            this._control = new LPABR30Control(communicator);
            // Writing the field directly bypasses the CurrentStatus setter, so the mode and enable
            // flags keep their initial values at this point.
            this._currentStatus = this._control.Status;

            // NOTE: 通信が正常に行えない場合は画面を表示しない
            if (!this.IsLPABR30Standby())
            {
                return;
            }

            this.SubscribeEvents();

            //読み取り結果を読み取る番号をAのみにする。
            this.ReadParameter = new LPABR30ReadParameter();
            this.DecodeText = string.Empty;
            this.ReadInfo = new LPABR30ReadInfo();  // 初期値のDDはデコードしない

            // The focus setting starts from the target barcode's cell size, the configured initial
            // image pixels, and the current machine's initial read distance.
            var targetCellSize = this.TargetBarcodeCellSize();
            var imagePixelsInitial = Constants.Default.LPABR30ImagePixelsInitial;
            var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var readDistanceInitial = machineParameters.LPABR30ReadDistanceInitial;
            this.FocusTuningSetting = new LPABR30FocusTuningSetting(this._control, targetCellSize, imagePixelsInitial, readDistanceInitial);
            this.AutoTuningSetting = new LPABR30AutoTuningSetting();
            this.ReadTestParams = new LPABR30ReadTestSetting { TestCount = TEST_COUNT_INIT };

            this._control.ImageSize = ImageSizeType.CAPTURE_IMAGE_SIZE_M;          //ライブ画像のサイズを400x320にを固定する。
            this.ShowCaptureImage = this._control.ShowImage;

            // The tree is built from the control's current settings. OnAutoTuningCompleted
            // rebuilds it the same way after the auto-tuning result dialog saves.
            this.ExternalDeviceSettingNodes = ExternalDeviceSettingTreeNodeBuilder.GetInstance().BuildNodes(this._control.GetCurrentSetting());
            this.SelectedExternalDeviceSettingNodes = new ExternalDeviceSettingTreeNodeCollection();
            this.ReadResultValues = new DispatcherCollectionEx<LPABR30ReadResult>();

            #region 台形補正
            // トレーサビリティサーバーへの接続可能が許可されているかチェック
            IsEnableTrapezoidCorrection = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.ConnectToTraceabilityServer);
            #endregion 台形補正

            this.StartStatusWatching();
        }

        #region 通信・接続
        /// <summary>
        /// LPABR30の状態を取得し、STANDBYでない場合はキャンセル
        /// </summary>
        private bool IsLPABR30Standby()
        {
            // In two phases. First a dummy command is sent and replies are read and discarded
            // until one starts with "NAK". That loop has no attempt limit: it ends on such a reply
            // or when Read throws. Then the state is queried, and while the reply is neither
            // "STANDBY\r" nor "CANCELED\r" a cancel is sent and the state is queried again. A
            // cancel reply starting with neither ACK nor NAK counts as a lost connection.
            try
            {
                // 伝送設定で送信に失敗しているメッセージがあるため、受信完了まで読み捨てる
                var ret = LPABR30CommandControl.SendCommand(_communicator, LPABR30CommandControl.COMMAND_DUMMY);
                while (!ret.StartsWith("NAK"))
                {
                    // Each pass reads into a fresh 1280-byte buffer and decodes only the readSize
                    // bytes actually received as ASCII.
                    var readData = new byte[1280];
                    var readSize = _communicator.Read(readData, 0, readData.Length);
                    ret = EncodingBox.ASCII.GetString(readData, 0, readSize);
                }

                // LPABR30の状態を問い合わせる
                ret = LPABR30CommandControl.SendCommand(_communicator, LPABR30CommandControl.COMMAND_AUTO_TUNING_STATE);
                // The comparison is exact and includes the trailing carriage return, so a reply
                // without "\r" counts as neither state and triggers another cancel.
                while (ret.Equals("STANDBY\r") == false  && ret.Equals("CANCELED\r") == false)
                {
                    ret = LPABR30CommandControl.SendCommand(_communicator, LPABR30CommandControl.COMMAND_AUTO_TUNING_CANCEL);
                    if (!(ret.StartsWith("ACK") || ret.StartsWith("NAK")))
                    {
                        // OnConnectionLost closes the port and queues the error message and Close.
                        // Returning false here makes Initialize stop before subscribing to any
                        // events.
                        this.OnConnectionLost(this, null);
                        return false;
                    }
                    ret = LPABR30CommandControl.SendCommand(_communicator, LPABR30CommandControl.COMMAND_AUTO_TUNING_STATE);
                }
            }
            // 存在しないポートにアクセスした場合はIOExceptionがスローされる
            catch (IOException)
            {
                this.OnConnectionLost(this, null);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 状態監視用のタイマーを開始
        /// </summary>
        private void StartStatusWatching()
        {
            // Removing the tag before adding the new subscription means a second call replaces the
            // earlier timer listener instead of adding a second one.
            _timer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, 500) };
            const string tag = "LPABR30_WatchConnection";
            this.RemoveTaggedDisposable(tag);
            var subscription = EventListenerFactory.CreateLPABR30TimerTickEventListener(this._timer, this.CheckStatus);
            this.AddTaggedDisposable(tag, subscription);

            _timer.Start();
        }

        /// <summary>
        /// The null check covers ticks that could arrive before _control is assigned. Otherwise
        /// each tick pushes the device status into CurrentStatus, whose setter filters out repeats.
        /// </summary>
        private void CheckStatus(object sender, EventArgs e)
        {
            if (this._control != null)
            {
                this.CurrentStatus = this._control.Status;
            }
        }

        /// <summary>
        /// イベントに登録する(通信)
        /// </summary>
        private void SubscribeEvents()
        {
            // Every subscription is registered under its own tag, and any earlier entry with that
            // tag is removed first, so calling this again leaves exactly one listener per event.
            // Handlers that touch bound properties or collections post that work to the UI
            // dispatcher.
            const string tagImageDataGot = "LPABR30_ImageDataGot";
            this.RemoveTaggedDisposable(tagImageDataGot);
            var subscriptionImageDataGot = EventListenerFactory.CreateLpabr30ImageDataGotEventLisener(this._control, this.UpdateImage);
            this.AddTaggedDisposable(tagImageDataGot, subscriptionImageDataGot);

            const string tagFocusTuningProgressChanged = "LPABR30_FocusTuningProgressChanged";
            this.RemoveTaggedDisposable(tagFocusTuningProgressChanged);
            var subscriptionFocusTuningProgressChanged = EventListenerFactory.CreateLpabr30FocusTuningProgressChangedEventListener(this._control, this.OnFocusTuningProgressChanged);
            this.AddTaggedDisposable(tagFocusTuningProgressChanged, subscriptionFocusTuningProgressChanged);

            const string tagFocusTuningCompleted = "LPABR30_FocusTuningCompleted";
            this.RemoveTaggedDisposable(tagFocusTuningCompleted);
            var subscriptionFocusTuningCompleted = EventListenerFactory.CreateLpabr30FocusTuningCompletedEventListener(this._control, this.OnFocusTuningCompleted);
            this.AddTaggedDisposable(tagFocusTuningCompleted, subscriptionFocusTuningCompleted);

            const string tagAutoTuningProgressChanged = "LPABR30_AutoTuningProgressChanged";
            this.RemoveTaggedDisposable(tagAutoTuningProgressChanged);
            var subscriptionAutoTuningProgressChanged = EventListenerFactory.CreateLpabr30AutoTuningProgressChangedEventListener(this._control, this.OnAutoTuningProgressChanged);
            this.AddTaggedDisposable(tagAutoTuningProgressChanged, subscriptionAutoTuningProgressChanged);

            const string tagAutoTuningCompleted = "LPABR30_AutoTuningCompleted";
            this.RemoveTaggedDisposable(tagAutoTuningCompleted);
            var subscriptionAutoTuningCompleted = EventListenerFactory.CreateLpabr30AutoTuningCompletedEventListener(this._control, this.OnAutoTuningCompleted);
            this.AddTaggedDisposable(tagAutoTuningCompleted, subscriptionAutoTuningCompleted);

            const string tagReadTestProgressChanged = "LPABR30_ReadTestProgressChanged";
            this.RemoveTaggedDisposable(tagReadTestProgressChanged);
            var subscriptionReadTestProgressChanged = EventListenerFactory.CreateLpabr30ReadTestProgressChangedEventListener(this._control, this.OnReadTestProgressChanged);
            this.AddTaggedDisposable(tagReadTestProgressChanged, subscriptionReadTestProgressChanged);

            const string tagReadTestCompleted = "LPABR30_ReadTestCompleted";
            this.RemoveTaggedDisposable(tagReadTestCompleted);
            var subscriptionReadTestCompleted = EventListenerFactory.CreateLpabr30ReadTestCompletedEventListener(this._control, this.OnReadTestCompleted);
            this.AddTaggedDisposable(tagReadTestCompleted, subscriptionReadTestCompleted);

            const string tagReadingDone = "LPABR30_ReadingDone";
            this.RemoveTaggedDisposable(tagReadingDone);
            var subscriptionReadingDone = EventListenerFactory.CreateLpabr30ReadingDoneEventListener(this._control, this.OnReadingDone);
            this.AddTaggedDisposable(tagReadingDone, subscriptionReadingDone);

            const string tagConnectionLost = "LPABR30_ConnectionLost";
            this.RemoveTaggedDisposable(tagConnectionLost);
            var subscriptionConnectionLost = EventListenerFactory.CreateLPABR30ConnectionLostEventListener(this._control, this.OnConnectionLost);
            this.AddTaggedDisposable(tagConnectionLost, subscriptionConnectionLost);
        }
        /// <summary>
        /// 読みとり画像から生成したBmpDataを画面に表示
        /// </summary>
        private void UpdateImage(object sender, ImageDataGotEventArgs e)
        {
            // Conversion and assignment are posted to the UI thread. A conversion that does not
            // yield an ImageSource assigns null because of the "as" cast.
            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                ImageSource = this._imageSourceConverter.ConvertFrom(e.BmpData) as ImageSource;
            }));
        }
        #endregion

        #region プレビュー操作
        /// <summary>
        /// Toggles the live view. Start sets CurrentStatus to Live first, so the buttons switch at
        /// once, then sets the region limits, then the initial region, then starts image streaming.
        /// The stop branch only stops streaming, and CurrentStatus returns to the device's state on
        /// a later poll. In any status other than Standby or Live the method does nothing.
        /// </summary>
        private void Live()
        {
            if (this.IsEnabledInIdle)
            {
                // ライブモード開始
                this.CurrentStatus = Status.Live;

                this.InitializeBrightnessRegionRange();

                var region = this.InitialAdjustBrightness();
                (this.BrightnessRegion ?? (this.BrightnessRegion = new ObservableRect())).SetFrom(region);
                this._control.StartContinuousImageGet();
            }
            else if (this.CurrentStatus == Status.Live)
            {
                // ライブモード終了
                this._control.StopContinuousImageGet();
            }
        }
        /// <summary>
        /// Converts the edited display rectangle to raw pixels, sends it to the control, reads the
        /// control's value back and shows that value. For example, a display width of 5 becomes 40
        /// raw, is clamped to 75, and converts back to 9.375 rounded to 9, so the view snaps to 9.
        /// </summary>
        private void OnBrightnessRegionChanged(Rect rect)
        {
            if (this._control != null)
            {
                var rawRegion = this.ConvertFromBrightnessRegion(rect);
                this._control.BrightnessRegion = rawRegion;

                // LPABR30から交換された値が入力値と異なっていた場合は、交換された値を表示
                var observableRect = this.BrightnessRegion;
                if (observableRect != null)
                {
                    var newRect = this.ConvertToBrightnessRegion(this._control.BrightnessRegion);
                    var oldRect = this.BrightnessRegion.ToRect();
                    // An empty current rectangle is always overwritten, even when the converted
                    // value would otherwise compare equal.
                    if (oldRect.IsEmpty || oldRect != newRect)
                    {
                        observableRect.SetFrom(newRect);
                    }
                }
            }
        }
        /// <summary>
        /// Derives the display-space size limits from the raw limits: 75 raw becomes 9 and 640 raw
        /// becomes 80 on both axes.
        /// </summary>
        private void InitializeBrightnessRegionRange()
        {
            var minRect = this.ConvertToBrightnessRegion(RectHelper.Create(0d, 0d, RawLiveImageMinLength, RawLiveImageMinLength));
            var maxRect = this.ConvertToBrightnessRegion(RectHelper.Create(0d, 0d, RawLiveImageMaxLength, RawLiveImageMaxLength));
            this.BrightnessRegionMinWidth = minRect.Width;
            this.BrightnessRegionMaxWidth = maxRect.Width;
            this.BrightnessRegionMinHeight = minRect.Height;
            this.BrightnessRegionMaxHeight = maxRect.Height;
        }
        /// <summary>
        /// Falls back to the raw rectangle (1038, 898, 320, 320) when the control's region is
        /// empty, invalid or collapsed, and writes the chosen region back to the control in both
        /// branches. The fallback converts to display (130, 112, 40, 40): 1038 / 8 = 129.75 rounds
        /// to 130 and 898 / 8 = 112.25 rounds to 112. Without a control it returns Rect.Empty.
        /// </summary>
        private Rect InitialAdjustBrightness()
        {
            var rawRegion = Rect.Empty;
            if (this._control != null)
            {
                rawRegion = this._control.BrightnessRegion;
                // LPABR30で有効な値が設定されていなかった場合は、自動でモジュールの中央付近に320*320の範囲を輝度調整範囲に設定
                if (rawRegion.IsEmpty || !RectHelper.IsValid(rawRegion) || RectHelper.IsCollapsed(rawRegion))
                {
                    // ライブモードの輝度調整領域初期値(X=1038,Y=898,Width=320,Height=320)を設定
                    rawRegion = RectHelper.Create(1038, 898, 320, 320);
                    this._control.BrightnessRegion = rawRegion;
                }
                else
                {
                    this._control.BrightnessRegion = rawRegion;
                }
            }
            return this.ConvertToBrightnessRegion(rawRegion);
        }
        /// <summary>
        ///  画像上の座標を表示・操作上の座標に変換する
        /// </summary>
        private Rect ConvertToBrightnessRegion(Rect rawRegion)
        {
            // Empty or invalid input returns Rect.Empty. Otherwise every coordinate is divided by
            // 8 and rounded half away from zero, without clamping, so 1038 becomes 130 and 20
            // (2.5) becomes 3.
            if (rawRegion.IsEmpty || !RectHelper.IsValid(rawRegion))
            {
                return Rect.Empty;
            }

            var dispGridW = RawLiveImageWidth / DispLiveImageWidth;   //8
            var dispGridH = RawLiveImageHeight / DispLiveImageHeight; //8

            var convertedPosX = (int)Math.Round(rawRegion.X / dispGridW, MidpointRounding.AwayFromZero);
            var convertedPosY = (int)Math.Round(rawRegion.Y / dispGridH, MidpointRounding.AwayFromZero);
            var convertedSizeW = (int)Math.Round(rawRegion.Width / dispGridW, MidpointRounding.AwayFromZero);
            var convertedSizeH = (int)Math.Round(rawRegion.Height / dispGridH, MidpointRounding.AwayFromZero);

            return RectHelper.Create(convertedPosX, convertedPosY, convertedSizeW, convertedSizeH);
        }
        /// <summary>
        ///  表示・操作上の座標を画像上の座標に変換する
        /// </summary>
        private Rect ConvertFromBrightnessRegion(Rect dispRegion)
        {
            if (dispRegion.IsEmpty || !RectHelper.IsValid(dispRegion))
            {
                return Rect.Empty;
            }

            var dispGridW = RawLiveImageWidth / DispLiveImageWidth;   //8
            var dispGridH = RawLiveImageHeight / DispLiveImageHeight; //8

            // Multiplies by 8 and rounds half away from zero. Only the width and height are
            // clamped to 75..640, while the position is not. For example, display (10, 10, 100,
            // 100) becomes (80, 80, 800, 800), and the size is then clamped to 640.
            var convertedPosX = (int)Math.Round(dispRegion.X * dispGridW, MidpointRounding.AwayFromZero);
            var convertedPosY = (int)Math.Round(dispRegion.Y * dispGridH, MidpointRounding.AwayFromZero);
            var convertedSizeW = (int)Math.Round(dispRegion.Width * dispGridW, MidpointRounding.AwayFromZero);
            var convertedSizeH = (int)Math.Round(dispRegion.Height * dispGridH, MidpointRounding.AwayFromZero);

            //必要最低値、必要最高値以下になるように設定
            convertedSizeW = (int)Math.Min(Math.Max((double)convertedSizeW, RawLiveImageMinLength), RawLiveImageMaxLength);
            convertedSizeH = (int)Math.Min(Math.Max((double)convertedSizeH, RawLiveImageMinLength), RawLiveImageMaxLength);

            return RectHelper.Create(convertedPosX, convertedPosY, convertedSizeW, convertedSizeH);
        }
        #endregion

        #region 自動調整
        /// <summary>
        /// The progress bar is reset before the branch, so it also drops to 0 when the call cancels
        /// a running tuning. Start converts the setting units before sending: a CellSize of 250
        /// becomes 0.25 and an ImagePixels of 300 becomes 30.
        /// </summary>
        private void FocusTuning()
        {
            this.FocusTuningProgressValue = PROGRESS_MIN;
            if (this.IsEnabledInIdle)
            {
                //自動調整開始
                this.CurrentStatus = Status.FocusTuning;

                //センサ調整の初期化
                var cellSize = this.FocusTuningSetting.CellSize * 0.001;   //送信単位はμmなので、mmに変換
                var imagePixels = this.FocusTuningSetting.ImagePixels * 0.1;    //送信単位は0.1mmなので、mmに変換
                var readDistance = this.FocusTuningSetting.ReadDistance;
                this._control.StartFocusTuning(cellSize, imagePixels, readDistance, true);
            }
            else if (this.CurrentStatus == Status.FocusTuning)
            {
                //自動調整停止
                this._control.CancelFocusTuning();
            }
        }

        /// <summary>
        /// 自動調整進行状況プログレスパー
        /// </summary>
        private void OnFocusTuningProgressChanged(object sender, FocusTuningChangedEventArgs e)
        {
            // Events that arrive while the control is not in FocusTuning are ignored. Integer
            // arithmetic truncates, so step 3 of 8 gives 37, and TotalSteps must be nonzero.
            if (this._control.Status != Status.FocusTuning)
            {
                return;
            }
            var total = e.TotalSteps;
            var current = e.CurrentStep;
            this.FocusTuningProgressValue = PROGRESS_MAX * current / total;
        }

        /// <summary>
        /// Returns when the port is already closed, which is the case after close or after a lost
        /// connection. Success forces the bar to 100 and copies the measured read distance into
        /// FocusTuningSetting. Failure resets the bar to 0 and queues the error message on the UI
        /// thread.
        /// </summary>
        public void OnFocusTuningCompleted(object sender, FocusTuningCompletedEventArgs e)
        {
            // 通信が突然切断された場合は何もしない
            if (!this._communicator.IsOpen)
            {
                return;
            }

            if (e.TuningResult)
            {
                //結果がOK
                //OK判定 プログレスバーを「完了」
                if (this.FocusTuningProgressValue < PROGRESS_MAX)
                {
                    this.FocusTuningProgressValue = PROGRESS_MAX;
                }

                //読み取り距離の値をオブジェクトに直接設定したのでは、上手く表示を更新できなかったので一端変数readDistanceに格納して、オブジェクトに格納しました。
                var readDistance = e.ReadDistance;

                this.FocusTuningSetting.ReadDistance = readDistance;
            }
            else
            {
                //NG判定 プログレスバーを「未実行」に戻す
                if (this.FocusTuningProgressValue > PROGRESS_MIN)
                {
                    this.FocusTuningProgressValue = PROGRESS_MIN;
                }

                DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    //NGメッセージ
                    this.ShowMessage(nameof(NaviResources.RES_LPABR30FocusTuningFaildMessage), NaviResources.RES_Error);
                }));
            }
        }
        #endregion

        #region 自動調整最適値調査
        /// <summary>
        /// Same toggle shape as FocusTuning. MinShutterSpeed is cast to int, which drops any
        /// fractional part before it is sent.
        /// </summary>
        private void AutoTuning()
        {
            this.AutoTuningProgressValue = PROGRESS_MIN;
            if (this.IsEnabledInIdle)
            {
                //自動調整開始
                this.CurrentStatus = Status.AutoTuning;

                //センサ調整の初期化
                var verification = this.AutoTuningSetting.Verification;
                var decodeTimeOut = this.AutoTuningSetting.DecodeTimeOut;

                //最小シャッターをマイクロ秒に変換して送付。
                var minShutterSpeed = (int)this.AutoTuningSetting.MinShutterSpeed;

                this._control.StartAutoTuning(verification, decodeTimeOut, minShutterSpeed);
            }
            else if (this.CurrentStatus == Status.AutoTuning)
            {
                //自動調整停止
                this._control.CancelAutoTuning();
            }
        }

        /// <summary>
        /// 自動調整進行状況プログレスパー
        /// </summary>
        private void OnAutoTuningProgressChanged(object sender, AutoTuningChangedEventArgs e)
        {
            // Ignores events outside AutoTuning. The percentage is computed with integer division,
            // as in the focus tuning handler.
            if (this._control.Status != Status.AutoTuning)
            {
                return;
            }
            var total = e.TotalSteps;
            var current = e.CurrentStep;
            this.AutoTuningProgressValue = PROGRESS_MAX * current / total;
        }

        /// <summary>
        /// On success it forces the bar to 100 and, on the UI thread, shows the result dialog with
        /// the tuning values. The dialog's SaveCompleted callback rebuilds the transmission-setting
        /// tree from the control's current settings so the tree matches what was saved. The dialog
        /// view model is disposed when RaiseMessage returns.
        /// </summary>
        private void OnAutoTuningCompleted(object sender, AutoTuningCompletedEventArgs e)
        {
            // 通信が突然切断された場合は何もしない
            if (!this._communicator.IsOpen)
            {
                return;
            }

            if (e.TuningResult)
            {
                //結果がOK
                //OK判定 プログレスバーを「完了」
                if (this.AutoTuningProgressValue < PROGRESS_MAX)
                {
                    this.AutoTuningProgressValue = PROGRESS_MAX;
                }

                DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    var tuningResultValues = e.TuningResultValues;
                    using (var dialog = new LPABR30AutoTuningResultDialogViewModel(this._control, tuningResultValues))
                    {
                        dialog.SaveCompleted = () =>
                        {
                            var externalPackage = this._control.GetCurrentSetting();
                            this.ExternalDeviceSettingNodes = ExternalDeviceSettingTreeNodeBuilder.GetInstance().BuildNodes(externalPackage);
                        };
                        var message = new GenericInteractionMessage<object>(dialog);
                        this.RaiseMessage("MK_ShowLPABR30AutoTuningResultDialog", message);
                    }
                }));
            }
            else
            {
                //NG判定 プログレスバーを「未実行」に戻す
                if (this.AutoTuningProgressValue > PROGRESS_MIN)
                {
                    this.AutoTuningProgressValue = PROGRESS_MIN;
                }

                DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    //NGメッセージ
                    this.ShowMessage(nameof(NaviResources.RES_LPABR30AutoTuningFaildMessage), NaviResources.RES_Error);
                }));
            }
        }
        #endregion

        #region 読みとりテスト
        /// <summary>
        /// A fresh list at each start means the statistics cover only this run. The cancel branch
        /// keeps the list and only asks the control to cancel.
        /// </summary>
        private void ReadTest()
        {
            this.ReadTestProgressValue = PROGRESS_MIN;
            if (this.IsEnabledInIdle)
            {
                this.CurrentStatus = Status.ReadTest;
                this._readTestValues = new List<LPABR30ReadTestValue>();
                // 読みとりテスト開始
                this._control.StartReadTest(this.ReadTestParams.TestCount);
            }
            else if (this.CurrentStatus == Status.ReadTest)
            {
                // 読みとりテスト終了
                this._control.CancelReadTest();
            }
        }

        /// <summary>
        /// Besides the percentage, each progress event carries read data. Its entries are parsed on
        /// the UI thread and appended to _readTestValues, and null entries are skipped.
        /// </summary>
        private void OnReadTestProgressChanged(object sender, ReadTestChangedEventArgs e)
        {
            if (this._control.Status != Status.ReadTest)
            {
                return;
            }
            var total = e.TotalSteps;
            var current = e.CurrentStep;
            this.ReadTestProgressValue = PROGRESS_MAX * current / total;

            // 読みとりテストの結果を読みとる
            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                var rawDecodeData = e.Result.RawDecodedData;
                var resultCount = LPABR30ReadResultAnalyzer.GetLPABR30ReadResultCount(rawDecodeData);
                for (var i = 0; i < resultCount; ++i)
                {
                    var value = LPABR30ReadResultAnalyzer.GetLPABR30ReadTestValue(rawDecodeData, i);
                    if (value != null)
                    {
                        this._readTestValues.Add(value);
                    }
                }
            }));
        }

        /// <summary>
        /// Sets the bar to 100 whenever the port is open, including after a cancelled test. The
        /// statistics are computed in a dispatcher item queued after the parsing items posted by
        /// earlier progress events, so those values are already in the list. An empty list produces
        /// a default LPABR30ReadTestResult.
        /// </summary>
        public void OnReadTestCompleted(object sender, ReadTestCompletedEventArgs e)
        {
            // 通信が突然切断された場合は何もしない
            if (!this._communicator.IsOpen)
            {
                return;
            }

            //読みとり結果テストが終了した場合は終了
            if (this.ReadTestProgressValue < PROGRESS_MAX)
            {
                this.ReadTestProgressValue = PROGRESS_MAX;
            }

            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                // 結果の統計量を算出
                var resultValues = new LPABR30ReadTestResult();
                if (this._readTestValues.Count > 0)
                {
                    // Averages are truncated to int. ReadRate is an integer percentage, so 7
                    // successes out of 10 gives 70 and 2 out of 3 gives 66.
                    resultValues.ReadTime = (int)this._readTestValues.Average(v => v.DecodeTime);
                    resultValues.Contrast = (int)this._readTestValues.Average(v => v.Contrast);
                    resultValues.Quality = (int)this._readTestValues.Average(v => v.Quality);
                    var successCount = this._readTestValues.Count(v => v.IsSuccess);
                    resultValues.ReadRate = (100 * successCount) / this._readTestValues.Count;
                    var grade = this._readTestValues.Average(v => v.Grade);
                    // Average grade 1.5 to 2.0 gives A. An average above 2.0 fails the first test
                    // but passes 0.5 <= grade, so it gives B, and so does anything from 0.5 up to
                    // just under 1.5. From 0.0 up to just under 0.5 gives C, and a negative
                    // average leaves TuningGrade unset.
                    if (1.5 <= grade && grade <= 2.0)
                    {
                        resultValues.TuningGrade = "A";
                    }
                    else if (0.5 <= grade)
                    {
                        resultValues.TuningGrade = "B";
                    }
                    else if (0.0 <= grade)
                    {
                        resultValues.TuningGrade = "C";
                    }
                }

                // The result view model is disposed as soon as RaiseMessage returns.
                using (var dialog = new LPABR30ReadTestResultViewModel())
                {
                    dialog.ResultValues = resultValues;
                    var message = new GenericInteractionMessage<object>(dialog);
                    this.RaiseMessage("MK_ShowLPABR30ReadTestResultDialog", message);
                }
            }));
        }
        #endregion

        #region 読み取り操作
        /// <summary>
        /// Performs no status check of its own and relies on SingleReadCommand being enabled only
        /// in Standby. Setting SingleRead disables every command until polling reports a different
        /// status.
        /// </summary>
        private void SingleRead()
        {
            // 単発読み取り開始
            this.CurrentStatus = Status.SingleRead;
            var tableNumber = this.ReadParameter.Number;
            this._control.SingleRead(tableNumber);
        }

        /// <summary>
        /// Toggles continuous reading, using the same table number as SingleRead.
        /// </summary>
        private void ContinuousRead()
        {
            if (this.IsEnabledInIdle)
            {
                // 連続読み取り開始
                this.CurrentStatus = Status.ContinuousRead;
                var tableNumber = this.ReadParameter.Number;
                this._control.StartContinuousRead(tableNumber);
            }
            else if (this.CurrentStatus == Status.ContinuousRead)
            {
                // 連続読み取り終了
                this._control.StopContinuousRead();
            }
        }

        #endregion

        #region 接続断
        /// <summary>
        /// The port is closed before anything is queued, so completion handlers arriving afterwards
        /// see IsOpen as false and return. The message and Close run later on the UI thread.
        /// Besides the control's event, IsLPABR30Standby also calls this directly.
        /// </summary>
        private void OnConnectionLost(object sender, EventArgs e)
        {
            // 画面を閉じたタイミングなどで通信が切れた場合は何もしない
            if (!this._communicator.IsOpen)
            {
                return;
            }

            this._communicator.Close();
            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                this.ShowMessage(nameof(NaviResources.RES_LPABR30ConnectionLostMessage), NaviResources.RES_Error);
                this.Close();
            }));
        }
        #endregion

        #region 読み取り結果(読みとり動作が完了した時に呼ばれる)
        private void OnReadingDone(object sender, ReadDoneEventArgs e)
        {
            // The mode is read once, before dispatching, so the queued work uses the status at the
            // time of the event rather than the status when it runs.
            var mode = this._control.Status;
            if (mode != Status.SingleRead && mode != Status.ContinuousRead && mode != Status.ReadTest && mode != Status.AutoTuning)
            {
                return;
            }

            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
            {
                var rawDecodeData = e.Result.RawDecodedData;
                // The read modes update ReadInfo from the first result, DecodeText from the first
                // decoded string, and append each parsed read result. AutoTuning updates
                // DecodeText only.
                if (mode == Status.SingleRead || mode == Status.ContinuousRead || mode == Status.ReadTest)
                {
                    // 読み取り情報を取得
                    this.ReadInfo = LPABR30ReadResultAnalyzer.GetLPABR30ReadInfo(rawDecodeData, 0);

                    // デコード結果取得
                    string errorMessage;
                    var decodeDataList = LPABR30ReadResultAnalyzer.GetLPABR30DecodeDataList(rawDecodeData, out errorMessage);
                    if (decodeDataList != null && decodeDataList.Count > 0)
                    {
                        this.DecodeText = decodeDataList[0];
                    }

                    // 読み取り結果取得
                    var readResultCount = LPABR30ReadResultAnalyzer.GetLPABR30ReadResultCount(rawDecodeData);
                    for (var i = 0; i < readResultCount; ++i)
                    {
                        var value = LPABR30ReadResultAnalyzer.GetLPABR30ReadResult(rawDecodeData, i);
                        if (value != null)
                        {
                            // Numbers continue from the current row count, so rows are 1, 2, 3 and
                            // so on across reads until DeleteReadResults clears them.
                            value.Number = this.ReadResultValues.Count + 1;
                            this.ReadResultValues.Add(value);
                        }
                    }
                }
                else if (mode == Status.AutoTuning)
                {
                    // デコード結果取得
                    string errorMessage;
                    var decodeDataList = LPABR30ReadResultAnalyzer.GetLPABR30DecodeDataList(rawDecodeData, out errorMessage);
                    if (decodeDataList != null && decodeDataList.Count > 0)
                    {
                        this.DecodeText = decodeDataList[0];
                    }
                }

                // 画像があれば取得
                if (e.BmpData != null)
                {
                    // Any image in the event is shown as well, in every accepted mode.
                    this.ImageSource = this._imageSourceConverter.ConvertFrom(e.BmpData) as ImageSource;
                }
            }));
        }

        /// <summary>
        /// The null-conditional call makes this do nothing when Initialize returned before the
        /// collection was created.
        /// </summary>
        private void DeleteReadResults() => this.ReadResultValues?.ClearWithDispose();
        #endregion

        #region 共通編集装置から取得
        /// <summary>
        ///自動調整上の調整対象の最小セルサイズを返す
        /// </summary>
        private int TargetBarcodeCellSize()
        {
            // Used only when the marking file's inspection type is CodeRead. Among objects whose
            // ID equals TargetObjectNo, the first one of a recognized barcode type decides the
            // value, and a two-dimensional barcode uses the smaller pitch (300 and 250 gives 250).
            // Otherwise the machine's initial two-dimensional module size is used.
            var markingFile = MarkingDataManager.GetCurrentFile();
            var generalSetting = markingFile?.General;
            if (generalSetting != null && generalSetting.ImageInspectionType == ImageInspectionType.CodeRead)
            {
                var objID = generalSetting.TargetObjectNo;
                foreach (var barcodeObject in markingFile.FindObjects<BarcodeObject>(
                    o => o.ID == objID))
                {
                    if (barcodeObject is OneDimBarcodeObject oneDimBarcodeObject)
                    {
                        return oneDimBarcodeObject.NarrowElementWidth;
                    }
                    else if (barcodeObject is TwoDimBarcodeObject twoDimBarcodeObject)
                    {
                        return Math.Min(twoDimBarcodeObject.ModulePitchH, twoDimBarcodeObject.ModulePitchV);
                    }
                    else if (barcodeObject is GS1DataBarObject gs1DataBarObject)
                    {
                        return gs1DataBarObject.ElementWidth;
                    }
                    else if (barcodeObject is PDF417Object pdf417Object)
                    {
                        return pdf417Object.ElementWidth;
                    }
                }
            }

            // 画像検査設定が存在しない場合は、機種ごとの2次元用基準モジュールサイズを設定
            var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            return machineParameters.TwoDimBarcodeModuleSizeInitial;
        }

        #endregion

        #region 伝送設定
        public ExternalDeviceSettingTreeNodeCollection ExternalDeviceSettingNodes
        {
            get => this._externalDeviceSettingNodes;
            private set
            {
                // The finally block clears the flag even if the replacement throws, so later
                // selection changes are never silently ignored.
                try
                {
                    _isNodesInitializeActive = true;
                    this.SetPropertyValue(value, ref this._externalDeviceSettingNodes,
                        () => this._externalDeviceSettingNodes.Abandon(() => this._externalDeviceSettingNodes = null));
                }
                finally
                {
                    _isNodesInitializeActive = false;
                }
            }
        }
        public ExternalDeviceSettingTreeNodeCollection SelectedExternalDeviceSettingNodes
        {
            get => this._selectedExternalDeviceSettingNodes;
            // The old selection collection is abandoned with doDisposeItems set to false, so the
            // nodes it holds are not disposed through it.
            private set => this.SetPropertyValue(value, ref this._selectedExternalDeviceSettingNodes,
                () => this._selectedExternalDeviceSettingNodes.Abandon(() => this._selectedExternalDeviceSettingNodes = null, doDisposeItems: false));
        }
        public Func<IEnumerable, bool> CanSelectNodesFunc => this._canSelectNodesFunc ??
                                                             (this._canSelectNodesFunc = this.CanSelectNodes);
        /// <summary>
        /// A null parameter or a selection of zero or one ExternalDeviceSettingTreeNode is allowed,
        /// and two or more are rejected. Items of any other type are not counted.
        /// </summary>
        private bool CanSelectNodes(IEnumerable parameter)
        {
            if (parameter != null)
            {
                var nodes = parameter.OfType<ExternalDeviceSettingTreeNode>();
                if (nodes.Count() > 1)
                {
                    return false;
                }
            }
            return true;
        }
        public Action SelectNodesChangedAction => this._selectNodesChangedAction ??
                                                  (this._selectNodesChangedAction = this.OnSelectNodesChanged);
        private void OnSelectNodesChanged()
        {
            if (this._isNodesInitializeActive)
            {
                return;
            }
            this.RefreshSelectedTableInfo();
        }
        public ViewModelBase SelectedObjectInfo
        {
            get => this.GetChildren<ViewModelBase>();
            private set => this.SetChildren(value, disposePrevious: false);
        }
        /// <summary>
        /// Passes the first selected node, or null when nothing is selected, to the factory and
        /// shows whatever view model comes back. The previous view model is not disposed
        /// (disposePrevious is false).
        /// </summary>
        private void RefreshSelectedTableInfo()
        {
            var node = this.SelectedExternalDeviceSettingNodes?.FirstOrDefault();
            var viewModel = LPABR30TableSettingInfoFactory.GetInstance().CreateInfo(node);

            this.SelectedObjectInfo = viewModel;
        }
        #endregion

        #region 共通メソッド
        /// <summary>
        /// 画面表示メッセージ
        /// </summary>
        private void ShowMessage(string key, string caption)
        {
            //ResourcesからKeyもしくはNameが一致しているものを検索(リソースファイルは「StringResources」)
            //EXP MSG_K0000 → %1 と %2 と %3 に %4 [%5]（ラインNo.%6, 桁No.%7）
            var msg = StringHelper.GetErrorMessage(key);
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            // Builds an OK-only message with no icon. The key is the resource name produced by
            // nameof, and the message is raised through MessengerHelper under "MK_ShowMessage"
            // rather than through this view model's RaiseMessage.
            var confirmationMessage = new ConfirmationMessage2(msg, caption, image, button, defaultResult);

            MessengerHelper.Raise("MK_ShowMessage", confirmationMessage);
        }
        #endregion

        #region 台形補正
        private void KeystoneCorrection()
        {
            // The keystone dialog gets the same control and communicator this dialog uses. Its
            // view model is disposed when RaiseMessage returns.
            using (var previewDialog = new LPABR30KeystoneCorrectionDialogViewModel(this._control, this._communicator))
            {
                var message = new GenericInteractionMessage<object>(previewDialog);
                this.RaiseMessage("MK_ShowLPABR30KeystoneCorrectionDialog", message);
            }
        }
        #endregion
        #endregion
    }
}
