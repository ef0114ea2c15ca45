using System.Diagnostics.CodeAnalysis;

namespace LmCore.Xml.Definitions.Core
{
    /// <summary>
    /// XML要素属性の定義の基底クラスです。
    /// </summary>
    public abstract class XObjectDef
    {
        /// <summary>
        /// この要素の名前を取得または設定します。
        /// </summary>
        public string XmlName { get; set; } = string.Empty;

        /// <summary>
        /// <see cref="XObjectDef"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="xmlName">
        /// この要素の名前。
        /// </param>
        protected XObjectDef(string xmlName)
        {
            // A null name becomes an empty string, so XmlName is non-null after construction.
            // ToDictionary in the resolvers throws on a null key.
            XmlName = xmlName ?? string.Empty;
        }

        /// <summary>
        /// この要素が必須要素かどうかを示す値を取得または設定します。
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// この要素のデータが空値を許容するかどうかを示す値を取得または設定します。
        /// </summary>
        public bool AllowEmpty { get; set; }

        /// <summary>
        /// この要素の属性データが空値を許容するかどうかを示す値を取得または設定します。
        /// </summary>
        public bool AllowEmptyValue { get; set; }

        /// <summary>
        /// 現在のオブジェクトを表すストリングを返します。
        /// </summary>
        /// <returns>
        /// 現在のオブジェクトを表すストリング。
        /// </returns>
        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            return this.XmlName;
        }
    }
}
