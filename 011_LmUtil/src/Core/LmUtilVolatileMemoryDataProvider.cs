/*
 * Supplies fixed placeholder volatile-memory data: no serial values and the default counter list.
 */
using LmCore;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    /// <summary>
    /// SettingFileManagerに供給する揮発性メモリ上のデータを提供するクラスです。
    /// </summary>
    internal class LmUtilVolatileMemoryDataProvider : IVolatileMemoryDataProvider
    {
        /// <summary>
        /// 各シリアル差分パラメーターを取得します。
        /// </summary>
        /// <returns>空のデータを含む配列</returns>
        public string[] GetSerialData() => EmptySerialData;

        /// <summary>
        /// 各カウンターの現在値を取得します。
        /// </summary>
        /// <returns>デフォルト値の配列</returns>
        public CounterCurrentValueList GetCounterCurrentValues() => CounterCurrentValueList.Default;

        /// <summary>
        /// Sixteen null entries, returned as the same array instance by every GetSerialData call.
        /// </summary>
        private static readonly string[] EmptySerialData = new string[16];
    }
}
