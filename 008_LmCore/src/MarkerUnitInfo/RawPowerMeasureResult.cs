using LmCore.MarkingData;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// 測定測定結果 iLasScript のログイベントの電文から変換された情報
    /// </summary>
    /// <remarks>
    /// Message フォーマット
    /// [0]        : 0x00: 測定キャンセル
    /// --0x01-0xea: measure result 電文に直訳
    /// --0xfb: 
    /// --0xfc: 測定実施,補正不要
    /// --0xfd: キャリブレーション実施
    /// --0xfe: 工場出荷測定値入力
    /// [1]        : timelog
    /// [2]        : 補正出力値 (デバイス単位) * 100
    /// [3]        : 補正比算出結果
    /// [4]        : 補正なし出力値[mW] -> Device値 [W] に変換
    /// [5]        : 補正ありで指示した出力値[mW] -> Device値 [W] 変換
    /// [6]        : 補正比結果 /1000
    /// </remarks>
    public class RawPowerMeasureResult : RawPowerCheckResult
    {
        /// <summary>
        /// The power-drop detection level, kept as given and compared with the ratio in
        /// NeedChangeOscillator.
        /// </summary>
        private readonly int _level;

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="valid">有効フラグ</param>
        /// <param name="data">取得済み測定値・補正値</param>
        /// <param name="level">パワドロ検出レベル</param>
        public RawPowerMeasureResult(int valid, int[] data, int level)
            : base(valid, data)
        {
            _level = level;
        }

        #endregion

        /// <summary>
        /// 補正なし出力値を取得する
        /// </summary>
        /// <returns>補正なし出力</returns>
        public int? GetNoCorrectionPower()
        {
            // The getters of this class answer only for the Measure type; every other type gives
            // null.
            if (GetMeasureCorrectResultType() != PowerCheckResultType.Measure)
            {
                return null;
            }
            var data = 4;
            if (Data.Length <= data)
            {
                return null;
            }

            var noCorrectionPower = Data[data];
            // Floored to whole hundreds, e.g. 80056 becomes 80000.
            noCorrectionPower = FloorInt(noCorrectionPower, 2);

            return noCorrectionPower;
        }

        /// <summary>
        /// 補正出力値を取得する
        /// </summary>
        /// <returns>補正出力</returns>
        public int? GetCorrectionPower()
        {
            if (GetMeasureCorrectResultType() != PowerCheckResultType.Measure)
            {
                return null;
            }
            var data = 5;

            if (Data.Length <= data)
            {
                return null;
            }

            var correctionPower = Data[data];
            correctionPower = FloorInt(correctionPower, 2);

            return correctionPower;
        }

        /// <summary>
        /// パワー補正比を取得する
        /// </summary>
        /// <returns>パワー補正比</returns>
        public int? GetPowerRatio()
        {
            if (GetMeasureCorrectResultType() != PowerCheckResultType.Measure)
            {
                return null;
            }
            var data = 6;

            if (Data.Length <= data)
            {
                return null;
            }

            // Returned unfloored, unlike the two power values.
            return Data[data];
        }

        /// <summary>
        /// 発振器（ＬＤ）交換の必要がある場合はtrue
        /// </summary>
        public bool NeedChangeOscillator()
        {
            // A missing ratio counts as 1000, so a level above 1000 still reports a change.
            // Example: level 800 with ratio 750 gives true.
            return _level > (GetPowerRatio() ?? 1000);
        }

        /// <summary>
        /// パワードロップ検出閾値を取得する
        /// </summary>
        /// <returns>パワードロップ閾値</returns>
        internal int GetPowerDropDetectionLevel()
        {
            return _level;
        }
    }
}
