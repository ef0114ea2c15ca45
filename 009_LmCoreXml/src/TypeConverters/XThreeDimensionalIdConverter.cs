/*
 * Reads and writes 3D shape IDs as plain decimal integers: text is parsed with int.TryParse and
 * ints are written with the "D" format. Unparsable text and non-int values go to base.
 */
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// 図形3D情報IDの変換に関する処理を実装したクラス。
    /// </summary>
    internal class XThreeDimensionalIdConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            // int.TryParse also accepts a leading sign and surrounding whitespace, so " -3 "
            // returns -3.
            if (int.TryParse(xmlValueText, out var result))
            {
                return result;
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        /// <summary>
        /// カスタム順変換を実行します。
        /// </summary>
        /// <param name="propValue">変換対象の数値。</param>
        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is int value)
            {
                return value.ToString("D");
            }

            return base.ConvertToOverride(propValue);
        }
    }
}
