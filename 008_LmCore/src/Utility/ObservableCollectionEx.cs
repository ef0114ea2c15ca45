/*
 * Wraps ObservableCollection so that a batch of edits raises a single Reset notice, and so that
 * the items' own property changes surface as one collection-level event. _updateCount nests
 * BeginUpdate/EndUpdate pairs. While it is above zero, OnCollectionChanged and OnPropertyChanged
 * drop their notices and only record that something changed. The range methods bracket their work
 * in such a pair, so each of them costs listeners one Reset. Every add, replace or remove passes
 * through the overridden InsertItem, SetItem, RemoveItem or ClearItems, which attach or detach the
 * item's PropertyChanged handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// An observable collection that can hold back its notices during a batch of changes
    /// (BeginUpdate/EndUpdate, then one Reset notice), changes ranges at once, searches a sorted
    /// list and forwards the property changes of its items as ItemPropertyChanged.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>, INotifyItemPropertyChanged, ISupportUpdate
    {
        private int _updateCount;
        /// <summary>
        /// Set when a collection notice is held back during an update, and cleared when the
        /// outermost EndUpdate raises the Reset.
        /// </summary>
        private bool _changedWhileUpdating;

        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> collection)
            : base(collection ?? Enumerable.Empty<T>())
        {
            // The base constructor copies the items without calling InsertItem, so they are
            // subscribed here; a null collection gives an empty list.
            foreach (var item in this)
            {
                Subscribe(item);
            }
        }

        public event EventHandler<ItemPropertyChangedEventArgs> ItemPropertyChanged;

        /// <summary>
        /// True between the first BeginUpdate and its matching EndUpdate.
        /// </summary>
        public bool IsUpdating => 0 < _updateCount;

        public void BeginUpdate()
        {
            _updateCount++;
        }

        /// <summary>
        /// The last EndUpdate raises one Reset notice when anything changed meanwhile.
        /// </summary>
        public void EndUpdate()
        {
            // An EndUpdate without a matching BeginUpdate is ignored, so the count never goes
            // below zero.
            if (_updateCount == 0) return;
            _updateCount--;
            if (_updateCount == 0 && _changedWhileUpdating)
            {
                _changedWhileUpdating = false;
                // The count is already zero here, so these notices pass through; they replace the
                // ones dropped during the update.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public int BinarySearch(T item) => BinarySearch(item, Comparer<T>.Default);

        public int BinarySearch(T item, IComparer<T> comparer)
        {
            // Searches the backing list directly, so the list must already be sorted by the same
            // comparer. A miss returns the complement of the insert position: searching 4 in [1,
            // 3, 5] gives ~2, which is -3.
            return ((List<T>)Items).BinarySearch(item, comparer ?? Comparer<T>.Default);
        }

        public void AddRange(IEnumerable<T> collection) => InsertRange(Count, collection);

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            BeginUpdate();
            try
            {
                // The input is copied first, so passing this collection itself does not change it
                // mid-enumeration. The rising index keeps input order: inserting [a, b] at 1 into
                // [x, y] gives [x, a, b, y].
                foreach (var item in (collection ?? Enumerable.Empty<T>()).ToArray())
                {
                    InsertItem(index++, item);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public void RemoveRange(int index, int count)
        {
            BeginUpdate();
            try
            {
                for (int i = 0; i < count; i++)
                {
                    // Later items shift down after each removal, so the same index is removed
                    // count times: RemoveRange(1, 2) on [a, b, c, d] leaves [a, d].
                    RemoveItem(index);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Replaces the whole content with <paramref name="collection"/>.
        /// </summary>
        public void ReInitialize(IEnumerable<T> collection)
        {
            // Copied before ClearItems, so a source that reads from this collection still yields
            // its old items.
            var items = (collection ?? Enumerable.Empty<T>()).ToArray();
            BeginUpdate();
            try
            {
                ClearItems();
                foreach (var item in items)
                {
                    InsertItem(Count, item);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Subscribe(item);
        }

        protected override void SetItem(int index, T item)
        {
            Unsubscribe(this[index]);
            base.SetItem(index, item);
            Subscribe(item);
        }

        protected override void RemoveItem(int index)
        {
            Unsubscribe(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                Unsubscribe(item);
            }
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (IsUpdating)
            {
                // Individual Add, Remove and Replace notices are dropped here; listeners get the
                // Reset from EndUpdate instead.
                _changedWhileUpdating = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (IsUpdating) return;
            base.OnPropertyChanged(e);
        }

        private void Subscribe(T item)
        {
            if (item is INotifyPropertyChanged notifier)
            {
                // An item held twice is subscribed twice, so each of its property changes raises
                // ItemPropertyChanged twice until one copy is removed.
                notifier.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void Unsubscribe(T item)
        {
            if (item is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender passed on is the item that changed; a null event argument gives a null
            // property name.
            ItemPropertyChanged?.Invoke(this, new ItemPropertyChangedEventArgs(sender, e?.PropertyName));
        }
    }
}
