/*
 * Mirrors a DataGrid's selection into the list bound to SelectedItems. On each SelectionChanged,
 * the list is rebuilt in the grid's item order when KeepSortedIndex is true. Otherwise it is
 * patched with the event's added and removed items. The changes are wrapped in
 * BeginUpdate/EndUpdate when the list implements ISupportUpdate. Sync runs one way only: changes
 * made to the bound list are not pushed back to the grid.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Livet.EventListeners.WeakEvents;

using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// データグリッドの選択アイテム同期の振る舞いクラス
    /// </summary>
    public class DataGridSelectedItemsBehavior : BehaviorBase<DataGrid>
    {
        #region プロパティ定義

        /// <summary>
        /// <see cref="DataGridSelectedItemsBehavior"/> の依存関係プロパティの定義
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(
                nameof(SelectedItems),
                typeof(IList),
                typeof(DataGridSelectedItemsBehavior),
                new PropertyMetadata(null)
                );

        /// <summary>
        /// <see cref="DataGridSelectedItemsBehavior.SelectedItems"/> 依存関係プロパティにより表示されているプロパティ
        /// </summary>
        public IList? SelectedItems
        {
            get => (IList?)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// <see cref="DataGridSelectedItemsBehavior"/> の依存関係プロパティの定義
        /// </summary>
        public static readonly DependencyProperty KeepSortedIndexProperty =
            DependencyProperty.Register(
                nameof(KeepSortedIndex),
                typeof(bool),
                typeof(DataGridSelectedItemsBehavior),
                new PropertyMetadata(false)
                );

        /// <summary>
        /// <see cref="DataGridSelectedItemsBehavior.KeepSortedIndex"/> 依存関係プロパティにより表示されているプロパティ
        /// </summary>
        public bool KeepSortedIndex
        {
            get => (bool)GetValue(KeepSortedIndexProperty);
            set => SetValue(KeepSortedIndexProperty, value);
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="DataGridSelectedItemsBehavior"/> クラスのデフォルト コンストラクタ
        /// </summary>
        public DataGridSelectedItemsBehavior()
        {
            // 空
        }

        #endregion //コンストラクタ

        #region メソッド

        /// <summary>派生振る舞い初期化</summary>
        protected override void OnSetup()
        {
            var element = AssociatedObject;
            if (element != null)
            {
                // Subscribing before UnselectAll matters, because the deselection raises
                // SelectionChanged and previously selected rows are then taken out of the bound
                // list through the handler.
                SubscribeSelectionChangedEvent(element);

                // NOTE: SelectedItems同期設定時に設定とDataGrid側の選択項目が不一致を起こすので事前に非選択にしておく
                element.UnselectAll();
            }
        }

        /// <summary>派生振る舞い終了</summary>
        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        /// <summary>DataGridの選択アイテム変更通知イベントの購読</summary>
        /// <param name="grid">対象のグリッド</param>
        private void SubscribeSelectionChangedEvent(DataGrid grid)
        {
            ThrowIf.Null(grid, nameof(grid));

            var key = "AssociatedObject_SelectionChanged";
            RemoveTaggedDisposable(key);

            var taggedEvent = new LivetWeakEventListener<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                h => new SelectionChangedEventHandler(h.Invoke),
                h => grid.SelectionChanged += h,
                h => grid.SelectionChanged -= h,
                OnSelectionChanged);
            AddTaggedDisposable(key, taggedEvent);
        }
        #endregion

        #region イベント定義

        /// <summary>
        /// イベント：グリッドの選択通知発火
        /// </summary>
        /// <param name="sender">事象発信者</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without a bound list there is nothing to sync.
            if (SelectedItems == null) { return; }

            // Null when the list doesn't implement ISupportUpdate, in which case changes are
            // applied one at a time without batching.
            var isu = SelectedItems as ISupportUpdate;
            try
            {
                isu?.BeginUpdate();

                if (KeepSortedIndex)
                {
                    // 選択アイテムをデータセットの順序で整列してセットする
                    if (sender is not DataGrid grid) { return; }
                    // The list is cleared and refilled in grid order: with Items [A, B, C] and a
                    // selection made as C then A, the indexes 2 and 0 put the list in the order
                    // [A, C].
                    SelectedItems.Clear();
                    if (grid.SelectedItems != null && 0 < grid.SelectedItems.Count)
                    {
                        var sortedItems = grid.SelectedItems
                            .Cast<object>()
                            .OrderBy(o => grid.Items.IndexOf(o))
                            .ToArray();
                        foreach (var item in sortedItems)
                        {
                            SelectedItems.Add(item);
                        }
                    }
                }
                else
                {
                    // 選択アイテムを追加および削除
                    if (e.AddedItems != null && 0 < e.AddedItems.Count)
                    {
                        // The list is patched in place, adding before removing, so its order
                        // follows selection order rather than grid order.
                        foreach (var item in e.AddedItems)
                        {
                            SelectedItems.Add(item);
                        }
                    }
                    if (e.RemovedItems != null && 0 < e.RemovedItems.Count)
                    {
                        foreach (var item in e.RemovedItems)
                        {
                            SelectedItems.Remove(item);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the return when sender isn't a DataGrid, so each
                // BeginUpdate is matched by an EndUpdate.
                isu?.EndUpdate();
            }
        }

        #endregion // イベント定義
    }
}
