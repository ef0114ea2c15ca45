/*
 * Implements INaviCommands by forwarding each call to one VeltaLor.Commands object given at
 * construction. Results, out values, ref values and caller arrays pass through as they are. Apart
 * from that reference the class holds no state, so connection steps, open/close pairs and any call
 * order are left to the inner object. Dispose drops the reference, and after that every forwarding
 * member dereferences null and throws NullReferenceException. InvariableNaviCommands is a separate
 * static helper that builds its own Commands instance once and routes USB listing, script building
 * and config-flag lookups through it.
 */
using VeltaLor;
using System;

namespace LmCore.Session
{
    /// <summary>
    /// Defines an object that contains a collection of communication commands of the Navi Para (Navi).
    /// </summary>
    internal class NaviCommands : INaviCommands, IDisposable
    {
        /// <summary>
        /// The only state of an instance. The constructor sets it and Dispose clears it. Every
        /// command member reads it without a null check, so a null here shows up as a
        /// NullReferenceException on the first forwarded call.
        /// </summary>
        private VeltaLor.Commands _commands;

        /// <summary>
        /// Creates a NaviCommands object.
        /// </summary>
        /// <param name="commands"></param>
        internal NaviCommands(VeltaLor.Commands commands)
        {
            // Stored as given with no check, so a null argument is accepted here and only fails
            // when a command member is first called.
            _commands = commands;
        }

        /// <summary>
        /// Handles the destructor 
        /// </summary>
        ~NaviCommands()
        {
            // Runs only if Dispose was never called, because Dispose suppresses finalization. It
            // passes false, but Dispose(bool) behaves the same for both values.
            Dispose(false);
        }

        #region IDisposable メンバ

