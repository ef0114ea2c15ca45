/*
 * Reads object-group elements from XML into ObjectGroup instances and adds them to the mark file.
 * Parse loads the group elements by id and type attributes. For each one it builds an ObjectGroup
 * from the parsed type, then reads and checks the group number inside a parse section. Next it
 * resolves defaults and hands off to ParseObjectGroup. That method loads the setting sub-elements
 * and the object category elements. The settings are applied in a fixed order by helpers that
 * write to the section's ObjectGroup, and each category element is passed to a parser made by
 * Context.Factory. A group enters the mark file only after its section closes, which is what the
 * duplicate-number check in ParseGroupNo relies on.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;
using LmCore.Xml.Utilities;
using LmData.Properties;
using static LmCore.MarkingData.ObjectGroupTypeExtention;
using static LmCore.Xml.Definitions.XObjectSettingsDef;
using static LmCore.Xml.Parsers.Core.XMarkDataParseExtensionMethods;

namespace LmCore.Xml.Parsers
{
    internal class XObjectSettingsParser : XMarkDataParser
    {
        /// <summary>
        /// Static, so one instance serves every XObjectSettingsParser; the Context is passed to it
        /// on each call instead of being held by it.
        /// </summary>
        private static readonly XStepAndRepeatParser StepAndRepeatParser = new XStepAndRepeatParser();

        protected override void Parse(XElement element)
        {
            // A missing element adds no groups and leaves the mark file unchanged.
            if (element == null)
                return;

            // 変数オブジェクトグループのパース定義
            var settingsDef = XObjectSettingsDef.ObjectGroup;
            var settingsLoader = new ParsingElementLoader(element);
            // Each group element is keyed by its id and type attributes; both are read again per
            // element below.
            settingsLoader.LoadCollection(settingsDef, ObjectGroup_Id, ObjectGroup_Type);
            settingsLoader.ValidateElements();

            // 変数オブジェクトグループでループ
            var elements = settingsLoader.GetLoadedItems(settingsDef);
            foreach (var e in elements)
            {
                // The type must be known before the group exists, because the ObjectGroup
                // constructor takes it and ParseGroupNo reads group.Type.
                var objectGroupType = ParseGroupType(e);

                // ここで一度オブジェクトグループを生成する
                var group = new ObjectGroup(objectGroupType);

                // 変数オブジェクトグループのパース
                using (var sct = BeginParse(group))
                {
                    // オブジェクト番号のパース
                    ParseGroupNo(e, sct);

                    // 変数オブジェクトグループ番号の検証
                    if (!IsValidGroupNo(objectGroupType, group.ID))
                        throw XMarkDataParseError.UnimportableData.CreateException(e);

                    // 変数オブジェクトグループの設定値のパース
                    group.ResolveDefaultSettings();
                    // Defaults are resolved first so that values parsed from the XML are set on
                    // top of them; setting sections absent from the XML keep the defaults because
                    // their helpers return early on null.
                    ParseObjectGroup(e, sct);
                }

                // Adding only after the section is disposed means ParseGroupNo never finds the
                // group being parsed. A later element with the same ID does find it and throws
                // DuplicateUniqueData.
                Context.MarkFile.AddDirect(group);
            }
        }

        /// <summary>
        /// Finds the type attribute, converts it through ParseEnum against the ObjectGroup type,
        /// and casts the result to ObjectGroupType.
        /// </summary>
        private ObjectGroupType ParseGroupType(XElement element)
        {
            var groupTypeDef = ObjectGroup_Type;
            var groupTypeAttr = ParsingElementResolver.FindAttribute(element, groupTypeDef);
            var groupType = ParseEnum(groupTypeAttr, typeof(ObjectGroup), groupTypeDef);
            return (ObjectGroupType)groupType;
        }

        /// <summary>
        /// Sets group.ID through the section, passing whether the group's type is compatible as the
        /// last argument. It then searches groups already in the mark file for the same ID.
        /// </summary>
        private void ParseGroupNo(XElement element, XMarkDataParseSection sct)
        {
            var groupNoDef = ObjectGroup_Id;
            var groupNoAttr = ParsingElementResolver.FindAttribute(element, groupNoDef);

            var group = sct.GetComponent<ObjectGroup>();

            // オブジェクトグループ番号をパース
            sct.ParseAndSetValue(groupNoAttr, groupNoDef, group.Type.IsCompatible());

            // 変数オブジェクトグループ番号に重複がないかチェック
            if (Context.MarkFile.FindGroups(g => g.ID == group.ID).Any())
                throw XMarkDataParseError.DuplicateUniqueData.CreateException(element);
        }

        /// <summary>
        /// Basic accepts any id, Compatible_1 only the fixed id, and Compatible_2 the fixed id or
        /// any id in the inclusive start–end range. Because &amp;&amp; binds tighter than ||, the
        /// range test is a single term. With a range of 2 to 5, id 5 passes and 6 fails. Any other
        /// type returns false, so Parse throws UnimportableData.
        /// </summary>
        private bool IsValidGroupNo(ObjectGroupType groupType, int id)
        {
            return groupType switch
            {
                ObjectGroupType.Basic => true,
                ObjectGroupType.Compatible_1 => id == Constants.Default.CompatibleObjectGroupFixedId,
                ObjectGroupType.Compatible_2 => id == Constants.Default.CompatibleObjectGroupFixedId ||
                    Constants.Default.CompatibleMultiObjectGroupStartId <= id &&
                    id <= Constants.Default.CompatibleMultiObjectGroupEndId,
                _ => false
            };
        }

        /// <summary>
        /// Loads the settings and categories of one group element, applies the settings, then
        /// dispatches each category element to its own parser with the group as target.
        /// </summary>
        private void ParseObjectGroup(XElement element, XMarkDataParseSection sct)
        {
            // 変数要素編集オブジェクトカテゴリの配列
            // オブジェクトカテゴリでは前方一致で検索されるため、前方一致型の要素名の組合せが無いよう注意する
            XCategoryDef[] objectDefs =
            {
                XBarcodeObjectDef.BarcodeObject,                // text_en:Parse barcode <objectElements>; text_ja:変数要素編集バーコードオブジェクト解析
                XCharacterObjectDef.CharacterObject,            // text_en:Parse character <objectElements>; text_ja:変数要素編集文字列オブジェクト解析
                XGraphicObjectDef.GraphicObject,                // text_en:Parse graphic <objectElements>; text_ja:変数要素編集RLEオブジェクト解析
                XPointRadiationObjectDef.PointRadiationObject,  // text_en:Parse point radiation <objectElements>; text_ja:変数要素編集ポイント照射オブジェクト解析
                XShapesObjectDef.ShapesObject,                  // text_en:Parse shape <objectElements>; text_ja:変数要素編集図形オブジェクト解析
                XTrueTypeObjectDef.TrueTypeObject,              // text_en:Parse TrueType <objectElements>; text_ja:変数要素編集生成文字列オブジェクト解析
            };

            // 変数オブジェクトグループ要素のパース
            var objectsLoader = new ParsingElementLoader(element);

            // オブジェクトカテゴリ以外をロード
            objectsLoader.Load(General);
            // Each setting section is loaded as a single element, so objectsLoader[...] below can
            // return it or null.
            objectsLoader.Load(PositionCorrection);
            objectsLoader.Load(RotationCorrection);
            // StepAndRepeat is loaded with its Enabled attribute as well.
            objectsLoader.Load(StepAndRepeat, StepAndRepeat_Enabled);
            objectsLoader.Load(Overwriting);
            objectsLoader.Load(FineAdjustment);

            // オブジェクトカテゴリをロード
            objectsLoader.LoadCollection(
                // IDに対するXMLスキーマ上の型を返すデリゲート
                xName =>
                {
                    // Maps an element name to the first category with the same XmlName, or null if
                    // no category has that name.
                    return objectDefs.FirstOrDefault(d => d.XmlName == xName);
                },
                // XMLスキーマ上の型に対する属性の定義を返すデリゲート
                def =>
                {
                    // オブジェクトカテゴリ配列を参照するため、switchをやめてif文で実装
                    if (def is XCategoryDef catDef)
                    {
                        // Barcode and character categories need a Type attribute besides Id; the
                        // other four need only Id, and any other definition gets null.
                        if (def == XBarcodeObjectDef.BarcodeObject)
                            return new XAttributeDef[] { XMarkObjectDef.Id, XBarcodeObjectDef.Type };
                        else if (def == XCharacterObjectDef.CharacterObject)
                            return new XAttributeDef[] { XMarkObjectDef.Id, XCharacterObjectDef.Type };
                        else if (def == XGraphicObjectDef.GraphicObject || def == XPointRadiationObjectDef.PointRadiationObject || def == XShapesObjectDef.ShapesObject || def == XTrueTypeObjectDef.TrueTypeObject)
                            return new XAttributeDef[] { XMarkObjectDef.Id };
                        else
                            return null;
                    }
                    else
                        return null;
                });
            // Validation runs after all Load calls so that it sees the full set of expected
            // elements.
            objectsLoader.ValidateElements();

            // 変数オブジェクトグループ設定値のパース
            ParseGeneral(objectsLoader[General], sct);
            ParsePositionCorrection(objectsLoader[PositionCorrection], sct);
            ParseRotationCorrection(objectsLoader[RotationCorrection], sct);
            // Unlike its siblings this call has no null guard here; the element, even if absent,
            // goes to the shared step-and-repeat parser.
            ParseStepAndRepeat(objectsLoader[StepAndRepeat], sct);
            ParseOverwriting(objectsLoader[Overwriting], sct);
            ParseFineAdjustment(objectsLoader[FineAdjustment], sct);

            // 変数オブジェクトグループ要素でループ
            var objectGroup = sct.GetComponent<ObjectGroup>();
            var elements = objectsLoader.GetLoadedItems();
            // Loaded items include the setting sections, which were handled above. Only
            // definitions that are in objectDefs are sent to a category parser.
            foreach (var (def, ele) in elements)
            {
                // オブジェクトカテゴリ要素の場合
                if (def is XCategoryDef catDef && objectDefs.Any(d => d == catDef))
                    Context.Factory.Create(catDef).Parse(Context, ele, objectGroup);
            }
        }

        /// <summary>
        /// Absent element returns early and keeps the defaults. Otherwise the name, marking on/off
        /// and 3D shape values are set on the group.
        /// </summary>
        private void ParseGeneral(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
                return;

            // 一般設定の要素をロード
            var generalLoader = new ParsingElementLoader(element);
            generalLoader.Load(General_ObjectGroupName);
            generalLoader.Load(General_MarkingOnOff);
            generalLoader.Load(General_Shape3D);
            generalLoader.ValidateElements();

            // 一般設定の設定値のパース
            sct.ParseAndSetValue(generalLoader, General_ObjectGroupName, false);
            sct.ParseAndSetValue(generalLoader, General_MarkingOnOff, false);
            sct.ParseAndSetValue(generalLoader, General_Shape3D, false);
        }

        /// <summary>
        /// Absent element keeps defaults; otherwise the X, Y and Z movement values are set.
        /// </summary>
        private void ParsePositionCorrection(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
                return;

            // 位置補正の要素をロード
            var positionLoader = new ParsingElementLoader(element);
            positionLoader.Load(PositionCorrection_XMovement);
            positionLoader.Load(PositionCorrection_YMovement);
            positionLoader.Load(PositionCorrection_ZMovement);
            positionLoader.ValidateElements();

            // 位置補正の設定値のパース
            sct.ParseAndSetValue(positionLoader, PositionCorrection_XMovement, false);
            sct.ParseAndSetValue(positionLoader, PositionCorrection_YMovement, false);
            sct.ParseAndSetValue(positionLoader, PositionCorrection_ZMovement, false);
        }

        /// <summary>
        /// Absent element keeps defaults; otherwise the single rotation movement value is set.
        /// </summary>
        private void ParseRotationCorrection(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
                return;

            // 回転補正の要素をロード
            var rotationLoader = new ParsingElementLoader(element);
            rotationLoader.Load(RotationCorrection_RotationMovement);
            rotationLoader.ValidateElements();

            // 回転補正の設定値のパース
            sct.ParseAndSetValue(rotationLoader, RotationCorrection_RotationMovement, false);
        }

        /// <summary>
        /// Delegates to the shared step-and-repeat parser with the group taken from the section.
        /// </summary>
        private void ParseStepAndRepeat(XElement element, XMarkDataParseSection sct)
        {
            // ステップアンドリピートのパース
            var group = sct.GetComponent<ObjectGroup>();
            StepAndRepeatParser.Parse(Context, element, group);
        }

        /// <summary>
        /// Absent element keeps defaults; otherwise the overwriting count and interval are set.
        /// </summary>
        private void ParseOverwriting(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
                return;

            // 重ね書きの要素をロード
            var overwritingLoader = new ParsingElementLoader(element);
            overwritingLoader.Load(Overwriting_NumberOfOverwritings);
            overwritingLoader.Load(Overwriting_OverwritingInterval);
            overwritingLoader.ValidateElements();

            // 重ね書きの設定値のパース
            sct.ParseAndSetValue(overwritingLoader, Overwriting_NumberOfOverwritings, false);
            sct.ParseAndSetValue(overwritingLoader, Overwriting_OverwritingInterval, false);
        }

        /// <summary>
        /// Absent element keeps defaults; otherwise the defocusing, line width and both filling
        /// line spacings are set.
        /// </summary>
        private void ParseFineAdjustment(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
                return;

            // 微調整の要素をロード
            var adjustmentLoader = new ParsingElementLoader(element);
            adjustmentLoader.Load(FineAdjustment_Defocusing);
            adjustmentLoader.Load(FineAdjustment_LineWidth);
            adjustmentLoader.Load(FineAdjustment_BoldFillingLineSpacing);
            adjustmentLoader.Load(FineAdjustment_BarcodeFillingLineSpacing);
            adjustmentLoader.ValidateElements();

            // 微調整の設定値のパース
            sct.ParseAndSetValue(adjustmentLoader, FineAdjustment_Defocusing, false);
            sct.ParseAndSetValue(adjustmentLoader, FineAdjustment_LineWidth, false);
            sct.ParseAndSetValue(adjustmentLoader, FineAdjustment_BoldFillingLineSpacing, false);
            sct.ParseAndSetValue(adjustmentLoader, FineAdjustment_BarcodeFillingLineSpacing, false);
        }
    }
}
