/*
 * Works out the lot text to mark for a moment or a counter value. For date lots, the current date
 * may first be shifted by a limit-date function setting. The first period setting whose range
 * holds that date, in the lot's unit, supplies its Data. For counter lots, the counter value is
 * tested against each period's start and end in the same first-match way. No match, or any other
 * target type, gives an empty string.
 */
using System;
using System.Collections.ObjectModel;

using LmCore.MarkingData;
using LmCore.Utility;

#nullable restore

namespace LmVect
{
	internal static class LotFunction
	{
		#region Method

		internal static string GetLotString(DateTime currentDate, RootFile? root, MarkingFile? file, FunctionLotSetting? lotSetting, WeekSetting? weekSetting, uint[]? counterValues)
		{
			// A null lot setting throws before the switch, which is why the later null-forgiving
			// uses hold.
			ThrowIf.Null(lotSetting, nameof(lotSetting));

			switch (lotSetting!.LotTargetType)
			{
				case LotTarget.PERIOD_DATE:
					var datetime = currentDate;
					var targetID = lotSetting.TargetID;
					// A TargetID of zero means no date shift.
					if (0 != targetID)
					{
						FunctionLimitDateSetting? funcSetting = default;
						// IDs at or above the common minimum are looked up on the root file, lower
						// ones on the marking file; a missing setting leaves the date unshifted.
						if (LmData.Properties.Constants.Default.CommonLimitDateIDMin <= targetID)
						{
							funcSetting = root?.GetFunctionTextSetting<FunctionLimitDateSetting>(targetID);
						}
						else
						{
							funcSetting = file?.GetFunctionTextSetting<FunctionLimitDateSetting>(targetID);
						}
						if (funcSetting != null)
						{
							datetime = DateFunction.GetLimitDate(currentDate, funcSetting);
						}
					}
					return Search(lotSetting, item => Contains(item, datetime, lotSetting!.Unit, weekSetting));
				case LotTarget.COUNTER:
					ThrowIf.Null(counterValues, nameof(counterValues));

					// TargetID picks the counter, so an ID past the array's end throws.
					var value = counterValues![lotSetting!.TargetID];
					return Search(lotSetting, item => ((item.StartPeriod != null) && (item.EndPeriod != null) && (item.StartPeriod <= value) && (value <= item.EndPeriod)));
			}
			return string.Empty;
		}

		/// <summary>
		/// Walks the settings in order, so earlier entries take priority over later ones that also
		/// match.
		/// </summary>
		private static string Search(FunctionLotSetting lotSetting, Func<FunctionLotPeriodSetting, bool> func)
		{
			ReadOnlyCollection<FunctionLotPeriodSetting> periodSettings = lotSetting.PeriodSettings;
			for (int i = 0, length = periodSettings.Count; i < length; i++)
			{
				var item = periodSettings[i];
				if (func(item))
				{
					return item.Data;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Each unit compares only its own fields; a null bound makes the lifted comparison false,
		/// so the item does not match.
		/// </summary>
		private static bool Contains(FunctionLotPeriodSetting item, DateTime datetime, LotUnitType type, WeekSetting? weekSetting)
		{
			bool dest = false;

			switch (type)
			{
				case LotUnitType.YEAR:
					dest = ((item.StartPeriodYear <= datetime.Year) && (datetime.Year <= item.EndPeriodYear));
					break;

				case LotUnitType.MONTH:
					dest = ((item.StartPeriodMonth <= datetime.Month) && (datetime.Month <= item.EndPeriodMonth));
					break;

				case LotUnitType.DAY:
					dest = ((item.StartPeriodDay <= datetime.Day) && (datetime.Day <= item.EndPeriodDay));
					break;

				case LotUnitType.DAY_OF_WEEK:
					// DayOfWeek runs Sunday (0) to Saturday (6), so a range cannot wrap past
					// Saturday.
					dest = (((DayOfWeek)item.StartPeriodDayOfWeek <= datetime.DayOfWeek) && (datetime.DayOfWeek <= (DayOfWeek)item.EndPeriodDayOfWeek));
					break;

				case LotUnitType.YEAR_MONTH:
					{
						if (!(item.StartPeriodYear.HasValue && item.StartPeriodMonth.HasValue && item.EndPeriodYear.HasValue && item.EndPeriodMonth.HasValue)) break;

						// Packing year and month as year*256+month keeps calendar order in one
						// integer. For example, 2024-03 gives 518147, which falls outside 2023-11
						// (517899) to 2024-02 (518146). A range can therefore span a year
						// boundary, which plain MONTH cannot.
						UInt32 num = (UInt32)((datetime.Year << 8) | (Byte)datetime.Month);
						UInt32 start = (UInt32)(item.StartPeriodYear.Value << 8 | (Byte)item.StartPeriodMonth.Value);
						UInt32 end = (UInt32)(item.EndPeriodYear.Value << 8 | (Byte)item.EndPeriodMonth.Value);
						dest = (start <= num) && (num <= end);
					}
					break;

				case LotUnitType.MONTH_DAY:
					{
						if (!(item.StartPeriodMonth.HasValue && item.StartPeriodDay.HasValue && item.EndPeriodMonth.HasValue && item.EndPeriodDay.HasValue)) break;

						// Same packing for month and day, so 03-15 falls inside 02-20 through
						// 04-01.
						UInt32 num = (UInt32)((datetime.Month << 8) | (Byte)datetime.Day);
						UInt32 start = (UInt32)(item.StartPeriodMonth.Value << 8 | (Byte)item.StartPeriodDay.Value);
						UInt32 end = (UInt32)(item.EndPeriodMonth.Value << 8 | (Byte)item.EndPeriodDay.Value);
						dest = (start <= num) && (num <= end);
					}
					break;

				case LotUnitType.HOUR:
					dest = ((item.StartPeriodHour <= datetime.Hour) && (datetime.Hour <= item.EndPeriodHour));
					break;

				case LotUnitType.MINUTE:
					dest = ((item.StartPeriodMin <= datetime.Minute) && (datetime.Minute <= item.EndPeriodMin));
					break;

				case LotUnitType.HOUR_MIN:
					{
						if (!(item.StartPeriodHour.HasValue && item.StartPeriodMin.HasValue && item.EndPeriodHour.HasValue && item.EndPeriodMin.HasValue)) break;

						// Same packing for hour and minute, so a range such as 08:30 to 17:15 is
						// compared as one value.
						UInt32 num = (UInt32)((datetime.Hour << 8) | (Byte)datetime.Minute);
						UInt32 start = (UInt32)(item.StartPeriodHour.Value << 8 | (Byte)item.StartPeriodMin.Value);
						UInt32 end = (UInt32)(item.EndPeriodHour.Value << 8 | (Byte)item.EndPeriodMin.Value);
						dest = (start <= num) && (num <= end);
					}
					break;

				case LotUnitType.WEEK:
					{
						// The week number depends on the week setting's rules, and so can differ
						// from plain calendar counting.
						var weekNumber = VectorEngine.CalcWeekNumber(datetime, weekSetting);
						dest = ((item.StartPeriodWeek <= weekNumber) && (weekNumber <= item.EndPeriodWeek));
					}
					break;

				case LotUnitType.WEEK_BASED_YEAR:
					{
						// Compares the week-based year, which near New Year can differ from
						// datetime.Year.
						var weekYear = VectorEngine.CalcWeekBasedYear(datetime, weekSetting);
						dest = ((item.StartPeriodYear <= weekYear) && (weekYear <= item.EndPeriodYear));
					}
					break;
			}
			return dest;
		}

		#endregion
	}
}
