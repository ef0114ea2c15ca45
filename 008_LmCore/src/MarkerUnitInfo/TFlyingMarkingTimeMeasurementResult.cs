namespace LmCore.MarkerUnitInfo {
    /// <summary>
    /// フライングマーキングの計測を表します。
    /// </summary>
    public struct TFlyingMarkingTimeMeasurementResult {

        /// <summary>
        /// 加工時間(msec)
        /// </summary>
        public double MarkingTime;

        /// <summary>
        /// 最終データ生成終了からの待ち時間(msec)
        /// </summary>
        public double DataGenWaitTime;

        /// <summary>
        /// インターバルで終了条件成立見込みで時短する計測の条件成立可否
        /// 計測しないときはnull
        /// </summary>
        public bool? IsTooShortInterval;

        /// <summary>
        /// インターバル時短する計測の条件成立時：指示した時短時間(msec)
        /// 計測しないときは0
        /// </summary>
        public double AssumedIntervalGap;
    }
}
