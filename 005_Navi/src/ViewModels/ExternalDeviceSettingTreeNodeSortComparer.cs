/*
 * Orders settings tree nodes by ascending DisplayOrder for the collection's Sort, through one
 * lazily created shared instance.
 */
using System.Collections;
using System.Collections.Generic;

namespace Navi.ViewModels
{
    /// <summary>
    /// 外部連携デバイスの設定情報のノードのソートを行うオブジェクトのロジック実装クラス。
    /// </summary>
    /// <remarks>
    /// 純粋関数的な処理を実装しているため、シングルトンパターンで実装しています。
    /// </remarks>
    public class ExternalDeviceSettingTreeNodeSortComparer : IComparer
    {
        #region メンバフィールド
        private static System.Collections.IComparer instance;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ<br />
        /// Singletonパターンなのでこのオブジェクトをインスタンス化する方法は静的メソッド GetInstanceを使用して下さい
        /// </summary>
        private ExternalDeviceSettingTreeNodeSortComparer() { }
        #endregion
        #region GetInstance メソッド
        internal static System.Collections.IComparer GetInstance()
        {
            // Created on the first request and reused afterwards.
            if (null == instance)
                instance = new ExternalDeviceSettingTreeNodeSortComparer();
            return instance;
        }
        #endregion

        #region IComparer メンバ
        /// <summary>
        /// 2つのオブジェクトを比較し、相対的な順序を示す値を返します。値はx が yより小さい場合は負数、x が y と等しい場合は 0、x が y より大きい場合は正数です。
        /// </summary>
        /// <param name="x">比較する最初のオブジェクト</param>
        /// <param name="y">比較する 2番目のオブジェクト</param>
        /// <returns>2つのオブジェクトを比較して、どちらがソートの先頭に来るべきか定めた値。
        /// xがyよりソート順で先行する場合は負数、同値である場合は0、xがyよりソート順で後続となる場合は正数</returns>
        public int Compare(object x, object y)
        {
            // Nulls sort first: two nulls are equal, a null x comes before any y, and any x comes
            // after a null y.
            if (null == x && null == y)
                return 0;
            if (null == x)
                return -1;
            if (null == y)
                return 1;

            if (x is ExternalDeviceSettingTreeNode nodeX && y is ExternalDeviceSettingTreeNode nodeY)
            {
                // Both nodes compare by DisplayOrder alone; e.g. orders 1 and 3 give a negative
                // result so 1 comes first, and equal orders give 0.
                return Comparer<int>.Default.Compare(nodeX.DisplayOrder, nodeY.DisplayOrder);
            }

            // Any pair where either object is not a settings tree node counts as equal, which
            // leaves their relative place to the sort.
            return 0;
        }
        #endregion
    }
}
