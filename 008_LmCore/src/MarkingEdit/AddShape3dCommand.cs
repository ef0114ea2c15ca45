/*
 * Adds a 3D shape to a marking file as an undoable command and links existing groups to it. The
 * constructor works out the group changes up front: each group from FindUnassignedGroups is paired
 * with a clone whose RelatedThreeDimensionalShapeId is the new shape's ID.
 * UpdateCommand.CreateUndoArgs then builds the undo map from those pairs. Do, Undo and Redo all
 * pass the same shape and file to MarkingDataManager.AddShape3D, choosing the update or undo map
 * and the isUndo or isRedo flag.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System.Collections.Generic;
using System.Diagnostics;

namespace LmCore.MarkingEdit
{
    public class AddShape3dCommand : CommandBase
    {
        private readonly MarkingDataManager _executor;
        private readonly ThreeDimensionalShape _addingShape;
        private readonly MarkingFile _parentFile;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _updatingGroupArgs;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _undoGroupArgs;

        public AddShape3dCommand(MarkingDataManager manager, ThreeDimensionalShape addingShape, MarkingFile parentFile)
            : base(true)
        {
            // If any argument is null, every field stays null, and the null-conditional calls in
            // Do, Undo and Redo then do nothing.
            if (manager == null || addingShape == null || parentFile == null)
            {
                return;
            }

            _executor = manager;
            _addingShape = addingShape;
            _parentFile = parentFile;
            // The map is built now rather than in Do, so the set of groups is fixed when the
            // command is created; a group added later is not in these maps.
            _updatingGroupArgs = CreateUpdateGroupArgs(parentFile, addingShape.ID);
            _undoGroupArgs = UpdateCommand.CreateUndoArgs(_updatingGroupArgs);
        }

        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.AddShape3D(_addingShape, _parentFile, _updatingGroupArgs, TakeFileSave);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.AddShape3D(_addingShape, _parentFile, _undoGroupArgs, TakeFileSave, isUndo: true);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.AddShape3D(_addingShape, _parentFile, _updatingGroupArgs, TakeFileSave, isRedo: true);
        }

        private Dictionary<MarkingDataBase, MarkingDataBase> CreateUpdateGroupArgs(MarkingFile parentFile, int newShapeId)
        {
            var dic = new Dictionary<MarkingDataBase, MarkingDataBase>();
            if (parentFile != null)
            {
                var groups = parentFile.FindUnassignedGroups();
                foreach (var group in groups)
                {
                    var shapeId = group.RelatedThreeDimensionalShapeId;
                    // Groups that already point at the new ID are left out, so the map holds only
                    // real changes; a clone that comes back null is skipped as well.
                    if (shapeId != newShapeId)
                    {
                        var backup = group.CreateClone();
                        if (backup != null)
                        {
                            backup.RelatedThreeDimensionalShapeId = newShapeId;
                            dic.Add(group, backup);
                        }
                    }
                }
            }

            return dic;
        }
    }
}
