// Stand-in for the laser marker: the device state behind MarkerStandIn's listener. It answers each
// request VeltaLor.Commands sends with the reply layout Commands reads, from what earlier requests
// stored: files, config words, counters, logs, clock and operation state. It marks nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using VeltaLor;
using Cmd = VeltaLor.Datalink.Cmd;
using Subcmd = VeltaLor.Datalink.Subcmd;
using Datagram = VeltaLor.Datalink.Datagram;

namespace MarkerStandIn
{
    /// <summary>
    /// One marker's state. Handle takes one unescaped request frame and returns the reply frame.
    /// </summary>
    public class Marker
    {
        const int HEADER = 8;
        const int CONFIG_WORDS = 2048;              // two 1024-word pages
        const int FILE_MAX = 0x20000;               // file numbers 0 to 0x1FFFF
        const long CAPACITY = 64L * 1024 * 1024;    // bytes the file system holds
        const string MODEL = "LP-RH300S";
        const string LMPD_NAME = MODEL + "(1V-0000-0001)";
        const uint FPGA_VERSION = 1100;             // shown as 1.1.00
        const uint BUILD = 1;

        private readonly object sync = new object();
        private readonly string folder;
        private readonly DateTime started = DateTime.UtcNow;
        private uint[] cfg = new uint[CONFIG_WORDS];
        private uint[] cfgDefault;
        private readonly SortedDictionary<uint, byte[]> files = new SortedDictionary<uint, byte[]>();
        private readonly Dictionary<uint, byte[]> infos = new Dictionary<uint, byte[]>();
        private readonly Dictionary<uint, DateTime> created = new Dictionary<uint, DateTime>();
        private readonly Dictionary<int, uint[]> countList = new Dictionary<int, uint[]>();
        private readonly Dictionary<int, uint[]> countEnlist = new Dictionary<int, uint[]>();
        private readonly Dictionary<string, List<uint[]>> logs = new Dictionary<string, List<uint[]>>();
        private readonly Dictionary<string, int> cursors = new Dictionary<string, int>();
        private readonly Dictionary<uint, Queue<byte>> clients = new Dictionary<uint, Queue<byte>>();
        private readonly uint[] metrics = new uint[21];
        private readonly int[] monitor = new int[100];
        private TimeSpan clock = TimeSpan.Zero;
        private ushort lastUid;
        private byte[] lastReply = new byte[0];

        // open file operations
        private long readFno = -1, writeFno = -1, deleteFno = -1;
        private int readPos;
        private MemoryStream writing;

        // areas written in blocks and then loaded or saved
        private MemoryStream altpWrite = new MemoryStream(), virtWrite = new MemoryStream(), testWrite = new MemoryStream();
        private byte[] altpFile;
        private readonly byte[][] virtLoaded = new byte[2][], testLoaded = new byte[2][];
        private byte[] virtSaved = new byte[0];

        private long selected = -1;
        private uint msnLocked, msnxLocked, guideForever, abortPressed, remoteSup, light, pointer, parallel, anybusStatus;
        private int pmeaHosei, pmeaPower;
        private uint[] spot = new uint[0];
        private byte[] msn = new byte[8], msnx = new byte[8], anybus = new byte[328];

        public Marker(string folder)
        {
            this.folder = folder;
            SetDefaults();
            cfgDefault = (uint[])cfg.Clone();
            if (folder != null) Load();
        }

        #region Frames

        public byte[] Handle(byte[] frame, int n)
        {
            lock (sync)
            {
                Datagram req = new Datagram();
                Datagram res = new Datagram();
                if (n > req.data.Length)
                {
                    res.SetCmd(Cmd.FrameError);
                    res.Prepare();
                    return Frame(res);
                }
                Array.Copy(frame, req.data, n);
                req.dlen = n;
                if (req.isRxFrameError())
                {
                    res.SetCmd(Cmd.FrameError);
                    res.Prepare();
                    return Frame(res);
                }
                Cmd cmd = req.GetCommand();
                Subcmd sub = (Subcmd)req.data[1];
                ushort uid = req.GetUniqueID();
                res.SetCmd(cmd);
                Response code;
                bool sequence = cmd >= Cmd.SeqInit && cmd <= Cmd.SeqTerminate;
                try
                {
                    code = sequence ? Sequence(cmd, sub, res) : Dispatch(cmd, sub, req, res);
                }
                catch (IndexOutOfRangeException)
                {
                    code = Response.RANGE;
                }
                catch (ArgumentException)
                {
                    code = Response.RANGE;
                }
                res.data[1] = (byte)code;
                res.Prepare(uid);
                byte[] reply = Frame(res);
                if (!sequence)
                {
                    lastUid = uid;
                    lastReply = reply;
                }
                return reply;
            }
        }

        private static byte[] Frame(Datagram d)
        {
            byte[] b = new byte[d.dlen];
            Array.Copy(d.data, b, d.dlen);
            return b;
        }

        private static int ArgCount(Datagram req)
        {
            return (req.dlen - HEADER) / 4;
        }

