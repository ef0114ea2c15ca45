/*
 * Holds the shared tag definitions for a barcode object: seven XML category definitions and one
 * attribute definition, all built once by the static constructor before any field is first read.
 * Each field is a single shared instance with settable properties, so changing its flags changes
 * them for every caller that reads that field.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode
{
    /// <summary>
    /// バーコードオブジェクトXMLタグの定義を提供します。
    /// </summary>
    public static class XBarcodeObjectDef
    {
        /// <summary>
        /// バーコードオブジェクト要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef BarcodeObject;

        /// <summary>
        /// コード要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef Code;

        /// <summary>
        /// モジュール要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef Module;

        /// <summary>
        /// 人間が読めるテキスト要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef HumanReadableText;

        /// <summary>
        /// クワイエットゾーン領域のブラックフィル要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef QuietZoneFill;

        /// <summary>
        /// 2次元コード設定要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef CodeSettings2d;

        /// <summary>
        /// レーザー補正要素に対するXMLタグの定義。
        /// </summary>
        public static readonly XCategoryDef LaserCorrection2d;

        /// <summary>
        /// 種類属性に対するXMLタグの定義。
        /// </summary>
        public static readonly XAttributeDef Type;

        /// <summary>
        /// <see cref="XBarcodeObjectDef"/> クラスの静的な初期化を行います。
        /// </summary>
        static XBarcodeObjectDef()
        {
            // ===============================================
            // バーコードオブジェクトの要素属性
            // ===============================================
            BarcodeObject
                = new XCategoryDef("BarcodeObject");

            // Like BarcodeObject, each category created here gets AllowEmpty and AllowEmptyValue
            // set to true by the XCategoryDef constructor, while Required keeps its default of
            // false.
            Code
                = new XCategoryDef("Code");

            Module
                = new XCategoryDef("Module");

            HumanReadableText
                = new XCategoryDef("HumanReadableText");

            QuietZoneFill
                = new XCategoryDef("QuietZoneFill");

            CodeSettings2d
                = new XCategoryDef("CodeSettings2d");

            // Type, created after this, differs from the categories: the XAttributeDef constructor
            // makes it Required, and it maps the XML name type to the property name Kind.
            LaserCorrection2d
                = new XCategoryDef("LaserCorrection2d");

            // 属性    -----------------
            // コードオブジェクトの種類
            Type
                = new XAttributeDef("type", "Kind");
        }
    }
}
