/*
 * Undoable command that inserts one marking item under a parent through the manager and takes it
 * out again on undo; Do and Redo add the same target-to-parent pair, Undo removes it, and each
 * passes TakeFileSave on.
 */
using System.Collections.Generic;
using System.Diagnostics;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    public class AddCommand : CommandBase
    {
        readonly MarkingDataManager _executor;
        /// <summary>
        /// Holds exactly one entry, the target mapped to its parent, built in the constructor.
        /// </summary>
        readonly Dictionary<MarkingDataBase, MarkingDataBase> _args = new Dictionary<MarkingDataBase, MarkingDataBase>();

        public AddCommand(MarkingDataManager manager, MarkingDataBase target, MarkingDataBase parent, bool needSave)
            : base(needSave)
        {
            _executor = manager;
            _args.Add(target, parent);
        }

        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.AddObject(_args, false, TakeFileSave, false);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);
            _executor?.RemoveObject(_args, TakeFileSave);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            Do();
        }
    }
}