        /// <summary>
        /// Request bytes that follow the first words arguments, count of them at most.
        /// </summary>
        private static byte[] Data(Datagram req, int words, int count)
        {
            int n = Math.Max(0, Math.Min(count, req.dlen - HEADER - words * 4));
            byte[] b = new byte[n];
            Array.Copy(req.data, HEADER + words * 4, b, 0, n);
            return b;
        }

        private static uint[] Args(Datagram req, int first)
        {
            uint[] w = new uint[Math.Max(0, ArgCount(req) - first)];
            for (int i = 0; i < w.Length; i++) w[i] = req.GetArg(first + i);
            return w;
        }

        private static void Put(Datagram res, params uint[] words)
        {
            foreach (uint w in words) res.SetArg(w);
        }

        private static void PutBytes(Datagram res, byte[] b, int ofs, int count)
        {
            if (count > 0) res.SetData(b, ofs, count);
        }

        private static void PutString(Datagram res, uint flags, string s, Encoding enc)
        {
            byte[] b = enc.GetBytes(s);
            res.SetArg(flags | (uint)b.Length);
            PutBytes(res, b, 0, b.Length);
        }

        #endregion

        #region Handshake

        private Response Sequence(Cmd cmd, Subcmd sub, Datagram res)
        {
            switch (cmd)
            {
                case Cmd.SeqInit:
                    if (sub == Subcmd.Get) Put(res, 0, 0);   // no console holds the link
                    return Response.OK;
                case Cmd.SeqUid:
                    Put(res, lastUid);
                    return Response.OK;
                case Cmd.SeqResend:
                    PutBytes(res, lastReply, 0, lastReply.Length);
                    return Response.OK;
                case Cmd.SeqName:
                    if (sub == Subcmd.None) PutString(res, 0, LMPD_NAME, Encoding.ASCII);
                    else if (sub == Subcmd.Get) PutString(res, 0x80000000, GetString(ConfigAddr.info_nlen, 64, Encoding.Unicode), Encoding.Unicode);
                    else
                    {
                        string name = SelectedName();
                        byte[] b = Encoding.Unicode.GetBytes(name);
                        Put(res, 0x40000000 | (uint)b.Length, (uint)Math.Max(0, selected));
                        PutBytes(res, b, 0, b.Length);
                    }
                    return Response.OK;
                case Cmd.SeqInfo:
                    byte[] s = Encoding.ASCII.GetBytes(LMPD_NAME);
                    Put(res, 1, (FPGA_VERSION << 16) | BUILD, 1, 1, (uint)s.Length);
                    PutBytes(res, s, 0, s.Length);
                    return Response.OK;
                case Cmd.SeqStatus:
                    UpdateMonitor();
                    for (int i = 0; i < 32; i++) res.SetArg((uint)monitor[i]);
                    return Response.OK;
                case Cmd.SeqTerminate:
                    return Response.OK;
                default:
                    return Response.UNIMPL;
            }
        }

        #endregion

        #region Commands

