/*
 * Changes the ID of a 3D shape as an undoable command and moves the groups that referred to the
 * old ID over to the new one. The constructor pairs the shape with a clone that has the new ID. It
 * also pairs each group found by the old ID with a clone whose RelatedThreeDimensionalShapeId is
 * the new ID, and derives undo maps from both sets of pairs. Do and Redo pass the update maps to
 * MarkingDataManager.UpdateShapeId, while Undo passes the undo maps with isUndo.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System.Collections.Generic;
using System.Diagnostics;

namespace LmCore.MarkingEdit
{
    public class UpdateShapeIdCommand : CommandBase
    {
        private readonly MarkingDataManager _executor;
        private readonly MarkingFile _parentFile;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _updatingShapeArgs;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _undoShapeArgs;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _updatingGroupArgs;
        private readonly Dictionary<MarkingDataBase, MarkingDataBase> _undoGroupArgs;

        public UpdateShapeIdCommand(MarkingDataManager manager, ThreeDimensionalShape updatingShape, int newShapeId)
            : base(true)
        {
            // Null input, an unchanged ID, no parent file or a null clone each return early with
            // null fields, which turns Do, Undo and Redo into no-ops.
            if (manager == null || updatingShape == null)
            {
                return;
            }

            // The old ID is kept so the groups can be looked up by the ID they still hold.
            var oldShapeId = updatingShape.ID;
            if (oldShapeId == newShapeId)
            {
                return;
            }

            var parentFile = updatingShape.GetParent<MarkingFile>();
            var updatingArgs = CreateUpdateShapeArgs(updatingShape, newShapeId);
            if (parentFile == null || 0 >= updatingArgs.Count)
            {
                return;
            }

            _executor = manager;
            _parentFile = parentFile;
            _updatingShapeArgs = updatingArgs;
            _undoShapeArgs = UpdateCommand.CreateUndoArgs(_updatingShapeArgs);
            // Groups are gathered at construction, so only those linked to the old ID at that
            // moment are re-pointed.
            _updatingGroupArgs = CreateUpdateGroupArgs(parentFile, oldShapeId, newShapeId);
            _undoGroupArgs = UpdateCommand.CreateUndoArgs(_updatingGroupArgs);
        }

        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.UpdateShapeId(_updatingShapeArgs, _parentFile, _updatingGroupArgs, TakeFileSave);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.UpdateShapeId(_undoShapeArgs, _parentFile, _undoGroupArgs, TakeFileSave, isUndo: true);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.UpdateShapeId(_updatingShapeArgs, _parentFile, _updatingGroupArgs, TakeFileSave, isRedo: true);
        }

        private Dictionary<MarkingDataBase, MarkingDataBase> CreateUpdateShapeArgs(ThreeDimensionalShape updatingShape, int newShapeId)
        {
            var dic = new Dictionary<MarkingDataBase, MarkingDataBase>();
            if (updatingShape != null)
            {
                var oldShapeId = updatingShape.ID;
                if (oldShapeId != newShapeId)
                {
                    var shape = updatingShape.CreateClone();
                    if (shape != null)
                    {
                        // Only the clone gets the new ID; the original stays unchanged as the map
                        // key.
                        shape.ID = newShapeId;
                        dic.Add(updatingShape, shape);
                    }
                }
            }

            return dic;
        }

        private Dictionary<MarkingDataBase, MarkingDataBase> CreateUpdateGroupArgs(MarkingFile parentFile, int oldShapeId, int newShapeId)
        {
            var dic = new Dictionary<MarkingDataBase, MarkingDataBase>();
            if (parentFile != null)
            {
                var groups = parentFile.FindGroupsByShapeId(oldShapeId);
                foreach (var group in groups)
                {
                    var shapeId = group.RelatedThreeDimensionalShapeId;
                    // Groups that already hold the new ID are left out of the map, and so are null
                    // clones.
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
