/*
 * Builds the root collection of the 3D shape tree from a MarkingFile. Shapes are indexed by ID in
 * ascending order. Groups are bucketed by their related shape ID, and IDs that match no shape are
 * moved to the unassignable ID. Each shape becomes a root node holding its group nodes, followed
 * by one unassigned node when such groups exist. Every node runs BeginInit, then has its children
 * and expansion set, then runs EndInit, and it is disposed if any step throws. The builder holds
 * no state and is reached through a lazily created shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="ThreeDimensionalShapeNodeCollection"/>オブジェクトを初期化を担当するクラスです。
    /// </summary>
    internal class ThreeDimensionalShapeNodeBuilder
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        private static ThreeDimensionalShapeNodeBuilder _instance;

        private ThreeDimensionalShapeNodeBuilder()
        { }

        internal static ThreeDimensionalShapeNodeBuilder GetInstance()
        { return _instance ?? (_instance = new ThreeDimensionalShapeNodeBuilder()); }

        /// <summary>
        /// 3D形状情報と、3D形状情報に紐づくデータグループ情報リストノードを作成して返します。
        /// </summary>
        /// <param name="markFile">入力データ。</param>
        /// <param name="isExpandedFlags">3D形状情報IDごとのノード展開状態。</param>
        /// <returns>3D形状情報/スキャン情報機器ノードリスト。</returns>
        internal ThreeDimensionalShapeNodeCollection BuildNodes(MarkingFile markFile, IDictionary<int, bool> isExpandedFlags)
        {
            // isExpandedFlags must contain every shape ID, and also the unassignable ID when
            // unassigned groups exist; its indexer throws for a missing key.
            ThrowIf.Null(isExpandedFlags, nameof(isExpandedFlags));

            // A null file gives a null collection, not an empty one.
            if (markFile == null)
            { return null; }

            // 使用可能な3D形状情報リストを作成
            IDictionary<int, ThreeDimensionalShape> indexedShapes = BuildIndexedShapes(markFile);

            // 3D形状情報に紐づくデータグループ情報リストを作成
            IDictionary<int, List<ObjectGroup>> indexedGroups = this.BuildIndexedGroups(markFile, indexedShapes.Keys);

            ThreeDimensionalShapeNodeCollection rootNodes = new ThreeDimensionalShapeNodeCollection();
            // Shapes come from a SortedDictionary, so root nodes are added in ascending shape ID
            // order. The unassigned node is added last, and nothing here re-sorts this collection.
            rootNodes.Update(target =>
            {
                // 登録されているすべての3D形状情報から、登録済みノードを作成
                foreach (KeyValuePair<int, ThreeDimensionalShape> pair in indexedShapes)
                {
                    int keyInt = pair.Key;

                    var groupNodes = this.BuildGroupNodes(indexedGroups, keyInt);

                    ThreeDimensionalShape shape = pair.Value;
                    bool isExpanded = isExpandedFlags[keyInt];
                    ThreeDimensionalShapeNode node = this.BuildShapeNode(shape, groupNodes, isExpanded);
                    if (null != node)
                    { target.Add(node); }
                }

                // 未登録ノードを作成
                if (0 < target.Count)
                {
                    // The unassigned node is created only when at least one shape node exists and
                    // some group fell under the unassignable ID. With no shapes at all, groups get
                    // no node.
                    int unassignableID = ThreeDimensionalShape.UnassignableId;
                    var groupNodes = this.BuildGroupNodes(indexedGroups, unassignableID);

                    if (0 < (groupNodes?.Count() ?? 0))
                    {
                        // This expansion flag is read only when the unassigned node is actually
                        // built.
                        bool isExpanded = isExpandedFlags[unassignableID];
                        ThreeDimensionalShapeNode node = this.BuildUnassignedNode(groupNodes, isExpanded);
                        if (null != node)
                        { target.Add(node); }
                    }
                }
            });

            return rootNodes;
        }

        /// <summary>
        /// 使用可能な3D形状情報リストを取得します。
        /// </summary>
        /// <param name="markFile">入力データ。</param>
        /// <returns>3D形状情報リスト。Keyは3D形状情報ID、Valueに3D形状情報が設定されます。</returns>
        internal IDictionary<int, ThreeDimensionalShape> BuildIndexedShapes(MarkingFile markFile)
        {
            ThrowIf.Null(markFile, nameof(markFile));

            // A SortedDictionary keeps shapes ordered by ID; two shapes with the same ID make Add
            // throw.
            SortedDictionary<int, ThreeDimensionalShape> allShapes = new SortedDictionary<int, ThreeDimensionalShape>();

            IEnumerable<ThreeDimensionalShape> targetShapes = markFile.FindShapes();
            foreach (ThreeDimensionalShape shape in targetShapes)
            { allShapes.Add(shape.ID, shape); }

            return allShapes;
        }

        /// <summary>
        /// 3D形状情報に紐づくデータグループ情報リストを取得します。
        /// </summary>
        /// <param name="markFile">対応する加工ファイル情報。</param>
        /// <param name="shapeIds">3D形状情報ID一覧。</param>
        /// <returns>キーは紐づけてある3D形状情報ID、値は紐づけてあるグループ情報の一覧を設定した辞書。</returns>
        internal IDictionary<int, List<ObjectGroup>> BuildIndexedGroups(MarkingFile markFile, IEnumerable<int> shapeIds)
        {
            ThrowIf.Null(markFile, nameof(markFile));
            ThrowIf.Null(shapeIds, nameof(shapeIds));

            Dictionary<int, List<ObjectGroup>> allGroups = new Dictionary<int, List<ObjectGroup>>();
            IEnumerable<ObjectGroup> targetGroups = markFile.FindGroups();
            foreach (ObjectGroup group in targetGroups)
            {
                int relatedShapeId = group.RelatedThreeDimensionalShapeId;
                // Groups whose related ID is not in shapeIds are filed under UnassignableId.
                // Example: with shapes 1 and 3, a group related to 2 lands in the unassignable
                // bucket, while one related to 3 stays under 3.
                if (!shapeIds.Contains(relatedShapeId))
                { relatedShapeId = ThreeDimensionalShape.UnassignableId; }

                // Within each bucket, groups keep the order in which FindGroups returned them.
                List<ObjectGroup> groups = allGroups.GetOrAdd(relatedShapeId, l => new List<ObjectGroup>());
                groups.Add(group);
            }

            return allGroups;
        }

        /// <summary>
        /// 指定した3D形状情報IDに紐づくデータグループ情報ノードのリストを作成します。
        /// </summary>
        /// <param name="indexedGroups">キーは紐づけてある3D形状情報ID、値は紐づけてあるグループ情報の一覧を設定した辞書。</param>
        /// <param name="shapeId">3D形状情報ID</param>
        /// <returns>作成された<see cref="ThreeDimensionalShapeNode"/>オブジェクトのリスト。</returns>
        private IEnumerable<ThreeDimensionalShapeNode> BuildGroupNodes(IDictionary<int, List<ObjectGroup>> indexedGroups, int shapeId)
        {
            // Returns null, not an empty list, for a shape without groups; BuildNodes guards this
            // with a null-conditional count.
            if (!indexedGroups.ContainsKey(shapeId))
            { return null; }

            var groupsOfShape = indexedGroups[shapeId];
            List<ThreeDimensionalShapeNode> groupNodes = new List<ThreeDimensionalShapeNode>();
            foreach (ObjectGroup group in groupsOfShape)
            {
                ThreeDimensionalShapeNode groupNode = this.BuildGroupNode(group);
                if (groupNode != null)
                { groupNodes.Add(groupNode); }
            }

            return groupNodes;
        }

        /// <summary>
        /// データグループ情報からノードを作成して返します。
        /// </summary>
        /// <param name="group">表示対象となるデータグループ情報。</param>
        /// <returns>作成された<see cref="ThreeDimensionalShapeNode"/>オブジェクト。</returns>
        private ThreeDimensionalShapeNode BuildGroupNode(ObjectGroup group)
        {
            ThrowIf.Null(group, nameof(group));

            // Groups have no children, so EndInit follows BeginInit directly. On failure the node
            // is disposed and the exception is rethrown.
            ThreeDimensionalShapeNode groupNode = new ThreeDimensionalShapeNode(group);
            try
            {
                groupNode.BeginInit();
                groupNode.EndInit();
            }
            catch
            {
                groupNode?.Dispose();
                throw;
            }

            return groupNode;
        }

        /// <summary>
        /// 3D形状情報と子要素からなるノードを作成して返します。
        /// </summary>
        /// <param name="shape">表示対象となる3D形状情報。</param>
        /// <param name="groupNodes">子要素に設定するデータグループノードの一覧。</param>
        /// <param name="isExpanded">登録済みのノードを既定展開する場合は<see langword="true"/>、展開しない場合は<see langword="false"/>。</param>
        /// <returns>作成された3D形状情報/スキャン情報機器ノードオブジェクト。</returns>
        private ThreeDimensionalShapeNode BuildShapeNode(ThreeDimensionalShape shape, IEnumerable<ThreeDimensionalShapeNode> groupNodes, bool isExpanded)
        {
            ThrowIf.Null(shape, nameof(shape));

            ThreeDimensionalShapeNode shapeNode = new ThreeDimensionalShapeNode(shape);
            try
            {
                // Children and IsExpanded are set between BeginInit and EndInit. BeginInit creates
                // the child collection that AddChildren needs, and EndInit derives HasError from
                // the children just added.
                shapeNode.BeginInit();
                {
                    shapeNode.AddChildren(groupNodes);
                    shapeNode.IsExpanded = isExpanded;
                }
                shapeNode.EndInit();
            }
            catch
            {
                shapeNode?.Dispose();
                throw;
            }

            return shapeNode;
        }

        /// <summary>
        /// 未登録用ノードを作成します。
        /// </summary>
        /// <param name="groupNodes">子要素に設定するデータグループノードの一覧。</param>
        /// <param name="isExpanded">ノードを展開している場合は<see langword="true"/>、それ以外は<see langword="false"/>。</param>
        /// <returns>作成された<see cref="ThreeDimensionalShapeNode"/>オブジェクト。</returns>
        private ThreeDimensionalShapeNode BuildUnassignedNode(IEnumerable<ThreeDimensionalShapeNode> groupNodes, bool isExpanded)
        {
            // The parameterless constructor makes this node unassigned, so it gets no icon, an
            // empty index and an empty item name.
            ThreeDimensionalShapeNode shapeNode = new ThreeDimensionalShapeNode();
            try
            {
                shapeNode.BeginInit();
                {
                    shapeNode.AddChildren(groupNodes);
                    shapeNode.IsExpanded = isExpanded;
                }
                shapeNode.EndInit();
            }
            catch
            {
                shapeNode?.Dispose();
                throw;
            }

            return shapeNode;
        }
    }
}
