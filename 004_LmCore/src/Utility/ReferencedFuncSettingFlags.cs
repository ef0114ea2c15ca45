using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 機能文字列が参照している機能設定(ロット、カウンタ、有効期限)を、ID ごとのビットで表すフラグです。
    /// </summary>
    /// <remarks>
    /// Bit i of a field stands for the setting with ID i (IDs run from 0 to 15).
    /// </remarks>
    public struct ReferencedFuncSettingFlags
    {
        /// <summary>
        /// 参照しているロットのフラグ。
        /// </summary>
        public int Lot;

        /// <summary>
        /// 参照しているカウンタのフラグ。
        /// </summary>
        public int Counter;

        /// <summary>
        /// 参照している有効期限のフラグ。
        /// </summary>
        public int LimDate;

        /// <summary>
        /// 機能設定の ID をフラグに変換します。
        /// </summary>
        /// <param name="id">ID。</param>
        /// <returns>ID のビットだけが立ったフラグ。</returns>
        public static int ToFlag(int id)
        {
            return 1 << id;
        }

        /// <summary>
        /// 有効期限の ID をフラグに変換します。
        /// </summary>
        /// <param name="id">有効期限の ID。</param>
        /// <returns>ID のビットだけが立ったフラグ。</returns>
        public static int ToLimFlag(int id)
        {
            return ToFlag(id);
        }

        /// <summary>
        /// マーキングファイルに登録済みの機能設定のフラグを作成します。
        /// </summary>
        /// <param name="file">マーキングファイル。</param>
        /// <returns>登録済みのロット、カウンタ、有効期限のフラグ。</returns>
        public static ReferencedFuncSettingFlags CreateRegisteredFlagsFrom(MarkingFile file)
        {
            var flags = new ReferencedFuncSettingFlags();
            foreach (var lot in file.FindLots(false))
            {
                flags.Lot |= ToFlag(lot.ID);
            }

            foreach (var counter in file.FindCounters(false))
            {
                flags.Counter |= ToFlag(counter.ID);
            }

            foreach (var limitDate in file.FindLimitDates(false))
            {
                flags.LimDate |= ToLimFlag(limitDate.ID);
            }

            return flags;
        }
    }
}
