namespace Navi.ViewModels
{
    /// <summary>
    /// Passed to IWindowClosedHandler.WindowClosed; None is first, so an unset reason defaults to
    /// it.
    /// </summary>
    internal enum CloseReason
    {
        None,

        /// <summary>
        /// 閉じる要求があり、UIで何かしらの操作に基づいて閉じている場合
        /// </summary>
        FromRequest,

        /// <summary>
        /// 閉じる要求はないが、別のウインドウを開く/表示するタイミングで、閉じるタイミングを伸ばした
        /// </summary>
        OpenNew,

        /// <summary>
        /// ページ遷移のタイミングで閉じられた
        /// </summary>
        PageNavigated,

        /// <summary>
        /// ソフトの強制終了など
        /// </summary>
        Force,

        /// <summary>
        /// The user asked the window to close (its view model raised the close request): the
        /// same reason as <see cref="FromRequest"/>.
        /// </summary>
        User = FromRequest,
    }
}
