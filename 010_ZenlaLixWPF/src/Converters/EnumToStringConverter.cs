/*
 * Turns a bound value into text for one-way bindings: an enum yields its display name from
 * EnumHelper when that is non-empty, and anything else, or an enum without a display name, yields
 * its own ToString result.
 */
using LmCore.Utility;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Converters
{
	/// <summary>
	/// Enum値をstringに変換する
	/// </summary>
	/// <remarks>
	/// シリアライズ保存に向けて、XAML内で使われるEnumをStringに変換する
	/// 保存前のValidation処理でEnumDisplayNameAttributeを取得できないと、Exceptionが起こるため必要になった
	/// </remarks>
	[ValueConversion(typeof(Enum), typeof(string))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public sealed class EnumToStringConverter : MarkupExtension, IValueConverter
	{
		private static EnumToStringConverter instance;
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Every XAML use gets the same lazily created instance, so the object the parser
			// builds only hands that one out.
			return instance ?? (instance = new EnumToStringConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Binding.DoNothing leaves the target's current value in place instead of showing text
			// for a missing value.
			if (value == null) return Binding.DoNothing;

			var displayName = String.Empty;

			var e = value as Enum;
			if (e != null)
			{
				displayName = EnumHelper.GetDisplayName(e);
			}

			if (String.IsNullOrEmpty(displayName) == false) return displayName;

			return value.ToString();
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
