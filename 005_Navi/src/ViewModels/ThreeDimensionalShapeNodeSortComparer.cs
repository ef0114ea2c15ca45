/*
 * Orders ThreeDimensionalShapeNode objects by DisplayOrder when child collections are sorted. A
 * null comes before any value, and any pair that is not two nodes compares equal.
 */
using System.Collections;
using System.Collections.Generic;

namespace Navi.ViewModels
{
    /// <summary>
    /// 2つのThreeDimensionalShapeNodeオブジェクトを比較するためのクラスです。
    /// </summary>
    public class ThreeDimensionalShapeNodeSortComparer : IComparer
    {
        /// <summary>
        /// Created on the first GetInstance call and shared afterwards.
        /// </summary>
        private static IComparer _instance;

        private ThreeDimensionalShapeNodeSortComparer()
        { }

        internal static IComparer GetInstance()
        { return _instance ?? (_instance = new ThreeDimensionalShapeNodeSortComparer()); }

        /// <summary>
        /// 2つのオブジェクトを比較して、それらの大小関係を示す値を返します。
        /// </summary>
        /// <param name="x">比較する最初のオブジェクト。</param>
        /// <param name="y">比較する2番目のオブジェクト。</param>
        /// <returns>xがyより小さい場合は負の値、等しい場合は0、大きい場合は正の値。</returns>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
            { return 0; }
            else if (x == null)
            { return -1; }
            else if (y == null)
            { return 1; }

            ThreeDimensionalShapeNode xNode, yNode;
            // Example: a node with the default order -1 sorts before one with order 2, and two
            // nodes with the same order compare equal.
            if (null != (xNode = x as ThreeDimensionalShapeNode))
            {
                if (null != (yNode = y as ThreeDimensionalShapeNode))
                { return Comparer<int>.Default.Compare(xNode.DisplayOrder, yNode.DisplayOrder); }
            }

            return 0;
        }
    }
}
