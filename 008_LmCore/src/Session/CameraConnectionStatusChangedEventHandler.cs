namespace LmCore.Session {

    /// <summary>
    /// 光学ユニットの<see cref="Device.Camera"/>インスタンスの接続状態が
    /// 変更されたことを通知するイベントハンドラです。
    /// </summary>
    public delegate void CameraConnectionStatusChangedEventHandler(object sender, CameraConnectionStatusChangedEventArgs e);
}
