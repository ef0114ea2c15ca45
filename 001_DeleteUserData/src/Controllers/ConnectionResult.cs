namespace DeleteUserData.Controllers
{
    /// <summary>
    /// レーザーマーカーとのUSB接続結果
    /// </summary>
    public enum ConnectionResult
    {
        /// <summary>
        /// 接続成功
        /// </summary>
        Success,

        /// <summary>
        /// 接続エラー (the USB device could not be opened)
        /// </summary>
        ConnectError,

        /// <summary>
        /// 初期化エラー (the device opened but the link initialization failed)
        /// </summary>
        InitializeError,
    }
}
