namespace LmCore.Session {

    /// <summary>
    /// 歪み補正された映像データ画像を受け取ったときに発生するイベントに処理をするためのイベントハンドラです。
    /// </summary>
    public delegate void CameraUndistortedImageGotEventHandler(object sender, CameraUndistortedImageGotEventArgs e);
}
