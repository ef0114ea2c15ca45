namespace LmCore.Session {

    /// <summary>
    /// ホスト情報更新時のイベント引数を受け取るハンドラを定義します。
    /// </summary>
    public delegate void HostStatusRefreshedEventHandler(object sender, HostStatusRefreshedEventArgs e);
}
