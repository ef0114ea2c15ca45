/*
 * Undoable command that replaces the state of one or more marking items with supplied data. Either
 * constructor stores the map from each item to its new state and at once snapshots every key's
 * current state through CreateUndoArgs, so the command must be built before the items are changed.
 * Do and Redo apply the new states and Undo applies the snapshots, all through the manager's
 * Update. Undo and Redo raise the manager's IsExecutingUndoRedo flag while they run.
 */
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// MarkingDataBaseを更新するコマンド
    /// </summary>
    public class UpdateCommand : CommandBase
    {
        public UpdateCommand(MarkingDataManager manager, MarkingDataBase target, MarkingDataBase newData, bool needSave)
            : base(needSave)
        {
            Executor = manager;
            NewData = new Dictionary<MarkingDataBase, MarkingDataBase> { { target, newData } };
            OldData = CreateUndoArgs(NewData);
        }

        public UpdateCommand(MarkingDataManager manager, Dictionary<MarkingDataBase, MarkingDataBase> args, bool needSave)
            : base(needSave)
        {
            Executor = manager;
            // The caller's dictionary is kept by reference, not copied, so changing it later
            // changes what Do applies.
            NewData = args;
            OldData = CreateUndoArgs(NewData);
        }

        MarkingDataManager Executor { get; set; }

        Dictionary<MarkingDataBase, MarkingDataBase> OldData { get; set; }

        Dictionary<MarkingDataBase, MarkingDataBase> NewData { get; set; }


        public override void Do()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            Executor.Update(NewData, TakeFileSave);
        }

        public override void Undo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            try
            {
                // Undo/Redo中にまたUIによるゴニョゴニョでPropertyChangedが呼ばれないようにフラグを立てておく
                Executor.IsExecutingUndoRedo = true;
                // Undo saves the file in the same way as Do, following TakeFileSave.
                Executor.Update(OldData, TakeFileSave);
            }
            finally
            {
                // Cleared in finally, so the flag does not stay set when Update throws.
                Executor.IsExecutingUndoRedo = false;
            }
        }

        public override void Redo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            try
            {
                // Undo/Redo中にまたUIによるゴニョゴニョでPropertyChangedが呼ばれないようにフラグを立てておく
                Executor.IsExecutingUndoRedo = true;
                // Do itself leaves the flag alone, so only calls through Redo run with it set.
                Do();
            }
            finally
            {
                Executor.IsExecutingUndoRedo = false;
            }
        }

        public override bool IsValid(IUndoableCommandValidator validator)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            if (!base.IsValid(validator)) return false;

            if (Executor == null || OldData == null || NewData == null) return false;

            if (validator != null)
            {
                foreach (var pair in NewData)
                {
                    if (!validator.IsValid(pair.Key, pair.Value)) return false;
                }
            }

            return true;
        }



        /// <summary>
        /// Builds the undo map: each key maps to a clone of its own current state, and the new
        /// values are ignored. A null input gives an empty map, and an empty map undoes nothing.
        /// </summary>
        internal static Dictionary<MarkingDataBase, MarkingDataBase> CreateUndoArgs(IDictionary<MarkingDataBase, MarkingDataBase> updateArgs)
        {
            Dictionary<MarkingDataBase, MarkingDataBase> result = new Dictionary<MarkingDataBase, MarkingDataBase>();

            if (updateArgs != null)
            {
                foreach (var pair in updateArgs)
                {
                    MarkingDataBase key = pair.Key;

                    // Undo用のkeyに基づくnewValueを作る

                    result.Add(key, key.CreateClone<MarkingDataBase>());
                }
            }

            return result;
        }
    }
}
