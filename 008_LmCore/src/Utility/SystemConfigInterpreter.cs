/*
 * Translates a flat array of 32-bit system configuration words into the program's setting objects,
 * and writes the flying and ALTP data back into words. Every read and write goes through one
 * SystemConfigAccessor, built from the array at construction and addressed by ConfigAddr members.
 * The Interpret, SetData and GetString wrappers are the only paths to that accessor.
 * TakeEnvironmentSetting drives the read side: it calls each Take method in a fixed order on the
 * matching sub-setting, and each one turns raw codes into enum members, mostly with a fallback for
 * unknown codes. Version readers return null when SystemConfigVersionInfo.Validate rejects the
 * word, while board version readers always return an object. TakeFlyingSetting, SetFlyingSetting,
 * MakeAltpInfo, SetAltpInfo, GetModelType and GetMarkerName are not reached through
 * TakeEnvironmentSetting.
 */
using VeltaLor;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmData.Properties;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;

namespace LmCore.Utility
{
	/// <summary>
	/// システムコンフィグデータを解釈します。
	/// </summary>
	internal class SystemConfigInterpreter
	{
		/// <summary>
		/// Page geometry for the word array. PageByteLength equals PageDataLength words times four
		/// bytes per uint: 1024 × 4 = 4096.
		/// </summary>
		internal const int PageCount = 2;
		internal const int PageDataLength = 1024;
		internal const int PageByteLength = 4096;

		/// <summary>
		/// The only state of the interpreter. Every read and write below goes through this one
		/// accessor, so a value written by a Set method is what later reads of the same address see
		/// through it.
		/// </summary>
		private readonly SystemConfigAccessor _accessor;

		/// <summary>
		/// 指定したシステムコンフィグから初期化します。
		/// </summary>
		/// <param name="systemConfig">システムコンフィグ。</param>
		internal SystemConfigInterpreter(SystemConfig systemConfig)
			: this(systemConfig?.Data ?? new uint[0])
		{
		}

		/// <summary>
		/// 指定したデータから初期化します。
		/// </summary>
		/// <param name="source">システムコンフィグのデータ。</param>
		internal SystemConfigInterpreter(uint[] source)
		{
			// The array is handed to the accessor as given; nothing here checks its length against
			// the page constants.
			_accessor = new SystemConfigAccessor(source);
		}

		/// <summary>
		/// Reads one word. Every scalar setting in this class passes through here and is then
		/// narrowed, cast or compared by the caller.
		/// </summary>
		private uint Interpret(ConfigAddr addr)
		{
			return _accessor.GetData(addr);
		}

		/// <summary>
		/// Reads a block of length words starting at addr. The callers use it for multi-word fields
		/// such as the four IP octets, six MAC words, four power correction values and the 32-word
		/// ALTP file name.
		/// </summary>
		private uint[] Interpret(ConfigAddr addr, int length)
		{
			return _accessor.GetData(addr, length);
		}

		/// <summary>
		/// Single-word write used by SetFlyingSetting and SetAltpInfo; the caller has already
		/// converted enums and ints to the stored uint code.
		/// </summary>
		private void SetData(ConfigAddr addr, uint data)
		{
			_accessor.SetData(addr, data);
		}

		/// <summary>
		/// Block write used only for the 32-word ALTP file name area.
		/// </summary>
		private void SetData(ConfigAddr addr, int length, uint[] data)
		{
			_accessor.SetData(addr, length, data);
		}

		/// <summary>
		/// Callers pass the data and length addresses of one text field together with its capacity
		/// in words and its encoding: 7 words for model names, 4 for serials, 2 for lots and 64 for
		/// the marker name.
		/// </summary>
		private string GetString(ConfigAddr dataAddr, ConfigAddr dlenAddr, int dataLength, System.Text.Encoding encoding)
		{
			return _accessor.GetString(dataAddr, dlenAddr, dataLength, encoding);
		}

		/// <summary>
		/// システム設定の各設定を読み込みます。
		/// </summary>
		internal void TakeEnvironmentSetting(EnvironmentSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Runs first and visits every ConfigAddr member. The specific readers that follow then
			// overwrite the sub-settings they own with decoded values.
			TakeSystemReserve(setting.SystemReserveSetting);
			TakeRS232C(setting.RS232C);
			TakeEthernet(setting.Ethernet);
			TakeSystemOffset(setting.EnvironmentSysOffsetSetting);
			TakeMarkerAction(setting.MarkerActionSetting);
			TakeLpCommand(setting.LpCommand);
			TakeIoSetting(setting.IOSetting);
			TakeBluetooth(setting.Bluetooth);
			// System and version information are read as a pair; if either object is null,
			// TakeSystemInfo skips both.
			TakeSystemInfo(setting.SystemInfoSetting, setting.VersionInfoSetting);
			TakeCodeReader(setting.CodeReaderConnectionSetting);
			TakeImageProcessor(setting.ImageProcessorCombinationSetting);
			// A missing Calendar passes null down, and the week and time zone readers then return
			// without changes.
			TakeWeek(setting.Calendar?.Week);
			TakeTimeZone(setting.Calendar?.TimeZone);
			TakePowerCorrection(setting.PowerCorrection);
			TakeAxisTransform(setting.AxisTransformSetting);
			TakeCompatibility(setting.Compatibility);
			TakeDipSwitch(setting.DipSwitchInfo);
			TakeCommonFinder(setting.CommonFinderSetting);
			TakeConsoleSetting(setting.ConsoleSetting);
			TakeExternalDisplacementSensor(setting.ExternalDisplacementSensor);
			// Receives the whole EnvironmentSetting because MarkerName is a property of the root
			// setting, not of a sub-setting.
			TakeMarkerName(setting);
			// Only one optional network block is read, chosen by NetworkOption. Any other option
			// value reads neither the Profinet nor the EtherNet/IP words.
			switch (setting.SystemInfoSetting.NetworkOption)
			{
				case NetworkOptionState.Profinet:
					TakeProfinet(setting.Profinet);
					break;
				case NetworkOptionState.EtherNetIP:
					TakeEtherNetIp(setting.EtherNetIp);
					break;
			}
		}

		/// <summary>
		/// システム予約設定を読み込みます。
		/// </summary>
		internal void TakeSystemReserve(SystemReserveSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Enum.GetValues returns one entry per declared name, so each member costs one word
			// read and is passed to SystemConfigHelper.SetValue with the false flag.
			var addrs = Enum.GetValues(typeof(ConfigAddr));
			foreach (ConfigAddr addr in addrs)
			{
				var data = Interpret(addr);
				SystemConfigHelper.SetValue(setting, addr, data, false);
			}
		}

		/// <summary>
		/// RS232C設定を読み込みます。
		/// </summary>
		private void TakeRS232C(RS232CSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Only 0 means command use, and any nonzero value means code reader use.
			var usePurpose = Interpret(ConfigAddr.rs232c_config_mode);
			switch (usePurpose)
			{
				case 0:
					setting.UsePurpose = RS232CPortUsePurpsoe.FOR_COMMAND_CONTROL;
					break;
				default:
					setting.UsePurpose = RS232CPortUsePurpsoe.FOR_CODE_READER;
					break;
			}
			// The word is cast to int before the enum, so a word above int.MaxValue becomes a
			// negative value. A code that matches no case leaves the existing BaudRate as it was.
			var baudRate = (Extn232Baudrate)(int)Interpret(ConfigAddr.rs232c_config_baudrate);
			switch (baudRate)
			{
				case Extn232Baudrate.BR9600:
					setting.BaudRate = BaudRateType.Rate9600;
					break;
				case Extn232Baudrate.BR19200:
					setting.BaudRate = BaudRateType.Rate19200;
					break;
				case Extn232Baudrate.BR38400:
					setting.BaudRate = BaudRateType.Rate38400;
					break;
				case Extn232Baudrate.BR57600:
					setting.BaudRate = BaudRateType.Rate57600;
					break;
				case Extn232Baudrate.BR115200:
					setting.BaudRate = BaudRateType.Rate115200;
					break;
				case Extn232Baudrate.Rate230400:
					setting.BaudRate = BaudRateType.Rate230400;
					break;
				case Extn232Baudrate.Rate460800:
					setting.BaudRate = BaudRateType.Rate460800;
					break;
				case Extn232Baudrate.Rate921600:
					setting.BaudRate = BaudRateType.Rate921600;
					break;
			}
			// As with the baud rate, an unknown parity code leaves Parity unchanged, because this
			// switch has no default.
			var parity = (Extn232Parity)(int)Interpret(ConfigAddr.rs232c_config_parity);
			switch (parity)
			{
				case Extn232Parity.NONE:
					setting.Parity = ParityType.None;
					break;
				case Extn232Parity.ODD:
					setting.Parity = ParityType.Odd;
					break;
				case Extn232Parity.EVEN:
					setting.Parity = ParityType.Even;
					break;
			}
			// An unknown stop-bit code likewise leaves StopBits unchanged.
			var stopBits = (Extn232StopBit)(int)Interpret(ConfigAddr.rs232c_config_stopbit);
			switch (stopBits)
			{
				case Extn232StopBit.TWO:
					setting.StopBits = StopBitsType.Stop2;
					break;
				case Extn232StopBit.ONE:
					setting.StopBits = StopBitsType.Stop1;
					break;
			}
			// Unlike the three switches above, the checksum switch always assigns a value, so any
			// code other than ON reads as Disable.
			var checkSum = (Extn232CheckSum)(int)Interpret(ConfigAddr.rs232c_config_checksum);
			switch (checkSum)
			{
				case Extn232CheckSum.OFF:
					setting.DisplayedCheckSum = DisplayedCheckSum.Disable;
					break;
				case Extn232CheckSum.ON:
					setting.DisplayedCheckSum = DisplayedCheckSum.Enable;
					break;
				default:
					setting.DisplayedCheckSum = DisplayedCheckSum.Disable;
					break;
			}
			// Only LFCR selects CRLF; Lf and every other code select Lf.
			var delimt = (Extn232Delimiter)(int)Interpret(ConfigAddr.rs232c_config_delimiter);
			switch (delimt)
			{
				case Extn232Delimiter.LFCR:
					setting.Delimiter = DelimiterType.CRLF;
					break;
				case Extn232Delimiter.Lf:
				default:
					setting.Delimiter = DelimiterType.Lf;
					break;
			}
			// Copies the decoded purpose into the comparison field after the switch, so right
			// after a load both fields hold the same value.
			setting.UsePurposeForCompair = setting.UsePurpose;
		}

