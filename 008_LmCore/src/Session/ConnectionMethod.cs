/*
 * Describes how to reach a marker. The base class holds a connection string that Configure passes
 * to INaviCommands, opens the link, and compares two methods through the subclass's IsSame. Peek
 * reads basic device information without a full connect: it configures, opens, runs three queries
 * and then closes the link, even when a query throws. It returns null when peeking is not allowed,
 * the open fails or a query fails. EthConnectionMethod adds an IP address and port on top of the
 * Ethernet connection string and always allows peeking.
 */
using System;
using VeltaLor;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// レーザーマーカーへの接続情報を表します。
    /// </summary>
    public abstract class ConnectionMethod
    {
        #region Fields

        /// <summary>
        /// Passed unchanged to INaviCommands.Configure.
        /// </summary>
        private readonly String _connectionString;

        #endregion


        #region Constructor

        protected ConnectionMethod(String connectionString)
        {
            _connectionString = connectionString;
        }

        #endregion


        #region Abstract Method

        /// <summary>
        /// Receives the other method as is, which may be null or of another subclass.
        /// </summary>
        protected abstract Boolean IsSame(ConnectionMethod m);

        /// <summary>
        /// When false, Peek returns null before touching the commands.
        /// </summary>
        protected abstract Boolean CanPeek();

        #endregion


        #region Virtual Method

        /// <summary>
        /// Virtual so that subclasses can add address settings after the base connection string is
        /// applied.
        /// </summary>
        internal virtual void Configure(INaviCommands commands)
        {
            commands.Configure(_connectionString);
        }

        internal virtual Boolean Open(INaviCommands commands)
        {
            return commands.Open();
        }

        #endregion


        #region Static Method

        /// <summary>
        /// Two nulls count as the same, and a null m1 against a non-null m2 does not. Otherwise
        /// m1's own IsSame decides, even when m2 is null.
        /// </summary>
        public static Boolean IsSame(ConnectionMethod m1, ConnectionMethod m2)
        {
            // どちらもNULLならOK
            if (m1 == null && m2 == null) return true;

            // m1がNULLならNGと言うことで
            if (m1 == null) return false;

            return m1.IsSame(m2);
        }

        #endregion


        #region Internal Method

        /// <summary>
        /// Unlike Connect in ConnectionManager, this path does no console kick, Initialize or
        /// version check.
        /// </summary>
        internal PeekInfo? Peek(INaviCommands commands)
        {
            if (!CanPeek())
            {
                return null;
            }

            this.Configure(commands);

            if (!this.Open(commands))
            {
                return null;
            }

            return PeekCore(commands);
        }

        #endregion


        #region Private Method

        /// <summary>
        /// All three queries run even after an earlier one fails, and any failure makes the result
        /// null. The finally block closes the link, but exceptions still propagate.
        /// </summary>
        private static PeekInfo? PeekCore(INaviCommands commands)
        {
            DeviceInfo deviceInfo;
            Boolean execResult = true;

            deviceInfo = new DeviceInfo();

            // Filled by LmpdStatus; a negative return counts as failure.
            Int32[] args = new Int32[50];

            String marker_name = String.Empty;

            CommandExecuter.Execute(delegate
            {
                try
                {
                    if (!commands.LmpdInfoEx(out deviceInfo))
                    {
                        execResult = false;
                    }

                    Int32 ret = commands.LmpdStatus(args);
                    if (0 > ret)
                    {
                        execResult = false;
                    }

                    // The name is decoded from the first length bytes of the 256-byte buffer only
                    // when remains is nonzero. Otherwise the marker name stays empty.
                    byte[] buffer = new byte[256];
                    int length;
                    int remains;
                    if (commands.LmpdUsername(out remains, out length, buffer))
                    {
                        if (remains != 0)
                        {
                            // マーカー名はbufferに入ってくる
                            marker_name = EncodingBox.Unicode.GetString(buffer, 0, length);
                        }
                    }
                    else
                    {
                        execResult = false;
                    }
                }
                finally
                {
                    commands.Close();
                }
            });

            if (execResult)
            {
                // Null names are replaced with empty strings, so callers get non-null strings.
                return new PeekInfo
                {
                    lmpdName = deviceInfo.lmpdname ?? String.Empty,
                    markerName = marker_name ?? String.Empty,
                    linkStatus = deviceInfo.link_status,
                    args = args,
                    exSupported = deviceInfo.ex_supported,
                    cxLink = deviceInfo.cxlink,
                };
            }
            else
            {
                return null;
            }
        }

        #endregion


        #region PeekInfo

        /// <summary>
        /// Snapshot of what Peek read: device name, marker name, link status, the 50 status values
        /// and the console-link fields.
        /// </summary>
        internal struct PeekInfo
        {
            public String lmpdName;
            public String markerName;
            public UInt32 linkStatus;
            public Int32[] args;
            public Boolean exSupported;
            public UInt32 cxLink;
        }

        #endregion
    }

    #region EthConnectionMethod

    public class EthConnectionMethod : ConnectionMethod
    {
        #region Constructor

        /// <summary>
        /// The connection string comes from a fixed settings constant, so instances differ only by
        /// address and port.
        /// </summary>
        public EthConnectionMethod(String ipAddress, UInt16 ipPort)
            : base(LmData.Properties.Constants.Default.ConnectionStringEth)
        {
            _ipAddress = ipAddress;
            _ipPort = ipPort;
        }

        #endregion


        #region Properties

        public String IpAddress
        {
            get { return _ipAddress; }
        }
        public UInt16 IpPort
        {
            get { return _ipPort; }
        }

        #endregion


        #region Backing Field

        private readonly String _ipAddress;
        private readonly UInt16 _ipPort;

        #endregion


        #region Overridden Method

        internal override void Configure(INaviCommands commands)
        {
            base.Configure(commands);

            commands.IpAddr(_ipAddress);
            commands.IpPort(_ipPort);
        }

        /// <summary>
        /// Equal only when the other method is also Ethernet, the addresses match by ordinal
        /// comparison, and the ports are equal. A null m fails the cast and gives false.
        /// </summary>
        protected override Boolean IsSame(ConnectionMethod m)
        {
            EthConnectionMethod y = m as EthConnectionMethod;

            return (y != null)
                && StringHelper.CompareOrdinal(this._ipAddress, y._ipAddress)
                && (this._ipPort == y._ipPort);
        }

        protected override Boolean CanPeek()
        {
            return true;
        }

        /// <summary>
        /// Returns the localized connection-type name from resources, not the address.
        /// </summary>
        public override string ToString()
        {
            return LmData.Properties.Resources.RES_ConnectionTypeNameEth;
        }

        #endregion
    }
    #endregion
}
