/*
 * Gives derived controls one container of disposables addressed by string tags, so subscriptions
 * can be added, looked up and dropped by name and released together; the work is delegated to
 * CompositeDisposableHelper.
 */
using System;
using System.Windows.Controls;
using Livet;
using Navi.Utilities;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>UserControlの拡張クラス</summary>
    public class UserControlEx : UserControl
    {
        // 保持する破棄リソースのコンテナ
        private LivetCompositeDisposable disposables;

        public UserControlEx()
            : base()
        {  
        }

        /// <summary>タグ指定で資源を取得します。</summary>
        protected internal T GetTaggedDisposable<T>(string tag) where T : IDisposable
        {
            // The stored item is cast to T, so asking for the wrong type throws
            // InvalidCastException.
            return (T)CompositeDisposableHelper.GetTaggedDisposable(disposables, tag);
        }

        /// <summary>破棄が必要なリソースを、タグを指定してコンテナに追加します。</summary>
        protected internal void AddTaggedDisposable(string tag, IDisposable taggedTartget)
        {
            // The field is passed by ref so the helper can create or replace the container, which
            // may be null here.
            CompositeDisposableHelper.AddTaggedDisposable(ref disposables, tag, taggedTartget);
        }

        /// <summary>タグ指定でリソースを削除します（削除に伴う破棄は行われません）。</summary>
        protected internal void RemoveTaggedDisposable(string tag)
        {
            CompositeDisposableHelper.RemoveTaggedDisposable(disposables, tag);
        }

        /// <summary>登録済のすべてのリソースを破棄して、コンテナから削除します。</summary>
        protected internal void RemoveAllTaggedDisposables()
        {
            // Disposes every registered item, then drops the container, so the next
            // AddTaggedDisposable starts from null again.
            CompositeDisposableHelper.SafeDispose(disposables);
            this.disposables = null;
        }
    }
}
