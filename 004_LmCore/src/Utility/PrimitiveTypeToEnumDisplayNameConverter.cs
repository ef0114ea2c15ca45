/*
 * Drop-down converter for properties stored as a primitive number that stands for a TEnum member.
 * The grid lists the enum's members, shows each value as the member's display name and turns a
 * chosen name back into the number. GetStandardValues orders members by the Order of their
 * LocalizedEnumDisplayNameAttribute and drops members whose function-limit attribute reports them
 * as limited. ConvertTo and ConvertFrom each scan Enum.GetValues linearly and match by value or by
 * display name. Every cast from a boxed member to TPrim needs TPrim to be exactly the enum's
 * underlying type, e.g. int for an int-based enum, or it throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// 基本的なデータ型を、ドロップ・ダウン・リストに表示されている文字列に変換する抽象クラスです。
    /// </summary>
    /// <typeparam name="TPrim">
    /// 変換元の型。
    /// この抽象クラスが扱う基本データ型のジェネリック型。
    /// この基本データ型は、TEnum enum 型の基本データ型と一致している必要がある。
    /// </typeparam>
    /// <typeparam name="TEnum">変換先の enum 型。この抽象クラスが扱う enum 型を指定する。</typeparam>
    public abstract class PrimitiveTypeToEnumDisplayNameConverter<TPrim, TEnum> : TypeConverter
        where TPrim : IComparable, IFormattable, IConvertible, IComparable<TPrim>, IEquatable<TPrim>
        where TEnum : struct, IConvertible
    {
        /// <summary>enum型に定義されている値のうち機能制限を持つ値があるかどうか(TEnum) </summary>
        private bool? hasFunctionLimits = null;

        /// <summary> 
        /// PrimitiveTypeToEnumDisplayNameConverterクラスの新しいインスタンスを初期化します。
        /// </summary>
        protected PrimitiveTypeToEnumDisplayNameConverter()
        {
        }

        /// <summary>
        /// プロパティの標準値のリストを取得できるかどうかを指定します。
        /// </summary>
        /// <returns>
        /// プロパティ グリッドの一連の値リストから選択できる場合は true。それ以外の場合は false。
        /// </returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// このオブジェクトに対する指定の書式設定コンテキスト内の規定の値セットを取得します。
        /// </summary>
        /// <returns>
        /// <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> で提供される指定のコンテキスト内での標準値のコレクション。
        /// </returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <remarks>
        /// 並べ替え用属性の指定があるものは、並び順に従って並べ替えを行います。
        /// 機能制限属性の指定があるものは、制限されている値を除外した上で標準値コレクションを作成します。
        /// </remarks>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // enum型に機能制限が設定された値が含まれているかどうか判定(enumごとに1回のみ判定)
            if (this.hasFunctionLimits == null)
            {
                // Set to false before scanning so the scan runs once per converter instance. The
                // result is kept in the field, while whether each member is limited is checked
                // again on every call.
                this.hasFunctionLimits = false;
                foreach (Enum en in Enum.GetValues(typeof(TEnum)))
                {
                    // enumに機能制限属性が設定されている場合は、機能制限可能として認識
                    var funcLimit = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(en);
                    if (funcLimit != null)
                    {
                        this.hasFunctionLimits = true;
                        // One limited-capable member is enough to switch on per-member filtering
                        // for all later calls.
                        break;
                    }
                }
            }

            var en2order = new List<Tuple<object, int?>>();
            var values = Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray();
            var maxOrder = -1;
            foreach (var vo in values)
            {
                int? order = null;
                var en = vo as Enum;
                if (en != null)
                {
                    var orderAttr = CustomAttributeHelper.GetAttributeFrom<LocalizedEnumDisplayNameAttribute>(en);
                    // Members without the attribute keep a null order.
                    order = orderAttr?.Order;
                    // maxOrder tracks the largest explicit order and stays -1 when none is set.
                    maxOrder = Math.Max(maxOrder, order ?? -1);
                }
                en2order.Add(Tuple.Create(vo, order));
            }
            // Unordered members sort after every ordered one, and OrderBy is stable, so ties keep
            // Enum.GetValues order. Example: A order 2, B no order and C order 0 give maxOrder 2
            // and keys 2, 3 and 0, so the list is C, A, B.
            var sorted = en2order.OrderBy(t => t.Item2 ?? (maxOrder + 1)).Select(t => t.Item1).ToArray();

            // 機能制限判定
            StandardValuesCollection ret = null;
            // With no limited-capable members the whole sorted list is used without asking the
            // limit checker.
            if (!(this.hasFunctionLimits ?? false))
            {
                var primValues = sorted.Select(e => (TPrim)e).ToArray();
                ret = new StandardValuesCollection(primValues);
            }
            else
            {
                var prims = new List<TPrim>();
                foreach (var e in sorted)
                {
                    var limited = false;
                    var en = e as Enum;
                    if (en != null)
                    {
                        var functionLimit = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(en);
                        // Members without the attribute are never limited. Others are excluded
                        // when IsLimited reports true for FunctionLimitChecker.Current, which is
                        // evaluated afresh on each call.
                        limited = functionLimit?.IsLimited(FunctionLimitChecker.Current) ?? false;
                    }

                    if (!limited)
                    {
                        prims.Add((TPrim)e);
                    }
                }
                ret = new StandardValuesCollection(prims);
            }

            return ret;
        }

        /// <summary>
        /// この変換アダプタを使用して、TPrim 型の指定したオブジェクトを別の型に変換できるかどうかを示します。
        /// </summary>
        /// <returns>変換できる場合は true。それ以外の場合は false。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="destinationType">変換先の <see cref="T:System.Type"/> を指定します。 </param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// この変換アダプタを使用して、指定したオブジェクトから TPrim 型に変換できるかどうかを示します。
        /// </summary>
        /// <returns>変換できる場合は true。それ以外の場合は false。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="sourceType">変換元の <see cref="T:System.Type"/> を指定します。 </param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// 指定した値オブジェクトを別の型に変換します。
        /// </summary>
        /// <returns>変換された値。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="culture">オプションの <see cref="T:System.Globalization.CultureInfo"/> を含む <see cref="T:System.Globalization.CultureInfo"/> 。culture パラメータが null の場合、現在のカルチャが前提として使用されます。 </param>
        /// <param name="value">変換する <see cref="T:System.Object"/> を指定します。 </param>
        /// <param name="destinationType">変換先の型を指定する <see cref="T:System.Type"/> を指定します。 </param>
        /// <exception cref="T:System.ArgumentNullException">destinationType パラメータが null です。 </exception>
        /// <exception cref="T:System.NotSupportedException">変換を実行できません。 </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a boxed TPrim enters; a boxed TEnum member is not a TPrim under is, so it, null
            // and any other type go straight to the base converter.
            if (value != null && value is TPrim)
            {
                var primValue = (TPrim)value;

                string displayName;
                // A number with no matching member, e.g. 7 when the enum defines 0 to 2, fails the
                // lookup and is formatted by the base converter instead of shown as a name.
                if (typeof(string) == destinationType
                    && this.TryConvertToDisplayName(primValue, out displayName))
                {
                    return displayName;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// 指定した値オブジェクトを TPrim 型に変換します。
        /// </summary>
        /// <returns>変換された <see cref="T:System.Object"/>。</returns>
        /// <param name="context">書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="culture">オプションの <see cref="T:System.Globalization.CultureInfo"/> を含む <see cref="T:System.Globalization.CultureInfo"/> 。culture が null の場合、現在のカルチャが前提として使用されます。 </param>
        /// <param name="value">変換する <see cref="T:System.Object"/> 。 </param>
        /// <exception cref="T:System.NotSupportedException">変換を実行できません。 </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value != null)
            {
                var stringValue = value as string;
                if (stringValue != null)
                {
                    TPrim primValue;
                    // An unmatched or empty string also falls through to the base converter rather
                    // than returning a default number.
                    if (this.TryParseFromDisplayName(stringValue, out primValue))
                    {
                        return primValue;
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// TPrim型の基本データ型から、enumの表示名に変換する。
        /// </summary>
        /// <param name="primValue">変換元の値。</param>
        /// <param name="displayName">変換された文字列。</param>
        /// <returns>
        /// true：変換できた場合。false：変換できなかった場合。
        /// </returns>
        private bool TryConvertToDisplayName(TPrim primValue, out string displayName)
        {
            // Enum.GetValues is called afresh on every conversion, so each lookup is a linear pass
            // over all members.
            var values = Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray();
            foreach (var value in values)
            {
                var enumValue = value as Enum;
                if (enumValue != null)
                {
                    // Each member is unboxed to TPrim and compared with Equals; when two members
                    // share a number, the first one in Enum.GetValues order supplies the name.
                    var typedValue = (TPrim)value;
                    if (primValue.Equals(typedValue))
                    {
                        // The name comes from GetDisplayName, so it is the localized text when the
                        // member has that attribute, else the fixed text, else the member name.
                        displayName = enumValue.GetDisplayName();
                        return true;
                    }
                }
            }

            displayName = null;
            return false;
        }

        /// <summary>
        /// enumの表示名から、TPrimで示される基本データ型に変換する。
        /// </summary>
        /// <param name="displayName">変換元の文字列。</param>
        /// <param name="primValue">変換された値。</param>
        /// <returns>true：変換できた場合。false：変換できなかった場合。</returns>
        private bool TryParseFromDisplayName(string displayName, out TPrim primValue)
        {
            // An empty or null name never matches any member.
            if (!string.IsNullOrEmpty(displayName))
            {
                var values = Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray();
                foreach (var value in values)
                {
                    var enumValue = value as Enum;
                    if (enumValue != null)
                    {
                        var displayNameInEnum = enumValue.GetDisplayName();
                        // Compared with each member's display name as StringHelper.CompareOrdinal
                        // decides; if two members share a display name, the first in
                        // Enum.GetValues order wins.
                        if (StringHelper.CompareOrdinal(displayName, displayNameInEnum))
                        {
                            var typedValue = (TPrim)value;
                            primValue = typedValue;
                            return true;
                        }
                    }
                }
            }

            // The out parameter must be assigned; default(TPrim), e.g. 0 for int, carries no
            // meaning, and callers go by the false return.
            primValue = default(TPrim);
            return false;
        }
    }
}
