/*
 * Turns each "M"-numbered section of the input data into a LookupTextObject over three passes that
 * share targets.Texts (keyed by section id) and targets.MarkingObjects (per-layer lists).
 * OnInitialize creates an empty object for every accepted section, assigns its new ID and places
 * it on a layer. OnConvert then fills each object from its section's entries and drops any whose
 * section has a malformed entry. OnFinalizeConv runs last: it deletes texts whose row range claims
 * no usable lookup row, then logs every remaining text whose row range overlaps another's. The
 * finalize pass only sees the objects that survived conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    /// <summary>
    /// Fills and prunes the text objects held in the shared SectionConverterTargets, and keeps no
    /// state of its own between passes.
    /// </summary>
    internal class ZlmMojiSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// The three priority values are read by the base ZlmSectionConverter to order this
        /// converter's passes among the other section converters.
        /// </summary>
        internal override int? InitializationPriority => 4;

        internal override int? ConversionPriority => 4;

        internal override int? FinalizationPriority => 1;

        /// <summary>
        /// Creates the text objects but reads none of their settings yet, so OnConvert has a
        /// complete Texts dictionary to walk.
        /// </summary>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // The pattern accepts only names made of "M" followed by digits, such as "M0" or
            // "M12", so names such as "MX" or "M1a" are ignored.
            foreach (var st in context.InputData.FindSections("^M\\d+$"))
            {
                // This id is the key into targets.Texts and is later turned back into the section
                // name by ConvertToKey in OnConvertText.
                var id = ConvertToId("M", st);
                var moji = new LookupTextObject();

                // The old object number is the id plus one, so an id of 4 is reported in logs as
                // text number 5.
                var oldObjectNumber = ConvertSectionIdToOldObjectNumber(id);

                // Ids outside MojiSectionIds are logged and skipped before they reach Texts or a
                // layer, so later passes never see them.
                if(!ZlmFileDefinitions.MojiSectionIds.Contains(id))
                {
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat,
                        new[] { FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, oldObjectNumber) },
                        new[] { FileConversionLogFormatter.FormatIndexedName(moji) },
                        null,
                        null));

                    continue;
                }

                // The new ID comes from the old object number, not from the raw section id.
                moji.ID = this.GetObjectNumberConverter().ConvertFromFormerTextObjectNumber(oldObjectNumber);

                int layerNumber;
                // A WA value that is present but not among LayerIds is logged as invalid and
                // replaced with layer 0.
                if(context.InputData.TryGetInt32(st, "WA", out layerNumber))
                    if(!ZlmFileDefinitions.LayerIds.Contains(layerNumber))
                    {
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                                    Conversion.Properties.Resources.ZLM_LayerNo
                                },
                                null,
                                layerNumber,
                                0));

                        layerNumber = 0;
                    }

                var layer = layerNumber;

                // The object is put on its layer list and into Texts at the same time, and later
                // removal code depends on it being found in both.
                targets.MarkingObjects[layer].Add(moji);
                targets.Texts.Add(id, moji);
            }
        }

        /// <summary>
        /// Reads every section's entries into its text object; a failed read removes the object
        /// from the layer list and from Texts, and replaces any earlier logs for that text with one
        /// InvalidFormat entry.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // ToArray takes a snapshot because the loop body removes entries from targets.Texts,
            // and changing a Dictionary while enumerating it throws.
            foreach (var text in targets.Texts.ToArray())
            {
                var id = text.Key;
                var moji = text.Value;

				// The file-wide kerning setting is passed in because several LS cases take their
				// layout from it.
				var succeeded = OnConvertText(context, targets.General.FormerTextKerning, moji, id);
                if (!succeeded)
                {
                    // The object is looked up by reference across every layer list, since the
                    // layer it was put on in OnInitialize is not stored.
                    targets.MarkingObjects.Values.First(v => v.Contains(moji)).Remove(moji);
                    targets.Texts.Remove(moji.ID);
                    // Removing logs that use this text's indexed name drops the per-field messages
                    // that were written before the read failed, so the single InvalidFormat entry
                    // below is the only record left.
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(
                        Conversion.Properties.Resources.ZLM_Text,
                        (id + 1)));
                    
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat,
                        new[] { FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)) },
                        new[] { FileConversionLogFormatter.FormatIndexedName(moji) },
                        null,
                        null));
                }
            }
        }

        /// <summary>
        /// Pruning runs before the overlap check, so overlaps are reported only among texts that
        /// keep at least one row.
        /// </summary>
        protected override void OnFinalizeConv(FileConversionContext context, SectionConverterTargets targets)
        {
            base.OnFinalizeConv(context, targets);
            RemoveUnavailableObject(targets);
            LogRowIndexesDuplicated(context, targets);
        }

        /// <summary>
        /// Maps each lookup row to the lowest-keyed text whose range covers it, then deletes texts
        /// that own no non-empty row. For example, with non-empty rows 1 to 3, text 0 covering rows
        /// 1 to 3 and text 1 covering rows 2 to 3, text 0 claims all three rows and text 1 is
        /// removed. A row index in a text's range that has no lookup item keeps that text. A text
        /// whose StartRowIndex is above its EndRowIndex visits no rows and is removed.
        /// </summary>
        private void RemoveUnavailableObject(SectionConverterTargets targets)
        {
            // If the owner is not a MarkingFile, or it has no lookup list, nothing is pruned.
            var lookupList = (targets.Owner as MarkingFile)?.LookupListSetting?.ListItems;
			if (lookupList == null)
			{
				return;
			}


			// Keyed by lookup item ID, which the loops below match against row indexes;
			// Dictionary.Add throws if two items share an ID.
			var rowAssigns = new Dictionary<int, RowAssignInfo>();
			foreach (var item in lookupList)
			{
                // A row whose Data is null or empty can be claimed but does not by itself keep a
                // text.
                var emptyItem = string.IsNullOrEmpty(item.Data);
                var info = new RowAssignInfo(emptyItem);
                rowAssigns.Add(item.ID, info);
			}


			// Ascending key order means that when ranges overlap, the text with the smaller
			// section id wins each shared row.
			var texts = targets.Texts.OrderBy(t => t.Key);


			foreach (var text in texts)
			{
				for (var index = text.Value.StartRowIndex; index <= text.Value.EndRowIndex; index++)
				{

					//行を割り当てるテキストIDを設定する
					if (rowAssigns.TryGetValue(index, out RowAssignInfo rowAssign))
					{
						// Only the first claim sticks, so later texts covering the same row leave
						// it to the earlier one.
						if (rowAssign.SectionID == null)
						{
							rowAssign.SectionID = text.Key;
						}
					}
				}
			}

			//行を割り当てられていないテキストを削除する
			foreach (var text in texts)
			{
				// The text stays if any row in its range is non-empty and claimed by it, or if any
				// row in its range has no lookup item at all.
				var isAvailable = false;

				for (var index = text.Value.StartRowIndex; index <= text.Value.EndRowIndex; index++)
				{
					if (rowAssigns.TryGetValue(index, out RowAssignInfo rowAssign))
					{
						if (rowAssign.IsEmptyRow == false && rowAssign.SectionID == text.Key)
						{
							isAvailable = true;
							break;
						}
					}
					else
					{
						// A row index missing from the lookup list cannot be checked, so the text
						// is kept.
						isAvailable = true;
						break;
					}
				}

				if (isAvailable == false)
				{
					// Removes the object from whichever layer list holds it and from Texts,
					// matching the removal done in OnConvert.
					targets.MarkingObjects.Values.First(v => v.Contains(text.Value)).Remove(text.Value);
					targets.Texts.Remove(text.Key);
				}
			}
        }

        /// <summary>
        /// Logs, in ascending key order, every text whose row range shares at least one row with
        /// another text's range. For example, text 0 on rows 1 to 3, text 1 on rows 3 to 5 and text
        /// 2 on rows 7 to 8 give one shared row, 3, so texts 0 and 1 are logged and text 2 is not.
        /// The cost is the span of rows times the number of texts.
        /// </summary>
        private void LogRowIndexesDuplicated(FileConversionContext context, SectionConverterTargets targets)
        {
            // With fewer than two texts no overlap is possible, and returning here also avoids
            // calling Min and Max on an empty collection.
            if (2 > targets.Texts.Count)
            {
                return;
            }

            var duplicateds = new List<KeyValuePair<int, LookupTextObject>>();

            // The sweep covers every row from the lowest start to the highest end among the
            // remaining texts.
            var rowStartIndex = targets.Texts.Min(t => t.Value.StartRowIndex);
            var rowEndIndex = targets.Texts.Max(t => t.Value.EndRowIndex);
            for (var rowIndex = rowStartIndex; rowIndex <= rowEndIndex; rowIndex++)
            {
                var texts = new List<KeyValuePair<int, LookupTextObject>>();

                foreach (var text in targets.Texts)
                {
                    if (text.Value.StartRowIndex <= rowIndex &&
                        rowIndex <= text.Value.EndRowIndex)
                    {
                        texts.Add(text);
                    }
                }

                // A row shared by two or more texts marks each of them, and the Contains check
                // keeps each text in the list only once.
                if (2 <= texts.Count)
                {
                    foreach (var text in texts)
                    {
                        if (!duplicateds.Contains(text))
                        {
                            duplicateds.Add(text);
                        }
                    }
                }

                // Once every text is marked, scanning further rows cannot add anything, so the
                // loop stops early.
                if (duplicateds.Count >= targets.Texts.Count)
                {
                    break;
                }
            }

            foreach (var text in duplicateds.OrderBy(i => i.Key))
            {
                var id = text.Key;
                // Logs use the old, one-based object number, so id 0 appears as text 1.
                var oldObjectNumber = ConvertSectionIdToOldObjectNumber(id);

                context.Logger2.Add(FileConversionLog.Create(
                    Constants.Default.ConversionLogKindRowIndexesDuplicated,
                    new[] { FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, oldObjectNumber) },
                    new[] { FileConversionLogFormatter.FormatIndexedName(text.Value, text.Value.ID) },
                    null,
                    null));
            }
        }

        /// <summary>
        /// Shared by the logging calls so that section ids and old object numbers always differ by
        /// exactly one.
        /// </summary>
        private int ConvertSectionIdToOldObjectNumber(int sectionId)
        {
            return sectionId + 1;
        }

		/// <summary>
		/// Returns false as soon as any entry is present but cannot be parsed, or the LS value is
		/// unknown, and OnConvert then removes the text. Entries that are absent are skipped and
		/// leave the object's current values in place. The order is SW and ArcProp, then the LS
		/// shape settings, then the St and E rows, then the common settings.
		/// </summary>
		private bool OnConvertText(FileConversionContext context, TextKerning kerning, LookupTextObject textObject, int id)
        {
            var section = ConvertToKey("M", id);
            // SpaceWidth starts at 0 and gets the SW value only when the chosen layout is
            // Justified; in every other case the value read into spaceWidthValue is discarded.
            textObject.SpaceWidth = 0;
            int spaceWidthValue = 0;

            if(context.InputData.HasEntry(section, "SW"))
            {
                if(!context.InputData.TryParse(section, "SW", out int swValue))
                {
                    return false;
                }

                spaceWidthValue = swValue;
            }

            // Only an ArcProp value of exactly 1 selects the proportional arc variants; any other
            // integer counts as false.
            var arcProportion = false;
            if(context.InputData.HasEntry(section, "ArcProp"))
            {
                if(!context.InputData.TryParse(section, "ArcProp", out int arcProp))
                {
                    return false;
                }

                arcProportion = arcProp == 1;
            }

            // Without an LS entry no shape-specific settings are read, and Shape and Layout are
            // left as they were.
            if (context.InputData.HasEntry(section, "LS"))
            {
                if (!context.InputData.TryParse(section, "LS", out int lengthSpecifiedValue))
                {
                    return false;
                }

                switch (lengthSpecifiedValue)
                {
                    // LS 0 is straight text with a fixed Proportional1 layout, whatever the
                    // kerning setting.
                    case 0:
                        if (!this.ReadStraightOrProportionalTextObjectSetting(context, section, textObject, id))
                        {
                            return false;
                        }
                        textObject.Shape = TextShape.Straight;
                        textObject.Layout = TextLayout.Proportional1;
                        break;
                    // LS 1 is straight text whose layout comes from the file-wide kerning, so for
                    // example a Justified kerning also applies the SW space width.
                    case 1:
                        if (!this.ReadStraightOrProportionalTextObjectSetting(context, section, textObject, id))
                        {
                            return false;
                        }
                        textObject.Shape = TextShape.Straight;
						textObject.Layout = kerning.ToTextLayout();

                        if (textObject.Layout == TextLayout.Justified)
                        {
                            textObject.SpaceWidth = spaceWidthValue;
                        }

                        break;
                    // LS 2 reads the fixed-layout settings, in which entry A fills TextWidth
                    // instead of CharInterval.
                    case 2:
                        if (!this.ReadFixedTextObjectSetting(context, section, textObject, id))
                        {
                            return false;
                        }
                        textObject.Shape = TextShape.Straight;
                        textObject.Layout = TextLayout.Fixed;
                        break;
                    // LS 3 is arc text: with ArcProp 1 it becomes ArcInward using the kerning
                    // layout, and otherwise it becomes ArcOutward with Proportional1.
                    case 3:
                        if (!this.ReadArcTextObjectSetting(context, section, textObject, id))
                        {
                            return false;
                        }

                        if (arcProportion)
                        {
                            textObject.Shape = TextShape.ArcInward;
							textObject.Layout = kerning.ToTextLayout();

                            if (textObject.Layout == TextLayout.Justified)
                            {
                                textObject.SpaceWidth = spaceWidthValue;
                            }
                        }
                        else
                        {
                            textObject.Shape = TextShape.ArcOutward;
                            textObject.Layout = TextLayout.Proportional1;
                        }

                        break;
                    // LS 4 pairs the by-length arc shapes the other way round from LS 3: ArcProp 1
                    // gives ArcOutwardByLength, and otherwise ArcInwardByLength.
                    case 4:
                        if (!this.ReadArcTextObjectSetting(context, section, textObject, id))
                        {
                            return false;
                        }

                        if (arcProportion)
                        {
                            textObject.Shape = TextShape.ArcOutwardByLength;
                            textObject.Layout = kerning.ToTextLayout();


                            if (textObject.Layout == TextLayout.Justified)
                            {
                                textObject.SpaceWidth = spaceWidthValue;
                            }
                        }
                        else
                        {
                            textObject.Shape = TextShape.ArcInwardByLength;
                            textObject.Layout = TextLayout.Proportional1;
                        }

                        break;
                    // Any LS value outside 0 to 4 fails the whole text.
                    default:
                        return false;
                }
            }

            // These bounds are the valid row indexes passed as false to LookupListSetting, and the
            // St and E values below are checked against them.
            var firstRowIndex = LookupListSetting.GetFirstRowIndex(false);
            var lastRowIndex = LookupListSetting.GetLastRowIndex(false);

            // St is stored one higher than read, so St 0 becomes StartRowIndex 1. If the raised
            // value falls outside the valid rows, it is logged and replaced by the old object
            // number, so text id 2 falls back to row 3.
            if (context.InputData.HasEntry(section, "St"))
            {
                if (context.InputData.TryParse(section, "St", out int value))
                {
                    value += 1;

                    if (firstRowIndex > value || lastRowIndex < value)
                    {
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidFormat,
                            new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, id + 1),
                                Conversion.Properties.Resources.ZLM_StartRow
                            },
                            new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID),
                                PropertyNameHelper.GetDisplayName(() => textObject.StartRowIndex)
                            },
                            value,
                            id + 1));
                        value = id + 1;
                    }

                    textObject.StartRowIndex = value;
                }
                else
                {
                    return false;
                }
            }


            // E follows the same rule as St: for example E 9 becomes EndRowIndex 10, and an
            // out-of-range result falls back to id plus one.
            if (context.InputData.HasEntry(section, "E"))
            {
                if (context.InputData.TryParse(section, "E", out int value))
                {
                    value += 1;

                    if (firstRowIndex > value || lastRowIndex < value)
                    {
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidFormat,
                            new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, id + 1),
                                Conversion.Properties.Resources.ZLM_EndRow
                            },
                            new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID),
                                PropertyNameHelper.GetDisplayName(() => textObject.EndRowIndex)
                            },
                            value,
                            id + 1));
                        value = id + 1;
                    }

                    textObject.EndRowIndex = value;
                }
                else
                {
                    return false;
                }
            }

            // Common settings are read last, after the shape-specific ones, and any failure there
            // also fails the whole text.
            if (!this.ReadCommonTextObjectSetting(context, section, textObject, id))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the settings shared by every shape. Most range failures are logged while the read
        /// value is still stored; only parse failures and failed scaling return false.
        /// </summary>
        private bool ReadCommonTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            if (context.InputData.HasEntry(section, "O"))
            {
                if (context.InputData.TryParse(section, "O", out int value))
                {

                    // An origin that is not a defined TextOrigin value is logged and replaced by
                    // Left, and the text is kept.
                    if (!context.Validator.IsEnumDefined(typeof(TextOrigin), value))
                    {
                        var propertyName = PropertyNameHelper.GetDisplayName(() => textObject.HOrigin);
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new[] {
                                FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                                Conversion.Properties.Resources.ZLM_TextHOrigin
                            },
                            new[] { FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID), propertyName },
                            value,
                            TextOrigin.Left));
                        value = (int)TextOrigin.Left;
                    }
					textObject.HOrigin = (TextOrigin)value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "F"))
            {
                if (context.InputData.TryParse(section, "F", out int value))
                {
                    // If converting the font number throws, Font is not assigned and keeps its
                    // current value, while the log names FontSlotNumberInitial as the replacement
                    // value.
                    int corrected = context.TargetMachineParameters.FontSlotNumberInitial;
                    try
                    {
                        corrected = this.GetObjectNumberConverter().ConvertFromFormerFontNumber(value);
                        textObject.Font = corrected;
                    }
                    catch
                    {
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                                Conversion.Properties.Resources.ZLM_Font
                            },
                            new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(textObject, textObject.ID),
                                PropertyNameHelper.GetDisplayName(() => textObject.Font)
                            },
                            value,
                            corrected));
                    }
                }
                else
                {
                    return false;
                }
            }

            // BD, H and W are stored even when they fail the range check; the check only adds an
            // out-of-range log entry.
            if (context.InputData.HasEntry(section, "BD"))
            {
                if (context.InputData.TryParse(section, "BD", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BoldWeight)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_TextBoldWeight
                        });
                    }

                    textObject.BoldWeight = value;
                }
                else
                {
                    return false;
                }
            }

            // PH, SH and WH are scaled by ten before the range check, so a PH of 5 becomes a
            // LaserPowerOffset of 50. If TryMultiply reports failure, the whole text fails.
            if (context.InputData.HasEntry(section, "PH"))
            {
                if (context.InputData.TryParse(section, "PH", out int value))
                {
                    if (!TryMultiply(value, 10, out var powerCorrected))
                    {
                        return false;
                    }
                    
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LaserPowerOffset)), powerCorrected))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_PowerCor
                        });
                    }

                    textObject.LaserPowerOffset = powerCorrected;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "SH"))
            {
                if (context.InputData.TryParse(section, "SH", out int value))
                {
                    if (!TryMultiply(value, 10, out var scanSpeedCorrected))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.ScanSpeedOffset)), scanSpeedCorrected))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_ScanSpeedCor
                        });
                    }

                    textObject.ScanSpeedOffset = scanSpeedCorrected;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "WH"))
            {
                if (context.InputData.TryParse(section, "WH", out int value))
                {
                    if (!TryMultiply(value, 10, out var pulseCycleCorrected))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PulseCycleOffset)), pulseCycleCorrected))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_PulseCycleCor
                        });
                    }

                    textObject.PulseCycleOffset = pulseCycleCorrected;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "H"))
            {
                if (context.InputData.TryParse(section, "H", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharHeight)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_CharHeight
                        });
                    }

                    textObject.CharHeight = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "W"))
            {
                if (context.InputData.TryParse(section, "W", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharWidth)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_CharWidth
                        });
                    }

                    textObject.CharWidth = value;
                }
                else
                {
                    return false;
                }
            }

            // BS is never stored: a parsable value only produces an Unsupported log, and an
            // unparsable one is ignored without failing the text.
            if (context.InputData.HasEntry(section, "BS"))
            {
                if (context.InputData.TryParse(section, "BS", out int value))
                {
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.Unsupported,
                        new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_Spiral
                        },
                        null,
                        value,
                        null));
                }
            }
            return true;
        }

        /// <summary>
        /// Reads position, character interval, line interval and base angle for straight texts (LS
        /// 0 and 1). X, Y, A and B only log when out of range, but an out-of-range base angle fails
        /// the text.
        /// </summary>
        private bool ReadStraightOrProportionalTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            if (context.InputData.HasEntry(section, "X"))
            {
                if (context.InputData.TryParse(section, "X", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionX)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_XPos
                        });
                    }

                    textObject.PositionX = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "Y"))
            {
                if (context.InputData.TryParse(section, "Y", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionY)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_YPos
                        });
                    }

                    textObject.PositionY = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "A"))
            {
                if (context.InputData.TryParse(section, "A", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharInterval)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_CharInterval
                        });
                    }

                    textObject.CharInterval = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "B"))
            {
                if (context.InputData.TryParse(section, "B", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LineInterval)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_LineInterval
                        });
                    }

                    textObject.LineInterval = value;
                }
                else
                {
                    return false;
                }
            }

            // The angle is read through TryGetInt32 rather than TryParse, then scaled by ten, so S
            // 45 gives a BaseAngle of 450.
            if (context.InputData.HasEntry(section, "S"))
            {
                if (context.InputData.TryGetInt32(section, "S", out int value))
                {
                    if (!TryMultiply(value, 10, out var convert))
                    {
                        return false;
                    }

                    // BaseAngle is assigned before the range check, so when the check fails and
                    // false is returned, the object already holds the rejected angle until
                    // OnConvert removes it.
                    textObject.BaseAngle = convert;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BaseAngle)), convert))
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
        /// Reads the fixed-layout settings for LS 2. These are the same as the straight ones except
        /// that A fills TextWidth, and the text still fails when the scaled base angle is out of
        /// range.
        /// </summary>
        private bool ReadFixedTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            if (context.InputData.HasEntry(section, "X"))
            {
                if (context.InputData.TryGetInt32(section, "X", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionX)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_XPos
                        });
                    }

                    textObject.PositionX = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "Y"))
            {
                if (context.InputData.TryParse(section, "Y", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.PositionY)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_YPos
                        });
                    }

                    textObject.PositionY = value;
                }
                else
                {
                    return false;
                }
            }

            // In the fixed layout, A is the overall text width and is checked against TextWidth's
            // range.
            if (context.InputData.HasEntry(section, "A"))
            {
                if (context.InputData.TryParse(section, "A", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.TextWidth)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_TextWidth
                        });
                    }

                    textObject.TextWidth = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "B"))
            {
                if (context.InputData.TryParse(section, "B", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LineInterval)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_LineInterval
                        });
                    }

                    textObject.LineInterval = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "S"))
            {
                if (context.InputData.TryParse(section, "S", out int value))
                {
                    if (!TryMultiply(value, 10, out var convert))
                    {
                        return false;
                    }

                    textObject.BaseAngle = convert;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BaseAngle)), convert))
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
        /// Reads the arc settings for LS 3 and 4. X and Y give the arc centre, R the radius and B
        /// the line interval; S and AR are angles scaled by ten and A is the character interval.
        /// </summary>
        private bool ReadArcTextObjectSetting(FileConversionContext context, string section, LookupTextObject textObject, int id)
        {
            if (context.InputData.HasEntry(section, "X"))
            {
                if (context.InputData.TryParse(section, "X", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.TextCenterX)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_TextCenterX
                        });
                    }

                    textObject.TextCenterX = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "Y"))
            {
                if (context.InputData.TryParse(section, "Y", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.TextCenterY)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_TextCenterY
                        });
                    }

                    textObject.TextCenterY = value;
                }
                else
                {
                    return false;
                }
            }

            // The radius, like the centre and line interval, is stored even when out of range,
            // with only a log entry.
            if (context.InputData.HasEntry(section, "R"))
            {
                if (context.InputData.TryParse(section, "R", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.Radius)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_TextRadius
                        });
                    }

                    textObject.Radius = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "B"))
            {
                if (context.InputData.TryParse(section, "B", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.LineInterval)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_TextLineIntervalRadius
                        });
                    }

                    textObject.LineInterval = value;
                }
                else
                {
                    return false;
                }
            }
            
            // The base angle is scaled by ten and stored, and an out-of-range result fails the
            // text in the same way as in the straight and fixed readers.
            if (context.InputData.HasEntry(section, "S"))
            {
                if (context.InputData.TryParse(section, "S", out int value))
                {
                    if (!TryMultiply(value, 10, out var convert))
                    {
                        return false;
                    }

                    textObject.BaseAngle = convert;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.BaseAngle)), convert))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // AR becomes the angle between characters after scaling by ten, so AR 12 gives 120.
            // Like the base angle, it fails the text when out of range, even though it has already
            // been stored.
            if (context.InputData.HasEntry(section, "AR"))
            {
                if (context.InputData.TryParse(section, "AR", out int value))
                {
                    if (!TryMultiply(value, 10, out var convert))
                    {
                        return false;
                    }

                    textObject.CharIntervalAngle = convert;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharIntervalAngle)), convert))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // A is read last for arcs and fills CharInterval, the same property that the straight
            // reader uses for A.
            if (context.InputData.HasEntry(section, "A"))
            {
                if (context.InputData.TryParse(section, "A", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(textObject, nameof(textObject.CharInterval)), value))
                    {
                        context.Logger2.LogOutOfRange(new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Text, (id + 1)),
                            Conversion.Properties.Resources.ZLM_CharInterval
                        });
                    }

                    textObject.CharInterval = value;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
