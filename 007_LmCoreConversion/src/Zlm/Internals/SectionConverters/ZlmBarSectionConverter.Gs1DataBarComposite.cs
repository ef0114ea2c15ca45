/*
 * Reads the composite-component settings for one GS1 DataBar barcode from the ZLM input dictionary
 * and writes them onto the given object. Each optional entry is handled in turn: it is parsed,
 * scaled where needed, checked by the validator and then assigned. A parse or scaling failure
 * returns false at once, and any properties set by earlier entries stay on the object.
 * Out-of-range values are only logged and are still assigned. The row count and the human-readable
 * flag take a different path: a rejected row count is logged and not applied, while an invalid
 * flag falls back to a default. After the entries, human-readable settings are converted when the
 * flag is on, and the composite data is always rebuilt from the C_L entries.
 */
using System;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    using LmCore.MarkingData;
    using LmCore.Utility;

    /// <summary>
    /// Class to convert ZLM->DatabaseMarkingData
    /// </summary>
    internal partial class ZlmBarSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Update the GS1-DataBar's composite values from the data dictionary.
        /// </summary>
        /// <param name="context">Conversion context</param>
        /// <param name="id">Object ID</param>
        /// <param name="gs1DataBarObject">The object object to apply to.</param>
        /// <returns>success</returns>
        private bool ConvertGs1DataBarComposite(FileConversionContext context, int id, GS1DataBarObject gs1DataBarObject)
        {
            // Every lookup below uses this single key, built from the "BAR" section name and the
            // object id.
            var key = ConvertToKey("BAR", id);

            // Both variables are reused by every block. Where a raw entry needs scaling, it is
            // parsed into value2 and the scaled result goes into value.
            int value, value2;

            //C_H
            if (context.InputData.HasEntry(key, "C_H"))
            {
                // A C_H entry that is present but cannot be parsed ends the conversion with false,
                // without logging here.
                if (!context.InputData.TryParse(key, "C_H", out value))
                    return false;
                // If TryMultiply reports failure, the method stops with false before the width
                // check or any assignment.
                if (!TryMultiply(value, 100, out value))
                    return false;
                // The parsed height is scaled by 100 and then divided by the element width,
                // rounding halves away from zero. For example, C_H = 3 with ElementWidth = 20
                // gives 300 / 20 = 15, and 250 / 100 = 2.5 rounds to 3. ElementWidth must already
                // be set here; a zero width fails the object.
                if (gs1DataBarObject.ElementWidth == 0)
                    return false;
                value = Convert.ToInt32(Math.Round((double)value / (double)gs1DataBarObject.ElementWidth, 0, MidpointRounding.AwayFromZero));
                // A failed range check only adds a log entry; the rounded value is still stored
                // below. The height ratio therefore always follows the input.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeRowHeightRatio"), value))
                {
                    context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                            Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                            Conversion.Properties.Resources.ZLM_BarcodeCompositeRowHeightRatio);
                }

                gs1DataBarObject.CompositeRowHeightRatio = value;
            }

            //C_R
            if (context.InputData.HasEntry(key, "C_R"))
            {
                if (!context.InputData.TryParse(key, "C_R", out value))
                    return false;

                bool isInvalid = false;
                // A row count of zero is stored directly, without the module and thickness check
                // that any non-zero count must pass.
                if (isInvalid = (value == 0))
                {
                    gs1DataBarObject.CompositeRows = value;
                }
                else
                {
                    int modulesValue, thicknessValue;
                    // The module and thickness entries are read from the same BAR key and passed
                    // to the row check; their Try results are not consulted here.
                    context.InputData.TryGetInt32(key, "M", out modulesValue);
                    context.InputData.TryGetInt32(key, "T", out thicknessValue);
                    // When the validator accepts the combination, the row count is applied. When
                    // it rejects it, CompositeRows keeps whatever value it already had.
                    if (context.Validator.EnabledCompositRowsGS1(value, modulesValue, thicknessValue))
                    {
                        gs1DataBarObject.CompositeRows = value;
                    }
                    else
                    {
                        // These are the input-side labels for the log entry: barcode index, 2D
                        // info section and the rows item.
                        var indexNames = new[]
                        {
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                                Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                                Conversion.Properties.Resources.ZLM_BarcodeRowsNum
                        };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CompositeRows);
                        var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CompositeRows);
                        // These are the object-side labels: the object's indexed name plus the
                        // category and display names taken from the CompositeRows property.
                        var nextNames = new[] 
                        {
                            FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                            categoryName,
                            displayName
                        };

                        // The log records the rejected input value next to the value the property
                        // keeps. Processing then carries on, because a rejected row count is not
                        // treated as a failure.
                        context.Logger2.Add(
                            FileConversionLog.Create(FileConversionResults.InvalidValue, indexNames, nextNames, value, gs1DataBarObject.CompositeRows));
                    }
                }
            }

            //C_Q
            if (context.InputData.HasEntry(key, "C_Q"))
            {
                if (!context.InputData.TryParse(key, "C_Q", out value))
                    return false;

                // C_Q is range-checked as parsed, with no scaling, unlike the laser and speed
                // offsets below.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeHorizontalQuietNarrowRatio"), value))
                {
                    context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                            Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                            Conversion.Properties.Resources.ZLM_BarcodeCompositeQuietNarrowRatio);
                }

                // As with C_H, an out-of-range quiet-zone ratio is still assigned after logging.
                gs1DataBarObject.CompositeHorizontalQuietNarrowRatio = value;
            }

            //C_SP
            if (context.InputData.HasEntry(key, "C_SP"))
            {
                if (!context.InputData.TryParse(key, "C_SP", out value))
                    return false;

                // The separation pattern height is also used unscaled, and it is likewise logged
                // but kept when out of range.
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeSeparationPatternHeight"), value))
                {
                    context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                            Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                            Conversion.Properties.Resources.ZLM_BarcodeSeparatePatternH);
                }

                gs1DataBarObject.CompositeSeparationPatternHeight = value;
            }

            //C_PH
            if (context.InputData.HasEntry(key, "C_PH"))
            {
                if (!context.InputData.TryParse(key, "C_PH", out value2))
                    return false;
                // The power correction is stored at ten times the input unit, so C_PH = 5 becomes
                // 50 before the range check.
                if (!TryMultiply(value2, 10, out value))
                    return false;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeLaserPowerOffset"), value))
                {
                    context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                            Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                            Conversion.Properties.Resources.ZLM_PowerCor);
                }

                gs1DataBarObject.CompositeLaserPowerOffset = value;
            }

            //C_SH
            if (context.InputData.HasEntry(key, "C_SH"))
            {
                if (!context.InputData.TryParse(key, "C_SH", out value2))
                    return false;
                // The scan speed correction uses the same ×10 scaling: C_SH = -3 becomes -30.
                if (!TryMultiply(value2, 10, out value))
                    return false;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeScanSpeedOffset"), value))
                {
                    context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                            Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                            Conversion.Properties.Resources.ZLM_ScanSpeedCor);
                }

                gs1DataBarObject.CompositeScanSpeedOffset = value;
            }

            //C_WH
            if (context.InputData.HasEntry(key, "C_WH"))
            {
                if (!context.InputData.TryParse(key, "C_WH", out value2))
                    return false;
                // The pulse cycle correction uses the same ×10 scaling, and a failed multiply
                // returns false.
                if (!TryMultiply(value2, 10, out value))
                    return false;

                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositePulseCycleOffset"), value))
                {
                    context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                            Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                            Conversion.Properties.Resources.ZLM_PulseCycleCor);
                }

                gs1DataBarObject.CompositePulseCycleOffset = value;
            }


            //C_BT
            if (context.InputData.HasEntry(key, "C_BT"))
            {
                if (!context.InputData.TryParse(key, "C_BT", out value))
                    return false;

                // Any value the validator does not treat as boolean is logged as invalid and
                // replaced by 1, which turns the human-readable option on.
                if (!context.Validator.IsBoolean(value))
                {
                    var indexNames = new[]
                    {
                        FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                            Conversion.Properties.Resources.ZLM_Barcode2DInfo,
                            Conversion.Properties.Resources.ZLM_BarcodeHumanReadable
                    };

                    var categoryName = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CompositeUseHumanReadable);
                    var displayName = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CompositeUseHumanReadable);
                    var nextNames = new[] 
                    {
                        FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                        categoryName,
                        displayName
                    };

                    // The default is logged as the value that will be used, then written into
                    // value so the assignment below sees it.
                    const int defaultValue = 1;
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidValue, indexNames, nextNames, value, defaultValue));

                    value = defaultValue;
                }
                // Only an exact 1 enables the option. Any other accepted value disables it.
                gs1DataBarObject.CompositeUseHumanReadable = (value == 1);
            }

            // This test reads the property itself, so it also applies when C_BT is absent and the
            // flag was already set. The nested conversion's result is not checked.
            if (gs1DataBarObject.CompositeUseHumanReadable)
            {
                ConvertGs1DataBarCompositeHumanReadable(context, id, gs1DataBarObject);
            }

            // C_L
            var codeData = BuildCodeData(context, key, "C_L", 9);

            // These labels identify the barcode's 2D code-data item for any messages raised while
            // converting the data.
            var indexNames1 = new[]
            {
                FileConversionLogFormatter.FormatIndexedName(Conversion.Properties.Resources.ZLM_Barcode, id),
                    Conversion.Properties.Resources.ZLM_BarcodeCodeData2D
            };

            var categoryName1 = PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CompositeData);
            var displayName1 = PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CompositeData);
            var nextNames1 = new[] 
            {
                FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                categoryName1,
                displayName1
            };

            // CompositeData is replaced with the converted result. The label arrays let
            // ConvertCodeData report problems against both the input entry and the object
            // property.
            gs1DataBarObject.CompositeData = ConvertCodeData(codeData, context.Logger2, indexNames1, nextNames1);

            // A true result means nothing failed to parse or scale. Values may still have been
            // logged as out of range, or replaced with defaults.
            return true;
        }
    }
}
