namespace DeleteUserData.Controllers.Datas
{
    /// <summary>
    /// 設備情報を保持する
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// USBデバイス名
        /// </summary>
        public string UsbName { get; set; }
    }
}
