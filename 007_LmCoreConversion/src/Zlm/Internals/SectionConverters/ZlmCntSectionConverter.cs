/*
 * Creates one counter setting for each defined counter number of the owning file, filling it from
 * the matching CNT<n> section when one exists. Initialization parses the section list into
 * targets.Counters, then adds to the owner either that parsed counter or a default one for each
 * number in CntSectionIds. Conversion later assigns IDs and reads values only for the parsed
 * counters, which are the same objects the owner already holds. The oldFunctionName field carries
 * the log name of the counter being converted from OnConvert into OnConvertCounter.
 */
using System.Linq;
using LmCore.Conversion.Properties;
using Resources = LmCore.Conversion.Properties.Resources;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmCntSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Initialization runs with priority 3 and conversion with priority 2, so the two passes
        /// are ordered independently.
        /// </summary>
        internal override int? InitializationPriority => 3;
        internal override int? ConversionPriority => 2;

        /// <summary>
        /// Set by OnConvert before each OnConvertCounter call and used as the first location name
        /// in that counter's log entries; it keeps the previous counter's name between calls, so it
        /// is only meaningful during that call.
        /// </summary>
        private string oldFunctionName = string.Empty; 

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Marking files and root files read the same CNT sections; only the log label differs,
            // individual versus common counter. A section number outside CntSectionIds is logged
            // as InvalidFormat and skipped.
            if (targets.Owner is MarkingFile markingFile)
            {
                foreach (var section in context.InputData.FindSections("^CNT\\d+$"))
                {
                    var id = ConvertToId("CNT", section);
                    var counter = new FunctionCounterSetting(markingFile);

                    if (!ZlmFileDefinitions.CntSectionIds.Contains(id))
                    {
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidFormat,
                            new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Counter, id) },
                            new[] { FileConversionLogFormatter.FormatIndexedName(counter) }));

                        continue;
                    }

                    targets.Counters.Add(id, counter);
                }
            }

            if (targets.Owner is RootFile rootFile)
            {
                foreach (var section in context.InputData.FindSections("^CNT\\d+$"))
                {
                    var id = ConvertToId("CNT", section);

                    var counter = new FunctionCounterSetting(rootFile);

                    if (!ZlmFileDefinitions.CntSectionIds.Contains(id))
                    {
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidFormat,
                            new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_CommonCounter, id) },
                            new[] { FileConversionLogFormatter.FormatIndexedName(counter) }));

                        continue;
                    }

                    targets.Counters.Add(id, counter);
                }
            }

            // Each number in CntSectionIds adds one counter to the owner, in that set's order; a
            // number with no section gets a default counter that is not put in targets.Counters,
            // so OnConvert never touches it.
            foreach (var counterNo in ZlmFileDefinitions.CntSectionIds)
            {
                var counter = targets.Counters.ContainsKey(counterNo)
                    ? targets.Counters[counterNo]
                    : CreateDefaultCounter(counterNo, targets.Owner);

                targets.Owner.Add(counter);
            }
        }
        
        /// <summary>
        /// Counters were added to the owner during initialization, so they stay there even when
        /// conversion fails; a failing counter keeps whatever values were applied before the bad
        /// entry.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            foreach (var counterIdCounterPair in targets.Counters)
            {
                var id = counterIdCounterPair.Key;
                var counter = counterIdCounterPair.Value;
                var prefix = string.Empty;
                var sectionNo = id;

                // Individual counters are numbered from IndvidualCounterIDMin and common ones from
                // CommonCounterIDMin, matching CreateDefaultCounter.
                if (targets.Owner is MarkingFile)
                {
                    counter.ID = Constants.Default.IndvidualCounterIDMin + id;
                    prefix = Resources.ZLM_Counter;
                }
                else if (targets.Owner is RootFile)
                {
                    counter.ID = Constants.Default.CommonCounterIDMin + id;
                    prefix = Resources.ZLM_CommonCounter;
                    // Common counters are named in logs after the individual ones: if
                    // CntSectionIds held ten numbers, common section 3 would be reported as index
                    // 13, and a HandlingChanged entry records its new ID.
                    sectionNo = id + ZlmFileDefinitions.CntSectionIds.Count();

                    var locationNames1 = new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_CommonCounter, sectionNo) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, locationNames1, new[] { FileConversionLogFormatter.FormatIndexedName(counter, counter.ID) }));
                }

                var locationNames = new[] { FileConversionLogFormatter.FormatIndexedName(counter, counter.ID) };

                oldFunctionName = FileConversionLogFormatter.FormatIndexedName(prefix, sectionNo);

                // On failure, earlier log entries under this counter name are discarded and
                // replaced by a single InvalidFormat entry.
                if (!OnConvertCounter(context, counter, id))
                {
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(prefix, sectionNo));
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat,
                        new[] { oldFunctionName },
                        locationNames));
                }
            }
        }

        /// <summary>
        /// Reads start, end, step, count source and daily reset from the CNT&lt;id&gt; section.
        /// Start, end and step are range-logged but kept; an entry that fails to parse returns
        /// false at once, leaving earlier values applied.
        /// </summary>
        private bool OnConvertCounter(FileConversionContext context, FunctionCounterSetting counter, int id)
        {
            var key = ConvertToKey("CNT", id);

            if (context.InputData.HasEntry(key, "S"))
            {
                int initValue;

                if (context.InputData.TryParse(key, "S", out initValue))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(counter, "InitialValue"), initValue))
                    {
                        context.Logger2.LogOutOfRange(new[] { oldFunctionName, Resources.ZLM_CounterInitValue });
                    }

                    counter.InitialValue = initValue;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(key, "E"))
            {
                int endValue;

                if (context.InputData.TryParse(key, "E", out endValue))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(counter, "EndValue"), endValue))
                    {
                        context.Logger2.LogOutOfRange(new[] { oldFunctionName, Resources.ZLM_CounterEndValue });
                    }

                    counter.EndValue = endValue;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(key, "P"))
            {
                int step;

                if (context.InputData.TryParse(key, "P", out step))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(counter, "StepValue"), step))
                    {
                        context.Logger2.LogOutOfRange(new[] { oldFunctionName, Resources.ZLM_CounterStepValue });
                    }

                    counter.StepValue = step;
                }
                else
                {
                    return false; 
                }
            }

            if (context.InputData.HasEntry(key, "T"))
            {
                int countTrigId;

                if (context.InputData.TryParse(key, "T", out countTrigId))
                {
                    var locationNames = new[] { oldFunctionName, Resources.ZLM_CountTrigger };
                    var propCategory = PropertyNameHelper.GetCategoryName(() => counter.CountSourceID);
                    var propDesc = PropertyNameHelper.GetDisplayName(() => counter.CountSourceID);
                    var valueLocationNames = new[] { FileConversionLogFormatter.FormatIndexedName(counter, counter.ID), propCategory, propDesc };

                    // A trigger number at or beyond the count of defined counter numbers refers to
                    // a common counter and is shifted into the common ID range: with ten defined
                    // numbers, T=12 becomes CommonCounterIDMin + 2, the same ID common counter 2
                    // receives in OnConvert. Smaller values pass through unchanged.
                    if (ZlmFileDefinitions.CntSectionIds.Count() <= countTrigId)
                    {
                        var offset = Constants.Default.CommonCounterIDMin - ZlmFileDefinitions.CntSectionIds.Count();
                        var correction = countTrigId + offset;

                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.HandlingChanged,
                            locationNames,
                            valueLocationNames,
                            countTrigId,
                            correction));

                        countTrigId = correction;
                    }

                    // After any shift, a value below -1 or above CommonCounterIDMax is logged as
                    // InvalidValue and the counter's current CountSourceID is kept.
                    if (countTrigId < -1 || countTrigId > Constants.Default.CommonCounterIDMax)
                    {
                        var correction = counter.CountSourceID;

                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            locationNames,
                            valueLocationNames,
                            countTrigId,
                            correction));

                        countTrigId = correction;
                    }

                    counter.CountSourceID = countTrigId;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(key, "M"))
            {
                int resetIntervalId;

                if (context.InputData.TryParse(key, "M", out resetIntervalId))
                {
                    // Only 1 enables the daily reset; a value that fails IsBoolean is logged and
                    // treated as 0, meaning no reset.
                    if (!context.Validator.IsBoolean(resetIntervalId))
                    {
                        var locationNames = new[] { oldFunctionName, Resources.ZLM_CounterResetEveryDay };
                        var propCategory = PropertyNameHelper.GetCategoryName(() => counter.ResetEveryDay);
                        var propDesc = PropertyNameHelper.GetDisplayName(() => counter.ResetEveryDay);
                        var valueLocationNames = new[] { FileConversionLogFormatter.FormatIndexedName(counter, counter.ID), propCategory, propDesc };

                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            locationNames,
                            valueLocationNames,
                            resetIntervalId,
                            0));

                        resetIntervalId = 0;
                    }

                    counter.ResetEveryDay = resetIntervalId == 1;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Builds the counter used when the file has no section for a number: ID from the owner
        /// type's range, values 0 to 999999 in steps of 1, count source SOURCE_ID_TRIGGER and no
        /// daily reset. An owner that is neither file type leaves the ID as the constructor set it.
        /// </summary>
        private FunctionCounterSetting CreateDefaultCounter(int id, MarkingDataBase data)
        {
            var counter = new FunctionCounterSetting(data);

            if (data is MarkingFile)
            {
                counter.ID = Constants.Default.IndvidualCounterIDMin + id;
            }

            else if (data is RootFile)
            {
                counter.ID = Constants.Default.CommonCounterIDMin + id;
            }

            counter.InitialValue = 0;
            counter.EndValue = 999999;
            counter.StepValue = 1;
            counter.CountSourceID = FunctionCounterSetting.SOURCE_ID_TRIGGER;
            counter.ResetEveryDay = false;

            return counter;
        }
    }
}
