/*
 * Converts barcode sections of ZLM input into marking objects: the two-dimensional pattern
 * settings of a DataMatrix object, and the full property set of an EAN-code object. Both methods
 * read entries stored under the "BAR" key for one barcode id from context.InputData, check values
 * with context.Validator, report problems through context.Logger2 and write results straight into
 * the object they are given. An entry that is present but fails to parse makes the method return
 * false and stops the conversion part way, leaving already assigned properties on the object. Most
 * other problems are logged, and the value is then either kept or replaced with a default. The EAN
 * method hands composite data to ConvertEanCodeObjectComposite only after every other property has
 * been set.
 */
namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    using System;
    using System.Linq;
    using LmCore.MarkingData;
    using LmCore.Utility;
    using LmData;

    internal partial class ZlmBarSectionConverter
    {
        /// <summary>
        /// Fills the quiet zone, mark module, space module and border pattern settings of
        /// dataMatrixObject from the "C&lt;n&gt;" sub-entries of the barcode section, then derives
        /// the quiet-zone fill type. Returns false as soon as one pattern fails to convert; unknown
        /// pattern ids are logged and skipped rather than failing the call.
        /// </summary>
        private bool ConvertDataMatrixPatternSettings(FileConversionContext context, int barcodeId, DataMatrixObject dataMatrixObject)
        {
            // Every lookup below uses this section key, so the pattern entries found are those of
            // this barcode id only.
            var baseKey = ConvertToKey("BAR", barcodeId);
            // The regular expression accepts only names that are a capital C followed by one or
            // more digits, such as "C0" or "C12". Names like "C", "CX" or "C1a" are not returned
            // and are never reported.
            var patternEntryKeys = context.InputData.FindEntries(baseKey, "^C\\d+$");
            // Entries are handled in the order FindEntries returns them. Each pattern id maps to
            // its own setting, so the order only matters for which failure stops the loop first.
            foreach (var entry in patternEntryKeys)
            {
                // Takes the numeric part after the "C" prefix, so an entry named "C2" gives
                // pattern id 2.
                var patternId = ConvertToId("C", entry);
                // Ids outside the list of allowed DataMatrix pattern entries are reported as an
                // invalid format and skipped, so one unknown entry does not abort the barcode.
                if (!ZlmFileDefinitions.DataMatrixPatternEntryIds.Contains(patternId))
                {
                    // The log entry names the target object by its kind's display name and its ID,
                    // and names the source by barcode number and pattern number.
                    var kindName = EnumHelper.GetDisplayName(dataMatrixObject.Kind);
                    var categoryName = FileConversionLogFormatter.FormatIndexedName(kindName, dataMatrixObject.ID);
                    // The "\\t" literal is a backslash followed by the letter t, so this removes
                    // that two-character sequence from the resource text, not a tab character.
                    var itemName = LmData.Properties.Resources.BarcodePatternCat.Replace("\\t", string.Empty);
                    // Logged as InvalidFormat with two name arrays: the ZLM-side location and the
                    // object-side location.
                    context.Logger2.Add(
                        FileConversionLog.Create(
                            FileConversionResults.InvalidFormat,
                            new[]
                            {
                                FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, barcodeId),
                                FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_BarcodePattern, patternId)
                            },
                            new[] { categoryName, itemName }));
                    // Continues with the next entry; nothing on the object changes for a skipped
                    // id.
                    continue;
                }

                // Stays null for an id that passed the list check above but is not 0 to 3, which
                // sends the loop to the return false below.
                TwoDimCodePatternSetting twoDimCodePatternSetting = null;
                var patternName = string.Empty;
                var patternPropertyName = string.Empty;
                // Ids 0, 1, 2 and 3 select the quiet zone, mark module, space module and border,
                // each with its own resource name for the log and the display name of its matching
                // pattern code property.
                if (patternId == 0)
                {
                    twoDimCodePatternSetting = dataMatrixObject.QuietZone;
                    patternName = Properties.Resources.ZLM_BarcodeQuietZone;
                    patternPropertyName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.QuietZonePatternCode);
                }
                else if (patternId == 1)
                {
                    twoDimCodePatternSetting = dataMatrixObject.MarkModule;
                    patternName = Properties.Resources.ZLM_BarcodeMarkModule;
                    patternPropertyName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.MarkModulePatternCode);
                }
                else if (patternId == 2)
                {
                    twoDimCodePatternSetting = dataMatrixObject.SpaceModule;
                    patternName = Properties.Resources.ZLM_BarcodeSpaceModule;
                    patternPropertyName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.SpaceModulePatternCode);
                }
                else if (patternId == 3)
                {
                    twoDimCodePatternSetting = dataMatrixObject.Border;
                    patternName = Properties.Resources.ZLM_BarcodeBorder;
                    patternPropertyName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.BorderPatternCode);
                }

                // A null setting covers both an allowed id that has no branch here and a selected
                // property that is itself null.
                if (twoDimCodePatternSetting != null)
                {
                    // The names are passed along so that any problem logged inside
                    // ConvertTwoDimCodePattern points to the right pattern and property.
                    if (!this.ConvertTwoDimCodePattern(context, barcodeId, patternId, twoDimCodePatternSetting, patternName, patternPropertyName))
                    {
                        return false;
                    }
                }
                else
                {
                    // Fails the whole barcode, unlike the unknown-id case above, which only logs
                    // and skips.
                    return false;
                }
            }

            // Runs after all patterns have been applied, so the enabled flags it reads include
            // changes made by ConvertTwoDimCodePattern. When the space module is not enabled,
            // QuietZoneFillType is left as it was.
            if (dataMatrixObject.SpaceModuleEnabled)
            {
                // For example, space module enabled with quiet zone and mark module both disabled
                // gives LightModule; if either of the other two is enabled the fill type becomes
                // None.
                var isSpaceModuleOnly = !dataMatrixObject.QuietZoneEnabled && !dataMatrixObject.MarkModuleEnabled;
                dataMatrixObject.QuietZoneFillType = isSpaceModuleOnly ? TwoDimCodeQuietZoneFill.LightModule : TwoDimCodeQuietZoneFill.None;
            }

            // Also reached when no "C<n>" entry exists at all, which still applies the fill-type
            // rule above.
            return true;
        }

        /// <summary>
        /// Converts one EAN-code barcode section into eanCodeObject, entry by entry. Each entry is
        /// optional: a missing key leaves the property unchanged, while a key whose value fails to
        /// parse makes the method return false. Properties set before a failing entry stay on the
        /// object.
        /// </summary>
        private bool ConvertEanCodeObject(FileConversionContext context, int id, EANCodeObject eanCodeObject)
        {
            // Shared section key for every entry read in this method.
            var key = ConvertToKey("BAR", id);

            // Process X Position
            if (context.InputData.HasEntry(key, "X"))
            {
                // A present "X" that does not parse as an int returns false; an absent "X" keeps
                // the existing PositionX.
                if (context.InputData.TryParse(key, "X", out int positionX))
                {
                    // The allowed range comes from the property descriptor of PositionX, so the
                    // limits are those declared on the object model rather than in this converter.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(TwoDimBarcodeObject.PositionX)), positionX))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_XPos);
                    }

                    // The value is stored even when it was logged as out of range; X, Y, height,
                    // widths and offsets all follow this log-and-keep rule.
                    eanCodeObject.PositionX = positionX;
                }
                else
                {
                    return false;
                }
            }

            // Process Y Position
            if (context.InputData.HasEntry(key, "Y"))
            {
                if (context.InputData.TryParse(key, "Y", out int positionY))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(TwoDimBarcodeObject.PositionY)), positionY))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_YPos);
                    }

                    eanCodeObject.PositionY = positionY;
                }
                else
                {
                    return false;
                }
            }

            // Process Anlge
            if (context.InputData.HasEntry(key, "A"))
            {
                // Parsing and TryMultiply with factor 10 must both succeed. For example, a ZLM
                // angle of 45 is stored as 450 when the multiplication succeeds; if TryMultiply
                // reports failure, the barcode fails.
                if (context.InputData.TryParse(key, "A", out int angle) && TryMultiply(angle, 10, out int scaledAngle))
                {
                    // Assigned before the range check, so a rejected angle still remains on the
                    // object after the method returns false.
                    eanCodeObject.Angle = scaledAngle;
                    // Unlike the other numeric entries, an out-of-range angle fails the conversion
                    // instead of being logged and kept.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(TwoDimBarcodeObject.Angle)), scaledAngle))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Process Data
            var codeData = this.BuildCodeData(context, key, "L", 2);

            // Category and display names are computed up front for the log entries ConvertCodeData
            // may write.
            var dataCategory = PropertyNameHelper.GetCategoryName(() => eanCodeObject.Data);
            var dataName = PropertyNameHelper.GetDisplayName(() => eanCodeObject.Data);
            // Data is assigned on every call, whether or not any "L" entries were found, and this
            // step has no early return.
            eanCodeObject.Data = this.ConvertCodeData(
                codeData,
                context.Logger2,
                new[]
                {
                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                    Properties.Resources.ZLM_BarcodeCodeData
                },
                new[] { FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID), dataCategory, dataName });

            // Process Invert
            if (context.InputData.HasEntry(key, "I"))
            {
                // Same pattern for the three flags "I", "C" and "BT": parse the int, replace a
                // non-boolean value with a logged default, then treat only 1 as true.
                if (context.InputData.TryParse(key, "I", out int invert))
                {
                    // A rejected value is logged as InvalidValue, and the log records both the
                    // value read and the default used instead.
                    if (!context.Validator.IsBoolean(invert))
                    {
                        // The invert default is 0, so a rejected value such as 5 turns inversion
                        // off.
                        var defaultInvert = 0;
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeInvert
                                },
                                new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                    PropertyNameHelper.GetCategoryName(() => eanCodeObject.Invert),
                                    PropertyNameHelper.GetDisplayName(() => eanCodeObject.Invert)
                                },
                                invert,
                                defaultInvert));
                        // Overwrites the rejected input so the assignment below sees the default.
                        invert = defaultInvert;
                    }

                    // After validation the value is 0 or 1 unless the validator accepts other
                    // values, and only 1 gives true.
                    eanCodeObject.Invert = invert == 1;
                }
                else
                {
                    return false;
                }
            }

            // Process UseCheckChar
            if (context.InputData.HasEntry(key, "C"))
            {
                if (context.InputData.TryParse(key, "C", out int useCheckChar))
                {
                    if (!context.Validator.IsBoolean(useCheckChar))
                    {
                        // The check-character default is also 0, so a rejected value disables the
                        // check character.
                        var defaultUseCheckChar = 0;
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeCheckChar
                                },
                                new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                    PropertyNameHelper.GetCategoryName(() => eanCodeObject.UseCheckChar),
                                    PropertyNameHelper.GetDisplayName(() => eanCodeObject.UseCheckChar)
                                },
                                useCheckChar,
                                defaultUseCheckChar));
                        useCheckChar = defaultUseCheckChar;
                    }

                    // A parse failure of "C" returns false below, before any later property such
                    // as height is read.
                    eanCodeObject.UseCheckChar = useCheckChar == 1;
                }
                else
                {
                    return false;
                }
            }

            // Process Height
            if (context.InputData.HasEntry(key, "H"))
            {
                // Height, narrow element width and quiet-to-narrow ratio are validated against
                // descriptors taken from OneDimBarcodeObject, not from BarcodeObject.
                if (context.InputData.TryParse(key, "H", out int height))
                {
                    // Out-of-range height is logged under the barcode name and stored anyway.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((OneDimBarcodeObject)eanCodeObject, nameof(OneDimBarcodeObject.Height)), height))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_BarcodeHeight);
                    }

                    eanCodeObject.Height = height;
                }
                else
                {
                    return false;
                }
            }

            // Process NarrowW
            if (context.InputData.HasEntry(key, "W"))
            {
                if (context.InputData.TryParse(key, "W", out int narrowW))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((OneDimBarcodeObject)eanCodeObject, nameof(OneDimBarcodeObject.NarrowElementWidth)), narrowW))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_BarcodeNarrowElement);
                    }

                    eanCodeObject.NarrowElementWidth = narrowW;
                }
                else
                {
                    return false;
                }
            }

            // Process QuietNarrowRatio
            if (context.InputData.HasEntry(key, "Q"))
            {
                if (context.InputData.TryParse(key, "Q", out int quietRatio))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((OneDimBarcodeObject)eanCodeObject, nameof(OneDimBarcodeObject.QuietNarrowRatio)), quietRatio))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_BarcodeQuietNarrowRatio);
                    }

                    eanCodeObject.QuietNarrowRatio = quietRatio;
                }
                else
                {
                    return false;
                }
            }

            // Process LaserPowerOffset
            if (context.InputData.HasEntry(key, "PH"))
            {
                // The laser power, scan speed and pulse cycle offsets are each parsed and then
                // passed to TryMultiply with factor 10 before the range check, so the check runs
                // on the scaled value. For example, an input of 3 is checked and stored as 30.
                if (context.InputData.TryParse(key, "PH", out int laserPowerCor) && TryMultiply(laserPowerCor, 10, out int scaledLaserPowerCor))
                {
                    // The range comes from MarkingObjectBase, so these three offsets share limits
                    // with other marking objects.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((MarkingObjectBase)eanCodeObject, nameof(MarkingObjectBase.LaserPowerOffset)), scaledLaserPowerCor))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_PowerCor);
                    }

                    // Kept even when out of range, unlike the angle.
                    eanCodeObject.LaserPowerOffset = scaledLaserPowerCor;
                }
                else
                {
                    return false;
                }
            }

            // Process ScanSpeedOffset
            if (context.InputData.HasEntry(key, "SH"))
            {
                // Same scaling and log-and-keep rule as the laser power offset.
                if (context.InputData.TryParse(key, "SH", out int scanSpeedCor) && TryMultiply(scanSpeedCor, 10, out int scaledScanSpeedCor))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((MarkingObjectBase)eanCodeObject, nameof(MarkingObjectBase.ScanSpeedOffset)), scaledScanSpeedCor))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_ScanSpeedCor);
                    }

                    eanCodeObject.ScanSpeedOffset = scaledScanSpeedCor;
                }
                else
                {
                    return false;
                }
            }

            // Process PulseCycleOffset
            if (context.InputData.HasEntry(key, "WH"))
            {
                // Same scaling and log-and-keep rule as the laser power offset.
                if (context.InputData.TryParse(key, "WH", out int pulseCycleCor) && TryMultiply(pulseCycleCor, 10, out int scaledPulseCycleCor))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((MarkingObjectBase)eanCodeObject, nameof(MarkingObjectBase.PulseCycleOffset)), scaledPulseCycleCor))
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                            Properties.Resources.ZLM_PulseCycleCor);
                    }

                    eanCodeObject.PulseCycleOffset = scaledPulseCycleCor;
                }
                else
                {
                    return false;
                }
            }

            // Process UseHumanReadable
            if (context.InputData.HasEntry(key, "BT"))
            {
                // Read before the human-readable block below, because that block is entered only
                // when the resulting flag is true.
                if (context.InputData.TryParse(key, "BT", out int useHumanReadable))
                {
                    if (!context.Validator.IsBoolean(useHumanReadable))
                    {
                        // Unlike invert and check character, the human-readable default is 1, so a
                        // rejected value turns the printed text on.
                        var defaultUseHumanReadable = 1;
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeHumanReadable
                                },
                                new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                    PropertyNameHelper.GetCategoryName(() => eanCodeObject.UseHumanReadable),
                                    PropertyNameHelper.GetDisplayName(() => eanCodeObject.UseHumanReadable)
                                },
                                useHumanReadable,
                                defaultUseHumanReadable));
                        useHumanReadable = defaultUseHumanReadable;
                    }

                    // If "BT" is absent, the flag already on the object decides whether the text
                    // entries below are read.
                    eanCodeObject.UseHumanReadable = useHumanReadable == 1;
                }
                else
                {
                    return false;
                }
            }

            // Process other human readable info
            if (eanCodeObject.UseHumanReadable)
            {
                // For objects whose Kind is Code93, the text offset, size and spacing entries are
                // ignored even if present, while font, bold weight and the human-readable offsets
                // are still read.
                if (eanCodeObject.Kind != BarcodeKind.Code93)
                {
                    // Process TextOffsetX
                    if (context.InputData.HasEntry(key, "BX"))
                    {
                        // The five entries in this group log out-of-range values with a three-part
                        // name: barcode, human-readable info and the specific item.
                        if (context.InputData.TryParse(key, "BX", out int textOffsetX))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.TextOffsetX)), textOffsetX))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                    Properties.Resources.ZLM_BarcodeRelativeX);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        // Reached only after a successful parse, because the else branch returns,
                        // and the value is stored even when logged as out of range.
                        eanCodeObject.TextOffsetX = textOffsetX;
                    }

                    // Process TextOffsetY
                    if (context.InputData.HasEntry(key, "BY"))
                    {
                        if (context.InputData.TryParse(key, "BY", out int textOffsetY))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.TextOffsetY)), textOffsetY))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                    Properties.Resources.ZLM_BarcodeRelativeY);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        eanCodeObject.TextOffsetY = textOffsetY;
                    }

                    // Process CharHeight
                    if (context.InputData.HasEntry(key, "BH"))
                    {
                        if (context.InputData.TryParse(key, "BH", out int charHeight))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.CharHeight)), charHeight))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                    Properties.Resources.ZLM_BarcodeCharHeight);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        eanCodeObject.CharHeight = charHeight;
                    }

                    // Process CharWidth
                    if (context.InputData.HasEntry(key, "BW"))
                    {
                        if (context.InputData.TryParse(key, "BW", out int charWidth))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.CharWidth)), charWidth))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                    Properties.Resources.ZLM_CharWidth);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        eanCodeObject.CharWidth = charWidth;
                    }

                    // Process CharInterval
                    if (context.InputData.HasEntry(key, "BC"))
                    {
                        if (context.InputData.TryParse(key, "BC", out int charInterval))
                        {
                            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.CharInterval)), charInterval))
                            {
                                context.Logger2.LogOutOfRange(
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                    Properties.Resources.ZLM_CharInterval);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        eanCodeObject.CharInterval = charInterval;
                    }
                }

                // Process Font
                if (context.InputData.HasEntry(key, "BF"))
                {
                    // Declared without a value because each path that leaves this block either
                    // assigns it or returns false.
                    int font;
                    // The ZLM file stores a former font number, which is converted to the current
                    // font number below.
                    if (context.InputData.TryParse(key, "BF", out int fontNumber))
                    {
                        try
                        {
                            // An ArgumentOutOfRangeException from the converter is the signal that
                            // the font number has no current equivalent.
                            font = this.GetObjectNumberConverter().ConvertFromFormerFontNumber(fontNumber);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // The fallback is the font already on the object, so an unknown number
                            // leaves Font unchanged apart from the log entry.
                            var defaultFont = eanCodeObject.Font;
                            context.Logger2.Add(
                                FileConversionLog.Create(
                                    FileConversionResults.InvalidValue,
                                    new[]
                                    {
                                        FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                        Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                        Properties.Resources.ZLM_Font
                                    },
                                    new[]
                                    {
                                        FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                        PropertyNameHelper.GetCategoryName(() => eanCodeObject.Font),
                                        PropertyNameHelper.GetDisplayName(() => eanCodeObject.Font)
                                    },
                                    fontNumber,
                                    defaultFont));
                            // Other exception types are not caught here and pass out of this
                            // method.
                            font = defaultFont;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // Assigns either the converted number or the unchanged current font.
                    eanCodeObject.Font = font;
                }

                // Process BoldWeight
                if (context.InputData.HasEntry(key, "BD"))
                {
                    if (context.InputData.TryParse(key, "BD", out int boldWeight))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.BoldWeight)), boldWeight))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                Properties.Resources.ZLM_TextBoldWeight);
                        }
                    }
                    else
                    {
                        return false;
                    }

                    eanCodeObject.BoldWeight = boldWeight;
                }

                // Process HumanReadableLaserPowerOffset
                if (context.InputData.HasEntry(key, "BPH"))
                {
                    // The scaled offsets for the human-readable text use BarcodeObject
                    // descriptors, so their limits can differ from those of the bar offsets above.
                    if (context.InputData.TryParse(key, "BPH", out int bLaserPowerCor) && TryMultiply(bLaserPowerCor, 10, out int scaledBLaserPowerCor))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.HumanReadableLaserPowerOffset)), scaledBLaserPowerCor))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                Properties.Resources.ZLM_PowerCor);
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // Assigned after the if/else; the else returns, so only successfully parsed
                    // and scaled values get here.
                    eanCodeObject.HumanReadableLaserPowerOffset = scaledBLaserPowerCor;
                }

                // Process HumanReadableScanSpeedOffset
                if (context.InputData.HasEntry(key, "BSH"))
                {
                    if (context.InputData.TryParse(key, "BSH", out int bScanSpeedCor) && TryMultiply(bScanSpeedCor, 10, out int scaledBScanSpeedCor))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.HumanReadableScanSpeedOffset)), scaledBScanSpeedCor))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                Properties.Resources.ZLM_ScanSpeedCor);
                        }
                    }
                    else
                    {
                        return false;
                    }

                    eanCodeObject.HumanReadableScanSpeedOffset = scaledBScanSpeedCor;
                }

                // Process HumanReadablePulseCycleOffset
                if (context.InputData.HasEntry(key, "BWH"))
                {
                    if (context.InputData.TryParse(key, "BWH", out int bPulseCycleCor) && TryMultiply(bPulseCycleCor, 10, out int scaledBPulseCycleCor))
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor((BarcodeObject)eanCodeObject, nameof(BarcodeObject.HumanReadablePulseCycleOffset)), scaledBPulseCycleCor))
                        {
                            context.Logger2.LogOutOfRange(
                                FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                Properties.Resources.ZLM_BarcodeHumanReadbleInfo,
                                Properties.Resources.ZLM_PulseCycleCor);
                        }
                    }
                    else
                    {
                        return false;
                    }

                    eanCodeObject.HumanReadablePulseCycleOffset = scaledBPulseCycleCor;
                }
            }

            // Composite data is converted last, and only when IsComposite is true, so it sees
            // every property set above; its failure fails the whole barcode.
            if (eanCodeObject.IsComposite && !this.ConvertEanCodeObjectComposite(context, id, eanCodeObject))
            {
                return false;
            }

            // True means every present entry parsed. Values may still have been logged as out of
            // range or replaced by defaults.
            return true;
        }
    }
}
