/*
 * Reads the composite human-readable settings of one barcode from a "BAR" section of the input
 * data and copies them onto an EANCodeObject, logging each value it cannot take as given. Each key
 * is optional: a missing key leaves the property as it was, a key whose text does not parse as an
 * int makes the method return false at once, and a parsed value outside the validator's range is
 * logged but still stored. The offsets and the line-feed settings are handled for every object.
 * The character, font, weight and correction keys depend on UseHumanReadable and Kind, which are
 * read from the object and so must already hold their final values. When the object uses its own
 * human-readable text, most of those keys are only reported as merged values. A false result can
 * leave the object partly updated, because keys read earlier have already been assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal partial class ZlmBarSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Returns true when every present key parsed, and when each scaled correction could be
        /// multiplied. Returns false at the first key that fails, without undoing assignments
        /// already made to eanCodeObject. The id builds the section key and also names the barcode
        /// in log messages.
        /// </summary>
        private bool ConvertEanCodeObjectCompositeHumanReadable(FileConversionContext context, int id, EANCodeObject eanCodeObject)
        {
            // Section name built from "BAR" and the barcode id; every key below is looked up in
            // this one section.
            var section = ConvertToKey("BAR", id);
            
            // HasEntry guards each key, so an absent setting keeps whatever value the object
            // already had, including its defaults.
            if (context.InputData.HasEntry(section, "C_BX"))
            {
                // A parse failure counts as bad input rather than an out-of-range value: the
                // method returns false instead of logging and going on.
                if (context.InputData.TryParse(section, "C_BX", out int value))
                {
                    // The allowed range comes from the property descriptor of
                    // CompositeTextOffsetX, so the check follows the bounds that property declares
                    // rather than a range written here.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CompositeTextOffsetX)), value))
                    {
                        // Logging does not prevent the assignment below. An out-of-range offset is
                        // reported with the barcode name, the human-readable group and the field
                        // label, then stored anyway.
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_BarcodeRelativeX);
                    }
                }
                else
                {
                    return false;
                }
                // Reached only after a successful parse, because the else branch returns; the
                // value is stored whether or not it was in range.
                eanCodeObject.CompositeTextOffsetX = value;
            }

            // Same pattern as C_BX, for the vertical offset. The two offsets are independent, so
            // one can be set while the other keeps its old value.
            if (context.InputData.HasEntry(section, "C_BY"))
            {
                if (context.InputData.TryParse(section, "C_BY", out int value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CompositeTextOffsetY)), value))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_BarcodeRelativeY);
                    }
                }
                else
                {
                    return false;
                }
                eanCodeObject.CompositeTextOffsetY = value;
            }
            
            #region LmCard7500
            // When UseHumanReadable is false, the file's character and correction settings are
            // applied to the object. When it is true, most of them are only reported.
            if (!eanCodeObject.UseHumanReadable)
            {
                // Character height, width and interval below follow the parse,
                // log-if-out-of-range, assign pattern used for the offsets.
                if (context.InputData.HasEntry(section, "C_BH"))
                {
                    if (context.InputData.TryParse(section, "C_BH", out int value))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CharHeight)), value))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_BarcodeCharHeight);
                        }
                    }
                    else
                    {
                        return false;
                    }
                    eanCodeObject.CharHeight = value;
                }
                // Character width is checked against the CharWidth descriptor and stored even when
                // out of range.
                if (context.InputData.HasEntry(section, "C_BW"))
                {
                    if (context.InputData.TryParse(section, "C_BW", out int value))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CharWidth)), value))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_CharWidth);
                        }
                    }
                    else
                    {
                        return false;
                    }
                    eanCodeObject.CharWidth = value;
                }
                // Character interval is handled the same way, using the CharInterval descriptor.
                if (context.InputData.HasEntry(section, "C_BC"))
                {
                    if (context.InputData.TryParse(section, "C_BC", out int value))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CharInterval)), value))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_CharInterval);
                        }
                    }
                    else
                    {
                        return false;
                    }
                    eanCodeObject.CharInterval = value;
                }

                // The font number goes through the object number converter's
                // ConvertFromFormerFontNumber instead of the range validator, so the stored font
                // is the converted number, not the file's.
                if (context.InputData.HasEntry(section, "C_BF"))
                {
                    // converted is assigned on both paths of the try/catch before it is stored;
                    // the parse-failure path returns first.
                    int converted;
                    if (context.InputData.TryParse(section, "C_BF", out int value))
                    {
                        try
                        {
                            // An ArgumentOutOfRangeException from the converter is caught below
                            // and turned into a log entry. Other exception types are not caught
                            // here and leave the method.
                            converted = GetObjectNumberConverter().ConvertFromFormerFontNumber(value);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // The current font is the fallback, so a number the converter rejects
                            // leaves the font unchanged rather than failing the conversion.
                            var oldValue = eanCodeObject.Font;
                            // The first argument set describes the setting in terms of the source
                            // file: barcode name, human-readable group and font label.
                            var oldFormatArgs = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_Font
                            };
                            // The second argument set describes the same setting in terms of the
                            // target object: its own indexed name, plus the category and display
                            // names read from the Font property.
                            var oldValueFormatArgs = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.Font),
                                PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.Font)
                            };
                            // Logged as InvalidValue with the rejected file number and the font
                            // that stays in effect. For example, if the converter rejects a file
                            // value of 99 while Font is 3, the entry carries 99 and 3, and 3 is
                            // kept.
                            context.Logger2.Add(FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                oldFormatArgs,
                                oldValueFormatArgs,
                                value,
                                oldValue));
                            // Assigning the old value lets the single assignment after the
                            // try/catch store either the converted font or the kept one.
                            converted = oldValue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    eanCodeObject.Font = converted;
                }

                // Bold weight is validated against the BoldWeight descriptor and stored even when
                // out of range.
                if (context.InputData.HasEntry(section, "C_BD"))
                {
                    if (context.InputData.TryParse(section, "C_BD", out int value))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.BoldWeight)), value))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_TextBoldWeight);
                        }
                    }
                    else
                    {
                        return false;
                    }
                    eanCodeObject.BoldWeight = value;
                }

                // Each of the three correction keys is multiplied by 10 before it is checked and
                // stored. A file value of 5 becomes 50, and 50 is what the validator sees and what
                // the property receives.
                if (context.InputData.HasEntry(section, "C_BPH"))
                {
                    if (context.InputData.TryParse(section, "C_BPH", out int value))
                    {
                        // If TryMultiply reports failure, the method returns false even though the
                        // text parsed, so a value that cannot be scaled is treated like an
                        // unparseable one.
                        if (!TryMultiply(value, 10, out int converted))
                        {
                            return false;
                        }
                        // The range check runs on the scaled value, so the property's bounds apply
                        // to the multiplied number, not to the file's.
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.HumanReadableLaserPowerOffset)), converted))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_PowerCor);
                        }
                        // Unlike the blocks above, the assignment sits inside the parse branch,
                        // but the effect is the same because the else branch returns.
                        eanCodeObject.HumanReadableLaserPowerOffset = converted;
                    }
                    else
                    {
                        return false;
                    }
                }
                // Scan speed correction, scaled by 10 and handled exactly like C_BPH.
                if (context.InputData.HasEntry(section, "C_BSH"))
                {
                    if (context.InputData.TryParse(section, "C_BSH", out int value))
                    {
                        if (!TryMultiply(value, 10, out int converted))
                        {
                            return false;
                        }
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.HumanReadableScanSpeedOffset)), converted))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_ScanSpeedCor);
                        }
                        eanCodeObject.HumanReadableScanSpeedOffset = converted;
                    }
                    else
                    {
                        return false;
                    }
                }                              
                // Pulse cycle correction, scaled by 10 like the other two; this block ends the
                // branch taken when UseHumanReadable is false.
                if (context.InputData.HasEntry(section, "C_BWH"))
                {
                    if (context.InputData.TryParse(section, "C_BWH", out int value))
                    {
                        if (!TryMultiply(value, 10, out int converted))
                        {
                            return false;
                        }
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.HumanReadablePulseCycleOffset)), converted))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_PulseCycleCor);
                        }
                        eanCodeObject.HumanReadablePulseCycleOffset = converted;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // With UseHumanReadable set, only GS1128 barcodes still take character height,
                // width and interval from the file. All other kinds report these keys without
                // applying them.
                if (eanCodeObject.Kind == BarcodeKind.GS1128)
                {
                    // Same handling as in the other branch: out-of-range values are logged and
                    // still stored.
                    if (context.InputData.HasEntry(section, "C_BH"))
                    {
                        if (context.InputData.TryParse(section, "C_BH", out int value))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CharHeight)), value))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                    Resources.ZLM_BarcodeHumanReadble2DInfo,
                                    Resources.ZLM_BarcodeCharHeight);
                            }
                        }
                        else
                        {
                            return false;
                        }
                        eanCodeObject.CharHeight = value;
                    }
                    // Character width for GS1128, logged if out of range and stored.
                    if (context.InputData.HasEntry(section, "C_BW"))
                    {
                        if (context.InputData.TryParse(section, "C_BW", out int value))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CharWidth)), value))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                    Resources.ZLM_BarcodeHumanReadble2DInfo,
                                    Resources.ZLM_CharWidth);
                            }
                        }
                        else
                        {
                            return false;
                        }
                        eanCodeObject.CharWidth = value;
                    }
                    // Character interval for GS1128, logged if out of range and stored.
                    if (context.InputData.HasEntry(section, "C_BC"))
                    {
                        if (context.InputData.TryParse(section, "C_BC", out int value))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.CharInterval)), value))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                    Resources.ZLM_BarcodeHumanReadble2DInfo,
                                    Resources.ZLM_CharInterval);
                            }
                        }
                        else
                        {
                            return false;
                        }
                        eanCodeObject.CharInterval = value;
                    }
                }
                else
                {
                    // For kinds other than GS1128, the file value is parsed but not assigned, so
                    // CharHeight keeps its current value.
                    if (context.InputData.HasEntry(section, "C_BH"))
                    {
                        if (context.InputData.TryParse(section, "C_BH", out int value))
                        {
                            // Source-side arguments naming the barcode, the human-readable group
                            // and the character height label.
                            var str = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_BarcodeCharHeight
                            };
                            // Target-side arguments naming the object and the category and display
                            // names of CharHeight.
                            var oldStr = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.CharHeight),
                                PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.CharHeight)
                            };
                            // The MergedValue entry records the file value and the value the
                            // object keeps. For example, a file value of 30 with CharHeight at 24
                            // logs 30 and 24 and leaves 24.
                            context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                                FileConversionResults.MergedValue,
                                str,
                                oldStr,
                                value,
                                eanCodeObject.CharHeight));
                        }
                        else
                        {
                            // A parse failure still fails the conversion, even though the value
                            // would not have been used.
                            return false;
                        }
                    }
                    // Character width follows the same report-only pattern as C_BH.
                    if (context.InputData.HasEntry(section, "C_BW"))
                    {
                        if (context.InputData.TryParse(section, "C_BW", out int value))
                        {
                            var str = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_CharWidth
                            };
                            var oldStr = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.CharWidth),
                                PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.CharWidth)
                            };
                            context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                                FileConversionResults.MergedValue,
                                str,
                                oldStr,
                                value,
                                eanCodeObject.CharWidth));
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // Character interval is also reported and not assigned.
                    if (context.InputData.HasEntry(section, "C_BC"))
                    {
                        if (context.InputData.TryParse(section, "C_BC", out int value))
                        {
                            var str = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                                Resources.ZLM_BarcodeHumanReadble2DInfo,
                                Resources.ZLM_CharInterval
                            };
                            var oldStr = new string[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.CharInterval),
                                PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.CharInterval)
                            };
                            context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                                FileConversionResults.MergedValue,
                                str,
                                oldStr,
                                value,
                                eanCodeObject.CharInterval));
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                // From here to the end of this branch, font, bold weight and the three corrections
                // are reported for every kind, GS1128 included, and are not assigned.
                if (context.InputData.HasEntry(section, "C_BF"))
                {
                    // Unlike the other branch, the font number is not passed through the converter
                    // here; the raw file number goes into the log.
                    if (context.InputData.TryParse(section, "C_BF", out int value))
                    {
                        var str = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_Font
                        };
                        var oldStr = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                            PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.Font),
                            PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.Font)
                        };
                        context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                            FileConversionResults.MergedValue,
                            str,
                            oldStr,
                            value,
                            eanCodeObject.Font));
                    }
                    else
                    {
                        return false;
                    }
                }
                // Bold weight is reported next to the object's current BoldWeight, which stays as
                // it is.
                if (context.InputData.HasEntry(section, "C_BD"))
                {
                    if (context.InputData.TryParse(section, "C_BD", out int value))
                    {
                        var str = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_TextBoldWeight
                        };
                        var oldStr = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                            PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.BoldWeight),
                            PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.BoldWeight)
                        };
                        context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                            FileConversionResults.MergedValue,
                            str,
                            oldStr,
                            value,
                            eanCodeObject.BoldWeight));
                    }
                    else
                    {
                        return false;
                    }
                }

                // The correction values are logged without the multiplication by 10. So the file
                // number in this entry is one tenth of what the other branch would check and
                // store, while the object value beside it is in the property's own units.
                if (context.InputData.HasEntry(section, "C_BPH"))
                {
                    if (context.InputData.TryParse(section, "C_BPH", out int value))
                    {
                        var str = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_PowerCor
                        };
                        var oldStr = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                            PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.HumanReadableLaserPowerOffset),
                            PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.HumanReadableLaserPowerOffset)
                        };
                        // Reports the file's power correction next to the
                        // HumanReadableLaserPowerOffset that stays in effect.
                        context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                            FileConversionResults.MergedValue,
                            str,
                            oldStr,
                            value,
                            eanCodeObject.HumanReadableLaserPowerOffset));
                    }
                    else
                    {
                        return false;
                    }
                }
                // Scan speed correction, reported unscaled and not applied.
                if (context.InputData.HasEntry(section, "C_BSH"))
                {
                    if (context.InputData.TryParse(section, "C_BSH", out int value))
                    {
                        var str = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_ScanSpeedCor
                        };
                        var oldStr = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                            PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.HumanReadableScanSpeedOffset),
                            PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.HumanReadableScanSpeedOffset)
                        };
                        context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                            FileConversionResults.MergedValue,
                            str,
                            oldStr,
                            value,
                            eanCodeObject.HumanReadableScanSpeedOffset));
                    }
                    else
                    {
                        return false;
                    }
                }
                // Pulse cycle correction, reported unscaled and not applied.
                if (context.InputData.HasEntry(section, "C_BWH"))
                {
                    if (context.InputData.TryParse(section, "C_BWH", out int value))
                    {
                        var str = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_PulseCycleCor
                        };
                        var oldStr = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                            PropertyNameHelper.GetCategoryName<int>(() => eanCodeObject.HumanReadablePulseCycleOffset),
                            PropertyNameHelper.GetDisplayName<int>(() => eanCodeObject.HumanReadablePulseCycleOffset)
                        };
                        context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                            FileConversionResults.MergedValue,
                            str,
                            oldStr,
                            value,
                            eanCodeObject.HumanReadablePulseCycleOffset));
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            #endregion

            // The line-feed flag is read for every object, whichever branch ran above.
            if (context.InputData.HasEntry(section, "C_BN"))
            {
                if (context.InputData.TryParse(section, "C_BN", out int value))
                {

                    // What IsBoolean accepts is decided by the validator. A value it rejects is
                    // replaced by 1 rather than failing the conversion.
                    if (!context.Validator.IsBoolean(value))
                    {
                        // The replacement turns line feeds on. For example, if the validator
                        // rejects a file value of 7, the entry logs 7 and 1 as InvalidValue, and
                        // IsInsertLineFeeds becomes true.
                        var newValue = 1;
                        var str = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_BarcodeLineFeed
                        };
                        var oldStr = new string[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                            PropertyNameHelper.GetCategoryName<bool>(() => eanCodeObject.IsInsertLineFeeds),
                            PropertyNameHelper.GetDisplayName<bool>(() => eanCodeObject.IsInsertLineFeeds)
                        };
                        context.Logger2.Add(FileConversionLog.Create( //easier to notify than to log out of range
                            FileConversionResults.InvalidValue,
                            str,
                            oldStr,
                            value,
                            newValue));
                        // Overwriting value lets the single assignment after the if/else handle
                        // both the accepted case and the replaced one.
                        value = newValue;
                    }
                }
                else
                {
                    return false;
                }
                // Only exactly 1 turns the flag on; any other value that passed IsBoolean sets it
                // to false.
                eanCodeObject.IsInsertLineFeeds = value == 1;
            }
            // IsInsertLineFeeds is read after the C_BN block, so a flag just set from the file
            // decides whether C_BL is read; when C_BN is absent, the object's existing flag
            // decides. With line feeds off, C_BL is skipped without being parsed, so even
            // unparseable text there does not fail the conversion.
            if (eanCodeObject.IsInsertLineFeeds && context.InputData.HasEntry(section, "C_BL"))
            {
                if (context.InputData.TryParse(section, "C_BL", out int value))
                {
                    // Line interval uses the same log-and-store rule as the other ranged values.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, nameof(eanCodeObject.LineInterval)), value))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
                            Resources.ZLM_BarcodeHumanReadble2DInfo,
                            Resources.ZLM_LineInterval);
                    }
                }
                else
                {
                    return false;
                }
                eanCodeObject.LineInterval = value;
            }

            // Reached only when every present key parsed. Out-of-range, unmappable and merged
            // values are reported through Logger2 and do not change the result.
            return true;
        }
    }
}
