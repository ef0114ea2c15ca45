/*
 * Builds, for one 3D shape kind, the table of XML property definitions that the XDefResolver base
 * works with, keyed by each definition's XmlName. The constructor hands the base a delegate that
 * captures the shape kind. When the base invokes that delegate, CreateDefs picks one of five
 * iterator methods with a switch and turns the result into a dictionary with ToDictionary. All
 * five lists share the model name, surface, data mapping, width, center position and rotation
 * angle entries. They differ only in their size entries: length, height and diameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public class XModel3DSettingsDefResolver : XDefResolver
    {
        /// <summary>
        /// The lambda defers CreateDefs until the base invokes it, so an unsupported shape kind
        /// fails only at that point, not when this constructor runs. Each invocation builds a new
        /// dictionary from the captured type.
        /// </summary>
        public XModel3DSettingsDefResolver(ThreeDimensionalShapeType type) : base(() => CreateDefs(type))
        {
        }
        /// <summary>
        /// ToDictionary enumerates the chosen iterator once and throws ArgumentException if two
        /// definitions share an XmlName, so every list below must keep its entries' names distinct.
        /// </summary>
        private static IDictionary<string, XPropertyDef> CreateDefs(ThreeDimensionalShapeType type)
        {
            switch (type)
            {
                case ThreeDimensionalShapeType.Plane:
                    return CreateForPlane().ToDictionary(d => d.XmlName, d => d);

                case ThreeDimensionalShapeType.Cylinder:
                    return CreateForCylinder().ToDictionary(d => d.XmlName, d => d);

                case ThreeDimensionalShapeType.HorizontalCone:
                    return CreateForHorizontalCone().ToDictionary(d => d.XmlName, d => d);

                case ThreeDimensionalShapeType.VerticalCone:
                    return CreateForVerticalCone().ToDictionary(d => d.XmlName, d => d);

                case ThreeDimensionalShapeType.Sphere:
                    return CreateForSphere().ToDictionary(d => d.XmlName, d => d);

                // Any value with no case above, such as an integer cast to
                // ThreeDimensionalShapeType, ends in NotSupportedException rather than an empty
                // table.
                default:
                    throw new NotSupportedException("指定した3D形状はサポートしていません。");
            }
        }

        /// <summary>
        /// Eleven entries: Length and Width give the size, and no diameter is listed.
        /// </summary>
        private static IEnumerable<XPropertyDef> CreateForPlane()
        {
            yield return XModel3DSettingsDef.Shape3D_ModelName;
            yield return XModel3DSettingsDef.Shape3D_Surface;
            yield return XModel3DSettingsDef.Shape3D_DataMapping;
            yield return XModel3DSettingsDef.Shape3D_Length;
            yield return XModel3DSettingsDef.Shape3D_Width;
            yield return XModel3DSettingsDef.Shape3D_CenterXPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterYPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterZPosition;
            yield return XModel3DSettingsDef.Shape3D_XRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_YRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_ZRotationAngle;
        }

        /// <summary>
        /// The plane's eleven entries plus Diameter, placed after Width, for twelve in all.
        /// </summary>
        private static IEnumerable<XPropertyDef> CreateForCylinder()
        {
            yield return XModel3DSettingsDef.Shape3D_ModelName;
            yield return XModel3DSettingsDef.Shape3D_Surface;
            yield return XModel3DSettingsDef.Shape3D_DataMapping;
            yield return XModel3DSettingsDef.Shape3D_Length;
            yield return XModel3DSettingsDef.Shape3D_Width;
            yield return XModel3DSettingsDef.Shape3D_Diameter;
            yield return XModel3DSettingsDef.Shape3D_CenterXPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterYPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterZPosition;
            yield return XModel3DSettingsDef.Shape3D_XRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_YRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_ZRotationAngle;
        }

        /// <summary>
        /// TopDiameter and BottomDiameter take the place of the cylinder's single Diameter, giving
        /// thirteen entries. Length is kept.
        /// </summary>
        private static IEnumerable<XPropertyDef> CreateForHorizontalCone()
        {
            yield return XModel3DSettingsDef.Shape3D_ModelName;
            yield return XModel3DSettingsDef.Shape3D_Surface;
            yield return XModel3DSettingsDef.Shape3D_DataMapping;
            yield return XModel3DSettingsDef.Shape3D_Length;
            yield return XModel3DSettingsDef.Shape3D_Width;
            yield return XModel3DSettingsDef.Shape3D_TopDiameter;
            yield return XModel3DSettingsDef.Shape3D_BottomDiameter;
            yield return XModel3DSettingsDef.Shape3D_CenterXPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterYPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterZPosition;
            yield return XModel3DSettingsDef.Shape3D_XRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_YRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_ZRotationAngle;
        }

        /// <summary>
        /// Matches the horizontal cone except that Height replaces Length, so it is still thirteen
        /// entries.
        /// </summary>
        private static IEnumerable<XPropertyDef> CreateForVerticalCone()
        {
            yield return XModel3DSettingsDef.Shape3D_ModelName;
            yield return XModel3DSettingsDef.Shape3D_Surface;
            yield return XModel3DSettingsDef.Shape3D_DataMapping;
            yield return XModel3DSettingsDef.Shape3D_Height;
            yield return XModel3DSettingsDef.Shape3D_Width;
            yield return XModel3DSettingsDef.Shape3D_TopDiameter;
            yield return XModel3DSettingsDef.Shape3D_BottomDiameter;
            yield return XModel3DSettingsDef.Shape3D_CenterXPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterYPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterZPosition;
            yield return XModel3DSettingsDef.Shape3D_XRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_YRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_ZRotationAngle;
        }

        /// <summary>
        /// Eleven entries: Width and Diameter are kept, with neither Length nor Height.
        /// </summary>
        private static IEnumerable<XPropertyDef> CreateForSphere()
        {
            yield return XModel3DSettingsDef.Shape3D_ModelName;
            yield return XModel3DSettingsDef.Shape3D_Surface;
            yield return XModel3DSettingsDef.Shape3D_DataMapping;
            yield return XModel3DSettingsDef.Shape3D_Width;
            yield return XModel3DSettingsDef.Shape3D_Diameter;
            yield return XModel3DSettingsDef.Shape3D_CenterXPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterYPosition;
            yield return XModel3DSettingsDef.Shape3D_CenterZPosition;
            yield return XModel3DSettingsDef.Shape3D_XRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_YRotationAngle;
            yield return XModel3DSettingsDef.Shape3D_ZRotationAngle;
        }
    }
}
