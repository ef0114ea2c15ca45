using System.Collections;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 3D形状/スキャン情報機器設定ノードのコレクションを表すクラスです。
    /// </summary>
    public class ThreeDimensionalShapeNodeCollection : MarkingDataTreeNodeCollectionBase<ThreeDimensionalShapeNode>
    {
        /// <summary>
        /// Initializes a new instance of the ThreeDimensionalShapeNodeCollection class.
        /// </summary>
        internal ThreeDimensionalShapeNodeCollection()
        { }

        /// <summary>
        /// 本要素に格納される要素を、対応する各値に基づいて<see cref="IComparer"/>インスタンスを使用して並べ替えます。
        /// </summary>
        public void Sort()
        {
            // Orders the nodes by DisplayOrder through the shared comparer.
            DispatcherCollectionExtensionMethods.Sort(this, ThreeDimensionalShapeNodeSortComparer.GetInstance());
        }
    }
}
