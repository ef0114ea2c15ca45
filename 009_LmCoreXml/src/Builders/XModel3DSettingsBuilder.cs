/*
 * Builds the 3D shape settings for a marking file, one Shape3D element per shape, ordered by ID.
 * When the file is not in 3D mode, it returns null, which XMarkFileBuilder passes to
 * AddIfNotNullOrEmpty. Each shape is read inside its own section. Most fields go through a
 * resolver created from the shape's type, while Id and Shape are built without it.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;
using System.Linq;
using System.Xml.Linq;
using static LmCore.Xml.Builders.Core.XMarkDataBuilder;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// 立体形状情報のXMLを構築します。
    /// </summary>
    /// <seealso cref="LmCore.Xml.Builders.Core.XMarkDataBuilder" />
    internal class XModel3DSettingsBuilder : Core.XMarkDataBuilder
    {
        /// <summary>
        /// XMLを構築します。
        /// </summary>
        /// <returns>構築したXML要素。</returns>
        protected override XElement Build()
        {
            var mk = Context.MarkFile;

            // Outside 3D mode no element is produced at all, not even an empty Model3DSettings.
            if (!mk.Is3DMode())
            {
                return null;
            }

            var el = Build(XModel3DSettingsDef.Model3DSettings);
            // Ordering by ID makes the output sequence follow shape IDs, whatever order FindShapes
            // returns.
            foreach (var shape in mk.FindShapes().OrderBy(s => s.ID))
            {
                // Shapes whose element comes back null or empty are passed to AddIfNotNullOrEmpty
                // and so are not added.
                el.AddIfNotNullOrEmpty(BuildShape(shape));
            }
            return el;
        }

        private XElement BuildShape(ThreeDimensionalShape shape)
        {
            using var sct = BeginBuild(shape);
            // The resolver is keyed by the shape type and passed to every field here except Id and
            // Shape.
            var res = new XModel3DSettingsDefResolver(shape.ShapeType);

            var el = Build(XModel3DSettingsDef.Shape3D);
            // Id and Shape are read directly from the section without the resolver, and Id is
            // built without shouldSkipDefaultValue.
            el.AddIfNotNull(sct.Build(XModel3DSettingsDef.Shape3D_Id));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_ModelName, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XModel3DSettingsDef.Shape3D_Shape, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_Surface, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_DataMapping, shouldSkipDefaultValue: true));
            // Length, Height, Diameter, TopDiameter and BottomDiameter are passed
            // shouldSkipDefaultValue: false. Width, the center positions and the rotation angles
            // are passed true, so those may be left out when at their defaults.
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_Length, shouldSkipDefaultValue: false));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_Height, shouldSkipDefaultValue: false));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_Width, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_Diameter, shouldSkipDefaultValue: false));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_TopDiameter, shouldSkipDefaultValue: false));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_BottomDiameter, shouldSkipDefaultValue: false));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_CenterXPosition, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_CenterYPosition, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_CenterZPosition, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_XRotationAngle, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_YRotationAngle, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(res, XModel3DSettingsDef.Shape3D_ZRotationAngle, shouldSkipDefaultValue: true));

            return el;
        }
    }
}
