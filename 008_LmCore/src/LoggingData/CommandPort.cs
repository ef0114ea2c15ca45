namespace LmCore.LoggingData
{
    /// <summary>
    /// 通信コマンドのポートを表します。
    /// </summary>
    public enum CommandPort
    {
        /// <summary>RS-232C。</summary>
        RS232C = 0,
        /// <summary>Ethernet。</summary>
        Ethernet = 1,
        /// <summary>PROFINET。</summary>
        Profinet = 2,
        /// <summary>EtherNet/IP。</summary>
        EtherNetIp = 3,
    }
}
