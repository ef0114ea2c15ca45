/*
 * Undoable command that rotates and moves a single marking object. The constructor keeps the
 * object, a clone of its current state, and a clone with the position offsets and angle change
 * added; Do and Undo apply one clone or the other through the manager's Update.
 */
using System.Diagnostics;
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    public class RotateCommand : CommandBase
    {
        public RotateCommand(MarkingDataManager manager, MarkingObjectBase target, int x, int y, int angle) : base(true)
        {
            Executor = manager;

            // Taken before any change, so Undo restores the state the object had when the command
            // was built.
            OldCopy = target.CreateClone<MarkingDataBase>();
            Target = target;

            var newData = target.CreateClone<MarkingObjectBase>();
            newData.PositionX += x;
            newData.PositionY += y;
            // Offsets are added, not set; for example Angle 30 with angle 15 yields 45, and x 0, y
            // 0 leaves the position as is.
            newData.Angle += angle;
            NewData = newData;
        }

        MarkingDataManager Executor { get; set; }

        MarkingDataBase OldCopy { get; set; }

        MarkingDataBase NewData { get; set; }

        MarkingDataBase Target { get; set; }

        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            Executor.Update(new Dictionary<MarkingDataBase, MarkingDataBase> { [Target] = NewData }, TakeFileSave);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);
            // 処理を元に戻す
            Executor.Update(new Dictionary<MarkingDataBase, MarkingDataBase> { [Target] = OldCopy }, TakeFileSave);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            // Doを再び呼び出す
            Do();
        }

        public override bool IsValid(IUndoableCommandValidator validator)
        {
            LogWriter.Write(TraceEventType.Information);
            if (!base.IsValid(validator)) return false;

            if (Executor == null || OldCopy == null || NewData == null || Target == null) return false;

            // Only the new state is validated, and a null validator skips this check.
            if (validator != null && !validator.IsValid(Target, NewData)) return false;

            return true;
        }
    }
}
