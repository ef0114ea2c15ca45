/*
 * Wraps each device operation as one request and reply. Call builds a Datagram from a Cmd, a
 * Subcmd, 32-bit argument words and an optional byte payload, passes it with an empty reply to the
 * inherited Exchange, and returns the reply's Response. Public methods then pick values out of the
 * reply with GetArg or with the Words, Bytes and Field helpers, which bound their copies by the
 * reply length and the destination size. Config numbers, strings and byte arrays are all stored as
 * words through SudoConfigData and SudoConfigArray. Multi-call operations such as file reads,
 * writes and deletes, log snapshots with their blob or page fetches, and broadcasts with their
 * result reads rely on the caller making the calls in order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VeltaLor
{
    /// <summary>
    /// One unit found on USB, as ListUsbDevices reports it without keeping the link open.
    /// </summary>
    public class USB_DEVICE
    {
        public bool valid;
        public string lmpdname;
        public string markerName;
        public uint main_version;
        public uint link_status;
        public bool ex_supported;
        public uint cxlink;
        public int[] status;
    }

    /// <summary>
    /// The device command layer. Every request goes out through Datalink's Exchange as the Cmd and
    /// Subcmd its name gives, with its values as 32-bit arguments and any bytes after them; the
    /// reply carries the Response in byte 1, then its values as arguments in the order the out
    /// parameters are listed, then any bytes. Reads in chunks end with Response.LAST. The Sudo
    /// getters and setters of names, serials, addresses and power values read and write the
    /// config words that ConfigAddr names.
    /// </summary>
    public partial class Commands : Datalink
    {
        /// <summary>
        /// GetConfigFlag bits.
        /// </summary>
        public const int Readable = 1;
        /// <summary>
        /// The bits combine, so GetConfigFlag returns 3 when both hold.
        /// </summary>
        public const int Writable = 2;

        /// <summary>
        /// WordCount and Bytes subtract this from dlen, so argument word i starts at data offset 8
        /// + 4*i.
        /// </summary>
        const int HEADER = 8;           // Datagram header bytes before the first argument
        /// <summary>
        /// ReadChunk, LmfsReadData and ExecClientRead cap their requests at this size, whatever the
        /// caller's buffer holds.
        /// </summary>
        const int CHUNK_MAX = 4096;     // largest byte block one reply carries

        public Commands() : base()
        {
        }

        public Commands(bool debug) : base()
        {
            DbgEnable(debug);
        }

        #region Exchange helpers

        /// <summary>
        /// The one place requests are built. Arguments go in array order, which is the wire order,
        /// and a payload is attached only when data is non-null and dcnt &gt; 0. rmsg is always
        /// assigned. CommxVersion, GetConfigString, ReadChunk and LmfsReadData assign outputs only
        /// on OK; others fill them from the reply whatever the Response.
        /// </summary>
        private Response Call(out Datagram rmsg, Cmd cmd, Subcmd subcmd, uint[] args, byte[] data, int dofs, int dcnt)
        {
            Datagram smsg = new Datagram();
            smsg.SetCmd(cmd);
            smsg.SetSubcmd(subcmd);
            if (args != null)
            {
                foreach (uint a in args) smsg.SetArg(a);
            }
            if (data != null && dcnt > 0) smsg.SetData(data, dofs, dcnt);
            rmsg = new Datagram();
            Exchange(smsg, rmsg);
            rmsg.ResetIndex();
            return rmsg.GetResponse();
        }

        private Response Call(out Datagram rmsg, Cmd cmd, Subcmd subcmd, params uint[] args)
        {
            return Call(out rmsg, cmd, subcmd, args, null, 0, 0);
        }

        /// <summary>
        /// For commands whose reply carries only a Response; the reply Datagram is dropped.
        /// </summary>
        private Response Call(Cmd cmd, Subcmd subcmd, params uint[] args)
        {
            return Call(out Datagram _, cmd, subcmd, args, null, 0, 0);
        }

        /// <summary>
        /// Number of argument words in a reply.
        /// </summary>
        private static int WordCount(Datagram r)
        {
            // dlen counts the header, so dlen 20 gives (20 - 8) / 4 = 3 words. Integer division
            // drops a trailing partial word, and Math.Max keeps a reply shorter than the header at
            // 0.
            return Math.Max(0, (r.dlen - HEADER) / 4);
        }

        /// <summary>
        /// Copies reply words from argument index first into dst; returns how many were copied.
        /// </summary>
        private static int Words(Datagram r, int first, uint[] dst)
        {
            if (dst == null) return 0;
            // n is capped by the destination and by the words left after first. If first is past
            // the end, n is negative, the loop does nothing and 0 is returned. Example: 3 reply
            // words, first 1 and a 5-entry dst copy 2.
            int n = Math.Min(dst.Length, WordCount(r) - first);
            for (int i = 0; i < n; i++) dst[i] = r.GetArg(first + i);
            return Math.Max(0, n);
        }

        private static int Words(Datagram r, int first, int[] dst)
        {
            if (dst == null) return 0;
            int n = Math.Min(dst.Length, WordCount(r) - first);
            // The same bounds apply here; each word is cast to int, so 0xFFFFFFFF reads as -1.
            for (int i = 0; i < n; i++) dst[i] = (int)r.GetArg(first + i);
            return Math.Max(0, n);
        }

        /// <summary>
        /// Copies up to count reply bytes that start after the first words arguments.
        /// </summary>
        private static int Bytes(Datagram r, int words, byte[] dst, int dofs, int count)
        {
            if (dst == null) return 0;
            // Three limits apply: the count asked for, the room in dst after dofs, and the reply
            // bytes left after the header and the skipped words. Example: dlen 30 and words 1
            // leave 30 - 8 - 4 = 18 bytes, so count 8 copies 8.
            int n = Math.Min(Math.Min(count, dst.Length - dofs), r.dlen - HEADER - words * 4);
            // A zero or negative limit, such as count 0 or words past the end, copies nothing.
            if (n <= 0) return 0;
            Array.Copy(r.data, HEADER + words * 4, dst, dofs, n);
            return n;
        }

        private static uint[] ToWords(int[] values)
        {
            // A null array gives an empty result; negative values keep their bit pattern, so -1
            // becomes 0xFFFFFFFF.
            uint[] w = new uint[values == null ? 0 : values.Length];
            for (int i = 0; i < w.Length; i++) w[i] = (uint)values[i];
            return w;
        }

        private static uint[] Join(uint[] head, uint[] tail)
        {
            // head must not be null, since its Length is read, while a null tail adds nothing.
            // Used to put fixed arguments ahead of a caller's array.
            uint[] w = new uint[head.Length + (tail == null ? 0 : tail.Length)];
            head.CopyTo(w, 0);
            if (tail != null) tail.CopyTo(w, head.Length);
            return w;
        }

        #endregion

        #region Config (Sudo)

        public Response SudoConfigData(ConfigAddr addr, out int data)
        {
            // Returns only the value; the override mark is discarded.
            return SudoConfigData(addr, out data, out int _);
        }

        /// <summary>
        /// overrided is the device's mark for a value changed from its default.
        /// </summary>
        public Response SudoConfigData(ConfigAddr addr, out int data, out int overrided)
        {
            Response r = Call(out Datagram res, Cmd.SudoConfigData, Subcmd.Get, (uint)addr);
            // data and overrided are the reply's first two words.
            data = (int)res.GetArg(0);
            overrided = (int)res.GetArg(1);
            return r;
        }

        public Response SudoConfigData(ConfigAddr addr, int data)
        {
            // The value goes as its 32-bit pattern after the address.
            return Call(Cmd.SudoConfigData, Subcmd.Set, (uint)addr, (uint)data);
        }

        public Response SudoConfigArrayGet(ConfigAddr addr, int dcnt, uint[] data)
        {
            // Asks for dcnt words from addr. The reply words start at argument 0 with no count
            // word, and at most data.Length of them are kept, so a longer data keeps its extra
            // entries and a null data gets nothing.
            Response r = Call(out Datagram res, Cmd.SudoConfigArray, Subcmd.Get, (uint)addr, (uint)dcnt);
            Words(res, 0, data);
            return r;
        }

        public Response SudoConfigArraySet(ConfigAddr addr, int dcnt, uint[] data)
        {
            // Exactly dcnt words follow the address and count, so data needs at least dcnt entries
            // or Array.Copy throws. Example: dcnt 3 sends [addr, 3, d0, d1, d2].
            uint[] words = new uint[dcnt];
            Array.Copy(data, words, dcnt);
            return Call(Cmd.SudoConfigArray, Subcmd.Set, Join(new uint[] { (uint)addr, (uint)dcnt }, words));
        }

        /// <summary>
        /// Reads one 1024-word page of the config block.
        /// </summary>
        public Response SudoConfigPageGet(uint page, uint[] data)
        {
            // This uses SudoConfigData's command with Subcmd.Data and the page number as the only
            // argument; a data shorter than the page keeps only its first words.
            Response r = Call(out Datagram res, Cmd.SudoConfigData, Subcmd.Data, page);
            Words(res, 0, data);
            return r;
        }

        public Response SudoConfigErase(ConfigAddr addr)
        {
            return Call(Cmd.SudoConfigErase, Subcmd.Set, (uint)addr);
        }

        public Response SudoSettingApply(SettingApplyType type)
        {
            return Call(Cmd.SudoSettingApply, Subcmd.Set, (uint)type);
        }

        public Response SudoModelApply()
        {
            return Call(Cmd.SudoModelApply, Subcmd.Set);
        }

        public Response SudoPowerApply()
        {
            return Call(Cmd.SudoPowerApply, Subcmd.Set);
        }

        public Response SudoFormat(FormatType type)
        {
            return Call(Cmd.SudoFormat, Subcmd.Set, (uint)type);
        }

        public Response SudoFormatx(FormatTypex type)
        {
            // Sends the same command as SudoFormat, with Subcmd.ExSet in place of Set.
            return Call(Cmd.SudoFormat, Subcmd.ExSet, (uint)type);
        }

        /// <summary>
        /// locked is 1 once the main board's MAC has been written; mac gets the 8 bytes last written.
        /// </summary>
        public Response SudoMsn(out uint locked, byte[] mac)
        {
            Response r = Call(out Datagram res, Cmd.SudoMsn, Subcmd.Get);
            locked = res.GetArg(0);
            // The bytes follow the one word locked, so they start at data offset 12; a shorter mac
            // gets fewer and a null mac none.
            Bytes(res, 1, mac, 0, 8);
            return r;
        }

        public Response SudoMsnx(out uint lockedx, byte[] macx)
        {
            // The reply layout is the same as SudoMsn's, requested with Subcmd.ExGet.
            Response r = Call(out Datagram res, Cmd.SudoMsn, Subcmd.ExGet);
            lockedx = res.GetArg(0);
            Bytes(res, 1, macx, 0, 8);
            return r;
        }

        public Response SudoMsn(byte[] msn)
        {
            // Sent as payload only, with no argument words. msn must not be null since its Length
            // is read, and an empty msn sends no payload.
            return Call(out Datagram _, Cmd.SudoMsn, Subcmd.Set, null, msn, 0, msn.Length);
        }

        public Response SudoMsnx(byte[] msn)
        {
            return Call(out Datagram _, Cmd.SudoMsn, Subcmd.ExSet, null, msn, 0, msn.Length);
        }

        public Response SudoSetGuideRunForever(int enable)
        {
            // Uses the SudoMsn command with Subcmd.Start, with enable as the one argument.
            return Call(Cmd.SudoMsn, Subcmd.Start, (uint)enable);
        }

        /// <summary>
        /// Reads count words that hold one byte each.
        /// </summary>
        private Response GetConfigBytes(ConfigAddr addr, byte[] dst, int count)
        {
            uint[] w = new uint[count];
            Response r = SudoConfigArrayGet(addr, count, w);
            // Each word's low 8 bits become one byte. Bytes past dst.Length are dropped, and dst
            // entries past count stay unchanged. Example: words 0x1C0 and 0x12 give bytes 0xC0 and
            // 0x12.
            for (int i = 0; i < count && i < dst.Length; i++) dst[i] = (byte)w[i];
            return r;
        }

        private Response SetConfigBytes(ConfigAddr addr, byte[] src, int count)
        {
            uint[] w = new uint[count];
            // Words past src.Length stay 0, so a short src still sends count words, padded with
            // zeros.
            for (int i = 0; i < count && i < src.Length; i++) w[i] = src[i];
            return SudoConfigArraySet(addr, count, w);
        }

        /// <summary>
        /// Reads a string stored as a length word (dlen) followed by words data words.
        /// </summary>
        private Response GetConfigString(ConfigAddr dlen, int words, Encoding enc, out string s)
        {
            uint[] w = new uint[words + 1];
            // Word 0 is the byte length, and the text follows, four bytes to a word in the uint
            // array's memory order as Buffer.BlockCopy copies it (low byte first on little-endian
            // hosts).
            Response r = SudoConfigArrayGet(dlen, words + 1, w);
            byte[] b = new byte[words * 4];
            Buffer.BlockCopy(w, 4, b, 0, b.Length);
            // A length word larger than the buffer is clipped. Example: words 2 with a length of
            // 40 decodes only 8 bytes, and a length of 5 decodes the first 5.
            int n = (int)Math.Min(w[0], (uint)b.Length);
            // On any Response other than OK, the string comes back empty.
            s = (r == Response.OK) ? enc.GetString(b, 0, n) : string.Empty;
            return r;
        }

        private Response SetConfigString(ConfigAddr dlen, int words, Encoding enc, string s)
        {
            byte[] b = enc.GetBytes(s ?? string.Empty);
            // Text longer than words*4 bytes is cut to that many, and the length word records what
            // was kept. Example: "ABCDEFGHIJ" with words 2 stores length 8 and "ABCDEFGH". Unused
            // words stay 0, and words+1 words are always sent.
            int n = Math.Min(b.Length, words * 4);
            uint[] w = new uint[words + 1];
            w[0] = (uint)n;
            Buffer.BlockCopy(b, 0, w, 4, n);
            return SudoConfigArraySet(dlen, words + 1, w);
        }

        private Response GetNumber(ConfigAddr addr, out uint value)
        {
            Response r = SudoConfigData(addr, out int v);
            // The signed config value keeps its bits as uint, so -1 becomes 4294967295.
            value = (uint)v;
            return r;
        }

        public Response SudoGetModelNumber(out uint modelNumber) { return GetNumber(ConfigAddr.info_model, out modelNumber); }
        public Response SudoGetPowerTypeNumber(out uint powerTypeNumber) { return GetNumber(ConfigAddr.info_power_type, out powerTypeNumber); }
        /// <summary>
        /// Each getter and its setter pass the same length address and word count, so a setter's
        /// cut and a getter's read cover the same bytes: 7 words hold up to 28 ASCII characters, 4
        /// words 16, and 2 words 8.
        /// </summary>
        public Response SudoGetModelType(out string modelType) { return GetConfigString(ConfigAddr.model_type_setting_dlen, 7, Encoding.ASCII, out modelType); }
        public Response SudoGetMainSerial(out string mainSerial) { return GetConfigString(ConfigAddr.manufacture_info_serial_main_dlen, 4, Encoding.ASCII, out mainSerial); }
        public Response SudoGetMainLot(out string mainLot) { return GetConfigString(ConfigAddr.manufacture_info_lot_main_dlen, 2, Encoding.ASCII, out mainLot); }
        public Response SudoGetHeadSerial(out string headSerial) { return GetConfigString(ConfigAddr.manufacture_info_serial_head_dlen, 4, Encoding.ASCII, out headSerial); }
        public Response SudoGetHeadLot(out string headLot) { return GetConfigString(ConfigAddr.manufacture_info_lot_head_dlen, 2, Encoding.ASCII, out headLot); }
        public Response SudoGetLunitSerial(out string lunitSerial) { return GetConfigString(ConfigAddr.manufacture_infox_serial_lunit_dlen, 4, Encoding.ASCII, out lunitSerial); }
        public Response SudoGetLunitLot(out string lunitLot) { return GetConfigString(ConfigAddr.manufacture_infox_lot_lunit_dlen, 2, Encoding.ASCII, out lunitLot); }
        public Response SudoGetCtrlModelname(out string ctrlModelName) { return GetConfigString(ConfigAddr.ctrl_modelname_dlen, 7, Encoding.ASCII, out ctrlModelName); }
        public Response SudoGetHeadModelname(out string headModelName) { return GetConfigString(ConfigAddr.head_modelname_dlen, 7, Encoding.ASCII, out headModelName); }
        public Response SudoGetLunitModelname(out string lunitModelName) { return GetConfigString(ConfigAddr.lunit_modelname_dlen, 7, Encoding.ASCII, out lunitModelName); }
        public Response SudoGetMainUnitSerial(out string mainUnitSerial) { return GetConfigString(ConfigAddr.manufacture_unitinfo_serial_main_dlen, 4, Encoding.ASCII, out mainUnitSerial); }
        public Response SudoGetMainUnitLot(out string mainUnitLot) { return GetConfigString(ConfigAddr.manufacture_unitinfo_lot_main_dlen, 2, Encoding.ASCII, out mainUnitLot); }
        public Response SudoGetHeadUnitSerial(out string headUnitSerial) { return GetConfigString(ConfigAddr.manufacture_unitinfo_serial_head_dlen, 4, Encoding.ASCII, out headUnitSerial); }
        public Response SudoGetHeadUnitLot(out string headUnitLot) { return GetConfigString(ConfigAddr.manufacture_unitinfo_lot_head_dlen, 2, Encoding.ASCII, out headUnitLot); }
        public Response SudoGetLunitUnitSerial(out string lunitUnitSerial) { return GetConfigString(ConfigAddr.manufacture_unitinfo_serial_lunit_dlen, 4, Encoding.ASCII, out lunitUnitSerial); }
        public Response SudoGetLunitUnitLot(out string lunitUnitLot) { return GetConfigString(ConfigAddr.manufacture_unitinfo_lot_lunit_dlen, 2, Encoding.ASCII, out lunitUnitLot); }
        /// <summary>
        /// ASCII encoding turns characters outside ASCII into '?' before the byte length is taken.
        /// SudoSetUsername stores UTF-16 instead, so its 64 words (256 bytes) hold up to 128
        /// characters and longer names are cut.
        /// </summary>
        public Response SudoSetModelType(string name) { return SetConfigString(ConfigAddr.model_type_setting_dlen, 7, Encoding.ASCII, name); }
        public Response SudoSetMainSerial(string name) { return SetConfigString(ConfigAddr.manufacture_info_serial_main_dlen, 4, Encoding.ASCII, name); }
        public Response SudoSetMainLot(string name) { return SetConfigString(ConfigAddr.manufacture_info_lot_main_dlen, 2, Encoding.ASCII, name); }
        public Response SudoSetHeadSerial(string name) { return SetConfigString(ConfigAddr.manufacture_info_serial_head_dlen, 4, Encoding.ASCII, name); }
        public Response SudoSetHeadLot(string name) { return SetConfigString(ConfigAddr.manufacture_info_lot_head_dlen, 2, Encoding.ASCII, name); }
        public Response SudoSetLunitSerial(string name) { return SetConfigString(ConfigAddr.manufacture_infox_serial_lunit_dlen, 4, Encoding.ASCII, name); }
        public Response SudoSetLunitLot(string name) { return SetConfigString(ConfigAddr.manufacture_infox_lot_lunit_dlen, 2, Encoding.ASCII, name); }

        /// <summary>
        /// The marker name, in the same words LmpdUsername reads back.
        /// </summary>
        public Response SudoSetUsername(string username) { return SetConfigString(ConfigAddr.info_nlen, 64, Encoding.Unicode, username); }

        /// <summary>
        /// The power type is 16 ASCII bytes without a length word; unused bytes are zero.
        /// </summary>
        public Response SudoGetPowerType(out string powerType)
        {
            // The value is read from config words starting at power_type_setting_data_0.
            uint[] w = new uint[4];
            Response r = SudoConfigArrayGet(ConfigAddr.power_type_setting_data_0, 4, w);
            byte[] b = new byte[16];
            Buffer.BlockCopy(w, 0, b, 0, 16);
            // The four words are reinterpreted as 16 bytes, and trailing \0 bytes are trimmed, so
            // a full 16-character value needs no terminator.
            powerType = Encoding.ASCII.GetString(b).TrimEnd('\0');
            return r;
        }

        public Response SudoSetPowerType(string powerType)
        {
            byte[] b = new byte[16];
            byte[] s = Encoding.ASCII.GetBytes(powerType ?? string.Empty);
            // Longer strings are cut to 16 bytes and shorter ones left zero-filled, the padding
            // the getter trims.
            Array.Copy(s, b, Math.Min(16, s.Length));
            uint[] w = new uint[4];
            Buffer.BlockCopy(b, 0, w, 0, 16);
            return SudoConfigArraySet(ConfigAddr.power_type_setting_data_0, 4, w);
        }

        /// <summary>
        /// Fills at most 6 bytes of the array, fewer when it is shorter.
        /// </summary>
        public Response SudoGetMac(byte[] mac) { return GetConfigBytes(ConfigAddr.info_mac_0, mac, 6); }
        public Response SudoGetMacx(byte[] macx) { return GetConfigBytes(ConfigAddr.console_infox_mac_0, macx, 6); }

        public Response SudoSetIpAddress(byte[] ipaddr, byte[] netmask, byte[] gateway)
        {
            // The three writes go in order and stop at the first Response that is not OK, so a
            // failed netmask write leaves the address already sent and the gateway untouched.
            // Arrays shorter than 4 bytes are padded with zeros.
            Response r = SetConfigBytes(ConfigAddr.ipaddr_config_addr_0, ipaddr, 4);
            if (r == Response.OK) r = SetConfigBytes(ConfigAddr.ipaddr_config_subnet_0, netmask, 4);
            if (r == Response.OK) r = SetConfigBytes(ConfigAddr.ipaddr_config_gateway_0, gateway, 4);
            return r;
        }

        /// <summary>
        /// Each power setter sends exactly 4 words, so its array needs at least 4 entries for
        /// SudoConfigArraySet's copy; negative values keep their bit patterns.
        /// </summary>
        public Response SudoSetAltpPowerValue(int[] power_value) { return SudoConfigArraySet(ConfigAddr.altp_config_power_value_0, 4, ToWords(power_value)); }
        public Response SudoSetAltpDefPowerValue(int[] def_power_value) { return SudoConfigArraySet(ConfigAddr.altp_config_def_power_value_0, 4, ToWords(def_power_value)); }
        public Response SudoSetAltpPowerCorner(int[] power_corner) { return SudoConfigArraySet(ConfigAddr.altp_config_power_corner_0, 4, ToWords(power_corner)); }
        public Response SudoSetAltpDefPowerCorner(int[] def_power_corner) { return SudoConfigArraySet(ConfigAddr.altp_config_def_power_corner_0, 4, ToWords(def_power_corner)); }
        public Response SudoSetAltpPowerCurve(int[] power_curve) { return SudoConfigArraySet(ConfigAddr.altp_config_power_curve_0, 4, ToWords(power_curve)); }
        public Response SudoSetAltpDefPowerCurve(int[] def_power_curve) { return SudoConfigArraySet(ConfigAddr.altp_config_def_power_curve_0, 4, ToWords(def_power_curve)); }

        /// <summary>
        /// Needs no link: every address ConfigAddr names inside the block can be read and written.
        /// </summary>
        public int GetConfigFlag(ConfigAddr addr)
        {
            // Answers from the enum alone, with no exchange. Any defined ConfigAddr below
            // dummy_last gets 3; dummy_last itself, anything after it and undefined casts get 0.
            if (addr < ConfigAddr.dummy_last && Enum.IsDefined(typeof(ConfigAddr), addr))
            {
                return Readable | Writable;
            }
            return 0;
        }

        #endregion

        #region Communication, time and control

        public Response CommVersion(out uint version)
        {
            Response r = Call(out Datagram res, Cmd.CommVersion, Subcmd.Get);
            version = res.GetArg(0);
            return r;
        }

        public Response CommxVersion(ref uint version, ref uint updateDate, ref uint crcValue, ref uint sectionType)
        {
            Response r = Call(out Datagram res, Cmd.CommVersion, Subcmd.ExGet);
            // Unlike most getters here, the ref values change only on OK, so callers keep their
            // own values after a failure.
            if (r == Response.OK)
            {
                version = res.GetArg(0);
                updateDate = res.GetArg(1);
                crcValue = res.GetArg(2);
                sectionType = res.GetArg(3);
            }
            return r;
        }

        /// <summary>
        /// The lowest and the recommended Navi versions the device works with, and the marking file
        /// versions.
        /// </summary>
        public Response CommNavi(out uint min_major, out uint min_minor, out uint min_build,
            out uint rec_major, out uint rec_minor, out uint rec_build, out uint min_markfile, out uint rec_markfile)
        {
            Response r = Call(out Datagram res, Cmd.CommNavi, Subcmd.Get);
            // The eight words arrive in parameter order: three for the minimum version, three for
            // the recommended one, then the two marking file values.
            min_major = res.GetArg(0);
            min_minor = res.GetArg(1);
            min_build = res.GetArg(2);
            rec_major = res.GetArg(3);
            rec_minor = res.GetArg(4);
            rec_build = res.GetArg(5);
            min_markfile = res.GetArg(6);
            rec_markfile = res.GetArg(7);
            return r;
        }

        /// <summary>
        /// Fills args with the device's monitor words (word 15 is nonzero while a format runs).
        /// </summary>
        public Response MonitorPoll(int[] args)
        {
            // args.Length is sent as the number of words wanted and also limits how many are kept;
            // args must not be null.
            Response r = Call(out Datagram res, Cmd.CommSystem, Subcmd.Status, (uint)args.Length);
            Words(res, 0, args);
            return r;
        }

        /// <summary>
        /// Reads the clock as year, month, day, hour, minute, second.
        /// </summary>
        public Response TimeSystem(uint[] datetime)
        {
            Response r = Call(out Datagram res, Cmd.TimeSystem, Subcmd.Get);
            // datetime needs six entries for all fields; a shorter array keeps only the first
            // ones.
            Words(res, 0, datetime);
            return r;
        }

        public Response TimeSystem(uint year, uint month, uint day, uint hour, uint min, uint sec)
        {
            // The argument order matches the getter's word order, so a read value can be written
            // back field by field.
            return Call(Cmd.TimeSystem, Subcmd.Set, year, month, day, hour, min, sec);
        }

        public Response TimeReset()
        {
            return Call(Cmd.TimeReset, Subcmd.Set);
        }

        public Response CtrlAbort(out int pressed)
        {
            Response r = Call(out Datagram res, Cmd.CtrlAbort, Subcmd.Get);
            pressed = (int)res.GetArg(0);
            return r;
        }

        /// <summary>
        /// Each control has its own Cmd, and pressed is sent as its one argument.
        /// </summary>
        public Response CtrlAbort(int pressed) { return Call(Cmd.CtrlAbort, Subcmd.Set, (uint)pressed); }
        public Response CtrlRemote(int pressed) { return Call(Cmd.CtrlRemote, Subcmd.Set, (uint)pressed); }
        public Response CtrlReiki(int pressed) { return Call(Cmd.CtrlReiki, Subcmd.Set, (uint)pressed); }
        public Response CtrlAlarmReset(int pressed) { return Call(Cmd.CtrlAlarmReset, Subcmd.Set, (uint)pressed); }

        #endregion

        #region Root and area (altp) file

        public Response RootUpdate() { return Call(Cmd.RootUpdate, Subcmd.Set); }
        public Response RootParallel(uint parallel_in) { return Call(Cmd.RootParallel, Subcmd.Set, parallel_in); }

        public Response RootSerialData(int index, out int size, byte[] data)
        {
            // data.Length is sent as the byte limit. Reply word 0 gives the byte count and the
            // bytes follow it, so size is what was actually copied and can be less than that word
            // when data is shorter.
            Response r = Call(out Datagram res, Cmd.RootSerialData, Subcmd.Get, (uint)index, (uint)data.Length);
            size = Bytes(res, 1, data, 0, (int)res.GetArg(0));
            return r;
        }

        /// <summary>
        /// Stores what RootAltpWrite sent as the area file.
        /// </summary>
        public Response RootAltpFileSave() { return Call(Cmd.RootAltpFile, Subcmd.New); }
        public Response RootAltpFileDelete() { return Call(Cmd.RootAltpFile, Subcmd.Clr); }
        /// <summary>
        /// Both requests share one command; the argument 0 or 1 is the only difference.
        /// </summary>
        public Response RootAltpRequestCoord() { return Call(Cmd.RootAltpRequest, Subcmd.Set, 0); }
        public Response RootAltpRequestPower() { return Call(Cmd.RootAltpRequest, Subcmd.Set, 1); }

        public Response RootAltpWriteInfo(uint size, uint checksum, uint t0, uint t1, uint fnlen, byte[] name)
        {
            // The five numbers precede the name bytes; fnlen is sent as an argument and also sets
            // how many bytes of name are attached, none when it is 0.
            return Call(out Datagram _, Cmd.RootAltpFile, Subcmd.Set, new uint[] { size, checksum, t0, t1, fnlen }, name, 0, (int)fnlen);
        }

        public Response RootAltpWrite(uint addr, uint size, byte[] data)
        {
            // size is sent as an argument and also sets how many bytes from the start of data are
            // attached.
            return Call(out Datagram _, Cmd.RootAltpWrite, Subcmd.Set, new uint[] { addr, size }, data, 0, (int)size);
        }

        /// <summary>
        /// Reads up to size bytes from addr; addr and size come back as the device answered.
        /// Response.LAST means nothing is left.
        /// </summary>
        public Response RootAltpRead(ref uint addr, ref uint size, byte[] data)
        {
            return ReadChunk(Cmd.RootAltpRead, ref addr, ref size, data);
        }

        private Response ReadChunk(Cmd cmd, ref uint addr, ref uint size, byte[] data)
        {
            // Asks for the smallest of size, the buffer length and CHUNK_MAX; for example size
            // 10000 with an 8192-byte buffer asks for 4096.
            uint want = Math.Min(Math.Min(size, (uint)data.Length), CHUNK_MAX);
            Response r = Call(out Datagram res, cmd, Subcmd.Get, addr, want);
            // On OK, reply word 0 gives the address served, word 1 the byte count, and the bytes
            // start after those two words, so size becomes the bytes actually copied. On any other
            // Response, LAST included, addr and size keep their input values.
            if (r == Response.OK)
            {
                addr = res.GetArg(0);
                size = (uint)Bytes(res, 2, data, 0, (int)res.GetArg(1));
            }
            return r;
        }

        #endregion

        #region Metrics and Anybus

        public Response MtrxInfo(out uint mode, out uint dcnt, uint[] data)
        {
            Response r = Call(out Datagram res, Cmd.MtrxInfo, Subcmd.Get);
            mode = res.GetArg(0);
            // mode and dcnt are the first two words, and data gets the words from 2 onward; dcnt
            // is read from the reply, not from how many data received.
            dcnt = res.GetArg(1);
            Words(res, 2, data);
            return r;
        }

        public Response MtrxReset(MetricType type) { return Call(Cmd.MtrxReset, Subcmd.Set, (uint)type); }

        /// <summary>
        /// Clears the maintenance notice of the metric rather than its value.
        /// </summary>
        public Response MtrxResetMaintenance(MetricType type) { return Call(Cmd.MtrxReset, Subcmd.Clr, (uint)type); }
        public Response MtrxAutoReset() { return Call(Cmd.MtrxAutoReset, Subcmd.Set); }
        public Response MtrxRemoteSup(uint sup) { return Call(Cmd.MtrxRemoteSup, Subcmd.Set, sup); }

        public Response MtrxAnybusStatus(out AnybusStatus status)
        {
            Response r = Call(out Datagram res, Cmd.MtrxAnybus, Subcmd.Status);
            status = new AnybusStatus();
            // A word cursor walks the reply: five words, then three 4-byte fields through Field,
            // each moving the cursor one word.
            int w = 0;
            status.cmdver = res.GetArg(w++);
            status.type = res.GetArg(w++);
            status.handle_status = res.GetArg(w++);
            status.anybus_status = res.GetArg(w++);
            status.network_status = res.GetArg(w++);
            status.ip = Field(res, ref w, 4);
            status.subnet = Field(res, ref w, 4);
            status.gateway = Field(res, ref w, 4);
            return r;
        }

        public Response MtrxAnybusGet(out AnybusSetup config)
        {
            Response r = Call(out Datagram res, Cmd.MtrxAnybus, Subcmd.Get);
            config = new AnybusSetup();
            int w = 0;
            config.cmdver = res.GetArg(w++);
            config.type = res.GetArg(w++);
            config.manufacturer = res.GetArg(w++);
            config.size = res.GetArg(w++);
            config.dhcp = (int)res.GetArg(w++);
            config.serial = res.GetArg(w++);
            config.in_size = (int)res.GetArg(w++);
            config.out_size = (int)res.GetArg(w++);
            // After eight words come byte fields of 20, 4, 4, 8, 8, 240, 4 and 8 bytes, filling
            // argument words 8 to 81; this order must match the payload MtrxAnybusSet builds.
            config.ver = Field(res, ref w, 20);
            config.ip = Field(res, ref w, 4);
            config.subnet = Field(res, ref w, 4);
            config.mac1 = Field(res, ref w, 8);
            config.mac2 = Field(res, ref w, 8);
            config.name = Field(res, ref w, 240);
            config.gateway = Field(res, ref w, 4);
            config.mac = Field(res, ref w, 8);
            return r;
        }

        public Response MtrxAnybusSet(AnybusSetup config)
        {
            // The 296 bytes are 20+4+4+8+8+240+4+8, the eight fields in the order MtrxAnybusGet
            // reads them.
            byte[] b = new byte[296];
            int o = 0;
            foreach (var f in new[] { Tuple.Create(config.ver, 20), Tuple.Create(config.ip, 4), Tuple.Create(config.subnet, 4),
                Tuple.Create(config.mac1, 8), Tuple.Create(config.mac2, 8), Tuple.Create(config.name, 240),
                Tuple.Create(config.gateway, 4), Tuple.Create(config.mac, 8) })
            {
                // A null field leaves zeros and a longer one is cut, but o always advances by the
                // full width, so later fields stay at fixed offsets.
                if (f.Item1 != null) Array.Copy(f.Item1, 0, b, o, Math.Min(f.Item1.Length, f.Item2));
                o += f.Item2;
            }
            // The eight scalar words go as arguments ahead of the byte block, in the same order
            // the getter reads them.
            uint[] w = { config.cmdver, config.type, config.manufacturer, config.size, (uint)config.dhcp,
                config.serial, (uint)config.in_size, (uint)config.out_size };
            return Call(out Datagram _, Cmd.MtrxAnybus, Subcmd.Set, w, b, 0, b.Length);
        }

        /// <summary>
        /// Takes a byte field of size bytes from argument word w on, and moves w past it.
        /// </summary>
        private static byte[] Field(Datagram r, ref int w, int size)
        {
            byte[] b = new byte[size];
            Bytes(r, w, b, 0, size);
            // Every width passed in is a multiple of 4, so size / 4 moves the cursor exactly past
            // the field. A short reply leaves the rest of b as zeros.
            w += size / 4;
            return b;
        }

        #endregion

        #region Logs

        private Response Snap(Cmd cmd, Subcmd subcmd, out int count)
        {
            Response r = Call(out Datagram res, cmd, subcmd);
            // count is the reply's first word; the matching Blob or page call then fetches
            // entries.
            count = (int)res.GetArg(0);
            return r;
        }

        /// <summary>
        /// Fetches the next entry after the last Snap; the reply gives its index and words.
        /// </summary>
        private Response Blob(Cmd cmd, Subcmd subcmd, out int index, uint[] blob)
        {
            // blob.Length is sent as the number of words wanted, 0 for null. index is reply word
            // 0, and the entry's words start at word 1.
            Response r = Call(out Datagram res, cmd, subcmd, (uint)(blob == null ? 0 : blob.Length));
            index = (int)res.GetArg(0);
            Words(res, 1, blob);
            return r;
        }

        private Response PageByte(Subcmd subcmd, int index, int get_num, byte[] data, out int result_num)
        {
            // Asks for get_num records from index within data.Length bytes. result_num is word 0,
            // the byte count word 1, and the bytes follow from word 2.
            Response r = Call(out Datagram res, Cmd.LogExpansion, subcmd, (uint)index, (uint)get_num, (uint)data.Length);
            result_num = (int)res.GetArg(0);
            Bytes(res, 2, data, 0, (int)res.GetArg(1));
            return r;
        }

        public Response LogErrorSnap(out int total) { return Snap(Cmd.LogErrorSnap, Subcmd.Get, out total); }
        public Response LogErrorBlob(out int index, uint[] blob) { return Blob(Cmd.LogErrorBlob, Subcmd.Get, out index, blob); }
        public Response LogErrorClear() { return Call(Cmd.LogErrorClear, Subcmd.Clr); }
        public Response LogTermSnap(out int total) { return Snap(Cmd.LogTermSnap, Subcmd.Get, out total); }
        public Response LogTermClear() { return Call(Cmd.LogTermClear, Subcmd.Clr); }

        /// <summary>
        /// An entry of the error log: 20 words, the time as seconds since 1970 UTC.
        /// </summary>
        public Response LogErrorPage(out int index, out ErrorLogEntry entry)
        {
            // Twenty words go through Blob, and each field takes one word by position. Words a
            // short reply did not fill stay 0.
            uint[] w = new uint[20];
            Response r = Blob(Cmd.LogErrorPage, Subcmd.Get, out index, w);
            entry = new ErrorLogEntry
            {
                log_version = w[0], type = w[1], error = w[2], suberror = w[3], model = w[4],
                file_number = (int)w[5], file_valid = w[6], file_created = w[7], file_modified = w[8],
                time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(w[9]),
                subsec = (int)w[10], exec_status = w[11], term_in = w[12], term_out = w[13],
                io_in = w[14], io_out = w[15], analog_0 = w[16], analog_1 = w[17], analog_2 = w[18], analog_3 = w[19],
            };
            return r;
        }

        public Response LogTermPage(out int index, out uint[] data)
        {
            Response r = Call(out Datagram res, Cmd.LogTermPage, Subcmd.Get);
            index = (int)res.GetArg(0);
            // No length is requested. data is sized from the reply, one word fewer than it carries
            // since word 0 is the index, and an empty reply gives an empty array.
            data = new uint[Math.Max(0, WordCount(res) - 1)];
            Words(res, 1, data);
            return r;
        }

        /// <summary>
        /// The expansion logs all share Cmd.LogExpansion and differ only by Subcmd; each snapshot
        /// gives a count, then a Blob or PageByte call reads entries.
        /// </summary>
        public Response LerLogSnap(out int total) { return Snap(Cmd.LogExpansion, Subcmd.LerlogSnap, out total); }
        public Response LerLogBlob(out int index, uint[] blob) { return Blob(Cmd.LogExpansion, Subcmd.LerlogBlob, out index, blob); }
        public Response PmeaLogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.PmealogSnap, out count); }
        public Response PmeaLogClear() { return Call(Cmd.LogExpansion, Subcmd.PmealogClear); }
        public Response PmeaLogPageByte(int index, int get_num, byte[] data, out int result_num) { return PageByte(Subcmd.PmealogPage, index, get_num, data, out result_num); }
        public Response PcorLogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.PcorlogSnap, out count); }
        public Response PcorLogClear() { return Call(Cmd.LogExpansion, Subcmd.PcorlogClear); }
        public Response PcorLogPageByte(int index, int get_num, byte[] data, out int result_num) { return PageByte(Subcmd.PcorlogPage, index, get_num, data, out result_num); }
        public Response FlLogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.FllogSnap, out count); }
        public Response CmblogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.CmblogSnap, out count); }
        public Response CmblogBlob(out int index, uint[] blob) { return Blob(Cmd.LogExpansion, Subcmd.CmblogBlob, out index, blob); }
        public Response Shut1LogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.Shut1logSnap, out count); }
        public Response Shut1LogBlob(out int index, uint[] blob) { return Blob(Cmd.LogExpansion, Subcmd.Shut1logBlob, out index, blob); }
        public Response Shut2LogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.Shut2logSnap, out count); }
        public Response Shut2LogBlob(out int index, uint[] blob) { return Blob(Cmd.LogExpansion, Subcmd.Shut2logBlob, out index, blob); }
        public Response Ssum1LogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.Ssum1logSnap, out count); }
        public Response Ssum1LogBlob(out int index, uint[] blob) { return Blob(Cmd.LogExpansion, Subcmd.Ssum1logBlob, out index, blob); }
        public Response Ssum2LogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.Ssum2logSnap, out count); }
        public Response Ssum2LogBlob(out int index, uint[] blob) { return Blob(Cmd.LogExpansion, Subcmd.Ssum2logBlob, out index, blob); }
        public Response MentlogSnap(out int count) { return Snap(Cmd.LogExpansion, Subcmd.MentlogSnap, out count); }
        public Response MentlogBlob(out int index, uint[] blob) { return Blob(Cmd.LogExpansion, Subcmd.MentlogBlob, out index, blob); }

        /// <summary>
        /// record_cnt is the number of records packed in the returned blob.
        /// </summary>
        public Response FlLogBlob(out int index, out int record_cnt, uint[] blob)
        {
            // The layout is like Blob's, but record_cnt takes word 1, so the words start at 2;
            // blob must not be null here.
            Response r = Call(out Datagram res, Cmd.LogExpansion, Subcmd.FllogBlob, (uint)blob.Length);
            index = (int)res.GetArg(0);
            record_cnt = (int)res.GetArg(1);
            Words(res, 2, blob);
            return r;
        }

        public Response LasLogBlob(out int size, byte[] blob)
        {
            Response r = Call(out Datagram res, Cmd.LogExpansion, Subcmd.LaslogBlob, (uint)blob.Length);
            // Bytes rather than words: word 0 gives the length, the bytes follow it, and size is
            // what fit into blob.
            size = Bytes(res, 1, blob, 0, (int)res.GetArg(0));
            return r;
        }

        #endregion

        #region Counters

        public Response CountClear(int fileno) { return Call(Cmd.CountClear, Subcmd.Set, (uint)fileno); }
        public Response CountSave(int fileno) { return Call(Cmd.CountSave, Subcmd.Set, (uint)fileno); }
        /// <summary>
        /// fileno goes first and the caller's words after it; a null data sends only fileno.
        /// </summary>
        public Response CountListSet(int fileno, uint[] data) { return Call(Cmd.CountList, Subcmd.Set, Join(new uint[] { (uint)fileno }, data)); }
        public Response CountEnlistSet(int fileno, uint[] data) { return Call(Cmd.CountEnlist, Subcmd.Set, Join(new uint[] { (uint)fileno }, data)); }

        public Response CountListGet(int fileno, uint[] data)
        {
            // Asks for data.Length words for fileno, and the reply words start at 0 with no count
            // word.
            Response r = Call(out Datagram res, Cmd.CountList, Subcmd.Get, (uint)fileno, (uint)data.Length);
            Words(res, 0, data);
            return r;
        }

        public Response CountEnlistGet(int fileno, uint[] data)
        {
            Response r = Call(out Datagram res, Cmd.CountEnlist, Subcmd.Get, (uint)fileno, (uint)data.Length);
            Words(res, 0, data);
            return r;
        }

        public Response CountUsed(out uint used, out uint max)
        {
            Response r = Call(out Datagram res, Cmd.CountUsed, Subcmd.Get);
            used = res.GetArg(0);
            max = res.GetArg(1);
            return r;
        }

        #endregion

        #region File system (lmfs)

        /// <summary>
        /// One page of the file table: a bit per file number, set while the number is unused.
        /// </summary>
        public Response LmfsList(uint page, byte[] data)
        {
            Response r = Call(out Datagram res, Cmd.LmfsList, Subcmd.Get, page, (uint)data.Length);
            // The reply bytes after the header are copied as they are, at most data.Length of
            // them, so with a bit per file number a 64-byte page covers 512 numbers.
            Bytes(res, 0, data, 0, data.Length);
            return r;
        }

        /// <summary>
        /// fsz is the file's size in bytes; data gets the information record the file was closed
        /// with.
        /// </summary>
        public Response LmfsInfo(uint fno, out uint fsz, byte[] data)
        {
            Response r = Call(out Datagram res, Cmd.LmfsInfo, Subcmd.Get, fno);
            fsz = res.GetArg(0);
            // fsz is word 0, and the record bytes follow it, up to data.Length.
            Bytes(res, 1, data, 0, data.Length);
            return r;
        }

        public Response LmfsAlter(uint fno, byte[] info)
        {
            // fno is the one argument and info is sent as payload; an empty info sends none.
            return Call(out Datagram _, Cmd.LmfsAlter, Subcmd.Set, new uint[] { fno }, info, 0, info.Length);
        }

        /// <summary>
        /// Response.OK when the file exists.
        /// </summary>
        public Response LmfsTest(uint fno) { return Call(Cmd.LmfsTest, Subcmd.Get, fno); }

        /// <summary>
        /// A read is opened here, drained with LmfsReadData and ended with LmfsReadClose.
        /// </summary>
        public Response LmfsReadOpen(uint fno) { return Call(Cmd.LmfsRead, Subcmd.Open, fno); }
        public Response LmfsReadClose() { return Call(Cmd.LmfsRead, Subcmd.Close); }

        /// <summary>
        /// The next chunk of the open file; Response.LAST once all of it has been read.
        /// </summary>
        public Response LmfsReadData(out uint size, byte[] data)
        {
            Response r = Call(out Datagram res, Cmd.LmfsRead, Subcmd.Data, (uint)Math.Min(data.Length, CHUNK_MAX));
            // The request asks for at most 4096 bytes and no more than data holds. size is 0 for
            // every Response other than OK, LAST included.
            size = (r == Response.OK) ? (uint)Bytes(res, 1, data, 0, (int)res.GetArg(0)) : 0;
            return r;
        }

        public Response LmfsWriteOpen(uint fno) { return Call(Cmd.LmfsWrite, Subcmd.Open, fno); }

        public Response LmfsWriteData(uint size, byte[] data)
        {
            // size is sent as an argument and also sets how many bytes from the start of data are
            // attached.
            return Call(out Datagram _, Cmd.LmfsWrite, Subcmd.Data, new uint[] { size }, data, 0, (int)size);
        }

        /// <summary>
        /// Ends the write and keeps the file with its information record.
        /// </summary>
        public Response LmfsWriteClose(byte[] info)
        {
            // info goes as payload with no argument words.
            return Call(out Datagram _, Cmd.LmfsWrite, Subcmd.Close, null, info, 0, info.Length);
        }

        /// <summary>
        /// Drops whatever read, write or delete is still open, leaving the files as they were.
        /// </summary>
        public Response LmfsFix(uint fdnum) { return Call(Cmd.LmfsFix, Subcmd.Set, fdnum); }

        /// <summary>
        /// A delete is opened here, advanced with LmfsDeleteData until it returns LAST, and ended
        /// with LmfsDeleteClose.
        /// </summary>
        public Response LmfsDeleteOpen(uint fno) { return Call(Cmd.LmfsDelete, Subcmd.Open, fno); }

        /// <summary>
        /// Response.LAST once the file is gone.
        /// </summary>
        public Response LmfsDeleteData() { return Call(Cmd.LmfsDelete, Subcmd.Data); }
        public Response LmfsDeleteClose() { return Call(Cmd.LmfsDelete, Subcmd.Close); }

        public Response LmfsDrive(out uint fsid, out uint fcsz, out uint tcsz, out uint ffsz, out uint tfsz, out uint fdcnt, uint[] fdsts)
        {
            Response r = Call(out Datagram res, Cmd.LmfsDrive, Subcmd.Get);
            fsid = res.GetArg(0);
            fcsz = res.GetArg(1);
            tcsz = res.GetArg(2);
            ffsz = res.GetArg(3);
            tfsz = res.GetArg(4);
            fdcnt = res.GetArg(5);
            // Six words come first, and fdsts gets the words from 6 onward, as many as it holds.
            Words(res, 6, fdsts);
            return r;
        }

        /// <summary>
        /// Erases every file; MonitorPoll word 15 stays nonzero until the format is done.
        /// </summary>
        public Response FsysFormat() { return Call(Cmd.FsysFormat, Subcmd.Set); }

        #endregion

        #region Marking operation (kado, guide, test, spot, check, pmea, tmea)

        public Response FileSelect(int fno) { return Call(Cmd.FileSelect, Subcmd.Set, (uint)fno); }

        /// <summary>
        /// The selected file: whether it is valid, its number and its created and modified stamps.
        /// </summary>
        public Response FileStatus(out int valid, out int fno, out int created, out int modified)
        {
            Response r = Call(out Datagram res, Cmd.FileInfo, Subcmd.Get);
            valid = (int)res.GetArg(0);
            fno = (int)res.GetArg(1);
            created = (int)res.GetArg(2);
            modified = (int)res.GetArg(3);
            return r;
        }

        /// <summary>
        /// As FileStatus, plus the selected file's name bytes (dcnt of them) when supported.
        /// </summary>
        public Response FileInfoExtended(out int valid, out int fno, out int created, out int modified, out bool supported, out int dcnt, byte[] data)
        {
            // data.Length is sent as the byte limit. Words 0 to 3 match FileStatus and word 4 is
            // the support flag.
            Response r = Call(out Datagram res, Cmd.FileInfo, Subcmd.ExGet, (uint)data.Length);
            valid = (int)res.GetArg(0);
            fno = (int)res.GetArg(1);
            created = (int)res.GetArg(2);
            modified = (int)res.GetArg(3);
            supported = res.GetArg(4) != 0;
            // Word 5 gives the byte count, and the name bytes begin after six words, at data
            // offset 32; dcnt is what was actually copied.
            dcnt = Bytes(res, 6, data, 0, (int)res.GetArg(5));
            return r;
        }

        public Response KadoStart() { return Call(Cmd.KadoStart, Subcmd.Start); }
        public Response KadoStop() { return Call(Cmd.KadoStop, Subcmd.Stop); }
        public Response KadoTrig() { return Call(Cmd.KadoTrig, Subcmd.Set); }

        public Response GuideStartOverride(int mode, int speed, int height, int fly_mode, int fly_direction, int fly_delay, int[] counterValues, int heni_enable, int heni_offset)
        {
            // heni_enable and heni_offset are sent before counterValues, although the parameters
            // list them after it.
            uint[] head = { (uint)mode, (uint)speed, (uint)height, (uint)fly_mode, (uint)fly_direction, (uint)fly_delay, (uint)heni_enable, (uint)heni_offset };
            return Call(Cmd.GuideStart, Subcmd.Set, Join(head, ToWords(counterValues)));
        }

        /// <summary>
        /// Starts the guide laser with the pointer masked.
        /// </summary>
        public Response GuideStartPointerMask(int mode, int speed, int height)
        {
            // Shares GuideStart's command and differs by Subcmd.Lock, sending only three words.
            return Call(Cmd.GuideStart, Subcmd.Lock, (uint)mode, (uint)speed, (uint)height);
        }

        public Response GuideStop() { return Call(Cmd.GuideStop, Subcmd.Stop); }
        public Response GuidePointer(int on) { return Call(Cmd.GuidePointer, Subcmd.Set, (uint)on); }

        public Response GuideInfo(out int guide_speed, out int guide_height)
        {
            Response r = Call(out Datagram res, Cmd.GuideInfo, Subcmd.Get);
            guide_speed = (int)res.GetArg(0);
            guide_height = (int)res.GetArg(1);
            return r;
        }

        public Response TestStartExpand(int fly_mode, int fly_direction, int fly_delay, int[] counterValues, int heni_enable, int heni_offset)
        {
            // The five scalars, heni words included, go ahead of counterValues.
            uint[] head = { (uint)fly_mode, (uint)fly_direction, (uint)fly_delay, (uint)heni_enable, (uint)heni_offset };
            return Call(Cmd.TestStart, Subcmd.Expanded, Join(head, ToWords(counterValues)));
        }

        public Response TestCancel() { return Call(Cmd.TestCancel, Subcmd.Stop); }

        public Response TestResult(out uint valid, out uint energy_valid, out uint energy_value, out int scnt, out int ccnt, out uint energy_ad_hi, out uint energy_ad_lo, out int heni_offset)
        {
            Response r = Call(out Datagram res, Cmd.TestResult, Subcmd.Get);
            valid = res.GetArg(0);
            energy_valid = res.GetArg(1);
            energy_value = res.GetArg(2);
            scnt = (int)res.GetArg(3);
            ccnt = (int)res.GetArg(4);
            energy_ad_hi = res.GetArg(5);
            energy_ad_lo = res.GetArg(6);
            heni_offset = (int)res.GetArg(7);
            return r;
        }

        public Response TestFileWrite(uint addr, uint size, byte[] data)
        {
            return Call(out Datagram _, Cmd.TestFileWrite, Subcmd.Set, new uint[] { addr, size }, data, 0, (int)size);
        }

        public Response TestFileLoad() { return TestFileLoad(0); }
        public Response TestFileLoad(uint type) { return Call(Cmd.TestFileLoad, Subcmd.Set, type); }

        public Response SpotParamSet(uint[] data, bool pulseInNanoSec)
        {
            // The flag goes as the first word, 1 when true, followed by the data words.
            return Call(Cmd.SpotParam, Subcmd.Set, Join(new uint[] { pulseInNanoSec ? 1u : 0u }, data));
        }

        public Response SpotParamGet(uint[] data, bool pulseInNanoSec)
        {
            // The flag and data.Length go as arguments, and reply words from 0 fill data.
            Response r = Call(out Datagram res, Cmd.SpotParam, Subcmd.Get, pulseInNanoSec ? 1u : 0u, (uint)data.Length);
            Words(res, 0, data);
            return r;
        }

        public Response SpotStart() { return Call(Cmd.SpotStart, Subcmd.Start); }
        public Response SpotStop() { return Call(Cmd.SpotStop, Subcmd.Stop); }

        public Response CheckStart() { return Call(Cmd.CheckStart, Subcmd.Start); }
        public Response CheckStop() { return Call(Cmd.CheckStop, Subcmd.Stop); }
        public Response CheckSimulStart() { return Call(Cmd.CheckSimulStart, Subcmd.Start); }
        public Response CheckSimulStop() { return Call(Cmd.CheckSimulStop, Subcmd.Stop); }
        public Response CheckSimulOutput(uint term_out, uint io_out) { return Call(Cmd.CheckSimulOutput, Subcmd.Set, term_out, io_out); }

        /// <summary>
        /// Shares Cmd.PmeaParam with PmeaCorGet, PmeaCorSet and PowerWattAdjust; only the Subcmd
        /// differs.
        /// </summary>
        public Response PmeaPowerSet(uint power) { return Call(Cmd.PmeaParam, Subcmd.New, power); }
        /// <summary>
        /// PmeaStart, PmeaStop and both Hosei starts use Cmd.PmeaStartStop and differ by Subcmd.
        /// </summary>
        public Response PmeaStart(int mode) { return Call(Cmd.PmeaStartStop, Subcmd.Start, (uint)mode); }
        public Response PmeaStop() { return Call(Cmd.PmeaStartStop, Subcmd.Stop); }

        /// <summary>
        /// Starts a measurement that corrects the power by the given ratio.
        /// </summary>
        public Response PmeaStartManualHosei(int manual_power_hosei) { return Call(Cmd.PmeaStartStop, Subcmd.Set, (uint)manual_power_hosei); }

        /// <summary>
        /// Starts a measurement that works out the correction itself.
        /// </summary>
        public Response PmeaStartAutoHosei() { return Call(Cmd.PmeaStartStop, Subcmd.Kado); }

        public Response PmeaResult(out int valid, int[] result)
        {
            // valid is word 0, and result fills from word 1, at most result.Length words.
            Response r = Call(out Datagram res, Cmd.PmeaResult, Subcmd.Get, (uint)result.Length);
            valid = (int)res.GetArg(0);
            Words(res, 1, result);
            return r;
        }

        public Response PmeaCorGet(out int hosei)
        {
            Response r = Call(out Datagram res, Cmd.PmeaParam, Subcmd.Get);
            hosei = (int)res.GetArg(0);
            return r;
        }

        public Response PmeaCorSet(int hosei) { return Call(Cmd.PmeaParam, Subcmd.Set, (uint)hosei); }

        /// <summary>
        /// Sets the power correction in watts; orverride nonzero replaces the measured one.
        /// </summary>
        public Response PowerWattAdjust(int orverride, int hosei) { return Call(Cmd.PmeaParam, Subcmd.ExSet, (uint)orverride, (uint)hosei); }

        public Response TmeaStartOverride(int fly_mode, int fly_direction, int fly_delay, int[] counterValues)
        {
            // The three fly words precede counterValues.
            uint[] head = { (uint)fly_mode, (uint)fly_direction, (uint)fly_delay };
            return Call(Cmd.TmeaStart, Subcmd.Set, Join(head, ToWords(counterValues)));
        }

        public Response TmeaCancel() { return Call(Cmd.TmeaCancel, Subcmd.Stop); }

        public Response TmeaResult(out int scnt, out int ccnt, out int amt_cmin, out uint amt_ccnt, out int amt_mode, out uint amt_obj2vec, out uint amt_sortvec, out uint amt_procvec)
        {
            Response r = Call(out Datagram res, Cmd.TmeaResult, Subcmd.Get);
            scnt = (int)res.GetArg(0);
            ccnt = (int)res.GetArg(1);
            amt_cmin = (int)res.GetArg(2);
            amt_ccnt = res.GetArg(3);
            amt_mode = (int)res.GetArg(4);
            amt_obj2vec = res.GetArg(5);
            amt_sortvec = res.GetArg(6);
            amt_procvec = res.GetArg(7);
            return r;
        }

        #endregion

        #region Exec, virtual files and broadcast

        public Response ExecLight(uint ena) { return Call(Cmd.ExecLight, Subcmd.Set, ena); }

        public Response ExecHeniSens(int mode, out uint ad_value, out int offset_z, out int invalid)
        {
            Response r = Call(out Datagram res, Cmd.ExecHeniSens, Subcmd.Get, (uint)mode);
            ad_value = res.GetArg(0);
            offset_z = (int)res.GetArg(1);
            invalid = (int)res.GetArg(2);
            return r;
        }

        /// <summary>
        /// Client open, close, write and read all use Cmd.ExecClient, chosen by Subcmd, with the
        /// client number as the first argument.
        /// </summary>
        public Response ExecClientOpen(uint client) { return Call(Cmd.ExecClient, Subcmd.Open, client); }
        public Response ExecClientClose(uint client) { return Call(Cmd.ExecClient, Subcmd.Close, client); }

        public Response ExecClientWrite(uint client, byte[] data, int offset, int length)
        {
            // length is sent as an argument and also sets how many bytes from offset are attached.
            return Call(out Datagram _, Cmd.ExecClient, Subcmd.Set, new uint[] { client, (uint)length }, data, offset, length);
        }

        public Response ExecClientRead(uint client, byte[] data, int offset, int max, out int length)
        {
            // Asks for at most 4096 bytes and no more than max.
            Response r = Call(out Datagram res, Cmd.ExecClient, Subcmd.Get, client, (uint)Math.Min(max, CHUNK_MAX));
            // Word 0 is the count and the bytes follow it, copied into data from offset, so length
            // is what fit between offset and the end of data.
            length = Bytes(res, 1, data, offset, (int)res.GetArg(0));
            return r;
        }

        /// <summary>
        /// Sends length bytes to every unit listening on portno; their answers are then counted and
        /// read with ExecBroadcastResultCount and ExecBroadcastResultData.
        /// </summary>
        public Response ExecBroadcast(ushort portno, byte[] buffer, int length, int timeout)
        {
            // The port, the timeout and length go as arguments, followed by length bytes of
            // buffer.
            return Call(out Datagram _, Cmd.ExecClient, Subcmd.BroadcastSend, new uint[] { portno, (uint)timeout, (uint)length }, buffer, 0, length);
        }

        public Response ExecBroadcastResultCount(out int count)
        {
            Response r = Call(out Datagram res, Cmd.ExecClient, Subcmd.BroadcastCount);
            count = (int)res.GetArg(0);
            return r;
        }

        public Response ExecBroadcastResultData(int index, out uint ipaddr, out ushort portno, byte[] buffer, out int length)
        {
            // index picks one of the answers ExecBroadcastResultCount counted, and buffer.Length
            // is sent as the byte limit.
            Response r = Call(out Datagram res, Cmd.ExecClient, Subcmd.BroadcastData, (uint)index, (uint)buffer.Length);
            ipaddr = res.GetArg(0);
            // portno is the low 16 bits of word 1, the byte count is word 2, and the bytes follow
            // from word 3.
            portno = (ushort)res.GetArg(1);
            length = Bytes(res, 3, buffer, 0, (int)res.GetArg(2));
            return r;
        }

        /// <summary>
        /// Makes the loaded marking file readable by VirtFileRead; size is its length.
        /// </summary>
        public Response VirtFileSave(out int size) { return VirtSave(0, out size); }

        /// <summary>
        /// As VirtFileSave, for the loaded common file.
        /// </summary>
        public Response VirtFileSaveCommon(out int size) { return VirtSave(1, out size); }

        private Response VirtSave(uint type, out int size)
        {
            // The two public savers differ only by this type word; size is reply word 0, read
            // whatever the Response.
            Response r = Call(out Datagram res, Cmd.VirtFileSave, Subcmd.Set, type);
            size = (int)res.GetArg(0);
            return r;
        }

        public Response VirtFileRead(ref uint addr, ref uint size, byte[] data)
        {
            // The chunk rules are the same as RootAltpRead's: at most 4096 bytes per call, with
            // addr and size updated only on OK.
            return ReadChunk(Cmd.VirtFileRead, ref addr, ref size, data);
        }

        public Response VirtFileWrite(uint addr, uint size, byte[] data)
        {
            // size is sent as an argument and also sets how many bytes from the start of data are
            // attached.
            return Call(out Datagram _, Cmd.VirtFileWrite, Subcmd.Set, new uint[] { addr, size }, data, 0, (int)size);
        }

        /// <summary>
        /// Loads what VirtFileWrite sent: type 0 as the marking file, 1 as the common file.
        /// </summary>
        public Response VirtFileLoad() { return VirtFileLoad(0); }
        public Response VirtFileLoad(uint type) { return Call(Cmd.VirtFileLoad, Subcmd.Set, type); }

        #endregion
    }
}
