/*
 * Property-grid converter for enums. It shows each named value by its display name, accepts a
 * display name or a member name back, and offers a closed drop-down of members. GetEnumType
 * chooses the enum type for every conversion and list: first the type given to the constructor,
 * otherwise the context property's type with Nullable unwrapped. The sorted subclass reuses the
 * same filtering and only reorders the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace LmCore.Utility
{
    /// <summary>
    /// 列挙体の値と、<see cref="LocalizedEnumDisplayNameAttribute"/> などで与えられる表示名とを相互に変換するコンバーターです。
    /// </summary>
    /// <remarks>
    /// The drop-down list holds the members in declaration order, without those marked
    /// [Browsable(false)] and those whose <see cref="TargetFunctionLimitsAttribute"/> is limited by
    /// <see cref="FunctionLimitChecker.Current"/>.
    /// </remarks>
    public class EnumDisplayNameConverter : EnumConverter
    {
        /// <summary>
        /// 列挙型を指定せずに、新しいインスタンスを初期化します。列挙型はコンテキストのプロパティから求めます。
        /// </summary>
        public EnumDisplayNameConverter()
            : base(typeof(Enum))
        {
        }

        /// <summary>
        /// 指定した列挙型の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="type">列挙型。</param>
        public EnumDisplayNameConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// 変換対象の列挙型を取得します。
        /// </summary>
        /// <param name="context">書式設定コンテキスト。</param>
        /// <returns>列挙型。求められない場合は null。</returns>
        protected Type GetEnumType(ITypeDescriptorContext context)
        {
            // The parameterless constructor passes typeof(Enum), which is not itself an enum, so
            // such an instance always falls through to the context property.
            if (this.EnumType != null && this.EnumType.IsEnum)
            {
                return this.EnumType;
            }

            var type = context?.PropertyDescriptor?.PropertyType;
            // A Nullable property resolves to its enum, so a MyEnum? property yields MyEnum. A
            // non-enum property yields null.
            type = (type == null) ? null : (Nullable.GetUnderlyingType(type) ?? type);
            return (type != null && type.IsEnum) ? type : null;
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // IsDefined excludes values with no named member, such as flag combinations or
            // out-of-range casts. Those go to the base EnumConverter formatting instead.
            if (destinationType == typeof(string) && value is Enum enumValue && Enum.IsDefined(value.GetType(), value))
            {
                return enumValue.GetDisplayName();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            var enumType = this.GetEnumType(context);
            if (text != null && enumType != null)
            {
                foreach (Enum member in Enum.GetValues(enumType))
                {
                    // Display names are tried before any member name. If nothing matches, the
                    // Enum.Parse fallback matches member names ignoring case and throws
                    // ArgumentException when none fits.
                    if (StringHelper.CompareOrdinal(member.GetDisplayName(), text))
                    {
                        return member;
                    }
                }

                // Member names are accepted as well.
                return Enum.Parse(enumType, text.Trim(), true);
            }

            // Text with no resolvable enum type, and any non-string value, go to the base
            // converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <inheritdoc/>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // An exclusive list makes the grid accept only the offered values, not free text.
            return true;
        }

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var enumType = this.GetEnumType(context);
            if (enumType == null)
            {
                // An empty collection rather than null, so the grid shows an empty list when the
                // type is unknown.
                return new StandardValuesCollection(new object[0]);
            }

            return new StandardValuesCollection(this.GetBrowsableValues(enumType).ToArray());
        }

        /// <summary>
        /// 表示対象の列挙値を宣言順に返します。
        /// </summary>
        /// <param name="enumType">列挙型。</param>
        /// <returns>非表示と機能制限されたものを除いた列挙値。</returns>
        protected IEnumerable<Enum> GetBrowsableValues(Type enumType)
        {
            // The checker is read once per listing, so the list reflects the limits in force when
            // it is built.
            var checker = FunctionLimitChecker.Current;
            // GetFields does not promise an order. Sorting by MetadataToken follows the order of
            // the field rows in metadata, which is declaration order.
            foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken))
            {
                var browsable = field.GetCustomAttribute<BrowsableAttribute>();
                if (browsable != null && !browsable.Browsable)
                {
                    continue;
                }

                var limits = field.GetCustomAttribute<TargetFunctionLimitsAttribute>();
                if (limits != null && limits.IsLimited(checker))
                {
                    continue;
                }

                // Reading a static enum field with a null target returns its boxed value.
                yield return (Enum)field.GetValue(null);
            }
        }
    }

    /// <summary>
    /// <see cref="LocalizedEnumDisplayNameAttribute.Order"/> の順に標準値を並べる <see cref="EnumDisplayNameConverter"/> です。
    /// </summary>
    /// <remarks>
    /// Members without an order come after the ordered ones, in declaration order.
    /// </remarks>
    public class SortedEnumDisplayNameConverter : EnumDisplayNameConverter
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public SortedEnumDisplayNameConverter()
        {
        }

        /// <summary>
        /// 指定した列挙型の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="type">列挙型。</param>
        public SortedEnumDisplayNameConverter(Type type)
            : base(type)
        {
        }

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var enumType = this.GetEnumType(context);
            if (enumType == null)
            {
                return new StandardValuesCollection(new object[0]);
            }

            // OrderBy is stable, so members with equal Order, and members without the attribute
            // (sorted as int.MaxValue), keep their declaration order.
            var sorted = this.GetBrowsableValues(enumType)
                .OrderBy(e => CustomAttributeHelper.GetAttributeFrom<LocalizedEnumDisplayNameAttribute>(e)?.Order ?? int.MaxValue)
                .ToArray();
            return new StandardValuesCollection(sorted);
        }
    }
}
