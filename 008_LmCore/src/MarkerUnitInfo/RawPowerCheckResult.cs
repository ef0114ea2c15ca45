/*
 * Base for results decoded from a power check log message. It keeps the integer valid flag and the
 * data array, maps the flag to a PowerCheckResultType, and offers FloorInt so derived classes can
 * trim low digits from raw values. The derived getters compare the mapped type with the one they
 * expect and return null otherwise.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// 測定実行状態
    /// </summary>
    public enum PowerCheckResultType
    {
        /// <summary> canceled </summary>
        InValid = 0,

        /// <summary> Measure </summary>
        Measure = 1,

        /// <summary> Correct</summary>
        Correct = 2,

        /// <summary> Calibrate</summary>
        Calibrate = 3,

        /// <summary> HL絶対パワー出力</summary>
        Manufacture = 4
    }

    /// <summary>
    /// レーザーパワー測定 iLasScript のログイベントの電文から変換された情報
    /// </summary>
    public abstract class RawPowerCheckResult
    {
        #region Field

        /// <summary>
        /// ログメッセージ配列の数
        /// </summary>
        public static readonly int DataLength = 8;
        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RawPowerCheckResult(int valid, int[] data)
        {
            // Data keeps the caller's array reference rather than a copy, so later changes to that
            // array show through.
            Valid = valid;
            Data = data;
        }

        #endregion

        #region Property
        /// <summary>有効フラグ</summary>
        protected int Valid { get; private set; }

        /// <summary> value </summary>
        public int[] Data { get; private set; }

        #endregion

        #region Accessor

        /// <summary>
        /// 測定が中断されたかどうかを取得する
        /// </summary>
        /// <returns>true:測定中断</returns>
        public bool IsCanceled()
        {
            // Any flag outside 1 to 4, including negative values, counts as canceled.
            return (GetMeasureCorrectResultType() == PowerCheckResultType.InValid);
        }

        #endregion

        #region Method

        /// <summary>
        /// waskの測定結果種類取得
        /// </summary>
        /// <returns>測定結果種類</returns>
        protected PowerCheckResultType GetMeasureCorrectResultType()
        {
            // Flags 1 to 4 map one to one to Measure, Correct, Calibrate and Manufacture; every
            // other value falls to InValid.
            switch (Valid)
            {
                case 1: return PowerCheckResultType.Measure;
                case 2: return PowerCheckResultType.Correct;
                case 3: return PowerCheckResultType.Calibrate;
                case 4: return PowerCheckResultType.Manufacture;
                default: return PowerCheckResultType.InValid;
            }
        }

        /// <summary>
        /// 指定桁数の下位桁を切り捨てて返す
        /// </summary>
        /// <param name="value">対象値</param>
        /// <param name="digit">切り捨てる桁数</param>
        /// <returns>切り捨て処理後</returns>
        protected int FloorInt(int value, int digit)
        {
            // Math.Pow returns a double, which is cast back to int, and the integer division then
            // truncates toward zero. So FloorInt(80056, 2) gives 80000, FloorInt(-55705, 1) gives
            // -55700, and a digit of 0 returns the value unchanged.
            var div = (int)Math.Pow(10, digit);
            return (value / div) * div;
        }
        #endregion
    }
}
