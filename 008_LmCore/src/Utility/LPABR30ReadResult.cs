/*
 * Property bag for one decoded result and its print-quality grades, shown in a property grid in
 * the order of DisplayOrder. LPABR30ReadResultAnalyzer.GetLPABR30ReadResult fills it through an
 * object initializer. Overall through UEC come, in order, from the eight comma-separated PQR
 * values, PGX and PGY come from the two SPG values, and DecodeTime comes from RTM. Although the
 * class derives from ObservableObject, every setter assigns its field directly and raises no
 * change notification, so a bound view sees new values only when it re-reads them.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 読み取り情報を表すクラスです。
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LPABR30ReadResult : ObservableObject
    {
        /// <summary>
        /// Member order sets display order: number and data first, then the grades, then the
        /// pattern and timing values.
        /// </summary>
        private enum DisplayOrder
        {
            Number,
            Data,
            Overall,
            CON,
            MOD,
            FPD,
            DEC,
            ANU,
            GNU,
            UEC,
            PGX,
            PGY,
            DecodeTime,
        }

        /// <summary>
        /// Starts at 0 like every numeric field here, since there is no constructor.
        /// </summary>
        int _number;
        /// <summary>
        /// The decoded payload text; null until assigned.
        /// </summary>
        string _data;
        /// <summary>
        /// A PQR value that is missing or not a plain integer reaches these grade fields as 0, so a
        /// real 0 cannot be told apart from an unparsed value.
        /// </summary>
        int _overall;
        int _con;
        int _mod;
        int _fpd;
        int _dec;
        int _anu;
        int _gnu;
        int _uec;
        /// <summary>
        /// PGX and PGY stay 0 when the SPG text does not split into exactly two items.
        /// </summary>
        int _pgx;
        int _pgy;
        /// <summary>
        /// Backs DecodeTime. The analyzer reads the first RTM of the whole reply, so every result
        /// parsed from the same reply carries the same time.
        /// </summary>
        int _time;

        /// <summary>
        /// 番号を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Number)]
        [LocalizedDisplayName("RES_LPABR30ReadResultNumber")]
        [LocalizedDescription("")]
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }

        /// <summary>
        /// データを取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Data)]
        [LocalizedDisplayName("RES_LPABR30ReadResultData")]
        [LocalizedDescription("")]
        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                // Stored as given; the analyzer passes the Shift-JIS text cut out for the chosen
                // index.
                _data = value;
            }
        }

        /// <summary>
        /// 総合評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Overall)]
        [LocalizedDisplayName("RES_LPABR30ReadResultOverall")]
        [LocalizedDescription("")]
        public int Overall
        {
            get
            {
                return _overall;
            }
            set
            {
                _overall = value;
            }
        }

        /// <summary>
        /// コントラスト評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.CON)]
        [LocalizedDisplayName("RES_LPABR30ReadResultCON")]
        [LocalizedDescription("")]
        public int CON
        {
            get
            {
                return _con;
            }
            set
            {
                _con = value;
            }
        }

        /// <summary>
        /// モジュレーション評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.MOD)]
        [LocalizedDisplayName("RES_LPABR30ReadResultMOD")]
        [LocalizedDescription("")]
        public int MOD
        {
            get
            {
                return _mod;
            }
            set
            {
                _mod = value;
            }
        }

        /// <summary>
        /// 固定パターン損傷評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.FPD)]
        [LocalizedDisplayName("RES_LPABR30ReadResultFPD")]
        [LocalizedDescription("")]
        public int FPD
        {
            get
            {
                return _fpd;
            }
            set
            {
                _fpd = value;
            }
        }

        /// <summary>
        /// 復号化可否評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.DEC)]
        [LocalizedDisplayName("RES_LPABR30ReadResultDEC")]
        [LocalizedDescription("")]
        public int DEC
        {
            get
            {
                return _dec;
            }
            set
            {
                _dec = value;
            }
        }

        /// <summary>
        /// 規定外構成要素評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ANU)]
        [LocalizedDisplayName("RES_LPABR30ReadResultANU")]
        [LocalizedDescription("")]
        public int ANU
        {
            get
            {
                return _anu;
            }
            set
            {
                _anu = value;
            }
        }

        /// <summary>
        /// 製造者専用の評価値評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.GNU)]
        [LocalizedDisplayName("RES_LPABR30ReadResultGNU")]
        [LocalizedDescription("")]
        public int GNU
        {
            get
            {
                return _gnu;
            }
            set
            {
                _gnu = value;
            }
        }

        /// <summary>
        /// 受動読み取り時の評価値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.UEC)]
        [LocalizedDisplayName("RES_LPABR30ReadResultUEC")]
        [LocalizedDescription("")]
        public int UEC
        {
            get
            {
                return _uec;
            }
            set
            {
                _uec = value;
            }
        }

        /// <summary>
        /// パターンの傾きのシンボルＸ方向
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PGX)]
        [LocalizedDisplayName("RES_LPABR30ReadResultPGX")]
        [LocalizedDescription("")]
        public int PGX
        {
            get
            {
                return _pgx;
            }
            set
            {
                _pgx = value;
            }
        }

        /// <summary>
        /// パターンの傾きのシンボルＹ方向の度データ
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PGY)]
        [LocalizedDisplayName("RES_LPABR30ReadResultPGY")]
        [LocalizedDescription("")]
        public int PGY
        {
            get
            {
                return _pgy;
            }
            set
            {
                _pgy = value;
            }
        }

        /// <summary>
        /// デコードの実行にかかった時間
        /// </summary>
        [PropertyOrder((int)DisplayOrder.DecodeTime)]
        [LocalizedDisplayName("RES_LPABR30ReadResultDecodeTime")]
        [LocalizedDescription("")]
        public int DecodeTime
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
    }
}
