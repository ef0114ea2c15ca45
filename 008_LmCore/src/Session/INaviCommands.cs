/*
 * Declares the commands a session can send to the device, grouped by the section comments: link
 * setup, broadcast, datalink, general, exec-client, root and service, time, file, log, power and
 * identity. Link-level members return bool or LinkResult, while most device commands return a
 * Response. Results come back through out and ref parameters or through arrays the caller
 * allocates and passes in. Response, ConfigAddr and the other unqualified types resolve through
 * the VeltaLor namespace or through the members and nested types that the static import of
 * VeltaLor.Datalink brings into scope.
 */
using VeltaLor;
using static VeltaLor.Datalink;

namespace LmCore.Session
{
    /// <summary>
    /// Extending IDisposable lets a caller hold an implementation in a using block; Close is
    /// declared separately, and the contract alone does not say whether Dispose calls it.
    /// </summary>
    internal interface INaviCommands : System.IDisposable
    {
        /// <summary>
        /// Success is the bool result, and the name comes back through out, which the language
        /// requires the implementation to assign on every normal return, including a false one.
        /// </summary>
        bool LmpdName(
            out string lmpd_name);
        /// <summary>
        /// This overload and the next one read a value, and the third overload writes one; a call
        /// binds to the read form only when the caller writes out, so dropping the out keyword
        /// turns SudoConfigData(addr, x) into a write of x.
        /// </summary>
        Response SudoConfigData(
            ConfigAddr addr,
            out int data);

        /// <summary>
        /// Same read as above, plus the extra out value named overrided; only this form returns it.
        /// </summary>
        Response SudoConfigData(
            ConfigAddr addr,
            out int data,
            out int overrided);

        Response SudoConfigData(
            ConfigAddr addr,
            int data);

        /// <summary>
        /// dcnt is passed separately from the array, so nothing in the signature ties it to
        /// data.Length; keeping the two consistent is left to the caller and the implementation.
        /// </summary>
        Response SudoConfigArrayGet(
            ConfigAddr addr,
            int dcnt,
            uint[] data);

        /// <summary>
        /// Set counterpart of SudoConfigArrayGet, with the same address, count and uint[] layout.
        /// </summary>
        Response SudoConfigArraySet(
            ConfigAddr addr,
            int dcnt,
            uint[] data);

        /// <summary>
        /// Selects by page number instead of by ConfigAddr, with the same caller-supplied uint[]
        /// buffer.
        /// </summary>
        Response SudoConfigPageGet(
            uint page,
            uint[] data);

        Response CheckStart();
        Response CheckStop();
        /// <summary>
        /// These setup members take one value apiece and return bool rather than Response; the port
        /// is a ushort, so it is limited to 0 through 65535 by its type.
        /// </summary>
        bool Configure(
            string conf);
        bool IpAddr(
            string s);
        bool IpPort(
            ushort n);
        bool BtAddr(
            long n);
        /// <summary>
        /// Opening comes in several forms: by USB name here, Open with no argument, and
        /// OpenUsbStrict and OpenFtd2xxByIndex further down, all returning bool.
        /// </summary>
        bool OpenUsbByName(
            string name);
        bool Open();
        /// <summary>
        /// Initialize is the only member that returns LinkResult; Close returns nothing, so it
        /// gives the caller no failure signal.
        /// </summary>
        LinkResult Initialize();
        bool Terminate();
        void Close();

        // -- Broadcast Commands --//
        Response ExecBroadcast(
            ushort portno,
            byte[] buffer,
            int length,
            int timeout);
        /// <summary>
        /// Broadcast results are exposed as a count plus reads by index, so a caller visits each
        /// entry by passing index values up to the count returned here.
        /// </summary>
        Response ExecBroadcastResultCount(
            out int count);
        /// <summary>
        /// Each entry reports a uint address, a ushort port and a payload; the payload length comes
        /// back in length, and buffer.Length is the only capacity the implementation can see.
        /// </summary>
        Response ExecBroadcastResultData(
            int index,
            out uint ipaddr,
            out ushort portno,
            byte[] buffer,
            out int length);

