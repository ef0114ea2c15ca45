using System.Diagnostics.CodeAnalysis;
using LmCore.Utility;

namespace LmCore.Xml.Definitions.Core
{
    /// <summary>
    /// XML属性の定義を提供します。
    /// </summary>
    public class XAttributeDef : XObjectDef
    {
        /// <summary>
        /// この要素のデータに対応するオブジェクトのプロパティ名を取得または設定します。
        /// </summary>
        public string PropertyName { get; set; } = string.Empty;

        /// <summary>
        /// <see cref="XAttributeDef"/> クラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="xmlName">
        /// この要素の名前。
        /// </param>
        internal XAttributeDef(string xmlName, string propertyName)
            : base(xmlName)
        {
            // デフォルトで必須属性とし、空値を許容する。
            this.Required = true;
            // Attributes start as required but may be empty. XPropertyDef sets no such defaults,
            // so its flags stay false unless an initializer sets them.
            this.AllowEmpty = true;

            // A null property name becomes an empty string, so PropertyName is never null right
            // after construction.
            this.PropertyName = propertyName ?? string.Empty;
        }
    }
}
