/*
 * Base for converters between a property value and its XML attribute text. ConvertFrom reads the
 * text from an XObject and checks it through an overridable hook. It then converts the text with
 * the descriptor's TypeConverter, or with a subclass override when IsCustomConvert is true. The
 * result must match the property type and pass the descriptor's ValidationAttributes and a final
 * hook. ConvertTo reads the value from the context instance and converts it by the same two paths.
 * Both entry points hold the XTypeConverterContext in Context only for the call, so the helpers
 * that read Context work only inside one of them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.TypeConverters.Core
{
    /// <summary>
    /// プロパティのXML属性値ソース生成、プロパティのXML属性値ソース解析の基底とするクラスを定義します。
    /// </summary>
    internal abstract class XTypeConverter
    {
        /// <summary>
        /// 変換に利用するカルチャ情報を取得します。
        /// </summary>
        protected static readonly CultureInfo ConvCulture = new CultureInfo("en");

        /// <summary>
        /// 文脈情報を取得します。
        /// </summary>
        protected XTypeConverterContext Context { get; private set; }

        /// <summary>
        /// 内部呼び出し用パラメータ付きのXML属性値文字列をプロパティ値型に変換するメソッドです。
        /// </summary>
        /// <param name="context">出力作業用の文脈情報。</param>
        /// <param name="xObject">変換対象のXMLタグソース。</param>
        /// <returns>変換後のプロパティ値。</returns>
        /// <exception cref="ArgumentNullException">
        /// contextがnullです。
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// 変換に失敗しました。 または、 対象プロパティにTypeConverter、XTypeConverter が付与されていません。 または、
        /// PropertyDescriptorの変換規定に合致しないプロパティ値です。 または、
        /// PropertyDescriptorの変換規定、制約を満足しないプロパティ値です。
        /// </exception>
        /// <exception cref="ValidationException">
        /// プロパティに関連付いたバリデーション属性に合致しない値です。
        /// </exception>
        internal object ConvertFrom(XTypeConverterContext context, XObject xObject)
        {
            // Context is a single instance field, set here and cleared in finally, so calls on one
            // instance must not overlap. The finally clears it on success and on every exception
            // below.
            try
            {
                this.Context = context;

                // プロパティその他の情報はコンバータのコンテキストから取得する。(※1)
                var desp = this.Context.PropertyDescriptor;

                // Without a PropertyDescriptor there is no target type, converter or validation to
                // use, so the conversion stops here.
                if (desp == null) {
                    throw new NotSupportedException("指定したXML値をプロパティ値に変換できません。");
                }

                // XMLタグソース解析に便利な仲介型インスタンスを作る。
                var xProxy = new XObjectProxy(xObject);

                // 属性値文字列を取得し、プロパティ値への変換可能性を検証する。
                var valueText = xProxy.Value;

                // The text check is the ValidateConvertingValueTextOverride hook, which accepts
                // everything unless a subclass overrides it.
                if (this.ValidateConvertingValueText(valueText) == false) {
                    throw new NotSupportedException("指定したXML値をプロパティ値に変換できません。");
                }

                // プロパティ値をコンバートする。
                var convValue = this.ConvertFrom(valueText);

                // PropertyDescriptorに登録したT型に変換されていない場合は変換失敗とする。
                var propValue = convValue?.GetType();
                // A null result gives a null type, which ValidateConvertedValueType accepts only
                // for a Nullable<T> property.
                var propDesType = desp.PropertyType;

                if (this.ValidateConvertedValueType(propDesType, propValue) == false) {
                    throw new NotSupportedException("指定したXML値をプロパティ値に変換できません。");
                }

                // プロパティ指定のバリデータで検証し異常時は例外とする。
                if (this.ValidateConvertedValue(convValue) == false) {
                    // A value that converts but fails a ValidationAttribute or the subclass hook
                    // raises ValidationException, a different exception type from the
                    // NotSupportedException thrown for conversion failures.
                    throw new ValidationException("指定したXML値をプロパティ値に設定できません。");
                }

                return convValue;
            }
            finally
            {
                this.Context = null;
            }
        }

        /// <summary>
        /// 内部呼び出し用パラメータ付きのオブジェクトをXML属性値文字列に変換するメソッドです。
        /// </summary>
        /// <param name="context">出力作業用の文脈情報。</param>
        /// <returns>変換後のプロパティ値のXML属性値文字列値。</returns>
        /// <exception cref="ArgumentNullException">
        /// contextがnullです。
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// 変換に失敗しました。 または、 対象プロパティにTypeConverter、 XTypeConverter が付与されていません。
        /// </exception>
        internal string ConvertTo(XTypeConverterContext context)
        {
            try
            {
                // Context is set before the descriptor is read, so that ConvertTo(object) and the
                // TypeConverter path can read it.
                this.Context = context;

                var desp = this.Context.PropertyDescriptor;

                if (desp != null) {
                    // The value is read through the descriptor from the context's Instance, so the
                    // context must carry both.
                    var value = desp.GetValue(context.Instance);

                    return this.ConvertTo(value);
                }
            }
            finally
            {
                this.Context = null;
            }

            // Reached only when the descriptor is null; Context has already been cleared by the
            // finally.
            throw new NotSupportedException("指定したプロパティ値をXML値に変換できません。");
        }

        /// <summary>
        /// 拡張可能なコンバートを制御するメソッドです。
        /// </summary>
        /// <returns>変換オーバーライドの有無。</returns>
        protected abstract bool IsCustomConvert();

        /// <summary>
        /// 内部共通用のXML属性値文字列をプロパティ値型に変換するメソッドです。 文脈情報が利用できます。
        /// </summary>
        /// <param name="xmlValueText">変換対象のテキスト情報。</param>
        /// <returns>変換後のそのテキスト表現に対応するプロパティ値。</returns>
        /// <exception cref="ArgumentNullException">
        /// xmlValueTextがnullです。
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// プロパティに対象オブジェクト型のTypeConverterが付与されていません。 または、
        /// 指定したオブジェクト型ではTypeConverterの変換対象外のXML属性値文字列です。
        /// </exception>
        protected object ConvertFrom(string xmlValueText)
        {
            // IsCustomConvert selects the path: false uses the descriptor's TypeConverter, and
            // true uses ConvertFromOverride, which throws unless a subclass overrides it.
            if (this.IsCustomConvert() == false) {
                return this.ConvertFromByTypeConverter(xmlValueText);
            }

            return this.ConvertFromOverride(xmlValueText);
        }

        /// <summary>
        /// 独自変換メソッドをオーバライドできるメソッドです。
        /// </summary>
        /// <param name="xmlValueText">変換対象のttext情報。</param>
        /// <returns>変換後のそのテキスト表現に対応するプロパティ値。</returns>
        /// <exception cref="NotSupportedException">変換サポートした対象オブジェクト型がデフォルトです。</exception>
        protected virtual object ConvertFromOverride(string xmlValueText)
        {
            // Reached only if a subclass returns true from IsCustomConvert without overriding this
            // method.
            throw new NotSupportedException("指定したXML文字列をプロパティ値に変換できません。");
        }

        /// <summary>
        /// TypeConverterを利用するコンバータです。
        /// </summary>
        /// <param name="xmlValueText">変換対象のテキスト情報。</param>
        /// <returns>変換後のそのテキスト表現に対応するプロパティ値。</returns>
        /// <exception cref="NotSupportedException">
        /// プロパティに対象オブジェクト型のTypeConverterが付与されていません。 または、
        /// 指定したオブジェクト型ではTypeConverterの変換対象外のXML属性値文字列です。
        /// </exception>
        protected object ConvertFromByTypeConverter(string xmlValueText)
        {
            var desp = this.Context.PropertyDescriptor;

            if (desp != null) {
                var typeString = typeof(string);
                var converter  = desp.Converter;

                // Conversion always uses ConvCulture, the "en" culture, so numbers parse with a
                // period as the decimal separator whatever the machine culture is.
                if (converter.CanConvertFrom(this.Context.DescriptorContext, typeString)) {
                    return converter.ConvertFrom(this.Context.DescriptorContext, ConvCulture, xmlValueText);
                }
            }

            // Reached when the descriptor is null or its converter cannot read from string.
            throw new NotSupportedException("指定したXML文字列をプロパティ値に変換できません。");
        }

        /// <summary>
        /// 内部共通用のオブジェクトをXML属性値文字列に変換するメソッドです。 文脈情報が利用できます。
        /// </summary>
        /// <param name="propValue">変換対象のプロパティ値。</param>
        /// <returns>変換後のプロパティ値のXML属性値文字列値。</returns>
        /// <exception cref="ArgumentNullException">propValueがnullです。</exception>
        /// <exception cref="NotSupportedException">
        /// プロパティに対象オブジェクト型のTypeConverterが付与されていません。 または、
        /// 指定したプロパティ値はTypeConverterの変換対象外のオブジェクト型です。
        /// </exception>
        protected string ConvertTo(object propValue)
        {
            // Same dispatch as the string-to-value direction: the TypeConverter path is used
            // unless IsCustomConvert returns true.
            if (this.IsCustomConvert() == false) {
                return this.ConvertToByTypeConverter(propValue);
            }

            return this.ConvertToOverride(propValue);
        }

        /// <summary>
        /// 独自変換メソッドをオーバライドできるメソッドです。
        /// </summary>
        /// <param name="propValue">変換したオブジェクト型のインスタンス。</param>
        /// <returns>XML属性値文字列への変換値。</returns>
        /// <exception cref="NotSupportedException">変換サポートした対象オブジェクト型がデフォルトです。</exception>
        protected virtual string ConvertToOverride(object propValue)
        {
            throw new NotSupportedException("指定したプロパティ値をXML文字列に変換できません。");
        }

        /// <summary>
        /// TypeConverterを利用するコンバータです。
        /// </summary>
        /// <param name="propValue">変換対象のプロパティ値。</param>
        /// <returns>変換後のプロパティ値のXML属性値文字列値。</returns>
        /// <exception cref="NotSupportedException">
        /// プロパティに対象オブジェクト型のTypeConverterが付与されていません。 または、
        /// 指定したプロパティ値はTypeConverterの変換対象外のオブジェクト型です。
        /// </exception>
        protected string ConvertToByTypeConverter(object propValue)
        {
            var desp = this.Context.PropertyDescriptor;

            if (desp != null) {
                var typeString = typeof(string);
                var converter  = desp.Converter;

                if (converter.CanConvertTo(this.Context.DescriptorContext, typeString)) {
                    var valueResult = converter.ConvertTo(this.Context.DescriptorContext, ConvCulture, propValue, typeString);

                    // A converter that returns a non-string, or null, falls through to the
                    // exception below.
                    if (valueResult is string result) {
                        return result;
                    }
                }
            }

            throw new NotSupportedException("指定したプロパティ値をXML文字列に変換できません。");
        }

        /// <summary>
        /// マーキングファイルのフォーマットで有効な列挙型かどうか確認します。
        /// </summary>
        /// <param name="enumValue">変換対象の列挙値。</param>
        /// <returns>指定した列挙型をサポートしているかどうか。</returns>
        protected bool IsSupported(Enum enumValue)
        {
            // Enum.IsDefined is false for any value without a declared member, such as a cast
            // number outside the enum or an undeclared combination of flags, so such values are
            // never supported.
            if (enumValue == null || Enum.IsDefined(enumValue.GetType(), enumValue) == false) {
                return false;
            }

            // The TargetFunctionLimitsAttribute for this value is looked up through
            // CustomAttributeHelper.
            var limitations = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(enumValue);

            // With no attribute, the value is always supported. With one, it is supported unless
            // IsLimited reports a limit for Context.FuncLimChecker, so this needs a Context set by
            // ConvertFrom or ConvertTo.
            return limitations == null || limitations.IsLimited(this.Context.FuncLimChecker) == false;
        }

        /// <summary>
        /// コンバートすべきプロパティ値を文字列へ変換した値が指定のプロパティ値と互換性があるか確認します。
        /// </summary>
        /// <param name="valueText">変換対象の文字列。</param>
        /// <returns>有効なプロパティ値かどうか。</returns>
        private bool ValidateConvertingValueText(string valueText)
        {
            return this.ValidateConvertingValueTextOverride(valueText);
        }

        /// <summary>
        /// コンバートすべきプロパティ値を文字列へ変換した値が指定のプロパティ値と互換性があるか確認するメソッドをオーバライドできるものです。
        /// </summary>
        /// <param name="valueText">変換対象の文字列。</param>
        /// <returns>有効なプロパティ値かどうか。</returns>
        protected virtual bool ValidateConvertingValueTextOverride(string valueText)
        {
            // The default accepts any text, null or empty included.
            return true;
        }

        /// <summary>
        /// コンバートしたプロパティ値型がプロパティの規定の型に合致しているかどうか確認します。
        /// </summary>
        /// <param name="propertyType">プロパティ宣言型。</param>
        /// <param name="valueType">コンバートしたインスタンス型。</param>
        /// <returns>有効な変換値かどうか。</returns>
        protected bool ValidateConvertedValueType(Type propertyType, Type valueType)
        {
            // 完全一致なら問題ないです。
            if (valueType != null && valueType == propertyType) {
                // Only an exact type match passes here; a subclass instance does not. Below, a
                // Nullable<T> property also accepts null or a value of T. A boxed int? arrives as
                // Int32 or as null, so for an int? property both 5 and null pass, while null for a
                // plain int or string property fails.
                return true;
            }

            // プロパティ宣言型がNullableか確認します。非Nullableならば失格です。
            if (propertyType.IsGenericType && !propertyType.IsGenericTypeDefinition && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                // コンバート値のボックス化した値のアンボックス化Nullableの場合は変換値もNullだろうので通すべきです。
                return valueType == null || valueType == Nullable.GetUnderlyingType(propertyType);
            }

            // ここにくれば不適合の判定です。
            return false;
        }

        /// <summary>
        /// コンバートしたプロパティ値はPropertyDescriptorに付与されているバリデーションをパスした値ですか確認します。
        /// </summary>
        /// <param name="convertedValue">コンバートしたプロパティ値。</param>
        /// <returns>有効なプロパティ値かどうか。</returns>
        private bool ValidateConvertedValue(object convertedValue)
        {
            // 付与されているPropertyDescriptorに付与されているバリデーションを組み込む。
            var desp = this.Context.PropertyDescriptor;

            // When the descriptor is null, no attributes are checked and only the override hook
            // decides.
            if (desp != null) {
                var attrColl = desp.Attributes;
                // A null attribute collection counts as having no ValidationAttributes.
                var validations = attrColl?.OfType<ValidationAttribute>() ?? Enumerable.Empty<ValidationAttribute>();

                foreach (var attr in validations) {
                    // IsValidatable lets a subclass skip an attribute; by default every one is
                    // checked.
                    if (this.IsValidatable(attr)) {
                        // Each attribute is checked against Context.Instance through an
                        // InstanceValidation, which is disposed after its single check. The first
                        // failure returns false without checking the rest.
                        using (var validation = new InstanceValidation(attr, this.Context.Instance)) {
                            if (validation.ValidateValue(desp, convertedValue) == false) {
                                return false;
                            }
                        }
                    }
                }
            }

            // The subclass hook runs only after every attribute has passed.
            return this.ValidateConvertedValueOverride(convertedValue);
        }

        /// <summary>
        /// 指定したバリデーション検証の必要性を確認するメソッドです。 子クラスにてオーバーライドできます。
        /// </summary>
        /// <param name="attr">検証対象のバリデーションインスタンス。</param>
        /// <returns>バリデーションが必要かどうか。</returns>
        protected virtual bool IsValidatable(ValidationAttribute attr)
        {
            return true;
        }

        /// <summary>
        /// コンバートしたプロパティ値がXML文字列に適合できるか確認するメソッドです。 子クラスにてオーバーライドできます。
        /// </summary>
        /// <param name="convertedValue">コンバートしたプロパティ値。</param>
        /// <returns>有効なプロパティ値かどうか。</returns>
        protected virtual bool ValidateConvertedValueOverride(object convertedValue)
        {
            // The default accepts every value, null included.
            return true;
        }
    }
}
