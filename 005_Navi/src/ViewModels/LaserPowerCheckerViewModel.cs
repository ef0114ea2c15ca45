/*
 * Drives a laser power check dialog that measures laser output, applies automatic or manual power
 * correction, and opens a power monitor calibrator and a power drop detection level editor.
 * Initialize loads the starting state from the selected hosts, builds the measure and correction
 * children, and works out permissions from the marking data manager. Measure and correct commands
 * first pass through OnStartOperating, which can cancel them. The work itself runs in a measuring
 * dialog shown later on the UI dispatcher, and its completion callbacks write results back into
 * MeasureResult, CorrectInput and CorrectResult.
 */
using System;
using System.ComponentModel;
using Livet;
using Livet.Messaging;
using LmCore;
using LmCore.MarkerUnitInfo;
using Navi.Commands;
using Navi.Messaging;
using Navi.Utilities;
using LmCore.Session;
using System.Windows.Threading;
using LmCore.MarkingData;
using System.Windows;
using LmCore.MarkingEdit;
using System.Windows.Input;
using LmCore.Utility;

namespace Navi.ViewModels
{
	/// <summary>
	/// Implements the close requester and closed handler so the view can close this dialog through
	/// WindowCloseRequest and report back when it has closed.
	/// </summary>
	public class LaserPowerCheckerViewModel : ViewModelBase
		, IWindowCloseRequester, IWindowClosedHandler
	{
		/// <summary>
		/// The callback may be null; WindowClosed only invokes it when one was given.
		/// </summary>
		public LaserPowerCheckerViewModel(Action closedAction)
		{
			_closedAction = closedAction;
		}

		#region PowerMonitorCalibrator
		// ===============================================
		// PowerMonitorCalibrator
		// ===============================================
		private bool _isMeasured = false;
		/// <summary>
		/// Cached by SetOperationLimit and read by CanShowDetectionLevelEditor, so the editor
		/// command follows the manager's current admin mode.
		/// </summary>
		private bool _isEditAsAdmin = false;
		private bool _allowCalibrate = false;
		private bool _isShownPowerMonitorCalibrator = false;

		public bool AllowCalibrate
		{
			get { return _allowCalibrate; }
			private set { SetPropertyValue(value, ref _allowCalibrate); }
		}

		public bool IsShownPowerMonitorCalibrator
		{
			get { return _isShownPowerMonitorCalibrator; }

			private set
			{
				SetPropertyValue(value, ref _isShownPowerMonitorCalibrator);
			}
		}

		private ICommand _showPowerMonitorCalibratorCommand = null;

		public ICommand ShowPowerMonitorCalibratorCommand
		{
			get
			{
				return CreateRelayCommand(ref _showPowerMonitorCalibratorCommand
						, p => ShowPowerMonitorCalibrator()
						, p => CanShowPowerMonitorCalibrator()
					);
			}
		}

		/// <summary>
		/// Returns false while a calibrator is already open. Otherwise it requires the selected
		/// control host to report Idle, and a missing host or status falls back to Unknown, which
		/// also gives false.
		/// </summary>
		private bool CanShowPowerMonitorCalibrator()
		{
			if (!IsShownPowerMonitorCalibrator)
			{
				MarkingStatus markingStatus = SelectedHostHolder.SelectedControlHost?.Status?.MarkingStatus ?? MarkingStatus.Unknown;
				return markingStatus == MarkingStatus.Idle;
			}
			return false;
		}

		private void ShowPowerMonitorCalibrator()
		{
			// Checks the conditions again at execution time, because the host's status may have
			// changed since the command last evaluated CanExecute.
			if(!CanShowPowerMonitorCalibrator())
			{
				return;
			}

			// Clearing the flag re-enables the command, and Initialize reloads every value the
			// calibrator may have changed.
			Action closedAction = new Action(() =>
			{
				IsShownPowerMonitorCalibrator = false;
				//校正が行われた可能性もあるので、Viewを初期化する。
				Initialize();
			});
			
			var vm = new PowerMonitorCalibratorViewModel(closedAction);
			// If initialization throws, the new view model is disposed before rethrowing, so no
			// dialog is raised and IsShownPowerMonitorCalibrator stays false.
			try
			{
				vm.Initialize();
			}
			catch
			{
				vm.Dispose();
				throw;
			}

			var message = new GenericInteractionMessage<Object>(vm);
			RaiseMessage("MK_ShowPowerMonitorCalibratorOnLaserPowerChecker", message);
			// Set after the message is raised; the flag blocks a second calibrator until
			// closedAction runs.
			IsShownPowerMonitorCalibrator = true;
		}

		#endregion

		#region Common
		// ===============================================
		// Common
		// ===============================================
		internal void Initialize()
		{
			// Missing hosts or settings fall back to defaults: a correction limit of 0, a drop
			// detection level of 0, and a correction ratio of 1000 when the host reports none.
			var destHost = SelectedHostHolder.SelectedHost;
			var ctrlHost = SelectedHostHolder.SelectedControlHost;
			// Correction stays disabled (CanStartCorrection) until a new default measurement
			// completes.
			_isMeasured = false;

			int? currentCorrectionPower = ctrlHost?.GetPowerCorrectionRatio();
			var sysReserve = destHost?.UserEnvironment?.SystemReserveSetting;

			int powerCorrectionLimit = sysReserve?.pmonx_config_power_watt ?? 0;
			int dropDetectionLevel = ctrlHost?.GetPowerDropDetectionLevel() ?? 0;

			// Stored in raw units; CurrentPowerCorrection shows it divided by ten, so 1000 appears
			// as 100.
			InnerCurrentPowerCorrection = currentCorrectionPower;

			MeasureInput = new PowerMeasureInput(sysReserve);
			MeasureResult = new PowerMeasureResult()
			{
				PowerDropDetectionLevel = dropDetectionLevel
			};

			CorrectInput = new PowerCorrectionInput(powerCorrectionLimit)
			{
				CorrectionRatio = currentCorrectionPower ?? 1000
			};

			// Takes the host's current correction result, or an empty one, so CorrectResult is not
			// null after Initialize.
			CorrectResult = GetPrevCorrectResult(ctrlHost);

			var domMgr = CommonFeatures.MarkingDataManager;
			// Sets permissions now, then subscribes so that later access mode changes recompute
			// them through OnCurrentAccessModeChanged.
			SetOperationLimit(domMgr);
			SubscribeCurrentAccessModeChanged(domMgr);
		}

		public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

		public bool IsClosedByPageNavigated
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Runs the closed callback whatever the close reason is.
		/// </summary>
		void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
		{
			if(_closedAction != null)
			{
				_closedAction();
			}
			return;
		}

		private readonly Action _closedAction;
		private ICommand _closeCommand = null;

		public ICommand CloseCommand
		{
			get
			{
				return _closeCommand ?? (_closeCommand = new OperatingDialogCloseCommand(p => Close()));
			}
		}

		private void SubscribeCurrentAccessModeChanged(MarkingDataManager mgr)
		{
			//MarkingDataManagerを切り替える前にEventをUnSubscribe
			string tag = "MarkingDataManager_CurrentAccessModeChanged";
			// Removing the tag first means repeated Initialize calls keep at most one listener
			// under this tag.
			this.RemoveTaggedDisposable(tag);

			if (mgr != null)
			{
				var listener = EventListenerFactory.CreateCurrentAccessModeChangedEventListener(mgr, OnCurrentAccessModeChanged);
				this.AddTaggedDisposable(tag, listener);
			}
		}

		/// <summary>
		/// Only a MarkingDataManager sender triggers a recompute; other senders are ignored.
		/// </summary>
		private void OnCurrentAccessModeChanged(object sender, EventArgs e)
		{
			if (sender is MarkingDataManager mgr)
			{
				SetOperationLimit(mgr);
			}
		}

		/// <summary>
		/// Admin mode grants measuring, correction and calibration. Otherwise measuring and
		/// correction each follow CanOperate for their operation id, and calibration is always
		/// denied.
		/// </summary>
		private void SetOperationLimit(MarkingDataManager mgr)
		{
			var isEditAsAdmin = mgr.IsEditAsAdmin;
			_isEditAsAdmin = isEditAsAdmin;

			if(isEditAsAdmin)
			{
				this.AllowEditMeasure = true;
				this.AllowEditCorrection = true;
				this.AllowCalibrate = true;
				return;
			}

			this.AllowEditMeasure = mgr.CanOperate(ExecutableOperationId.PowerMeasure);
			this.AllowEditCorrection = mgr.CanOperate(ExecutableOperationId.PowerCorrect);
			this.AllowCalibrate = false;
		}

		private void Close()
		{
			RaiseWindowCloseRequest(this, new CancelEventArgs(false));
		}

		private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
		{
			if (WindowCloseRequest != null)
			{
				WindowCloseRequest(sender, e);
			}
		}

		

		/// <summary>
		/// Runs before a measure or correct command executes, and setting Cancel stops it. The
		/// checks run in order: a missing host cancels silently, a wrong pump type shows an error,
		/// and then the user confirms a text chosen by command type. Senders of any other type pass
		/// without being cancelled.
		/// </summary>
		private void OnStartOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
		{
			IControlHost ctrlHost = SelectedHostHolder.SelectedControlHost;
			if (ctrlHost == null)
			{
				e.Cancel = true;
				return;
			}
			// Any pump type other than Pumped shows error E2211 and cancels the operation before
			// any confirmation.
			if (ctrlHost.Status.LaserPumpStatus.LaserPumpType != LaserPumpType.Pumped)
			{
				OnLaserPumpTypeIsNone();
				e.Cancel = true;
				return;
			}

			if (sender is MeasurePowerCommand)
			{
				e.Cancel = !ConfirmBeforeOperating(LmData.Properties.Resources.RES_ConfirmPowerMeasurement);
				return;
			}
			if (sender is CorrectPowerCommand)
			{
				e.Cancel = !ConfirmBeforeOperating(LmData.Properties.Resources.RES_ConfirmPowerCorrection);
			}

		}

		/// <summary>
		/// Returns true only when the dialog response is true; a null response or a null message
		/// counts as No.
		/// </summary>
		private bool ConfirmBeforeOperating(String text)
		{
			bool result = false;

			string title = LmData.Properties.Resources.RES_Warning;
			var messageIcon = Navi.Utilities.MessageIconHelper.GetMessgeIcon("ConfirmBeforeLaserIrradiation");
			var button = MessageBoxButton.YesNo;

			var confirmation = new ConfirmationMessage2(text, title, messageIcon, button, MessageBoxResult.Yes);
			var response = this.GetMessageResponse("MK_ShowMessageOnLaserPowerChecker", confirmation);
			if (response?.Response ?? false)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Does nothing while the host is still measuring or returns no result. Otherwise it
		/// updates the measure result, the uncorrected power for correction, the correction power
		/// in CorrectResult and the error message, in that order.
		/// </summary>
		private void OnMeasureCompleted(IControlHost host, PowerMeasureInput input)
		{
			if (host == null)
			{
				return;
			}

			bool isMeasuring, isNeedChangeOscillator;
			PowerMeasureResult result = host.GetMeasuredPower(out isMeasuring, out isNeedChangeOscillator);
			if (isMeasuring || result == null)
			{
				return;
			}

			SetMeasureResultIfMeasured(result);
			SetCorrectionInput(result);
			SyncCorrectedPower(CorrectResult, result?.CorrectionPower);
			SetErrorMsgIfMeasured(isNeedChangeOscillator);

			// Uses the input captured when measuring started, so correction is enabled only if
			// that measurement used the default measuring power.
			_isMeasured = input?.IsDefaultMeasuringPower() ?? false;
		}

		private void SetMeasureResultIfMeasured(PowerMeasureResult result)
		{
			if (result == null)
			{
				return;
			}

			// For a non-default measuring power the ratio is cleared, so a power ratio is shown
			// only for default measurements; the result still replaces MeasureResult.
			if (!MeasureInput.IsDefaultMeasuringPower())
			{
				result.PowerRatio = null;
			}
			MeasureResult = result;
		}

		private void SetCorrectionInput(PowerMeasureResult result)
		{
			bool isMeasureDefault = MeasureInput?.IsDefaultMeasuringPower() ?? false;
			// The uncorrected power from the measurement is carried into the correction input only
			// for default measurements; otherwise it is cleared to null.
			CorrectInput.NoCorrectionPower = isMeasureDefault ? result.NoCorrectionPower : null;
		}

		private void SetErrorMsgIfMeasured(bool isNeedChangeOscillator)
		{
			// The error text changes only for default measurements; otherwise the previous message
			// stays.
			if (MeasureInput?.IsDefaultMeasuringPower() ?? false)
			{
				ErrorMsg = isNeedChangeOscillator ? LmData.Properties.Resources.RES_NeedExChangeOscillator : string.Empty;
			}
		}

		private void OnLaserPumpTypeIsNone()
		{
			string msg = StringHelper.GetErrorMessage("E2211");
			string title = LmData.Properties.Resources.RES_Error;
			var button = MessageBoxButton.OK;
			var confirmation = new ConfirmationMessage2(msg, title, MessageBoxImage.None, button, MessageBoxResult.OK);
			RaiseMessage("MK_ShowMessageOnLaserPowerChecker", confirmation);
		}

		#endregion

		#region PowerCorrection
		// ===============================================
		// PowerCorrection
		// ===============================================
		public bool AllowEditCorrection
		{
			get { return _allowEditCorrection; }
			private set { SetPropertyValue(value, ref _allowEditCorrection); }
		}
		private bool _allowEditCorrection = false;

		public PowerCorrectionInput CorrectInput
		{
			// Stored as a child object keyed by property name through GetChildren and SetChildren,
			// like the other input and result properties.
			get { return GetChildren<PowerCorrectionInput>(); }
			private set { SetChildren(value, nameof(CorrectInput), true); }
		}

		public PowerCorrectionResult CorrectResult
		{
			get { return GetChildren<PowerCorrectionResult>(); }
			private set { SetChildren(value, nameof(CorrectResult), true); }
		}

		private ICommand _startCorrectPowerCommand = null;

		public ICommand StartCorrectPowerCommand
		{
			get
			{
				return _startCorrectPowerCommand ?? (_startCorrectPowerCommand = CreateCorrectPowerCommand());
			}
		}

		private Navi.Commands.CorrectPowerCommand CreateCorrectPowerCommand()
		{
			// CanExecute follows _isMeasured. The operating hook is subscribed under a tag, so
			// re-creating the command replaces the earlier subscription instead of adding a second
			// one.
			var command = MarkerOperationCommands.GetInstance().CreateCommand<CorrectPowerCommand>(
						p => StartCorrection()
					,	p => CanStartCorrection()
					);

			string tag = "CorrectPowerCommand_Operating";
			this.RemoveTaggedDisposable(tag);
			this.AddTaggedDisposable(tag, command.SubscribeOperating((s, e) => OnStartOperating(s, e)));

			return command;
		}

		private bool CanStartCorrection()
		{
			// True only after a completed measurement that used the default measuring power;
			// Initialize clears it again.
			return _isMeasured;
		}

		private void StartCorrection()
		{
			// Captures the input now, so the deferred dialog uses this instance even if Initialize
			// later replaces CorrectInput.
			var input = CorrectInput;
			if (input == null) { return; }

			// The dialog is deferred to ContextIdle priority, and the using block disposes the
			// measuring view model once RaiseMessage returns.
			DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
			{
				using (var vm = new PowerMeasuringViewModel() {
						StartProcessing = host => StartCorrection(host, input)
					,	CompleteProcessing = host => OnCorrectionCompleted(host)
					,	CancelProcessing = host => { if (host != null) { host.CancelCorrectPower(); }}
				})
				{
					var message = new GenericInteractionMessage<Object>(vm);
					RaiseMessage("MK_ShowPowerMeasuringDialogOnPowerChecker", message);
				}
			}));
		}

