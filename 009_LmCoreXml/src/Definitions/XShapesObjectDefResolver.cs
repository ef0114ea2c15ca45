/*
 * Builds, for one simple shape kind, a table that maps the XML name of each shared shape tag
 * definition to a copy carrying that kind's property name. The base constructor runs CreateDefs at
 * once, so the table is complete before any Resolve call, and an unsupported kind throws from the
 * constructor. Resolve returns null for tags the chosen kind does not list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    /// <summary>
    /// 簡易図形XMLタグ定義のリゾルバです。
    /// </summary>
    public class XShapesObjectDefResolver : XDefResolver
    {
        /// <summary>
        /// 簡易図形XMLタグ定義リゾルバクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="type">簡易図形の種類。</param>
        public XShapesObjectDefResolver(CustomShapeType type)
            : base(() => CreateDefs(type))
        {
        }

        /// <summary>
        /// 簡易図形XMLタグ名検索用の辞書を作成して返します。
        /// </summary>
        /// <param name="type">簡易図形の種類。</param>
        /// <returns>
        /// 簡易図形XMLタグ名検索用の辞書。
        /// </returns>
        private static IDictionary<string, XPropertyDef> CreateDefs(CustomShapeType type)
        {
            // For example, a Circle resolver has no key for the start point tag, so resolving that
            // definition returns null.
            switch (type)
            {
                case CustomShapeType.Line:
                    // ToDictionary enumerates the whole iterator; the key is the XML name of the
                    // shared definition and the value is the copy, and two entries with the same
                    // XML name would make it throw.
                    return CreateForLineElement().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case CustomShapeType.Circle:
                    return CreateForCircleElement().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case CustomShapeType.Arc:
                    return CreateForArcElement().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                // Any other kind, including an undefined enum value, ends construction with
                // NotSupportedException.
                default:
                    throw new NotSupportedException("指定した簡易図形要素はサポートしていません。");
            }
        }

        /// <summary>
        /// 直線要素のXMLタグ定義を作成します。
        /// </summary>
        /// <returns>
        /// 直線要素のXMLタグ定義。
        /// </returns>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForLineElement()
        {
            // The copy takes Required, AllowEmpty and AllowEmptyValue from the shared definition
            // at this moment, so later changes to that static definition do not reach this
            // resolver.
            yield return Create(XShapesObjectDef.ShapeElement_XPositionOfStartPoint
                , "StartPositionX");
            yield return Create(XShapesObjectDef.ShapeElement_YPositionOfStartPoint
                , "StartPositionY");
            yield return Create(XShapesObjectDef.ShapeElement_XPositionOfEndPoint
                , "EndPositionX");
            yield return Create(XShapesObjectDef.ShapeElement_YPositionOfEndPoint
                , "EndPositionY");
            // The dash line, dash length and gap length tags map to the same three property names
            // for all three shape kinds.
            yield return Create(XShapesObjectDef.ShapeElement_DashLine
                , "IsDashed");
            yield return Create(XShapesObjectDef.ShapeElement_DashLength
                , "DashedLineLength");
            yield return Create(XShapesObjectDef.ShapeElement_GapLength
                , "DashedLinePitch");
        }

        /// <summary>
        /// 円要素のXMLタグ定義を作成します。
        /// </summary>
        /// <returns>
        /// 円要素のXMLタグ定義。
        /// </returns>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForCircleElement()
        {
            // A circle is placed by its center and radius, with no start or end point tags.
            yield return Create(XShapesObjectDef.ShapeElement_XPositionOfCenter
                , "CenterPositionX");
            yield return Create(XShapesObjectDef.ShapeElement_YPositionOfCenter
                , "CenterPositionY");
            yield return Create(XShapesObjectDef.ShapeElement_Radius
                , "Radius");
            yield return Create(XShapesObjectDef.ShapeElement_DashLine
                , "IsDashed");
            yield return Create(XShapesObjectDef.ShapeElement_DashLength
                , "DashedLineLength");
            yield return Create(XShapesObjectDef.ShapeElement_GapLength
                , "DashedLinePitch");
        }

        /// <summary>
        /// 扇円要素のXMLタグ定義を作成します。
        /// </summary>
        /// <returns>
        /// 扇円要素のXMLタグ定義。
        /// </returns>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForArcElement()
        {
            // An arc lists the start and end point tags like a line, plus radius, direction and
            // angle; the angle tag maps to OpenAngle.
            yield return Create(XShapesObjectDef.ShapeElement_XPositionOfStartPoint
                , "StartPositionX");
            yield return Create(XShapesObjectDef.ShapeElement_YPositionOfStartPoint
                , "StartPositionY");
            yield return Create(XShapesObjectDef.ShapeElement_XPositionOfEndPoint
                , "EndPositionX");
            yield return Create(XShapesObjectDef.ShapeElement_YPositionOfEndPoint
                , "EndPositionY");
            yield return Create(XShapesObjectDef.ShapeElement_Radius
                , "Radius");
            yield return Create(XShapesObjectDef.ShapeElement_Direction
                , "Direction");
            yield return Create(XShapesObjectDef.ShapeElement_Angle
                , "OpenAngle");
            yield return Create(XShapesObjectDef.ShapeElement_DashLine
                , "IsDashed");
            yield return Create(XShapesObjectDef.ShapeElement_DashLength
                , "DashedLineLength");
            yield return Create(XShapesObjectDef.ShapeElement_GapLength
                , "DashedLinePitch");
        }
    }
}