        private Response Dispatch(Cmd cmd, Subcmd sub, Datagram req, Datagram res)
        {
            uint a0 = req.GetArg(0), a1 = req.GetArg(1);
            switch (cmd)
            {
                // config
                case Cmd.SudoConfigData:
                    if (sub == Subcmd.Get) { Put(res, cfg[Word(a0)], cfg[Word(a0)] != cfgDefault[Word(a0)] ? 1u : 0u); return Response.OK; }
                    if (sub == Subcmd.Set) { cfg[Word(a0)] = a1; SaveConfig(); return Response.OK; }
                    if (sub == Subcmd.Data) { for (int i = 0; i < 1024; i++) res.SetArg(cfg[a0 * 1024 + i]); return Response.OK; }
                    return Response.UNIMPL;
                case Cmd.SudoConfigArray:
                    if (sub == Subcmd.Get) { for (uint i = 0; i < a1; i++) res.SetArg(cfg[Word(a0) + i]); return Response.OK; }
                    if (sub == Subcmd.Set) { Array.Copy(Args(req, 2), 0, cfg, Word(a0), a1); SaveConfig(); return Response.OK; }
                    return Response.UNIMPL;
                case Cmd.SudoConfigErase:
                    cfg[Word(a0)] = 0;
                    SaveConfig();
                    return Response.OK;
                case Cmd.SudoSettingApply:
                    return Response.OK;
                case Cmd.SudoModelApply:
                    var model = SystemSettingUtility.GetModelTypeOptions().FirstOrDefault(m => m.Type == GetString(ConfigAddr.model_type_setting_dlen, 7, Encoding.ASCII));
                    if (model == null) return Response.NG;
                    cfg[Word((uint)ConfigAddr.info_model)] = model.TypeNumber;
                    SaveConfig();
                    return Response.OK;
                case Cmd.SudoPowerApply:
                    var power = SystemSettingUtility.GetPowerTypeOptions().FirstOrDefault(p => p.Type == PowerTypeString());
                    if (power == null) return Response.NG;
                    cfg[Word((uint)ConfigAddr.info_power_type)] = power.TypeNumber;
                    SaveConfig();
                    return Response.OK;
                case Cmd.SudoFormat:
                    if (sub == Subcmd.Set && a0 != (uint)FormatType.head) { cfg = (uint[])cfgDefault.Clone(); SaveConfig(); }
                    return Response.OK;
                case Cmd.SudoMsn:
                    return Msn(sub, req, res);

                // communication, time and control
                case Cmd.CommVersion:
                    if (sub == Subcmd.ExGet) Put(res, (FPGA_VERSION << 16) | BUILD, 20240101, 0, 0);
                    else Put(res, (FPGA_VERSION << 16) | BUILD);
                    return Response.OK;
                case Cmd.CommNavi:
                    Put(res, 1, 0, 0, 1, 0, 0, 1, 1);
                    return Response.OK;
                case Cmd.CommSystem:
                    UpdateMonitor();
                    for (uint i = 0; i < Math.Min(a0, (uint)monitor.Length); i++) res.SetArg((uint)monitor[i]);
                    return Response.OK;
                case Cmd.TimeSystem:
                    if (sub == Subcmd.Set)
                    {
                        clock = new DateTime((int)a0, (int)a1, (int)req.GetArg(2), (int)req.GetArg(3), (int)req.GetArg(4), (int)req.GetArg(5)) - DateTime.Now;
                        return Response.OK;
                    }
                    DateTime t = DateTime.Now + clock;
                    Put(res, (uint)t.Year, (uint)t.Month, (uint)t.Day, (uint)t.Hour, (uint)t.Minute, (uint)t.Second);
                    return Response.OK;
                case Cmd.TimeReset:
                    clock = TimeSpan.Zero;
                    return Response.OK;
                case Cmd.CtrlAbort:
                    if (sub == Subcmd.Get) Put(res, abortPressed); else abortPressed = a0;
                    return Response.OK;
                case Cmd.CtrlRemote:
                    monitor[0] = (int)a0;
                    return Response.OK;
                case Cmd.CtrlReiki:
                    return Response.OK;
                case Cmd.CtrlAlarmReset:
                    monitor[1] = monitor[2] = 0;
                    return Response.OK;

                // root and area file
                case Cmd.RootUpdate:
                    return Response.OK;
                case Cmd.RootParallel:
                    parallel = a0;
                    monitor[29] = (int)a0;
                    return Response.OK;
                case Cmd.RootSerialData:
                    Put(res, 0);
                    return Response.OK;
                case Cmd.RootAltpFile:
                    return AltpFile(sub, req);
                case Cmd.RootAltpWrite:
                    return WriteBlock(altpWrite, req);
                case Cmd.RootAltpRead:
                    return ReadBlock(altpFile, req, res);
                case Cmd.RootAltpRequest:
                    return Response.OK;

                // metrics and anybus
                case Cmd.MtrxInfo:
                    metrics[(int)Datalink.MetricType.MetricTypeMainPowerTime] = (uint)(DateTime.UtcNow - started).TotalSeconds;
                    Put(res, 0, (uint)metrics.Length);
                    Put(res, metrics);
                    return Response.OK;
                case Cmd.MtrxReset:
                    if (sub == Subcmd.Set) metrics[a0] = 0;
                    return Response.OK;
                case Cmd.MtrxAutoReset:
                    return Response.OK;
                case Cmd.MtrxRemoteSup:
                    remoteSup = a0;
                    return Response.OK;
                case Cmd.MtrxAnybus:
                    if (sub == Subcmd.Set) { anybus = Data(req, 0, 328); return Response.OK; }
                    // stored layout: 8 words, ver 20, ip 4, subnet 4, mac1 8, mac2 8, name 240, gateway 4, mac 8
                    if (sub == Subcmd.Status) { Put(res, 1, 1, 0, anybusStatus, 0); PutBytes(res, anybus, 52, 8); PutBytes(res, anybus, 316, 4); return Response.OK; }
                    PutBytes(res, anybus, 0, anybus.Length);
                    return Response.OK;

                // logs
                case Cmd.LogErrorSnap: return Snap("err", res);
                case Cmd.LogErrorPage:
                case Cmd.LogErrorBlob: return Next("err", res, false);
                case Cmd.LogErrorClear: return ClearLog("err");
                case Cmd.LogTermSnap: return Snap("term", res);
                case Cmd.LogTermPage: return Next("term", res, false);
                case Cmd.LogTermClear: return ClearLog("term");
                case Cmd.LogExpansion:
                    return Expansion(sub, req, res);

                // counters
                case Cmd.CountClear:
                    if (countList.ContainsKey((int)a0)) countList[(int)a0] = new uint[countList[(int)a0].Length];
                    return Response.OK;
                case Cmd.CountSave:
                    return Response.OK;
                case Cmd.CountList:
                    return Counter(countList, sub, req, res);
                case Cmd.CountEnlist:
                    return Counter(countEnlist, sub, req, res);
                case Cmd.CountUsed:
                    Put(res, (uint)countList.Count, 9999);
                    return Response.OK;

                // file system
                case Cmd.LmfsList:
                    return List(a0, a1, res);
                case Cmd.LmfsInfo:
                    if (!files.ContainsKey(a0)) return Response.FDESC;
                    Put(res, (uint)files[a0].Length);
                    PutBytes(res, infos[a0], 0, infos[a0].Length);
                    return Response.OK;
                case Cmd.LmfsAlter:
                    if (!files.ContainsKey(a0)) return Response.FDESC;
                    infos[a0] = Data(req, 1, 496);
                    SaveFile(a0);
                    return Response.OK;
                case Cmd.LmfsTest:
                    return files.ContainsKey(a0) ? Response.OK : Response.FDESC;
                case Cmd.LmfsRead:
                    return Read(sub, a0, res);
                case Cmd.LmfsWrite:
                    return Write(sub, req);
                case Cmd.LmfsDelete:
                    return Delete(sub, a0);
                case Cmd.LmfsFix:
                    readFno = writeFno = deleteFno = -1;
                    writing = null;
                    return Response.OK;
                case Cmd.LmfsDrive:
                    long used = files.Values.Sum(f => (long)f.Length);
                    Put(res, 1, (uint)((CAPACITY - used) / 4096), (uint)(CAPACITY / 4096), (uint)(FILE_MAX - files.Count), FILE_MAX, 3);
                    Put(res, readFno >= 0 ? 1u : 0u, writeFno >= 0 ? 1u : 0u, deleteFno >= 0 ? 1u : 0u);
                    return Response.OK;
                case Cmd.FsysFormat:
                    foreach (uint f in files.Keys.ToList()) Remove(f);
                    countList.Clear();
                    countEnlist.Clear();
                    selected = -1;
                    return Response.OK;

                // operation
                case Cmd.FileSelect:
                    if (!files.ContainsKey(a0)) return Response.FDESC;
                    selected = a0;
                    return Response.OK;
                case Cmd.FileInfo:
                    bool valid = selected >= 0 && files.ContainsKey((uint)selected);
                    uint stamp = valid ? (uint)(created[(uint)selected] - new DateTime(1970, 1, 1)).TotalSeconds : 0;
                    Put(res, valid ? 1u : 0u, (uint)Math.Max(0, selected), stamp, stamp);
                    if (sub == Subcmd.ExGet)
                    {
                        byte[] b = Encoding.Unicode.GetBytes(SelectedName());
                        Put(res, 1, (uint)b.Length);
                        PutBytes(res, b, 0, b.Length);
                    }
                    return Response.OK;
                case Cmd.KadoStart: return State(selected >= 0 ? 2 : -1);
                case Cmd.KadoStop: return State(0);
                case Cmd.KadoTrig: return monitor[6] == 2 ? Response.OK : Response.DENIED;
                case Cmd.GuideStart: return State(6);
                case Cmd.GuideStop: return State(0);
                case Cmd.GuidePointer:
                    pointer = a0;
                    return Response.OK;
                case Cmd.GuideInfo:
                    Put(res, cfg[Word((uint)ConfigAddr.guide_config_speed)], cfg[Word((uint)ConfigAddr.guide_config_height)]);
                    return Response.OK;
                case Cmd.TestStart: return State(1);
                case Cmd.TestCancel: return State(0);
                case Cmd.TestResult:
                    Put(res, 0, 0, 0, 0, 0, 0, 0, 0);    // nothing was marked, so no result is valid
                    return Response.OK;
                case Cmd.TestFileWrite:
                    return WriteBlock(testWrite, req);
                case Cmd.TestFileLoad:
                    testLoaded[Math.Min(a0, 1)] = testWrite.ToArray();
                    testWrite = new MemoryStream();
                    return Response.OK;
                case Cmd.SpotParam:
                    if (sub == Subcmd.Set) { spot = Args(req, 1); return Response.OK; }
                    for (uint i = 0; i < a1; i++) res.SetArg(i < spot.Length ? spot[i] : 0);
                    return Response.OK;
                case Cmd.SpotStart: return State(9);
                case Cmd.SpotStop: return State(0);
                case Cmd.CheckStart: return State(7);
                case Cmd.CheckStop: return State(0);
                case Cmd.CheckSimulStart: return State(11);
                case Cmd.CheckSimulStop: return State(0);
                case Cmd.CheckSimulOutput:
                    monitor[16] = (int)a0;
                    monitor[17] = (int)a1;
                    return Response.OK;
                case Cmd.PmeaParam:
                    if (sub == Subcmd.Get) { Put(res, (uint)pmeaHosei); return Response.OK; }
                    if (sub == Subcmd.New) pmeaPower = (int)a0;
                    else if (sub == Subcmd.ExSet) { if (a0 != 0) pmeaHosei = (int)a1; }
                    else pmeaHosei = (int)a0;
                    return Response.OK;
                case Cmd.PmeaStartStop: return State(sub == Subcmd.Stop ? 0 : 12);
                case Cmd.PmeaResult:
                    Put(res, 0);                          // nothing was measured
                    Put(res, new uint[a0]);
                    return Response.OK;
                case Cmd.TmeaStart: return State(4);
                case Cmd.TmeaCancel: return State(0);
                case Cmd.TmeaResult:
                    Put(res, 0, 0, 0, 0, 0, 0, 0, 0);
                    return Response.OK;

                // exec and virtual files
                case Cmd.ExecLight:
                    light = a0;
                    return Response.OK;
                case Cmd.ExecHeniSens:
                    Put(res, 0, 0, 1);                    // no displacement sensor: invalid
                    return Response.OK;
                case Cmd.ExecClient:
                    return Client(sub, req, res);
                case Cmd.VirtFileWrite:
                    return WriteBlock(virtWrite, req);
                case Cmd.VirtFileLoad:
                    virtLoaded[Math.Min(a0, 1)] = virtWrite.ToArray();
                    virtWrite = new MemoryStream();
                    return Response.OK;
                case Cmd.VirtFileSave:
                    virtSaved = virtLoaded[Math.Min(a0, 1)] ?? new byte[0];
                    Put(res, (uint)virtSaved.Length);
                    return Response.OK;
                case Cmd.VirtFileRead:
                    return ReadBlock(virtSaved, req, res);

                default:
                    return Response.UNIMPL;
            }
        }

