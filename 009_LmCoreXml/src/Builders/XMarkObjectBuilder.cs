/*
 * Shared base for builders of marking objects. Build() accepts only a MarkingObjectBase parameter
 * and hands it to the subclass's Build(MarkingObjectBase). A subclass can assemble its element
 * from the virtual helpers for the General, PositionRotation and LaserCorrection groups, each
 * filled from the section the subclass opened. Every field in these helpers is passed
 * shouldSkipDefaultValue: true.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;
using System;
using System.Xml.Linq;
using static LmCore.Xml.Builders.Core.XMarkDataBuilder;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// Subclasses supply the object-specific element and may override any group helper to change
    /// its contents.
    /// </summary>
    internal abstract class XMarkObjectBuilder : Core.XMarkDataBuilder
    {
        protected abstract XElement Build(MarkingObjectBase obj);

        protected override XElement Build()
        {
            // Only MarkingObjectBase parameters are dispatched; any other parameter, including
            // null, reaches the exception.
            switch (Parameter)
            {
                case MarkingObjectBase obj:
                    return Build(obj);
            }

            throw new NotImplementedException("構築対象のオブジェクトが指定されていません。");
        }

        /// <summary>
        /// The caller must pass a section already opened on the object being built, because every
        /// field here is read through it.
        /// </summary>
        protected virtual XElement BuildGeneral(XMarkDataBuildSection sct)
        {
            var el = Build(XMarkObjectDef.General);
            el.AddIfNotNull(sct.Build(XMarkObjectDef.General_LayerNo, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XMarkObjectDef.General_ObjectName, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XMarkObjectDef.General_MarkingOnOff, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XMarkObjectDef.General_GuideLaserDisplay, shouldSkipDefaultValue: true));

            return el;
        }

        /// <summary>
        /// Position and rotation are grouped under one parent element, with X, then Y, then the
        /// angle.
        /// </summary>
        protected virtual XElement BuildPositionRotation(XMarkDataBuildSection sct)
        {
            var el = Build(XMarkObjectDef.PositionRotation);
            el.AddIfNotNull(sct.Build(XMarkObjectDef.PositionRotation_XPosition, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XMarkObjectDef.PositionRotation_YPosition, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XMarkObjectDef.PositionRotation_RotationAngle, shouldSkipDefaultValue: true));

            return el;
        }

        /// <summary>
        /// The power, speed and pulse-cycle corrections are written in that order, each passed
        /// shouldSkipDefaultValue: true.
        /// </summary>
        protected virtual XElement BuildLaserCorrection(XMarkDataBuildSection sct)
        {
            var el = Build(XMarkObjectDef.LaserCorrection);
            el.AddIfNotNull(sct.Build(XMarkObjectDef.LaserCorrection_LaserPowerCorrection, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XMarkObjectDef.LaserCorrection_ScanSpeedCorrection, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XMarkObjectDef.LaserCorrection_PulseCycleCorrection, shouldSkipDefaultValue: true));

            return el;
        }
    }
}
