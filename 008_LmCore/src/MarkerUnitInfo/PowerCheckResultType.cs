namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// 本起動時の出力合わせおよび出力較正のモードを表します。
    /// </summary>
    public enum PowerCheckResultType : int {

        /// <summary>
        /// 無効を表します。
        /// </summary>
        InValid,

        /// <summary>
        /// 出力計測を表します。
        /// </summary>
        Measure,

        /// <summary>
        /// 出力合わせを表します。
        /// </summary>
        Correct,

        /// <summary>
        /// 出力較正を表します。
        /// </summary>
        Calibrate,

        /// <summary>
        /// 工場出荷出力計測を表します。
        /// </summary>
        Manufacture
    }
}