        private static uint Word(uint addr)
        {
            if ((addr & 3) != 0 || addr / 4 >= CONFIG_WORDS) throw new IndexOutOfRangeException();
            return addr / 4;
        }

        private Response State(int marking)
        {
            if (marking < 0) return Response.DENIED;
            monitor[6] = marking;
            return Response.OK;
        }

        private void UpdateMonitor()
        {
            monitor[7] = 1;                                     // ready
            monitor[9] = (int)Math.Max(0, selected);
            monitor[15] = 0;                                    // no format running
            long secs = (long)(DateTime.UtcNow + clock - new DateTime(1970, 1, 1)).TotalSeconds;
            monitor[30] = (int)(secs & 0xFFFFFFFF);
            monitor[31] = (int)(secs >> 32);
        }

        private Response Msn(Subcmd sub, Datagram req, Datagram res)
        {
            switch (sub)
            {
                case Subcmd.Get: Put(res, msnLocked); PutBytes(res, msn, 0, 8); return Response.OK;
                case Subcmd.ExGet: Put(res, msnxLocked); PutBytes(res, msnx, 0, 8); return Response.OK;
                case Subcmd.Start: guideForever = req.GetArg(0); return Response.OK;
                case Subcmd.Set:
                case Subcmd.ExSet:
                    byte[] d = Data(req, 0, 8);
                    if (d.Length < 8 || Encoding.ASCII.GetString(d, 0, 4) != "SUNX") return Response.RANGE;
                    ConfigAddr mac = sub == Subcmd.Set ? ConfigAddr.info_mac_0 : ConfigAddr.console_infox_mac_0;
                    uint[] m = { 0x00, 0xC0, 0x8F, d[5], d[6], d[7] };
                    Array.Copy(m, 0, cfg, Word((uint)mac), 6);
                    if (sub == Subcmd.Set) { msn = d; msnLocked = 1; } else { msnx = d; msnxLocked = 1; }
                    SaveConfig();
                    return Response.OK;
            }
            return Response.UNIMPL;
        }

