/*
 * Keeps an observable list of child nodes for an owning MarkingDataBase and wires each element
 * into the owner's tree. Inserting an element makes the owner its parent, registers the element's
 * ID with the nearest ItemBase and subscribes to its notification events. Removing or clearing
 * undoes these steps. Element notifications and the collection's own change notifications are
 * forwarded to the owner's Raise methods, so changes bubble up the tree, except those sent by
 * cloned elements. After binary deserialization the parent links and subscriptions, which are not
 * serialized, are rebuilt. Internal flags let callers skip ID registration, event hookup or change
 * notifications during bulk operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LmCore.MarkingData
{
    public abstract partial class MarkingDataBase
    {
        /// <summary>
        /// データコンテナ
        /// </summary>
        [Serializable]
        public class MarkingDataCollection<T> : ObservableCollection<T>
                                              , IEnumerable<T>
                                              where T : MarkingDataBase
        {
            /// <summary>
            /// IDの登録スキップフラグ
            /// </summary>
            [NonSerialized] private bool isSkipIdRegistration = false;

            /// <summary>
            /// イベントの登録スキップフラグ
            /// </summary>
            [NonSerialized] private bool isSkipEventRegistration = false;

            /// <summary>
            /// CollectionChangedの抑制フラグ
            /// </summary>
            [NonSerialized]
            private bool _suppressRaiseCollectionChanged;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="owner">オーナー</param>
            protected MarkingDataCollection(MarkingDataBase owner)
            {
                // The owner becomes the parent of every inserted element and the receiver of every
                // forwarded notification. It stays set until Cleanup clears it.
                Owner = owner;
            }

            /// <summary>
            /// IDの登録をスキップするかどうかの設定と取得を行います
            /// </summary>
            internal bool IsSkipIdRegistration
            {
                get { return isSkipIdRegistration; }
                set { isSkipIdRegistration = value; }
            }

            /// <summary>
            /// イベントの登録をスキップするかどうかの設定と取得を行います
            /// </summary>
            internal bool IsSkipEventRegistration
            {
                get { return isSkipEventRegistration; }
                set { isSkipEventRegistration = value; }
            }

            /// <summary>
            /// CollectionChangedの実行を抑止するかどうかの設定と取得を行います
            /// </summary>
            internal bool SuppressRaiseCollectionChanged
            {
                get { return _suppressRaiseCollectionChanged; }
                // internal にすることでライブラリ外部から活性・非活性ができない) 
                set { _suppressRaiseCollectionChanged = value; }
            }

            /// <summary>
            /// オーナーの設定と取得を行います
            /// </summary>
            public MarkingDataBase Owner { get; set; }

            /// <summary>
            /// アイテムの集合を返す反復子
            /// </summary>
            IEnumerator<T> IEnumerable<T>.GetEnumerator()
            {
                // Yields the elements of the underlying Items list in order.
                foreach (T item in this.Items)
                {
                    yield return item;
                }
            }

            /// <summary>
            /// アイテムの集合を返す反復子
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                // An explicit interface implementation is not reachable by simple name, so this
                // call resolves to the public Collection<T>.GetEnumerator rather than recursing
                // into itself.
                return this.GetEnumerator();
            }

            /// <summary>
            /// 要素挿入
            /// </summary>
            /// <param name="index">要素を挿入する位置のインデックス</param>
            /// <param name="item">挿入対象のアイテム（データ）</param>
            protected override void InsertItem(int index, T item)
            {
                // The parent must be set first because Register reads the element's Parent to find
                // the ItemBase that records its ID. With a null parent nothing would be
                // registered.
                item.SetParent(Owner);
                Register(item);
                // base.InsertItem raises the change notification through the OnCollectionChanged
                // override below, so the owner hears of the insertion before SetEvent hooks up the
                // element's own events.
                base.InsertItem(index, item);
                SetEvent(item);
            }

            /// <summary>
            /// 要素削除
            /// </summary>
            /// <param name="index">取り除く要素のインデックス</param>
            protected override void RemoveItem(int index)
            {
                T item = this[index];
                // Release must run before the parent is cleared, since it reads the element's
                // Parent to find the ItemBase holding the ID.
                Release(item);
                item.SetParent(null);
                ClearEvent(item);
                base.RemoveItem(index);
            }

            /// <summary>
            /// 全要素削除
            /// </summary>
            protected override void ClearItems()
            {
                // Each element is released, unparented and unhooked in the same order as in
                // RemoveItem before base.ClearItems empties the list and raises a single Reset
                // notification.
                foreach (T item in this.Items)
                {
                    Release(item);
                    item.SetParent(null);
                    ClearEvent(item);
                }
                base.ClearItems();
            }

            /// <summary>
            /// デシリアライズ時のイベント
            /// </summary>
            /// <param name="context">コンテキスト情報</param>
            [OnDeserialized()]
            private void OnDeserialized(StreamingContext context)
            {
                // The parent field and event subscriptions of the elements are not serialized, so
                // they are rebuilt here. If Owner is null after deserialization, the elements are
                // left without parent or handlers.
                if (Owner != null)
                {
                    foreach (T item in this.Items)
                    {
                        item.SetParent(Owner);
                        Register(item);
                        SetEvent(item);
                    }
                }
            }

            /// <summary>
            /// IDの登録
            /// </summary>
            /// <param name="data">データ</param>
            private void Register(MarkingDataBase data)
            {
                // The skip flag applies only to registration; Release below runs regardless of it.
                if (IsSkipIdRegistration)
                {
                    return;
                }

                // 親が BaseItem なら 登録
                if (data != null
                    && data.Parent != null)
                {
                    ItemBase item;
                    // An element directly under an ItemBase is registered with that item.
                    if ((item = data.Parent as ItemBase) != null)
                    {
                        item.Register(data);
                    }
                    else
                    {
                        // SettingBaseならItemBaseを探して登録する
                        SettingBase setting;
                        if ((setting = data.Parent as SettingBase) != null)
                        {
                            // For an element under a SettingBase, GetParent searches upward
                            // starting at the setting itself and returns the first ItemBase found.
                            // If none is found the element is not registered.
                            ItemBase parentitem = setting.GetParent<ItemBase>();

                            if (parentitem != null)
                            {
                                parentitem.Register(data);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// IDの解除
            /// </summary>
            /// <param name="data">データ</param>
            private void Release(MarkingDataBase data)
            {
                // 親が BaseItem なら 解除
                if (data != null
                    && data.Parent != null)
                {
                    ItemBase item;
                    if ((item = data.Parent as ItemBase) != null)
                    {
                        item.Release(data);
                    }
                    else
                    {
                        //SettingBaseならItemBaseを探して処理を行う
                        SettingBase setting;
                        if ((setting = data.Parent as SettingBase) != null)
                        {
                            // Mirrors Register: the ID is released from the same ItemBase that
                            // Register would choose for the element's current parent.
                            ItemBase parentitem = setting.GetParent<ItemBase>();

                            if (parentitem != null)
                            {
                                parentitem.Release(data);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// 各要素へイベント適用
            /// </summary>
            private void SetEvent(T item)
            {
                // Elements are left unsubscribed when the skip flag is set or when there is no
                // owner to forward to.
                if (IsSkipEventRegistration)
                {
                    return;
                }
                if (this.Owner == null)
                {
                    return;
                }

                // Each subscription uses the same instance method that ClearEvent removes, so the
                // removal there matches the delegate added here.
                item.HasErrorChanged += OnItemHasErrorChanged;
                item.PropertyErrorsChanged += OnItemPropertyErrorsChanged;
                item.CollectionChanged += OnItemCollectionChanged;
                item.PropertyChanged += OnItemPropertyChanged;
                item.EndPropertiesChanged += OnItemEndPropertiesChanged;
                item.InstanceErrorChanged += OnItemInstanceErrorChanged;
                item.InstanceWarningChanged += OnItemInstanceWarningChanged;
            }

            /// <summary>
            /// 各要素へイベント解除
            /// </summary>
            private void ClearEvent(T item)
            {
                // Removing a handler that was never added has no effect, so elements inserted
                // while event registration was skipped can pass through here unharmed.
                if (this.Owner == null)
                {
                    return;
                }

                item.HasErrorChanged -= OnItemHasErrorChanged;
                item.PropertyErrorsChanged -= OnItemPropertyErrorsChanged;
                item.CollectionChanged -= OnItemCollectionChanged;
                item.PropertyChanged -= OnItemPropertyChanged;
                item.EndPropertiesChanged -= OnItemEndPropertiesChanged;
                item.InstanceErrorChanged -= OnItemInstanceErrorChanged;
                item.InstanceWarningChanged -= OnItemInstanceWarningChanged;
            }

            /// <summary>
            /// コレクション構造に対する変更がUI層から呼び出された際に、ハンドリングを行う
            /// </summary>
            /// <param name="e">変更元</param>
            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                // While suppressed, neither the owner nor this collection's own subscribers
                // receive the notification.
                if (SuppressRaiseCollectionChanged)
                {
                    return;
                }

                // コレクションの変更をオーナーに伝える
                Owner?.RaiseCollectionChanged(this, e);

                // The owner has already been told, with this collection as sender; only now does
                // the base call notify the collection's own subscribers.
                base.OnCollectionChanged(e);
            }

            /// <summary>
            /// 要素にエラーとして取得されたプロパティの有無の更新が通知されたときのハンドラ
            /// </summary>
            /// <param name="sender">送信元</param>
            /// <param name="e">イベント引数</param>
            private void OnItemHasErrorChanged(object sender, EventArgs e)
            {
                // クローンを行ったときは通知を行わない
                var marking = sender as MarkingDataBase;
                // Clone copies the event fields, so a clone would otherwise report through the
                // original's subscriptions; its notifications are dropped here.
                if (marking != null && marking.isCloned) return;
                // The original sender is passed on, so listeners higher in the tree can tell which
                // node changed.
                Owner?.RaiseHasErrorChanged(sender);
            }

            /// <summary>
            /// 要素にエラーとして取得されたプロパティエラーの更新が通知されたときのハンドラ
            /// </summary>
            /// <param name="sender">送信元</param>
            /// <param name="e">イベント引数</param>
            private void OnItemPropertyErrorsChanged(object sender, PropertyChangedEventArgs e)
            {
                // クローンを行ったときは通知を行わない
                var marking = sender as MarkingDataBase;
                if (marking != null && marking.isCloned) return;
                // Only the property name is forwarded; the owner builds new event arguments from
                // it.
                Owner?.RaisePropertyErrorsChanged(sender, e.PropertyName);
            }

            /// <summary>
            /// 要素のコレクション要素の変更が通知されたときのハンドラ
            /// </summary>
            /// <param name="sender">送信元</param>
            /// <param name="e">イベント引数</param>
            private void OnItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // クローンを行ったときは通知を行わない
                var marking = sender as MarkingDataBase;
                if (marking != null && marking.isCloned) return;
                Owner?.RaiseCollectionChanged(sender, e);
            }

            /// <summary>
            /// 要素のプロパティ値の変更が通知されたときのハンドラ
            /// </summary>
            /// <param name="sender">送信元</param>
            /// <param name="e">イベント引数</param>
            private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // クローンを行ったときは通知を行わない
                var marking = sender as MarkingDataBase;
                if (marking != null && marking.isCloned) return;
                // The event arguments are forwarded unchanged, so extended arguments carrying old
                // and new values survive the trip up the tree.
                Owner?.RaisePropertyChanged(sender, e);
            }

            /// <summary>
            /// プロパティ値の一括更新が終了したことを通知されたときのハンドラ
            /// </summary>
            /// <param name="sender">送信元</param>
            /// <param name="e">イベント引数</param>
            private void OnItemEndPropertiesChanged(object sender, EventArgs e)
            {
                // クローンを行ったときは通知を行わない
                var marking = sender as MarkingDataBase;
                if (marking != null && marking.isCloned) return;
                Owner?.RaiseEndPropertiesChanged(sender);
            }

            /// <summary>
            /// 要素のデータの整合性エラーが変更されたことが通知されたときのハンドラ
            /// </summary>
            /// <param name="sender">送信元</param>
            /// <param name="e">イベント引数</param>
            private void OnItemInstanceErrorChanged(object sender, EventArgs e)
            {
                // クローンを行ったときは通知を行わない
                var marking = sender as MarkingDataBase;
                if ((marking != null) && marking.isCloned) return;
                Owner?.RaiseInstanceErrorChanged(sender);
            }

            /// <summary>
            /// 要素のデータの整合性警告が変更されたことが通知されたときのハンドラ
            /// </summary>
            /// <param name="sender">送信元</param>
            /// <param name="e">イベント引数</param>
            private void OnItemInstanceWarningChanged(object sender, EventArgs e)
            {
                // クローンを行ったときは通知を行わない
                var marking = sender as MarkingDataBase;
                if (marking != null && marking.isCloned) return;
                Owner?.RaiseInstanceWarningChanged(sender);
            }

            /// <summary>
            /// コレクションの要素を他のコレクションに転写
            /// </summary>
            /// <param name="dst">転写先のコレクション</param>
            /// <param name="addAction">追加処理</param>
            /// <remarks>この関数実施時は転写先のCollectionChangedの通知を抑止する</remarks>
            internal void SilentCopyItemsTo(MarkingDataCollection<T> dst, Action<T> addAction)
            {
                // Nothing happens, and the destination's flag is left untouched, when the
                // destination or the action is null or this collection is empty.
                if (dst != null && addAction != null && 0 < this.Count)
                {
                    try
                    {
                        // addAction decides how each element reaches dst. While the flag is on,
                        // dst raises no CollectionChanged for those additions, either to its owner
                        // or to its own subscribers.
                        dst.SuppressRaiseCollectionChanged = true;

                        foreach (var data in this)
                        {
                            addAction(data);
                        }

                        dst.SuppressRaiseCollectionChanged = false;
                    }
                    catch
                    {
                        // The flag is reset before rethrowing, so a failure in addAction does not
                        // leave dst silenced. On either path the flag ends up false.
                        dst.SuppressRaiseCollectionChanged = false;
                        throw;
                    }
                }
            }

            /// <summary>
            /// コレクションの要素を破棄
            /// </summary>
            /// <param name="cleanupItem">コレクション要素の破棄方法</param>
            internal void Cleanup(Action<T> cleanupItem)
            {
                // cleanupItem runs on each element while it is still parented and subscribed, and
                // is skipped if null. Clear then releases, unparents and unhooks every element
                // through ClearItems.
                if (0 < this.Count)
                {
                    if (cleanupItem != null)
                    {
                        foreach (var item in this)
                        {
                            cleanupItem(item);
                        }
                    }
                    // Clear must run before Owner is cleared, because ClearEvent returns early
                    // when Owner is null and would leave the handlers attached. Owner is cleared
                    // even when the collection was already empty.
                    this.Clear();
                }

                // オーナーとの関連を解除する
                this.Owner = null;
            }
        }

    }

}
