/*
 * Backs a calibration dialog for a marker unit's adjustment values. Initialize stores the target
 * environment, decides from the online state whether marker operations and file selection are
 * allowed, and records the calibration item's property names for validation. Activation reloads
 * the item from the environment's system reserve setting and keeps a copy as a snapshot. Apply
 * writes the edited item to the control host only when it differs from that snapshot and passes
 * validation, then renews the snapshot. Opening the test mark dialog or closing asks Yes/No/Cancel
 * to apply, discard or stay when the item has unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;

using LmCore;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Utility;

using LmData.Properties;

using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using SM = Navi.Utilities.InteractionMessageType;

#pragma warning disable 0169

namespace Navi.ViewModels {
	public class FaybUnitCalibratorViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
	{
		/// <summary>
		/// Set by Initialize; while it is null Refresh loads nothing.
		/// </summary>
		private EnvironmentSetting _targetEnv;
		/// <summary>
		/// Supplied by the caller and invoked after a successful Apply and again when the view
		/// closes.
		/// </summary>
		private readonly Action _refreshEnvContents;
		/// <summary>
		/// Filled in Initialize with the calibration item's property names; CanApply asks the
		/// item's indexer about each one for an error text.
		/// </summary>
		private readonly List<string> _propertyNames = new List<string>();

		public FaybUnitCalibratorViewModel(Action refreshEnvContents)
		{
			this._refreshEnvContents = refreshEnvContents;
		}

		public event CancelEventHandler WindowCloseRequest;

		/// <summary>
		/// Always true.
		/// </summary>
		public bool IsClosedByPageNavigated { get { return true; } }

		public ICommand ActivateCommand
		{
			get { return CreateRelayCommand(ref _ActivateCommand, _ => Activate()); }
		}
		private ICommand _ActivateCommand;
		public bool IsActivated
		{
			get { return _IsActivated; }
			// Plain field with no change notification.
			set { _IsActivated = value; }
		}
		private bool _IsActivated;

		private void Activate()
		{
			Refresh();
		}

		public FaybUnitCalibrationItem CalibrationItem
		{
			get { return GetChildren<FaybUnitCalibrationItem>("CalibrationItem"); }
			private set { SetChildren(value, "CalibrationItem", true); }
		}
		/// <summary>
		/// Holds the values last loaded or applied; comparing CalibrationItem with it is how
		/// unsaved changes are detected.
		/// </summary>
		private FaybUnitCalibrationItem PrevCalibrationItem
		{
			get { return GetChildren<FaybUnitCalibrationItem>("PrevCalibrationItem"); }
			set { SetChildren(value, "PrevCalibrationItem", false); }
		}

		/// <summary>
		/// マーカー操作を行う画面項目の許可状態を取得または設定します。
		/// </summary>
		public bool AllowMarkerOperations
		{
			get { return _AllowMarkerOperations; }
			private set { this.SetPropertyValue(value, ref _AllowMarkerOperations); }
		}
		private bool _AllowMarkerOperations;


		/// <summary>
		/// ファイル選択系操作を行う画面項目の許可状態を取得または設定します。
		/// </summary>
		public bool AllowSelectFile
		{
			get { return _AllowSelectFile; }
			private set { this.SetPropertyValue(value, ref _AllowSelectFile); }
		}
		private bool _AllowSelectFile;


		/// <summary>
		/// テストマークダイアログを開くコマンドを取得します。
		/// </summary>
		public ICommand OpenTestMarkDialogCommand
		{
			get
			{
				return this.CreateRelayCommand(
					ref this.openTestMarkDialogCommand,
					p => this.OpenTestMarkDialog(),
					p => this.CanOpenTestMarkDialog());
			}
		}
		private ICommand openTestMarkDialogCommand;

		public ICommand ApplyCommand
		{
			get {
				// Created once on first access through MarkerOperationCommands, with Apply and
				// CanApply taking the command parameter as the host status.
				return (this.applyCommand != null) ? this.applyCommand
					: this.applyCommand = MarkerOperationCommands.GetInstance().CreateCommand<ApplyFaybUnitCalibrationCommand>(p => this.Apply(p), p => this.CanApply(p));
			}
		}
		private ICommand applyCommand;

		public ICommand ResetCommand
		{
			get
			{
				return this.CreateRelayCommand(
					ref this.resetCommand,
					p => this.Reset(),
					p => this.CanReset());
			}
		}
		private ICommand resetCommand;

		public ICommand CloseCommand
		{
			get { return this.closeCommand ?? (this.closeCommand = this.CreateCloseCommand()); }
		}
		private ICommand closeCommand;

		public ICommand ShowMarkFileSelectorCommand
		{
			get { return this._showMarkFileSelectorCommand; }
			private set { this.SetPropertyValue(value, ref this._showMarkFileSelectorCommand); }
		}
		private ICommand _showMarkFileSelectorCommand;

		/// <summary>
		/// ビューモデルの初期化を行います。
		/// </summary>
		/// <param name="targetEnv">設定対象の環境設定</param>
		internal void Initialize(EnvironmentSetting targetEnv)
		{
			this._targetEnv = targetEnv;
			// Marker operations are allowed only while the host connection is online.
			var allowMarkerOperations = (HostConnectionType.Online == HostStatusMonitor.GetInstance().HostStatus.ConnectionType);
			this.AllowMarkerOperations = allowMarkerOperations;
			// The constructor gets the inverse flag: offline gives AllowMarkerOperations false, so
			// the item is built with true.
			this.CalibrationItem = new FaybUnitCalibrationItem(!this.AllowMarkerOperations);
			this._propertyNames.AddRange(PropertyNameHelper.GetCurrentPropertyDescriptors(this.CalibrationItem).Select(d => d.Name).ToArray());

			// File selection also needs the host online, plus the UserFileOperate function to be
			// supported.
			this.AllowSelectFile = (allowMarkerOperations && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.UserFileOperate));
			if (this.AllowSelectFile)
			{
				this.SetNewShowMarkFileSelectorCommand(SelectedHostHolder.SelectedControlHost);
			}
		}

		private bool CanOpenTestMarkDialog()
		{
			return this.AllowMarkerOperations;
		}

		private void OpenTestMarkDialog()
		{
			if(!this.CanOpenTestMarkDialog())
				return;

			// EndEdit returns false only when the user cancels the apply prompt, and then the test
			// mark dialog stays closed.
			if (!this.EndEdit())
				return;

			this.ShowTestMarkDialog();
		}

		private bool CanApply()
		{
			var hostStatus = HostStatusMonitor.GetInstance().HostStatus;
			return this.CanApply(hostStatus);
		}

		private bool CanApply(ObservableHostStatus hostStatus)
		{
			if((this.AllowMarkerOperations == false) || (hostStatus == null))
				return false;

			var item = this.CalibrationItem;
			if(item != null)
			{
				foreach (var name in this._propertyNames)
				{
					// Any non-empty string for a recorded property name counts as a validation
					// error and blocks applying.
					if (!string.IsNullOrEmpty(item[name]))
						return false;
				}
			}

			return this.InnerCanApply(hostStatus);
		}

		private bool InnerCanApply(ObservableHostStatus hostStatus)
		{
			var currentMp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

			// FAYB42の場合は、オーバードライブ状態ではマーカーユニット調整値を適用不可と判定
			if (1 == currentMp.LaserType && LaserPumpType.Pumped == hostStatus.LaserPumpStatus)
			{
				return false;
			}

			// Outside that pumped case, admin edit permission decides.
			return CommonFeatures.CanEditByAdmin;
		}

		private void Apply()
		{
			var hostStatus = HostStatusMonitor.GetInstance().HostStatus;
			this.Apply(hostStatus);
		}

		/// <summary>
		/// CanApply is checked again through the parameterless overload, which reads the current
		/// host status itself.
		/// </summary>
		private void Apply(ObservableHostStatus hostStatus)
		{
			if(!this.CanApply())
				return;

			if (FaybUnitCalibrationItemEqualityComparer.Default.Equals(this.CalibrationItem, this.PrevCalibrationItem))
				return;

			// With no control host nothing is written, yet the snapshot is still renewed and the
			// refresh callback still runs.
			hostStatus.ControlHost?.WriteFaybUnitCalibrationItem(this.CalibrationItem, this._targetEnv);

			// A copy is stored so further edits to CalibrationItem leave the snapshot unchanged.
			this.PrevCalibrationItem = new FaybUnitCalibrationItem(this.CalibrationItem);
			this._refreshEnvContents?.Invoke();
		}

		private bool CanReset()
		{
			// Reset follows the same rule as closing: the pump and admin checks only, without the
			// online or validation checks.
			return this.CanClose();
		}

		private void Reset()
		{
			if(!this.CanReset())
				return;

			// The snapshot is left alone, so reset values that differ from it count as unsaved
			// changes.
			this.CalibrationItem.InitializeValues();
		}

		private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
		{
			this.WindowCloseRequest?.Invoke(sender, e);
		}

		private void Refresh()
		{
			if(CommonFeatures.CanSave() && (this._targetEnv != null))
			{
				// Loads only when saving is possible and Initialize has set the environment; the
				// new item replaces the old and is copied as the snapshot.
				var item = new FaybUnitCalibrationItem(SelectedHostHolder.IsBackupEdit);
				item.GetFromSystemReserveSetting(this._targetEnv.SystemReserveSetting);
				this.CalibrationItem = item;
				this.PrevCalibrationItem = new FaybUnitCalibrationItem(item);
			}
		}

		private bool EndEdit()
		{
			if(FaybUnitCalibrationItemEqualityComparer.Default.Equals(this.CalibrationItem, this.PrevCalibrationItem))
			{
				return true;
			}

			// When applying is not possible the edit ends without a prompt and the changes stay on
			// screen.
			if (!this.CanApply())
			{
				return true;
			}

			// Yes applies, No reloads from the environment, and a null result leaves editing open
			// by returning false.
			var result = ConfirmApplySetting();
			if(result != null)
			{
				if(result ?? false)
				{
					this.Apply();
				}
				else
				{
					this.DiscardChanges();
				}
				return true;
			}

			return false;
		}

		private void DiscardChanges()
		{
			this.Refresh();
		}

		/// <summary>
		/// マーキング品質確認ダイアログを表示します。
		/// </summary>
		private void ShowTestMarkDialog()
		{
			var viewModel = new MarkingQualityCheckerViewModel(true);
			// If setup throws, the dialog view model is disposed before the exception propagates.
			try
			{
				viewModel.IsTestMarking = true;
				viewModel.Initialize();
			}
			catch
			{
				viewModel.Dispose();
				throw;
			}

			// ダイアログを表示。
			var message = new GenericInteractionMessage<object>(viewModel);
			this.RaiseMessage(SM.ShowMarkingQualityChecker, message);
		}

		private void SetNewShowMarkFileSelectorCommand(IControlHost ctrlHost)
		{
			const string TaggedDisposableName = "FaybUnitCalibratorViewModel_ShowMarkFileSelectorCommand";

			this.RemoveTaggedDisposable(TaggedDisposableName);

			if (ctrlHost == null)
			{
				this.ShowMarkFileSelectorCommand = null;
				return;
			}

			var command = MarkerOperationCommands.GetInstance().CreateCommand<ShowFileSelectorCommand>(p => this.ShowMarkFileSelector(), p => this.CanShowMarkFileSelector());

			if (command != null)
			{
				// Removing this tag clears the property first and then abandons the old command.
				this.AddTaggedDisposable(TaggedDisposableName, new AnonymousDisposable(() =>
				{
					var dummy = this.ShowMarkFileSelectorCommand;
					this.ShowMarkFileSelectorCommand = null;
					(dummy as ShowFileSelectorCommand)?.Abandon();
				}));
			}
			this.ShowMarkFileSelectorCommand = command;
		}
		private bool CanShowMarkFileSelector()
		{
			return SelectedHostHolder.IsOnline;
		}
		private void ShowMarkFileSelector()
		{
			if (!this.CanShowMarkFileSelector())
				return;

			// The selector view model is disposed once RaiseMessage returns.
			using (var viewModel = new MarkFileSelectorViewModel(false))
			{
				viewModel.Initialize(true);

				viewModel.SelectFileAction = result =>
				{
					// メッセージを再登録
					var messengerHelper = this.CreateMessengerProxy();
					// The confirm token is registered again each time a file is chosen, mapping it
					// to this dialog's message key.
					messengerHelper.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessageOnFaybUnitCalibrator");

					var selectionProcess = new CurrentFileSelectionProcess(messengerHelper);
					selectionProcess.SelectFile(result.FileNo, result.FileInfo);
				};

				var message = new GenericInteractionMessage<object>(viewModel);
				this.RaiseMessage("MK_ShowMarkFileSelectorOnFaybUnitCalibrator", message);
			}
		}

		private ICommand CreateCloseCommand()
		{
			const string TaggedDisposableName = "FaybUnitCalibratorCloseCommand_Operating";

			this.RemoveTaggedDisposable(TaggedDisposableName);

			var command = new OperatingDialogCloseCommand(p => this.CloseView(), p => this.CanClose());

			if (command != null)
			{
				// While the close command runs, its Operating event calls CloseCommandOperating,
				// which may cancel the close.
				this.AddTaggedDisposable(TaggedDisposableName, command.SubscribeOperating(this.CloseCommandOperating));
			}
			return command;
		}

		private void CloseView()
		{
			// The environment contents are refreshed before the close request goes out.
			this._refreshEnvContents?.Invoke();
			this.RaiseWindowCloseRequest(this, new CancelEventArgs());
		}

		private bool CanClose()
		{
			var hostStatus = HostStatusMonitor.GetInstance().HostStatus;      // 単一実体化されたオブジェクトを返す
			return this.InnerCanApply(hostStatus);
		}

		/// <summary>
		/// 閉じるコマンド実行中にこの画面の終了が要求されたときに、
		/// 画面のデータを保存するかの確認ダイアログを表示し、
		/// ユーザーの意思を確認します。
		/// </summary>
		private void CloseCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
		{
			// 編集終了ダイアログを表示する前に、編集終了中に状態が変化していないか確認する
			if (FaybUnitCalibrationItemEqualityComparer.Default.Equals(this.CalibrationItem, this.PrevCalibrationItem))
				return;

			// A null result sets e.Cancel, so the close stops; Yes applies and No reloads before
			// closing.
			var result = ConfirmApplySetting();
			if(result != null)
			{
				if(result ?? false)
				{
					this.Apply();
				}
				else
				{
					this.DiscardChanges();
				}
			}
			else
			{
				e.Cancel = true;
			}
		}

		private bool? ConfirmApplySetting()
		{
			var _message = StringHelper.GetErrorMessage("E2086");
			var _caption = Resources.RES_Confirmation;
			var _icon = System.Windows.MessageBoxImage.None;

			// Cancel is the default button; callers treat a null response, including a missing
			// one, as cancel.
			var r = new ConfirmationMessage2(_message, _caption, _icon, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxResult.Cancel);
			return MessengerHelper.GetResponse(SM.ShowMessage, r)?.Response;
		}
	}
}
