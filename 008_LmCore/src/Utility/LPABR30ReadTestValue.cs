/*
 * Immutable outcome of one read check, filled only through the constructor and exposed as get-only
 * properties. GetLPABR30ReadTestValue passes the CNT read count as the fourth argument, so
 * Contrast holds that count. Quality holds the UEC value, which is -1 when the reply has none.
 */
namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 読み取り判定結果を表すクラスです。
    /// </summary>
    public class LPABR30ReadTestValue
    {
        readonly bool _success;
        readonly int _decodeTime;
        /// <summary>
        /// Grade is 0 when the read failed, since the analyzer reads DEM only for a successful
        /// read.
        /// </summary>
        readonly int _grade;
        readonly int _contrast;
        readonly int _quality;

        /// <summary>
        /// 読み取り判定結果を初期化します。
        /// </summary>
        public LPABR30ReadTestValue(bool isSuccess, int time, int grade, int contrast, int quality)
        {
            _success = isSuccess;
            _decodeTime = time;
            _grade = grade;
            _contrast = contrast;
            _quality = quality;
        }

        /// <summary>
        /// 是非の判定を参照設定します。
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                return _success;
            }
        }

        /// <summary>
        /// デコードの実行にかかった時間(RTM)を参照設定します。
        /// </summary>
        public int DecodeTime
        {
            get
            {
                return _decodeTime;
            }
        }

        /// <summary>
        /// 判定値(DEM)を参照設定します。
        /// </summary>
        public int Grade
        {
            get
            {
                return _grade;
            }
        }

        /// <summary>
        /// 読み取り結果数(CNT)を参照設定します。
        /// </summary>
        public int Contrast
        {
            get
            {
                return _contrast;
            }
        }

        /// <summary>
        /// 読み取りに失敗したとき(UEC)を参照設定します。
        /// </summary>
        public int Quality
        {
            get
            {
                return _quality;
            }
        }
    }

}
