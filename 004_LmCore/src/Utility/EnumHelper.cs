/*
 * Extension and static helpers for enums. One gives a display name taken from a localized
 * attribute, then a fixed attribute, then the member name. Another reads an error code from an
 * ErrorCodeAttribute on the member's field. A third converts an object to an enum with a fallback,
 * and the last lists an enum's values, using its type converter's standard values when that
 * converter offers them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection; 

namespace LmCore.Utility
{
    /// <summary>
    /// 列挙型処理をサポートするヘルパークラスです。。
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 指定されたEnum型の表示文字列を取得する。
        /// </summary>
        /// <param name="target">Enum型値。</param>
        /// <returns>表示文字列。</returns>
        public static string GetDisplayName(this Enum target)
        {
            // ローカライズされた文字列優先で取得
            var localized = CustomAttributeHelper.GetAttributeFrom<LocalizedEnumDisplayNameAttribute>(target);
            // The localized attribute wins even when its DisplayName is null; that gives an empty
            // string rather than falling through to the fixed text.
            if (localized != null)
            {
                return localized.DisplayName ?? string.Empty;
            }

            // 属性の表示文字列を取得
            var fixedText = CustomAttributeHelper.GetAttributeFrom<FixedEnumDisplayNameAttribute>(target);
            if (fixedText != null)
            {
                return fixedText.DisplayName ?? string.Empty;
            }

            // それ以外の場合は、
            // とりあえずEnum名を表示文字列にして戻す
            return target?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Enum型のエラーコードを文字列で取得します。
        /// </summary>
        /// <param name="code">Enum</param>
        /// <returns>エラーコード。</returns>
        public static string GetErrorCode(this Enum code)
        {
            // The field is looked up by the ToString name, so a value with no single named member,
            // such as a combination of flags or an undefined number, finds no field and yields an
            // empty string.
            FieldInfo fi = code.GetType().GetField(code.ToString());

            if (null == fi)
            {
                return string.Empty;
            }

            var ec = Attribute.GetCustomAttribute(fi, typeof(ErrorCodeAttribute)) as ErrorCodeAttribute;
            return (ec == null) ? string.Empty : ec.ErrorCode;
        }

        /// <summary>
        /// object 型の値を、Enum に変換します。
        /// 変換できない場合は、alternateValueを返します。
        /// </summary>
        /// <typeparam name="T1">Enumに含まれる型。</typeparam>
        /// <param name="value">object型の値。</param>
        /// <param name="alternateValue">値が Enumに変換できない場合に返される値。</param>
        /// <returns>指定した値が対応する Enum型のメンバーである場合はそのEnumのメンバー。それ以外の場合は、alternateValue で指定した値。</returns>
        /// <exception cref="ArgumentException">T は列挙型ではありません。</exception>
        /// <exception cref="InvalidCastException">value が、型 T の基になる型でない場合。</exception>
        public static T1 ConvertToEnum<T1>(this object value, T1 alternateValue)
           where T1 : struct, IConvertible
        {
            if (!typeof(T1).IsEnum)
                throw new ArgumentException("T must be an enumerated type.");

            T1 rtn = alternateValue;
            // A number not defined in T1, e.g. 5 for an enum with members 0 to 2, returns
            // alternateValue unchanged; a defined one such as 2 is turned into that member.
            if (Enum.IsDefined(typeof(T1), value))
            {
                rtn = (T1)Enum.ToObject(typeof(T1), value);
            }
            return rtn;
        }

        /// <summary>
        /// Enumの値一覧を列挙型で取得する。
        /// </summary>
        /// <typeparam name="T1">列挙する値の種類</typeparam>
        /// <returns>条件に合致したT1型の値の一覧。</returns>
        public static IEnumerable<T1> GetValues<T1>()
        {
            var allEnumValues = Enum.GetValues(typeof(T1)).Cast<T1>();

            // 型コンバーターが標準値をサポートしている場合は、その標準値を一覧とする
            var converter = TypeDescriptor.GetConverter(typeof(T1));
            if (converter != null)
            {
                bool converterSupport = converter.GetStandardValuesSupported();
                // Standard values replace the plain list, so a converter that filters or reorders
                // members decides the result; the parameterless call passes no context.
                if (converterSupport)
                {
                    var values = converter.GetStandardValues();
                    allEnumValues = values.Cast<T1>();
                }
            }

            return allEnumValues.ToArray();
        }
    }
}