        private Response AltpFile(Subcmd sub, Datagram req)
        {
            uint exist = Word((uint)ConfigAddr.altp_config_exist);
            if (sub == Subcmd.New) { altpFile = altpWrite.ToArray(); altpWrite = new MemoryStream(); return Response.OK; }
            if (sub == Subcmd.Clr) { altpFile = null; cfg[exist] = 0; SaveConfig(); return Response.OK; }
            // info: size, checksum, time, date, name length, name
            uint[] a = Args(req, 0);
            cfg[exist] = 1;
            cfg[Word((uint)ConfigAddr.altp_config_size)] = a[0];
            cfg[Word((uint)ConfigAddr.altp_config_checksum)] = a[1];
            cfg[Word((uint)ConfigAddr.altp_config_datetime0)] = a[2];
            cfg[Word((uint)ConfigAddr.altp_config_datetime1)] = a[3];
            cfg[Word((uint)ConfigAddr.altp_config_fnlen)] = Math.Min(a[4], 128);
            byte[] name = Data(req, 5, 128);
            uint[] w = new uint[32];
            Buffer.BlockCopy(name, 0, w, 0, name.Length);
            Array.Copy(w, 0, cfg, Word((uint)ConfigAddr.altp_config_name_0), 32);
            SaveConfig();
            return Response.OK;
        }

        /// <summary>
        /// Writes size bytes at addr of an area that is loaded or saved later.
        /// </summary>
        private static Response WriteBlock(MemoryStream area, Datagram req)
        {
            uint addr = req.GetArg(0), size = req.GetArg(1);
            area.Position = addr;
            area.Write(Data(req, 2, (int)size), 0, (int)size);
            return Response.OK;
        }

