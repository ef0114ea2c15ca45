using System.Globalization;
using System.Linq;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// DataMatrix のシンボルサイズ(サイズ一覧のインデックス、0 は自動)を整数で表します。
    /// </summary>
    /// <remarks>
    /// The property grid text of index 0 is localized, so the XML keeps the index itself. Only
    /// indexes the property's converter lists are read.
    /// </remarks>
    internal class XDataMatrixSymbolSizeConverter : XTypeConverter
    {
        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            if (int.TryParse(xmlValueText, NumberStyles.None, ConvCulture, out var index)
                && this.Context.PropertyDescriptor.Converter.GetStandardValues(this.Context.DescriptorContext).Cast<object>().Contains(index))
            {
                return index;
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is int index)
            {
                return index.ToString(ConvCulture);
            }

            return base.ConvertToOverride(propValue);
        }
    }
}
