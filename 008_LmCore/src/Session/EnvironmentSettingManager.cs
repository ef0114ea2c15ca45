/*
 * Moves a marker's environment settings between an in-memory EnvironmentSetting tree and the
 * controller's configuration words, using the INaviCommands calls for every read and write.
 * RefreshEnvironmentSetting builds the tree from two raw config pages plus clock, auth file,
 * oscillator and fieldbus reads, and stores it in userEnvironment;
 * RefreshEditingEnvironmentSetting then deep-copies it for editing. ApplyEnvironmentSetting and
 * RestoreEnvironmentSetting walk the sub-settings in a fixed order: each wrapper writes only
 * during a restore or when its sub-setting is overridden, clears the sub-setting's
 * changed-property list, and throws the shared not-responding warning when a command is rejected.
 * Other internal methods write single values directly, such as lights, finder camera data,
 * maintenance intervals and area files, and a static lock keeps fieldbus board accesses from
 * overlapping.
 */
using VeltaLor;
using LmConv;
using LmCore.Backup;
using LmCore.Conversion;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;
using LmVect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace LmCore.Session
{
	/// <summary>
	/// 環境設定情報の反映・再読み込みの管理を受け持つ
	/// </summary>
	internal class EnvironmentSettingManager : IDisposable
	{
		/// <summary>
		/// Static, so one lock is shared by every instance. The board status read, setup read and
		/// setup write each hold it for their whole exchange, including the two-second pause after
		/// a setup write, so none of them can run at the same time as another.
		/// </summary>
		private static readonly SyncLock _rwAnybusLock = new SyncLock();

		/// <summary>
		/// カメラセッティングの、構成
		/// </summary>
		private static readonly Dictionary<FinderSettingKind, ConfigAddr> CameraSettingToConfigAddrTable = new Dictionary<FinderSettingKind, ConfigAddr>()
		{
			{ FinderSettingKind.Brightness, ConfigAddr.finder_user_config_brightness },
			{ FinderSettingKind.Contrast, ConfigAddr.finder_user_config_contrast },
			{ FinderSettingKind.Hue, ConfigAddr.finder_user_config_hue },
			{ FinderSettingKind.Saturation, ConfigAddr.finder_user_config_saturation },
			{ FinderSettingKind.Sharpness, ConfigAddr.finder_user_config_sharpness },
			{ FinderSettingKind.GammaCorrection, ConfigAddr.finder_user_config_gamma },
			{ FinderSettingKind.AutoExposure, ConfigAddr.finder_user_config_auto_exposure },
			{ FinderSettingKind.Gain, ConfigAddr.finder_user_config_gain },
			{ FinderSettingKind.Exposure, ConfigAddr.finder_user_config_exposure },
			{ FinderSettingKind.Light1Brightness, ConfigAddr.light_config_user_value_0 },
			{ FinderSettingKind.Light2Brightness, ConfigAddr.light_config_user_value_1 },
		};

		/// <summary>
		/// Levels sent by SetLightUserLevelForLightAdjustment: the light being adjusted gets the
		/// maximum of 5 and the other light gets the minimum of 0.
		/// </summary>
		private static readonly int LIGHT_USER_LEVEL_MAX = 5;
		private static readonly int LIGHT_USER_LEVEL_MIN = 0;

		/// <summary>
		/// Context for one write pass, shared by every writer in a single apply or restore. It
		/// records whether the pass is a restore and caches function-limit answers, so the checker
		/// is asked about each key only once per pass.
		/// </summary>
		private class WriteContext
		{
			private readonly IFunctionLimitChecker _funcLimChecker;
			/// <summary>
			/// Cache of IsNotSupported answers keyed by function-limit key. It lives only as long
			/// as the context, so the answers stay fixed for the whole pass.
			/// </summary>
			private readonly Dictionary<FunctionLimitKeys, bool> _flags = new Dictionary<FunctionLimitKeys, bool>();

			internal WriteContext(IFunctionLimitChecker funcLimChecker, bool isRestore)
			{
				_funcLimChecker = funcLimChecker;
				IsRestore = isRestore;
			}
			/// <summary>
			/// True only for RestoreEnvironmentSetting. The wrappers then write every sub-setting
			/// whatever its Overrided flag says.
			/// </summary>
			internal bool IsRestore { get; private set; }
			/// <summary>
			/// Null when the context was built with no checker;
			/// CompatibilitySetting.GetSupportedFlags receives that null as it is.
			/// </summary>
			internal Utility.ComponentVersion HostVersion
			{
				get{ return _funcLimChecker?.HostVersion; }
			}
			/// <summary>
			/// True means the feature is not supported. The first call for a key asks the checker,
			/// and later calls return the stored answer.
			/// </summary>
			internal bool IsLimited(FunctionLimitKeys key)
			{
				return _flags.GetOrAdd(key, s => _funcLimChecker.IsNotSupported(key));
			}
		}

		/// <summary>
		/// The setting most recently loaded from the controller or passed to
		/// ApplyEnvironmentSetting. It is null before the first load, after a failed refresh and
		/// after disposal. Several Apply methods copy the values they write into it so it keeps
		/// matching the controller.
		/// </summary>
		private LmCore.MarkingData.EnvironmentSetting userEnvironment;
		/// <summary>
		/// Deep copy of userEnvironment, made by RefreshEditingEnvironmentSetting and handed out by
		/// GetCopiedSetting, so it can be edited without changing the loaded tree.
		/// </summary>
		private LmCore.MarkingData.EnvironmentSetting _copiedEnvSetting;

		/// <summary>
		/// Null until IsClearPasswordRequested first reads the password setting file; after that it
		/// holds the parsed answer for the life of this instance.
		/// </summary>
		private bool? isClearPasswordRequested;
		/// <summary>
		/// Becomes true once the cleared password has actually been written, so
		/// ClearPasswordIfRequested acts at most once per instance.
		/// </summary>
		private bool isClearPasswordCompleted;

		private readonly INaviCommands _commands;
		private readonly AuthFileManager _authFileManager;

		/// <summary>
		/// Both dependencies are used throughout: the commands for every controller exchange, and
		/// the auth file manager for reading, checking and writing the auth file.
		/// </summary>
		internal EnvironmentSettingManager(INaviCommands commands, AuthFileManager authFileManager)
		{
			_commands = commands;
			_authFileManager = authFileManager;
		}

		/// <summary>
		/// Runs the same cleanup as Dispose for instances that were never disposed explicitly.
		/// </summary>
		~EnvironmentSettingManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// リソースの解放を行います。
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Dispose has already released both settings, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// （リソースを解放する）
		/// </summary>
		/// <param name="isExplicitCall"></param>
		private void Dispose(bool isExplicitCall)
		{
			// Each field is set to null before CleanupCollections runs, so the instance never
			// refers to a half-cleaned tree. Any exception from the cleanup is swallowed, and the
			// flag argument does not change what is released.
			try
			{
				// マネージドリソースを回収
				if (userEnvironment != null)
				{
					var deleting = userEnvironment;
					userEnvironment = null;
					deleting?.CleanupCollections();
				}
				if (_copiedEnvSetting != null)
				{
					var deleting = _copiedEnvSetting;
					_copiedEnvSetting = null;
					deleting?.CleanupCollections();
				}
			}
			catch
			{
			}
		}

		internal LmCore.MarkingData.EnvironmentSetting UserEnvironment
		{
			// Returns the live loaded setting, not a copy. Edits made through it change the tree
			// that later Apply methods copy values into.
			get { return userEnvironment; }
		}

		internal LmCore.MarkingData.EnvironmentSetting GetCopiedSetting()
		{
			// Null when RefreshEditingEnvironmentSetting has not run yet, or when it ran with no
			// loaded setting.
			return _copiedEnvSetting;
		}

		internal void RefreshEditingEnvironmentSetting()
		{
			// Nothing is loaded yet, so the setting is read from the controller first. Passing
			// true also updates the global function-limit checker with the newly read system
			// reserve values.
			if (userEnvironment == null)
			{
				this.RefreshEnvironmentSetting(FunctionLimitChecker.Current, true);
			}

			// 無いときは、コピーを壊さない。
			if (_copiedEnvSetting != null)
			{
				// The old copy is released whenever one exists. If loading also failed,
				// GetCopiedSetting returns null afterwards.
				var deleting = _copiedEnvSetting;
				_copiedEnvSetting = null;
				deleting?.CleanupCollections();
			}

			if (userEnvironment != null)
			{
				// DeepCopy covers the tree itself; the auth file and the overridden flags of the
				// system reserve part are handled separately below.
				_copiedEnvSetting = userEnvironment.DeepCopy();
				if (_copiedEnvSetting != null)
				{
					AuthFile af = userEnvironment.AuthFile;
					AuthFile afCopy = null;
					if (af != null)
					{
						// A separate AuthFile instance, so editing the copy cannot reach the
						// loaded auth file. With no loaded auth file, a default file is created
						// instead.
						afCopy = new AuthFile(af);
					}
					// NULLではSetAuthFileは扱わないという契約で。
					_copiedEnvSetting.SetAuthFile(afCopy ?? AuthFile.CreateDefaultFile(null));

					// 固定値（書き込まれるものではない）は、いったんコピーしたら使い続けていいのでこの契約で。
					SystemReserveSetting srsOrg = userEnvironment.SystemReserveSetting;
					SystemReserveSetting srsClone = _copiedEnvSetting.SystemReserveSetting;
					// Carries the overridden flags of the loaded system reserve part over to the
					// clone; this is skipped when the clone has no system reserve part.
					srsClone?.CopyOverridedFlags(srsOrg);
				}
			}
		}

		#region [8.3] RS232C通信の制御

		private bool RS232C(Extn232Setting setting)
		{
			// Sends the serial-port parameters as one seven-word block starting at
			// rs232c_config_enable. The order of the elements must match the controller's word
			// layout, and the seventh word is always 0. The result is true only when the block is
			// accepted.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				uint[] array = new uint[] {
					(uint)setting.enable,
					(uint)setting.baudrate,
					(uint)setting.parity,
					(uint)setting.stopbit,
					(uint)setting.checksum,
					(uint)setting.delimiter,
					0
				};
				int intSize = array.Count();
				Response response = _commands.SudoConfigArraySet(ConfigAddr.rs232c_config_enable, intSize, array);
				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		private bool WriteRS232CPurpose(RS232CSetting setting)
		{
			// Writes the port purpose to rs232c_config_mode and records the purpose as the value
			// used for later comparison.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// FOR_COMMAND_CONTROL is sent as 0, and every other purpose as 2.
				int selend = setting.UsePurpose == RS232CPortUsePurpsoe.FOR_COMMAND_CONTROL ? 0 : 2;
				Response response = _commands.SudoConfigData(ConfigAddr.rs232c_config_mode, selend);
				// Add 150914
				setting.UsePurposeForCompair = setting.UsePurpose;
				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		private bool IpSet(
			byte[] ip,
			byte[] subnet,
			byte[] gateway)
		{
			// Sends address, mask and gateway together in one call; WriteIPAddressSetting supplies
			// the byte arrays from IPAddress.GetAddressBytes.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				Response response = _commands.SudoSetIpAddress(ip, subnet, gateway);
				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		private bool IpPortSet(EthernetSetting ethernet)
		{
			bool result = false;

			// Writes the PC port first and then the command port. If the first write is rejected,
			// the second is skipped and false is returned.
			CommandExecuter.Execute(() =>
			{
				Response response = _commands.SudoConfigData(ConfigAddr.navi_config_port, ethernet.PcPort);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}
				response = _commands.SudoConfigData(ConfigAddr.ext_software_port_no, ethernet.CmdPort);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				result = true;
			});

			return result;
		}

		#endregion

		/// <summary>
		/// Writes the Z-module values one word at a time and removes each name from ChangedProperty
		/// as soon as its write is accepted. After a rejection, the names still listed are exactly
		/// those not yet sent. With onlyZd set, only zmo_correction_zd is written. Nothing is
		/// returned or thrown, so ChangedProperty is the only sign of how far the writes got.
		/// </summary>
		internal void ApplyZModuleParam(SystemReserveSetting systemReserve, bool onlyZd)
		{
			CommandExecuter.Execute(() =>
			{
				Response response;
				response = _commands.SudoConfigData(ConfigAddr.zmo_correction_zd, systemReserve.zmo_correction_zd);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}
				systemReserve.ChangedProperty.Remove("zmo_correction_zd");
				// The remaining eight words follow in this fixed order, and any rejection stops
				// the sequence at that point.
				if (!onlyZd)
				{
					response = _commands.SudoConfigData(ConfigAddr.guide_config_zd, systemReserve.guide_config_zd);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
					systemReserve.ChangedProperty.Remove("guide_config_zd");
					response = _commands.SudoConfigData(ConfigAddr.zmo_correction_za, systemReserve.zmo_correction_za);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_correction_za");
					response = _commands.SudoConfigData(ConfigAddr.zmo_correction_zb, systemReserve.zmo_correction_zb);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_correction_zb");
					response = _commands.SudoConfigData(ConfigAddr.zmo_correction_zc, systemReserve.zmo_correction_zc);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_correction_zc");
					response = _commands.SudoConfigData(ConfigAddr.zmo_correction_zs, systemReserve.zmo_correction_zs);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_correction_zs");
					response = _commands.SudoConfigData(ConfigAddr.zmo_setting_near_zd_value, systemReserve.zmo_setting_near_zd_value);
					if(response != Response.COMMAND_ACCEPTED) {
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_setting_near_zd_value");
					response = _commands.SudoConfigData(ConfigAddr.zmo_setting_base_zd_value, systemReserve.zmo_setting_base_zd_value);
					if(response != Response.COMMAND_ACCEPTED) {
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_setting_base_zd_value");
					response = _commands.SudoConfigData(ConfigAddr.zmo_setting_far_zd_value, systemReserve.zmo_setting_far_zd_value);
					if(response != Response.COMMAND_ACCEPTED) {
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_setting_far_zd_value");
					response = _commands.SudoConfigData(ConfigAddr.zmo_setting_fare_zd_value, systemReserve.zmo_setting_fare_zd_value);
					if(response != Response.COMMAND_ACCEPTED) {
						return;
					}
					systemReserve.ChangedProperty.Remove("zmo_setting_fare_zd_value");
				}
			});
		}

		private void SettingApply()
		{
			// Asks the controller to apply all settings and does not look at the response. Only
			// WriteSystemSetting calls it, and only in manufacture, service or development mode.
			CommandExecuter.Execute(() =>
			{
				Response response = _commands.SudoSettingApply(SettingApplyType.all_setting);
			});
		}

		internal bool EraseConfig(ConfigAddr addr)
		{
			// Erases one config word; true only when the controller accepts the erase.
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				Response response = _commands.SudoConfigErase(addr);
				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		internal SystemBackupResult SystemBackup(string filePath )
		{
			SystemBackupResult result = null;

			// Builds a new backup helper on every call, sharing the same command interface. The
			// result stays null unless the helper runs and returns one.
			CommandExecuter.Execute( () =>
			{
				 OnlineSystemBackupHelper _systemBackupHelper = new OnlineSystemBackupHelper( _commands );
				result = _systemBackupHelper.Backup( filePath );
			} );

			return result;
		}

		internal SystemRestoreResult SystemRestore(string filePath )
		{
			SystemRestoreResult result = null;

			// Same pattern as SystemBackup, using the restore helper.
			CommandExecuter.Execute( () =>
			{
				SystemRestoreHelper _systemRestoreHelper = new SystemRestoreHelper( _commands );
				result = _systemRestoreHelper.Restore( filePath );
			} );

			return result;
		}

		/// <summary>
		/// システムリザーブの固定値を設定する
		/// </summary>
		/// <param name="dict"></param>
		/// <param name="changedProperty"></param>
		/// <param name="specificAddresses"></param>
		/// <returns></returns>
		private bool ResistedSystemSet(Dictionary<string, int> dict, List<string> changedProperty, IEnumerable<ConfigAddr> specificAddresses)
		{
			// Walks the given addresses and uses each enum name as the key into dict. A word is
			// written only when its name is in dict and also in changedProperty. The first
			// rejected write returns false; an empty address list returns true. ChangedProperty
			// itself is not changed here.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				foreach (var setting in specificAddresses)
				{
					// The enum name links a ConfigAddr to its entries in the dictionary and the
					// change list, so those keys must spell the enum names exactly.
					string name = Enum.GetName(typeof(ConfigAddr), setting);

					if (!dict.ContainsKey(name))
					{
						continue;
					}

					if (!changedProperty.Contains(name))
					{
						continue;
					}

					Response response = _commands.SudoConfigData(setting, dict[name]);
					if (response != Response.COMMAND_ACCEPTED)
					{
						result = false;
						return;
					}
				}

				result = true;
			});

			return result;
		}

		#region [8.2] 環境設定の再読み込み

		internal SystemReserveSetting GetSystemReserveSetting(EnvironmentSetting parent)
		{
			// Parses a fresh system reserve part from both config pages, attached to the given
			// parent. Returns null when the pages cannot be read.
			if (GetConfigPages(out uint[] data))
			{
				var setting = new SystemReserveSetting(parent);

				var config = new SystemConfigInterpreter(data);
				config.TakeSystemReserve(setting);

				return setting;
			}
			return null;
		}

		internal bool GetConfigPages(out uint[] data)
		{
			// Reads config pages 0 and 1, 1024 words each, and joins them into one 2048-word array
			// with page 0 first; the byte offsets of the copies are 0 and 4096. If either page is
			// rejected, data is null and false is returned, and RefreshEnvironmentSetting turns
			// that into the not-responding warning.
			uint[] tempData = null;

			CommandExecuter.Execute(() =>
			{
				int size = 1024;

				uint[] data1 = new uint[size];
				Response response = _commands.SudoConfigPageGet(0, data1);
				if (Response.COMMAND_ACCEPTED != response)
				{
					return;
				}
				uint[] data2 = new uint[size];
				response = _commands.SudoConfigPageGet(1, data2);
				if (Response.COMMAND_ACCEPTED != response)
				{
					return;
				}
	
				int byteLength1 = Buffer.ByteLength(data1);
				int byteLength2 = Buffer.ByteLength(data2);
				tempData = new uint[data1.Length + data2.Length];
				Buffer.BlockCopy(data1, 0, tempData, 0, byteLength1);
				Buffer.BlockCopy(data2, 0, tempData, byteLength1, byteLength2);
			});

			data = tempData;
			return data != null;
		}

		private bool GetOverridedFlags(out int[] data)
		{
			// Queries every ConfigAddr value one at a time and stores its overridden flag at index
			// address / 4, one slot per four-byte word, in an array of 2049 slots. For example, an
			// address of 0x40 would land in slot 16. The first rejected query discards the whole
			// array and returns false.
			int[] tempData = null;

			CommandExecuter.Execute(() =>
			{
				int size = 1024;

				tempData = new int[size * 2 + 1];
				foreach (var configAddr in Enum.GetValues(typeof(ConfigAddr)))
				{
					Response response = _commands.SudoConfigData((ConfigAddr)configAddr, out int dummy, out int overrided);
					if (Response.COMMAND_ACCEPTED != response)
					{
						tempData = null;
						return;
					}
					tempData[(int)configAddr / 4] = overrided;
				}
			});
			data = tempData;
			return data != null;
		}

		private bool SetMarkerName(string name)
		{
			// Sets the marker name; true only when the controller accepts it.
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				var response = _commands.SudoSetUsername(name);
				result = response == Response.COMMAND_ACCEPTED;
			});
			return result;
		}

		internal uint? GetCommVersion()
		{
			// Null when the version query is rejected; RefreshEnvironmentSetting then leaves
			// CommVersion as it was.
			uint? result = null;
			CommandExecuter.Execute(() =>
			{
				var response = _commands.CommVersion(out var commVer);
				if (response == Response.COMMAND_ACCEPTED) {
					result = commVer;
				}
			});
			return result;
		}

		#endregion

		#region [8.2 b)]

		/// <summary>
		/// オフセット値を環境設定全体に書き込む
		/// </summary>
		/// <param name="system"></param>
		/// <returns></returns>
		private bool WriteSystemOffset(EnvironmentSysOffsetSetting offsetSetting)
		{
			// Sends seven words starting at system_offset_x, in the same order in which
			// ReadSystemOffset reads them back. Negative values keep their bit pattern through the
			// uint cast, so -5 goes out as 0xFFFFFFFB and reads back as -5.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				uint[] array = new uint[] {
					(uint)offsetSetting.SysOffsetX,
					(uint)offsetSetting.SysOffsetY,
					(uint)offsetSetting.SysOffsetZ,
					(uint)offsetSetting.SysAngleOffset,
					(uint)offsetSetting.LaserPowerOffset,
					(uint)offsetSetting.SysScaleOffsetX,
					(uint)offsetSetting.SysScaleOffsetY
				};
				int intSize = array.Count();
				Response response = _commands.SudoConfigArraySet(ConfigAddr.system_offset_x, intSize, array);
				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		/// <summary>
		/// ミラー軸反転設定を書き込む
		/// </summary>
		/// <param name="axisTransformSetting">軸反転設定情報</param>
		/// <returns>書き込みの成功結果</returns>
		internal bool SetAxisTransform(AxisTransformSetting axisTransformSetting)
		{
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// Maps Degree_0 to 0, Y to 1, XY to 2 and X to 3, and any other type to 0, before
				// writing axis_transform_type.
				int setData = 0;
				switch (axisTransformSetting.AxisTransformType)
				{
					case AxisTransformType.Degree_0:
						setData = 0;
						break;
					case AxisTransformType.X:
						setData = 3;
						break;
					case AxisTransformType.XY:
						setData = 2;
						break;
					case AxisTransformType.Y:
						setData = 1;
						break;
					default:
						setData = 0;
						break;
				}

				var response = _commands.SudoConfigData(ConfigAddr.axis_transform_type, setData);
				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		/// <summary>
		/// 互換性設定の書き込み
		/// </summary>
		/// <param name="compatibilitySetting"></param>
		/// <returns></returns>
		private bool SetCompatibilitySetting(CompatibilitySetting compatibilitySetting, WriteContext context)
		{
			// Starts true, so a host on which every feature is limited gets true with nothing
			// written. Each block runs only if its feature is allowed, and the first rejection
			// returns false and skips all later blocks.
			bool result = true;

			CommandExecuter.Execute(() =>
			{
				// [R5対応]：互換性設定
				if(!context.IsLimited(FunctionLimitKeys.CompatibilitySettingr5Over)) {
					// Read before write, because the value written is merged with the controller's
					// current word rather than replacing it.
					Response response = _commands.SudoConfigData(ConfigAddr.marking_condition_compatibility, out int sysreserve);
					if(Response.COMMAND_ACCEPTED != response) {
						result = false;
						return;
					}
					var supported = CompatibilitySetting.GetSupportedFlags(context.HostVersion);
					// Bits the host supports come from the setting; all other bits keep the
					// controller's current value. Example with supported 0011, current 1100 and
					// setting 0101: (~0011 & 1100) | (0011 & 0101) = 1100 | 0001 = 1101.
					var data = (~(int)supported & sysreserve) | (int)(supported & compatibilitySetting.Compatibility);
					response = _commands.SudoConfigData(ConfigAddr.marking_condition_compatibility, data);
					if(Response.COMMAND_ACCEPTED != response) {
						result = false;
						return;
					}
				}

				// [R5対応]：デフォルトフォントの 欧文フォント
				if (!context.IsLimited(FunctionLimitKeys.FLK_TEXTFONT)) {
					// Text font and human-readable font go out as one two-word block starting at
					// default_value_text_fontno.
					uint[] array = new[] { (uint)compatibilitySetting.DefaultTextFont, (uint)compatibilitySetting.DefaultHumanReadableFont };
					var response = _commands.SudoConfigArraySet(ConfigAddr.default_value_text_fontno, array.Length, array);
					if (Response.COMMAND_ACCEPTED != response)
					{
						result = false;
						return;
					}
				}
				// [R5対応]：デフォルトフォントの 日本語対応フォント（東アジア言語）
				if (!context.IsLimited(FunctionLimitKeys.FLK_FEATURE_V1400_1)) {
					int setData = Convert.ToInt32(compatibilitySetting.DefaultEastAsianFont);
					var response = _commands.SudoConfigData(ConfigAddr.full_string_method, setData);
					if (Response.COMMAND_ACCEPTED != response)
					{
						result = false;
						return;
					}
				}
				// [r.0.9対応]：電力検知レベル
				if (!context.IsLimited(FunctionLimitKeys.FLK_POWERMONITOR)) {
					var setData = compatibilitySetting.PowerDropDetectionLevel;
					var response = _commands.SudoConfigData(ConfigAddr.power_drop_detection_level, setData);
					if (Response.COMMAND_ACCEPTED != response)
					{
						result = false;
						return;
					}
				}
				// [r.3.5対応] : ソルX前置最適化レベル
				if (!context.IsLimited(FunctionLimitKeys.FLK_PRESCAN_OPTIMIZATION)) {
					int setData = (int)compatibilitySetting.PrescanOptimizationLevel;
					var response = _commands.SudoConfigData(ConfigAddr.runx_config_optimization_level, setData);
					if (Response.COMMAND_ACCEPTED != response)
					{
						result = false;
						return;
					}
				}
			});

			return result;
		}

		#endregion

		#region [8.2 e),f)]

		private bool WriteConfigCore(MarkerActionSetting markerActionSetting, WriteContext context)
		{
			// Sends six flags as 0 or 1 in one block starting at init_config_buzzer_mute. The
			// order of the elements must match the controller's word layout.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				uint[] array = new uint[] {
					(uint)((markerActionSetting.Dip1) ? 1 : 0),
					(uint)((markerActionSetting.Remote_Sel) ? 1 : 0),
					(uint)((markerActionSetting.Dip2) ? 1 : 0),
					(uint)((markerActionSetting.Reiki_Sel) ? 1 : 0),
					(uint)((markerActionSetting.Guide_Sel) ? 1 : 0),
					(uint)((markerActionSetting.Shutter_Sel) ? 1 : 0),
				};
				int intSize = array.Count();
				Response response = _commands.SudoConfigArraySet(ConfigAddr.init_config_buzzer_mute, intSize, array);
				result = response == Response.COMMAND_ACCEPTED;

				// [r.1対応]
				if(!context.IsLimited(FunctionLimitKeys.FLK_FEATURE_V2000_1)) {
					response = _commands.SudoConfigData(ConfigAddr.interlock_activation_mode, markerActionSetting.InterlockActivationMode);
					// Combined with &=, so the interlock mode is still written after a rejected
					// block, but the method then returns false.
					result &= response == Response.COMMAND_ACCEPTED;
				}

			});

			return result;
		}
		#endregion

		#region [8.2 g)]

		private bool SetTimeHoldControl(MarkerActionSetting setting, WriteContext context)
		{
			// When the time-hold feature is limited, nothing is sent and true is returned.
			bool result = true;

			if(!context.IsLimited(FunctionLimitKeys.FLK_TIMEHOLD_CONTROL)) {
				CommandExecuter.Execute(() =>
				{
					// Default and any unlisted type are sent as 0. TimeSpecified sends TimeHoldEndTime.
					int setData = 0;
					switch (setting.TimeHoldControlType)
					{
						case TimeHoldControlType.Default:
							setData = 0;
							break;
						case TimeHoldControlType.TimeSpecified:
							setData = setting.TimeHoldEndTime;
							break;
					}

					var response = _commands.SudoConfigData(ConfigAddr.timehold_config_auto_timehold, setData);
					if (Response.COMMAND_ACCEPTED != response)
					{
						result = false;
						return;
					}
				});
			}
			return result;
		}
		#endregion

		#region [r4対応]

		private bool SetPotBacklightColors(MarkerActionSetting markerActionSetting)
		{
			// Sends three backlight colours and the language code as four consecutive words
			// starting at display_color_config_normal.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				uint[] array = new uint[] {
					(uint)markerActionSetting.PotBacklightColor_Normal,
					(uint)markerActionSetting.PotBacklightColor_Warning,
					(uint)markerActionSetting.PotBacklightColor_Error,
					(uint)markerActionSetting.PotLanguage
				};
				Response response = _commands.SudoConfigArraySet(ConfigAddr.display_color_config_normal, array.Length, array);
				result = (Response.COMMAND_ACCEPTED == response);
			});

			return result;
		}

		private bool SetFormerPlatformCompatibilitySettings(MarkerActionSetting markerActionSetting, WriteContext context)
		{
			// Starts true, so skipping the write counts as success.
			bool result = true;
			var mode = markerActionSetting.PlatformCompatibleMode;
			bool writing = false;

			// The mode is written when the V1300_1 feature is available, except when the mode is
			// New and the host lacks the r61Over feature.
			if (!context.IsLimited(FunctionLimitKeys.FLK_FEATURE_V1300_1))
			{
				//新プラットフォーム 以外 
				//なら、対象設定有り。
				writing = true;
				if ((PlatformCompatibleMode.New == mode)
					&& context.IsLimited(FunctionLimitKeys.RiMarkSettingMarkingr61Over))
				{
					//新プラットフォームで、対象外
					writing = false;
				}
			}

			if (writing) {
				CommandExecuter.Execute(() =>
				{
					Response response = _commands.SudoConfigData(
						ConfigAddr.compat_config_enable, Convert.ToInt32(mode));
					if (Response.COMMAND_ACCEPTED != response) {
						result = false;
						return;
					}
				});
			}

			return result;
		}

		private bool SetFormerMSZPlatformCompatibilityModelSettings(MarkerActionSetting markerActionSetting, WriteContext context) {
			// Written only when both the r61Over and the r91Over features are available; otherwise
			// true is returned with nothing sent.
			bool result = true;
			var mode = markerActionSetting.PlatformCompatibleTargetMSZ;
			bool writing = false;

			if(!context.IsLimited(FunctionLimitKeys.RiMarkSettingMarkingr61Over) &&
				!context.IsLimited(FunctionLimitKeys.RISystemDefMSZr91Over)) {
				writing = true;
			}

			if(writing) {
				CommandExecuter.Execute(() =>
				{
					Response response = _commands.SudoConfigData(
						ConfigAddr.compat_msz_config_target_model, Convert.ToInt32(mode));
					if(Response.COMMAND_ACCEPTED != response) {
						result = false;
						return;
					}
				});
			}

			return result;
		}

		#endregion

		#region [8.2 h)]

		/// <summary>
		/// センサー IN結線パイロットランプ発光設定の書き込み
		/// </summary>
		/// <returns></returns>
		private bool WriteSensorInSetting(IOSetting ioSetting)
		{
			// Sends 3 when SensorIn_Sel is set and 0 otherwise.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// OP IN側 パイロット発光
				int setData = ioSetting.SensorIn_Sel ? 3 : 0;
				var response = _commands.SudoConfigData(ConfigAddr.sensor_in_mode, setData);
				if (response == Response.COMMAND_ACCEPTED)
				{
					result = true;
				}
			});

			return result;
		}
		#endregion

		#region HP-930対応クロック管理方法の変更
		/// <summary>
		/// マーカのシステム時間を取得する
		/// </summary>
		/// <param name="dataTime">取得に失敗したらnull/成功したら取得したシステム時間</param>
		/// <returns>取得できたか</returns>
		private bool GetSystemTime(out DateTime dataTime)
		{
			// The out value starts as default(DateTime) and is replaced only after a successful
			// read.
			DateTime tempDataTime = new DateTime();
			dataTime = new DateTime();
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				// The controller fills six words, in order: year, month, day, hour, minute and
				// second. Values outside the ranges DateTime allows make the constructor throw
				// ArgumentOutOfRangeException.
				uint[] t = new uint[6];
				var response = _commands.TimeSystem(t);
				if (response == Response.COMMAND_ACCEPTED)
				{
					tempDataTime = new DateTime((int)t[0], (int)t[1], (int)t[2], (int)t[3], (int)t[4], (int)t[5]);
					result = true;
				}
			});

			if (result)
			{
				dataTime = tempDataTime;
			}

			return result;
		}

		/// <summary>
		/// マーカに設定されるシステム時刻を変更する
		/// </summary>
		/// <param name="dateTime">変更先時刻</param>
		/// <returns>設定できたか</returns>
		internal bool SetSystemTime(DateTime dateTime)
		{
			// The clock is reset before the new time is written. A rejected reset returns false
			// without trying the write.
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				var response = _commands.TimeReset();
				if(response != Response.COMMAND_ACCEPTED) {
					result = false;
					return;
				}
				response = _commands.TimeSystem(
					(uint)dateTime.Year,
					(uint)dateTime.Month,
					(uint)dateTime.Day,
					(uint)dateTime.Hour,
					(uint)dateTime.Minute,
					(uint)dateTime.Second);
				result = (response == Response.COMMAND_ACCEPTED);
			});
			return result;
		}

		#endregion

		#region [8.2 i)]

		/// <summary>
		/// LPコマンド通信設定の書き込み
		/// </summary>
		/// <returns></returns>
		private bool WriteLPCommandConfigCore(LPCommandConnection lpCommand, WriteContext context)
		{
			// Starts true; any rejected step returns false and skips the rest.
			bool result = true;

			CommandExecuter.Execute(() =>
			{
				{
					// Five consecutive words from RHC_STARTCODE_FLAG. No start code is sent as 0,
					// otherwise 1, and SKIP is sent as 1.
					uint[] array = new uint[] {
					(uint)((lpCommand.StartCodeExistence == StartCodeExistence.NON_EXISTENCE) ? 0 : 1),
					(uint)((lpCommand.ResponseCommandSkipType == ResponseCommandSkipType.SKIP) ? 1 : 0),
					(uint)lpCommand.NormalResponse,
					(uint)lpCommand.AbnormalResponse,
					(uint)lpCommand.ReadingResponse,
					};
					int intSize = array.Count();
					// Sends five consecutive words starting at rs232c_config_startcode, in the
					// order listed above.
					Response response = _commands.SudoConfigArraySet(ConfigAddr.rs232c_config_startcode, intSize, array);
					if (response != Response.COMMAND_ACCEPTED)
					{
						result = false;
						return;
					}
				}

				// [r.1対応]
				if(!context.IsLimited(FunctionLimitKeys.FLK_FEATURE_V1400_1)) {
					Response response = _commands.SudoConfigData(ConfigAddr.encoding_config_interpret, (int)lpCommand.Encoding);
					if(response != Response.COMMAND_ACCEPTED) {
						result = false;
						return;
					}
				}

				// [r.1対応]
				if(!context.IsLimited(FunctionLimitKeys.FLK_FEATURE_V1400_1)) {
					// The option word is read first and merged with the setting through the
					// DefinedCtrlCharsInputOptions mask before being written back, so the value
					// written is built from the controller's current word and not from the setting
					// alone.
					Response response = _commands.SudoConfigData(
						ConfigAddr.command_config_option, out int mixedFlags);
					if(response != Response.COMMAND_ACCEPTED) {
						result = false;
						return;
					}
					var definedCtrlCharsInputOptions = LPCommandConnection.DefinedCtrlCharsInputOptions;
					int mineFlags = mixedFlags.SetFlag(definedCtrlCharsInputOptions, false);
					int mineFlagsData = lpCommand.CtrlCharsInputOptions.SetFlag(~definedCtrlCharsInputOptions, false);
					int data = mineFlags.SetFlag(mineFlagsData, true);
					response = _commands.SudoConfigData(ConfigAddr.command_config_option, data);
					if(response != Response.COMMAND_ACCEPTED) {
						result = false;
						return;
					}
				}
			});

			return result;
		}
		#endregion

		#region [8.2 j)]

		/// <summary>
		/// I/O機能の設定を書き込む
		/// </summary>
		private bool WriteIoSetting(IOSetting ioSetting)
		{
			// The same one-shot time is written into four consecutive words starting at
			// shutter_close_time.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				int length = 4;
				uint[] array = new uint[] {
					(uint)ioSetting.OneShotTime,
					(uint)ioSetting.OneShotTime,
					(uint)ioSetting.OneShotTime,
					(uint)ioSetting.OneShotTime
				};
				var response = _commands.SudoConfigArraySet(ConfigAddr.shutter_close_time, length, array);

				result = response == Response.COMMAND_ACCEPTED;

				// [r2対応]
				if(result) {
					int setData = ioSetting.DetectedTriggerWarningType == DetectedTriggerWarningType.EXISTENCE ? 1 : 0;
					response = _commands.SudoConfigData(ConfigAddr.detection_warning, setData);
				}
				result = response == Response.COMMAND_ACCEPTED;

				// [r.1対応]
				if(result)
				{
					int setData = ioSetting.IsDualLaserStop1Action ? 1 : 0;
					response = _commands.SudoConfigData(ConfigAddr.stop1_action, setData);
				}
				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		private bool WriteCendSetting(CounterFinishOutputSetting setting)
		{
			// Packs the four terminal values into one word, one byte each, with terminal 0 in the
			// low byte. Example: 1, 2, 3 and 4 give 0x04030201. A value above 255 spills into the
			// next terminal's byte.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				int dataInt = 0;
				dataInt |= setting.FinishTerminal0;
				dataInt |= (setting.FinishTerminal1 << 8);
				dataInt |= (setting.FinishTerminal2 << 16);
				dataInt |= (setting.FinishTerminal3 << 24);

				Response response = _commands.SudoConfigData(ConfigAddr.init_config_cend_select, dataInt);
				if (response != Response.COMMAND_ACCEPTED)
				{
					result = false;
					return;
				}
				result = true;
			});

			return result;
		}

		#endregion

		#region [8.2 k)]

		/// <summary>
		/// Bluetooth設定を書き込む
		/// </summary>
		private bool WriteBTSetting(BluetoothSetting bluetooth)
		{
			// Writes 1 or 0 to bluetooth_config_enable.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				int setData = bluetooth.Enable ? 1 : 0;
				var response = _commands.SudoConfigData(ConfigAddr.bluetooth_config_enable, setData);

				result = response == Response.COMMAND_ACCEPTED;
			});

			// The comparison copy is updated even when the write is rejected.
			bluetooth.EnableForCompair = bluetooth.Enable;

			return result;
		}

		#endregion

		#region [8.2 l)]

		/// <summary>
		/// 画像処理装置通信設定（位置補正用）を書き込む
		/// </summary>
		/// <returns></returns>
		private bool WriteImageProcessorPosCorrectionSetting(ImageProcessorCombinationSetting image)
		{
			// Sends type, on/off, mask, address and port for the position-correction link,
			// stopping at the first rejection. Any words already sent stay written.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// kind is 1 plus the enum's numeric value when the type is defined, and 1
				// otherwise. For example, a defined value of 2 gives 3.
				int kind = 1;
				if (Enum.IsDefined(typeof(ImageProcessorType), image.ImageProcessorType))
				{
					kind += Convert.ToInt32(image.ImageProcessorType);
				}
				Response response = _commands.SudoConfigData(ConfigAddr.image_proc_type, kind);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				// The position-correction link is always switched on by this write.
				response = _commands.SudoConfigData(ConfigAddr.image_proc_onoff, 1);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				// The mask word is 1 only when kind is 1, that is, for a type whose value is 0 or
				// for an undefined type.
				int dataPorcplanMarker = (1 == kind) ? 1 : 0;
				response = _commands.SudoConfigData(ConfigAddr.image_proc_addr_mask, dataPorcplanMarker);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				// A null address ends the method with false after the first three words have
				// already been written.
				if (image.IPAddress == null)
				{
					return;
				}

				uint[] ip = new uint[4];

				// For an IPv4 address, GetAddressBytes returns four bytes, and each is widened
				// into its own word.
				var byteIp = image.IPAddress.GetAddressBytes();
				for (int i = 0; i < ip.Length; i++)
				{
					ip[i] = byteIp[i];
				}

				response = _commands.SudoConfigArraySet(ConfigAddr.image_proc_addr1_0, 4, ip);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				// VISION SENSOR
				if (image.ImageProcessorType == ImageProcessorType.VisionSensor)
				{
					// Only VisionSensor also gets the address copied to image_cpm_ip_0 and PortA
					// written to top_port_no.
					response = _commands.SudoConfigArraySet(ConfigAddr.image_cpm_ip_0, 4, ip);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
					response = _commands.SudoConfigData(ConfigAddr.top_port_no, image.PortA);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
				}

				// The port comes from PortB for VisionSensor and for any unlisted type, from
				// PortDataMan for DataMan, and from PortAbr for ABR.
				int port = 0;
				switch (image.ImageProcessorType)
				{
					case ImageProcessorType.VisionSensor:
						port = image.PortB;
						break;
					case ImageProcessorType.DataMan:
						port = image.PortDataMan;
						break;
					case ImageProcessorType.ABR:
						port = image.PortAbr;
						break;
					default:
						port = image.PortB;
						break;
				}

				response = _commands.SudoConfigData(ConfigAddr.gan_port_no, port);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				result = true;
			});

			return result;
		}

		/// <summary>
		/// 画像処理装置通信設定（コードリーダー用）を書き込む
		/// </summary>
		/// <returns></returns>
		private bool WriteImageProcessorCodeReaderSetting(ImageProcessorCombinationSetting image)
		{
			// Same sequence as the position-correction writer, but aimed at the second set of
			// words: image_proc_type2, image_proc_onoff2, image_proc_addr_mask2 and
			// image_proc_addr2_0.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				int kind = 1;
				if (Enum.IsDefined(typeof(ImageProcessorType), image.ImageProcessorType))
				{
					kind += Convert.ToInt32(image.ImageProcessorType);
				}
				Response response = _commands.SudoConfigData(ConfigAddr.image_proc_type2, kind);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				response = _commands.SudoConfigData(ConfigAddr.image_proc_onoff2, 1);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				int dataPorcplanMarker = (1 == kind) ? 1 : 0;
				response = _commands.SudoConfigData(ConfigAddr.image_proc_addr_mask2, dataPorcplanMarker);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				if (image.IPAddress == null)
				{
					return;
				}

				uint[] ip = new uint[4];

				var byteIp = image.IPAddress.GetAddressBytes();
				for (int i = 0; i < ip.Length; i++)
				{
					ip[i] = byteIp[i];
				}

				response = _commands.SudoConfigArraySet(ConfigAddr.image_proc_addr2_0, 4, ip);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				// VISION SENSOR
				if (image.ImageProcessorType == ImageProcessorType.VisionSensor)
				{
					// For VisionSensor, the address goes to data_man_addr_0 and PortA to top_port.
					response = _commands.SudoConfigArraySet(ConfigAddr.data_man_addr_0, 4, ip);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
					response = _commands.SudoConfigData(ConfigAddr.top_port, image.PortA);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}
				}

				// Unlike the position-correction writer, LPABR also takes PortAbr here; any other
				// unlisted type uses PortB.
				int port = 0;
				switch (image.ImageProcessorType)
				{
					case ImageProcessorType.VisionSensor:
						port = image.PortB;
						break;
					case ImageProcessorType.DataMan:
						port = image.PortDataMan;
						break;
					case ImageProcessorType.ABR:
					case ImageProcessorType.LPABR:
						port = image.PortAbr;
						break;
					default:
						port = image.PortB;
						break;
				}

				response = _commands.SudoConfigData(ConfigAddr.gan_port, port);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				result = true;
			});

			return result;
		}
		#endregion

		#region [8.2 m)]

		/// <summary>
		/// リードデータ位置・文字数・対象オブジェクトNo を書き込む。
		/// </summary>
		/// <returns></returns>
		private bool WriteCodeReaderSetting(CodeReaderConnectionSetting codeReader)
		{
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// The control content type goes out as its numeric enum value.
				int setData = (int)codeReader.ControlContentType;
				Response response = _commands.SudoConfigData(ConfigAddr.handy_reader_config_mode, setData);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				uint readStartDigit = 0;
				uint readDigitLength = 0;
				// 桁切り出しの場合のみ
				if (codeReader.CutOutRangeType == CutOutRangeType.SET)
				{
					// The start digit is 1-based in the setting and 0-based on the controller.
					// Example: start 3 and length 5 send 2 and 5. When no range is set, both words
					// are 0.
					readStartDigit = (uint)(codeReader.ReadStartDigit - 1);
					readDigitLength = (uint)codeReader.ReadDigitLength;
				}

				// サイズ
				int size = 2;
				uint[] array = new uint[]
				{
					readStartDigit, readDigitLength
				};
				// Start and length are written as two consecutive words from
				// handy_reader_config_param_pos.
				Response response2 = _commands.SudoConfigArraySet(ConfigAddr.handy_reader_config_param_pos, size, array);
				if (response2 != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				// 文字列切り出しの場合のみ
				if (codeReader.ControlContentType == ControlContentType.StringCutOut)
				{
					// The target object number is written only for StringCutOut and is left as it
					// is for other types.
					var response3 = _commands.SudoConfigData(ConfigAddr.handy_reader_config_objno, codeReader.TargetObjNum);
					if (response3 != Response.COMMAND_ACCEPTED)
					{
						return;
					}
				}

				result = true;
			});

			return result;
		}

		#endregion


		#region [8.2 n)]

		/// <summary>
		/// 外付け変位センサ変換値を書き込む
		/// </summary>
		/// <returns></returns>
		private bool WriteExternalDisplacementSensor(ExternalDisplacementSensorSetting setting)
		{
			// A null setting throws here rather than returning false.
			ThrowIf.Null(setting, nameof(setting));

			bool result = false;
			CommandExecuter.Execute(() =>
			{
				int length = 2;
				// Lower value first, then upper value, in two consecutive words starting at
				// external_autofocus_displacement_4ma.
				uint[] data = new uint[2]{
					(uint)setting.LowerValue, (uint)setting.UpperValue
				};
				Response response = _commands.SudoConfigArraySet(ConfigAddr.external_autofocus_displacement_4ma, length, data);
				if (Response.COMMAND_ACCEPTED == response)
				{
					result = true;
				}
			});

			return result;
		}

		/// <summary>
		/// 週度数設定値を書き込む
		/// </summary>
		/// <returns></returns>
		private bool WriteWeekSetting(WeekSetting week)
		{
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				int length = 2;
				// Two consecutive words from calendar_config_first_day: the refresh timing (0 for
				// StartUp, otherwise 1), then the first day of the week (0 for Sunday, otherwise
				// 1).
				uint[] data = new uint[2]{
					(uint)(week.RefreshTiming == RefreshTimingType.StartUp ? 0 : 1),
					(uint)(week.FirstWeek == FirstWeekType.Sunday ? 0 : 1)
				};
				Response response = _commands.SudoConfigArraySet( ConfigAddr.calendar_config_first_day, length, data );
				if (Response.COMMAND_ACCEPTED == response)
				{
					result = true;
				}
			});

			return result;
		}

		#endregion

		#region システム予約に移行した機能対応
		/// <summary>
		/// マーカ側へ時刻の地域設定値を書き込む
		/// </summary>
		/// <returns></returns>
		internal bool WriteTimeZoneSetting(TimeZoneSetting timeZone)
		{
			ThrowIf.Null(timeZone, nameof(timeZone));

			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// The UTC offset goes into one word as an int.
				var response = _commands.SudoConfigData(ConfigAddr.timezone_base_offset, timeZone.UtcOffset);
				if (Response.COMMAND_ACCEPTED == response)
				{
					result = true;
				}
			});

			return result;
		}
		#endregion

		#region 上下限アドレスのパーツ移動

		#region ALTP

		/// <summary>
		/// LmFile -> Marker
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		internal bool WriteAltpFile(string path, IFunctionLimitChecker funcLimChecker)
		{
			// Unsupported hosts get false with nothing sent.
			if (funcLimChecker.IsNotSupported(FunctionLimitKeys.ImportAreaFile))
			{
				return false;
			}

			bool result = false;
			// Four steps in a fixed order: send the file contents, send its info, save, then
			// request coordinates. The first failure stops the sequence and returns false.
			CommandExecuter.Execute(() =>
			{
				if (!ExecuteAltpFileWrite(path))
				{
					return;
				}

				if (!SetAltpFileInfo(path))
				{
					return;
				}

				Response response = _commands.RootAltpFileSave();
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				response = _commands.RootAltpRequestCoord();
				result = (response == Response.COMMAND_ACCEPTED);
			});

			return result;
		}

		/// <summary>
		/// Marker -> LmFile
		/// </summary>
		/// <param name="path"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		internal bool RetrieveAltpFile(string path, LmAltpInfo info, IFunctionLimitChecker funcLimChecker)
		{
			if (funcLimChecker.IsNotSupported(FunctionLimitKeys.ImportAreaFile))
			{
				return false;
			}

			// A null info gives false before anything is opened.
			if (info == null)
			{
				return false;
			}

			bool result = false;
			CommandExecuter.Execute(() => 
			{
				bool isFailFileRead = false;

				// The target file is created or truncated before any data arrives, so after a
				// failed read a partial file may be left at the path.
				using (var fs = WinFileSystemHelper.CreateFileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
				using (var binaryWriter = new System.IO.BinaryWriter(fs))
				{
					// Starts at offset 0 and asks for 4096 bytes. The controller reports through
					// the ref arguments how much it returned, and the offset advances by that
					// reported length.
					uint offset = 0, length = 4096;
					byte[] buffer = new byte[4096];

					while (true)
					{
						var response = _commands.RootAltpRead(ref offset, ref length, buffer);

						// ALTP_FILE_ERR ends the loop as the normal end of the data; any other
						// non-accepted response marks the read as failed.
						if (response == Response.ALTP_FILE_ERR)
						{
							break;
						}
						else if (response != Response.COMMAND_ACCEPTED)
						{
							isFailFileRead = true;
							break;
						}

						binaryWriter.Write(buffer, 0, (int)length);

						offset += length;
						// The request size is set back to 4096 for each chunk, because the
						// previous call may have lowered it.
						length = 4096;
					}
				}

				if (isFailFileRead)
				{
					LogWriter.Write(TraceEventType.Error, 0, "Failed info_file_read\n");
					return;
				}

				// チェック
				if (System.IO.File.Exists(path))
				{
					// The written file is checked against the size and checksum reported by the
					// controller; either mismatch is logged and returns false.
					var readInfo = new LmAltpInfo(path, info.DateModified);

					if (info.FileSize != readInfo.FileSize)
					{
						LogWriter.Write(TraceEventType.Error, 0, "Failed File Length Check");
						return;
					}

					if (info.CheckSum != readInfo.CheckSum)
					{
						LogWriter.Write(TraceEventType.Error, 0, "Failed checksum");
						return;
					}
				}
				else
				{
					LogWriter.Write(TraceEventType.Error, 0, "Failed File Does not exist");
					return;
				}

				result = true;
			});

			return result;
		}

		/// <summary>
		/// 取り込んだファイルの転送（マーカー本体へ書き込むファイルはbufferSize以下）
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private bool ExecuteAltpFileWrite(string path)
		{
			// Sends the file in 4096-byte chunks. Each chunk is padded with zeros to the full
			// buffer, but only the real byte count is passed. Example: 10000 bytes go as 4096,
			// 4096 and 1808 at offsets 0, 4096 and 8192. Because of the do-while, an empty file
			// still sends one chunk with count 0. The first rejected chunk logs and returns false.
			using (var fs = WinFileSystemHelper.CreateFileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
			using (var br = new System.IO.BinaryReader(fs))
			{
				byte[] buffer = new byte[4096];
				int length = (int)(fs.Length);
				uint offset = 0;

				do
				{
					int temp = (length >= 4096) ? 4096 : length;
					for (int i = 0; i < temp; i++)
					{
						buffer[i] = br.ReadByte();
					}
					for (int i = temp; i < 4096; i++)
					{
						buffer[i] = 0x00;
					}

					var response = _commands.RootAltpWrite(offset, (uint)temp, buffer);
					if (response != Response.COMMAND_ACCEPTED)
					{
						LogWriter.Write(TraceEventType.Error, 0, "WriteAltpFile Data Error\n");
						return false;
					}

					offset += (uint)temp;
					length -= temp;
				} while (length > 0);

				return true;
			}
		}

		internal void DeleteAltpFile(IFunctionLimitChecker funcLimChecker)
		{
			// Unsupported hosts return at once. The delete response is not examined.
			if (funcLimChecker.IsNotSupported(FunctionLimitKeys.ImportAreaFile))
			{
				return;
			}

			CommandExecuter.Execute(() =>
			{
				var response = _commands.RootAltpFileDelete();
			});
		}

		internal LmAltpInfo RetrieveAltpFileInfo(IFunctionLimitChecker funcLimChecker)
		{
			// Unsupported hosts get null.
			if (funcLimChecker.IsNotSupported(FunctionLimitKeys.ImportAreaFile))
			{
				return null;
			}

			LmAltpInfo fileInfo = null;
			CommandExecuter.Execute(() =>
			{
				// These six addresses must be consecutive words, because GetContinuousData reads
				// them as one block starting at the lowest of them.
				ConfigAddr[] addrs = new ConfigAddr[] 
				{ 
					ConfigAddr.altp_config_exist,
					ConfigAddr.altp_config_size,
					ConfigAddr.altp_config_checksum,
					ConfigAddr.altp_config_datetime0,
					ConfigAddr.altp_config_datetime1,
					ConfigAddr.altp_config_fnlen,
				};
				uint[] data = new uint[addrs.Length];

				var response = GetContinuousData(data, addrs);
				if (Response.COMMAND_ACCEPTED != response)
				{
					return;
				}

				uint fileSize = data[0];
				// The first word read, from altp_config_exist, is checked here; a zero ends the
				// method with null.
				if (fileSize == 0)
				{
					return;
				}

				const int fileNameDataLength = 32;
				uint[] fileNameData = new uint[fileNameDataLength];

				// The file name is fetched as a separate block of 32 words starting at
				// altp_config_name_0.
				response = _commands.SudoConfigArrayGet(ConfigAddr.altp_config_name_0, fileNameDataLength, fileNameData);
				if (Response.COMMAND_ACCEPTED != response)
				{
					return;
				}

				// The size, checksum, both time words and name length are taken from words 1 to 5
				// of the block; word 0 was used only for the check above.
				RawLmAltpInfo raw = new RawLmAltpInfo
				{
					FileSize = data[1],
					Checksum = data[2],
					DateTime0 = data[3],
					DateTime1 = data[4],
					FileNameLen = data[5],
					FileNameData = fileNameData
				};

				fileInfo = raw.ToAltpInfo();
			});

			return fileInfo;
		}

		private bool SetAltpFileInfo(string path)
		{
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// A missing file returns false with nothing sent.
				if (!System.IO.File.Exists(path))
				{
					return;
				}

				var dt = DateTime.Now;
				// The info is stamped with the current local time, split into a time word and a
				// date word.
				var timePair = DateTimeHelper.LocalTimeToSecondsPair(dt);
				uint time = timePair.Item1;
				uint date = timePair.Item2;

				LmAltpInfo info = new LmAltpInfo(path, dt);

				// The length sent is the EncodingBox.Unicode byte count of the name, not its
				// character count.
				uint filenameLen = (uint)EncodingBox.Unicode.GetByteCount(info.Filename);
				byte[] filename = EncodingBox.Unicode.GetBytes(info.Filename);

				var response = _commands.RootAltpWriteInfo(
					info.FileSize,
					info.CheckSum,
					time,
					date,
					filenameLen,
					filename);

				result = response == Response.COMMAND_ACCEPTED;
			});

			return result;
		}

		#endregion

		#endregion

		#region EtherNet/IP通信

		/// <summary>
		///  EtherNet/IP通信設定（接続設定）をマーカに書き込む
		/// </summary>
		/// <param name="setting"></param>
		/// <returns></returns>
		private bool WriteEtherNetIpConnectionSetting(EtherNetIpSetting setting)
		{
			// Builds the board setup record from the setting, with the EtherNet/IP type and the V2
			// command version, and hands it to the locked setup writer.
			AnybusSetup config = new AnybusSetup
			{
				cmdver = (uint)AnybusConfigVersion.EtherNetIpConfigV2,
				type = (uint)AnybusConfigType.EtherNetIp,
				dhcp = Convert.ToInt32(setting.IsUseDhcpServer),
				ip = setting.RawIpAddress,
				subnet = setting.RawSubnetMask,
				gateway = setting.RawDefaultGateway
			};

			return WriteAnybusSetupCore(config);

		}

		/// <summary>
		/// 非周期通信データサイズをマーカーに書き込む
		/// </summary>
		/// <param name="setting"></param>
		/// <returns></returns>
		private bool WriteEtherNetIpAperiodicDataSize(EtherNetIpSetting setting)
		{
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				// 書き込み_非周期I/OデータサイズHost to Net
				Response response = _commands.SudoConfigData(ConfigAddr.anybusx_config_eip_acyclic_max, setting.AperiodicDataSize);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				result = true;
			});
			return result;
		}

		// その他プロトコルアドレス設定
		// 通信ターミナルデータ設定
		// 端子台・ユーザ端子接続先マスク（6バイトのデータ）
		private bool WriteTerminalConnectionSetting(uint[] terminalConnections)
		{
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				// サイズ
				int size = 2;
				// Exactly two words are sent from anybus_io_config_term_in whatever the array's
				// length, so the array needs at least two elements.
				uint[] array = terminalConnections;

				Response response = _commands.SudoConfigArraySet(ConfigAddr.anybus_io_config_term_in, size, array);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				result = true;
			});

			return result;
		}

		#endregion

		#region システム予約パラメータ マスタ読み込み

		internal AnybusSetup? GetMtrxAnybus(SettingType settingType, IList<EnvironmentSettingFailedMessage> errorContents)
		{
			// Only the PROFINET and EtherNet/IP types are handled; any other type returns null.
			uint type;
			string name;
			// ProfinetSettingのクラス名でいいので、直値依存性を高い事無しにして、コード量を削減する。
			// ※ この分岐を取り除くためには型チェックをしない方が良いが、
			//    型チェックを残しておかないまま、後ろでシステム予約から埋めることになるのデバック性が落ちるため。
			if (SettingType.ProfinetSetting == settingType)
			{
				type = (uint)AnybusConfigType.Profinet;
				name = Utility.PropertyNameHelper.ToDisplayName(typeof(LmCore.MarkingData.ProfinetSetting));
			}
			else if (SettingType.EtherNetIpSetting == settingType)
			{
				type = (uint)AnybusConfigType.EtherNetIp;
				name = Utility.PropertyNameHelper.ToDisplayName(typeof(LmCore.MarkingData.EtherNetIpSetting));
			}
			else
			{
				return null;
			}

			// A board that is not running, or is in an unexpected state, adds a message to
			// errorContents and returns null without reading the setup.
			if (!CheckAnybusState(errorContents, settingType, name))
			{
				return null;
			}

			AnybusSetup? config;
			// Throws only when the read failed and produced no value.
			if (!ReadAnybusSetupCore(out config) && !config.HasValue)
			{
				ThrowNotRespondingWarning();
			}

			// A board configured for the other protocol adds a failure message and returns null,
			// so the setting is not filled from the wrong data.
			if (type != config.Value.type)
			{
				errorContents?.Add(new EnvironmentSettingFailedMessage(name, settingType));
				return null;
			}

			return config;
		}

		#region Anybusにアクセスするための実質的なデータ操作部分

		/// <summary>
		/// Anybus基盤情報の取得
		/// </summary>
		/// <param name="status">Anybus情報（HポートのAnybus機能状態）</param>
		/// <returns></returns>
		private bool ReadAnybusStateCore(
			out AnybusStatus? status)
		{
			// Holds the static lock while querying the board status. On rejection, status is null
			// and false is returned.
			using (_rwAnybusLock.Lock())
			{
				AnybusStatus? temp = null;
				bool result = false;

				CommandExecuter.Execute(() =>
				{
					var response = _commands.MtrxAnybusStatus(out var anybusStatus);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}

					temp = anybusStatus;

					result = true;
				});

				status = temp;

				return result;
			}
		}

		/// <summary>
		/// Anybus基盤設定情報の読み出し
		/// </summary>
		private bool ReadAnybusSetupCore(
			out AnybusSetup? config)
		{
			// Holds the static lock while reading the board setup. On rejection, config is null.
			using (_rwAnybusLock.Lock())
			{
				AnybusSetup? temp = null;
				bool result = false;
				CommandExecuter.Execute(() =>
				{
					Response response = _commands.MtrxAnybusGet(out var anybus);
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}

					temp = anybus;

					result = true;
				});

				config = temp;

				return result;
			}
		}

		/// <summary>
		/// Anybus基盤設定情報の書き込み
		/// </summary>
		private bool WriteAnybusSetupCore(AnybusSetup config)
		{
			// Holds the static lock while writing the board setup.
			using (_rwAnybusLock.Lock())
			{
				bool result = false;

				CommandExecuter.Execute(() =>
				{
					Response response = _commands.MtrxAnybusSet(config);
					// Pauses for two seconds after the set, whether or not it was accepted, and
					// while the lock is still held, so any other board access waits for the pause
					// to end.
					Thread.Sleep(TimeSpan.FromSeconds(2));
					if (response != Response.COMMAND_ACCEPTED)
					{
						return;
					}

					result = true;
				});
				return result;
			}
		}
		#endregion

		#endregion

		#region [18.1 4)] コンソール機能の状態取得設定

		/// <summary>
		/// コンソール機能の状態取得設定
		/// </summary>
		/// <returns></returns>
		private bool WriteConsoleSettingCore(ConsoleSetting consoleSetting)
		{
			// Seven single-word writes in a fixed order; the first rejection returns false, and
			// any words already sent stay written.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				int data0 = (int)consoleSetting.DefaultUserType;
				Response response = _commands.SudoConfigData(ConfigAddr.console_config_default_login_user, data0);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				int data1 = (int)consoleSetting.VgaResolutionType;
				response = _commands.SudoConfigData(ConfigAddr.console_config_vga_mode, data1);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				int data2 = (int)consoleSetting.BacklightAutoOffType;
				response = _commands.SudoConfigData(ConfigAddr.console_config_backlight_sleep_mode, data2);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				// The setting stores minutes and the controller takes seconds; for example 5
				// becomes 300.
				response = _commands.SudoConfigData(ConfigAddr.console_config_backlight_sleep_time, (int)TimeSpan.FromMinutes(consoleSetting.BacklightOffTime).TotalSeconds);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				int data3 = (int)consoleSetting.MonitorRefreshType;
				response = _commands.SudoConfigData(ConfigAddr.console_config_monitor_update_mode, data3);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				response = _commands.SudoConfigData(ConfigAddr.console_config_monitor_update_time, consoleSetting.RefreshFrequency);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				int data4 = (int)consoleSetting.MonitorDisplayModeType;
				response = _commands.SudoConfigData(ConfigAddr.console_config_monitor_display_mode, data4);
				if (response != Response.COMMAND_ACCEPTED)
				{
					return;
				}

				result = true;
			});

			return result;
		}
		#endregion

		#region 環境設定の読み込み・書き込み・取消

		/// <summary>
		/// リモート操作が成功したかどうかの結果を格納したコンテナを作る理由。
		/// ・環境設定のリモート操作したタイミングでチェック項目を表示したい。
		///  （すぐ知りたいエラーであるため、一番最後にポップアップで知らせたいのは、ユーザビリティ的に最悪）
		///   画面への反映に関して連鎖して、赤ペンを付けるタイミングも遅れるはずで、
		///   失敗したということが見てすぐ分からないことになり、このタイミングで全て知らせるのは適切ではない。
		/// ・「DLLの仕様として」失敗したポップアップは出したくて、設計的にも変えると大変そう。
		/// ・DLLにメッセージボックスを表示させないというセーフガードは絶対に守ること。
		/// ゆえに、宣言したクラスに仕事を割り振り、作業を進めることになる。
		/// </summary>
		internal List<EnvironmentSettingFailedMessage> RefreshEnvironmentSetting(IFunctionLimitChecker funcLimChecker, bool replaceCheckerSysReserve)
		{
			// Collects fieldbus read messages; the list is returned even when loading fails.
			var list = new List<EnvironmentSettingFailedMessage>();
			try
			{
				// The old setting is released first, so after a failure below userEnvironment
				// stays null rather than holding the previous tree.
				if (userEnvironment != null)
				{
					var deleting = userEnvironment;
					userEnvironment = null;
					deleting?.CleanupCollections();
				}

				if (!GetConfigPages(out uint[] data))
				{
					ThrowNotRespondingWarning();
				}

				// The new tree is filled from the two config pages, then the communication
				// version, clock, auth file, oscillator data and fieldbus settings are added on
				// top.
				var environment = new EnvironmentSetting(null);

				var interpreter = new SystemConfigInterpreter(data);
				interpreter.TakeEnvironmentSetting(environment);
				var commVersion = GetCommVersion();
				if (commVersion.HasValue) {
					environment.CommVersion = commVersion.Value;
				}
				ReadInnerClock(environment.Calendar);

				var auth = _authFileManager.ReadAuthFile(funcLimChecker);
				environment.SetAuthFile(auth);

				// Oscillator data and the two fieldbus protocols are read only when the host
				// supports them.
				if (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_OSCILLATOR_INFO)) {
					ReadOscillatorInfo(environment.OscillatorInfo, environment.OscillatorAlarmInfo);
				}

				// Anybus AppCmd.const_Profinet
				if (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_PROFINET))
				{
					list.AddRange(ReadProfinetSetting(environment.Profinet));
				}
				// Anybus AppCmd.const_EtherNetIp(種類OffsetValue無し)
				if (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_ETHERNETIP))
				{
					list.AddRange(ReadEtherNetIpSetting(environment.EtherNetIp));
				}

				ISystemReservedPasswordProvider passwordProvider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
				var isDevelopmentMode = passwordProvider?.IsDevelopmentMode ?? false;

				// In development mode, the overridden flag of every config word is also read; a
				// failed query throws.
				if (isDevelopmentMode)
				{
					if (!GetOverridedFlags(out int[] array))
					{
						ThrowNotRespondingWarning();
					}
					environment.SystemReserveSetting.SetOverridedFlags(array);
				}

				// The flag is set on each sub-setting only after all reads have finished.
				environment.SystemReserveSetting.CanResist = true;
				environment.EnvironmentSysOffsetSetting.CanResist = true;
				environment.MarkerActionSetting.CanResist = true;
				environment.Ethernet.CanResist = true;
				environment.IOSetting.CanResist = true;
				environment.RS232C.CanResist = true;
				environment.Bluetooth.CanResist = true;
				environment.Profinet.CanResist = true;
				environment.LpCommand.CanResist = true;
				environment.CodeReaderConnectionSetting.CanResist = true;
				environment.ImageProcessorCombinationSetting.PosCorrection.CanResist = true;
				environment.ImageProcessorCombinationSetting.CodeReader.CanResist = true;
				environment.Calendar.Week.CanResist = true;
				environment.IOSetting.CounterFinishOutput.CanResist = true;
				environment.PowerCorrection.CanResist = true;
				environment.AxisTransformSetting.CanResist = true;
				environment.Compatibility.CanResist = true;
				environment.EtherNetIp.CanResist = true;

				// The tree becomes visible only after every read has succeeded.
				userEnvironment = environment;

				if (replaceCheckerSysReserve && funcLimChecker != null)
				{
					funcLimChecker.SyncSysReserve(environment);
				}
			}
			catch
			{
				// Any exception leaves no loaded setting, and the checker is given null, so
				// neither one keeps stale values. The exception itself is swallowed, and the
				// caller can detect the failure only through UserEnvironment being null.
				userEnvironment = null;
				if (replaceCheckerSysReserve && funcLimChecker != null)
				{
					funcLimChecker.SyncSysReserve(null);
				}
			}
			return list;
		}

		internal List<EnvironmentSettingFailedMessage> UpdateEnvironmentSetting()
		{
			// The list is never filled, so the method always returns an empty list.
			List<EnvironmentSettingFailedMessage> errorContents = new List<EnvironmentSettingFailedMessage>();

			// Only the system offsets are reread. userEnvironment must already be loaded, because
			// the next line uses it directly.
			ReadSystemOffset(userEnvironment);
			userEnvironment.EnvironmentSysOffsetSetting.CanResist = true;

			return errorContents;
		}

		internal List<EnvironmentSettingFailedMessage> RestoreEnvironmentSetting(
			EnvironmentSetting environment,
			FullRestoreOptions options
			)
		{
			List<EnvironmentSettingFailedMessage> errorContents = new List<EnvironmentSettingFailedMessage>();
			var fca = FunctionLimitChecker.Current;
			// The restore flag makes every wrapper below write its sub-setting whatever its
			// Overrided flag says.
			var context = new WriteContext(fca, true);
			if (environment != null)
			{
				// The restore order differs from ApplyEnvironmentSetting: the system reserve part
				// is not written here, and the IP address, marker name, finder and EtherNet/IP
				// address writes each depend on a restore option.
				_authFileManager.Write(environment.AuthFile, fca);
				WriteRs232Setting(environment.RS232C, context);
				if (options[FullRestoreOptionType.IpAdress])
				{
					WriteIPAddressSetting(environment.Ethernet, context); // フルリストアで、IPアドレスを読み込まないオプションで処理がパスされるように。
				}
				if (options[FullRestoreOptionType.MarkerName])
				{
					WriteMarkerName(environment.MarkerName);
				}
				if (options[FullRestoreOptionType.FinderSetting])
				{
					WriteFinderSetting(environment.CommonFinderSetting, context);
				}

				WriteProfinetSetting(environment.Profinet, context);
				WriteSystemOffset(environment.EnvironmentSysOffsetSetting, context);
				WriteConfig(environment.MarkerActionSetting, context);
				WriteLpCommandConfig(environment.LpCommand, context);
				WriteIOSetting(environment.IOSetting, context);
				WriteBTSetting(environment.Bluetooth, context);
				WriteWeekSetting(environment.Calendar?.Week, context);
				WriteCodeReaderSetting(environment.CodeReaderConnectionSetting, context);
				WriteExternalDisplacementSensor(environment.ExternalDisplacementSensor, context);
				WriteImageProcessorSetting(environment.ImageProcessorCombinationSetting, context);
				WriteCendSetting(environment.IOSetting?.CounterFinishOutput, context);
				WriteAxisTransformationSetting(environment.AxisTransformSetting, context);
				// [r3対応] ： システム予約タブ
				WriteCompatibilitySetting(environment.Compatibility, context);
				WriteConsoleSetting(environment.ConsoleSetting, context);

				WriteEtherNetIpSetting(errorContents, environment.EtherNetIp, context, options[FullRestoreOptionType.EtherNetIp]);
			}
			// The tree is always reloaded from the controller afterwards, even for a null
			// environment, and any fieldbus read messages are added to the list.
			errorContents.AddRange(RefreshEnvironmentSetting(fca, true));

			return errorContents;
		}
		#endregion


		#region [8.1 b)]

		internal bool CanApplyEnvironmentSetting(EnvironmentSetting setting, AuthFile authFile, out string errorMessage)
		{
			// Three checks in order: invalid properties, then legacy limits for the current host,
			// then whether the auth file can be written. The first failure supplies errorMessage.
			if (HasInvalidProperty(setting, out errorMessage))
			{
				return false;
			}

			var fca = FunctionLimitChecker.Current;
			if (this.HasUnacceptableLegacySetting(setting, fca, out errorMessage))
			{
				return false;
			}

			if (!_authFileManager.CanWrite(authFile, fca, out errorMessage))
			{
				return false;
			}

			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// メニュー操作に対応したメソッド
		/// </summary>
		/// <param name="environment"></param>
		/// <returns></returns>
		internal IList<EnvironmentSettingFailedMessage> ApplyEnvironmentSetting(EnvironmentSetting environment)
		{
			// Stays null when the environment is null or cannot be applied, so null means nothing
			// was written.
			IList<EnvironmentSettingFailedMessage> errorContents = null;

			// The given setting becomes the loaded one, and the checker is synced with it, before
			// validation and even if it is rejected.
			userEnvironment = environment;

			var fca = FunctionLimitChecker.Current;
			if (fca != null)
			{
				fca.SyncSysReserve(environment);
			}

			if (environment != null)
			{
				// 環境設定の属性に変更が無い場合の処理
				var authFile = environment.AuthFile;
				if (CanApplyEnvironmentSetting(environment, authFile, out _))
				{
					try
					{
						errorContents = SetEnvironmentSetting(environment);
					}
					catch
					{
						// On any failure during the writes, the tree is reloaded from the
						// controller so it matches what was actually written, and the exception is
						// then rethrown.
						RefreshEnvironmentSetting(fca, true);

						throw;
					}
				}
			}

			return errorContents;
		}

		/// <summary>
		/// 環境設定の各プロパティを、対応したマーカー設定に送る。
		/// </summary>
		private IList<EnvironmentSettingFailedMessage> SetEnvironmentSetting(EnvironmentSetting environment)
		{
			// A null environment returns null with nothing written.
			if (environment == null)
			{
				return null;
			}
			var fca = FunctionLimitChecker.Current;
			// Not a restore, so each wrapper writes only when its sub-setting is overridden. The
			// order is fixed; a not-responding warning thrown by any step stops all the steps
			// after it.
			var context = new WriteContext(fca, false);
			_authFileManager.Write(environment.AuthFile, fca);
			WriteSystemSetting(environment.SystemReserveSetting);
			WriteRs232Setting(environment.RS232C, context);
			WriteIPAddressSetting(environment.Ethernet, context);
			WriteSystemOffset(environment.EnvironmentSysOffsetSetting, context);
			WriteConfig(environment.MarkerActionSetting, context);
			WriteLpCommandConfig(environment.LpCommand, context);
			WriteIOSetting(environment.IOSetting, context);
			WriteBTSetting(environment.Bluetooth, context);
			WriteProfinetSetting(environment.Profinet, context);
			WriteCodeReaderSetting(environment.CodeReaderConnectionSetting, context);
			WriteExternalDisplacementSensor(environment.ExternalDisplacementSensor, context);
			WriteImageProcessorSetting(environment.ImageProcessorCombinationSetting, context);
			WriteWeekSetting(environment.Calendar?.Week, context);
			WriteCendSetting(environment.IOSetting?.CounterFinishOutput, context);
			WriteAxisTransformationSetting(environment.AxisTransformSetting, context);
			WriteCompatibilitySetting(environment.Compatibility, context);
			// The marker name is written on every apply, with no override check.
			WriteMarkerName(environment.MarkerName);
			WritePowerCorrectionEnable(environment.PowerCorrection, context);
			WriteConsoleSetting(environment.ConsoleSetting, context);

			// Only the EtherNet/IP writer reports problems as messages; every other writer throws
			// instead.
			var writeErrors = new List<EnvironmentSettingFailedMessage>();
			WriteEtherNetIpSetting(writeErrors, environment.EtherNetIp, context, false);

			return writeErrors;
		}

		/// <summary>
		/// システムデータの読み込み
		/// </summary>
		private void ReadSystemOffset(EnvironmentSetting envSetting)
		{
			// A null setting is ignored; a missing offset part is added first so it can be filled.
			if (envSetting == null)
			{
				return;
			}
			if (envSetting.EnvironmentSysOffsetSetting == null)
			{
				envSetting.Add(new EnvironmentSysOffsetSetting(envSetting));
			}

			bool result = false;

			var systemOffsetSetting = envSetting.EnvironmentSysOffsetSetting;
			CommandExecuter.Execute(() =>
			{
				// Seven consecutive words, read as one block from system_offset_x in the same
				// order WriteSystemOffset uses.
				ConfigAddr[] addrs = new ConfigAddr[] {
					ConfigAddr.system_offset_x,
					ConfigAddr.system_offset_y,
					ConfigAddr.system_offset_z,
					ConfigAddr.system_offset_angle,
					ConfigAddr.system_offset_power,
					ConfigAddr.system_offset_scale_x,
					ConfigAddr.system_offset_scale_y
				};
				uint[] data = new uint[addrs.Length];

				Response response = GetContinuousData(data, addrs);
				if (Response.COMMAND_ACCEPTED != response)
				{
					return;
				}

				systemOffsetSetting.SysOffsetX = (int)data[0];
				systemOffsetSetting.SysOffsetY = (int)data[1];
				systemOffsetSetting.SysOffsetZ = (int)data[2];
				systemOffsetSetting.SysAngleOffset = (int)data[3];
				systemOffsetSetting.LaserPowerOffset = (int)data[4];
				systemOffsetSetting.SysScaleOffsetX = (int)data[5];
				systemOffsetSetting.SysScaleOffsetY = (int)data[6];

				result = true;
			});

			// A failed read throws, leaving the offset fields as they were.
			if (!result)
			{
				ThrowNotRespondingWarning();
			}
		}

		private void WriteSystemOffset(EnvironmentSysOffsetSetting setting, WriteContext context)
		{
			// Same pattern as the other wrappers: write during a restore or when overridden, throw
			// on rejection, then clear the change list even when nothing was written.
			if (setting != null)
			{
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteSystemOffset(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		private void WriteAxisTransformationSetting(AxisTransformSetting setting, WriteContext context)
		{
			// Sends the axis mapping only during a restore or when overridden.
			if (setting != null)
			{
				if (context.IsRestore || setting.Overrided)
				{
					if (!SetAxisTransform(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		private void WriteCompatibilitySetting(CompatibilitySetting setting, WriteContext context)
		{
			// Passes the context on so the individual compatibility words are gated by the host's
			// function limits.
			if (setting != null)
			{
				if (context.IsRestore || setting.Overrided)
				{
					if (!SetCompatibilitySetting(setting, context))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		/// <summary>
		/// RS232C通信設定の書き込み処理
		/// </summary>
		private void WriteRs232Setting(RS232CSetting setting, WriteContext context)
		{
			// Enable is always sent as ENABLE; a None delimiter becomes NONE and any other
			// delimiter becomes LFCR. The port settings and the purpose are written in that order,
			// and each is checked.
			if (setting != null)
			{
				if (context.IsRestore || setting.Overrided)
				{
					Extn232Setting extn =
						new Extn232Setting()
						{
							enable = Extn232Enable.ENABLE,
							baudrate = (Extn232Baudrate)setting.BaudRate,
							parity = (Extn232Parity)setting.Parity,
							stopbit = (Extn232StopBit)setting.StopBits,
							delimiter =
								setting.Delimiter == DelimiterType.None
									? Extn232Delimiter.NONE
									: Extn232Delimiter.LFCR,
							checksum =
								setting.CheckSum
									? Extn232CheckSum.ON
									: Extn232CheckSum.OFF,
						};

					if (!RS232C(extn))
					{
						ThrowNotRespondingWarning();
					}

					if (!WriteRS232CPurpose(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		private void WriteMarkerName(string newName)
		{
			// The name is written with no override check; a rejection throws.
			if (!SetMarkerName(newName))
			{
				ThrowNotRespondingWarning();
			}
		}

		/// <summary>
		/// IPAddressの書き込み処理
		/// </summary>
		private void WriteIPAddressSetting(EthernetSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// The address bytes are taken before the override check, so all three addresses
				// must be non-null even when nothing is written.
				byte[] ip = setting.IP.GetAddressBytes();
				byte[] subnetMask = setting.SubnetMask.GetAddressBytes();
				byte[] defaultGateway = setting.DefaultGateway.GetAddressBytes();

				if (context.IsRestore || setting.Overrided)
				{
					if (!IpSet(ip, subnetMask, defaultGateway))
					{
						ThrowNotRespondingWarning();
					}

					// The comparison copies are taken only after the addresses are accepted, and
					// the port copies only after the ports are accepted.
					setting.IPForCompair = setting.IP.Copy();
					setting.SubnetMaskForCompair = setting.SubnetMask.Copy();
					setting.DefaultGatewayForCompair = setting.DefaultGateway.Copy();

					if (!IpPortSet(setting))
					{
						ThrowNotRespondingWarning();
					}

					setting.PcPortForCompair = setting.PcPort;
					setting.CmdPortForCompair = setting.CmdPort;
				}

				ResetChangedProperty(setting);
			}
		}

		private void WriteSystemSetting(SystemReserveSetting setting)
		{
			if (setting != null)
			{
				if (setting.Overrided)
				{
					// Passes every ConfigAddr value; ResistedSystemSet keeps only those that are
					// both in the dictionary and marked as changed.
					var addrs = Enum.GetValues(typeof(ConfigAddr)).Cast<ConfigAddr>();
					if (!ResistedSystemSet(setting.Dict, setting.ChangedProperty, addrs))
					{
						ThrowNotRespondingWarning();
					}
				}

				ISystemReservedPasswordProvider passwordProvider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
				var isManufactureMode = passwordProvider?.IsManufactureMode ?? false;
				var isServiceMode = passwordProvider?.IsServiceMode ?? false;
				var isDevelopmentMode = passwordProvider?.IsDevelopmentMode ?? false;

				// The apply-all request is sent even when nothing was overridden, as long as one
				// of these modes is active.
				if (isManufactureMode || isServiceMode || isDevelopmentMode)
				{
					SettingApply();
				}

				ResetChangedProperty(setting);
			}
		}

		internal void WriteSpecificSystemReserveSetting(SystemReserveSetting setting, ConfigAddr[] specificAddresses)
		{
			// Writes only the given addresses and then removes their names from ChangedProperty,
			// leaving changes to any other words still pending.
			if (setting != null && setting.Overrided)
			{
				if (!ResistedSystemSet(setting.Dict, setting.ChangedProperty, specificAddresses))
				{
					ThrowNotRespondingWarning();
				}

				if (setting.ChangedProperty != null)
				{
					foreach (var setting2 in specificAddresses)
					{
						string name = Enum.GetName(typeof(ConfigAddr), setting2);

						if (setting.ChangedProperty.Contains(name))
						{
							setting.ChangedProperty.Remove(name);
						}
					}
				}
			}
		}

		/// <summary>
		/// 変更したフラグの状態を初期化
		/// </summary>
		/// <param name="eSetting"></param>
		/// <returns></returns>
		private void ResetChangedProperty(IChagedProperty changedProperty)
		{
			// A null object, or a null change list, is ignored.
			if ((object)changedProperty != null && changedProperty.ChangedProperty != null)
			{
				changedProperty.ChangedProperty.Clear();
			}
		}

		/// <summary>
		/// 無効なプロパティがある環境設定か
		/// </summary>
		/// <param name="environment"></param>
		/// <returns></returns>
		/// <returns></returns>
		private bool HasInvalidProperty(EnvironmentSetting setting, out string errorMessage)
		{
			// For a setting with errors, FirstError is returned, or an empty string when that is
			// null; a null setting counts as valid.
			if (setting != null && setting.HasError)
			{
				errorMessage = setting?.FirstError ?? string.Empty;
				return true;
			}

			errorMessage = string.Empty;
			return false;
		}

		private bool HasUnacceptableLegacySetting(EnvironmentSetting setting, IFunctionLimitChecker funcLimChecker, out string errorMessage)
		{
			// Applies only when the host lacks code reader digit expansion.
			if (funcLimChecker.IsNotSupported(FunctionLimitKeys.CodeReaderDigitExpansion))
			{
				var codeReader = setting?.CodeReaderConnectionSetting;
				if (codeReader != null)
				{
					// The limit depends on the content type: the old maximum code digit for
					// StringCutOut, and the file name maximum otherwise.
					var oldMaxCodeDigit = codeReader.ControlContentType == ControlContentType.StringCutOut
						? LmData.Properties.Constants.Default.CodeReaderOldMaxDigit
						: LmData.Properties.Constants.Default.FileNameMax;
					// Last digit read. Example: start 10 and length 20 give 29. The setting is
					// refused only when this exceeds the limit and the cut-out range is SET.
					var codeDigit = codeReader.ReadStartDigit + codeReader.ReadDigitLength - 1;
					if (oldMaxCodeDigit < codeDigit && codeReader.CutOutRangeType == CutOutRangeType.SET)
					{
						var cns = codeReader.GetType();
						var cns2 = new EnvironmentSettingFailedMessage(Utility.PropertyNameHelper.ToDisplayName(cns), SettingType.CodeReaderConnection);
						var cnsf = EnvironmentSettingFailedMeesageFormatter.GetInstance();
						var format = LmData.Properties.Resources.RES_EnvSettingVesionErrorMessage;
						var target = new List<EnvironmentSettingFailedMessage>() { cns2 };

						errorMessage = cnsf.ConvertToUserMessage(target, format);
						return true;
					}
				}
			}

			errorMessage = string.Empty;
			return false;
		}

		internal bool IsClearPasswordRequested
		{
			get
			{
				// The file is read on first access only. If the read throws, the field stays null,
				// and the next access tries the file again.
				if (!isClearPasswordRequested.HasValue)
				{
					isClearPasswordRequested = GetIsClearPasswordRequestedFromFile();
				}
				return isClearPasswordRequested.GetValueOrDefault(false);
			}
		}

		internal void ClearPasswordIfRequested(AuthFile authFile)
		{
			// A null auth file is ignored.
			if (authFile == null)
			{
				return;
			}

			if (IsClearPasswordRequested && !isClearPasswordCompleted)
			{
				// The password is cleared on the passed object before the write check, so it stays
				// cleared there even when the write is refused.
				authFile.Users.SetLegacyUserPassword(string.Empty); // パスワードを削除する
				var fca = FunctionLimitChecker.Current;
				if (_authFileManager.CanWrite(authFile, fca, out _))
				{
					_authFileManager.Write(authFile, fca);

					// Marked completed only after a write; a refused write leaves the flag off, so
					// the next call tries again.
					isClearPasswordCompleted = true;	// 再起動までは一回だけ
				}
			}
		}

		private bool GetIsClearPasswordRequestedFromFile()
		{
			string passwordSettingFilePath = SystemFile.GetPasswordSettingFilePath();
			// A missing file means no request.
			if (!System.IO.File.Exists(passwordSettingFilePath))
			{
				return false;
			}

			try
			{
				var passwordSetting = System.Xml.Linq.XElement.Load(passwordSettingFilePath);
				if (passwordSetting != null)
				{
					System.Xml.Linq.XElement isClearPassword = null;
					if (passwordSetting.HasElements)
					{
						var tag = "ClearPassword";
						// Looks for the first child element whose local name matches ClearPassword
						// in an ordinal comparison; nested elements are not searched.
						isClearPassword = passwordSetting.Elements()?.FirstOrDefault(e => StringHelper.CompareOrdinal(tag, e.Name.LocalName));
					}
					// A missing element, or text that bool.TryParse cannot read, counts as false.
					if (isClearPassword != null && bool.TryParse(isClearPassword.Value, out bool result))
					{
						return result;
					}
				}
			}
			catch (Exception ex)
			{
				// Load and parse errors are logged and then rethrown to the caller.
				LogWriter.Write(TraceEventType.Error, 0, ex);
				throw;
			}

			return false;
		}

		/// <summary>
		/// マーカ内蔵時計が誤差があったら合わせちゃうように
		/// </summary>
		private void ReadInnerClock(CalendarSetting setting)
		{
			if (null != setting)
			{
				// A failed clock read throws and stops the refresh.
				if (!GetSystemTime(out DateTime now))
				{
					ThrowNotRespondingWarning();
				}

				DateTime machineDate = setting.MachineDate;
				long s = now.Ticks - machineDate.Ticks;
				TimeSpan span = new TimeSpan(s);
				// Any difference at all, even less than a second, replaces MachineDate with the
				// controller's time.
				if (0 < Math.Abs(span.TotalSeconds))
				{
					setting.MachineDate = now;
				}
			}
		}

		private void WriteConfig(MarkerActionSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// Five writes in a fixed order: main flags, time hold, backlight colours, platform
				// mode and MSZ model. Each rejection throws and leaves the rest unsent.
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteConfigCore(setting, context))
					{
						ThrowNotRespondingWarning();
					}
					// [r.1対応]
					if(!SetTimeHoldControl(setting, context)) {
						ThrowNotRespondingWarning();
					}
					// [r4対応]
					if(!SetPotBacklightColors(setting)) {
						ThrowNotRespondingWarning();
					}
					if (!SetFormerPlatformCompatibilitySettings(setting, context))
					{
						ThrowNotRespondingWarning();
					}
					if(!SetFormerMSZPlatformCompatibilityModelSettings(setting, context)) {
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		private void WriteLpCommandConfig(LPCommandConnection setting, WriteContext context)
		{
			if (setting != null)
			{
				// Sends the LP command settings only during a restore or when overridden.
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteLPCommandConfigCore(setting, context))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		/// <summary>
		/// I/O機能設定の書き込み処理
		/// </summary>
		private void WriteIOSetting(IOSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// The I/O words are written first, then the sensor input mode; each is checked.
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteIoSetting(setting))
					{
						ThrowNotRespondingWarning();
					}

					if (!WriteSensorInSetting(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		/// <summary>
		/// 個数カウンタ終了信号の書き込み処理
		/// </summary>
		private void WriteCendSetting(CounterFinishOutputSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// Sends the packed terminal word only during a restore or when overridden.
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteCendSetting(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		/// <summary>
		/// Bluetooth設定の書き込み
		/// </summary>
		private void WriteBTSetting(BluetoothSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// Sends the Bluetooth enable word only during a restore or when overridden.
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteBTSetting(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		/// <summary>
		/// Profinet通信設定
		/// </summary>
		private IEnumerable<EnvironmentSettingFailedMessage> ReadProfinetSetting(ProfinetSetting setting)
		{
			List<EnvironmentSettingFailedMessage> list = new List<EnvironmentSettingFailedMessage>();
			// Messages from the state and type checks are collected in this list, and the setting
			// is filled only when a matching setup was read.
			var mtrxAnybusConfig = GetMtrxAnybus(SettingType.ProfinetSetting, list);
			if (mtrxAnybusConfig.HasValue)
			{
				var interpreter = new AnybusSetupInterpreter(mtrxAnybusConfig.Value);
				interpreter.TakeProfinet(setting);
			}
			return list;
		}

		private void WriteProfinetSetting(ProfinetSetting setting, WriteContext context)
		{
			// Skipped entirely, without clearing the change list, when the host does not support
			// PROFINET.
			if (setting != null && !context.IsLimited(FunctionLimitKeys.FLK_PROFINET))
			{
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteTerminalConnectionSetting(setting.TerminalConnections))
					{
						ThrowNotRespondingWarning();
					}
					// The comparison value holds the same array instance, not a copy.
					setting.TerminalConnectionsForCompair = setting.TerminalConnections;
				}

				ResetChangedProperty(setting);
			}
		}

		/// <summary>
		/// EtherNetIp通信設定
		/// </summary>
		private IEnumerable<EnvironmentSettingFailedMessage> ReadEtherNetIpSetting(EtherNetIpSetting setting)
		{
			List<EnvironmentSettingFailedMessage> list = new List<EnvironmentSettingFailedMessage>();
			// Same as ReadProfinetSetting, for the EtherNet/IP part of the board setup.
			var mtrxAnybusConfig = GetMtrxAnybus(SettingType.EtherNetIpSetting, list);
			if (mtrxAnybusConfig.HasValue)
			{
				var interpreter = new AnybusSetupInterpreter(mtrxAnybusConfig.Value);
				interpreter.TakeEtherNetIp(setting);
			}
			return list;
		}

		private void WriteEtherNetIpSetting(IList<EnvironmentSettingFailedMessage> contents, EtherNetIpSetting setting, WriteContext context, bool isOverwriteIp)
		{
			// システム予約のオーバライド対応
			if (setting == null || context.IsLimited(FunctionLimitKeys.FLK_ETHERNETIP))
			{
				return;
			}

			// EtherNet/IP通信設定（接続設定・プロファイル）をマーカに書き込む
			if ((context.IsRestore && isOverwriteIp) || setting.IsOverrideConnectionSetting)
			{
				string name = Utility.PropertyNameHelper.ToDisplayName(setting.GetType());
				// A board in the wrong state, or a rejected setup write, adds a message instead of
				// throwing.
				if (CheckAnybusState(contents, SettingType.EtherNetIpSetting, name) && !WriteEtherNetIpConnectionSetting(setting))
				{
					var failedMessage = new EnvironmentSettingFailedMessage(name, SettingType.EtherNetIpSetting);
					contents?.Add(failedMessage);
				}
			}

			// The system-data part has its own override flag, separate from the connection part.
			// Rejections here throw.
			if (context.IsRestore || setting.IsOverrideSystemDataSetting)
			{
				if (!WriteTerminalConnectionSetting(setting.TerminalConnections))
				{
					ThrowNotRespondingWarning();
				}

				// A cloned array, so later edits to TerminalConnections do not change the
				// comparison copy.
				setting.TerminalConnectionsForCompair = (uint[])setting.TerminalConnections.Clone();

				// EtherNet/IP通信設定（システムデータ）をマーカに書き込む
				if (!WriteEtherNetIpAperiodicDataSize(setting))
				{
					ThrowNotRespondingWarning();
				}

				setting.AperiodicDataSizeForCompair = setting.AperiodicDataSize;
			}

			ResetChangedProperty(setting);
		}

		private bool CheckAnybusState(IList<EnvironmentSettingFailedMessage> contents, SettingType type, string settingName)
		{
			// 本体情報
			if (!ReadAnybusStateCore(out var status))
			{
				if (!status.HasValue)
				{
					ThrowNotRespondingWarning();
				}
			}

			// 状態チェック
			AnybusDriverState handle = (AnybusDriverState)status.Value.handle_status;
			// The driver must be in APPL_RUN; otherwise a message is added and false is returned.
			if (handle != AnybusDriverState.APPL_RUN)
			{
				contents?.Add(new EnvironmentSettingFailedMessage(settingName, type));
				return false;
			}

			// Only four board states are accepted: waiting, idle, process active and error.
			AnybusState bodyStatus = (AnybusState)status.Value.anybus_status;
			if (bodyStatus != AnybusState.STATE_WAIT_PROCESS &&
				bodyStatus != AnybusState.STATE_IDLE &&
				bodyStatus != AnybusState.STATE_PROCESS_ACTIVE &&
				bodyStatus != AnybusState.STATE_ERROR)
			{
				contents?.Add(new EnvironmentSettingFailedMessage(settingName, type));
				return false;
			}
			return true;
		}

		/// <summary>
		/// 画像処理装置通信設定の書き込み処理
		/// </summary>
		private void WriteImageProcessorSetting(ImageProcessorSetting setting, WriteContext context)
		{
			// The position-correction and code reader parts are handled independently; a null part
			// is skipped.
			var image = setting?.PosCorrection;

			if (image != null)
			{
				if (context.IsRestore || image.Overrided)
				{
					if (!WriteImageProcessorPosCorrectionSetting(image))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(image);
			}

			var code = setting?.CodeReader;

			if (code != null)
			{
				if (context.IsRestore || code.Overrided)
				{
					if (!WriteImageProcessorCodeReaderSetting(code))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(code);
			}
		}

		/// <summary>
		/// コードリーダ通信設定の書き込み処理
		/// </summary>
		private void WriteCodeReaderSetting(CodeReaderConnectionSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// Sends the code reader words only during a restore or when overridden.
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteCodeReaderSetting(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		/// <summary>
		/// 外部変位センサの書き込み処理
		/// </summary>
		private void WriteExternalDisplacementSensor(ExternalDisplacementSensorSetting setting, WriteContext context)
		{
			// A null context throws; a null setting or a limited host returns without clearing the
			// change list.
			ThrowIf.Null(context, nameof(context));
			if (setting == null)
			{
				return;
			}
			if (context.IsLimited(FunctionLimitKeys.ChromaticConfocalDisplacementSensor))
			{
				return;
			}
			if (context.IsLimited(FunctionLimitKeys.Esz303Setting))
			{
				// [r.1]移送。
				// 7.3 以上で対応。
				return;
			}
			// Past both limit checks, it writes during a restore or when overridden.
			if (context.IsRestore || setting.Overrided)
			{
				if (!WriteExternalDisplacementSensor(setting))
				{
					ThrowNotRespondingWarning();
				}
			}
			// システム予約側に存在していることになっており、ただ固定項目の認識だった。
			// 上限値・下限値ではない為、書き込む必要はない。

			ResetChangedProperty(setting);
		}

		internal void SetLightUserLevelForLightAdjustment(LightId lightId)
		{
			// Light1 gets (5, 0) and Light2 gets (0, 5); any other id writes nothing.
			if (lightId == LightId.Light1)
			{
				WriteLightUserLevel(LIGHT_USER_LEVEL_MAX, LIGHT_USER_LEVEL_MIN);
			}
			if (lightId == LightId.Light2)
			{
				WriteLightUserLevel(LIGHT_USER_LEVEL_MIN, LIGHT_USER_LEVEL_MAX);
			}
		}

		/// <summary>
		/// ユーザリミットレベルの書き込み処理
		/// </summary>
		/// <param name="value0">Lightのユーザ設定</param>
		/// <param name="value1">HGLight のユーザ設定</param> 
		private void WriteLightUserLevel(int value0, int value1)
		{
			// value0 goes to light_config_user_value_0 and value1 to light_config_user_value_1,
			// each checked.
			if (!WriteSingleConfigData(ConfigAddr.light_config_user_value_0, value0))
			{
				ThrowNotRespondingWarning();
			}
			if (!WriteSingleConfigData(ConfigAddr.light_config_user_value_1, value1))
			{
				ThrowNotRespondingWarning();
			}
		}

		internal void SetLightAdjustment(LightId lightId, uint value)
		{
			// Light1 maps to light_config_limit_0; every other id maps to light_config_limit_1.
			// The uint value is cast to int, so values above int.MaxValue go out with their bit
			// pattern unchanged.
			ConfigAddr addr = GetLightLimitConfigAddr(lightId);

			if (!WriteSingleConfigData(addr, (int)value))
			{
				ThrowNotRespondingWarning();
			}
		}

		/// <summary>
		/// 明るさ調整値上限・下限をコンフィグアドレスに変換する
		/// </summary>
		/// <param name="type">光源(Light,HG-Light)</param>
		/// <returns></returns>
		private ConfigAddr GetLightLimitConfigAddr(LightId lightId)
		{
			// Light2 and any unlisted id share light_config_limit_1.
			switch (lightId)
			{
				case LightId.Light1:
					return ConfigAddr.light_config_limit_0;
				case LightId.Light2:
				default:
					return ConfigAddr.light_config_limit_1;
			}
		}

		/// <summary>
		/// 週度数設定値の書き込み処理
		/// </summary>
		private void WriteWeekSetting(WeekSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// Sends the two week words only during a restore or when overridden.
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteWeekSetting(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}


		internal void ApplyPowerCorrectionValues(PowerCorrectionSetting setting, bool isApplyDefault)
		{
			// The enable word is written first, then the correction values; each failure throws. A
			// null setting is ignored.
			if (setting != null)
			{

				if (!SetPowerCorrectionEnable(setting))
				{
					ThrowNotRespondingWarning();
				}
				if (!SetPowerCorrectionSetting(setting.ParameterSetting, isApplyDefault))
				{
					ThrowNotRespondingWarning();
				}
			}

		}


		private void WritePowerCorrectionEnable(PowerCorrectionSetting setting, WriteContext context)
		{
			if (setting != null)
			{
				// Only the enable word is written here; the correction values are sent through
				// ApplyPowerCorrectionValues.
				if (context.IsRestore || setting.Overrided)
				{
					if (!SetPowerCorrectionEnable(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}

		}


		#region [7.3.4]レーザー出力適正化機能
		/// <summary>
		///  レーザー出力適正化機能の強制有効を設定
		/// </summary>
		/// <param name="setting"></param>
		/// <returns></returns>
		private bool SetPowerCorrectionEnable(PowerCorrectionSetting setting)
		{
			// A null setting gives false, so the callers throw the not-responding warning.
			if (setting == null)
			{
				return false;
			}

			bool result = false;
			CommandExecuter.Execute(() =>
			{
				// Do maps to 1 and everything else to 0.
				int setData = ((setting.Enable == DisplayedDoNot.Do) ? 1 : 0);
				Response response = _commands.SudoConfigData(ConfigAddr.altp_config_power_enable, setData);
				result = response == Response.COMMAND_ACCEPTED;
			});
			
			return result;
		}

		private bool SetPowerCorrectionSetting(PowerCorrectionParameterSetting powerCorrection, bool isApplyDefault)
		{
			bool result = false;
			CommandExecuter.Execute(() =>
			{

				// Edge values go in the order right, left, top, bottom. With isApplyDefault, the
				// same values are also sent as defaults, and the result is taken from that later
				// call.
				int[] edge = new int[4]{powerCorrection.RightEdgePowerCorrectionValue 
									,powerCorrection.LeftEdgePowerCorrectionValue 
									, powerCorrection.TopEdgePowerCorrectionValue 
									, powerCorrection.BottomEdgePowerCorrectionValue};
				Response response = _commands.SudoSetAltpPowerValue(edge);
				if (isApplyDefault)
				{
					response = _commands.SudoSetAltpDefPowerValue(edge);
				}
				result = response == Response.COMMAND_ACCEPTED;			

				// The corner and curve values are sent only when the edge step succeeded.
				if (result)
				{
					int[] corner = new int[4]{powerCorrection.LeftTopCornerPowerCorrectionValue 
									, powerCorrection.RightTopCornerPowerCorrectionValue 
									, powerCorrection.LeftBottomCornerPowerCorrectionValue 
									, powerCorrection.RightBottomCornerPowerCorrectionValue};
					response = _commands.SudoSetAltpPowerCorner(corner);
					if (isApplyDefault)
					{
						response = _commands.SudoSetAltpDefPowerCorner(corner);
					}
				}



				if (result)
				{
					int[] curve = new int[4]{powerCorrection.XPosCurvePowerCorrectionValue, powerCorrection.XNegCurvePowerCorrectionValue, powerCorrection.YPosCurvePowerCorrectionValue, powerCorrection.YNegCurvePowerCorrectionValue};
					response = _commands.SudoSetAltpPowerCurve(curve);
					if (isApplyDefault)
					{
						response = _commands.SudoSetAltpDefPowerCurve(curve);
					}
				}

				// The power request is always sent, and the value returned comes from this last
				// call alone.
				response = _commands.RootAltpRequestPower();
				result = response == Response.COMMAND_ACCEPTED;
			});
			
			return result;
		}
		#endregion


		internal void ApplyCoordinateCorrectionValues(SystemReserveSetting sysdata)
		{
			CommandExecuter.Execute(() =>
			{
				// Seven consecutive words from altc_config_enable; the order must match the
				// controller's layout.
				uint[] array = new uint[] {
					(uint)sysdata.altc_config_enable,
					(uint)sysdata.altc_config_count,
					(uint)sysdata.altc_reference_data_0,
					(uint)sysdata.altc_reference_data_2,
					(uint)sysdata.altc_reference_data_4,
					(uint)sysdata.altc_reference_data_6,
					(uint)sysdata.altc_reference_data_8,
				};
				Response response = _commands.SudoConfigArraySet(ConfigAddr.altc_config_enable, array.Length, array);
				if (response != Response.COMMAND_ACCEPTED)
				{
					ThrowNotRespondingWarning();
				}
			});

			CommandExecuter.Execute(() =>
			{
				// Three sample sets of 81 values each, the even fields 0 to 160, sent as one
				// 243-word block from altc_sample1_data_0. The controller must lay these out as
				// consecutive words in exactly this order.
				uint[] array = new uint[] {
					(uint)sysdata.altc_sample1_data_0,
					(uint)sysdata.altc_sample1_data_2,
					(uint)sysdata.altc_sample1_data_4,
					(uint)sysdata.altc_sample1_data_6,
					(uint)sysdata.altc_sample1_data_8,
					(uint)sysdata.altc_sample1_data_10,
					(uint)sysdata.altc_sample1_data_12,
					(uint)sysdata.altc_sample1_data_14,
					(uint)sysdata.altc_sample1_data_16,
					(uint)sysdata.altc_sample1_data_18,
					(uint)sysdata.altc_sample1_data_20,
					(uint)sysdata.altc_sample1_data_22,
					(uint)sysdata.altc_sample1_data_24,
					(uint)sysdata.altc_sample1_data_26,
					(uint)sysdata.altc_sample1_data_28,
					(uint)sysdata.altc_sample1_data_30,
					(uint)sysdata.altc_sample1_data_32,
					(uint)sysdata.altc_sample1_data_34,
					(uint)sysdata.altc_sample1_data_36,
					(uint)sysdata.altc_sample1_data_38,
					(uint)sysdata.altc_sample1_data_40,
					(uint)sysdata.altc_sample1_data_42,
					(uint)sysdata.altc_sample1_data_44,
					(uint)sysdata.altc_sample1_data_46,
					(uint)sysdata.altc_sample1_data_48,
					(uint)sysdata.altc_sample1_data_50,
					(uint)sysdata.altc_sample1_data_52,
					(uint)sysdata.altc_sample1_data_54,
					(uint)sysdata.altc_sample1_data_56,
					(uint)sysdata.altc_sample1_data_58,
					(uint)sysdata.altc_sample1_data_60,
					(uint)sysdata.altc_sample1_data_62,
					(uint)sysdata.altc_sample1_data_64,
					(uint)sysdata.altc_sample1_data_66,
					(uint)sysdata.altc_sample1_data_68,
					(uint)sysdata.altc_sample1_data_70,
					(uint)sysdata.altc_sample1_data_72,
					(uint)sysdata.altc_sample1_data_74,
					(uint)sysdata.altc_sample1_data_76,
					(uint)sysdata.altc_sample1_data_78,
					(uint)sysdata.altc_sample1_data_80,
					(uint)sysdata.altc_sample1_data_82,
					(uint)sysdata.altc_sample1_data_84,
					(uint)sysdata.altc_sample1_data_86,
					(uint)sysdata.altc_sample1_data_88,
					(uint)sysdata.altc_sample1_data_90,
					(uint)sysdata.altc_sample1_data_92,
					(uint)sysdata.altc_sample1_data_94,
					(uint)sysdata.altc_sample1_data_96,
					(uint)sysdata.altc_sample1_data_98,
					(uint)sysdata.altc_sample1_data_100,
					(uint)sysdata.altc_sample1_data_102,
					(uint)sysdata.altc_sample1_data_104,
					(uint)sysdata.altc_sample1_data_106,
					(uint)sysdata.altc_sample1_data_108,
					(uint)sysdata.altc_sample1_data_110,
					(uint)sysdata.altc_sample1_data_112,
					(uint)sysdata.altc_sample1_data_114,
					(uint)sysdata.altc_sample1_data_116,
					(uint)sysdata.altc_sample1_data_118,
					(uint)sysdata.altc_sample1_data_120,
					(uint)sysdata.altc_sample1_data_122,
					(uint)sysdata.altc_sample1_data_124,
					(uint)sysdata.altc_sample1_data_126,
					(uint)sysdata.altc_sample1_data_128,
					(uint)sysdata.altc_sample1_data_130,
					(uint)sysdata.altc_sample1_data_132,
					(uint)sysdata.altc_sample1_data_134,
					(uint)sysdata.altc_sample1_data_136,
					(uint)sysdata.altc_sample1_data_138,
					(uint)sysdata.altc_sample1_data_140,
					(uint)sysdata.altc_sample1_data_142,
					(uint)sysdata.altc_sample1_data_144,
					(uint)sysdata.altc_sample1_data_146,
					(uint)sysdata.altc_sample1_data_148,
					(uint)sysdata.altc_sample1_data_150,
					(uint)sysdata.altc_sample1_data_152,
					(uint)sysdata.altc_sample1_data_154,
					(uint)sysdata.altc_sample1_data_156,
					(uint)sysdata.altc_sample1_data_158,
					(uint)sysdata.altc_sample1_data_160,
					(uint)sysdata.altc_sample2_data_0,
					(uint)sysdata.altc_sample2_data_2,
					(uint)sysdata.altc_sample2_data_4,
					(uint)sysdata.altc_sample2_data_6,
					(uint)sysdata.altc_sample2_data_8,
					(uint)sysdata.altc_sample2_data_10,
					(uint)sysdata.altc_sample2_data_12,
					(uint)sysdata.altc_sample2_data_14,
					(uint)sysdata.altc_sample2_data_16,
					(uint)sysdata.altc_sample2_data_18,
					(uint)sysdata.altc_sample2_data_20,
					(uint)sysdata.altc_sample2_data_22,
					(uint)sysdata.altc_sample2_data_24,
					(uint)sysdata.altc_sample2_data_26,
					(uint)sysdata.altc_sample2_data_28,
					(uint)sysdata.altc_sample2_data_30,
					(uint)sysdata.altc_sample2_data_32,
					(uint)sysdata.altc_sample2_data_34,
					(uint)sysdata.altc_sample2_data_36,
					(uint)sysdata.altc_sample2_data_38,
					(uint)sysdata.altc_sample2_data_40,
					(uint)sysdata.altc_sample2_data_42,
					(uint)sysdata.altc_sample2_data_44,
					(uint)sysdata.altc_sample2_data_46,
					(uint)sysdata.altc_sample2_data_48,
					(uint)sysdata.altc_sample2_data_50,
					(uint)sysdata.altc_sample2_data_52,
					(uint)sysdata.altc_sample2_data_54,
					(uint)sysdata.altc_sample2_data_56,
					(uint)sysdata.altc_sample2_data_58,
					(uint)sysdata.altc_sample2_data_60,
					(uint)sysdata.altc_sample2_data_62,
					(uint)sysdata.altc_sample2_data_64,
					(uint)sysdata.altc_sample2_data_66,
					(uint)sysdata.altc_sample2_data_68,
					(uint)sysdata.altc_sample2_data_70,
					(uint)sysdata.altc_sample2_data_72,
					(uint)sysdata.altc_sample2_data_74,
					(uint)sysdata.altc_sample2_data_76,
					(uint)sysdata.altc_sample2_data_78,
					(uint)sysdata.altc_sample2_data_80,
					(uint)sysdata.altc_sample2_data_82,
					(uint)sysdata.altc_sample2_data_84,
					(uint)sysdata.altc_sample2_data_86,
					(uint)sysdata.altc_sample2_data_88,
					(uint)sysdata.altc_sample2_data_90,
					(uint)sysdata.altc_sample2_data_92,
					(uint)sysdata.altc_sample2_data_94,
					(uint)sysdata.altc_sample2_data_96,
					(uint)sysdata.altc_sample2_data_98,
					(uint)sysdata.altc_sample2_data_100,
					(uint)sysdata.altc_sample2_data_102,
					(uint)sysdata.altc_sample2_data_104,
					(uint)sysdata.altc_sample2_data_106,
					(uint)sysdata.altc_sample2_data_108,
					(uint)sysdata.altc_sample2_data_110,
					(uint)sysdata.altc_sample2_data_112,
					(uint)sysdata.altc_sample2_data_114,
					(uint)sysdata.altc_sample2_data_116,
					(uint)sysdata.altc_sample2_data_118,
					(uint)sysdata.altc_sample2_data_120,
					(uint)sysdata.altc_sample2_data_122,
					(uint)sysdata.altc_sample2_data_124,
					(uint)sysdata.altc_sample2_data_126,
					(uint)sysdata.altc_sample2_data_128,
					(uint)sysdata.altc_sample2_data_130,
					(uint)sysdata.altc_sample2_data_132,
					(uint)sysdata.altc_sample2_data_134,
					(uint)sysdata.altc_sample2_data_136,
					(uint)sysdata.altc_sample2_data_138,
					(uint)sysdata.altc_sample2_data_140,
					(uint)sysdata.altc_sample2_data_142,
					(uint)sysdata.altc_sample2_data_144,
					(uint)sysdata.altc_sample2_data_146,
					(uint)sysdata.altc_sample2_data_148,
					(uint)sysdata.altc_sample2_data_150,
					(uint)sysdata.altc_sample2_data_152,
					(uint)sysdata.altc_sample2_data_154,
					(uint)sysdata.altc_sample2_data_156,
					(uint)sysdata.altc_sample2_data_158,
					(uint)sysdata.altc_sample2_data_160,
					(uint)sysdata.altc_sample3_data_0,
					(uint)sysdata.altc_sample3_data_2,
					(uint)sysdata.altc_sample3_data_4,
					(uint)sysdata.altc_sample3_data_6,
					(uint)sysdata.altc_sample3_data_8,
					(uint)sysdata.altc_sample3_data_10,
					(uint)sysdata.altc_sample3_data_12,
					(uint)sysdata.altc_sample3_data_14,
					(uint)sysdata.altc_sample3_data_16,
					(uint)sysdata.altc_sample3_data_18,
					(uint)sysdata.altc_sample3_data_20,
					(uint)sysdata.altc_sample3_data_22,
					(uint)sysdata.altc_sample3_data_24,
					(uint)sysdata.altc_sample3_data_26,
					(uint)sysdata.altc_sample3_data_28,
					(uint)sysdata.altc_sample3_data_30,
					(uint)sysdata.altc_sample3_data_32,
					(uint)sysdata.altc_sample3_data_34,
					(uint)sysdata.altc_sample3_data_36,
					(uint)sysdata.altc_sample3_data_38,
					(uint)sysdata.altc_sample3_data_40,
					(uint)sysdata.altc_sample3_data_42,
					(uint)sysdata.altc_sample3_data_44,
					(uint)sysdata.altc_sample3_data_46,
					(uint)sysdata.altc_sample3_data_48,
					(uint)sysdata.altc_sample3_data_50,
					(uint)sysdata.altc_sample3_data_52,
					(uint)sysdata.altc_sample3_data_54,
					(uint)sysdata.altc_sample3_data_56,
					(uint)sysdata.altc_sample3_data_58,
					(uint)sysdata.altc_sample3_data_60,
					(uint)sysdata.altc_sample3_data_62,
					(uint)sysdata.altc_sample3_data_64,
					(uint)sysdata.altc_sample3_data_66,
					(uint)sysdata.altc_sample3_data_68,
					(uint)sysdata.altc_sample3_data_70,
					(uint)sysdata.altc_sample3_data_72,
					(uint)sysdata.altc_sample3_data_74,
					(uint)sysdata.altc_sample3_data_76,
					(uint)sysdata.altc_sample3_data_78,
					(uint)sysdata.altc_sample3_data_80,
					(uint)sysdata.altc_sample3_data_82,
					(uint)sysdata.altc_sample3_data_84,
					(uint)sysdata.altc_sample3_data_86,
					(uint)sysdata.altc_sample3_data_88,
					(uint)sysdata.altc_sample3_data_90,
					(uint)sysdata.altc_sample3_data_92,
					(uint)sysdata.altc_sample3_data_94,
					(uint)sysdata.altc_sample3_data_96,
					(uint)sysdata.altc_sample3_data_98,
					(uint)sysdata.altc_sample3_data_100,
					(uint)sysdata.altc_sample3_data_102,
					(uint)sysdata.altc_sample3_data_104,
					(uint)sysdata.altc_sample3_data_106,
					(uint)sysdata.altc_sample3_data_108,
					(uint)sysdata.altc_sample3_data_110,
					(uint)sysdata.altc_sample3_data_112,
					(uint)sysdata.altc_sample3_data_114,
					(uint)sysdata.altc_sample3_data_116,
					(uint)sysdata.altc_sample3_data_118,
					(uint)sysdata.altc_sample3_data_120,
					(uint)sysdata.altc_sample3_data_122,
					(uint)sysdata.altc_sample3_data_124,
					(uint)sysdata.altc_sample3_data_126,
					(uint)sysdata.altc_sample3_data_128,
					(uint)sysdata.altc_sample3_data_130,
					(uint)sysdata.altc_sample3_data_132,
					(uint)sysdata.altc_sample3_data_134,
					(uint)sysdata.altc_sample3_data_136,
					(uint)sysdata.altc_sample3_data_138,
					(uint)sysdata.altc_sample3_data_140,
					(uint)sysdata.altc_sample3_data_142,
					(uint)sysdata.altc_sample3_data_144,
					(uint)sysdata.altc_sample3_data_146,
					(uint)sysdata.altc_sample3_data_148,
					(uint)sysdata.altc_sample3_data_150,
					(uint)sysdata.altc_sample3_data_152,
					(uint)sysdata.altc_sample3_data_154,
					(uint)sysdata.altc_sample3_data_156,
					(uint)sysdata.altc_sample3_data_158,
					(uint)sysdata.altc_sample3_data_160,
				};
				Response response = _commands.SudoConfigArraySet(ConfigAddr.altc_sample1_data_0, array.Length, array);
				if (response != Response.COMMAND_ACCEPTED)
				{
					ThrowNotRespondingWarning();
				}
			});
		}


		internal void ApplyFinderSettingValues(CommonFinderSetting setting)
		{
			if (setting != null)
			{
				// The lighting words are tried only if the camera words were accepted; either
				// failure throws.
				if (!SetFinderSetting(setting) ||
					!SetFinderLightingControlSetting(setting))
				{
					ThrowNotRespondingWarning();
				}
			}
		}

		internal void ApplySingleCameraSetting(FinderSettingKind kind, int value)
		{
			// Kinds missing from the table are ignored with nothing sent.
			if (CameraSettingToConfigAddrTable.ContainsKey(kind))
			{
				ConfigAddr addr = CameraSettingToConfigAddrTable[kind];
				if (!WriteSingleConfigData(addr, value))
				{
					ThrowNotRespondingWarning();
				}
			}
		}

		/// <summary>
		/// Finder設定とマーカ設定の反映
		/// </summary>
		/// <param name="setting"></param>
		private void WriteFinderSetting(CommonFinderSetting setting, WriteContext context)
		{
			// Each part is gated by its own function limit. Results are not checked here, so a
			// rejection during a restore goes unreported.
			if (setting != null)
			{
				if (!context.IsLimited(FunctionLimitKeys.FLK_FINDER_CAMERA_VIEW))
				{
					// マーカへの書き込み
					SetFinderSetting(setting);
				}
				if (!context.IsLimited(FunctionLimitKeys.FLK_FINDER_LIGHTING_CONTROL))
				{
					SetFinderLightingControlSetting(setting);
				}
			}
		}

		private bool SetFinderSetting(CommonFinderSetting setting)
		{
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				// Nine consecutive words from finder_user_config_brightness, in the same order as
				// the camera table above.
				uint[] values = new uint[] {
					(uint)setting.Brightness,
					(uint)setting.Contrast,
					(uint)setting.Hue,
					(uint)setting.Saturation,
					(uint)setting.Sharpness,
					(uint)setting.GammaCorrection,
					(uint)setting.AutoExposure,
					(uint)setting.Gain,
					(uint)setting.Exposure
				};
				int length = values.Length;
				Response response = _commands.SudoConfigArraySet(
					ConfigAddr.finder_user_config_brightness,
					length,
					values
				);
				result = (Response.COMMAND_ACCEPTED == response);
			});

			return result;
		}

		internal void ApplyFinderCameraCalibrationSettingValues(FinderCameraCalibrationSetting setting)
		{
			// A null setting is ignored; a rejected write throws before the loaded setting is
			// touched.
			if (setting == null)
			{
				return;
			}
			if (!SetFinderCameraCalibrationSetting(setting))
			{
				ThrowNotRespondingWarning();
			}

			// The loaded finder setting is updated only after the write succeeds. Missing
			// calibration values become 0 through ElementAtOrDefault.
			var env = userEnvironment?.CommonFinderSetting;
			var camCali = setting.CameraCalibrationSetting;
			if (env == null || camCali == null)
			{
				return;
			}
			env.DistortionCorrection_K_0_0 = camCali.ElementAtOrDefault(0);
			env.DistortionCorrection_K_0_1 = camCali.ElementAtOrDefault(1);
			env.DistortionCorrection_K_0_2 = camCali.ElementAtOrDefault(2);
			env.DistortionCorrection_K_1_0 = camCali.ElementAtOrDefault(3);
			env.DistortionCorrection_K_1_1 = camCali.ElementAtOrDefault(4);
			env.DistortionCorrection_K_1_2 = camCali.ElementAtOrDefault(5);
			env.DistortionCorrection_K_2_0 = camCali.ElementAtOrDefault(6);
			env.DistortionCorrection_K_2_1 = camCali.ElementAtOrDefault(7);
			env.DistortionCorrection_K_2_2 = camCali.ElementAtOrDefault(8);
			env.DistortionCorrection_d_0 = camCali.ElementAtOrDefault(9);
			env.DistortionCorrection_d_1 = camCali.ElementAtOrDefault(10);
			env.DistortionCorrection_d_2 = camCali.ElementAtOrDefault(11);
			env.DistortionCorrection_d_3 = camCali.ElementAtOrDefault(12);
			env.DistortionCorrection_d_4 = camCali.ElementAtOrDefault(13);
		}

		private bool SetFinderCameraCalibrationSetting(FinderCameraCalibrationSetting setting)
		{
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				// 28 words hold 14 doubles as high and low halves; value i fills words 2i and 2i +
				// 1, so value 3 uses words 6 and 7. More than 14 values would overrun the array.
				uint[] values = new uint[28];

				foreach (var doubleValAndIndex in
					setting.CameraCalibrationSetting.Select((config, index) => new { Value = config, Index = index }))
				{
					var doubleToUint = ConvertDoubleToUintPair(doubleValAndIndex.Value);
					values[2 * doubleValAndIndex.Index] = doubleToUint.Item1;
					values[2 * doubleValAndIndex.Index + 1] = doubleToUint.Item2;
				}

				// All 28 words go out in one block from finder_hizumi_config_k_0.
				Response response = _commands.SudoConfigArraySet(
					ConfigAddr.finder_hizumi_config_k_0,
					values.Length,
					values
				);
				result = (Response.COMMAND_ACCEPTED == response);
			});

			return result;
		}

		[Conditional("DEBUG")]
		private static void DebugWriteDoubleArray(double[] doubleArray, string fileName)
		{
			try
			{
				using (TextWriter tw = new StreamWriter(@"C:\temp\" + fileName + ".txt"))
				{
					foreach (var doubleValAndIndex in
						doubleArray.Select((dValue, index) => new { Value = dValue, Index = index }))
					{
						tw.WriteLine(@"[{0:d}]: {1:E6}", doubleValAndIndex.Index, doubleValAndIndex.Value);
					}
				}
			}
			catch
			{
			}
		}
		[Conditional("DEBUG")]
		private static void DebugWriteIntArray(uint[] intArray, string fileName)
		{
			try
			{
				using (TextWriter tw = new StreamWriter(@"C:\temp\" + fileName + ".txt"))
				{
					foreach (var val
						in intArray.Select((param, index) => new { Value = param, Index = index }))
					{
						tw.WriteLine(@"[{0:d}]: {1}", val.Index, (int)val.Value);
					}
				}
			}
			catch
			{
			}
		}

		internal void ApplyFinderMarkingAreaMappingSettingValues(FinderMarkingAreaMappingSetting setting)
		{
			// A null setting is ignored; the loaded setting is updated only after a successful
			// write, and only when all three planes are present.
			if (setting == null)
			{
				return;
			}
			if (!SetFinderMarkingAreaMappingSetting(setting))
			{
				ThrowNotRespondingWarning();
			}

			var env = userEnvironment?.CommonFinderSetting;
			var nearMap = setting.NearMarkingAreaMapping;
			var baseMap = setting.BaseMarkingAreaMapping;
			var farMap = setting.FarMarkingAreaMapping;
			if (env == null || nearMap == null || baseMap == null || farMap == null)
			{
				return;
			}
			env.NearLeftTop = nearMap.TopLeft;
			env.NearRightTop = nearMap.TopRight;
			env.NearLeftBottom = nearMap.BottomLeft;
			env.NearRightBottom = nearMap.BottomRight;
			env.BaseLeftTop = baseMap.TopLeft;
			env.BaseRightTop = baseMap.TopRight;
			env.BaseLeftBottom = baseMap.BottomLeft;
			env.BaseRightBottom = baseMap.BottomRight;
			env.FarLeftTop = farMap.TopLeft;
			env.FarRightTop = farMap.TopRight;
			env.FarLeftBottom = farMap.BottomLeft;
			env.FarRightBottom = farMap.BottomRight;
		}

		private bool SetFinderMarkingAreaMappingSetting(FinderMarkingAreaMappingSetting setting)
		{
			// Near, base and far planes are written in that order, and the first rejection skips
			// the rest.
			bool result = true;
			CommandExecuter.Execute(() =>
			{
				if (result)
				{
					// Near
					result = SetFinderMarkingAreaMapping(setting.NearMarkingAreaMapping,
						ConfigAddr.finder_area_config_near_0);
				}
				if (result)
				{
					// Base
					result = SetFinderMarkingAreaMapping(setting.BaseMarkingAreaMapping,
						ConfigAddr.finder_area_config_base_0);
				}
				if (result)
				{
					// Far
					result = SetFinderMarkingAreaMapping(setting.FarMarkingAreaMapping,
						ConfigAddr.finder_area_config_far_0);
				}
			});

			return result;
		}

		private bool SetFinderMarkingAreaMapping(
			FinderMarkingAreaMappingSetting.MarkingAreaCorners corners,
			ConfigAddr startConfigAddr)
		{
			bool result;

			// One word per corner, built from the corner's X and Y, sent as one block starting at
			// the plane's first address.
			uint[] values = new uint[4];
			for (int index = 0; index < FinderMarkingAreaMappingSetting.MarkingAreaCorners.NUM_OF_CORNERS; index++)
			{
				values[index] = ConvertMappingPointToUInt(
					(uint)corners.GetMarkingAreaCorner(index).X,
					(uint)corners.GetMarkingAreaCorner(index).Y
				);
			}

			int length = values.Length;
			Response response = _commands.SudoConfigArraySet(
				startConfigAddr,
				length,
				values
			);
			result = (Response.COMMAND_ACCEPTED == response);
			return result;
		}

		[Conditional("DEBUG")]
		private static void DebugWriteMarkingAreaMappingParametersTo(
			uint[] finderMarkingAreaMappingParam,
			string fileName)
		{
			try
			{
				using (TextWriter tw = new StreamWriter(@"C:\temp\" + fileName + ".txt"))
				{
					foreach (var val
						in finderMarkingAreaMappingParam.Select((param, index) => new { Value = param, Index = index }))
					{
						tw.WriteLine(@"[{0:d}]: {1}", val.Index, (int)val.Value);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// ７バイトのdoubleを8バイトのuintに変換して、上位32bitと下位32ビットをタプルでかえす
		/// </summary>
		/// <param name="doubleValue"></param>
		/// <returns></returns>
		private Tuple<uint, uint> ConvertDoubleToUintPair(double dValue)
		{
			// BitConverter gives the eight bytes of the double in machine order; on a
			// little-endian machine bytes 4 to 7 form the high half. Example: 1.0 is
			// 0x3FF0000000000000, giving high 0x3FF00000 and low 0. The high half is returned
			// first.
			Byte[] bytes = BitConverter.GetBytes(dValue);

			Byte[] higherBytes = new Byte[]
			{
				bytes[4],
				bytes[5],
				bytes[6],
				bytes[7]	// 最上位8ビット
			};

			uint higher = BitConverter.ToUInt32(higherBytes, 0);

			Byte[] lowerBytes = new Byte[]
			{
				bytes[0],
				bytes[1],
				bytes[2],
				bytes[3]
			};

			uint lower = BitConverter.ToUInt32(lowerBytes, 0);

			return new Tuple<uint, uint>(higher, lower);
		}

		private uint ConvertMappingPointToUInt(uint x, uint y)
		{
			// A coordinate above 65535 throws ArgumentException.
			if (x > UInt16.MaxValue || x < 0 ||
				y > UInt16.MaxValue || y < 0)
			{
				throw new System.ArgumentException("ConvertMappingPointToUint");
			}

			Byte[] bytesX = BitConverter.GetBytes(x);
			Byte[] bytesY = BitConverter.GetBytes(y);

			// Y supplies the low two bytes and X the high two; on a little-endian machine, X
			// 0x0102 and Y 0x0304 give 0x01020304.
			Byte[] bytes = new Byte[]
			{
				bytesY[0],
				bytesY[1],
				bytesX[0],
				bytesX[1]
			};

			return BitConverter.ToUInt32(bytes, 0);
		}

		/// <summary>
		/// Finder設定とマーカ設定の反映(ライティング制御設定)
		/// </summary>
		/// <param name="setting"></param>
		private bool SetFinderLightingControlSetting(CommonFinderSetting setting)
		{
			bool result = false;
			CommandExecuter.Execute(() =>
			{
				// Two words from light_config_user_value_0, the same words WriteLightUserLevel
				// writes.
				uint[] values = new uint[2] {
					(uint)setting.Light1Brightness,
					(uint)setting.Light2Brightness
				};
				int length = values.Length;
				Response response = _commands.SudoConfigArraySet(
					ConfigAddr.light_config_user_value_0,
					length,
					values
				);
				result = (Response.COMMAND_ACCEPTED == response);
			});

			return result;
		}

		/// <summary>
		/// A null setting is ignored; a rejected write throws.
		/// </summary>
		internal void ApplyInternalDisplacementSensorSettingValues(InternalDisplacementSensorSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			if (!SetInternalDisplacementSensorSetting(setting))
			{
				ThrowNotRespondingWarning();
			}
		}

		/// <summary>
		/// AD値校正設定の書き込み
		/// </summary>
		/// <param name="setting"></param>
		private bool SetInternalDisplacementSensorSetting(InternalDisplacementSensorSetting setting)
		{
			bool result = true;
			CommandExecuter.Execute(() =>
			{
				ConfigAddr addr = ConfigAddr.internal_autofocus_near_ad_value;

				// The whole array is sent from internal_autofocus_near_ad_value, so its length
				// decides how many words are written.
				uint[] values = setting.ADValuesAtMarkingSurface;
				int length = values.Length;
				Response response = _commands.SudoConfigArraySet(
					addr,
					length,
					values
				);
				result = (Response.COMMAND_ACCEPTED == response);
			});

			return result;
		}

		/// <summary>
		/// オシレータ情報の書き込み
		/// </summary>
		/// <param name="oscillatorInfo">オシレータ情報</param>
		/// <returns></returns>
		private void ReadOscillatorInfo(OscillatorInfo info, OscillatorAlarmInfo alarmInfo)
		{
			byte[] blob;

			// The same blob feeds both the laser info and the alarm info; a failed fetch throws.
			if (GetOscillatorInfoBlob(out blob))
			{
				var interpreter = new OscillatorInfoInterpreter();
				interpreter.TakeLaserInfo(blob, info);
				interpreter.TakeAlarmInfo(blob, alarmInfo);
			}
			else
			{
				ThrowNotRespondingWarning();
			}
		}

		internal bool GetOscillatorInfoBlob(out byte[] blob)
		{
			bool result = false;
			int size = 0;
			// Fixed 160-byte receive buffer. A successful call that reports size 0 still returns
			// true, with blob left null.
			byte[] buffer = new byte[160];

			CommandExecuter.Execute(() =>
			{
				if (Response.COMMAND_ACCEPTED == _commands.LasLogBlob(out size, buffer))
				{
					result = true;
				}
			});

			blob = null;
			if (result && size != 0)
			{
				int length = Buffer.ByteLength(buffer);
				// When the reported size differs, a new array of that size is made and filled with
				// as many buffer bytes as fit. Example: size 100 keeps the first 100 bytes; size
				// 200 copies all 160 and leaves the last 40 as zero.
				if (size != length)
				{
					byte[] b = new byte[size];
					var len = Buffer.ByteLength(b);
					Buffer.BlockCopy(buffer, 0, b, 0, Math.Min(length, len));
					blob = b;
				}
				else
				{
					blob = buffer;
				}
			}

			return result;
		}

		/// <summary>
		/// コンソール機能の状態取得設定の書き込み処理
		/// </summary>
		private void WriteConsoleSetting(ConsoleSetting setting, WriteContext context)
		{
			// Skipped, without clearing the change list, on hosts without the console feature.
			if (setting != null && !context.IsLimited(FunctionLimitKeys.FLK_CONSOLE))
			{
				// r5対応
				if (context.IsRestore || setting.Overrided)
				{
					if (!WriteConsoleSettingCore(setting))
					{
						ThrowNotRespondingWarning();
					}
				}

				ResetChangedProperty(setting);
			}
		}

		internal bool GetMaintenanceNotificationInfo1(out PickedSystemConfig info)
		{
			// Three groups, each of which must be consecutive words, because each group is read as
			// one block.
			ConfigAddr[] maintenancePeriods = {
				ConfigAddr.maintenance_config_laser_limit, ConfigAddr.maintenance_config_shutter_limit, ConfigAddr.maintenance_config_contactor_limit
			};
			ConfigAddr[] laserInfos = {
				ConfigAddr.maintenance_arrival_laser_time0, ConfigAddr.maintenance_arrival_laser_time1, ConfigAddr.maintenance_arrival_shutter_time0, ConfigAddr.maintenance_arrival_shutter_time1, ConfigAddr.maintenance_arrival_contactor_time0, ConfigAddr.maintenance_arrival_contactor_time1, ConfigAddr.maintenance_arrival_maintenance_flags
			};
			ConfigAddr[] markFilterInfos = {
				ConfigAddr.maintenancex_config_reiki_limit, ConfigAddr.maintenancex_config_reiki_time0, ConfigAddr.maintenancex_config_reiki_time1
			};
			ConfigAddr[][] list = { maintenancePeriods, laserInfos, markFilterInfos };

			return GetMaintenanceExtraInfoCore(list, out info);
		}

		internal bool GetMaintenanceNotificationInfo2(out PickedSystemConfig info)
		{
			// Five groups, read one block per group; a single-address group is read on its own.
			ConfigAddr[][] list = {
				new ConfigAddr[]
				{ ConfigAddr.metric_main_power_time },
				new ConfigAddr[]
				{ ConfigAddr.maintenance_config_air_filter_time, ConfigAddr.maintenance_config_protection_glass_time, ConfigAddr.maintenance_config_air_filter_limit, ConfigAddr.maintenance_config_protection_glass_limit },
				new ConfigAddr[]
				{ ConfigAddr.maintenance_arrival_air_filter_time0, ConfigAddr.maintenance_arrival_air_filter_time1, ConfigAddr.maintenance_arrival_protection_glass_time0, ConfigAddr.maintenance_arrival_protection_glass_time1 },
				new ConfigAddr[]
				{ ConfigAddr.maintenance_config_air_filter_notice, ConfigAddr.maintenance_config_protection_glass_notice },
				new ConfigAddr[]
				{ ConfigAddr.maintenance_arrival_maintenance_flags }
			};

			return GetMaintenanceExtraInfoCore(list, out info);
		}

		private bool GetMaintenanceExtraInfoCore(IEnumerable<ConfigAddr[]> list, out PickedSystemConfig info)
		{
			// Values from earlier groups are kept even when a later group fails, and info is
			// always returned, with result false on failure.
			PickedSystemConfig temp = new PickedSystemConfig();

			bool result = false;
			CommandExecuter.Execute(() =>
			{
				foreach (var config in list)
				{
					uint[] data = new uint[config.Length];
					var response = GetContinuousData(data, config);
					if (Response.COMMAND_ACCEPTED != response)
					{
						return;
					}

					for (int i = 0; i < config.Length; i++)
					{
						var addr = config[i];
						// Each value is stored under the address it was read for, so the array
						// order must follow the ascending address order that GetContinuousData
						// reads.
						uint d = data.ElementAtOrDefault(i);
						temp.SetValue(addr, d);
					}
				}

				result = true;
			});

			info = new PickedSystemConfig(temp);
			return result;
		}

		internal void ApplyMaintenanceInterval(LoggingData.MetricTypeEx type, uint interval)
		{
			ConfigAddr? addr = null;
			// Only the air filter and emission port types have an address; other types do nothing.
			switch (type)
			{
				case LoggingData.MetricTypeEx.AirFilter:
					addr = ConfigAddr.maintenance_config_air_filter_limit;
					break;
				case LoggingData.MetricTypeEx.EmissionPortCleaning:
					addr = ConfigAddr.maintenance_config_protection_glass_limit;
					break;
			}

			if(addr != null) {
				// The interval arrives in hours and is stored in seconds.
				var seconds = UnitConverter.HoursToSeconds(interval);
				if(!WriteSingleConfigData(addr.Value, (int)seconds)) {
					ThrowNotRespondingWarning();
				}

				// After a successful write, the loaded system reserve part, if present, gets the
				// same value and is marked as changed.
				var ue = userEnvironment;
				if(ue == null) {
					return;
				}
				var sys = ue.SystemReserveSetting;
				if(sys == null) {
					return;
				}
				SystemConfigHelper.SetValue(
					sys, addr.Value, seconds,
					markDirty: true);
			}
		}

		internal void ApplyMaintenanceNoticeEnabled(LoggingData.MetricTypeEx type, bool enabled)
		{
			ConfigAddr? addr = null;
			switch (type)
			{
				case LoggingData.MetricTypeEx.AirFilter:
					addr = ConfigAddr.maintenance_config_air_filter_notice;
					break;
				case LoggingData.MetricTypeEx.EmissionPortCleaning:
					addr = ConfigAddr.maintenance_config_protection_glass_notice;
					break;
			}

			if(addr != null) {
				// Convert.ToInt32 turns true into 1 and false into 0.
				var data = Convert.ToInt32(enabled);
				if(!WriteSingleConfigData(addr.Value, data)) {
					ThrowNotRespondingWarning();
				}

				var ue = userEnvironment;
				if(ue == null) {
					return;
				}
				var sys = ue.SystemReserveSetting;
				if(sys == null) {
					return;
				}
				SystemConfigHelper.SetValue(
					sys, addr.Value, data,
					markDirty: true);
			}
		}

        internal bool ApplyEnergyFactorValue(uint energyFactor) {
	        bool result = false;
	        // The factor is cast to int and written to one word; true only on acceptance.
	        CommandExecuter.Execute(() => {
		        Response response = _commands.SudoConfigData(ConfigAddr.pmonxx_config_energy_factor, (int)energyFactor);
		        result = (Response.COMMAND_ACCEPTED == response);
	        });

	        return result;
        }

        #endregion

        private Response GetContinuousData(uint[] data, params ConfigAddr[] addrs)
		{
			if (data == null)
			{
				// Null data or a null address list throws ArgumentNullException.
				throw new System.ArgumentNullException("data", "GetContinuousDataの引数dataにNULLが渡された。");
			}

			if (addrs == null)
			{
				throw new System.ArgumentNullException("addrs", "GetContinuousDataの引数addrsにNULLが渡された。");
			}

			if (data.Length == 0 && data.Length != addrs.Length)
			{
				throw new System.ArgumentException("GetContinuousDataの引数dataのデータ長が足りない。", "data");
			}
			
			// The block is read from the lowest address, so data[i] holds the word at position i
			// in ascending address order, whatever order addrs was given in.
			ConfigAddr min = addrs.Min(a => a);
			if (1 < addrs.Length)
			{
				// Addresses step by 4 bytes, one word each. Example: 0x100, 0x104 and 0x108 start
				// comp at 0xFC and match on each step; a list with a gap or a duplicate throws
				// ArgumentException.
				int comp = Convert.ToInt32(min) - 4;
				
				foreach (var value in addrs.Select(a => Convert.ToInt32(a)).OrderBy(a => a))
				{
					comp += 4;// unit型は４バイト
					if (comp != value)
					{
						throw new System.ArgumentException("GetContinuousDataの引数addrsが連続したアドレスmでない。", "addrs");
					}
				}
			}
	
			// Reads addrs.Length words starting at the lowest address.
			return _commands.SudoConfigArrayGet(min, addrs.Length, data);
		}

		/// <summary>
		/// マーカー環境設定に、単一のConfigAddrとデータを用いて書き込み
		/// </summary>
		private bool WriteSingleConfigData(ConfigAddr addr, int value)
		{
			// One word write; true only on acceptance. Callers decide whether a failure throws.
			bool result = false;

			CommandExecuter.Execute(() =>
			{
				var response = _commands.SudoConfigData(addr, value);
				result = (Response.COMMAND_ACCEPTED == response);
			});

			return result;
		}

		private void ThrowNotRespondingWarning()
		{
			// Every failure this class treats as fatal ends here with a warning-type
			// LaserMarkerException carrying code E1100.
			throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Warning);
		}
	}
}
