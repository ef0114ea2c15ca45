/*
 * Undoable command that moves objects and groups by individual offsets. For each (item, xDiff,
 * yDiff) tuple the constructor stores a clone of the current state for Undo and a clone with the
 * offsets added for Do. Groups are cloned as ObjectGroup and other marking objects as
 * MarkingObjectBase. Do, Undo and Redo then pass the prepared map from original item to target
 * state to the manager's Update, and IsValid checks the shifted states.
 */
using System;
using System.Diagnostics;
using LmCore.MarkingData;
using LmCore.Utility;
using System.Collections.Generic;

namespace LmCore.MarkingEdit
{
    public class ParallelShiftCommand : CommandBase
    {
        public ParallelShiftCommand(MarkingDataManager manager, Tuple<MarkingDataBase, int, int>[] targets)
            : base(true)
        {
            Executor = manager;
            OldArgs = new Dictionary<MarkingDataBase, MarkingDataBase>();
            NewArgs = new Dictionary<MarkingDataBase, MarkingDataBase>();
            foreach (var t in targets)
            {
                // ObjectGroup is tested first, so a group is cloned as ObjectGroup; items that are
                // neither ObjectGroup nor MarkingObjectBase are skipped and take no part in Do or
                // Undo.
                if (t.Item1 is ObjectGroup)//objectGroupだったら
                {
                    if (t.Item1 is ObjectGroup org)
                    {
                        var xDiff = t.Item2;
                        var yDiff = t.Item3;

                        // Each item may appear only once, because a second tuple for the same item
                        // throws on Add. Example: a group at PositionY 200 with yDiff -50 gets 150
                        // in the new clone.
                        OldArgs.Add(org, org.CreateClone<ObjectGroup>());
                        var andProcessed = org.CreateClone<ObjectGroup>();
                        andProcessed.PositionX += xDiff;
                        andProcessed.PositionY += yDiff;
                        NewArgs.Add(org, andProcessed);
                    }
                }
                else if (t.Item1 is MarkingObjectBase)//moveableObjectだったら
                {
                    if (t.Item1 is MarkingObjectBase mob)
                    {
                        var xDiff = t.Item2;
                        var yDiff = t.Item3;

                        OldArgs.Add(mob, mob.CreateClone<MarkingObjectBase>());
                        var andProcessed = mob.CreateClone<MarkingObjectBase>();
                        andProcessed.PositionX += xDiff;
                        andProcessed.PositionY += yDiff;
                        NewArgs.Add(mob, andProcessed);
                    }
                }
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
                // Only post-shift states go to the validator; an empty target array gives empty
                // maps and passes.
                foreach (var pair in NewArgs)
                {
                    if (!validator.IsValid(pair.Key, pair.Value)) return false;
                }
            }

            return true;
        }
    }
}
