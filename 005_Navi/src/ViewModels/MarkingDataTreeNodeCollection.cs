/*
 * The child collection for marking tree nodes, with a Sort that orders nodes by their WritingOrder
 * using one shared comparer instance.
 */
using System.Collections;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーキング情報のノードの階層構造を表すViewModelのクラスです。
    /// </summary>
    public class MarkingDataTreeNodeCollection : MarkingDataTreeNodeCollectionBase<MarkingDataTreeNode>
    {
        internal MarkingDataTreeNodeCollection()
        {
        }

        /// <summary>
        /// <see cref="MarkingDataTreeNode.WritingOrder"/>を基に昇順に並び替えを行います。
        /// </summary>
        public void Sort()
        {
            // Hands the shared comparer to the base collection's comparer-taking Sort.
            this.Sort(MarkingDataTreeNodeSortComparer.GetInstance());
        }
    }

    /// <summary>
    /// <see cref="MarkingDataTreeNode.WritingOrder"/>を基に比較を行うクラス。
    /// </summary>
    public class MarkingDataTreeNodeSortComparer : IComparer
    {
        private static IComparer _instance = null;

        private MarkingDataTreeNodeSortComparer() { }

        internal static IComparer GetInstance()
        {
            // The instance is created on the first call and reused after that.
            return _instance ?? (_instance = new MarkingDataTreeNodeSortComparer());
        }

        public int Compare(object x, object y)
        {
            // Nulls sort before any non-null item.
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }
            else
            {
                // When either item is not a MarkingDataTreeNode, the pair counts as equal.
                if (x is MarkingDataTreeNode a &&
                    y is MarkingDataTreeNode b)
                {
                    // Ascending by WritingOrder: orders 2 and 5 give a negative result, and an
                    // unread order of -1 sorts before 0.
                    return System.Collections.Generic.Comparer<int>.Default.Compare(a.WritingOrder, b.WritingOrder);
                }
            }
            return 0;
        }
    }
}
