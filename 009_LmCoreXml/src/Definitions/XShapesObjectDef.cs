/*
 * Defines the XML names for a shapes object and its shape elements as static read-only
 * definitions, all assigned once in the static constructor. A shape element has an id attribute
 * and a type attribute. It also has twelve properties covering start and end points, center,
 * radius, direction, angle and dash settings. Two offset properties are built the same way as in
 * XPointRadiationObjectDef, from members of XMarkObjectDef.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XShapesObjectDef
    {
        public static readonly XCategoryDef ShapesObject;
        public static readonly XCategoryDef ShapeElement;

        public static readonly XAttributeDef ShapeElement_Id;
        public static readonly XAttributeDef ShapeElement_Type;

        public static readonly XPropertyDef ShapeElement_XPositionOfStartPoint;
        public static readonly XPropertyDef ShapeElement_YPositionOfStartPoint;
        public static readonly XPropertyDef ShapeElement_XPositionOfEndPoint;
        public static readonly XPropertyDef ShapeElement_YPositionOfEndPoint;
        public static readonly XPropertyDef ShapeElement_XPositionOfCenter;
        public static readonly XPropertyDef ShapeElement_YPositionOfCenter;
        public static readonly XPropertyDef ShapeElement_Radius;
        public static readonly XPropertyDef ShapeElement_Direction;
        public static readonly XPropertyDef ShapeElement_Angle;
        public static readonly XPropertyDef ShapeElement_DashLine;
        public static readonly XPropertyDef ShapeElement_DashLength;
        public static readonly XPropertyDef ShapeElement_GapLength;
        public static readonly XPropertyDef PositionRotation_XOffset;
        public static readonly XPropertyDef PositionRotation_YOffset;

        static XShapesObjectDef()
        {
            ShapesObject = new XCategoryDef("ShapesObject");
            ShapeElement = new XCategoryDef("ShapeElement");
            ShapeElement_Id = new XAttributeDef("id", "ID");
            // The type attribute pairs "type" with "ShapeType", whereas XObjectSettingsDef pairs
            // the same first string with "Type".
            ShapeElement_Type = new XAttributeDef("type", "ShapeType");
            // Each of these twelve properties passes string.Empty as its second argument. The
            // properties in XObjectSettingsDef and XPointRadiationObjectDef pass a name there
            // instead, so code that relies on that second name cannot treat these the same way.
            ShapeElement_XPositionOfStartPoint = new XPropertyDef("XPositionOfStartPoint", string.Empty);
            ShapeElement_YPositionOfStartPoint = new XPropertyDef("YPositionOfStartPoint", string.Empty);
            ShapeElement_XPositionOfEndPoint = new XPropertyDef("XPositionOfEndPoint", string.Empty);
            ShapeElement_YPositionOfEndPoint = new XPropertyDef("YPositionOfEndPoint", string.Empty);
            ShapeElement_XPositionOfCenter = new XPropertyDef("XPositionOfCenter", string.Empty);
            ShapeElement_YPositionOfCenter = new XPropertyDef("YPositionOfCenter", string.Empty);
            ShapeElement_Radius = new XPropertyDef("Radius", string.Empty);
            ShapeElement_Direction = new XPropertyDef("Direction", string.Empty);
            ShapeElement_Angle = new XPropertyDef("Angle", string.Empty);
            ShapeElement_DashLine = new XPropertyDef("DashLine", string.Empty);
            ShapeElement_DashLength = new XPropertyDef("DashLength", string.Empty);
            ShapeElement_GapLength = new XPropertyDef("GapLength", string.Empty);
            // Both this class and XPointRadiationObjectDef build their offsets from the same
            // XMarkObjectDef members, so changing those members changes the offset definitions of
            // both classes.
            PositionRotation_XOffset = new XPropertyDef("XOffset", XMarkObjectDef.PositionRotation_XPosition);
            PositionRotation_YOffset = new XPropertyDef("YOffset", XMarkObjectDef.PositionRotation_YPosition);
        }
    }
}
