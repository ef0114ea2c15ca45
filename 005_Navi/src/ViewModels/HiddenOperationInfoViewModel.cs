/*
 * Shows read-only host operation data. InternalRefreshContents rebuilds a manufacture reserve
 * table from the environment setting. It wraps that table in two name-filtered views, one for
 * operation info and one for special settings, and takes over the oscillator alarm info.
 * Separately, Initialize subscribes to status refreshes from the selected control host, and each
 * refresh can update the oscillator error signal. Both oscillator paths are gated by the Allow
 * flags that UpdateLimitations sets, so those flags decide whether oscillator data is shown at
 * all.
 */
using System.Windows.Input;
using System.Windows;
using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// 隠し運用情報の参照ページの ViewModel クラスです。
	/// </summary>
	/// <seealso cref="EnvironmentSettingViewModelBase"/>
	public class HiddenOperationInfoViewModel : EnvironmentSettingViewModelBase
	{
		#region Constructors

		public HiddenOperationInfoViewModel()
			: base()
		{
			// Starts with signal value 0 so RefreshOscillatorErrorSignal always has an object to
			// compare against and update. Within this class the instance is never replaced
			// afterwards.
			CurrentOscillatorErrorSignal = new OscillatorErrorSignal(0);
		}

		#endregion

		#region Properties

		/// <summary>
		/// 現在製造用システム予約テーブルを取得します。
		/// </summary>
		ManufactureSystemReserveInfo CurrentManufactureParameters
		{
			// Kept private because it is only the shared source that RefreshOperationInfo and
			// RefreshSpecialSettings wrap for the view.
			get { return GetChildren<ManufactureSystemReserveInfo>(); }
			set { SetChildren(value, nameof(CurrentManufactureParameters), false); }
		}

		/// <summary>
		/// 現在運用動作情報に関するプロパティを取得します。
		/// </summary>
		public NameFilteredObject CurrentOperationInfo
		{
			get { return GetChildren<NameFilteredObject>(); }
			private set { SetChildren(value); }
		}

		/// <summary>
		/// 現在特殊設定に関するプロパティを取得します。
		/// </summary>
		public NameFilteredObject SpecialSettings
		{
			get { return GetChildren<NameFilteredObject>(); }
			private set { SetChildren(value); }
		}

		#endregion

		#region CurrentOscillatorAlarmInfo

		OscillatorAlarmInfo _currentOscillatorAlarmInfo;

		/// <summary>
		/// 現在オシレータアラーム情報を取得します。
		/// </summary>
		public OscillatorAlarmInfo CurrentOscillatorAlarmInfo
		{
			get { return _currentOscillatorAlarmInfo; }
			private set { SetPropertyValue(value, ref _currentOscillatorAlarmInfo); }
		}

		#endregion

		#region CurrentOscillatorErrorSignal

		OscillatorErrorSignal _currentOscillatorErrorSignal;

		/// <summary>
		/// 現在オシレータから受信したエラー信号を取得します。
		/// </summary>
		public OscillatorErrorSignal CurrentOscillatorErrorSignal
		{
			get { return _currentOscillatorErrorSignal; }
			private set { SetPropertyValue(value, ref _currentOscillatorErrorSignal); }
		}

		#endregion

		#region CommandProperties

		ICommand showOscillatorErrorLogCommand;

		/// <summary>
		/// 「オシレーターエラー履歴」ボタンに指定されたコマンドを取得します。
		/// </summary>
		public ICommand ShowOscillatorErrorLogCommand => CreateRelayCommand(ref showOscillatorErrorLogCommand, p => ShowOscillatorErrorLog(), p => CanShowOscillatorErrorLog());

		#endregion

		#region Allowables

		bool _allowOscillatorInfo;

		/// <summary>
		/// オシレータ情報の表示を許可するかどうかを取得します。
		/// </summary>
		public bool AllowOscillatorInfo
		{
			get { return _allowOscillatorInfo; }
			private set { SetPropertyValue(value, ref _allowOscillatorInfo); }
		}

		bool _allowOscillatorErrorSignal;

		/// <summary>
		/// オシレータエラー信号の表示を許可するかどうかを取得します。
		/// </summary>
		public bool AllowOscillatorErrorSignal
		{
			get { return _allowOscillatorErrorSignal; }
			private set { SetPropertyValue(value, ref _allowOscillatorErrorSignal); }
		}

		#endregion

		#region Methods

		internal override void UpdateLimitations()
		{
			AllowOscillatorInfo = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_OSCILLATOR_INFO);
			// Error signals come from live host status, so they also need an online host. When
			// oscillator info is unsupported, both flags are false.
			AllowOscillatorErrorSignal = (AllowOscillatorInfo && (SelectedHostHolder.IsOnline));
		}

		protected override void InternalRefreshContents(EnvironmentSetting env)
		{
			// Order matters: the two filtered views are built from CurrentManufactureParameters,
			// so it must be rebuilt first. A null env clears the table and both views.
			RefreshManufactureParameters(env);
			RefreshOperationInfo(CurrentManufactureParameters);
			RefreshSpecialSettings(CurrentManufactureParameters);
			RefreshOscillatorAlarmInfo(env);
		}

		internal void Initialize()
		{
			// A null selected host only removes an earlier subscription.
			var ctrlHost = SelectedHostHolder.SelectedControlHost;
			SubscribeHostStatusRefreshed(ctrlHost);
		}

		void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
		{
			string tag = "IControlHost_HostStatusRefreshed";
			// Removing by tag first keeps at most one listener, so calling Initialize again does
			// not add a second handler.
			RemoveTaggedDisposable(tag);
			if (ctrlHost != null)
			{
				var disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
				AddTaggedDisposable(tag, disposable);
			}
		}

		void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
		{
			RefreshOscillatorErrorSignal(e.NewStatus);
		}

		void RefreshManufactureParameters(EnvironmentSetting env)
		{
			SystemReserveSetting orgParams = env?.SystemReserveSetting;
			if (orgParams != null)
			{
				var newParams = new ManufactureSystemReserveInfo();
				// If Initialize throws, the half-built table is disposed and the exception
				// propagates, leaving the previous CurrentManufactureParameters in place.
				try
				{
					newParams.Initialize(orgParams);
				}
				catch
				{
					((ObservableObject)newParams).Dispose();
					throw;
				}

				CurrentManufactureParameters = newParams;
			}
			else
			{
				CurrentManufactureParameters = null;
			}
		}

		void RefreshOperationInfo(ManufactureSystemReserveInfo info)
		{
			if (info != null)
			{
				// Exposes only the 13 properties named in OperationInfoPropertyNames.
				CurrentOperationInfo = new NameFilteredObject(info, OperationInfoPropertyNames);
			}
			else
			{
				CurrentOperationInfo = null;
			}
		}

		void RefreshSpecialSettings(ManufactureSystemReserveInfo info)
		{
			if (info != null)
			{
				SpecialSettings = new NameFilteredObject(info, SpecialSettingsPropertyNames);
			}
			else
			{
				SpecialSettings = null;
			}
		}

		void RefreshOscillatorAlarmInfo(EnvironmentSetting env)
		{
			var orgInfo = env?.OscillatorAlarmInfo;
			// When the function limit forbids oscillator info, the alarm info is cleared even if
			// the environment carries one.
			if (AllowOscillatorInfo && (orgInfo != null))
			{
				OscillatorAlarmInfo oldValue = CurrentOscillatorAlarmInfo;
				CurrentOscillatorAlarmInfo = orgInfo;

				// The view is told to redraw only when NeedsForceRefresh judges the old and new
				// instances different enough.
				if (NeedsForceRefresh(oldValue, CurrentOscillatorAlarmInfo))
				{
					var messageObject = new Livet.Messaging.GenericInteractionMessage<bool>(true);
					RaiseMessage("MK_RefreshOscillatorAlarmInfo", messageObject);
				}
			}
			else
			{
				CurrentOscillatorAlarmInfo = null;
			}
		}

		void RefreshOscillatorErrorSignal(HostStatus status)
		{
			// A null status or a disallowed signal leaves the current value untouched; unlike the
			// alarm info, it is not cleared.
			if (AllowOscillatorErrorSignal && (status != null))
			{
				// The signal object is changed in place, so no property-change notification fires.
				// The MK_RefreshOscillatorErrorSignal message is how the view learns of the
				// change, and it is sent only when the value differs.
				if (CurrentOscillatorErrorSignal.OscillatorSignals != status.OscillatorSignals)
				{
					CurrentOscillatorErrorSignal.OscillatorSignals = status.OscillatorSignals;

					var messageObject = new Livet.Messaging.GenericInteractionMessage<bool>(true);//中身は利用しない。
					RaiseMessage("MK_RefreshOscillatorErrorSignal", messageObject);
				}
			}
		}

		void ShowOscillatorErrorLog()
		{
			if (CanShowOscillatorErrorLog() == false)
			{
				return;
			}

			// The log viewer model exists only while RaiseMessage runs and is disposed as soon as
			// it returns.
			using (var vm = new OscillatorErrorLogViewerViewModel())
			{
				vm.Initialize(SelectedHostHolder.SelectedHost);

				var messageObject = new Livet.Messaging.GenericInteractionMessage<object>(vm);
				RaiseMessage("MK_ShowOscillatorErrorLog", messageObject);
			}
		}

		bool CanShowOscillatorErrorLog()
		{
			// The command is always enabled, so the guard in ShowOscillatorErrorLog never returns
			// early.
			return true;
		}

		#endregion

		#region Constants

		/// <summary>
		/// Names passed to NameFilteredObject to choose which properties of the reserve table the
		/// operation info view shows.
		/// </summary>
		static readonly string[] OperationInfoPropertyNames =
		{
			"metric_main_power_time",
			"metric_head_reiki_time",
			"metric_head_laser_time",
			"metric_head_shutter_count",
			"metric_head_gsht_count",
			"metric_main_power_count",
			"metric_head_test_count",
			"metric_head_trig_count",
			"metric_galm_dist",
			"metric_galn_dist",
			"metric_head_fan0_time",
			"metric_main_fan0_time",
			"metric_intercnt",
		};

		static readonly string[] SpecialSettingsPropertyNames =
		{
			"init_config_service_ignore",
			"ctrl_temp_warning_enable"
		};

		#endregion
	}
}