		/// <summary>
		/// Ethernet設定を読み込みます。
		/// </summary>
		private void TakeEthernet(EthernetSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Each of the four words is cut to its low byte by the byte cast; for example, a word
			// 0x1C0 contributes 0xC0, which is 192. When parsing yields null, the existing IP is
			// kept.
			var ip = AddressHelper.ParseIPAddress(
				Interpret(ConfigAddr.ipaddr_config_addr_0, 4).Select(d => (byte)d));
			if (ip != null)
			{
				setting.IP = ip;
			}
			// The subnet mask and the gateway follow the same four-word, low-byte rule and the
			// same keep-on-null rule as the IP address.
			var subMask = AddressHelper.ParseIPAddress(
				Interpret(ConfigAddr.ipaddr_config_subnet_0, 4).Select(d => (byte)d));
			if (subMask != null)
			{
				setting.SubnetMask = subMask;
			}
			var gateway = AddressHelper.ParseIPAddress(
				Interpret(ConfigAddr.ipaddr_config_gateway_0, 4).Select(d => (byte)d));
			if (gateway != null)
			{
				setting.DefaultGateway = gateway;
			}
			// The port words are stored as int without range checks, so a word above int.MaxValue
			// becomes negative.
			setting.PcPort = (int)Interpret(ConfigAddr.navi_config_port);
			setting.CmdPort = (int)Interpret(ConfigAddr.ext_software_port_no);
			// The MAC address is read as six words cast to int, not byte, and each value is handed
			// to ParsePhysicalAddress unchanged.
			var mac = AddressHelper.ParsePhysicalAddress(
				Interpret(ConfigAddr.info_mac_0, 6).Select(d => (int)d));
			if (mac != null)
			{
				setting.MAC = mac;
			}
			// The comparison snapshots are taken last, from the locally parsed addresses and from
			// the port numbers just stored.
			setting.IPForCompair = AddressHelper.Copy(ip);
			setting.SubnetMaskForCompair = AddressHelper.Copy(subMask);
			setting.DefaultGatewayForCompair = AddressHelper.Copy(gateway);
			setting.PcPortForCompair = setting.PcPort;
			setting.CmdPortForCompair = setting.CmdPort;
		}

		/// <summary>
		/// システムオフセットを読み込みます。
		/// </summary>
		private void TakeSystemOffset(EnvironmentSysOffsetSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Casting uint to int reinterprets the bits, so signed offsets survive: a word
			// 0xFFFFFFFF reads as -1, and 0xFFFFFF9C reads as -100.
			setting.SysOffsetX = (int)Interpret(ConfigAddr.system_offset_x);
			setting.SysOffsetY = (int)Interpret(ConfigAddr.system_offset_y);
			setting.SysOffsetZ = (int)Interpret(ConfigAddr.system_offset_z);
			setting.SysAngleOffset = (int)Interpret(ConfigAddr.system_offset_angle);
			setting.LaserPowerOffset = (int)Interpret(ConfigAddr.system_offset_power);
			setting.SysScaleOffsetX = (int)Interpret(ConfigAddr.system_offset_scale_x);
			setting.SysScaleOffsetY = (int)Interpret(ConfigAddr.system_offset_scale_y);
		}

		/// <summary>
		/// 印字器動作設定を読み込みます。
		/// </summary>
		private void TakeMarkerAction(MarkerActionSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Each flag is true for any nonzero word, not only for 1.
			setting.Remote_Sel = Interpret(ConfigAddr.init_config_remote_select) != 0;
			setting.Reiki_Sel = Interpret(ConfigAddr.init_config_reiki_select) != 0;
			setting.Guide_Sel = Interpret(ConfigAddr.init_config_guide_select) != 0;
			setting.Shutter_Sel = Interpret(ConfigAddr.init_config_shutter_select) != 0;
			setting.Dip1 = Interpret(ConfigAddr.init_config_buzzer_mute) != 0;
			setting.Dip2 = Interpret(ConfigAddr.init_config_remote_start) != 0;
			setting.InterlockActivationMode = (int)Interpret(ConfigAddr.interlock_activation_mode);
			// A zero word means no stored hold time. It selects Default with an end time of 3600,
			// while any other word, for example 600, selects TimeSpecified with that same value.
			var time = Interpret(ConfigAddr.timehold_config_auto_timehold);
			if (time == 0)
			{
				setting.TimeHoldControlType = TimeHoldControlType.Default;
				setting.TimeHoldEndTime = 3600;
			}
			else
			{
				setting.TimeHoldControlType = TimeHoldControlType.TimeSpecified;
				setting.TimeHoldEndTime = (int)time;
			}
			// The three backlight colour codes are stored as raw ints without mapping.
			setting.PotBacklightColor_Normal = (int)Interpret(ConfigAddr.display_color_config_normal);
			setting.PotBacklightColor_Warning = (int)Interpret(ConfigAddr.display_color_config_warning);
			setting.PotBacklightColor_Error = (int)Interpret(ConfigAddr.display_color_config_error);
			var language = Interpret(ConfigAddr.display_color_config_lang);
			// Code 0 and any unknown code both select Japanese. The compatibility codes below
			// follow the same rule with NotUsed and LpMSCompat.
			switch (language)
			{
				case 1:
					setting.PotLanguage = PotLanguages.English;
					break;
				case 2:
					setting.PotLanguage = PotLanguages.SimplifiedChinese;
					break;
				case 0:
				default:
					setting.PotLanguage = PotLanguages.Japanese;
					break;
			}
			// Code 1 selects Lp400Compat and code 2 selects LpMSZCompat.
			var compatible = Interpret(ConfigAddr.compat_config_enable);
			switch (compatible)
			{
				case 1:
					setting.PlatformCompatibleMode = PlatformCompatibleMode.Lp400Compat;
					break;
				case 2:
					setting.PlatformCompatibleMode = PlatformCompatibleMode.LpMSZCompat;
					break;
				case 0:
				default:
					setting.PlatformCompatibleMode = PlatformCompatibleMode.NotUsed;
					break;
			}
			// The target model word is decoded on its own, whatever the compatibility mode above.
			var compatibleModel = Interpret(ConfigAddr.compat_msz_config_target_model);
			switch (compatibleModel)
			{
				case 1:
					setting.PlatformCompatibleTargetMSZ = PlatformCompatibleTargetMSZ.LpZ130Compat;
					break;
				case 2:
					setting.PlatformCompatibleTargetMSZ = PlatformCompatibleTargetMSZ.LpZ250Compat;
					break;
				case 0:
				default:
					setting.PlatformCompatibleTargetMSZ = PlatformCompatibleTargetMSZ.LpMSCompat;
					break;
			}
		}

		/// <summary>
		/// LPコマンド接続を読み込みます。
		/// </summary>
		private void TakeLpCommand(LPCommandConnection setting)
		{
			if (setting == null)
			{
				return;
			}
			// Only a word of exactly 1 means a start code. A word of 2 or more reads as
			// NON_EXISTENCE, just like 0.
			var isCode = Interpret(ConfigAddr.rs232c_config_startcode);
			if (isCode == 1)
			{
				setting.StartCodeExistence = StartCodeExistence.EXISTENCE;
			}
			else
			{
				setting.StartCodeExistence = StartCodeExistence.NON_EXISTENCE;
			}
			// Only exactly 1 selects SKIP; every other word selects ATTACH.
			var isSkip = Interpret(ConfigAddr.rs232c_config_response_cmd);
			if (isSkip == 1)
			{
				setting.ResponseCommandSkipType = ResponseCommandSkipType.SKIP;
			}
			else
			{
				setting.ResponseCommandSkipType = ResponseCommandSkipType.ATTACH;
			}
			// The three response words are kept as raw ints.
			setting.NormalResponse = (int)Interpret(ConfigAddr.rs232c_config_response_ack);
			setting.AbnormalResponse = (int)Interpret(ConfigAddr.rs232c_config_response_nak);
			setting.ReadingResponse = (int)Interpret(ConfigAddr.rs232c_config_response_ans);
			// Code 1 selects UseJIS and code 2 selects UTF, while 0 or any other code selects
			// ShiftJIS.
			var encoding = Interpret(ConfigAddr.encoding_config_interpret);
			switch (encoding)
			{
				case 1:
					setting.Encoding = CommandEncodingOptions.UseJIS;
					break;
				case 2:
					setting.Encoding = CommandEncodingOptions.UTF;
					break;
				case 0:
				default:
					setting.Encoding = CommandEncodingOptions.ShiftJIS;
					break;
			}
			// The control-character option word is stored without decoding.
			setting.CtrlCharsInputOptions = (int)Interpret(ConfigAddr.command_config_option);
		}

