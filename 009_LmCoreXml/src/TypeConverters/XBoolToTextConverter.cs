using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// bool 型のプロパティ値と、XML 上の 2 つの表記とを変換する基底クラスです。
    /// </summary>
    /// <remarks>
    /// The property grid converters show localized texts, so the XML keeps fixed texts of its own.
    /// Reading ignores case.
    /// </remarks>
    internal abstract class XBoolToTextConverter : XTypeConverter
    {
        private readonly string _trueText;
        private readonly string _falseText;

        protected XBoolToTextConverter(string trueText, string falseText)
        {
            _trueText = trueText;
            _falseText = falseText;
        }

        protected override bool IsCustomConvert()
        {
            return true;
        }

        protected override object ConvertFromOverride(string xmlValueText)
        {
            if (StringHelper.CompareOrdinalIgnoreCase(_trueText, xmlValueText))
            {
                return true;
            }
            if (StringHelper.CompareOrdinalIgnoreCase(_falseText, xmlValueText))
            {
                return false;
            }

            return base.ConvertFromOverride(xmlValueText);
        }

        protected override string ConvertToOverride(object propValue)
        {
            if (propValue is bool value)
            {
                return value ? _trueText : _falseText;
            }

            return base.ConvertToOverride(propValue);
        }
    }

    /// <summary>
    /// BooleanConverter のプロパティを "ON" / "OFF" で表します。
    /// </summary>
    internal class XBooleanConverter : XBoolToTextConverter
    {
        public XBooleanConverter()
            : base("ON", "OFF")
        {
        }
    }

    /// <summary>
    /// BoolToOnOffConverter のプロパティを "ON" / "OFF" で表します。
    /// </summary>
    internal class XBoolToOnOffConverter : XBoolToTextConverter
    {
        public XBoolToOnOffConverter()
            : base("ON", "OFF")
        {
        }
    }

    /// <summary>
    /// BoolToBiDirectionConverter のプロパティ(双方向なら true)を "Bidirection" / "OneWay" で表します。
    /// </summary>
    internal class XBoolToBiDirectionConverter : XBoolToTextConverter
    {
        public XBoolToBiDirectionConverter()
            : base("Bidirection", "OneWay")
        {
        }
    }
}
