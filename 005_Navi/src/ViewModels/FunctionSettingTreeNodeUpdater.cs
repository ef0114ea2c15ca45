/*
 * Keeps the function-setting tree in step when backend setting objects are removed, added or
 * changed, without rebuilding the whole tree. Each public method first splits the incoming objects
 * by concrete type: counter, limit-date and lot settings. For each type it finds the top-level
 * node whose ComprisableType is exactly that type, and works only on that node's children, matched
 * by their Source. Adding and updating also keep only settings whose Parent matches the isCommon
 * flag, so common and per-file settings are handled separately. Rank and external offset nodes are
 * refreshed only on the non-common update path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// 機能設定ツリーのデータソースとしているバックエンドデータの入れ替わりに追従するクラスです。
    /// </summary>
    /// <remarks>
    /// <para>
    /// 例えば、カウンタ設定のパラメータ一時変更のように、バックエンド更新の
    /// 細かな仕様まで機能設定ツリー構築処理に含めたくない場合は、本クラスの
    /// メソッドから、バックエンドデータ入れ替わりにともなう機能設定ツリーの
    /// 更新処理を呼び出すのが良いです。
    /// </para>
    /// </remarks>
    class FunctionSettingTreeNodeUpdater
    {
        /// <summary>
        /// Lazily created singleton. The check-then-assign in GetInstance has no locking.
        /// </summary>
        private static FunctionSettingTreeNodeUpdater instance;

        private FunctionSettingTreeNodeUpdater() { }

        /// <summary>
        /// <see cref="FunctionSettingTreeNodeUpdater"/> クラスのインスタンスを取得します。
        /// </summary>
        /// <returns><see cref="FunctionSettingTreeNodeUpdater"/> クラスのインスタンス。</returns>
        public static FunctionSettingTreeNodeUpdater GetInstance() =>
            instance ?? (instance = new FunctionSettingTreeNodeUpdater());

        /// <summary>
        /// 関連する子階層の機能設定ツリーノードを削除します。
        /// </summary>
        /// <param name="nodes">機能設定ツリーのデータソース。</param>
        /// <param name="targets">削除対象のバックエンドデータ。</param>
        public void RemoveRelatedNodes(FunctionSettingTreeNodeCollection nodes, IEnumerable<MarkingDataBase> targets)
        {
            // If nodes is null, or IsNullOrEmpty reports targets as empty, nothing is removed.
            // Unlike adding and updating, removal does not filter by parent type.
            if (nodes != null && !targets.IsNullOrEmpty())
            {
                // OfType yields lazy queries, so each generic call below enumerates the original
                // targets again.
                var cntSettings = targets.OfType<FunctionCounterSetting>();
                this.RemoveRelatedNodes(nodes, cntSettings);

                var dteSettings = targets.OfType<FunctionLimitDateSetting>();
                this.RemoveRelatedNodes(nodes, dteSettings);

                var lotSettings = targets.OfType<FunctionLotSetting>();
                this.RemoveRelatedNodes(nodes, lotSettings);
            }
        }

        private void RemoveRelatedNodes<T>(FunctionSettingTreeNodeCollection nodes, IEnumerable<T> targets) where T : FunctionSettingBase
        {
            // Only the first top-level node whose ComprisableType equals typeof(T) exactly is
            // used. If no such node exists, the targets of that type are ignored.
            var parentNode = nodes.FirstOrDefault(n => n.ComprisableType == typeof(T));
            if (parentNode != null)
            {
                // Contains is evaluated against the targets sequence once for every child, so a
                // child is removed only when its Source is one of the targets.
                parentNode.RemoveChildren(n => targets.Contains(n.Source));
            }
        }

        /// <summary>
        /// 関連する子階層の機能設定ツリーノードを追加します。
        /// </summary>
        /// <param name="nodes">機能設定ツリーのデータソース。</param>
        /// <param name="targets">追加対象のバックエンドデータ。</param>
        /// <param name="isCommon">共通設定かどうか。</param>
        /// <returns>追加した機能設定ツリーノード</returns>
        public IEnumerable<FunctionSettingTreeNode> AddRelatedNodes(FunctionSettingTreeNodeCollection nodes, IEnumerable<MarkingDataBase> targets, bool isCommon)
        {
            // Always returns a list, empty when nothing was added. Counter nodes come first, then
            // limit-date nodes, then lot nodes.
            List<FunctionSettingTreeNode> result = new List<FunctionSettingTreeNode>();

            if (nodes != null && !targets.IsNullOrEmpty())
            {
                // With isCommon true, a counter whose Parent is a RootFile is kept and one whose
                // Parent is a MarkingFile is dropped; with isCommon false the reverse holds. A
                // setting with any other parent is dropped in both cases.
                var cntSettings = this.FilterByParentType<FunctionCounterSetting>(targets, isCommon);
                result.AddRange(this.AddRelatedNodes(nodes, cntSettings));

                var dteSettings = this.FilterByParentType<FunctionLimitDateSetting>(targets, isCommon);
                result.AddRange(this.AddRelatedNodes(nodes, dteSettings));

                var lotSettings = this.FilterByParentType<FunctionLotSetting>(targets, isCommon);
                result.AddRange(this.AddRelatedNodes(nodes, lotSettings));
            }

            return result;
        }

        /// <summary>
        /// Takes the non-generic IEnumerable, so any sequence can be filtered. Items not of type
        /// TResult are dropped before the parent test.
        /// </summary>
        private IEnumerable<TResult> FilterByParentType<TResult>(System.Collections.IEnumerable source, bool isCommon) where TResult : MarkingDataBase =>
            source.OfType<TResult>().Where(c => isCommon ? c.Parent is RootFile : c.Parent is MarkingFile);

        /// <summary>
        /// Returns the built nodes only when a matching parent node exists; otherwise nothing is
        /// built and an empty sequence is returned.
        /// </summary>
        private IEnumerable<FunctionSettingTreeNode> AddRelatedNodes<T>(FunctionSettingTreeNodeCollection nodes, IEnumerable<T> targets) where T : FunctionSettingBase
        {
            IEnumerable<FunctionSettingTreeNode> result = Enumerable.Empty<FunctionSettingTreeNode>();

            var parentNode = nodes.FirstOrDefault(n => n.ComprisableType == typeof(T));
            if (parentNode != null)
            {
                // The same built sequence is both attached to the parent and returned, so callers
                // get the instances that are now in the tree.
                var nodesForAdd = FunctionSettingTreeNodeBuilder.GetInstance().BuildChildrenNodes(targets);
                parentNode.AddChildren(nodesForAdd);
                result = nodesForAdd;
            }

            return result;
        }

        /// <summary>
        /// 関連する子階層の機能設定ツリーノードを更新します。
        /// </summary>
        /// <param name="nodes">機能設定ツリーのデータソース。</param>
        /// <param name="targets">更新対象のバックエンドデータ。</param>
        /// <param name="isCommon">共通設定かどうか。</param>
        public void UpdateRelatedNodes(FunctionSettingTreeNodeCollection nodes, IEnumerable<MarkingDataBase> targets, bool isCommon)
        {
            // Nothing is rebuilt for counters; only the excerpt text of their existing child nodes
            // is refreshed.
            if (nodes != null && !targets.IsNullOrEmpty())
            {
                var cntSettings = this.FilterByParentType<FunctionCounterSetting>(targets, isCommon);
                var cntNode = nodes.FirstOrDefault(n => n.ComprisableType == typeof(FunctionCounterSetting));
                if (cntNode != null)
                {
                    // Child nodes are matched by Source against the filtered counters. Counters
                    // that have no node yet are not added here.
                    var cntChildNodes = cntNode.FindChildren(n => cntSettings.Contains(n.Source));
                    foreach (var node in cntChildNodes)
                    {
                        node.UpdateExcerptedText();
                    }
                }

                // Rank and external offset settings are processed only for per-file updates. They
                // are not filtered by parent type, and only the first object of each type in
                // targets is used.
                if (!isCommon)
                {
                    var rnkSetting = targets.OfType<FunctionRankSetting>().FirstOrDefault();
                    if (rnkSetting != null)
                    {
                        // The rank node is looked up among the nodes of the collection by its
                        // Source, not by ComprisableType.
                        var rnkNode = nodes.FirstOrDefault(n => n.Source == rnkSetting);
                        if (rnkNode != null)
                        {
                            rnkNode.UpdateExcerptedText();
                            // Children are cleared and then rebuilt from the current
                            // RankConditionSettings. This way, removed or reordered conditions do
                            // not leave stale child nodes behind.
                            rnkNode.ClearChildren();
                            var childNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildChildrenNodes(rnkSetting.RankConditionSettings);
                            rnkNode.AddChildren(childNodes);
                        }
                    }

                    // Only the offset node's excerpt text is refreshed; it has no children to
                    // rebuild.
                    var ofcSetting = targets.OfType<ExternalOffsetSetting>().FirstOrDefault();
                    if (ofcSetting != null)
                    {
                        var ofcNode = nodes.FirstOrDefault(n => n.Source == ofcSetting);
                        if (ofcNode != null)
                        {
                            ofcNode.UpdateExcerptedText();
                        }
                    }
                }
            }
        }
    }
}
