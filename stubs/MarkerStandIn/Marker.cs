// Stand-in for the laser marker: the device state behind MarkerStandIn's listener. It answers each
// request VeltaLor.Commands sends with the reply layout Commands reads, from what earlier requests
// stored: files, config words, counters and the area file. It marks nothing, so its logs are empty.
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
    /// One marker's state. Handle takes one unescaped request frame, with the connection it came
    /// on, and returns the reply frame.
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
        private readonly Dictionary<int, uint[]> countList = new Dictionary<int, uint[]>();
        private readonly Dictionary<int, uint[]> countEnlist = new Dictionary<int, uint[]>();
        private readonly uint[] metrics = new uint[21];
        private readonly int[] monitor = new int[100];

        // the connection whose frame is being handled
        private Channel ch;

        // the area file, written in blocks and then saved
        private MemoryStream altpWrite = new MemoryStream();
        private byte[] altpFile;

        private byte[] anybus = new byte[328];

        public Marker(string folder)
        {
            this.folder = folder;
            SetDefaults();
            cfgDefault = (uint[])cfg.Clone();
            if (folder != null) Load();
        }

        #region Frames

        /// <summary>
        /// What one connection has open: its file reads, writes and deletes, and its last reply.
        /// </summary>
        public class Channel
        {
            internal ushort lastUid;
            internal byte[] lastReply = new byte[0];
            internal long readFno = -1, writeFno = -1, deleteFno = -1;
            internal int readPos;
            internal MemoryStream writing;
        }

        public byte[] Handle(byte[] frame, int n, Channel channel)
        {
            lock (sync)
            {
                ch = channel;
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
                    ch.lastUid = uid;
                    ch.lastReply = reply;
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
                    Put(res, ch.lastUid);
                    return Response.OK;
                case Cmd.SeqResend:
                    PutBytes(res, ch.lastReply, 0, ch.lastReply.Length);
                    return Response.OK;
                case Cmd.SeqName:
                    if (sub == Subcmd.None) PutString(res, 0, LMPD_NAME, Encoding.ASCII);
                    else PutString(res, 0x80000000, GetString(ConfigAddr.info_nlen, 64, Encoding.Unicode), Encoding.Unicode);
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
                case Cmd.SudoSettingApply:
                    return Response.OK;

                // communication, time and control
                case Cmd.CommVersion:
                    Put(res, (FPGA_VERSION << 16) | BUILD);
                    return Response.OK;
                case Cmd.CommNavi:
                    Put(res, 1, 0, 0, 1, 0, 0, 1, 1);
                    return Response.OK;
                case Cmd.CommSystem:
                    UpdateMonitor();
                    for (uint i = 0; i < Math.Min(a0, (uint)monitor.Length); i++) res.SetArg((uint)monitor[i]);
                    return Response.OK;
                case Cmd.TimeSystem:
                    DateTime t = DateTime.Now;
                    Put(res, (uint)t.Year, (uint)t.Month, (uint)t.Day, (uint)t.Hour, (uint)t.Minute, (uint)t.Second);
                    return Response.OK;
                case Cmd.CtrlAbort:
                    Put(res, 0);                          // the abort switch is not pressed
                    return Response.OK;

                // root and area file
                case Cmd.RootUpdate:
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
                case Cmd.MtrxAutoReset:
                    return Response.OK;
                case Cmd.MtrxAnybus:
                    if (sub == Subcmd.Set) { anybus = Data(req, 0, 328); return Response.OK; }
                    // stored layout: 8 words, ver 20, ip 4, subnet 4, mac1 8, mac2 8, name 240, gateway 4, mac 8
                    if (sub == Subcmd.Status) { Put(res, 1, 1, 0, 0, 0); PutBytes(res, anybus, 52, 8); PutBytes(res, anybus, 316, 4); return Response.OK; }
                    PutBytes(res, anybus, 0, anybus.Length);
                    return Response.OK;

                // logs
                case Cmd.LogErrorSnap:
                case Cmd.LogTermSnap:
                    Put(res, 0);                          // no entries
                    return Response.OK;
                case Cmd.LogExpansion:
                    return Expansion(sub, res);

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
                case Cmd.LmfsTest:
                    return files.ContainsKey(a0) ? Response.OK : Response.FDESC;
                case Cmd.LmfsRead:
                    return Read(sub, a0, res);
                case Cmd.LmfsWrite:
                    return Write(sub, req);
                case Cmd.LmfsDelete:
                    return Delete(sub, a0);
                case Cmd.LmfsFix:
                    ch.readFno = ch.writeFno = ch.deleteFno = -1;
                    ch.writing = null;
                    return Response.OK;
                case Cmd.LmfsDrive:
                    long used = files.Values.Sum(f => (long)f.Length);
                    Put(res, 1, (uint)((CAPACITY - used) / 4096), (uint)(CAPACITY / 4096), (uint)(FILE_MAX - files.Count), FILE_MAX, 3);
                    Put(res, ch.readFno >= 0 ? 1u : 0u, ch.writeFno >= 0 ? 1u : 0u, ch.deleteFno >= 0 ? 1u : 0u);
                    return Response.OK;

                // operation: the stand-in selects and loads no file for marking
                case Cmd.FileInfo:
                    Put(res, 0, 0, 0, 0);
                    if (sub == Subcmd.ExGet) Put(res, 1, 0);
                    return Response.OK;
                case Cmd.VirtFileSave:
                    Put(res, 0);
                    return Response.OK;
                case Cmd.VirtFileRead:
                    return Response.LAST;

                default:
                    return Response.UNIMPL;
            }
        }

        private static uint Word(uint addr)
        {
            if ((addr & 3) != 0 || addr / 4 >= CONFIG_WORDS) throw new IndexOutOfRangeException();
            return addr / 4;
        }

        private void UpdateMonitor()
        {
            monitor[7] = 1;                                     // ready
            monitor[15] = 0;                                    // no format running
            long secs = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            monitor[30] = (int)(secs & 0xFFFFFFFF);
            monitor[31] = (int)(secs >> 32);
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
        /// Writes size bytes at addr of an area that is saved later.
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

        /// <summary>
        /// The stand-in marks nothing, so every log it is asked for is empty.
        /// </summary>
        private Response Expansion(Subcmd sub, Datagram res)
        {
            switch (sub)
            {
                case Subcmd.LerlogSnap:
                case Subcmd.PmealogSnap:
                case Subcmd.PcorlogSnap:
                case Subcmd.FllogSnap:
                case Subcmd.CmblogSnap:
                case Subcmd.Shut1logSnap:
                case Subcmd.Shut2logSnap:
                case Subcmd.Ssum1logSnap:
                case Subcmd.Ssum2logSnap:
                case Subcmd.MentlogSnap:
                case Subcmd.LaslogBlob:
                    Put(res, 0);
                    return Response.OK;
            }
            return Response.UNIMPL;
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
                    ch.readFno = fno;
                    ch.readPos = 0;
                    return Response.OK;
                case Subcmd.Data:
                    if (ch.readFno < 0 || !files.ContainsKey((uint)ch.readFno)) return Response.FDESC;
                    byte[] f = files[(uint)ch.readFno];
                    if (ch.readPos >= f.Length) return Response.LAST;
                    int n = (int)Math.Min(fno, (uint)(f.Length - ch.readPos));   // fno holds the chunk size here
                    Put(res, (uint)n);
                    PutBytes(res, f, ch.readPos, n);
                    ch.readPos += n;
                    return Response.OK;
                case Subcmd.Close:
                    ch.readFno = -1;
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
                    if (ch.writeFno >= 0) return Response.DENIED;
                    ch.writeFno = req.GetArg(0);
                    ch.writing = new MemoryStream();
                    return Response.OK;
                case Subcmd.Data:
                    if (ch.writeFno < 0) return Response.FDESC;
                    uint size = req.GetArg(0);
                    if (files.Values.Sum(x => (long)x.Length) + ch.writing.Length + size > CAPACITY) return Response.NOMEM;
                    ch.writing.Write(Data(req, 1, (int)size), 0, (int)size);
                    return Response.OK;
                case Subcmd.Close:
                    if (ch.writeFno < 0) return Response.FDESC;
                    uint fno = (uint)ch.writeFno;
                    byte[] info = new byte[496];
                    byte[] given = Data(req, 0, 496);
                    Array.Copy(given, info, given.Length);
                    files[fno] = ch.writing.ToArray();
                    infos[fno] = info;
                    ch.writeFno = -1;
                    ch.writing = null;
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
                    ch.deleteFno = fno;
                    return Response.OK;
                case Subcmd.Data:
                    if (ch.deleteFno < 0) return Response.FDESC;
                    Remove((uint)ch.deleteFno);
                    return Response.LAST;
                case Subcmd.Close:
                    ch.deleteFno = -1;
                    return Response.OK;
            }
            return Response.UNIMPL;
        }

        private void Remove(uint fno)
        {
            files.Remove(fno);
            infos.Remove(fno);
            countList.Remove((int)fno);
            countEnlist.Remove((int)fno);
            if (folder != null)
            {
                File.Delete(Path.Combine(folder, fno + ".bin"));
                File.Delete(Path.Combine(folder, fno + ".info"));
            }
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
