/*
 * Undoable command that moves a set of marking objects by per-object offsets. The constructor
 * snapshots each target twice: one clone as it is now for Undo, and one clone with the offsets
 * added for Do. Both directions then just hand a prepared map from each original object to its
 * replacement state to the manager's Update. IsValid checks the shifted states before the command
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    public class AlignmentCommand : CommandBase
    {
        public AlignmentCommand(MarkingDataManager manager,
            (MarkingObjectBase Obj, int xDiff, int yDiff)[] args)
            : base(true)
        {
            Executor = manager;
            OldArgs = new Dictionary<MarkingDataBase, MarkingDataBase>();
            NewArgs = new Dictionary<MarkingDataBase, MarkingDataBase>();
            foreach (var t in args)
            {
                var target = t.Obj;
                var xDiff = t.xDiff;
                var yDiff = t.yDiff;
                // A null entry stops construction with InvalidOperationException; a target listed
                // twice makes the dictionary Add throw, so each object may appear only once.
                if (target == null)
                    throw new InvalidOperationException("AlignmentCommand can execute " +
                                                        "with MarkingObjectBase.");

                OldArgs.Add(target, target.CreateClone<MarkingDataBase>());

                var newCopy = target.CreateClone<MarkingObjectBase>();
                // Example: PositionX 100 with xDiff 20 gives 120 in the new copy, while the target
                // itself keeps 100 until Do runs.
                newCopy.PositionX += xDiff;
                newCopy.PositionY += yDiff;
                NewArgs.Add(target, newCopy);
            }
        }

        MarkingDataManager Executor { get; set; }

        Dictionary<MarkingDataBase, MarkingDataBase> NewArgs { get; set; }

        Dictionary<MarkingDataBase, MarkingDataBase> OldArgs { get; set; }


        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            Executor.Update(NewArgs, TakeFileSave);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);
            // Undo restores the snapshots and saves the file as Do does.
            Executor.Update(OldArgs, TakeFileSave);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            Do();
        }

        public override bool IsValid(IUndoableCommandValidator validator)
        {
            LogWriter.Write(TraceEventType.Information);
            if (!base.IsValid(validator)) return false;

            if (Executor == null || NewArgs == null || OldArgs == null) return false;

            if (validator != null)
            {
                // Only the post-move states are checked; the Undo snapshots are not passed to the
                // validator.
                foreach (var pair in NewArgs)
                {
                    if (!validator.IsValid(pair.Key, pair.Value)) return false;
                }
            }

            return true;
        }
    }
}
