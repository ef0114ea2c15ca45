/*
 * Makes a batch of marking data replacements undoable. For each (old, new) pair, the constructor
 * stores a forward triple (old, new, parent) and a reverse triple (new, old, parent) that share
 * the same parent value. Do and Redo pass the forward list to the manager's ReplaceMarkingData,
 * and Undo passes the reverse list. Both lists keep the order of updateInfos.
 */
using LmCore.MarkingData;
using LmCore.Utility;

using System;
using System.Collections.Generic;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 指定したMarkingDataBaseを差し替える操作を提供する
    /// </summary>
    public class ReplaceCommand : CommandBase
    {
        /// <summary>
        /// 指定したMarkingDataBaseを差し替える操作を提供する
        /// </summary>
        /// <param name="manager">制御構造を実質的に実行するクラス</param>
        /// <param name="updateInfos">差し替え情報</param>
        public ReplaceCommand(MarkingDataManager manager, IEnumerable<Tuple<MarkingDataBase, MarkingDataBase>> updateInfos) : base(true)
        {
            this.Executor = manager;
            this.NewArgs = new List<Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>>();
            this.OldArgs = new List<Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>>();
            // updateInfos is enumerated only once, here. An empty sequence gives empty lists, and
            // Do and Undo still pass them to ReplaceMarkingData.
            foreach (var item in updateInfos)
            {
                var old = item.Item1;
                var newData = item.Item2;
                // The same parent value goes into both triples, so undoing uses exactly the parent
                // recorded for the forward step.
                var parent = old.CreateClone<MarkingDataBase>().Parent; // クローンしたほうが安全
                this.NewArgs.Add(new Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>(old, newData, parent));
                // The first two items are swapped, so Undo replaces the new data with the old data
                // in the same way Do replaced the old data with the new.
                this.OldArgs.Add(new Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>(newData, old, parent));
            }
        }

        /// <summary>
        /// 制御構造を実質的に実行するクラスを取得します。
        /// </summary>
        private MarkingDataManager Executor { get; set; }

        /// <summary>
        /// 適用後の引数バッファを取得します。
        /// </summary>
        private IList<Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>> NewArgs { get; set; }

        /// <summary>
        /// 適用前の引数バッファを取得します。
        /// </summary>
        private IList<Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>> OldArgs { get; set; }

        /// <summary>
        /// 操作を行います。
        /// </summary>
        public override void Do()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            if (this.NewArgs != null)
            {
                // Do and Undo both pass false as the last argument, so the only difference between
                // them is which list they send.
                this.Executor.ReplaceMarkingData(this.NewArgs, this.TakeFileSave, false);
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
                this.Executor.ReplaceMarkingData(this.OldArgs, this.TakeFileSave, false);
            }
        }

        /// <summary>
        /// 取消しを取り消します。
        /// </summary>
        public override void Redo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Redo repeats Do unchanged, using the same forward list.
            this.Do();
        }
    }
}
