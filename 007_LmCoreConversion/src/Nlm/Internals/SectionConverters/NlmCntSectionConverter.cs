/*
 * Converts the CNT sections of an NLM input into counter settings for either a marking file or a
 * root file, depending on targets.Owner. OnInitialize parses the valid CNT sections into
 * targets.Counters. It then adds one counter to the owner for each defined CNT id, using a default
 * counter where no section supplied one. OnConvert gives each parsed counter its new ID and sets
 * oldFunctionName, the shared field OnConvertCounter uses to label its log entries, before reading
 * the section's values. Root-file counters were numbered after the individual ones in the old
 * format, and both the log names and the count-source remapping follow that numbering.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    internal class NlmCntSectionConverter : NlmSectionConverter
    {
        /// <summary>
        /// This end value is used both when a section lacks the E key and for generated default
        /// counters.
        /// </summary>
        private const int NLM_COUNTER_END_VALUE = 999999;

        internal override int? InitializationPriority => 2;

        internal override int? ConversionPriority => 2;

        /// <summary>
        /// OnConvert sets this for the counter being converted and OnConvertCounter reads it for
        /// its log entries, so it must be assigned before each OnConvertCounter call.
        /// </summary>
        private string oldFunctionName = string.Empty;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // The two branches differ only in the owner the counter is bound to and the name used
            // in the rejection log. If the owner is neither type, no CNT sections are read here.
            if (targets.Owner is MarkingFile markingFile)
            {
                var keys = context.InputData.FindSections("^CNT\\d+$");
                foreach (var key in keys)
                {
                    var id = ConvertToId("CNT", key);
                    // The counter is created before the id check because the rejection log formats
                    // the new counter's name from it.
                    var counter = new FunctionCounterSetting(markingFile);
                    if (!NlmFileDefinitions.CntSectionIds.Contains(id))
                    {
                        var oldFormat = new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Counter, id) };
                        var newFormat = new[] { FileConversionLogFormatter.FormatIndexedName(counter) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldFormat, newFormat));
                        continue;
                    }
                    // Parsed counters get no ID yet; OnConvert assigns it.
                    targets.Counters.Add(id, counter);
                }
            }
            if (targets.Owner is RootFile rootFile)
            {
                var keys = context.InputData.FindSections("^CNT\\d+$");
                foreach (var key in keys)
                {
                    var id = ConvertToId("CNT", key);
                    var counter = new FunctionCounterSetting(rootFile);
                    if (!NlmFileDefinitions.CntSectionIds.Contains(id))
                    {
                        var commonId = id;
                        var oldFormat = new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_CommonCounter, commonId) };
                        var newFormat = new[] { FileConversionLogFormatter.FormatIndexedName(counter) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldFormat, newFormat));
                        continue;
                    }
                    targets.Counters.Add(id, counter);
                }
            }

            // Every defined id ends up in the owner, in CntSectionIds order. An id without a valid
            // section gets a default from CreateDefaultCounter, while a rejected section number
            // never reaches the owner.
            foreach (var id in NlmFileDefinitions.CntSectionIds)
            {
                var counter = targets.Counters.ContainsKey(id) ? targets.Counters[id] : CreateDefaultCounter(id, targets.Owner);
                targets.Owner.Add(counter);
            }
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Only counters parsed from sections are converted here; the defaults were fully set
            // up in CreateDefaultCounter.
            foreach (var pair in targets.Counters)
            {
                var id = pair.Key;
                var counter = pair.Value;
                var functionKind = string.Empty;
                var oldFunctionId = id;
                if (targets.Owner is MarkingFile)
                {
                    counter.ID = LmData.Properties.Constants.Default.IndvidualCounterIDMin + id;
                    functionKind = Properties.Resources.NLM_Counter;
                }
                else if (targets.Owner is RootFile)
                {
                    counter.ID = LmData.Properties.Constants.Default.CommonCounterIDMin + id;
                    functionKind = Properties.Resources.NLM_CommonCounter;
                    // In the old format, common counters were numbered after the individual ones.
                    // With N defined CNT ids, common counter id k was known as k + N, so id 1 was
                    // 5 when N is 4. Every root counter logs HandlingChanged from that old name to
                    // its new ID.
                    oldFunctionId = id + NlmFileDefinitions.CntSectionIds.Count();

                    var oldFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_CommonCounter, oldFunctionId) };
                    var newFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(counter, counter.ID) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, oldFormat, newFormat));
                }
                oldFunctionName = FileConversionLogFormatter.FormatIndexedName(functionKind, oldFunctionId);
                OnConvertCounter(context, counter, id);
            }
        }

        /// <summary>
        /// Reads one CNT section into the counter. The initial and step values fall back to the
        /// counter's current values and the end value falls back to NLM_COUNTER_END_VALUE.
        /// Out-of-range values are logged but still assigned.
        /// </summary>
        private void OnConvertCounter(FileConversionContext context, FunctionCounterSetting counter, int id)
        {
            var sectionKey = ConvertToKey("CNT", id);

            var initial = context.InputData.GetInt32(sectionKey, "S", counter.InitialValue);
            if (!context.Validator.IsInRange(counter.GetPropertyDescriptor(nameof(counter.InitialValue)), initial))
                context.Logger2.LogOutOfRange(new[] { oldFunctionName, Properties.Resources.NLM_CounterInitValue });
            counter.InitialValue = initial;

            var end = context.InputData.GetInt32(sectionKey, "E", NLM_COUNTER_END_VALUE);
            if (!context.Validator.IsInRange(counter.GetPropertyDescriptor(nameof(counter.EndValue)), end))
                context.Logger2.LogOutOfRange(new[] { oldFunctionName, Properties.Resources.NLM_CounterEndValue });
            counter.EndValue = end;

            var step = context.InputData.GetInt32(sectionKey, "P", counter.StepValue);
            if (!context.Validator.IsInRange(counter.GetPropertyDescriptor(nameof(counter.StepValue)), step))
                context.Logger2.LogOutOfRange(new[] { oldFunctionName, Properties.Resources.NLM_CounterStepValue });
            counter.StepValue = step;

            var original = context.InputData.GetInt32(sectionKey, "T", counter.CountSourceID);
            // A source at or above N refers to a common counter in the old numbering and is
            // shifted by CommonCounterIDMin - N. Old source k + N therefore becomes
            // CommonCounterIDMin + k, the same ID that OnConvert gives root counter k. A smaller
            // source is kept unchanged.
            if (NlmFileDefinitions.CntSectionIds.Count() <= original)
            {
                var offset = LmData.Properties.Constants.Default.CommonCounterIDMin - NlmFileDefinitions.CntSectionIds.Count();
                var newSourceID = original + offset;

                var oldFormat = new string[] { oldFunctionName, Properties.Resources.NLM_CountTrigger };
                var category = PropertyNameHelper.GetCategoryName(() => counter.CountSourceID);
                var name = PropertyNameHelper.GetDisplayName(() => counter.CountSourceID);
                var newFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(counter, counter.ID), category, name };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, oldFormat, newFormat, original, newSourceID));

                original = newSourceID;
            }
            counter.CountSourceID = original;

            // An absent M means no daily reset. A value the validator does not accept as boolean
            // is logged and replaced with 0, and only 1 turns ResetEveryDay on.
            var resetCondition = context.InputData.GetInt32(sectionKey, "M", 0);
            if (!context.Validator.IsBoolean(resetCondition))
            {
                var oldFormat = new string[] { oldFunctionName, Properties.Resources.NLM_CounterResetEveryDay };
                var category = PropertyNameHelper.GetCategoryName(() => counter.ResetEveryDay);
                var name = PropertyNameHelper.GetDisplayName(() => counter.ResetEveryDay);
                var newFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(counter, counter.ID), category, name };
                var entirelyNewValue = 0;
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldFormat, newFormat, resetCondition, entirelyNewValue));
                resetCondition = entirelyNewValue;
            }
            counter.ResetEveryDay = (resetCondition == 1);
        }

        /// <summary>
        /// Builds the counter for a defined id that had no valid section. Its ID comes from the
        /// owner's range and is left as constructed for other owner types. It starts at 0, ends at
        /// NLM_COUNTER_END_VALUE, steps by 1, counts from the trigger source and has no daily
        /// reset.
        /// </summary>
        private FunctionCounterSetting CreateDefaultCounter(int id, MarkingDataBase data)
        {
            var counter = new FunctionCounterSetting(data);
            if (data is MarkingFile)
            {
                counter.ID = LmData.Properties.Constants.Default.IndvidualCounterIDMin + id;
            }
            else if (data is RootFile)
            {
                counter.ID = LmData.Properties.Constants.Default.CommonCounterIDMin + id;
            }
            counter.InitialValue = 0;
            counter.EndValue = NLM_COUNTER_END_VALUE;
            counter.StepValue = 1;
            counter.CountSourceID = FunctionCounterSetting.SOURCE_ID_TRIGGER;
            counter.ResetEveryDay = false;
            return counter;
        }
    }
}
