/*
 * Interprets a raw marking-time measurement: its mode byte, its counts converted to seconds, and
 * for flying marking a result comparing marking and data-generation time with the time one marking
 * interval takes at line speed. All count-to-second conversions use ConvertToSecond, so the same
 * 1e-8 scale applies everywhere.
 */
using System;
using LmCore.MarkerUnitInfo;

namespace LmCore.MarkingData
{
    public static class MarkingTimeMeasurementResultExtension
    {
        /// <summary>
        /// マーキング中 (測定中) に中断された場合は、true を返します。
        /// </summary>
        public static bool IsCanceled (this TRawMarkingTimeMeasurementResult result)
        {
            return 255 == result.amt_mode;
        }

        /// <summary>
        /// 現在の結果が移動中測定の場合は、true を返します。
        /// </summary>
        public static bool IsMeasuredAsFlying (this TRawMarkingTimeMeasurementResult result)
        {
            return 1 == result.amt_mode;
        }

        /// <summary>
        /// マーキング時間を返します。
        /// </summary>
        /// <returns>秒単位の時間</returns>
        public static double GetMarkingTime (this TRawMarkingTimeMeasurementResult result)
        {
            // Whole seconds plus a scaled fraction: scnt 2 and ccnt 50,000,000 give 2.5.
            return Convert.ToDouble (result.scnt) + ConvertToSecond (Convert.ToDouble (result.ccnt));
        }

        public static TFlyingMarkingTimeMeasurementResult GetFlyingResult(this TRawMarkingTimeMeasurementResult result, FlyingMarkingTimeCalculationParameter parameter)
        {
            var converted = new TFlyingMarkingTimeMeasurementResult () {
                MarkingTime = result.GetMarkingTime ()
            };

            // Generation time is the sum of the three buffer stage counts; only the part exceeding
            // the marking time is reported as wait, so it is never negative.
            var genBufTime = result.amt_obj2vec + result.amt_sortvec + result.amt_procvec;
            var tGen = ConvertToSecond (Convert.ToDouble (genBufTime));
            if (tGen > converted.MarkingTime)
            {
                converted.DataGenWaitTime = tGen - converted.MarkingTime;
            }
            else
            {
                converted.DataGenWaitTime = 0;
            }

            #region 間隔の可変・不定に対するチェック

            // 初期化
            converted.IsTooShortInterval = null;
            converted.AssumedIntervalGap = 0;

            // With no parameter or unequal intervals, IsTooShortInterval stays null and the gap
            // stays 0.
            if (parameter != null && parameter.IsEqualInterval)
            {
                if (parameter.LineSpeed != 0)
                {
                    // 一定間隔帯では以下の判定に加え先画像の直前スライスの完了までに間に合うか判断する必要がある

                    int interval = parameter.MarkingInterval;
                    int speed = parameter.LineSpeed * 1000; // mm/min to μm/min
                    // Interval over speed gives minutes; interval 10000 at LineSpeed 60 gives
                    // 60000, so 1/6 min, or 10 s below.
                    double tItv = interval / Convert.ToDouble (speed);

                    // マーキング間隔の時間を秒単位(dbl)で求める。
                    double tItvDbl = tItv * 60;

                    // 画像を作るのにかかった時間とマーキング時間に大きい方の値を求める
                    double maxVal = Math.Max (converted.MarkingTime, tGen);

                    // A positive gap means the slower of marking and generation overruns the
                    // interval; 12 s against 10 s gives gap 2 and a too-short interval.
                    converted.AssumedIntervalGap = maxVal - tItvDbl;

                    if (maxVal >= tItvDbl)
                    {
                        converted.IsTooShortInterval = true;
                    }
                    else
                    {
                        converted.IsTooShortInterval = false;
                    }
                }
                else
                {
                    // A zero line speed gives no interval time, so the check reports not too short
                    // and the gap is NaN.
                    converted.IsTooShortInterval = false;
                    converted.AssumedIntervalGap = double.NaN;
                }
            }
            #endregion

            return converted;
        }

        internal static double ConvertToSecond (double value)
        {
            return value * 0.00000001;
        }
    }
}
