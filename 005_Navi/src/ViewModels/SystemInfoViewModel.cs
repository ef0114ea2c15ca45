/*
 * Presents unit system information in a window. After construction, Initialize must be called to
 * copy values out of the SystemInfo. It fills the output fields and the model type, builds a
 * four-row main table and, when the constructor flag asks for it, builds an option table whose
 * rows depend on function limits. IsLimited asks the checker given to the constructor and so
 * decides the option rows, the oscillator flag and the hidden user function visibility. The close
 * command raises WindowCloseRequest with non-cancelled arguments for the view to act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using LmCore.MarkingData;
using LmCore.Utility;
using Livet;
using Livet.Messaging;
using Navi.Commands;
using Navi.Utilities;
using Navi.Messaging;
using Resources = LmData.Properties.Resources;

namespace Navi.ViewModels
{
	/// <summary>
	/// システム情報ビューのためのデータ コンテキストを表します。
	/// </summary>
	public class SystemInfoViewModel : ViewModelBase, IWindowCloseRequester, INotifyPropertyChanged
	{
		private readonly SystemInfo _systemInfo;
		private DispatcherCollectionEx<UnitSystemParameterInfo> _unitSystemMainParameters;
		private DispatcherCollectionEx<UnitSystemOptionInfo> _unitSystemOptionParameters;
		/// <summary>
		/// Request from the constructor to show the option section. The bound value is only made
		/// true when this is set and at least one option row exists.
		/// </summary>
		private readonly bool _allowDispUnitOption;
		/// <summary>
		/// Value bound through AllowDispUnitOption. It stays false until Initialize builds a
		/// non-empty option table.
		/// </summary>
		private bool _allowDispUnitOptionResolved;
		private bool _isEnabledOscillatorValue;
		public bool CoordinateCorrectionPasswordProvided = false;

		/// <summary>
		/// <see cref="SystemInfoViewModel"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="systemInfo"> システム情報を提供するオブジェクト。</param>
		/// <param name="functionLimitChecker"> 各値の制限を調べるオブジェクト。</param>
		/// <param name="dispUnitOption">「保守動作日時」を表示する場合は <see langword="true"/>。</param>
		internal SystemInfoViewModel(SystemInfo systemInfo, IFunctionLimitChecker functionLimitChecker, bool dispUnitOption)
		{
			_systemInfo = systemInfo;
			_functionLimitChecker = functionLimitChecker;
			_allowDispUnitOption = dispUnitOption;
		}

		#region ウィンドウを閉じる関連

		/// <summary>
		/// 対象のウィンドウが閉じようとしたときに発生します。
		/// </summary>
		public event CancelEventHandler WindowCloseRequest;

		/// <summary>
		/// ウィンドウがタブページの遷移で閉じるかどうかを取得する。
		/// </summary>
		public bool IsClosedByPageNavigated
		{
			get
			{
				// Reports that the window always closes on tab page navigation.
				return true;
			}
		}

		#endregion

		#region 閉じるコマンド

		private ICommand _closeCommand;

		/// <summary>
		/// 閉じるコマンドを取得します。
		/// </summary>
		public ICommand CloseCommand
		{
			// The relay command is created on first access and then kept in _closeCommand.
			get { return CreateRelayCommand(ref _closeCommand, p => CloseView()); }
		}

		#endregion

		#region UnitSystemMainParameters 変更通知プロパティ

		/// <summary>
		/// システム情報の各値情報一覧を取得します。
		/// </summary>
		public DispatcherCollectionEx<UnitSystemParameterInfo> UnitSystemMainParameters
		{
			get { return _unitSystemMainParameters; }
			private set
			{
				SetPropertyValue(value, ref _unitSystemMainParameters, () =>
				{
					// The callback given to SetPropertyValue calls Abandon on the collection held
					// in the field and clears the field through the action passed to Abandon.
					_unitSystemMainParameters.Abandon(() => _unitSystemMainParameters = null, true);
				}, true, "UnitSystemMainParameters");
			}
		}

		#endregion

		#region UnitSystemOptionParameters 変更通知プロパティ

		/// <summary>
		/// システム状態の各値情報一覧を表す値を取得します。
		/// </summary>
		public DispatcherCollectionEx<UnitSystemOptionInfo> UnitSystemOptionParameters
		{
			get { return _unitSystemOptionParameters; }
			private set
			{
				SetPropertyValue(value, ref _unitSystemOptionParameters, () =>
				{
					_unitSystemOptionParameters.Abandon(() => _unitSystemOptionParameters = null, true);
				}, true, "UnitSystemOptionParameters");
			}
		}

		#endregion

		#region ModelType 変更通知プロパティ

		private string _modelType = string.Empty;

		/// <summary>
		/// 本体の形名を表す値を取得します。
		/// </summary>
		public string ModelType
		{
			get { return _modelType; }
			private set { SetPropertyValue(value, ref _modelType, "ModelType"); }
		}

		#endregion

		#region AllowDispUnitOption 変更通知プロパティ

		/// <summary>
		/// 「保守動作日時」を表示するか否かを表す値を取得します。
		/// </summary>
		public bool AllowDispUnitOption
		{
			get { return _allowDispUnitOptionResolved; }
			private set { SetPropertyValue(value, ref _allowDispUnitOptionResolved, "AllowDispUnitOption"); }
		}

		#endregion

		#region IsEnabledOscillatorValue 変更通知プロパティ

		/// <summary>
		/// 発振器の製番・ロットを表示するか否かを表す値を取得します。
		/// </summary>
		public bool IsEnabledOscillatorValue
		{
			get { return _isEnabledOscillatorValue; }
			private set { SetPropertyValue(value, ref _isEnabledOscillatorValue, "IsEnabledOscillatorValue"); }
		}

		#endregion
		//Hidden設定画面からの追加分
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public bool MFParamEnabled = false;
		private readonly IFunctionLimitChecker _functionLimitChecker;
		public SystemReserveSetting MFParamOutput_SystemReservedSetting = null;
		public string MFParamOutput_Date = "";
		public string MFParamOutput_Serial = "";
		public string MFParamOutput_Version = "";
		private System.Windows.Visibility _ShowHiddenUserFunctions = System.Windows.Visibility.Hidden;
		public System.Windows.Visibility ShowHiddenUserFunctions
		{
			get
			{
				return _ShowHiddenUserFunctions;
			}
			set
			{
				// Whatever value is assigned, the section becomes visible when at least one of the
				// two functions is not limited. When both are limited, neither the value nor the
				// notification changes.
				if (!IsLimited(FunctionLimitKeys.FLK_MFPARAM_USER_OUTPUT) || !IsLimited(FunctionLimitKeys.ParameterImportFunction))
				{
					this._ShowHiddenUserFunctions = System.Windows.Visibility.Visible;
					this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("ShowHiddenUserFunctions"));
				}
			}
		}
		/// <summary>
		/// ViewModel を初期化する。
		/// </summary>
		internal void Initialize(SystemReserveSetting s)
		{
			// A null SystemInfo leaves both tables null, ModelType empty and every flag false.
			SystemInfo info = _systemInfo;
			if (info == null)
			{
				return;
			}

			MFParamEnabled = !IsLimited(FunctionLimitKeys.FLK_MFPARAM_USER_OUTPUT);
			MFParamOutput_SystemReservedSetting = s;
			// Uses the current local date as eight digits in year, month, day order.
			MFParamOutput_Date = DateTime.Now.ToString("yyyyMMdd");
			MFParamOutput_Serial = info.HeadSerial;
			MFParamOutput_Version = info.MainVersion;

			ModelType = info.ModelType;
			UnitSystemMainParameters =
				new DispatcherCollectionEx<UnitSystemParameterInfo>(GetDispMainParam(info));
			
			// When the constructor flag is false, no option table is built and AllowDispUnitOption
			// stays false.
			if (_allowDispUnitOption)
			{
				var param = new DispatcherCollectionEx<UnitSystemOptionInfo>(GetDispOptionParam(info));
				UnitSystemOptionParameters = param;

				// If the limits filter out all three option rows, the count is 0 and the section
				// stays hidden.
				AllowDispUnitOption = 0 < param.Count;
			}

			IsEnabledOscillatorValue = !IsLimited(FunctionLimitKeys.OscillatorSerial);
		}

		/// <summary>
		/// システム情報の各項目の値情報を取得する。
		/// </summary>
		/// <param name="systemInfo"> ユニットのシステム情報を提供するオブジェクト。</param>
		/// <returns> システム情報の各項目の値情報。</returns>
		private IEnumerable<UnitSystemParameterInfo> GetDispMainParam(SystemInfo systemInfo)
		{
			// Yields nothing for null, so the main table ends up empty instead of failing.
			if (systemInfo == null)
			{
				yield break;
			}

			// Each row holds one item across three columns: the main unit, the oscillator and the
			// head.
			yield return new UnitSystemParameterInfo
			{
				Name = Resources.ModelName,	// 本体形名
				MainValue = systemInfo.MainModelType,
				OscillatorValue = systemInfo.OscillatorModelType,
				HeadValue = systemInfo.HeadModelType,
			};
			yield return new UnitSystemParameterInfo
			{
				Name = Resources.RES_ProductSerialName,	// 製番
				MainValue = systemInfo.MainSerial,
				OscillatorValue = systemInfo.OscillatorUnitSerial,
				HeadValue = systemInfo.HeadSerial
			};
			yield return new UnitSystemParameterInfo
			{
				Name = Resources.RES_ProductLotName,	// 製造番号
				MainValue = systemInfo.MainLot,
				OscillatorValue = systemInfo.OscillatorUnitLot,
				HeadValue = systemInfo.HeadLot
			};
			yield return new UnitSystemParameterInfo
			{
				Name = Resources.RES_VersionName,		// バージョン
				MainValue = systemInfo.MainVersion,
				OscillatorValue = systemInfo.OscillatorUnitVersion,
				HeadValue = systemInfo.HeadVersion
			};
		}

		/// <summary>
		/// システム状態の各項目の値情報を取得する。
		/// </summary>
		/// <param name="systemInfo"> ユニットのシステム情報を提供するオブジェクト。</param>
		/// <returns> システム状態の各項目の値情報。</returns>
		private IEnumerable<UnitSystemOptionInfo> GetDispOptionParam(SystemInfo systemInfo)
		{
			if (systemInfo == null)
			{
				yield break;
			}

			// POTオプション(標準)  制限ありの場合は非表示
			if (!IsLimited(FunctionLimitKeys.POTOption))
			{
				yield return new UnitSystemOptionInfo
				{
					Name = Resources.RES_POTVersionName,
					StateValue = systemInfo.POTVersion
				};
			}

			// ネットワークオプション  制限あり、オプション未接続の場合は非表示
			if (!IsLimited(FunctionLimitKeys.FLK_OPTIONAL_NETWORK)
				&& (systemInfo.NetworkOption != NetworkOptionState.None)
				&& (systemInfo.NetworkOption != NetworkOptionState.NotConnected))
			{
				yield return new UnitSystemOptionInfo
				{
					Name = Resources.RES_NetworkOptionName,
					StateValue = systemInfo.NetworkOption.GetDisplayName(),
				};
			}

			// 拡張コントローラボード  制限ありの場合は非表示
			if (!IsLimited(FunctionLimitKeys.FLK_CONSOLE))
			{
				yield return new UnitSystemOptionInfo
				{
					Name = Resources.RES_OptionalExpansionBoard,
					StateValue = systemInfo.ConsoleVersion
				};
			}
		}

		/// <summary>
		/// ウィンドウを閉じる。
		/// </summary>
		private void CloseView()
		{
			// Cancel starts as false, which asks the view to close; a handler may still set
			// Cancel.
			RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: false));
		}

		/// <summary>
		/// ウィンドウを閉じるリクエストを送信する。
		/// </summary>
		private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
		{
			// Copying the delegate to a local means the null check and the call use the same
			// handler list.
			var wch = WindowCloseRequest;
			if (wch != null)
			{
				wch(sender, e);
			}
		}
		
		/// <summary>
		/// 指定された制限が設定されているかどうかを調べる。
		/// </summary>
		private bool IsLimited(FunctionLimitKeys key)
		{
			// A key counts as limited when the checker reports it as not supported.
			return _functionLimitChecker.IsNotSupported(key);
		}
	}
}
