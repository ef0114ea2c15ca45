/*
 * Reads the results of a power correction from a decoded log message: the corrected power at index
 * 2, the correction ratio at index 3, and a correction time in seconds passed in separately. Each
 * getter first requires the Correct result type and otherwise returns null. The two indexed
 * getters also return null when the array is too short. GetValidPowerRange builds on
 * GetPowerCorrectionRatio and ValidLaserPowerRange.Create.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// 補正測定結果
    /// iLasScript のログイベントの電文から変換された情報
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
    /// </remarks>
    public class RawPowerCorrectionResult : RawPowerCheckResult
    {
        /// <summary>
        /// A time of zero seconds is read as no correction having been made.
        /// </summary>
        private const long NoCorrectedTime = 0L;
        private readonly long _sec;

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="valid">有効フラグ</param>
        /// <param name="data">取得済み測定値・補正値</param>
        /// <param name="sec"> 補正実施日時</param>
        public RawPowerCorrectionResult(int valid, int[] data, long sec)
            : base(valid, data)
        {
            _sec = sec;
        }

        #endregion

        /// <summary>
        /// パワー補正比を取得する
        /// </summary>
        /// <returns>パワー補正比</returns>
        public int? GetPowerCorrectionRatio()
        {
            // Any flag other than 2 returns null, so a Measure result never yields a ratio here.
            if (GetMeasureCorrectResultType() != PowerCheckResultType.Correct)
            {
                return null;
            }
            int? powerRatio = null;

            var correctionRatio = 3;

            // At least four entries are needed; a shorter array gives null rather than an index
            // error.
            if (Data.Length > correctionRatio)
            {
                var ratio = Data[correctionRatio];

                // 下1桁を切り捨て
                // 55705 -> 55700
                powerRatio = FloorInt(ratio, 1);
            }
            return powerRatio;
        }

        /// <summary>
        /// 補正出力値を取得する
        /// </summary>
        /// <returns>補正出力値</returns>
        public int? GetCorrectionPower()
        {
            if (GetMeasureCorrectResultType() != PowerCheckResultType.Correct)
            {
                return null;
            }
            int? correctionPower = null;

            var data = 2;

            // At least three entries are needed; a shorter array gives null.
            if (Data.Length > data)
            {
                var power = Data[data];
                // 下2桁を切り捨て
                // 80056 -> 80000
                correctionPower = FloorInt(power, 2);
            }
            return correctionPower;
        }

        /// <summary>
        /// 有効なレーザパワーの範囲を取得する
        /// </summary>
        /// <param name="machineParameters">装置パラメータ</param>
        /// <returns>有効なレーザパワーの範囲</returns>
        /// <remarks>
        /// <para>補正比が未取得の場合は null 返却する</para>
        /// </remarks>
        public ValidLaserPowerRange? GetValidPowerRange(MachineParameters machineParameters)
        {
            // A null machineParameters returns null before anything else, because Create reads
            // LaserPowerMin from it.
            if (machineParameters == null)
            {
                return null;
            }

            if (GetMeasureCorrectResultType() != PowerCheckResultType.Correct)
            {
                return null;
            }

            // This ratio has already been floored to tens. A short data array makes it null, and
            // Create then returns null as well.
            var powerRatio = GetPowerCorrectionRatio();
            return ValidLaserPowerRange.Create(powerRatio, machineParameters);
        }

        /// <summary>
        /// 補正を実施した日付を取得する
        /// </summary>
        /// <returns>補正実施日付</returns>
        public DateTime? GetCorrectDate()
        {
            if (GetMeasureCorrectResultType() != PowerCheckResultType.Correct)
            {
                return null;
            }

            // A stored 0 gives null even for a Correct result.
            if (_sec.CompareTo(NoCorrectedTime) == 0)
            {
                return null;
            }

            // The seconds are cast to uint before DateTimeHelper converts them.
            return DateTimeHelper.SecondsToLocalTime((uint)_sec);
        }
    }

}
