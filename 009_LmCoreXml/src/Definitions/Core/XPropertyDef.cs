using System.Diagnostics.CodeAnalysis;
using LmCore.Utility;

namespace LmCore.Xml.Definitions.Core
{
    /// <summary>
    /// XML要素タグ属性の属性定義を提供します。
    /// </summary>
    public class XPropertyDef : XObjectDef
    {
        /// <summary>
        /// この要素のデータに対応するオブジェクトのプロパティ名を取得または設定します。
        /// </summary>
        public string PropertyName { get; set; } = string.Empty;

        /// <summary>
        /// <see cref="XPropertyDef"/> クラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="xmlName">
        /// この要素の名前。
        /// </param>
        internal XPropertyDef(string xmlName, string propertyName)
            : base(xmlName)
        {
            // Only the two names are set here. Required, AllowEmpty and AllowEmptyValue stay false
            // unless an object initializer sets them.
            this.PropertyName = propertyName ?? string.Empty;
        }

        /// <summary>
        /// XML要素名を置き換えた <see cref="XPropertyDef"/> クラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="xmlNameAlt">
        /// 置き換えた要素の名前。
        /// </param>
        /// <param name="baseDef">
        /// 要素の定義で与えられる情報。
        /// </param>
        internal XPropertyDef(string xmlNameAlt, XPropertyDef baseDef)
            : this(xmlNameAlt, baseDef.PropertyName)
        {
        }

        /// <summary>
        /// 現在のオブジェクトのプロパティ名を書き換えた複製を作成して返します。
        /// </summary>
        /// <param name="propertyNameAlt">
        /// 変更後のプロパティ名。
        /// </param>
        /// <returns>
        /// 複製されたオブジェクト。
        /// </returns>
        internal XPropertyDef Copy(string propertyNameAlt)
        {
            // The copy takes the XML name and the flags from this instance,
            // and this instance is left unchanged.
            return new XPropertyDef(this.XmlName, propertyNameAlt)
            {
                Required = this.Required,
                AllowEmpty = this.AllowEmpty,
                AllowEmptyValue = this.AllowEmptyValue,
            };
        }
    }
}
