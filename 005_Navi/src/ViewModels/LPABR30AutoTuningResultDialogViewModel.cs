/*
 * Shows the result of an LPABR30 auto-tuning run and lets the user save it before a countdown runs
 * out. The constructor parses the raw result string into AutoTuningResult and wraps it in two
 * NameFilteredObject views, each limited to one of the static property-name lists. ActivateCommand
 * starts a one-second DispatcherTimer that counts TimeoutCount down from DIALOG_CANCEL_TIME.
 * Reaching zero, or CancelCommand, calls the controller's SaveAutoTuningResult with zero arguments
 * and requests closing. SaveCommand stops the timer, saves the tuning tables and then the setup
 * file on a background task, reports success or failure in a message box, and requests closing.
 */
using LPABRControl;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Livet.Messaging;

namespace Navi.ViewModels
{
    public class LPABR30AutoTuningResultDialogViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        #region ファイルスコープフィールド

        /// <summary>
        /// These values are arguments for the controller calls in SaveAutoTuningResultCore.
        /// DIALOG_CANCEL_TIME is the countdown length in timer ticks of one second each.
        /// </summary>
        private static readonly int TABLE_NUMBER;
        private static readonly int TABLE_COUNT;
        private static readonly int REGION_NUMBER;
        private static readonly int SETUP_FILE_NUMBER;
        private static readonly int DIALOG_CANCEL_TIME;

        /// <summary>
        /// Names of the AutoTuningResult properties shown by AutoTuningResult1 and
        /// AutoTuningResult2 respectively. Both lists are assigned once in the static constructor.
        /// </summary>
        private static readonly string[] AutoTuningResultPropertyNames1;
        private static readonly string[] AutoTuningResultPropertyNames2;

        private readonly LPABR30Control _control;
        private LPABR30AutoTuningResult _autoTuningResult;
        private DispatcherTimer _timer;

        private bool _isActivated;
        private ICommand _activateCommand;
        private ICommand _saveCommand;
        private ICommand _cancelCommand;

        #endregion

        #region IWindowCloseRequesterメンバ

        public event CancelEventHandler WindowCloseRequest;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// control is stored for the save and cancel calls. result is the raw text parsed by
        /// LPABR30AutoTuningResultAnalyzer, and both filtered views are built right away from the
        /// parsed object.
        /// </summary>
        public LPABR30AutoTuningResultDialogViewModel(LPABR30Control control, string result)
        {
            _control = control;

            this.AutoTuningResult = LPABR30AutoTuningResultAnalyzer.GetLPABR30AutoTuningResult(result);

            this.RefreshAutoTuningResult();
        }

        static LPABR30AutoTuningResultDialogViewModel()
        {
            LPABR30AutoTuningResultDialogViewModel.TABLE_NUMBER = 0x01;
            LPABR30AutoTuningResultDialogViewModel.TABLE_COUNT = 0x03;
            LPABR30AutoTuningResultDialogViewModel.REGION_NUMBER = 0x01;
            LPABR30AutoTuningResultDialogViewModel.SETUP_FILE_NUMBER = 0x01;
            LPABR30AutoTuningResultDialogViewModel.DIALOG_CANCEL_TIME = 34;

            AutoTuningResultPropertyNames1 = null;
            AutoTuningResultPropertyNames2 = null;

            AutoTuningResultPropertyNames1 = new string[]
            {
                "ShutterSpeed",
                "Gain",
                "BlackLevel",
                "Mirror",
                "DPMOption",
                "ExternalFlash",
                "InternalFlashA",
                "InternalFlashB",
                "InternalFlashC",
                "InternalFlashD"
            };

            AutoTuningResultPropertyNames2 = new string[]
            {
                "ImageFilter1",
                "ImageFilter2",
                "ImageFilter3",
                "ImageFilter4",
                "ImageFilter5",
                "RegionX",
                "RegionY",
                "RegionWidth",
                "RegionHeight",
                "SymbolType",
                "RegionTimeout"
            };
        }

        #endregion

        #region プロパティ

        public bool IsActivated
        {
            get { return _isActivated; }
            set { _isActivated = value; }
        }

        public bool IsClosedByPageNavigated { get => true; }

        /// <summary>
        /// The static constructor runs before any instance exists, so this initializer already sees
        /// DIALOG_CANCEL_TIME as 34. TimerStart resets the count to the same value.
        /// </summary>
        private int _timeoutCount = DIALOG_CANCEL_TIME;
        public int TimeoutCount
        {
            get { return _timeoutCount; }
            set
            {
                SetPropertyValue(value, ref _timeoutCount);
            }
        }

        public LPABR30AutoTuningResult AutoTuningResult
        {
            get { return _autoTuningResult; }
            set { _autoTuningResult = value; }
        }

        public NameFilteredObject AutoTuningResult1
        {
            get { return GetChildren<NameFilteredObject>(); }
            private set { SetChildren(value); }
        }

        public NameFilteredObject AutoTuningResult2
        {
            get { return GetChildren<NameFilteredObject>(); }
            private set { SetChildren(value); }
        }

        /// <summary>
        /// Invoked on the save's background task after the tuning tables are saved and before the
        /// setup file is written. It is skipped when the table save fails.
        /// </summary>
        internal Action SaveCompleted { private get; set; }

        #region コマンド

        public ICommand ActivateCommand
        {
            get { return CreateRelayCommand(ref _activateCommand, p => this.Activate()); }
        }

        public ICommand SaveCommand
        {
            get { return CreateRelayCommand(ref _saveCommand, p => this.SaveAutoTuningResult()); }
        }

        public ICommand CancelCommand
        {
            get { return CreateRelayCommand(ref _cancelCommand, p => this.Cancel()); }
        }


        #endregion
        #endregion

