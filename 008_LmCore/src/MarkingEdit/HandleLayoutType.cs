namespace LmCore.MarkingEdit {

    /// <summary>
    /// ハンドルのレイアウトの種類
    /// </summary>
    public enum HandleLayoutType {

        /// <summary>
        /// なし
        /// </summary>
        NONE,

        /// <summary>
        /// 左上
        /// </summary>
        LEFT_TOP,

        /// <summary>
        /// 中央上
        /// </summary>
        CENTER_TOP,

        /// <summary>
        /// 右上
        /// </summary>
        RIGHT_TOP,

        /// <summary>
        /// 左中央
        /// </summary>
        LEFT_MIDDLE,

        /// <summary>
        /// 中央
        /// </summary>
        CENTER_MIDDLE,

        /// <summary>
        /// 右中央
        /// </summary>
        RIGHT_MIDDLE,

        /// <summary>
        /// 左下
        /// </summary>
        LEFT_BOTTOM,

        /// <summary>
        /// 中央下
        /// </summary>
        CENTER_BOTTOM,

        /// <summary>
        /// 右下
        /// </summary>
        RIGHT_BOTTOM,

        /// <summary>
        /// 円弧外周用
        /// </summary>
        ARC_OUTER,
    }
}
