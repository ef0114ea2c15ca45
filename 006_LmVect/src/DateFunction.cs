/*
 * Moves a date forward or back by a limit setting's signed amount in its unit (year, month, day,
 * hour or minute); a null setting or any other unit returns the date unchanged.
 */
using System;

using LmCore.MarkingData;

#nullable restore

namespace LmVect
{
	internal static class DateFunction
	{
		#region Method

		internal static DateTime GetLimitDate(DateTime currentDate, FunctionLimitDateSetting? funcSetting)
		{
			DateTime date = currentDate;
			if (funcSetting != null)
			{
				// 制限値符号・後方加算フラグによるいずれか1日分の加減量
				int addLowerDayValue = ((funcSetting.Limit > 0) ? 1 : -1);
				// With IsIncludeToday, year and month results step one day back toward the start:
				// Jan 10 plus 3 months gives Apr 10, then Apr 9. A Limit of zero counts as
				// negative, so the step is +1.
				int addTodayValue = ((funcSetting.IsIncludeToday) ? -1 : 0) * addLowerDayValue;
				switch (funcSetting.DateUnitType)
				{
					case DateType.YEAR:
						{
							date = date.AddYears(funcSetting.Limit);
							date = date.AddDays(addTodayValue);
							break;
						}
					case DateType.MONTH:
						{
							date = date.AddMonths(funcSetting.Limit);
							date = date.AddDays(addTodayValue);
							break;
						}
					case DateType.DAY:
						{
							date = date.AddDays(funcSetting.Limit);
							break;
						}
					case DateType.HOUR:
						{
							date = date.AddHours(funcSetting.Limit);
							break;
						}
					case DateType.MIN:
						{
							date = date.AddMinutes(funcSetting.Limit);
							break;
						}
				}
			}
			return date;
		}

		#endregion
	}
}