        /// <summary>
        /// Answers addr, count and bytes from addr on; LAST when nothing is left.
        /// </summary>
        private static Response ReadBlock(byte[] area, Datagram req, Datagram res)
        {
            uint addr = req.GetArg(0), max = req.GetArg(1);
            if (area == null || addr >= area.Length) return Response.LAST;
            int n = (int)Math.Min(max, area.Length - addr);
            Put(res, addr, (uint)n);
            PutBytes(res, area, (int)addr, n);
            return Response.OK;
        }

        private Response Client(Subcmd sub, Datagram req, Datagram res)
        {
            uint client = req.GetArg(0);
            switch (sub)
            {
                case Subcmd.Open: clients[client] = new Queue<byte>(); return Response.OK;
                case Subcmd.Close: clients.Remove(client); return Response.OK;
                case Subcmd.Set:
                    if (!clients.ContainsKey(client)) return Response.FDESC;
                    foreach (byte b in Data(req, 2, (int)req.GetArg(1))) clients[client].Enqueue(b);
                    return Response.OK;
                case Subcmd.Get:
                    if (!clients.ContainsKey(client)) return Response.FDESC;
                    Queue<byte> q = clients[client];
                    byte[] d = new byte[Math.Min(q.Count, (int)req.GetArg(1))];
                    for (int i = 0; i < d.Length; i++) d[i] = q.Dequeue();
                    Put(res, (uint)d.Length);
                    PutBytes(res, d, 0, d.Length);
                    return Response.OK;
                case Subcmd.BroadcastSend: return Response.OK;              // no other unit listens here
                case Subcmd.BroadcastCount: Put(res, 0); return Response.OK;
                case Subcmd.BroadcastData: return Response.RANGE;
            }
            return Response.UNIMPL;
        }

        private Response Counter(Dictionary<int, uint[]> table, Subcmd sub, Datagram req, Datagram res)
        {
            int fileno = (int)req.GetArg(0);
            if (sub == Subcmd.Set) { table[fileno] = Args(req, 1); return Response.OK; }
            uint[] v;
            table.TryGetValue(fileno, out v);
            for (uint i = 0; i < req.GetArg(1); i++) res.SetArg(v != null && i < v.Length ? v[i] : 0);
            return Response.OK;
        }

        #endregion

        #region Logs

        private List<uint[]> Log(string name)
        {
            if (!logs.ContainsKey(name)) logs[name] = new List<uint[]>();
            return logs[name];
        }

        private Response Snap(string name, Datagram res)
        {
            cursors[name] = 0;
            Put(res, (uint)Log(name).Count);
            return Response.OK;
        }

        /// <summary>
        /// The next entry after the last snapshot: its index, for flash logs its record count, and
        /// its words.
        /// </summary>
        private Response Next(string name, Datagram res, bool records)
        {
            int i;
            cursors.TryGetValue(name, out i);
            if (i >= Log(name).Count) return Response.LAST;
            cursors[name] = i + 1;
            Put(res, (uint)i);
            if (records) Put(res, 1);
            Put(res, Log(name)[i]);
            return Response.OK;
        }

        private Response ClearLog(string name)
        {
            Log(name).Clear();
            cursors[name] = 0;
            return Response.OK;
        }

        private Response Expansion(Subcmd sub, Datagram req, Datagram res)
        {
            switch (sub)
            {
                case Subcmd.LerlogSnap: return Snap("ler", res);
                case Subcmd.LerlogBlob: return Next("ler", res, false);
                case Subcmd.PmealogSnap: return Snap("pmea", res);
                case Subcmd.PmealogClear: return ClearLog("pmea");
                case Subcmd.PmealogPage: return Page("pmea", req, res);
                case Subcmd.PcorlogSnap: return Snap("pcor", res);
                case Subcmd.PcorlogClear: return ClearLog("pcor");
                case Subcmd.PcorlogPage: return Page("pcor", req, res);
                case Subcmd.FllogSnap: return Snap("fl", res);
                case Subcmd.FllogClear: return ClearLog("fl");
                case Subcmd.FllogBlob: return Next("fl", res, true);
                case Subcmd.CmblogSnap: return Snap("cmb", res);
                case Subcmd.CmblogClear: return ClearLog("cmb");
                case Subcmd.CmblogBlob: return Next("cmb", res, false);
                case Subcmd.ShutlogClear: ClearLog("shut1"); return ClearLog("shut2");
                case Subcmd.Shut1logSnap: return Snap("shut1", res);
                case Subcmd.Shut1logBlob: return Next("shut1", res, false);
                case Subcmd.Shut2logSnap: return Snap("shut2", res);
                case Subcmd.Shut2logBlob: return Next("shut2", res, false);
                case Subcmd.SsumlogClear: ClearLog("ssum1"); return ClearLog("ssum2");
                case Subcmd.Ssum1logSnap: return Snap("ssum1", res);
                case Subcmd.Ssum1logBlob: return Next("ssum1", res, false);
                case Subcmd.Ssum2logSnap: return Snap("ssum2", res);
                case Subcmd.Ssum2logBlob: return Next("ssum2", res, false);
                case Subcmd.MentlogSnap: return Snap("ment", res);
                case Subcmd.MentlogClear: return ClearLog("ment");
                case Subcmd.MentlogBlob: return Next("ment", res, false);
                case Subcmd.LaslogBlob:
                    Put(res, 0);                          // the laser unit has logged nothing
                    return Response.OK;
            }
            return Response.UNIMPL;
        }

