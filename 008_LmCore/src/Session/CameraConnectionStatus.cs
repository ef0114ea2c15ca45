namespace LmCore.Session {
    /// <summary>
    /// 光学ユニットの<see cref="Device.Camera"/>インスタンスの接続状態を表します。
    /// </summary>
    public enum CameraConnectionStatus {

        /// <summary>
        /// 光学ユニットのカメラが接続されている状態を表します。
        /// </summary>
        Connected,

        /// <summary>
        /// 光学ユニットのカメラが切断されている状態を表します。
        /// </summary>
        Disconnected,

        /// <summary>
        /// 光学ユニットのカメラが切断されている状態を表します。
        /// </summary>
        UnexpectedDiscconnect,
    }
}
