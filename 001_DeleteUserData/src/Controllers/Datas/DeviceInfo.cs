namespace DeleteUserData.Controllers.Datas
{
    /// <summary>
    /// レーザーマーカー本体の情報
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// 機器を特定ための型式
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 機器を特定ための製造番号
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 機器を特定ための名前
        /// </summary>
        public string LaserMarkerName { get; set; }

        /// <summary>
        /// ユニット名
        /// </summary>
        /// <remarks>「LMPD-LMFLV3000(1V-1023-0011)」形式のUSBデバイス名</remarks>
        public string UnitName { get; set; }


        /// <summary>
        /// 情報を初期化
        /// </summary>
        public DeviceInfo()
        {
        }
    }
}
