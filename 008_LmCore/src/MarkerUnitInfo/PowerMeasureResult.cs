/*
 * Holds the results of a laser power measurement for a property grid: the uncorrected power, the
 * corrected power, their ratio and the power drop detection level. The three measured values are
 * nullable and marked read-only. PowerDropDetectionLevel is a plain int and has no ReadOnly
 * attribute. GetConvertedCorrectionPower turns the stored fixed-point corrected power into a
 * rounded double.
 */
using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// レーザパワー測定情報
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class PowerMeasureResult : ObservableObject
    {
        #region Field
        /// <summary>
        /// Null means no value has been assigned.
        /// </summary>
        private int? _noCorrectionPower;
        private int? _correctionPower;
        private int? _powerRatio;
        /// <summary>
        /// Holds 0 until a value is assigned.
        /// </summary>
        private int _powerDropDetectionLevel;
        #endregion
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PowerMeasureResult()
        {
        }

        #endregion

        #region Property

        /// <summary>
        /// No correction power
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:3, numberOfDecimal:1)]
        [LocalizedCategoryName("RES_PowerMeasureResultName")]
        [PropertyOrder((int)DisplayOrder.NoCorrection)]
        [LocalizedDisplayName("RES_NoCorrectionPowerName")]
        [LocalizedDescription("")]
        public int? NoCorrectionPower
        {
            get { return _noCorrectionPower; }
            set
            {
                SetPropertyValue(value, ref _noCorrectionPower);
            }
        }

        /// <summary>
        /// Correction power
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:3, numberOfDecimal:1)]
        [LocalizedCategoryName("RES_PowerMeasureResultName")]
        [PropertyOrder((int)DisplayOrder.Correction)]
        [LocalizedDisplayName("RES_CorrectionPowerName")]
        [LocalizedDescription("")]
        public int? CorrectionPower
        {
            get { return _correctionPower; }
            set
            {
                SetPropertyValue(value, ref _correctionPower);
            }
        }

        /// <summary>
        /// Output power ratio[%] ( = Correction Power / NoCorrectionPower * 100)
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:1)]
        [LocalizedCategoryName("RES_PowerMeasureResultName")]
        [PropertyOrder((int)DisplayOrder.PowerRatio)]
        [LocalizedDisplayName("RES_PowerRatioResultName")]
        [LocalizedDescription("")]
        public int? PowerRatio
        {
            get { return _powerRatio; }
            set
            {
                SetPropertyValue(value, ref _powerRatio);
            }
        }

        /// <summary>
        /// Power drop detection level
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:1)]
        [LocalizedCategoryName("RES_PowerMeasureResultName")]
        [PropertyOrder((int)DisplayOrder.PowerDropDetectionLevel)]
        [LocalizedDisplayName("RES_PowerDropDetectionLevelName")]
        [LocalizedDescription("")]
        public int PowerDropDetectionLevel
        {
            get { return _powerDropDetectionLevel; }
            set
            {
                SetPropertyValue(value, ref _powerDropDetectionLevel);
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// 変換後の補正出力値を取得する
        /// </summary>
        /// <returns>
        /// <para>小数点第二位を四捨五入した補正出力値</para>
        /// <para>補正が実施されていない場合は null</para>
        /// </returns>
        public double? GetConvertedCorrectionPower()
        {
            // Without a corrected power, the method returns null instead of 0, so callers can tell
            // a missing value from a zero one.
            if (CorrectionPower.HasValue)
            {
                int correctionPower = CorrectionPower.Value;
                // Dividing by 1000.0 matches the three-place shift that FixedPoint declares on
                // CorrectionPower; for example, 80060 becomes 80.06.
                double convertedCorrectValue = (correctionPower / 1000.0);
                // Rounds to one decimal with midpoints going away from zero, so 80.06 becomes 80.1
                // and 80.04 becomes 80.0.
                double roundCorrectValue = Math.Round(convertedCorrectValue, 
                                                        digits: 1,
                                                        mode: MidpointRounding.AwayFromZero);
                return roundCorrectValue;
            }

            return null;
        }

        /// <summary>
        /// The ordinals 0 to 3 give the grid order through PropertyOrder.
        /// </summary>
        private enum DisplayOrder
        {
            NoCorrection,
            Correction,
            PowerRatio,
            PowerDropDetectionLevel
        }
        #endregion
    }
}