		private void StartCorrection(IControlHost host, PowerCorrectionInput input)
		{
			// Auto mode ignores CorrectionRatio and Manual passes it to the host. Any other mode,
			// or a null host, starts nothing.
			switch (input.CorrectionMode)
			{
				case PowerCorrectionMode.Auto:
					host?.StartAutoPowerCorrection();
					break;
				
				case PowerCorrectionMode.Manual:
					host?.StartPowerCorrection(input.CorrectionRatio);
					break;
			}
		}

		private void OnCorrectionCompleted(IControlHost host)
		{
			if (host == null)
			{
				return;
			}

			// While correction is still running, or when no result comes back, the returned object
			// is disposed and the previous CorrectResult stays.
			PowerCorrectionResult result = host.GetCorrectedPower(out bool isCorrecting);
			if(isCorrecting || result == null)
			{
				result?.Dispose();
				return;
			}

			CorrectResult = result;
			// Keeps the displayed current correction in step, for example a ratio of 950 shows as
			// 95.
			InnerCurrentPowerCorrection = result.CorrectionRatio;
		}

		private PowerCorrectionResult GetPrevCorrectResult(IControlHost ctrlHost)
		{
			var result = ctrlHost?.GetCorrectingPower();
			if (result == null)
			{
				result = new PowerCorrectionResult();
			}
			return result;
		}

