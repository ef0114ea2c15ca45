/*
 * Converts values edited in a property grid to text and back. Network addresses are parsed from
 * trimmed strings. Read-only nullable values and DXF layer lists only convert to text. Object
 * names are validated before passing through. Font family names are offered from the fonts
 * installed on the machine. Enum choices can be narrowed by the edited instance. Each converter
 * handles only its own types and source or target types and passes everything else to its base
 * class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// <see cref="IPAddress"/> と、"192.0.2.1" 形式の文字列とを相互に変換するコンバーターです。
    /// </summary>
    public class IpAddressConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 文字列を <see cref="IPAddress"/> に変換します。
        /// </summary>
        /// <exception cref="FormatException">IP アドレスの形式ではありません。</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // IPAddress.Parse accepts both IPv4 and IPv6 text and throws FormatException for
                // anything else; a null value is not a string and goes to the base converter.
                return IPAddress.Parse(text.Trim());
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType && value is IPAddress address)
            {
                // The address's own ToString gives its standard text form, so input with
                // surrounding spaces reads back without them.
                return address.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// <see cref="PhysicalAddress"/> と、"00-11-22-33-44-55" 形式の文字列とを相互に変換するコンバーターです。
    /// </summary>
    public class PhysicalAddressConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 文字列を <see cref="PhysicalAddress"/> に変換します。
        /// </summary>
        /// <exception cref="FormatException">MAC アドレスの形式ではありません。</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // PhysicalAddress.Parse takes hyphen-separated uppercase hexadecimal, so colons
                // are replaced and letters uppercased first: "0a:1b" becomes "0A-1B".
                return PhysicalAddress.Parse(text.Trim().Replace(':', '-').ToUpperInvariant());
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType && value is PhysicalAddress address)
            {
                // Each byte becomes two uppercase hex digits joined by hyphens, matching the form
                // that ConvertFrom accepts; an empty address gives an empty string.
                return string.Join("-", address.GetAddressBytes().Select(b => b.ToString("X2")));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// 読み取り専用の null 許容値を表示するコンバーターです。null は空文字で表示します。
    /// </summary>
    public class ReadOnlyNullableConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType)
            {
                // Non-null values are formatted with the given culture, or the current culture
                // when none is given.
                return (value == null) ? string.Empty : Convert.ToString(value, culture ?? CultureInfo.CurrentCulture);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// 図形やグループの名前のコンバーターです。名前として使えない文字列は受け付けません。
    /// </summary>
    public class ObjectNameConverter : StringConverter
    {
        /// <summary>
        /// 名前を検査して返します。
        /// </summary>
        /// <exception cref="ArgumentException">名前として使えない文字列です。</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only strings are validated. An invalid name throws ArgumentException carrying the
            // checker's message, and the edit is not accepted. A valid name continues to
            // StringConverter.
            if (value is string name && !StringHelper.CheckValidObjectName(name, out var errorMessage))
            {
                throw new ArgumentException(errorMessage);
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// TrueType フォントのファミリー名のコンバーターです。インストールされているフォントを選択肢にします。
    /// </summary>
    public class FontFamilyNameConverter : StringConverter
    {
        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The collection is disposed once the names have been copied into the array. Because
            // exclusivity is not overridden, the StringConverter default still allows typing a
            // name that is not in the list.
            using (var fonts = new InstalledFontCollection())
            {
                return new StandardValuesCollection(fonts.Families.Select(f => f.Name).ToArray());
            }
        }
    }

    /// <summary>
    /// DXF のレイヤ一覧を、使用するレイヤの名前を並べた文字列で表示するコンバーターです。
    /// </summary>
    public class DxfLayerCollectionConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType && value is IEnumerable<DxfLayer> layers)
            {
                // Null entries and layers not in use are skipped; when no layer is in use, the
                // result is an empty string.
                return string.Join(", ", layers.Where(l => l != null && l.IsUsed).Select(l => l.Name));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// 選択肢を、インスタンスの <see cref="IEnumFilter"/> が返すメンバーに絞り込む列挙体のコンバーターです。
    /// </summary>
    public class EnumFilterConverter : EnumDisplayNameConverter
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public EnumFilterConverter()
        {
        }

        /// <summary>
        /// 指定した列挙型の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="type">列挙型。</param>
        public EnumFilterConverter(Type type)
            : base(type)
        {
        }

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A non-null IEnumFilter instance implies a non-null context, so
            // context.PropertyDescriptor is reached safely. When the instance gives no member
            // list, the base converter offers every enum member.
            var members = (context?.Instance as IEnumFilter)?.GetMembers(context.PropertyDescriptor);
            return (members != null) ? new StandardValuesCollection(members) : base.GetStandardValues(context);
        }
    }
}
