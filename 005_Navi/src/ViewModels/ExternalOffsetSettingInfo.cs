/*
 * Shows an ExternalOffsetSetting as a table with one row per entry of its OffsetSettings, and
 * opens an editor for the selected row. The base class builds the rows through CreateRows and
 * forwards the marking data manager's EndProcess event to the handler here. A change to the shown
 * setting rebuilds the whole table, while a change to one offset entry refreshes only the rows
 * bound to it.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Livet.Messaging;

namespace Navi.ViewModels
{
    /// <summary>
    /// 外部補正設定
    /// </summary>
    public class ExternalOffsetSettingInfo : FunctionSettingTableBase<ExternalOffsetSettingRowInfo>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExternalOffsetSettingInfo()
        {
        }

        /// <inheritdoc/>
        protected override IEnumerable<ExternalOffsetSettingRowInfo> CreateRows(SettingBase setting)
        {
            // A null setting or a setting of another type yields an empty table, and RefreshRows
            // still installs that empty table.
            if (!(setting is ExternalOffsetSetting externalOffsetSetting))
            {
                return Enumerable.Empty<ExternalOffsetSettingRowInfo>();
            }

            var rows = new List<ExternalOffsetSettingRowInfo>();
            foreach (var offsetSetting in externalOffsetSetting.OffsetSettings)
            {
                var row = new ExternalOffsetSettingRowInfo();
                row.Initialize(offsetSetting, IsCommon);
                rows.Add(row);
            }

            return rows;
        }

        /// <inheritdoc/>
        protected override void ShowSelectedRowEditor(ExternalOffsetSettingRowInfo row)
        {
            // Nothing opens unless the row holds an OffsetAdjustSetting. The editor receives that
            // setting object itself, and its view model is disposed once RaiseMessage returns.
            if (row?.SelectedObject is OffsetAdjustSetting setting)
            {
                using (var vm = new ExternalOffsetDataEditorViewModel())
                {
                    vm.Initialize(setting);

                    var message = new GenericInteractionMessage<object>(vm);
                    RaiseMessage("MK_ShowExternalOffsetDataEditor", message);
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

            var extOfsTargets = e.Targets.OfType<ExternalOffsetSetting>();
            if (!extOfsTargets.IsNullOrEmpty())
            {
                foreach (var extOfs in extOfsTargets)
                {
                    // The shown setting can match only one target, so the loop stops after a
                    // single rebuild.
                    if (SelectedObject == extOfs)
                    {
                        // 行を再構築する
                        RefreshRows(extOfs);
                        break;
                    }
                }
            }

            // This step runs even after a rebuild. It updates only the Summary text of the rows
            // bound to each changed OffsetAdjustSetting.
            var targets = e.Targets.OfType<OffsetAdjustSetting>();
            var rows = SettingRows;
            if (!targets.IsNullOrEmpty() && rows != null)
            {
                foreach (var ofs in targets)
                {
                    var effects = rows.Where(i => i.SelectedObject == ofs);
                    foreach (var effect in effects)
                    {
                        effect.RefreshContents(ofs);
                    }
                }
            }
        }
    }
}
