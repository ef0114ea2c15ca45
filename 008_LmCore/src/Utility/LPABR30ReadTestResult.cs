/*
 * Display object for the outcome of a read test: rate, time, tuning grade, contrast and quality.
 * The property grid order comes from DisplayOrder rather than from the order of the fields. The
 * setters assign directly and raise no change notifications.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 読み取りのテスト結果を表すクラスです。
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LPABR30ReadTestResult
    {
        /// <summary>
        /// Quality precedes Contrast here and TuningGrade comes last, which is the order shown.
        /// </summary>
        private enum DisplayOrder
        {
            ReadRate,
            ReadTime,
            Quality,
            Contrast,
            TuningGrade
        }

        /// <summary>
        /// The numeric results start at 0 until a test fills them.
        /// </summary>
        private int _rate;
        private int _time;
        private string _grade;
        private int _contrast;
        private int _quality;

        /// <summary>
        /// LPABR3.0 読み取りのテスト結果を初期化します。
        /// </summary>
        public LPABR30ReadTestResult()
        {
            _rate = 0;
            _time = 0;
            // Grade starts at C, the same letter the read-info parser uses for a DEM value of 0 or
            // an unrecognized one.
            _grade = "C";
            _contrast = 0;
            _quality = 0;
        }

        /// <summary>
        /// 読み取り率を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ReadRate)]
        [LocalizedDisplayName("RES_LPABR30ReadRate")]
        [LocalizedDescription("")]
        public int ReadRate
        {
            get
            {
                return _rate;
            }
            set
            {
                _rate = value;
            }
        }

        /// <summary>
        /// 読み取り時間を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ReadTime)]
        [LocalizedDisplayName("RES_LPABR30ReadTime")]
        [LocalizedDescription("")]
        public int ReadTime
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }

        /// <summary>
        /// チューニンググレードを取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.TuningGrade)]
        [LocalizedDisplayName("RES_LPABR30TuningGrade")]
        [LocalizedDescription("")]
        public string TuningGrade
        {
            get
            {
                return _grade;
            }
            set
            {
                _grade = value;
            }
        }

        /// <summary>
        /// 読み取りの状態を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Contrast)]
        [LocalizedDisplayName("RES_LPABR30Contrast")]
        [LocalizedDescription("")]
        public int Contrast
        {
            get
            {
                return _contrast;
            }
            set
            {
                _contrast = value;
            }
        }

        /// <summary>
        /// 読み取りの状態を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Quality)]
        [LocalizedDisplayName("RES_LPABR30Quality")]
        [LocalizedDescription("")]
        public int Quality
        {
            get
            {
                return _quality;
            }
            set
            {
                _quality = value;
            }
        }
    }
}
