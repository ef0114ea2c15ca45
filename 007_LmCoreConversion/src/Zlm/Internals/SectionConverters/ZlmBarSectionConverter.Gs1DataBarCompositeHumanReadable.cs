/*
 * Reads the composite-text and human-readable settings of one GS1 DataBar barcode from a ZLM "BAR"
 * section and copies them onto the given object. Every entry is optional: an absent key leaves the
 * object's current value alone, while a present but unparsable value makes the method return false
 * at once. Values that parse but fall outside the property's allowed range are logged and still
 * assigned. When the object already uses its own human-readable text, the character and correction
 * entries are not applied and are only logged as merged values. The line-feed flag is read before
 * the line interval, which is applied only when line feeds end up enabled.
 */
#pragma warning disable 1591

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    using System;
    using LmCore.Conversion.Properties;
    using LmCore.MarkingData;
    using LmCore.Utility;

    internal partial class ZlmBarSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Returns true when every present entry parsed and false on the first one that did not.
        /// Properties assigned before a failing entry keep their new values, so a false result can
        /// leave the object partly updated.
        /// </summary>
        private bool ConvertGs1DataBarCompositeHumanReadable(FileConversionContext context, int id, GS1DataBarObject gs1DataBarObject)
        {
            // The same section key, built from "BAR" and the barcode id, is used for every lookup
            // below, so all entries come from one barcode's section.
            string key = ConvertToKey("BAR", id);

            // The X and Y offsets of the composite text are handled before the UseHumanReadable
            // split, so they are applied in both modes.
            if (context.InputData.HasEntry(key, "C_BX"))
            {
                int compositeTextOffsetX;
                // TryParse failing here means the entry exists but holds no valid integer, which
                // counts as a conversion failure rather than a missing value.
                if (context.InputData.TryParse(key, "C_BX", out compositeTextOffsetX))
                {
                    // The range comes from the property descriptor looked up by name; a failed
                    // check only adds a log entry naming the barcode, the human-readable group and
                    // the field.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeTextOffsetX"), compositeTextOffsetX))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_BarcodeRelativeX);
                    }
                }
                else
                {
                    // Conversion failure.
                    return false;
                }

                // Assigned whether or not the range check passed, so an out-of-range offset still
                // reaches the object and is only reported.
                gs1DataBarObject.CompositeTextOffsetX = compositeTextOffsetX;
            }

            // Same parse, check, log and assign pattern as the X offset, for the vertical offset.
            if (context.InputData.HasEntry(key, "C_BY"))
            {
                int compositeTextOffsetY;
                if (context.InputData.TryParse(key, "C_BY", out compositeTextOffsetY))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeTextOffsetY"), compositeTextOffsetY))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_BarcodeRelativeY);
                    }
                }
                else
                {
                    // Conversion failure.
                    return false;
                }

                gs1DataBarObject.CompositeTextOffsetY = compositeTextOffsetY;
            }

            // With UseHumanReadable false, the section's character layout, font, weight and
            // correction entries are applied to the object; otherwise the else branch only reports
            // them as merged.
            if (!gs1DataBarObject.UseHumanReadable)
            {
                // Character height follows the usual pattern: a parse failure returns false, an
                // out-of-range value is logged and still assigned.
                if (context.InputData.HasEntry(key, "C_BH"))
                {
                    int charHeight;
                    if (context.InputData.TryParse(key, "C_BH", out charHeight))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharHeight"), charHeight))
                        {
                            context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_BarcodeCharHeight);
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    gs1DataBarObject.CharHeight = charHeight;
                }

                // Character width, handled the same way as the height above.
                if (context.InputData.HasEntry(key, "C_BW"))
                {
                    int charWidth;
                    if (context.InputData.TryParse(key, "C_BW", out charWidth))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharWidth"), charWidth))
                        {
                            context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_CharWidth);
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    gs1DataBarObject.CharWidth = charWidth;
                }

                // Spacing between characters, handled the same way; only the range check's log
                // label differs.
                if (context.InputData.HasEntry(key, "C_BC"))
                {
                    int charInterval;
                    if (context.InputData.TryParse(key, "C_BC", out charInterval))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharInterval"), charInterval))
                        {
                            context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_CharInterval);
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    gs1DataBarObject.CharInterval = charInterval;
                }

                // The font number is not range-checked; instead it is translated from the former
                // numbering, and a number the translation rejects falls back to the object's
                // current font.
                if (context.InputData.HasEntry(key, "C_BF"))
                {
                    int barCodeFont;
                    if (context.InputData.TryParse(key, "C_BF", out barCodeFont))
                    {
                        try
                        {
                            // ConvertFromFormerFontNumber signals an unknown number by throwing
                            // ArgumentOutOfRangeException, which the catch below turns into a
                            // logged fallback instead of a failed conversion.
                            barCodeFont = this.GetObjectNumberConverter().ConvertFromFormerFontNumber(barCodeFont);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // The object's current font is both the value written to the log and
                            // the value kept, so an unknown number leaves Font unchanged.
                            var defaultValue = gs1DataBarObject.Font;
                            // Names the setting as it appeared in the source file: indexed barcode
                            // name, human-readable group and font label.
                            var name = new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_Font,
                            };

                            // Category and display names come from the Font property's metadata,
                            // giving the log entry the destination-side name of the setting.
                            var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Font);
                            var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Font);

                            // The new-side name uses the object's own ID, whereas the source-side
                            // name above uses the section id.
                            var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                            // Logged as InvalidValue with the rejected source number and the
                            // fallback value that will be kept.
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, name, newName, barCodeFont, defaultValue));
                            // Overwriting the parsed number makes the shared assignment below
                            // store the fallback instead of the rejected value.
                            barCodeFont = defaultValue;
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    // Reached either with the translated number or with the fallback from the
                    // catch block.
                    gs1DataBarObject.Font = barCodeFont;
                }

                // Bold weight follows the same parse, range check and assign pattern as the
                // character settings.
                if (context.InputData.HasEntry(key, "C_BD"))
                {
                    int boldWeight;
                    if (context.InputData.TryParse(key, "C_BD", out boldWeight))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "BoldWeight"), boldWeight))
                        {
                            context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_TextBoldWeight);
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    gs1DataBarObject.BoldWeight = boldWeight;
                }

                // The three correction entries are scaled by 10 before use: an input of 3 becomes
                // 30, and only the scaled value is range-checked and stored.
                if (context.InputData.HasEntry(key, "C_BPH"))
                {
                    int humanReadableLaserPowerOffset;
                    int inputHumanReadableLaserPowerOffset;
                    if (context.InputData.TryParse(key, "C_BPH", out inputHumanReadableLaserPowerOffset))
                    {
                        // A failed multiplication aborts the whole conversion with false, just as
                        // a failed parse does; nothing is logged here.
                        if (!TryMultiply(inputHumanReadableLaserPowerOffset, 10, out humanReadableLaserPowerOffset))
                        {
                            return false;
                        }

                        // The range check applies to the scaled value, so the allowed range is in
                        // the object's units, not the file's.
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadableLaserPowerOffset"), humanReadableLaserPowerOffset))
                        {
                            context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_PowerCor);
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    // Stores the scaled value, even when the range check above logged it as out of
                    // range.
                    gs1DataBarObject.HumanReadableLaserPowerOffset = humanReadableLaserPowerOffset;
                }

                // Scan speed correction, scaled by 10 and checked the same way as the laser power
                // correction.
                if (context.InputData.HasEntry(key, "C_BSH"))
                {
                    int humanReadableScanSpeedOffset;
                    int inputHumanReadableScanSpeedOffset;
                    if (context.InputData.TryParse(key, "C_BSH", out inputHumanReadableScanSpeedOffset))
                    {
                        if (!TryMultiply(inputHumanReadableScanSpeedOffset, 10, out humanReadableScanSpeedOffset))
                        {
                            return false;
                        }

                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadableScanSpeedOffset"), humanReadableScanSpeedOffset))
                        {
                            context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_ScanSpeedCor);
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    gs1DataBarObject.HumanReadableScanSpeedOffset = humanReadableScanSpeedOffset;
                }

                // Pulse cycle correction, the third scaled entry, handled the same way as the two
                // above.
                if (context.InputData.HasEntry(key, "C_BWH"))
                {
                    int humanReadablePulseCycleOffset;
                    int inputHumanReadablePulseCycleOffset;
                    if (context.InputData.TryParse(key, "C_BWH", out inputHumanReadablePulseCycleOffset))
                    {
                        if (!TryMultiply(inputHumanReadablePulseCycleOffset, 10, out humanReadablePulseCycleOffset))
                        {
                            return false;
                        }

                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadablePulseCycleOffset"), humanReadablePulseCycleOffset))
                        {
                            context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_PulseCycleCor);
                        }
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }

                    gs1DataBarObject.HumanReadablePulseCycleOffset = humanReadablePulseCycleOffset;
                }
            }
            else
            {
                // From here on each present entry is parsed for validity only and never assigned;
                // the object keeps its existing values and one MergedValue log entry is written
                // per setting.
                if (context.InputData.HasEntry(key, "C_BH"))
                {
                    // A parse failure still returns false in this branch, even though the value
                    // would not be used.
                    int charHeight;
                    if (context.InputData.TryParse(key, "C_BH", out charHeight))
                    {
                        // Source-side name of the discarded setting, using the section id and the
                        // same labels as the applying branch.
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_BarcodeCharHeight,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CharHeight);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CharHeight);

                        // Destination-side name taken from the object's ID and the CharHeight
                        // property's category and display names.
                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        // Logged with the ignored file value first and the object's current value
                        // second, which is the value that stays in effect.
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, charHeight, gs1DataBarObject.CharHeight));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }

                // Character width entry, parsed and reported as merged with the object's current
                // width.
                if (context.InputData.HasEntry(key, "C_BW"))
                {
                    int charWidth;
                    if (context.InputData.TryParse(key, "C_BW", out charWidth))
                    {
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_CharWidth,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CharWidth);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CharWidth);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, charWidth, gs1DataBarObject.CharWidth));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }

                // Character spacing entry, parsed and reported as merged in the same way.
                if (context.InputData.HasEntry(key, "C_BC"))
                {
                    int charInterval;
                    if (context.InputData.TryParse(key, "C_BC", out charInterval))
                    {
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_CharInterval,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CharInterval);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CharInterval);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, charInterval, gs1DataBarObject.CharInterval));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }

                // The font number is logged here as read from the file, without the former-number
                // translation used in the applying branch.
                if (context.InputData.HasEntry(key, "C_BF"))
                {
                    int barCodeFont;
                    if (context.InputData.TryParse(key, "C_BF", out barCodeFont))
                    {
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_Font,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Font);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Font);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        // The current Font stays in effect; the raw file number is recorded only
                        // for the log.
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, barCodeFont, gs1DataBarObject.Font));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }

                // Bold weight entry, parsed and reported as merged with the current weight.
                if (context.InputData.HasEntry(key, "C_BD"))
                {
                    int boldWeight;
                    if (context.InputData.TryParse(key, "C_BD", out boldWeight))
                    {
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_TextBoldWeight,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.BoldWeight);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.BoldWeight);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, boldWeight, gs1DataBarObject.BoldWeight));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }

                // Laser power correction in merged mode; the value is not scaled by 10 here,
                // unlike the applying branch.
                if (context.InputData.HasEntry(key, "C_BPH"))
                {
                    int inputHumanReadableLaserPowerOffset;
                    if (context.InputData.TryParse(key, "C_BPH", out inputHumanReadableLaserPowerOffset))
                    {
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_PowerCor,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.HumanReadableLaserPowerOffset);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.HumanReadableLaserPowerOffset);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        // The logged input is the unscaled file value, so an input of 3 is
                        // reported as 3 next to the object's current offset.
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, inputHumanReadableLaserPowerOffset, gs1DataBarObject.HumanReadableLaserPowerOffset));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }

                // Scan speed correction, reported unscaled and left unapplied.
                if (context.InputData.HasEntry(key, "C_BSH"))
                {
                    int inputHumanReadableScanSpeedOffset;
                    if (context.InputData.TryParse(key, "C_BSH", out inputHumanReadableScanSpeedOffset))
                    {
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_ScanSpeedCor,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.HumanReadableScanSpeedOffset);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.HumanReadableScanSpeedOffset);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        // Logs the raw file value beside the object's current scan speed offset,
                        // which remains in effect.
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, inputHumanReadableScanSpeedOffset, gs1DataBarObject.HumanReadableScanSpeedOffset));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }

                // Pulse cycle correction, the last merged entry, reported unscaled and left
                // unapplied.
                if (context.InputData.HasEntry(key, "C_BWH"))
                {
                    int inputHumanReadablePulseCycleOffset;
                    if (context.InputData.TryParse(key, "C_BWH", out inputHumanReadablePulseCycleOffset))
                    {
                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_PulseCycleCor,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.HumanReadablePulseCycleOffset);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.HumanReadablePulseCycleOffset);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        // Logs the raw file value beside the object's current pulse cycle offset,
                        // which remains in effect.
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue, name, newName, inputHumanReadablePulseCycleOffset, gs1DataBarObject.HumanReadablePulseCycleOffset));
                    }
                    else
                    {
                        // Conversion failure.
                        return false;
                    }
                }
            }

            // The line-feed flag is processed in both modes and before the line interval, because
            // the interval check below reads the flag this step may have just set.
            if (context.InputData.HasEntry(key, "C_BN"))
            {
                int isInsertLineFeed;
                if (context.InputData.TryParse(key, "C_BN", out isInsertLineFeed))
                {
                    // Only values the validator accepts as boolean are kept; anything else is
                    // replaced by 1 and logged.
                    if (!context.Validator.IsBoolean(isInsertLineFeed))
                    {
                        // The replacement is 1, so an invalid flag such as 7 enables line feeds
                        // rather than disabling them.
                        var replace = 1;

                        var name = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_BarcodeLineFeed,
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.IsInsertLineFeeds);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.IsInsertLineFeeds);

                        var newName = new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID), categoryName, displayName };

                        // Logged as InvalidValue with the rejected file value and the replacement
                        // 1.
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, name, newName, isInsertLineFeed, replace));
                        isInsertLineFeed = replace;
                    }
                }
                else
                {
                    // Conversion failure.
                    return false;
                }

                // Only 1 maps to true: an input of 0 gives false, and 7 was already replaced by 1,
                // which gives true.
                gs1DataBarObject.IsInsertLineFeeds = isInsertLineFeed == 1;
            }

            // The line interval is read only when line feeds are enabled; if C_BN was absent, the
            // object's existing flag decides whether C_BL is read at all.
            if (gs1DataBarObject.IsInsertLineFeeds && context.InputData.HasEntry(key, "C_BL"))
            {
                int lineInterval;
                if (context.InputData.TryParse(key, "C_BL", out lineInterval))
                {
                    // Same range check and log as the other integer settings; an out-of-range
                    // interval is still stored.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "LineInterval"), lineInterval))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble2DInfo, Resources.ZLM_LineInterval);
                    }
                }
                else
                {
                    // Conversion failure.
                    return false;
                }

                // Assigned only when the flag was true, so with line feeds off the object's
                // interval keeps its previous value.
                gs1DataBarObject.LineInterval = lineInterval;
            }

            // Reached only when every present entry parsed and every correction scaling succeeded.
            return true;
        }
    }
}

#pragma warning restore 1591
