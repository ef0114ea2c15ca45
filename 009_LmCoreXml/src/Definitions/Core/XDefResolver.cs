using System;
using System.Collections.Generic;
using LmCore.Utility;

namespace LmCore.Xml.Definitions.Core
{
    /// <summary>
    /// 実行時にXML要素属性の定義を決定する為のリゾルバの基底クラスです。
    /// </summary>
    public abstract class XDefResolver
    {
        /// <summary>
        /// The dictionary is keyed by XML name. It is built once in the constructor and is not
        /// changed afterwards.
        /// </summary>
        private readonly IDictionary<string, XPropertyDef> _propertyDefs;

        /// <summary>
        /// XML要素属性の定義を紐付けパスと関連付けて作成するメソッドを受けとり、
        /// <see cref="XDefResolver"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="initPropertyDefs">
        /// XML要素属性の定義を紐付けパスと関連付けて作成するメソッド。
        /// </param>
        protected XDefResolver(Func<IDictionary<string, XPropertyDef>> initPropertyDefs)
        {
            // The factory runs before the derived constructor body, so it must not read state that
            // the body sets.
            _propertyDefs = initPropertyDefs.Invoke();
        }

        /// <summary>
        /// 指定したXML要素属性の定義を元にプロパティのXML要素属性定義を返します。
        /// </summary>
        /// <param name="def">
        /// XML要素属性の定義。
        /// </param>
        /// <returns>
        /// プロパティのXML要素属性定義。
        /// </returns>
        internal XPropertyDef Resolve(XPropertyDef def)
        {
            ThrowIf.Null(def, nameof(def));

            // A tag with no entry yields null instead of an exception, so callers must handle
            // null. The match is by XML name only, so any definition with the same tag name finds
            // the entry.
            if (!_propertyDefs.ContainsKey(def.XmlName)) return null;
            return _propertyDefs[def.XmlName];
        }

        /// <summary>
        /// 指定したXML要素属性の定義とXML要素属性の変換先プロパティ名を元に、
        /// 実行時に決定されるXML要素属性の定義を作成して返します。
        /// </summary>
        /// <param name="def">
        /// XML要素属性の定義。
        /// </param>
        /// <param name="propertyName">
        /// XML要素属性の変換先プロパティ名。
        /// </param>
        /// <returns>
        /// 実行時に決定されるXML要素属性の定義。
        /// </returns>
        protected static (XPropertyDef, XPropertyDef) Create(XPropertyDef def, string propertyName)
        {
            // The first item is the shared definition used as the key. The second is a new
            // instance with the same XML name and flags and the given property name.
            return (def, def.Copy(propertyName));
        }

        /// <summary>
        /// 指定したXML要素属性の定義を元に、
        /// 実行時に決定されるXML要素属性の定義を作成して返します。
        /// </summary>
        /// <param name="def">
        /// XML要素属性の定義。
        /// </param>
        /// <returns>
        /// 実行時に決定されるXML要素属性の定義。
        /// </returns>
        protected static (XPropertyDef, XPropertyDef) Create(XPropertyDef def)
        {
            // Both items are the same instance, so the resolved definition shares its flags with
            // the shared one.
            return (def, def);
        }
    }
}
