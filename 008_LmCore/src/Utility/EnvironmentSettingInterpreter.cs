/*
 * Turns an EnvironmentSetting into a buffer of 2048 uint words laid out by ConfigAddr. The
 * constructor seeds the buffer from the base SystemConfig data when there is any; when there is
 * none, it sets a flag so the reserve pass writes every address. TakeSystemConfig then runs the
 * per-section writers in a fixed order, all writing through one SystemConfigAccessor. Each writer
 * maps enum choices to numeric codes, writes them, and then mostly clears that section's
 * changed-property list. Many sections are gated by IFunctionLimitChecker queries, and most of
 * these gates pass without a query when the data is marked invalidated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VeltaLor;
using LmCore.MarkingData;
using LmCore.Packaging;
using OpenCvSharp;

namespace LmCore.Utility
{
    /// <summary>
    /// Every instance owns one buffer, and TakeSystemConfig returns that same array. A second call
    /// on the same instance therefore writes over the result of the first.
    /// </summary>
    internal class EnvironmentSettingInterpreter
    {
        /// <summary>システム設定領域から取得したデータ</summary>
        private readonly uint[] _data;

        /// <summary><see cref="_data"/>へのレイヤーアクセサ</summary>
        private readonly SystemConfigAccessor _accessor;

        /// <summary>機能制限照会インターフェース</summary>
        private readonly IFunctionLimitChecker _funcLimChecker;

        /// <summary>
        /// 全バインディングが必要なフラグ。
        /// `true`の場合、設定類の属性の処理状態に関わらずデータ生成を行う。
        /// </summary>
        private readonly bool _needsAllReserve;

        /// <summary>
        /// 通信不良によってデータの信頼性が揺らいでいる状態。
        /// </summary>
        private readonly bool _isDataInvalidated;

        /// <summary>
        /// The checker passed in here answers every feature gate below. HostVersion is read from it
        /// with a null-conditional, but the gates call it directly. isDataInvalidated makes most
        /// gates return true without asking the checker.
        /// </summary>
        internal EnvironmentSettingInterpreter(
            SystemConfig baseSystemConfig,
            IFunctionLimitChecker funcLimChecker,
            bool isDataInvalidated)
        {
            // The size is fixed at 2048 words (8192 bytes), whatever the size of the source data.
            _data = new uint[2048];
            _funcLimChecker = funcLimChecker;
            _isDataInvalidated = isDataInvalidated;

            // A null SystemConfig and a SystemConfig whose Data is null both take the else branch
            // and turn on full reserve writing.
            var data = baseSystemConfig?.Data;
            if (data != null)
            {
                // Buffer.ByteLength counts bytes, not elements, so both sizes below are in bytes.
                // A 1024-word source gives 4096 bytes, compared with 8192 for the destination.
                var sizeOfSrc = Buffer.ByteLength(data);
                var sizeOfDst = Buffer.ByteLength(_data);

                // The copy is cut to the smaller size. A short source leaves the tail words zero,
                // and words of a long source past index 2047 are dropped.
                Buffer.BlockCopy(data, 0, _data, 0, Math.Min(sizeOfSrc, sizeOfDst));
            }
            else
            {
                // 転送データ(Data:システム設定領域[04h])が割り当てられていなければ、
                // 常に全属性に対応する値を上書きする。
                _needsAllReserve = true;
            }

            // The accessor is built only after the copy, over the same array that TakeSystemConfig
            // returns.
            _accessor = new SystemConfigAccessor(_data);
        }

        /// <summary>
        /// Reads the current word at an address. SetLpCommand and SetCompatibility use it to keep
        /// the bits they do not own.
        /// </summary>
        private uint Interpret(ConfigAddr addr)
        {
            return _accessor.GetData(addr);
        }

        /// <summary>
        /// Writes one word at the given address.
        /// </summary>
        private void SetData(ConfigAddr addr, uint data)
        {
            _accessor.SetData(addr, data);
        }

        /// <summary>
        /// Writes length words starting at addr. It is used for IPv4 addresses, one octet per word,
        /// and for the finder value blocks.
        /// </summary>
        private void SetData(ConfigAddr addr, int length, uint[] data)
        {
            _accessor.SetData(addr, length, data);
        }

        /// <summary>
        /// 指定された文字列を、符号化方式を使って符号化し、システム設定領域内の文字列の領域を上書きする。
        /// </summary>
        /// <param name="str">文字列</param>
        /// <param name="dataAddr">文字列に割り当てるシステム設定領域のアドレス</param>
        /// <param name="dlenAddr">文字列のバイト数に割り当てるシステム設定領域のアドレス</param>
        /// <param name="dataLength">文字数の最大値</param>
        /// <param name="encoding">符号化方式</param>
        private void SetString(
            string str,
            ConfigAddr dataAddr,
            ConfigAddr dlenAddr,
            int dataLength,
            Encoding encoding)
        {
            // dataLength is the maximum character count the caller allows: 7 for the model type
            // and 64 for the marker name.
            _accessor.SetString(str, dataAddr, dlenAddr, dataLength, encoding);
        }

        /// <summary>
        /// 変更差分プロパティの内容を全消去する。
        /// </summary>
        /// <param name="changedProperty">変更差分プロパティ</param>
        private void ResetChangedProperty(IChagedProperty changedProperty)
        {
            // Does nothing if either the setting object or its list is null. Clearing the list
            // afterwards means the next reserve pass sees no pending changes for that section.
            changedProperty?.ChangedProperty?.Clear();
        }

        /// <summary>
        /// Runs the writers in order and returns the buffer. SetSystemReserve runs first and can
        /// write any ConfigAddr, so the section writers after it take precedence at every address
        /// they also write.
        /// </summary>
        internal uint[] TakeSystemConfig(EnvironmentSetting setting)
        {
            // ------------------------------------------------------------> Validate the arguments
            ThrowIf.Null(setting, nameof(setting));
            // <------------------------------------------------------------ Validate the arguments

            SetSystemReserve(setting.SystemReserveSetting, _needsAllReserve);
            // Each Set call below returns at once when its setting is null, except where a comment
            // says otherwise.
            SetRS232C(setting.RS232C);
            SetEthernet(setting.Ethernet);
            SetSystemOffset(setting.EnvironmentSysOffsetSetting);
            SetMarkerAction(setting.MarkerActionSetting);
            SetLpCommand(setting.LpCommand);
            SetIoSetting(setting.IOSetting);
            SetBluetooth(setting.Bluetooth);
            // SetProfinet and SetEtherNetIp both write anybus_io_config_term_in and
            // anybus_io_config_io_in. When both features are supported, the later EtherNet/IP
            // values are the ones kept.
            SetProfinet(setting.Profinet);
            // The version info only acts as a presence check inside SetSystemInfo; nothing from it
            // is written.
            SetSystemInfo(setting.SystemInfoSetting, setting.VersionInfoSetting);
            SetCodeReader(setting.CodeReaderConnectionSetting);
            SetImageProcessor(setting.ImageProcessorCombinationSetting);
            SetExternalDisplacementSensor(setting.ExternalDisplacementSensor);
            // A null Calendar makes both SetWeek and SetTimeZone receive null, so both return
            // without writing.
            SetWeek(setting.Calendar?.Week);
            SetTimeZone(setting.Calendar?.TimeZone);
            SetPowerCorrection(setting.PowerCorrection);
            SetAxisTransform(setting.AxisTransformSetting);
            // HostVersion is null when no checker was supplied, and that null is passed on as the
            // target version.
            SetCompatibility(
                setting.Compatibility,
                _funcLimChecker?.HostVersion);
            SetEtherNetIp(setting.EtherNetIp);
            // No null check is made here; the marker name string goes straight to the accessor's
            // string writer.
            SetMarkerName(setting.MarkerName);
            // Both finder writers read the same CommonFinderSetting. One writes the ten
            // image-adjustment words and the other writes the two lighting words.
            SetCommonFinder(setting.CommonFinderSetting);
            SetCommonFinderLighting(setting.CommonFinderSetting);

            // This is the instance buffer itself, not a copy.
            return _data;
        }

        /// <summary>
        /// システム設定領域の設定に割り当てられている値を設定する。
        /// </summary>
        /// <param name="setting">システム設定領域の設定</param>
        /// <param name="needsAll">
        /// 全バインディングが必要かを表す値。
        /// </param>
        private void SetSystemReserve(SystemReserveSetting setting, bool needsAll)
        {
            // Returning here also skips ResetChangedProperty, so the pending list stays unchanged
            // for a null setting.
            if (setting == null)
            {
                return;
            }

            // A missing list counts as empty. In that case only needsAll can cause writes.
            var changedProperty = setting?.ChangedProperty ?? new List<string>();
            // Every ConfigAddr member is visited. A changed-property entry must equal an enum
            // member name exactly to match, so "rs232c_config_mode" selects
            // ConfigAddr.rs232c_config_mode.
            foreach (ConfigAddr configAddr in Enum.GetValues(typeof(ConfigAddr)))
            {
                var propertyName = Enum.GetName(typeof(ConfigAddr), configAddr);
                // needsAll is true only when the constructor had no base data; then every address
                // is written whatever the list holds. Otherwise, a list of ["ipaddr_config_port"]
                // writes just that one address.
                if (needsAll || changedProperty.Contains(propertyName))
                {
                    // SystemConfigHelper supplies the value for this address from the reserve
                    // setting.
                    SetData(configAddr, SystemConfigHelper.GetValue(setting, configAddr));
                }
            }

            // Clearing the list here stops the same changes from being applied again on a later
            // call.
            ResetChangedProperty(setting);
        }

        /// <summary>
        /// RS232C周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetRS232C(RS232CSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Starts at 0, which is also the code for FOR_COMMAND_CONTROL, so an unlisted purpose
            // ends up stored as command control.
            uint rs232C_Sel = 0;
            // An unlisted purpose is stored as 0, the same code as FOR_COMMAND_CONTROL.
            switch (setting.UsePurpose)
            {
                case RS232CPortUsePurpsoe.FOR_COMMAND_CONTROL:
                    rs232C_Sel = 0u;
                    break;
                case RS232CPortUsePurpsoe.FOR_CODE_READER:
                    rs232C_Sel = 2u;
                    break;
                default:
                    break;
            }

            // An unlisted baud rate keeps the BR4800 default.
            Extn232Baudrate extn232Baudrate = Extn232Baudrate.BR4800;
            switch (setting.BaudRate)
            {
                case BaudRateType.Rate4800:
                    extn232Baudrate = Extn232Baudrate.BR4800;
                    break;
                case BaudRateType.Rate9600:
                    extn232Baudrate = Extn232Baudrate.BR9600;
                    break;
                case BaudRateType.Rate19200:
                    extn232Baudrate = Extn232Baudrate.BR19200;
                    break;
                case BaudRateType.Rate38400:
                    extn232Baudrate = Extn232Baudrate.BR38400;
                    break;
                case BaudRateType.Rate57600:
                    extn232Baudrate = Extn232Baudrate.BR57600;
                    break;
                case BaudRateType.Rate115200:
                    extn232Baudrate = Extn232Baudrate.BR115200;
                    break;
                case BaudRateType.Rate230400:
                    extn232Baudrate = Extn232Baudrate.Rate230400;
                    break;
                case BaudRateType.Rate460800:
                    extn232Baudrate = Extn232Baudrate.Rate460800;
                    break;
                default:
                    break;
            }

            // An unlisted parity keeps NONE.
            Extn232Parity extn232Parity = Extn232Parity.NONE;
            switch (setting.Parity)
            {
                case ParityType.None:
                    extn232Parity = Extn232Parity.NONE;
                    break;
                case ParityType.Even:
                    extn232Parity = Extn232Parity.EVEN;
                    break;
                case ParityType.Odd:
                    extn232Parity = Extn232Parity.ODD;
                    break;
                default:
                    break;
            }

            // An unlisted stop-bit value keeps ONE.
            Extn232StopBit extn232StopBit = Extn232StopBit.ONE;
            switch (setting.StopBits)
            {
                case StopBitsType.Stop1:
                    extn232StopBit = Extn232StopBit.ONE;
                    break;
                case StopBitsType.Stop2:
                    extn232StopBit = Extn232StopBit.TWO;
                    break;
                default:
                    break;
            }

            // An unlisted checksum value keeps OFF.
            Extn232CheckSum extn232CheckSum = Extn232CheckSum.OFF;
            switch (setting.DisplayedCheckSum)
            {
                case DisplayedCheckSum.Enable:
                    extn232CheckSum = Extn232CheckSum.ON;
                    break;
                case DisplayedCheckSum.Disable:
                    extn232CheckSum = Extn232CheckSum.OFF;
                    break;
                default:
                    break;
            }

            // Both listed delimiters, and any other value, result in Extn232Delimiter.CR.
            Extn232Delimiter extn232Delimiter = Extn232Delimiter.CR;
            switch (setting.Delimiter)
            {
                case DelimiterType.CRLF:
                    extn232Delimiter = Extn232Delimiter.CR;
                    break;
                case DelimiterType.CR:
                    extn232Delimiter = Extn232Delimiter.CR;
                    break;
                default:
                    break;
            }

            // All the codes are worked out first and then written together. The port-enable word
            // is written as 1 whenever an RS232C setting is present.
            SetData(ConfigAddr.rs232c_config_mode, rs232C_Sel);
            SetData(ConfigAddr.rs232c_config_enable, 1);
            SetData(ConfigAddr.rs232c_config_baudrate, (uint)extn232Baudrate);
            SetData(ConfigAddr.rs232c_config_parity, (uint)extn232Parity);
            SetData(ConfigAddr.rs232c_config_stopbit, (uint)extn232StopBit);
            SetData(ConfigAddr.rs232c_config_checksum, (uint)extn232CheckSum);
            SetData(ConfigAddr.rs232c_config_delimiter, (uint)extn232Delimiter);
            // Copies the purpose just written, so the comparison field matches what the buffer now
            // holds.
            setting.UsePurposeForCompair = setting.UsePurpose;

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// Ethernet周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetEthernet(EthernetSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            var ipAddr = (setting.IP?.GetAddressBytes() ?? new byte[4])
                .Select(d => (uint)d)
                .ToArray();
            var subnetMask = (setting.SubnetMask == null
                ? new byte[4]
                : setting.SubnetMask.GetAddressBytes()).Select(d => (uint)d).ToArray();
            var defaultGateway = (setting.DefaultGateway == null
                ? new byte[4]
                : setting.DefaultGateway.GetAddressBytes()).Select(d => (uint)d).ToArray();

            // Each address is written as four consecutive words starting at its _0 address.
            SetData(ConfigAddr.ipaddr_config_addr_0, 4, ipAddr);
            SetData(ConfigAddr.ipaddr_config_subnet_0, 4, subnetMask);
            SetData(ConfigAddr.ipaddr_config_gateway_0, 4, defaultGateway);
            // The ports are cast to uint without a range check.
            SetData(ConfigAddr.navi_config_port, (uint)setting.PcPort);
            SetData(ConfigAddr.ext_software_port_no, (uint)setting.CmdPort);
            // The comparison fields are refreshed with copies of the values just written,
            // addresses through AddressHelper.Copy.
            setting.IPForCompair = AddressHelper.Copy(setting.IP);
            setting.SubnetMaskForCompair = AddressHelper.Copy(setting.SubnetMask);
            setting.DefaultGatewayForCompair = AddressHelper.Copy(setting.DefaultGateway);
            setting.PcPortForCompair = setting.PcPort;
            setting.CmdPortForCompair = setting.CmdPort;

            ResetChangedProperty(setting);
        }

        private void SetSystemOffset(EnvironmentSysOffsetSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // All seven offsets are cast straight to uint, with no range check or scaling here.
            SetData(ConfigAddr.system_offset_x, (uint)setting.SysOffsetX);
            SetData(ConfigAddr.system_offset_y, (uint)setting.SysOffsetY);
            SetData(ConfigAddr.system_offset_z, (uint)setting.SysOffsetZ);
            SetData(ConfigAddr.system_offset_angle, (uint)setting.SysAngleOffset);
            SetData(ConfigAddr.system_offset_power, (uint)setting.LaserPowerOffset);
            SetData(ConfigAddr.system_offset_scale_x, (uint)setting.SysScaleOffsetX);
            SetData(ConfigAddr.system_offset_scale_y, (uint)setting.SysScaleOffsetY);

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// 動作モード周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetMarkerAction(MarkerActionSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Each bool is stored as 1 or 0.
            SetData(ConfigAddr.init_config_remote_select, (uint)(setting.Remote_Sel ? 1 : 0));
            SetData(ConfigAddr.init_config_reiki_select, (uint)(setting.Reiki_Sel ? 1 : 0));
            SetData(ConfigAddr.init_config_guide_select, (uint)(setting.Guide_Sel ? 1 : 0));
            SetData(ConfigAddr.init_config_shutter_select, (uint)(setting.Shutter_Sel ? 1 : 0));
            // The DIP switch flags are stored in the buzzer-mute and remote-start words.
            SetData(ConfigAddr.init_config_buzzer_mute, (uint)(setting.Dip1 ? 1 : 0));
            SetData(ConfigAddr.init_config_remote_start, (uint)(setting.Dip2 ? 1 : 0));
            // Both next-page wait words are always reset to 0, whatever the setting holds.
            SetData(ConfigAddr.nextpage_wait, 0u);
            SetData(ConfigAddr.nextpage_wait_kind, 0u);

            // 動作モード - インターロック発動条件
            if (IsEnableInterlockActivation())
            {
                // Written only when the interlock-activation gate passes; otherwise the existing
                // word stays as it was.
                SetData(
                    ConfigAddr.interlock_activation_mode,
                    (uint)setting.InterlockActivationMode);
            }

            // 動作モード - 時間保持制御
            if (IsEnableTimeHoldControl())
            {
                // Any unknown hold type is treated as Default and stored as 0.
                switch (setting.TimeHoldControlType)
                {
                    // Default writes 0, while TimeSpecified writes the end time itself as the word
                    // value.
                    case TimeHoldControlType.Default:
                        SetData(ConfigAddr.timehold_config_auto_timehold, 0u);
                        break;
                    case TimeHoldControlType.TimeSpecified:
                        SetData(ConfigAddr.timehold_config_auto_timehold, (uint)setting.TimeHoldEndTime);
                        break;
                    default:
                        SetData(ConfigAddr.timehold_config_auto_timehold, 0u);
                        break;
                }
            }

            // The display colours and language are written only when the front-display gate
            // passes.
            if (IsEnablePot())
            {
                uint sys_display;
                // An unknown language maps to 0, the same code as Japanese.
                switch (setting.PotLanguage)
                {
                    case PotLanguages.Japanese:
                        sys_display = 0u;
                        break;
                    case PotLanguages.English:
                        sys_display = 1u;
                        break;
                    case PotLanguages.SimplifiedChinese:
                        sys_display = 2u;
                        break;
                    default:
                        sys_display = 0u;
                        break;
                }

                SetData(ConfigAddr.display_color_config_normal, (uint)setting.PotBacklightColor_Normal);
                SetData(ConfigAddr.display_color_config_warning, (uint)setting.PotBacklightColor_Warning);
                SetData(ConfigAddr.display_color_config_error, (uint)setting.PotBacklightColor_Error);
                SetData(ConfigAddr.display_color_config_lang, sys_display);
            }

            // Both gates are evaluated once here and reused in the switch below. Outside the
            // invalidated case, gate 2 also needs the key that gate 1 checks.
            var isEnablePlatformCompatible1 = IsEnablePlatformCompatible1();
            var isEnablePlatformCompatible2 = IsEnablePlatformCompatible2();
            if (isEnablePlatformCompatible1 || isEnablePlatformCompatible2)
            {
                // The code stays 0 for any mode other than the two listed, and also for
                // LpMSZCompat when only gate 1 passes. For example, LpMSZCompat with gate 2
                // failing is written as 0.
                uint platformCompatibleSetting = 0u;
                switch (setting.PlatformCompatibleMode)
                {
                    case PlatformCompatibleMode.Lp400Compat:
                        platformCompatibleSetting = 1u;
                        break;
                    case PlatformCompatibleMode.LpMSZCompat:
                        if (isEnablePlatformCompatible2)
                        {
                            platformCompatibleSetting = 2u;
                        }
                        break;
                    default:
                        break;
                }

                // Written whenever either gate passes, including the 0 case.
                SetData(ConfigAddr.compat_config_enable, platformCompatibleSetting);

                // The target-model word is written only for code 2; with any other code, its
                // existing value is kept.
                if (platformCompatibleSetting == 2u)
                {
                    // An unlisted target keeps 0, the code shared with LpMSCompat.
                    uint platformCompatibleSwitch = 0u;
                    switch (setting.PlatformCompatibleTargetMSZ)
                    {
                        case PlatformCompatibleTargetMSZ.LpMSCompat:
                            platformCompatibleSwitch = 0u;
                            break;
                        case PlatformCompatibleTargetMSZ.LpZ130Compat:
                            platformCompatibleSwitch = 1u;
                            break;
                        case PlatformCompatibleTargetMSZ.LpZ250Compat:
                            platformCompatibleSwitch = 2u;
                            break;
                        default:
                            break;
                    }

                    SetData(ConfigAddr.compat_msz_config_target_model, platformCompatibleSwitch);
                }
            }

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// L-P通信周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetLpCommand(LPCommandConnection setting)
        {
            if (setting == null)
            {
                return;
            }

            // An unlisted existence value keeps 0, the same as NON_EXISTENCE.
            uint lp_start_sp = 0u;
            switch (setting.StartCodeExistence)
            {
                case StartCodeExistence.EXISTENCE:
                    lp_start_sp = 1u;
                    break;
                case StartCodeExistence.NON_EXISTENCE:
                    lp_start_sp = 0u;
                    break;
                default:
                    break;
            }

            // An unlisted skip type keeps 0, the same as ATTACH.
            uint lp_res_type = 0u;
            switch (setting.ResponseCommandSkipType)
            {
                case ResponseCommandSkipType.SKIP:
                    lp_res_type = 1u;
                    break;
                case ResponseCommandSkipType.ATTACH:
                    lp_res_type = 0u;
                    break;
                default:
                    break;
            }

            // These five response words are written whether or not the control-code gate passes.
            SetData(ConfigAddr.rs232c_config_startcode, lp_start_sp);
            SetData(ConfigAddr.rs232c_config_response_cmd, lp_res_type);
            SetData(ConfigAddr.rs232c_config_response_ack, (uint)setting.NormalResponse);
            SetData(ConfigAddr.rs232c_config_response_nak, (uint)setting.AbnormalResponse);
            SetData(ConfigAddr.rs232c_config_response_ans, (uint)setting.ReadingResponse);

            // Both the encoding word and the control-code word depend on this gate.
            if (IsEnableControlCodes())
            {
                // Latin-1 needs its own gate as well. If that gate fails, the encoding word keeps
                // its previous value rather than falling back to another encoding.
                if (setting.Encoding == CommandEncodingOptions.LATIN1)
                {
                    // L-P通信 - Latin‐1拡張出力 = Enable の機能制限

                    if (IsEnableLatin1())
                    {
                        // The enum value is stored as its numeric code.
                        SetData(ConfigAddr.encoding_config_interpret, (uint)setting.Encoding);
                    }
                }
                else
                {
                    // 文字列符号化方式 (Latin-1以外) の機能制限

                    SetData(ConfigAddr.encoding_config_interpret, (uint)setting.Encoding);
                }

                // L-P通信 - 制御コード
                var data = (int)Interpret(ConfigAddr.command_config_option);

                // 定義済制御文字入力 機能維持フラグ
                var flagMask = LPCommandConnection.DefinedCtrlCharsInputOptions;
                // システム設定データ(Data:システム設定領域[04h])上の値を維持した結果
                var resultInKeep =
                    FlagOperation.SetFlag(data, flagMask, isSet: false);

                // 定義済制御文字入力 入力設定
                var manipulandum =
                    FlagOperation.SetFlag(
                        setting.CtrlCharsInputOptions,
                        ~flagMask,
                        isSet: false);
                // Merges the two masked parts with SetFlag, passing isSet true.
                data = FlagOperation.SetFlag(resultInKeep, manipulandum, isSet: true);

                // The word written back is built from the word read from the buffer and the
                // setting's CtrlCharsInputOptions. The two are combined through SetFlag, with
                // DefinedCtrlCharsInputOptions and its complement as the masks.
                SetData(ConfigAddr.command_config_option, (uint)data);
            }

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// IO設定周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetIoSetting(IOSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // An unlisted warning type keeps 0, the same as NON_EXISTENCE.
            uint warningType = 0u;
            switch (setting.DetectedTriggerWarningType)
            {
                case DetectedTriggerWarningType.EXISTENCE:
                    warningType = 1u;
                    break;
                case DetectedTriggerWarningType.NON_EXISTENCE:
                    warningType = 0u;
                    break;
                default:
                    break;
            }

            // The single OneShotTime value goes into all four shutter and switch timing words.
            SetData(ConfigAddr.shutter_close_time, (uint)setting.OneShotTime);
            SetData(ConfigAddr.shutter_open_time, (uint)setting.OneShotTime);
            SetData(ConfigAddr.mark_sw_on_time, (uint)setting.OneShotTime);
            SetData(ConfigAddr.mark_sw_off_time, (uint)setting.OneShotTime);
            SetData(ConfigAddr.detection_warning, warningType);
            // Stored as 1 or 0.
            SetData(ConfigAddr.stop1_action, setting.IsDualLaserStop1Action ? 1u : 0u);

            // センサ入力制御
            SetData(ConfigAddr.sensor_in_mode, setting.SensorIn_Sel ? 3u : 0u);

            // The pattern match both filters out null and names the value. With no counter-finish
            // setting, init_config_cend_select keeps its previous word.
            if (setting.CounterFinishOutput is CounterFinishOutputSetting counterFinishOutput)
            {
                int data = 0;
                // Four terminal numbers are packed one byte each, with terminal 0 in the lowest
                // byte. For example, 1, 2, 3 and 4 give 0x04030201. Each value is masked to 8 bits
                // before shifting, so 0x1FF contributes only 0xFF.
                data |= 0xff & counterFinishOutput.FinishTerminal0;
                data |= (0xff & counterFinishOutput.FinishTerminal1) << 0x08;
                data |= (0xff & counterFinishOutput.FinishTerminal2) << 0x10;
                data |= (0xff & counterFinishOutput.FinishTerminal3) << 0x18;
                // A high byte of 0x80 or above makes the int negative, and the uint cast keeps the
                // same bit pattern, for example 0xFF000000.
                SetData(ConfigAddr.init_config_cend_select, (uint)data);
            }

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// Bluethooth周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetBluetooth(BluetoothSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Stored as 1 or 0, and the comparison field is then set to the same value.
            SetData(ConfigAddr.bluetooth_config_enable, setting.Enable ? 1u : 0u);

            setting.EnableForCompair = setting.Enable;
            ResetChangedProperty(setting);
        }

        private void SetProfinet(ProfinetSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // This gate has no invalidated bypass, so an unsupported device leaves the words
            // untouched even while the data is invalidated. The changed list is cleared either
            // way.
            if (IsEnableProfinet())
            {
                // ElementAtOrDefault gives the element type's default when the list has fewer
                // entries. An empty list writes the default into both words.
                var parallelTerminalConnectionSetting =
                    setting.TerminalConnections.ElementAtOrDefault(0);
                var twoByteTerminalConnectionSetting =
                    setting.TerminalConnections.ElementAtOrDefault(1);

                SetData(ConfigAddr.anybus_io_config_term_in, parallelTerminalConnectionSetting);
                SetData(ConfigAddr.anybus_io_config_io_in, twoByteTerminalConnectionSetting);

                // The snapshot always has exactly two entries, matching the two words just
                // written.
                setting.TerminalConnectionsForCompair = new[]
                {
                    parallelTerminalConnectionSetting,
                    twoByteTerminalConnectionSetting,
                };
            }

            ResetChangedProperty(setting);
        }

        private void SetEtherNetIp(EtherNetIpSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Like SetProfinet, this gate is not bypassed by invalidated data. It also writes the
            // same two anybus words, after the PROFINET values.
            if (IsEnableEtherNetIp())
            {
                var parallelTerminalConnectionSetting =
                    setting.TerminalConnections.ElementAtOrDefault(0);
                var twoByteTerminalConnectionSetting =
                    setting.TerminalConnections.ElementAtOrDefault(1);

                SetData(ConfigAddr.anybus_io_config_term_in, parallelTerminalConnectionSetting);
                SetData(ConfigAddr.anybus_io_config_io_in, twoByteTerminalConnectionSetting);

                // The aperiodic data size is cast to uint and written only when the feature is
                // supported.
                SetData(ConfigAddr.anybusx_config_eip_acyclic_max, (uint)setting.AperiodicDataSize);

                setting.TerminalConnectionsForCompair = new[]
                {
                    parallelTerminalConnectionSetting,
                    twoByteTerminalConnectionSetting,
                };
                setting.AperiodicDataSizeForCompair = setting.AperiodicDataSize;
            }

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// 装置情報とバージョン情報周りのデータを設定する。
        /// </summary>
        /// <param name="systemInfo">セーブ対象</param>
        /// <param name="versionInfo">バージョン情報</param>
        private void SetSystemInfo(SystemInfo systemInfo, VersionInfo versionInfo)
        {
            // Nothing is written unless both objects are present.
            if (systemInfo == null || versionInfo == null)
            {
                return;
            }

            // The model type is stored as ASCII, limited to 7 characters. Its changed list is not
            // cleared here.
            SetString(
                systemInfo.ModelType,
                ConfigAddr.model_type_setting_data_0,
                ConfigAddr.model_type_setting_dlen,
                7,
                EncodingBox.ASCII);
        }

        /// <summary>
        /// コードリーダ接続設定 周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetCodeReader(CodeReaderConnectionSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // An unknown content type keeps 0, the code shared with StringPart.
            uint dataString_method = 0u;
            switch (setting.ControlContentType)
            {
                case ControlContentType.StringPart:
                    dataString_method = 0u;
                    break;
                case ControlContentType.NumberInBrackets:
                    dataString_method = 1u;
                    break;
                case ControlContentType.NumberAfterSeparator:
                    dataString_method = 2u;
                    break;
                default:
                    break;
            }

            uint dataString_findOffset = 0;
            uint dataString_retrive = 0;
            // SET turns the 1-based start digit into a 0-based offset: ReadStartDigit 3 with
            // ReadDigitLength 5 writes offset 2 and length 5. ByObject and unlisted types leave
            // both at 0.
            switch (setting.CutOutRangeType)
            {
                case CutOutRangeType.SET:
                    dataString_findOffset = (uint)(setting.ReadStartDigit - 1);
                    dataString_retrive = (uint)setting.ReadDigitLength;
                    break;
                case CutOutRangeType.ByObject:
                    break;
                default:
                    break;
            }

            SetData(ConfigAddr.handy_reader_config_mode, dataString_method);
            SetData(ConfigAddr.handy_reader_config_param_pos, dataString_findOffset);
            SetData(ConfigAddr.handy_reader_config_param_len, dataString_retrive);
            // The object number is written only in the bracket-number mode; other modes keep the
            // existing word.
            if (ControlContentType.NumberInBrackets == setting.ControlContentType)
            {
                SetData(ConfigAddr.handy_reader_config_objno, (uint)setting.TargetObjNum);
            }

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// 画像処理プロセッサ周りのデータを設定する。
        /// </summary>
        /// <param name="setting">セーブ対象</param>
        private void SetImageProcessor(ImageProcessorSetting setting)
        {
            // 位置補正
            var posCorrectionSetting = setting.PosCorrection;
            // Position correction uses the first set of image-processor addresses, and the
            // code-reader block below uses the second set.
            if (posCorrectionSetting != null)
            {
                // An unlisted processor type keeps code 1, the same as the first listed type. It
                // then gets the address mask of 1, but no port words are written for it.
                uint imageProcType = 1u;
                switch (posCorrectionSetting.ImageProcessorType)
                {
                    case ImageProcessorType.DataMan:
                        imageProcType = 1u;
                        break;
                    case ImageProcessorType.ABR:
                        imageProcType = 2u;
                        break;
                    case ImageProcessorType.ABRStandAlone:
                        imageProcType = 3u;
                        break;
                    case ImageProcessorType.DCCast:
                        imageProcType = 4u;
                        break;
                    default:
                        break;
                }

                var ip = (posCorrectionSetting.IPAddress?.GetAddressBytes() ?? new byte[4])
                    .Select(d => (uint)d)
                    .ToArray();

                SetData(ConfigAddr.image_proc_type, imageProcType);
                // Whenever a position-correction setting is present, the on/off word is written as
                // 1.
                SetData(ConfigAddr.image_proc_onoff, 1u);
                // The address mask is 1 only for code 1 and 0 for every other code.
                SetData(ConfigAddr.image_proc_addr_mask, (uint)((imageProcType == 1u) ? 1 : 0));
                // The IP address is written as four one-octet words; a null address writes four
                // zeros.
                SetData(ConfigAddr.image_proc_addr1_0, 4, ip);

                // Which port words are written depends on the type. Code 1 also copies the IP into
                // image_cpm_ip and writes both PortA and PortB. The second type writes
                // PortDataMan, and the last two types write PortAbr into gan_port_no.
                switch (posCorrectionSetting.ImageProcessorType)
                {
                    case ImageProcessorType.DataMan:
                        SetData(ConfigAddr.image_cpm_ip_0, 4, ip);
                        SetData(ConfigAddr.top_port_no, (uint)posCorrectionSetting.PortA);
                        SetData(ConfigAddr.gan_port_no, (uint)posCorrectionSetting.PortB);
                        break;
                    case ImageProcessorType.ABR:
                        SetData(ConfigAddr.gan_port_no, (uint)posCorrectionSetting.PortDataMan);
                        break;
                    case ImageProcessorType.ABRStandAlone:
                    case ImageProcessorType.DCCast:
                        SetData(ConfigAddr.gan_port_no, (uint)posCorrectionSetting.PortAbr);
                        break;
                    default:
                        break;
                }
            }

            // コードリーダー
            var codeReaderSetting = setting.CodeReader;
            // Same mapping as the position-correction block, written to the second-set addresses
            // instead.
            if (codeReaderSetting != null)
            {
                // An unlisted type again falls back to code 1.
                uint imageProcType = 1u;
                switch (codeReaderSetting.ImageProcessorType)
                {
                    case ImageProcessorType.DataMan:
                        imageProcType = 1u;
                        break;
                    case ImageProcessorType.ABR:
                        imageProcType = 2u;
                        break;
                    case ImageProcessorType.ABRStandAlone:
                        imageProcType = 3u;
                        break;
                    case ImageProcessorType.DCCast:
                        imageProcType = 4u;
                        break;
                    default:
                        break;
                }

                var ip = (codeReaderSetting.IPAddress?.GetAddressBytes() ?? new byte[4])
                    .Select(d => (uint)d)
                    .ToArray();

                SetData(ConfigAddr.image_proc_type2, imageProcType);
                SetData(ConfigAddr.image_proc_onoff2, 1u);
                // The mask is 1 only for code 1.
                SetData(ConfigAddr.image_proc_addr_mask2, (uint)((imageProcType == 1u) ? 1 : 0));
                SetData(ConfigAddr.image_proc_addr2_0, 4, ip);

                // The per-type port writes here go to data_man_addr, top_port and gan_port instead
                // of the first-set addresses.
                switch (codeReaderSetting.ImageProcessorType)
                {
                    case ImageProcessorType.DataMan:
                        SetData(ConfigAddr.data_man_addr_0, 4, ip);
                        SetData(ConfigAddr.top_port, (uint)codeReaderSetting.PortA);
                        SetData(ConfigAddr.gan_port, (uint)codeReaderSetting.PortB);
                        break;
                    case ImageProcessorType.ABR:
                        SetData(ConfigAddr.gan_port, (uint)codeReaderSetting.PortDataMan);
                        break;
                    case ImageProcessorType.ABRStandAlone:
                    case ImageProcessorType.DCCast:
                        SetData(ConfigAddr.gan_port, (uint)codeReaderSetting.PortAbr);
                        break;
                    default:
                        break;
                }
            }

            // Both reset calls accept null, so a missing sub-setting does not throw here.
            ResetChangedProperty(posCorrectionSetting);
            ResetChangedProperty(codeReaderSetting);
        }

        /// <summary>
        /// 外部変位センサ周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetExternalDisplacementSensor(ExternalDisplacementSensorSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // When the gate fails, the method returns before ResetChangedProperty, so the pending
            // changes stay recorded.
            if (!IsEnableExternalAutoFocus())
            {
                return;
            }

            // The lower value goes to the 4 mA word and the upper value to the 20 mA word.
            SetData(ConfigAddr.external_autofocus_displacement_4ma, (uint)setting.LowerValue);
            SetData(ConfigAddr.external_autofocus_displacement_20ma, (uint)setting.UpperValue);

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// カレンダー周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetWeek(WeekSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Execute maps to 1 and StartUp to 0; an unlisted timing keeps 0. The result is stored
            // in calendar_config_first_day.
            uint sys_week_kind = 0u;
            switch (setting.RefreshTiming)
            {
                case RefreshTimingType.Execute:
                    sys_week_kind = 1u;
                    break;
                case RefreshTimingType.StartUp:
                    sys_week_kind = 0u;
                    break;
                default:
                    break;
            }

            // JAN_1ST_WEEK maps to 0 and Monday to 1; an unlisted value keeps 0.
            uint first_week = 0u;
            switch (setting.FirstWeek)
            {
                case FirstWeekType.JAN_1ST_WEEK:
                    first_week = 0u;
                    break;
                case FirstWeekType.Monday:
                    first_week = 1u;
                    break;
                default:
                    break;
            }

            SetData(ConfigAddr.calendar_config_first_day, sys_week_kind);
            SetData(ConfigAddr.calendar_config_first_week, first_week);

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// 協定世界時オフセット周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetTimeZone(TimeZoneSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // The UTC offset is cast straight to uint. The changed list is not cleared by this
            // method.
            SetData(ConfigAddr.timezone_base_offset, (uint)setting.UtcOffset);
        }

        /// <summary>
        /// 追加パワー補正をコミットする。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetPowerCorrection(PowerCorrectionSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Do maps to 1 and Not to 0; an unlisted value keeps 0.
            var evaTemp_onoff = 0u;
            switch (setting.Enable)
            {
                case DisplayedDoNot.Do:
                    evaTemp_onoff = 1u;
                    break;
                case DisplayedDoNot.Not:
                    evaTemp_onoff = 0u;
                    break;
                default:
                    break;
            }

            SetData(ConfigAddr.altp_config_power_enable, evaTemp_onoff);

            ResetChangedProperty(setting);
        }

        private void SetAxisTransform(AxisTransformSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // The codes are not in declaration order: X reversed is 3, Y reversed is 2, both
            // reversed is 1, and Degree_0 or any unlisted value is 0.
            var axisTransformType = 0u;
            switch (setting.AxisTransformType)
            {
                case AxisTransformType.Degree_0:
                    axisTransformType = 0u;
                    break;
                case AxisTransformType.XAxisReversed:
                    axisTransformType = 3u;
                    break;
                case AxisTransformType.YAxisReversed:
                    axisTransformType = 2u;
                    break;
                case AxisTransformType.XAxisAndYAxisReversed:
                    // X軸反転 & Y軸反転
                    axisTransformType = 1u;
                    break;
                default:
                    break;
            }

            SetData(ConfigAddr.axis_transform_type, axisTransformType);

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// 既存機能周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetCompatibility(CompatibilitySetting setting, ComponentVersion targetVersion)
        {
            if (setting == null)
            {
                return;
            }

            // 既存機能
            if (IsEnableCompatibility())
            {
                // The compatibility word is read, modified and written back. Only the bits
                // supported for the target version come from the setting; all other bits keep
                // their current value.
                var current = Interpret(ConfigAddr.marking_condition_compatibility);
                var maskBit = CompatibilitySetting.GetSupportedFlags(targetVersion);
                // For example, current 0b1010, mask 0b0011 and setting 0b0101 give (0b1000) |
                // (0b0001) = 0b1001.
                var data = (~maskBit & current) | (maskBit & setting.Compatibility);
                SetData(ConfigAddr.marking_condition_compatibility, data);
            }

            // デフォルトフォント
            if (IsEnableDefaultFont())
            {
                // Both font numbers are cast to uint and written only when the default-font gate
                // passes.
                SetData(ConfigAddr.default_value_text_fontno, (uint)setting.DefaultTextFont);
                SetData(ConfigAddr.default_value_barcode_fontno, (uint)setting.DefaultHumanReadableFont);
            }

            // 東アジア言語
            if (IsEnableEastAsianFont())
            {
                // An unknown option is stored as 0, the same code as Japanese.
                uint fullStringMethod = 0u;
                // SimplifiedChinese maps to 1; Japanese and any unlisted option map to 0.
                switch (setting.DefaultEastAsianFont)
                {
                    case EastAsianFontOptions.Japanese:
                        fullStringMethod = 0u;
                        break;
                    case EastAsianFontOptions.SimplifiedChinese:
                        fullStringMethod = 1u;
                        break;
                    default:
                        break;
                }

                SetData(ConfigAddr.full_string_method, fullStringMethod);
            }

            // 停電対策 - 停電検出レベル
            if (IsEnablePowerMonitor())
            {
                // The power-monitor gate has no invalidated bypass, so this word needs a confirmed
                // feature.
                SetData(ConfigAddr.power_drop_detection_level, (uint)setting.PowerDropDetectionLevel);
            }

            // プリスキャン
            if (IsEnablePrescanOptimization())
            {
                // The prescan optimization level is written only when its gate passes.
                SetData(ConfigAddr.runx_config_optimization_level, (uint)setting.PrescanOptimizationLevel);
            }

            ResetChangedProperty(setting);
        }

        /// <summary>
        /// マーカー名を設定する。
        /// </summary>
        /// <param name="markerName">マーカー名</param>
        private void SetMarkerName(string markerName)
        {
            // Written as Unicode, limited to 64 characters, and there is no null check before the
            // call.
            SetString(
                markerName,
                ConfigAddr.info_name_0,
                ConfigAddr.info_nlen,
                64,
                EncodingBox.Unicode);
        }

        /// <summary>
        /// CommonFinder 周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetCommonFinder(CommonFinderSetting setting)
        {
            // Ten values are written to consecutive words starting at
            // finder_user_config_brightness. The array order must match the buffer layout, since
            // position decides the address.
            var common = new[]
            {
                (uint)setting.Brightness,
                (uint)setting.Contrast,
                (uint)setting.Hue,
                (uint)setting.Saturation,
                (uint)setting.Sharpness,
                (uint)setting.GammaCorrection,
                (uint)setting.AutoExposure,
                (uint)setting.Gain,
                (uint)setting.Exposure,
                (uint)setting.WhiteBalance,
            };

            // The length comes from the array, so adding an entry here also widens the write.
            SetData(ConfigAddr.finder_user_config_brightness, common.Length, common);
        }

        /// <summary>
        /// CommonFinder_照明 周りのデータを設定する。
        /// </summary>
        /// <param name="setting">設定</param>
        private void SetCommonFinderLighting(CommonFinderSetting setting)
        {
            // The two light brightness values go to consecutive words starting at
            // light_config_user_value_0.
            var common = new[]
            {
                (uint)setting.Light1Brightness,
                (uint)setting.Light2Brightness,
            };

            SetData(ConfigAddr.light_config_user_value_0, common.Length, common);
        }

        /// <summary>POT設定を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnablePot()
        {
            // When the data is invalidated, this returns true without asking the checker, so the
            // display settings are written anyway.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FRONT_DISPLAY);

            return result;
        }

        /// <summary>インターロック発動条件の値を指定できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableInterlockActivation()
        {
            // Bypassed by invalidated data, like most of the gates here.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FEATURE_V2000_1);

            return result;
        }

        /// <summary>時間保持機能を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableTimeHoldControl()
        {
            // Invalidated data also forces this gate to true.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_TIMEHOLD_CONTROL);

            return result;
        }

        /// <summary>プラットフォーム互換機能１を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnablePlatformCompatible1()
        {
            // Needs only FLK_FEATURE_V1300_1, which makes it weaker than gate 2.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FEATURE_V1300_1);

            return result;
        }

        /// <summary>プラットフォーム互換機能２を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnablePlatformCompatible2()
        {
            // With valid data, both the V1300_1 key and the platform-compatible option must be
            // supported. With invalidated data, the result is true.
            if (!_isDataInvalidated)
            {
                if (_funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V1300_1) ||
                    _funcLimChecker.IsNotSupported(FunctionLimitKeys.SUP_OPTION_PLATFORM_COMPATIBLE))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>制御コード設定</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableControlCodes()
        {
            // Shares the V1400_1 key with IsEnableEastAsianFont, so both gates give the same
            // answer.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FEATURE_V1400_1);

            return result;
        }

        /// <summary>Latin-1エンコードは使用可能か</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableLatin1()
        {
            // Checked only after IsEnableControlCodes has passed and Latin-1 was chosen.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_LATIN1);

            return result;
        }

        /// <summary>PROFINET通信を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableProfinet()
        {
            // No invalidated bypass; the answer comes only from the checker.
            var result =
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_PROFINET);

            return result;
        }

        /// <summary>EtherNet/IP通信を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableEtherNetIp()
        {
            // Same as the PROFINET gate: only the checker decides.
            var result =
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_ETHERNETIP);

            return result;
        }

        /// <summary>既存機能を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableCompatibility()
        {
            // Controls the masked read-modify-write of the compatibility word.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.SUP_PCCOMPATI);

            return result;
        }

        /// <summary>デフォルトフォントを使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableDefaultFont()
        {
            // Invalidated data forces true.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FEATURE_V1301_1);

            return result;
        }

        /// <summary>東アジア言語を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnableEastAsianFont()
        {
            // The same key and rule as IsEnableControlCodes.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FEATURE_V1400_1);

            return result;
        }

        /// <summary>停電対策を行えるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnablePowerMonitor()
        {
            // Like the PROFINET and EtherNet/IP gates, this one ignores the invalidated flag.
            var result =
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_POWERMONITOR);

            return result;
        }

        /// <summary>プリスキャン最適化機能 II を使用できるか 判定する。</summary>
        /// <returns>判定結果。<c>true</c>は対応可能を表し、<c>false</c>は対応不可能を表す。</returns>
        private bool IsEnablePrescanOptimization()
        {
            // Invalidated data forces true.
            var result =
                _isDataInvalidated ||
                _funcLimChecker.IsSupported(FunctionLimitKeys.FLK_PRESCAN_OPTIMIZATION);

            return result;
        }

        /// <summary>外部変位センサがサポートされているか判定する。</summary>
        /// <returns>対応可能/不可能を表すフラグ</returns>
        private bool IsEnableExternalAutoFocus()
        {
            // With valid data, both the Z-focus support key and the external-autofocus key must be
            // supported; failing either returns false.
            if (!_isDataInvalidated)
            {
                if (_funcLimChecker.IsNotSupported(FunctionLimitKeys.SUP_Z_FOCUS))
                {
                    return false;
                }

                if (_funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_EXTERNAL_AUTOFOCUS))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
