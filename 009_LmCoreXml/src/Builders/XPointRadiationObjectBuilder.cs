/*
 * Writes a PointRadiationObject as XML: the shared id and general entries,
 * point-radiation-specific position and laser correction sections, and one child per enabled
 * radiation element. Build(MarkingObjectBase) only dispatches by type, and the typed overload
 * opens a section on the object that the section helpers read from.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders
{
    internal class XPointRadiationObjectBuilder : XMarkObjectBuilder
    {
        protected override XElement Build(MarkingObjectBase obj)
        {
            switch (obj)
            {
                case PointRadiationObject typedObj:
                    return Build(typedObj);
                default:
                    // Any object that is not a PointRadiationObject is rejected with
                    // NotSupportedException.
                    throw new NotSupportedException("指定した印字オブジェクトはサポートしていません。");
            }
        }

        private XElement Build(PointRadiationObject obj)
        {
            using var sct = BeginBuild(obj);
            var elem = Build(XPointRadiationObjectDef.PointRadiationObject);

            elem.AddIfNotNull(sct.Build(XMarkObjectDef.Id));
            // BuildGeneral is not overridden here, so the inherited version runs against this
            // object's section.
            elem.AddIfNotNullOrEmpty(BuildGeneral(sct));
            elem.AddIfNotNullOrEmpty(BuildPositionRotation(sct));
            elem.AddIfNotNullOrEmpty(BuildLaserCorrection(sct));

            foreach (var pointRadElem in obj.Elements)
                elem.AddIfNotNullOrEmpty(BuildPointRadiationElement(pointRadElem));

            return elem;
        }

        /// <summary>
        /// Overrides the shared section so that X and Y come from the point-radiation definitions
        /// as offsets, while the rotation angle still uses the common definition.
        /// </summary>
        protected override XElement BuildPositionRotation(XMarkDataBuildSection sct)
        {
            var elem = Build(XMarkObjectDef.PositionRotation);

            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PositionRotation_XOffset, true));
            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PositionRotation_YOffset, true));
            elem.AddIfNotNull(sct.Build(XMarkObjectDef.PositionRotation_RotationAngle, true));

            return elem;
        }

        /// <summary>
        /// Overrides the shared laser correction to emit exactly the power and pulse cycle
        /// corrections.
        /// </summary>
        protected override XElement BuildLaserCorrection(XMarkDataBuildSection sct)
        {
            var elem = Build(XMarkObjectDef.LaserCorrection);

            elem.AddIfNotNull(sct.Build(XMarkObjectDef.LaserCorrection_LaserPowerCorrection, true));
            elem.AddIfNotNull(sct.Build(XMarkObjectDef.LaserCorrection_PulseCycleCorrection, true));

            return elem;
        }

        private XElement BuildPointRadiationElement(PointRadiationElement pointRadElem)
        {
            // A disabled element yields null, and the caller's AddIfNotNullOrEmpty is what leaves
            // it out of the output.
            if (!pointRadElem.IsEnabled)
                return null;

            // A nested section is opened per element so its id, position, time and power come from
            // that element, not from the parent object.
            using var sct = BeginBuild(pointRadElem);
            var elem = Build(XPointRadiationObjectDef.PointRadiationElement);

            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PointRadiationElement_Id));
            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PointRadiationElement_XPosition, true));
            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PointRadiationElement_YPosition, true));
            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PointRadiationElement_RadiationTime, true));
            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PointRadiationElement_TimeUnit, true));
            elem.AddIfNotNull(sct.Build(XPointRadiationObjectDef.PointRadiationElement_LaserPowerCorrection, true));

            return elem;
        }
    }
}
