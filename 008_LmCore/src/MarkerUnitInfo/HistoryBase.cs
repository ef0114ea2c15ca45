using System;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// LMDライブラリで管理しているエラー・コマンド共通の履歴のinfoクラスです。
    /// </summary>
    [Serializable]
    public abstract class HistoryBase
    {
        /// <summary>
        /// 最終更新日時
        /// </summary>
        [Obsolete("使うな", true)]
        private DateTime lastUpdateDate;
    }
}
