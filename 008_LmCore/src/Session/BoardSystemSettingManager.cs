/*
 * Reads and writes a board's identity and operating settings, such as power type, model type,
 * serial numbers, lots, MAC addresses and MAC lock states, through one Navi command set. The
 * constructor creates that command set and hands it to a BoardConnection. Callers connect through
 * Connect and then use the query and write methods. Most of these methods send a command and throw
 * an Exception carrying a resource message when the board's response is anything other than
 * NormalEnd. MAC writes first derive the allowed range from the board's model type and main lot,
 * then check the requested value against it, and Dispose disconnects before releasing the command
 * set.
 */
using LmData.Properties;
using System;
using System.Linq;

namespace LmCore.Session
{
    /// <summary>
    /// 基板の動作設定を管理するクラス
    /// </summary>
    public class BoardSystemSettingManager : IDisposable
    {
        #region Field

        /// <summary>
        /// Created once in the constructor from the command set of that moment and never
        /// reassigned.
        /// </summary>
        private readonly BoardConnection _connection;
        /// <summary>
        /// Shared by the connection and by every board query and write here; Dispose sets it to
        /// null, after which any method that sends a command fails with a NullReferenceException.
        /// </summary>
        private INaviCommands _commands;

        /// <summary>
        /// 適用可能なファームウェアバージョン(3000以上)
        /// </summary>
        private const int APPLICABLE_VERSION_LOWER = 3000;

        #endregion

        #region Constructor/Destructor 

        /// <summary>
        /// クラスのインスタンスを初期化します
        /// </summary>
        public BoardSystemSettingManager()
        {
            // The command set must exist before the connection because the connection is
            // constructed from it; at this point _commands is still null, so CreateNaviCommands
            // has nothing to dispose.
            _commands = CreateNaviCommands();
            _connection = new BoardConnection(_commands);
        }

        /// <summary>
        /// ファイナライザでリソースを解放します
        /// </summary>
        ~BoardSystemSettingManager()
        {
            // Runs the same cleanup as Dispose when the object is collected without an explicit
            // Dispose call.
            Dispose(false);
        }
        #endregion
        #region Method

        /// <summary>
        /// リソースを解放します
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Once cleanup has run, finalization is suppressed so the cleanup is not repeated by
            // the finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted; both paths disconnect and then release the command
        /// set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Any exception from disconnecting or releasing is swallowed, so neither Dispose nor
            // the finalizer throws.
            try
            {
                // The connection is closed before the commands it was built from are released.
                Disconnect();
                AbandonNaviCommands();
            }
            catch { }
        }

        /// <summary>
        /// Navi通信コマンドを作成し直します
        /// </summary>
        /// <returns></returns>
        private INaviCommands CreateNaviCommands()
        {
            // Releases any earlier command set before a new one replaces it; the caller must store
            // the returned instance in _commands.
            _commands?.Dispose();
            return new NaviCommands(new VeltaLor.Commands());
        }

        /// <summary>
        /// Navi通信コマンドのリソースを解放します
        /// </summary>
        private void AbandonNaviCommands()
        {
            _commands?.Dispose();
            // Clearing the field turns a second call into a no-op through the null-conditional
            // Dispose above.
            _commands = null;
        }

        /// <summary>
        /// 基板通信
        /// </summary>
        public BoardConnection Connection
        {
            get { return _connection; }
        }

