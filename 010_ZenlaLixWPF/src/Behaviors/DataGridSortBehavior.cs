/*
 * Replaces the DataGrid's column sorting with comparers supplied per column through
 * CustomSortSettings. On a header click, the Sorting handler looks up the setting whose
 * SortMemberPath matches the column. If that setting has a comparer, the handler takes over the
 * event, toggles the column's direction and installs a DataGridSortComparer as CustomSort on the
 * items' default ListCollectionView. Columns without such a setting are left to the grid's own
 * sort. On setup, when AllowDefaultSort is true, the first setting with a member path is applied
 * in ascending order.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LmCore.Utility;
using Livet.EventListeners.WeakEvents;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Behaviors
{
	/// <summary>
	/// <see cref="DataGrid"/>の並び替えを提供する<see cref="Behavior"/>です。
	/// </summary>
	public class DataGridSortBehavior : BehaviorBase<DataGrid>
	{
		#region 依存プロパティ

		/// <summary>
		/// <see cref="DataGridCustomSortSettings"/>での定義以外での並び替えを許可する設定を行う依存関係プロパティを表します。
		/// </summary>
		public static readonly DependencyProperty AllowDefaultSortProperty =
			DependencyProperty.Register("AllowDefaultSort", typeof(bool), typeof(DataGridSortBehavior), new PropertyMetadata(false));

		/// <summary>
		/// 並び替えをカスタマイズする設定を行う依存関係プロパティを表します。
		/// </summary>
		public static readonly DependencyProperty CustomSortSettingsProperty =
			DependencyProperty.Register("CustomSortSettings", typeof(DataGridCustomSortSettings), typeof(DataGridSortBehavior), new PropertyMetadata(null));

		#endregion 依存プロパティ

		#region 初期化と終了

		/// <summary>
		/// <see cref="DataGridSortBehavior"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DataGridSortBehavior()
			: base()
		{
		}

		#endregion 初期化と終了

		#region プロパティ

		/// <summary>
		/// <see cref="DataGridCustomSortSettings"/>での定義以外での並び替えを許可するかどうかを表す値を取得または設定します。
		/// </summary>
		public bool AllowDefaultSort
		{
			get { return (bool)GetValue(DataGridSortBehavior.AllowDefaultSortProperty); }
			set { SetValue(DataGridSortBehavior.AllowDefaultSortProperty, value); }
		}

		/// <summary>
		/// 並び替えのカスタマイズ設定を取得または設定します。
		/// </summary>
		public DataGridCustomSortSettings CustomSortSettings
		{
			get { return (DataGridCustomSortSettings)GetValue(DataGridSortBehavior.CustomSortSettingsProperty); }
			set { SetValue(DataGridSortBehavior.CustomSortSettingsProperty, value); }
		}

		#endregion プロパティ

		#region 実装

		protected override void OnSetup()
		{
			DataGrid grid = this.AssociatedObject;
			if (grid != null)
			{
				this.SubscribeSortingEvent(grid);

				//初期表示時の設定列を反映する
				if ((this.AllowDefaultSort) && (grid.ItemsSource != null))
				{
					// The initial sort is applied only if ItemsSource is already set when the
					// behavior is attached.
					DataGridCustomSortSetting setting = this.GetDefaultSortSetting();
					if (setting != null)
					{
						// CustomSort exists only on ListCollectionView; for any other kind of
						// default view no initial sort is applied.
						ListCollectionView lcv = CollectionViewSource.GetDefaultView(grid.ItemsSource) as ListCollectionView;
						if (lcv != null)
						{
							// Only the view's order is set here; no column's SortDirection is
							// changed.
							lcv.CustomSort = new DataGridSortComparer(setting, ListSortDirection.Ascending);
						}
					}
				}
			}
		}

		protected override void OnCleanup()
		{
			this.RemoveAllTaggedDisposables();
		}

		#endregion 実装

		#region ヘルパメソッド

		private void SubscribeSortingEvent(DataGrid grid)
		{
			ThrowIf.Null(grid, nameof(grid));

			const string TAG = "AssociatedObject_Sorting";
			this.RemoveTaggedDisposable(TAG);

			var listener = new LivetWeakEventListener<DataGridSortingEventHandler, DataGridSortingEventArgs>(
				h => new DataGridSortingEventHandler(h),
				h => grid.Sorting += h,
				h => grid.Sorting -= h,
				this.OnSorting);
			this.AddTaggedDisposable(TAG, listener);
		}

		#endregion ヘルパメソッド

		#region 動的にバインドしたイベント ハンドラ

		private void OnSorting(object sender, DataGridSortingEventArgs e)
		{
			DataGrid grid = sender as DataGrid;
			if (grid == null)
			{
				return;
			}

			// A column with no SortMemberPath, or no matching setting with a comparer, gets null;
			// returning without setting Handled lets the grid run its own sort.
			DataGridCustomSortSetting setting = this.GetSortSetting(e.Column.SortMemberPath);
			if (setting == null)
			{
				return;
			}

			// Setting Handled stops the DataGrid from applying its own sort for this click.
			e.Handled = true;

			// Ascending becomes Descending, while Descending or no direction (null) becomes
			// Ascending: an unsorted column goes Ascending, then Descending, then Ascending.
			ListSortDirection sortDirection = ListSortDirection.Ascending;
			if (ListSortDirection.Ascending == e.Column.SortDirection)
			{
				sortDirection = ListSortDirection.Descending;
			}

			// Storing the new direction on the column drives the header arrow and the next toggle.
			e.Column.SortDirection = sortDirection;

			ListCollectionView lcv = CollectionViewSource.GetDefaultView(grid.ItemsSource) as ListCollectionView;
			if (lcv != null)
			{
				// Assigning a new comparer re-sorts the view and replaces any comparer set for
				// another column; the SortDirection of other columns is not touched.
				lcv.CustomSort = new DataGridSortComparer(setting, sortDirection);
			}
		}

		#endregion 動的にバインドしたイベント ハンドラ

		#region ヘルパ関数

		/// <summary>
		/// Each setting's path is matched against the column's path with
		/// StringHelper.CompareOrdinal, used as a yes/no match; the first match wins, so later
		/// settings with the same path are ignored, and a match without SortComparer counts as
		/// none.
		/// </summary>
		private DataGridCustomSortSetting GetSortSetting(string sortMemberPath)
		{
			if (this.CustomSortSettings == null || string.IsNullOrEmpty(sortMemberPath))
			{
				return null;
			}

			DataGridCustomSortSetting setting = this.CustomSortSettings.Where(s => StringHelper.CompareOrdinal(s.SortMemberPath, sortMemberPath)).FirstOrDefault();
			if (setting == null || setting.SortComparer == null)
			{
				return null;
			}

			return setting;
		}

		/// <summary>
		/// Takes the first setting with a non-empty path in list order; if that one has no
		/// comparer, null is returned even when a later setting has one.
		/// </summary>
		private DataGridCustomSortSetting GetDefaultSortSetting()
		{
			if (this.CustomSortSettings == null)
			{
				return null;
			}

			DataGridCustomSortSetting setting = this.CustomSortSettings.Where(s => !string.IsNullOrEmpty(s.SortMemberPath)).FirstOrDefault();
			if (setting == null || setting.SortComparer == null)
			{
				return null;
			}

			return setting;
		}

		#endregion ヘルパ関数

		#region ヘルパ クラス

		/// <summary>
		/// カスタムソートされているプロパティ同士の比較を行います。
		/// </summary>
		private class DataGridSortComparer : IComparer
		{
			private readonly DataGridCustomSortSetting setting;
			private readonly ListSortDirection sortDirection;
			/// <summary>
			/// Looked up once from the type of the first non-null x and reused for every later
			/// pair, so all items are read through that one property.
			/// </summary>
			private System.Reflection.PropertyInfo propertyInfo;

			public DataGridSortComparer(DataGridCustomSortSetting setting, ListSortDirection sortDirection)
			{
				this.setting = setting;
				this.sortDirection = sortDirection;
			}

			/// <summary>
			/// IEnumerable内の要素をソートする方法を定義する
			/// </summary>
			/// <param name="x">比較する最初のオブジェクト</param>
			/// <param name="y">比較する2番目のオブジェクト</param>
			/// <returns>比較結果</returns>
			public int Compare(object x, object y)
			{
				// Null items sort before non-null ones, and this is decided before the direction
				// is applied, so they stay first in descending order too.
				if (x == null && y == null)
				{
					return 0;
				}

				if (x == null)
				{
					return -1;
				}

				if (y == null)
				{
					return 1;
				}

				if (null == this.propertyInfo)
				{
					this.propertyInfo = x.GetType().GetProperty(this.setting.SortMemberPath);
				}

				// The member values are read by reflection and may be null even when the items are
				// not.
				var x1 = this.propertyInfo.GetValue(x, null);
				var y1 = this.propertyInfo.GetValue(y, null);

				// With IsIgnoreEmptyData, a pair where exactly one value is null keeps the
				// comparer's result unflipped in descending order. If SortComparer returns 1 for
				// (null, 5), putting empties last, descending still returns 1, so empties stay
				// last both ways.
				bool isEmptyDataCompared = false;
				if (this.setting.IsIgnoreEmptyData)
				{
					if ((x1 != null) && (y1 == null))
					{
						//x1は空ではないデータ、y1は空データのため、降順でも比較結果を反転させない
						isEmptyDataCompared = true;
					}

					if ((x1 == null) && (y1 != null))
					{
						//y1は空ではないデータ、x1は空データの場合、降順でも比較結果を反転させない
						isEmptyDataCompared = true;
					}
				}

				// The setting's comparer alone decides how the two values order, including how it
				// ranks null values when both or neither are empty.
				int result = this.setting.SortComparer.Compare(x1, y1);
				// Negating the result reverses the order for descending, except for the
				// empty-value pairs flagged above.
				if ((!isEmptyDataCompared) && ListSortDirection.Descending == this.sortDirection)
				{
					result = -result;
				}

				return result;
			}
		}

		#endregion ヘルパ クラス
	}
}
