namespace LmCore.MarkingEdit {

    /// <summary>
    /// <see cref="PipeSamplingLaser.MarkingEdit.SpacePieceChanger"/>が1個の図形の配置を変更する処理
    /// 又は <see cref="PipeSamplingLaser.MarkingEdit.CompositeFigure"/>が<see cref="PipeSamplingLaser.MarkingEdit.TrackerAction.RECT_SELECT"/>を除く
    /// 図形衝突操作決済時に処理を実行した際に発生するイベントを表すデリゲート
    /// </summary>
    public delegate void EndProcessEventHandler(object sender, EndProcessEventArgs e);
}
