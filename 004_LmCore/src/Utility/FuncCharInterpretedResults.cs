/*
 * Records which function settings (Lot, Counter, LimDate) a parsed function string refers to, as a
 * ReferencedFuncSettingFlags value. Merge ORs another result into this one, so results from
 * several strings can be collected into one.
 */
namespace LmCore.Utility
{
    /// <summary>
    /// 機能文字列を解釈した結果です。文字列が参照している機能設定を保持します。
    /// </summary>
    public class FuncCharInterpretedResults
    {
        /// <summary>
        /// 何も参照していない結果を作成します。
        /// </summary>
        public FuncCharInterpretedResults()
        {
        }

        /// <summary>
        /// 参照している機能設定のフラグから結果を作成します。
        /// </summary>
        /// <param name="flags">参照している機能設定のフラグ。</param>
        public FuncCharInterpretedResults(ReferencedFuncSettingFlags flags)
        {
            this.ReferencedFlags = flags;
        }

        /// <summary>
        /// 参照している機能設定のフラグを取得します。
        /// </summary>
        public ReferencedFuncSettingFlags ReferencedFlags { get; private set; }

        /// <summary>
        /// 別の解釈結果の参照をこの結果に加えます。
        /// </summary>
        /// <param name="other">加える結果。null の場合は何もしません。</param>
        public void Merge(FuncCharInterpretedResults other)
        {
            if (other == null)
            {
                return;
            }

            // Merging only sets flags and never clears them, so any merge order gives the same
            // union. Only Lot, Counter and LimDate are combined, and the combined value is written
            // back to the property.
            var flags = this.ReferencedFlags;
            flags.Lot |= other.ReferencedFlags.Lot;
            flags.Counter |= other.ReferencedFlags.Counter;
            flags.LimDate |= other.ReferencedFlags.LimDate;
            this.ReferencedFlags = flags;
        }
    }
}
