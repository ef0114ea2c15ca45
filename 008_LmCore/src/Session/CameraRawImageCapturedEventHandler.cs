namespace LmCore.Session {

    /// <summary>
    /// カメラで歪み補正していない映像の撮像が完了した時点で発生するイベントに処理を実行するイベントハンドラ
    /// </summary>
    public delegate void CameraRawImageCapturedEventHandler(object sender, CameraUndistortedImageGotEventArgs e);
}
