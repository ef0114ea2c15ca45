/*
 * Makes moving one marking data item under a new parent an undoable command. The constructor
 * records two triples of (target, parent, preceding sibling): the requested destination, and the
 * target's current place, found with MoveWritingOrderCommand.GetPrevious. Do and Redo pass the
 * first triple to the manager's InsertObject, and Undo passes the second. For a MarkingObjectBase
 * target the ID is also saved, and Undo writes it back before reinserting. The command must be
 * built before the move happens, because the constructor reads where the target sits at that
 * moment.
 */
using LmCore.MarkingData;
using LmCore.Utility;

using System;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 指定したMarkingDataBaseを別の親へ移動する操作を提供する
    /// </summary>
    public class MoveInsertCommand : CommandBase
    {
        /// <summary>
        /// Do時点のMarkingObjectBaseのID
        /// </summary>
        private readonly int OldId;

        /// <summary>
        /// 指定したMarkingDataBaseを別の親へ移動する操作を提供する
        /// </summary>
        /// <param name="manager">制御構造を実質的に実行するクラス</param>
        /// <param name="target">対象となるマーキングデータ</param>
        /// <param name="newParent">挿入先の親マーキングデータ</param>
        /// <param name="previous">挿入先の親マーキングデータにおいて挿入位置の直前に位置するマーキングデータ</param>
        public MoveInsertCommand(
            MarkingDataManager manager,
            MarkingDataBase target,
            MarkingDataBase newParent,
            MarkingDataBase previous)
            : base(true)
        {
            this.Executor = manager;
            // This is read before anything moves. It is null when the target is first among its
            // parent's items or has no parent. A target at index 2 gives the item at index 1.
            var previousTarget = MoveWritingOrderCommand.GetPrevious(target);
            if (target is MarkingObjectBase targetObject)
            {
                // Only MarkingObjectBase targets carry an ID. For any other data OldId stays 0,
                // and Undo does not touch it.
                this.OldId = targetObject.ID;
            }

            this.NewArgs = new Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>(target, newParent, previous);
            // target.Parent is also read now, so a target with no parent gives a null parent in
            // the undo triple.
            this.OldArgs = new Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>(target, target.Parent, previousTarget);
        }

        /// <summary>
        /// 制御構造を実質的に実行するクラスを取得します。
        /// </summary>
        private MarkingDataManager Executor { get; set; }

        /// <summary>
        /// 適用後の引数バッファを取得します。
        /// </summary>
        private Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase> NewArgs { get; set; }

        /// <summary>
        /// 適用前の引数バッファを取得します。
        /// </summary>
        private Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase> OldArgs { get; set; }

        /// <summary>
        /// 操作を行います。
        /// </summary>
        public override void Do()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            if (this.NewArgs != null)
            {
                // Do passes true as the last InsertObject argument, while Undo and Redo pass
                // false. The other arguments have the same form in all three calls.
                this.Executor.InsertObject(this.NewArgs, true, this.TakeFileSave, true);
            }
        }

        /// <summary>
        /// 操作を取り消します。
        /// </summary>
        public override void Undo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            if (this.OldArgs != null)
            {
                if (this.OldArgs.Item1 is MarkingObjectBase obj)
                {
                    // The ID is restored before reinsertion, so the object goes back with the ID
                    // it had when the command was created, whatever it holds now.
                    obj.ID = this.OldId;
                }
                this.Executor.InsertObject(this.OldArgs, true, this.TakeFileSave, false);
            }
        }

        /// <summary>
        /// 取消しを取り消します。
        /// </summary>
        public override void Redo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            if (this.NewArgs != null)
            {
                // Redo replays the same triple as Do but with false as the last argument, so it is
                // not simply a call to Do.
                this.Executor.InsertObject(this.NewArgs, true, this.TakeFileSave, false);
            }
        }
    }
}
