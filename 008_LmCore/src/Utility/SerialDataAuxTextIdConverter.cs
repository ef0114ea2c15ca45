/*
 * Lists the serial data indices as options, each named by its own number, or with an empty name
 * when no culture is given.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// シリアルデータの補助テキスト型となる変換クラスです。
    /// </summary>
    public sealed class SerialDataAuxTextIdConverter : AuxTextIndexedOptionConverterBase
    {
        private const int NUM_OF_SERIALDATA = 16;

        /// <summary>
        /// SerialDataAuxTextIdConverterクラスのインスタンスを初期化します。
        /// </summary>
        public SerialDataAuxTextIdConverter()
        {
        }

        /// <summary>
        /// 索引をキーとした表示名のディクショナリーを構築します。
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        protected override Dictionary<int, string> BuildIndexedDisplayNames(CultureInfo culture)
        {
            // Range(0, NUM_OF_SERIALDATA) yields 0 to 15, which is 16 keys.
            var enumValues = Enumerable.Range(0, NUM_OF_SERIALDATA);
            var displayNames = new Dictionary<int, string>();
            if (culture != null)
            {
                foreach (var value in enumValues)
                {
                    // The culture only chooses between numbered and empty names; the text is
                    // value.ToString(), so 7 becomes "7".
                    displayNames.Add(value, value.ToString());
                }
            }
            else
            {
                // Without a culture the 16 keys keep empty names.
                foreach (var value in enumValues)
                {
                    displayNames.Add(value, string.Empty);
                }
            }
            return displayNames;
        }
    }
}
