/*
 * Carries the outcome of a power correction for display: the ratio, the corrected power, the valid
 * laser power range and the correction date. Each of these is nullable, so it can stay unset. All
 * four are marked read-only for the grid. The plain SortedPropertyConverter orders them by
 * DisplayOrder.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using System;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// 推奨出力値／補正比算出結果情報
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class PowerCorrectionResult : ObservableObject
    {
        #region Field

        /// <summary>
        /// Shown with the same FixedPoint shift and the same label as
        /// PowerCorrectionInput.CorrectionRatio.
        /// </summary>
        private int? _correctionRatio;
        private int? _correctionPower;
        /// <summary>
        /// A nullable struct, so a range may be absent. ValidLaserPowerRange.Create, for example,
        /// returns null for a missing or zero ratio.
        /// </summary>
        private ValidLaserPowerRange? _validLaserPower;
        private DateTime? _correctionDate;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PowerCorrectionResult()
        {
        }

        #endregion

        #region Property

        /// <summary>
        /// Correction ratio
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:1)]
        [PropertyOrder((int)DisplayOrder.CorrectionRatio)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        public int? CorrectionRatio
        {
            get { return _correctionRatio; }
            // This setter and those of CorrectionPower, ValidLaserPower and CorrectionDate
            // all go through SetPropertyValue.
            set { SetPropertyValue(value, ref _correctionRatio); }
        }

        /// <summary>
        /// Correction Power
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(shiftPointToLeft:3, numberOfDecimal:1)]
        [PropertyOrder((int)DisplayOrder.CorrectionPower)]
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
        /// Available range of Laser Power
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [PropertyOrder((int)DisplayOrder.ValidLaserPower)]
        [LocalizedDisplayName("RES_ValidLaserPowerName")]
        [LocalizedDescription("")]
        public ValidLaserPowerRange? ValidLaserPower
        {
            // The struct's ToString gives a text such as "5.0 - 125.0".
            get { return _validLaserPower; }
            set { SetPropertyValue(value, ref _validLaserPower); }
        }

        /// <summary>
        /// Correction date and time
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FormattedDateTimeConverter))]
        [PropertyOrder((int)DisplayOrder.CorrectionDate)]
        [LocalizedDisplayName("RES_CorrectionDateName")]
        [LocalizedDescription("")]
        public DateTime? CorrectionDate
        {
            get { return _correctionDate; }
            set
            {
                SetPropertyValue(value, ref _correctionDate);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// The ordinals 0 to 3 set the display order through PropertyOrder.
        /// </summary>
        private enum DisplayOrder
        {
            CorrectionRatio,
            CorrectionPower,
            ValidLaserPower,
            CorrectionDate
        }
        #endregion
    }
}
