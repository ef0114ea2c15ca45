/*
 * Maps a component to a cached XPropertyCollector chosen by the type of its TypeConverter. Create
 * asks TypeDescriptor for the converter and uses the converter's type as the dictionary key. On a
 * miss, CreateCore locates the collector class by a naming convention and instantiates it, so one
 * collector instance serves every component whose converter has that type.
 */
namespace LmCore.Xml.PropertyCollectors.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using LmCore.Utility;

    /// <summary>
    /// XPropertyCollectorの生成を行うクラス
    /// </summary>
    internal class XPropertyCollectorFactory
    {
        /// <summary>
        /// プロパティコレクタリスト
        /// TypeConverter型をキーとするXPropertyCollectorを値とする辞書
        /// </summary>
        private readonly IDictionary<Type, XPropertyCollector> _collectors =
           new Dictionary<Type, XPropertyCollector>();

        /// <summary>
        /// 指定コンポーネントからXPropertyCollectorを生成する
        /// </summary>
        /// <param name="component">対象コンポーネント</param>
        /// <returns>XPropertyCollector</returns>
        internal virtual XPropertyCollector Create(object component)
        {
            var converter = TypeDescriptor.GetConverter(component);
            if (converter == null)
            {
                const string errMsg = @"引数componentにはSystem.ComponentModel.TypeConverterが付与されていません。";

                throw new NotSupportedException(errMsg);
            }

            var converterType = converter.GetType();

            return _collectors.GetOrAdd(
                converterType, t => this.CreateCore(t));
        }

        /// <summary>
        /// XPropertyCollectorを生成する。
        /// </summary>
        /// <param name="converterType">Typeconverter型</param>
        /// <returns> XPropertyCollector</returns>
        private XPropertyCollector CreateCore(Type converterType)
        {
            // The factory's namespace without ".Core" is the collector namespace. Example: a
            // converter type named LogoConverter gives
            // LmCore.Xml.PropertyCollectors.XLogoConverter.
            var ns = typeof(XPropertyCollectorFactory).Namespace.Replace(".Core", string.Empty);
            // With a name that is not assembly-qualified, Type.GetType searches the calling
            // assembly and mscorlib, and throwOnError false makes it return null when nothing
            // matches.
            var type = Type.GetType(string.Format("{0}.X{1}", ns, converterType.Name), false);

            // A class marked Obsolete directly (inherited attributes are not checked) is refused,
            // and CreateInstance with nonPublic true also accepts a non-public constructor.
            if (type != null
                && type
                    .GetCustomAttributes(false)
                    .OfType<ObsoleteAttribute>()
                    .FirstOrDefault() == null
                && Activator.CreateInstance(type, true) is XPropertyCollector collector)
            {
                return collector;
            }

            throw new NotSupportedException("指定した型に対応するXPropertyCollectorが生成できません。");
        }
    }
}
