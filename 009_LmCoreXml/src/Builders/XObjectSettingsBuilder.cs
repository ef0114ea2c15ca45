/*
 * Turns each object group of the current mark file into an ObjectGroup XML element and collects
 * them under one ObjectSettings root. For each group, Build opens a build section on that group,
 * then the section helpers (general, corrections, step and repeat, overwriting, fine adjustment)
 * read their values through that same section. Each marking object in the group is passed to a
 * category builder that the factory picks from the object's runtime type. Step-and-repeat fine
 * adjustments open their own nested section per setting.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders
{
    internal class XObjectSettingsBuilder : XMarkDataBuilder
    {
        protected override XElement Build()
        {
            var root = Build(XObjectSettingsDef.ObjectSettings);

            // Groups are emitted in the order FindGroups returns them, and a group whose element
            // ends up empty is passed to AddIfNotNullOrEmpty rather than added unconditionally.
            foreach (var group in Context.MarkFile.FindGroups())
            {
                // The section is bound to this group and, being a using declaration, is disposed
                // at the end of each loop iteration, after the group's objects below have been
                // built.
                using var sct = BeginBuild(group);
                var elem = Build(XObjectSettingsDef.ObjectGroup);

                elem.AddIfNotNull(sct.Build(XObjectSettingsDef.ObjectGroup_Id));
                elem.AddIfNotNull(sct.Build(XObjectSettingsDef.ObjectGroup_Type));
                elem.AddIfNotNullOrEmpty(BuildGeneral(sct));
                elem.AddIfNotNullOrEmpty(BuildPositionCorrection(sct));
                elem.AddIfNotNullOrEmpty(BuildRotationCorrection(sct));
                // Unlike its sibling sections, step and repeat goes through AddIfNotNull rather
                // than AddIfNotNullOrEmpty.
                elem.AddIfNotNull(BuildStepAndRepeat(sct));
                elem.AddIfNotNullOrEmpty(BuildOverwriting(sct));
                elem.AddIfNotNullOrEmpty(BuildFineAdjustment(sct));

                foreach (var obj in group.FindObjects())
                {
                    var defObj = GetObjectCategory(obj);
                    // Object builders receive the shared Context and the object itself, not this
                    // group's section, so they open their own sections.
                    var objElem = Context.Factory.Create(defObj).Build(Context, obj);

                    elem.AddIfNotNullOrEmpty(objElem);
                }

                root.AddIfNotNullOrEmpty(elem);
            }

            return root;
        }

        private XElement BuildGeneral(XMarkDataBuildSection sct)
        {
            var elem = Build(XObjectSettingsDef.General);

            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.General_ObjectGroupName, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.General_MarkingOnOff, true));

            // The group is read back from the section, so this must run while the section opened
            // in Build is still in scope.
            var text3DShapeId = sct.GetComponent<ObjectGroup>().RelatedThreeDimensionalShapeId;

            // The 3D shape entry is written only when the group points at a real shape; a group
            // holding ThreeDimensionalShape.UnassignableId gets no shape element at all.
            if (text3DShapeId != ThreeDimensionalShape.UnassignableId)
                elem.AddIfNotNull(sct.Build(XObjectSettingsDef.General_Shape3D, true));

            return elem;
        }

        private XElement BuildPositionCorrection(XMarkDataBuildSection sct)
        {
            var elem = Build(XObjectSettingsDef.PositionCorrection);

            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.PositionCorrection_XMovement, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.PositionCorrection_YMovement, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.PositionCorrection_ZMovement, true));

            return elem;
        }

        private XElement BuildRotationCorrection(XMarkDataBuildSection sct)
        {
            var elem = Build(XObjectSettingsDef.RotationCorrection);
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.RotationCorrection_RotationMovement, true));
            return elem;
        }

        private XElement BuildStepAndRepeat(XMarkDataBuildSection sct)
        {
            // StepAndRepeat_Enabled is the only entry here built without the extra true argument.
            var elem = Build(XObjectSettingsDef.StepAndRepeat);

            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_Enabled));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_NumberOfRows, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_NumberOfColumns, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_RowStep, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_ColumnStep, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_BasePosition, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_CountIndividually, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_CountMarkingOff, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_CounterStartingPosition, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeat_CountDirection, true));

            var group = sct.GetComponent<ObjectGroup>();

            // Fine adjustment children are appended only when the group reports Enabled; a
            // disabled group still gets the plain step and repeat values above but no adjustment
            // entries.
            if (group.Enabled)
            {
                foreach (var setting in group.FindFineAdjustments())
                    elem.AddIfNotNull(BuildStepAndRepeatFineAdjustment(setting));
            }

            return elem;
        }

        private XElement BuildStepAndRepeatFineAdjustment(StepAdjustSetting setting)
        {
            // Each adjustment setting gets its own section, which is disposed when this method
            // returns, so the values below are read from the setting rather than from the group.
            using var sct = BeginBuild(setting);
            var elem = Build(XObjectSettingsDef.StepAndRepeatFineAdjustment);

            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_Id));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_Item, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_Element, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_StartRow, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_StartColumn, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_LastRow, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_LastColumn, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_XMovement, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_YMovement, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_ZMovement, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_RotationMovement, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.StepAndRepeatFineAdjustment_LaserPowerCorrection, true));

            return elem;
        }

        private XElement BuildOverwriting(XMarkDataBuildSection sct)
        {
            var elem = Build(XObjectSettingsDef.Overwriting);

            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.Overwriting_NumberOfOverwritings, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.Overwriting_OverwritingInterval, true));

            return elem;
        }

        private XElement BuildFineAdjustment(XMarkDataBuildSection sct)
        {
            var elem = Build(XObjectSettingsDef.FineAdjustment);

            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.FineAdjustment_Defocusing, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.FineAdjustment_LineWidth, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.FineAdjustment_BoldFillingLineSpacing, true));
            elem.AddIfNotNull(sct.Build(XObjectSettingsDef.FineAdjustment_BarcodeFillingLineSpacing, true));

            return elem;
        }

        /// <summary>
        /// Chooses the XML category definition that the factory turns into a builder; TextObject
        /// and LookupTextObject both map to the character object category. Any other object type
        /// throws NotSupportedException, which ends the whole ObjectSettings build.
        /// </summary>
        private static XCategoryDef GetObjectCategory(MarkingObjectBase obj) => obj switch
        {
            BarcodeObject => XBarcodeObjectDef.BarcodeObject,
            TextObject => XCharacterObjectDef.CharacterObject,
            LookupTextObject => XCharacterObjectDef.CharacterObject,
            LogoObject => XGraphicObjectDef.GraphicObject,
            PointRadiationObject => XPointRadiationObjectDef.PointRadiationObject,
            CustomShapeObject => XShapesObjectDef.ShapesObject,
            TrueTypeObject => XTrueTypeObjectDef.TrueTypeObject,
            _ => throw new NotSupportedException("指定した印字オブジェクトはサポートしていません。"),
        };
    }
}
