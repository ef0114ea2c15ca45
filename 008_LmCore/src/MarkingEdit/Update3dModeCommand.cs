/*
 * Switches a marking file's 3D mode as an undoable command. When 3D is turned on under Ver1x
 * compatibility, it also adds the per-layer groups and 3D shapes that the file lacks. The
 * constructor builds every map up front: a clone of the general settings with the new flag, its
 * undo map, and maps from each new group or shape to the file it goes into. Do, Undo and Redo pass
 * the settings map for that direction, together with the same adding maps, to
 * MarkingDataManager.Update3dMode with isUndo or isRedo.
 */
using LmCore.Conversion.Zlm.Internals;
using LmCore.MarkingData;
using LmCore.Utility;
using System.Collections.Generic;
using System.Diagnostics;

namespace LmCore.MarkingEdit
{
    public class Update3dModeCommand : CommandBase
    {
        private readonly MarkingDataManager _executor;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _updatingGeneralArgs;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _undoGeneralArgs;
        private readonly MarkingFile _parentFile;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _addingGroupArgs;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _addingShapeArgs;

        public Update3dModeCommand(MarkingDataManager manager, GeneralSetting updatingGeneral, bool newMode)
            : base(true)
        {
            // Any early return leaves every field null, so Do, Undo and Redo do nothing through
            // the null-conditional call.
            if (manager == null || updatingGeneral == null)
            {
                return;
            }

            var current = updatingGeneral.Is3DMode;
            if (current == newMode)
            {
                return;
            }

            var parentFile = updatingGeneral.GetParent<MarkingFile>();
            var updatingArgs = CreateUpdateGeneralArgs(updatingGeneral, newMode);
            // Requesting the mode already set, having no parent file, or getting a null clone
            // (which leaves the map empty) all end construction here.
            if (parentFile == null || 0 >= updatingArgs.Count)
            {
                return;
            }

            _executor = manager;
            _parentFile = parentFile;
            _updatingGeneralArgs = updatingArgs;
            _undoGeneralArgs = UpdateCommand.CreateUndoArgs(_updatingGeneralArgs);

            // Groups and shapes are prepared only when turning 3D on under
            // PlatformCompatibleMode.Ver1x; turning it off, or any other mode, gets empty maps, so
            // no groups or shapes are passed for adding.
            var groupParent = newMode && PlatformCompatibleMode.Ver1x == MarkerActionSetting.GetPlatformCompatibleModeFrom(parentFile) ? CreateAddingGroupArgs(parentFile) : new Dictionary<MarkingDataBase, MarkingDataBase>();
            var shapeParent = newMode && PlatformCompatibleMode.Ver1x == MarkerActionSetting.GetPlatformCompatibleModeFrom(parentFile) ? CreateAddingShapeArgs(parentFile) : new Dictionary<MarkingDataBase, MarkingDataBase>();
            _addingGroupArgs = groupParent;
            _addingShapeArgs = shapeParent;
        }

        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.Update3dMode(_updatingGeneralArgs, _parentFile, _addingGroupArgs, _addingShapeArgs, TakeFileSave);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);
            // Undo gets the same adding maps as Do; only the settings map and the isUndo flag
            // differ.
            _executor?.Update3dMode(_undoGeneralArgs, _parentFile, _addingGroupArgs, _addingShapeArgs, TakeFileSave, isUndo: true);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.Update3dMode(_updatingGeneralArgs, _parentFile, _addingGroupArgs, _addingShapeArgs, TakeFileSave, isRedo: true);
        }

        private Dictionary<MarkingDataBase, MarkingDataBase> CreateUpdateGeneralArgs(GeneralSetting updatingGeneral, bool newMode)
        {
            var dic = new Dictionary<MarkingDataBase, MarkingDataBase>();
            if (updatingGeneral != null)
            {
                var current = updatingGeneral.Is3DMode;
                if (current != newMode)
                {
                    var general = updatingGeneral.CreateClone();
                    if (general != null)
                    {
                        general.Is3DMode = newMode;
                        dic.Add(updatingGeneral, general);
                    }
                }
            }

            return dic;
        }

        private Dictionary<MarkingDataBase, MarkingDataBase> CreateAddingGroupArgs(MarkingFile parentFile)
        {
            var dic = new Dictionary<MarkingDataBase, MarkingDataBase>();
            if (parentFile != null)
            {
                // Each group ID maps to the shape ID it will link to, both offset by the layer ID
                // from their own base. Example: layer 2 gives group
                // CompatibleMultiObjectGroupStartId + 2, linked to shape
                // ThreeDimensionalShapeIdMin + 2.
                var addings = new Dictionary<int, int>();

                var startId = LmData.Properties.Constants.Default.CompatibleMultiObjectGroupStartId;
                var newShapeId = LmData.Properties.Constants.Default.ThreeDimensionalShapeIdMin;
                foreach (var layerId in ZlmFileDefinitions.LayerIds)
                {
                    addings.Add(startId + layerId, newShapeId + layerId);
                }

                // Layer groups that already exist in the file are dropped, so only the missing
                // ones are created.
                var groups = parentFile.FindGroups();
                foreach (var group in groups)
                {
                    var groupId = group.ID;
                    if (addings.ContainsKey(groupId))
                    {
                        addings.Remove(groupId);
                    }
                }

                foreach (var kv in addings)
                {
                    var groupId = kv.Key;
                    var shapeId = kv.Value;
                    var group = new ObjectGroup(ObjectGroupType.MultipleStepRepeat)
                    {
                        ID = groupId,
                        RelatedThreeDimensionalShapeId = shapeId,
                    };
                    // Each new group is a MultipleStepRepeat group holding one StepRepeatSetting
                    // that is given the group as its parent.
                    group.Add(new StepRepeatSetting(group));

                    // Unlike in the update maps, the value here is the file the new group belongs
                    // to, not a replacement object.
                    dic.Add(group, parentFile);
                }
            }

            return dic;
        }

        private Dictionary<MarkingDataBase, MarkingDataBase> CreateAddingShapeArgs(MarkingFile parentFile)
        {
            var dic = new Dictionary<MarkingDataBase, MarkingDataBase>();
            if (parentFile != null)
            {
                var ids = new List<int>();
                // Shape IDs use the same per-layer offsets as the group links, so each new group
                // points at the shape created for its layer.
                var startId = LmData.Properties.Constants.Default.ThreeDimensionalShapeIdMin;
                foreach (var layerId in ZlmFileDefinitions.LayerIds)
                {
                    ids.Add(startId + layerId);
                }

                var shapes = parentFile.FindShapes();
                foreach (var shape in shapes)
                {
                    var id = shape.ID;
                    if (ids.Contains(id))
                    {
                        ids.Remove(id);
                    }
                }

                // Machine parameters are read once, when the command is built, so Redo reuses the
                // size found then.
                var machine = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                var type = ThreeDimensionalShapeType.FocalPointConstant;
                var size = machine.MarkingAreaSize;

                foreach (var id in ids)
                {
                    // Each new shape is square, with both sides set to the machine's marking area
                    // size, and is of type FocalPointConstant.
                    var shape = new ThreeDimensionalShape(parentFile, id, type)
                    {
                        Length = size,
                        Width = size,
                    };
                    dic.Add(shape, parentFile);
                }
            }

            return dic;
        }
    }
}
