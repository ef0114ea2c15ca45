/*
 * Converts the M sections of an NLM input into LookupTextObject instances in the three phases that
 * the base converter calls: initialize, convert and finalize. OnInitialize creates one object for
 * each valid M section and registers it in both targets.Texts (keyed by section id) and
 * targets.Group. OnConvert fills each object from its section keys and drops any whose layout code
 * is unknown. OnFinalizeConv removes texts that claim no usable lookup-list row and logs texts
 * whose row ranges overlap. Every removal touches both Texts and Group, so the two collections
 * stay in step.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// Represents the converter for M section.
    /// </summary>
    internal class NlmMojiSectionConverter : NlmSectionConverter
    {
        #region static constructor

        /// <summary>
        /// Initializes the <see cref="NlmMojiSectionConverter"/> class.
        /// </summary>
        static NlmMojiSectionConverter()
        {
            // The old common range starts right after the string entries and spans as many numbers
            // as there are common string entries; with 10 string entries and 5 common ones it is
            // 11..15.
            int start1 = NlmFileDefinitions.StringEntryIds.Count() + 1;
            int end1 = NlmFileDefinitions.StringEntryIds.Count() + NlmFileDefinitions.ClmStringEntryIds.Count();
            OldRangeOfCommonLookupListItemNumber = new FormerObjectNumberRange<int>(start1, end1);

            // The new range is taken from the lookup list setting's first and last row indexes,
            // queried with true, and is computed once for all instances.
            int start2 = LookupListSetting.GetFirstRowIndex(true);
            int end2 = LookupListSetting.GetLastRowIndex(true);
            NewRangeOfCommonLookupListItemNumber = new FormerObjectNumberRange<int>(start2, end2);
        }

        #endregion

        #region fields

        /// <summary>
        /// Old-format row numbers that refer to common lookup list items;
        /// ConvertToCommonLookupListItemNumber only accepts numbers in this range.
        /// </summary>
        private static readonly FormerObjectNumberRange<int> OldRangeOfCommonLookupListItemNumber;
        /// <summary>
        /// Target range for remapped common row numbers; a remapped value outside it makes
        /// ConvertToCommonLookupListItemNumber throw.
        /// </summary>
        private static readonly FormerObjectNumberRange<int> NewRangeOfCommonLookupListItemNumber;

        #endregion

        #region properties

        /// <summary>
        /// Gets the priority of initialization.
        /// </summary>
        internal override int? InitializationPriority => 3;

        /// <summary>
        /// Gets the priority of conversion.
        /// </summary>
        internal override int? ConversionPriority => 4;

        /// <summary>
        /// Gets the priority of post-conversion.
        /// </summary>
        internal override int? FinalizationPriority => 1;

        #endregion

        #region method (Override)

        /// <summary>
        /// Initializes the data of this instance using the specified context and output object.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="targets">The output object.</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Only sections named M followed by digits are picked up, so names such as M or MX are
            // never seen here.
            IEnumerable<string> sections = context.InputData.FindSections(@"^M\d+$");

            foreach (string section in sections)
            {
                // The numeric id is the key under which the text is stored in targets.Texts and
                // later re-read as section "M" + id.
                int id = ConvertToId("M", section);
                LookupTextObject textObject = new LookupTextObject();
                // The old object number is one more than the section id, so section M0 is reported
                // as text 1.
                int oldObjectNumber = ConvertSectionIdToOldObjectNumber(id);

                // Sections with ids outside the defined M section ids are logged as invalid format
                // and skipped, so they never reach Texts or Group.
                if (!NlmFileDefinitions.MojiSectionIds.Contains(id))
                {
                    string loggingTarget1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, oldObjectNumber);
                    string[] loggingTargets = new[] { loggingTarget1 };
                    // The logged value is built from the fresh object, before its ID has been
                    // assigned.
                    string loggingValue = FileConversionLogFormatter.FormatIndexedName(textObject);
                    string[] loggingValues = new[] { loggingValue };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, loggingTargets, loggingValues));
                    continue;
                }

                // The object ID comes from the object number converter applied to the old number,
                // not from the section id directly.
                textObject.ID = this.GetObjectNumberConverter().ConvertFromFormerTextObjectNumber(oldObjectNumber);

                // Dictionary.Add throws if two sections yield the same id.
                targets.Texts.Add(id, textObject);
                // The same object goes into Group, and every later removal takes it out of both
                // collections.
                targets.Group.Add(textObject);
            }
        }

        /// <summary>
        /// Converts the input data to GSC instances using the specified context and targets,
        /// and stores these to the objects of the targets.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="targets">The output object.</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Iterates over a ToList snapshot so that entries can be removed from Texts inside the
            // loop without enumerating the dictionary that is being changed.
            foreach (KeyValuePair<int, LookupTextObject> keyValuePair in targets.Texts.ToList())
            {
                int id = keyValuePair.Key;
                LookupTextObject textObject = keyValuePair.Value;

                // The general section's kerning setting is passed in because layout code 1 takes
                // its layout from it.
                bool result = OnConvertText(context, targets.General.FormerTextKerning, textObject, id);

                // A false result means the layout code was unknown; the text is dropped from both
                // collections, and the failure has already been logged by OnConvertText.
                if (!result)
                {
                    targets.Group.Remove(textObject);
                    targets.Texts.Remove(id);
                }
            }
        }

        /// <summary>
        /// Finalizes the conversion process using the specified context and target objects.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="targets">The output object.</param>
        protected override void OnFinalizeConv(FileConversionContext context, SectionConverterTargets targets)
        {
            // Base finalization runs first, then filtering, then overlap logging, so overlaps are
            // only reported for texts that survived filtering.
            base.OnFinalizeConv(context, targets);

            RemoveUnavailableObject(targets);
            LogRowIndexesDuplicated(context, targets);
        }

        /// <summary>
        /// Drops texts whose row range covers no non-empty lookup-list row that belongs to them.
        /// Each row is owned by the lowest-keyed text that covers it.
        /// </summary>
        private void RemoveUnavailableObject(SectionConverterTargets targets)
        {
            // If the owner is not a MarkingFile or has no lookup list items, no filtering takes
            // place and every text is kept.
            IList<LookupListItem> lookupListItems = (targets.Owner as MarkingFile)?.LookupListSetting?.ListItems;
            if (lookupListItems == null)
            {
                return;
            }

            // Maps each lookup list item ID (row index) to its empty flag and, later, the section
            // that claims it.
            Dictionary<int, RowAssignInfo> rowAssigns = new Dictionary<int, RowAssignInfo>();

            foreach (LookupListItem item in lookupListItems)
            {
                // A row counts as empty when the item's Data is null or empty.
                RowAssignInfo rowAssign = new RowAssignInfo(string.IsNullOrEmpty(item.Data));
                // Dictionary.Add throws if two list items share an ID.
                rowAssigns.Add(item.ID, rowAssign);
            }

            // OrderBy is lazy: each loop below re-sorts Texts when it starts, buffering the
            // entries first, so the second loop can remove from Texts while it runs.
            IOrderedEnumerable<KeyValuePair<int, LookupTextObject>> ordered = targets.Texts.OrderBy(t => t.Key);

            // First pass, in ascending section id order: every row is claimed by the first text
            // whose range covers it, and later texts never overwrite that claim.
            foreach (KeyValuePair<int, LookupTextObject> keyValuePair in ordered)
            {
                // A text whose StartRowIndex is greater than its EndRowIndex covers no rows, so it
                // claims nothing here and is removed in the next pass.
                for (int i = keyValuePair.Value.StartRowIndex; i <= keyValuePair.Value.EndRowIndex; i++)
                {
                    if (rowAssigns.TryGetValue(i, out RowAssignInfo rowAssign))
                    {
                        // Only an unclaimed row is assigned, which gives lower section ids
                        // priority on shared rows.
                        if (rowAssign.SectionID == null)
                        {
                            rowAssign.SectionID = keyValuePair.Key;
                        }
                    }
                }
            }

            // Second pass: a text is kept as soon as one covered row is either unknown to the list
            // or is a non-empty row it claimed itself.
            foreach (KeyValuePair<int, LookupTextObject> keyValuePair in ordered)
            {
                bool isAvailable = false;

                for (int i = keyValuePair.Value.StartRowIndex; i <= keyValuePair.Value.EndRowIndex; i++)
                {
                    if (rowAssigns.TryGetValue(i, out RowAssignInfo rowAssign))
                    {
                        // Empty rows never make a text available, even when the text claimed them.
                        if (rowAssign.IsEmptyRow)
                        {
                            continue;
                        }

                        // Example: text 0 covers rows 1..3 and text 1 covers rows 2..3, and all
                        // three rows are non-empty. Text 0 claims every row, so text 1 finds no
                        // row of its own and is removed.
                        if (rowAssign.SectionID == keyValuePair.Key)
                        {
                            isAvailable = true;
                            break;
                        }
                    }
                    else
                    {
                        // A row index with no matching list item is treated as available, so such
                        // texts are never removed here.
                        isAvailable = true;
                        break;
                    }
                }

                if (!isAvailable)
                {
                    // Removal from both Texts and Group keeps the two collections consistent.
                    targets.Texts.Remove(keyValuePair.Key);
                    targets.Group.Remove(keyValuePair.Value);
                }
            }
        }

        /// <summary>
        /// Logs every text whose row range shares at least one row with another text. Each one is
        /// logged once, in ascending section id order.
        /// </summary>
        private void LogRowIndexesDuplicated(FileConversionContext context, SectionConverterTargets targets)
        {
            // With fewer than two texts nothing can overlap; the early return also keeps Min and
            // Max from running on an empty dictionary.
            if (2 > targets.Texts.Count)
            {
                return;
            }

            var duplicatedTexts = new List<KeyValuePair<int, LookupTextObject>>();

            // The scan covers every row from the smallest start to the largest end; for each row
            // it checks every text, so the cost grows with rows times texts.
            int start = targets.Texts.Min(t => t.Value.StartRowIndex);
            int end = targets.Texts.Max(t => t.Value.EndRowIndex);
            // Example: texts 0 (rows 1..3), 1 (rows 3..5) and 2 (rows 7..8). Row 3 is covered by
            // texts 0 and 1, so those two are logged and text 2 is not.
            for (int i = start; i <= end; i++)
            {
                var duplicates = new List<KeyValuePair<int, LookupTextObject>>();

                foreach (KeyValuePair<int, LookupTextObject> kvp in targets.Texts)
                {
                    // A text covers row i when i lies within its inclusive start..end bounds.
                    if (kvp.Value.StartRowIndex <= i &&
                        i <= kvp.Value.EndRowIndex)
                    {
                        duplicates.Add(kvp);
                    }
                }

                if (2 <= duplicates.Count)
                {
                    foreach (var duplicate in duplicates)
                    {
                        // Contains compares key/value pairs, so a text flagged on several rows is
                        // added only once.
                        if (!duplicatedTexts.Contains(duplicate))
                        {
                            duplicatedTexts.Add(duplicate);
                        }
                    }
                }

                // Once every text has been flagged, later rows cannot add anything, so the scan
                // stops early.
                if (duplicatedTexts.Count >= targets.Texts.Count)
                {
                    break;
                }
            }

            var ordered = duplicatedTexts.OrderBy(i => i.Key);

            foreach (var kvp in ordered)
            {
                int key = kvp.Key;

                // Logs use the old object number (section id + 1), as elsewhere in this class.
                int key2 = ConvertSectionIdToOldObjectNumber(key);
                string loggingTarget1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, key2);
                string[] targets2 = new string[] { loggingTarget1 };

                string loggingValue = FileConversionLogFormatter.FormatIndexedName(kvp.Value, kvp.Value.ID);
                string[] values = new string[] { loggingValue };

                // The log kind comes from application settings rather than FileConversionResults.
                context.Logger2.Add(FileConversionLog.Create(Constants.Default.ConversionLogKindRowIndexesDuplicated, targets2, values));
            }
        }

        /// <summary>
        /// Maps a zero-based section id to the old one-based object number: section M4 becomes 5.
        /// </summary>
        private int ConvertSectionIdToOldObjectNumber(int sectionId)
        {
            return sectionId + 1;
        }

        /// <summary>
        /// Fills one text from its M section and returns false only when the LS layout code is
        /// unknown. The shape-specific keys are read first, then the row range is read and possibly
        /// remapped, and the common keys are read last.
        /// </summary>
        private bool OnConvertText(FileConversionContext context, TextKerning kerning, LookupTextObject textObject, int id)
        {
            string section = ConvertToKey("M", id);

            // A missing LS key defaults to 0, which gives a straight text with Proportional1
            // layout.
            int lsId = context.InputData.GetInt32(section, "LS", 0);
            switch (lsId)
            {
                case 0:
                    ReadStraightOrProportionalTextObjectSetting(context, section, textObject, id);
                    textObject.Shape = TextShape.Straight;
                    textObject.Layout = TextLayout.Proportional1;
                    break;
                case 1:
                    ReadStraightOrProportionalTextObjectSetting(context, section, textObject, id);
                    textObject.Shape = TextShape.Straight;
                    // Code 1 uses the layout derived from the general section's kerning setting
                    // instead of a fixed layout.
                    textObject.Layout = kerning.ToTextLayout();
                    break;
                case 2:
                    // Code 2 reads A as a total text width instead of a character interval.
                    ReadFixedTextObjectSetting(context, section, textObject, id);
                    textObject.Shape = TextShape.Straight;
                    textObject.Layout = TextLayout.Fixed;
                    break;
                case 3:
                    // Codes 3 and 4 read the same arc keys and differ only in the Shape value set.
                    ReadArcTextObjectSetting(context, section, textObject, id);
                    textObject.Shape = TextShape.Arc;
                    textObject.Layout = TextLayout.Proportional1;
                    break;
                case 4:
                    ReadArcTextObjectSetting(context, section, textObject, id);
                    textObject.Shape = TextShape.ArcOutwardByLength;
                    textObject.Layout = TextLayout.Proportional1;
                    break;
                default:
                    // The unknown code is logged against the old text number and the layout item.
                    // Returning false makes OnConvert drop the object.
                    int number1 = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number1);

                    string target2 = Conversion.Properties.Resources.NLM_TextLayout;
                    string[] targets = new[] { target1, target2 };

                    string value = FileConversionLogFormatter.FormatIndexedName(textObject);
                    string[] values = new[] { value };

                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targets, values));
                    // Returning here skips the row range and common settings, so a rejected text
                    // is left partly filled.
                    return false;
            }

            // St and E are stored one lower than the row index used here; when a key is missing,
            // the object's current value plus one is used instead.
            int startRowIndex = context.InputData.GetInt32(section, "St", textObject.StartRowIndex) + 1;
            int endRowIndex = context.InputData.GetInt32(section, "E", textObject.EndRowIndex) + 1;
            // Case 1: the range starts within the string entries but ends past them. The end is
            // clamped to the last string entry and the change is logged. With 10 string entries,
            // St=4 and E=11 give start 5 and end 12, and end becomes 10.
            if (startRowIndex <= NlmFileDefinitions.StringEntryIds.Count() &&
                NlmFileDefinitions.StringEntryIds.Count() < endRowIndex)
            {
                // This value is the last string-entry row index, not the first common one; it is
                // used as the clamp value for the end.
                int commonItemsFirstIndex = NlmFileDefinitions.StringEntryIds.Count();
                string fieldName = PropertyNameHelper.GetCategoryName(() => textObject.EndRowIndex);
                string propertyName = PropertyNameHelper.GetDisplayName(() => textObject.EndRowIndex);

                string number = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, id + 1);
                string[] targets = new[] {
                    number,
                    Conversion.Properties.Resources.NLM_EndRow,
                };
                string value = FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID);
                string[] values = new[] { value, fieldName, propertyName };

                // The log records the original end value alongside the clamped value.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, targets, values, endRowIndex, commonItemsFirstIndex));

                // Only the end is changed here; the start stays as read.
                endRowIndex = commonItemsFirstIndex;
            }
            else if (NlmFileDefinitions.StringEntryIds.Count() < startRowIndex)
            {
                // Both conversions throw ArgumentOutOfRangeException if the value lies outside the
                // old or the new common range, and nothing in this class catches it.
                int converted1 = ConvertToCommonLookupListItemNumber(startRowIndex);
                int converted2 = ConvertToCommonLookupListItemNumber(endRowIndex);

                string fieldName1 = PropertyNameHelper.GetCategoryName(() => textObject.StartRowIndex);
                string propertyName1 = PropertyNameHelper.GetDisplayName(() => textObject.StartRowIndex);

                int number = id + 1;
                string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                string target2 = Conversion.Properties.Resources.NLM_StartRow;
                string[] loggingTargets = new[] { target1, target2 };

                string value1 = FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID);
                string[] values = new[] { value1, fieldName1, propertyName1 };

                // Start and end changes are logged as two separate HandlingChanged entries, each
                // with its old and new value.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, loggingTargets, values, startRowIndex, converted1));

                string propertyName2 = PropertyNameHelper.GetDisplayName(() => textObject.EndRowIndex);

                number = id + 1;
                string target_n = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                target2 = Conversion.Properties.Resources.NLM_EndRow;
                string[] loggingTargets2 = new[] { target_n, target2 };

                string value_2 = FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID);
                string[] values2 = new[] { value_2, fieldName1, propertyName2 };

                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, loggingTargets2, values2, endRowIndex, converted2));

                // Assignments are made only after both values have converted successfully.
                startRowIndex = converted1;
                endRowIndex = converted2;
            }

            // When neither case applies, meaning the whole range lies within the string entries,
            // the values are stored unchanged.
            textObject.StartRowIndex = startRowIndex;
            textObject.EndRowIndex = endRowIndex;

            // Common settings are read after the shape-specific ones and after the row range is
            // set.
            ReadCommonTextObjectSetting(context, section, textObject, id);

            return true;
        }

        /// <summary>
        /// Reads the keys shared by all layouts. Each key is optional, and a missing key leaves the
        /// property as it was. An out-of-range value is logged but still assigned, except the
        /// origin, which falls back to Left.
        /// </summary>
        private void ReadCommonTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            // O
            if (context.InputData.TryGetInt32(section, "O", out int value))
            {
                // The cast accepts any integer, so the validity check below is what rejects
                // undefined origin values.
                TextOrigin origin = (TextOrigin)value;

                if (!context.Validator.IsEnumDefined(typeof(TextOrigin), (int)origin))
                {
                    string propertyName = PropertyNameHelper.GetDisplayName(() => textObject.HOrigin);

                    string number = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, id + 1);
                    string[] loggingTarget = new[] { number, Conversion.Properties.Resources.NLM_TextHOrigin };

                    string propertyValue = FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID);
                    string[] loggingValue = new[] { propertyValue, propertyName };

                    // The log records both the rejected value and the Left fallback.
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, loggingTarget, loggingValue, value, TextOrigin.Left));
                    origin = TextOrigin.Left;
                }

                textObject.HOrigin = origin;
            }

            // F
            if (context.InputData.TryGetInt32(section, "F", out value))
            {
                // The font number is translated by the object number converter and is not
                // range-checked here.
                textObject.Font = this.GetObjectNumberConverter().ConvertFromFormerFontNumber(value);
            }

            // BD
            if (context.InputData.TryGetInt32(section, "BD", out value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BoldWeight)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    string target2 = Conversion.Properties.Resources.NLM_TextBoldWeight;
                    string[] loggingTargets = new[] { target1, target2 };

                    context.Logger2.LogOutOfRange(loggingTargets);
                }
                // The bold weight is assigned even after an out-of-range log entry.
                textObject.BoldWeight = value;
            }

            // PH
            int powerCor = 1000;
            // PH, SH and WH are scaled by 10 before both the range check and the assignment: PH=5
            // gives a laser power offset of 50.
            if (context.InputData.TryGetInt32(section, "PH", out value))
            {
                // The multiplication is unchecked int arithmetic.
                powerCor = value * 10;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LaserPowerOffset)), powerCor))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    string target2 = Conversion.Properties.Resources.NLM_PowerCor;
                    string[] loggingTargets = new[] { target1, target2 };

                    context.Logger2.LogOutOfRange(loggingTargets);
                }
                textObject.LaserPowerOffset = powerCor;
            }

            // SH
            if (context.InputData.TryGetInt32(section, "SH", out value))
            {
                // SH=-3 gives a scan speed offset of -30.
                int scanSpeedCor = value * 10;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.ScanSpeedOffset)), scanSpeedCor))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    string target2 = Conversion.Properties.Resources.NLM_ScanSpeedCor;
                    string[] loggingTargets = new[] { target1, target2 };

                    context.Logger2.LogOutOfRange(loggingTargets);
                }
                textObject.ScanSpeedOffset = scanSpeedCor;
            }

            // WH
            if (context.InputData.TryGetInt32(section, "WH", out value))
            {
                // WH is scaled the same way before it is stored as the pulse cycle offset.
                int qCorr = value * 10;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PulseCycleOffset)), qCorr))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    string target2 = Conversion.Properties.Resources.NLM_PulseCycleCor;
                    string[] loggingTargets = new[] { target1, target2 };

                    context.Logger2.LogOutOfRange(loggingTargets);
                }
                textObject.PulseCycleOffset = qCorr;
            }

            // WA
            if (context.InputData.TryGetInt32(section, "WA", out value))
            {
                // WA has no counterpart on the object; its value is only logged as unsupported.
                int number = id + 1;
                string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                string target2 = Conversion.Properties.Resources.NLM_AreaNo;
                string[] targets = new[] { target1, target2 };

                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, targets, null, value));
            }

            // H
            if (context.InputData.TryGetInt32(section, "H", out value))
            {
                // The H value sets CharHeight, and an out-of-range value is still assigned.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharHeight)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    string target2 = Conversion.Properties.Resources.NLM_CharWidth;
                    string[] loggingTargets = new[] { target1, target2 };

                    context.Logger2.LogOutOfRange(loggingTargets);
                }
                textObject.CharHeight = value;
            }

            // W
            if (context.InputData.TryGetInt32(section, "W", out value))
            {
                // W is range-checked against CharWidth's descriptor and then assigned.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharWidth)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    string target2 = Conversion.Properties.Resources.NLM_CharWidth;
                    string[] loggingTargets = new[] { target1, target2 };

                    context.Logger2.LogOutOfRange(loggingTargets);
                }
                textObject.CharWidth = value;
            }

            // The space width is set to 0 for every text that passes the layout check, whatever
            // the section contains.
            textObject.SpaceWidth = 0;
        }

        /// <summary>
        /// Used for LS codes 0 and 1. X and Y set the position, A sets the character interval, B
        /// the line interval and S the tilt angle, scaled by 10.
        /// </summary>
        private void ReadStraightOrProportionalTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            // X
            if (context.InputData.TryGetInt32(section, "X", out int value))
            {
                // Range limits come from the property descriptor of the target property, through
                // the validator.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionX)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_XPos);
                }
                textObject.PositionX = value;
            }

            // Y
            if (context.InputData.TryGetInt32(section, "Y", out value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionY)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_YPos);
                }
                textObject.PositionY = value;
            }

            // A
            if (context.InputData.TryGetInt32(section, "A", out value))
            {
                // For proportional layouts A is the gap between characters; the fixed layout
                // reader maps the same key to TextWidth instead.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharInterval)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_CharInterval);
                }
                textObject.CharInterval = value;
            }

            // B
            if (context.InputData.TryGetInt32(section, "B", out value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LineInterval)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_LineInterval);
                }
                textObject.LineInterval = value;
            }

            // S
            if (context.InputData.TryGetInt32(section, "S", out value))
            {
                // S=15 gives a base angle of 150 before the range check.
                int angle = value * 10;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BaseAngle)), angle))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TiltAngle);
                }
                textObject.BaseAngle = angle;
            }
        }

        /// <summary>
        /// Used for LS code 2. It matches the proportional reader except that A sets TextWidth
        /// instead of CharInterval.
        /// </summary>
        private void ReadFixedTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            // X
            if (context.InputData.TryGetInt32(section, "X", out int value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionX)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_XPos);
                }
                textObject.PositionX = value;
            }

            // Y
            if (context.InputData.TryGetInt32(section, "Y", out value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionY)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_YPos);
                }
                textObject.PositionY = value;
            }

            // A
            if (context.InputData.TryGetInt32(section, "A", out value))
            {
                // A is checked against the TextWidth descriptor and stored as TextWidth, as the
                // fixed layout requires.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.TextWidth)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TextWidth);
                }
                textObject.TextWidth = value;
            }

            // B
            if (context.InputData.TryGetInt32(section, "B", out value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LineInterval)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_LineInterval);
                }
                textObject.LineInterval = value;
            }

            // S
            if (context.InputData.TryGetInt32(section, "S", out value))
            {
                // S is scaled by 10 here as in the other readers: S=-9 gives -90.
                int angle = value * 10;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BaseAngle)), angle))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TiltAngle);
                }
                textObject.BaseAngle = angle;
            }
        }

        /// <summary>
        /// Used for LS codes 3 and 4. X and Y set the arc center, R the radius, B the line
        /// interval, S the start angle and AR the angle between characters, both angles scaled by
        /// 10.
        /// </summary>
        private void ReadArcTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            // X
            if (context.InputData.TryGetInt32(section, "X", out int value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.TextCenterX)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TextCenterX);
                }
                textObject.TextCenterX = value;
            }

            // Y
            if (context.InputData.TryGetInt32(section, "Y", out value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.TextCenterY)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TextCenterY);
                }
                textObject.TextCenterY = value;
            }

            // R
            if (context.InputData.TryGetInt32(section, "R", out value))
            {
                // The radius is stored unscaled.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.Radius)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TextRadius);
                }
                textObject.Radius = value;
            }

            // B
            if (context.InputData.TryGetInt32(section, "B", out value))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LineInterval)), value))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TextLineIntervalRadius);
                }
                // For arc texts B is logged under the line interval radius label but stored in the
                // same LineInterval property.
                textObject.LineInterval = value;
            }

            // S
            if (context.InputData.TryGetInt32(section, "S", out value))
            {
                // S=30 gives a start angle of 300.
                int angleCor = value * 10;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BaseAngle)), angleCor))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TextStartAngle);
                }
                textObject.BaseAngle = angleCor;
            }

            // AR
            if (context.InputData.TryGetInt32(section, "AR", out value))
            {
                // AR=2 gives a character interval angle of 20.
                int angleCor = value * 10;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharIntervalAngle)), angleCor))
                {
                    int number = id + 1;
                    string target1 = FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.NLM_Text, number);

                    context.Logger2.LogOutOfRange(target1, Conversion.Properties.Resources.NLM_TextCharIntervalAngle);
                }
                textObject.CharIntervalAngle = angleCor;
            }
        }

        /// <summary>
        /// Shifts a number from the old common range to the same offset in the new range. With an
        /// old range of 11..15 and a new range starting at 101, the number 12 becomes 12 - 11 + 101
        /// = 102.
        /// </summary>
        private int ConvertToCommonLookupListItemNumber(int number)
        {
            // A number outside the old range throws before any shifting takes place.
            if (!OldRangeOfCommonLookupListItemNumber.ContainsValue(number))
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            // Set firstRowIndex as 0.
            number -= OldRangeOfCommonLookupListItemNumber.Minimum;

            // Set firstRowIndex as NewRangeOfCommonLookupListItemNumber.Minimum.
            number += NewRangeOfCommonLookupListItemNumber.Minimum;

            // The result is checked again because the two ranges may differ in length, so a valid
            // old offset can still fall past the new range's end.
            if (!NewRangeOfCommonLookupListItemNumber.ContainsValue(number))
            {
                throw new ArgumentOutOfRangeException(nameof(number));
            }

            // The return value is always inside the new range, since every other path throws.
            return number;
        }

        #endregion
    }
}
