/*
 * Checks the engine's date, lot and rank helpers against fixed inputs. Expiry dates come from
 * VectorEngine.CalcExpiryDate and DateFunction.GetLimitDate, lot strings from
 * LotFunction.GetLotString under week and counter periods, and rank strings from
 * RankFunction.GetRankString. Each test builds its own settings objects, passing null to their
 * constructors, and shares no state with the others.
 */
using System;
using LmCore.MarkingData;
using Xunit;

namespace LmVect.Tests
{
    /// <summary>
    /// Expiry dates, lot and rank strings as VecLibParameterFactory fills them for the engine.
    /// </summary>
    public class FunctionTests
    {
        /// <summary>
        /// All three cases count from 31 Jan 2024 08:00; in the third, one year counting today
        /// lands on 30 Jan 2025, a day before the anniversary.
        /// </summary>
        [Theory]
        [InlineData(DateType.MONTH, 1, false, "2024-02-29")]   // the day is cut to the month's end
        [InlineData(DateType.DAY, 10, true, "2024-02-09")]     // counting today ends a day earlier
        [InlineData(DateType.YEAR, 1, true, "2025-01-30")]
        public void ExpiryDateIsCountedFromTheBaseDate(DateType unit, int limit, bool includeToday, string expected)
        {
            var date = VectorEngine.CalcExpiryDate(new DateTime(2024, 1, 31, 8, 0, 0), unit, limit, includeToday);

            // The base time of 08:00 carries through to the result, so each expected date is moved
            // by the same eight hours.
            Assert.Equal(DateTime.Parse(expected).AddHours(8), date);
        }

        [Fact]
        public void LimitDateOfMonthsCountingTodayEndsADayEarlier()
        {
            // Three months from 10 Jan 2024 would end on 10 Apr; counting today as the first day
            // moves the end to 9 Apr.
            var setting = new FunctionLimitDateSetting(null) { Limit = 3, DateUnitType = DateType.MONTH, IsIncludeToday = true };

            Assert.Equal(new DateTime(2024, 4, 9), DateFunction.GetLimitDate(new DateTime(2024, 1, 10), setting));
        }

        /// <summary>
        /// 3 Jan 2021 is a Sunday, so with Monday-started weeks and week 1 holding the first
        /// Thursday it is still week 53 of 2020. 1 Jan 2024 is a Monday, so with Sunday-started
        /// weeks week 1 runs from 31 Dec to 6 Jan and 7 Jan opens week 2.
        /// </summary>
        [Theory]
        [InlineData(FirstWeekType.FIRST_THU_WEEK, RefreshTimingType.MONDAY, "2021-01-03", "W53")] // ISO week 53 of 2020
        [InlineData(FirstWeekType.JAN_1ST_WEEK, RefreshTimingType.SUNDAY, "2024-01-07", "W02")]     // Sunday starts week 2
        public void LotOfWeekNumberFollowsTheWeekSetting(FirstWeekType firstWeek, RefreshTimingType timing, string date, string expected)
        {
            var lot = new FunctionLotSetting(null) { Period = "M00", Unit = LotUnitType.WEEK };
            // Each period spans exactly one week, i + 1, and yields "W" plus that week in two
            // digits, so week 2 returns "W02".
            for (int i = 0; i < lot.PeriodSettings.Count; i++)
            {
                lot.PeriodSettings[i].StartPeriodWeek = i + 1;
                lot.PeriodSettings[i].EndPeriodWeek = i + 1;
                lot.PeriodSettings[i].Data = "W" + (i + 1).ToString("D2");
            }
            var week = new WeekSetting(null) { FirstWeek = firstWeek, RefreshTiming = timing };

            Assert.Equal(expected, LotFunction.GetLotString(DateTime.Parse(date), null, null, lot, week, null));
        }

        [Fact]
        public void LotOfCounterTakesThePeriodHoldingTheCount()
        {
            // The counters are {0, 0, 150}: only 150 lies in the second range, 100 to 999, so
            // "HIGH" is expected rather than "LOW".
            var lot = new FunctionLotSetting(null) { Period = "C02" };
            lot.PeriodSettings[0].StartPeriod = 0;
            lot.PeriodSettings[0].EndPeriod = 99;
            lot.PeriodSettings[0].Data = "LOW";
            lot.PeriodSettings[1].StartPeriod = 100;
            lot.PeriodSettings[1].EndPeriod = 999;
            lot.PeriodSettings[1].Data = "HIGH";

            Assert.Equal("HIGH", LotFunction.GetLotString(DateTime.Now, null, null, lot, null, new uint[] { 0, 0, 150 }));
        }

        [Fact]
        public void RankReadsTheNibbleOfItsCondition()
        {
            // 0x5A holds the nibbles 5 and A; condition 1 reads bits 4 to 7, giving 5, so marking
            // character 5 of that condition, set to "R5", is returned.
            var rank = new FunctionRankSetting(null) { ParallelInput = ParallelInputType.FOUR_BITS };
            rank.RankConditionSettings[1].MarkingCharacter[5].Data = "R5";

            Assert.Equal("R5", RankFunction.GetRankString(rank, 1, 0x5A));
        }
    }
}