        // -- Datalink Commands --//
        Response KickDemand();
        /// <summary>
        /// Pairs by name with KickDemand, which takes no arguments; this member returns two
        /// separate uint values, status and request.
        /// </summary>
        Response KickQuary(
            out uint status,
            out uint request);
        /// <summary>
        /// Like LmpdName, the Lmpd members return bool rather than Response; here supported is an
        /// int, while FileInfoExtended reports its supported flag as a bool.
        /// </summary>
        bool LmpdUsername(
            out int supported,
            out int dcnt,
            byte[] data);
        /// <summary>
        /// Returns four numeric values and one string separately; LmpdInfoEx returns a single
        /// VeltaLor.DeviceInfo instead.
        /// </summary>
        bool LmpdInfo(
            out uint device_type,
            out uint main_version,
            out uint system_type,
            out uint link_status,
            out string lmpd_info);
        bool LmpdInfoEx(
            out VeltaLor.DeviceInfo info);
        /// <summary>
        /// Returns a plain int and takes a caller int[]; MonitorPoll uses the same int[] argument
        /// but returns Response.
        /// </summary>
        int LmpdStatus(
            int[] args);

        // -- General Commands --//
        Response CommNavi(
            out uint min_major,
            out uint min_minor,
            out uint min_build,
            out uint rec_major,
            out uint rec_minor,
            out uint rec_build,
            out uint min_markfile,
            out uint rec_markfile);
        Response MonitorPoll(
            int[] args);
        Response RootSerialData(
            int index,
            out int size,
            byte[] data);
        /// <summary>
        /// A second CtrlAbort overload further down takes int pressed by value, and only the out
        /// keyword decides which one a call binds to.
        /// </summary>
        Response CtrlAbort(
            out int pressed);

        // -- Exec-Client Commands --//
        Response ExecClientClose(uint client);
        Response ExecClientOpen(uint client);
        /// <summary>
        /// offset and max describe a window into data, so a caller can read into the middle of a
        /// larger array; a window that fits needs offset + max &lt;= data.Length.
        /// </summary>
        Response ExecClientRead(
            uint client,
            byte[] data,
            int offset,
            int max,
            out int length);
        /// <summary>
        /// Write counterpart, using the same data and offset window; here length is an input.
        /// </summary>
        Response ExecClientWrite(
            uint client,
            byte[] data,
            int offset,
            int length);

        // -- Root/Service Commands --//
        Response SudoSetIpAddress(
            byte[] ipaddr,
            byte[] netmask,
            byte[] gateway);
        /// <summary>
        /// SudoSetIpAddress above takes the address, netmask and gateway as byte arrays whose
        /// lengths the signature does not fix.
        /// </summary>
        Response SudoSettingApply(
            SettingApplyType type);
        Response SudoConfigErase(
            ConfigAddr addr);
        Response SudoSetUsername(
            string username);
        Response CommVersion(
            out uint version);

        // -- Capsule Time Adjust Commands --//
        Response TimeSystem(
            uint[] datetime);
        Response TimeReset();
        /// <summary>
        /// Second TimeSystem overload, taking year, month, day, hour, min and sec as six uint
        /// values instead of a uint[]; no range is fixed by the types beyond uint.
        /// </summary>
        Response TimeSystem(
            uint year,
            uint month,
            uint day,
            uint hour,
            uint min,
            uint sec);

        Response RootAltpFileSave();
        Response RootAltpRequestCoord();
        /// <summary>
        /// addr and size are ref, so the caller must initialise both and the implementation may
        /// change them; RootAltpWrite takes the same pair by value.
        /// </summary>
        Response RootAltpRead(
            ref uint addr,
            ref uint size,
            byte[] data);
        Response RootAltpWrite(
            uint addr,
            uint size,
            byte[] data);
        Response RootAltpFileDelete();
        /// <summary>
        /// fnlen travels separately from name, so matching it to the name's length is left to
        /// caller and implementation.
        /// </summary>
        Response RootAltpWriteInfo(
            uint size,
            uint checksum,
            uint t0,
            uint t1,
            uint fnlen,
            byte[] name);

        // -- Metrix Anybus-Comm Commands --//
        Response MtrxAnybusStatus(out VeltaLor.AnybusStatus status);
        /// <summary>
        /// Get and Set exchange the same VeltaLor.AnybusSetup type, so a read-modify-write round
        /// trip needs no conversion.
        /// </summary>
        Response MtrxAnybusGet(out VeltaLor.AnybusSetup config);
        Response MtrxAnybusSet(VeltaLor.AnybusSetup config);

        // -- パワー値調整用 --//

