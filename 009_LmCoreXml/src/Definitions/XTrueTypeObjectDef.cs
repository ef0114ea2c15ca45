/*
 * Holds the shared tag definitions for a TrueType object: two categories and one property, built
 * once by the static constructor. The object initializers run after the constructors, so Required
 * = true overrides the default of false while the flags the constructors set stay.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    /// <summary>
    /// TrueTypeオブジェクトXMLタグの定義を提供します。
    /// </summary>
    public static class XTrueTypeObjectDef
    {
        /// <summary>
        /// TrueTypeオブジェクト要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef TrueTypeObject;

        /// <summary>
        /// TrueTypeフォーマット要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef CharacterFormat;

        /// <summary>
        /// TrueTypeフォーマット要素のグラフィックTTDファイル項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef CharacterFormat_GraphicTtdFile;

        /// <summary>
        /// <see cref="XTrueTypeObjectDef"/> クラスの静的な初期化を行います。
        /// </summary>
        static XTrueTypeObjectDef()
        {
            // ===============================================
            // TrueTypeオブジェクト要素
            // ===============================================
            TrueTypeObject
                = new XCategoryDef("TrueTypeObject");

            // ===============================================
            // TrueTypeオブジェクトデータの書式要素
            // ===============================================
            CharacterFormat
                = new XCategoryDef("CharacterFormat")
                {
                    Required = true
                };

            // Unlike the categories, this property keeps AllowEmpty and AllowEmptyValue false,
            // since the XPropertyDef constructor sets neither; its XML name GraphicTtdFile maps to
            // the property name DataResourceKey.
            CharacterFormat_GraphicTtdFile
                 = new XPropertyDef("GraphicTtdFile", "DataResourceKey")
                 {
                     Required = true
                 };
        }
    }
}
