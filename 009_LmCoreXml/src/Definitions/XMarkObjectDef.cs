/*
 * Declares the categories, the id attribute and the common properties of mark objects: general
 * settings, position and rotation, and laser correction offsets.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XMarkObjectDef
    {
        #region Categories

        public static readonly XCategoryDef General = new("General");

        public static readonly XCategoryDef PositionRotation = new("PositionRotation");

        public static readonly XCategoryDef LaserCorrection = new("LaserCorrection");

        #endregion

        #region Attributes

        /// <summary>
        /// The attribute pairs lowercase id with uppercase ID, the same pair that Shape3D_Id uses
        /// in XModel3DSettingsDef.
        /// </summary>
        public static readonly XAttributeDef Id = new("id", "ID");
        
        #endregion

        #region Common Properties

        #region General

        public static readonly XPropertyDef General_LayerNo = new("LayerNo", "LayerId");

        /// <summary>
        /// This is the only property here with AllowEmptyValue set. Its second name, Name, is also
        /// used by FileInfo_FileName and Shape3D_ModelName, which set the same flag.
        /// </summary>
        public static readonly XPropertyDef General_ObjectName = new("ObjectName", "Name")
        {
            AllowEmptyValue = true
        };

        public static readonly XPropertyDef General_MarkingOnOff = new("MarkingOnOff", "IsMarkable");

        public static readonly XPropertyDef General_GuideLaserDisplay = new("GuideLaserDisplay", "IsWorkImage");
        #endregion

        #region Position Rotation

        /// <summary>
        /// The Shape3D center positions reuse PositionX and PositionY as their second names, so the
        /// same strings appear under different categories.
        /// </summary>
        public static readonly XPropertyDef PositionRotation_XPosition = new("XPosition", "PositionX");

        public static readonly XPropertyDef PositionRotation_YPosition = new("YPosition", "PositionY");

        public static readonly XPropertyDef PositionRotation_RotationAngle = new("RotationAngle", "Angle");

        #endregion

        #region Laser Correction

        public static readonly XPropertyDef LaserCorrection_LaserPowerCorrection = new("LaserPowerCorrection", "LaserPowerOffset");

        public static readonly XPropertyDef LaserCorrection_ScanSpeedCorrection = new("ScanSpeedCorrection", "ScanSpeedOffset");

        public static readonly XPropertyDef LaserCorrection_PulseCycleCorrection = new("PulseCycleCorrection", "PulseCycleOffset");

        #endregion

        #endregion
    }
}
