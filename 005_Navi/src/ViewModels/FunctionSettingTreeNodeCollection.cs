/*
 * Holds function settings tree nodes and sorts them by DisplayOrder with the shared comparer.
 */
using Navi.Utilities;

using System;

namespace Navi.ViewModels
{
    /// <summary>
    /// 加工条件一覧の加工条件の表示モデルを管理するためのコレクションを表します。
    /// </summary>
    public class FunctionSettingTreeNodeCollection
        :
        MarkingDataTreeNodeCollectionBase<FunctionSettingTreeNode>
    {
        /// <summary>
        ///  <see cref="FunctionSettingTreeNodeCollection"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        internal FunctionSettingTreeNodeCollection()
            :
            base()
        {
        }

        /// <summary>
        /// 要素の一覧を、その既定の比較子を使用して並べ替えます。
        /// </summary>
        public void Sort()
        {
            // Nulls sort first, and nodes with equal DisplayOrder compare as equal.
            this.Sort(FunctionSettingTreeNodeSortComparer.GetInstance());
        }
    }
}