        /// <summary>
        /// 基板に接続する
        /// </summary>
        public void Connect()
        {
            // Covers both a false return and an exception thrown inside Connect, so a failed
            // attempt ends with Disconnect before the error reaches the caller.
            try
            {
                if (!_connection.Connect())
                {
                    throw new Exception(LmData.Properties.Resources.RES_SystemSettingOpenUsbError);
                }
            }
            catch
            {
                Disconnect();
                // Rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// Decides from the model type string alone, without sending a command to the board: true
        /// when the board configuration for that model includes the Lunit flag.
        /// </summary>
        public bool HasLunit(string modelType)
        {

            return VeltaLor.SystemSettingUtility.GetBoardConfig(modelType).HasFlag(VeltaLor.SystemSettingUtility.BoardConfig.Lunit);
        }

        /// <summary>
        /// 基板との接続を切る
        /// </summary>
        public void Disconnect()
        {
            _connection.Disconnect();
        }

        /// <summary>
        /// Naviコマンドの実行対象ボードが適用可能ならtrue
        /// </summary>
        /// <returns></returns>
        public bool IsApplicableBoard()
        {
            // Reads configuration address 52 into versionData; unlike the other queries here, a
            // failed read returns false instead of throwing.
            var response = _commands.SudoConfigData((VeltaLor.ConfigAddr)52, out int versionData);
            // The && short-circuits, so versionData is only examined after a NormalEnd response.
            return response == VeltaLor.Response.NormalEnd && IsApplicableBoard(versionData);
        }
        private bool IsApplicableBoard(int versionData)
        {
            // Only the upper 16 bits hold the version; for example versionData 0x0BB80000 gives
            // 0x0BB8, which is 3000 and passes, while an int with its top bit set shifts to a
            // negative version and fails.
            int version = versionData >> 16;
            return version >= APPLICABLE_VERSION_LOWER;
        }

        /// <summary>
        /// 制御盤がリモートモードであるかを返却します
        /// </summary>
        /// <returns></returns>
        public bool IsRemoteMode()
        {
            // Returns false when there is no connection or when its Status is null.
            if (_connection == null) return false;
            return _connection.Status?.RemoteStatus == RemoteStatus.RemoteControl;
        }

        /// <summary>
        /// 制御盤の動力タイプ番号を取得
        /// </summary>
        /// <returns>動力タイプ番号</returns>
        public uint GetCurrentPowerTypeNumber()
        {
            // Unlike the string getters, the number is returned as received, with no trimming or
            // null handling.
            var response = _commands.SudoGetPowerTypeNumber(out var powerTypeNumber);

            if (response != VeltaLor.Response.NormalEnd)
                throw new Exception(LmData.Properties.Resources.RES_ReadSystemSettingPowerTypeNumberError);

            return powerTypeNumber;
        }

        /// <summary>
        /// 動力タイプを読み込む
        /// </summary>
        /// <returns></returns>
        public string GetCurrentPowerType()
        {
            var response = _commands.SudoGetPowerType(out string powerType);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadSystemSettingPowerTypeError);
            }

            // Trailing null characters are stripped and a null result becomes an empty string, so
            // callers never receive null; the other string getters below follow the same rule.
            return powerType?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// 機種情報を読み込む
        /// </summary>
        /// <returns></returns>
        public string GetCurrentModelType()
        {
            var response = _commands.SudoGetModelType(out string modelType);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadModelTypeError);
            }

