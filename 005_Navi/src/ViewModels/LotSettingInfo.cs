/*
 * Shows a FunctionLotSetting as a table of its period settings and exposes flags that tell the
 * view which date, time or counter fields may be edited. The flags depend on the setting's Period
 * prefix and Unit. They are recomputed in Initialize, and again whenever EndProcess reports a
 * change to the shown lot setting, together with a rebuild of the rows. Selecting a row opens a
 * switchable text editor on a clone of the period setting. The clone is written back through
 * CommonFeatures.UpdateMarkingData on commit.
 */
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
    /// ロット設定
    /// </summary>
    public class LotSettingInfo : FunctionSettingTableBase<LotPeriodSettingRowInfo>
    {
        // 設定可能プロパティ
        private bool canEditYear;
        /// <summary>
        /// All eight flags start false and are written only by RefreshSettingEditables, through the
        /// private setters and SetPropertyValue.
        /// </summary>
        private bool canEditMonth;
        private bool canEditDay;
        private bool canEditHour;
        private bool canEditMin;
        private bool canEditWeek;
        private bool canEditDayOfWeek;
        private bool canEditCounter;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LotSettingInfo()
        {
        }

        /// <summary>
        /// 年の設定可能判定
        /// </summary>
        public bool CanEditYear
        {
            get
            {
                return canEditYear;
            }
            private set
            {
                SetPropertyValue(value, ref canEditYear);
            }
        }

        /// <summary>
        /// 月の設定可能判定
        /// </summary>
        public bool CanEditMonth
        {
            get
            {
                return canEditMonth;
            }
            private set
            {
                SetPropertyValue(value, ref canEditMonth);
            }
        }

        /// <summary>
        /// 日の設定可能判定
        /// </summary>
        public bool CanEditDay
        {
            get
            {
                return canEditDay;
            }
            private set
            {
                SetPropertyValue(value, ref canEditDay);
            }
        }

        /// <summary>
        /// 時の設定可能判定
        /// </summary>
        public bool CanEditHour
        {
            get
            {
                return canEditHour;
            }
            private set
            {
                SetPropertyValue(value, ref canEditHour);
            }
        }

        /// <summary>
        /// 分の設定可能判定
        /// </summary>
        public bool CanEditMin
        {
            get
            {
                return canEditMin;
            }
            private set
            {
                SetPropertyValue(value, ref canEditMin);
            }
        }

        /// <summary>
        /// 週の設定可能判定
        /// </summary>
        public bool CanEditWeek
        {
            get
            {
                return canEditWeek;
            }
            private set
            {
                SetPropertyValue(value, ref canEditWeek);
            }
        }

        /// <summary>
        /// 曜日の設定可能判定
        /// </summary>
        public bool CanEditDayOfWeek
        {
            get
            {
                return canEditDayOfWeek;
            }
            private set
            {
                SetPropertyValue(value, ref canEditDayOfWeek);
            }
        }

        /// <summary>
        /// カウントの設定可能判定
        /// </summary>
        public bool CanEditCounter
        {
            get
            {
                return canEditCounter;
            }
            private set
            {
                SetPropertyValue(value, ref canEditCounter);
            }
        }

        /// <inheritdoc/>
        internal override void Initialize(SettingBase setting, bool isCommon)
        {
            // The base call builds the rows and subscribes to EndProcess first. The flags are then
            // set only when the setting is a FunctionLotSetting; otherwise they keep their earlier
            // values.
            base.Initialize(setting, isCommon);

            if (setting is FunctionLotSetting functionLotSetting)
            {
                RefreshSettingEditables(functionLotSetting);
            }
        }

        /// <inheritdoc/>
        protected override IEnumerable<LotPeriodSettingRowInfo> CreateRows(SettingBase setting)
        {
            // A null setting or a setting of another type yields an empty table.
            if (!(setting is FunctionLotSetting lotSetting))
            {
                return Enumerable.Empty<LotPeriodSettingRowInfo>();
            }

            var rows = new List<LotPeriodSettingRowInfo>();
            // There is one row for each entry of PeriodSettings, in that order.
            foreach (var item in lotSetting.PeriodSettings)
            {
                var row = new LotPeriodSettingRowInfo();
                row.Initialize(item, IsCommon);
                rows.Add(row);
            }

            return rows;
        }

        /// <summary>
        /// 設定可能プロパティをリフレッシュする
        /// </summary>
        /// <param name="setting">設定情報</param>
        private void RefreshSettingEditables(FunctionLotSetting setting)
        {
            // Every flag defaults to false, so a null setting, or a Period that starts with
            // neither prefix, makes every field read-only. The YEAR default for unitType never
            // turns anything on, because canEditDate stays false outside calendar mode.
            bool canEditDate = false;
            bool canEditIndex = false;
            var unitType = LotUnitType.YEAR;

            if (setting != null)
            {
                // Only the start of Period matters: "C" selects the counter method and "M" selects
                // the calendar method. The prefix check is case-sensitive.
                if (setting.Period.StartsWith("C"))
                {
                    // カウンター方式
                    canEditIndex = true;
                }
                else if (setting.Period.StartsWith("M"))
                {
                    // カレンダー方式
                    canEditDate = true;
                    // Unit is read only in calendar mode.
                    unitType = setting.Unit;
                }
            }

            // Each flag is true only in calendar mode when Unit includes that field. YearMonth
            // enables Year and Month, MonthDay enables Month and Day, YMD enables Year, Month and
            // Day, and HourMin enables Hour and Minute.
            CanEditYear = canEditDate && (LotUnitType.YEAR == unitType || LotUnitType.YEAR_MONTH == unitType || LotUnitType.YMD == unitType);
            // For example, a calendar setting with Unit MONTH_DAY turns on only Month and Day, and
            // Unit MONTH on its own turns on only Month.
            CanEditMonth = canEditDate && (LotUnitType.MONTH == unitType || LotUnitType.YEAR_MONTH == unitType || LotUnitType.MONTH_DAY == unitType || LotUnitType.YMD == unitType);
            CanEditDay = canEditDate && (LotUnitType.DAY == unitType || LotUnitType.MONTH_DAY == unitType || LotUnitType.YMD == unitType);
            CanEditHour = canEditDate && (LotUnitType.HOUR == unitType || LotUnitType.HOUR_MIN == unitType);
            CanEditMin = canEditDate && (LotUnitType.MINUTE == unitType || LotUnitType.HOUR_MIN == unitType);
            // Week and day of week are turned on only by their own unit, never by a combined one.
            CanEditWeek = canEditDate && (LotUnitType.WEEK == unitType);
            CanEditDayOfWeek = canEditDate && (LotUnitType.DAY_OF_WEEK == unitType);
            // The counter flag ignores Unit and depends only on the counter prefix.
            CanEditCounter = canEditIndex;
        }

        /// <inheritdoc/>
        protected override void ShowSelectedRowEditor(LotPeriodSettingRowInfo row)
        {
            // Nothing opens unless the row holds a FunctionLotPeriodSetting. The editor works on a
            // clone, and CheckPrecondition is true only while MarkingDataCondition reports no edit
            // in progress.
            if (row?.SelectedObject is FunctionLotPeriodSetting original)
            {
                var markingFile = original.GetParent<MarkingFile>();
                var editing = original.CreateClone<FunctionLotPeriodSetting>();

                // レーザー制御基板とやりとりするのに直接は変更しない
                using (var vm = new SwitchableTextEditorViewModel())
                {
                    vm.Initialize(editing, false, markingFile);
                    vm.CheckPrecondition = () => !MarkingDataCondition.GetInstance().IsEditing;
                    // The original stays untouched until commit. CommitAction then passes the
                    // original-to-clone pair to UpdateMarkingData.
                    vm.CommitAction = () =>
                    {
                        var dic = new Dictionary<MarkingDataBase, MarkingDataBase>
                        {
                            { original, editing },
                        };

                        // 編集後の最新の情報を描画対象にする
                        CommonFeatures.UpdateMarkingData(dic, false, true, false);
                    };

                    var message = new GenericInteractionMessage<object>(vm);
                    // The view model is disposed as soon as RaiseMessage returns.
                    RaiseMessage("MK_ShowSwitchableTextEditor", message);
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

            var lotTargets = e.Targets.OfType<FunctionLotSetting>();
            if (!lotTargets.IsNullOrEmpty())
            {
                foreach (var functionLot in lotTargets)
                {
                    // The flags are recomputed along with the rows, because the change may have
                    // altered Period or Unit. The loop stops after the one possible match.
                    if (SelectedObject == functionLot)
                    {
                        // Editableを考慮して行を再構築する
                        RefreshRows(functionLot);
                        RefreshSettingEditables(functionLot);
                        break;
                    }
                }
            }

            // Afterwards, each changed period setting refreshes the Summary of the rows bound to
            // it, including rows that were just rebuilt.
            var targets = e.Targets.OfType<FunctionLotPeriodSetting>();
            var rows = SettingRows;
            if (!targets.IsNullOrEmpty() && rows != null)
            {
                foreach (var lts in targets)
                {
                    var effects = rows.Where(i => i.SelectedObject == lts);
                    foreach (var effect in effects)
                    {
                        effect.RefreshContents(lts);
                    }
                }
            }
        }
    }
}
