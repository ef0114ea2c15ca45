/*
 * Backs a service screen that reads the board's main and internal-feedback MAC addresses, shows
 * them as two-digit hex octets, and lets the operator type only the last two octets of whichever
 * address is not yet locked. Initialize pulls model type, serial, lot, both current addresses with
 * their lock flags, a base address, a fourth-octet value and an allowed range from the shared
 * settingManager; it must run before any bound octet property is read, because the byte arrays are
 * null until then. The four editable octet setters normalize their text and call ValidateAddress,
 * which keeps per-property errors current. CanWriteSetting combines those errors with
 * entry-completeness rules to enable the write command, and InnerWriteSetting re-parses and
 * range-checks each unlocked address and writes only the valid ones.
 */
using Livet;
using Livet.Commands;
using Livet.Messaging.Windows;
using static VeltaLor.SystemSettingUtility;
using LmCore.Session;
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace Navi.ViewModels
{
    /// <summary>
    /// サービスメニュー・MACアドレス設定画面ビューモデル
    /// </summary>
    public class ServiceMacAddressViewModel : ServiceSystemSettingViewModelBase
    {
        #region 定数

        /// <summary>
        /// MACアドレスオクテットの文字列長。
        /// </summary>
        public const uint OctetLength = 2;

        #endregion

        #region 入力フィールド

        /// <summary>
        /// ボードから読み込んだ現在のメインMACアドレスの入力フィールド。
        /// </summary>
        private byte[] _currentMainMac;

        /// <summary>
        /// ボードから読み込んだ現在の内部フィードバック用MACアドレスの入力フィールド。
        /// </summary>
        private byte[] _currentExMac;

        /// <summary>
        /// ボードから読み込んだ汎用ベースアドレスの入力フィールド。
        /// </summary>
        private byte[] _baseMac;

        /// <summary>
        /// ボードから読み込んだ現在のメインMACアドレスがロックされているかどうかを示すフラグ。
        /// </summary>
        private bool _isMainMacLocked;

        /// <summary>
        /// ボードから読み込んだ内部フィードバック用MACアドレスがロックされているかどうかを示すフラグ。
        /// </summary>
        private bool _isExMacLocked;

        /// <summary>
        /// ボードから読み込んだ現在の機種タイプの入力フィールド。
        /// </summary>        
        private string _currentModelType = string.Empty;

        /// <summary>
        /// ボードから読み込んだ現在の製造番号の入力フィールド。
        /// </summary>
        private string _currentMainSerialNumber = string.Empty;

        /// <summary>
        /// ボードから読み込んだ現在のロットNo.の入力フィールド。
        /// </summary>        
        private string _currentMainLotNumber = string.Empty;

        /// <summary>
        /// ボードから読み込んだ現在の書き込み指示のメッセージの入力フィールド。
        /// </summary>
        private string _directionMessage = string.Empty;

        /// <summary>
        /// ボードから読み込んだ書き込み可否に応じた、書き込み指示メッセージの色の入力フィールド。
        /// </summary>
        private Brush _directionMessageColor;

        #endregion

        #region 設定値入力フィールド

        /// <summary>
        /// メインMACアドレスの6オクテット目に入力されている値。
        /// </summary>
        private string _mainOctet2 = string.Empty;

        /// <summary>
        /// メインMACアドレスの5オクテット目に入力されている値。
        /// </summary>
        private string _mainOctet1 = string.Empty;

        /// <summary>
        /// 内部フィードバック用MACアドレスの6オクテット目に入力されている値。
        /// </summary>
        private string _exOctet2 = string.Empty;

        /// <summary>
        /// 内部フィードバック用MACアドレスの5オクテット目に入力されている値。
        /// </summary>
        private string _exOctet1 = string.Empty;

        /// <summary>
        /// MACアドレスの4オクテットの値。
        /// </summary>
        private uint _currentMacChar;

        /// <summary>
        /// オクテット下位2桁のボードに書き込める値の範囲の下限。
        /// </summary>
        private uint _macRangeMin;

        /// <summary>
        /// オクテット下位2桁のボードに書き込める値の範囲の上限。
        /// </summary>
        private uint _macRangeMax;

        #endregion

        #region 設定項目

        #region 設定書込
        /// <summary>
        /// 設定を書き込む操作に使用されるコマンド。
        /// </summary>
        private ICommand _writeSettingCommand = null;
        #endregion

        #endregion

        #region コンストラクタ
        /// <summary>
        /// Only forwards the manager to the base class; every board-derived field stays unset until
        /// Initialize runs.
        /// </summary>
        public ServiceMacAddressViewModel(BoardSystemSettingManager boardSystemSettingManager) : base(boardSystemSettingManager) { }
        #endregion

        #region 画面状態制御

        /// <summary>
        /// Loads everything the screen shows in one pass; if any step throws, the catch disconnects
        /// and rethrows, so the caller still receives the original exception.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();

                _currentModelType = settingManager.GetCurrentModelType();
                _currentMainSerialNumber = settingManager.GetCurrentMainSerialNumber();
                _currentMainLotNumber = settingManager.GetCurrentMainLot();
                
                // Model type, serial number and lot are all required; a null or empty value from
                // any of them aborts initialization, and the catch below then disconnects.
                if (string.IsNullOrEmpty(_currentModelType) || string.IsNullOrEmpty(_currentMainSerialNumber) || string.IsNullOrEmpty(_currentMainLotNumber))
                {
                    throw new Exception(LmData.Properties.Resources.RES_SystemInfoNotFoundError);
                }

                _currentMainMac = settingManager.GetCurrentMainMac();
                _isMainMacLocked = settingManager.IsMainMacLocked();
                _currentExMac = settingManager.GetCurrentExMac();
                _isExMacLocked = settingManager.IsExMacLocked();
                _baseMac = settingManager.GetBaseMac();

                // Color and message are fixed here from the two lock flags and are not
                // recalculated anywhere else in this class.
                _directionMessageColor = GetDirectionMessageColor(_isMainMacLocked, _isExMacLocked);
                _directionMessage = GetDirectionMessage(_isMainMacLocked, _isExMacLocked);

                _currentMacChar = settingManager.GetCurrentMacChar();

                // A locked address prefills its editable fifth and sixth octet fields with stored
                // bytes 4 and 5 as two uppercase hex digits, for example byte 0x0A becomes "0A";
                // an unlocked address starts with empty fields, so the operator must type both
                // values.
                _mainOctet2 = _isMainMacLocked ? _currentMainMac[4].ToString("X2") : string.Empty;
                _mainOctet1 = _isMainMacLocked ? _currentMainMac[5].ToString("X2") : string.Empty;

                _exOctet2 = _isExMacLocked ? _currentExMac[4].ToString("X2") : string.Empty;
                _exOctet1 = _isExMacLocked ? _currentExMac[5].ToString("X2") : string.Empty;

                // Item1 and Item2 of the returned pair become the lower and upper bounds passed to
                // IsValidAddress in every later range check.
                var macRange = settingManager.GetCurrentMacAddressRange();
                _macRangeMin = macRange.Item1;
                _macRangeMax = macRange.Item2;
            }
            catch
            {
                // Disconnect before rethrowing, so a failed load does not leave the board session
                // connected.
                settingManager.Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Uses the non-short-circuit &amp; on two bools, which gives the same result as
        /// &amp;&amp;; with main locked and ex unlocked, for example, the result is green.
        /// </summary>
        private Brush GetDirectionMessageColor(bool mainMacLocked, bool exMacLocked)
        {
            // 緑：いずれかが書込可能
            // 赤：どちらも書込済

            return (mainMacLocked & exMacLocked) ? Brushes.Red : Brushes.Green;
        }

        /// <summary>
        /// Picks one of four resource strings from the two lock flags; each branch names the
        /// address that can still be written, so a locked main address selects the message for the
        /// internal-feedback address, and the reverse.
        /// </summary>
        private string GetDirectionMessage(bool mainMacLocked, bool exMacLocked)
        {
            string result;

            if (mainMacLocked && exMacLocked)
            {
                result = LmData.Properties.Resources.RES_AllMacWritten;
            }
            else if (mainMacLocked)
            {
                result = LmData.Properties.Resources.RES_ExMacCanBeWritten;
            }
            else if (exMacLocked)
            {
                result = LmData.Properties.Resources.RES_MainMacCanBeWritten;
            }
            else
            {
                result = LmData.Properties.Resources.RES_AllMacCanBeWritten;
            }

            return result;
        }

        ~ServiceMacAddressViewModel()
        {
        }

        #endregion

        #region バインドプロパティ

        /// <summary>
        /// 現在の機種タイプがバインドされたプロパティ。
        /// </summary>
        public string CurrentModelType
        {
            get { return _currentModelType; }
        }

        /// <summary>
        /// 現在の製造番号がバインドされたプロパティ。
        /// </summary>
        public string CurrentSerialNumber
        {
            get { return _currentMainSerialNumber; }
        }

        /// <summary>
        /// 現在のロット番号がバインドされているプロパティ。
        /// </summary>
        public string CurrentLotNumber
        {
            get { return _currentMainLotNumber; }
        }

        /// <summary>
        /// 現在のメインMACアドレスの先頭のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentMainOctet6
        {
            // Display-only getters for the stored addresses: index 0 is the leftmost octet and
            // index 5 the last, each formatted as two uppercase hex digits, and they rely on the
            // arrays read in Initialize holding at least six bytes.
            get { return _currentMainMac[0].ToString("X2"); }
        }

        /// <summary>
        /// 現在のメインMACアドレスの上位から81桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentMainOctet5
        {
            get { return _currentMainMac[1].ToString("X2"); }
        }

        /// <summary>
        /// 現在のメインMACアドレスの上位から61桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentMainOctet4
        {
            get { return _currentMainMac[2].ToString("X2"); }
        }

        /// <summary>
        /// 現在のメインMACアドレスの上位から41桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentMainOctet3
        {
            get { return _currentMainMac[3].ToString("X2"); }
        }

        /// <summary>
        /// 現在のメインMACアドレスの上位から21桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentMainOctet2
        {
            get { return _currentMainMac[4].ToString("X2"); }
        }

        /// <summary>
        /// 現在のメインMACアドレスの上位から11桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentMainOctet1
        {
            get { return _currentMainMac[5].ToString("X2"); }
        }

        /// <summary>
        /// 現在の内部フィードバック用MACアドレスの先頭のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentExOctet6
        {
            get { return _currentExMac[0].ToString("X2"); }
        }

        /// <summary>
        /// 現在の内部フィードバック用MACアドレスの上位から81桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentExOctet5
        {
            get { return _currentExMac[1].ToString("X2"); }
        }

        /// <summary>
        /// 現在の内部フィードバック用MACアドレスの上位から61桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentExOctet4
        {
            get { return _currentExMac[2].ToString("X2"); }
        }

        /// <summary>
        /// 現在の内部フィードバック用MACアドレスの上位から41桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentExOctet3
        {
            get { return _currentExMac[3].ToString("X2"); }
        }

        /// <summary>
        /// 現在の内部フィードバック用MACアドレスの上位から21桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentExOctet2
        {
            get { return _currentExMac[4].ToString("X2"); }
        }

        /// <summary>
        /// 現在の内部フィードバック用MACアドレスの上位から11桁目のオクテットがバインドされたプロパティ。
        /// </summary>
        public string CurrentExOctet1
        {
            get { return _currentExMac[5].ToString("X2"); }
        }

        /// <summary>
        /// 現在のメインMACアドレスが未設定かどうかを取得するプロパティ。
        /// </summary>
        public bool IsMainMacUnlocked
        {
            // フィールドとbool値を反転したものが表示
            get { return !_isMainMacLocked; }
        }

        /// <summary>
        /// 現在の内部フィードバック用MACアドレスが未設定かどうかを取得するプロパティ。
        /// </summary>
        public bool IsExMacUnlocked
        {
            // フィールドとbool値を反転したものが表示
            get { return !_isExMacLocked; }
        }

        /// <summary>
        /// 書き込み指示メッセージがバインドされたプロパティ。
        /// </summary>
        public string DirectionMessage
        {
            get { return _directionMessage; }
        }

        /// <summary>
        /// 書き込み指示メッセージの色がバインドされたプロパティ。
        /// </summary>
        public Brush DirectionMessageColor
        {
            get { return _directionMessageColor; }
        }

        /// <summary>
        /// メインMACアドレスの先頭のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string MainOctet6
        {
            // The first three octets of both input rows come from the board's base address and
            // cannot be edited, so the main and internal-feedback rows always show the same
            // leading three bytes.
            get { return _baseMac[0].ToString("X2"); }
        }

        /// <summary>
        /// メインMACアドレスの上位から81桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string MainOctet5
        {
            get { return _baseMac[1].ToString("X2"); }
        }
        
        /// <summary>
        /// メインMACアドレスの上位から61桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string MainOctet4
        {
            get { return _baseMac[2].ToString("X2"); }
        }

        /// <summary>
        /// メインMACアドレスの上位から41桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string MainOctet3
        {
            get
            {
                // The fourth octet shows stored byte 3 when the address is locked, otherwise the
                // value from GetCurrentMacChar; "X2" pads to at least two digits, so 0x7 shows as
                // "07".
                return _isMainMacLocked ? _currentMainMac[3].ToString("X2") : _currentMacChar.ToString("X2");
            }
        }

        /// <summary>
        /// メインMACアドレスの上位から21桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string MainOctet2
        {
            get { return _mainOctet2; }
            // Null becomes an empty string and text is uppercased before storing, so the length
            // checks and hex parsing see a normalized value; ValidateAddress then refreshes the
            // error state of both addresses, not only this field.
            set
            {
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _mainOctet2);
                ValidateAddress();
            }
        }

        /// <summary>
        /// メインMACアドレスの上位から11桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string MainOctet1
        {
            get { return _mainOctet1; }
            // Same normalization and revalidation as MainOctet2, for the last octet of the main
            // address.
            set
            {
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _mainOctet1);
                ValidateAddress();
            }
        }

        /// <summary>
        /// 内部フィードバック用MACアドレスの先頭のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string ExOctet6
        {
            get { return _baseMac[0].ToString("X2"); }
        }

        /// <summary>
        /// 内部フィードバック用MACアドレスの上位から81桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string ExOctet5
        {
            get { return _baseMac[1].ToString("X2"); }
        }

        /// <summary>
        /// 内部フィードバック用MACアドレスの上位から61桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string ExOctet4
        {
            get { return _baseMac[2].ToString("X2"); }
        }
        /// <summary>
        /// 内部フィードバック用MACアドレスの上位から41桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string ExOctet3
        {
            get
            {
                return _isExMacLocked ? _currentExMac[3].ToString("X2") : _currentMacChar.ToString("X2");
            }
        }

        /// <summary>
        /// 内部フィードバック用MACアドレスの上位から21桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string ExOctet2
        {
            get { return _exOctet2; }
            // Same normalization and revalidation, applied to the internal-feedback address's
            // fifth octet.
            set
            {
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _exOctet2);
                ValidateAddress();
            }
        }

        /// <summary>
        /// 内部フィードバック用MACアドレスの上位から11桁目のオクテットの入力欄がバインドされたプロパティ。
        /// </summary>
        public string ExOctet1
        {
            get { return _exOctet1; }
            // Same normalization and revalidation, applied to the internal-feedback address's last
            // octet.
            set
            {
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _exOctet1);
                ValidateAddress();
            }
        }

        #endregion

        #region 設定書込

        /// <summary>
        /// 設定を書き込む操作に使用されるコマンド。
        /// </summary>
        public ICommand WriteSettingCommand
        {
            get
            {
                // Execute calls WriteSetting and can-execute calls CanWriteSetting, which reruns
                // ValidateAddress each time it is queried.
                return CreateRelayCommand(ref _writeSettingCommand,
                    (p) => WriteSetting(),
                    (p) => CanWriteSetting());
            }
        }

        /// <summary>
        /// Each address is handled independently: a locked one is skipped, and an unlocked one
        /// whose text does not parse as two in-range bytes is skipped without error, so the main
        /// address can be written while the internal one stays empty. Validity is checked again
        /// here instead of relying on earlier validation, and the last octet (MainOctet1) is passed
        /// first.
        /// </summary>
        protected override void InnerWriteSetting()
        {
            // メインMACアドレスが未設定かつ有効な入力値がある場合のみ書込
            if (IsMainMacUnlocked && TryGetValidOctets(MainOctet1, MainOctet2, out var mainOctet1, out var mainOctet2))
            {
                settingManager.WriteMainMac(mainOctet1, mainOctet2);
            }

            // 内部フィードバック用MACアドレスが未設定かつ有効な入力値がある場合のみ書込
            if (IsExMacUnlocked && TryGetValidOctets(ExOctet1, ExOctet2, out var exOctet1, out var exOctet2))
            {
                settingManager.WriteExMac(exOctet1, exOctet2);
            }
        }

        /// <summary>
        /// Only one confirmation prompt is shown, and its answer is returned unchanged.
        /// </summary>
        protected override bool InnerConfirm()
        {
            // 設定書込の確認メッセージを表示
            return ConfirmApplySetting(LmData.Properties.Resources.RES_ConfirmMacAddressWriting);
        }
        #endregion

        #region ヘルパメソッド

        /// <summary>
        /// Succeeds only if both strings are exactly two characters, both parse as hex bytes, and
        /// the manager accepts the pair against the stored range; &amp;&amp; short-circuits, so the
        /// range check never sees unparsed values. Example: "1F" and "0A" give octet1 = 0x1F and
        /// octet2 = 0x0A before the range check, while "G1" fails parsing and returns false. The
        /// outs are zeroed first, so callers see 0 when the length test fails.
        /// </summary>
        private bool TryGetValidOctets(string octet1String, string octet2String, out byte octet1, out byte octet2)
        {
            octet1 = 0;
            octet2 = 0;

            return IsEnteredFullOctets(octet1String, octet2String) &&
                   byte.TryParse(octet1String, NumberStyles.HexNumber, null, out octet1) &&
                   byte.TryParse(octet2String, NumberStyles.HexNumber, null, out octet2) &&
                   settingManager.IsValidAddress(octet1, octet2, _macRangeMin, _macRangeMax);
        }

        #endregion

        #region 入力値チェック

        /// <summary>
        /// 設定書込操作を行えるかどうかを返す。
        /// </summary>
        /// <returns>設定書込操作を行えるかどうかを示す値。</returns>
        private bool CanWriteSetting()
        {
            // 未設定なMACアドレスが無い場合は操作禁止
            if (!IsMainMacUnlocked && !IsExMacUnlocked)
            {
                return false;
            }

            // メインMACアドレスと内部フィードバック用MACアドレスはどちらか一方でも書込を行ってほしいので
            // 両方のMACアドレスについて、どちらかに何かしら入力すること、どちらかが完全入力されていることを条件にする。
            var mainMacEntered = false;
            // A locked side keeps both flags false, so it counts as neither entered nor complete
            // in the test below.
            var mainMacFullEntered = false;

            if (IsMainMacUnlocked)
            {
                mainMacEntered = IsEnteredAnyOctets(MainOctet1, MainOctet2);
                mainMacFullEntered = IsEnteredFullOctets(MainOctet1, MainOctet2);
            }

            var exMacEntered = false;
            var exMacFullEntered = false;

            if (IsExMacUnlocked)
            {
                exMacEntered = IsEnteredAnyOctets(ExOctet1, ExOctet2);
                exMacFullEntered = IsEnteredFullOctets(ExOctet1, ExOctet2);
            }

            // Example: main "1F","0A" with ex blank passes the second test; main complete with ex
            // holding a single character fails all three, so a partial entry on either unlocked
            // side blocks the write.
            if ((mainMacFullEntered && exMacFullEntered) || // どちらも完全入力
                (mainMacFullEntered && !exMacEntered) || // メインのみ完全入力
                (exMacFullEntered && !mainMacEntered)) // 内部フィードバック用のみ完全入力
            {
                // エラー発生時は操作禁止に
                ValidateAddress();
                // Revalidating before reading HasErrors makes the result reflect the current
                // inputs, not errors left from an earlier edit.
                return !HasErrors;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the error state of both address pairs from scratch. A pair is marked invalid
        /// only when it is unlocked, fully entered and fails TryGetValidOctets; blank, partial or
        /// locked pairs are cleared. The parsed bytes are discarded and only the success flag is
        /// used, so the order of the out arguments in the second call does not affect the result.
        /// </summary>
        private void ValidateAddress()
        {
            // 設定可能な操作があるならTrueで検証を開始するが、
            // 操作不能のオクテットが入力されたらFalseに戻す
            var isMainAddressValid = true;
            var isExAddressValid = true;

            var isMainFullEntered = IsEnteredFullOctets(MainOctet1, MainOctet2);
            var isExFullEntered = IsEnteredFullOctets(ExOctet1, ExOctet2);

            if (isMainFullEntered || isExFullEntered)
            {
                byte mainOctet1;
                byte mainOctet2;
                if (IsMainMacUnlocked && isMainFullEntered)
                {
                    isMainAddressValid = TryGetValidOctets(MainOctet1, MainOctet2, out mainOctet1, out mainOctet2);
                }

                if (IsExMacUnlocked && isExFullEntered)
                {
                    isExAddressValid = TryGetValidOctets(ExOctet1, ExOctet2, out mainOctet2, out mainOctet1);
                }
            }

            SetAddressErrors(isMainAddressValid, nameof(MainOctet1), nameof(MainOctet2));
            SetAddressErrors(isExAddressValid, nameof(ExOctet1), nameof(ExOctet2));
        }

        /// <summary>
        /// Counts characters across both fields; any single character, whitespace included, makes
        /// the address count as entered, and null counts as zero.
        /// </summary>
        private bool IsEnteredAnyOctets(string octet1, string octet2)
        {
            var inputCount = Math.Max(0, octet1?.Length ?? 0) + Math.Max(0, octet2?.Length ?? 0);
            return 0 < inputCount;
        }

        /// <summary>
        /// True only when each field holds exactly OctetLength (2) characters; "A" with "1F" is not
        /// full, and a null field counts as length 0.
        /// </summary>
        private bool IsEnteredFullOctets(string octet1, string octet2)
        {
            var octet1Length = (uint)Math.Max(0, octet1?.Length ?? 0);
            var octet2Length = (uint)Math.Max(0, octet2?.Length ?? 0);
            return OctetLength == octet1Length && OctetLength == octet2Length;
        }

        /// <summary>
        /// Both fields of one address always share a single error state, so an invalid pair marks
        /// both inputs and a valid pair clears both.
        /// </summary>
        private void SetAddressErrors(bool isValid, string propertyName1, string propertyName2)
        {
            if (isValid)
            {
                RemoveError(propertyName1);
                RemoveError(propertyName2);
            }
            else
            {
                AddError(propertyName1, LmData.Properties.Resources.RES_InvalidMacAddress);
                AddError(propertyName2, LmData.Properties.Resources.RES_InvalidMacAddress);
            }
        }
        #endregion
    }
}
