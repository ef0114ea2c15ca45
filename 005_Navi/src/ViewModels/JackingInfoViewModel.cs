/*
 * Exposes the jack-up or jack-down parameters of the system reserve setting as filtered views, and
 * lets the user restore their manufactured defaults. Each refresh builds a
 * ManufactureSystemReserveInfo from the setting unless the MbIsNotOwner flag is set. Depending on
 * the jackdown_mode flag, it then wraps that info either in the three jack-up views or in the
 * single jack-down view, clearing the other side. The static name arrays decide which properties
 * each NameFilteredObject shows. The restore command picks JackUp or JackDown by the same mode and
 * passes PostSystemRestoreAction to the backup process.
 */
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet.Commands;
using Livet.Messaging;
using Navi.Process;
using Navi.Utilities;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Navi.ViewModels
{
	public class JackingInfoViewModel : EnvironmentSettingViewModelBase
	{
		#region プライベート静的フィールド

		/// <summary>
		/// Property-name lists, filled once in the static constructor. Each is handed to a
		/// NameFilteredObject to choose which info properties that view shows. The frequency list
		/// pairs an init entry and a dcnt entry for each of four frequencies.
		/// </summary>
		static readonly string[] JackUpConfigPropertyNames;
		static readonly string[] JackUpFrequencyPropertyNames;
		static readonly string[] JackUpPowerPropertyNames;
		static readonly string[] JackDownConfigPropertyNames;

		#endregion
		#region 静的コンストラクタ

		static JackingInfoViewModel()
		{
			JackUpConfigPropertyNames = new[]
			{
				"jackup_config_enable",
			};
			JackUpFrequencyPropertyNames = new[]
			{
				"jackup_config_init_05khz",
				"jackup_config_dcnt_05khz",
				"jackup_config_init_10khz",
				"jackup_config_dcnt_10khz",
				"jackup_config_init_20khz",
				"jackup_config_dcnt_20khz",
				"jackup_config_init_40khz",
				"jackup_config_dcnt_40khz",
			};
			JackUpPowerPropertyNames = new[]
			{
				"jackup_config_power0",
				"jackup_config_power10",
				"jackup_config_power20",
				"jackup_config_power30",
				"jackup_config_power40",
				"jackup_config_power50",
				"jackup_config_power60",
				"jackup_config_power70",
				"jackup_config_power80",
				"jackup_config_power90",
				"jackup_config_power100",
			};
			JackDownConfigPropertyNames = new[]
			{
				"jackdown_config_enable",
				"jackdown_config_machine",
			};
		}

		#endregion

		public JackingInfoViewModel()
		{
		}

		#region パブリック プロパティ

		/// <summary>
		/// Holds the parsed info. Its setter passes disposePrevious false, unlike the view setters
		/// below, so SetChildren does not dispose the old info when it is replaced.
		/// </summary>
		ManufactureSystemReserveInfo CurrentManufactureParameters
		{
			get { return GetChildren<ManufactureSystemReserveInfo>(); }
			set { SetChildren(value, disposePrevious: false); }
		}

		public NameFilteredObject CurrentJackUpConfig
		{
			get { return GetChildren<NameFilteredObject>(); }
			private set { SetChildren(value); }
		}

		public NameFilteredObject CurrentJackUpFrequency
		{
			get { return GetChildren<NameFilteredObject>(); }
			private set { SetChildren(value); }
		}

		public NameFilteredObject CurrentJackUpPower
		{
			get { return GetChildren<NameFilteredObject>(); }
			private set { SetChildren(value); }
		}

		public NameFilteredObject CurrentJackDownConfig
		{
			get { return GetChildren<NameFilteredObject>(); }
			private set { SetChildren(value); }
		}

		/// <summary>
		/// Passed unchanged to RestoreManufacturedDefaults on the backup process; it is null if
		/// never set.
		/// </summary>
		internal Action PostSystemRestoreAction { private get; set; }//初期化後の処理

		#endregion
		#region コマンドプロパティ

		ICommand restoreManufacturedDefaultsCommand = null;
		public ICommand RestoreManufacturedDefaultsCommand
		{
			get
			{
				return CreateRelayCommand(
					ref restoreManufacturedDefaultsCommand,
					p => RestoreManufacturedDefaults(),

					p => CanRestoreManufacturedDefaults());
			}
		}

		ICommand showTestMarkingViewerCommand;
		public ICommand ShowTestMarkingViewerCommand
		{
			get { return showTestMarkingViewerCommand; }
			// Assigned from within the assembly rather than built here.
			internal set { SetPropertyValue(value, ref showTestMarkingViewerCommand, nameof(ShowTestMarkingViewerCommand)); }
		}

		ICommand showGuideViewerCommand;
		public ICommand ShowGuideViewerCommand
		{
			get { return showGuideViewerCommand; }
			internal set { SetPropertyValue(value, ref showGuideViewerCommand, nameof(ShowGuideViewerCommand)); }
		}

		bool isJackDownMode;
		public bool IsJackDownMode
		{
			get { return isJackDownMode; }
			private set { SetPropertyValue(value, ref isJackDownMode, nameof(IsJackDownMode)); }
		}

		#endregion

		#region パブリック メソッド

		internal override void UpdateLimitations()
		{
			// 現状、特に制限はない
		}

		#endregion
		#region プロテクテッド メソッド

		protected override void InternalRefreshContents(EnvironmentSetting env)
		{
			//※制限があるときは、setting = null;
			SystemReserveSetting setting = env?.SystemReserveSetting;

			// When the MbIsNotOwner flag is set the setting is dropped, so every view below ends
			// up null.
			if (setting.HasInfoOptionFlag(InfoOptionFlags.MbIsNotOwner))
			{
				setting = null;
			}

			RefreshManufactureParameters(setting);

			// Reads the same variable, so the mode comes from the setting after the MbIsNotOwner
			// check.
			IsJackDownMode = setting.HasInfoOptionFlag(InfoOptionFlags.jackdown_mode);

			// Only one side is populated. Example: with jackdown_mode set, CurrentJackUpConfig,
			// CurrentJackUpFrequency and CurrentJackUpPower become null and CurrentJackDownConfig
			// wraps the info; without it, the reverse happens.
			ManufactureSystemReserveInfo jackUpInfo = !IsJackDownMode ? CurrentManufactureParameters : null;
			RefreshJackUpConfig(jackUpInfo);

			ManufactureSystemReserveInfo jackDownInfo = IsJackDownMode ? CurrentManufactureParameters : null;
			RefreshJackDownConfig(jackDownInfo);
		}

		#endregion
		#region プライベート メソッド

		void RefreshManufactureParameters(SystemReserveSetting setting)
		{
			if (setting != null)
			{
				var info = new ManufactureSystemReserveInfo();
				// If Initialize throws, the new info is disposed before the exception is rethrown,
				// and CurrentManufactureParameters keeps its previous value.
				try
				{
					info.Initialize(setting);
				}
				catch
				{
					((ObservableObject)info).Dispose();
					throw;
				}

				CurrentManufactureParameters = info;
			}
			else
			{
				CurrentManufactureParameters = null;
			}
		}

		void RefreshJackUpConfig(ManufactureSystemReserveInfo info)
		{
			if (info != null)
			{
				CurrentJackUpConfig = new NameFilteredObject(info, JackUpConfigPropertyNames);
				CurrentJackUpFrequency = new NameFilteredObject(info, JackUpFrequencyPropertyNames);
				CurrentJackUpPower = new NameFilteredObject(info, JackUpPowerPropertyNames);
			}
			else
			{
				CurrentJackUpConfig = null;
				CurrentJackUpFrequency = null;
				CurrentJackUpPower = null;
			}
		}

		void RefreshJackDownConfig(ManufactureSystemReserveInfo info)
		{
			if (info != null)
			{
				CurrentJackDownConfig = new NameFilteredObject(info, JackDownConfigPropertyNames);
			}
			else
			{
				CurrentJackDownConfig = null;
			}
		}

		/// <summary>
		/// Picks JackDown in jack-down mode and JackUp otherwise, then asks SystemBackupProcess
		/// whether that target can be restored. The result also drives the command's enabled state.
		/// </summary>
		bool CanRestoreManufacturedDefaults()
		{
			ManufacturedDefaultsRestoreTarget target = ManufacturedDefaultsRestoreTarget.JackUp;
			if (IsJackDownMode)
			{
				target = ManufacturedDefaultsRestoreTarget.JackDown;
			}

			return SystemBackupProcess.CanRestoreManufacturedDefaults(target);
		}

		void RestoreManufacturedDefaults()
		{
			// Repeats the enable check, so a direct call when nothing can be restored does
			// nothing.
			if (!CanRestoreManufacturedDefaults())
			{
				return;
			}

			var target = ManufacturedDefaultsRestoreTarget.JackUp;
			if (IsJackDownMode)
			{
				target = ManufacturedDefaultsRestoreTarget.JackDown;
			}

			SystemBackupProcess backup = CreateSystemBackupProcess();
			backup.RestoreManufacturedDefaults(target, PostSystemRestoreAction);//初期値に戻すコマンド実行
		}
		#endregion
	}
}
