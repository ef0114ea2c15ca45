
/*
 * Holds the candidate brightness levels 0 through 254, built once in the static constructor; the
 * default, minimum and maximum are all derived from that array.
 */
using System.Linq;

namespace Navi.ViewModels
{
    /// <summary>
    /// メインビーム明るさレベル範囲
    /// </summary>
    class LightBrightnessLevelRange
    {
        static readonly int[] values;

        static LightBrightnessLevelRange()
        {
            values = Enumerable.Range(0, 255).ToArray();
        }

        /// <summary>
        /// 範囲候補
        /// </summary>
        public static int[] Values => values;

        /// <summary>
        /// デフォルト値
        /// </summary>
        public static int DefaultValue
        {
            // Middle element: a length of 255 gives index 127, value 127.
            get => Values[Values.Length / 2];
        }

        /// <summary>
        /// 下限値
        /// </summary>
        public static int MinValue
        {
            // Scans the array on each read, giving 0 here and 254 for MaxValue.
            get => Values.Min();
        }

        /// <summary>
        /// 上限値
        /// </summary>
        public static int MaxValue
        {
            get => Values.Max();
        }
    }
}
