/*
 * Defines the XML names for a point radiation object and its elements as static read-only
 * definitions, all assigned once in the static constructor. There are two categories, one id
 * attribute, five element properties and two offset properties. The offsets draw their second
 * argument from XMarkObjectDef rather than a literal.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XPointRadiationObjectDef
    {
        public static readonly XCategoryDef PointRadiationObject;
        public static readonly XCategoryDef PointRadiationElement;

        public static readonly XAttributeDef PointRadiationElement_Id;

        public static readonly XPropertyDef PointRadiationElement_XPosition;
        public static readonly XPropertyDef PointRadiationElement_YPosition;
        public static readonly XPropertyDef PointRadiationElement_RadiationTime;
        public static readonly XPropertyDef PointRadiationElement_TimeUnit;
        public static readonly XPropertyDef PointRadiationElement_LaserPowerCorrection;
        public static readonly XPropertyDef PositionRotation_XOffset;
        public static readonly XPropertyDef PositionRotation_YOffset;

        static XPointRadiationObjectDef()
        {
            PointRadiationObject = new XCategoryDef("PointRadiationObject");
            PointRadiationElement = new XCategoryDef("PointRadiationElement");
            // Built from the same ("id", "ID") pair as the id attributes in XObjectSettingsDef,
            // but it is a separate instance.
            PointRadiationElement_Id = new XAttributeDef("id", "ID");
            PointRadiationElement_XPosition = new XPropertyDef("XPosition", "PositionX");
            PointRadiationElement_YPosition = new XPropertyDef("YPosition", "PositionY");
            PointRadiationElement_RadiationTime = new XPropertyDef("RadiationTime", "RadiationTime");
            PointRadiationElement_TimeUnit = new XPropertyDef("TimeUnit", "TimeUnit");
            PointRadiationElement_LaserPowerCorrection = new XPropertyDef("LaserPowerCorrection", "LaserPowerOffset");
            // The offsets pass XMarkObjectDef.PositionRotation_XPosition and
            // PositionRotation_YPosition as their second argument. They therefore follow whatever
            // those members hold when this constructor runs.
            PositionRotation_XOffset = new XPropertyDef("XOffset", XMarkObjectDef.PositionRotation_XPosition);
            PositionRotation_YOffset = new XPropertyDef("YOffset", XMarkObjectDef.PositionRotation_YPosition);
        }
    }
}
