namespace LmCore.Session {

    /// <summary>
    /// カメラの映像を画像処理によって歪み補正し終えた時に処理をするためのイベントハンドラです。
    /// </summary>
    public delegate void CameraCapturedImageTransformedEventHandler(object sender, CameraCapturedImageTransformedEventArgs e);
}
