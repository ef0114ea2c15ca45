using System;

namespace Navi.Utilities
{
    /// <summary>
    /// Navigation host whose requests may fail to create a page; completion is raised as a separate
    /// event.
    /// </summary>
    public interface ICancelableNavigation
    {
        event EventHandler<NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>
        /// 指定された型のページに遷移することを要求します。
        /// </summary>
        /// <param name="itemType">遷移先のページの型</param>
        /// <returns>遷移先のページが生成された場合は <c>true</c>、それ以外の場合は <c>false</c> を返します。</returns>
        bool RequestNavigate(Type itemType);
    }
}
