namespace LmCore.Backup
{
    /// <summary>
    /// フル復元時のオプション種別を表します。
    /// </summary>
    public enum FullRestoreOptionType
    {
        /// <summary>IPアドレス。</summary>
        IpAdress = 0,
        /// <summary>マーカ名。</summary>
        MarkerName = 1,
        /// <summary>EtherNet/IP。</summary>
        EtherNetIp = 2,
        /// <summary>Finder設定。</summary>
        FinderSetting = 3,
    }
}
