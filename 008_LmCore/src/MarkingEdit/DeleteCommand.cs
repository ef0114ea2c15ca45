/*
 * Deletes a set of marking objects through MarkingDataManager and keeps what Undo needs to put
 * them back. The constructor does two things before anything is removed. It maps each target to
 * its parent, which is what Do passes to the manager. It also groups the targets by parent and
 * records each one's index in that parent's Items or Settings list, which is what Undo passes back
 * for reinsertion. Redo just runs Do again. The indexes are read from the parent's lists as they
 * stand when the command is built, so the command must be created before the removal happens.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    public class DeleteCommand : CommandBase
    {
        //マーキングデータ管理オブジェクト
        private MarkingDataManager Executor { get; set; }

        //元データ保持のための辞書
        private Dictionary<MarkingDataBase, MarkingDataBase> RemoveTargets { get; set; }

        //アンドゥ時に戻すためのデータを保持する
        private List<RemovedMarkingDataContainer> RemovedTargets { get; set; }

        public DeleteCommand(MarkingDataManager manager, IEnumerable<MarkingDataBase> targets, bool needSave)
            : base(needSave)
        {
            Executor = manager;

            //元データ保持
            RemoveTargets = new Dictionary<MarkingDataBase, MarkingDataBase>();
            // The same target given twice makes Dictionary.Add throw ArgumentException, so targets
            // must be distinct.
            foreach (MarkingDataBase target in targets)
            {
                RemoveTargets.Add(target, target.Parent);
            }

            //削除前のデータ保持
            GenerateRemovedTargets(targets);
        }

        public override void Do()
        {
            LogWriter.Write(TraceEventType.Information);
            Executor.RemoveObject(RemoveTargets, TakeFileSave);
        }

        public override void Undo()
        {
            LogWriter.Write(TraceEventType.Information);
            Executor.InsertRemovedData(RemovedTargets, TakeFileSave);
        }

        public override void Redo()
        {
            LogWriter.Write(TraceEventType.Information);
            Do();
        }

        /// <summary>
        /// undoするときのために削除対象を保持しておく
        /// </summary>
        /// <param name="targets"></param>
        private void GenerateRemovedTargets(IEnumerable<MarkingDataBase> targets)
        {
            RemovedTargets = new List<RemovedMarkingDataContainer>();

            // Targets without a parent are still removed by Do but get no record here for Undo.
            var targetList = targets.Where(t => t.Parent != null);
            var grouped = targetList.GroupBy(t => t.Parent, t => t);
            foreach (var item in grouped)
            {
                var parent = item.Key;

                // One container per distinct parent. For example, three targets under two parents
                // yield two containers.
                var container = new RemovedMarkingDataContainer(parent);

                foreach (var t in item)
                {
                    ItemBase itemBase;
                    if ((itemBase = t as ItemBase) != null)
                    {
                        // Key is the item's position in the parent's Items at this moment. For
                        // example, the third item is stored under 2.
                        int idx = parent.Items.IndexOf(itemBase);
                        container.Items.Add(idx, itemBase);
                    }
                    else
                    {
                        // Targets that are neither ItemBase nor SettingBase get no record.
                        SettingBase setting;
                        if ((setting = t as SettingBase) != null)
                        {
                            int idx = parent.Settings.IndexOf(setting);
                            container.Settings.Add(idx, setting);
                        }
                    }
                }

                RemovedTargets.Add(container);
            }
        }
    }

    /// <summary>
    /// Per-parent undo record: position-to-object maps for removed items and removed settings, kept
    /// apart because they live in different parent lists.
    /// </summary>
    internal class RemovedMarkingDataContainer
    {
        public MarkingDataBase Parent { get; private set; }
        public Dictionary<int, MarkingDataBase> Items { get; private set; }
        public Dictionary<int, MarkingDataBase> Settings { get; private set; }

        public RemovedMarkingDataContainer(MarkingDataBase parent)
        {
            this.Parent = parent;
            this.Items = new Dictionary<int, MarkingDataBase>();
            this.Settings = new Dictionary<int, MarkingDataBase>();
        }
    }
}
