/*
 * Builds and refreshes a monitor of I/O terminal states for the selected control host. Initialize
 * fills four row lists (controller inputs, controller outputs, IO board inputs and IO board
 * outputs) and subscribes to host connect and disconnect events. Each connect subscribes to that
 * host's status refreshes and rebuilds the lists, because the terminal keys depend on the host's
 * series. While IsVisible is set, each status refresh pushes the new TerminalOutput into every
 * row. A disconnect drops the status subscription and resets every row, and the Close command
 * raises WindowCloseRequest for the view to act on.
 */
using LmCore;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet.Commands;
using Navi.Utilities;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Navi.ViewModels
{
	public class IoCheckMonitorViewModel : ViewModelBase, IWindowCloseRequester
	{
		#region IWindowCloseRequester メンバー

		/// <summary>
		/// Raised by RaiseWindowCloseRequest. Close raises it with the view model as sender and a
		/// CancelEventArgs whose Cancel starts false.
		/// </summary>
		public event CancelEventHandler WindowCloseRequest;

		/// <summary>
		/// Returns true unconditionally, so this requester always reports that page navigation
		/// closes its window.
		/// </summary>
		public bool IsClosedByPageNavigated
		{
			get { return true; }
		}

		#endregion

		#region フィールド

		/// <summary>
		/// Backing fields for the four row lists. Each stays null until InitializeTerminals assigns
		/// it, and the setter callbacks can clear it again, which is why UpdateTerminals and
		/// ResetTerminals skip null lists.
		/// </summary>
		DispatcherCollectionEx<TerminalViewModel> _inputTerminals = null;
		DispatcherCollectionEx<TerminalViewModel> _outputTerminals = null;
		DispatcherCollectionEx<TerminalViewModel> _ioInTerminals = null;
		DispatcherCollectionEx<TerminalViewModel> _ioOutTerminals = null;

		#endregion

		#region プロパティ
		public DispatcherCollectionEx<TerminalViewModel> InputTerminals
		{
			get
			{ return _inputTerminals; }
			private set
			{
				// The callback given to SetPropertyValue calls Abandon on whatever collection the
				// field holds when the callback runs, and Abandon's continuation sets the field to
				// null. The other three lists repeat the same pattern.
				SetPropertyValue(value, ref _inputTerminals,
					() =>
					{
						_inputTerminals.Abandon(() => { _inputTerminals = null; });
					});
			}
		}

		public DispatcherCollectionEx<TerminalViewModel> OutputTerminals
		{
			get
			{ return _outputTerminals; }
			private set
			{
				SetPropertyValue(value, ref _outputTerminals,
					() =>
					{
						_outputTerminals.Abandon(() => { _outputTerminals = null; });
					});
			}
		}

		public DispatcherCollectionEx<TerminalViewModel> IoInTerminals
		{
			get
			{ return _ioInTerminals; }
			private set
			{
				SetPropertyValue(value, ref _ioInTerminals,
					() =>
					{
						_ioInTerminals.Abandon(() => { _ioInTerminals = null; });
					});
			}
		}

		public DispatcherCollectionEx<TerminalViewModel> IoOutTerminals
		{
			get
			{ return _ioOutTerminals; }
			private set
			{
				SetPropertyValue(value, ref _ioOutTerminals,
					() =>
					{
						_ioOutTerminals.Abandon(() => { _ioOutTerminals = null; });
					});
			}
		}




		/// <summary>
		/// IO Monitor表示状態ON/OFF
		/// </summary>
		bool _isVisible;
		/// <summary>
		/// Set from outside and read only by OnHostStatusRefreshedInternal. While it is false,
		/// status refreshes are ignored and the rows keep the values they already show.
		/// </summary>
		public bool IsVisible
		{
			private get { return _isVisible; }
			set
			{
				_isVisible = value;
			}
		}

		ICommand _closeCommand = null;
		/// <summary>
		/// Built through CreateRelayCommand with _closeCommand as its store. Executing it ignores
		/// the parameter and calls Close.
		/// </summary>
		public ICommand CloseCommand
		{
			get
			{
				return CreateRelayCommand(ref _closeCommand,
					p =>
					{
						Close();
					});
			}
		}

		#endregion


		/// <summary>
		/// Builds the lists once unconditionally, so the view has rows even with no host, and then
		/// subscribes to connect and disconnect events.
		/// </summary>
		internal void Initialize()
		{
			InitializeTerminals();
			SubscribeHostDisconnected(OnHostDisconnected);
			SubscribeHostConnected(OnHostConnected);
			// A host already selected when this runs is handled the same way OnHostConnected
			// handles a new one: subscribe to its status refreshes and rebuild the lists for its
			// series. In that case the lists are built twice.
			IControlHost host = SelectedHostHolder.SelectedControlHost;
			if (host != null)
			{
				SubscribeHostStatusRefreshed(host);
				InitializeTerminals();
			}
		}

		/// <summary>
		/// Rows are positional. The LP-GS series keeps the base keys and uses NC or RESERVED for
		/// rows it lacks, while every other series swaps in the _GS variants. A row is added either
		/// way, so row numbers stay the same across series.
		/// </summary>
		void InitializeTerminals()
		{
			// With no selected host the series name is the empty string, and isLpGs is whatever
			// CompareOrdinal returns for it. Every later key choice in this method depends on
			// isLpGs.
			string seriesName = SelectedHostHolder.SelectedControlHost?.SeriesName ?? string.Empty;
			bool isLpGs = Constants.Default.SeriesNameLpGs.CompareOrdinal(seriesName);

			// Input
			var inputTerminals = new DispatcherCollectionEx<TerminalViewModel>();
			inputTerminals.Update(target =>
			{
				// The defaults are the LP-GS keys, in which rows the series lacks show as NC or
				// Reserved, and the block below swaps in the _GS keys for other series. Example:
				// row 7 is NC on LP-GS and IN3_TIMING_EXT3_TR_IN_GS on other series.
				TerminalKey external3TiggerIn = TerminalKey.NC;
				TerminalKey timingResetIn = TerminalKey.IN3_TIMING_RESET_IN;
				TerminalKey timingPresetIn = TerminalKey.IN3_TIMING_PO_PRESET_IN;
				TerminalKey external3TrOut = TerminalKey.NC;
				TerminalKey instructionIn = TerminalKey.NC;
				TerminalKey externalEntranceLightIn = TerminalKey.Reserved;
				if (!isLpGs)
				{
					external3TiggerIn = TerminalKey.IN3_TIMING_EXT3_TR_IN_GS;
					timingResetIn = TerminalKey.IN3_TIMING_RESET_IN_GS;
					timingPresetIn = TerminalKey.IN3_TIMING_PO_PRESET_IN_GS;
					external3TrOut = TerminalKey.TIMING_OUT3_GS;
					instructionIn = TerminalKey.INPUT_INSTRUCTION_IN_GS;
					externalEntranceLightIn = TerminalKey.ENTRANCE_PE_SENSOR_GS;
				}

				// Every row takes a number, NC and RESERVED rows included. The 20 input rows are
				// numbered 1 to 20.
				int noCount = 1;//全で行のナンバリングを行う為、インクリメント

				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_MARKING_START_AND_END_IN));    //IN1_MARKING_START_AND_END_IN 
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_MARKING_RESTART_IN));           //IN1_MARKING_RESTART_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_HV_START_AND_END_IN));          //IN1_HV_START_AND_END_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_PILOT_ON_IN));                  //IN1_PILOT_ON_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN2_GUIDE_FREQ_IN));                //IN2_GUIDE_FREQ_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN2_HV_SELECT_IN));                 //IN2_HV_SELECT_IN
				target.Add(new TerminalViewModel(noCount++, external3TiggerIn));                            //IN3_TIMING_EXT3_TR_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN3_TIMING_PO_CLEAR_IN));           //IN3_TIMING_PO_CLEAR_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN3_TIMING_METAL_DETECTION_IN));    //IN3_TIMING_METAL_DETECTION_IN
				target.Add(new TerminalViewModel(noCount++, timingResetIn));                                //IN3_TIMING_RESET_IN
				target.Add(new TerminalViewModel(noCount++, timingPresetIn));                               //IN3_TIMING_PO_PRESET_IN 
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_NO_LATENCY_OPTION_SELECT_IN1)); //IN1_NO_LATENCY_OPTION_SELECT_IN1
				target.Add(new TerminalViewModel(noCount++, external3TrOut));                               //TIMING_OUT3
				target.Add(new TerminalViewModel(noCount++, instructionIn));                                //INPUT_INSTRUCTION_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.WORK_PIECE_PE_SENSOR_LP));          //WORK_PIECE_PE_SENSOR_LP
				// The three shutter rows and the stage work-piece sensor row (numbers 16 to 19)
				// pass the Open and Close resource texts and true to TerminalViewModel, unlike the
				// plain rows.
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN_LPM_LOAD_SHUTTER_OPEN, Resources.RES_TerminalStatusNameOpen, Resources.RES_TerminalStatusNameClose, true));    //IN_LPM_LOAD_SHUTTER_OPEN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN_LPM_WORKING_SHUTTER_OPEN, Resources.RES_TerminalStatusNameOpen, Resources.RES_TerminalStatusNameClose, true)); //IN_LPM_WORKING_SHUTTER_OPEN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN_LPM_WINDOW_SHUTTER_OPEN, Resources.RES_TerminalStatusNameOpen, Resources.RES_TerminalStatusNameClose, true));    //IN_LPM_WINDOW_SHUTTER_OPEN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN_LPM_STAGE_EXIST_WORK_PIECE_SENSOR_OPERATE, Resources.RES_TerminalStatusNameOpen, Resources.RES_TerminalStatusNameClose, true)); //IN_LPM_STAGE_EXIST_WORK_PIECE_SENSOR_OPERATE
				target.Add(new TerminalViewModel(noCount++, externalEntranceLightIn));                      //ENTRANCE_PE_SENSOR
			});

			// Output
			var outputTerminals = new DispatcherCollectionEx<TerminalViewModel>();
			outputTerminals.Update(target =>
			{
				// These are the only three output keys that differ by series. LP-GS keeps the base
				// names and other series take the _GS variants; the keys land at rows 8, 9 and 20.
				TerminalKey hvOkOut = TerminalKey.POWER_UNIT_OUT_HV_OK_OUT;             //POWER_UNIT_OUT_HV_OK_OUT
				TerminalKey hvOnOut = TerminalKey.POWER_UNIT_OUT_HV_ON;                 //POWER_UNIT_OUT_HV_ON
				TerminalKey outsideControlKeyPowerOut = TerminalKey.OUTSIDE_KEY_POWER; //OUTSIDE_KEY_POWER
				if (!isLpGs)
				{
					hvOkOut = TerminalKey.POWER_UNIT_OUT_HV_OK_OUT_GS;
					hvOnOut = TerminalKey.POWER_UNIT_OUT_HV_ON_GS;
					outsideControlKeyPowerOut = TerminalKey.OUTSIDE_KEY_POWER_GS;
				}

				// Output numbering restarts at 1, independent of the input list, giving 20 rows
				// numbered 1 to 20.
				int noCount = 1;//全で行のナンバリングを行う為、インクリメント
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_HV_START_AND_END_IN));          //IN1_HV_START_AND_END_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_NO_LATENCY_OPTION_SELECT_IN1)); //IN1_NO_LATENCY_OPTION_SELECT_IN1
				target.Add(new TerminalViewModel(noCount++, TerminalKey.IN1_MARKING_START_AND_END_IN));     //IN1_MARKING_START_AND_END_IN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_SHUTTER_OPERATE_SIGNAL));   //POWER_UNIT_OUT_SHUTTER_OPERATE_SIGNAL
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_PILOT_ON));                 //POWER_UNIT_OUT_PILOT_ON
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_MARKING_START));            //POWER_UNIT_OUT_MARKING_START
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_GUIDE_FREQ_ACTIVED));       //POWER_UNIT_OUT_GUIDE_FREQ_ACTIVED
				target.Add(new TerminalViewModel(noCount++, hvOkOut));                                             //POWER_UNIT_OUT_HV_OK_OUT
				target.Add(new TerminalViewModel(noCount++, hvOnOut));                                             //POWER_UNIT_OUT_HV_ON
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_INVALID_SHUTTER_OPERATE));   //POWER_UNIT_OUT_INVALID_SHUTTER_OPERATE
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_ANONALY));                  //POWER_UNIT_OUT_ANONALY
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_MALF_ALARM));               //POWER_UNIT_OUT_MALF_ALARM
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_ACCUM_ALARM));              //POWER_UNIT_OUT_ACCUM_ALARM
				target.Add(new TerminalViewModel(noCount++, TerminalKey.POWER_UNIT_OUT_UPS_ALARM));                //POWER_UNIT_OUT_UPS_ALARM
				target.Add(new TerminalViewModel(noCount++, TerminalKey.OPTION_OUT_BROKEN));                       //OPTION_OUT_BROKEN
				target.Add(new TerminalViewModel(noCount++, TerminalKey.OUTPUT_OPTION_ALARM));                     //OUTPUT_OPTION_ALARM
				target.Add(new TerminalViewModel(noCount++, TerminalKey.PART_PICTURE_OPTION_OUT));                 //PART_PICTURE_OPTION_OUT
				target.Add(new TerminalViewModel(noCount++, TerminalKey.EXTENDED_OUTPUT_1_ALARM));                 //EXTENDED_OUTPUT_1_ALARM
				target.Add(new TerminalViewModel(noCount++, TerminalKey.EXTENDED_OUTPUT_2_ALARM));                 //EXTENDED_OUTPUT_2_ALARM
				target.Add(new TerminalViewModel(noCount++, outsideControlKeyPowerOut));                           //OUTSIDE_KEY_POWER
			});

			// Both IO lambdas capture this one local. Outputs continue the count only if the IO
			// input lambda runs before the IO output lambda: inputs then take 1 to 26 and outputs
			// take 27 to 40.
			int ioNoCount = 1;//IOボードの入力と出力で通しのナンバリングを行う為、共有

			//IOボード_入力
			var ioInTerminals = new DispatcherCollectionEx<TerminalViewModel>();
			ioInTerminals.Update(target =>
			{
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_START));                //E_IO1_START
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_PILOT_ON_IN));          //E_IO1_PILOT_ON_IN
				// One row per bit, each carrying its bit index. The 16 select bits take numbers 3
				// to 18, the three guide frequency bits below take 19 to 21, and alarm clear,
				// restart and emergency stop take 22 to 24.
				for (int bit = 0; bit < 16; bit++)
				{
					target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO_SELECT_IN, bit));    //E_IO_SELECT_IN
				}
				for (int bit = 0; bit < 3; bit++)
				{
					target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_GUIDE_FREQ_IN, bit)); //E_IO1_GUIDE_FREQ_IN
				}
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_ALARM_CLEAR));          //E_IO1_ALARM_CLEAR
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_RE_START));             //E_IO1_RE_START
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_EMERGENCY_STOP));       //E_IO1_EMERGENCY_STOP
				// These two NC rows take numbers 25 and 26, so IO board outputs start at 27.
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.NC));
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.NC));
			});

			//IOボード_出力
			var ioOutTerminals = new DispatcherCollectionEx<TerminalViewModel>();
			ioOutTerminals.Update(target =>
			{
				// On LP-GS the last three IO output rows (numbers 38 to 40) stay Reserved, and
				// other series fill them with the _GS keys.
				TerminalKey outputControlConditionSettingComplete = TerminalKey.Reserved;
				TerminalKey outputEmergencyStopActived = TerminalKey.Reserved;
				TerminalKey outputErrorActived = TerminalKey.Reserved;
				if (!isLpGs)
				{
					outputControlConditionSettingComplete = TerminalKey.E_IO_OUTPUT_COUNTER_PRESET_COMPLETE_GS;
					outputEmergencyStopActived = TerminalKey.E_IO1_OUT_EMERGENCY_STOP_ACTIVED_GS;
					outputErrorActived = TerminalKey.E_IO_OUTPUT_ERROR_ACTIVED_GS;
				}

				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_WORKING));                //E_IO1_WORKING 
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_MARKING_START_CONFIRM));  //E_IO1_MARKING_START_CONFIRM
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_END));                    //E_IO1_END
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_PROCESS_START_ALARM));    //E_IO1_PROCESS_START_ALARM
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_ALARM));                  //E_IO1_ALARM
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_MAL_ALARM));              //E_IO1_MAL_ALARM
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_UPS_ALARM));              //E_IO1_UPS_ALARM
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO1_PILOT_ON_OUT));           //E_IO1_PILOT_ON_OUT
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO_METAL_DETECT_CHECK));      //E_IO_METAL_DETECT_CHECK
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO_OUTPUT_START_ENABLED));    //E_IO_OUTPUT_START_ENABLED
				target.Add(new TerminalViewModel(ioNoCount++, TerminalKey.E_IO_OUTPUT_ALARM_ACTIVED));    //E_IO_OUTPUT_ALARM_ACTIVED
				target.Add(new TerminalViewModel(ioNoCount++, outputControlConditionSettingComplete));    //E_IO_OUTPUT_COUNTER_PRESET_COMPLETE
				target.Add(new TerminalViewModel(ioNoCount++, outputEmergencyStopActived));               //E_IO1_OUT_EMERGENCY_STOP_ACTIVED
				target.Add(new TerminalViewModel(ioNoCount++, outputErrorActived));                       //E_IO_OUTPUT_ERROR_ACTIVED
			});

			// The lists are published only after all four are filled. Each assignment goes through
			// its property setter and the Abandon callback described there.
			InputTerminals = inputTerminals;
			OutputTerminals = outputTerminals;
			IoInTerminals = ioInTerminals;
			IoOutTerminals = ioOutTerminals;
		}

		void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
		{
			// With one fixed key, at most one status listener is registered under it: the old one
			// is removed first, and a null host leaves none.
			const string taggedDisposableKey = "HostStatusRefreshed";

			RemoveTaggedDisposable(taggedDisposableKey);

			if (ctrlHost != null)
			{
				IDisposable disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
				AddTaggedDisposable(taggedDisposableKey, disposable);
			}
		}

		/// <summary>
		/// Drops the status subscription first, then resets each row. The lists themselves are
		/// kept, so the display clears without a rebuild.
		/// </summary>
		void OnHostDisconnected(object sender, EventArgs e)
		{
			SubscribeHostStatusRefreshed(null);

			ResetTerminals();
		}

		/// <summary>
		/// Hosts that are not IControlHost are ignored. The rebuild is needed because the new
		/// host's series, and so its terminal keys, can differ from the previous host's.
		/// </summary>
		void OnHostConnected(object sender, HostConnectedEventArgs e)
		{
			if (e.NewHost is IControlHost host)
			{
				SubscribeHostStatusRefreshed(host);
				InitializeTerminals();
			}
		}

		void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
		{
			OnHostStatusRefreshedInternal(sender, e);
		}

		/// <summary>
		/// Override point for subclasses. A refresh with no status, or one that arrives while
		/// IsVisible is false, changes nothing.
		/// </summary>
		protected virtual void OnHostStatusRefreshedInternal(object sender, HostStatusRefreshedEventArgs e)
		{
			if (e.NewStatus != null && IsVisible)
			{
				UpdateTerminals(e.NewStatus.TerminalOutput);
			}
		}

		/// <summary>
		/// Feeds the same TerminalOutput to every row in the order inputs, IO inputs, outputs, IO
		/// outputs. A null output returns at once, and null lists are skipped.
		/// </summary>
		void UpdateTerminals(TerminalOutput terminalOutput)
		{
			if (terminalOutput == null)
			{
				return;
			}

			DispatcherCollectionEx<TerminalViewModel>[] collections = new DispatcherCollectionEx<TerminalViewModel>[]
			{
				InputTerminals,
				IoInTerminals,
				OutputTerminals,
				IoOutTerminals,
			};

			foreach (DispatcherCollectionEx<TerminalViewModel> collection in collections)
			{
				if (collection != null)
				{
					foreach (TerminalViewModel vm in collection)
					{
						vm.Update(terminalOutput);
					}
				}
			}
		}

		/// <summary>
		/// Same traversal as UpdateTerminals, but it calls Reset on each row and takes no input.
		/// </summary>
		void ResetTerminals()
		{
			DispatcherCollectionEx<TerminalViewModel>[] collections = new DispatcherCollectionEx<TerminalViewModel>[]
			{
				InputTerminals,
				IoInTerminals,
				OutputTerminals,
				IoOutTerminals,
			};

			foreach (DispatcherCollectionEx<TerminalViewModel> collection in collections)
			{
				if (collection != null)
				{
					foreach (TerminalViewModel vm in collection)
					{
						vm.Reset();
					}
				}
			}
		}
		#region View Requests

		/// <summary>
		/// Override point. The default raises WindowCloseRequest with Cancel false and leaves the
		/// actual closing to the view's handler.
		/// </summary>
		protected virtual void Close()
		{
			RaiseWindowCloseRequest(this, new CancelEventArgs(false));
		}

		/// <summary>
		/// View にウインドウクローズをリクエストするイベントのトリガメソッド
		/// </summary>
		protected void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
		{
			// Does nothing when no handler is subscribed.
			WindowCloseRequest?.Invoke(sender, e);
		}

		#endregion
	}
}
