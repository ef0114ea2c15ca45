namespace LmCore.Session {

    /// <summary>
    /// 光学ユニットのカメラから画像を取得する状態が
    /// 変更されたことを通知するイベントハンドラです。
    /// </summary>
    public delegate void CameraImageGettingStatusChangedEventHandler(object sender, CameraImageGettingStatusChangedEventArgs e);
}
