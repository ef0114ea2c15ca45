/*
 * Lets XAML supply a converter parameter through a binding, which a plain Binding's
 * ConverterParameter cannot be. ProvideValue puts the content binding and the parameter binding
 * into a MultiBinding, in that order, and gives it a private adapter that carries the chosen
 * IValueConverter. Whenever either source changes, the adapter's Convert treats the first value as
 * the value and the second as the parameter. It remembers that parameter and calls the wrapped
 * converter, and ConvertBack reuses the remembered parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>ConverterParameterプロパティのバインド機能を提供するクラスです。</summary>
    public class BindableConverterParameterBinder : MarkupExtension
    {
        ///<summary>BindableConverterParameterBinderクラスの新しいインスタンスを初期化します。</summary>
        public BindableConverterParameterBinder()
        {
        }

        ///<summary>値を表示しているコントロールのバインディングを設定します。</summary>
        public Binding ContentBinding { get; set; }
        
        ///<summary>値変換を行うコンバーターを指定します。</summary>
        public IValueConverter Converter { get; set; }
        
        ///<summary>変換に使用するパラメータのバインディングを設定します。</summary>
        public Binding ConverterParameterBinding { get; set; }

        ///<summary>マークアップ拡張機能で指定されたターゲット プロパティの値を返します。</summary>
        /// <param name="serviceProvider">プロバイダーの書式を定義する MarkupExtension のサービス プロバイダに指示します。</param>
        ///<returns>ターゲット プロパティに設定される値。</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A new MultiBinding and a new adapter are built on every ProvideValue call, so each
            // call gets its own cached parameter.
            MultiBinding multiBinding = new MultiBinding();
            // The order of these two Add calls is the contract with the adapter: index 0 is the
            // displayed value and index 1 is the parameter, so swapping the lines swaps their
            // roles.
            multiBinding.Bindings.Add(this.ContentBinding);
            multiBinding.Bindings.Add(this.ConverterParameterBinding);
            multiBinding.Converter = new ShadowValueConverterAdapter() { Converter = this.Converter };
            // Delegating to MultiBinding.ProvideValue returns whatever it produces for the service
            // provider's target, so the extension behaves like a MultiBinding written in markup.
            return multiBinding.ProvideValue(serviceProvider);
        }
        
        ///<summary>MultiConverterのアダプタクラスです。</summary>
        private class ShadowValueConverterAdapter : IMultiValueConverter
        {
            /// <summary>
            /// Holds the parameter from the last Convert call that received two or more values.
            /// ConvertBack has no parameter value of its own and depends on this field, so until
            /// such a Convert has run it passes null.
            /// </summary>
            private object cachedParameter = null;

            ///<summary>値を表示しているコントロールの ConverterParameter 値を変換する値コンバーター クラスのインスタンスを取得または設定します。</summary>
            public IValueConverter Converter { get; set; }

            ///<summary>コンバータを使用して値をバインディング ターゲット値に変換します。</summary>
            ///<param name="values">コンバーターによって生成された値。 バインドでは、コレクション内の値に Binding.DoNothing を使用し、Binding.DoNothing を使用して、ターゲットが更新されないことを指定できます。</param>
            ///<param name="targetType">ターゲット プロパティの型。 現在は、Type または Null 値を有効にできます。</param>
            ///<param name="parameter">省略可能。 このコンバーターで使用するパラメータ。</param>
            ///<param name="culture">必要に応じて、コンバーターによって使用される CultureInfo オブジェクト。</param>
            ///<returns>変換された値を格納しているコレクション。</returns>
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                // Example: values = {42, "N2"} stores "N2" and returns Converter.Convert(42,
                // targetType, "N2", culture). An empty array yields Binding.DoNothing, which
                // leaves the target unchanged.
                if (0 != values.Length)
                {
                    // With no converter, the first value passes straight through and the cached
                    // parameter is not touched.
                    if( null == this.Converter )
                        return values[0];

                    // A single value keeps the previously cached parameter instead of clearing it.
                    if (1 < values.Length)
                        this.cachedParameter = values[1];

                    return this.Converter.Convert(values[0], targetType, this.cachedParameter, culture);
                }

                return Binding.DoNothing;
            }

            ///<summary>変換された値を入れる値コンバータです。</summary>
            ///<param name="value">値のコンバーターによって生成される値。</param>
            ///<param name="targetTypes">返すコンバータ配列によって作成する型。 配列の長さは、返されるオブジェクトの配列で作成しなければならないオブジェクト数を示します。</param>
            ///<param name="parameter">省略可能。 このコンバーターで使用するパラメータ。</param>
            ///<param name="culture">必要に応じて、コンバーターによって使用される CultureInfo オブジェクト。</param>
            ///<returns>元のソース値を格納しているコレクション。</returns>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                // Without a converter, the value is returned unchanged in a one-element array.
                if (null == this.Converter)
                    return new[] { value };

                // Only the first target type is used, and the result goes back as a one-element
                // array.
                object result = this.Converter.ConvertBack(value, targetTypes[0], this.cachedParameter, culture);
                return new[] { result };
            }
        }
    }
}
