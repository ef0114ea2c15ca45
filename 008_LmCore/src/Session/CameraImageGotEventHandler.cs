namespace LmCore.Session {

    /// <summary>
    /// カメラから歪み補正しない生画像を取得したときに発生するイベントのハンドラです。
    /// </summary>
    public delegate void CameraImageGotEventHandler(object sender, CameraImageGotEventArgs e);
}
