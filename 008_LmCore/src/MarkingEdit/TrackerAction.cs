namespace LmCore.MarkingEdit {

    /// <summary>
    /// トラッカーの編集アクションフラグ
    /// </summary>
    public enum TrackerAction : byte {

        /// <summary>
        /// アクションなし
        /// </summary>
        NONE = 0,

        /// <summary>
        /// 拡大縮小
        /// </summary>
        EXPAND,

        /// <summary>
        /// 移動
        /// </summary>
        MOVE,

        /// <summary>
        /// 回転
        /// </summary>
        ROTATE,

        /// <summary>
        /// 矩形選択
        /// </summary>
        RECT_SELECT
    }
}
