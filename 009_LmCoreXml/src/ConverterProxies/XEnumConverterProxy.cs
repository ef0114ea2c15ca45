/*
 * Decides whether an enum property is handled by the XML enum converters, and converts such values
 * in both directions. IsTarget filters property descriptors by the type of their TypeConverter,
 * with a few property-specific exceptions. ConvertFrom reads an enum value from an XML node, and
 * ConvertTo writes a property's current value as a string; both use a converter that a shared
 * factory creates from the enum type. Any failure runs the optional callback and yields null
 * instead of an exception. When a property is declared as a primitive type instead of the enum,
 * values are coerced between the number and the enum on the way in and out.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.EnumConverters.Core;

namespace LmCore.Xml.ConverterProxies
{
    internal static class XEnumConverterProxy
    {
        // PropertyDescriptorが Enumのプロパティにて、
        // 適切なTypeConverter が適用されているか。
        internal static bool IsTarget(PropertyDescriptor descriptor)
        {
            ThrowIf.Null(descriptor, "descriptor");

            // Non-enum properties are never targets, whatever converter they carry.
            if (descriptor.PropertyType.IsEnum)
            {
                var converter = descriptor.Converter;
                if (converter != null)
                {
                    // PropertyDescriptorに適用されているTypeConverterは
                    // 型ごとに使い分けず、汎用的に利用されるので
                    // インスタンスにキャストして使い分けを行います。
                    if (converter is SortedEnumDisplayNameConverter)
                    {
                        // UnitやQRMode等例外的に動作を追加したいクラスは毎回書く
                        if (descriptor.PropertyType == typeof(MarkingData.LotUnitType)
                            && descriptor.Name == "Unit")
                        {
                            // Under the sorted converter, only the LotUnitType property named Unit
                            // and the QRMode property named QRMode qualify here; other properties
                            // fall through to the generic checks below.
                            return true;
                        }
                        else if (descriptor.PropertyType == typeof(MarkingData.QRMode)
                            && descriptor.Name == nameof(MarkingData.QRMode))
                        {
                            return true;
                        }
                    }

                    // Comparing full names accepts only a converter whose own type name equals
                    // EnumDisplayNameConverter's, so a derived converter returns false here.
                    if (converter is EnumDisplayNameConverter)
                    {
                        // 型チェックまでせずに、型名でチェックすることを許容する。
                        return converter.GetType().FullName == typeof(EnumDisplayNameConverter).FullName;
                    }
                    else if (converter is EnumConverter)
                    {
                        // A plain EnumConverter qualifies only for the NW7StartCharKind property
                        // named NW7StartChar.
                        if (descriptor.PropertyType == typeof(MarkingData.NW7StartCharKind)
                            && descriptor.Name == "NW7StartChar")
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static readonly XEnumConverterFactory Factory = new XEnumConverterFactory();

        /// <summary>
        /// funcLimChecker is not checked here; it is handed to the converter as given.
        /// </summary>
        internal static object ConvertFrom(Type enumType, XObject xObject,
            IFunctionLimitChecker funcLimChecker, Action inconvertibleAction)
        {
            ThrowIf.Null(enumType, "enumType");
            ThrowIf.Null(xObject, "xObject");
            try
            {
                // Exceptions from the factory, the converter and the ChangeType coercion in
                // ResolveConvertedEnumValue all land in the catch below.
                var enumValue = Factory.Create(enumType).ConvertFrom(xObject, funcLimChecker);
                return ResolveConvertedEnumValue(enumType, enumValue);
            }
            catch
            {
                // trueLaser用変換がトリガーなので、
                // exceptionはインターセプトして処理はしない。
                if (inconvertibleAction != null)
                {
                    inconvertibleAction();
                }
                return null;
            }
        }

        internal static string ConvertTo(ITypeDescriptorContext context, Type xmlEnumType,
            IFunctionLimitChecker funcLimChecker, Action inconvertibleAction)
        {
            ThrowIf.Null(context, "context");
            ThrowIf.Null(xmlEnumType, "xmlEnumType");

            try
            {
                // The converter is chosen by the XML enum type rather than the property type, so a
                // primitive-typed property can still use an enum converter.
                var cv = Factory.Create(xmlEnumType);
                // TypeDescriptorContextはPropertyDescriptorドリブンなのでプロパティ情報しか持っていない。
                // ValueもProeprtyDescriptorから取得する。
                var orgPropValue = context.PropertyDescriptor.GetValue(context.Instance);
                // A missing PropertyDescriptor on the context also fails inside this try, so the
                // call ends as null rather than throwing.
                var propValue = ResolveConvertingPropertyValue(context.PropertyDescriptor.PropertyType, xmlEnumType, orgPropValue);
                return cv.ConvertTo(propValue, funcLimChecker);
            }
            catch
            {
                // trueLaser用変換がトリガーなので、
                // exceptionはインターセプトして処理はしない。
                if (inconvertibleAction != null)
                {
                    inconvertibleAction();
                }
                return null;
            }
        }

        /// <summary>
        /// A null converted value is typed as object, so it never matches enumType; it goes to the
        /// else branch. Example: enumType int and a converted enum member whose underlying value is
        /// 3 gives the int 3 through Convert.ChangeType.
        /// </summary>
        private static object ResolveConvertedEnumValue(Type enumType, object enumValue)
        {
            var enumValueType = enumValue?.GetType() ?? typeof(object);

            if (enumType == enumValueType)
            {
                // 変換対象と同じEnumタイプだった場合は特別な配慮はしない
            }
            else
            {
                // Mismatched non-primitive types are returned unchanged.
                if (enumType.IsPrimitive)
                {
                    // プロパティがプリミティブ型ならプロパティの型に整形する。
                    // PropertyGridで使用時は ReadWriteAttributeを指定してください。
                    enumValue = Convert.ChangeType(enumValue, enumType);
                }
            }
            return enumValue;
        }

        /// <summary>
        /// Mirror of ResolveConvertedEnumValue for writing. Example: an int property holding 2
        /// becomes the xmlEnumType member with underlying value 2. Mismatched non-primitive
        /// properties pass through unchanged.
        /// </summary>
        private static object ResolveConvertingPropertyValue(
            Type propertyType, Type xmlEnumType, object propValue)
        {
            if(xmlEnumType == propertyType)
            {
                // 同じ型なら何もしない
            }
            else if (propertyType.IsPrimitive)
            {
                // プロパティがプリミティブ型の時には
                // .NET の Enum型にする
                propValue = Enum.ToObject(xmlEnumType, propValue);
            }
            return propValue;
        }
    }
}
