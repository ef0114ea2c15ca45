/*
 * Reads the input's Figure sections and turns each into a line, circle or arc element on a layer's
 * custom shape object, in two passes. OnInitialize splits each section number into a layer part
 * (the thousands) and an element part (the remainder), validates both, picks the shape type from
 * the "M" entry, and registers a new element in the layer and in targets.CustomShapeElements under
 * the full number. OnConvert walks that dictionary and hands each element to the reader for its
 * shape type, which copies the section's entries into properties and logs bad values. When a
 * reader fails, OnConvert swaps the element for a default line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion.Properties;
using Resources = LmCore.Conversion.Properties.Resources;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    ///  This class makes figures.
    /// </summary>
    internal class NlmFigureSectionConverter : NlmSectionConverter
    {
        /// <summary>
        /// Dictionary for supported shape type.
        /// </summary>
        private IDictionary<int, CustomShapeType> dictSupportedShapeType;

        /// <inheritdoc/>
        internal override int? InitializationPriority { get { return 3; } }

        /// <inheritdoc/>
        internal override int? ConversionPriority { get { return 4; } }

        /// <summary>
        /// Initializes a new instance of NlmFigureSectionConverter.
        /// </summary>
        internal NlmFigureSectionConverter()
        {
            // The map from "M" values to shape types is built once per converter instance, so it
            // is ready before OnInitialize consults it through TryConvertToCustomShapeType.
            InitSupportedShapeType();
        }

        /// <inheritdoc/>
        protected override void OnInitialize(
            FileConversionContext context, SectionConverterTargets targets)
        {
            // Only sections named "Figure" followed by one or more digits are taken; those digits
            // carry both the layer number and the figure number.
            foreach (string sectionName in context.InputData.FindSections(@"^Figure\d+$"))
            {
                // The number from ConvertToId stays this figure's key in
                // targets.CustomShapeElements, and OnConvert later rebuilds the section name from
                // it with ConvertToKey.
                int id = ConvertToId("Figure", sectionName);
                // Example: section number 2005 gives layer section 2 and figure section 5; any
                // number below 1000 gives layer section 0.
                int layerSectionId = id / 1000;
                int elementSectionId = id % 1000;

                // A figure whose layer part or figure part is not one of the defined section
                // numbers is logged as InvalidFormat and skipped, so no element is ever created
                // for it.
                if (!NlmFileDefinitions.LayerSectionIds.Contains(layerSectionId) ||
                    !NlmFileDefinitions.FigureSectionIds.Contains(elementSectionId))
                {
                    // At this point only the full number is known to be meaningful, so the source
                    // name uses the whole id and the destination uses the generic custom shape
                    // element name.
                    string[] src = { FileConversionLogFormatter
                        .FormatIndexedName(Resources.NLM_Figure, id) };
                    string[] dst = { FileConversionLogFormatter
                        .FormatIndexedName(LmData.Properties.Resources.RES_CustomShapeElementName) };
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat, src, dst));
                    continue;
                }

                // The layer must already have a custom shape object in targets; a null entry is
                // logged the same way as an undefined number and the figure is skipped, since the
                // new element needs a parent.
                CustomShapeObject shapeObj = targets.CustomShapeObjects[layerSectionId];
                if (shapeObj == null)
                {
                    string[] src = { FileConversionLogFormatter
                        .FormatIndexedName(Resources.NLM_Figure, id) };
                    string[] dst ={ FileConversionLogFormatter
                        .FormatIndexedName(LmData.Properties.Resources.RES_CustomShapeElementName) };
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat, src, dst));
                    continue;
                }

                // For logging.
                string layerIndexedName = FileConversionLogFormatter
                    .FormatIndexedName(Resources.NLM_Layer, layerSectionId);
                string elementIndexedName = FileConversionLogFormatter
                    .FormatIndexedName(Resources.NLM_Figure, elementSectionId);
                // The destination name is built from the layer object and its own ID, while the
                // two source names use the section numbers read from the file.
                string dstIndexedName = FileConversionLogFormatter
                    .FormatIndexedName(shapeObj, shapeObj.ID);

                // A missing "M" entry leaves model at 0, which maps to a line; only an "M" entry
                // that is present but not a valid 32-bit integer counts as a format error.
                int model = 0;
                if (context.InputData.HasEntry(sectionName, "M") &&
                    !context.InputData.TryGetInt32(sectionName, "M", out model))
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    continue;
                }

                CustomShapeType shapeType;
                // Any model number outside the map (0 line, 1 circle, 2 arc) is logged as
                // Unsupported, with the processing-kind label appended to the source names, and
                // the figure is skipped.
                if (!TryConvertToCustomShapeType(model, out shapeType))
                {
                    string[] src =
                    {
                        layerIndexedName,
                        elementIndexedName,
                        Resources.NLM_ProcessingKind
                    };
                    string[] dst ={ dstIndexedName };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, src, dst));
                    continue;
                }

                // CreateElement chooses the element subclass from shapeType; OnConvert later casts
                // to LineElement, CircleElement or ArcElement based on ShapeType, so the two have
                // to agree.
                CustomShapeElement shapeElem = CustomShapeElement.CreateElement(shapeType, shapeObj);
                // The element's ID is the figure part only (5 for section 2005), which identifies
                // it within its layer but not across layers.
                shapeElem.ID = elementSectionId;
                shapeElem.IsEnabled = true;
                // Registered under the full section number so that OnConvert can rebuild the
                // section name and find the layer from the key alone.
                targets.CustomShapeElements.Add(id, shapeElem);

                // Whatever element the layer already holds under this ID is removed before the new
                // one is added, so the new element takes that slot instead of sitting beside an
                // older one.
                shapeObj.Remove(shapeObj.Elements[shapeElem.ID]);
                shapeObj.Add(shapeElem);
            }
        }

        /// <inheritdoc/>
        protected override void OnConvert(
            FileConversionContext context, SectionConverterTargets targets)
        {
            // The loop body may remove and re-add entries in targets.CustomShapeElements, so it
            // iterates over an array copy rather than over the live collection.
            var iterEntry = targets.CustomShapeElements.ToArray();
            foreach (KeyValuePair<int, CustomShapeElement> keyValuePair in iterEntry)
            {
                int id = keyValuePair.Key;
                // Only the layer part is needed here, to look up the layer object if the element
                // has to be replaced after a failed read.
                int layerSectionId = id / 1000;
                CustomShapeElement shapeElem = keyValuePair.Value;

                // Each reader returns false after a format error or a failed whole-shape check;
                // values that are merely logged as out of range still count as success.
                bool isShapeCorrect = true;
                // The casts below rely on OnInitialize having created each element with
                // CreateElement for this same shape type.
                if (shapeElem.ShapeType == CustomShapeType.Line)
                {
                    isShapeCorrect = OnConvertLine(context, (LineElement)shapeElem, id);
                }
                else if (shapeElem.ShapeType == CustomShapeType.Circle)
                {
                    isShapeCorrect = OnConvertCircle(context, (CircleElement)shapeElem, id);
                }
                else if (shapeElem.ShapeType == CustomShapeType.Arc)
                {
                    isShapeCorrect = OnConvertArc(context, (ArcElement)shapeElem, id);
                }
                else
                {
                    // OnInitialize only produces the three types listed in dictSupportedShapeType,
                    // so an element of any other type is not logged but thrown as an exception.
                    throw new ArgumentException(@"Unkown processing kind");
                }

                if (!isShapeCorrect)
                {
                    // 不適切な値のままだと、この後のFormatCheckで調整できず、初期値のままになるので初期値で置き換えておく
                    CustomShapeObject shapeObj = targets.CustomShapeObjects[layerSectionId];
                    // The replacement is always a new default Line carrying the failed element's
                    // ID, whatever the original shape type was.
                    CustomShapeElement line =
                        CustomShapeElement.CreateElement(CustomShapeType.Line, shapeObj);
                    line.ID = shapeElem.ID;
                    // The swap is done in both places, the layer and targets.CustomShapeElements,
                    // under the same key, so the figure keeps its slot and later passes see only
                    // the default line.
                    shapeObj.Remove(shapeElem);
                    targets.CustomShapeElements.Remove(id);
                    shapeObj.Add(line);
                    targets.CustomShapeElements.Add(id, line);
                }
            }
        }

        /// <summary>
        /// Reads X0, Y0, X1, Y1 (start and end point), L (dashed flag), SO (dash length) and BK
        /// (dash pitch) from the figure's section into the line, in that order. An absent key
        /// leaves the element's current value. An entry that cannot be parsed logs InvalidFormat
        /// and returns false at once, so later keys are never read. Out-of-range positions are
        /// logged but kept; invalid dash settings are replaced with defaults. Returns true only
        /// when the finished line also passes IsFormShape.
        /// </summary>
        private bool OnConvertLine(
            FileConversionContext context, LineElement line, int id)
        {
            // ConvertToKey rebuilds the section name from the full number, the reverse of
            // ConvertToId in OnInitialize.
            string sectionName = ConvertToKey("Figure", id);

            // The section numbers feed the source names in the log; the layer and element IDs feed
            // the destination names.
            int layerSectionId = id / 1000;
            int elementSectionId = id % 1000;

            // Parent is the layer object the element was added to in OnInitialize, which is why
            // the cast to CustomShapeObject holds for elements created there.
            MarkingDataBase layerObj = line.Parent;
            int layerId = ((CustomShapeObject)layerObj).ID;

            string layerIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(Resources.NLM_Layer, layerSectionId);
            string elementIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(Resources.NLM_Figure, elementSectionId);
            string dstLayerIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(layerObj, layerId);
            string dstFigureIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(line, line.ID);

            // HasEntry is checked first so that a missing key is not mistaken for a parse failure;
            // only a value that is present but unparsable ends the read.
            if (context.InputData.HasEntry(sectionName, "X0"))
            {
                int x0;
                if (context.InputData.TryParse(sectionName, "X0", out x0))
                {
                    // An out-of-range start X is reported through LogOutOfRange but still assigned
                    // as read, unlike the dash length and pitch below, which are replaced by
                    // defaults.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "StartPositionX"), x0))
                    {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_StartPointXPos});
                    }
                    line.StartPositionX = x0;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    // Returning here skips every later key, so the remaining properties keep
                    // whatever values the new element was created with.
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Y0"))
            {
                int y0;
                if (context.InputData.TryParse(sectionName, "Y0", out y0))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "StartPositionY"), y0))
                    {
                        context.Logger2.LogOutOfRange(new[] { layerIndexedName, elementIndexedName, Resources.NLM_StartPointYPos });
                    }
                    line.StartPositionY = y0;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            // The end point follows the same pattern as the start point: logged when out of range,
            // assigned anyway, false on a parse failure.
            if (context.InputData.HasEntry(sectionName, "X1"))
            {
                int x1;
                if (context.InputData.TryParse(sectionName, "X1", out x1))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "EndPositionX"), x1))
                    {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_EndPointXPos});
                    }
                    line.EndPositionX = x1;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Y1"))
            {
                int y1;
                if (context.InputData.TryParse(sectionName, "Y1", out y1))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "EndPositionY"), y1))
                    {
                        context.Logger2.LogOutOfRange(new[] { layerIndexedName, elementIndexedName, Resources.NLM_EndPointYPos });
                    }
                    line.EndPositionY = y1;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "L"))
            {
                int isDashed;
                if (context.InputData.TryParse(sectionName, "L", out isDashed))
                {
                    // A value that IsBoolean rejects is logged as InvalidValue together with the
                    // substitute 0 and then replaced, so the line ends up solid; an accepted value
                    // sets IsDashed to value != 0.
                    if (!context.Validator.IsBoolean(isDashed))
                    {
                        int assumeValue = 0;
                        string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_DashedLine };
                        // The target property's category and display names are added to the
                        // destination names so the log entry points at the property that received
                        // the substitute.
                        var category = PropertyNameHelper.GetCategoryName(() => line.IsDashed);
                        var propName = PropertyNameHelper.GetDisplayName(() => line.IsDashed);
                        string[] dst ={ dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(FileConversionResults.InvalidValue, src, dst, isDashed, assumeValue));
                        isDashed = assumeValue;
                    }

                    line.IsDashed = isDashed != 0;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "SO"))
            {
                int solid;
                if (context.InputData.TryParse(sectionName, "SO", out solid))
                {
                    // Unlike the positions, an out-of-range dash length is not kept: it is logged
                    // with the read value and Constants.Default.DashedLineLengthInitial, and that
                    // default is assigned instead.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "DashedLineLength"), solid))
                    {
                        int assumeValue = Constants.Default.DashedLineLengthInitial;
                        string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_DashedLineLength };
                        var category = PropertyNameHelper.GetCategoryName(() => line.DashedLineLength);
                        var propName = PropertyNameHelper.GetDisplayName(() => line.DashedLineLength);
                        string[] dst ={ dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue, src, dst, solid, assumeValue));
                        solid = assumeValue;
                    }

                    line.DashedLineLength = solid;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "BK"))
            {
                int blank;
                if (context.InputData.TryParse(sectionName, "BK", out blank))
                {
                    // The dash pitch gets the same substitution, with
                    // Constants.Default.DashedLinePitchInitial as the replacement value.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "DashedLinePitch"), blank))
                    {
                        int assumeValue = Constants.Default.DashedLinePitchInitial;
                        string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_DashedLinePitcth };
                        var category = PropertyNameHelper.GetCategoryName(() => line.DashedLinePitch);
                        var propName = PropertyNameHelper.GetDisplayName(() => line.DashedLinePitch);
                        string[] dst ={ dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue, src, dst, blank, assumeValue));
                        blank = assumeValue;
                    }

                    line.DashedLinePitch = blank;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            // IsFormShape judges the finished line as a whole after every property is set; a
            // failure is logged as InvalidSetting, and returning false makes OnConvert replace the
            // element with a default line.
            if (!line.IsFormShape())
            {
                string[] src = { layerIndexedName, elementIndexedName };
                string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                context.Logger2.Add(
                    FileConversionLog.Create(FileConversionResults.InvalidSetting, src, dst));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads X and Y (centre) and R0 (radius) into the circle, then L, SO and BK for the dash
        /// settings, under the same rules as OnConvertLine: absent keys keep current values, an
        /// unparsable one returns false at once, out-of-range geometry is logged and kept, and
        /// invalid dash settings are replaced. Returns true only if the finished circle passes
        /// IsFormShape.
        /// </summary>
        private bool OnConvertCircle(
            FileConversionContext context, CircleElement circle, int id)
        {
            string sectionName = ConvertToKey("Figure", id);

            int layerSectionId = id / 1000;
            int elementSectionId = id % 1000;

            MarkingDataBase layerObj = circle.Parent;
            int layerId = ((CustomShapeObject)layerObj).ID;

            string layerIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(Resources.NLM_Layer, layerSectionId);
            string elementIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(Resources.NLM_Figure, elementSectionId);
            string dstLayerIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(layerObj, layerId);
            string dstFigureIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(circle, circle.ID);

            if (context.InputData.HasEntry(sectionName, "X"))
            {
                int x;
                if (context.InputData.TryParse(sectionName, "X", out x))
                {
                    // Centre X is logged when out of range yet still assigned, as the start
                    // positions are for lines.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "CenterPositionX"), x))
                    {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_CenterXPos});
                    }
                    circle.CenterPositionX = x;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Y"))
            {
               int y;
               if (context.InputData.TryParse(sectionName, "Y", out y))
               {
                   if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "CenterPositionY"), y))
                   {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_StartPointYPos});
                   }
                   circle.CenterPositionY = y;
               }
               else
               {
                   string[] src = { layerIndexedName, elementIndexedName };
                   string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                   context.Logger2.Add(
                       FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                   return false;
               }
            }

            // The L, SO and BK reads are nested inside this block, so they run only when the
            // section has an R0 entry; without R0 any dash entries are ignored and the dash
            // settings stay as they are.
            if (context.InputData.HasEntry(sectionName, "R0"))
            {
                int r0;
                if (context.InputData.TryParse(sectionName, "R0", out r0))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "Radius"), r0))
                    {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_FigureRadius});
                    }
                    // The radius is assigned even after an out-of-range log entry, so the
                    // whole-shape check at the end is what can still reject it.
                    circle.Radius = r0;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }

                if (context.InputData.HasEntry(sectionName, "L"))
                {
                    int isDashed;
                    if (context.InputData.TryParse(sectionName, "L", out isDashed))
                    {
                        // Same rule as for lines: a value IsBoolean rejects is logged and becomes
                        // 0, so the circle is drawn solid.
                        if (!context.Validator.IsBoolean(isDashed))
                        {
                            int assumeValue = 0;
                            string[] src ={ layerIndexedName, elementIndexedName, Resources.NLM_DashedLine };
                            var category = PropertyNameHelper.GetCategoryName(() => circle.IsDashed);
                            var propName = PropertyNameHelper.GetDisplayName(() => circle.IsDashed);
                            string[] dst ={ dstLayerIndexedName, dstFigureIndexedName, category, propName };
                            context.Logger2.Add(
                                FileConversionLog.Create(FileConversionResults.InvalidValue, src, dst, isDashed, assumeValue));
                            isDashed = assumeValue;
                        }

                        circle.IsDashed = isDashed != 0;
                    }
                    else
                    {
                        string[] src ={ layerIndexedName, elementIndexedName };
                        string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                        context.Logger2.Add(
                            FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                        return false;
                    }
                }

                if (context.InputData.HasEntry(sectionName, "SO"))
                {
                    int solid;
                    if (context.InputData.TryParse(sectionName, "SO", out solid))
                    {
                        // An out-of-range dash length is logged and replaced with
                        // Constants.Default.DashedLineLengthInitial, as for lines.
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "DashedLineLength"), solid))
                        {
                            int assumeValue = Constants.Default.DashedLineLengthInitial;
                            string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_DashedLineLength };
                            var category = PropertyNameHelper.GetCategoryName(() => circle.DashedLineLength);
                            var propName = PropertyNameHelper.GetDisplayName(() => circle.DashedLineLength);
                            string[] dst = { dstLayerIndexedName, dstFigureIndexedName, category, propName };
                            context.Logger2.Add(
                                FileConversionLog.Create(
                                    FileConversionResults.InvalidValue, src, dst, solid, assumeValue));
                            solid = assumeValue;
                        }

                        circle.DashedLineLength = solid;
                    }
                    else
                    {
                        string[] src = { layerIndexedName, elementIndexedName };
                        string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                        context.Logger2.Add(
                            FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                        return false;
                    }
                }

                if (context.InputData.HasEntry(sectionName, "BK"))
                {
                    int blank;
                    if (context.InputData.TryParse(sectionName, "BK", out blank))
                    {
                        // An out-of-range dash pitch is logged and replaced with
                        // Constants.Default.DashedLinePitchInitial.
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "DashedLinePitch"), blank))
                        {
                            int assumeValue = Constants.Default.DashedLinePitchInitial;
                            string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_DashedLinePitcth };
                            var category = PropertyNameHelper.GetCategoryName(() => circle.DashedLinePitch);
                            var propName = PropertyNameHelper.GetDisplayName(() => circle.DashedLinePitch);
                            string[] dst = { dstLayerIndexedName, dstFigureIndexedName, category, propName };
                            context.Logger2.Add(
                                FileConversionLog.Create(
                                    FileConversionResults.InvalidValue, src, dst, blank, assumeValue));
                            blank = assumeValue;
                        }

                        circle.DashedLinePitch = blank;
                    }
                    else
                    {
                        string[] src = { layerIndexedName, elementIndexedName };
                        string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                        context.Logger2.Add(
                            FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                        return false;
                    }
                }
            }

            // The whole-shape check comes last, so a circle can be rejected here even when every
            // single value parsed and passed its own check.
            if (!circle.IsFormShape())
            {
                string[] src = { layerIndexedName, elementIndexedName };
                string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                context.Logger2.Add(
                    FileConversionLog.Create(FileConversionResults.InvalidSetting, src, dst));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads X0, Y0, X1, Y1 (start and end point), R1 (radius), D (direction), F (open angle),
        /// L, SO and BK into the arc, in that order. Absent keys keep current values, an unparsable
        /// one logs InvalidFormat and returns false at once, out-of-range geometry is logged but
        /// kept, and enum or dash values that fail validation are replaced with defaults. Returns
        /// true only if the finished arc passes IsFormShape.
        /// </summary>
        private bool OnConvertArc(
            FileConversionContext context, ArcElement arc, int id)
        {
            string sectionName = ConvertToKey("Figure", id);

            int layerSectionId = id / 1000;
            int elementSectionId = id % 1000;

            MarkingDataBase layerObj = arc.Parent;
            int layerId = ((CustomShapeObject)layerObj).ID;

            string layerIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(Resources.NLM_Layer, layerSectionId);
            string elementIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(Resources.NLM_Figure, elementSectionId);
            string dstLayerIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(layerObj, layerId);
            string dstFigureIndexedName = FileConversionLogFormatter
                             .FormatIndexedName(arc, arc.ID);

            // The start and end points use the same keys and the same log labels as for lines.
            if (context.InputData.HasEntry(sectionName, "X0"))
            {
                int x0;
                if (context.InputData.TryParse(sectionName, "X0", out x0))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "StartPositionX"), x0))
                    {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_StartPointXPos});
                    }
                    arc.StartPositionX = x0;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Y0"))
            {
                int y0;
                if (context.InputData.TryParse(sectionName, "Y0", out y0))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "StartPositionY"), y0))
                    {
                        context.Logger2.LogOutOfRange(new[] { layerIndexedName, elementIndexedName, Resources.NLM_StartPointYPos });
                    }
                    arc.StartPositionY = y0;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "X1"))
            {
                int x1;
                if (context.InputData.TryParse(sectionName, "X1", out x1))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "EndPositionX"), x1))
                    {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_EndPointXPos});
                    }
                    arc.EndPositionX = x1;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Y1"))
            {
                int y1;
                if (context.InputData.TryParse(sectionName, "Y1", out y1))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "EndPositionY"), y1))
                    {
                        context.Logger2.LogOutOfRange(new[] { layerIndexedName, elementIndexedName, Resources.NLM_EndPointYPos });
                    }
                    arc.EndPositionY = y1;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            // Arcs take their radius from R1, not from R0 as circles do, and unlike circles their
            // dash settings are read whether or not a radius entry exists.
            if (context.InputData.HasEntry(sectionName, "R1"))
            {
                int r1;
                if (context.InputData.TryParse(sectionName, "R1", out r1))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "Radius"), r1))
                    {
                        context.Logger2.LogOutOfRange(new[]{layerIndexedName, elementIndexedName, Resources.NLM_FigureRadius});
                    }
                    arc.Radius = r1;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "D"))
            {
                int direction;
                if (context.InputData.TryParse(sectionName, "D", out direction))
                {
                    // Casting an int to an enum in C# accepts undefined numbers, so D is first
                    // checked against the values defined in DirectionType; an undefined value is
                    // logged and replaced with 0 before the cast to MySweepDirection.
                    if (!context.Validator.IsEnumDefined<int>(typeof(DirectionType), direction))
                    {
                        int assumeValue = 0;
                        string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_Direction };
                        var category = PropertyNameHelper.GetCategoryName(() => arc.Direction);
                        var propName = PropertyNameHelper.GetDisplayName(() => arc.Direction);
                        string[] dst = { dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue, src, dst, direction, assumeValue));
                        direction = assumeValue;
                    }

                    arc.Direction = (MySweepDirection)direction;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "F"))
            {
                int angle;
                if (context.InputData.TryParse(sectionName, "F", out angle))
                {
                    // F gets the same check against OpenAngleKind, with 0 as the substitute for an
                    // undefined value, before the cast.
                    if (!context.Validator.IsEnumDefined<int>(typeof(OpenAngleKind), angle))
                    {
                        int assumeValue = 0;
                        string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_OpenAngle };
                        var category = PropertyNameHelper.GetCategoryName(() => arc.OpenAngle);
                        var propName = PropertyNameHelper.GetDisplayName(() => arc.OpenAngle);
                        string[] dst = { dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue, src, dst, angle, assumeValue));
                        angle = assumeValue;
                    }

                    arc.OpenAngle = (OpenAngleKind)angle;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "L"))
            {
                int isDashed;
                if (context.InputData.TryParse(sectionName, "L", out isDashed))
                {
                    // A value IsBoolean rejects is logged and replaced with 0, leaving the arc
                    // solid.
                    if (!context.Validator.IsBoolean(isDashed))
                    {
                        int assumeValue = 0;
                        string[] src ={ layerIndexedName, elementIndexedName, Resources.NLM_DashedLine };
                        var category = PropertyNameHelper.GetCategoryName(() => arc.IsDashed);
                        var propName = PropertyNameHelper.GetDisplayName(() => arc.IsDashed);
                        string[] dst ={ dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(FileConversionResults.InvalidValue, src, dst, isDashed, assumeValue));
                        isDashed = assumeValue;
                    }

                    arc.IsDashed = isDashed != 0;
                }
                else
                {
                    string[] src ={ layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "SO"))
            {
                int solid;
                if (context.InputData.TryParse(sectionName, "SO", out solid))
                {
                    // An out-of-range dash length falls back to
                    // Constants.Default.DashedLineLengthInitial, logged with both values.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "DashedLineLength"), solid))
                    {
                        int assumeValue = Constants.Default.DashedLineLengthInitial;
                        string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_DashedLineLength };
                        var category = PropertyNameHelper.GetCategoryName(() => arc.DashedLineLength);
                        var propName = PropertyNameHelper.GetDisplayName(() => arc.DashedLineLength);
                        string[] dst = { dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue, src, dst, solid, assumeValue));
                        solid = assumeValue;
                    }

                    arc.DashedLineLength = solid;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "BK"))
            {
                int blank;
                if (context.InputData.TryParse(sectionName, "BK", out blank))
                {
                    // An out-of-range dash pitch falls back to
                    // Constants.Default.DashedLinePitchInitial, logged with both values.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "DashedLinePitch"), blank))
                    {
                        int assumeValue = Constants.Default.DashedLinePitchInitial;
                        string[] src = { layerIndexedName, elementIndexedName, Resources.NLM_DashedLinePitcth };
                        var category = PropertyNameHelper.GetCategoryName(() => arc.DashedLinePitch);
                        var propName = PropertyNameHelper.GetDisplayName(() => arc.DashedLinePitch);
                        string[] dst = { dstLayerIndexedName, dstFigureIndexedName, category, propName };
                        context.Logger2.Add(
                            FileConversionLog.Create(
                                FileConversionResults.InvalidValue, src, dst, blank, assumeValue));
                        blank = assumeValue;
                    }

                    arc.DashedLinePitch = blank;
                }
                else
                {
                    string[] src = { layerIndexedName, elementIndexedName };
                    string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                    context.Logger2.Add(
                        FileConversionLog.Create(FileConversionResults.InvalidFormat, src, dst));
                    return false;
                }
            }

            // The whole-shape check runs last, after the direction and open angle are set; false
            // here makes OnConvert put a default line in the arc's place.
            if (!arc.IsFormShape())
            {
                string[] src = { layerIndexedName, elementIndexedName };
                string[] dst ={ dstLayerIndexedName, dstFigureIndexedName };
                context.Logger2.Add(
                    FileConversionLog.Create(FileConversionResults.InvalidSetting, src, dst));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initializes Key-Value descriptor.
        /// </summary>
        private void InitSupportedShapeType()
        {
            // Only model numbers 0, 1 and 2 are supported, mapping to line, circle and arc;
            // TryConvertToCustomShapeType reports every other number as unsupported.
            this.dictSupportedShapeType = new Dictionary<int, CustomShapeType>
            {
                { 0, CustomShapeType.Line },
                { 1, CustomShapeType.Circle },
                { 2, CustomShapeType.Arc },
            };
        }

        /// <summary>
        /// Tries to convert from model number.
        /// </summary>
        /// <param name="modelNumber">The model number.</param>
        /// <param name="type">The type of shape.</param>
        /// <returns>true if convert is succeeded.</returns>
        private bool TryConvertToCustomShapeType(int modelNumber, out CustomShapeType type)
        {
            // The out parameter must be assigned on every path, so Line is set first as a
            // placeholder; OnInitialize skips the figure whenever false is returned, so that
            // placeholder is never used.
            type = CustomShapeType.Line;

            // Example: a model of 1 returns true with Circle; a model of 3 returns false and
            // leaves type as Line.
            if (this.dictSupportedShapeType.ContainsKey(modelNumber))
            {
                type = this.dictSupportedShapeType[modelNumber];
                return true;
            }

            return false;
        }
    }
}
