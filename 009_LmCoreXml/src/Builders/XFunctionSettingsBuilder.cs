/*
 * Builds the function-settings XML element from the mark file in Context: counters, expiry times,
 * lots, reference character strings, registered characters and external offsets. Counters, expiry
 * times, lots and lookup-list items are sorted by ID before they become child elements, so the
 * output order does not depend on storage order. Counters, expiry times and reference strings are
 * built here, property by property, inside a BeginBuild section. Lots and the Rank and
 * ExternalOffset settings go to shared nested builders through the null-checking Build(builder,
 * parameter) helper.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Utilities;
using System.Linq;
using System.Xml.Linq;
using XMark = LmCore.Xml.Definitions.XFunctionSettingsDef;

namespace LmCore.Xml.Builders
{
    internal class XFunctionSettingsBuilder : XMarkDataBuilder
    {
        /// <summary>
        /// Static, so one instance of each nested builder serves every XFunctionSettingsBuilder;
        /// the current Context is passed in on each call rather than stored.
        /// </summary>
        private static readonly XLotConfigurationBuilder LotConfigBuilder = new XLotConfigurationBuilder();
        private static readonly XRegisteredCharactersBuilder RegCharBuilder = new XRegisteredCharactersBuilder();
        private static readonly XExternalOffsetsBuilder ExtOffsetBuilder = new XExternalOffsetsBuilder();

        protected override XElement Build()
        {
            // Sections are built in this fixed order, which sets their order in the output
            // element.
            var result = Build(XMark.FunctionSettings);
            result.AddIfNotNullOrEmpty(BuildCounters());
            result.AddIfNotNullOrEmpty(BuildExpiryTimes());
            result.AddIfNotNullOrEmpty(BuildLot());
            result.AddIfNotNullOrEmpty(BuildReferenceCharacterStrings());
            result.AddIfNotNullOrEmpty(BuildRegisteredCharacters());
            result.AddIfNotNullOrEmpty(BuildExternalOffsets());

            return result;
        }

        /// <summary>
        /// When parameter is null, such as an unset Rank or ExternalOffset, this returns null
        /// without calling the nested builder; otherwise it forwards this builder's Context.
        /// </summary>
        private XElement Build(XMarkDataBuilder builder, object parameter)
        {
            if (parameter is null) return null;
            return builder.Build(Context, parameter);
        }

        private XElement BuildCounters()
        {
            var result = Build(XMark.Counters);
            // IDs 3, 1, 2 are written as 1, 2, 3; no counters leaves the Counters container with
            // no children.
            var counters = Context.MarkFile.FindCounters(false).OrderBy(s => s.ID);

            foreach (var counter in counters)
            {
                result.AddIfNotNullOrEmpty(BuildCounter(counter));
            }

            return result;
        }

        private XElement BuildCounter(FunctionCounterSetting setting)
        {
            // The section wraps setting and is disposed on return, after every property below has
            // been read; Id is the only one built without the true argument.
            using var sct = BeginBuild(setting);

            var result = Build(XMark.Counter);
            result.AddIfNotNull(sct.Build(XMark.Counter_Id));
            result.AddIfNotNull(sct.Build(XMark.Counter_StartingValue, true));
            result.AddIfNotNull(sct.Build(XMark.Counter_EndValue, true));
            result.AddIfNotNull(sct.Build(XMark.Counter_StepValue, true));
            result.AddIfNotNull(sct.Build(XMark.Counter_CountTiming, true));
            result.AddIfNotNull(sct.Build(XMark.Counter_ResetAtDateChange, true));

            return result;
        }

        private XElement BuildExpiryTimes()
        {
            var result = Build(XMark.ExpiryTimes);
            var times = Context.MarkFile.FindLimitDates(false).OrderBy(s => s.ID);

            foreach (var time in times)
            {
                result.AddIfNotNullOrEmpty(BuildExpiryTime(time));
            }

            return result;
        }

        private XElement BuildExpiryTime(FunctionLimitDateSetting setting)
        {
            using var sct = BeginBuild(setting);

            var result = Build(XMark.ExpiryTime);
            result.AddIfNotNull(sct.Build(XMark.ExpiryTime_Id));
            result.AddIfNotNull(sct.Build(XMark.ExpiryTime_NumberOfPeriods, true));
            result.AddIfNotNull(sct.Build(XMark.ExpiryTime_PeriodUnit, true));
            result.AddIfNotNull(sct.Build(XMark.ExpiryTime_TodayIncluded, true));

            return result;
        }

        private XElement BuildLot()
        {
            var result = Build(XMark.Lot);
            var lots = Context.MarkFile.FindLots(false).OrderBy(s => s.ID);

            foreach (var lot in lots)
            {
                result.AddIfNotNullOrEmpty(Build(LotConfigBuilder, lot));
            }

            return result;
        }

        private XElement BuildReferenceCharacterStrings()
        {
            var result = Build(XMark.ReferenceCharacterStrings);
            var list = Context.MarkFile.LookupListSetting.ListItems.OrderBy(s => s.ID);

            foreach (var listItem in list)
            {
                result.AddIfNotNullOrEmpty(BuildReferenceCharacterString(listItem));
            }

            return result;
        }

        private XElement BuildReferenceCharacterString(LookupListItem listItem)
        {
            // Items whose Data is null or empty produce no element and never open a section.
            if (string.IsNullOrEmpty(listItem.Data)) return null;

            using var sct = BeginBuild(listItem);

            // The string element itself is the result, with its Id nested inside, unlike counters
            // and expiry times, which each get their own wrapper element.
            XElement result = sct.Build(XMark.ReferenceCharacterStrings_ReferenceCharacterString, true);
            result.AddIfNotNull(sct.Build(XMark.ReferenceCharacterStrings_Id));

            return result;
        }

        private XElement BuildRegisteredCharacters()
        {
            var setting = Context.MarkFile.Rank;
            return Build(RegCharBuilder, setting);
        }

        private XElement BuildExternalOffsets()
        {
            var setting = Context.MarkFile.ExternalOffset;
            return Build(ExtOffsetBuilder, setting);
        }
    }
}
