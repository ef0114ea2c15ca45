/*
 * Presents the fine-adjustment entries of one StepRepeatSetting as a table, with one row per
 * StepAdjustSetting in its FineAdjustment collection. Opening a row shows the fine-adjustment
 * editor for that entry. After the marking data manager finishes, the table rebuilds its rows when
 * its own StepRepeatSetting changed. For changed StepAdjustSetting entries it rebuilds and selects
 * the added rows, or rebuilds and selects the row above a removed one, or refreshes the matching
 * rows in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Livet.Commands;
using Livet.Messaging;


using LmCore;
using LmCore.MarkingEdit;
using LmCore.MarkingData;
using LmCore.Utility;

using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ステップ・リピートリスト設定情報の定義を表わすクラスです。
    /// </summary>
    [Localizable(false)]
    public class StepRepeatListSettingInfo
            : FunctionSettingTableBase<StepRepeatListSettingRowInfo>
    {
        /// <summary>
        /// <see cref="StepRepeatListSettingInfo"/>クラスのインスタンスを初期化します。
        /// </summary>
        public StepRepeatListSettingInfo()
        {
        }

        //FunctionSettingTableBase
        /// <summary>
        /// 行情報を生成します。
        /// </summary>
        /// <param name="setting">設定情報</param>
        /// <returns>行情報コレクションを返却します。</returns>
        protected override IEnumerable<StepRepeatListSettingRowInfo> CreateRows(
            SettingBase setting)
        {
            // Any other setting type yields an empty table.
            var ramSetting = setting as StepRepeatSetting;
            if (ramSetting == null)
            {
                return Enumerable.Empty<StepRepeatListSettingRowInfo>();
            }

            var rowInfos = new List<StepRepeatListSettingRowInfo>();
            var targetSteapAdjustSetting = ramSetting.FineAdjustment;

            //ステップアジャスト設定情報
            foreach (var stepRepeatSetting in targetSteapAdjustSetting)
            {
                var rowInfo = new StepRepeatListSettingRowInfo();
                // Rows here are always initialized with isCommon false, whatever this table's own
                // flag is.
                rowInfo.Initialize(stepRepeatSetting, false);
                rowInfos.Add(rowInfo);
            }

            return rowInfos;
        }

        //FunctionSettingTableBase
        /// <summary>
        /// 行情報で選択されている行の明細設定画面を表示します。
        /// </summary>
        /// <param name="row">行情報</param>
        protected override void ShowSelectedRowEditor(StepRepeatListSettingRowInfo row)
        {
            var targetSetting = row?.SelectedObject as StepAdjustSetting;
            if (targetSetting != null)
            {
                //ステップ・リピートリスト画面起動
                using (var viewModel = new FineAdjustmentEditorViewModel())
                {
                    // The editor receives the live setting rather than a clone, and the view model
                    // is disposed when the using block ends.
                    viewModel.Initialize(targetSetting);
                    var callbackMessage = new GenericInteractionMessage<object>(viewModel);
                    this.RaiseMessage("MK_ShowFineAdjustmentEditor", callbackMessage);
                }
            }
        }

        //SettingDataModel
        /// <summary>
        /// マーキングデータ管理部が処理を終了したときに発生するイベントを通知を受け取ったときの処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        [Localizable(false)]
        protected override void OnMarkingDataManagerEndProcessInternal(
            object sender,
            EndProcessEventArgs e)
        {
            if (e.Targets == null)
            {
                return;
            }

            var targetSettngs = e.Targets.OfType<StepRepeatSetting>();
            if (!targetSettngs.IsNullOrEmpty())
            {
                foreach (var setting in targetSettngs)
                {
                    // Rows are rebuilt once when this table's own StepRepeatSetting is among the
                    // targets; the loop stops at the first match.
                    if (ReferenceEquals(this.SelectedObject, setting))
                    {
                        this.RefreshRows(setting);
                        break;
                    }
                }
            }

            var targetFineAdjustmentAttingGroup = e.Targets.OfType<StepAdjustSetting>();

            // Without changed fine-adjustment entries the handler ends here.
            if (targetFineAdjustmentAttingGroup.IsNullOrEmpty())
            {
                // 検出した選択可能な対象がありません。
                return;
            }

            if (e.Action == ActionState.ADD)
            {
                // After an addition the rows are rebuilt so the new entries get rows. Those rows
                // are then collected and sent with MK_SelectSettings so the view can select them.
                this.RefreshRows(this.SelectedObject);
                var selectedItems = new List<StepRepeatListSettingRowInfo>();

                var settingRows = this.SettingRows;
                if (settingRows != null)
                {
                    foreach (var sra in targetFineAdjustmentAttingGroup)
                    {
                        var targetItem = settingRows.Where(i => i.SelectedObject == sra);
                        selectedItems.AddRange(targetItem);
                    }
                }

                var callbackMessage =
                        new GenericInteractionMessage<ICollection>(selectedItems);
                this.RaiseMessage("MK_SelectSettings", callbackMessage);
            }
            else if (e.Action == ActionState.REMOVE)
            {
                // 選択されていた情報の位置を確認する
                int index = 0;
                // The position of the first removed entry's row has to be read before RefreshRows,
                // because the rebuilt rows no longer contain that entry.
                var settingRow = this.SettingRows;
                if (settingRow != null)
                {
                    var selectedItems = new List<StepRepeatListSettingRowInfo>();
                    foreach (var sra in targetFineAdjustmentAttingGroup)
                    {
                        var targetItem = settingRow.Where(i => i.SelectedObject == sra);
                        selectedItems.AddRange(targetItem);
                    }
                    if (!selectedItems.IsNullOrEmpty())
                    {
                        index = settingRow.IndexOf(selectedItems.First());
                    }
                }

                // 選択されていた情報の親を再作成
                this.RefreshRows(this.SelectedObject);

                // 親の子情報に選択されていた情報の位置にあるものを選択する
                var refreshRow = this.SettingRows;
                if (!refreshRow.IsNullOrEmpty())
                {
                    // The row just above the removed position is selected, so removing the row at
                    // index 3 selects the new row at index 2. When the removed row was first, or
                    // was not found and index stayed 0, ElementAtOrDefault(-1) gives null and
                    // nothing is selected.
                    var resultItem = refreshRow.ElementAtOrDefault(index - 1);
                    if (resultItem != null)
                    {
                        var selectedItems = new[] { resultItem };
                        var callbackMessage =
                                new GenericInteractionMessage<ICollection>(selectedItems);
                        RaiseMessage("MK_SelectSettings", callbackMessage);
                    }
                }
            }
            else
            {
                var settingRows = this.SettingRows;
                if (settingRows != null)
                {
                    // Any other action only refreshes the rows bound to the changed entries,
                    // matched by reference, without rebuilding the table.
                    foreach (var targetSetting in targetFineAdjustmentAttingGroup)
                    {
                        var modifiedRows = settingRows.Where(i =>
                            ReferenceEquals(i.SelectedObject, targetSetting));

                        foreach (var row in modifiedRows)
                        {
                            row.RefreshContents(targetSetting);
                        }
                    }
                }
            }

        }
    }
}
