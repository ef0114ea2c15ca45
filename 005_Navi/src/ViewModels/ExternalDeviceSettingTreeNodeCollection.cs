/*
 * Holds child and root collections for settings tree nodes. Sort orders the nodes by ascending
 * DisplayOrder through the shared comparer, so AddChildren can add nodes in any order.
 */
using System;
using Navi.Utilities;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// 外部連携デバイスの設定情報のツリー表示で使用するノードのViewModelのコレクション
    /// </summary>
    public class ExternalDeviceSettingTreeNodeCollection : MarkingDataTreeNodeCollectionBase<ExternalDeviceSettingTreeNode>
    {
        #region コンストラクタ
        internal ExternalDeviceSettingTreeNodeCollection()
        {
        }
        #endregion

        public void Sort()
        {
            this.Sort<ExternalDeviceSettingTreeNode>(ExternalDeviceSettingTreeNodeSortComparer.GetInstance());
        }
    }
}
