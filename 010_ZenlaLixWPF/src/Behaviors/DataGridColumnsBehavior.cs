/*
 * Rebuilds a DataGrid's columns from the ColumnSettings list, creating one DataGridTemplateColumn
 * per setting. Widths, resizing and sorting come from the setting or, where the setting leaves
 * them null, from the grid's defaults. OnSetup builds at once when the grid already has an
 * ItemsSource; otherwise it waits for ItemsSource through a property-descriptor hook that
 * OnCleanup removes. Depending on the setting's mode, cell templates come from the setting, from a
 * per-cell selector, or from a factory that inspects the ItemsSource element type. After each
 * rebuild, a deferred pass re-applies every column width.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ZenlaLix.WPF.Utilities;

using Livet.EventListeners.WeakEvents;

using LmCore.Utility;
using System.Windows.Data;
using System.ComponentModel;
using Livet;
using System.Windows.Threading;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// データグリッドの列制御の振る舞いクラス
    /// </summary>
    public class DataGridColumnsBehavior : BehaviorBase<DataGrid>
    {
        #region プロパティ定義

        /// <summary>
        /// <see cref="DataGridColumnsBehavior"/> の依存関係プロパティの定義
        /// </summary>
        public static readonly DependencyProperty ColumnSettingsProperty =
            DependencyProperty.Register(
                nameof(ColumnSettings),
                typeof(DataGridColumnSettings),
                typeof(DataGridColumnsBehavior),
                new PropertyMetadata(null)
                );

        /// <summary>
        /// <see cref="DataGridColumnsBehavior.ColumnSettings"/> 依存関係プロパティにより表示されているプロパティ
        /// </summary>
        public DataGridColumnSettings ColumnSettings
        {
            get => (DataGridColumnSettings)GetValue(ColumnSettingsProperty);
            set => SetValue(ColumnSettingsProperty, value);
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="DataGridColumnsBehavior"/> クラスのデフォルト コンストラクタ
        /// </summary>
        public DataGridColumnsBehavior()
        {
            // 空
        }

        #endregion //コンストラクタ

        #region メソッド

        /// <summary>派生振る舞い初期化</summary>
        protected override void OnSetup()
        {
            var grid = AssociatedObject;
            if (grid == null || grid.Columns == null) { return; }

            // NOTE : ItemsSourceが設定されている場合、イベント購読が発行されないので先に列生成する
            if (grid.ItemsSource != null)
            {
                // No ItemsSource hook is registered in this branch, so a later replacement of
                // ItemsSource does not rebuild the columns.
                RefreshColumns();
            }
            else
            {
                var key = "AssociatedObject_ItemsSourceChanged";
                RemoveTaggedDisposable(key);

                var descriptor = DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
                // Not a weak subscription; the anonymous disposable is what detaches it, so it
                // stays until OnCleanup runs.
                descriptor.AddValueChanged(grid, AssociatedObject_ItemsSourceChanged);
                AddTaggedDisposable(key, new AnonymousDisposable(() =>
                {
                    descriptor.RemoveValueChanged(grid, AssociatedObject_ItemsSourceChanged);
                }));
            }
        }

        private void AssociatedObject_ItemsSourceChanged(object? sender, EventArgs e)
        {
            var grid = AssociatedObject;
            if (grid == null || grid.Columns == null) { return; }

            // Setting ItemsSource back to null leaves the current columns in place; every non-null
            // assignment rebuilds them.
            if (grid.ItemsSource != null)
            {
                RefreshColumns();
            }
        }

        /// <summary>派生振る舞い終了</summary>
        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        #region 内部処理用

        /// <summary>列の再生成を行う</summary>
        private void RefreshColumns()
        {
            var grid = AssociatedObject;
            if (grid == null || grid.Columns == null) { return; }

            // Clears every existing column, including any declared in markup, so with
            // ColumnSettings null the grid is left with no columns.
            grid.Columns.Clear();

            if (ColumnSettings != null)
            {
                foreach (var setting in ColumnSettings)
                {
                    var column = CreateColumn(setting);
                    if (column != null)
                    {
                        grid.Columns.Add(column);
                    }
                }
            }

            // NOTE: AutoWidthのSorting時にずれが生じるので再レイアウトを呼び出す。
            grid.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                // Runs at ContextIdle, after the rebuild has been laid out. Each column is shrunk
                // to 0 pixels, laid out, then restored from its saved value and unit, so a 2*
                // column goes 2* → 0 → 2*. UpdateLayout runs once per column, so the cost grows
                // with the column count.
                foreach (var col in grid.Columns)
                {
                    var actwidth = col.Width;
                    col.Width = 0;
                    grid.UpdateLayout();
                    col.Width = new DataGridLength(actwidth.Value, actwidth.UnitType);
                }
            }));
        }

        /// <summary>列設定情報から列を生成する</summary>
        /// <param name="setting">列設定情報</param>
        /// <returns>生成した列</returns>
        private DataGridColumn? CreateColumn(DataGridColumnSetting setting)
        {
            var grid = AssociatedObject;
            if (grid == null) { return null; }

            // Each nullable setting falls back to the grid-wide value; for example, Width null
            // takes grid.ColumnWidth and AllowResize null takes CanUserResizeColumns.
            var column = new DataGridTemplateColumn()
            {
                Header = setting.HeaderName,
                Width = setting.Width ?? grid.ColumnWidth,
                MinWidth = setting.MinWidth ?? grid.MinColumnWidth,
                MaxWidth = setting.MaxWidth ?? grid.MaxColumnWidth,
                CanUserResize = setting.AllowResize ?? grid.CanUserResizeColumns,
            };
            // The sort path is SortMemberPath, or ValueMemberPath when SortMemberPath is null or
            // empty.
            if(setting.AllowSort ?? grid.CanUserSortColumns)
            {
                column.SortMemberPath = string.IsNullOrEmpty(setting.SortMemberPath) ? setting.ValueMemberPath : setting.SortMemberPath;
                column.CanUserSort = true;
            }
            // In Disable mode the supplied templates are used as they are, and a selector takes
            // precedence over CellTemplate; a CellEditingTemplate is applied independently of
            // either.
            if (setting.AutoGenerateCellTemplate == DataGridAutoGenerateCellTemplateMode.Disable)
            {
                if (setting.CellTemplateSelector != null)
                {
                    column.CellTemplateSelector = setting.CellTemplateSelector;
                }
                else if (setting.CellTemplate != null)
                {
                    column.CellTemplate = setting.CellTemplate;
                }

                if(setting.CellEditingTemplate != null)
                {
                    column.CellEditingTemplate = setting.CellEditingTemplate;
                }
            }
            else if (DataGridAutoGenerateCellTemplateMode.EachCell == setting.AutoGenerateCellTemplate)
            {
                // In EachCell mode, a selector built from the setting chooses the template for
                // each cell.
                var cellTemplateSelector = new DataGridCellTemplateSelector(setting);
                column.CellTemplateSelector = cellTemplateSelector;
            }
            else
            {
                // Any other mode builds one template for the whole column from the element type of
                // ItemsSource, and the factory also decides whether the column is read-only.
                var cellTemplateFactory = new DataGridCellTemplateFactory();
                var listElementType = cellTemplateFactory.GetListElementType(grid.ItemsSource, true);
                column.CellTemplate = cellTemplateFactory.CreateCellTemplate(listElementType, setting, out var isCellContentReadOnly);
                column.IsReadOnly = isCellContentReadOnly;
            }

            var clipboardContentBinding = GetClipboardContentBinding(setting);
            if (clipboardContentBinding != null)
            {
                column.ClipboardContentBinding = clipboardContentBinding;
            }

            return column;
        }

        /// <summary>クリップボードコンテンツ用バインディングを取得する</summary>
        /// <param name="setting">列設定</param>
        /// <returns>バインディング、無い場合はnull</returns>
        private BindingBase? GetClipboardContentBinding(DataGridColumnSetting setting)
        {
            // Copying cells uses a one-way binding on the value path through ValueToTextConverter;
            // without a ValueMemberPath, no clipboard binding is set on the column.
            if (!string.IsNullOrEmpty(setting.ValueMemberPath))
            {
                var binding = new Binding(setting.ValueMemberPath)
                {
                    Mode = BindingMode.OneWay,
                    Converter = setting.ValueToTextConverter
                };
                return binding;
            }

            return null;
        }

        #endregion // 内部処理用

        #endregion // メソッド
    }
}
