/*
 * Wraps an observable list and re-raises its CollectionChanged, PropertyChanged and
 * ItemPropertyChanged events on a chosen WPF Dispatcher, with this wrapper as sender. This lets a
 * list that is changed from a worker thread be bound to UI elements. Every list member casts the
 * source to the interface it needs at call time and forwards the call. When the source lacks that
 * interface, the member returns a neutral value (false, -1, 0, null or default) or does nothing.
 * The public constructors build an ObservableCollectionEx on DispatcherHelper.UIDispatcher, the
 * private one checks the source and subscribes to its events, and Abandon removes those
 * subscriptions.
 */
using System;
using System.Linq;
using System.Reflection.Emit;
using System.Windows;
using System.Linq.Expressions;
using System.Windows.Threading;
using System.Collections.Generic;
using LmCore.Utility;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Livet;

namespace Navi.Utilities{
    /// <summary>
    /// ディスパッチャを指定可能なコレクションです。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DispatcherCollectionEx<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IList, ICollection, INotifyCollectionChanged, INotifyPropertyChanged, INotifyItemPropertyChanged, ISupportUpdate
    {
        // 内包コレクション
        private readonly INotifyCollectionChanged _source;

        /// <summary>
        /// ObservableCollectionEx&lt;T&gt;ベースのDispatcherCollectionExの新しいインスタンスを作成します。
        /// </summary>
        public DispatcherCollectionEx()
            : this(new ObservableCollectionEx<T>(), DispatcherHelper.UIDispatcher)
        {
        }

        /// <summary>
        /// ObservableCollectionEx&lt;T&gt;ベースのDispatcherCollectionExの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="collection">最初に対象となるコレクション</param>
        public DispatcherCollectionEx(IEnumerable<T> collection)
            : this(new ObservableCollectionEx<T>(collection), DispatcherHelper.UIDispatcher)
        {
        }

        /// <summary>
        /// DispatcherCollectionExの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="collection">対象となるコレクション。IList&lt;T&gt;、INotifyPropertyChangedの実装が必要です。</param>
        /// <param name="dispatcher">ディスパッチャ</param>
        /// <exception cref="ArgumentNullException">collection が null です。</exception>
        /// <exception cref="ArgumentException">対象となるコレクションに、IList&lt;T&gt;。INotifyPropertyChangedのいずれかがない</exception>
        private DispatcherCollectionEx(INotifyCollectionChanged collection, Dispatcher dispatcher)
        {
            // 必須条件チェック
            if (collection == null) throw new ArgumentNullException("collection");
            // IList<T> is required so the generic list members below always have a target. The
            // ArgumentException carries no message.
            if (!(collection is IList<T>)) throw new ArgumentException();
            // INotifyPropertyChanged is required, and SubscribeEvents relies on it to forward the
            // source's property changes.
            if (!(collection is INotifyPropertyChanged)) throw new ArgumentException();

            // データソースを特定
            this._source = collection;

            // 初期値設定
            this.Dispatcher = dispatcher;
            // This is read on every marshalled event, so changing it later affects later
            // notifications. The same priority is used for all three kinds of event.
            this.CollectionChangedDispatcherPriority = DispatcherPriority.Normal;
            // Subscription comes last, after Dispatcher is set, because the handlers read
            // Dispatcher as soon as the source raises anything.
            this.SubscribeEvents();
        }

        #region プロパティ

        /// <summary>
        /// 現在のDispatcherを取得・設定します。
        /// </summary>
        public Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// CollectionChangedのDispatcPriorityを取得・設定します。
        /// </summary>
        public DispatcherPriority CollectionChangedDispatcherPriority { get; set; }

        #endregion

        #region IList

        /// <summary>
        /// The source need not implement the non-generic IList and ICollection, so each of these
        /// members falls back to a neutral value when the cast fails instead of throwing.
        /// </summary>
        bool IList.IsFixedSize
        {
            get
            {
                var target = this._source as IList;
                if (target == null) return false;
                return target.IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                var target = this._source as IList;
                if (target == null) return false;
                return target.IsReadOnly;
            }
        }

        /// <summary>
        /// Without a non-generic IList source, reading yields null and writing is silently ignored.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                var target = this._source as IList;
                if (target == null) return null;
                return target[index];
            }
            set
            {
                var target = this._source as IList;
                if (target == null) return;
                target[index] = value;
            }
        }

        /// <summary>
        /// -1 follows the IList convention for an item that was not added.
        /// </summary>
        int IList.Add(object value)
        {
            var target = this._source as IList;
            if (target == null) return -1;
            return target.Add(value);
        }

        bool IList.Contains(object value)
        {
            var target = this._source as IList;
            if (target == null) return false;
            return target.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            var target = this._source as IList;
            if (target == null) return -1;
            return target.IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            var target = this._source as IList;
            if (target == null) return;
            target.Insert(index, value);
        }

        void IList.Remove(object value)
        {
            var target = this._source as IList;
            if (target == null) return;
            target.Remove(value);
        }

        #endregion

        #region ICollection
        bool ICollection.IsSynchronized
        {
            get
            {
                var target = this._source as ICollection;
                if (target == null) return false;
                return target.IsSynchronized;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                var target = this._source as ICollection;
                if (target == null) return null;
                return target.SyncRoot;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            var target = this._source as ICollection;
            if (target == null) return;
            target.CopyTo(array, index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            var target = this._source as IEnumerable;
            if (target == null) return null;
            return target.GetEnumerator();
        }
        #endregion
        
        #region IList<T>

        /// <summary>
        /// The constructor requires IList&lt;T&gt;, which includes ICollection&lt;T&gt;. So this
        /// cast, and those in the other IList&lt;T&gt; and ICollection&lt;T&gt; members, always
        /// succeeds and their fallback branches are not reached.
        /// </summary>
        public T this[int index]
        {
            get
            {
                var target = this._source as IList<T>;
                if (target == null) return default(T);
                return target[index];
            }
            set
            {
                var target = this._source as IList<T>;
                if (target == null) return;
                target[index] = value;
            }
        }

        public int IndexOf(T item)
        {
            var target = this._source as IList<T>;
            if (target == null) return -1;
            return target.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            var target = this._source as IList<T>;
            if (target == null) return;
            target.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            var target = this._source as IList<T>;
            if (target == null) return;
            target.RemoveAt(index);
        }

        #endregion

        #region ICollection<T>

        public int Count
        {
            get
            {
                var target = this._source as ICollection<T>;
                if (target == null) return 0;
                return target.Count;
            }
        }

        bool ICollection<T>.IsReadOnly
        {
            get
            {
                var target = this._source as ICollection<T>;
                if (target == null) return false;
                return target.IsReadOnly;
            }
        }

        /// <summary>
        /// Writes through the wrapper change the source. The source's own CollectionChanged then
        /// comes back through OnCollectionChangedInternal, and the wrapper raises nothing by
        /// itself.
        /// </summary>
        public void Add(T item)
        {
            var target = this._source as ICollection<T>;
            if (target == null) return;
            target.Add(item);
        }

        public void Clear()
        {
            var target = this._source as ICollection<T>;
            if (target == null) return;
            target.Clear();
        }

        public bool Contains(T item)
        {
            var target = this._source as ICollection<T>;
            if (target == null) return false;
            return target.Contains(item);
        }

        public void CopyTo(T[] array, int index)
        {
            var target = this._source as ICollection<T>;
            if (target == null) return;
            target.CopyTo(array, index);
        }

        public bool Remove(T item)
        {
            var target = this._source as ICollection<T>;
            if (target == null) return false;
            return target.Remove(item);
        }

        #endregion

        #region IEnumerable<T>

        public IEnumerator<T> GetEnumerator()
        {
            var target = this._source as Collection<T>;
            // CollectionバッキングだったらGetEnumeratorを使用します。
            // 主にForeachで使われるのでMove不可のタイミングがありえることを考慮
            // （この結果、これがnullってもゆるされる。）
            return target == null ? null : target.GetEnumerator();
        }

        #endregion

        #region MoveableCollectionBase メソッド等（レア由来のやつ）

        /// <summary>
        /// This works only when the source derives from ObservableCollection&lt;T&gt;. Any other
        /// source leaves the order unchanged without an error.
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            var target = this._source as ObservableCollection<T>;
            if (target == null) return;
            target.Move(oldIndex, newIndex);
        }

        #endregion

        #region ObservableCollectionExBase メソッド等（追加分）

        /// <summary>
        /// The members in this region need an ObservableCollectionEx&lt;T&gt; source. With any
        /// other source they return false or -1, or do nothing.
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                var target = this._source as ObservableCollectionEx<T>;
                if (target == null) return false;
                return target.IsUpdating;
            }
        }

        /// <summary>
        /// Without an ObservableCollectionEx&lt;T&gt; source this returns -1. Otherwise the result
        /// is whatever the source's BinarySearch gives.
        /// </summary>
        public int BinarySearch(T item)
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return -1;
            return target.BinarySearch(item);
        }

        public int BinarySearch(T item, IComparer<T> comparer)
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return -1;
            return target.BinarySearch(item, comparer);
        }

        /// <summary>
        /// The wrapper keeps no update state of its own. BeginUpdate and EndUpdate go to the
        /// source, and IsUpdating reads the state back from there.
        /// </summary>
        public void BeginUpdate()
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return;
            target.BeginUpdate();
        }

        public void EndUpdate()
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return;
            target.EndUpdate();
        }

        /// <summary>
        /// The source carries out range operations, and the notifications it raises for them reach
        /// listeners through the forwarding handlers below.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return;
            target.AddRange(collection);
        }

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return;
            target.InsertRange(index, collection);
        }

        public void ReInitialize(IEnumerable<T> collection)
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return;
            target.ReInitialize(collection);
        }

        public void RemoveRange(int index, int count)
        {
            var target = this._source as ObservableCollectionEx<T>;
            if (target == null) return;
            target.RemoveRange(index, count);
        }
        #endregion

        #region イベント仲介処理

        // 内包先のイベントを受け取る処理をまとめたもの
        private void SubscribeEvents()
        {
            // The constructor rejects a null source and _source is readonly, so this guard never
            // returns early.
            if (_source == null)
            {
                return;
            }
            // メインコレクションのイベント
            this._source.CollectionChanged += this.OnCollectionChangedInternal;
            var sourceToNotify = this._source as INotifyPropertyChanged;
            if (sourceToNotify != null)
            {
                // The constructor check guarantees INotifyPropertyChanged, so this subscription is
                // always made.
                sourceToNotify.PropertyChanged += this.OnPropertyChangedInternal;
            }

            // アイテムのプロパティ変更イベント
            var source = this._source as INotifyItemPropertyChanged;
            // Item-level notifications are optional and are forwarded only when the source
            // provides them.
            if (source != null)
            {
                source.ItemPropertyChanged += this.OnItemPropertyChangedInternal;
            }
        }

        // データソースを切り離す前に、内部イベントの購読を解除する。
        internal void Abandon()
        {
            // Mirrors SubscribeEvents handler for handler. Afterwards the source no longer holds
            // delegates to this wrapper and events stop being forwarded, but list calls still
            // reach the source.
            if (_source == null)
            {
                return;
            }
            // メインコレクションのイベント
            _source.CollectionChanged -= this.OnCollectionChangedInternal;
            var sourceToNotify = this._source as INotifyPropertyChanged;
            if (sourceToNotify != null)
            {
                sourceToNotify.PropertyChanged -= this.OnPropertyChangedInternal;
            }

            // アイテムのプロパティ変更イベント
            var source = this._source as INotifyItemPropertyChanged;
            if (source != null)
            {
                source.ItemPropertyChanged -= this.OnItemPropertyChangedInternal;
            }
        }
        #endregion

        #region 仲介用のイベント処理

        private void OnCollectionChangedInternal(object sender, NotifyCollectionChangedEventArgs e)
        {
            // CheckAccess is false on any thread other than the dispatcher's. Invoke is
            // synchronous, so the thread that changed the source waits until all listeners have
            // handled the event. The lambda captures e and passes it on unchanged.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(this.CollectionChangedDispatcherPriority, (Action) (() => this.OnCollectionChanged(e)));
            }
            else
            {
                // Already on the dispatcher thread, so listeners run directly on the caller's
                // stack.
                this.OnCollectionChanged(e);
            }
        }

        private void OnPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                // Property changes, and item property changes below, use the same
                // CollectionChangedDispatcherPriority as collection changes.
                this.Dispatcher.Invoke(this.CollectionChangedDispatcherPriority, (Action) (() => this.OnPropertyChanged(e)));
            }
            else
            {
                this.OnPropertyChanged(e);
            }
        }

        private void OnItemPropertyChangedInternal(object sender, ItemPropertyChangedEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(this.CollectionChangedDispatcherPriority, (Action)(() => this.OnItemPropertyChanged(e)));
            }
            else
            {
                this.OnItemPropertyChanged(e);
            }
        }

        #endregion

        #region 各インターフェースイベント

        /// <summary>
        /// field: NonSerialized applies to the delegate field behind each field-like event, so
        /// subscribers are not serialized along with the object.
        /// </summary>
        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        public event EventHandler<ItemPropertyChangedEventArgs> ItemPropertyChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // The handler is copied to a local so that an unsubscribe on another thread between
            // the null check and the call cannot leave a null delegate to invoke. Listeners
            // receive this wrapper as sender, not the source.
            var handler = this.CollectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnItemPropertyChanged(ItemPropertyChangedEventArgs args)
        {
            var handler = this.ItemPropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion
    }
}
