/*
 * Holds a combo box's item list and current selection as an ObservableObject. The list can be set
 * only inside the assembly, while the selection can be set from anywhere, and both setters go
 * through SetPropertyValue. When disposed, it walks the items as T and disposes each one that
 * implements IDisposable, so disposable items put into ItemsSource are ended by this object.
 */
namespace Navi.Utilities
{
    using System;
    using System.Linq;
    using LmCore.Utility;
    using LmData;
    using System.Collections;
    using System.Collections.Generic;

    public class ComboBoxInfo<T> : ObservableObject
    {
        /// <summary>項目リスト</summary>
        private IEnumerable itemsSource;
        /// <summary>選択されているリスト項目</summary>
        private T selectedItem;

        /// <summary>
        /// 項目リストを取得します。
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return this.itemsSource; }
            internal set { this.SetPropertyValue(value, ref this.itemsSource); }
        }

        /// <summary>
        /// 選択されているリスト項目を取得します。
        /// </summary>
        public T SelectedItem
        {
            get { return this.selectedItem; }
            set { this.SetPropertyValue(value, ref this.selectedItem); }
        }

        /// <summary>
        /// 指定した Dispose フラグに基づいて、メンバー変数に対して Dispose を実行する。
        /// </summary>
        /// <param name="disposing">Dispose フラグ</param>
        protected override void Dispose(bool disposing)
        {
            // Once disposed is set, later calls do nothing, so a call with disposing true that
            // follows one with false disposes no items.
            if (this.disposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    // T が IDisposable を実装している場合に Dispose する。
                    var itemsSourceList = this.itemsSource?.Cast<T>().ToList();
                    // If an element is not a T, the ToList above has already thrown before any
                    // item is disposed, and the catch below just marks the instance disposed.
                    if (itemsSourceList != null && 0 < itemsSourceList.Count)
                    {
                        var itemsSourceArray = itemsSourceList.ToArray();
                        itemsSourceList.Clear();
                        foreach (var item in itemsSourceArray)
                        {
                            var disposable = item as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                    }
                }

                // Set for both values of disposing, so only the first call ever gets a chance to
                // dispose the items.
                this.disposed = true;
            }
            catch
            {
                // 廃棄済みのため、そのままでOK。
                this.disposed = true;
            }
        }
    }
}
