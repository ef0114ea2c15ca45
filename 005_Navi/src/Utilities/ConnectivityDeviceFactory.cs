namespace Navi.Utilities
{
    using Conet;
    using Conet.Devices.Commands;
    using Conet.Devices;
    using Conet.Commands;

    /// <summary>
    /// マーカ取得用の情報を生成するユーティリティ クラスです。
    /// </summary>
    internal static class ConnectivityDeviceFactory
    {
        /// <summary>
        /// デバイス情報を作成します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="groupId">グループ ID</param>
        /// <param name="name">名前</param>
        /// <param name="connectionInfo">接続情報</param>
        /// <param name="version">バージョン</param>
        /// <param name="password">パスワード</param>
        /// <param name="status">ステータス</param>
        /// <param name="leaf">リーフ ステータス</param>
        /// <returns>デバイス情報</returns>
        public static Device CreateDevice(
            DeviceId id,
            GroupId groupId,
            string name,
            ConnectionInfo connectionInfo,
            string version,
            string password,
            DeviceStatus status,
            LeafStatus leaf)
        {
            // Both overloads always pass an empty string as the last Device argument.
            return new Device(id, groupId, name, connectionInfo, version, password, status, leaf, "");
        }

        /// <summary>
        /// デバイスを作成します。
        /// </summary>
        /// <param name="id">機種 ID</param>
        /// <returns>デバイス情報</returns>
        public static Device CreateDevice(ushort id)
        {
            // Only the model ID carries data. The DeviceId text, name, version and password are
            // empty, and the other parts are default-constructed.
            return new Device(new DeviceId(id, ""), new GroupId(), "", new ConnectionInfo(), "", "", new DeviceStatus(), new LeafStatus(),"");
        }
    }
}
