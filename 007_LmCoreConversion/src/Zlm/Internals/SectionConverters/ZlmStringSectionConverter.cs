/*
 * Copies the numbered entries of the input's String section into the marking file's lookup list
 * items. Initialization first checks that the lookup list exists and has at least as many items as
 * there are defined string entry ids. It then logs an invalid-format entry for each numeric key in
 * the section that is not one of those ids. Conversion walks the defined ids and finds the list
 * item whose ID is the entry id plus the first row index. It clears that item's data when the
 * entry is absent, or stores the converted text otherwise.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using LmData.Properties;
using LmCore.Conversion.Properties;
using Resources = LmCore.Conversion.Properties.Resources;
using LmCore.MarkingData;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmStringSectionConverter : ZlmSectionConverter
    {
        internal override int? InitializationPriority { get { return 3; } }

        internal override int? ConversionPriority { get { return 2; } }

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            var sectionName = "String";
            var f = targets.Owner as MarkingFile;
            if (f != null)
            {
                var count = ZlmFileDefinitions.StringEntryIds.Count();
                // OnConvert reads f.LookupListSetting.ListItems without its own null check on
                // LookupListSetting, so it depends on this check having passed for the same owner.
                if (f.LookupListSetting == null || count > f.LookupListSetting.ListItems.Count)
                {
                    throw new InvalidOperationException("Precondition Failed to initialize 'String' section converter.");
                }
                // Only keys made entirely of digits are collected; undefined ids among them are
                // logged but never imported.
                var sectionEntryKeys = context.InputData.FindEntries(sectionName, "^\\d+$");
                foreach (var key in sectionEntryKeys)
                {
                    // The empty prefix means the whole key is read as the id.
                    var id = ConvertToId(string.Empty, key);
                    if (ZlmFileDefinitions.StringEntryIds.Contains(id) == false)
                    {
                        // Log text shows ids one-based: entry 0 appears as 1.
                        var text = GetDisplayOldStringId(id);
                        var formatted1 = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_MarkChar, text);
                        var formatted2 = FileConversionLogFormatter.FormatIndexedName(f.LookupListSetting);
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat,
                            new[] { formatted1 }, new[] { formatted2 }));
                    }
                }
            }
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            IEnumerable<int> entryIds = null;
            IList<LookupListItem> stringElements = null;
            MarkingFile f;
            var indexFormatOffset = 0;
            f = targets.Owner as MarkingFile;
            if (f != null)
            {
                entryIds = ZlmFileDefinitions.StringEntryIds;
                stringElements = f.LookupListSetting.ListItems;
                // Offset between entry ids and list item IDs; if the first row index is 1, entry 0
                // is stored in the item with ID 1.
                indexFormatOffset = LookupListSetting.GetFirstRowIndex(false);
                if (entryIds == null || stringElements == null)
                {
                    throw new InvalidOperationException("Precondition Failed to convert 'String' section.");
                }

                var sectionName = "String";
                foreach(var n in entryIds)
                {
                    var oldId = GetDisplayOldStringId(n);
                    var newId = n + indexFormatOffset;

                    // A defined id with no matching list item stops the whole conversion with an
                    // exception rather than being logged.
                    var item = stringElements.FirstOrDefault(s => s.ID == newId);
                    if (item == null)
                    {
                        throw new InvalidOperationException("Precondition Failed to convert 'String' section.");
                    }

                    var val = string.Empty;
                    // An entry missing from the input clears the item, so no text that was in the
                    // item before conversion survives; Data is written only when it is not already
                    // empty.
                    if (!context.InputData.TryGetString(sectionName, n.ToString(), out val))
                    {
                        if(!string.IsNullOrEmpty(item.Data))
                        {
                           item.Data = string.Empty;
                        }
                    }
                    else
                    {
                        var markText = f is MarkingFile ? Resources.ZLM_MarkChar : Resources.ZLM_CommonMarkingText;
                        var formatted1 = FileConversionLogFormatter.FormatIndexedName(markText, oldId);

                        var formatted2 = FileConversionLogFormatter.FormatIndexedName(item, newId);
                        // The raw text goes through ConvertFunctionCharacter with the lookup list
                        // character limit and both log names, and its result replaces the item's
                        // data.
                        item.Data = ConvertFunctionCharacter(val,
                            Constants.Default.LookupListCharMax,
                            context.Logger2, new[] { formatted1 }, new[] { formatted2 });
                    }

                }
            }
        }

        /// <summary>
        /// Turns a zero-based entry id into the one-based number used in log messages.
        /// </summary>
        private int GetDisplayOldStringId(int id)
        {
            return id + 1;
        }
    }
}
