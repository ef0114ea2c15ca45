using Navi.Utilities;
using Navi.ViewModels;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーキング情報のノードの階層構造を表す基底のViewModelのクラスです。
    /// </summary>
    /// <typeparam name="TNodeType">ノードの型。</typeparam>
    public abstract class MarkingDataTreeNodeCollectionBase<TNodeType> :
        DispatcherCollectionEx<TNodeType> where TNodeType : MarkingDataTreeNodeBase
    {
        /// <summary>
        /// <see cref="MarkingDataTreeNodeCollectionBase&lt;TNodeType&gt;" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected MarkingDataTreeNodeCollectionBase()
        {
        }
    }
}
