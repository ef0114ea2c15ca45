/*
 * Maps each TypeConverter runtime type to one XTypeConverter instance, found by naming convention
 * and kept in _converters. Every property whose descriptor carries the same TypeConverter type
 * therefore shares that instance. Create reads the descriptor's Converter and looks up its type,
 * and CreateCore builds a missing entry by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LmCore.Utility;

namespace LmCore.Xml.TypeConverters.Core
{
    /// <summary>
    /// 指定したタイプコンバーターに対応したオリジナルコンバータのインスタンスをマッピングするファクトリ構造を定義します。
    /// </summary>
    internal class XTypeConverterFactory
    {
        /// <summary>
        /// コンバータの対応分析テーブルを取得します。
        /// </summary>
        private readonly IDictionary<Type, XTypeConverter> _converters = new Dictionary<Type, XTypeConverter>();

        /// <summary>
        /// 指定したプロパティ記述子で変換クラスを提供します。
        /// </summary>
        /// <param name="descriptor">オリジナルコンバータに対応したプロパティ記述子。</param>
        /// <returns>オリジナルコンバータのインスタンス。</returns>
        /// <exception cref="NotSupportedException">指定したデスクリプタに対応する変換クラスが用意できません。</exception>
        internal virtual XTypeConverter Create(PropertyDescriptor descriptor)
        {
            var typeConverter = descriptor.Converter;

            if (typeConverter == null) {
                throw new NotSupportedException("引数descriptorにはSystem.ComponentModel.TypeConverterが付与されていません。");
            }

            var converterType = typeConverter.GetType();

            // TypeConverterに対応したXTypeConverterがあれば利用する。
            // なければ新規にXTypeConverterを作る。
            return this._converters.GetOrAdd(converterType, t => this.CreateCore(t));
        }

        /// <summary>
        /// タイプコンバーターに関連付いたオリジナルコンバータを生成します。
        /// </summary>
        /// <param name="converterType">指定のタイプコンバーター。</param>
        /// <returns>タイプコンバーターに関連付いたオリジナルコンバータ。</returns>
        /// <exception cref="NotSupportedException">指定したデスクリプタに対応する変換クラスが用意できません。</exception>
        private XTypeConverter CreateCore(Type converterType)
        {
            // 対応したオリジナルコンバータタイプを推定できれば処理を続ける。
            var nsOriginal = typeof(XTypeConverterFactory).Namespace.Replace(".Core", string.Empty);
            // Example: a converter type named FooConverter maps to
            // LmCore.Xml.TypeConverters.XFooConverter, the factory's namespace with .Core removed.
            // With no assembly name, Type.GetType searches only this assembly and the core
            // library, and false makes a missing type return null.
            var typeConvtr = Type.GetType(string.Format("{0}.X{1}", nsOriginal, converterType.Name), false);

            // A type marked [Obsolete] is refused as if it did not exist.
            if (typeConvtr != null && typeConvtr.GetCustomAttributes(false)
                                                .OfType<ObsoleteAttribute>()
                                                .FirstOrDefault() == null) {
                // 指定したオリジナルコンバータのインスタンスを生成できれば処理を続ける。
                if (Activator.CreateInstance(typeConvtr, true) is XTypeConverter xtypeConvtr) {
                    // CreateInstance with true also accepts a non-public parameterless
                    // constructor. A type that is not an XTypeConverter falls through to the
                    // exception.
                    return xtypeConvtr;
                }
            }

            throw new NotSupportedException("指定した型に対応するXTypeConverterが生成できません。");
        }
    }
}
