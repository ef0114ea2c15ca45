/*
 * Shows the items of a LookupListSetting as a table of rows and opens a text editor for the
 * selected item. Depending on the constructor flags, the table shows every item or only those
 * whose ID falls in an index range that DataAccessManager provides for monitoring or operator use.
 * Edits are made on a clone and are written back only through CommonFeatures.UpdateMarkingData
 * when the editor commits. EndProcess notifications refresh the summaries of rows whose item
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Livet.Messaging;

namespace Navi.ViewModels
{
    /// <summary>
    /// [機能] - [テキスト] - [リストファイル] 等
    /// </summary>
    public class LookupListSettingInfo : FunctionSettingTableBase<LookupListSettingRowInfo>
    {
        /// <summary>
        /// 監視専用項目か
        /// </summary>
        private readonly bool isMonitoring;

        /// <summary>
        /// オペレーター用項目か
        /// </summary>
        private readonly bool isOperator;

        /// <summary>
        /// 編集可能か
        /// </summary>
        private bool isEditable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LookupListSettingInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="isMonitoring">監視専用か</param>
        /// <param name="isOperator">オペレーター用か</param>
        public LookupListSettingInfo(bool isMonitoring, bool isOperator)
        {
            // The parameterless constructor leaves both flags false, so an instance built that way
            // shows every item.
            this.isMonitoring = isMonitoring;
            this.isOperator = isOperator;
        }

        /// <summary>
        /// 編集可能か
        /// </summary>
        public bool IsEditable
        {
            // The field starts false, so the editor stays closed until the owner sets this
            // property.
            get
            {
                return isEditable;
            }
            internal set
            {
                SetPropertyValue(value, ref isEditable);
            }
        }

        /// <inheritdoc/>
        protected override IEnumerable<LookupListSettingRowInfo> CreateRows(SettingBase setting)
        {
            if (!(setting is LookupListSetting lookupListSetting))
            {
                return Enumerable.Empty<LookupListSettingRowInfo>();
            }

            var rows = new List<LookupListSettingRowInfo>();

            var items = lookupListSetting.ListItems;

            IEnumerable<int> rowIndexes = null;
            // When both flags are true the monitoring range is used. When neither is set,
            // rowIndexes stays null and no filtering happens.
            if (isMonitoring || isOperator)
            {
                var first = LookupListSetting.GetFirstRowIndex(IsCommon);
                var last = LookupListSetting.GetLastRowIndex(IsCommon);

                if (isMonitoring)
                {
                    // 監視
                    var rangeText = DataAccessManager.Current?.GetLookupListIndexRangeText(IsCommon, false) ?? string.Empty;
                    // The range text is parsed within the first and last row indexes of the common
                    // or the individual list. Without a current DataAccessManager, an empty text
                    // is parsed.
                    rowIndexes = EditableRangeParser.Parse(rangeText, first, last);
                }
                else
                {
                    // オペレータ
                    var rangeText = DataAccessManager.Current?.GetLookupListIndexRangeText(IsCommon, true) ?? string.Empty;
                    rowIndexes = EditableRangeParser.Parse(rangeText, first, last);
                }
            }

            foreach (var item in items)
            {
                // An item is kept only if its ID is among the parsed indexes.
                if (rowIndexes == null || rowIndexes.Contains(item.ID))
                {
                    var row = new LookupListSettingRowInfo();
                    row.Initialize(item, IsCommon);
                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <inheritdoc/>
        protected override void ShowSelectedRowEditor(LookupListSettingRowInfo row)
        {
            if (!IsEditable)
            {
                // 監視専用は読み取り専用
                return;
            }

            // The item is cloned so that the editor changes only the copy. CheckPrecondition is
            // true only while MarkingDataCondition reports no edit in progress, and CommitAction
            // passes the original-to-copy pair to UpdateMarkingData.
            if (row?.SelectedObject is LookupListItem original)
            {
                var markingFile = original.GetParent<MarkingFile>();
                var editing = original.CreateClone<LookupListItem>();

                // レーザー制御基板とやりとりするのに直接は変更しない
                using (var vm = new FunctionTextEditorViewModel())
                {
                    vm.Initialize(editing, false, markingFile);
                    vm.CheckPrecondition = () => !MarkingDataCondition.GetInstance().IsEditing;
                    vm.CommitAction = () =>
                    {
                        var dic = new Dictionary<MarkingDataBase, MarkingDataBase>
                        {
                            { original, editing },
                        };

                        // 編集後の最新の情報を描画対象にする
                        CommonFeatures.UpdateMarkingData(dic, true, true, false);
                    };

                    var message = new GenericInteractionMessage<object>(vm);
                    // The view model is disposed as soon as RaiseMessage returns.
                    RaiseMessage("MK_ShowFunctionTextEditor", message);
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnMarkingDataManagerEndProcessInternal(object sender, EndProcessEventArgs e)
        {
            if (e.Targets == null)
            {
                return;
            }

            // Only rows bound to a changed LookupListItem have their Summary refreshed. A change
            // to the LookupListSetting itself does not rebuild the table here.
            var targets = e.Targets.OfType<LookupListItem>();
            var rows = SettingRows;
            if (!targets.IsNullOrEmpty() && rows != null)
            {
                foreach (var text in targets)
                {
                    var effects = rows.Where(i => i.SelectedObject == text);
                    foreach (var effect in effects)
                    {
                        effect.RefreshContents(text);
                    }
                }
            }
        }
    }
}
