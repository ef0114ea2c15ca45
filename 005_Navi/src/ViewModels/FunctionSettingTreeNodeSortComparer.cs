using System.Collections;
using System.Collections.Generic;

namespace Navi.ViewModels
{
    /// <summary>
    /// 加工条件一覧の加工条件の表示モデルを比較するためのメソッドを提供します。
    /// </summary>
    public class FunctionSettingTreeNodeSortComparer
        :
        IComparer
    {
        /// <summary>
        /// このクラスのインスタンスを表します。
        /// </summary>
        private static IComparer instance;

        /// <summary>
        /// <see cref="FunctionSettingTreeNodeSortComparer"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        private FunctionSettingTreeNodeSortComparer()
        {
        }

        /// <summary>
        /// このクラスのインスタンスを取得します。
        /// </summary>
        /// 
        /// <returns>
        /// このクラスのインスタンスを返します。
        /// </returns>
        internal static IComparer GetInstance()
        {
            // The comparer is created on first use and the same instance is reused afterwards.
            return instance ?? (instance = new FunctionSettingTreeNodeSortComparer());
        }

        /// <summary>
        /// 2 つのオブジェクトをソートするメソッドを比較します。
        /// </summary>
        /// 
        /// <param name="x">
        /// 比較する 1 番目のオブジェクト
        /// </param>
        /// <param name="y">
        /// 比較する 2 番目のオブジェクト
        /// </param>
        /// 
        /// <returns>
        /// x が y より小さい場合は、0 未満の値。<br/>
        /// x が y と等しい場合は、0。<br/>
        /// x が y より大きい場合は、0 より大きい値。
        /// </returns>
        public int Compare(object x, object y)
        {
            // Nulls sort before every node, and two nulls are equal.
            if (x == null
                &&
                y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            if (x is FunctionSettingTreeNode vmx
                &&
                y is FunctionSettingTreeNode vmy)
            {
                // Only DisplayOrder is compared, so nodes with the same order compare as equal.
                return Comparer<int>.Default.Compare(vmx.DisplayOrder, vmy.DisplayOrder);
            }
            // Any pair that is not two nodes compares as equal.
            return 0;
        }
    }
}
