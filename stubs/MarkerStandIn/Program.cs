// Stand-in for the laser marker itself. It listens on 127.0.0.1 at the port given on its command
// line and answers the Datalink protocol as VeltaLor writes it: SOH/EOT frames with DLE escapes,
// the 8-byte header, checksum and unique ID. It keeps files, config and counters in memory, or in
// the folder given as the second argument. It marks nothing.
//
//   mono MarkerStandIn.exe <port> [folder]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VeltaLor;

namespace MarkerStandIn
{
    public static class Program
    {
        const byte SOH = 0x01;
        const byte EOT = 0x04;
        const byte DLE = 0x10;
        const byte MOD = 0x81;

        public static int Main(string[] args)
        {
            ushort port;
            if (args.Length < 1 || !ushort.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: MarkerStandIn <port> [folder]");
                return 2;
            }
            Marker marker = new Marker(args.Length > 1 ? args[1] : null);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("MarkerStandIn listening on 127.0.0.1:{0}", port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread t = new Thread(() => Serve(client, marker));
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// Reads frames from one connection and answers each until the peer closes.
        /// </summary>
        static void Serve(TcpClient client, Marker marker)
        {
            using (client)
            {
                NetworkStream ns = client.GetStream();
                Marker.Channel channel = new Marker.Channel();
                byte[] rb = new byte[16 * 1024];
                byte[] frame = new byte[16 * 1024];
                int n = 0;
                bool soh = false, dle = false;
                int cnt;
                try
                {
                    while ((cnt = ns.Read(rb, 0, rb.Length)) > 0)
                    {
                        for (int i = 0; i < cnt; i++)
                        {
                            byte c = rb[i];
                            if (c == SOH) { soh = true; dle = false; n = 0; }
                            else if (!soh) { }
                            else if (c == EOT)
                            {
                                soh = false;
                                byte[] reply = marker.Handle(frame, n, channel);
                                byte[] wire = Escape(reply);
                                ns.Write(wire, 0, wire.Length);
                            }
                            else if (c == DLE) { dle = true; }
                            else if (n < frame.Length)
                            {
                                frame[n++] = dle ? (byte)(c ^ MOD) : c;
                                dle = false;
                            }
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        static byte[] Escape(byte[] msg)
        {
            MemoryStream ms = new MemoryStream();
            ms.WriteByte(SOH);
            foreach (byte c in msg)
            {
                if (c == SOH || c == EOT || c == DLE)
                {
                    ms.WriteByte(DLE);
                    ms.WriteByte((byte)(c ^ MOD));
                }
                else
                {
                    ms.WriteByte(c);
                }
            }
            ms.WriteByte(EOT);
            return ms.ToArray();
        }
    }
}
