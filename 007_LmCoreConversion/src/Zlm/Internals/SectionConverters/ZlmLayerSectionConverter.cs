/*
 * Turns each "Layer<n>" section of the ZLM input into a custom shape object with line, circle and
 * arc elements, working in two phases that must run in order. OnInitialize creates one empty shape
 * per section whose id is allowed, places it in the marking-object list chosen by the section's WA
 * entry, and records it in targets.CustomShapeObjects under the section id. OnConvert later walks
 * that map and fills each shape through OnConvertLayer, which dispatches every L<n> entry to
 * OnConvertLine, OnConvertCircle or OnConvertArc by the model number in its first comma-separated
 * field. Out-of-range values are only logged and still stored. Unparseable text, a failed ×10
 * scaling, an out-of-range angle or too few fields make the whole layer fail. A failed layer is
 * removed from both target collections, and its earlier logs are replaced by one InvalidFormat
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore.MarkingData;
using LmCore.Utility;

using LmData.Properties;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters {
    /// <summary>
    /// Section converter for layer sections; the shared state between its two phases is the pair of
    /// collections in SectionConverterTargets, not fields of this class.
    /// </summary>
    internal class ZlmLayerSectionConverter : ZlmSectionConverter {
        /// <summary>
        /// Maps the numeric model code in the first field of an L&lt;n&gt; entry to an element
        /// type; filled once by the constructor and only read afterwards.
        /// </summary>
        private IDictionary<int, CustomShapeType> dictSupportedShapeType;

        /// <summary>
        /// Constant priority this converter reports for the initialization phase; how it ranks
        /// against other section converters is decided by the base class.
        /// </summary>
        internal override int? InitializationPriority{
            get{
                return 4;
            }
        }

        /// <summary>
        /// Constant priority reported for the conversion phase; like the initialization value, it
        /// is interpreted by the base converter.
        /// </summary>
        internal override int? ConversionPriority{
            get{
                return 3;
            }
        }

        /// <summary>
        /// The model-number table must exist before any conversion, because
        /// TryConvertToCustomShapeType reads it without a null check.
        /// </summary>
        internal ZlmLayerSectionConverter() {
            InitSupportedShapeType();
        }

        /// <summary>
        /// Runs before OnConvert and creates every shape that OnConvert later fills; a section
        /// skipped here is never converted.
        /// </summary>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets) {
            // Only section names made of "Layer" followed by digits match, so a name such as
            // "LayerA" or "Layer1x" is ignored without any log.
            foreach( var sectionName in context.InputData.FindSections("^Layer\\d+$") ) {
                var sectionId = ConvertToId("Layer", sectionName);
                // The shape is created before the id check because even the rejection log needs it
                // to build its object name.
                var shape = MarkingObjectBase.CreateNewObject(MarkingObjectType.CUSTOM_SHAPE) as CustomShapeObject;
                // A section id outside LayerSectionIds is rejected as a whole: earlier logs filed
                // under that layer's name are dropped and one InvalidFormat entry replaces them,
                // so each rejected layer yields a single message.
                if(ZlmFileDefinitions.LayerSectionIds.Contains(sectionId) == false) {
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, sectionId));
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, sectionId)}, new string[]{FileConversionLogFormatter.FormatIndexedName(shape)}, null, null));
                    continue;
                }
                // The object number is derived from the section id by the shared converter, so the
                // shape's ID and the section id are different numbers.
                shape.ID = GetObjectNumberConverter().ConvertFromFormerShapeObjecdObjectNumber(sectionId);
                int layerId;
                // The WA entry chooses which marking-object list receives the shape; when the
                // entry is absent or unreadable, layerId keeps whatever TryGetInt32 left in it.
                if( context.InputData.TryGetInt32(sectionName, "WA", out layerId) ) {
                    // An unknown layer number is logged as InvalidValue with 0 as the substitute,
                    // and the shape goes into list 0; for example WA=99 outside LayerIds puts the
                    // shape in list 0.
                    if( ZlmFileDefinitions.LayerIds.Contains(layerId) == false ) {
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, new string[]{FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, sectionId), Properties.Resources.ZLM_LayerNo}, null, layerId, 0));
                        layerId = 0;
                    }
                }
                // The shape is listed both under its layer number here and under its section id on
                // the next line; OnConvert depends on both entries when it removes a failed shape.
                targets.MarkingObjects[layerId].Add(shape);
                // Keyed by section id, not by layer number; OnConvert treats this key as the
                // section number when it rebuilds the section name.
                targets.CustomShapeObjects.Add(sectionId, shape);
            }
        }

        /// <summary>
        /// Second phase: fills every shape registered in OnInitialize and removes any whose layer
        /// cannot be converted.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets) {
            // ToArray takes a snapshot, because failed entries are removed from CustomShapeObjects
            // inside this loop and a live enumeration of the collection would be invalidated.
            foreach(var pair in targets.CustomShapeObjects.ToArray()) {
                // Despite its name, this is the section id that OnInitialize used as the
                // dictionary key.
                var layerId = pair.Key;
                var customShape = pair.Value;
                // A false result means the layer's data is unusable as a whole; out-of-range
                // values alone never cause it.
                bool isSucess= OnConvertLayer(context, customShape, layerId);
                if(isSucess == false) {
                    // The shape was added to exactly one marking-object list in OnInitialize, so
                    // First finds that list and the shape is taken out of the output.
                    targets.MarkingObjects.Values.First(v => v.Contains(customShape)).Remove(customShape);
                    targets.CustomShapeObjects.Remove(layerId);
                    // Logs already written for this layer (out-of-range warnings, defaults used)
                    // are dropped so only the single InvalidFormat entry below remains for the
                    // failed layer.
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, layerId));
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, layerId)}, new string[]{FileConversionLogFormatter.FormatIndexedName(customShape)}, null, null));
                }
            }
        }

        /// <summary>
        /// Reads the layer's header keys and its L&lt;n&gt; figure entries into customShape;
        /// returns false to make OnConvert discard the whole layer, true otherwise, even when some
        /// figures were skipped.
        /// </summary>
        private bool OnConvertLayer(FileConversionContext context, CustomShapeObject customShape, int id) {
            var sectionName = ConvertToKey("Layer", id);
            var name = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, id);
            // The shape's name for logs uses the object number set in OnInitialize, while name
            // uses the section id.
            var shapeName = FileConversionLogFormatter.FormatIndexedName(customShape, customShape.ID);

            int x;
            // Each header key is optional; an absent key leaves the property at the value the new
            // shape was created with.
            if( context.InputData.HasEntry(sectionName, "X") ) {
                if( context.InputData.TryParse<int>(sectionName, "X", out x) == false ){
                    return false;
                }
                // For X and Y an out-of-range value is only logged and is still assigned, so the
                // shape can keep a value the validator rejected.
                if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, "PositionX"), x) == false) {
                    context.Logger2.LogOutOfRange(name, Properties.Resources.ZLM_XOffset);
                }
                customShape.PositionX = x;
            }

            int y;
            if( context.InputData.HasEntry(sectionName, "Y") ) {
                if( context.InputData.TryParse<int>(sectionName, "Y", out y) == false ) {
                    return false;
                }
                if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, "PositionY"), y) == false) {
                    context.Logger2.LogOutOfRange(name, Properties.Resources.ZLM_YOffset);
                }
                customShape.PositionY = y;
            }

            int s;
            int angle;
            // S is stored in tenths: for example S=45 gives Angle 450.
            if( context.InputData.HasEntry(sectionName, "S") ) {
                if( context.InputData.TryParse<int>(sectionName, "S", out s) == false ) {
                    return false;
                }
                // The layer fails whenever TryMultiply reports failure for the scaled angle.
                if( TryMultiply(s, 10, out angle) == false ) {
                    return false;
                }
                // Angle is assigned before the range check; if the check fails the whole layer is
                // discarded, so the value never reaches the output.
                customShape.Angle = angle;
                // Unlike the position and offset keys, an out-of-range angle is fatal for the
                // layer rather than just logged.
                if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, "Angle"), angle) == false) {
                    return false;
                }

            }

            ushort ph;
            ushort phOffset;
            // PH, SH and WH follow one pattern: an unsigned 16-bit value multiplied by 10, logged
            // when out of range but still stored. For example PH=12 gives LaserPowerOffset 120.
            if( context.InputData.HasEntry(sectionName, "PH") ) {
                if( context.InputData.TryParse<ushort>(sectionName, "PH", out ph) == false ) {
                    return false;
                }
                // The product must fit in a ushort: 6554 × 10 = 65540 already exceeds 65535, so
                // only small inputs can be scaled, and a failed multiply fails the layer.
                if( TryMultiply(ph, 10, out phOffset) == false ) {
                    return false;
                }
                if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, "LaserPowerOffset"), phOffset) == false) {
                    context.Logger2.LogOutOfRange(name, Properties.Resources.ZLM_PowerCor);
                }
                customShape.LaserPowerOffset = phOffset;
            }

            ushort sh;
            ushort shOffset;
            // Same scaling and range handling as PH, applied to the scan speed offset.
            if( context.InputData.HasEntry(sectionName, "SH") ) {
                if( context.InputData.TryParse<ushort>(sectionName, "SH", out sh) == false ) {
                    return false;
                }
                if( TryMultiply(sh, 10, out shOffset) == false ) {
                    return false;
                }
                if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, "ScanSpeedOffset"), shOffset) == false) {
                    context.Logger2.LogOutOfRange(name, Properties.Resources.ZLM_ScanSpeedCor);
                }
                customShape.ScanSpeedOffset = shOffset;
            }

            ushort wh;
            ushort whOffset;
            // Same scaling and range handling as PH, applied to the pulse cycle offset.
            if( context.InputData.HasEntry(sectionName, "WH") ) {
                if( context.InputData.TryParse<ushort>(sectionName, "WH", out wh) == false ) {
                    return false;
                }
                if( TryMultiply(wh, 10, out whOffset) == false ) {
                    return false;
                }
                if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, "PulseCycleOffset"), whOffset) == false) {
                    context.Logger2.LogOutOfRange(name, Properties.Resources.ZLM_PulseCycleCor);
                }
                customShape.PulseCycleOffset = whOffset;
            }

            // Each entry named "L" plus digits describes one figure; the digits become the element
            // ID and select the slot the element replaces in the shape.
            foreach( var lineName in context.InputData.FindEntries(sectionName, "^L\\d+$") ) {
                int lineId = ConvertToId("L", lineName);
                var figureName = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Figure, lineId);
                // A figure number outside LayerElementIds is logged as Unsupported and skipped;
                // the rest of the layer is still converted.
                if( ZlmFileDefinitions.LayerElementIds.Contains(lineId) == false ) {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, new string[]{name, figureName}, new string[]{shapeName}));
                    continue;
                }
                var figure = string.Empty;
                // An entry that cannot be read as a string is skipped silently, with no log and no
                // element.
                if( context.InputData.TryGetString(sectionName, lineName, out figure) ) {
                    // The null guard lets Split run on an empty string, which yields one empty
                    // field; that field then fails int.TryParse and takes the InvalidFormat branch
                    // below.
                    figure = figure ?? string.Empty;
                    var values = figure.Split(',');
                    // Holds Line only until the model number is read; every path that reaches
                    // CreateElement has overwritten it through TryConvertToCustomShapeType.
                    var type = CustomShapeType.Line; // by default
                    int modelNumber;
                    // Field 0 is the model number: 0 for a line, 1 for a circle, 2 for an arc. For
                    // example "1,100,200,50,0" is a circle.
                    if( int.TryParse(values[0], out modelNumber) ) {
                        // A readable but unknown model number, such as 3, skips only this figure,
                        // with an Unsupported log.
                        if(TryConvertToCustomShapeType(modelNumber, out type) == false){
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, new string[]{name, figureName}, new string[]{shapeName}));
                            continue;
                        }
                    }
                    else {
                        // An unreadable model number clears the layer's earlier logs and records
                        // one InvalidFormat entry.
                        context.Logger2.RemoveLogs(name);
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{name}, new string[]{shapeName}));
                        // break stops processing the remaining figures of this layer, but the
                        // method still returns true, so the shape is kept with the elements
                        // converted before this entry.
                        break;
                    }
                    // The element is created with the shape as its parent; the per-type converters
                    // below read that parent to build log names.
                    var lineElement = CustomShapeElement.CreateElement(type, customShape);
                    lineElement.ID = lineId;

                    int elementLength;
                    // The minimum field count for each type is the number of entries in its
                    // definition collection in ZlmFileDefinitions.
                    if(type == CustomShapeType.Line) {
                        elementLength = ZlmFileDefinitions.LayerLineElementLength.Count();
                    }
                    else if(type == CustomShapeType.Circle) {
                        elementLength = ZlmFileDefinitions.LayerCircleElementLength.Count();
                    }
                    else if(type == CustomShapeType.Arc) {
                        elementLength = ZlmFileDefinitions.LayerArcElementLength.Count();
                    }
                    else {
                        // The model-number table maps only to Line, Circle and Arc, so this branch
                        // and the matching one below are reached only if that table gains another
                        // type.
                        throw new ArgumentException("Unkown processing kind");
                    }
                    // Too few fields fails the whole layer. This check also guarantees the fixed
                    // indexes used in the per-type converters are present; optional trailing dash
                    // fields are checked separately there.
                    if(values.Length < elementLength) {
                        return false;
                    }

                    // The per-type converters re-read the same entry by key rather than receiving
                    // the values array parsed here.
                    bool result = false;                    
                    if(type == CustomShapeType.Line) {
                        result = OnConvertLine(context, (LineElement)lineElement, id);
                    }
                    else if(type == CustomShapeType.Circle) {
                        result = OnConvertCircle(context, (CircleElement)lineElement, id);
                    }
                    else if(type == CustomShapeType.Arc) {
                        result = OnConvertArc(context, (ArcElement)lineElement, id);
                    }
                    else {
                        throw new ArgumentException("Unkown processing kind");
                    }
                    // Any field of any figure that cannot be parsed rejects the entire layer, not
                    // just this figure.
                    if(result == false) {
                        return false;
                    }

                    // The element is enabled only after its fields have converted successfully.
                    lineElement.IsEnabled = true;
                    // The new element replaces whatever element the shape holds under the same ID,
                    // so an L<n> entry overwrites slot n instead of being appended beside it.
                    customShape.Remove(customShape.Elements[lineElement.ID]);
                    customShape.Add(lineElement);
                }
            }

            return true;
        }

        /// <summary>
        /// Fills a line element from fields 1 to 7 of its L&lt;n&gt; entry: start X, start Y, end
        /// X, end Y, dashed flag, then the optional dash length and pitch. It returns false only
        /// for unparseable text; out-of-range numbers are logged and kept.
        /// </summary>
        private bool OnConvertLine(FileConversionContext context, LineElement line, int sectionId) {
            var sectionName = ConvertToKey("Layer", sectionId);
            var shape = line.Parent;
            var shapeId = ((CustomShapeObject)shape).ID;
            var lineId = ((CustomShapeElement)line).ID;
            
            var sectionNameForLog = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, sectionId);
            var figureNameForLog = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Figure, lineId);
            var shapeNameForLog = FileConversionLogFormatter.FormatIndexedName(shape, shapeId);
            var lineNameforLog = FileConversionLogFormatter.FormatIndexedName(line, line.ID);

            // The key is rebuilt from the element ID, which OnConvertLayer set from the entry
            // name, so the same entry is read again.
            var keyName = ConvertToKey("L", lineId);
            var figure = string.Empty;
            // If the entry cannot be read here, nothing is set and the method still reports
            // success.
            if( context.InputData.TryGetString(sectionName, keyName, out figure) ) {
                figure = figure ?? string.Empty;
                var values = figure.Split(',');

                // Indexes 1 to 5 are guaranteed by the field-count check in OnConvertLayer.
                int startX;
                if( int.TryParse(values[1], out startX) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "StartPositionX"), startX) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_StartPointXPos);
                    }
                    line.StartPositionX = startX;
                }
                else {
                    return false;
                }

                int startY;
                if( int.TryParse(values[2], out startY) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "StartPositionY"), startY) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_StartPointYPos);
                    }
                    line.StartPositionY = startY;
                }
                else {
                    return false;
                }

                int endX;
                if( int.TryParse(values[3], out endX) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "EndPositionX"), endX) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_EndPointXPos);
                    }
                    line.EndPositionX = endX;
                }
                else {
                    return false;
                }

                int endY;
                if( int.TryParse(values[4], out endY) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "EndPositionY"), endY) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_EndPointYPos);
                    }
                    line.EndPositionY = endY;
                }
                else {
                    return false;
                }

                // Field 5 must pass IsBoolean; any other number is logged as InvalidValue and
                // replaced by 0, so the line becomes solid. For example 2 gives a solid line, and
                // only 1 gives a dashed one.
                int dash;
                if( int.TryParse(values[5], out dash) ) {
                    if(context.Validator.IsBoolean(dash) == false) {
                        var @default = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLine}, 
                            new string[]{shapeNameForLog, lineNameforLog, PropertyNameHelper.GetCategoryName<bool>(()=> line.IsDashed), PropertyNameHelper.GetDisplayName<bool>(() => line.IsDashed)}, 
                            dash, @default));
                        dash = @default;
                    }
                    line.IsDashed = (dash == 1);
                }
                else {
                    return false;
                }

                // Dash length and pitch are read only for dashed lines; for solid lines any extra
                // fields are ignored.
                if(line.IsDashed) {
                    int dashLength;
                    // A missing field 6 is tolerated and replaced by the default with an
                    // InvalidFormat log, but a field that is present and unparseable fails the
                    // layer.
                    if(values.Length >= 7) {
                        if( int.TryParse(values[6], out dashLength) ) {
                            if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "DashedLineLength"), dashLength) == false) {
                                // This out-of-range log names the section but not the figure,
                                // unlike the coordinate logs above.
                                context.Logger2.LogOutOfRange(sectionNameForLog, Properties.Resources.ZLM_DashedLineLength);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        // For example "0,10,20,30,40,1" is a dashed line with neither field 6 nor
                        // field 7, so both length and pitch take their defaults and two
                        // InvalidFormat entries are logged.
                        var @default = Constants.Default.DashedLineLengthInitial;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLineLength}, 
                            new string[]{shapeNameForLog, lineNameforLog, PropertyNameHelper.GetCategoryName<int>(() => line.DashedLineLength), PropertyNameHelper.GetDisplayName<int>(() => line.DashedLineLength)},  
                            null, @default));
                        dashLength = @default;
                    }
                    line.DashedLineLength = dashLength;

                    int dashPitch;
                    // Field 7 is handled the same way as field 6: defaulted when absent, fatal
                    // when unparseable.
                    if(values.Length >= 8) {
                        if( int.TryParse(values[7], out dashPitch) ) {
                            if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(line, "DashedLinePitch"), dashPitch) == false) {
                                context.Logger2.LogOutOfRange(sectionNameForLog, Properties.Resources.ZLM_DashedLinePitcth);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        var @default = Constants.Default.DashedLinePitchInitial;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLinePitcth}, 
                            new string[]{shapeNameForLog, lineNameforLog, PropertyNameHelper.GetCategoryName<int>(() => line.DashedLinePitch), PropertyNameHelper.GetDisplayName<int>(() => line.DashedLinePitch)},  
                            null, @default));
                        dashPitch = @default;
                    }
                    line.DashedLinePitch = dashPitch;
                }
            }
            // Reaching here means every required field parsed; range problems were already logged
            // and do not affect the result.
            return true;
        }

        /// <summary>
        /// Fills a circle element from fields 1 to 6: center X, center Y, radius, dashed flag, then
        /// the optional dash length and pitch. Parsing and default rules match OnConvertLine with
        /// every index after the radius shifted down by one.
        /// </summary>
        private bool OnConvertCircle(FileConversionContext context, CircleElement circle, int sectionId) {
            var sectionName = ConvertToKey("Layer", sectionId);
            var shape = circle.Parent;
            var shapeId = ((CustomShapeObject)shape).ID;
            var circleId = ((CustomShapeElement)circle).ID;
            
            var sectionNameForLog = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, sectionId);
            var figureNameForLog = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Figure, circleId);
            var shapeNameForLog = FileConversionLogFormatter.FormatIndexedName(shape, shapeId);
            var circleNameforLog = FileConversionLogFormatter.FormatIndexedName(circle, circle.ID);

            // The entry is read again by key from the element ID, as in OnConvertLine.
            var keyName = ConvertToKey("L", circleId);
            var figure = string.Empty;
            if( context.InputData.TryGetString(sectionName, keyName, out figure) ) {
                figure = figure ?? string.Empty;
                var values = figure.Split(',');
                
                // The startX, startY and endX variables hold the center X, center Y and radius
                // here.
                int startX;
                if( int.TryParse(values[1], out startX) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "CenterPositionX"), startX) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_CenterXPos);
                    }
                    circle.CenterPositionX = startX;
                }
                else {
                    return false;
                }

                int startY;
                if( int.TryParse(values[2], out startY) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "CenterPositionY"), startY) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_CenterYPos);
                    }
                    circle.CenterPositionY = startY;
                }
                else {
                    return false;
                }

                // The radius is range-checked against the circle's Radius property and kept even
                // when the check fails.
                int endX;
                if( int.TryParse(values[3], out endX) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "Radius"), endX) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_FigureRadius);
                    }
                    circle.Radius = endX;
                }
                else {
                    return false;
                }

                // Field 4 is the dashed flag; any value other than 0 or 1 per IsBoolean becomes 0
                // with an InvalidValue log.
                int dash;
                if( int.TryParse(values[4], out dash) ) {
                    if(context.Validator.IsBoolean(dash) == false) {
                        var @default = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLine}, 
                            new string[]{shapeNameForLog, circleNameforLog, PropertyNameHelper.GetCategoryName<bool>(()=> circle.IsDashed), PropertyNameHelper.GetDisplayName<bool>(() => circle.IsDashed)}, 
                            dash, @default));
                        dash = @default;
                    }
                    circle.IsDashed = (dash == 1);
                }
                else {
                    return false;
                }

                // Optional dash fields follow the flag: 5 for length and 6 for pitch. For example
                // "1,0,0,50,1,8" keeps length 8 and defaults only the pitch.
                if(circle.IsDashed) {
                    int dashLength;
                    // Length 6 means field 5 exists; a shorter array takes the default length
                    // instead of failing.
                    if(values.Length >= 6) {
                        if( int.TryParse(values[5], out dashLength) ) {
                            if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "DashedLineLength"), dashLength) == false) {
                                context.Logger2.LogOutOfRange(sectionNameForLog, Properties.Resources.ZLM_DashedLineLength);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        var @default = Constants.Default.DashedLineLengthInitial;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLineLength}, 
                            new string[]{shapeNameForLog, circleNameforLog, PropertyNameHelper.GetCategoryName<int>(() => circle.DashedLineLength), PropertyNameHelper.GetDisplayName<int>(() => circle.DashedLineLength)},  
                            null, @default));
                        dashLength = @default;
                    }
                    circle.DashedLineLength = dashLength;

                    int dashPitch;
                    if(values.Length >= 7) {
                        if( int.TryParse(values[6], out dashPitch) ) {
                            if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(circle, "DashedLinePitch"), dashPitch) == false) {
                                context.Logger2.LogOutOfRange(sectionNameForLog, Properties.Resources.ZLM_DashedLinePitcth);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        var @default = Constants.Default.DashedLinePitchInitial;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLinePitcth}, 
                            new string[]{shapeNameForLog, circleNameforLog, PropertyNameHelper.GetCategoryName<int>(() => circle.DashedLinePitch), PropertyNameHelper.GetDisplayName<int>(() => circle.DashedLinePitch)},  
                            null, @default));
                        dashPitch = @default;
                    }
                    circle.DashedLinePitch = dashPitch;
                }
            }
            // As with lines, only unparseable text makes the circle, and so its layer, fail.
            return true;
        }

        /// <summary>
        /// Fills an arc element from fields 1 to 10: start X, start Y, end X, end Y, radius,
        /// direction, open angle, dashed flag, then the optional dash length and pitch.
        /// </summary>
        private bool OnConvertArc(FileConversionContext context, ArcElement arc, int sectionId) {
            var sectionName = ConvertToKey("Layer", sectionId);
            var shape = arc.Parent;
            var shapeId = ((CustomShapeObject)shape).ID;
            var arcId = ((CustomShapeElement)arc).ID;
            
            var sectionNameForLog = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Layer, sectionId);
            var figureNameForLog = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Figure, arcId);
            var shapeNameForLog = FileConversionLogFormatter.FormatIndexedName(shape, shapeId);
            var arcNameforLog = FileConversionLogFormatter.FormatIndexedName(arc, arc.ID);

            // The entry is read again by key from the element ID, as in the other per-type
            // converters.
            var keyName = ConvertToKey("L", arcId);
            var figure = string.Empty;
            if( context.InputData.TryGetString(sectionName, keyName, out figure) ) {
                figure = figure ?? string.Empty;
                var values = figure.Split(',');
                
                // Coordinates and radius use the same rule as lines: unparseable text fails the
                // layer, while out-of-range values are logged and kept.
                int startX;
                if( int.TryParse(values[1], out startX) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "StartPositionX"), startX) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_StartPointXPos);
                    }
                    arc.StartPositionX = startX;
                }
                else {
                    return false;
                }

                int startY;
                if( int.TryParse(values[2], out startY) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "StartPositionY"), startY) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_StartPointYPos);
                    }
                    arc.StartPositionY = startY;
                }
                else {
                    return false;
                }

                int endX;
                if( int.TryParse(values[3], out endX) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "EndPositionX"), endX) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_EndPointXPos);
                    }
                    arc.EndPositionX = endX;
                }
                else {
                    return false;
                }

                int endY;
                if( int.TryParse(values[4], out endY) ) {
                    if( context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "EndPositionY"), endY) == false ) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_EndPointYPos);
                    }
                    arc.EndPositionY = endY;
                }
                else {
                    return false;
                }

                // The radius is the only geometric field that has no counterpart in the line
                // layout.
                int radius;
                if( int.TryParse(values[5], out radius) ) {
                    if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "Radius"), radius) == false) {
                        context.Logger2.LogOutOfRange(sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_FigureRadius);
                    }
                    arc.Radius = radius;
                }
                else {
                    return false;
                }

                // Field 6 is validated against DirectionType but stored as MySweepDirection, so
                // the integer carries across unchanged; an undefined value is logged and replaced
                // by 0.
                int dir;
                if( int.TryParse(values[6], out dir) ) {
                    if(context.Validator.IsEnumDefined<int>(typeof(DirectionType), dir) == false) {
                        var @default = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, new string[] { sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_Direction },
                            new string[] { shapeNameForLog, arcNameforLog, PropertyNameHelper.GetCategoryName<MySweepDirection>(()=> arc.Direction), PropertyNameHelper.GetDisplayName<MySweepDirection>(() => arc.Direction) }, 
                            dir, @default));
                        dir = @default;
                    }
                    arc.Direction = (MySweepDirection)dir;
                }
                else {
                    return false;
                }

                // Field 7 must be a defined OpenAngleKind value; anything else is logged as
                // InvalidValue and becomes 0.
                int openAngle;
                if( int.TryParse(values[7], out openAngle) ) {
                    if(context.Validator.IsEnumDefined<int>(typeof(OpenAngleKind), openAngle) == false) {
                        var @default = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, new string[] { sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_OpenAngle },
                            new string[] { shapeNameForLog, arcNameforLog, PropertyNameHelper.GetCategoryName<OpenAngleKind>(()=> arc.OpenAngle), PropertyNameHelper.GetDisplayName<OpenAngleKind>(() => arc.OpenAngle) }, 
                            openAngle, @default));
                        openAngle = @default;
                    }
                    arc.OpenAngle = (OpenAngleKind)openAngle;
                }
                else {
                    return false;
                }

                // Field 8 is the dashed flag, with the same 0/1 rule and the same fallback to 0 as
                // the other figure types.
                int dash;
                if( int.TryParse(values[8], out dash) ) {
                    if(context.Validator.IsBoolean(dash) == false) {
                        var @default = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLine}, 
                            new string[]{shapeNameForLog, arcNameforLog, PropertyNameHelper.GetCategoryName<bool>(()=> arc.IsDashed), PropertyNameHelper.GetDisplayName<bool>(() => arc.IsDashed)}, 
                            dash, @default));
                        dash = @default;
                    }
                    arc.IsDashed = (dash == 1);
                }
                else {
                    return false;
                }

                // Optional dash fields sit at indexes 9 and 10; the field-count check in
                // OnConvertLayer does not ensure they are present.
                if(arc.IsDashed) {
                    int dashLength;
                    // Length 10 means field 9 exists; otherwise the default length is used and an
                    // InvalidFormat entry is logged.
                    if(values.Length >= 10) {
                        if( int.TryParse(values[9], out dashLength) ) {
                            if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "DashedLineLength"), dashLength) == false) {
                                context.Logger2.LogOutOfRange(sectionNameForLog, Properties.Resources.ZLM_DashedLineLength);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        var @default = Constants.Default.DashedLineLengthInitial;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLineLength}, 
                            new string[]{shapeNameForLog, arcNameforLog, PropertyNameHelper.GetCategoryName<int>(() => arc.DashedLineLength), PropertyNameHelper.GetDisplayName<int>(() => arc.DashedLineLength)},  
                            null, @default));
                        dashLength = @default;
                    }
                    arc.DashedLineLength = dashLength;

                    int dashPitch = 0;
                    // Length 11 means field 10 exists; for example an 11-field arc with an
                    // unparseable pitch fails its layer, while a 10-field one just takes the
                    // default pitch.
                    if(values.Length >= 11) {
                        if( int.TryParse(values[10], out dashPitch) ) {
                            if(context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(arc, "DashedLinePitch"), dashPitch) == false) {
                                context.Logger2.LogOutOfRange(sectionNameForLog, Properties.Resources.ZLM_DashedLinePitcth);
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        var @default = Constants.Default.DashedLinePitchInitial;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[]{sectionNameForLog, figureNameForLog, Properties.Resources.ZLM_DashedLinePitcth}, 
                            new string[]{shapeNameForLog, arcNameforLog, PropertyNameHelper.GetCategoryName<int>(() => arc.DashedLinePitch), PropertyNameHelper.GetDisplayName<int>(() => arc.DashedLinePitch)},  
                            null, @default));
                        dashPitch = @default;
                    }
                    arc.DashedLinePitch = dashPitch;
                }
            }
            // Returns true also when the entry could not be read, leaving the arc with its initial
            // values.
            return true;
        }

        /// <summary>
        /// Model codes 0, 1 and 2 are the only ones the layer converter accepts; any other code is
        /// reported as Unsupported.
        /// </summary>
        private void InitSupportedShapeType() {
            dictSupportedShapeType = new Dictionary<int, CustomShapeType>(){
                {0, CustomShapeType.Line},
                {1, CustomShapeType.Circle},
                {2, CustomShapeType.Arc}
            };
        }

        /// <summary>
        /// Resolves a model code through the table; returns false for any code not in it, such as 3
        /// or -1.
        /// </summary>
        private bool TryConvertToCustomShapeType(int modelNumber, out CustomShapeType type) {
            // The out value must be assigned on every path, so Line is set first; callers use it
            // only when the method returns true.
            type = CustomShapeType.Line;
            if(dictSupportedShapeType.ContainsKey(modelNumber)) {
                type = dictSupportedShapeType[modelNumber];
                return true;//Supported
            }
            return false;//Unsupported
        }
    }
}
