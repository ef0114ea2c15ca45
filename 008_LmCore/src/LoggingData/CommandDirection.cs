namespace LmCore.LoggingData
{
    /// <summary>
    /// 通信コマンドの方向を表します。
    /// </summary>
    public enum CommandDirection
    {
        /// <summary>受信。</summary>
        Receive = 0,
        /// <summary>送信。</summary>
        Send = 1,
    }
}
