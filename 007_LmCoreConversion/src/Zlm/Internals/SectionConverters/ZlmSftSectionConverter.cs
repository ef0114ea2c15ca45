/*
 * Converts the SFT sections of the input data into FunctionLotSetting objects attached to either a
 * marking file or a root file. Initialization creates one lot for each SFT section whose numeric
 * id is listed in SftSectionIds and records it both in targets.Lots and on the owner. Conversion
 * then assigns each lot an ID from the individual or common range and parses its target type,
 * unit, per-period S/E values and L strings. Any lot whose conversion fails is removed from the
 * owner and from targets.Lots, and its earlier logs are replaced by one invalid-format entry. The
 * oldFunctionName field carries the current lot's ZLM display name into every helper's log
 * entries, so it must be set before OnConvertLot runs.
 */
using FormatArgs = System.Tuple<string, System.Nullable<int>, System.Func<System.Nullable<int>, System.Nullable<int>>, string>;
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Extensions;
using LmCore.MarkingData;
using LmCore.Utility;
using PR = LmCore.Conversion.Properties.Resources;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmSftSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Shared constants whose IndvidualLotIDMin, CommonLotIDMin, CommonLimitDateIDMin and
        /// CommonCounterIDMin values are the base offsets for the IDs written during conversion.
        /// </summary>
        private static readonly LmData.Properties.Constants PD = LmData.Properties.Constants.Default;

        /// <summary>
        /// Priority values handed to the base converter; the shown code never reads them itself.
        /// </summary>
        internal override int? InitializationPriority => 3;

        internal override int? ConversionPriority => 2;
        /// <summary>
        /// Registers lots before any conversion runs. The lot object is built before the id check
        /// so that its unindexed name can appear in the invalid-format log; rejected sections are
        /// neither added to targets.Lots nor to the owner.
        /// </summary>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            if (targets.Owner is MarkingFile markingFile)
            {
                // The pattern needs at least one digit after SFT, so "SFT12" matches while a bare
                // "SFT" or "SFTA" does not.
                foreach (var sftSecKey in context.InputData.FindSections("^SFT\\d+$"))
                {
                    var sftSecId = ConvertToId("SFT", sftSecKey);

                    var lot = new FunctionLotSetting(markingFile);

                    if (false == ZlmFileDefinitions.SftSectionIds.Contains(sftSecId))
                    {
                        var zlmLotName = PR.ZLM_Lot.FormatIndexedName(sftSecId);
                        var newLotName = lot.FormatIndexedName();
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { zlmLotName }, new[] { newLotName }));
                        continue;
                    }

                    targets.Lots.Add(sftSecId, lot);
                    markingFile.Add(lot);
                }
            }

            // Same flow as the marking file branch, except that rejected sections are named as
            // common lots in the log and accepted lots are added to the root file.
            if (targets.Owner is RootFile rootFile)
            {
                foreach (var sftSecKey in context.InputData.FindSections("^SFT\\d+$"))
                {
                    var sftSecId = ConvertToId("SFT", sftSecKey);

                    var lot = new FunctionLotSetting(rootFile);

                    if (false == ZlmFileDefinitions.SftSectionIds.Contains(sftSecId))
                    {
                        var zlmLotName = PR.ZLM_CommonLot.FormatIndexedName(sftSecId);
                        var newLotName = lot.FormatIndexedName();
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { zlmLotName }, new[] { newLotName }));
                        continue;
                    }

                    targets.Lots.Add(sftSecId, lot);
                    rootFile.Add(lot);
                }
            }
        }

        /// <summary>
        /// Converts every registered lot and rolls back any lot whose conversion fails.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Takes a snapshot so that failed lots can be removed from targets.Lots inside the
            // loop without touching the sequence being iterated.
            var lots = targets.Lots.ToArray();
            foreach (var lot in lots)
            {
                var lotId = lot.Key;
                var lotSetting = lot.Value;
                var lotName = string.Empty;
                // Index used in the lot's ZLM display name; it only differs from lotId for common
                // lots.
                var displayId = lotId;

                if (targets.Owner is MarkingFile)
                {
                    lotName = PR.ZLM_Lot;
                    // For example, lotId 2 becomes IndvidualLotIDMin + 2.
                    lotSetting.ID = PD.IndvidualLotIDMin + lotId;
                }
                else if (targets.Owner is RootFile)
                {
                    lotName = PR.ZLM_CommonLot;
                    lotSetting.ID = PD.CommonLotIDMin + lotId;

                    // Common lots are numbered after all individual SFT ids. If SftSectionIds held
                    // four ids, common lotId 1 would be shown as index 5.
                    displayId = lotId + ZlmFileDefinitions.SftSectionIds.Count();
                    var zlmLotName = PR.ZLM_CommonLot.FormatIndexedName(displayId);
                    var newLotName = lotSetting.FormatIndexedName(lotSetting.ID);
                    // Every converted common lot gets a handling-changed entry that maps its old
                    // ZLM name to the new name built from the assigned ID.
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, new[] { zlmLotName }, new[] { newLotName }));
                }

                // Must be set before OnConvertLot, because all helper logs take their context name
                // from this field.
                oldFunctionName = lotName.FormatIndexedName(displayId);
                var result = OnConvertLot(context, lotSetting, lotId);
                if (false == result)
                {
                    // Rollback step: the lot is detached from both the owner and the lot table, so
                    // later converters no longer see it.
                    targets.Owner.Remove(lotSetting);
                    targets.Lots.Remove(lotId);

                    // Drops the logs already recorded under this lot's ZLM name, so the lot ends
                    // up with only the single invalid-format entry added below.
                    context.Logger2.RemoveLogs(lotName.FormatIndexedName(displayId));

                    var newLotName = lotSetting.FormatIndexedName(lotSetting.ID);
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { this.oldFunctionName }, new[] { newLotName }));
                }
            }
        }

        /// <summary>
        /// Runs target type, then unit, then the S/E period loop, then the L string loop. It stops
        /// with false at the first step that fails. Target type and unit come first because the
        /// period step branches on the lot's target type and unit.
        /// </summary>
        private bool OnConvertLot(FileConversionContext context, FunctionLotSetting lot, int id)
        {
            var lotKey = ConvertToKey("SFT", id);

            if (false == ConvertLotTargetType(context, lotKey, lot))
            {
                return false;
            }

            if (false == ConvertLotUnitType(context, lotKey, lot))
            {
                return false;
            }

            var periodSettings = lot.PeriodSettings;

            var lotName = lot.FormatIndexedName(lot.ID);
            var periodsName = PropertyNameHelper.GetDisplayName(() => lot.PeriodSettings);
            var formatArgsComm = new[] { lotName, periodsName };

            // Period indexes whose S entry was rejected. The L loop skips them so the same
            // unsupported index is not logged twice.
            var invalidIds = new List<int>();

            // The pattern needs digits after S, so the plain "S" target-type entry is not read
            // here as a period.
            foreach (var letKey in context.InputData.FindEntries(lotKey, "^S\\d+$"))
            {
                var entryId = ConvertToId("S", letKey);

                if (false == ZlmFileDefinitions.LotPeriodEntryIds.Contains(entryId))
                {
                    // The log name is one-based. For example, entry S3 is reported as lot unit 4.
                    var zlmLotUnitName = PR.ZLM_LotUnit.FormatIndexedName(entryId + 1);
                    var zlmArgs = new[] { this.oldFunctionName, zlmLotUnitName };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, zlmArgs, formatArgsComm));
                    invalidIds.Add(entryId);
                    continue;
                }

                // Only indexes in LotPeriodEntryIds get this far, so the period settings are
                // indexed directly by entryId.
                var periodSetting = periodSettings[entryId];
                if (false == ConvertLotPeriods(context, lotKey, lot, periodSetting, entryId))
                {
                    return false;
                }
            }

            // An unsupported L index that has no S entry is still logged here. An index that was
            // already rejected in the S loop is skipped silently.
            foreach (var letKey in context.InputData.FindEntries(lotKey, "^L\\d+$"))
            {
                var entryId = ConvertToId("L", letKey);

                if (invalidIds.Contains(entryId))
                {
                    continue;
                }

                if (false == ZlmFileDefinitions.LotPeriodEntryIds.Contains(entryId))
                {
                    var zlmLotUnitName = PR.ZLM_LotUnit.FormatIndexedName(entryId + 1);
                    var zlmArgs = new[] { this.oldFunctionName, zlmLotUnitName };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, zlmArgs, formatArgsComm));
                    continue;
                }

                var periodSetting = periodSettings[entryId];
                if (false == ConvertLotString(context, lotKey, lot, periodSetting, entryId))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads entry "S" into lot.Period. A missing entry keeps the current Period and returns
        /// true. Values 0–8 give an "M" period and 10–17 a "C" period. An unparsable value, 9, or
        /// any other value makes the lot fail.
        /// </summary>
        private bool ConvertLotTargetType(FileConversionContext context, string section, FunctionLotSetting lot)
        {
            if (context.InputData.HasEntry(section, "S"))
            {
                if (context.InputData.TryParse(section, "S", out int targetType))
                {
                    if (0 <= targetType && targetType <= 8)
                    {
                        // Values up to one above the largest limit id are kept as they are. Higher
                        // values are moved into the common limit-date range. With illustrative ids
                        // 0–3 (count 4) and CommonLimitDateIDMin 10, input 6 gives startVal 10 − 4
                        // − 1 = 5 and a result of 11.
                        if (1 + ZlmFileDefinitions.LimSectionIds.Max() < targetType)
                        {
                            var startVal = PD.CommonLimitDateIDMin - ZlmFileDefinitions.LimSectionIds.Count() - 1;
                            var convVal = targetType + startVal;
                            var ctxArgs = new[] { this.oldFunctionName, PR.ZLM_LotTargetPeriod };
                            var lotName = lot.FormatIndexedName(lot.ID);
                            var propName = PropertyNameHelper.GetDisplayName(() => lot.Period);
                            var fmtArgs = new[] { lotName, propName };
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, ctxArgs, fmtArgs, targetType, convVal));
                            targetType = convVal;
                        }

                        // Pads to two digits, so 3 becomes "M03" and 11 becomes "M11".
                        lot.Period = string.Format($"M{targetType:00}");
                    }
                    else if (10 <= targetType && targetType <= 17)
                    {
                        // Makes the counter index zero-based, so 12 becomes 2. The
                        // handling-changed log below reports this shifted value, not the raw
                        // input.
                        targetType -= 10;
                        if (ZlmFileDefinitions.CntSectionIds.Max() < targetType)
                        {
                            // Unlike the limit-date branch, no extra 1 is subtracted here. With
                            // illustrative ids 0–3 (count 4) and CommonCounterIDMin 8, input 15
                            // gives 5, which becomes 5 + 4 = 9 and then "C09".
                            var startVal = PD.CommonCounterIDMin - ZlmFileDefinitions.CntSectionIds.Count();
                            var convVal = targetType + startVal;
                            var ctxArgs = new[] { this.oldFunctionName, PR.ZLM_LotTargetPeriod };
                            var lotName = lot.FormatIndexedName(lot.ID);
                            var propName = PropertyNameHelper.GetDisplayName(() => lot.Period);
                            var fmtArgs = new[] { lotName, propName };
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, ctxArgs, fmtArgs, targetType, convVal));
                            targetType = convVal;
                        }

                        lot.Period = string.Format($"C{targetType:00}");
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads entry "M" through lotUnitTypeDictionary into lot.Unit. A missing entry keeps the
        /// current unit and returns true. An unparsable or unmapped code makes the lot fail.
        /// </summary>
        private bool ConvertLotUnitType(FileConversionContext context, string section, FunctionLotSetting lot)
        {
            if (context.InputData.HasEntry(section, "M"))
            {
                if (context.InputData.TryParse(section, "M", out int inputUnitType))
                {
                    var unitType = LotUnitType.MONTH;
                    // The MONTH value assigned above is always overwritten by this out parameter,
                    // so only the dictionary result matters.
                    if (false == this.lotUnitTypeDictionary.TryGetValue(inputUnitType, out unitType))
                    {
                        return false;
                    }

                    // The "W" flag is only read for YEAR units. A value of 1 switches the unit to
                    // WEEK_BASED_YEAR and 0 keeps YEAR. Any other number is logged as invalid but
                    // still keeps YEAR. An unparsable W makes the lot fail.
                    if ((LotUnitType.YEAR == unitType) && context.InputData.HasEntry(section, "W"))
                    {
                        if (context.InputData.TryParse(section, "W", out int wordSize))
                        {
                            if (false == context.Validator.IsBoolean(wordSize))
                            {
                                var ctxArgs = new[] { this.oldFunctionName, PR.ZLM_LotUnit };
                                var propName = PropertyNameHelper.GetDisplayName(() => lot.Unit);
                                var lotName = lot.FormatIndexedName(lot.ID);
                                var fmtArgs = new[] { lotName, propName };
                                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, ctxArgs, fmtArgs));
                            }
                            else if (1 == wordSize)
                            {
                                unitType = LotUnitType.WEEK_BASED_YEAR;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    lot.Unit = unitType;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads S&lt;n&gt; and E&lt;n&gt; for one period. A missing entry leaves that bound null,
        /// and an unparsable one fails the lot. The bounds are then written to the period
        /// properties that match the target type and unit. Values out of range are only logged, so
        /// after both entries are read the method returns true.
        /// </summary>
        private bool ConvertLotPeriods(FileConversionContext context,
                                       string section,
                                       FunctionLotSetting lot,
                                       FunctionLotPeriodSetting periodSetting,
                                       int periodIndex)
        {
            int? startPeriod = null;
            var startPeriodKey = ConvertToKey("S", periodIndex);
            if (context.InputData.HasEntry(section, startPeriodKey))
            {
                if (context.InputData.TryGetInt32(section, startPeriodKey, out int startPeriodValue))
                {
                    startPeriod = startPeriodValue;
                }
                else
                {
                    return false;
                }
            }

            int? endPeriod = null;
            var endPeriodKey = ConvertToKey("E", periodIndex);
            if (context.InputData.HasEntry(section, endPeriodKey))
            {
                if (context.InputData.TryGetInt32(section, endPeriodKey, out int endPeriodValue))
                {
                    endPeriod = endPeriodValue;
                }
                else
                {
                    return false;
                }
            }

            // Counter targets ignore the unit and store the raw bounds in StartPeriod and
            // EndPeriod.
            if (LotTarget.COUNTER == lot.LotTargetType)
            {
                var start = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriod", startPeriod, this.GetRawValue, PR.ZLM_LotStartPeriod);
                var end = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriod", endPeriod, this.GetRawValue, PR.ZLM_LotEndPeriod);
                this.SetLotPeriods(context, periodSetting, periodIndex, start, end);
            }
            else
            {
                switch (lot.Unit)
                {
                    case LotUnitType.YEAR:
                    case LotUnitType.WEEK_BASED_YEAR:
                        {
                            var start = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodYear", startPeriod, this.GetRawValue, PR.ZLM_LotStartPeriod);
                            var end = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodYear", endPeriod, this.GetRawValue, PR.ZLM_LotEndPeriod);
                            this.SetLotPeriods(context, periodSetting, periodIndex, start, end);
                        }
                        break;

                    case LotUnitType.MONTH:
                        {
                            var start = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodMonth", startPeriod, this.GetRawValue, PR.ZLM_LotStartPeriod);
                            var end = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodMonth", endPeriod, this.GetRawValue, PR.ZLM_LotEndPeriod);
                            this.SetLotPeriods(context, periodSetting, periodIndex, start, end);
                        }
                        break;

                    case LotUnitType.DAY:
                        {
                            var start = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodDay", startPeriod, this.GetRawValue, PR.ZLM_LotStartPeriod);
                            var end = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodDay", endPeriod, this.GetRawValue, PR.ZLM_LotEndPeriod);
                            this.SetLotPeriods(context, periodSetting, periodIndex, start, end);
                        }
                        break;

                    // The packed value holds the year offset in bits 8–15 and the month in bits
                    // 0–7. For example, 0x2A05 gives year 42 + 1980 = 2022 and month 5.
                    case LotUnitType.YEAR_MONTH:
                        {
                            var startYear = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodYear", startPeriod, this.GetYear, PR.ZLM_LotStartYear);
                            var endYear = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodYear", endPeriod, this.GetYear, PR.ZLM_LotEndYear);
                            var startMonth = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodMonth", startPeriod, this.GetLowerByte, PR.ZLM_LotStartMonth);
                            var endMonth = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodMonth", endPeriod, this.GetLowerByte, PR.ZLM_LotEndMonth);
                            this.SetLotPeriods(context, periodSetting, periodIndex, startYear, endYear, startMonth, endMonth);
                        }
                        break;

                    // Month is taken from the upper byte and day from the lower byte, so 0x0C1F
                    // gives month 12, day 31.
                    case LotUnitType.MONTH_DAY:
                        {
                            var startMonth = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodMonth", startPeriod, this.GetUpperByte, PR.ZLM_LotStartMonth);
                            var endMonth = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodMonth", endPeriod, this.GetUpperByte, PR.ZLM_LotEndMonth);
                            var startDay = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodDay", startPeriod, this.GetLowerByte, PR.ZLM_LotStartDay);
                            var endDay = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodDay", endPeriod, this.GetLowerByte, PR.ZLM_LotEndDay);
                            this.SetLotPeriods(context, periodSetting, periodIndex, startMonth, endMonth, startDay, endDay);
                        }
                        break;

                    case LotUnitType.DAY_OF_WEEK:
                        {
                            // Day-of-week values are enum members rather than ranged numbers, so
                            // they use their own validation path.
                            this.SetPeriodDayOfWeeks(context, lot, periodSetting, periodIndex, startPeriod, endPeriod);
                        }
                        break;

                    case LotUnitType.HOUR_MIN:
                        {
                            // Hour is taken from the upper byte and minute from the lower byte, so
                            // 0x0A1E gives hour 10, minute 30.
                            var startHour = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodHour", startPeriod, this.GetUpperByte, PR.ZLM_LotStartHour);
                            var endHour = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodHour", endPeriod, this.GetUpperByte, PR.ZLM_LotEndHour);
                            var startMinute = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodMin", startPeriod, this.GetLowerByte, PR.ZLM_LotStartMinute);
                            var endMinute = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodMin", endPeriod, this.GetLowerByte, PR.ZLM_LotEndMinute);
                            this.SetLotPeriods(context, periodSetting, periodIndex, startHour, endHour, startMinute, endMinute);
                        }
                        break;

                    case LotUnitType.HOUR:
                        {
                            var start = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodHour", startPeriod, this.GetRawValue, PR.ZLM_LotStartPeriod);
                            var end = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodHour", endPeriod, this.GetRawValue, PR.ZLM_LotEndPeriod);
                            this.SetLotPeriods(context, periodSetting, periodIndex, start, end);
                        }
                        break;

                    case LotUnitType.MINUTE:
                        {
                            var start = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodMin", startPeriod, this.GetRawValue, PR.ZLM_LotStartPeriod);
                            var end = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodMin", endPeriod, this.GetRawValue, PR.ZLM_LotEndPeriod);
                            this.SetLotPeriods(context, periodSetting, periodIndex, start, end);
                        }
                        break;

                    case LotUnitType.WEEK:
                        {
                            var start = Tuple.Create<string, int?, Func<int?, int?>, string>("StartPeriodWeek", startPeriod, this.GetRawValue, PR.ZLM_LotStartPeriod);
                            var end = Tuple.Create<string, int?, Func<int?, int?>, string>("EndPeriodWeek", endPeriod, this.GetRawValue, PR.ZLM_LotEndPeriod);
                            this.SetLotPeriods(context, periodSetting, periodIndex, start, end);
                        }
                        break;

                    // A unit that matches no case leaves the period's properties unchanged.
                    default:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the L&lt;n&gt; string into periodSetting.Data. A missing entry leaves Data
        /// unchanged. The method always returns true, so a string problem never makes the lot fail.
        /// </summary>
        private bool ConvertLotString(FileConversionContext context,
                                      string section,
                                      FunctionLotSetting lot,
                                      FunctionLotPeriodSetting periodSetting,
                                      int periodIndex)
        {
            string data;
            var lotKey = ConvertToKey("L", periodIndex);
            var exists = context.InputData.TryGetString(section, lotKey, out data);
            if (exists)
            {
                var inputDesc = PropertyNameHelper.GetPropertyDescriptor(periodSetting, "Data");

                // Mark character names are one-based, so period index 0 is reported as mark char
                // 1.
                var ctxArgs = new[] { this.oldFunctionName, PR.ZLM_MarkChar.FormatIndexedName(periodIndex + 1) };
                var lotName = lot.FormatIndexedName(lot.ID);
                var lotPropName = PropertyNameHelper.GetDisplayName(() => lot.PeriodSettings);
                var propName = PropertyNameHelper.GetDisplayName(() => periodSetting.Data);
                var propFmtName = lotPropName.FormatIndexedName(periodIndex + 1);
                var fmtArgs = new[] { lotName, propFmtName, propName };

                var newLot = data;
                // The validator may adjust newLot through the ref argument. When it reports a
                // problem, the log records both the original and the adjusted text, and the
                // adjusted text is the one stored.
                if (false == context.Validator.IsValidStringLength(inputDesc, ref newLot, true))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.OverAllocation, ctxArgs, fmtArgs, data, newLot));
                }

                periodSetting.Data = newLot;
            }

            return true;
        }

        /// <summary>
        /// Each tuple holds a target property name, the raw value, an extractor and the ZLM label
        /// used in logs. Items whose property name does not resolve on periodSetting are skipped
        /// without a log.
        /// </summary>
        private void SetLotPeriods(FileConversionContext context, FunctionLotPeriodSetting periodSetting, int periodIndex, params Tuple<string, int?, Func<int?, int?>, string>[] items)
        {
            foreach (var item in items)
            {
                var propName = item.Item1;

                var desc = PropertyNameHelper.GetPropertyDescriptor(periodSetting, propName);
                if (desc != null)
                {
                    var times = item.Item2;

                    var f = item.Item3;
                    if (f != null)
                    {
                        // The extractor turns the packed raw value into the part this property
                        // needs; null stays null for every extractor.
                        times = f(times);
                    }

                    // An out-of-range value is logged but still written, and a null value is
                    // written as null.
                    if (times.HasValue && !context.Validator.IsInRange(desc, times.Value))
                    {
                        var itemName = item.Item4;
                        context.Logger2.LogOutOfRange(this.oldFunctionName, itemName.FormatIndexedName(periodIndex + 1));
                    }

                    desc.SetValue(periodSetting, times);
                }
            }
        }

        /// <summary>
        /// Stores the lower byte of each bound as a LotDayOfWeekType. A missing bound uses
        /// LotDayOfWeekUndefined. A value that is not a defined member is logged, with the original
        /// input, and replaced by None.
        /// </summary>
        private void SetPeriodDayOfWeeks(FileConversionContext context,
                                         FunctionLotSetting lot,
                                         FunctionLotPeriodSetting periodSetting,
                                         int periodIndex,
                                         int? startPeriod,
                                         int? endPeriod)
        {
            // Only bits 0–7 are kept, so 0x0103 becomes 3 before the enum check.
            var start = (null == startPeriod) ? ZlmFileDefinitions.LotDayOfWeekUndefined : startPeriod.Value & 0xFF;
            var startWk = (LotDayOfWeekType)start;
            if (false == context.Validator.IsEnumDefined(typeof(LotDayOfWeekType), (byte)startWk))
            {
                var ctxArgs = new[] { this.oldFunctionName, PR.ZLM_LotStartPeriod.FormatIndexedName(periodIndex + 1) };
                var lotName = lot.FormatIndexedName(lot.ID);
                var lotPropName = PropertyNameHelper.GetDisplayName(() => lot.PeriodSettings);
                var propName = PropertyNameHelper.GetDisplayName(() => periodSetting.StartPeriodDayOfWeek);
                var propFmtName = lotPropName.FormatIndexedName(periodIndex + 1);
                var fmtArgs = new[] { lotName, propFmtName, propName };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, ctxArgs, fmtArgs, startPeriod, LotDayOfWeekType.None));
                startWk = LotDayOfWeekType.None;
            }
            periodSetting.StartPeriodDayOfWeek = startWk;

            // Same steps as the start bound, applied to the end bound and EndPeriodDayOfWeek.
            var end = (null == endPeriod) ? ZlmFileDefinitions.LotDayOfWeekUndefined : endPeriod.Value & 0xFF;
            var endWk = (LotDayOfWeekType)end;
            if (false == context.Validator.IsEnumDefined(typeof(LotDayOfWeekType), (byte)endWk))
            {
                var ctxArgs = new[] { this.oldFunctionName, PR.ZLM_LotEndPeriod.FormatIndexedName(periodIndex + 1) };
                var lotName = lot.FormatIndexedName(lot.ID);
                var lotPropName = PropertyNameHelper.GetDisplayName(() => lot.PeriodSettings);
                var propName = PropertyNameHelper.GetDisplayName(() => periodSetting.EndPeriodDayOfWeek);
                var propFmtName = lotPropName.FormatIndexedName(periodIndex + 1);
                var fmtArgs = new[] { lotName, propFmtName, propName };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, ctxArgs, fmtArgs, endPeriod, LotDayOfWeekType.None));
                endWk = LotDayOfWeekType.None;
            }
            periodSetting.EndPeriodDayOfWeek = endWk;
        }

        /// <summary>
        /// ZLM display name of the lot that OnConvert is currently converting; all helper logs read
        /// it for their context.
        /// </summary>
        private string oldFunctionName = string.Empty;

        /// <summary>
        /// Maps the ZLM unit codes 0–9 from entry "M" to lot units; codes outside this table make
        /// ConvertLotUnitType fail.
        /// </summary>
        private readonly Dictionary<int, LotUnitType> lotUnitTypeDictionary = new Dictionary<int, LotUnitType>
        {
            { 0, LotUnitType.YEAR },
            { 1, LotUnitType.MONTH },
            { 2, LotUnitType.DAY },
            { 3, LotUnitType.YEAR_MONTH },
            { 4, LotUnitType.MONTH_DAY },
            { 5, LotUnitType.DAY_OF_WEEK },
            { 6, LotUnitType.HOUR },
            { 7, LotUnitType.WEEK },
            { 8, LotUnitType.MINUTE },
            { 9, LotUnitType.HOUR_MIN },
        };

        /// <summary>
        /// Extractors used by ConvertLotPeriods. Each keeps null as null and keeps only 16 bits of
        /// the packed value.
        /// </summary>
        private readonly Func<int?, int?> GetRawValue = (v) => v;
        /// <summary>
        /// Adds 1980 to bits 8–15; for example, 0x2A05 has upper byte 42 and gives 2022.
        /// </summary>
        private readonly Func<int?, int?> GetYear = (v) => v.HasValue ? ((v.Value >> 8 & 0xFF) + 1980) : (int?)null;
        /// <summary>
        /// Bits 8–15 only, so 0x1234 gives 0x12 = 18.
        /// </summary>
        private readonly Func<int?, int?> GetUpperByte = (v) => v.HasValue ? (v.Value >> 8 & 0xFF) : (int?)null;
        /// <summary>
        /// Bits 0–7 only, so 0x1234 gives 0x34 = 52.
        /// </summary>
        private readonly Func<int?, int?> GetLowerByte = (v) => v.HasValue ? (v.Value & 0xFF) : (int?)null;
    }
}
