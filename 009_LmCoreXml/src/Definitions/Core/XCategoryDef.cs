using System.Diagnostics.CodeAnalysis;
using LmCore.Utility;

namespace LmCore.Xml.Definitions.Core
{
    /// <summary>
    /// XML要素属性のカテゴリ定義を提供します。
    /// </summary>
    public class XCategoryDef : XObjectDef
    {
        /// <summary>
        /// <see cref="XCategoryDef"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="xmlName">
        /// この要素の名前。
        /// </param>
        internal XCategoryDef(string xmlName)
            : base(xmlName)
        {
            // Categories accept empty content and empty values by default. Required stays false
            // unless an initializer sets it, as CharacterFormat does.
            this.AllowEmpty = true;
            this.AllowEmptyValue = true;
        }
    }
}
