/*
 * Decides, for each property of a lot period setting, whether the property grid shows it, based on
 * the parent lot setting's target type and unit. It is the hook
 * SortedPropertyConverter.GetProperties calls per property. It returns either a descriptor
 * carrying the computed visibility or null, and GetProperties leaves null results out of the grid.
 */
using System.ComponentModel;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// ロット周期設定用のコンバーターです。
    /// </summary>
    public class LotPeriodSettingConverter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            // Both the period object and its FunctionLotSetting parent are needed; without either,
            // null is returned and every property of the period is left out.
            if (value is FunctionLotPeriodSetting period &&                     // ロット周期対象か
                    period.Parent is FunctionLotSetting lot)                    // ロット設定対象か
            {
                // 表示パターンを切り替える
                bool visible = false;

                // For a counter target each start/end pair appears only for units that use that
                // field. For example, YEAR_MONTH shows the year and month pairs plus Data and
                // hides the day, hour, minute, week and day-of-week pairs. Data is shown for every
                // unit.
                switch (lot.LotTargetType)
                {
                    case LotTarget.COUNTER:

                        if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriodYear))
                        {
                            // Year fields show for any unit IsYearKind accepts and also for
                            // YEAR_MONTH, which is checked on its own.
                            if (lot.Unit.IsYearKind() || (lot.Unit == LotUnitType.YEAR_MONTH))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.EndPeriodYear))
                        {
                            if (lot.Unit.IsYearKind() || (lot.Unit == LotUnitType.YEAR_MONTH))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriodMonth))
                        {
                            // Month fields cover MONTH and the two combined units that contain a
                            // month, YEAR_MONTH and MONTH_DAY.
                            if ((lot.Unit == LotUnitType.MONTH) || (lot.Unit == LotUnitType.YEAR_MONTH) || (lot.Unit == LotUnitType.MONTH_DAY))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.EndPeriodMonth))
                        {
                            if ((lot.Unit == LotUnitType.MONTH) || (lot.Unit == LotUnitType.YEAR_MONTH) || (lot.Unit == LotUnitType.MONTH_DAY))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriodDay))
                        {
                            if ((lot.Unit == LotUnitType.DAY) || (lot.Unit == LotUnitType.MONTH_DAY))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.EndPeriodDay))
                        {
                            if ((lot.Unit == LotUnitType.DAY) || (lot.Unit == LotUnitType.MONTH_DAY))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriodHour))
                        {
                            // HOUR_MIN is the only combined unit sharing hour and minute fields,
                            // so it shows both the hour and the minute pairs.
                            if ((lot.Unit == LotUnitType.HOUR) || (lot.Unit == LotUnitType.HOUR_MIN))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.EndPeriodHour))
                        {
                            if ((lot.Unit == LotUnitType.HOUR) || (lot.Unit == LotUnitType.HOUR_MIN))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriodMin))
                        {
                            if ((lot.Unit == LotUnitType.MINUTE) || (lot.Unit == LotUnitType.HOUR_MIN))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.EndPeriodMin))
                        {
                            if ((lot.Unit == LotUnitType.MINUTE) || (lot.Unit == LotUnitType.HOUR_MIN))
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriodWeek))
                        {
                            // Week and day-of-week fields each belong to a single unit, WEEK and
                            // DAY_OF_WEEK respectively.
                            if (lot.Unit == LotUnitType.WEEK)
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.EndPeriodWeek))
                        {
                            if (lot.Unit == LotUnitType.WEEK)
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriodDayOfWeek))
                        {
                            if (lot.Unit == LotUnitType.DAY_OF_WEEK)
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.EndPeriodDayOfWeek))
                        {
                            if (lot.Unit == LotUnitType.DAY_OF_WEEK)
                            {
                                visible = true;
                            }
                        }
                        else if (item.Name == nameof(FunctionLotPeriodSetting.Data))
                        {
                            visible = true;
                        }
                        break;

                    // Any target other than COUNTER uses the generic StartPeriod and EndPeriod
                    // fields plus Data; the unit-specific fields stay hidden whatever the unit is.
                    default:
                        if (item.Name == nameof(FunctionLotPeriodSetting.StartPeriod) ||
                            item.Name == nameof(FunctionLotPeriodSetting.EndPeriod) ||
                            item.Name == nameof(FunctionLotPeriodSetting.Data))
                        {
                            visible = true;
                        }
                        break;
                }

                return new DynamicDisplayDescriptor(item, visible);
            }

            return null;
        }
    }
}
