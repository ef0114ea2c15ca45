/*
 * Reads one shape object from XML into a CustomShapeObject and adds it to the target group. The
 * object holds its number, its general, position and rotation, and laser correction categories,
 * and its list of shape elements. The function limit is checked first and throws before any data
 * exists. Each shape element is created from its type attribute, then its id and child values are
 * parsed in a nested section. The element is appended to the object right after, so the id checks
 * of later elements can see it. FillOutElements is called once all elements are added.
 */
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// 形状オブジェクトのデータを読み込む機能を提供します。
    /// </summary>
    internal class XShapesObjectParser : XMarkObjectParser
    {
        #region 非公開メソッド
        /// <summary>
        /// XMLからデーターを読み込ます。
        /// </summary>
        /// <param name="element">XML上の形状オブジェクトを表すノード。</param>
        /// <param name="targetGroup">読み込み先のオブジェクトグループのデータ。</param>
        protected override void Parse(XElement element, ObjectGroup targetGroup)
        {
            if (element == null)
            {
                return;
            }

            // When the current function limits do not support this feature, the whole object is
            // rejected as inconsistent data rather than skipped.
            if (Context.FuncLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V2000_1))
            {
                throw element.CreateException(XMarkDataParseError.InconsistentData);
            }

            // The object is added to the group only after its section is disposed, so an exception
            // during parsing leaves the group without it.
            var data = new CustomShapeObject(false);

            using (var sct = BeginParse(data))
            {
                ParseObjectNo(element, sct);
                ParseCategories(element, sct);
            }

            targetGroup.AddDirect(data);
        }

        #region カテゴリー
        /// <summary>
        /// 各カテゴリーを解析します。
        /// </summary>
        /// <param name="element">XML上の形状オブジェクトを表す要素。</param>
        /// <param name="sct">読み込み作業を行うコンテンツ。</param>
        private void ParseCategories(XElement element, XMarkDataParseSection sct)
        {
            var cat = XShapesObjectDef.ShapeElement;

            var elements = new ParsingElementLoader(element);
            elements.Load(XMarkObjectDef.General);
            elements.Load(XMarkObjectDef.PositionRotation);
            elements.Load(XMarkObjectDef.LaserCorrection);
            // Shape elements are loaded as a collection keyed by both their id and type
            // attributes.
            elements.LoadCollection(cat, XShapesObjectDef.ShapeElement_Id, XShapesObjectDef.ShapeElement_Type);
            elements.ValidateElements();

            // General and laser correction use the base class methods. Position and rotation use
            // this class's override, which reads shape-specific offsets.
            ParseGeneral(elements[XMarkObjectDef.General], sct);
            ParsePositionRotation(elements[XMarkObjectDef.PositionRotation], sct);
            ParseLaserCorrection(elements[XMarkObjectDef.LaserCorrection], sct);

            var data = sct.GetComponent<CustomShapeObject>();

            foreach (var item in elements.GetLoadedItems(cat))
            {
                // The element is created from its type before anything else. The type decides
                // which element is created, and later the resolver used for its child values.
                var shapeElem = CreateElement(item, data);

                using (var shapeSct = BeginParse(shapeElem))
                {
                    ParseElementId(item, data, shapeSct);
                    ParseShapeElement(item, shapeSct);
                }

                // Adding each element right after it is parsed lets ParseElementId find duplicates
                // among the earlier elements.
                data.AddDirect(shapeElem);
            }

            data.FillOutElements();
        }
        #endregion

        #region 形状要素
        /// <summary>
        /// 形状要素のIDを解析します。
        /// </summary>
        /// <param name="element">XMLで当該のIDを格納している要素を取得するための要素。</param>
        /// <param name="obj">当該のオブジェクトのデータ</param>
        /// <param name="sct">読み込み作業を行うコンテンツ。</param>
        private void ParseElementId(XElement element, CustomShapeObject obj, XMarkDataParseSection sct)
        {
            var def = XShapesObjectDef.ShapeElement_Id;
            // The id is an attribute of the shape element, not a child, so it is located directly
            // and parsed into the current CustomShapeElement.
            var attr = ParsingElementResolver.FindAttribute(element, def);
            sct.ParseAndSetValue(attr, def);

            var shapeElem = sct.GetComponent<CustomShapeElement>();

            // The new element is not yet in obj.Elements, so it never matches itself. A match
            // means an earlier element already used this id, for example two elements that both
            // have id 3.
            if (obj.Elements.Any(o => o.ID == shapeElem.ID))
            {
                throw element.CreateException(XMarkDataParseError.DuplicateUniqueData);
            }
        }

        /// <summary>
        /// 位置と回転の各要素を解析します。
        /// </summary>
        /// <param name="element">XML上の位置と回転を表す要素。存在しない場合は<see langword="null"/>を指定してください。</param>
        /// <param name="sct">読み込み作業を行うコンテンツ。</param>
        protected override void ParsePositionRotation(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
            {
                return;
            }

            var elements = new ParsingElementLoader(element);
            // The X and Y offsets use the shapes object definitions, while the rotation angle uses
            // the common mark object definition.
            elements.Load(XShapesObjectDef.PositionRotation_XOffset);
            elements.Load(XShapesObjectDef.PositionRotation_YOffset);
            elements.Load(XMarkObjectDef.PositionRotation_RotationAngle);
            elements.ValidateElements();

            sct.ParseAndSetValue(elements, XShapesObjectDef.PositionRotation_XOffset);
            sct.ParseAndSetValue(elements, XShapesObjectDef.PositionRotation_YOffset);
            sct.ParseAndSetValue(elements, XMarkObjectDef.PositionRotation_RotationAngle);
        }

        /// <summary>
        /// XML上の形状要素を解析します。
        /// </summary>
        /// <param name="element">XML上の形状要素を表す要素。</param>
        /// <param name="sct">読み込み作業を行うコンテンツ。</param>
        private void ParseShapeElement(XElement element, XMarkDataParseSection sct)
        {
            // All twelve possible children are loaded whatever the shape type. Each value is then
            // parsed through a resolver built for the element's shape type.
            var elements = new ParsingElementLoader(element);
            elements.Load(XShapesObjectDef.ShapeElement_XPositionOfStartPoint);
            elements.Load(XShapesObjectDef.ShapeElement_YPositionOfStartPoint);
            elements.Load(XShapesObjectDef.ShapeElement_XPositionOfEndPoint);
            elements.Load(XShapesObjectDef.ShapeElement_YPositionOfEndPoint);
            elements.Load(XShapesObjectDef.ShapeElement_XPositionOfCenter);
            elements.Load(XShapesObjectDef.ShapeElement_YPositionOfCenter);
            elements.Load(XShapesObjectDef.ShapeElement_Radius);
            elements.Load(XShapesObjectDef.ShapeElement_Direction);
            elements.Load(XShapesObjectDef.ShapeElement_Angle);
            elements.Load(XShapesObjectDef.ShapeElement_DashLine);
            elements.Load(XShapesObjectDef.ShapeElement_DashLength);
            elements.Load(XShapesObjectDef.ShapeElement_GapLength);
            elements.ValidateElements();

            var shapeElem = sct.GetComponent<CustomShapeElement>();
            // The shape type was fixed when CreateElement built the element, so the resolver
            // follows the type attribute of this XML item.
            var defResolver = new XShapesObjectDefResolver(shapeElem.ShapeType);

            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_XPositionOfStartPoint);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_YPositionOfStartPoint);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_XPositionOfEndPoint);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_YPositionOfEndPoint);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_XPositionOfCenter);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_YPositionOfCenter);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_Radius);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_Direction);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_Angle);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_DashLine);
            // Descriptors are refreshed after DashLine is set and before the dash and gap lengths.
            // Those two values are therefore parsed after DashLine has been applied.
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_DashLength);
            sct.ParseAndSetValue(elements, defResolver, XShapesObjectDef.ShapeElement_GapLength);

            // IsFormShape must hold once every value is set; otherwise the item is rejected as
            // unimportable data.
            if (shapeElem.IsFormShape() == false)
            {
                throw element.CreateException(XMarkDataParseError.UnimportableData);
            }
        }
        #endregion

        #region 作成・変換
        /// <summary>
        /// 指定された要素に基づき、形状要素を作成します。
        /// </summary>
        /// <param name="element">XML上の形状要素を表す要素。</param>
        /// <param name="parent">形状要素の親オブジェクト</param>
        private CustomShapeElement CreateElement(XElement element, CustomShapeObject parent)
        {
            var shapeElem = CustomShapeElement.CreateElement(ParseShapeType(element), parent);
            // Each new element is marked enabled explicitly before any of its values are parsed.
            shapeElem.IsEnabled = true;

            return shapeElem;
        }

        /// <summary>
        /// 形状の種類の列挙体に変換を行います。
        /// </summary>
        /// <param name="element">変換の元となるXML上のデータを格納している要素。</param>
        /// <returns>形状の種類</returns>
        private CustomShapeType ParseShapeType(XElement element)
        {
            var def = XShapesObjectDef.ShapeElement_Type;
            // The type is read from the attribute found through the ShapeElement_Type definition,
            // parsed as an enum, and then cast to CustomShapeType.
            var attr = ParsingElementResolver.FindAttribute(element, def);

            return (CustomShapeType)ParseEnum(attr, typeof(LineElement), def);
        }
        #endregion
        #endregion
    }
}
