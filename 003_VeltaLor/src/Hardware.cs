/*
 * Moves raw bytes to and from a device over a serial port, TCP, FTDI D2XX USB or a Bluetooth
 * serial-port service, and frames messages on top of that link. Configure and the setters only
 * record choices. Open reads them and calls the matching Open* method, which opens the link and
 * binds doRead and doWrite, so Read, Write, Send and Recv never branch on the transport. Send
 * wraps a payload in SOH…EOT with DLE escaping, and Recv undoes it, keeping unread bytes in rgm
 * between calls. The opened flag makes each Open* refuse until Close clears it, and Bluetooth
 * opens from all instances share one static lock.
 */
using System;
using System.Threading;
using System.IO.Ports;
using System.Net.Sockets;
using FTD2XX_NET;

using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace VeltaLor
{
    public class Hardware
    {
		/// <summary>
		/// Static, so Bluetooth opens from every instance run one at a time under this lock; the
		/// flag covers the connect attempt and is cleared in finally.
		/// </summary>
		static private object btLock = new object();
		static private bool isBluetoothOpening = false;

        /// <summary>
        /// Open uses these for a serial link when baudrate is 0 and portname is empty, and writes
        /// them back into those fields.
        /// </summary>
        const string SERIAL_PORTNAME = "COM1";
        const int    SERIAL_BAUDRATE = 19200;
        /// <summary>
        /// All timeouts are in milliseconds; the Bluetooth stream reuses the ETH values.
        /// </summary>
        const int    SERIAL_RECV_TMOUT = 3000;
        const int    SERIAL_SEND_TMOUT = 3000;
        const int    ETH_RECV_TMOUT = 3000;
        const int    ETH_SEND_TMOUT = 3000;
        const int    ETH_QUIT_TMOUT = 500;
        const int    USB_RECV_TMOUT = 3000;
        const int    USB_SEND_TMOUT = 3000;
        /// <summary>
        /// Set by each successful Open* and cleared only by Close; while it is true, every Open*
        /// returns false and leaves the current link alone.
        /// </summary>
        private bool opened = false;
        private int baudrate = 0;
        private string settingFile = "";
        private string portname = "";
        private string ipaddr = "192.168.1.5";
        private UInt16 ipport = 9093;
        /// <summary>
        /// LocId 0, btaddr 0 and a negative UsbIdx all mean unset. Open prefers a non-negative
        /// UsbIdx over LocId, and fails Bluetooth while btaddr is 0.
        /// </summary>
        private UInt32 LocId = 0;
        long btaddr = 0L;
        FTDI ftdi = new FTDI();
        int UsbIdx = -1;

        SerialPort serial = null;

        TcpClient eth_cli = null;
        NetworkStream eth_ns = null;

        InTheHand.Net.Sockets.BluetoothClient bt_cli = null;
        NetworkStream bt_ns = null;
        InTheHand.Net.Bluetooth.BluetoothWin32Authentication bt_au = null;

        enum HardwareType { Serial, Usb, Eth, Ftd2xx, Bluetooth };
        /// <summary>
        /// doRead returns the byte count delivered, or -1 from the FTDI path on a driver error;
        /// both delegates stay null until an Open* binds them.
        /// </summary>
        delegate int dgRead(byte[] buf, int cnt);
        delegate void dgWrite(byte[] buf, int cnt);
        dgRead doRead;
        dgWrite doWrite;

        /// <summary>
        /// A framed message is the payload plus SOH, EOT and one extra byte per escaped byte, and
        /// it must fit in tgm: at most 16382 plain bytes, or 8191 if every byte needs escaping.
        /// </summary>
        const int SEND_MAX = (16 * 1024);
        const int RECV_MAX = (16 * 1024);
        /// <summary>
        /// Send turns SOH, EOT or DLE into DLE followed by the byte XOR MOD: 01 becomes 10 80, 04
        /// becomes 10 85, and 10 becomes 10 91. So SOH and EOT appear on the wire only as frame
        /// boundaries.
        /// </summary>
        const byte SOH = 0x01;
        const byte EOT = 0x04;
        const byte DLE = 0x10;
        const byte MOD = (byte)0x81;
        /// <summary>
        /// tgm is rebuilt by each Send. rgm holds raw received bytes, with rlen of them valid and
        /// offs the next to decode; both are kept across Recv calls, so bytes after one frame's EOT
        /// wait for the next call.
        /// </summary>
        byte[] tgm;
        byte[] rgm;

        /// <summary>
        /// Starts as Serial, the enum's zero value, so Open uses the serial port unless Configure
        /// picked another transport.
        /// </summary>
        private HardwareType hw_type;
        /// <summary>
        /// _host and _port pass OpenEth's arguments to the connect thread, and _connected carries
        /// its result back.
        /// </summary>
        private string _host;
        private UInt16 _port;
        private bool _connected;
        private int rlen = 0;
        private int offs = 0;

        /// <summary>
        /// Protected, so only derived classes create instances; the frame buffers are allocated
        /// once here and reused.
        /// </summary>
        protected Hardware()
        {
            settingFile = "default_path";
            tgm = new byte[SEND_MAX];
            rgm = new byte[RECV_MAX];
        }
        ~Hardware()
        {
        }

        /// <summary>
        /// Acts only on text without '='. Exactly "serial", "eth", "ftd2xx" or "bluetooth" sets
        /// hw_type; anything else, including "mode=eth", leaves it unchanged and still returns
        /// true.
        /// </summary>
        public bool Configure(string conf)
        {
            string[] dat = conf.Split('=');
            if (dat.Length == 0) return false;
            if (dat.Length == 1)
            {
                switch (dat[0])
                {
                    case "serial": hw_type = HardwareType.Serial; break;
                    case "eth": hw_type = HardwareType.Eth; break;
                    case "ftd2xx": hw_type = HardwareType.Ftd2xx; break;
                    case "bluetooth": hw_type = HardwareType.Bluetooth; break;
                }
            }
            return true;
        }

        /// <summary>
        /// The setters only store values for the next Open and always return true; a link that is
        /// already open is unaffected.
        /// </summary>
        public bool Baudrate(int n)
        {
            baudrate = n;
            return true;
        }

        public bool Portname(string p)
        {
            portname = String.Copy(p);
            return true;
        }

        public string Portname()
        {
            return portname;
        }

        public bool IpAddr(string s)
        {
            ipaddr = String.Copy(s);
            return true;
        }

        public bool IpPort(UInt16 n)
        {
            ipport = n;
            return true;
        }

        public bool UsbLocId(UInt32 n)
        {
            LocId = n;
            return true;
        }

        public bool UsbIndex(int n)
        {
            UsbIdx = n;
            return true;
        }

        public bool BtAddr(long n)
        {
            btaddr = n;
            return true;
        }

        public bool LoadSetting(string filename)
        {
            settingFile = String.Copy(filename);
            return false;
        }

        /// <summary>
        /// Returns false if already open; otherwise hw_type picks the Open* to run, and opened is
        /// set only on success.
        /// </summary>
        public bool Open()
        {
            if (opened == true)
            {
                return false;
            }
            bool rc = false;
            switch (hw_type)
            {
                case HardwareType.Serial: if (baudrate == 0) baudrate = SERIAL_BAUDRATE;
                    if (portname == "") portname = SERIAL_PORTNAME;
                    rc = OpenSerial(portname, baudrate); break;
                case HardwareType.Eth: rc = OpenEth(ipaddr, ipport); break;
                // USB choice order: a non-negative index, then a non-zero location ID, otherwise
                // the first device with the fixed ID.
                case HardwareType.Ftd2xx:
                    if (UsbIdx >= 0)
                    {
                        rc = OpenFtd2xxByIndex(UsbIdx);
                    }
                    else
                    {
                        if (LocId == 0)
                        {
                            rc = OpenFtd2xx();
                        }
                        else
                        {
                            rc = OpenFtd2xx(LocId);
                        }
                    }
                    break;
                case HardwareType.Bluetooth:
                    if (btaddr == 0)
                    {
                        rc = false;
                    }
                    else
                    {
                        rc = OpenBluetooth(btaddr);
                    }
                    break;
                default: rc = false; break;
            }
            if (rc == true)
            {
                opened = true;
            }
            return rc;
        }

        /// <summary>
        /// Opens at 8 data bits, no parity and one stop bit, with 3-second timeouts. An exception
        /// from the constructor or from Open, such as for a missing or busy port, returns false
        /// with opened still false. It can be called without Open, in which case hw_type is
        /// unchanged.
        /// </summary>
        public bool OpenSerial(string portName, int baudRate)
        {
            if (opened) return false;

            try
            {
                serial = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
            }
            catch
            {
                return false;
            }
            serial.ReadTimeout = SERIAL_RECV_TMOUT;
            serial.WriteTimeout = SERIAL_SEND_TMOUT;

            // serial.Read blocks until at least one byte arrives or throws TimeoutException, which
            // Read turns into -1.
            doRead = delegate(byte[] buf,int cnt) { return serial.Read(buf, 0, cnt); };
            doWrite = delegate(byte[] buf, int cnt) { serial.Write(buf, 0, cnt); };

            try
            {
                serial.Open();
            }
            catch
            {
                return false;
            }
            opened = true;
            return true;
        }
        /// <summary>
        /// Drains only the serial link: after a 100 ms pause for bytes in flight, one Read of up to
        /// 16 KiB discards them. Returns that count, -1 if nothing arrives within the read timeout,
        /// and 0 when closed or for other transports.
        /// </summary>
        public int BufferClear()
        {
            int old_cnt = 0;
		    if( opened == false ){
			    return old_cnt;
		    }

            int status;
		    switch( hw_type ){
		    case HardwareType.Serial:
			        //clear stream in recv_buf
			        Thread.Sleep( 100 );
			        byte[] cbuf = new byte[RECV_MAX];
			        status = Read(cbuf, cbuf.Length);
			        old_cnt = status;
			    break;
		    }
		    return old_cnt;
        }

        /// <summary>
        /// Runs the blocking connect on a background thread, waits up to one second, then aborts
        /// it; success depends only on whether _connected was set within that second.
        /// </summary>
        public bool OpenEth(string host, UInt16 port)
        {
            if (opened == true) return false;

            _host = host;
            _port = port;
            _connected = false;

			Thread t = new Thread (new ThreadStart (OpenEthConnect));
			t.IsBackground = true;
			t.Start ();
			t.Join (1000);
			t.Abort ();

            if (!_connected)
            {
                return false;
            }

            doRead = delegate(byte[] buf,int cnt) { return eth_ns.Read(buf, 0, cnt); };
            doWrite = delegate(byte[] buf, int cnt) { eth_ns.Write(buf, 0, cnt); };
            opened = true;
            return true;
        }

        /// <summary>
        /// Any failure in resolving or connecting leaves _connected false; on success the stream
        /// gets 3-second timeouts.
        /// </summary>
        private void OpenEthConnect()
        {
            try
            {
                eth_cli = new TcpClient(_host, _port);
                eth_ns = eth_cli.GetStream();
                eth_ns.ReadTimeout = ETH_RECV_TMOUT;
                eth_ns.WriteTimeout = ETH_SEND_TMOUT;
                _connected = true;
            }
            catch
            {
                _connected = false;
            }
        }

        /// <summary>
        /// Runs during PairRequest in OpenBluetooth. It logs the method and echoes the number back
        /// for numeric comparison. In every case it sets Confirm and a fixed PIN, accepting the
        /// pairing with no user input.
        /// </summary>
        private void HandleBluetoothSSP(object that, InTheHand.Net.Bluetooth.BluetoothWin32AuthenticationEventArgs e)
        {
            Console.WriteLine("HandleBluetoothSSP\n");
            if (e.AuthenticationMethod == InTheHand.Net.Bluetooth.BluetoothAuthenticationMethod.Legacy)
            {
                Console.WriteLine("Legacy\n");
            }
            else if (e.JustWorksNumericComparison == true)
            {
                Console.WriteLine("JustWorksNumericComaprision");
            }
            else if (e.AuthenticationMethod == InTheHand.Net.Bluetooth.BluetoothAuthenticationMethod.NumericComparison)
            {
                Console.WriteLine("NumericComaprision {0}", e.NumberOrPasskey);
                e.ResponseNumberOrPasskey = e.NumberOrPasskey;
            }
            else if (e.AuthenticationMethod == InTheHand.Net.Bluetooth.BluetoothAuthenticationMethod.Passkey)
            {
                Console.WriteLine("Passkey");
            }
            else
            {
                Console.WriteLine("Unknown");
            }
            e.Confirm = true;
            e.Pin = "0000";
        }

        /// <summary>
        /// Connects to the device's serial-port service. With OS major version 5 or lower it sets a
        /// PIN and connects; otherwise it pairs first with HandleBluetoothSSP answering, disposes
        /// that handler, then connects with authentication. Any exception returns false, and the
        /// stream and delegates are set only after a connect succeeds.
        /// </summary>
        private bool OpenBluetooth(long addr)
        {
            Console.WriteLine("bluetooth_open");
            OperatingSystem OS = Environment.OSVersion;
            if (opened == true) return false;

		    lock(btLock)
		    {
		        if(isBluetoothOpening == true)
		        {
			        return false;
		        }
		        try{
                    isBluetoothOpening = true;
			        if(OS.Version.Major <= 5 /*WindowsVersion::WINDOWS_XP*/ ){
				        Console.WriteLine("Windows XP");

				        //XP用接続
				        bt_cli = new InTheHand.Net.Sockets.BluetoothClient();
				        bt_cli.InquiryLength = new TimeSpan(0, 0, 10);
				        bt_cli.SetPin(new BluetoothAddress(addr),"0000");
				        bt_cli.Connect(new BluetoothAddress(addr), InTheHand.Net.Bluetooth.BluetoothService.SerialPort);
				    }else{
				        Console.WriteLine("Windows 7");
				        //7用接続
				        bt_au = new InTheHand.Net.Bluetooth.BluetoothWin32Authentication(HandleBluetoothSSP);
				        InTheHand.Net.Bluetooth.BluetoothSecurity.PairRequest(new BluetoothAddress(addr), null);
                        bt_au.Dispose();

				        bt_cli = new InTheHand.Net.Sockets.BluetoothClient();
				        bt_cli.Authenticate = true;
				        bt_cli.InquiryLength = new TimeSpan(0, 0, 10);
				        bt_cli.Connect(new InTheHand.Net.BluetoothAddress(addr), InTheHand.Net.Bluetooth.BluetoothService.SerialPort);
                    }
                }catch{
			        return false;
                }
                finally{
                    isBluetoothOpening = false;
                }
            }
    
            Console.WriteLine("bluetooth_open_success");

            bt_ns = bt_cli.GetStream();
            bt_ns.ReadTimeout = ETH_RECV_TMOUT;
            bt_ns.WriteTimeout = ETH_SEND_TMOUT;
            doRead = delegate(byte[] buf,int cnt) { return bt_ns.Read(buf, 0, cnt); };
            doWrite = delegate(byte[] buf, int cnt) { bt_ns.Write(buf, 0, cnt); };
            opened = true;
            return true;
        }

        /// <summary>
        /// Discovers up to 8 devices over a 10-second inquiry and prints each one's name, address
        /// and 64-bit form; the 64-bit value is what BtAddr takes.
        /// </summary>
        public void ListBluetooth()
        {
            InTheHand.Net.Sockets.BluetoothClient bc = new InTheHand.Net.Sockets.BluetoothClient();
            bc.InquiryLength = new TimeSpan(0,0,10);
            InTheHand.Net.Sockets.BluetoothDeviceInfo[] devices = System.Linq.Enumerable.ToArray(bc.DiscoverDevices(8));
            foreach(InTheHand.Net.Sockets.BluetoothDeviceInfo bd in devices)
            {
                Console.WriteLine("DeviceName = {0}", bd.DeviceName);
                Console.WriteLine("DeviceAddr = {0}", bd.DeviceAddress);
                Console.WriteLine("Int64 = {0}", bd.DeviceAddress.ToInt64());
            }
            bc.Close();
        }

        /// <summary>
        /// Sets the USB timeouts and binds the delegates to the FTDI handle. A read asks how many
        /// bytes are queued and requests that many, clamped to 1..cnt. With 40 queued and cnt 16384
        /// it reads 40; with none queued it reads 1 and waits up to the timeout.
        /// </summary>
        void SetFtd2xxRdWr()
        {
            ftdi.SetTimeouts(USB_RECV_TMOUT, USB_SEND_TMOUT);

            doRead = delegate(byte[] buf, int cnt)
            {
                uint rxready = 0;
                uint received = 0;
                FTDI.FT_STATUS status = ftdi.GetRxBytesAvailable(ref rxready);
                if (status != FTDI.FT_STATUS.FT_OK)
                {
                    return -1;
                }
                if (rxready <= 0)
                {
                    rxready = 1;
                }
                if (rxready >= cnt)
                {
                    rxready = (uint)cnt;
                }
                status = ftdi.Read(buf, rxready, ref received);
                if (status == FTDI.FT_STATUS.FT_OK)
                {
                    return (int)received;
                }
                else
                {
                    return -1;
                }
            };

        doWrite = delegate(byte[] buf, int cnt)
        {    
            uint sent = 0;
        	ftdi.Write(buf, (uint)cnt, ref sent);
        };
    }

    /// <summary>
    /// Opens the first attached device whose ID equals the fixed value, sets the USB input transfer
    /// size to 64 and binds the delegates. Returns false if enumeration or open fails or nothing
    /// matches.
    /// </summary>
    public bool OpenFtd2xx()
    {
             
            uint devices = 0;
		
		    if(opened){
			    return false;
		    }

		    FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

		    ftStatus = ftdi.GetNumberOfDevices(ref devices);
		    if(ftStatus != FTDI.FT_STATUS.FT_OK){
			    return false;
		    }

		    if( devices == 0)
		    {
			    return false;
		    }
		
		    FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[devices + 3];

		    ftStatus = ftdi.GetDeviceList(ftdiDeviceList);
		    if(ftStatus != FTDI.FT_STATUS.FT_OK){
			    return false;
		    }
		    for( uint d = 0; d < devices; d++ ){
			    if(ftdiDeviceList[d].ID == 0x4DA4205 )
			    {
				    ftStatus=ftdi.OpenByIndex(d);
				    if(ftStatus != FTDI.FT_STATUS.FT_OK){
					    return false;
				    }
				    ftStatus=ftdi.InTransferSize(64);
                    SetFtd2xxRdWr();
				    opened=true;
				    return true;
			    }
		    }
		    return false;
}

        /// <summary>
        /// Opens by a location ID such as ListFtd2xxId returns, with no device-ID check.
        /// </summary>
        public bool OpenFtd2xx(UInt32 location)
        {
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            if (opened)
            {
                return false;
            }

            ftStatus = ftdi.OpenByLocation(location);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return false;
            }

            ftStatus = ftdi.InTransferSize(64);
            SetFtd2xxRdWr();
            opened = true;
            return true;
        }

        /// <summary>
        /// Opens by position in the driver's list, unfiltered, so any FTDI device can be chosen.
        /// </summary>
        public bool OpenFtd2xxByIndex(int index)
        {
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            if (opened)
            {
                return false;
            }

            ftStatus = ftdi.OpenByIndex((uint)index);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return false;
            }

            ftStatus = ftdi.InTransferSize(64);
            SetFtd2xxRdWr();
            opened = true;
            return true;
        }

        /// <summary>
        /// Queries the open device; on failure device_id stays 0 and the result is false.
        /// </summary>
        public bool GetFtd2xxDeviceID(out uint device_id)
        {
            device_id = 0;

            FTDI.FT_STATUS ftStatus = ftdi.GetDeviceID(ref device_id);
            if (ftStatus == FTDI.FT_STATUS.FT_OK)
            {
                return true;
            }
            return false;
        }

        public bool CheckFtd2xxDeviceID(UInt32 device_id)
        {
            UInt32 id = 0;
            FTDI.FT_STATUS ftStatus = ftdi.GetDeviceID(ref id);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return false;
            }
            if (id != device_id)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exact, case-sensitive match against the open device's description.
        /// </summary>
        public bool CheckFtd2xxDescription(string device_description)
        {
            string description = "";
            FTDI.FT_STATUS ftStatus = ftdi.GetDescription(out description);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return false;
            }
            if (description != device_description)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps only devices with the fixed ID: one pass counts them and a second copies them into
        /// an array of exactly that size. A driver failure or no devices gives an empty array,
        /// never null.
        /// </summary>
        public FTDI.FT_DEVICE_INFO_NODE[] ListFtd2xx()
        {
            int total = 0;
            UInt32 devices = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            ftStatus = ftdi.GetNumberOfDevices(ref devices);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return new FTDI.FT_DEVICE_INFO_NODE[0];
            }

            if (devices == 0)
            {
                return new FTDI.FT_DEVICE_INFO_NODE[0];
            }

            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[devices];
            ftStatus = ftdi.GetDeviceList(ftdiDeviceList);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return new FTDI.FT_DEVICE_INFO_NODE[0];
            }

            for (UInt32 d = 0; d < devices; d++)
            {
                if (ftdiDeviceList[d].ID == 0x4DA4205)
                {
                    total++;
                }
            }

            FTDI.FT_DEVICE_INFO_NODE[] list = new FTDI.FT_DEVICE_INFO_NODE[total];
            int index = 0;
            for (UInt32 d = 0; d < devices; d++)
            {
                if (ftdiDeviceList[d].ID == 0x4DA4205)
                {
                    list[index++] = ftdiDeviceList[d];
                }
            }
            return list;
        }

        /// <summary>
        /// Same filter, but returns each match's location ID for use with UsbLocId or
        /// OpenFtd2xx(location).
        /// </summary>
        public UInt32[] ListFtd2xxId()
        {
            int total = 0;
            UInt32 devices = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            ftStatus = ftdi.GetNumberOfDevices(ref devices);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return new UInt32[0];
            }

            if (devices == 0)
            {
                return new UInt32[0];
            }

            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[devices + 3];
            ftStatus = ftdi.GetDeviceList(ftdiDeviceList);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return new UInt32[0];
            }
            for (UInt32 d = 0; d < devices; d++)
            {
                if (ftdiDeviceList[d].ID == 0x4DA4205)
                {
                    total++;
                }
            }
            UInt32[] list = new UInt32[total];
            int index = 0;
            for (UInt32 d = 0; d < devices; d++)
            {
                if (ftdiDeviceList[d].ID == 0x4DA4205)
                {
                    list[index++] = ftdiDeviceList[d].LocId;
                }
            }
            return list;
        }


        /// <summary>
        /// Every listed device, unfiltered; empty on failure.
        /// </summary>
        public FTDI.FT_DEVICE_INFO_NODE[] ListFtd2xxAll()
        {
            UInt32 devices = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            ftStatus = ftdi.GetNumberOfDevices(ref devices);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return new FTDI.FT_DEVICE_INFO_NODE[0];
            }

            if (devices == 0)
            {
                return new FTDI.FT_DEVICE_INFO_NODE[0];
            }

            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[devices];
            ftStatus = ftdi.GetDeviceList(ftdiDeviceList);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return new FTDI.FT_DEVICE_INFO_NODE[0];
            }
            return ftdiDeviceList;
        }

    /// <summary>
    /// Passes straight to the driver on the current handle and returns its status.
    /// </summary>
    public FTDI.FT_STATUS EraseEEPROM()
    {
        return ftdi.EraseEEPROM();
    }

    public FTDI.FT_STATUS ReadEEPROMLocation(uint Address, ref ushort EEValue)
    {
        return ftdi.ReadEEPROMLocation(Address, ref EEValue);
    }

    public FTDI.FT_STATUS WriteEEPROMLocation(uint Address, ushort EEValue)
    {
        return ftdi.WriteEEPROMLocation(Address, EEValue);
    }

    public FTDI.FT_STATUS SetLatency(byte Latency)
    {
        return ftdi.SetLatency(Latency);
    }

    public FTDI.FT_STATUS GetLatency(ref byte Latency)
    {
        return ftdi.GetLatency(ref Latency);
    }

        /// <summary>
        /// Raw bytes with no framing; returns 0 when the delegate returns and -1 if it throws,
        /// including when no Open* has bound doWrite.
        /// </summary>
        public int Write(byte[] buf, int cnt)
        {
            try
            {
                doWrite(buf, cnt);
            }
            catch
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Example: payload 41 04 42 becomes 01 41 10 85 42 04, and six bytes go to Write; the
        /// result is Write's 0 or -1, not a length.
        /// </summary>
        public int Send(byte[] smsg, int size)
        {
            int n = 0;
            byte c;
            tgm[n++] = SOH;
            for (int i = 0; i < size; i++)
            {
                c = smsg[i];
                switch (c)
                {
                    case SOH:
                    case EOT:
                    case DLE:
                        tgm[n++] = DLE;
                        tgm[n++] = (byte)(c ^ MOD);
                        break;
                    default:
                        tgm[n++] = c;
                        break;
                }
            }
            tgm[n++] = EOT;
            return Write(tgm, n);
        }

        /// <summary>
        /// Returns the transport's count, or -1 if the delegate throws, as serial and stream reads
        /// do on timeout; a network stream closed by the peer gives 0.
        /// </summary>
        public int Read(byte[] buf, int cnt)
        {
            try
            {
                return doRead(buf, cnt);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Decodes one frame into rmsg and returns its length. Bytes before SOH are skipped; inside
        /// a frame, DLE marks the next byte for XOR with MOD and EOT ends the frame. When rgm is
        /// used up it refills via Read, and a result of 0 or less is returned as is, dropping any
        /// partial frame. Example: rgm 00 01 41 10 85 42 04 01 yields the 3 bytes 41 04 42, leaving
        /// offs on the final 01.
        /// </summary>
        public int Recv(byte[] rmsg)
        {
            int n = 0;
            byte c;
            bool soh = false;
            bool dle = false;
            bool eot = false;
            while (true)
            {
                while (offs < rlen)
                {
                    c = rgm[offs++];
                    if (soh)
                    {
                        // A second SOH before EOT discards the partial frame and restarts at
                        // rmsg[0].
                        if (c == SOH)
                        {
                            n = 0;
                        }
                        else if (c == EOT)
                        {
                            eot = true;
                            break;
                        }
                        else if (c == DLE)
                        {
                            dle = true;
                        }
                        else
                        {
                            if (dle)
                            {
                                dle = false;
                                c ^= MOD;
                            }
                            if (n >= rmsg.Length)
                            {
                                // frame does not fit: drop it and wait for the next SOH
                                soh = false;
                                n = 0;
                                continue;
                            }
                            rmsg[n++] = c;
                        }
                    }
                    else
                    {
                        if (c == SOH)
                        {
                            soh = true;
                        }
                    }
                }
                if (eot)
                {
                    break;
                }
                rlen = Read(rgm, rgm.Length);
                if (rlen <= 0)
                {
                    return rlen;
                }
                offs = 0;
            }
            return n;
        }

        /// <summary>
        /// Closes every non-null handle, including ones left from an earlier transport, and always
        /// closes the FTDI handle; network streams wait up to 500 ms. Afterwards Open can run
        /// again.
        /// </summary>
        public void Close()
        {
            if (opened == false)
            {
                return;
            }
            if (serial != null)
            {
                serial.Close();
            }
            if (eth_ns != null)
            {
                eth_ns.Close(ETH_QUIT_TMOUT);
            }
            if (eth_cli != null)
            {
                eth_cli.Close();
            }
            if (bt_ns != null)
            {
                bt_ns.Close(ETH_QUIT_TMOUT);
            }
            if (bt_cli != null)
            {
                bt_cli.Close();
            }
            ftdi.Close();
            opened = false;
        }
    }
}
