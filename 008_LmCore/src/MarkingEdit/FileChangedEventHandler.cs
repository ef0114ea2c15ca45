namespace LmCore.MarkingEdit {

    /// <summary>
    /// ファイル取得（ほぼ 初期化に近い）に伴う <see cref="MarkingDataBase"/>の
    /// 変化を 外部に伝回（<see cref="PipeSamplingLaser.MarkingEdit.MarkingObject"/>）するイベントハンドラ
    /// </summary>
    public delegate void FileChangedEventHandler(object sender, FileChangedEventArgs e);
}
