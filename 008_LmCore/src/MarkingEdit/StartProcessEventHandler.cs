namespace LmCore.MarkingEdit {

    /// <summary>
    /// <see cref="PipeSamplingLaser.MarkingEdit.SpacePieceChanger"/>が1個の図形の配置を変更する処理開始前
    /// 又は <see cref="PipeSamplingLaser.MarkingEdit.CompositeFigure"/>が<see cref="PipeSamplingLaser.MarkingEdit.TrackerAction.RECT_SELECT"/>を除く
    /// 図形衝突操作決済時に処理を実行する前に発生するイベントを表すデリゲート
    /// </summary>
    public delegate void StartProcessEventHandler(object sender, StartProcessEventArgs e);
}
