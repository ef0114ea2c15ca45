/*
 * Undoable command that copies marking items under a parent. The constructor deep-copies each
 * target once, optionally shifts the copy by a fixed offset, and keeps the copy together with its
 * parent and the source's ID. Do, Undo and Redo all reuse these same copies instead of making new
 * ones, so the copies added by Do are the ones removed by Undo. Only shifted copies are recorded
 * for validation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    public class CopyCommand : CommandBase
    {
        public CopyCommand(MarkingDataManager manager, IEnumerable<MarkingDataBase> targets, MarkingDataBase parent, bool isMove, bool isSamePosition)
            : base(true)
        {
            Executor = manager;
            Args = new List<Tuple<MarkingDataBase, MarkingDataBase, int?>>();
            ValidationArgs = new Dictionary<MarkingDataBase, MarkingDataBase>();
            IsMove = isMove;
            // Addを2回実行できないので、すべてのオブジェクトをinstance化してArgsに格納
            foreach (MarkingDataBase target in targets)
            {
                MarkingDataBase instance = target.DeepCopy();
                // When the copy keeps its position, nothing goes into ValidationArgs, so IsValid
                // then checks no pairs.
                if (!isSamePosition)// objectの場所が変わりうる場合、ここで場所を変更する
                {
                    ShiftPositions(instance);
                    ValidationArgs.Add(target, instance);
                }
                // Item3 is null for targets that are not MarkingObjectBase.
                Args.Add(Tuple.Create(instance, parent, (target as MarkingObjectBase)?.ID));
            }
        }

        MarkingDataManager Executor { get; set; }

        List<Tuple<MarkingDataBase, MarkingDataBase, int?>> Args { get; set; }

        Dictionary<MarkingDataBase, MarkingDataBase> ValidationArgs { get; set; }

        bool IsMove { get; set; }


        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            var d = Args.ToDictionary(a => a.Item1, a => a.Item2);
            // Do and Redo differ only in the last argument, which is true here and false in Redo.
            Executor.AddObject(d, IsMove, TakeFileSave, true);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);

            // Before removal, each copied object whose ID no longer matches the ID its source had
            // at construction is given that ID back, so RemoveObject receives copies carrying the
            // recorded IDs.
            foreach (var arg in Args)
            {
                if (arg.Item1 is MarkingObjectBase mob)
                {
                    if (arg.Item3.HasValue)
                    {
                        var id = arg.Item3.Value;
                        if (mob.ID != id)
                        {
                            mob.ID = id;
                        }
                    }
                }
            }

            var d = Args.ToDictionary(a => a.Item1, a => a.Item2);
            Executor.RemoveObject(d, TakeFileSave);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            var d = Args.ToDictionary(a => a.Item1, a => a.Item2);
            Executor.AddObject(d, IsMove, TakeFileSave, false);
        }

        public override bool IsValid(IUndoableCommandValidator validator)
        {
            LogWriter.Write(TraceEventType.Information);
            if (!base.IsValid(validator)) return false;

            if (Executor == null || Args == null || ValidationArgs == null) return false;

            if (validator != null)
            {
                foreach (var pair in ValidationArgs)
                {
                    if (!validator.IsValid(pair.Key, pair.Value)) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Moves a copy by 3000 in X and -3000 in Y; for example (1000, 500) becomes (4000, -2500).
        /// Types other than ObjectGroup and MarkingObjectBase are left as they are.
        /// </summary>
        public void ShiftPositions(MarkingDataBase target)
        {
            switch (target)
            {
                case ObjectGroup ob:
                    ob.PositionX += 3000;
                    ob.PositionY -= 3000;
                    break;

                case MarkingObjectBase ob:
                    ob.PositionX += 3000;
                    ob.PositionY -= 3000;
                    break;
            }
        }
    }
}