		private void SyncCorrectedPower(PowerCorrectionResult result, int? correctionPower)
		{
			// A missing correction power leaves the result untouched; otherwise it is kept only
			// for default measurements and cleared to null for custom ones.
			if (result == null || correctionPower == null)
			{
				return;
			}
			bool isMeasureDefault = MeasureInput?.IsDefaultMeasuringPower() ?? false;
			result.CorrectionPower = isMeasureDefault ? correctionPower : null;
		}

		#endregion


		#region PowerMeasure
		// ===============================================
		// PowerMeasure
		// ===============================================
		public bool AllowEditMeasure
		{
			get { return _allowEdtitMeasure; }
			private set { SetPropertyValue(value, ref _allowEdtitMeasure); }
		}
		private bool _allowEdtitMeasure = false;

		public int? CurrentPowerCorrection
		{
			// The getter divides the raw value by ten and truncates: 1005 gives 100.5 and shows as
			// 100. The setter multiplies by ten, so 100 stores 1000. Null stays null both ways.
			get => (int?)(InnerCurrentPowerCorrection * 0.1);
			set => InnerCurrentPowerCorrection = (int?)(value * 10.0);
		}

		internal int? InnerCurrentPowerCorrection
		{
			get { return _currentPowerCorrection; }
			set
			{
				_currentPowerCorrection = value;
				// Raises the change under the public name, since only the scaled
				// CurrentPowerCorrection carries a notification.
				RaisePropertyChanged(nameof(CurrentPowerCorrection));
			}
		}

