/*
 * Lets a DataGrid cell enter edit mode on the first click. A left-button press focuses the clicked
 * editable cell and selects it, or selects its row in full-row mode. A cell's Selected event,
 * routed up to the grid, then starts editing. When the grid prepares the editor, a combo box gets
 * its drop-down opened, or a text box gets its text selected. Closing that drop-down commits the
 * row. Each subscription is stored under a string tag, so subscribing again replaces the old one
 * and cleanup disposes them all.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LmCore.Utility;
using Livet;
using Livet.EventListeners.WeakEvents;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Behaviors
{
	/// <summary>
	/// <see cref="DataGrid"/>のワンクリック編集を提供する<see cref="Behavior"/>です。
	/// </summary>
	public class DataGridSingleClickEditBehavior : BehaviorBase<DataGrid>
	{
		#region 初期化と終了

		/// <summary>
		/// <see cref="DataGridSingleClickEditBehavior"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DataGridSingleClickEditBehavior()
			: base()
		{
		}

		#endregion 初期化と終了

		#region 実装

		/// <summary>
		/// Subscriptions are made only when a grid is attached; a null AssociatedObject leaves the
		/// behavior inert.
		/// </summary>
		protected override void OnSetup()
		{
			DataGrid grid = this.AssociatedObject;
			if (grid != null)
			{
				this.SubscribeCellSelectedEvent(grid);
				this.SubscribePreviewMouseDownEvent(grid);
				this.SubscribePreparingCellForEditEvent(grid);
			}
		}

		/// <summary>
		/// Disposing every tagged entry detaches all handlers, including a combo box DropDownClosed
		/// listener still pending from an unfinished edit.
		/// </summary>
		protected override void OnCleanup()
		{
			this.RemoveAllTaggedDisposables();
		}

		#endregion 実装

		#region ヘルパメソッド

		private void SubscribeCellSelectedEvent(DataGrid grid)
		{
			ThrowIf.Null(grid, nameof(grid));

			const string TAG = "AssociatedObject_CellSelected";
			// Removing the tag first disposes any earlier subscription, so a second call never
			// leaves two handlers attached.
			this.RemoveTaggedDisposable(TAG);

			// AddHandler on the grid receives the Selected event bubbling up from any
			// DataGridCell, and is held strongly, unlike the weak listeners used for the other
			// events.
			grid.AddHandler(DataGridCell.SelectedEvent, new RoutedEventHandler(this.OnCellSelected));
			// Removal builds a new delegate for the same method and instance, which compares equal
			// to the one added, so the original handler is detached.
			this.AddTaggedDisposable(TAG, new AnonymousDisposable(() => grid.RemoveHandler(DataGridCell.SelectedEvent, new RoutedEventHandler(this.OnCellSelected))));
		}

		private void SubscribePreviewMouseDownEvent(DataGrid grid)
		{
			ThrowIf.Null(grid, nameof(grid));

			const string TAG = "AssociatedObject_PreviewMouseLeftButtonDown";
			this.RemoveTaggedDisposable(TAG);

			// The weak listener attaches when constructed and detaches when the tagged entry is
			// disposed.
			var listener = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
				h => new MouseButtonEventHandler(h),
				h => grid.PreviewMouseLeftButtonDown += h,
				h => grid.PreviewMouseLeftButtonDown -= h,
				this.OnPreviewMouseLeftButtonDown);
			this.AddTaggedDisposable(TAG, listener);
		}

		private void SubscribePreparingCellForEditEvent(DataGrid grid)
		{
			ThrowIf.Null(grid, nameof(grid));

			const string TAG = "AssociatedObject_PreparingCellForEdit";
			this.RemoveTaggedDisposable(TAG);

			var listener = new LivetWeakEventListener<EventHandler<DataGridPreparingCellForEditEventArgs>, DataGridPreparingCellForEditEventArgs>(
				h => new EventHandler<DataGridPreparingCellForEditEventArgs>(h),
				h => grid.PreparingCellForEdit += h,
				h => grid.PreparingCellForEdit -= h,
				this.OnPreparingCellForEdit);
			this.AddTaggedDisposable(TAG, listener);
		}

		private void SubscribeDropDownClosedEvent(ComboBox cbx)
		{
			// One fixed tag means only the combo box of the current edit is watched; a new one
			// replaces the previous listener.
			const string TAG = "EditingComboBox_DropDownClosed";
			this.RemoveTaggedDisposable(TAG);
			// Passing null only drops the current listener, which is how
			// OnEditingComboBoxDropDownClosed unsubscribes.
			if (cbx != null)
			{
				var listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => new EventHandler(h),
					h => cbx.DropDownClosed += h,
					h => cbx.DropDownClosed -= h,
					this.OnEditingComboBoxDropDownClosed);
				this.AddTaggedDisposable(TAG, listener);
			}
		}

		#endregion ヘルパメソッド

		#region 動的にバインドしたイベント ハンドラ

		/// <summary>
		/// Reached whenever a cell becomes selected, including by the mouse handler below; cells
		/// already editing or read-only are skipped so BeginEdit is not repeated.
		/// </summary>
		private void OnCellSelected(object sender, RoutedEventArgs e)
		{
			DataGrid grid = sender as DataGrid;
			if (grid != null)
			{
				// OriginalSource is the cell that raised the event, while sender is the grid the
				// handler is attached to.
				DataGridCell cell = e.OriginalSource as DataGridCell;
				if ((cell != null) && !cell.IsEditing && !cell.IsReadOnly)
				{
					grid.BeginEdit(e);
				}
			}
		}

		/// <summary>
		/// Runs in the tunnelling phase, before the cell handles the press itself, so focus and
		/// selection are in place on the first click.
		/// </summary>
		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DataGrid grid = sender as DataGrid;
			if (grid != null)
			{
				// The click usually lands on an element inside the cell, so the visual tree is
				// walked up to find the cell.
				DataGridCell cell = this.GetAncestorCell(e.OriginalSource as DependencyObject);
				if ((cell != null) && !cell.IsEditing && !cell.IsReadOnly)
				{
					if (!cell.IsFocused)
					{
						cell.Focus();
					}

					// In the cell-based selection modes the cell itself is selected; in FullRow
					// mode selection is per row, so the containing row is selected instead.
					if (grid.SelectionUnit != DataGridSelectionUnit.FullRow)
					{
						if (!cell.IsSelected)
						{
							cell.IsSelected = true;
						}
					}
					else
					{
						DataGridRow row = this.GetAncestorRow(cell);
						if (row != null && !row.IsSelected)
						{
							row.IsSelected = true;
						}
					}
				}
			}
		}

		private void OnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
		{
			if (e.EditingElement != null)
			{
				// The editing element may be the editor itself or a container around it, hence the
				// cast first and then a descendant search.
				ComboBox cbx = e.EditingElement as ComboBox ?? e.EditingElement.GetDescendantFromType<ComboBox>();
				if (cbx != null)
				{
					// Opening the drop-down right away lets a value be picked without another
					// click; its closing is then watched to commit.
					cbx.IsDropDownOpen = true;
					this.SubscribeDropDownClosedEvent(cbx);
				}
				else
				{
					// A TextBox is looked for only when no ComboBox was found.
					TextBox tbx = e.EditingElement as TextBox ?? e.EditingElement.GetDescendantFromType<TextBox>();
					if (tbx != null)
					{
						// With all text selected, typing replaces the existing value.
						tbx.SelectAll();
					}
				}
			}
		}

		private void OnEditingComboBoxDropDownClosed(object sender, EventArgs e)
		{
			// Unsubscribing first makes this handler run at most once per combo box edit.
			this.SubscribeDropDownClosedEvent(null);

			DataGrid grid = this.AssociatedObject;
			if (grid != null)
			{
				// Commits the whole row and exits edit mode, so the chosen item is written as soon
				// as the drop-down closes.
				grid.CommitEdit(DataGridEditingUnit.Row, exitEditingMode: true);
			}
		}

		#endregion 動的にバインドしたイベント ハンドラ

		#region ヘルパ関数

		/// <summary>
		/// Returns o when it is already a cell, otherwise the nearest ancestor cell, or null when
		/// there is none.
		/// </summary>
		private DataGridCell GetAncestorCell(DependencyObject o)
		{
			return o as DataGridCell ?? o.GetAncestorFromType<DataGridCell>();
		}

		private DataGridRow GetAncestorRow(DependencyObject o)
		{
			return o as DataGridRow ?? o.GetAncestorFromType<DataGridRow>();
		}

		#endregion ヘルパ関数
	}
}
