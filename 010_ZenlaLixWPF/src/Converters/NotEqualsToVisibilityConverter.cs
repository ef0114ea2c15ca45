namespace ZenlaLix.WPF.Converters
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Markup;
	using LmCore.Utility;

	/// <summary>
	/// 「二つのオブジェクトが等しいか？」 → 「Visibility.Visible or Collapsed」に変換するコンバータです．
	/// </summary>
	[ValueConversion(typeof(object), typeof(Visibility))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class NotEqualsToVisibilityConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		/// <summary>
		/// ProvideValue always returns this one shared instance, so the converter must keep no
		/// per-binding state.
		/// </summary>
		private static NotEqualsToVisibilityConverter instance = null;

		#endregion Static fields

		public NotEqualsToVisibilityConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new NotEqualsToVisibilityConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Visible only when value and parameter are different references and
			// value.Equals(parameter) is false. The reference test alone would treat equal boxed
			// values as different. Both null gives Collapsed, and a null value with a non-null
			// parameter gives Visible. Equals follows the value's own type, so an int 1 against
			// the string "1" counts as not equal and gives Visible.
			return (value != parameter) && ((value == null) || (value.Equals(parameter) == false)) ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Converts numbers to double for display, and converts them back to int when written.
	/// </summary>
	[ValueConversion(typeof(int), typeof(double))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class IntegerValueToDoubleConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static IntegerValueToDoubleConverter instance = null;

		#endregion Static fields

		public IntegerValueToDoubleConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new IntegerValueToDoubleConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return System.Convert.ToDouble(value);
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Convert.ToInt32 rounds half to even. 2.5 gives 2 and 3.5 gives 4. A non-numeric
			// string throws FormatException.
			return System.Convert.ToInt32(value);
		}
	}

	/// <summary>
	/// 「bool値」 → 「逆のbool値」に変換するコンバータです．
	/// </summary>
	[ValueConversion(typeof(bool), typeof(bool))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class InverseBooleanConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static InverseBooleanConverter instance = null;

		#endregion Static fields

		public InverseBooleanConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new InverseBooleanConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return this.Inverse(value);
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return this.Inverse(value);
		}

		private object Inverse(object value)
		{
			// Null and non-bool values return DoNothing in both directions, so neither side is
			// overwritten.
			if (value is bool) {
				var boolValue = (bool)value;
				return !boolValue;
			}

			return System.Windows.Data.Binding.DoNothing;
		}
	}

	/// <summary>
	/// 文字列が null もしくは 空の時に Collapsed を返すコンバータです．
	/// </summary>
	[ValueConversion(typeof(string), typeof(Visibility))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class IsNullOrEmptyToVisibilityConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static IsNullOrEmptyToVisibilityConverter instance = null;

		#endregion Static fields

		public IsNullOrEmptyToVisibilityConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if (instance == null) {
				instance = new IsNullOrEmptyToVisibilityConverter();
			}

			return instance;
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool invert = false;
			// Only a boxed bool inverts. A plain XAML attribute like ConverterParameter=True
			// arrives as a string and is ignored.
			if (parameter is bool) {
				invert = (bool)parameter;
			}

			Visibility v = Visibility.Collapsed;
			var targetString = value as string;
			// Any non-string value, even a non-null one, is Collapsed.
			if (targetString != null) {
				if (!string.IsNullOrEmpty(targetString)) {
					v = Visibility.Visible;
				}
			}

			if (invert) {
				// Only Visible and Collapsed occur here, so swapping the two is a full inversion.
				// Hidden is never produced.
				v = (Visibility.Collapsed == v) ? Visibility.Visible : Visibility.Collapsed;
			}

			return v;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}

	#region LineStylesToStrokeDashArrayConverter

	/// <summary>
	/// 「文字列表現の線種」→「線のタイプを決定するためのDoubleCollectionコレクション」に変換するコンバータです．
	/// </summary>
	[ValueConversion(typeof(string), typeof(System.Windows.Media.DoubleCollection))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class StringizedLineStylesToStrokeDashArrayConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static StringizedLineStylesToStrokeDashArrayConverter instance = null;

		#endregion Static fields

		public StringizedLineStylesToStrokeDashArrayConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new StringizedLineStylesToStrokeDashArrayConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var s = value as string;
			if (s != null) {
				LmCore.Utility.VisualEffectsSettings.LineStyles style;
				// Parsing ignores case, so "dashed" and "DASHED" both match Dashed.
				if (Enum.TryParse(s, true, out style)) {
					switch (style) {
						case LmCore.Utility.VisualEffectsSettings.LineStyles.Dashed:
							// StrokeDashArray entries are multiples of the stroke thickness. 4 on
							// and 3 off with a thickness of 2 draws 8-unit dashes with 6-unit
							// gaps.
							return new System.Windows.Media.DoubleCollection(new double[] { 4.0, 3.0 });
						case LmCore.Utility.VisualEffectsSettings.LineStyles.Dotted:
							return new System.Windows.Media.DoubleCollection(new double[] { 1.0, 1.0 });
						case LmCore.Utility.VisualEffectsSettings.LineStyles.Solid:
						// An empty collection draws a solid line. Parsed values other than Dashed
						// and Dotted are drawn solid too.
						default:
							return new System.Windows.Media.DoubleCollection();
					}
				}
			}

			// A non-string or unparsable value leaves the current dash array in place.
			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	#endregion LineStylesToStrokeDashArrayConverter

	#region NullableToStringConverter

	/// <summary>
	/// Shows nullable numbers and dates as text, with a fixed not-entered text for null or NaN.
	/// </summary>
	[ValueConversion(typeof(int?), typeof(string))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class NullableToStringConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static NullableToStringConverter instance = null;

		#endregion Static fields

		public NullableToStringConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new NullableToStringConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null becomes the not-entered text, not an empty string.
			if (value == null) {
				return LmData.Properties.Resources.UnInputDataDispText;
			}

			if (value is int?) {
				int? targetInteger = (int?)value;
				if (!targetInteger.HasValue) {
					return LmData.Properties.Resources.UnInputDataDispText;
				}

				// Integers and dates use the current culture, not the culture argument.
				return targetInteger.ToString();
			}
			else if (value is double?) {
				double? targetDouble = (double?)value;
				// NaN is shown as not entered, the same as a missing value.
				if (targetDouble.HasValue && !double.IsNaN(targetDouble.Value)) {
					return targetDouble.ToString();
				}

				return LmData.Properties.Resources.UnInputDataDispText;
			}
			else if (value is DateTime?) {
				DateTime? dt = (DateTime?)value;
				if (!dt.HasValue) {
					return LmData.Properties.Resources.UnInputDataDispText;
				}

				return dt.ToString();
			}

			// Types other than int, double and DateTime (a float or a string, for example) leave
			// the target unchanged.
			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	#endregion NullableToStringConverter

	/// <summary>
	/// Gives the runtime Type of the bound object, for type-keyed lookups such as the shape icons.
	/// </summary>
	[ValueConversion(typeof(object), typeof(Type))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class ObjectToTypeConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static ObjectToTypeConverter instance = null;

		#endregion Static fields

		public ObjectToTypeConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new ObjectToTypeConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null source keeps the previous Type instead of clearing it.
			if (value != null) {
				return value.GetType();
			}

			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// 「PropertyItem」 → 「EditingPropertyCommandParameter」に変換するコンバータです．
	/// </summary>
	[ValueConversion(typeof(Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem), typeof(Navi.Utilities.EditingPropertyCommandParameter))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class PropertyItemToCommandParameterConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static PropertyItemToCommandParameterConverter instance = null;

		#endregion Static fields

		public PropertyItemToCommandParameterConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new PropertyItemToCommandParameterConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var propItem = value as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem;
			if (propItem != null) {
				var desc = propItem.PropertyDescriptor;
				// A property item without a descriptor yields no parameter, and the target keeps
				// its value.
				if (desc != null) {
					var model = new Navi.Utilities.EditingPropertyCommandParameter { PropertyDescriptor = desc, Instance = propItem.Instance };
					// Nested property items point up to their parent item. The walk climbs until
					// it reaches the grid, so ParentInstance is the grid's top-level
					// SelectedObject. Instance stays the object that directly owns this property.
					var uiElem = propItem.ParentElement;
					while (uiElem != null) {
						if (uiElem is Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid) {
							model.ParentInstance = (uiElem as Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid).SelectedObject;
							break;
						}
						else if (uiElem is Xceed.Wpf.Toolkit.PropertyGrid.PropertyItemBase) {
							uiElem = (uiElem as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItemBase).ParentElement;
						}
						else {
							break;
						}
					}

					return model;
				}
			}

			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Converts the property item of a DxfLayers property and one of its layers into the
	/// UpdateDxfLayerCommandParameter that turns that layer's use flag over.
	/// </summary>
	[ValueConversion(typeof(object[]), typeof(Navi.Utilities.UpdateDxfLayerCommandParameter))]
	[MarkupExtensionReturnType(typeof(IMultiValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class DxfLayerToCommandParameterConverter : MarkupExtension, IMultiValueConverter
	{
		#region Static fields

		private static DxfLayerToCommandParameterConverter instance = null;

		#endregion Static fields

		public DxfLayerToCommandParameterConverter()
		{
		}

		/// <summary>
		/// Returns the shared converter.
		/// </summary>
		/// <param name="serviceProvider">The XAML service provider.</param>
		/// <returns>The value converter.</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new DxfLayerToCommandParameterConverter());
		}

		/// <summary>
		/// Builds the parameter from values[0], the property item, and values[1], the layer.
		/// NewValues holds the use flag of every layer of the property, in list order, with the
		/// flag of the given layer inverted.
		/// </summary>
		/// <param name="values">The property item and the layer.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">Not used.</param>
		/// <param name="culture">Not used.</param>
		/// <returns>The command parameter, or Binding.DoNothing when the values give none.</returns>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var propItem = values?.FirstOrDefault() as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem;
			var layer = values?.Skip(1).FirstOrDefault() as LmCore.MarkingData.DxfLayer;
			var desc = propItem?.PropertyDescriptor;
			if ((desc != null) && (layer != null)) {
				var layers = desc.GetValue(propItem.Instance) as List<LmCore.MarkingData.DxfLayer>;
				if (layers != null) {
					return new Navi.Utilities.UpdateDxfLayerCommandParameter {
						PropertyDescriptor = desc,
						Instance = propItem.Instance,
						NewValues = layers.Select(l => ReferenceEquals(l, layer) ? !l.IsUsed : l.IsUsed).ToArray(),
					};
				}
			}

			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// 「RibbonTabItem」 → 「ピン留めコンテンツのテンプレート」に変換するコンバータです．
	/// </summary>
	[ValueConversion(typeof(object), typeof(System.Windows.DataTemplate))]
	[ValueConversion(typeof(Fluent.RibbonTabItem), typeof(System.Windows.DataTemplate))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class RibbonTabItemToPinnedContentConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static RibbonTabItemToPinnedContentConverter instance = null;

		#endregion Static fields

		public RibbonTabItemToPinnedContentConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new RibbonTabItemToPinnedContentConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var ribbonTabItem = value as Fluent.RibbonTabItem;
			if (ribbonTabItem != null) {
				// Only a Fluent RibbonTabItem is read. Any other value leaves the target
				// unchanged.
				return ZenlaLix.WPF.AttachedProperties.RibbonProperties.GetPinnedContentTemplate(ribbonTabItem);
			}

			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Tells whether a ribbon tab has pinned content. Non-tab values leave the target unchanged.
	/// </summary>
	[ValueConversion(typeof(object), typeof(bool))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class RibbonTabItemToHasPinnedContentConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static RibbonTabItemToHasPinnedContentConverter instance = null;

		#endregion Static fields

		public RibbonTabItemToHasPinnedContentConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new RibbonTabItemToHasPinnedContentConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var ribbonTabItem = value as Fluent.RibbonTabItem;
			if (ribbonTabItem != null) {
				// Only a Fluent RibbonTabItem is read. Any other value leaves the target
				// unchanged.
				return ZenlaLix.WPF.AttachedProperties.RibbonProperties.GetHasPinnedContentTemplate(ribbonTabItem);
			}

			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	#region SignedValueConverter

	/// <summary>
	/// Formats a number with the pattern given as the parameter and prefixes "+" on non-negative
	/// values.
	/// </summary>
	[ValueConversion(typeof(double), typeof(string))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class SignedValueConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		private static SignedValueConverter instance = null;
		private static readonly string PositiveCode = "+";

		#endregion Static fields

		/// <summary>
		/// <see cref="SignedValueConverter"/> クラスの簡易コンストラクタです．
		/// </summary>
		public SignedValueConverter()
		{
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return instance ?? (instance = new SignedValueConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The converter parameter must be a composite format pattern such as "{0:F2}". Without
			// one nothing is converted and the target keeps its value. string.Format uses the
			// current thread culture, not the culture argument.
			string pattern = parameter != null ? parameter.ToString() : string.Empty;
			if (!string.IsNullOrEmpty(pattern)) {
				if (value == null) {
					// A null value shows the not-entered text through the same pattern, with no
					// sign attached.
					return string.Format(pattern, LmData.Properties.Resources.UnInputDataDispText);
				}
				else if (value is double) {
					var target = (double)value;

					// NaN and boxed non-double numbers, an int for example, are left unconverted.
					if (!double.IsNaN(target)) {
						var s = string.Format(pattern, target);
						// Zero counts as positive, so it gets the plus sign. With the pattern
						// "{0:F1}", 2.5 gives "+2.5", 0 gives "+0.0", and -2.5 gives "-2.5", where
						// the minus comes from the format itself.
						var positive = !(0 > Math.Sign(target));
						// The sign goes in front of the whole formatted string, pattern text
						// included. "X{0}" with 3 gives "+X3", not "X+3".
						return AttachCode(s, positive);
					}
				}
			}

			return System.Windows.Data.Binding.DoNothing;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}

		private static string AttachCode(string strVal, bool isPositive)
		{
			var head = isPositive ? PositiveCode : string.Empty;
			// A null formatted string still yields the bare sign for a positive value.
			return (head + (strVal ?? string.Empty));
		}
	}

	#endregion SignedValueConverter

	/// <summary>
	/// 汎用IValueConverter.<br/>
	/// TypeConverterをラップして，IValueConverterとして登録する．
	/// </summary>
	public class StringizeWrappedTypeConverter : IValueConverter
	{
		#region Properties

		public System.ComponentModel.TypeConverter TypeConverter { get; set; }
		public System.ComponentModel.ITypeDescriptorContext Context { get; set; }

		#endregion Properties

		public StringizeWrappedTypeConverter(System.ComponentModel.TypeConverter wrapped, System.ComponentModel.ITypeDescriptorContext context)
		{
			this.TypeConverter = wrapped;
			this.Context = context;
		}

		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null TypeConverter throws here and is caught. The message then reports "unknown
			// converter".
			try {
				// The requested target type is tried first, and string is the fallback. When
				// neither is supported the result is UnsetValue.
				if (TypeConverter.CanConvertTo(Context, targetType)) {
					return TypeConverter.ConvertTo(Context, culture, value, targetType);
				}
				else if (TypeConverter.CanConvertTo(Context, typeof(string))) {
					return TypeConverter.ConvertTo(Context, culture, value, typeof(string));
				}
			}
			catch (Exception) {
				// 変換に失敗した場合はバインディングを無効にする．
				string msg = string.Format("Type conversion failure : {0} to {1} type with {2}", value != null ? value.ToString() : "null", targetType.ToString(), TypeConverter != null ? TypeConverter.ToString() : "unknown converter");
				System.Diagnostics.Debug.WriteLine(msg);
			}

			// UnsetValue makes the binding use its FallbackValue or the property default instead
			// of a bad value.
			return System.Windows.DependencyProperty.UnsetValue;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try {
				if (TypeConverter.CanConvertFrom(Context, value.GetType())) {
					// ConvertFrom is given no target type, so the result type is whatever the
					// wrapped converter produces from the value.
					return TypeConverter.ConvertFrom(Context, culture, value);
				}
			}
			catch (Exception) {
				string msg = string.Format("Type conversion failure : {0} from {1} type with {2}", value != null ? value.ToString() : "null", targetType.ToString(), TypeConverter != null ? TypeConverter.ToString() : "unknown converter");
				System.Diagnostics.Debug.WriteLine(msg);
			}

			return System.Windows.DependencyProperty.UnsetValue;
		}
	}

	/// <summary>
	/// 文字列に変形を加えるコンバータ
	/// </summary>
	[ValueConversion(typeof(string), typeof(string))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class TextTrimmingConverter : MarkupExtension, IValueConverter
	{
		/// <summary>
		/// Each row is cut to 20 characters by Truncate with Ellipsis. At most 5 rows are kept.
		/// </summary>
		private const int MaxCharLength = 20;
		private const int MaxLines = 5;

		public const int MaxTrimmedLines = MaxLines + 1;
		private static readonly string Ellipsis = "...";

		public TextTrimmingConverter()
		{
		}

		private static TextTrimmingConverter _instance = null;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _instance ?? (_instance = new TextTrimmingConverter());
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var target = value as string;
			if (target == null) {
				return System.Windows.Data.Binding.DoNothing;
			}

			try {
				var lines = LmCore.Utility.TextEditHelper.SplitIntoRows(target, true);
				var trimmedLines = new List<string>();
				foreach (var line in lines) {
					var trimmedLine = LmCore.Utility.StringHelper.Truncate(line, MaxCharLength, Ellipsis);
					trimmedLines.Add(trimmedLine);

					// At most MaxLines + 1 rows are gathered, which stops the scan of very long
					// text early. The extra row only marks that more text exists.
					if (MaxLines < trimmedLines.Count) {
						break;
					}
				}

				// The marker row is replaced by an ellipsis row. Eight input rows give five
				// truncated rows plus "...", six rows in all (MaxTrimmedLines). Exactly five rows
				// give no ellipsis row.
				if (MaxLines < trimmedLines.Count) {
					trimmedLines = trimmedLines.Take(MaxLines).ToList<string>();
					trimmedLines.Add(Ellipsis);
				}

				var ret = string.Join(Environment.NewLine, trimmedLines);

				return ret;
			}
			catch {
				return target;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// TreeViewのノードアイテムに対して，3次元図形タイプからアイコン情報を返すの変換するコンバータです．
	/// </summary>
	[ValueConversion(typeof(object), typeof(System.Windows.Media.ImageSource))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class ThreeDimensionalShapeNodeToIconConverter : MarkupExtension, IValueConverter
	{
		#region Static fields

		/// <summary>
		/// One shared instance, and with it one shared image cache, serves every XAML use.
		/// </summary>
		private static ThreeDimensionalShapeNodeToIconConverter _instance;
		private static readonly System.Collections.Generic.IDictionary<object, Uri> UriList;

		#endregion Static fields

		private readonly System.Collections.Generic.Dictionary<object, System.Windows.Media.ImageSource> _cachedImages;

		static ThreeDimensionalShapeNodeToIconConverter()
		{
			var dict = new System.Collections.Generic.Dictionary<object, Uri>();
			// Keys mix Type objects and enum values, which is why the map is keyed by object.
			dict.Add(typeof(LmCore.MarkingData.ObjectGroup), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/objectgroup_19x19.png", UriKind.Absolute));
			dict.Add(LmCore.MarkingData.ThreeDimensionalShapeType.Plane, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/plane_32x32.png", UriKind.Absolute));
			dict.Add(LmCore.MarkingData.ThreeDimensionalShapeType.Cylinder, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/cylinder_32x32.png", UriKind.Absolute));
			dict.Add(LmCore.MarkingData.ThreeDimensionalShapeType.HorizontalCone, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/horizontal_cone_32x32.png", UriKind.Absolute));
			dict.Add(LmCore.MarkingData.ThreeDimensionalShapeType.VerticalCone, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/vertical_cone_32x32.png", UriKind.Absolute));
			dict.Add(LmCore.MarkingData.ThreeDimensionalShapeType.Sphere, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sphere_32x32.png", UriKind.Absolute));
			UriList = dict;
		}

		public ThreeDimensionalShapeNodeToIconConverter()
		{
			_cachedImages = new System.Collections.Generic.Dictionary<object, System.Windows.Media.ImageSource>();
		}

		/// <summary>
		/// XAML 解析でツールによって返される値は，このマークアップ拡張の戻りに設定されます．
		/// </summary>
		/// <param name="serviceProvider">xaml のサービスプロバイダ情報です．</param>
		/// <returns>値コンバータ</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _instance ?? (_instance = new ThreeDimensionalShapeNodeToIconConverter());
		}

		/// <summary>
		/// ソースの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ソースによって生成された値です． </param>
		/// <param name="targetType">バインディング ターゲット プロパティの型です． </param>
		/// <param name="parameter">使用するコンバータ パラメータです。 </param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された出力値を返します． </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null) {
				// Only Type objects and ThreeDimensionalShapeType values are looked up. Any other
				// value makes the binding fall back to its FallbackValue or default.
				if (value is Type || value is LmCore.MarkingData.ThreeDimensionalShapeType) {
					return ConvertToImage(value);
				}
			}

			return System.Windows.DependencyProperty.UnsetValue;
		}

		/// <summary>
		/// ターゲットの値を変換します．
		/// </summary>
		/// <param name="value">バインディング ターゲットによって生成された値です．</param>
		/// <param name="targetType">変換するバインディング ソース プロパティの型です．</param>
		/// <param name="parameter">使用するコンバータ パラメータです。</param>
		/// <param name="culture">コンバーターで使用するカルチャです。</param>
		/// <returns>変換された値が返されます．例外は無視されます．</returns>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private System.Windows.Media.ImageSource ConvertToImage(object key)
		{
			// Images are cached per key for the life of this instance. ProvideValue hands out one
			// shared instance, so every XAML use shares this cache.
			return _cachedImages.GetOrAdd(key, t => {
				var uri = FindUri(key);
				if (default(Uri) != uri) {
					return Navi.Utilities.ResourceHelper.CreateImage(uri);
				}

				return default(System.Windows.Media.ImageSource);
			});
		}

		private Uri FindUri(object key)
		{
			if (UriList != null) {
				// An exact key match comes first. A boxed enum value matches its boxed dictionary
				// key by value equality.
				if (UriList.ContainsKey(key)) {
					return UriList[key];
				}

				// For a Type with no exact entry, the first Type key it is assignable to wins, so
				// a subclass of ObjectGroup gets the group icon. Dictionary enumeration order is
				// not guaranteed, so a type matching several Type keys gets no fixed icon.
				var t = key as Type;
				if (default(Type) != t) {
					foreach (var pair in UriList) {
						var keyType = pair.Key as Type;
						if (default(Type) != keyType && keyType.IsAssignableFrom(t)) {
							return pair.Value;
						}
					}
				}
			}

			return default(Uri);
		}
	}
}
