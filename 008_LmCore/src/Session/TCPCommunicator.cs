/*
 * Wraps a TcpClient and its NetworkStream as an ICommunicator that connects to IPAddress and Port
 * on Open and passes Read and Write straight to the stream. The isOpen flag gates everything: Open
 * does nothing once it is set, Close and Dispose do nothing until it is, and Read and Write throw
 * IOException while it is clear. Timeouts can be set before or after Open; the stored values are
 * applied when the stream is created and are pushed to a live stream immediately.
 */
using System.Net;
using System.Net.Sockets;

namespace LmCore.Session
{
    /// <summary>
    /// TCPConnection
    /// </summary>
    public class TCPCommunicator : ICommunicator
    {
        // TcpClient クラスを利用して TCP で外部の機器と通信を行う
        private TcpClient client;
        /// <summary>
        /// Null until Open succeeds and again after Close, which is why the timeout setters check
        /// it.
        /// </summary>
        private NetworkStream stream;

        /// <summary>
        /// IP アドレスを取得または設定します。
        /// </summary>
        public IPAddress IPAddress { get; set; } // IP アドレス

        /// <summary>
        /// 端末ポート番号を取得または設定します。
        /// </summary>
        public ushort Port { get; set; } // 端末ポート

        /// <summary>
        /// ポートを開いているかどうかを判別します。
        /// </summary>
        public bool IsOpen
        {
            get { return isOpen; }
        }

        /// <summary>
        /// ポートを開いているかどうかを判別します。
        /// </summary>
        private bool isOpen = false;  // true:ポートが開いている,false:ポートが閉じている

        /// <summary>
        /// ポートが閉じるまでのタイムアウト時間(ミリ秒)
        /// </summary>
        private static readonly int CLOSE_TIMEOUT = 500;

        /// <summary>
        /// 受信待ち時間　初期値を3秒にする
        /// </summary>
        public int ReadTimeout
        {
            // set 関数を経由し通信が開いていたら NetworkStreamのタイムアウト時間を変更します
            get { return readTimeout;} 
            set 
            { 
                readTimeout = value; 
                if (stream != null)
                {
                    stream.ReadTimeout = value; 
                }
            }
        }
        private int readTimeout = 3000; // 通信タイムアウト時間 

        /// <summary>
        /// 送信待ち時間　初期値を3秒にする
        /// </summary>
        public int WriteTimeout
        {
            // set 関数を経由し通信が開いていたら NetworkStreamのタイムアウト時間を変更します
            get { return writeTimeout; }
            set
            {
                writeTimeout = value;
                if (stream != null)
                {
                    stream.WriteTimeout = value;
                }
            }
        }
        private int writeTimeout = 3000; // 送信タイムアウト時間 

        /// <summary>
        /// LmCore.Session.TCPCommunicator クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal TCPCommunicator( IPAddress ipAddress, ushort port ) // 接続用のポートの指定
        {
            // Only stored here; no connection is made until Open, and a later change affects only
            // the next Open.
            this.IPAddress = ipAddress;
            this.Port      = port;
       }

        /// <summary>
        /// ポートが開いていた場合のみ, ポートを閉じます.
        /// すでにポートが開いているか閉じない場合は処理を行いません.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// ポートを開きます.
        /// </summary>
        public bool Open() // スレーブコントローラを開く
        {
            if (!this.isOpen)
            {
                try
                {
                    // This constructor connects synchronously, so Open blocks until the connection
                    // succeeds or fails; any failure is swallowed and reported only as a false
                    // return.
                    client = new TcpClient(IPAddress.ToString(), (int)Port);
                    stream = client.GetStream();

                    // Copies the timeouts stored before Open onto the new stream, e.g. the 3000 ms
                    // defaults when the setters were never called.
                    stream.ReadTimeout  = ReadTimeout;
                    stream.WriteTimeout = WriteTimeout;

                    isOpen = true;
                }
                catch
                {
                    isOpen = false;
                }
            }
            return isOpen;
        }

        /// <summary>
        /// ポートが開いていた場合のみ, ポートを閉じます.
        /// すでにポートが開いているか閉じない場合は処理を行いません.
        /// </summary>
        public void Close() // ポートを閉じる
        {
            if (!this.isOpen)
            {
                return;
            }

            if( stream != null )
            {
                // Close with a timeout waits up to CLOSE_TIMEOUT (500 ms) for pending data to be
                // sent before closing the stream.
                stream.Close(CLOSE_TIMEOUT);
                stream = null;
            }

            if( client != null )
            {
                client.Close();
                client = null;
            }

            isOpen = false;
        }

        /// <summary>
        /// 指定したポートから読み取れるすべてのデータを読み取ります.
        /// </summary>
        public int Read(byte[] buffer, int offset, int size)
        {
            if (!this.isOpen)
            {
                throw (new System.IO.IOException());
            }

            // May return fewer bytes than size, and 0 once the remote side has closed; a read that
            // exceeds ReadTimeout throws IOException.
            return stream.Read(buffer, offset, size);
        }

        /// <summary>
        /// 指定したポートにデータを書き込みます.
        /// </summary>
        public void Write(byte[] buffer, int offset, int size)
        {
            if (!this.isOpen)
            {
                throw (new System.IO.IOException());
            }

            stream.Write(buffer, offset, size);
        }
    }
}