		/// <summary>
		/// IO設定を読み込みます。
		/// </summary>
		private void TakeIoSetting(IOSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			setting.OneShotTime = (int)Interpret(ConfigAddr.shutter_close_time);
			// Only exactly 1 enables the trigger warning.
			var isDetectionWarning = Interpret(ConfigAddr.detection_warning);
			if (isDetectionWarning == 1)
			{
				setting.DetectedTriggerWarningType = DetectedTriggerWarningType.EXISTENCE;
			}
			else
			{
				setting.DetectedTriggerWarningType = DetectedTriggerWarningType.NON_EXISTENCE;
			}
			// Only bit 0 of the end kind word matters: for example, 3 gives LASER_STOP1 and 2
			// gives LASER_STOP2. The higher bits are ignored here.
			var kind = Interpret(ConfigAddr.ecn_end_kind);
			var counterOutput = setting.CounterFinishOutput;
			if ((kind & 1) == 0)
			{
				setting.LaserStop2ActionKind = LaserStop2ActionKind.LASER_STOP2;
			}
			else
			{
				setting.LaserStop2ActionKind = LaserStop2ActionKind.LASER_STOP1;
			}
			setting.SensorIn_Sel = Interpret(ConfigAddr.sensor_in_mode) != 0;
			// A missing counter output ends the method here, after the one-shot time, warning,
			// laser stop kind and sensor flag are already set.
			if (counterOutput == null)
			{
				return;
			}
			// One word packs four finish terminal codes, one per byte, with the lowest byte first.
			// For example, 0x04030201 gives terminals 0 to 3 the values 1, 2, 3 and 4.
			var res = (int)Interpret(ConfigAddr.init_config_cend_select);
			counterOutput.FinishTerminal0 = (0xFF & res);
			// The shift on a negative int keeps the sign, but the 0xFF mask still isolates the
			// wanted byte: a word 0xFF000000 shifted right by 24 gives -1, and the mask turns it
			// into 255.
			counterOutput.FinishTerminal1 = (0xFF & (res >> 8));
			counterOutput.FinishTerminal2 = (0xFF & (res >> 16));
			counterOutput.FinishTerminal3 = (0xFF & (res >> 24));
		}

		/// <summary>
		/// Bluetooth設定を読み込みます。
		/// </summary>
		private void TakeBluetooth(BluetoothSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Only a word of exactly 1 enables the setting; the comparison copy is taken right
			// after.
			setting.Enable = 1 == Interpret(ConfigAddr.bluetooth_config_enable);
			setting.EnableForCompair = setting.Enable;
		}

		/// <summary>
		/// Profinet設定を読み込みます。
		/// </summary>
		private void TakeProfinet(ProfinetSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			var res0 = Interpret(ConfigAddr.anybus_io_config_term_in);
			var res1 = Interpret(ConfigAddr.anybus_io_config_io_in);
			// Two separate arrays are built, so later edits to the elements of TerminalConnections
			// do not show up in the comparison array.
			setting.TerminalConnections = new[] { res0, res1 };
			setting.TerminalConnectionsForCompair = new[] { res0, res1 };
		}

		/// <summary>
		/// EtherNet/IP設定を読み込みます。
		/// </summary>
		private void TakeEtherNetIp(EtherNetIpSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// The same two terminal words as the Profinet reader, with the acyclic size word added
			// and kept as a separate value and comparison copy.
			var res0 = Interpret(ConfigAddr.anybus_io_config_term_in);
			var res1 = Interpret(ConfigAddr.anybus_io_config_io_in);
			var res2 = Interpret(ConfigAddr.anybusx_config_eip_acyclic_max);
			setting.TerminalConnections = new[] { res0, res1 };
			setting.AperiodicDataSize = (int)res2;
			setting.TerminalConnectionsForCompair = new[] { res0, res1 };
			setting.AperiodicDataSizeForCompair = setting.AperiodicDataSize;
		}

		/// <summary>
		/// 型式を取得します。
		/// </summary>
		internal string GetModelType()
		{
			// Seven ASCII words at the model type address. TakeSystemInfo uses this result as the
			// fallback for the head, main and oscillator model names.
			return GetString(
				ConfigAddr.model_type_setting_data_0, ConfigAddr.model_type_setting_dlen,
				7, EncodingBox.ASCII);
		}

		/// <summary>
		/// システム情報を読み込みます。
		/// </summary>
		internal void TakeSystemInfo(SystemInfo systemInfo, VersionInfo versionInfo)
		{
			// Nothing is written to either object unless both are present.
			if (systemInfo == null || versionInfo == null)
			{
				return;
			}
			// 型式。
			systemInfo.ModelType = GetModelType();
			// An invalid main version word is taken as no stored system info. Every field except
			// the just-read ModelType is reset, version info is reset too, and the method stops
			// before any serial or board data is read.
			var mainVersionInfo = GetMainVersion();
			if (mainVersionInfo == null)
			{
				systemInfo.InitializeFieldsWithoutModelType();
				versionInfo.InitializeFields();
				return;
			}
			// The short string form is parsed back into a ComponentVersion so that it can be
			// compared with 3.0.0.
			var compareMainVer = ComponentVersion.Parse(mainVersionInfo.ToShortString());
			var compareMainTargetVer = new ComponentVersion(3, 0, 0);
			var compMainVerRet = ComponentVersionComparer.Compare(compareMainVer, compareMainTargetVer);
			// For a main version up to and including 3.0.0, the head, main and oscillator model
			// names come from their own fields, each falling back to ModelType when empty. Newer
			// versions copy ModelType into all three.
			switch (compMainVerRet)
			{
				case VersionCompareResult.Old:
				case VersionCompareResult.Equal:
					var headModelType = GetString(
						ConfigAddr.head_modelname_data_0, ConfigAddr.head_modelname_dlen,
						7, EncodingBox.ASCII);
					var mainModelType = GetString(
						ConfigAddr.ctrl_modelname_data_0, ConfigAddr.ctrl_modelname_dlen,
						7, EncodingBox.ASCII);
					var oscModelType = GetString(
						ConfigAddr.lunit_modelname_data_0, ConfigAddr.lunit_modelname_dlen,
						7, EncodingBox.ASCII);
					systemInfo.HeadModelType = (string.IsNullOrEmpty(headModelType))
						? systemInfo.ModelType : headModelType;
					systemInfo.MainModelType = (string.IsNullOrEmpty(mainModelType))
						? systemInfo.ModelType : mainModelType;
					systemInfo.OscillatorModelType = (string.IsNullOrEmpty(oscModelType))
						? systemInfo.ModelType : oscModelType;
					break;
				case VersionCompareResult.New:
				default:
					systemInfo.HeadModelType = systemInfo.ModelType;
					systemInfo.MainModelType = systemInfo.ModelType;
					systemInfo.OscillatorModelType = systemInfo.ModelType;
					break;
			}
			// Serials are read from four ASCII words and lots from two, for the main, head,
			// oscillator unit and console blocks alike.
			systemInfo.MainSerial = GetString(
				ConfigAddr.manufacture_info_serial_main_data_0, ConfigAddr.manufacture_info_serial_main_dlen,
				4, EncodingBox.ASCII);
			systemInfo.MainLot = GetString(
				ConfigAddr.manufacture_info_lot_main_data_0, ConfigAddr.manufacture_info_lot_main_dlen,
				2, EncodingBox.ASCII);
			systemInfo.MainVersion = mainVersionInfo.ToShortString();
			versionInfo.MainFpgaVer = mainVersionInfo.ToString();
			// A version reader returning null is shown as an empty string, so these string fields
			// are never null after this method.
			versionInfo.MainRl78Ver = GetMcuVersion()?.ToString() ?? string.Empty;
			versionInfo.MainMax10Ver = GetMax10Version()?.ToString() ?? string.Empty;
			// Board version readers never return null, so ToString is called on them directly.
			versionInfo.MainBoardVer = GetMcuBoardVersion().ToString();
			versionInfo.TerminfoBoardType = (int)Interpret(ConfigAddr.terminfo_board_type);
			// Read before the head serial and lot, and then used for both the short display form
			// and the full FPGA version string.
			var headVersion = GetHeadVersion();
			systemInfo.HeadSerial = GetString(
				ConfigAddr.manufacture_info_serial_head_data_0, ConfigAddr.manufacture_info_serial_head_dlen,
				4, EncodingBox.ASCII);
			systemInfo.HeadLot = GetString(
				ConfigAddr.manufacture_info_lot_head_data_0, ConfigAddr.manufacture_info_lot_head_dlen,
				2, EncodingBox.ASCII);
			systemInfo.HeadVersion = headVersion?.ToShortString() ?? string.Empty;
			versionInfo.HeadFpgaVer = headVersion?.ToString() ?? string.Empty;
			versionInfo.HeadBoardVer = GetHeadBoardVersion().ToString();
			versionInfo.IoFpgaVer = GetTermVersion()?.ToString() ?? string.Empty;
			versionInfo.IoBoardVer = GetTermBoardVersion().ToString();
			// One result feeds both the short form in system info and the full form in version
			// info.
			var potVersion = GetPotVersion();
			systemInfo.POTVersion = potVersion?.ToShortString() ?? string.Empty;
			versionInfo.POTVer = potVersion?.ToString() ?? string.Empty;
			// 発振ユニットの初期ロットは異なるため、取得値に置き換えます。
			var lunitVersion = GetLunitVersion();
			systemInfo.OscillatorUnitSerial = GetString(
				ConfigAddr.manufacture_infox_serial_lunit_data_0, ConfigAddr.manufacture_infox_serial_lunit_dlen,
				4, EncodingBox.ASCII);
			systemInfo.OscillatorUnitLot = GetString(
				ConfigAddr.manufacture_infox_lot_lunit_data_0, ConfigAddr.manufacture_infox_lot_lunit_dlen,
				2, EncodingBox.ASCII);
			systemInfo.OscillatorUnitVersion = lunitVersion?.ToShortString() ?? string.Empty;
			versionInfo.OscillatorUnitVersion = lunitVersion?.ToString() ?? string.Empty;
			versionInfo.OscillatorUnitBoardVersion = GetLunitBoardVersion().ToString();
			// オプションネットワーク
			systemInfo.OptionalNetwork = (int)Interpret(ConfigAddr.hardware_config_anybus_enable);
			// Stored as raw ints; TakeEnvironmentSetting chooses the network reader by
			// NetworkOption, not by these values.
			systemInfo.NetworkType = (int)Interpret(ConfigAddr.anybus_config_type);
			// Follows the same null-to-empty rule as the other versions, while the console model,
			// serial and lot strings are read directly.
			var consoleVersion = GetConsoleVersion();
			systemInfo.ConsoleVersion = consoleVersion?.ToShortString() ?? string.Empty;
			versionInfo.ConsoleVer = consoleVersion?.ToString() ?? string.Empty;
			versionInfo.ConsoleModel = GetString(
				ConfigAddr.console_sysinfo_model_data_0, ConfigAddr.console_sysinfo_model_dlen,
				7, EncodingBox.ASCII);
			versionInfo.ConsoleSerial = GetString(
				ConfigAddr.console_sysinfo_serial_data_0, ConfigAddr.console_sysinfo_serial_dlen,
				4, EncodingBox.ASCII);
			versionInfo.ConsoleLot = GetString(
				ConfigAddr.console_sysinfo_lot_data_0, ConfigAddr.console_sysinfo_lot_dlen,
				2, EncodingBox.ASCII);
			versionInfo.ConsoleBoardVer = GetConsoleBoardVersion().ToString();
		}

