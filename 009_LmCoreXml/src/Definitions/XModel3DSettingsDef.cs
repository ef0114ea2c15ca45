/*
 * Declares the 3D model settings category and the Shape3D category with its id attribute. It also
 * declares shape properties for name, shape type, surface, mapping, dimensions, center position
 * and rotation angles.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XModel3DSettingsDef
    {
        #region Categories

        public static readonly XCategoryDef Model3DSettings = new("Model3DSettings");

        public static readonly XCategoryDef Shape3D = new("Shape3D");

        #endregion

        #region Attributes

        public static readonly XAttributeDef Shape3D_Id = new("id", "ID");

        #endregion

        #region Properties

        /// <summary>
        /// The model name is the only property here that sets AllowEmptyValue.
        /// </summary>
        public static readonly XPropertyDef Shape3D_ModelName = new("ModelName", "Name"){AllowEmptyValue = true};

        public static readonly XPropertyDef Shape3D_Shape = new("Shape", "ShapeType");

        public static readonly XPropertyDef Shape3D_Surface = new("Surface", "ConcaveConvexType");

        public static readonly XPropertyDef Shape3D_DataMapping = new("DataMapping", "ProjectionType");

        public static readonly XPropertyDef Shape3D_Length = new("Length", "Length");

        public static readonly XPropertyDef Shape3D_Width = new("Width", "Width");

        public static readonly XPropertyDef Shape3D_Diameter = new("Diameter", "Diameter");

        /// <summary>
        /// Its second name is Diameter2, distinct from Diameter, which Shape3D_Diameter uses and
        /// Shape3D_TopDiameter reuses.
        /// </summary>
        public static readonly XPropertyDef Shape3D_BottomDiameter = new("BottomDiameter", "Diameter2");

        public static readonly XPropertyDef Shape3D_CenterXPosition = new("CenterXPosition", "PositionX");

        public static readonly XPropertyDef Shape3D_CenterYPosition = new("CenterYPosition", "PositionY");

        public static readonly XPropertyDef Shape3D_CenterZPosition = new("CenterZPosition", "PositionZ");

        public static readonly XPropertyDef Shape3D_XRotationAngle = new("XRotationAngle", "AngleX");

        public static readonly XPropertyDef Shape3D_YRotationAngle = new("YRotationAngle", "AngleY");

        public static readonly XPropertyDef Shape3D_ZRotationAngle = new("ZRotationAngle", "AngleZ");

        /// <summary>
        /// This overload takes an existing XPropertyDef instead of a string. Static initializers
        /// run in declaration order, so Shape3D_Length must stay above this line, or null is
        /// passed.
        /// </summary>
        public static readonly XPropertyDef Shape3D_Height = new("Height", Shape3D_Length);

        /// <summary>
        /// The same ordering rule applies here: Shape3D_Diameter is declared earlier and passed as
        /// the object.
        /// </summary>
        public static readonly XPropertyDef Shape3D_TopDiameter = new("TopDiameter", Shape3D_Diameter);
        #endregion
    }
}