        /// <summary>
        /// Records index to index+count of a measurement log as bytes; LAST past the end.
        /// </summary>
        private Response Page(string name, Datagram req, Datagram res)
        {
            int index = (int)req.GetArg(0), count = (int)req.GetArg(1), max = (int)req.GetArg(2);
            List<uint[]> log = Log(name);
            List<byte> bytes = new List<byte>();
            int n = 0;
            for (int i = index; i < log.Count && n < count && bytes.Count + log[i].Length * 4 <= max; i++, n++)
            {
                foreach (uint w in log[i]) bytes.AddRange(BitConverter.GetBytes(w));
            }
            Put(res, (uint)n, (uint)bytes.Count);
            PutBytes(res, bytes.ToArray(), 0, bytes.Count);
            return index + n >= log.Count ? Response.LAST : Response.OK;
        }

        #endregion

        #region Files

        private Response List(uint page, uint size, Datagram res)
        {
            byte[] table = new byte[size];
            for (int i = 0; i < table.Length; i++) table[i] = 0xFF;
            uint first = page * size * 8;
            foreach (uint f in files.Keys)
            {
                if (f >= first && f < first + size * 8) table[(f - first) / 8] &= (byte)~(1 << (int)((f - first) % 8));
            }
            PutBytes(res, table, 0, table.Length);
            return Response.OK;
        }

        private Response Read(Subcmd sub, uint fno, Datagram res)
        {
            switch (sub)
            {
                case Subcmd.Open:
                    if (!files.ContainsKey(fno)) return Response.FDESC;
                    readFno = fno;
                    readPos = 0;
                    return Response.OK;
                case Subcmd.Data:
                    if (readFno < 0 || !files.ContainsKey((uint)readFno)) return Response.FDESC;
                    byte[] f = files[(uint)readFno];
                    if (readPos >= f.Length) return Response.LAST;
                    int n = (int)Math.Min(fno, (uint)(f.Length - readPos));   // fno holds the chunk size here
                    Put(res, (uint)n);
                    PutBytes(res, f, readPos, n);
                    readPos += n;
                    return Response.OK;
                case Subcmd.Close:
                    readFno = -1;
                    return Response.OK;
            }
            return Response.UNIMPL;
        }

        private Response Write(Subcmd sub, Datagram req)
        {
            switch (sub)
            {
                case Subcmd.Open:
                    if (req.GetArg(0) >= FILE_MAX) return Response.RANGE;
                    if (writeFno >= 0) return Response.DENIED;
                    writeFno = req.GetArg(0);
                    writing = new MemoryStream();
                    return Response.OK;
                case Subcmd.Data:
                    if (writeFno < 0) return Response.FDESC;
                    uint size = req.GetArg(0);
                    if (files.Values.Sum(x => (long)x.Length) + writing.Length + size > CAPACITY) return Response.NOMEM;
                    writing.Write(Data(req, 1, (int)size), 0, (int)size);
                    return Response.OK;
                case Subcmd.Close:
                    if (writeFno < 0) return Response.FDESC;
                    uint fno = (uint)writeFno;
                    byte[] info = new byte[496];
                    byte[] given = Data(req, 0, 496);
                    Array.Copy(given, info, given.Length);
                    files[fno] = writing.ToArray();
                    infos[fno] = info;
                    created[fno] = DateTime.UtcNow;
                    writeFno = -1;
                    writing = null;
                    SaveFile(fno);
                    return Response.OK;
            }
            return Response.UNIMPL;
        }

        private Response Delete(Subcmd sub, uint fno)
        {
            switch (sub)
            {
                case Subcmd.Open:
                    if (!files.ContainsKey(fno)) return Response.FDESC;
                    deleteFno = fno;
                    return Response.OK;
                case Subcmd.Data:
                    if (deleteFno < 0) return Response.FDESC;
                    Remove((uint)deleteFno);
                    return Response.LAST;
                case Subcmd.Close:
                    deleteFno = -1;
                    return Response.OK;
            }
            return Response.UNIMPL;
        }

        private void Remove(uint fno)
        {
            files.Remove(fno);
            infos.Remove(fno);
            created.Remove(fno);
            countList.Remove((int)fno);
            countEnlist.Remove((int)fno);
            if (selected == fno) selected = -1;
            if (folder != null)
            {
                File.Delete(Path.Combine(folder, fno + ".bin"));
                File.Delete(Path.Combine(folder, fno + ".info"));
            }
        }

        private string SelectedName()
        {
            if (selected < 0 || !infos.ContainsKey((uint)selected)) return string.Empty;
            byte[] info = infos[(uint)selected];
            return Encoding.Unicode.GetString(info, 16, Math.Min((int)BitConverter.ToUInt16(info, 6), 256));
        }

        #endregion

        #region Config defaults and the folder