            return modelType?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// 基板X制御盤シリアルを読み込む
        /// </summary>
        /// <returns></returns>
        public string GetCurrentMainSerialNumber()
        {
            var response = _commands.SudoGetMainSerial(out string serialNumber);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadMainSerialError);
            }

            return serialNumber?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// 基板X制御盤Lotを読み込む
        /// </summary>
        /// <returns></returns>
        public string GetCurrentMainLot()
        {
            var response = _commands.SudoGetMainLot(out string mainLot);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadMainLotError);
            }

            return mainLot?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// 動力タイプを設定する
        /// </summary>
        /// <param name="powerType"></param>
        public void SetPowerType(string powerType)
        {
            // A power type change takes two commands, set and then SudoPowerApply; if the set
            // fails, apply is never sent, and both failures raise the same message.
            var response = _commands.SudoSetPowerType(powerType);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WritePowerTypeError);
            }

            response = _commands.SudoPowerApply();
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WritePowerTypeError);
            }
        }

        /// <summary>
        /// 基板MACアドレスを取得する
        /// </summary>
        /// <returns></returns>
        public byte[] GetCurrentMainMac()
        {
            // The command fills this six-byte buffer; on a non-NormalEnd response the exception is
            // thrown and the buffer is discarded.
            byte[] mac = new byte[6];
            var response = _commands.SudoGetMac(mac);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadMainMacError);
            }
            return mac;
        }

        /// <summary>
        /// オプション基板MACアドレスを取得する
        /// </summary>
        /// <returns></returns>
        public byte[] GetCurrentExMac()
        {
            // Same six-byte buffer handling as GetCurrentMainMac, read through SudoGetMacx for the
            // option board.
            byte[] MAC = new byte[6];
            var response = _commands.SudoGetMacx(MAC);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadExMacError);
            }
            return MAC;
        }

        /// <summary>
        /// ベースMACアドレスを取得する
        /// </summary>
        /// <returns></returns>
        public byte[] GetBaseMac()
        {
            // A new array is built on every call, so a caller that modifies the returned bytes
            // does not affect later calls.
            return new byte[] { 0x00, 0xC0, 0x8F, 0x00, 0x00, 0x00 };
        }

        /// <summary>
        /// 基板MACアドレスがロックされているかどうかを取得する
        /// </summary>
        /// <returns></returns>
        public bool IsMainMacLocked()
        {
            // SudoMsn fills this eight-byte buffer, but its contents are not used here; only msn
            // decides the result.
            byte[] data = new byte[8];
            uint msn;
            var response = _commands.SudoMsn(out msn, data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadMainBoardMacStatusError);
            }
            // Only a value of exactly 1 counts as locked; zero and every other value return false.
            return msn == 1;
        }

        /// <summary>
        /// オプション基板MACアドレスがロックされているかどうかを取得する
        /// </summary>
        /// <returns></returns>
        public bool IsExMacLocked()
        {
            byte[] data = new byte[8];
            uint msn;
            var response = _commands.SudoMsnx(out msn, data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadOptionalBoardMacStatusError);
            }
            return msn == 1;
        }

        /// <summary>
        /// Reads the model type and the main lot from the board on every call, with no caching, and
        /// asks SystemSettingUtility for the MAC range of that combination; a null range is turned
        /// into an exception, so callers always receive a non-null range.
        /// </summary>
        public VeltaLor.SystemSettingUtility.MacAddressRange GetMacAddressRange()
        {
            var response = _commands.SudoGetModelType(out string modelType);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadModelTypeError);
            }

            // The lot is read only after the model type read succeeds; either failure stops before
            // the range lookup.
            response = _commands.SudoGetMainLot(out string mainLot);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadMainLotError);
            }

            // MAC範囲を取得
            var range = VeltaLor.SystemSettingUtility.GetMacAddressRange(mainLot, modelType);
            if (range == null)
            {
                throw new Exception(LmData.Properties.Resources.RES_GetMacAddressRangeError);
            }

            return range;

        }

        /// <summary>
        /// 備品の初期化を実施する
        /// </summary>
        public void InitControlerData()
        {
            //Formatコマンドの"0"は制御盤を表す
            var response = _commands.SudoFormat(VeltaLor.FormatType.Controller);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_InitControllerDataError);
            }
        }

        /// <summary>
        /// ヘッド情報の初期化を実施する
        /// </summary>
        public void InitHeadData()
        {
            //Formatxコマンドの"2"はヘッドを表す
            var response = _commands.SudoFormatx(VeltaLor.FormatTypex.Head);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_InitHeadDataError);
            }
        }

        /// <summary>
        /// Lユニット情報の初期化を実施する
        /// </summary>
        public void InitLunitData()
        {
            //Formatxコマンドの"3"はLユニットを表す
            var response = _commands.SudoFormatx(VeltaLor.FormatTypex.Lunit);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_InitLunitDataError);
            }
        }

        /// <summary>
        /// UIに表示する動力タイプのリストを作成する
        /// </summary>
        /// <returns></returns>
        public VeltaLor.SystemSettingUtility.PowerTypeOption[] GetPowerTypeOptions()
        {
            // Returns the static option list from SystemSettingUtility and sends no command to the
            // board.
            return VeltaLor.SystemSettingUtility.GetPowerTypeOptions();
        }

        /// <summary>
        /// UIに表示する機種名のリストを作成する
        /// </summary>
        /// <returns></returns>
        public VeltaLor.SystemSettingUtility.ModelTypeOption[] GetModelTypeOptions()
        {
            return VeltaLor.SystemSettingUtility.GetModelTypeOptions();
        }

        /// <summary>
        /// 開発用
        /// 現在のMACアドレスのアルファベット部分を返します
        /// </summary>
        /// <returns></returns>
        public uint GetCurrentMacChar()
        {
            // Sends the two reads of GetMacAddressRange and returns only the range's MacChar.
            var range = GetMacAddressRange();

            return range.MacChar;
        }

        /// <summary>
        /// 基板のMACアドレスを書き込む
        /// </summary>
        /// <param name="octet1"></param>
        /// <param name="octet2"></param>
        public void WriteMainMac(byte octet1, byte octet2)
        {
            // The range is read again from the board on each call, so every write is checked
            // against the current model type and lot.
            var range = GetMacAddressRange();

            // An out-of-range value returns silently: nothing is sent and no exception is raised.
            if (!IsValidAddress(octet1, octet2, range.Min, range.Max)) { return; }

            // The eight-byte payload is four fixed leading bytes, a zero byte, the range's
            // MacCharMsn, and then octet2 before octet1, so the high byte of the checked value
            // comes first.
            byte[] data = new byte[] { 0x53, 0x55, 0x4E, 0x58, 0x00, range.MacCharMsn, octet2, octet1 };

            // This SudoMsn overload writes the payload, while IsMainMacLocked uses the out
            // overload to read the lock state.
            var response = _commands.SudoMsn(data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteMainBoardMacError);
            }
        }

        /// <summary>
        /// オプション基板のMACアドレスを書き込む
        /// </summary>
        /// <param name="octet1"></param>
        /// <param name="octet2"></param>
        public void WriteExMac(byte octet1, byte octet2)
        {
            // Uses the same range check and payload layout as WriteMainMac, but sends the payload
            // to the option board through SudoMsnx.
            var range = GetMacAddressRange();

            if (!IsValidAddress(octet1, octet2, range.Min, range.Max)) { return; }

            byte[] data = new byte[] { 0x53, 0x55, 0x4E, 0x58, 0x00, range.MacCharMsn, octet2, octet1 };

            var response = _commands.SudoMsnx(data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteOptionalBoardMacError);
            }
        }

        /// <summary>
        /// 指定した値が適正範囲内にあるかどうかを判定する
        /// </summary>
        /// <param name="octet1"></param>
        /// <param name="octet2"></param>
        /// <returns></returns>
        public bool IsValidAddress(byte octet1, byte octet2, uint min, uint max)
        {
            // octet2 is the high byte and octet1 the low byte; for example octet1 0x34 and octet2
            // 0x12 give 0x1234, which is 4660. The value lies between 0 and 65535, and the
            // comparison with the uint bounds is done as long, so it is exact.
            int compNum = (octet2 << 8) + octet1;
            // Both bounds are inclusive, so a value equal to min or to max is valid.
            return max >= compNum && compNum >= min;
        }

        /// <summary>
        /// 読み込んだ機種名に基づいたMACアドレス範囲の最大／最小値を取得する
        /// </summary>
        public Tuple<uint, uint> GetCurrentMacAddressRange()
        {
            // Copies the bounds out of the range object into a tuple ordered (min, max), at the
            // cost of the same two board reads.
            var range = GetMacAddressRange();
            return new Tuple<uint, uint>(range.Min, range.Max);
        }

        /// <summary>
        /// コントローラーの機種情報を取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurentControllerModelName()
        {

            var response = _commands.SudoGetCtrlModelname(out string controlerModelName);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadControllerModelNameError);
            }

            return controlerModelName?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// ヘッドの機種情報を取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurrentHeadModelName()
        {

            var response = _commands.SudoGetHeadModelname(out string headModelName);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadHeadModelNameError);
            }

            return headModelName?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// Lユニットの機種情報を取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLunitModelName()
        {

            var response = _commands.SudoGetLunitModelname(out string lunitModelName);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadLunitModelNameError);
            }

            return lunitModelName?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// Lユニットのシリアルを取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLunitSerialNumber()
        {

            var response = _commands.SudoGetLunitSerial(out string serialNumber);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadLunitSerialError);
            }

            return serialNumber?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// ヘッドのシリアルを取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurrentHeadSerialNumber()
        {

            var response = _commands.SudoGetHeadSerial(out string serialNumber);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadHeadSerialError);
            }

            return serialNumber?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// Lユニットのロットを取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLunitLot()
        {

            var response = _commands.SudoGetLunitLot(out string Lot);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadLunitLotError);
            }

            return Lot?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// ヘッドのロットを取得する
        /// </summary>
        /// <returns></returns>
        public string GetCurrentHeadLot()
        {

            var response = _commands.SudoGetHeadLot(out string Lot);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_ReadHeadLotError);
            }

            return Lot?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// 機種名を設定する
        /// </summary>
        /// <param name="modelType"></param>
        public void SetModelType(string modelType)
        {
            // A model type change also takes two commands, set and then SudoModelApply, and uses
            // one error message for either failure.
            var response = _commands.SudoSetModelType(modelType);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteModelTypeError);
            }

            response = _commands.SudoModelApply();
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteModelTypeError);
            }
        }

        /// <summary>
        /// 制御盤シリアル番号を設定する
        /// </summary>
        /// <param name="data"></param>
        public void SetMainSerialNumber(string data)
        {
            // The serial and lot setters from here on send a single command and have no separate
            // apply step.
            var response = _commands.SudoSetMainSerial(data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteControllerSerialError);
            }
        }

        /// <summary>
        /// 制御盤Lotを設定する
        /// </summary>
        /// <param name="data"></param>
        public void SetMainLot(string data)
        {
            var response = _commands.SudoSetMainLot(data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteControllerLotError);
            }
        }

        /// <summary>
        /// ヘッドのシリアルを設定する
        /// </summary>
        /// <param name="data"></param>
        public void SetHeadSerialNumber(string data)
        {
            var response = _commands.SudoSetHeadSerial(data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteHeadSerialError);
            }
        }

        /// <summary>
        /// ヘッドのLotを設定する
        /// </summary>
        /// <param name="data"></param>
        public void SetHeadLot(string data)
        {
            var response = _commands.SudoSetHeadLot(data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteHeadLotError);
            }
        }

        /// <summary>
        /// Lユニットのシリアルを設定する
        /// </summary>
        /// <param name="data"></param>
        public void SetLunitSerialNumber(string data)
        {
            var response = _commands.SudoSetLunitSerial(data);
            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteLunitSerialError);
            }
        }

        /// <summary>
        /// Lユニットの Lotを設定する
        /// </summary>
        /// <param name="data"></param>
        public void SetLunitLot(string data)
        {
            var response = _commands.SudoSetLunitLot(data);

            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.RES_WriteLunitLotError);
            }
        }

        /// <summary>
        /// 機種情報を取得する
        /// </summary>
        /// <returns></returns>
        public VeltaLor.SystemSettingUtility.ModelNameSet GetModelNames(string modelType)
        {
            // Looks up the names from the model type string without sending any command to the
            // board.
            return VeltaLor.SystemSettingUtility.GetModelNames(modelType);
        }

        /// <summary>
        /// ガルバノユニットバージョン情報を設定する
        /// </summary>
        /// <param name="version"></param>
        public void SetGalvanoVersion(int version)
        {
            // Writes the version as an int to configuration address 0x142C; a failure raises the
            // resource message E1100.
            var response = _commands.SudoConfigData((VeltaLor.ConfigAddr)0x142C, version);

            if (response != VeltaLor.Response.NormalEnd)
            {
                throw new Exception(LmData.Properties.Resources.E1100);
            }
        }

        #endregion
    }
}
