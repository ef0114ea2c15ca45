using System;

namespace Navi.ViewModels
{
    /// <summary>
    /// Abandon can arrive while a transition is still in progress, so it must not assume the page
    /// has already left.
    /// </summary>
    public interface IPageContentViewModel : IDisposable
    {
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="isDefaultPage">デフォルトのページの場合は <c>true</c>、それ以外の場合は <c>false</c></param>
        void Initialize(bool isDefaultPage);

        /// <summary>
        /// ページ遷移の直前のイベント
        /// </summary>
        /// <param name="canCancel">ページ遷移をキャンセルできる場合は <c>true</c>、それ以外の場合は <c>false</c></param>
        /// <returns>キャンセルする場合は <c>true</c>、遷移する場合や保留する場合は <c>false</c>を返します</returns>
        bool OnBeforeLeaving(bool canCancel);

        /// <summary>
        /// ページから誰もページを参照しなくなったことを通知します。（遷移の最中も含む）
        /// </summary>
        void Abandon();
    }
}
