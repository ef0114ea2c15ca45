namespace LmCore.MarkingEdit {

    /// <summary>
    /// ハンドルの種類
    /// </summary>
    public enum HandleType {

        /// <summary>
        /// アクションなし
        /// </summary>
        NoAction,

        /// <summary>
        /// 拡大・縮小
        /// </summary>
        Expand,

        /// <summary>
        /// 回転
        /// </summary>
        Rotate,

        /// <summary>
        /// 曲率変更
        /// </summary>
        Curve,

        /// <summary>
        /// 外周スポット半径
        /// </summary>
        Outline,

        /// <summary>
        /// 何もない
        /// </summary>
        None
    }
}