        #region メソッド

        private void Activate()
        {
            this.TimerStart();
        }

        private void Close()
        {
            this.WindowCloseRequest?.Invoke(this, new CancelEventArgs(true));
        }

        private void Cancel()
        {
            // Called with every argument zero, both by CancelCommand and by TimerTick when the
            // countdown ends, before the close request.
            _control.SaveAutoTuningResult(0x00, 0x00, 0x00);

            this.Close();
        }

        private void SaveAutoTuningResult()
        {
            // Stopping first keeps TimerTick from reaching zero and running Cancel during the
            // save. _timer is created only by TimerStart, so ActivateCommand must have run before
            // SaveCommand.
            _timer.Stop();

            // LongOperationExecuter receives a callback that forwards its messages to the view
            // under MK_ShowBusyIndicator.
            LongOperationExecuter.Execute(async () => await SaveAutoTuningResultAsync(),
                                          message => RaiseMessage("MK_ShowBusyIndicator", message));

            this.Close();
        }

        private async Task SaveAutoTuningResultAsync()
        {
            // Runs the blocking controller calls on a thread-pool task instead of the UI thread.
            await Task.Factory.StartNew(() => { SaveAutoTuningResultCore(); });
        }


        private void SaveAutoTuningResultCore()
        {
            // The argument order is TABLE_COUNT (3), TABLE_NUMBER (1), REGION_NUMBER (1).
            bool resultAutoTuningResult = _control.SaveAutoTuningResult(LPABR30AutoTuningResultDialogViewModel.TABLE_COUNT, LPABR30AutoTuningResultDialogViewModel.TABLE_NUMBER, LPABR30AutoTuningResultDialogViewModel.REGION_NUMBER);

            if (resultAutoTuningResult == false)
            {
                // AutoTuning failure message
                this.ShowAutoTuningResultFaildMessage();

                return;
            }

            SaveCompleted?.Invoke();

            // Reached only after the tables were saved and SaveCompleted ran. A failure here shows
            // the same failure message, but SaveCompleted has already been invoked.
            bool resultsetupFileResult = _control.SaveSetupFile(LPABR30AutoTuningResultDialogViewModel.SETUP_FILE_NUMBER);

            if (resultsetupFileResult == false)
            {
                // AutoTuning failure message
                this.ShowAutoTuningResultFaildMessage();

                return;
            }

            // AutoTuning succeeded message
            this.ShowAutoTuningResultSuccessMessage();
        }

        private void ShowAutoTuningResultFaildMessage()
        {
            // Unlike the success text, this text is fetched through StringHelper.GetErrorMessage
            // using the resource name rather than read from the resource directly.
            string messageFormat = StringHelper.GetErrorMessage(nameof(LmData.Properties.Resources.RES_LPABR30SaveAutoTuningResultFaildMessage));
            string caption = LmData.Properties.Resources.RES_Error;
            MessageBoxImage image = MessageBoxImage.None;
            MessageBoxButton button = MessageBoxButton.OK;
            MessageBoxResult defaultResult = MessageBoxResult.OK;
            var confirm = new ConfirmationMessage2(messageFormat, caption, image, button, defaultResult);

            MessengerHelper.Raise("MK_ShowMessage", confirm);
        }

        private void ShowAutoTuningResultSuccessMessage()
        {
            string messageFormat = LmData.Properties.Resources.RES_LPABR30SaveAutoTuningResultSucessMessage;
            string caption = LmData.Properties.Resources.Information;
            MessageBoxImage image = MessageBoxImage.None;
            MessageBoxButton button = MessageBoxButton.OK;
            MessageBoxResult defaultResult = MessageBoxResult.OK;
            var confirm = new ConfirmationMessage2(messageFormat, caption, image, button, defaultResult);

            MessengerHelper.Raise("MK_ShowMessage", confirm);
        }

        /// <summary>
        /// Monitoring Clock Start
        /// </summary>
        private void TimerStart()
        {
            // A new timer is created on every activation. SubscribeCountDownTick attaches the tick
            // handler to this instance before it starts.
            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 1);

            // Count Down
            SubscribeCountDownTick();

            TimeoutCount = DIALOG_CANCEL_TIME;

            _timer.Start();
        }

        private void SubscribeCountDownTick()
        {
            string tag = "LPABR30_CountDownTick";
            // Removing the tagged listener first keeps repeated activations from leaving more than
            // one tick handler registered under this tag.
            RemoveTaggedDisposable(tag);
            var d = EventListenerFactory.CreateLPABR30TimerTickEventListener(_timer, this.TimerTick);
            AddTaggedDisposable(tag, d);
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Starting at 34, the 34th tick brings the count to 0 and cancels, about 34 seconds
            // after activation. The > 0 guard keeps the count from going negative, and a count
            // already at 0 cancels on the next tick.
            if (TimeoutCount > 0)
            {
                TimeoutCount -= 1;
            }

            if (TimeoutCount == 0)
            {
                if (_timer.IsEnabled)
                {
                    _timer.Stop();
                }

                string tag = "LPABR30_CountDownTick";
                // Dropping the listener ends further TimerTick calls from this subscription before
                // Cancel requests closing.
                RemoveTaggedDisposable(tag);

                this.Cancel();
            }
        }

        private void RefreshAutoTuningResult()
        {
            var autoTuningResult = this.AutoTuningResult;

            this.AutoTuningResult1 = new NameFilteredObject(autoTuningResult, LPABR30AutoTuningResultDialogViewModel.AutoTuningResultPropertyNames1);
            this.AutoTuningResult2 = new NameFilteredObject(autoTuningResult, LPABR30AutoTuningResultDialogViewModel.AutoTuningResultPropertyNames2);
        }

        #endregion
    }
}
