/*
 * Builds and keeps the list of rows for data whose editable settings fall in a given range. When a
 * control host is selected, Initialize builds rows from the current marking file and subscribes to
 * current-file changes, which rebuild the list for the new file. Building goes through each class
 * type in the editable setting definition table and gathers matching items and settings from the
 * file, including settings under the file's parent. Each match is filtered by range and by the
 * subclass's IsTargetSetting, then wrapped in a NameFilteredObject. A TRow is made for every
 * wrapper that still has properties, and the rows are sorted with LimitedDataInfoComparer.
 */
namespace Navi.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    using LmCore;
    using LmCore.MarkingData;
    using LmCore.MarkingEdit;
    using LmCore.Utility;
    using Navi.Messaging;
    using Navi.Models;
    using Navi.Utilities;

    /// <summary>
    /// リミテッド機能が適用された情報を表す行のリストを表します。
    /// </summary>
    public abstract class LimitedDataListBase<TRow> : ViewModelBase
        where TRow : LimitedDataInfoBase
    {
        #region フィールド

        /// <summary>
        /// Replaced as a whole on every refresh rather than edited in place.
        /// </summary>
        private DispatcherCollectionEx<TRow> _settingRows;
        /// <summary>
        /// Fixed at construction; every refresh uses it to drop data outside this range.
        /// </summary>
        private readonly EditableRangeType _rangeType;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="LimitedDataListBase{TRow}"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected LimitedDataListBase(EditableRangeType rangeType)
        {
            this._rangeType = rangeType;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定可能設定のリストを取得します。
        /// </summary>
        public DispatcherCollectionEx<TRow> SettingRows
        {
            get { return _settingRows; }
            // The setter passes SetPropertyValue a callback that calls Abandon on the held
            // collection and then clears the field.
            private set { SetPropertyValue(value, ref _settingRows, () => _settingRows.Abandon(() => _settingRows = null)); }
        }

        #endregion

        #region Internalメソッド

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        internal void Initialize()
        {
            // Without a selected host that is an LmCore.IControlHost, nothing is built and no
            // subscription is made.
            if (SelectedHostHolder.SelectedControlHost is LmCore.IControlHost cont)
            {
                var file = CommonFeatures.MarkingDataManager.GetCurrentFile();
                this.RefreshSettings(file);

                var mgr = CommonFeatures.MarkingDataManager;
                this.SubscribeCurrentFileChanged(mgr);
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 設定可能な設定のリストを更新します。
        /// </summary>
        /// <param name="file">マーキング情報ファイル。</param>
        private void RefreshSettings(MarkingFile file)
        {
            // A null file returns before anything changes, so the existing rows stay, including
            // when the current file changes to none.
            if (file == null)
            {
                return;
            }

            // The old collection is released before the new rows are built.
            this.SettingRows = null;

            var list = new List<TRow>();
            var facade = DataAccessManager.Current;
            if (facade != null)
            {
                // Only class types listed in the definition table are considered, and a type with
                // no editable settings from the facade is skipped.
                var definition = AuthEditableSettingDefinitionTable.GetInstance();

                foreach (var type in definition.GetClassTypes())
                {
                    var settings = facade.GetEditableSettings(type);
                    if (0 < settings.Count)
                    {
                        var dataList = this.FindItemAndSettings(file, type);
                        foreach (var data in dataList)
                        {
                            // 範囲外の編集可能設定は表示しない
                            if (!facade.IsInRange(data, this._rangeType))
                            {
                                continue;
                            }

                            // Only the keys of settings the subclass accepts are passed to the
                            // filter, so the row shows just those properties.
                            var targetConditionKeys = settings.Where(i => this.IsTargetSetting(i.Value)).Select(i => i.Key).ToArray();
                            var filteredObject = new NameFilteredObject(data, targetConditionKeys);
                            // A row is made only when the filtered object still exposes at least
                            // one property; otherwise the filter is disposed at once, because no
                            // row will hold it.
                            if (PropertyNameHelper.GetCurrentPropertyDescriptors(filteredObject).Any())
                            {
                                filteredObject.Initialize();

                                // TRow is created by reflection, so it needs a public
                                // parameterless constructor.
                                var row = (TRow)Activator.CreateInstance(typeof(TRow));
                                row.Initialize(filteredObject);
                                list.Add(row);
                            }
                            else
                            {
                                filteredObject.Dispose();
                                filteredObject = null;
                            }
                        }
                    }
                }
            }

            // The cast to the base type lets the base-type comparer apply. OrderBy is a stable
            // sort, so rows the comparer ties keep the order in which they were found.
            this.SettingRows = new DispatcherCollectionEx<TRow>(list.OrderBy(i => (LimitedDataInfoBase)i, new LimitedDataInfoComparer()));
        }

        /// <summary>
        /// 対象の種類のデータを配下からすべて取得します。
        /// </summary>
        private IEnumerable<MarkingDataBase> FindItemAndSettings(MarkingFile file, Type type)
        {
            var dataList = new List<MarkingDataBase>();
            if (file != null)
            {
                var foundItemList = this.FindItemAndSettingsCore(file, type, isSettingsOnly: false);
                dataList.AddRange(foundItemList);

                // 設定はブランクグループ配下も対象とする
                if (type.IsSubclassOf(typeof(SettingBase)))
                {
                    // Under the file's parent, only the Settings chains are searched
                    // (isSettingsOnly is true), not its Items.
                    var blank = file.Parent;
                    if (blank != null)
                    {
                        var foundSettingList = this.FindItemAndSettingsCore(blank, type, isSettingsOnly: true);
                        dataList.AddRange(foundSettingList);
                    }
                }
            }
            return dataList;
        }

        /// <summary>
        /// 対象の種類のデータを配下からすべて取得します。
        /// </summary>
        private IEnumerable<MarkingDataBase> FindItemAndSettingsCore(MarkingDataBase data, Type type, bool isSettingsOnly)
        {
            var dataList = new List<MarkingDataBase>();
            if (data != null)
            {
                if (!isSettingsOnly)
                {
                    foreach (var one in data.Items)
                    {
                        // This is an exact type match, so subclasses of type are not collected,
                        // unlike the IsInstanceOfType test in the comparer.
                        if (one.GetType() == type)
                        {
                            dataList.Add(one);
                        }

                        // Recursion goes into every child whether or not it matched, so data at
                        // any depth are found.
                        var found = this.FindItemAndSettingsCore(one, type, isSettingsOnly);
                        dataList.AddRange(found);
                    }
                }

                foreach (var one in data.Settings)
                {
                    if (one.GetType() == type)
                    {
                        dataList.Add(one);
                    }
                        
                    var found = this.FindItemAndSettingsCore(one, type, isSettingsOnly);
                    dataList.AddRange(found);
                }
            }
            return dataList;
        }

        /// <summary>
        /// 行の対象の設定かどうかを取得します。
        /// </summary>
        /// <param name="setting">判定対象。</param>
        /// <returns>対象の設定であれば<c>true</c>。それ以外は<c>false</c>。</returns>
        protected abstract bool IsTargetSetting(EditableSetting setting);

        /// <summary>
        /// データマネージャーのカレントファイルの変更を購読します。
        /// </summary>
        private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
        {
            // The fixed tag lets a repeated Initialize replace the earlier subscription instead of
            // adding a second one.
            var dIndex = "DataManagerCurrentFileChanged";
            this.RemoveTaggedDisposable(dIndex);
            if (mgr != null)
            {
                var listner = EventListenerFactory.CreateCurrentFileChangedEventListener(
                    mgr, this.OnDataManagerCurrentFileChanged);
                this.AddTaggedDisposable(dIndex, listner);
            }
        }

        /// <summary>
        /// データマネージャーのカレントファイルが変更された際に発生します。
        /// </summary>
        private void OnDataManagerCurrentFileChanged(object sender, FileChangedEventArgs e)
        {
            // The rows are rebuilt for the new file; a null new file leaves the old rows in place.
            this.RefreshSettings(e.NewValue);
        }

        #endregion
    }
}
