/*
 * Converts between enum values and their XML text. Each per-enum subclass yields (value, text)
 * pairs, and a factory finds that subclass by naming convention and keeps one instance per enum
 * type. Both conversion directions store the caller's function-limit checker in a field for the
 * length of the call, so IsSupported can consult it. They clear the field again in finally,
 * whether or not a match was found.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LmCore.Xml.EnumConverters.Core
{
    internal abstract class XEnumConverter
    {
        /// <summary>
        /// Set only for the duration of ConvertFrom or ConvertTo. Outside those calls it is null.
        /// </summary>
        private IFunctionLimitChecker _funcLimChecker = null;

        /// <summary>
        /// Walks the pairs in yield order and returns the first value whose text matches under
        /// StringHelper.CompareOrdinalIgnoreCase and which is also supported. A matching text whose
        /// value is limited does not stop the search. For example, "Center" read through the
        /// vertical-origin converter gives TextVertOrigin.Middle.
        /// </summary>
        internal object ConvertFrom(XObject xObject, IFunctionLimitChecker funcLimChecker)
        {
            try
            {
                _funcLimChecker = funcLimChecker;

                string xValue = new LmCore.Xml.Utilities.XObjectProxy(xObject).Value;
                foreach (var item in GetStandardValues())
                {
                    var enumValue = item.value;
                    if (StringHelper.CompareOrdinalIgnoreCase(item.text, xValue) && IsSupported(enumValue))
                    {
                        return enumValue;
                    }
                }
            }
            finally
            {
                _funcLimChecker = null;
            }

            // Reached when no supported pair matched. The finally block has already reset the
            // checker by this point.
            throw new NotSupportedException("指定したXML値をEnum値に変換できません。");
        }

        /// <summary>
        /// Reverse lookup: the first supported pair whose value equals enumValue supplies the text.
        /// A value from a different enum type never equals any pair and ends in the exception.
        /// </summary>
        internal string ConvertTo(object enumValue, IFunctionLimitChecker funcLimChecker)
        {
            try
            {
                _funcLimChecker = funcLimChecker;

                foreach (var item in GetStandardValues())
                {
                    var value = item.value;
                    var text = item.text;
                    // Enum.Equals requires both the same type and the same value. If two pairs
                    // shared a value, only the first pair's text would ever be written.
                    if (IsSupported(value) && value.Equals(enumValue))
                    {
                        return text;
                    }
                }
            }
            finally
            {
                _funcLimChecker = null;
            }

            throw new NotSupportedException("指定したEnum値をXML値に変換できません。");
        }

        /// <summary>
        /// The base version throws, so each concrete converter must override it. Both conversions
        /// enumerate it anew on every call.
        /// </summary>
        protected virtual IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            throw CreateNotCreatedValuesException();
        }

        protected static Exception CreateNotCreatedValuesException()
        {
            return new NotSupportedException("(列挙値-XML文字列)マップを作成できません。");
        }

        /// <summary>
        /// Returns false for null, or for a value its enum does not declare, such as an integer
        /// cast to the enum. Otherwise it returns true unless the value carries
        /// TargetFunctionLimitsAttribute and IsLimited reports it as limited.
        /// </summary>
        protected bool IsSupported(Enum enumValue)
        {
            if (enumValue == null)
            {
                return false;
            }

            if (!Enum.IsDefined(enumValue.GetType(), enumValue))
            {
                return false;
            }

            // IsLimited receives whatever checker the current conversion stored. Called outside a
            // conversion, that checker is null.
            var attr = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(enumValue);
            return (attr == null || !attr.IsLimited(_funcLimChecker));
        }
    }

    internal class XEnumConverterFactory
    {
        /// <summary>
        /// Holds converters by enum type. Create goes through GetOrAdd with CreateCore as the
        /// factory.
        /// </summary>
        private readonly IDictionary<Type, XEnumConverter> _converters = new Dictionary<Type, XEnumConverter>();

        internal virtual XEnumConverter Create(Type enumType)
        {
            // Non-enum types are rejected before the cache is consulted.
            if (!enumType.IsEnum)
            {
                throw new NotSupportedException("引数enumTypeには列挙型を指定してください。");
            }

            return _converters.GetOrAdd(enumType, (t) =>
            {
                return CreateCore(t);
            });
        }

        private XEnumConverter CreateCore(Type enumType)
        {
            // Builds the converter's type name from this namespace with ".Core" removed. For
            // example, TextShape gives LmCore.Xml.EnumConverters.XTextShapeConverter.
            var nsName = typeof(XEnumConverterFactory).Namespace.Replace(".Core", string.Empty);
            var typeName = $"{nsName}.X{enumType.Name}Converter";

            // Without an assembly qualifier, Type.GetType searches only the calling assembly and
            // mscorlib, and it returns null when the type is not found.
            var ct = Type.GetType(typeName);
            if (ct != null)
            {
                // % 廃止済みクラスは除外する
                var obsAttr = ct.GetCustomAttributes(false).OfType<ObsoleteAttribute>().FirstOrDefault();
                if (obsAttr == null)
                {
                    // Passing true permits non-public constructors. A found type that is not an
                    // XEnumConverter also falls through to the exception.
                    if (Activator.CreateInstance(ct, true) is XEnumConverter conv)
                    {
                        return conv;
                    }
                }
            }

            throw new NotSupportedException("指定した列挙型に対応するXEnumConverterが生成できません。");
        }
    }
}
