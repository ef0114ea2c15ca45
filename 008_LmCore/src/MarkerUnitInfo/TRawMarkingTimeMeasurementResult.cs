using System;

namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// バーマーキングの計測結果を表します。
    /// </summary>
    public struct TRawMarkingTimeMeasurementResult {

        /// <summary>
        /// 内部主走査カウンタ文字数
        /// </summary>
        public Int32 scnt;

        /// <summary>
        /// 内部カウンタ文字数
        /// </summary>
        public Int32 ccnt;

        /// <summary>
        /// 加工時間計測結果
        /// </summary>
        public Int32 amt_mode;

        /// <summary>
        /// 1記録情報(標準記録)【単位：ms】
        /// </summary>
        public UInt32 amt_obj2vec;

        /// <summary>
        /// ベクトルデータ並べ替え記録情報【単位：ms】
        /// </summary>
        public UInt32 amt_sortvec;

        /// <summary>
        /// 2記録情報(標準記録)【単位：ms】
        /// </summary>
        public UInt32 amt_procvec;
    }
}