        Response SudoSetAltpPowerValue(int[] power_value);

        /// <summary>
        /// The power settings come as plain and Def pairs for value, corner and curve, all as int[]
        /// with no length parameter.
        /// </summary>
        Response SudoSetAltpDefPowerValue(int[] def_power_value);

        Response SudoSetAltpPowerCorner(int[] power_corner);

        Response SudoSetAltpDefPowerCorner(int[] def_power_corner);

        Response SudoSetAltpPowerCurve(int[] power_curve);

        Response SudoSetAltpDefPowerCurve(int[] def_power_curve);

        Response RootAltpRequestPower();

        //Logbox
        Response LasLogBlob(
            out int size, byte[] blob);

        Response FileSelect(
            int fno);

        /// <summary>
        /// The tail from fly_mode to heni_offset matches GuideStartOverride, which adds mode, speed
        /// and height in front.
        /// </summary>
        Response TestStartExpand(
            int fly_mode,
            int fly_direction,
            int fly_delay,
            int[] counterValues,
            int heni_enable,
            int heni_offset);

        Response TestCancel();

        /// <summary>
        /// The Get form also receives data by value, so its results can only come back through the
        /// array's elements; both forms carry the pulseInNanoSec flag.
        /// </summary>
        Response SpotParamSet(
           uint[] data,
           bool pulseInNanoSec);

        // スポット確認コマンド
        Response SpotParamGet(
            uint[] data,
            bool pulseInNanoSec);

        Response KadoStop();

        Response KadoStart();

        Response CtrlRemote(
            int pressed);

        Response GuideStartOverride(
            int mode,
            int speed,
            int height,
            int fly_mode,
            int fly_direction,
            int fly_delay,
            int[] counterValues,
            int heni_enable,
            int heni_offset);

        /// <summary>
        /// Takes only mode, speed and height, the first three parameters of GuideStartOverride.
        /// </summary>
        Response GuideStartPointerMask(
            int mode,
            int speed,
            int height);

        Response GuideStop();

        /// <summary>
        /// By-value CtrlAbort overload; CtrlRemote, CtrlReiki and CtrlAlarmReset take the same int
        /// pressed argument.
        /// </summary>
        Response CtrlAbort(
            int pressed);

        Response CtrlReiki(
            int pressed);

        Response CheckSimulStart();

        Response CheckSimulStop();

        Response CheckSimulOutput(
            uint term_out,
            uint io_out);

        Response MtrxInfo(
            out uint mode,
            out uint dcnt,
            uint[] data);

        Response LogErrorSnap(
            out int total);

        /// <summary>
        /// Snap members return a total or count, while the Page and Blob members take no index
        /// input and return one through out index, so the entry that comes back is not chosen by
        /// the caller.
        /// </summary>
        Response LogErrorPage(
            out int index,
            out VeltaLor.ErrorLogEntry entry);

        /// <summary>
        /// Returns raw uint words in a caller array instead of a typed VeltaLor.ErrorLogEntry.
        /// </summary>
        Response LogErrorBlob(
            out int index,
            uint[] blob);

        Response LogTermSnap(
            out int total);

        /// <summary>
        /// Unlike the Blob members, data here is out uint[], so the implementation assigns the
        /// array and the caller passes none in.
        /// </summary>
        Response LogTermPage(
            out int index,
            out uint[] data);

        Response LogErrorClear();

        Response LogTermClear();

        Response MtrxReset(
            MetricType type);

        Response MtrxResetMaintenance(
            MetricType type);

        Response LerLogSnap(
            out int total);

        Response LerLogBlob(
            out int index,
            uint[] blob);

        // パワー測定履歴
        Response PmeaLogSnap(
            out int count);

        /// <summary>
        /// Unlike the Blob members, this one takes a starting index and a requested get_num, and it
        /// returns result_num as a separate out value.
        /// </summary>
        Response PmeaLogPageByte(
            int index,
            int get_num,
            byte[] data,
            out int result_num);

        Response PcorLogSnap(
            out int count);

        Response PcorLogPageByte(
            int index,
            int get_num,
            byte[] data,
            out int result_num);

        Response PmeaLogClear();

        Response PcorLogClear();

        Response FlLogSnap(
            out int count);

        /// <summary>
        /// The only Blob member that also reports record_cnt.
        /// </summary>
        Response FlLogBlob(
            out int index,
            out int record_cnt,
            uint[] blob);

