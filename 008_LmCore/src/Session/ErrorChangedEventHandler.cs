namespace LmCore.Session {

    /// <summary>
    /// エラー情報変更時のイベント引数を受け取るハンドラを定義します。
    /// </summary>
    public delegate void ErrorChangedEventHandler(object sender, ErrorChangedEventArgs e);
}
