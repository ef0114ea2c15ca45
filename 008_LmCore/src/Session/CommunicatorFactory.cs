using System;
using System.Net;
using LmData.Properties;

namespace LmCore.Session
{
    /// <summary>
    /// <see cref="ICommunicator"/>のインスタンスを返すファクトリ クラスです。
    /// </summary>
    public class CommunicatorFactory
    {
        #region Static Member

        private static CommunicatorFactory instance = null;


        /// <summary>
        /// <see cref="CommunicatorFactory"/>クラスのインスタンスを取得します。
        /// </summary>
        public static CommunicatorFactory Instance
        {
            // Created on first use and then reused. The factory holds no state of its own.
            get { return instance ?? (instance = new CommunicatorFactory()); }
        }

        #endregion

        /// <summary>
        /// TCP通信する<see cref="ICommunicator"/>を返します。
        /// </summary>
        /// <param name="ipAddress">モニタする機器のIPアドレス。</param>
        /// <param name="port">モニタする機器のポート。</param>
        /// <returns><see cref="ICommunicator"/>。</returns>
        public ICommunicator GetTCPCommunicator(IPAddress ipAddress, UInt16 port)
        {
            // Every call creates a new communicator, so the caller owns it and must release it.
            return new TCPCommunicator(ipAddress, port);
        }

        /// <summary>
        /// レーザーマーカーのトンネリングデータ通信する<see cref="ICommunicator"/>を返します。
        /// </summary>
        /// <param name="commands">通信制御を行う<see cref="INaviCommands"/>。</param>
        /// <param name="client">クライアント名。</param>
        /// <returns><see cref="ICommunicator"/>。</returns>
        internal ICommunicator GetLaserMarkerTunnelingCommunicator(INaviCommands commands, Int32 client)
        {
            // client is passed through unchanged; ConnectionManager always uses 2.
            return new LaserMarkerTunnelingCommunicator(commands, client);
        }
    }
}