        private void SetString(ConfigAddr dlen, int words, Encoding enc, string s)
        {
            byte[] b = enc.GetBytes(s);
            uint[] w = new uint[words];
            Buffer.BlockCopy(b, 0, w, 0, Math.Min(b.Length, words * 4));
            cfg[Word((uint)dlen)] = (uint)Math.Min(b.Length, words * 4);
            Array.Copy(w, 0, cfg, Word((uint)dlen) + 1, words);
        }

        private string GetString(ConfigAddr dlen, int words, Encoding enc)
        {
            byte[] b = new byte[words * 4];
            Buffer.BlockCopy(cfg, (int)Word((uint)dlen) * 4 + 4, b, 0, b.Length);
            return enc.GetString(b, 0, (int)Math.Min(cfg[Word((uint)dlen)], (uint)b.Length));
        }

        private string PowerTypeString()
        {
            byte[] b = new byte[16];
            Buffer.BlockCopy(cfg, (int)Word((uint)ConfigAddr.power_type_setting_data_0) * 4, b, 0, 16);
            return Encoding.ASCII.GetString(b).TrimEnd('\0');
        }

        /// <summary>
        /// The factory state: model, names, serials, MAC, version and guide settings.
        /// </summary>
        private void SetDefaults()
        {
            var model = SystemSettingUtility.GetModelTypeOptions().First(m => m.Type == MODEL);
            var names = SystemSettingUtility.GetModelNames(MODEL);
            var power = SystemSettingUtility.GetPowerTypeOptions().Last();
            cfg[Word((uint)ConfigAddr.info_model)] = model.TypeNumber;
            cfg[Word((uint)ConfigAddr.info_power_type)] = power.TypeNumber;
            byte[] p = Encoding.ASCII.GetBytes(power.Type);
            Buffer.BlockCopy(p, 0, cfg, (int)Word((uint)ConfigAddr.power_type_setting_data_0) * 4, Math.Min(16, p.Length));
            SetString(ConfigAddr.model_type_setting_dlen, 7, Encoding.ASCII, MODEL);
            SetString(ConfigAddr.ctrl_modelname_dlen, 7, Encoding.ASCII, names.ControllerName ?? "");
            SetString(ConfigAddr.head_modelname_dlen, 7, Encoding.ASCII, names.HeadName ?? "");
            SetString(ConfigAddr.lunit_modelname_dlen, 7, Encoding.ASCII, names.LunitName ?? "");
            SetString(ConfigAddr.manufacture_info_serial_main_dlen, 4, Encoding.ASCII, "0000-0001");
            SetString(ConfigAddr.manufacture_info_lot_main_dlen, 2, Encoding.ASCII, "1V");
            SetString(ConfigAddr.manufacture_info_serial_head_dlen, 4, Encoding.ASCII, "0000-0001");
            SetString(ConfigAddr.manufacture_info_lot_head_dlen, 2, Encoding.ASCII, "1V");
            SetString(ConfigAddr.info_nlen, 64, Encoding.Unicode, "MARKER");
            Array.Copy(new uint[] { 0x00, 0xC0, 0x8F, 0x00, 0x00, 0x01 }, 0, cfg, Word((uint)ConfigAddr.info_mac_0), 6);
            Array.Copy(new uint[] { 127, 0, 0, 1, 255, 0, 0, 0 }, 0, cfg, Word((uint)ConfigAddr.ipaddr_config_addr_0), 8);
            cfg[Word((uint)ConfigAddr.guide_config_speed)] = 1000;
            cfg[Word((uint)ConfigAddr.guide_config_height)] = 0;
            cfg[Word((uint)ConfigAddr.DF_DEVICE_VERSION)] = (FPGA_VERSION << 16) | BUILD;
            cfg[Word((uint)ConfigAddr.info_version_main)] = (FPGA_VERSION << 16) | BUILD;
        }

        private void Load()
        {
            Directory.CreateDirectory(folder);
            string c = Path.Combine(folder, "config.bin");
            if (File.Exists(c)) Buffer.BlockCopy(File.ReadAllBytes(c), 0, cfg, 0, CONFIG_WORDS * 4);
            foreach (string f in Directory.GetFiles(folder, "*.bin"))
            {
                uint fno;
                if (!uint.TryParse(Path.GetFileNameWithoutExtension(f), out fno)) continue;
                files[fno] = File.ReadAllBytes(f);
                string i = Path.ChangeExtension(f, ".info");
                infos[fno] = File.Exists(i) ? File.ReadAllBytes(i) : new byte[496];
                created[fno] = File.GetCreationTimeUtc(f);
            }
        }

        private void SaveConfig()
        {
            if (folder == null) return;
            byte[] b = new byte[CONFIG_WORDS * 4];
            Buffer.BlockCopy(cfg, 0, b, 0, b.Length);
            File.WriteAllBytes(Path.Combine(folder, "config.bin"), b);
        }

        private void SaveFile(uint fno)
        {
            if (folder == null) return;
            File.WriteAllBytes(Path.Combine(folder, fno + ".bin"), files[fno]);
            File.WriteAllBytes(Path.Combine(folder, fno + ".info"), infos[fno]);
        }

        #endregion
    }
}
