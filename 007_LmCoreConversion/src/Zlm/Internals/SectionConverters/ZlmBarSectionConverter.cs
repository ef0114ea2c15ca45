/*
 * Converts one bar section of a ZLM input file into a two-dimensional barcode model.
 * ConvertDataMatrixObject reads the section named from the barcode id one key at a time. It checks
 * each value through context.Validator, writes it onto the DataMatrixObject and records
 * out-of-range or invalid values in context.Logger2. ConvertTwoDimCodePattern does the same for
 * one numbered pattern entry of a TwoDimCodePatternSetting. Both return false as soon as a present
 * value fails to parse or a scaled value overflows, and properties already written stay on the
 * object; keys absent from the section leave the target property as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using LmCore.MarkingData;
using LmCore.Utility;

using Resources = LmCore.Conversion.Properties.Resources;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal partial class ZlmBarSectionConverter : ZlmSectionConverter
    {
        private IDictionary<int, BarcodeKind> dictSupportedBarcodeModels;
        private IDictionary<int, Dictionary<int, string>> dictUnsupportedBarcodeModels;

        /// <summary>
        /// Fills patternSetting from the pattern-indexed keys of bar section barcodeId: first the
        /// pattern code, then the laser power, scan speed and pulse cycle offsets, each read only
        /// when its key exists. Returns false when a present value fails to parse or its times-ten
        /// scaling overflows. Returns true early when the code is 0, skipping the offsets.
        /// oldPatternName and newPatternCodeName are used only to label log entries.
        /// </summary>
        private bool ConvertTwoDimCodePattern(FileConversionContext context, int barcodeId, int patternId, TwoDimCodePatternSetting patternSetting, string oldPatternName, string newPatternCodeName)
        {
            bool isParseSuccessful;

            // Both keys come from ConvertToKey with an index, so barcodeId selects the section and
            // patternId selects which pattern's entries inside that section are read.
            string barSectionName = ConvertToKey(ZlmFileKeys.BarSection, barcodeId);
            string patternKey = ConvertToKey(ZlmFileKeys.Bar.TwoDimPatternCode, patternId);

            // When the code key is absent, Enabled and PatternCode keep their current values and
            // conversion goes straight on to the offsets.
            if (context.InputData.HasEntry(barSectionName, patternKey))
            {
                int patternCode = 0;

                // SJISコードでコードが指定されているため、JISに変換する
                isParseSuccessful = context.InputData.TryGetInt32(barSectionName, patternKey, out patternCode, 16);
                // A code that fails to parse aborts the pattern before anything on patternSetting
                // has been changed.
                if (isParseSuccessful == false)
                {
                    return false;
                }

                // A code of 0 marks the pattern as unused: it is stored as 0 and disabled, and the
                // method returns at once, so this pattern's power, speed and pulse cycle entries
                // are never read.
                if (patternCode == 0)
                {
                    patternSetting.PatternCode = patternCode;
                    patternSetting.Enabled = false;
                    return true;
                }

                patternSetting.Enabled = true;

                // Any nonzero code enables the pattern and stores the JIS form returned by
                // StringHelper.ConvertSJIStoJIS; a result of 0 is treated as an invalid code.
                patternSetting.PatternCode = StringHelper.ConvertSJIStoJIS(patternCode);
                if (patternSetting.PatternCode == 0)
                {
                    // 不適切な値として取り込み
                    TwoDimBarcodeObject tempScanobject = patternSetting.Parent as TwoDimBarcodeObject;
                    // The log entry is named from the owning object's kind and ID, so a parent
                    // that is not a TwoDimBarcodeObject throws instead of logging, while the
                    // pattern stays enabled with code 0.
                    if (tempScanobject != null)
                    {
                        string categoryName1 = tempScanobject.Kind.GetDisplayName();
                        int id = tempScanobject.ID;
                        string categoryName2 = FileConversionLogFormatter.FormatIndexedName(categoryName1, id);

                        // Logs the source code value next to the 0 that was stored; conversion
                        // then continues, and the method can still return true.
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, barcodeId), oldPatternName, Resources.ZLM_BarcodePatternCode },
                            new string[] { categoryName2, newPatternCodeName },
                            patternCode,
                            patternSetting.PatternCode));
                    }
                    else
                    {
                        throw new ArgumentException("Unknown TwoDimBarcodeObject");
                    }
                }
            }

            // The three offset entries follow the same steps: parse, multiply by 10 through
            // TryMultiply, check the scaled value against the range of the target property, log
            // when it falls outside, and store the scaled value either way.
            string barPKey = ConvertToKey(ZlmFileKeys.Bar.TwoDimPower, patternId);

            if (context.InputData.HasEntry(barSectionName, barPKey))
            {
                int power;
                isParseSuccessful = context.InputData.TryParse(barSectionName, barPKey, out power);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    int powerOffsetMultiplyResult;
                    // Scaling example: a file value of 3 becomes 30 and -2 becomes -20; a product
                    // that does not fit in an int makes TryMultiply fail, and the method returns
                    // false.
                    if (!TryMultiply(power, 10, out powerOffsetMultiplyResult))
                    {
                        return false;
                    }

                    // The range is taken from the property descriptor named by this string, so the
                    // string must match the LaserPowerOffset property name on patternSetting.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(patternSetting, "LaserPowerOffset"), powerOffsetMultiplyResult))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, barcodeId), oldPatternName, Resources.ZLM_PowerCor });
                    }

                    // An out-of-range value is only logged; it is still assigned exactly as
                    // scaled.
                    patternSetting.LaserPowerOffset = powerOffsetMultiplyResult;
                }
            }

            string barSKey = ConvertToKey(ZlmFileKeys.Bar.TwoDimScanSpeed, patternId);

            if (context.InputData.HasEntry(barSectionName, barSKey))
            {
                int speed;
                isParseSuccessful = context.InputData.TryParse(barSectionName, barSKey, out speed);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    int scanSpeedOffsetMultiplyResult;
                    if (!TryMultiply(speed, 10, out scanSpeedOffsetMultiplyResult))
                    {
                        return false;
                    }

                    // Same scaling and logging as the power offset, checked against the range of
                    // ScanSpeedOffset.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(patternSetting, "ScanSpeedOffset"), scanSpeedOffsetMultiplyResult))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, barcodeId), oldPatternName, Resources.ZLM_ScanSpeedCor });
                    }

                    patternSetting.ScanSpeedOffset = scanSpeedOffsetMultiplyResult;
                }
            }

            string barWKey = ConvertToKey(ZlmFileKeys.Bar.TwoDimPulseCycle, patternId);

            if (context.InputData.HasEntry(barSectionName, barWKey))
            {
                int priod;
                // Pulse cycle is handled exactly like power and speed, checked against the range
                // of PulseCycleOffset.
                isParseSuccessful = context.InputData.TryParse(barSectionName, barWKey, out priod);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    int pulseCycleOffsetMultiplyResult;
                    if (!TryMultiply(priod, 10, out pulseCycleOffsetMultiplyResult))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(patternSetting, "PulseCycleOffset"), pulseCycleOffsetMultiplyResult))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, barcodeId), oldPatternName, Resources.ZLM_PulseCycleCor });
                    }

                    patternSetting.PulseCycleOffset = pulseCycleOffsetMultiplyResult;
                }
            }

            // Reaching here means every present entry parsed and scaled; range problems have been
            // logged but do not change the result.
            return true;
        }

        /// <summary>
        /// Reads bar section id into dataMatrixObject in a fixed order: position, angle, symbol
        /// size, mode, module pitches, quiet cells, the human-readable text block, then code data.
        /// Returns false on the first present value that fails to parse or overflows when scaled,
        /// and also when the scaled angle is out of range. Fields set before that point remain set
        /// on the object.
        /// </summary>
        private bool ConvertDataMatrixObject(FileConversionContext context, int id, DataMatrixObject dataMatrixObject)
        {
            bool isParseSuccessful = true;

            string barSectionName = ConvertToKey(ZlmFileKeys.BarSection, id);

            // Positions are stored as read, with no scaling; an out-of-range value is logged and
            // still stored.
            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.PositionX))
            {
                int positionX;
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.PositionX, out positionX);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "PositionX"), positionX))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_XPos });
                    }

                    dataMatrixObject.PositionX = positionX;
                }
            }

            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.PositionY))
            {
                int positionY;
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.PositionY, out positionY);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "PositionY"), positionY))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_YPos });
                    }

                    dataMatrixObject.PositionY = positionY;
                }
            }

            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.Angle))
            {
                int formerAngle;
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.Angle, out formerAngle);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    // The angle is multiplied by 10, so 45 in the file becomes 450, and an
                    // overflowing product returns false.
                    int newAngle;
                    if (!TryMultiply(formerAngle, 10, out newAngle))
                    {
                        return false;
                    }

                    // Angle is written before its range check, and an out-of-range angle ends the
                    // conversion with false, with that value already on the object, instead of
                    // only being logged like the other ranged values here.
                    dataMatrixObject.Angle = newAngle;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "Angle"), newAngle))
                    {
                        return false;
                    }
                }
            }

            // Lines and columns default to 0 when their keys are absent, so a section lacking both
            // looks up the pair (0, 0).
            int formerColumns = 0;
            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.DataMatrixColumns))
            {
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.DataMatrixColumns, out formerColumns);
                if (isParseSuccessful == false)
                {
                    return false;
                }
            }

            int formerLines = 0;
            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.DataMatrixLines))
            {
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.DataMatrixLines, out formerLines);
                if (isParseSuccessful == false)
                {
                    return false;
                }
            }

            int symbolSize;
            // The symbol size is looked up by the pair (lines, columns), lines first, in a
            // dictionary field of this partial class.
            if (this.datamatrixSymbolSizeDictionary.TryGetValue(Tuple.Create(formerLines, formerColumns), out symbolSize))
            {
                dataMatrixObject.SymbolSize = symbolSize;
            }
            else
            {
                // A pair with no entry leaves SymbolSize unchanged and logs the merged
                // lines-and-columns value against that unchanged size; conversion continues.
                var categories = new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeSymbolSize };
                var categoryName1 = PropertyNameHelper.GetCategoryName(() => dataMatrixObject.SymbolSize);
                var displayName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.SymbolSize);
                var categoryName2 = FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID);
                var names = new string[] { categoryName2, categoryName1, displayName };
                context.Logger2.Add(FileConversionLog.Create(
                    FileConversionResults.InvalidValue,
                    categories,
                    names,
                    FileConversionLogFormatter.FormatMergedValues(formerLines, formerColumns),
                    dataMatrixObject.SymbolSize));
            }

            // Only plain DataMatrix reads the encoding mode from the file; any other kind is set
            // to ASCII whatever the file says.
            if (dataMatrixObject.Kind == BarcodeKind.DataMatrix)
            {
                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.DataMatrixMode))
                {
                    int mode;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.DataMatrixMode, out mode);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    // A number that is not a DataMatrixMode member is logged and replaced by the
                    // object's current mode, so the assignment below keeps that mode; for example,
                    // an undefined 99 leaves Mode unchanged.
                    if (!context.Validator.IsEnumDefined(typeof(DataMatrixMode), mode))
                    {
                        int oldValue = (int)dataMatrixObject.Mode;
                        var categories = new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeMode };
                        var categoryName1 = PropertyNameHelper.GetCategoryName(() => dataMatrixObject.Mode);
                        var displayName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.Mode);
                        var categoryName2 = FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID);
                        var names = new string[] { categoryName2, categoryName1, displayName };
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            categories,
                            names,
                            mode,
                            oldValue));
                        mode = oldValue;
                    }

                    dataMatrixObject.Mode = (DataMatrixMode)mode;
                }
            }
            else
            {
                dataMatrixObject.Mode = DataMatrixMode.ASCII;
            }

            // Module pitches are stored as read, without scaling; an out-of-range pitch is logged
            // and kept.
            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.BarcodeModulePitchV))
            {
                int modulePitchV;
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.BarcodeModulePitchV, out modulePitchV);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "ModulePitchV"), modulePitchV))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeModulePitchV });
                    }

                    dataMatrixObject.ModulePitchV = modulePitchV;
                }
            }

            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.BarcodeModulePitchH))
            {
                int modulePitchH;
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.BarcodeModulePitchH, out modulePitchH);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "ModulePitchH"), modulePitchH))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeModulePitchH });
                    }

                    dataMatrixObject.ModulePitchH = modulePitchH;
                }
            }

            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.BarcodeQuiet))
            {
                int quiet;
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.BarcodeQuiet, out quiet);
                if (isParseSuccessful == false)
                {
                    return false;
                }
                else
                {
                    // Unlike the pitches, an out-of-range quiet cell count is logged and replaced
                    // by 0 before it is stored.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "QuietCells"), quiet))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeQuietModules });
                        quiet = 0;
                    }

                    dataMatrixObject.QuietCells = quiet;
                }
            }

            int hasReadable = ZlmFileKeys.Bar.ReadableEnabled;    // 文字有無の初期値
            // When this key is absent, hasReadable keeps its ReadableEnabled default, so text is
            // shown for kinds other than DataMatrix.
            if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.Readable))
            {
                isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.Readable, out hasReadable);
                if (isParseSuccessful == false)
                {
                    return false;
                }

                // A value that is not a boolean flag is logged and reset to ReadableEnabled, so
                // invalid input resolves to showing text.
                if (!context.Validator.IsBoolean(hasReadable))
                {
                    var categories = new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadable };
                    var categoryName1 = PropertyNameHelper.GetCategoryName(() => dataMatrixObject.UseHumanReadable);
                    var displayName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.UseHumanReadable);
                    var categoryName2 = FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID);
                    var names = new string[] { categoryName2, categoryName1, displayName };
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidValue,
                        categories,
                        names,
                        hasReadable,
                        ZlmFileKeys.Bar.ReadableEnabled));
                    hasReadable = ZlmFileKeys.Bar.ReadableEnabled;
                }
            }

            // バーコードが DataMatrix の場合は文字無しに設定する
            if (dataMatrixObject.Kind == BarcodeKind.DataMatrix)
            {
                dataMatrixObject.UseHumanReadable = false;
            }
            else
            {
                // For other kinds, text is on only when the flag equals ReadableEnabled; any other
                // boolean value turns it off.
                dataMatrixObject.UseHumanReadable = (hasReadable == ZlmFileKeys.Bar.ReadableEnabled);
            }

            // The text layout keys are read only when text is shown. Because UseHumanReadable is
            // forced to false for plain DataMatrix above, these keys are ignored for that kind.
            if (dataMatrixObject.UseHumanReadable)
            {
                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadablePositionX))
                {
                    int textOffsetX;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadablePositionX, out textOffsetX);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }
                    else
                    {
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "TextOffsetX"), textOffsetX))
                        {
                            context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_BarcodeRelativeX });
                        }
                    }

                    // Reached only after a successful parse; an out-of-range offset has been
                    // logged and is still stored.
                    dataMatrixObject.TextOffsetX = textOffsetX;
                }

                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadablePositionY))
                {
                    int textOffsetY;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadablePositionY, out textOffsetY);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "TextOffsetY"), textOffsetY))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_BarcodeRelativeY });
                    }

                    dataMatrixObject.TextOffsetY = textOffsetY;
                }

                // Character height, width and interval follow the same rule: log when out of
                // range, store the value regardless, no scaling.
                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableCharacterHeight))
                {
                    int charHeight;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableCharacterHeight, out charHeight);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "CharHeight"), charHeight))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_BarcodeCharHeight });
                    }

                    dataMatrixObject.CharHeight = charHeight;
                }

                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableCharacterWidth))
                {
                    int charWidth;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableCharacterWidth, out charWidth);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "CharWidth"), charWidth))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_CharWidth });
                    }

                    dataMatrixObject.CharWidth = charWidth;
                }

                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableCharacterInterval))
                {
                    int charInterval;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableCharacterInterval, out charInterval);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "CharInterval"), charInterval))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_CharInterval });
                    }

                    dataMatrixObject.CharInterval = charInterval;
                }

                // When the line-feed flag is absent, IsInsertLineFeeds keeps the value the object
                // already had.
                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableAfterLineFeed))
                {
                    int formerUseLineFeed;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableAfterLineFeed, out formerUseLineFeed);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    // A line-feed flag that is not boolean is logged and replaced by
                    // ReadableAfterLineFeedUsed, so invalid input turns line feeds on.
                    if (!context.Validator.IsBoolean(formerUseLineFeed))
                    {
                        int newUseLineFeed = ZlmFileKeys.Bar.ReadableAfterLineFeedUsed;
                        var categories = new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_BarcodeLineFeed };
                        var categoryName1 = PropertyNameHelper.GetCategoryName(() => dataMatrixObject.IsInsertLineFeeds);
                        var displayName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.IsInsertLineFeeds);
                        var categoryName2 = FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID);
                        var names = new string[] { categoryName2, categoryName1, displayName };
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            categories,
                            names,
                            formerUseLineFeed,
                            newUseLineFeed));
                        formerUseLineFeed = newUseLineFeed;
                    }

                    // Any boolean value other than ReadableAfterLineFeedUsed turns line feeds off.
                    dataMatrixObject.IsInsertLineFeeds = formerUseLineFeed == ZlmFileKeys.Bar.ReadableAfterLineFeedUsed;
                }

                // 改行間を使わない場合はデフォルトを適用（旧レーザーマーカLM-Easy5だと $7A で出力されていた）
                if (dataMatrixObject.IsInsertLineFeeds)
                {
                    // Read only while line feeds are on, using IsInsertLineFeeds as just set or as
                    // it already was when the flag key was absent.
                    if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableAfterLineInterval))
                    {
                        int lineInterval;
                        isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableAfterLineInterval, out lineInterval);
                        if (isParseSuccessful == false)
                        {
                            return false;
                        }

                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "LineInterval"), lineInterval))
                        {
                            context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_LineInterval });
                        }

                        dataMatrixObject.LineInterval = lineInterval;
                    }
                }

                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableFont))
                {
                    int font;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableFont, out font);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    // The old font number is mapped by the object number converter. A number it
                    // rejects with ArgumentOutOfRangeException is logged, and the object's current
                    // font is kept.
                    int newFont;
                    try
                    {
                        newFont = GetObjectNumberConverter().ConvertFromFormerFontNumber(font);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        int oldFont = dataMatrixObject.Font;
                        var categories = new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_Font };
                        var categoryName1 = PropertyNameHelper.GetCategoryName(() => dataMatrixObject.Font);
                        var displayName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.Font);
                        var categoryName2 = FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID);
                        var names = new string[] { categoryName2, categoryName1, displayName };
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            categories,
                            names,
                            font,
                            oldFont));
                        newFont = oldFont;
                    }

                    dataMatrixObject.Font = newFont;
                }

                // Bold weight is read only for GS1DataMatrix; any other kind keeps its existing
                // BoldWeight.
                if (dataMatrixObject.Kind == BarcodeKind.GS1DataMatrix)
                {
                    if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableTextBoldWeight))
                    {
                        int boldWeight;
                        isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableTextBoldWeight, out boldWeight);
                        if (isParseSuccessful == false)
                        {
                            return false;
                        }

                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "BoldWeight"), boldWeight))
                        {
                            context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_TextBoldWeight });
                        }

                        dataMatrixObject.BoldWeight = boldWeight;
                    }
                }

                // The three human-readable corrections are scaled by 10 like the pattern offsets,
                // so 4 becomes 40. Overflow returns false, and out-of-range values are logged and
                // stored.
                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableLaserPowerCorrection))
                {
                    int receivedPowerCorrection;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableLaserPowerCorrection, out receivedPowerCorrection);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    int formerPowerCorrection;
                    if (!TryMultiply(receivedPowerCorrection, 10, out formerPowerCorrection))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "HumanReadableLaserPowerOffset"), formerPowerCorrection))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_PowerCor });
                    }

                    dataMatrixObject.HumanReadableLaserPowerOffset = formerPowerCorrection;
                }

                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadableScanSpeedCorrection))
                {
                    int receivedScanSpeedCorrection;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadableScanSpeedCorrection, out receivedScanSpeedCorrection);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    int formerScanSpeedCorrection;
                    if (!TryMultiply(receivedScanSpeedCorrection, 10, out formerScanSpeedCorrection))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "HumanReadableScanSpeedOffset"), formerScanSpeedCorrection))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_ScanSpeedCor });
                    }

                    dataMatrixObject.HumanReadableScanSpeedOffset = formerScanSpeedCorrection;
                }

                if (context.InputData.HasEntry(barSectionName, ZlmFileKeys.Bar.ReadablePulseCycleCorrection))
                {
                    int receivedPulseCycleCorrection;
                    isParseSuccessful = context.InputData.TryParse(barSectionName, ZlmFileKeys.Bar.ReadablePulseCycleCorrection, out receivedPulseCycleCorrection);
                    if (isParseSuccessful == false)
                    {
                        return false;
                    }

                    int formerPulseCycleCorrection;
                    if (!TryMultiply(receivedPulseCycleCorrection, 10, out formerPulseCycleCorrection))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "HumanReadablePulseCycleOffset"), formerPulseCycleCorrection))
                    {
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadbleInfo, Resources.ZLM_PulseCycleCor });
                    }

                    dataMatrixObject.HumanReadablePulseCycleOffset = formerPulseCycleCorrection;
                }
            }

            // Code data is built for every kind, whether or not text is shown. It then goes
            // through ConvertCodeData, which is given the logger and the names below so it can
            // record problems itself.
            string codeData = BuildCodeData(context, barSectionName, ZlmFileKeys.Bar.CodeDataLines, 9);
            // The log category uses the DataMatrix data name for the plain kind and the GS1
            // DataMatrix data name for any other kind.
            string dataCategoryName = dataMatrixObject.Kind == BarcodeKind.DataMatrix ? Resources.ZLM_BarcodeCodeDataDM : Resources.ZLM_BarcodeCodeDataGS1DM;
            var dataCategories = new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), dataCategoryName };
            var dataCategoryName1 = PropertyNameHelper.GetCategoryName(() => dataMatrixObject.Data);
            var dataDisplayName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.Data);
            var dataCategoryName2 = FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID);
            var dataNames = new string[] { dataCategoryName2, dataCategoryName1, dataDisplayName };
            dataMatrixObject.Data = this.ConvertCodeData(
                                            codeData,
                                            context.Logger2,
                                            dataCategories,
                                            dataNames);

            // PatternType is always set to Font at the end, whatever the file contains.
            dataMatrixObject.PatternType = TwoDimCodePatternType.Font;

            // True means no present value failed to parse, overflowed or put the angle out of
            // range; other problems have only been logged.
            return true;
        }
    }
}
