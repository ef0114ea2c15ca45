using System;
using System.ComponentModel;

using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// bool値を、指定した文字列に変換する抽象クラスです。
    /// </summary>
    public abstract class BoolToTextConverter : TypeConverter
    {
        // 逆順フラグ
        private readonly bool _invertOrder;

        // true表示文字列
        private readonly string _trueTextKey = string.Empty;

        // false表示文字列
        private readonly string _falseTextKey = string.Empty;

        /// <summary>
        /// bool値を、コンストラクタで指定した表示文字列に変換するクラスを初期化します。
        /// </summary>
        /// <param name="trueTextKey">true表示文字列。</param>
        /// <param name="falseTextKey">false表示文字列。</param>
        /// <param name="invertOrder">逆順かどうか。</param>
        protected BoolToTextConverter(string trueTextKey, string falseTextKey, bool invertOrder)
        {
            // Null texts become empty. The texts are read once, when the converter is constructed.
            _trueTextKey = trueTextKey ?? string.Empty;
            _falseTextKey = falseTextKey ?? string.Empty;
            _invertOrder = invertOrder;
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
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // invertOrder only puts false first in the dropdown. It does not change which text
            // belongs to which value.
            return (_invertOrder ? new StandardValuesCollection(new[] { false, true }) : new StandardValuesCollection(new[] { true, false }));
        }

        /// <summary>
        /// この変換アダプタを使用して、指定したオブジェクトを指定した型オブジェクトに変換できるかどうかを示します。
        /// </summary>
        /// <returns>変換可能であれば true、それ以外の場合は false。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="destinationType">変換先の <see cref="T:System.Type"/> を指定します。 </param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return ((destinationType == typeof(string)) || base.CanConvertTo(context, destinationType));
        }

        /// <summary>
        /// この変換アダプタを使用して、指定した型から値オブジェクトに変換できるかどうかを示します。
        /// </summary>
        /// <returns>変換可能であれば true、それ以外の場合は false。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="sourceType">変換元の <see cref="T:System.Type"/> を指定します。 </param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return ((sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType));
        }

        /// <summary>
        /// 指定した値オブジェクトを指定の型に変換します。
        /// </summary>
        /// <returns>変換された値。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="culture">使用するカルチャを指定する <see cref="T:System.Globalization.CultureInfo"/> 。 </param>
        /// <param name="value">変換する <see cref="T:System.Object"/> を指定します。 </param>
        /// <param name="destinationType">変換先の型を指定する <see cref="T:System.Type"/> を指定します。 </param>
        /// <exception cref="T:System.ArgumentNullException">destinationType パラメータが null です。 </exception>
        /// <exception cref="T:System.NotSupportedException">変換を実行できません。 </exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The texts are used only when a context is given, as a property grid does. With a
            // null context the base converter returns the plain bool text.
            if ((context != null) && (value is bool boolValue) && (typeof(string) == destinationType))
                return ((boolValue) ? _trueTextKey : _falseTextKey);

            return (base.ConvertTo(context, culture, value, destinationType));
        }

        /// <summary>
        /// 値オブジェクトを指定した型のオブジェクトに変換します。
        /// </summary>
        /// <returns>変換された <see cref="T:System.Object"/>。</returns>
        /// <param name="context">書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="culture">使用するカルチャを指定する <see cref="T:System.Globalization.CultureInfo"/> 。 </param>
        /// <param name="value">変換する <see cref="T:System.Object"/> 。 </param>
        /// <exception cref="T:System.NotSupportedException">変換を実行できません。 </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Any text that is not exactly the true text parses as false, including unknown text.
            // Empty text or a null context goes to the base converter, which throws for strings.
            if ((context != null) && (value is string stringValue) && (!string.IsNullOrEmpty(stringValue)))
                return (StringHelper.CompareOrdinal(_trueTextKey, stringValue));

            return (base.ConvertFrom(context, culture, value));
        }
    }

    /// <summary>
    /// True shows the same text as BoolToOnOffConverter, while false shows the presets-off text.
    /// The list order is true first.
    /// </summary>
    public class BoolToPresetsConverter : BoolToTextConverter
    {
        public BoolToPresetsConverter()
            : base(Resources.RES_SettingEnable, Resources.RES_LogoPresetsOFF, false)
        {
        }
    }

    public class BoolToOnOffConverter : BoolToTextConverter
    {
        public BoolToOnOffConverter()
            : base(Resources.RES_SettingEnable, Resources.RES_SettingDisable, false)
        {
        }
    }

    /// <summary>
    /// Inverted, so the one-way text (false) is listed before the bidirection text (true).
    /// </summary>
    public class BoolToBiDirectionConverter : BoolToTextConverter
    {
        public BoolToBiDirectionConverter()
            : base(Resources.BarcodeBidirection, Resources.BarcodeOneWay, true)
        {
        }
    }

    /// <summary>
    /// Inverted, so the not-used text (false) is listed before the used text (true).
    /// </summary>
    public class BoolToUseOrNotConverter : BoolToTextConverter
    {
        public BoolToUseOrNotConverter()
            : base(Resources.UseName, Resources.NoUseName, true)
        {
        }
    }
}
