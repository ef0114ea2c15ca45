/*
 * Makes a change in an item's position among its siblings undoable. The constructor builds two
 * one-entry dictionaries that map the target to a preceding item. The forward one uses the
 * requested item, and the reverse one uses the item now before the target, found by GetPrevious.
 * Do and Redo send the forward map to the manager's MoveWritingOrder, and Undo sends the reverse
 * map. GetPrevious is static and internal, so MoveInsertCommand also uses it to record an item's
 * place before moving it.
 */
using LmCore.MarkingData;
using LmCore.Utility;

using System.Collections.Generic;
using System.Linq;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 指定したマーキングデータを指定した基準マーキングデータに対して、特定の順で挿入する操作を提供する
    /// </summary>
    public class MoveWritingOrderCommand : CommandBase
    {
        /// <summary>
        /// 指定したマーキングデータを指定した基準マーキングデータに対して、特定の順で挿入する操作を提供する
        /// </summary>
        /// <param name="manager">制御構造を実質的に実行するクラス</param>
        /// <param name="target">操作対象のマーキングデータ</param>
        /// <param name="previous">指定したマーキングデータを挿入する基準のマーキングデータ</param>
        public MoveWritingOrderCommand(MarkingDataManager manager, MarkingDataBase target, MarkingDataBase previous)
            : base(true)
        {
            this.Executor = manager;
            // This must be read at construction, before Do moves the target. Read later, it would
            // give the new position instead of the one to return to.
            var previousTarget = GetPrevious(target);
            this.NewArgs = new Dictionary<MarkingDataBase, MarkingDataBase>() { { target, previous } };
            // A null value here means the target was first under its parent, or had no parent at
            // all.
            this.OldArgs = new Dictionary<MarkingDataBase, MarkingDataBase>() { { target, previousTarget } };
        }

        /// <summary>
        /// 制御構造を実質的に実行するクラスを取得します。
        /// </summary>
        private MarkingDataManager Executor { get; set; }

        /// <summary>
        /// 適用後の引数バッファを取得します。
        /// </summary>
        private Dictionary<MarkingDataBase, MarkingDataBase> NewArgs { get; set; }

        /// <summary>
        /// 適用前の引数バッファを取得します。
        /// </summary>
        private Dictionary<MarkingDataBase, MarkingDataBase> OldArgs { get; set; }

        /// <summary>
        /// マーキングデータの親に属する指定したマーキングデータ直前のマーキングデータを取得する
        /// </summary>
        /// <param name="data">基準となるマーキングデータ</param>
        /// <returns>基準となるマーキングデータが最上位の要素の場合、戻り値はnull。</returns>
        internal static MarkingDataBase GetPrevious(MarkingDataBase data)
        {
            MarkingDataBase previous = null;
            if (data != null && data.Parent != null)
            {
                // Items is copied into a list of MarkingDataBase so that IndexOf can be used. If
                // data is not found, IndexOf gives -1, ind becomes -2, and previous stays null.
                var ind = data.Parent.Items.Cast<MarkingDataBase>().ToList().IndexOf(data);
                ind--;
                // A target at index 0 gives -1, so the result is null. At index 3, the item at
                // index 2 is returned.
                if (0 <= ind)
                {
                    previous = data.Parent.Items[ind];
                }
            }
            // Null comes back for null data, for a parentless item, for the first child, and for
            // data missing from its parent's items.
            return previous;
        }

        /// <summary>
        /// 操作を行います。
        /// </summary>
        public override void Do()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            if (this.NewArgs != null)
            {
                this.Executor.MoveWritingOrder(this.NewArgs, true, this.TakeFileSave);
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
                this.Executor.MoveWritingOrder(this.OldArgs, true, this.TakeFileSave);
            }
        }

        /// <summary>
        /// 取消しを取り消します。
        /// </summary>
        public override void Redo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Unlike MoveInsertCommand, Redo here does exactly what Do does.
            this.Do();
        }
    }
}