        Response CmblogSnap(
            out int count);

        Response CmblogBlob(
            out int index,
            uint[] blob);

        Response Shut1LogSnap(
            out int count);

        Response Shut1LogBlob(
            out int index,
            uint[] blob);

        Response Shut2LogSnap(
            out int count);

        Response Shut2LogBlob(
            out int index,
            uint[] blob);

        Response Ssum1LogSnap(
            out int count);

        Response Ssum1LogBlob(
            out int index,
            uint[] blob);

        Response Ssum2LogSnap(
            out int count);

        Response Ssum2LogBlob(
            out int index,
            uint[] blob);

        Response MentlogSnap(
            out int count);

        Response MentlogBlob(
            out int index,
            uint[] blob);

        Response TmeaStartOverride(
            int fly_mode,
            int fly_direction,
            int fly_delay,
            int[] counterValues);

        Response TmeaCancel();

        /// <summary>
        /// Mixes int and uint out values, and an out argument allows no implicit conversion, so
        /// each caller variable must have exactly the declared type.
        /// </summary>
        Response TmeaResult(
            out int scnt,
            out int ccnt,
            out int amt_cmin,
            out uint amt_ccnt,
            out int amt_mode,
            out uint amt_obj2vec,
            out uint amt_sortvec,
            out uint amt_procvec);

        Response PmeaPowerSet(
            uint power);

        Response PmeaStart(
            int mode);

        Response PmeaStop();

        /// <summary>
        /// valid comes back as an int rather than a bool, next to the caller's int[] result.
        /// </summary>
        Response PmeaResult(
            out int valid,
            int[] result);

        Response PmeaCorGet(
            out int hosei);

        Response PmeaCorSet(
            int hosei);

        Response PowerWattAdjust(int orverride, int hosei);

        Response PmeaStartManualHosei(int manual_power_hosei);

        Response PmeaStartAutoHosei();

        Response TestResult(
            out uint valid,
            out uint energy_valid,
            out uint energy_value,
            out int scnt,
            out int ccnt,
            out uint energy_ad_hi,
            out uint energy_ad_lo,
            out int heni_offset);

        Response ExecLight(
            uint ena);

        Response ExecHeniSens(
            int mode,
            out uint ad_value,
            out int offset_z,
            out int invalid);

        Response FileStatus(
            out int valid,
            out int fno,
            out int created,
            out int modified);

        /// <summary>
        /// Repeats the four FileStatus outputs and adds supported, dcnt and a caller byte[].
        /// </summary>
        Response FileInfoExtended(
            out int valid,
            out int fno,
            out int created,
            out int modified,
            out bool supported,
            out int dcnt,
            byte[] data);

        Response VirtFileSaveCommon(
            out int size);

        /// <summary>
        /// Uses the same ref addr and size convention as RootAltpRead.
        /// </summary>
        Response VirtFileRead(
            ref uint addr,
            ref uint size,
            byte[] data);

        Response VirtFileSave(
            out int size);

        Response VirtFileLoad();

        /// <summary>
        /// Overload that takes a uint type; TestFileLoad has the same two forms.
        /// </summary>
        Response VirtFileLoad(
            uint type);

        Response VirtFileWrite(
            uint addr,
            uint size,
            byte[] data);

        Response TestFileLoad();

        Response TestFileLoad(
            uint type);

        Response TestFileWrite(
            uint addr,
            uint size,
            byte[] data);

        Response SpotStart();

        Response SpotStop();

        Response KadoTrig();

        Response MtrxRemoteSup(
            uint sup);

        // ガイドレーザー照射時間延長
        Response SudoSetGuideRunForever(
                    int enable);

        Response GuideInfo(
            out int guide_speed,
            out int guide_height);

        Response GuidePointer(
            int on);

        Response CtrlAlarmReset(
            int pressed);

        Response RootParallel(
            uint parallel_in);

        Response MtrxAutoReset();

        Response LmfsList(
            uint page,
            byte[] data);

        Response LmfsInfo(
            uint fno,
            out uint fsz,
            byte[] data);

        Response LmfsAlter(
            uint fno,
            byte[] info);

        Response LmfsReadOpen(
            uint fno);

        /// <summary>
        /// The read, write and delete data and close members take no fno; only the Open members and
        /// LmfsTest carry a file number, and the interface itself enforces no call order.
        /// </summary>
        Response LmfsReadData(
            out uint size,
            byte[] data);