		/// <summary>
		/// 印字機本体のバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetMainVersion()
		{
			// The whole word goes to SystemConfigVersionInfo.Create; the parts it splits the word
			// into are decided there.
			var versionLevel = Interpret(ConfigAddr.info_version_main);
			var result = SystemConfigVersionInfo.Create(versionLevel);
			// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
			if (!result.Validate())
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// マーキングコントローラーのバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetConsoleVersion()
		{
			// Same create-then-validate pattern as the main version, applied to the console
			// version word.
			var versionLevel = Interpret(ConfigAddr.console_info_sys_version);
			var result = SystemConfigVersionInfo.Create(versionLevel);
			// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
			if (!result.Validate())
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// マイコンのバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetMcuVersion()
		{
			// Same pattern again for the MCU word, which GetMcuBoardVersion also reads for its own
			// purpose.
			var versionLevel = Interpret(ConfigAddr.info_version_mcu);
			var result = SystemConfigVersionInfo.Create(versionLevel);
			// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
			if (!result.Validate())
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// MAX10のバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetMax10Version()
		{
			// Same create-then-validate pattern for the MAX10 version word.
			var versionLevel = Interpret(ConfigAddr.max10_version_level);
			var result = SystemConfigVersionInfo.Create(versionLevel);
			// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
			if (!result.Validate())
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// マイコンボードのバージョン番号を取得する。
		/// </summary>
		private SystemConfigVersionInfo GetMcuBoardVersion()
		{
			// Only Major is filled and the result is never validated, so the caller always gets an
			// object.
			var result = new SystemConfigVersionInfo();
			// A board type of 0 means the board number is packed inside the MCU version word; any
			// other type has a separate board version word.
			if (Interpret(ConfigAddr.terminfo_board_type) == 0)
			{
				// 古いバージョンの場合
				var mcuVerLevel = Interpret(ConfigAddr.info_version_mcu);
				// Takes bits 8 to 15 of the MCU word: for example, 0x00001234 masked to 0x1200 and
				// shifted gives 0x12, which is 18.
				var boardVer = (mcuVerLevel & 0xFF00) >> 8;
				result.Major = boardVer;
			}
			else
			{
				// 新しいバージョンの場合
				var boardVer = Interpret(ConfigAddr.terminfo_board_vers);
				// The whole board version word becomes Major, with no masking.
				result.Major = boardVer;
			}
			return result;
		}

		/// <summary>
		/// メインヘッドのバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetHeadVersion()
		{
			SystemConfigVersionInfo result;
			// Only a flag of exactly 1 selects the three-word layout; any other value falls back
			// to the single legacy word.
			var numOfDigits = Interpret(ConfigAddr.headinfo_valid);
			if (1 == numOfDigits)
			{
				// 新しいバージョンの場合。
				var headMajor = Interpret(ConfigAddr.headinfo_fpga);
				var headMiddle = Interpret(ConfigAddr.headinfo_revision);
				var headMinor = Interpret(ConfigAddr.headinfo_build);
				// Arguments go in the order fpga, revision, build.
				result = SystemConfigVersionInfo.Create(headMajor, headMiddle, headMinor);
			}
			else
			{
				// 古いバージョンの場合。
				var versionLevel = Interpret(ConfigAddr.info_version_head);
				// The legacy word is decoded by CreateWithLegacyFormat; its low byte is also read
				// separately as the head board version.
				result = SystemConfigVersionInfo.CreateWithLegacyFormat(versionLevel);
			}
			// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
			if (!result.Validate())
			{
				// Validation runs after either branch, so a bad new-format or legacy value both
				// give null.
				return null;
			}
			return result;
		}

		/// <summary>
		/// メインヘッドボードのバージョン番号を取得する。
		/// </summary>
		private SystemConfigVersionInfo GetHeadBoardVersion()
		{
			var headVerLevel = Interpret(ConfigAddr.info_version_head);
			// Keeps only the low byte of the head version word: for example, 0x0305 gives board
			// version 5.
			var boardVer = headVerLevel & 0xFF;
			return new SystemConfigVersionInfo { Major = boardVer };
		}

		/// <summary>
		/// ターミナルボードのバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetTermVersion()
		{
			SystemConfigVersionInfo result;
			// Same flag rule as the head reader: exactly 1 selects the separate FPGA, revision and
			// build words.
			var numOfDigits = Interpret(ConfigAddr.terminfo_valid);
			if (1 == numOfDigits)
			{
				// 新しいバージョンの場合。
				var termMajor = Interpret(ConfigAddr.terminfo_fpga);
				var termMinor = Interpret(ConfigAddr.terminfo_revision);
				var termMiddle = Interpret(ConfigAddr.terminfo_build);
				// The argument order here is fpga, revision, build, the same as the head reader,
				// whatever the local variable names say.
				result = SystemConfigVersionInfo.Create(termMajor, termMinor, termMiddle);
			}
			else
			{
				// 古いバージョンの場合。
				var versionLevel = Interpret(ConfigAddr.info_version_term);
				// The legacy terminal word is also the source of the terminal board version's low
				// byte.
				result = SystemConfigVersionInfo.CreateWithLegacyFormat(versionLevel);
			}
			// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
			if (!result.Validate())
			{
				return null;
			}
			return result;
		}

		/// <summary>
		/// ターミナルボードのバージョン番号を取得する。
		/// </summary>
		private SystemConfigVersionInfo GetTermBoardVersion()
		{
			var termVerLevel = Interpret(ConfigAddr.info_version_term);
			// Low byte only: a word 0x0A07 gives board version 7.
			var boardVer = termVerLevel & 0xFF;
			return new SystemConfigVersionInfo { Major = boardVer };
		}

		/// <summary>
		/// 装飾機能のバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetPotVersion()
		{
			var versionLevel = Interpret(ConfigAddr.display_config_version);
			var result = SystemConfigVersionInfo.Create(versionLevel);
			// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
			if (!result.Validate())
			{
				return null;
			}
			return result;
		}

		/// <summary>
		/// 発振ユニットのバージョン番号を取得します。
		/// </summary>
		private SystemConfigVersionInfo GetLunitVersion()
		{
			const int newFormatFlag = 1;
			// Only the new format is decoded. Any other flag value returns null straight away,
			// without validation.
			var versionInfoFormatType = Interpret(ConfigAddr.lunitinfo_valid);
			if (newFormatFlag == versionInfoFormatType)
			{
				// 新しいバージョンの場合。
				var lunitMajor = Interpret(ConfigAddr.lunitinfo_fpga);
				var lunitMiddle = Interpret(ConfigAddr.lunitinfo_build);
				var lunitMinor = Interpret(ConfigAddr.lunitinfo_revision);
				// The argument order here is fpga, build, revision, which differs from the head
				// and terminal readers.
				var result = SystemConfigVersionInfo.Create(lunitMajor, lunitMiddle, lunitMinor);
				// 取得値が正しくない場合は設定ファイルに未保存として null を返す。
				if (!result.Validate())
				{
					return null;
				}
				return result;
			}
			// 古いバージョンの場合はありえないので null を返す。
			return null;
		}

		/// <summary>
		/// 発振ユニットボードのバージョン番号を取得する。
		/// </summary>
		private SystemConfigVersionInfo GetLunitBoardVersion()
		{
			// The board type word is used whole as Major, without masking or validation.
			var boardVer = Interpret(ConfigAddr.lunitinfo_board_type);
			return new SystemConfigVersionInfo { Major = boardVer };
		}

		/// <summary>
		/// コンソールボードのバージョン番号を取得する。
		/// </summary>
		private SystemConfigVersionInfo GetConsoleBoardVersion()
		{
			// The console board version word is used whole, in the same way.
			var boardVer = Interpret(ConfigAddr.console_info_board_vers);
			return new SystemConfigVersionInfo { Major = boardVer };
		}

		/// <summary>
		/// CodeReader接続の設定を読み込みます。
		/// </summary>
		private void TakeCodeReader(CodeReaderConnectionSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Code 1 selects FileSelect, code 2 selects FileSelectBySpecifyFileNo, and every other
			// code selects ObjNum.
			var control = Interpret(ConfigAddr.handy_reader_config_mode);
			switch (control)
			{
				case 1:
					setting.ControlContentType = ControlContentType.FileSelect;
					break;
				case 2:
					setting.ControlContentType = ControlContentType.FileSelectBySpecifyFileNo;
					break;
				default:
					setting.ControlContentType = ControlContentType.ObjNum;
					break;
			}
			var cutPosition = (int)Interpret(ConfigAddr.handy_reader_config_param_pos);
			var digitLength = (int)Interpret(ConfigAddr.handy_reader_config_param_len);
			// Both words zero is the marker for taking every digit. If only one of them is zero,
			// the range is still treated as set: position 0 with length 4 gives start 1 and length
			// 4.
			if (cutPosition == 0 && digitLength == 0)
			{
				// ファイル名指定で「n桁全部を指定」の場合
				var digit = LmData.Properties.Constants.Default.FileNameMax;
				// The digit count depends on the control type decoded just above, so the two
				// switches must stay in this order.
				if (ControlContentType.FileSelectBySpecifyFileNo == setting.ControlContentType)
				{
					digit = LmData.Properties.Constants.Default.FileNoDigit;
				}
				setting.CutOutRangeType = CutOutRangeType.NONE;
				setting.ReadStartDigit = LmData.Properties.Constants.Default.CodeReaderMinDigit;
				setting.ReadDigitLength = digit;
			}
			else
			{
				setting.CutOutRangeType = CutOutRangeType.SET;
				// The stored position counts from zero and the setting counts from one: position 2
				// with length 5 gives start digit 3 and length 5.
				setting.ReadStartDigit = cutPosition + 1;
				setting.ReadDigitLength = digitLength;
			}
			// 取り込みオブジェクト指定
			setting.TargetObjNum = (int)Interpret(ConfigAddr.handy_reader_config_objno);
		}

		/// <summary>
		/// Fills the position correction and the code reader blocks independently, each from its
		/// own type, address and port words. A null block is skipped without affecting the other.
		/// </summary>
		private void TakeImageProcessor(ImageProcessorSetting setting)
		{
			if (null == setting)
			{
				return;
			}
			// 位置補正。
			var posCorrection = setting.PosCorrection;
			{
				if (posCorrection != null)
				{
					// Types outside the three listed system config codes fall back to DataManAUX.
					var type = (int)Interpret(ConfigAddr.image_proc_type);
					switch (type)
					{
						case (int)ImageProcessorTypeForSystemConfig.DataMan:
							posCorrection.ImageProcessorType = ImageProcessorType.DataMan;
							break;
						case (int)ImageProcessorTypeForSystemConfig.ABR:
							posCorrection.ImageProcessorType = ImageProcessorType.ABR1200;
							break;
						case (int)ImageProcessorTypeForSystemConfig.ABX:
							posCorrection.ImageProcessorType = ImageProcessorType.ABX;
							break;
						default:
							posCorrection.ImageProcessorType = ImageProcessorType.DataManAUX;
							break;
					}
					// sizeof(uint) is 4, so four words are read, the same count as the Ethernet
					// addresses; here they go to ParseIPAddress without the byte cast. A null
					// result keeps the old address.
					var ipAddress = AddressHelper.ParseIPAddress(Interpret(ConfigAddr.image_proc_addr1_0, sizeof(uint)));
					if (ipAddress != null)
					{
						posCorrection.IPAddress = ipAddress;
					}
					// PortA is always written. The data port word goes to exactly one of three
					// port properties, chosen from the type just decoded, and the other two keep
					// their values.
					posCorrection.PortA = (int)Interpret(ConfigAddr.top_port_no);
					var dataPort = (int)Interpret(ConfigAddr.gan_port_no);
					switch (posCorrection.ImageProcessorType)
					{
						case ImageProcessorType.DataMan:
							posCorrection.PortDataMan = dataPort;
							break;
						case ImageProcessorType.ABR1200:
						case ImageProcessorType.ABX:
							posCorrection.PortAbr = dataPort;
							break;
						case ImageProcessorType.DataManAUX:
						default:
							posCorrection.PortB = dataPort;
							break;
					}
				}
			}
			// コードリーダー。
			var codeReader = setting.CodeReader;
			{
				if (codeReader != null)
				{
					// The code reader uses its own type, address and port words, but the same
					// mapping as the position correction block.
					var type = (int)Interpret(ConfigAddr.image_proc_type2);
					switch (type)
					{
						case (int)ImageProcessorTypeForSystemConfig.DataMan:
							codeReader.ImageProcessorType = ImageProcessorType.DataMan;
							break;
						case (int)ImageProcessorTypeForSystemConfig.ABR:
							codeReader.ImageProcessorType = ImageProcessorType.ABR1200;
							break;
						case (int)ImageProcessorTypeForSystemConfig.ABX:
							codeReader.ImageProcessorType = ImageProcessorType.ABX;
							break;
						default:
							codeReader.ImageProcessorType = ImageProcessorType.DataManAUX;
							break;
					}
					// Four words again, with the same keep-on-null rule.
					var ipAddress = AddressHelper.ParseIPAddress(Interpret(ConfigAddr.image_proc_addr2_0, sizeof(uint)));
					if (ipAddress != null)
					{
						codeReader.IPAddress = ipAddress;
					}
					// As above, the data port lands in only one of PortDataMan, PortAbr or PortB.
					codeReader.PortA = (int)Interpret(ConfigAddr.top_port);
					var dataPort = (int)Interpret(ConfigAddr.gan_port);
					switch (codeReader.ImageProcessorType)
					{
						case ImageProcessorType.DataMan:
							codeReader.PortDataMan = dataPort;
							break;
						case ImageProcessorType.ABR1200:
						case ImageProcessorType.ABX:
							codeReader.PortAbr = dataPort;
							break;
						case ImageProcessorType.DataManAUX:
						default:
							codeReader.PortB = dataPort;
							break;
					}
				}
			}
		}

		/// <summary>
		/// 月週番号の設定を読み込みます。
		/// </summary>
		private void TakeWeek(WeekSetting setting)
		{
			if (setting == null)
			{
				return;
			}

			// Zero means startup only; any nonzero word means refresh during operation.
			var iWkCondition = (int)Interpret(ConfigAddr.calendar_config_first_day);
			if (iWkCondition == 0) // 起動時のみ更新
			{
				setting.RefreshTiming = RefreshTimingType.StartUp;
			}
			else // 運転中にも更新
			{
				setting.RefreshTiming = RefreshTimingType.Execute;
			}

			// Zero starts weeks on Monday; any nonzero word starts them on Sunday.
			var iWkstart = (int)Interpret(ConfigAddr.calendar_config_first_week);
			if (iWkstart == 0) // 月曜日起算
			{
				setting.FirstWeek = FirstWeekType.Monday;
			}
			else // 日曜日起算
			{
				setting.FirstWeek = FirstWeekType.Sunday;
			}

		}

		/// <summary>
		/// カレンダー設定（タイムゾーン）を読み込みます。
		/// </summary>
		private void TakeTimeZone(TimeZoneSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// The int cast keeps negative offsets: a word 0xFFFFFDE4 reads as -540.
			var utcOffsetMinutes = (int)Interpret(ConfigAddr.timezone_base_offset);
			setting.UtcOffset = utcOffsetMinutes;
		}

		/// <summary>
		/// パワー値補正の設定を読み込みます。
		/// </summary>
		private void TakePowerCorrection(PowerCorrectionSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Only exactly 1 turns correction on.
			var enable = Interpret(ConfigAddr.altp_config_power_enable);
			if (enable == 1)
			{
				setting.Enable = DisplayedDoNot.Do;
			}
			else
			{
				setting.Enable = DisplayedDoNot.Not;
			}
			// The enable flag above is read even when ParameterSetting is null; only the twelve
			// values depend on it.
			var parameterSetting = setting.ParameterSetting;
			if (parameterSetting != null)
			{
				// A word of exactly 1 switches all three four-word blocks to their old address set
				// together.
				var isOld = Interpret(ConfigAddr.power_correction_old_version);
				var sideCorrectionAddr = ConfigAddr.altp_config_power_value_0;
				var angleCorrectionAddr = ConfigAddr.altp_config_power_corner_0;
				var curveCorrectionAddr = ConfigAddr.altp_config_power_curve_0;
				if (1 == isOld)
				{
					// 旧バージョンの場合。
					sideCorrectionAddr = ConfigAddr.altp_config_old_power_value_0;
					angleCorrectionAddr = ConfigAddr.altp_config_old_power_corner_0;
					curveCorrectionAddr = ConfigAddr.altp_config_old_power_curve_0;
				}
				// Each block holds four words in fixed index order, for example right, left, top
				// and bottom edges for the side values. Each word is cast to int, so negative
				// corrections survive.
				var sideValues = Interpret(sideCorrectionAddr, 4);
				parameterSetting.RightEdgePowerCorrectionValue = (int)sideValues[0];
				parameterSetting.LeftEdgePowerCorrectionValue = (int)sideValues[1];
				parameterSetting.TopEdgePowerCorrectionValue = (int)sideValues[2];
				parameterSetting.BottomEdgePowerCorrectionValue = (int)sideValues[3];
				var angleValues = Interpret(angleCorrectionAddr, 4);
				parameterSetting.LeftTopCornerPowerCorrectionValue = (int)angleValues[0];
				parameterSetting.RightTopCornerPowerCorrectionValue = (int)angleValues[1];
				parameterSetting.LeftBottomCornerPowerCorrectionValue = (int)angleValues[2];
				parameterSetting.RightBottomCornerPowerCorrectionValue = (int)angleValues[3];
				var curveValues = Interpret(curveCorrectionAddr, 4);
				parameterSetting.XPosCurvePowerCorrectionValue = (int)curveValues[0];
				parameterSetting.XNegCurvePowerCorrectionValue = (int)curveValues[1];
				parameterSetting.YPosCurvePowerCorrectionValue = (int)curveValues[2];
				parameterSetting.YNegCurvePowerCorrectionValue = (int)curveValues[3];
				// Called only after all twelve values are assigned.
				parameterSetting.InitializeParameter();
			}
		}

		/// <summary>
		/// オプションネットワークの軸変換の設定を読み込みます。
		/// </summary>
		private void TakeAxisTransform(AxisTransformSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// None and every unknown code select Degree_0.
			var trans = Interpret(ConfigAddr.axis_transform_type);
			switch (trans)
			{
				case (uint)OpNwAxisTransform.XYDirectionCoordinateTransform:
					setting.AxisTransformType = AxisTransformType.XYDirectionCoordinateTransform;
					break;
				case (uint)OpNwAxisTransform.ZDirectionCoordinateTransform:
					setting.AxisTransformType = AxisTransformType.ZDirectionCoordinateTransform;
					break;
				case (uint)OpNwAxisTransform.RotationTransform:
					setting.AxisTransformType = AxisTransformType.RotationTransform;
					break;
				case (uint)OpNwAxisTransform.None:
				default:
					setting.AxisTransformType = AxisTransformType.Degree_0;
					break;
			}
		}

		/// <summary>
		/// 互換設定を読み込みます。
		/// </summary>
		private void TakeCompatibility(CompatibilitySetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Stored as the raw word with no decoding.
			setting.Compatibility = Interpret(ConfigAddr.marking_condition_compatibility);
			var text = (int)Interpret(ConfigAddr.default_value_text_fontno);
			var barcode = (int)Interpret(ConfigAddr.default_value_barcode_fontno);
			// Both font numbers are checked before assignment, so the setting never receives a
			// slot number missing from the valid list.
			ToValidTextFonts(ref text, ref barcode);
			setting.DefaultTextFont = text;
			setting.DefaultHumanReadableFont = barcode;
			var isChina = (int)Interpret(ConfigAddr.full_string_method);
			// Only 1 selects Simplified Chinese, and 0 or any other code selects Japanese.
			switch (isChina)
			{
				case 1:
					setting.DefaultEastAsianFont = EastAsianFontOptions.SimplifiedChinese;
					break;
				case 0:
				default:
					setting.DefaultEastAsianFont = EastAsianFontOptions.Japanese;
					break;
			}
			// Stored as a raw int.
			setting.PowerDropDetectionLevel = (int)Interpret(ConfigAddr.power_drop_detection_level);

			// v3.2.0 での変更 #19204
			// 互換設定に項目を追加し、2件目のマーキングから操作可能とする。
			var optiLv = Interpret(ConfigAddr.runx_config_optimization_level);
			// Code 0 and any unknown level select Level2.
			switch (optiLv)
			{
				case 1:
					setting.PrescanOptimizationLevel = PrescanOptimization.Level1;
					break;
				case 2:
					setting.PrescanOptimizationLevel = PrescanOptimization.Level0;
					break;
				case 0:
				default:
					setting.PrescanOptimizationLevel = PrescanOptimization.Level2;
					break;
			}
		}

		/// <summary>
		/// Replaces each font number missing from the slot list with the machine's initial number
		/// for that kind. For example, a text font of 99 outside the list becomes
		/// FontSlotNumberInitial, while a barcode font already in the list stays as it is.
		/// </summary>
		private static void ToValidTextFonts(ref int textFontno, ref int barcodeFontno)
		{
			var valids = FontSlot.GetSlotNumbers(true);
			// Needs an ISharedEditingContextProvider in the service locator, and fetches the
			// machine parameters even when both numbers are already valid.
			var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			if (!valids.Contains(textFontno))
			{
				textFontno = machineParameters.FontSlotNumberInitial;
			}
			if (!valids.Contains(barcodeFontno))
			{
				barcodeFontno = machineParameters.BarcodeFontSlotNumberInitial;
			}
		}

		/// <summary>
		/// DipSwitch設定を読み込みます。
		/// </summary>
		private void TakeDipSwitch(DipSwitchInfo info)
		{
			if (info == null)
			{
				return;
			}
			// Keeps the low four bits: a word 0x2B gives 0xB, which is 11.
			info.DipSwitchEnables = ((int)Interpret(ConfigAddr.terminfo_dsw)) & 15;
		}

		/// <summary>
		/// 機器コード名の設定を読み込みます。
		/// </summary>
		private void TakeMarkerName(EnvironmentSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			setting.MarkerName = GetMarkerName();
		}

		/// <summary>
		/// 機器コード名を取得します。
		/// </summary>
		internal string GetMarkerName()
		{
			// The marker name takes 64 words and is decoded with the Unicode encoding, unlike the
			// ASCII model, serial and lot fields.
			return GetString(
				ConfigAddr.info_name_0,
				ConfigAddr.info_nlen,
				64,
				EncodingBox.Unicode);
		}

		/// <summary>
		/// 共通ファインダの設定を読み込みます。
		/// </summary>
		internal void TakeCommonFinder(CommonFinderSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// A zero enable word leaves every finder field, including the light levels, exactly as
			// it was.
			var useFlag = Interpret(ConfigAddr.finder_config_enable);
			if (0 == useFlag)
			{
				return;
			}
			setting.Brightness = (int)Interpret(ConfigAddr.finder_user_config_brightness);
			setting.Contrast = (int)Interpret(ConfigAddr.finder_user_config_contrast);
			setting.Hue = (int)Interpret(ConfigAddr.finder_user_config_hue);
			setting.Saturation = (int)Interpret(ConfigAddr.finder_user_config_saturation);
			setting.Sharpness = (int)Interpret(ConfigAddr.finder_user_config_sharpness);
			setting.GammaCorrection = (int)Interpret(ConfigAddr.finder_user_config_gamma);
			// Only exactly 1 turns auto exposure on.
			var auto = (int)Interpret(ConfigAddr.finder_user_config_auto_exposure);
			if (auto == 1)
			{
				setting.AutoExposure = AutoExposureOptions.AutoExposureOn;
			}
			else
			{
				setting.AutoExposure = AutoExposureOptions.AutoExposureOff;
			}
			setting.Gain = (int)Interpret(ConfigAddr.finder_user_config_gain);
			setting.Exposure = (int)Interpret(ConfigAddr.finder_user_config_exposure);
			setting.WhiteBalance = (int)Interpret(ConfigAddr.finder_user_config_white_balance);
			setting.NearZ = (int)Interpret(ConfigAddr.finder_config_near_z_height);
			setting.BaseZ = (int)Interpret(ConfigAddr.finder_config_base_z_height);
			setting.FarZ = (int)Interpret(ConfigAddr.finder_config_far_z_height);
			// Twelve corner points, four for each of the near, base and far heights, each packed
			// into one word.
			setting.NearLeftTop = GetMappingPoint(ConfigAddr.finder_area_config_near_0);
			setting.NearRightTop = GetMappingPoint(ConfigAddr.finder_area_config_near_1);
			setting.NearLeftBottom = GetMappingPoint(ConfigAddr.finder_area_config_near_2);
			setting.NearRightBottom = GetMappingPoint(ConfigAddr.finder_area_config_near_3);
			setting.BaseLeftTop = GetMappingPoint(ConfigAddr.finder_area_config_base_0);
			setting.BaseRightTop = GetMappingPoint(ConfigAddr.finder_area_config_base_1);
			setting.BaseLeftBottom = GetMappingPoint(ConfigAddr.finder_area_config_base_2);
			setting.BaseRightBottom = GetMappingPoint(ConfigAddr.finder_area_config_base_3);
			setting.FarLeftTop = GetMappingPoint(ConfigAddr.finder_area_config_far_0);
			setting.FarRightTop = GetMappingPoint(ConfigAddr.finder_area_config_far_1);
			setting.FarLeftBottom = GetMappingPoint(ConfigAddr.finder_area_config_far_2);
			setting.FarRightBottom = GetMappingPoint(ConfigAddr.finder_area_config_far_3);
			// Each coefficient is a double split over two consecutive words, with the first
			// address passed as the upper half.
			setting.DistortionCorrection_K_0_0 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_0,
				ConfigAddr.finder_hizumi_config_k_1);
			setting.DistortionCorrection_K_0_1 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_2,
				ConfigAddr.finder_hizumi_config_k_3);
			setting.DistortionCorrection_K_0_2 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_4,
				ConfigAddr.finder_hizumi_config_k_5);
			setting.DistortionCorrection_K_1_0 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_6,
				ConfigAddr.finder_hizumi_config_k_7);
			setting.DistortionCorrection_K_1_1 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_8,
				ConfigAddr.finder_hizumi_config_k_9);
			setting.DistortionCorrection_K_1_2 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_10,
				ConfigAddr.finder_hizumi_config_k_11);
			setting.DistortionCorrection_K_2_0 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_12,
				ConfigAddr.finder_hizumi_config_k_13);
			setting.DistortionCorrection_K_2_1 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_14,
				ConfigAddr.finder_hizumi_config_k_15);
			setting.DistortionCorrection_K_2_2 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_k_16,
				ConfigAddr.finder_hizumi_config_k_17);
			setting.DistortionCorrection_d_0 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_d_0,
				ConfigAddr.finder_hizumi_config_d_1);
			setting.DistortionCorrection_d_1 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_d_2,
				ConfigAddr.finder_hizumi_config_d_3);
			setting.DistortionCorrection_d_2 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_d_4,
				ConfigAddr.finder_hizumi_config_d_5);
			setting.DistortionCorrection_d_3 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_d_6,
				ConfigAddr.finder_hizumi_config_d_7);
			setting.DistortionCorrection_d_4 = GetDisortionCorrection(
				ConfigAddr.finder_hizumi_config_d_8,
				ConfigAddr.finder_hizumi_config_d_9);
			// 照明調整パラメータ
			var auto_Light_Adjustment = Interpret(ConfigAddr.auto_light_adjustment);
			// The two light levels are read only when automatic light adjustment is nonzero;
			// otherwise they keep their values.
			if (0 != auto_Light_Adjustment)
			{
				setting.Light1Brightness = (int)Interpret(ConfigAddr.light_config_user_value_0);
				setting.Light2Brightness = (int)Interpret(ConfigAddr.light_config_user_value_1);
			}
		}

		/// <summary>
		/// 指定したアドレスからPoint型の座標を取得し返します。
		/// </summary>
		/// <param name="addr">アドレス。</param>
		/// <returns>座標。</returns>
		private Point GetMappingPoint(ConfigAddr addr)
		{
			var data = Interpret(addr);
			var result = new Point();
			// BitConverter follows the machine's byte order, so the slicing below assumes
			// little-endian: bytes 0 and 1 are the low 16 bits.
			var bytes = BitConverter.GetBytes(data);
			// Y comes from the low half and X from the high half, both signed. For example,
			// 0x0064FFF6 gives X = 100 and Y = -10.
			result.Y = BitConverter.ToInt16(bytes, 0);
			result.X = BitConverter.ToInt16(bytes, 2);
			return result;
		}

		/// <summary>
		/// 指定した（上位、下位）アドレスから歪み補正値を計算し返します。
		/// </summary>
		/// <param name="addr1">上位アドレス。</param>
		/// <param name="addr2">下位アドレス。</param>
		/// <returns>歪み補正値。</returns>
		private double GetDisortionCorrection(ConfigAddr addr1, ConfigAddr addr2)
		{
			var data1 = Interpret(addr1);
			var data2 = Interpret(addr2);
			var b1 = BitConverter.GetBytes(data1);
			var b2 = BitConverter.GetBytes(data2);
			// The eight bytes are laid out with the lower word first, as a little-endian double
			// expects. For example, addr1 = 0x3FF00000 and addr2 = 0 give the bit pattern
			// 0x3FF0000000000000, which is 1.0.
			var data = new[] { b2[0], b2[1], b2[2], b2[3], b1[0], b1[1], b1[2], b1[3] };
			return BitConverter.ToDouble(data, 0);
		}

		/// <summary>
		/// 現像機接続の設定を読み込みます。
		/// </summary>
		internal void TakeFlyingSetting(CommonFlyingSetting setting)
		{
			// Not called from TakeEnvironmentSetting; SetFlyingSetting writes the same addresses
			// back.
			if (setting == null)
			{
				return;
			}
			// The byte cast keeps only the low 8 bits, so a word 0x101 reads as mode 1.
			var mdlMode = (byte)Interpret(ConfigAddr.default_value_fly_mode);
			if (1 == mdlMode)
			{
				setting.Mode = FlyingModeOptions.FLYING;
			}
			else
			{
				setting.Mode = FlyingModeOptions.STILL;
			}
			// Code 1 selects TO_PLUS_X, 2 selects TO_MINUS_X and 3 selects SensorIn2; 0 and
			// anything else select Backward.
			var mdlDirection = (byte)Interpret(ConfigAddr.default_value_fly_direction);
			switch (mdlDirection)
			{
				case 1:
					setting.Direction = FlyingDirectionOptions.TO_PLUS_X;
					break;
				case 2:
					setting.Direction = FlyingDirectionOptions.TO_MINUS_X;
					break;
				case 3:
					setting.Direction = FlyingDirectionOptions.SensorIn2;
					break;
				default:
					setting.Direction = FlyingDirectionOptions.Backward;
					break;
			}
			// Code 1 selects mono signal detection and code 2 selects differential detection;
			// other codes select NoDetection.
			var mdlEncoderMode = (byte)Interpret(ConfigAddr.default_value_fly_encoder);
			switch (mdlEncoderMode)
			{
				case 1:
					setting.EncoderSignal = EncoderSignalOptions.DetectionOfTheMonoSignal;
					break;
				case 2:
					setting.EncoderSignal = EncoderSignalOptions.DifferentialSignalDetection;
					break;
				default:
					setting.EncoderSignal = EncoderSignalOptions.NoDetection;
					break;
			}
			var mdlTriggerMode = (byte)Interpret(ConfigAddr.default_value_fly_trigger);
			switch (mdlTriggerMode)
			{
				case 1:
					setting.Trigger = FlyingTriggerOptions.EQUAL_INTERVAL;
					break;
				case 2:
					setting.Trigger = FlyingTriggerOptions.OutputTiming;
					break;
				default:
					setting.Trigger = FlyingTriggerOptions.Free;
					break;
			}
			// The numeric fields are cast straight to int, so the uint casts in SetFlyingSetting
			// restore the same bits: -5 is stored as 0xFFFFFFFB and reads back as -5.
			setting.DelayDistance = (int)Interpret(ConfigAddr.default_value_fly_delay);
			setting.MarkingInterval = (int)Interpret(ConfigAddr.default_value_fly_interval);
			setting.LineSpeed = (int)Interpret(ConfigAddr.default_value_fly_speed);
			setting.EncoderPulse = (int)Interpret(ConfigAddr.default_value_fly_pulse);
			setting.MarkingStartPosition = (int)Interpret(ConfigAddr.default_value_fly_boundary);
			setting.AutoEncoderDistance = (int)Interpret(ConfigAddr.default_value_fly_distance);
			setting.WorkReferencePosition = (int)Interpret(ConfigAddr.default_value_fly_reference);
			setting.MultiTriggerTimeoutPeriod = (int)Interpret(ConfigAddr.multitrig_timeout);
		}

		/// <summary>
		/// 現像機接続の設定を保存します。
		/// </summary>
		internal void SetFlyingSetting(CommonFlyingSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Each code below mirrors the mapping in TakeFlyingSetting. An enum value not listed
			// writes 0, which reads back as STILL, Backward, NoDetection or Free.
			var mdlMode = 0u;
			// Each switch starts from 0u, so the stored code is 0 unless a listed member matches.
			switch (setting.Mode)
			{
				case FlyingModeOptions.STILL:
					mdlMode = 0u;
					break;
				case FlyingModeOptions.FLYING:
					mdlMode = 1u;
					break;
			}
			var mdlDirection = 0u;
			switch (setting.Direction)
			{
				case FlyingDirectionOptions.Backward:
					mdlDirection = 0u;
					break;
				case FlyingDirectionOptions.TO_PLUS_X:
					mdlDirection = 1u;
					break;
				case FlyingDirectionOptions.TO_MINUS_X:
					mdlDirection = 2u;
					break;
				case FlyingDirectionOptions.SensorIn2:
					mdlDirection = 3u;
					break;
			}
			var mdlEncoderMode = 0u;
			switch (setting.EncoderSignal)
			{
				case EncoderSignalOptions.NoDetection:
					mdlEncoderMode = 0u;
					break;
				case EncoderSignalOptions.DetectionOfTheMonoSignal:
					mdlEncoderMode = 1u;
					break;
				case EncoderSignalOptions.DifferentialSignalDetection:
					mdlEncoderMode = 2u;
					break;
			}
			var mdlTriggerMode = 0u;
			switch (setting.Trigger)
			{
				case FlyingTriggerOptions.Free:
					mdlTriggerMode = 0u;
					break;
				case FlyingTriggerOptions.EQUAL_INTERVAL:
					mdlTriggerMode = 1u;
					break;
				case FlyingTriggerOptions.OutputTiming:
					mdlTriggerMode = 2u;
					break;
			}
			SetData(ConfigAddr.default_value_fly_mode, mdlMode);
			SetData(ConfigAddr.default_value_fly_direction, mdlDirection);
			SetData(ConfigAddr.default_value_fly_encoder, mdlEncoderMode);
			SetData(ConfigAddr.default_value_fly_trigger, mdlTriggerMode);
			// Negative ints wrap to large uint values here, and the int casts in TakeFlyingSetting
			// undo the wrap.
			SetData(ConfigAddr.default_value_fly_delay, (uint)setting.DelayDistance);
			SetData(ConfigAddr.default_value_fly_interval, (uint)setting.MarkingInterval);
			SetData(ConfigAddr.default_value_fly_speed, (uint)setting.LineSpeed);
			SetData(ConfigAddr.default_value_fly_pulse, (uint)setting.EncoderPulse);
			SetData(ConfigAddr.default_value_fly_boundary, (uint)setting.MarkingStartPosition);
			SetData(ConfigAddr.default_value_fly_distance, (uint)setting.AutoEncoderDistance);
			SetData(ConfigAddr.default_value_fly_reference, (uint)setting.WorkReferencePosition);
			SetData(ConfigAddr.multitrig_timeout, (uint)setting.MultiTriggerTimeoutPeriod);
			// 工業製品（0）固定とする。
			SetData(ConfigAddr.mdl_direction_mode, 0u);
		}

		/// <summary>
		/// ALTP情報を作成し返します。
		/// </summary>
		/// <returns>ALTP情報。</returns>
		internal LmAltpInfo MakeAltpInfo()
		{
			// The result stays null when the existence word is zero, so callers must handle a
			// missing ALTP entry.
			LmAltpInfo result = null;
			var fileNameSet = Interpret(ConfigAddr.altp_config_exist);
			if (fileNameSet != 0)
			{
				// All raw fields, including the 32-word file name block, are read before
				// ToAltpInfo turns them into the public form.
				var raw = new RawLmAltpInfo
				{
					FileSize = Interpret(ConfigAddr.altp_config_size),
					Checksum = Interpret(ConfigAddr.altp_config_checksum),
					DateTime0 = Interpret(ConfigAddr.altp_config_datetime0),
					DateTime1 = Interpret(ConfigAddr.altp_config_datetime1),
					FileNameLen = Interpret(ConfigAddr.altp_config_fnlen),
					FileNameData = Interpret(ConfigAddr.altp_config_name_0, 32),
				};
				result = raw.ToAltpInfo();
			}
			return result;
		}

		/// <summary>
		/// ALTP情報を保存します。
		/// </summary>
		/// <param name="altpInfo">ALTP情報。</param>
		internal void SetAltpInfo(LmAltpInfo altpInfo)
		{
			// The file name area is 32 words long, which matches the block MakeAltpInfo reads.
			const int LengthInUint = 32;
			// A null argument clears the entry: the existence word goes to 0 and the size,
			// checksum, date, name length and all 32 name words are zeroed, so MakeAltpInfo then
			// returns null.
			if (altpInfo == null)
			{
				SetData(ConfigAddr.altp_config_exist, 0);
				SetData(ConfigAddr.altp_config_size, 0);
				SetData(ConfigAddr.altp_config_checksum, 0);
				SetData(ConfigAddr.altp_config_datetime0, 0);
				SetData(ConfigAddr.altp_config_datetime1, 0);
				SetData(ConfigAddr.altp_config_fnlen, 0);
				SetData(ConfigAddr.altp_config_name_0, LengthInUint, new uint[LengthInUint]);
			}
			else
			{
				// The raw form is built once, and its fields are written in the order MakeAltpInfo
				// reads them; the existence word becomes 1.
				var raw = RawLmAltpInfo.FromFileInfo(altpInfo);
				SetData(ConfigAddr.altp_config_exist, 1);
				SetData(ConfigAddr.altp_config_size, raw.FileSize);
				SetData(ConfigAddr.altp_config_checksum, raw.Checksum);
				SetData(ConfigAddr.altp_config_datetime0, raw.DateTime0);
				SetData(ConfigAddr.altp_config_datetime1, raw.DateTime1);
				SetData(ConfigAddr.altp_config_fnlen, raw.FileNameLen);
				SetData(ConfigAddr.altp_config_name_0, LengthInUint, raw.FileNameData);
			}
		}

		/// <summary>
		/// コンソール設定を読み込みます。
		/// </summary>
		private void TakeConsoleSetting(ConsoleSetting setting)
		{
			// A zero console_setting word leaves the console setting untouched, just like a null
			// argument.
			if ((setting == null)
				|| (Interpret(ConfigAddr.console_setting) == 0))
			{
				return;
			}
			// Code 0 selects Administrator and code 1 selects FactoryWorker; 2 and any other code
			// select ProductionSite.
			var defaultUser = Interpret(ConfigAddr.console_config_default_login_user);
			switch (defaultUser)
			{
				case 0:
					setting.DefaultUserType = DefaultUserType.Administrator;
					break;
				case 1:
					setting.DefaultUserType = DefaultUserType.FactoryWorker;
					break;
				case 2:
				default:
					setting.DefaultUserType = DefaultUserType.ProductionSite;
					break;
			}
			var resolution = Interpret(ConfigAddr.console_config_vga_mode);
			// The condition is true only for a word of exactly 1, which selects Xga; every other
			// word selects Vga.
			if (resolution != 0 && resolution == 1)
			{
				setting.VgaResolutionType = VgaResolutionType.Xga;
			}
			else
			{
				setting.VgaResolutionType = VgaResolutionType.Vga;
			}
			// Only a word of exactly 1 turns backlight auto-off on.
			var backlightAutoOff = Interpret(ConfigAddr.console_config_backlight_sleep_mode);
			if (backlightAutoOff != 0 && backlightAutoOff == 1)
			{
				setting.BacklightAutoOffType = BacklightAutoOffType.On;
			}
			else
			{
				setting.BacklightAutoOffType = BacklightAutoOffType.Off;
			}
			// The stored seconds are converted to whole minutes, with the fraction dropped by the
			// int cast: 150 seconds gives 2.5 minutes and so 2.
			setting.BacklightOffTime = (int)TimeSpan.FromSeconds(Interpret(ConfigAddr.console_config_backlight_sleep_time)).TotalMinutes;
			// Code 0 gives vertical refresh; 1 and any other code give horizontal.
			var refrashType = Interpret(ConfigAddr.console_config_monitor_update_mode);
			switch (refrashType)
			{
				case 0:
					setting.MonitorRefreshType = MarkingData.MonitorRefreshType.Vertical;
					break;
				case 1:
				default:
					setting.MonitorRefreshType = MarkingData.MonitorRefreshType.Horizontal;
					break;
			}
			setting.RefreshFrequency = (int)Interpret(ConfigAddr.console_config_monitor_update_time);
			var displayMode = Interpret(ConfigAddr.console_config_monitor_display_mode);
			// Only exactly 1 selects Extend; every other word selects DualScreen.
			if (displayMode != 0 && displayMode == 1)
			{
				setting.MonitorDisplayModeType = MonitorDisplayModeType.Extend;
			}
			else
			{
				setting.MonitorDisplayModeType = MonitorDisplayModeType.DualScreen;
			}
		}

		/// <summary>
		/// 外部変位センサ設定を読み込みます。
		/// </summary>
		private void TakeExternalDisplacementSensor(ExternalDisplacementSensorSetting setting)
		{
			if (setting == null)
			{
				return;
			}
			// Both endpoint words are cast to int and stored as they are, with no check that lower
			// is below upper.
			var lowerValue = (int)Interpret(ConfigAddr.external_autofocus_displacement_4ma);
			var upperValue = (int)Interpret(ConfigAddr.external_autofocus_displacement_20ma);
			setting.LowerValue = lowerValue;
			setting.UpperValue = upperValue;
		}
	}
}