		/// <summary>
		/// Holds 0 until Initialize loads the host's value.
		/// </summary>
		private int? _currentPowerCorrection = 0;

		public PowerMeasureInput MeasureInput
		{
			get { return GetChildren<PowerMeasureInput>(); }
			private set
			{
				//MeasureInputを切り替える前にEventをUnSubscribe
				string tag = "MeasureInput_PropertyChanged";
				// Same tagged pattern: the old input's listener goes away before the new input is
				// watched and stored.
				this.RemoveTaggedDisposable(tag);

				if (value != null)
				{
					var listener = EventListenerFactory.CreatePropertyChangedEventListener(value, OnMeasureInputPropertyChanged, true);
					this.AddTaggedDisposable(tag, listener);
				}

				SetChildren(value, nameof(MeasureInput), true);
			}
		}

		private void OnMeasureInputPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var input = sender as PowerMeasureInput;
			// Only a change of MeasureType to Customize shows the notice; switching back to
			// another type shows nothing.
			if (input != null && e.PropertyName == nameof(input.MeasureType))
			{
				if (input.MeasureType == PowerMeasureType.Customize)
				{
					ShowConfirmationCustomizing();
				}
			}
		}

		private void ShowConfirmationCustomizing()
		{
			string msg = LmData.Properties.Resources.RES_ConfirmLaserSettingCustom;
			string title = LmData.Properties.Resources.RES_Confirmation;
			var button = MessageBoxButton.OK;
			// A one-button notice whose response is not read.
			var confirmation = new ConfirmationMessage2(msg, title, MessageBoxImage.None, button, MessageBoxResult.Yes);
			RaiseMessage("MK_ShowMessageOnLaserPowerChecker", confirmation);
		}

		public PowerMeasureResult MeasureResult
		{
			get { return GetChildren<PowerMeasureResult>(); }
			private set { SetChildren(value, nameof(MeasureResult), true); }
		}

		public string ErrorMsg
		{
			get { return _errorMsg; }
			private set { SetPropertyValue(value, ref _errorMsg); }
		}
		private string _errorMsg = null;

		private ICommand _showDetectionLevelEditorCommand = null;

		public ICommand ShowDetectionLevelEditorCommand
		{
			get { return CreateRelayCommand(ref _showDetectionLevelEditorCommand
						, p => ShowDetectionLevelEditor()
						, p => CanShowDetectionLevelEditor()
					);
			}
		}

		private ICommand _startMeasurePowerCommand = null;

		public ICommand StartMeasurePowerCommand
		{
			get
			{
				return _startMeasurePowerCommand ?? (_startMeasurePowerCommand = CreateMeasurePowerCommand());
			}
		}

		private Navi.Commands.MeasurePowerCommand CreateMeasurePowerCommand()
		{
			var command = MarkerOperationCommands.GetInstance().CreateCommand<MeasurePowerCommand>(
							p => StartMeasure()
						,	p => true
						);

			string tag = "MeasurePowerCommand_Operating";
			this.RemoveTaggedDisposable(tag);
			this.AddTaggedDisposable(tag, command.SubscribeOperating((s, e) => OnStartOperating(s, e)));

			return command;
		}

		private void StartMeasure()
		{
			// The same captured input sets the laser power and is handed to OnMeasureCompleted, so
			// the completion logic judges the measurement that actually ran.
			var input = MeasureInput;
			if (input == null) { return; }

			DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
             {
                 using (var vm = new PowerMeasuringViewModel() {
						  StartProcessing = host => { if (host != null) { host.MeasurePower(input.LaserPower); }}
					  ,	CompleteProcessing = host => OnMeasureCompleted(host,input)
					  ,	CancelProcessing = host => { if (host != null) { host.CancelMeasurePower(); }}
				 })
                 {
                     var message = new GenericInteractionMessage<Object>(vm);
                     RaiseMessage("MK_ShowPowerMeasuringDialogOnPowerChecker", message);
                 }
             }));
		}

		private bool CanShowDetectionLevelEditor()
		{
			// Requires a measure result and admin edit mode.
			return (MeasureResult != null && _isEditAsAdmin);
		}

		private void ShowDetectionLevelEditor()
		{
			if (!CanShowDetectionLevelEditor())
			{
				return;
			}

			// Local copy so the ApplyAction closure keeps updating this result object even if
			// MeasureResult is replaced later.
			var measResult = MeasureResult;
			if (measResult == null)
			{
				return;
			}

			using (var vm = new PowerDropDetectionLevelEditorViewModel()) 
			{ 
				vm.InnerDetectionLevel = measResult.PowerDropDetectionLevel;
				// Writes the new level into the captured result and to whichever control host is
				// selected when Apply runs; with no host, only the result changes.
				vm.ApplyAction = (val) =>
				{
					// パワー低下検出レベルの保存
					measResult.PowerDropDetectionLevel = val;

					var ctrlHost = SelectedHostHolder.SelectedControlHost;
					if (ctrlHost != null)
					{
						ctrlHost.SetPowerDropDetectionLevel(val);
					}
				};

				var message = new GenericInteractionMessage<Object>(vm);
				// The editor view model is disposed when the using block ends after RaiseMessage
				// returns.
				RaiseMessage("MK_ShowDetectionLevelEditorOnLaserPowerChecker", message);
			}
		}

		#endregion
	}
}