        /// <summary>
        /// Public disposal entry point; after it the instance can no longer forward commands. A
        /// second call does no harm, since it only stores null again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Stops the garbage collector from running the finalizer later, so the reference is
            // not cleared a second time.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only clears the field and ignores the disposing flag. Nothing is called on the Commands
        /// object, so any cleanup that object needs does not happen here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                // Once this runs, any command member throws NullReferenceException instead of
                // reaching the inner object.
                _commands = null;
            }
            catch { }
        }

        #endregion IDisposable メンバ

        #region 情報を設定/取得 するコマンド

        /// <summary>
        /// 本体のエンジン名を取得します。
        /// Gets the name of the head engine.
        /// </summary>
        /// <param name="lmpd_name">エンジン名 The name of the head engine</param>
        /// <returns>成功時は true, 失敗時は false. If success, true. If fail, false is returned.</returns>
        public bool LmpdName(out string lmpd_name)
        {
            // Returns the inner bool unchanged. C# requires the out string to be assigned on every
            // normal return, so lmpd_name holds whatever the inner call put there, even when it
            // reports failure.
            return _commands.LmpdName(out lmpd_name);
        }

        #endregion

        #region NAVIのキー配置でマッピングされたコマンドメソッド

        #region ETX = 0x03

        /// <summary>
        /// Read form of the three SudoConfigData overloads. The out modifier on data is what makes
        /// the compiler pick it over the write form.
        /// </summary>
        public Response SudoConfigData(ConfigAddr addr, out int data)
        {
            return _commands.SudoConfigData(addr, out data);
        }

        /// <summary>
        /// Same read as the one-value overload, but with a second out value. Both outs are passed
        /// in the order data, overrided.
        /// </summary>
        public Response SudoConfigData(ConfigAddr addr, out int data, out int overrided)
        {
            return _commands.SudoConfigData(addr, out data, out overrided);
        }

        /// <summary>
        /// Write form: data goes by value, so the caller's variable is never changed. It differs
        /// from the read form only by the missing out modifier.
        /// </summary>
        public Response SudoConfigData(ConfigAddr addr, int data)
        {
            return _commands.SudoConfigData(addr, data);
        }


        /// <summary>
        /// dcnt and the array are forwarded separately, with no check that dcnt fits data.Length.
        /// The caller's array object itself reaches the inner call, so anything written into it is
        /// visible to the caller on return.
        /// </summary>
        public Response SudoConfigArrayGet(ConfigAddr addr, int dcnt, uint[] data)
        {
            return _commands.SudoConfigArrayGet(addr, dcnt, data);
        }

        /// <summary>
        /// Mirrors SudoConfigArrayGet: the same array object is handed on, not a copy, and dcnt is
        /// not compared with the array length here.
        /// </summary>
        public Response SudoConfigArraySet(ConfigAddr addr, int dcnt, uint[] data)
        {
            return _commands.SudoConfigArraySet(addr, dcnt, data);
        }

        /// <summary>
        /// page is a uint, so a negative page cannot be passed. data is the caller's own array, and
        /// its size is not checked here.
        /// </summary>
        public Response SudoConfigPageGet(uint page, uint[] data)
        {
            return _commands.SudoConfigPageGet(page, data);
        }

        /// <summary>
        /// This class keeps no flag for a running check, so CheckStart twice, or CheckStop without
        /// a start, is passed straight to the inner object.
        /// </summary>
        public Response CheckStart()
        {
            return _commands.CheckStart();
        }

        /// <summary>
        /// Paired with CheckStart by name; nothing here enforces that pairing.
        /// </summary>
        public Response CheckStop()
        {
            return _commands.CheckStop();
        }

        /// <summary>
        /// The connection-setup members from here to Close return bool or nothing rather than
        /// Response. Their result is only the inner call's own report.
        /// </summary>
        public bool Configure(string conf)
        {
            return _commands.Configure(conf);
        }

        /// <summary>
        /// The address text is forwarded unparsed; any validation of its format happens, if at all,
        /// in the inner call.
        /// </summary>
        public bool IpAddr(string s)
        {
            return _commands.IpAddr(s);
        }

        /// <summary>
        /// The ushort type limits the port to 0 through 65535 at compile time; there is no further
        /// range check here.
        /// </summary>
        public bool IpPort(ushort n)
        {
            return _commands.IpPort(n);
        }

        /// <summary>
        /// The long value is forwarded as given, with no range or format check in this wrapper.
        /// </summary>
        public bool BtAddr(long n)
        {
            return _commands.BtAddr(n);
        }

        /// <summary>
        /// UsbConnectionMethod.Open reaches this member through INaviCommands with its stored
        /// device name. The name is forwarded unchanged, including null.
        /// </summary>
        public bool OpenUsbByName(string name)
        {
            return _commands.OpenUsbByName(name);
        }

        /// <summary>
        /// Takes no arguments, and this class stores none of the earlier setup values, so any
        /// settings given through Configure, IpAddr, IpPort or BtAddr live only in the inner
        /// object.
        /// </summary>
        public bool Open()
        {
            return _commands.Open();
        }

        /// <summary>
        /// Returns Datalink.LinkResult rather than bool or Response, so callers test its outcome
        /// differently from the neighbouring connection members.
        /// </summary>
        public Datalink.LinkResult Initialize()
        {
            return _commands.Initialize();
        }

        /// <summary>
        /// Terminate reports a bool, whereas Close below returns nothing.
        /// </summary>
        public bool Terminate()
        {
            return _commands.Terminate();
        }

        /// <summary>
        /// The void signature means this wrapper cannot report whether closing succeeded; only an
        /// exception from the inner call would surface.
        /// </summary>
        public void Close()
        {
            _commands.Close();
        }


        /// <summary>
        /// length and timeout are forwarded as given, with no check that length is at most
        /// buffer.Length.
        /// </summary>
        public Response ExecBroadcast(ushort portno, byte[] buffer, int length, int timeout)
        {
            return _commands.ExecBroadcast(portno, buffer, length, timeout);
        }

        /// <summary>
        /// count is whatever the inner call reports; this class does not remember it for later
        /// calls.
        /// </summary>
        public Response ExecBroadcastResultCount(out int count)
        {
            return _commands.ExecBroadcastResultCount(out count);
        }

        /// <summary>
        /// index is not checked against the count from ExecBroadcastResultCount. Results come back
        /// through three out values and through bytes written into the caller's buffer.
        /// </summary>
        public Response ExecBroadcastResultData(int index, out uint ipaddr, out ushort portno, byte[] buffer, out int length)
        {
            return _commands.ExecBroadcastResultData(index, out ipaddr, out portno, buffer, out length);
        }

        public Response KickDemand()
        {
            return _commands.KickDemand();
        }

        /// <summary>
        /// Both status words come only from the inner call; this wrapper does not interpret their
        /// bits.
        /// </summary>
        public Response KickQuary(out uint status, out uint request)
        {
            return _commands.KickQuary(out status, out request);
        }

        /// <summary>
        /// dcnt is reported by the inner call and is not compared with data.Length here.
        /// </summary>
        public bool LmpdUsername(out int supported, out int dcnt, byte[] data)
        {
            return _commands.LmpdUsername(out supported, out dcnt, data);
        }

        /// <summary>
        /// Five out values forwarded in the same order. Four are uint, so swapping two of them
        /// would still compile silently.
        /// </summary>
        public bool LmpdInfo(out uint device_type, out uint main_version, out uint system_type, out uint link_status, out string lmpd_info)
        {
            return _commands.LmpdInfo(out device_type, out main_version, out system_type, out link_status, out lmpd_info);
        }

        public bool LmpdInfoEx(out DeviceInfo info)
        {
            return _commands.LmpdInfoEx(out info);
        }

        /// <summary>
        /// Returns a plain int instead of Response; args is handed on as the caller's array.
        /// </summary>
        public int LmpdStatus(int[] args)
        {
            return _commands.LmpdStatus(args);
        }

        /// <summary>
        /// Eight uint outs are forwarded purely by position. Because they share one type, the
        /// compiler cannot catch a transposed pair; keep the order in step with the inner
        /// signature.
        /// </summary>
        public Response CommNavi(
            out uint min_major,
            out uint min_minor,
            out uint min_build,
            out uint rec_major,
            out uint rec_minor,
            out uint rec_build,
            out uint min_markfile,
            out uint rec_markfile)
        {
            return _commands.CommNavi(
                out min_major,
                out min_minor,
                out min_build,
                out rec_major,
                out rec_minor,
                out rec_build,
                out min_markfile,
                out rec_markfile);
        }

        /// <summary>
        /// Has the same int[] parameter as LmpdStatus but returns Response rather than int, so the
        /// two are checked differently by callers.
        /// </summary>
        public Response MonitorPoll(int[] args)
        {
            return _commands.MonitorPoll(args);
        }

        /// <summary>
        /// シリアル通信出力 serial data out.
        /// </summary>
        /// <param name="index">スロットの番号 slot number</param>
        /// <param name="size">送信したバイト数を取得 Get the number of transmission bytes</param>
        /// <param name="data">送信データ byte array that occurred data</param>
        /// <returns>Response型</returns>
        public Response RootSerialData(int index, out int size, byte[] data)
        {
            // size comes back through out; data is the caller's array, and its length is not
            // checked against size here.
            return _commands.RootSerialData(index, out size, data);
        }

        /// <summary>
        /// Get Ctrl key setting.
        /// </summary>
        /// <param name="pressed">押下フラグ key input</param>
        /// <returns></returns>
        public Response CtrlAbort(out int pressed)
        {
            // Out overload of CtrlAbort: the out modifier selects it, while the int overload in
            // the other region sends a value instead of reading one.
            return _commands.CtrlAbort(out pressed);
        }

        /// <summary>
        /// Commands.ExecClientClose
        /// </summary>
        /// <param name="client">Commands.ExecClientClose</param>
        /// <returns></returns>
        public Response ExecClientClose(uint client)
        {
            // This class tracks no open clients, so closing an id that was never opened is passed
            // straight through.
            return _commands.ExecClientClose(client);
        }

        /// <summary>
        /// Commands.ExecClientOpen
        /// </summary>
        /// <param name="client">client</param>
        /// <returns></returns>
        public Response ExecClientOpen(uint client)
        {
            // The client id is forwarded as given; nothing here records that it is now open.
            return _commands.ExecClientOpen(client);
        }

        /// <summary>
        /// Commands.ExecClientRead
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="data">受け取ったデータを格納するバイト配列</param>
        /// <param name="offset">受け取ったデータを格納するバイト配列の開始点</param>
        /// <param name="max">受け取ったデータを格納するバイト配列のサイズ</param>
        /// <param name="length">受け取った長さ</param>
        /// <returns></returns>
        public Response ExecClientRead(uint client, byte[] data, int offset, int max, out int length)
        {
            // offset and max are forwarded unchecked against data.Length. The received length
            // comes back through out, and the bytes land in the caller's array.
            return _commands.ExecClientRead(client, data, offset, max, out length);
        }

        /// <summary>
        /// Commands.ExecClientWrite
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="data">送信するデータの格納先へのバイト配列</param>
        /// <param name="offset">送信するデータの格納先へのバイト配列の開始点</param>
        /// <param name="length">送信長</param>
        /// <returns></returns>
        public Response ExecClientWrite(uint client, byte[] data, int offset, int length)
        {
            // offset and length are forwarded with no bounds check against data.Length.
            return _commands.ExecClientWrite(client, data, offset, length);
        }

        // 5.29 [情報] – IPアドレスの設定_1_ETX
        // Header 1 -> Identifier
        // Header 2 -> Data length (SUB)
        public Response SudoSetIpAddress(byte[] ipaddr, byte[] netmask, byte[] gateway)
        {
            // The three byte arrays are forwarded as objects, with no length check, and null is
            // not replaced.
            return _commands.SudoSetIpAddress(ipaddr, netmask, gateway);
        }

        public Response SudoSettingApply(SettingApplyType type)
        {
            // The SettingApplyType value is passed through without checking whether it is a
            // defined enum member.
            return _commands.SudoSettingApply(type);
        }

        // 5.33 [情報] – 設定データ指定初期化
        public Response SudoConfigErase(ConfigAddr addr)
        {
            // Forwarded unchanged, with no confirmation or guard in this wrapper.
            return _commands.SudoConfigErase(addr);
        }

        /// <summary>
        /// ロックUSERNAMEの設定
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public Response SudoSetUsername(string username)
        {
            // The only member that changes an argument: a null username becomes string.Empty, so
            // the inner call never sees null. Other string setters, such as SudoSetModelType, pass
            // null through.
            return _commands.SudoSetUsername(username ?? string.Empty);
        }

        #endregion ETX = 0x03

        #region STX = 0x02

        public Response CommVersion(out uint version)
        {
            // version is whatever the inner call assigns, including when the response is not a
            // success.
            return _commands.CommVersion(out version);
        }

        public Response TimeSystem(uint[] datetime)
        {
            // Array overload of TimeSystem; the number of elements in datetime is not checked
            // here.
            return _commands.TimeSystem(datetime);
        }

        public Response TimeReset()
        {
            return _commands.TimeReset();
        }

        public Response TimeSystem(uint year, uint month, uint day, uint hour, uint min, uint sec)
        {
            // Six separate values. uint rules out negatives, but nothing here checks calendar
            // ranges, so a month of 13 or a day of 0 is forwarded as given.
            return _commands.TimeSystem(year, month, day, hour, min, sec);
        }

        public Response RootAltpFileSave()
        {
            return _commands.RootAltpFileSave();
        }

        public Response RootAltpRequestCoord()
        {
            return _commands.RootAltpRequestCoord();
        }

        public Response RootAltpRead(ref uint addr, ref uint size, byte[] data)
        {
            // addr and size go by ref: the caller's values go in, and any new values the inner
            // call stores appear in the caller's variables afterwards. data is the caller's array.
            return _commands.RootAltpRead(ref addr, ref size, data);
        }

        public Response RootAltpWrite(uint addr, uint size, byte[] data)
        {
            // Unlike RootAltpRead, addr and size go by value here, so the caller's variables never
            // change.
            return _commands.RootAltpWrite(addr, size, data);
        }

        public Response RootAltpFileDelete()
        {
            return _commands.RootAltpFileDelete();
        }

        public Response RootAltpWriteInfo(uint size, uint checksum, uint t0, uint t1, uint fnlen, byte[] name)
        {
            // Five uint values are forwarded by position. fnlen travels separately from name and
            // is not compared with name.Length here.
            return _commands.RootAltpWriteInfo(size, checksum, t0, t1, fnlen, name);
        }

        // 5.76 [制御] – アンビバスの状態取得
        public Response MtrxAnybusStatus(out AnybusStatus status)
        {
            // The AnybusStatus out value comes straight from the inner call.
            return _commands.MtrxAnybusStatus(out status);
        }

        // 5.79 [制御] – アンビバスの設定取得
        public Response MtrxAnybusGet(out AnybusSetup config)
        {
            return _commands.MtrxAnybusGet(out config);
        }

        // 5.80 [制御] – アンビバスの設定設定
        public Response MtrxAnybusSet(AnybusSetup config)
        {
            // The AnybusSetup value given by the caller is forwarded as is; this wrapper does not
            // read or validate its contents.
            return _commands.MtrxAnybusSet(config);
        }

        public Response SudoSetAltpPowerValue(int[] power_value)
        {
            // Each of the six SudoSetAltp power setters takes an int[] and forwards the array
            // object unchanged. No length check is made in any of them.
            return _commands.SudoSetAltpPowerValue(power_value);
        }

        /// <summary>
        /// Counterpart by name of SudoSetAltpPowerValue, with the same pass-through behaviour.
        /// </summary>
        public Response SudoSetAltpDefPowerValue(int[] def_power_value)
        {
            return _commands.SudoSetAltpDefPowerValue(def_power_value);
        }

        public Response SudoSetAltpPowerCorner(int[] power_corner)
        {
            return _commands.SudoSetAltpPowerCorner(power_corner);
        }

        public Response SudoSetAltpDefPowerCorner(int[] def_power_corner)
        {
            return _commands.SudoSetAltpDefPowerCorner(def_power_corner);
        }

        /// <summary>
        /// The array is handed on as given, including null or an empty array.
        /// </summary>
        public Response SudoSetAltpPowerCurve(int[] power_curve)
        {
            return _commands.SudoSetAltpPowerCurve(power_curve);
        }

        public Response SudoSetAltpDefPowerCurve(int[] def_power_curve)
        {
            return _commands.SudoSetAltpDefPowerCurve(def_power_curve);
        }

        public Response RootAltpRequestPower()
        {
            return _commands.RootAltpRequestPower();
        }

        public Response LasLogBlob(out int size, byte[] blob)
        {
            // size comes from the inner call and is not compared with blob.Length here.
            return _commands.LasLogBlob(out size, blob);
        }

        public Response FileSelect(int fno)
        {
            // fno is an int, so negative values are not ruled out by the type; it is forwarded as
            // given.
            return _commands.FileSelect(fno);
        }

        public Response TestStartExpand(int fly_mode, int fly_direction, int fly_delay, int[] counterValues, int heni_enable, int heni_offset)
        {
            // Six arguments are forwarded by position, five of them int, so a transposed pair
            // would still compile.
            return _commands.TestStartExpand(fly_mode, fly_direction, fly_delay, counterValues, heni_enable, heni_offset);
        }

        public Response TestCancel()
        {
            return _commands.TestCancel();
        }

        // 6.13 [加工] – スポット発振設定
        public Response SpotParamSet(uint[] data, bool pulseInNanoSec)
        {
            // The bool flag and the array are forwarded to the inner call; the same flag exists on
            // SpotParamGet.
            return _commands.SpotParamSet(data, pulseInNanoSec);
        }

        public Response SpotParamGet(uint[] data, bool pulseInNanoSec)
        {
            // data is supplied by the caller, so any values the inner call writes land in that
            // same array.
            return _commands.SpotParamGet(data, pulseInNanoSec);
        }

        public Response KadoStop()
        {
            return _commands.KadoStop();
        }

        public Response KadoStart()
        {
            return _commands.KadoStart();
        }

        /// <summary>
        /// The pressed value is forwarded as an int; no range is enforced here.
        /// </summary>
        public Response CtrlRemote(int pressed)
        {
            return _commands.CtrlRemote(pressed);
        }

        /// <summary>
        /// Nine arguments, eight of them int, are forwarded strictly by position, so a reordering
        /// in either signature would not be caught by the compiler.
        /// </summary>
        public Response GuideStartOverride(int mode, int speed, int height, int fly_mode, int fly_direction, int fly_delay, int[] counterValues, int heni_enable, int heni_offset)
        {
            return _commands.GuideStartOverride(mode, speed, height, fly_mode, fly_direction, fly_delay, counterValues, heni_enable, heni_offset);
        }

        /// <summary>
        /// Takes only the first three values that GuideStartOverride also takes, and forwards them
        /// in the same order.
        /// </summary>
        public Response GuideStartPointerMask(int mode, int speed, int height)
        {
            return _commands.GuideStartPointerMask(mode, speed, height);
        }

        public Response GuideStop()
        {
            return _commands.GuideStop();
        }

        /// <summary>
        /// Commands.CtrlAbort
        /// </summary>
        /// <param name="pressed">押下状態</param>
        /// <returns></returns>
        public Response CtrlAbort(int pressed)
        {
            return _commands.CtrlAbort(pressed);
        }

        public Response CtrlReiki(int pressed)
        {
            return _commands.CtrlReiki(pressed);
        }

        public Response CheckSimulStart()
        {
            return _commands.CheckSimulStart();
        }

        public Response CheckSimulStop()
        {
            return _commands.CheckSimulStop();
        }

        /// <summary>
        /// Both uint values are forwarded in the order term_out, io_out; this wrapper keeps no
        /// output state of its own.
        /// </summary>
        public Response CheckSimulOutput(uint term_out, uint io_out)
        {
            return _commands.CheckSimulOutput(term_out, io_out);
        }

        /// <summary>
        /// mode and dcnt come back through out, and data is the caller's array. dcnt is not checked
        /// against data.Length here.
        /// </summary>
        public Response MtrxInfo(out uint mode, out uint dcnt, uint[] data)
        {
            return _commands.MtrxInfo(out mode, out dcnt, data);
        }

        /// <summary>
        /// total comes from the inner call and is not kept here for later LogErrorPage or
        /// LogErrorBlob calls.
        /// </summary>
        public Response LogErrorSnap(out int total)
        {
            return _commands.LogErrorSnap(out total);
        }

        /// <summary>
        /// Both index and entry are outs, so the caller does not choose which entry is read through
        /// this signature.
        /// </summary>
        public Response LogErrorPage(out int index, out ErrorLogEntry entry)
        {
            return _commands.LogErrorPage(out index, out entry);
        }

        /// <summary>
        /// blob is written through the caller's array; index comes back through out.
        /// </summary>
        public Response LogErrorBlob(out int index, uint[] blob)
        {
            return _commands.LogErrorBlob(out index, blob);
        }

        public Response LogTermSnap(out int total)
        {
            return _commands.LogTermSnap(out total);
        }

        /// <summary>
        /// Unlike LogErrorBlob, data is an out array, so the inner call supplies the array object
        /// rather than filling one from the caller.
        /// </summary>
        public Response LogTermPage(out int index, out uint[] data)
        {
            return _commands.LogTermPage(out index, out data);
        }

        /// <summary>
        /// Forwarded with no confirmation step; there is no local log cache here to clear.
        /// </summary>
        public Response LogErrorClear()
        {
            return _commands.LogErrorClear();
        }

        public Response LogTermClear()
        {
            return _commands.LogTermClear();
        }

        /// <summary>
        /// 指定したカウンタの値をリセットします。
        /// Reset the value of the specified counter.
        /// </summary>
        /// <param name="type">リセットするカウンターの種別 Type of counter to reset</param>
        public Response MtrxReset(VeltaLor.Datalink.MetricType type)
        {
            // MetricType is named with its full namespace path. The value is forwarded without
            // checking that it is a defined member.
            return _commands.MtrxReset(type);
        }

        /// <summary>
        /// 指定したカウンタの値をリセットします。
        /// Reset the value of the specified counter.
        /// </summary>
        /// <param name="type">リセットするカウンターの種別 Type of counter to reset</param>
        public Response MtrxResetMaintenance(VeltaLor.Datalink.MetricType type)
        {
            // Same signature as MtrxReset, but it calls a different inner method, so callers must
            // pick the right one.
            return _commands.MtrxResetMaintenance(type);
        }

        /// <summary>
        /// Commands.LerLogSnap
        /// </summary>
        /// <param name="total"></param>
        /// <returns></returns>
        public Response LerLogSnap(out int total)
        {
            // total comes from the inner call and is not kept here.
            return _commands.LerLogSnap(out total);
        }

        /// <summary>
        /// Commands.LerLogBlob
        /// </summary>
        /// <param name="index"></param>
        /// <param name="blob"></param>
        /// <returns></returns>
        public Response LerLogBlob(out int index, uint[] blob)
        {
            // index is an out value here, so the caller does not select the entry through this
            // signature.
            return _commands.LerLogBlob(out index, blob);
        }

        /// <summary>
        /// Gets the number of pulse energy measurement logs saved in a head. (Plural command corresponding version)
        /// Get the number of saved pulse energy measurement log.
        /// </summary>
        /// <param name="count">登録されているログ数 sored log count</param>
        /// <returns>成功時は Response.SUCCESS, 失敗時はそれ以外が返ります。 If success, Response.SUCCESS, if fail, others are returned.</returns>
        public Response PmeaLogSnap(out int count)
        {
            return _commands.PmeaLogSnap(out count);
        }
        /// <summary>
        /// Commands.PmeaLogPageByte
        /// </summary>
        /// <param name="index"></param>
        /// <param name="get_num"></param>
        /// <param name="data"></param>
        /// <param name="result_num"></param>
        /// <returns></returns>
        public Response PmeaLogPageByte(int index, int get_num, byte[] data, out int result_num)
        {
            // get_num and data are forwarded without checking that data can hold the requested
            // amount. result_num reports what the inner call returned.
            return _commands.PmeaLogPageByte(index, get_num, data, out result_num);
        }

        /// <summary>
        /// 	[State] – Obtained the number of logs recorded in the pulse energy correction log of the head.
        /// </summary>
        /// <param name="count">登録されているログ数 Number of registered logs</param>
        /// <returns>成功時は Response.SUCCESS, 失敗時はそれ以外が返ります。 If success, Response.SUCCESS, if fail, others are returned.</returns>
        public Response PcorLogSnap(out int count)
        {
            return _commands.PcorLogSnap(out count);
        }
        /// <summary>
        /// Commands.PcorLogPageByte
        /// </summary>
        /// <param name="index"></param>
        /// <param name="get_num"></param>
        /// <param name="data"></param>
        /// <param name="result_num"></param>
        /// <returns></returns>
        public Response PcorLogPageByte(int index, int get_num, byte[] data, out int result_num)
        {
            // Same shape as PmeaLogPageByte: the caller's byte array is handed on, and result_num
            // comes from the inner call.
            return _commands.PcorLogPageByte(index, get_num, data, out result_num);
        }

        /// <summary>
        /// Commands.PmeaLogClear
        /// </summary>
        /// <returns></returns>
        public Response PmeaLogClear()
        {
            // Forwarded with no local state to reset.
            return _commands.PmeaLogClear();
        }

        /// <summary>
        /// Commands.PcorLogClear
        /// </summary>
        /// <returns></returns>
        public Response PcorLogClear()
        {
            return _commands.PcorLogClear();
        }

        /// <summary>
        /// Commands.FlLogSnap
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Response FlLogSnap(out int count)
        {
            // count comes from the inner call and is not stored.
            return _commands.FlLogSnap(out count);
        }

        /// <summary>
        /// 	[State] – 	Obtains the specified content of the head's flying mark log page.
        /// </summary>
        /// <param name="index">取得するログの番号 Acquisition log file number</param>
        /// <param name="record_cnt">取得したログのレコードの件数 Number of acquired log records</param>
        /// <param name="blob">取得したログの内容 Acquired log contents</param>
        /// <returns>成功時は Response.SUCCESS, 失敗時はそれ以外が返ります。 If success, Response.SUCCESS, if fail, others are returned.</returns>
        public Response FlLogBlob(out int index, out int record_cnt, uint[] blob)
        {
            // index and record_cnt come back through out; blob is the caller's array and its
            // length is not checked here.
            return _commands.FlLogBlob(out index, out record_cnt, blob);
        }

        /// <summary>
        /// Commands.CmblogSnap
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Response CmblogSnap(out int count)
        {
            // CmblogSnap and CmblogBlob follow the same count-then-data signatures as the other
            // Snap and Blob pairs in this region.
            return _commands.CmblogSnap(out count);
        }

        /// <summary>
        /// Commands.CmblogBlob
        /// </summary>
        /// <param name="index"></param>
        /// <param name="blob"></param>
        /// <returns></returns>
        public Response CmblogBlob(out int index, uint[] blob)
        {
            // blob is passed as the same array object; index is returned through out.
            return _commands.CmblogBlob(out index, blob);
        }

        /// <summary>
        /// Commands.Shut1LogSnap
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Response Shut1LogSnap(out int count)
        {
            // Shut1 and Shut2 log members have identical signatures but reach different inner
            // methods.
            return _commands.Shut1LogSnap(out count);
        }

        /// <summary>
        /// Commands.Shut1LogBlob
        /// </summary>
        /// <param name="index"></param>
        /// <param name="blob"></param>
        /// <returns></returns>
        public Response Shut1LogBlob(out int index, uint[] blob)
        {
            // The caller's blob array is filled by the inner call, if at all; no size check is
            // made here.
            return _commands.Shut1LogBlob(out index, blob);
        }

        /// <summary>
        /// シャッタログの件数を取得します。
        /// </summary>
        /// <param name="count">登録されていログ数</param>
        /// <returns>成功時は Response.SUCCESS, 失敗時はそれ以外が返ります。 If success, Response.SUCCESS, if fail, others are returned.</returns>
        public Response Shut2LogSnap(out int count)
        {
            return _commands.Shut2LogSnap(out count);
        }

        /// <summary>
        /// シャッタログの内容を取得します。
        /// </summary>
        /// <param name="index">取得するログの番号</param>
        /// <param name="blob">取得したログの内容</param>
        /// <returns>成功時は Response.SUCCESS, 失敗時はそれ以外が返ります。 If success, Response.SUCCESS, if fail, others are returned.</returns>
        public Response Shut2LogBlob(out int index, uint[] blob)
        {
            return _commands.Shut2LogBlob(out index, blob);
        }

        public Response Ssum1LogSnap(out int count)
        {
            // Same Snap signature as the other log pairs: a single out count.
            return _commands.Ssum1LogSnap(out count);
        }

        public Response Ssum1LogBlob(out int index, uint[] blob)
        {
            // index comes back through out, and blob is the caller's array.
            return _commands.Ssum1LogBlob(out index, blob);
        }

        public Response Ssum2LogSnap(out int count)
        {
            // Forwarded unchanged, like its Ssum1 counterpart.
            return _commands.Ssum2LogSnap(out count);
        }

        public Response Ssum2LogBlob(out int index, uint[] blob)
        {
            // Same pass-through of the caller's array as Ssum1LogBlob.
            return _commands.Ssum2LogBlob(out index, blob);
        }

        public Response MentlogSnap(out int count)
        {
            // count comes from the inner call and is not stored.
            return _commands.MentlogSnap(out count);
        }

        public Response MentlogBlob(out int index, uint[] blob)
        {
            // blob is handed on as the caller's array; index is an out value.
            return _commands.MentlogBlob(out index, blob);
        }

        /// <summary>
        /// Commands.TmeaStartOverride
        /// </summary>
        /// <param name="fly_mode"></param>
        /// <param name="fly_direction"></param>
        /// <param name="fly_delay"></param>
        /// <param name="counterValues"></param>
        /// <returns></returns>
        public Response TmeaStartOverride(int fly_mode, int fly_direction, int fly_delay, int[] counterValues)
        {
            // Four arguments are forwarded by position; counterValues is passed as the caller's
            // array.
            return _commands.TmeaStartOverride(fly_mode, fly_direction, fly_delay, counterValues);
        }

        public Response TmeaCancel()
        {
            // This class keeps no record of a running Tmea run, so a cancel with nothing running
            // is still forwarded.
            return _commands.TmeaCancel();
        }

        /// <summary>
        /// MTRX_TMEA_EXTRA_INFO_GETの仕様が非常に不明瞭なのでなるべく使わない方がいい。
        /// </summary>
        /// <param name="scnt"></param>
        /// <param name="ccnt"></param>
        /// <param name="amt_cmin"></param>
        /// <param name="amt_ccnt"></param>
        /// <param name="amt_mode"></param>
        /// <param name="amt_obj2vec"></param>
        /// <param name="amt_sortvec"></param>
        /// <param name="amt_procvec"></param>
        /// <returns></returns>
        public Response TmeaResult(out int scnt, out int ccnt, out int amt_cmin, out uint amt_ccnt, out int amt_mode, out uint amt_obj2vec, out uint amt_sortvec, out uint amt_procvec)
        {
            // Eight outs of mixed int and uint are forwarded in order. Neighbouring outs of the
            // same type could be swapped without a compile error.
            return _commands.TmeaResult(out scnt, out ccnt, out amt_cmin, out amt_ccnt, out amt_mode,
                out amt_obj2vec, out amt_sortvec, out amt_procvec);
        }

        public Response PmeaPowerSet(uint power)
        {
            // power is a uint, so negative values cannot be passed; there is no upper bound check
            // here.
            return _commands.PmeaPowerSet(power);
        }

        public Response PmeaStart(int mode)
        {
            // The int mode is forwarded without validation.
            return _commands.PmeaStart(mode);
        }

        public Response PmeaStop()
        {
            return _commands.PmeaStop();
        }

        public Response PmeaResult(out int valid, int[] result)
        {
            // valid comes back through out, and result is the caller's array.
            return _commands.PmeaResult(out valid, result);
        }

        public Response PmeaCorGet(out int hosei)
        {
            // hosei comes back through out from the inner call.
            return _commands.PmeaCorGet(out hosei);
        }

        public Response PmeaCorSet(int hosei)
        {
            // The setter counterpart of PmeaCorGet; its int argument is forwarded as given.
            return _commands.PmeaCorSet(hosei);
        }

        public Response PowerWattAdjust(int orverride, int hosei)
        {
            // Two ints are forwarded in the order orverride, hosei, so swapping them would not be
            // caught at compile time.
            return _commands.PowerWattAdjust(orverride, hosei);
        }

        public Response PmeaStartManualHosei(int manual_power_hosei)
        {
            // The int value is forwarded with no range check.
            return _commands.PmeaStartManualHosei(manual_power_hosei);
        }

        public Response PmeaStartAutoHosei()
        {
            return _commands.PmeaStartAutoHosei();
        }

        public Response TestResult(out uint valid, out uint energy_valid, out uint energy_value, out int scnt, out int ccnt, out uint energy_ad_hi, out uint energy_ad_lo, out int heni_offset)
        {
            // Eight outs are forwarded by position; several share a type, so keep the order
            // matched to the inner signature.
            return _commands.TestResult(out valid, out energy_valid, out energy_value, out scnt, out ccnt, out energy_ad_hi, out energy_ad_lo, out heni_offset);
        }

        public Response ExecLight(uint ena)
        {
            // ena is forwarded as a uint; this wrapper does not map it to a bool.
            return _commands.ExecLight(ena);
        }

        public Response ExecHeniSens(int mode, out uint ad_value, out int offset_z, out int invalid)
        {
            // One input and three outs; the outs receive whatever the inner call assigns.
            return _commands.ExecHeniSens(mode, out ad_value, out offset_z, out invalid);
        }

        public Response FileStatus(out int valid, out int fno, out int created, out int modified)
        {
            // Four int outs in the order valid, fno, created, modified; a transposed pair would
            // still compile.
            return _commands.FileStatus(out valid, out fno, out created, out modified);
        }

        /// <summary>
        /// LmCommランタイム内の拡張情報取得コマンドを実行します。
        /// </summary>
        /// <param name="valid">有効性</param>
        /// <param name="fno">データの所属レーザマーカファイル番号</param>
        /// <param name="created">最終作成時の Unix Time (1970年1月1日午前0時0分0秒を起点とする秒時間)</param>
        /// <param name="modified">最終更新時の Unix Time</param>
        /// <param name="supported">バイト配列に値が格納されているかそうでないか。</param>
        /// <param name="dcnt">バイト配列に格納されたデータ数</param>
        /// <param name="data">値が格納されるバイト配列</param>
        /// <returns></returns>
        public Response FileInfoExtended(out int valid, out int fno, out int created, out int modified, out bool supported, out int dcnt, byte[] data)
        {
            // supported is a bool here, whereas LmpdUsername reports supported as an int. dcnt is
            // not checked against data.Length.
            return _commands.FileInfoExtended(out valid, out fno, out created, out modified, out supported, out dcnt, data);
        }

        public Response VirtFileSaveCommon(out int size)
        {
            // size comes back through out.
            return _commands.VirtFileSaveCommon(out size);
        }

        public Response VirtFileRead(ref uint addr, ref uint size, byte[] data)
        {
            // Like RootAltpRead, addr and size are ref, so the inner call can update the caller's
            // variables.
            return _commands.VirtFileRead(ref addr, ref size, data);
        }

        public Response VirtFileSave(out int size)
        {
            return _commands.VirtFileSave(out size);
        }

        public Response VirtFileLoad()
        {
            return _commands.VirtFileLoad();
        }

        /// <summary>
        /// Overload with a type argument; the parameterless VirtFileLoad calls the inner
        /// parameterless overload, not this one with a default.
        /// </summary>
        public Response VirtFileLoad(uint type)
        {
            return _commands.VirtFileLoad(type);
        }

        public Response VirtFileWrite(uint addr, uint size, byte[] data)
        {
            // addr, size and the caller's array are forwarded; size is not checked against
            // data.Length.
            return _commands.VirtFileWrite(addr, size, data);
        }

        public Response TestFileLoad()
        {
            return _commands.TestFileLoad();
        }

        /// <summary>
        /// The typed overload; the parameterless TestFileLoad forwards to a separate inner
        /// overload.
        /// </summary>
        public Response TestFileLoad(uint type)
        {
            return _commands.TestFileLoad(type);
        }

        public Response TestFileWrite(uint addr, uint size, byte[] data)
        {
            // size is not compared with data.Length in this wrapper.
            return _commands.TestFileWrite(addr, size, data);
        }

        public Response SpotStart()
        {
            // This class keeps no flag for a running spot, so start and stop calls are forwarded
            // regardless of order.
            return _commands.SpotStart();
        }

        public Response SpotStop()
        {
            return _commands.SpotStop();
        }

        public Response KadoTrig()
        {
            return _commands.KadoTrig();
        }

        public Response MtrxRemoteSup(uint sup)
        {
            // sup is forwarded as a uint with no validation.
            return _commands.MtrxRemoteSup(sup);
        }

        public Response SudoSetGuideRunForever(int enable)
        {
            // enable is an int rather than a bool, and it is forwarded as given.
            return _commands.SudoSetGuideRunForever(enable);
        }

        /// <summary>
        /// Commands.GuideInfo
        /// </summary>
        /// <param name="guide_speed">ガイド速度</param>
        /// <param name="guide_height">ガイド高さ</param>
        /// <returns></returns>
        public Response GuideInfo(out int guide_speed, out int guide_height)
        {
            // Both values come from the inner call through out.
            return _commands.GuideInfo(out guide_speed, out guide_height);
        }

        public Response GuidePointer(int on)
        {
            // on is an int and is forwarded unchanged.
            return _commands.GuidePointer(on);
        }

        /// <summary>
        /// Commands.CtrlAlarmReset
        /// </summary>
        /// <param name="pressed">押下状態</param>
        /// <returns></returns>
        public Response CtrlAlarmReset(int pressed)
        {
            return _commands.CtrlAlarmReset(pressed);
        }

        /// <summary>
        /// Commands.RootParallel
        /// </summary>
        /// <param name="parallel_in">パラレル入力状態</param>
        /// <returns></returns>
        public Response RootParallel(uint parallel_in)
        {
            // The whole input word is forwarded as one uint; no bits are interpreted here.
            return _commands.RootParallel(parallel_in);
        }

        public Response MtrxAutoReset()
        {
            return _commands.MtrxAutoReset();
        }

        public Response LmfsList(uint page, byte[] data)
        {
            // page and the caller's array are forwarded; the array size is not checked here.
            return _commands.LmfsList(page, data);
        }

        /// <summary>
        /// fsz comes back through out, while data is the caller's array.
        /// </summary>
        public Response LmfsInfo(uint fno, out uint fsz, byte[] data)
        {
            return _commands.LmfsInfo(fno, out fsz, data);
        }

        /// <summary>
        /// info is handed on as the caller's array, unchecked.
        /// </summary>
        public Response LmfsAlter(uint fno, byte[] info)
        {
            return _commands.LmfsAlter(fno, info);
        }

        /// <summary>
        /// This class tracks no open handle, so LmfsReadOpen, LmfsReadData and LmfsReadClose can be
        /// called in any order here. Any ordering rule is up to the inner object.
        /// </summary>
        public Response LmfsReadOpen(uint fno)
        {
            return _commands.LmfsReadOpen(fno);
        }

        public Response LmfsReadData(out uint size, byte[] data)
        {
            // size comes back through out and is not checked against data.Length.
            return _commands.LmfsReadData(out size, data);
        }

        public Response LmfsReadClose()
        {
            return _commands.LmfsReadClose();
        }

        public Response LmfsTest(uint fno)
        {
            return _commands.LmfsTest(fno);
        }

        /// <summary>
        /// As with the read members, no open or closed state is kept here for LmfsWriteOpen,
        /// LmfsWriteData and LmfsWriteClose.
        /// </summary>
        public Response LmfsWriteOpen(uint fno)
        {
            return _commands.LmfsWriteOpen(fno);
        }

        public Response LmfsWriteData(uint size, byte[] data)
        {
            // size and data are forwarded separately, with no check that size fits the array.
            return _commands.LmfsWriteData(size, data);
        }

        public Response LmfsWriteClose(byte[] info)
        {
            // info is forwarded as the caller's array.
            return _commands.LmfsWriteClose(info);
        }

        public Response LmfsFix(uint fdnum)
        {
            // fdnum is a uint and is forwarded unchanged.
            return _commands.LmfsFix(fdnum);
        }

        public Response LmfsDeleteOpen(uint fno)
        {
            // The delete Open, Data and Close members carry no shared state here; each one is an
            // independent forward.
            return _commands.LmfsDeleteOpen(fno);
        }

        public Response LmfsDeleteData()
        {
            return _commands.LmfsDeleteData();
        }

        public Response LmfsDeleteClose()
        {
            return _commands.LmfsDeleteClose();
        }

        /// <summary>
        /// Commands.RootUpdate
        /// </summary>
        /// <returns></returns>
        public Response RootUpdate()
        {
            return _commands.RootUpdate();
        }

        public Response CountClear(int fileno)
        {
            // fileno is an int, so negative numbers are not excluded by the type.
            return _commands.CountClear(fileno);
        }

        /// <summary>
        /// Commands.CountSave
        /// </summary>
        /// <param name="fileno">ファイル番号</param>
        /// <returns></returns>
        public Response CountSave(int fileno)
        {
            return _commands.CountSave(fileno);
        }

        /// <summary>
        /// Commands.CountListSet
        /// </summary>
        /// <param name="fileno">ファイル番号</param>
        /// <param name="data">unit配列</param>
        public Response CountListSet(int fileno, uint[] data)
        {
            // The caller's uint array is handed on as is; its length is not checked here.
            return _commands.CountListSet(fileno, data);
        }

        /// <summary>
        /// Commands.CountListGet
        /// </summary>
        /// <param name="fileno">ファイル番号</param>
        /// <param name="data">unit配列</param>
        /// <returns></returns>
        public Response CountListGet(int fileno, uint[] data)
        {
            // Any values the inner call writes land in the caller's array.
            return _commands.CountListGet(fileno, data);
        }

        public Response CountEnlistSet(int fileno, uint[] data)
        {
            // Setter in the Enlist pair; it is forwarded like CountListSet.
            return _commands.CountEnlistSet(fileno, data);
        }

        public Response CountUsed(out uint used, out uint max)
        {
            // used and max come from the inner call; this class does not compare them.
            return _commands.CountUsed(out used, out max);
        }

        public Response CountEnlistGet(int fileno, uint[] data)
        {
            // The caller's array receives whatever the inner call writes.
            return _commands.CountEnlistGet(fileno, data);
        }

        /// <summary>
        /// Commands.LmfsDrive
        /// </summary>
        /// <param name="fsid">FS_ID パーティションマジック</param>
        /// <param name="fcsz">FCSZ ファイルシステム管理領域サイズ</param>
        /// <param name="tcsz">TCSZ ファイルシステム管理領域最大容量</param>
        /// <param name="ffsz">FFSZ マーキングファイル領域サイズ</param>
        /// <param name="tfsz">TFSZ マーキングファイル領域最大容量</param>
        /// <param name="fdcnt">FDCNT ファイル記述子数(FMAX + 1)</param>
        /// <param name="fdsts">FDSTS ファイル記述子使用状況
        /// 最大201個
        /// bit0： 0 フリー
        ///        1 使用中
        /// 先頭から順に 0番FILE 1番file ... </param>
        /// <returns></returns>
        public Response LmfsDrive(out uint fsid, out uint fcsz, out uint tcsz, out uint ffsz, out uint tfsz, out uint fdcnt, uint[] fdsts)
        {
            // Six uint outs are forwarded by position, so a swapped pair would still compile.
            // fdsts is the caller's array, and its length is not checked here.
            return _commands.LmfsDrive(out fsid, out fcsz, out tcsz, out ffsz, out tfsz, out fdcnt, fdsts);
        }

        public bool OpenFtd2xxByIndex(int index)
        {
            // index is forwarded with no range check; the bool result is the inner call's report.
            return _commands.OpenFtd2xxByIndex(index);
        }

        public bool OpenUsbStrict()
        {
            // Takes no name, unlike OpenUsbByName, so device selection is left wholly to the inner
            // call.
            return _commands.OpenUsbStrict();
        }

        public Response SudoMsn(byte[] msn8)
        {
            // Array-only overload of SudoMsn; the out overload further down is chosen when a uint
            // out is given.
            return _commands.SudoMsn(msn8);
        }

        public Response SudoMsnx(byte[] msnx8)
        {
            // Array-only overload of SudoMsnx, with the same pass-through as SudoMsn.
            return _commands.SudoMsnx(msnx8);
        }

        public Response SudoGetModelNumber(out uint modelNumber)
        {
            // modelNumber comes back through out.
            return _commands.SudoGetModelNumber(out modelNumber);
        }

        public Response SudoGetModelType(out string modelType)
        {
            // The string getters from here on each forward one out string and return the inner
            // Response unchanged.
            return _commands.SudoGetModelType(out modelType);
        }

        public Response SudoGetMainSerial(out string mainSerial)
        {
            return _commands.SudoGetMainSerial(out mainSerial);
        }

        public Response SudoGetMainLot(out string mainLot)
        {
            return _commands.SudoGetMainLot(out mainLot);
        }

        public Response SudoGetHeadSerial(out string headSerial)
        {
            return _commands.SudoGetHeadSerial(out headSerial);
        }

        public Response SudoGetHeadLot(out string headLot)
        {
            return _commands.SudoGetHeadLot(out headLot);
        }

        public Response SudoGetLunitSerial(out string lunitSerial)
        {
            return _commands.SudoGetLunitSerial(out lunitSerial);
        }

        public Response SudoGetLunitLot(out string lunitLot)
        {
            return _commands.SudoGetLunitLot(out lunitLot);
        }

        public Response SudoGetPowerTypeNumber(out uint powerTypeNumber)
        {
            return _commands.SudoGetPowerTypeNumber(out powerTypeNumber);
        }

        public Response SudoGetPowerType(out string powerType)
        {
            return _commands.SudoGetPowerType(out powerType);
        }

        /// <summary>
        /// Overload chosen by the out uint; mac8 is the caller's array, forwarded without a length
        /// check.
        /// </summary>
        public Response SudoMsn(out uint locked, byte[] mac8)
        {
            return _commands.SudoMsn(out locked, mac8);
        }

        /// <summary>
        /// Same shape as the out overload of SudoMsn, forwarding to the x variant.
        /// </summary>
        public Response SudoMsnx(out uint lockedx, byte[] macx8)
        {
            return _commands.SudoMsnx(out lockedx, macx8);
        }

        public Response SudoGetMac(byte[] mac)
        {
            // mac is the caller's array; its size is not checked here.
            return _commands.SudoGetMac(mac);
        }

        public Response SudoGetMacx(byte[] macx)
        {
            return _commands.SudoGetMacx(macx);
        }

        /// <summary>
        /// The out parameter name differs from the method name, but the value is simply the inner
        /// call's output.
        /// </summary>
        public Response SudoGetCtrlModelname(out string headModelName)
        {
            return _commands.SudoGetCtrlModelname(out headModelName);
        }

        public Response SudoGetMainUnitSerial(out string mainUnitSerial)
        {
            return _commands.SudoGetMainUnitSerial(out mainUnitSerial);
        }

        public Response SudoGetMainUnitLot(out string mainUnitLot)
        {
            return _commands.SudoGetMainUnitLot(out mainUnitLot);
        }

        public Response SudoGetHeadModelname(out string headModelName)
        {
            return _commands.SudoGetHeadModelname(out headModelName);
        }

        public Response SudoGetHeadUnitSerial(out string headUnitSerial)
        {
            return _commands.SudoGetHeadUnitSerial(out headUnitSerial);
        }

        public Response SudoGetHeadUnitLot(out string headUnitLot)
        {
            return _commands.SudoGetHeadUnitLot(out headUnitLot);
        }

        public Response SudoGetLunitModelname(out string lunitModelName)
        {
            return _commands.SudoGetLunitModelname(out lunitModelName);
        }

        public Response SudoGetLunitUnitSerial(out string lunitUnitSerial)
        {
            return _commands.SudoGetLunitUnitSerial(out lunitUnitSerial);
        }

        public Response SudoGetLunitUnitLot(out string lunitUnitLot)
        {
            return _commands.SudoGetLunitUnitLot(out lunitUnitLot);
        }


        public Response SudoSetModelType(string name)
        {
            // Unlike SudoSetUsername, a null name is not replaced and reaches the inner call as
            // null.
            return _commands.SudoSetModelType(name);
        }

        public Response SudoSetMainSerial(string name)
        {
            // name is forwarded unchanged, including null.
            return _commands.SudoSetMainSerial(name);
        }

        public Response SudoSetMainLot(string name)
        {
            return _commands.SudoSetMainLot(name);
        }

        public Response SudoSetHeadSerial(string name)
        {
            return _commands.SudoSetHeadSerial(name);
        }

        public Response SudoSetHeadLot(string name)
        {
            return _commands.SudoSetHeadLot(name);
        }

        public Response SudoSetLunitSerial(string name)
        {
            return _commands.SudoSetLunitSerial(name);
        }

        public Response SudoSetLunitLot(string name)
        {
            // Same pass-through as the other Sudo string setters.
            return _commands.SudoSetLunitLot(name);
        }

        public Response SudoModelApply()
        {
            // Takes no arguments; this class stores none of the values given to the setters above.
            return _commands.SudoModelApply();
        }


        public Response SudoPowerApply()
        {
            return _commands.SudoPowerApply();
        }

        public Response SudoSetPowerType(string powerType)
        {
            // powerType is forwarded unchanged, including null.
            return _commands.SudoSetPowerType(powerType);
        }

        public Response SudoFormat(FormatType formatType)
        {
            // The FormatType value is forwarded without checking that it is a defined member.
            return _commands.SudoFormat(formatType);
        }

        public Response SudoFormatx(FormatTypex formatType)
        {
            // Takes FormatTypex rather than FormatType, so the compiler keeps the two format
            // members from being mixed up.
            return _commands.SudoFormatx(formatType);
        }

        #endregion STX = 0x02

        #endregion NAVIのキー配置でマッピングされたコマンドメソッド
    }

    /// <summary>
    /// Indefinite Navi Para (Navi) command class.
    /// </summary>
    internal static class InvariableNaviCommands
    {
        /// <summary>
        /// Created once by the static field initializer before the class is first used, then shared
        /// by every caller for the life of the application domain. This class does no locking and
        /// never disposes it.
        /// </summary>
        private static readonly VeltaLor.Commands CachedCommands = new Commands();

        /// <summary>
        /// Get List of USB Device.
        /// </summary>
        /// <returns>USB list</returns>
        internal static USB_DEVICE[] ListUsbDevices()
        {
            // Each call uses the same cached Commands instance rather than any instance wrapped by
            // NaviCommands.
            return CachedCommands.ListUsbDevices();
        }

        internal static string ScriptCreatePv200CoordCorrection(
            int timing_wait_ena,
            int timing_wait_tmo,
            int client_cmmd,
            int client_data,
            int client_tmo,
            int pv200_breed_number)
        {
            // Six ints are forwarded by position, so reordering the arguments would still compile;
            // keep them in step with the inner signature.
            return CachedCommands.ScriptCreatePv200CoordCorrection(
                timing_wait_ena, timing_wait_tmo, client_cmmd, client_data,
                client_tmo, pv200_breed_number);
        }

        internal static string ScriptCreatePv200BarcodeCheckObject(
            int timing_wait_ena,
            int timing_wait_tmo,
            int client_cmmd,
            int client_data,
            int client_tmo,
            int pv200_breed_number,
            int pv200_check_number,
            int pv200_check_object)
        {
            // Eight ints are forwarded in order; the string result comes back unchanged.
            return CachedCommands.ScriptCreatePv200BarcodeCheckObject(
                timing_wait_ena, timing_wait_tmo, client_cmmd, client_data,
                client_tmo, pv200_breed_number, pv200_check_number, pv200_check_object);
        }

        internal static string ScriptCreateDataManBarcodeCheckObject(
            int timing_wait_ena,
            int timing_wait_tmo,
            int client_tmo,
            int check_object)
        {
            // Four ints are forwarded by position to the cached instance.
            return CachedCommands.ScriptCreateDataManBarcodeCheckObject(
                timing_wait_ena, timing_wait_tmo, client_tmo, check_object);
        }

        internal static string ScriptCreateAbrBarcodeCheckObject(
            int timing_wait_ena,
            int timing_wait_tmo,
            int client_tmo,
            int check_object)
        {
            // Same four-argument shape as ScriptCreateDataManBarcodeCheckObject, but it calls a
            // different inner method.
            return CachedCommands.ScriptCreateAbrBarcodeCheckObject(
                timing_wait_ena, timing_wait_tmo, client_tmo, check_object);
        }

        internal static int GetConfigFlag(ConfigAddr addr) 
        {
            // Answered by the shared cached instance, so no connection object is needed for this
            // lookup.
            return CachedCommands.GetConfigFlag(addr);
        } 

    }
}
