/*
 * Reads the composite-component settings of one ZLM BAR section and copies them onto an
 * EANCodeObject, each one only when its sub-entry is present. Each setting follows the same
 * pattern: parse the raw integer, scale it where needed, validate it, and then assign it. A
 * sub-entry that is present but cannot be parsed, or whose scaling overflows, stops the method
 * with false. Out-of-range values are logged but still assigned, while invalid values are logged
 * and then replaced or skipped. The human-readable sub-conversion and the composite data
 * conversion run last, after all the numeric settings.
 */
using System;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal partial class ZlmBarSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Returns false as soon as a present sub-entry fails to parse or overflows, so settings
        /// assigned before that point stay on the object. Returns true once every present entry has
        /// been processed and the composite data has been converted.
        /// </summary>
        private bool ConvertEanCodeObjectComposite(FileConversionContext context, int id, EANCodeObject eanCodeObject)
        {
            string key;
            int val;
            // Every sub-entry lookup below uses this one section key, and the single val variable
            // is reused from block to block.
            key = ConvertToKey("BAR", id);
            if (context.InputData.HasEntry(key, "C_H"))
            {
                OneDimBarcodeObject barcode = (OneDimBarcodeObject)eanCodeObject;
                if (context.InputData.TryParse(key, "C_H", out val))
                {
                    // The value is scaled by 100 with an overflow check before it is divided by
                    // the narrow element width.
                    if (!TryMultiply(val, 10 * 10, out val))
                        return false;
                    // Turns the scaled height into a ratio of the NarrowElementWidth already on
                    // the object, so that width must be set before this call. For example, C_H=3
                    // becomes 300, and 300/40 = 7.5 rounds away from zero to 8.
                    val = Convert.ToInt32(Math.Round((double)val / (double)barcode.NarrowElementWidth, 0, MidpointRounding.AwayFromZero));

                    // A failed range check only logs; the value is still assigned below.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeRowHeightRatio"), val))
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_BarcodeCompositeRowHeightRatio });
                }
                else
                {
                    return false;
                }
                eanCodeObject.CompositeRowHeightRatio = val;
            }

            if (context.InputData.HasEntry(key, "C_R"))
            {
                if (context.InputData.TryParse(key, "C_R", out val))
                {
                    int modelNo;
                    context.InputData.TryGetInt32(key, "M", out modelNo);
                    // Resets the minimize flag on every C_R entry, so it stays true only when the
                    // zero-row case for the CCC model sets it again.
                    eanCodeObject.CompositeMinimizeRow = false;
                    // Zero rows is handled without the validator. For the UccEan128CCC01 model it
                    // means minimize rows, and CompositeRowsCCC gets the library's minimum. For
                    // other models, CompositeRows is set to 0.
                    if (val == 0)
                    {
                        if (modelNo == (int)ZlmFileDefinitions.Bar.Model.UccEan128CCC01)
                        {
                            eanCodeObject.CompositeMinimizeRow = true;
                            eanCodeObject.CompositeRowsCCC = LmData.Properties.Constants.Default.CompositeRowsMin;
                        }
                        else
                            eanCodeObject.CompositeRows = val;
                    }
                    else if (context.Validator.EnabledCompositRowsEAN(eanCodeObject, val, modelNo))
                    {
                        // The model number decides whether CompositeRowsCCC or CompositeRows
                        // receives the validated row count.
                        if (modelNo == (int)ZlmFileDefinitions.Bar.Model.UccEan128CCC01)
                            eanCodeObject.CompositeRowsCCC = val;
                        else
                            eanCodeObject.CompositeRows = val;
                    }
                    else
                    {
                        // Rejected row counts are logged and not assigned, so the object keeps its
                        // current rows, which are also logged as the value kept.
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_BarcodeRowsNum },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID), PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeRows), PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeRows) },
                                val,
                                eanCodeObject.CompositeRows
                            )
                        );
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(key, "C_C"))
            {
                if (context.InputData.TryParse(key, "C_C", out val))
                {
                    // Unlike the range checks, an invalid column count is replaced rather than
                    // kept.
                    if (!context.Validator.IsValidCompositeColumns(val))
                    {
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_ColumnsNum },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID), PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeColumns), PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeColumns) },
                                val,
                                eanCodeObject.CompositeColumns
                            )
                        );
                        // An invalid column count is logged and then stored as 0.
                        val = 0;
                    }
                }
                else
                {
                    return false;
                }
                eanCodeObject.CompositeColumns = val;
            }

            if (context.InputData.HasEntry(key, "C_Q"))
            {
                if (context.InputData.TryParse(key, "C_Q", out val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeHorizontalQuietNarrowRatio"), val))
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_BarcodeCompositeQuietNarrowRatio });
                }
                else
                {
                    return false;
                }
                // One C_Q value sets both the horizontal and the vertical quiet-zone ratio.
                eanCodeObject.CompositeHorizontalQuietNarrowRatio = val;
                eanCodeObject.CompositeVerticalQuietNarrowRatio = val;
            }

            if (context.InputData.HasEntry(key, "C_SP"))
            {
                if (context.InputData.TryParse(key, "C_SP", out val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeSeparationPatternHeightRatio"), val))
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_BarcodeSeparatePatternH });
                }
                else
                {
                    return false;
                }
                eanCodeObject.CompositeSeparationPatternHeightRatio = val;
            }

            if (context.InputData.HasEntry(key, "C_EC"))
            {
                if (context.InputData.TryParse(key, "C_EC", out val))
                {
                    // An invalid level is logged and forced to 9, so it ends up stored as -1 like
                    // an explicit 9.
                    if (!(context.Validator.IsValidErrorCorrectionLevel(val)))
                    {
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_BarcodeErrorCor },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID), PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeErrorCorectionLevel), PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeErrorCorectionLevel) },
                                val,
                                eanCodeObject.CompositeErrorCorectionLevel
                            )
                        );
                        val = 9;
                    }
                }
                else
                {
                    return false;
                }
                // An input of 9 is stored as -1, and every other level is stored unchanged. For
                // example, C_EC=9 gives -1 and C_EC=2 gives 2.
                eanCodeObject.CompositeErrorCorectionLevel = (val == 9) ? -1 : val;
            }

            if (context.InputData.HasEntry(key, "C_PH"))
            {
                if (context.InputData.TryParse(key, "C_PH", out val))
                {
                    // The power offset is scaled by 10 with an overflow check, for example 5
                    // becomes 50. The scan speed offset (C_SH) and pulse cycle offset (C_WH)
                    // blocks below follow the same pattern.
                    if (!TryMultiply(val, 10, out val))
                        return false;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeLaserPowerOffset"), val))
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_PowerCor });
                }
                else
                {
                    return false;
                }
                eanCodeObject.CompositeLaserPowerOffset = val;
            }

            if (context.InputData.HasEntry(key, "C_SH"))
            {
                if (context.InputData.TryParse(key, "C_SH", out val))
                {
                    if (!TryMultiply(val, 10, out val))
                        return false;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeScanSpeedOffset"), val))
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_ScanSpeedCor });
                }
                else
                {
                    return false;
                }
                eanCodeObject.CompositeScanSpeedOffset = val;
            }

            if (context.InputData.HasEntry(key, "C_WH"))
            {
                if (context.InputData.TryParse(key, "C_WH", out val))
                {
                    if (!TryMultiply(val, 10, out val))
                        return false;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositePulseCycleOffset"), val))
                        context.Logger2.LogOutOfRange(new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_PulseCycleCor });
                }
                else
                {
                    return false;
                }
                eanCodeObject.CompositePulseCycleOffset = val;
            }

            if (context.InputData.HasEntry(key, "C_BT"))
            {
                if (context.InputData.TryParse(key, "C_BT", out val))
                {
                    // Any value other than the boolean form is logged as invalid.
                    if (!context.Validator.IsBoolean(val))
                    {
                        // The argument list is evaluated left to right, so the original val is
                        // logged first as the bad input. Then val = 1 both sets val and supplies 1
                        // as the value used instead, so invalid input becomes true.
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode2DInfo, Resources.ZLM_BarcodeHumanReadable },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID), PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeUseHumanReadable), PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeUseHumanReadable) },
                                val,
                                val = 1
                            )
                        );
                    }
                }
                else
                {
                    return false;
                }
                // Only 1 maps to true; after validation, any other accepted value maps to false.
                eanCodeObject.CompositeUseHumanReadable = val == 1;
            }

            // This checks the property, not the C_BT entry, so the human-readable conversion also
            // runs when C_BT is absent but the property is already true on the object.
            if (eanCodeObject.CompositeUseHumanReadable == true)
                ConvertEanCodeObjectCompositeHumanReadable(context, id, eanCodeObject);

            // The composite data is built from the C_L sub-entries with 9 passed as the limit
            // argument, and this step runs whether or not any setting above was present.
            string value = this.BuildCodeData(context, key, "C_L", 9);
            // ConvertCodeData receives the logger along with both the source-side and object-side
            // names, so any problem with the data is reported against the composite data property.
            eanCodeObject.CompositeData = ConvertCodeData(
                value,
                context.Logger2,
                new string[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeCodeData2D },
                new string[] { FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID), PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeData), PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeData) }
                );
            // Reaching this point means no present entry failed to parse or overflowed; invalid
            // and out-of-range values do not change the result.
            return true;
        }
    }
}