        Response LmfsReadClose();

        Response LmfsTest(
            uint fno);

        Response LmfsWriteOpen(
            uint fno);

        /// <summary>
        /// size goes in by value here, while LmfsReadData returns it through out.
        /// </summary>
        Response LmfsWriteData(uint size, byte[] data);

        Response LmfsWriteClose(byte[] info);

        Response LmfsFix(
            uint fdnum);

        Response LmfsDeleteOpen(
            uint fno);

        Response LmfsDeleteData();

        Response LmfsDeleteClose();

        Response RootUpdate();

        Response CountClear(int fileno);
        Response CountSave(int fileno);
        /// <summary>
        /// The Count members take the file number as a signed int, unlike the uint fno of the Lmfs
        /// members.
        /// </summary>
        Response CountListSet(int fileno, uint[] data);
        Response CountListGet(int fileno, uint[] data);
        Response CountEnlistSet(int fileno, uint[] data);

        // カウント値拡張DATファイル用カウンタ使用数取得コマンド
        Response CountUsed(
                    out uint used,
                    out uint max);

        // 編集リストデータ(Ver1.19拡張分)取得コマンド
        Response CountEnlistGet(int fileno, uint[] data);

        /// <summary>
        /// fdcnt comes back separately from the caller's fdsts array, so fdsts.Length is not tied
        /// to it by the signature.
        /// </summary>
        Response LmfsDrive(out uint fsid,
            out uint fcsz, out uint tcsz,
            out uint ffsz, out uint tfsz,
            out uint fdcnt, uint[] fdsts);

        bool OpenUsbStrict();
        bool OpenFtd2xxByIndex(int index);
        /// <summary>
        /// The identity setters below are paired with separate apply members, SudoModelApply and
        /// SudoPowerApply, but nothing in the interface ties a setter to an apply call.
        /// </summary>
        Response SudoGetModelNumber(out uint modelNumber);
        Response SudoGetModelType(out string modelType);
        Response SudoGetMainSerial(out string mainSerial);
        Response SudoGetMainLot(out string mainLot);
        Response SudoGetHeadSerial(out string headSerial);
        Response SudoGetHeadLot(out string headLot);
        Response SudoGetLunitSerial(out string lunitSerial);
        Response SudoGetLunitLot(out string lunitLot);
        Response SudoGetPowerTypeNumber(out uint powerTypeNumber);
        Response SudoGetPowerType(out string powerType);
        Response SudoSetModelType(string name);
        Response SudoSetMainSerial(string name);
        Response SudoSetMainLot(string name);
        Response SudoSetHeadSerial(string name);
        Response SudoSetHeadLot(string name);
        Response SudoSetLunitSerial(string name);
        Response SudoSetLunitLot(string name);
        Response SudoModelApply();

        // パワーセンサ機種識別情報用コマンド
        Response SudoSetPowerType(string powerType);
        Response SudoPowerApply();

        /// <summary>
        /// SudoMsn and SudoMsnx each have a reading form, with a leading out uint and a byte[], and
        /// a second form that takes only a byte[]; the two forms differ in parameter count.
        /// </summary>
        Response SudoMsn(out uint locked, byte[] mac);
        Response SudoMsnx(out uint lockedx, byte[] macx);
        Response SudoMsn(byte[] msn);
        Response SudoMsnx(byte[] msn);
        Response SudoGetMac(byte[] mac);
        Response SudoGetMacx(byte[] macx);
        Response SudoGetCtrlModelname(out string headModelName);
        Response SudoGetMainUnitSerial(out string mainUnitSerial);
        Response SudoGetMainUnitLot(out string mainUnitLot);
        Response SudoGetHeadUnitSerial(out string headUnitSerial);
        Response SudoGetHeadUnitLot(out string headUnitLot);
        Response SudoGetHeadModelname(out string headModelName);
        Response SudoGetLunitModelname(out string lunitModelName);
        Response SudoGetLunitUnitSerial(out string lunitUnitSerial);
        Response SudoGetLunitUnitLot(out string lunitUnitLot);
        /// <summary>
        /// FormatType and FormatTypex are distinct enums, so a value of one cannot be passed to the
        /// other without a cast.
        /// </summary>
        Response SudoFormat(FormatType main);
        Response SudoFormatx(FormatTypex lunit);

    }
}
