/*
 * Reads one point radiation object element into a PointRadiationObject and adds it to the target
 * group. The feature-limit check runs first and throws InconsistentData if point radiation is not
 * supported. Inside one parse section, the object number and the general, position/rotation and
 * laser-correction categories are set. Each point radiation element's id then selects a container
 * already present in obj.Elements. That container is enabled and filled with position, time, unit
 * and power-correction values, and repeated ids are rejected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;
using static LmCore.MarkingData.FunctionLimitKeys;
using static LmCore.Xml.Definitions.XMarkObjectDef;
using static LmCore.Xml.Definitions.XPointRadiationObjectDef;
using static LmCore.Xml.Parsers.Core.XMarkDataParseExtensionMethods;

namespace LmCore.Xml.Parsers
{
    internal class XPointRadiationObjectParser : XMarkObjectParser
    {
        protected override void Parse(XElement element, ObjectGroup targetGroup)
        {
            if (element == null)
                return;

            // 制限ロック機能の確認
            if (Context.FuncLimChecker.IsNotSupported(FLK_FEATURE_V1250_1))
                throw XMarkDataParseError.InconsistentData.CreateException(element);

            var obj = new PointRadiationObject();
            using (var sct = BeginParse(obj))
            {
                ParseObjectNo(element, sct);
                ParseCategories(element, sct);
            }
            // Runs only after every element has parsed, so a failing element leaves targetGroup
            // without this object.
            targetGroup.AddDirect(obj);
        }

        private void ParseCategories(XElement element, XMarkDataParseSection sct)
        {
            var elementDef = XPointRadiationObjectDef.PointRadiationElement;
            var objectLoader = new ParsingElementLoader(element);
            objectLoader.Load(General);
            objectLoader.Load(PositionRotation);
            objectLoader.Load(LaserCorrection);
            // Point radiation elements form a collection keyed by their Id attribute.
            objectLoader.LoadCollection(elementDef, PointRadiationElement_Id);
            objectLoader.ValidateElements();

            // オブジェクト設定値のパース
            ParseGeneral(objectLoader[General], sct);
            ParsePositionRotation(objectLoader[PositionRotation], sct);
            ParseLaserCorrection(objectLoader[LaserCorrection], sct);

            // ポイント照射要素一覧でループ
            var obj = sct.GetComponent<PointRadiationObject>();
            // Holds the ids seen so far so that PreventDuplicateId can reject a repeat.
            var idList = new List<int>();
            var loadedItems = objectLoader.GetLoadedItems(elementDef);
            foreach (var e in loadedItems)
            {
                // ポイント照射要素番号（コンテナのインデックス算出用）をパース
                var keyId = ParseElementId(e, obj);
                PreventDuplicateId(keyId, idList, e);

                // ポイント照射要素番号をもとにポイント照射要素（コンテナ）の取得
                var item = obj.Elements.First(element => element.ID == keyId);
                item.IsEnabled = true;

                using (var scc = BeginParse(item))
                {
                    ParseShapeElement(e, scc);
                }
            }
        }

        /// <summary>
        /// Uses the first container only as the section's component so the id attribute can be
        /// resolved and parsed. The parsed value is returned as an int; First throws if
        /// obj.Elements is empty.
        /// </summary>
        private int ParseElementId(XElement element, PointRadiationObject obj)
        {
            // 要素番号解析用のポイント照射要素
            var item = obj.Elements.First();

            using (var sct = BeginParse(item))
            {
                var idDef = PointRadiationElement_Id;
                var idAttr = ParsingElementResolver.FindAttribute(element, idDef);
                return (int)sct.Parse(idAttr, idDef);
            }
        }

        /// <summary>
        /// Absent element returns early; otherwise the X and Y offsets and the rotation angle are
        /// set on the object.
        /// </summary>
        protected override void ParsePositionRotation(XElement element, XMarkDataParseSection sct)
        {
            // 要素の存在有無をチェック
            if (element == null)
                return;

            // 要素のロードと検証
            var locationLoader = new ParsingElementLoader(element);
            locationLoader.Load(PositionRotation_XOffset);
            locationLoader.Load(PositionRotation_YOffset);
            locationLoader.Load(PositionRotation_RotationAngle);
            locationLoader.ValidateElements();

            // 要素の解析とデバイスへの設定値のセット
            sct.ParseAndSetValue(locationLoader, PositionRotation_XOffset, false);
            sct.ParseAndSetValue(locationLoader, PositionRotation_YOffset, false);
            sct.ParseAndSetValue(locationLoader, PositionRotation_RotationAngle, false);
        }

        /// <summary>
        /// Sets the position, radiation time, time unit and laser power correction on the container
        /// the section was opened for.
        /// </summary>
        private void ParseShapeElement(XElement element, XMarkDataParseSection sct)
        {
            // 要素のロードと検証
            var elementLoader = new ParsingElementLoader(element);
            elementLoader.Load(PointRadiationElement_XPosition);
            elementLoader.Load(PointRadiationElement_YPosition);
            elementLoader.Load(PointRadiationElement_RadiationTime);
            elementLoader.Load(PointRadiationElement_TimeUnit);
            elementLoader.Load(PointRadiationElement_LaserPowerCorrection);
            elementLoader.ValidateElements();

            // 要素の解析とデバイスへの設定値のセット
            sct.ParseAndSetValue(elementLoader, PointRadiationElement_XPosition, false);
            sct.ParseAndSetValue(elementLoader, PointRadiationElement_YPosition, false);
            sct.ParseAndSetValue(elementLoader, PointRadiationElement_RadiationTime, false);
            sct.ParseAndSetValue(elementLoader, PointRadiationElement_TimeUnit, false);
            sct.ParseAndSetValue(elementLoader, PointRadiationElement_LaserPowerCorrection, false);
        }
    }
}
