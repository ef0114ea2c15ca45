/*
 * Drives the marking-time measurement window through a small state machine held in _status:
 * Initializing, WaitStarting, Measuring, Completed and Error. Activation moves Initializing to
 * WaitStarting and subscribes to the selected control host's status refreshes. The first refresh
 * after that moves to Measuring, which queues the StartMeasurement delegate on the UI dispatcher.
 * A later refresh whose docked number is above CheckingHostStatusDockedNumber, and which no longer
 * reports a running measurement, ends in Completed or in Error. Completed shows the result in
 * Message and Message3, and Error closes the window. A host disconnect while waiting or measuring
 * also ends in Error, and StartMeasurement must be set before the state reaches Measuring.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Livet.Commands;
using Livet.EventListeners.WeakEvents;
using VeltaLor;
using LmCore;
using LmCore.Session;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using LmCore.MarkerUnitInfo;
using System.Diagnostics.CodeAnalysis;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Commands;
using Navi.Utilities;
using DoubleOperations = LmCore.Utility.DoubleOperations;
using System.Windows.Threading;
using Livet;

namespace Navi.ViewModels
{
	/// <summary>
	/// The view model of MeasureMarkingTimeWindow.
	/// </summary>
	/// <threadsafety>
	/// All public methods are thread safe.
	/// Immutable properties are thread safe.
	/// Mutable Nullable properties are thread safe.
	/// Other mutable properties must be accessed from a same thread.
	/// </threadsafety>
	public class MeasureMarkingTimeViewModel
		: ViewModelBase, IWindowCloseRequester, ISupportContentActivation
	{
		/// <summary>
		/// Set true on entering WaitStarting or Measuring from the expected previous state, and
		/// false on Completed and Initializing; Error leaves it unchanged.
		/// </summary>
		bool _isMeasuring;
		ICommand _cancelMeasurementCommand;
		ICommand _closeRelatedWindowCommand;
		bool _canCloseRelatedWindow;
		string _message 	= string.Empty;
		/// <summary>
		/// Filled only with the too-short-interval warning from a flying measurement result.
		/// </summary>
		string _message3 	= string.Empty;

		/// <summary>
		/// Current state, changed only through UpdateStatus, which compares the old and new values
		/// to decide what to do on entry.
		/// </summary>
		MeasureTimeState _status;

		#region DispatcherOperationop
		/// <summary>
		/// Pending UI-dispatcher operation that runs StartMeasurement; the Completed listener's add
		/// and remove lambdas read this field, and InvokedMeasureOperation_Completed clears it.
		/// </summary>
		DispatcherOperation _invokedMeasureOperation;
		#endregion

		#region IsActivated
		ICommand _activateCommand;
		bool _isActivated;
		#endregion

		public MeasureMarkingTimeViewModel()
		{
			// Runs the Initializing branch so the bindable flags and Message start cleared;
			// Activate relies on _status being Initializing to start the flow.
			UpdateStatus(MeasureTimeState.Initializing);
		}

		#region Event

		/// <summary>
		/// ウィンドウを閉じる直前に実行するイベント処理を通知します。EventArgsの値を変更することにより、ウィンドウの終了をキャンセルすることができます。
		/// </summary>
		public event CancelEventHandler WindowCloseRequest;

		#endregion Event

		#region IsClosedByPageNavigated

		/// <summary>
		/// ページ移動により閉じられたかどうか
		/// </summary>
		public bool IsClosedByPageNavigated
		{
			get { return false; }
		}

		#endregion IsClosedByPageNavigated

		#region IsMeasuring

		/// <summary>
		/// マーキングタイムを計測中かどうか。
		/// </summary>
		/// <threadsafety>
		/// Thread safe.
		/// </threadsafety>
		public bool IsMeasuring
		{
			get { return _isMeasuring; }
			private set
			{
				// 1行取った方が見通し良いので。
				this.SetPropertyValue(value, ref _isMeasuring, "IsMeasuring");
			}
		}

		#endregion IsMeasuring

		#region Message

		/// <summary>
		/// 計測開始前は「開始と同時に実行ボタンを押してください」。
		/// 計測中は「計測中」。
		/// 計測完了・キャンセル後は計測結果またはキャンセルした旨のメッセージ。
		/// 致命的なエラーが起きたときは「計測を中止しました」。
		/// </summary>
		/// <threadsafety>
		/// Thread safe.
		/// </threadsafety>
		public string Message
		{
			get { return _message; }
			private set
			{
				SetPropertyValue(value, ref _message, "Message");
			}
		}
		public string Message3
		{
			get { return _message3; }
			private set
			{
				SetPropertyValue(value, ref _message3, "Message3");
			}
		}

		#endregion Message

		#region CanCloseRelatedWindow

		/// <summary>
		/// 関連するウィンドウを閉じることができるかどうか。
		/// 関連するウィンドウ自身が計測中にすべての操作を封じるわけにはいかないので。
		/// </summary>
		/// <threadsafety>
		/// Thread safe.
		/// </threadsafety>
		public bool CanCloseRelatedWindow
		{
			get { return _canCloseRelatedWindow; }
			private set
			{
				// 1行取った方が見通し良いので。
				this.SetPropertyValue(value, ref _canCloseRelatedWindow, "CanCloseRelatedWindow");
			}
		}

		#endregion CanCloseRelatedWindow

		#region CancelMeasurementCommand

		/// <summary>
		/// マーキングタイム計測をキャンセルするコマンド。View側で使用する。
		/// </summary>
		/// <threadsafety>
		/// Thread safe.
		/// </threadsafety>
		public ICommand CancelMeasurementCommand
		{
			get
			{
				if (_cancelMeasurementCommand == null) {
					// Taken from the shared MarkerOperationCommands instance on first use and
					// cached; CancelMeasurement checks its CanExecute before running it.
					_cancelMeasurementCommand = MarkerOperationCommands.GetInstance().GetCommand<CancelMeasureMaringTimeCommand>();
				}
				return _cancelMeasurementCommand;
			}
		}

		#endregion CancelMeasurementCommand

		#region CloseRelatedWindowCommand

		/// <summary>
		/// 関連するウィンドウを閉じるコマンド。
		/// </summary>
		/// <threadsafety>
		/// Thread safe.
		/// </threadsafety>
		public ICommand CloseRelatedWindowCommand
		{
			get
			{
				// Passed by ref so CreateRelayCommand can keep the created command in the field.
				return this.CreateRelayCommand(ref _closeRelatedWindowCommand, p => this.CloseRelatedWindow());
			}
		}

		#endregion CloseRelatedWindowCommand

		/// <summary>
		/// マーキングタイムの計測を開始するセッションにコマンドを送信することを依頼するデリゲート。
		/// </summary>
		public Action StartMeasurement { private get; set; }

		/// <summary>
		/// “StartMeasurement”の処理結果。
		/// </summary>
		public object MeasurementResult { private get; set; }

		/// <summary>
		/// マーキングタイム算出時の計算パラメータを取得または設定します。
		/// </summary>
		public FlyingMarkingTimeCalculationParameter CalcParameter
		{
			// Read only in the Completed branch, when a flying result is converted by
			// GetFlyingResult.
			private get;
			set;
		}

		/// <summary>
		/// 自動起動が完了するのを待つしくみのために必要な値です。
		/// </summary>
		internal long? CheckingHostStatusDockedNumber
		{
			// Baseline for ending a measurement: a refresh ends it only when its DockedNumber is
			// greater, so a baseline of 5 needs a refresh reporting 6. If this stays null, no
			// refresh ever ends the measurement.
			private get;
			set;
		}

		#region ActivateCommand
		/// <summary>
		/// ターゲットフレーム内にナビゲートされた
		/// ビューがアクティブ化されたことを知らせる為に実行されるメソッドとなります。
		/// </summary>
		public ICommand ActivateCommand
		{
			get
			{
				// Activation starts the measurement flow only once, because Activate acts only in
				// Initializing.
				return CreateRelayCommand(ref _activateCommand, p => Activate());
			}
		}
		#endregion

		#region IsActivated
		/// <summary>
		/// 現在ビューがアクティブかどうか
		/// </summary>
		public bool IsActivated
		{
			get
			{
				return _isActivated;
			}

			set
			{
				_isActivated = value;
			}
		}
		#endregion

		internal void Initialize()
		{
            // Only host connection events are subscribed here; the status-refresh listener is
            // added later, when the state moves to WaitStarting.
            SubscribeHostDisconnected(OnHostDisconnected);
            SubscribeHostConnected(OnHostConnected);
		}

		void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
		{
			const string KEY = "IControlHost_HostStatusRefreshed";
			// Removing by key first keeps at most one refresh listener, so passing null just
			// unsubscribes.
			this.RemoveTaggedDisposable(KEY);
			if (ctrlHost != null) {
				var refreshSubscription = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
				this.AddTaggedDisposable(KEY, refreshSubscription);
			}
		}

		void OnHostDisconnected(object sender, EventArgs e)
		{
			// A disconnected host sends no more refreshes, so the listener is dropped; only an
			// unfinished wait or measurement is turned into Error, which closes the window.
			SubscribeHostStatusRefreshed(null);
			if (_status == MeasureTimeState.WaitStarting || _status == MeasureTimeState.Measuring) {
				UpdateStatus(MeasureTimeState.Error);
			}
		}

		void OnHostConnected(object sender, HostConnectedEventArgs e)
		{
		}

		void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
		{
			switch (_status) {
				case MeasureTimeState.WaitStarting:
                    // The first refresh after WaitStarting is what triggers StartMeasurement,
                    // through the Measuring branch of UpdateStatus.
                    UpdateStatus(MeasureTimeState.Measuring);
					break;
				case MeasureTimeState.Measuring:
					// Refreshes whose docked number is not above the baseline are ignored.
					if (CheckingHostStatusDockedNumber.HasValue && CheckingHostStatusDockedNumber.Value < e.NewStatus.DockedNumber) {
                        // The state stays Measuring while the host still reports
                        // IsMeasureMarkingTime.
                        if (!e.NewStatus.IsMeasureMarkingTime)
                        {
                            // A finished run counts as Completed only for a LaserMarker host whose
                            // marking status is not Error; anything else goes to Error and closes
                            // the window.
                            if (SelectedHostHolder.SelectedHost is LaserMarker &&
                                e.NewStatus.MarkingStatus != MarkingStatus.Error)
                            {
                                UpdateStatus(MeasureTimeState.Completed);
                            }
                            else
                            {
                                UpdateStatus(MeasureTimeState.Error);
                            }
                        }
                    }
					break;
			}
		}

		/// <summary>
		/// マーキングタイムの計測をキャンセルする。
		/// </summary>
		/// <param name = "parameter">操作コマンドを実行するホスト</param>
		void CancelMeasurement(object parameter)
		{
			// CanExecute is checked first, so the shared command is not run when it reports it
			// cannot be.
			if (this.CancelMeasurementCommand.CanExecute(parameter)) {
				this.CancelMeasurementCommand.Execute(parameter);
			}
		}

		/// <summary>
		/// ビューに設定されたコマンドを使ってビューを閉じる。
		/// </summary>
		void CloseRelatedWindow()
		{
			CancelIfMeasuring();
			// Cancelling comes before the close request so that a measurement still running on the
			// host is stopped; any Cancel flag a handler sets on the args is not read afterwards.
			this.OnWindowCloseRequest(this, new CancelEventArgs(false));
		}

		void OnWindowCloseRequest(object sender, CancelEventArgs e)
		{
			if (this.WindowCloseRequest != null) {
				this.WindowCloseRequest(sender, e);
			}
		}

		/// <summary>
		/// 計測中であれば計測をキャンセルする。
		/// </summary>
		void CancelIfMeasuring()
		{
			// The null-conditional chain makes this do nothing when there is no selected control
			// host or it has no status.
			if (LmCore.SelectedHostHolder.SelectedControlHost?.Status?.IsMeasureMarkingTime == true)
			{
				this.CancelMeasurement(null);
			}
		}

		/// <summary>
		/// 状態を変更する。
		/// </summary>
		/// <param name = "newStatus">新しい状態</param>
		void UpdateStatus(MeasureTimeState newStatus)
		{
			// The previous state is kept because the WaitStarting and Measuring branches act only
			// when entered from Initializing and from WaitStarting respectively; entering them
			// from any other state changes nothing.
			var oldStatus = _status;
			_status = newStatus;
			switch (_status) {
				case MeasureTimeState.WaitStarting:
					#region 開始と同時に計測してほしい旨を伝えて、刻印指示を待ち受けるよう促す状態への移行処理
					if (oldStatus == MeasureTimeState.Initializing) {
						var hostOnStart = LmCore.SelectedHostHolder.SelectedControlHost;

						if (hostOnStart != null) {
							this.SubscribeHostStatusRefreshed(hostOnStart);
						}

						this.CanCloseRelatedWindow = false;
						this.IsMeasuring = true;
					}
					#endregion
					break;
				case MeasureTimeState.Measuring:
					#region 計測
					if (MeasureTimeState.WaitStarting == oldStatus) {
						if (this.StartMeasurement != null) {
							// StartMeasurement is queued rather than called, so it runs later on
							// the UI thread; its end is observed through the operation's Completed
							// event via a weak listener.
							_invokedMeasureOperation = DispatcherHelper.UIDispatcher.BeginInvoke((Delegate)this.StartMeasurement);
							var completedEventListener = new LivetWeakEventListener<EventHandler, EventArgs>(
								h => new EventHandler(h.Invoke),
								h => _invokedMeasureOperation.Completed += h,
								h => _invokedMeasureOperation.Completed -= h,
								InvokedMeasureOperation_Completed);

							// Stored under a tag so that InvokedMeasureOperation_Completed can
							// remove it by the same key.
							AddTaggedDisposable("InvokedMeasureOperation_Completed", completedEventListener);
						} else {
							// Reaching Measuring without StartMeasurement throws, from inside the
							// refresh handler that caused the transition.
							throw new NotImplementedException("StartMeasurementが設定されていない。");
						}
						this.CanCloseRelatedWindow = false;
						this.IsMeasuring = true;
					}
					#endregion
					break;
				case MeasureTimeState.Completed:
					#region 終了（完了・キャンセルの別不問）→ 計測結果表示
                    // The result is read once here, so status refreshes are no longer needed.
                    SubscribeHostStatusRefreshed(null);
                    var messFront = string.Empty;
                    var mess3 = string.Empty;
                    var result = LmCore.SelectedHostHolder.SelectedHost as LaserMarker;
                    if (result != null)
                    {
                        var r = result.GetMeasuredMarkingTime();
                        // There are three outcomes: a canceled run shows the cancel text, a plain
                        // run shows its marking time, and a flying run is computed with
                        // CalcParameter and may add the too-short-interval warning to Message3.
                        if (r.IsCanceled())
                        {
                            messFront = LmData.Properties.Resources.RES_CancelMeasuingMarkingTime;
                        }
                        else if (!r.IsMeasuredAsFlying())
                        {
                            double markingTime = r.GetMarkingTime();
                            messFront = formatResultText(markingTime);
                        }
                        else
                        {
                            var fr = r.GetFlyingResult(CalcParameter);
                            messFront = formatResultText(fr.MarkingTime);
                            if (fr.IsTooShortInterval == true)
                            {
                                mess3 = LmData.Properties.Resources.TooShortMarkingInterval;
                            }
                        }
                    }
                    else
                    {
                        // For a host that is not a LaserMarker, this switches to Error, which
                        // closes the window; execution then returns here and still sets the flags
                        // and writes empty messages.
                        this.UpdateStatus(MeasureTimeState.Error);
                    }
                    this.CanCloseRelatedWindow = true;
                    this.IsMeasuring = false;
                    Message = messFront;
                    Message3 = mess3;
                    #endregion
                    break;
                case MeasureTimeState.Error:
					#region 計測を済まさずに連続で制御を停止する？か自動起動が中断したり購読中のイベントで継続不能な条件になる場合
					// Drops the refresh listener and requests closing, which also cancels a
					// measurement the host still reports as running.
					this.SubscribeHostStatusRefreshed(null);
					this.CloseRelatedWindow();
					#endregion
					break;
				default:
				// Any state not listed falls through to the same reset as Initializing.
				case MeasureTimeState.Initializing:
					#region 新規
					this.CanCloseRelatedWindow = false;
					this.IsMeasuring = false;
					this.Message = string.Empty;
					#endregion
					break;
			}

            // Formats with three decimals, so 1.23456 becomes "1.235" inside the
            // MeasuredResultTime text; a value that DoubleOperations.IsValid rejects shows
            // UnInputDataDispText instead.
            string formatResultText(double val)
            {
                string dispValue = LmData.Properties.Resources.UnInputDataDispText;
                if (DoubleOperations.IsValid(val))
                {
                    dispValue = val.ToString("F3");
                }
                return string.Format(LmData.Properties.Resources.MeasuredResultTime, dispValue);
            }

        }

        void InvokedMeasureOperation_Completed(object sender, EventArgs e)
		{
			// The listener is removed before the field is cleared, because its remove lambda reads
			// _invokedMeasureOperation.
			if (_invokedMeasureOperation != null) {
				this.RemoveTaggedDisposable("InvokedMeasureOperation_Completed");
				_invokedMeasureOperation = null;
			}
			// MeasurementResult is consumed once and then cleared. Only an Exception stored there
			// has an effect: it moves the state to Error, which closes the window, and is rethrown
			// wrapped in an AggregateException.
			if (this.MeasurementResult != null) {
				var measureResult = this.MeasurementResult;
				this.MeasurementResult = null;

				var exception = measureResult as Exception;
				if (exception != null) {
					this.UpdateStatus(MeasureTimeState.Error);
					throw new AggregateException(exception);
				}
			}
		}

        /// <summary>
        /// アクティベートします。
		/// もし新規ならアクティベートすると計測を始めます。
        /// </summary>
        void Activate()
		{
			// Activations in any other state do nothing, so returning to the view does not restart
			// a measurement.
			if (_status == MeasureTimeState.Initializing) {
				this.UpdateStatus(MeasureTimeState.WaitStarting);
            }
        }
    }
}
