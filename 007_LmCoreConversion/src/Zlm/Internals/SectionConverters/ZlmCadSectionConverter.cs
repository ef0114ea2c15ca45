/*
 * Turns the CAD<n> sections of a ZLM input into logo objects in two passes. Initialization creates
 * a LogoObject for each CAD section whose number is in the allowed set, assigns its ID and layer,
 * and registers it both in that layer's marking-object list and in targets.Logos keyed by section
 * number. Conversion then walks that registry and, for each logo whose settings fail to convert,
 * removes it from both places again. The private helpers share one pattern: an absent entry is
 * skipped, an entry that does not parse makes the helper return false, and an out-of-range value
 * is logged but usually still applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal partial class ZlmCadSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Initialization priority for this converter; the conversion priority below uses the same
        /// value.
        /// </summary>
        internal override int? InitializationPriority => 4;

        internal override int? ConversionPriority => 4;


        /// <summary>
        /// Builds the logo registry before any settings are read, so the conversion pass only sees
        /// logos whose section number and layer are already settled.
        /// </summary>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            foreach (var section in context.InputData.FindSections("^CAD\\d+$"))
            {
                var id = ConvertToId("CAD", section);
                var logo = new LogoObject();

                // A section number outside CadSectionIds is rejected: earlier log entries under
                // that logo name are cleared so only the single InvalidFormat entry remains, and
                // the logo is never registered.
                if (!ZlmFileDefinitions.CadSectionIds.Contains(id))
                {
                    context.Logger2.RemoveLogs(
                        FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id));
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat,
                        new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id) },
                        new[] { FileConversionLogFormatter.FormatIndexedName(logo) }));

                    continue;
                }

                // The section number is mapped through the object number converter, so logo.ID can
                // differ from it; targets.Logos stays keyed by the section number, which is what
                // the CAD key for the settings is built from.
                logo.ID = GetObjectNumberConverter().ConvertFromFormerLogoObjectNumber(id);

                int layerNo;

                // A layer number that parses but is not in LayerIds is logged as InvalidValue with
                // correction 0 and the logo goes on layer 0. When WA is missing or unreadable,
                // whatever TryGetInt32 left in layerNo is used as it is.
                if (context.InputData.TryGetInt32(section, "WA", out layerNo) &&
                    !ZlmFileDefinitions.LayerIds.Contains(layerNo))
                {
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidValue,
                        new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_LayerNo },
                        (string[])null, layerNo, 0));

                    layerNo = 0;
                }

                // The logo now sits in two collections, so any later removal has to take it out of
                // both, as OnConvert does.
                targets.MarkingObjects[layerNo].Add(logo);
                targets.Logos.Add(id, logo);
            }
        }

        /// <summary>
        /// Iterates over a snapshot array rather than targets.Logos itself because invalid logos
        /// are removed from targets.Logos inside the loop; the snapshot keeps the loop unaffected
        /// by those removals.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            foreach (var logoIdLogoPair in targets.Logos.ToArray())
            {
                int id = logoIdLogoPair.Key;
                LogoObject logo = logoIdLogoPair.Value;

                bool valid = OnConvertLogo(context, logo, id);

                if (!valid)
                {
                    // The layer a logo was placed on is not stored, so the list holding it is
                    // found by searching every layer's list.
                    targets.MarkingObjects.Values.First(v => v.Contains(logo)).Remove(logo);
                    targets.Logos.Remove(id);
                }
            }
        }

        /// <summary>
        /// Reads position, rotation and the three correction offsets from the CAD&lt;id&gt;
        /// section. Positions and offsets are applied even when out of range, with only a log entry
        /// written, whereas a bad angle fails the whole call; a false result can leave earlier
        /// properties already set on the logo.
        /// </summary>
        private bool ConvertCommonSettings(FileConversionContext context, LogoObject logoObject, int id)
        {
            string key = ConvertToKey("CAD", id);

            if (context.InputData.HasEntry(key, "X"))
            {
                int posX;

                if (context.InputData.TryParse(key, "X", out posX))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "PositionX"), posX))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_XPos });
                    }
                }
                else
                {
                    return false;
                }

                // Sits outside the parse branch, but the failed-parse path has already returned,
                // so only a parsed value reaches this assignment.
                logoObject.PositionX = posX;
            }

            if (context.InputData.HasEntry(key, "Y"))
            {
                int posY;

                if (context.InputData.TryParse(key, "Y", out posY))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "PositionY"), posY))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_YPos });
                    }
                }
                else
                {
                    return false;
                }

                logoObject.PositionY = posY;
            }

            if (context.InputData.HasEntry(key, "S"))
            {
                int angle;

                if (context.InputData.TryParse(key, "S", out angle))
                {
                    int clockwiseAngle;

                    // The stored angle is ten times the file value, e.g. S=45 becomes 450; a false
                    // TryMultiply result ends the call with false.
                    if (!TryMultiply(angle, 10, out clockwiseAngle))
                    {
                        return false;
                    }

                    // Angle is written before its range check, so on a false return the logo still
                    // carries the rejected value.
                    logoObject.Angle = clockwiseAngle;
                    
                    // Unlike the other settings, an out-of-range angle is not logged here; it
                    // makes the method return false instead of being kept.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "Angle"), clockwiseAngle))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            
            if (context.InputData.HasEntry(key, "PH"))
            {
                int powerCorrection;

                if (context.InputData.TryParse(key, "PH", out powerCorrection))
                {
                    int powerCorrectionPercent;

                    // Power, scan speed and pulse cycle corrections are all scaled by 10 the same
                    // way, e.g. PH=-3 becomes -30; here the range check only logs and the scaled
                    // value is still stored.
                    if (!TryMultiply(powerCorrection, 10, out powerCorrectionPercent))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "LaserPowerOffset"), powerCorrectionPercent))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_PowerCor });
                    }

                    logoObject.LaserPowerOffset = powerCorrectionPercent;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(key, "SH"))
            {
                int scanSpeedCorrection;

                if (context.InputData.TryParse(key, "SH", out scanSpeedCorrection))
                {
                    int scanSpeedCorrectionPercent;

                    if (!TryMultiply(scanSpeedCorrection, 10, out scanSpeedCorrectionPercent))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "ScanSpeedOffset"), scanSpeedCorrectionPercent))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_ScanSpeedCor });
                    }

                    logoObject.ScanSpeedOffset = scanSpeedCorrectionPercent;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(key, "WH"))
            {
                int frequencyCorrection;

                if (context.InputData.TryParse(key, "WH", out frequencyCorrection))
                {
                    int frequencyCorrectionPercent;

                    if (!TryMultiply(frequencyCorrection, 10, out frequencyCorrectionPercent))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "PulseCycleOffset"), frequencyCorrectionPercent))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_PulseCycleCor });
                    }

                    logoObject.PulseCycleOffset = frequencyCorrectionPercent;
                }
                else
                {
                    return false;
                }
            }

            // Reached only when every present entry parsed, every scaling succeeded and the angle
            // was in range.
            return true;
        }

        /// <summary>
        /// Reads the horizontal and vertical scale from MX and MY; out-of-range values are logged
        /// and kept, while an unparsable one returns false with any earlier scale already applied.
        /// </summary>
        private bool ConvertVecSettings(FileConversionContext context, LogoObject logoObject, int id)
        {
            string key = ConvertToKey("CAD", id);
            
            if (context.InputData.HasEntry(key, "MX"))
            {
                int ratioX;

                if (context.InputData.TryParse(key, "MX", out ratioX))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "ScaleX"), ratioX))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_ScaleX });
                    }
                }
                else
                {
                    return false;
                }

                logoObject.ScaleX = ratioX;
            }

            if (context.InputData.HasEntry(key, "MY"))
            {
                int ratioY;

                if (context.InputData.TryParse(key, "MY", out ratioY))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "ScaleY"), ratioY))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_ScaleY });
                    }
                }
                else
                {
                    return false;
                }

                logoObject.ScaleY = ratioY;
            }

            return true;
        }

        /// <summary>
        /// Reads origin, aspect ratio, size, fill direction, fill pitch and font from the
        /// CAD&lt;id&gt; section. Enum-coded entries with undefined values and unmappable font
        /// numbers are replaced by a fallback and logged with both the file value and the
        /// correction, so only parse failures make this method return false.
        /// </summary>
        private bool ConvertDxfSettings(FileConversionContext context, LogoObject logoObject, int id)
        {
            string key = ConvertToKey("CAD", id);
            
            if (context.InputData.HasEntry(key, "O"))
            {
                int originId;

                if (context.InputData.TryParse(key, "O", out originId))
                {
                    // An origin code that is not a BasePosition member is logged and replaced with
                    // BottomLeft before the cast below.
                    if (!context.Validator.IsEnumDefined<int>(typeof(BasePosition), originId))
                    {
                        var propDesc = PropertyNameHelper.GetDisplayName<BasePosition>(() => logoObject.BasePosition);
                        BasePosition correction = BasePosition.BottomLeft;

                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_Origin },
                            new[] { FileConversionLogFormatter.FormatIndexedName(logoObject, logoObject.ID), propDesc }, originId, correction));

                        originId = (int)correction;
                    }
                }
                else
                {
                    return false;
                }

                logoObject.BasePosition = (BasePosition)originId;
            }

            if (context.InputData.HasEntry(key, "R"))
            {
                int aspectRatioId;

                if (context.InputData.TryParse(key, "R", out aspectRatioId))
                {
                    // Same fallback scheme as the origin: an undefined aspect ratio code becomes
                    // AspectRatioType.Default.
                    if (!context.Validator.IsEnumDefined<int>(typeof(AspectRatioType), aspectRatioId))
                    {
                        var propDesc = PropertyNameHelper.GetDisplayName<AspectRatioType>(() => logoObject.AspectRatio);
                        AspectRatioType correction = AspectRatioType.Default;

                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_Size },
                            new[] { FileConversionLogFormatter.FormatIndexedName(logoObject, logoObject.ID), propDesc }, aspectRatioId, correction));

                        aspectRatioId = (int)correction;
                    }
                }
                else
                {
                    return false;
                }

                logoObject.AspectRatio = (AspectRatioType)aspectRatioId;
            }

            if (context.InputData.HasEntry(key, "H"))
            {
                int height;

                if (context.InputData.TryParse(key, "H", out height))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "Height"), height))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_Height });
                    }
                }
                else
                {
                    return false;
                }

                // Height and width follow the position rule: an out-of-range value is logged but
                // still stored.
                logoObject.Height = height;
            }

            if (context.InputData.HasEntry(key, "W"))
            {
                int width;

                if (context.InputData.TryParse(key, "W", out width))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "Width"), width))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_Width });
                    }
                }
                else
                {
                    return false;
                }

                logoObject.Width = width;
            }

            if (context.InputData.HasEntry(key, "D"))
            {
                int directionId;

                if (context.InputData.TryParse(key, "D", out directionId))
                {
                    // The file stores a fill direction code while the logo keeps an angle; an
                    // undefined code falls back to Horizontal before ConvertToFillAngle turns the
                    // code into that angle.
                    if (!context.Validator.IsEnumDefined<int>(typeof(FillDirectionType), directionId))
                    {
                        var propDesc = PropertyNameHelper.GetDisplayName(() => logoObject.FillAngle);
                        FillDirectionType correction = FillDirectionType.Horizontal;

                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.NLM_FillDirection },
                            new[] { FileConversionLogFormatter.FormatIndexedName(logoObject, logoObject.ID), propDesc }, directionId, correction));

                        directionId = (int)correction;
                    }
                }
                else
                {
                    return false;
                }

                logoObject.FillAngle = LogoObject.ConvertToFillAngle((FillDirectionType)directionId);
            }

            if (context.InputData.HasEntry(key, "P"))
            {
                int pitch;

                if (context.InputData.TryParse(key, "P", out pitch))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(logoObject, "FillPitch"), pitch))
                    {
                        context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_GeneralFillPitch });
                    }
                }
                else
                {
                    return false;
                }

                logoObject.FillPitch = pitch;
            }

            if (context.InputData.HasEntry(key, "F"))
            {
                int fontId, fontNumber;

                if (context.InputData.TryParse(key, "F", out fontNumber))
                {
                    try
                    {
                        // Font numbers are mapped through the object number converter; any
                        // exception it throws is caught and the logo's current Font value is kept
                        // as the correction, so a bad font number does not invalidate the logo.
                        fontId = GetObjectNumberConverter().ConvertFromFormerFontNumber(fontNumber);
                    }
                    catch
                    {
                        int correction = logoObject.Font;
                        var propCategory = PropertyNameHelper.GetCategoryName(() => logoObject.Font);
                        var propDesc = PropertyNameHelper.GetDisplayName(() => logoObject.Font);
                        
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Logo, id), Resources.ZLM_Font },
                            new[] { FileConversionLogFormatter.FormatIndexedName(logoObject, logoObject.ID), propCategory, propDesc }, fontNumber,
                            correction));

                        fontId = correction;
                    }
                }
                else
                {
                    return false;
                }

                logoObject.Font = fontId;
            }

            // Runs whenever the method gets this far, whether or not any DXF entry was present:
            // each of the four values passed to RebuildLayers has every bit set, and the rebuilt
            // layer set replaces the logo's current one.
            var allLayers = Tuple.Create(uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue);
            logoObject.SetDxfLayers(logoObject.DxfLayers.RebuildLayers(allLayers));
            
            return true;
        }
    }
}
