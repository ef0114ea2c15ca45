/*
 * Converts the barcode sections of an NLM input file into barcode objects of the target format, in
 * two passes that share the targets collection. OnInitialize scans sections named BAR plus digits.
 * It maps the model number in key M (with sub type T and, for QR, version V) to a barcode kind
 * through two lookup tables built in the constructor, creates an object and files it under its NLM
 * id; models that yield no object are logged as unsupported. OnConvert then walks those objects,
 * gives each a new object number and dispatches by runtime type to a per-kind routine that copies
 * position, code data, bar geometry, laser offsets, human-readable text and composite or 2D
 * pattern settings. Each value falls back to the object's current value or a machine default, is
 * checked by context.Validator and is logged through context.Logger2: out-of-range numbers are
 * logged yet still assigned, while invalid booleans and enum values are logged and replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Utility;
using LmCore.Conversion.Properties;
using Constants = LmData.Properties.Constants;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    #region NlmBarSectionConverter class
    /// <summary>Convert BarSection from NLM format to latest format.</summary>
    /// <remarks>Node: Can't generate QR 17, DataMatrix ECC 0-140</remarks>
    internal class NlmBarSectionConverter : NlmSectionConverter
    {
        #region Field

        /// <summary>Save barcode object that can convert by exists models.</summary>
        IDictionary<int, MarkingData.BarcodeKind> dictSupportedBarcodeModels;

        /// <summary>Save barocode object that unsupport barcode model.</summary>
        IDictionary<int, Dictionary<int, string>> dictUnsupportedBarcodeModels;

        #endregion

        #region Public Property

        /// <summary>Convert to Data Matrix Code symbol size by row and column.</summary>
        readonly Dictionary<Tuple<int, int>, int> datamatrixSymbolSizeDictionary = new Dictionary<Tuple<int, int>, int>
                     {
                     { Tuple.Create(0, 0), 0 },
                     // Square
                     { Tuple.Create(10, 10), 1 },
                     { Tuple.Create(12, 12), 2 },
                     { Tuple.Create(14, 14), 3 },
                     { Tuple.Create(16, 16), 4 },
                     { Tuple.Create(18, 18), 5 },
                     { Tuple.Create(20, 20), 6 },
                     { Tuple.Create(22, 22), 7 },
                     { Tuple.Create(24, 24), 8 },
                     { Tuple.Create(26, 26), 9 },
                     { Tuple.Create(32, 32), 10 },
                     { Tuple.Create(36, 36), 11 },
                     { Tuple.Create(40, 40), 12 },
                     { Tuple.Create(44, 44), 13 },
                     { Tuple.Create(48, 48), 14 },
                     { Tuple.Create(52, 52), 15 },
                     { Tuple.Create(64, 64), 16 },
                     { Tuple.Create(72, 72), 17 },
                     { Tuple.Create(80, 80), 18 },
                     { Tuple.Create(88, 88), 19 },
                     // Rectangle
                     { Tuple.Create(8, 18), 20 },
                     { Tuple.Create(8, 32), 21 },
                     { Tuple.Create(12, 26), 22 },
                     { Tuple.Create(12, 36), 23 },
                     { Tuple.Create(16, 36), 24 },
                     { Tuple.Create(16, 48), 25 },
                     };

        #endregion

        #region SectionConverter members
        /// <summary>Get the priority of initialization in the conversion process.</summary>
        internal override int? InitializationPriority { get { return 3; } }

        /// <summary>Get the priority of conversion in the conversion process.</summary>
        internal override int? ConversionPriority { get { return 3; } }

        #endregion

        #region Constractor
        /// <summary>
        ///  The constractor.
        /// </summary>
        internal NlmBarSectionConverter()
            : base()
        {
            // Both lookup tables are filled here, before the conversion framework can call
            // OnInitialize, because TryConvertToBarcodeKind and
            // TryConvertToUnsupportedBarcodeModelDisplayName index them without any null check.
            // Swapping these two calls is harmless, since neither table depends on the other.
            InitSupportedBarcodeModels();
            // The unsupported table only supplies display names for Unsupported log entries.
            // Whether an object is created is decided by the supported table and
            // CreateBarcodeObject.
            InitUnsupportedBarcodeModels();
        }
        #endregion

        #region SectionConverter members
        /// <summary>Read comment data from input NLM format file and store it into the targets.</summary>
        /// <param name="context">Context of the lead conversion.</param>
        /// <param name="targets">Dictionary of sections contained in targets.</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Every section whose name is BAR followed by digits is a candidate barcode. The
            // numeric part becomes the id that keys targets.Barcodes, and OnConvert later rebuilds
            // the same section name from it with ConvertToKey to read the remaining keys.
            foreach (var sectionName in context.InputData.FindSections("^BAR\\d+$"))
            {
                // ConvertToId derives the numeric id from the section name using the BAR prefix,
                // so the same id links the NLM section, the targets dictionary and the object
                // number converter used in OnConvert.
                var id = ConvertToId("BAR", sectionName);

                // Ids outside NlmFileDefinitions.BarSectionIds are logged as InvalidFormat and
                // skipped with continue. No object is created for them, so OnConvert never sees
                // them and no other key of that section is read.
                if (!NlmFileDefinitions.BarSectionIds.Contains(id))
                {
                    // The log entry names the old barcode with its id and the new object type
                    // only; value fields are null because nothing was read yet.
                    context.Logger2.Add(FileConversionLog.Create(
                                                                FileConversionResults.InvalidFormat,
                                                                new string[] 
                                                                {
                                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                },
                                                                new string[] 
                                                                { 
                                                                    FileConversionLogFormatter.FormatIndexedName(LmData.Properties.Resources.ObjTypeBarName),
                                                                },
                                                                null,
                                                                null)); // LOG
                    // Skipping here leaves targets untouched for this section, so the remaining
                    // sections are still processed.
                    continue;
                }

                // The model number decides the kind of object to create.
                int barcodeType;
                // Without key M the kind cannot be chosen. The section is logged as an
                // InvalidFormat barcode kind and skipped, so it produces neither an object nor an
                // Unsupported entry.
                if (!context.InputData.TryGetInt32(sectionName, "M", out barcodeType))
                {
                    context.Logger2.Add(FileConversionLog.Create(
                                                                FileConversionResults.InvalidFormat,
                                                                new string[] 
                                                                {
                                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                    Resources.NLM_BarcodeKind,
                                                                },
                                                                new string[] 
                                                                { 
                                                                    FileConversionLogFormatter.FormatIndexedName(LmData.Properties.Resources.ObjTypeBarName),
                                                                },
                                                                null,
                                                                null)); // LOG
                    continue;
                }

                // Sub type T defaults to 0 when absent. It selects the GS1 DataBar variant in
                // TryConvertToGs1DataBarType and the display name for unsupported models, and is
                // otherwise unused here.
                int subType = context.InputData.GetInt32(sectionName, "T", 0);
                // isSupport starts true and is cleared only when an object is actually created. It
                // therefore ends true both for model numbers missing from the supported table and
                // for known kinds for which CreateBarcodeObject returns null, and a true value
                // sends the section to the Unsupported log below.
                bool isSupport = true;
                MarkingData.BarcodeKind kind;
                // A model number absent from dictSupportedBarcodeModels skips creation entirely
                // and goes straight to the unsupported path with isSupport still true.
                if (TryConvertToBarcodeKind(barcodeType, out kind))
                {
                    // Models 16 and 17 both map to QR, so the version is checked here to tell the
                    // variants apart. Other kinds, including MicroQRCode, never read V at this
                    // stage.
                    if (MarkingData.BarcodeKind.QR == kind)
                    {
                        int type;
                        // A missing V counts as 0 and keeps the QR kind.
                        if (!context.InputData.TryGetInt32(sectionName, "V", out type))
                        {
                            type = 0;
                        }
                        // A version of 100 or more re-labels the kind as IQR. Example: M=16 and
                        // V=120 give IQR, for which CreateBarcodeObject returns null, so the
                        // section is reported as unsupported instead of converted. M=16 with V=5
                        // stays QR.
                        if (100 <= type)
                        {
                            kind = MarkingData.BarcodeKind.IQR;
                        }
                    }
                    // additionalInfo carries the sub-variant that the object factory receives. It
                    // stays null for kinds that have none and also when the sub-variant lookup
                    // fails, and CreateBarcodeObject is called either way.
                    object additionalInfo = null;
                    if (MarkingData.BarcodeKind.GS1DataBar == kind)
                    {
                        MarkingData.GS1DataBarObject.GS1DataBarType gs1DataBarType;
                        // Example: M=49 and T=1 give StackedCCACCB; M=6 gives Limited whatever T
                        // is; M=5 with T=3 fails, leaving additionalInfo null while the kind is
                        // still GS1DataBar.
                        if (TryConvertToGs1DataBarType(barcodeType, subType, out gs1DataBarType))
                        {
                            additionalInfo = gs1DataBarType;
                        }
                    }
                    else if (
                            (MarkingData.BarcodeKind.Jan == kind)
                            ||
                            (MarkingData.BarcodeKind.GS1128 == kind)
                            )
                    {
                        MarkingData.EANCodeObject.CompositeCodeType ccType;
                        // Only models 48, 52, 64, 68 and 84 give a composite type; plain Jan
                        // (model 4) returns false, so additionalInfo stays null for it.
                        if (TryConvertToEANCodeType(barcodeType, out ccType))
                        {
                            additionalInfo = ccType;
                        }
                    }
                    // A fresh checker is built per section from the target machine parameters and
                    // handed to the object factory, which can use it to limit what the created
                    // object enables.
                    var funcLimChecker = new Utility.FunctionLimitChecker { MachineParams = context.TargetMachineParameters };
                    // Returns null for IQR, SecurityQR and any kind the factory switch does not
                    // list, and may also return null from BarcodeObjectHelper itself; both cases
                    // are treated alike below.
                    var barcodeObj = CreateBarcodeObject(kind, additionalInfo, funcLimChecker);

                    if (barcodeObj != null)
                    {
                        // Clearing the flag here is what keeps a successfully created object out
                        // of the Unsupported log.
                        isSupport = false;
                        // The object is keyed by its NLM id for OnConvert, and targets.Group
                        // receives the same instance, so every property written later in OnConvert
                        // is visible through both collections.
                        targets.Barcodes.Add(id, barcodeObj);
                        targets.Group.Add(barcodeObj);
                    }
                }

                // Reached for unknown model numbers and for known models that produced no object.
                if (isSupport)
                {
                    string modelName;
                    // The lookup fails only when the model number is absent from
                    // dictUnsupportedBarcodeModels, for example 6, 50 or any unknown number; then
                    // an extra InvalidFormat entry for the barcode kind is written. A known model
                    // with an unlisted sub type, such as 5 with T=4, returns true yet leaves
                    // modelName null.
                    if (!TryConvertToUnsupportedBarcodeModelDisplayName(barcodeType, subType, out modelName))
                    {
                        context.Logger2.LogInvalidFormat(new string[] 
                                                    {
                                                        FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                        Resources.NLM_BarcodeKind,
                                                    });
                    }

                    // Written for every section reaching this block, whether or not a display name
                    // was found; a failed lookup passes a null modelName in the old-name path.
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                                 new string[] 
                                                                 {
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                     modelName,
                                                                 },
                                                                 new string[] 
                                                                 { 
                                                                     FileConversionLogFormatter.FormatIndexedName(LmData.Properties.Resources.ObjTypeBarName),
                                                                 },
                                                                 null,
                                                                 null)); // LOG
                }
            }
        }

        /// <summary>Convert the reading data to the suitable format for the latest edition of mark.dat and store it into the targets.</summary>
        /// <param name="context">Context of conversion.</param>
        /// <param name="targets">Dictionary of sections contained in targets.</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Convert objects.
            foreach (var item in targets.Barcodes)
            {
                // id is the NLM number taken from the section name during OnInitialize; every
                // Convert helper rebuilds the section name from it to read the object's keys.
                var id = item.Key;
                // Objects were created with factory defaults and human-readable switched off; the
                // helpers below overwrite them from the section.
                var obj = item.Value;

                // Object ID
                obj.ID = GetObjectNumberConverter().ConvertFromFormerBarcodeObjectNumber(id);

                // Dispatch is by runtime type and the first matching test wins. An object matching
                // none of the five types still receives its new ID but no other property from the
                // file.
                if (obj is MarkingData.ITFCodeObject)
                {
                    // Handles the ITF and NW7 kinds, all of which arrive as ITFCodeObject.
                    ConvertItfCodeObject(context, id, (MarkingData.ITFCodeObject)obj);
                }
                else if (obj is MarkingData.EANCodeObject)
                {
                    // Handles Jan and GS1-128, including their composite parts.
                    ConvertEanCodeObject(context, id, (MarkingData.EANCodeObject)obj);
                }
                else if (obj is MarkingData.QRCodeObject)
                {
                    // QR and MicroQR objects both arrive here. The pattern pass runs after the
                    // main pass on the same section, reading the pattern keys C, P, S and W
                    // followed by digits, which the main pass does not touch.
                    ConvertQrCodeObject(context, id, (MarkingData.QRCodeObject)obj);
                    // Runs last for QR objects, because it also decides QuietZoneFillType from the
                    // enable flags of the patterns it has just converted.
                    ConvertQrCodePatternSettings(context, id, (MarkingData.QRCodeObject)obj);
                }
                else if (obj is MarkingData.DataMatrixObject)
                {
                    // For DataMatrix the plain key C is the symbol column count read in the main
                    // pass, while the pattern pass only takes C followed by digits, so the two
                    // never collide.
                    ConvertDataMatrixObject(context, id, (MarkingData.DataMatrixObject)obj);
                    // Pattern conversion for DataMatrix covers the quiet zone, mark module and
                    // space module only.
                    ConvertDataMatrixPatternSettings(context, id, (MarkingData.DataMatrixObject)obj);
                }
                else if (obj is MarkingData.GS1DataBarObject)
                {
                    // The GS1 DataBar routine also handles its human-readable and composite parts
                    // internally.
                    ConvertGs1DataBarObject(context, id, (MarkingData.GS1DataBarObject)obj);
                }
            }
        }
        #endregion

        #region UtilityMethod

        /// <summary>Convert the bar code data for the section.</summary>
        /// <param name="context">The context</param>
        /// <param name="section">Target section.</param>
        /// <param name="keyPrefix">The code data keyname prefix</param>
        /// <param name="numOfLine">The maximum number of line.</param>
        /// <returns>The barcode data string.</returns>
        private string BuildCodeData(FileConversionContext context, string section, string keyPrefix, int numOfLine)
        {
            // lines receives one entry per index 0..numOfLine-1, an empty string standing for a
            // key that is absent, so positions stay aligned with the NLM line numbers.
            var lines = new List<string>();

            // numberOfLine records the highest index whose key was present; trailing absent lines
            // are then dropped while gaps before that index stay as empty lines.
            var numberOfLine = 0;
            // Callers pass 1, 2 or 9, so at least one line is always produced.
            for (var i = 0; i < numOfLine; i++)
            {
                // The key is built from the prefix and the zero-based line index with the same
                // ConvertToKey helper used for section names.
                var codeAreaKey = ConvertToKey(keyPrefix, i);

                string lineCodeData;
                // Present keys are added even when their value is an empty string, and they still
                // move numberOfLine forward.
                if (context.InputData.TryGetString(section, codeAreaKey, out lineCodeData))
                {
                    lines.Add(lineCodeData);
                    numberOfLine = i;
                    continue;
                }

                lines.Add(string.Empty); // Valid data is always stored in the line into which the character is inputted.
            }

            string delimiter = "\r\n";
            // Worked example with numOfLine 9: keys for indices 0 and 2 holding A and C give lines
            // A, empty, C and six empties; numberOfLine is 2, so GetRange takes three lines and
            // the result is A, CRLF, CRLF, C. With no keys at all, numberOfLine stays 0 and the
            // result is the first line alone, an empty string.
            string result = string.Join(delimiter, lines.GetRange(0, numberOfLine + 1));

            return result;
        }

        /// <summary>
        /// Shared by every object kind to turn raw NLM code data into the stored Data or
        /// CompositeData string; the two name arrays identify the old key and the new property in
        /// any log entry written during conversion.
        /// </summary>
        private string ConvertCodeData(string inputData, FileConversionLogger logger, string[] oldNames, string[] newNames)
        {
            // The length limit comes from the shared DecodeFuncCharMaxV2 constant, so every
            // barcode kind and the composite data are converted with the same limit.
            int maxLength = Constants.Default.DecodeFuncCharMaxV2;
            return ConvertFunctionCharacter(inputData, maxLength, logger, oldNames, newNames);
        }
        
        /// <summary>Convert GS1DataBarObject properties by properties of input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object identifier.</param>
        /// <param name="gs1DataBarObject">Target GS1DataBarObject to convert.</param>
        private void ConvertGs1DataBarObject(FileConversionContext context, int id, MarkingData.GS1DataBarObject gs1DataBarObject)
        {
            // The section name is rebuilt from the id in the same way OnInitialize found it, and
            // every key below is read from that one section.
            var barKey = ConvertToKey("BAR", id);

            // The guard table is taken from the context once and used only after Invert and G have
            // been read, since the guard values depend on both.
            var guards = context.Gs1Guards;

            #region Data

            // X falls back to the object's current value when absent. An out-of-range value is
            // logged but still assigned; every IsInRange check in this converter follows the same
            // log-then-assign rule.
            var positionX = context.InputData.GetInt32(barKey, "X", gs1DataBarObject.PositionX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "PositionX"), positionX))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_XPos,
                                            }); // LOG
            }
            gs1DataBarObject.PositionX = positionX;

            // Same rule as X: fall back to the current value, log when out of range, assign
            // anyway.
            var positionY = context.InputData.GetInt32(barKey, "Y", gs1DataBarObject.PositionY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "PositionY"), positionY))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_YPos,
                                            }); // LOG
            }
            gs1DataBarObject.PositionY = positionY;

            // Angle is read in units of ten: the fallback divides the current angle by 10 and the
            // result is multiplied back. A=9 gives 90, and with A absent a current angle of 45
            // becomes 4 by integer division and then 40.
            var angle = context.InputData.GetInt32(barKey, "A", gs1DataBarObject.Angle / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "Angle"), angle))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_TiltAngle,
                                            }); // LOG
            }
            gs1DataBarObject.Angle = angle;

            int areaNo;
            // Area number WA has no counterpart in the target object. When present it is logged as
            // Unsupported with its value and otherwise ignored.
            if (context.InputData.TryGetInt32(barKey, "WA", out areaNo))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode1DInfo,
                                                                 Resources.NLM_AreaNo,
                                                             },
                                                             null,
                                                             areaNo,
                                                             null)); // LOG
            }

            // GS1 DataBar code data is a single line, index 0 under prefix L, so no line breaks
            // are inserted.
            var data = BuildCodeData(context, barKey, "L", 1);
            // The new-name path uses the object's new ID, which OnConvert assigned just before
            // calling this routine.
            gs1DataBarObject.Data = ConvertCodeData(data,
                                                 context.Logger2,
                                                 new string[] 
                                                 { 
                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                     Resources.NLM_BarcodeCodeData,
                                                 },
                                                 new string[] 
                                                 { 
                                                     FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                     PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Data),
                                                     PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Data),
                                                 });
            #endregion

            #region Bar Code

            var invert = context.InputData.GetInt32(barKey, "I", 0);
            if (!context.Validator.IsBoolean(invert))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode1DInfo, 
                                                                 Resources.NLM_BarcodeInvert                                                                 
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Invert),
                                                                 PropertyNameHelper.GetDisplayName(()=>gs1DataBarObject.Invert)
                                                             },
                                                             invert,
                                                             0)); // LOG
                invert = 0;
            }
            // Only the value 1 sets Invert; after the correction above the value here is always 0
            // or 1.
            gs1DataBarObject.Invert = invert == 1;
            // inverted feeds the guard lookup, not the Invert flag. It becomes true only when the
            // bar is inverted and guard key G equals 1, so G is never read for bars that are not
            // inverted.
            bool inverted = false;
            if (gs1DataBarObject.Invert)
            {
                // G defaults to 0, and an invalid value is logged and treated as 0 just like I.
                var guard = context.InputData.GetInt32(barKey, "G", 0);
                if (!context.Validator.IsBoolean(guard))
                {
                    context.Logger2.Add(FileConversionLog.Create(
                                                                 FileConversionResults.InvalidValue,
                                                                 new string[] 
                                                                 {
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                     Resources.NLM_Barcode1DInfo, 
                                                                     Resources.NLM_BarcodeGuard                                                                 
                                                                 },
                                                                 null,
                                                                 guard,
                                                                 0)); // LOG
                    guard = 0;
                }
                inverted = (guard == 1);
            }

            // Guards depend on Type, which was fixed from the model number and sub type when
            // OnInitialize created the object. Example: an inverted bar with G=1 looks up guards
            // with inverted true; with G=0 both lookups use false.
            gs1DataBarObject.LeftGuard = guards.GetLeftGuard(gs1DataBarObject.Type, inverted);
            gs1DataBarObject.RightGuard = guards.GetRightGuard(gs1DataBarObject.Type, inverted);
            #endregion

            #region Layout
            // Element width falls back to the machine's initial element width rather than the
            // object's value. It must be assigned before the height below and before any composite
            // height, because both divide by it.
            var elementWidth = context.InputData.GetInt32(barKey, "W", context.TargetMachineParameters.ElementWidthInitial);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "ElementWidth"), elementWidth))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_BarcodeModuleWidth,
                                            }); // LOG
            }
            gs1DataBarObject.ElementWidth = elementWidth;

            // The object stores HeightRatio as the height times 100 divided by the element width.
            // The fallback converts the current ratio back with integer division first: a ratio of
            // 250 with width 4 gives 2 * 4 = 8.
            var co = (gs1DataBarObject.HeightRatio / 100) * gs1DataBarObject.ElementWidth;
            // The height read from H, absolute in the NLM file, is scaled by 100 before being
            // divided by the element width.
            var height = context.InputData.GetInt32(barKey, "H", co) * 100;
            // Rounding is to the nearest whole number, halves away from zero. Example: H=10 with
            // width 4 gives 1000 / 4 = 250; H=9 gives 225; H=5 with width 3 gives 166.67, rounded
            // to 167. A width of 0 makes the quotient infinite or NaN, and Convert.ToInt32 then
            // throws OverflowException.
            height = Convert.ToInt32(Math.Round((double)height / gs1DataBarObject.ElementWidth, 0, MidpointRounding.AwayFromZero));
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HeightRatio"), height))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_BarcodeHeight,
                                            }); // LOG
            }
            // The ratio is assigned even when logged as out of range, like the other IsInRange
            // values.
            gs1DataBarObject.HeightRatio = height;

            // The separation pattern height is taken as stored, without the ratio conversion used
            // for the bar height.
            var separationPatternHeight = context.InputData.GetInt32(barKey, "SP", gs1DataBarObject.SeparationPatternHeight);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "SeparationPatternHeight"), separationPatternHeight))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_BarcodeSeparatePatternH,
                                            }); // LOG
            }
            gs1DataBarObject.SeparationPatternHeight = separationPatternHeight;

            // Symbol character count SN falls back to the current Segments value and is checked
            // with a dedicated validator instead of a range check.
            var numOfChars = context.InputData.GetInt32(barKey, "SN", gs1DataBarObject.Segments);
            var segments = numOfChars;
            // On failure the previous Segments value is restored rather than assigning the invalid
            // one, and the log records the rejected and the kept value together.
            if (!context.Validator.IsValidSymbolCharacters(numOfChars))
            {
                var prev = gs1DataBarObject.Segments;
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode1DInfo, 
                                                                 Resources.NLM_SymbolCharacters,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID ),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Segments),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Segments),
                                                             },
                                                             numOfChars,
                                                             prev)); // LOG
                segments = prev;
            }
            gs1DataBarObject.Segments = segments;            
            #endregion

            #region Common
            // Laser power, scan speed and pulse cycle offsets use the same units-of-ten scaling as
            // the angle: PH=-3 becomes -30, and an absent PH keeps the current offset rounded
            // toward zero to a multiple of ten.
            var lpo = context.InputData.GetInt32(barKey, "PH", gs1DataBarObject.LaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "LaserPowerOffset"), lpo))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_PowerCor,
                                            }); // LOG
            }
            gs1DataBarObject.LaserPowerOffset = lpo;
            gs1DataBarObject.SeparationPatternLaserPowerOffset = lpo; //Guess.

            // Scan speed offset: same scaling and same copy into the separation pattern setting as
            // the laser power.
            var sso = context.InputData.GetInt32(barKey, "SH", gs1DataBarObject.ScanSpeedOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "ScanSpeedOffset"), sso))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_ScanSpeedCor,
                                            }); // LOG
            }
            gs1DataBarObject.ScanSpeedOffset = sso;
            gs1DataBarObject.SeparationPatternScanSpeedOffset = sso; //Guess.

            // Pulse cycle offset: same scaling and same copy into the separation pattern setting.
            var pco = context.InputData.GetInt32(barKey, "WH", gs1DataBarObject.PulseCycleOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "PulseCycleOffset"), pco))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode1DInfo,
                                                Resources.NLM_PulseCycleCor,
                                            }); // LOG
            }
            gs1DataBarObject.PulseCycleOffset = pco;
            gs1DataBarObject.SeparationPatternPulseCycleOffset = pco; //Guess.

            #endregion

            #region Humman Readable
            // BT defaults to 0 and uses the same boolean check as Invert. Because
            // CreateBarcodeObject switched human-readable off, the object keeps it off unless BT
            // is exactly 1.
            var useHr = context.InputData.GetInt32(barKey, "BT", 0);
            if (!context.Validator.IsBoolean(useHr))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                            new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode1DInfo, 
                                                                 Resources.NLM_BarcodeHumanReadable,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.UseHumanReadable),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.UseHumanReadable),
                                                             },
                                                             useHr,
                                                             0)); // LOG
                useHr = 0;
            }
            gs1DataBarObject.UseHumanReadable = (useHr == 1);

            // The text keys are read only when human readable is on, so with BT=0 the text
            // settings keep the values the object was created with.
            if (gs1DataBarObject.UseHumanReadable)
            {
                // ConvertGs1DataBarCompositeHumanReadable later checks UseHumanReadable to decide
                // whether the shared character settings come from these main keys or from the
                // composite keys, so this call must come first.
                ConvertGs1DataBarHumanReadable(context, id, gs1DataBarObject);
            }

            #endregion

            #region Composite
            // IsComposite is a property of the created object; only when it is true are the keys
            // prefixed with C_ read.
            if (gs1DataBarObject.IsComposite)
            {
                ConvertGs1DataBarComposite(context, id, gs1DataBarObject);
            }
            #endregion
        }

        /// <summary>Convert HumanReadable properties of GS1DataBarObject by input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object ID.</param>
        /// <param name="gs1DataBarObject">Target GS1DataBarObject to convert.</param>
        private void ConvertGs1DataBarHumanReadable(FileConversionContext context, int id, MarkingData.GS1DataBarObject gs1DataBarObject)
        {
            // Called only when BT was 1; reads the BX to BWH keys into the text settings that the
            // composite text also shares.
            var section = ConvertToKey("BAR", id);
            
            // Text position offsets are relative values that fall back to the current settings.
            var textOffsetX = context.InputData.GetInt32(section, "BX", gs1DataBarObject.TextOffsetX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "TextOffsetX"), textOffsetX))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_BarcodeRelativeX,
                                            }); // LOG
            }
            gs1DataBarObject.TextOffsetX = textOffsetX;

            var textOffsetY = context.InputData.GetInt32(section, "BY", gs1DataBarObject.TextOffsetY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "TextOffsetY"), textOffsetY))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_BarcodeRelativeY,
                                            }); // LOG
            }
            gs1DataBarObject.TextOffsetY = textOffsetY;

            // Character height, width and interval are shared with the composite text;
            // ConvertGs1DataBarCompositeHumanReadable only logs its own values for them while this
            // main text is on.
            var charHeight = context.InputData.GetInt32(section, "BH", gs1DataBarObject.CharHeight);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharHeight"), charHeight))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_BarcodeCharHeight,
                                            }); // LOG
            }
            gs1DataBarObject.CharHeight = charHeight;

            var charWidth = context.InputData.GetInt32(section, "BW", gs1DataBarObject.CharWidth);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharWidth"), charWidth))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_CharWidth,
                                            }); // LOG
            }
            gs1DataBarObject.CharWidth = charWidth;

            var charInterval = context.InputData.GetInt32(section, "BC", gs1DataBarObject.CharInterval);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharInterval"), charInterval))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_CharInterval,
                                            }); // LOG
            }
            gs1DataBarObject.CharInterval = charInterval;

            int nlmFont; // The NLM font number may be absent.
            if (context.InputData.TryGetInt32(section, "BF", out nlmFont))
            {
                // Font numbers go through the object number converter; when BF is absent the font
                // keeps its existing value instead of a converted default.
                gs1DataBarObject.Font = GetObjectNumberConverter().ConvertFromFormerFontNumber(nlmFont);
            }

            // Human-readable offsets follow the same divide-by-10 fallback and multiply-by-10 read
            // as the bar offsets.
            var humanReadableLaserPowerOffset = context.InputData.GetInt32(section, "BPH", gs1DataBarObject.HumanReadableLaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadableLaserPowerOffset"), humanReadableLaserPowerOffset))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_PowerCor,
                                            }); // LOG
            }
            gs1DataBarObject.HumanReadableLaserPowerOffset = humanReadableLaserPowerOffset;

            // Scan speed offset for the text, same scaling.
            var humanReadableScanSpeedOffset = context.InputData.GetInt32(section, "BSH", gs1DataBarObject.HumanReadableScanSpeedOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadableScanSpeedOffset"), humanReadableScanSpeedOffset))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_ScanSpeedCor,
                                            }); // LOG
            }
            gs1DataBarObject.HumanReadableScanSpeedOffset = humanReadableScanSpeedOffset;

            // Pulse cycle offset for the text, same scaling.
            var humanReadablePulseCycleOffset = context.InputData.GetInt32(section, "BWH", gs1DataBarObject.HumanReadablePulseCycleOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadablePulseCycleOffset"), humanReadablePulseCycleOffset))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble1DInfo, 
                                                Resources.NLM_PulseCycleCor,
                                            }); // LOG
            }
            gs1DataBarObject.HumanReadablePulseCycleOffset = humanReadablePulseCycleOffset;
        }
        
        /// <summary>Convert a 2D code properties of GS1DataBarObject by input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object ID.</param>
        /// <param name="gs1DataBarObject">Target GS1DataBarObject to convert.</param>
        private void ConvertGs1DataBarComposite(FileConversionContext context, int id, MarkingData.GS1DataBarObject gs1DataBarObject)
        {
            // Reads the keys with prefix C_ for the composite part from the same section as the
            // main bar.
            var section = ConvertToKey("BAR", id);

            // Same ratio conversion as the main bar height, but for composite rows, key C_H and
            // the element width already set by ConvertGs1DataBarObject. Example: C_H=6 with width
            // 4 gives 600 / 4 = 150. A width of 0 makes Convert.ToInt32 throw OverflowException.
            var co = (gs1DataBarObject.CompositeRowHeightRatio /100) * gs1DataBarObject.ElementWidth;
            var compositeHeight = context.InputData.GetInt32(section, "C_H", co) * 100;
            compositeHeight = Convert.ToInt32(Math.Round((double)compositeHeight / gs1DataBarObject.ElementWidth, 0, MidpointRounding.AwayFromZero));
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeRowHeightRatio"), compositeHeight))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo, 
                                                Resources.NLM_BarcodeCompositeRowHeightRatio,
                                            }); // LOG
            }
            gs1DataBarObject.CompositeRowHeightRatio = compositeHeight;

            // Rows C_R fall back to the current CompositeRows.
            var compositeDefaultRow = gs1DataBarObject.CompositeRows;
            var compositeRow = context.InputData.GetInt32(section, "C_R", compositeDefaultRow);
            {
                // A row count of 0 is accepted without validation.
                var nonEnabledCompositeRows =  compositeRow == 0;
                if (nonEnabledCompositeRows)
                {
                    gs1DataBarObject.CompositeRows = compositeRow;

                }
                else
                {
                    int type;
                    // M and T are re-read so the validator can judge the row count against the
                    // model and sub type; their success flags are ignored, so a missing key passes
                    // whatever value TryGetInt32 left in the out variable.
                    context.InputData.TryGetInt32(section, "M", out type);
                    int compositeType;
                    context.InputData.TryGetInt32(section, "T", out compositeType);
                    // Accepted nonzero row counts are assigned; rejected ones are logged with the
                    // current CompositeRows as the kept value, and CompositeRows stays unchanged.
                    if (context.Validator.EnabledCompositRowsGS1(
                                                                compositeRow,
                                                                type, 
                                                                compositeType))
                    {
                        gs1DataBarObject.CompositeRows = compositeRow;
                    }
                    else
                    {

                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                                 new string[] 
                                                                 {
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                    Resources.NLM_Barcode2DInfo, 
                                                                     Resources.NLM_BarcodeRowsNum
                                                                 },
                                                                 new string[] 
                                                                 { 
                                                                     FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                     PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CompositeRows),
                                                                     PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CompositeRows)
                                                                 },
                                                                 compositeRow,
                                                                 gs1DataBarObject.CompositeRows)); // LOG
                    }
                }
            }
            
            // Only the horizontal quiet ratio is converted here, whereas the EAN composite copies
            // C_Q into both directions.
            var compositeHNarrowRatio = context.InputData.GetInt32(section, "C_Q", gs1DataBarObject.CompositeHorizontalQuietNarrowRatio);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeHorizontalQuietNarrowRatio"), compositeHNarrowRatio))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                        {
                                            FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                            Resources.NLM_Barcode2DInfo, 
                                            Resources.NLM_BarcodeCompositeQuietNarrowRatio,
                                        }); // LOG
            }
            gs1DataBarObject.CompositeHorizontalQuietNarrowRatio = compositeHNarrowRatio;

            // The default is taken from the current separation pattern height so an absent C_SP
            // leaves it unchanged.
            var compositeDefaultSPatternHeightRatio = gs1DataBarObject.CompositeSeparationPatternHeight;
            var compositeSPatternHeightRatio = context.InputData.GetInt32(section, "C_SP", compositeDefaultSPatternHeightRatio);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeSeparationPatternHeight"), compositeSPatternHeightRatio))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo, 
                                                Resources.NLM_BarcodeSeparatePatternH,
                                            }); // LOG
            }
            gs1DataBarObject.CompositeSeparationPatternHeight = compositeSPatternHeightRatio;
            

            // Each composite offset uses the units-of-ten scaling and is copied into the matching
            // composite separation pattern offset, mirroring what the main bar does.
            var compositeLPowerOffset = context.InputData.GetInt32(section, "C_PH", gs1DataBarObject.CompositeLaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeLaserPowerOffset"), compositeLPowerOffset))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo, 
                                                Resources.NLM_PowerCor,
                                            }); // LOG
            }
            gs1DataBarObject.CompositeLaserPowerOffset = compositeLPowerOffset;
            gs1DataBarObject.CompositeSeparationPatternLaserPowerOffset = compositeLPowerOffset;

            // Composite scan speed offset, same scaling and same copy into the separation pattern
            // setting.
            var compositeScanSpeedOffset = context.InputData.GetInt32(section, "C_SH", gs1DataBarObject.CompositeScanSpeedOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeScanSpeedOffset"), compositeScanSpeedOffset))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo, 
                                                Resources.NLM_ScanSpeedCor,
                                            }); // LOG
            }
            gs1DataBarObject.CompositeScanSpeedOffset = compositeScanSpeedOffset;
            gs1DataBarObject.CompositeSeparationPatternScanSpeedOffset = compositeScanSpeedOffset;

            // Composite pulse cycle offset, same scaling and same copy into the separation pattern
            // setting.
            var compositePulseCycleOffset = context.InputData.GetInt32(section, "C_WH", gs1DataBarObject.CompositePulseCycleOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositePulseCycleOffset"), compositePulseCycleOffset))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo, 
                                                Resources.NLM_PulseCycleCor,
                                            }); // LOG
            }
            gs1DataBarObject.CompositePulseCycleOffset = compositePulseCycleOffset;
            gs1DataBarObject.CompositeSeparationPatternPulseCycleOffset = compositePulseCycleOffset;


            // C_BT decides whether the composite text keys are read; an invalid value is logged
            // with 0 as the substitute and treated as off.
            var useHr = context.InputData.GetInt32(section, "C_BT", 0);
            if (!context.Validator.IsBoolean(useHr))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode2DInfo, 
                                                                 Resources.NLM_BarcodeHumanReadable,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CompositeUseHumanReadable),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CompositeUseHumanReadable),
                                                             },
                                                             useHr,
                                                             0)); // LOG
                useHr = 0;
            }
            gs1DataBarObject.CompositeUseHumanReadable = (useHr == 1);
            // The composite text helper also reads and handles the shared character settings,
            // depending on whether the main text is on.
            if (gs1DataBarObject.CompositeUseHumanReadable)
            {
                ConvertGs1DataBarCompositeHumanReadable(context, id, gs1DataBarObject);
            }

            // Composite data spans up to nine lines under prefix C_L and is read whether composite
            // text is on or not.
            var data = BuildCodeData(context, section, "C_L", 9);
            gs1DataBarObject.CompositeData = ConvertCodeData(data,
                                                            context.Logger2,
                                                            new string[] 
                                                            {
                                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                Resources.NLM_BarcodeCodeData2D,
                                                            },
                                                            new string[] 
                                                            { 
                                                                FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CompositeData),
                                                                PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CompositeData),
                                                            });
        }

        /// <summary>Convert a 2D code Human Readable properties of GS1DataBarObject by input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object ID.</param>
        /// <param name="gs1DataBarObject">Target GS1DataBarObject to convert.</param>
        private void ConvertGs1DataBarCompositeHumanReadable(FileConversionContext context, int id, MarkingData.GS1DataBarObject gs1DataBarObject)
        {
            // All composite text keys are read from the barcode's own section.
            var barKey = ConvertToKey("BAR", id);

            #region Composite HumanReadble
            // Composite text offsets are always read, since they have their own properties and do
            // not clash with the main text.
            var compositeTextOffsetX = context.InputData.GetInt32(barKey, "C_BX", gs1DataBarObject.CompositeTextOffsetX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeTextOffsetX"), compositeTextOffsetX))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_BarcodeRelativeX,
                                            }); // LOG
            }
            gs1DataBarObject.CompositeTextOffsetX = compositeTextOffsetX;

            var textOffsetY = context.InputData.GetInt32(barKey, "C_BY", gs1DataBarObject.CompositeTextOffsetY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CompositeTextOffsetY"), textOffsetY))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_BarcodeRelativeY,
                                            }); // LOG
            }
            gs1DataBarObject.CompositeTextOffsetY = textOffsetY;

            // Character size, interval, font and the human-readable offsets are shared with the
            // main text. When the main text is off they are taken from the keys prefixed with C_B;
            // when it is on, the main values win and any C_B key present is only logged as
            // MergedValue.
            if (!gs1DataBarObject.UseHumanReadable)
            {
                // With the main text off, the fallback for each C_B key is the object's current
                // value, which here is still the one the object was created with.
                var charHeight = context.InputData.GetInt32(barKey, "C_BH", gs1DataBarObject.CharHeight);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharHeight"), charHeight))
                {
                    context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_BarcodeCharHeight,
                                            }); // LOG
                }
                gs1DataBarObject.CharHeight = charHeight;

                var charWidth = context.InputData.GetInt32(barKey, "C_BW", gs1DataBarObject.CharWidth);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharWidth"), charWidth))
                {
                    context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_CharWidth,
                                            }); // LOG
                }
                gs1DataBarObject.CharWidth = charWidth;

                var charInterval = context.InputData.GetInt32(barKey, "C_BC", gs1DataBarObject.CharInterval);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharInterval"), charInterval))
                {
                    context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_CharInterval,
                                            }); // LOG
                }
                gs1DataBarObject.CharInterval = charInterval;

                int font;
                if (context.InputData.TryGetInt32(barKey, "C_BF", out font))
                {
                    // When C_BF is absent the font keeps its existing value.
                    gs1DataBarObject.Font = GetObjectNumberConverter().ConvertFromFormerFontNumber(font);                    
                }

                // These offsets use the same units-of-ten scaling as the main text.
                var humanReadableLaserPowerOffset = context.InputData.GetInt32(barKey, "C_BPH", gs1DataBarObject.HumanReadableLaserPowerOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadableLaserPowerOffset"), humanReadableLaserPowerOffset))
                {
                    context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_PowerCor,
                                            }); // LOG
                }
                gs1DataBarObject.HumanReadableLaserPowerOffset = humanReadableLaserPowerOffset;

                var humanReadableScanSpeedOffset = context.InputData.GetInt32(barKey, "C_BSH", gs1DataBarObject.HumanReadableScanSpeedOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject , "HumanReadableScanSpeedOffset"), humanReadableScanSpeedOffset ))
                {
                    context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_ScanSpeedCor,
                                            }); // LOG
                }
                gs1DataBarObject.HumanReadableScanSpeedOffset = humanReadableScanSpeedOffset;

                var humanReadablePulseCycleOffset = context.InputData.GetInt32(barKey, "C_BWH", gs1DataBarObject.HumanReadablePulseCycleOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadablePulseCycleOffset"), humanReadablePulseCycleOffset))
                {
                    context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_PulseCycleCor,
                                            }); // LOG
                }
                gs1DataBarObject.HumanReadablePulseCycleOffset = humanReadablePulseCycleOffset;
            }
            else
            {
                // Each present C_B key is reported with its raw value and the value kept. Example:
                // main BT=1, BH=30 and C_BH=40 keep CharHeight 30 and log 40 as merged into 30.
                int charHeight;
                if (context.InputData.TryGetInt32(barKey, "C_BH", out charHeight))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                                 new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                 Resources.NLM_BarcodeCharHeight,
                                                             },
                                                                 new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CharHeight),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CharHeight),
                                                             },
                                                                 charHeight,
                                                                 gs1DataBarObject.CharHeight)); // LOG
                }

                int charWidth;
                if (context.InputData.TryGetInt32(barKey, "C_BW", out charWidth))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                 Resources.NLM_CharWidth,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CharWidth),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CharWidth),
                                                             },
                                                             charWidth,
                                                             gs1DataBarObject.CharWidth)); // LOG
                }

                int charInterval;
                if (context.InputData.TryGetInt32(barKey, "C_BC", out charInterval))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                 Resources.NLM_CharInterval,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.CharInterval),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.CharInterval),
                                                             },
                                                             charInterval,
                                                             gs1DataBarObject.CharInterval)); // LOG
                }
                // The font is logged with the raw NLM font number, not converted through the
                // object number converter.
                int font;
                if (context.InputData.TryGetInt32(barKey, "C_BF", out font))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                 Resources.NLM_Font,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Font),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Font),
                                                             },
                                                             font,
                                                             gs1DataBarObject.Font)); // LOG
                }

                // The offsets are logged with their raw values, without the multiply-by-10 scaling
                // used when they are converted.
                int lpo;
                if (context.InputData.TryGetInt32(barKey, "C_BPH", out lpo))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                 Resources.NLM_PowerCor,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.HumanReadableLaserPowerOffset),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.HumanReadableLaserPowerOffset),
                                                             },
                                                             lpo,
                                                             gs1DataBarObject.HumanReadableLaserPowerOffset)); // LOG
                }

                int sso;
                if (context.InputData.TryGetInt32(barKey, "C_BSH", out sso))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                 Resources.NLM_ScanSpeedCor,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.HumanReadableScanSpeedOffset),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.HumanReadableScanSpeedOffset),
                                                             },
                                                             sso,
                                                             gs1DataBarObject.HumanReadableScanSpeedOffset)); // LOG
                }
                int pco;
                if (context.InputData.TryGetInt32(barKey, "C_BWH", out pco))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                 Resources.NLM_PulseCycleCor,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.HumanReadablePulseCycleOffset),
                                                                 PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.HumanReadablePulseCycleOffset),
                                                             },
                                                             pco,
                                                             gs1DataBarObject.HumanReadablePulseCycleOffset)); // LOG
                }
            }

            // C_BN defaults to 0. An invalid value is logged but not reset; since only 1 counts as
            // true, a value such as 2 still leaves IsInsertLineFeeds false.
            var isInsertLineFeeds = context.InputData.GetInt32(barKey, "C_BN", 0);
            if (!context.Validator.IsBoolean(isInsertLineFeeds))
            {
                context.Logger2.Add(FileConversionLog.Create(
                    FileConversionResults.InvalidValue,
                    new string[] 
                    {
                        FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                        Resources.NLM_BarcodeHumanReadble2DInfo,
                        Resources.NLM_BarcodeLineFeed,
                    },
                    new string[] 
                    { 
                        FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
                        PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.IsInsertLineFeeds),
                        PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.IsInsertLineFeeds),
                    },
                    isInsertLineFeeds,
                    0)); // LOG
            }
            gs1DataBarObject.IsInsertLineFeeds = (isInsertLineFeeds == 1);

            // The line interval is read only when line feeds are on; otherwise it keeps its
            // current value.
            if (gs1DataBarObject.IsInsertLineFeeds)
            {
                var interval = context.InputData.GetInt32(barKey, "C_BL", gs1DataBarObject.LineInterval);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "LineInterval"), interval))
                {
                    context.Logger2.LogOutOfRange(new string[] 
                                                {
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo, 
                                                    Resources.NLM_LineInterval,
                                                }); // LOG
                }
                gs1DataBarObject.LineInterval = interval;

            }
            #endregion
        }

        /// <summary>Convert ITFCodeObject properties by input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object ID.</param>
        /// <param name="itfCodeObject">Target ITFCodeObject to convert.</param>
        private void ConvertItfCodeObject(FileConversionContext context, int id, MarkingData.ITFCodeObject itfCodeObject)
        {
            // ITF and NW7 objects all read from the barcode's section under the same keys.
            var section = ConvertToKey("BAR", id);

            #region Data
            // Position values follow the fall back, log and assign rule.
            var positionX = context.InputData.GetInt32(section, "X", itfCodeObject.PositionX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "PositionX"), positionX))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_XPos,
                                            }); // LOG
            }
            itfCodeObject.PositionX = positionX;


            var positionY = context.InputData.GetInt32(section, "Y", itfCodeObject.PositionY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "PositionY"), positionY))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_YPos,
                                             }); // LOG
            }
            itfCodeObject.PositionY = positionY;


            // Angle uses the units-of-ten scaling; it is computed here but assigned only after the
            // WA check, and nothing in between reads it.
            var angle = context.InputData.GetInt32(section, "A", itfCodeObject.Angle / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "Angle"), angle))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_TiltAngle,
                                            }); // LOG
            }

            int areaNo;
            // WA is only reported as Unsupported with its value; nothing is stored.
            if (context.InputData.TryGetInt32(section, "WA", out areaNo))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_AreaNo,
                                                             },
                                                             null,
                                                             areaNo,
                                                             null)); // LOG
            }

            itfCodeObject.Angle = angle;
            // ITF and NW7 code data may span two lines, indices 0 and 1 under prefix L, joined
            // with CRLF by BuildCodeData.
            var data = BuildCodeData(context, section, "L", 2);
            itfCodeObject.Data = ConvertCodeData(data,
                context.Logger2,
                new string[] 
                { 
                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id), 
                    Resources.NLM_BarcodeCodeData 
                },
                new string[] 
                {
                    FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                    PropertyNameHelper.GetCategoryName(() => itfCodeObject.Data),
                    PropertyNameHelper.GetDisplayName(() => itfCodeObject.Data),
                });

            #endregion

            #region Bar Code

            var invert = context.InputData.GetInt32(section, "I", 0);
            if (!context.Validator.IsBoolean(invert))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                              new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeInvert
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => itfCodeObject.Invert),
                                                                 PropertyNameHelper.GetDisplayName(() => itfCodeObject.Invert),
                                                             },
                                                             invert,
                                                             0)); // LOG
                invert = 0;
            }
            itfCodeObject.Invert = invert == 1;

            // Check character flag C defaults to 0 and is validated the same way.
            var checkChar = context.InputData.GetInt32(section, "C", 0);
            if (!context.Validator.IsBoolean(checkChar))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new string[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeCheckChar,
                                                             },
                                                             new string[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => itfCodeObject.UseCheckChar),
                                                                 PropertyNameHelper.GetDisplayName(() => itfCodeObject.UseCheckChar),
                                                             },
                                                             checkChar,
                                                             0)); // LOG
                checkChar = 0;
            }
            itfCodeObject.UseCheckChar = checkChar == 1;

            // Only the NW7 kind reads a start character; NW7Check (model 2) and both ITF kinds
            // keep whatever NW7StartChar they had.
            if (MarkingData.BarcodeKind.NW7 == itfCodeObject.Kind)
            {
                var nw7StartChar = context.InputData.GetInt32(section, "S", (int)itfCodeObject.NW7StartChar);
                // A value not defined in NW7StartCharKind is logged and replaced by 0, which is
                // then cast to the enum.
                if (!context.Validator.IsEnumDefined<int>(typeof(MarkingData.NW7StartCharKind), nw7StartChar))
                {
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidValue,
                        new string[] 
                        {
                            FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                            Resources.NLM_BarcodeNw7StartChar,
                        },
                        new string[] 
                        {
                            FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                            PropertyNameHelper.GetCategoryName(() => itfCodeObject.NW7StartChar),
                            PropertyNameHelper.GetDisplayName(() => itfCodeObject.NW7StartChar),
                        },
                        nw7StartChar,
                        0)); // LOG
                    nw7StartChar = 0;
                }
                itfCodeObject.NW7StartChar = (MarkingData.NW7StartCharKind)nw7StartChar;
            }

            // Unlike the GS1 DataBar height, the ITF height is copied as stored, with no ratio
            // conversion.
            var height = context.InputData.GetInt32(section, "H", itfCodeObject.Height);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "Height"), height))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),                                                
                                                Resources.NLM_BarcodeHeight,
                                            }); // LOG
            }
            itfCodeObject.Height = height;

            // The narrow element width W falls back to the object's own value, not the machine
            // default used for GS1 DataBar.
            var narrowElement = context.InputData.GetInt32(section, "W", itfCodeObject.NarrowElementWidth);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "NarrowElementWidth"), narrowElement))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeNarrowElement,
                                            }); // LOG
            }
            itfCodeObject.NarrowElementWidth = narrowElement;

            // Quiet zone ratio Q and wide to narrow ratio R are taken as stored, each falling back
            // to the object's value.
            var qNarrowRatio = context.InputData.GetInt32(section, "Q", itfCodeObject.QuietNarrowRatio);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "QuietNarrowRatio"), qNarrowRatio))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),                                                
                                                Resources.NLM_BarcodeQuietNarrowRatio,
                                            }); // LOG
            }
            itfCodeObject.QuietNarrowRatio = qNarrowRatio;

            var wNarrowRatio = context.InputData.GetInt32(section, "R", itfCodeObject.WideNarrowRatio);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject , "WideNarrowRatio"), wNarrowRatio ))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),                                                
                                                Resources.NLM_BarcodeWideNarrowRatio,
                                            }); // LOG
            }
            itfCodeObject.WideNarrowRatio = wNarrowRatio;
            #endregion

            #region Common
            // The offsets use the units-of-ten scaling; for example SH=5 gives 50.
            var lpo = context.InputData.GetInt32(section, "PH", itfCodeObject.LaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "LaserPowerOffset"), lpo))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_PowerCor,
                                            }); // LOG
            }
            itfCodeObject.LaserPowerOffset = lpo;

            // Scan speed offset, same scaling.
            var sso = context.InputData.GetInt32(section, "SH", itfCodeObject.ScanSpeedOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "ScanSpeedOffset"), sso))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_ScanSpeedCor,
                                            }); // LOG
            }
            itfCodeObject.ScanSpeedOffset = sso;

            // Pulse cycle offset, same scaling.
            var pco = context.InputData.GetInt32(section, "WH", itfCodeObject.PulseCycleOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "PulseCycleOffset"), pco))
            {
                context.Logger2.LogOutOfRange(new string[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_PulseCycleCor,
                                            }); // LOG
            }
            itfCodeObject.PulseCycleOffset = pco;
            #endregion
        }

        /// <summary>Convert QrCodeObject properties by properties of input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object identifier.</param>
        /// <param name="qrCodeObject">Target QrCodeObject to convert.</param>
        private void ConvertQrCodeObject(FileConversionContext context, int id, MarkingData.QRCodeObject qrCodeObject)
        {
            // QR and MicroQR objects read from the barcode's section.
            var barKey = ConvertToKey("BAR", id);
            #region QR Code
            // Only the QR kind has a model setting; MicroQR objects skip this block.
            if (MarkingData.BarcodeKind.QR == qrCodeObject.Kind)
            {
                int model;
                // OnInitialize creates a QR object only after reading M successfully, so a missing
                // M here throws InvalidOperationException rather than being logged.
                if (!context.InputData.TryGetInt32(barKey, "M", out model))
                {
                    throw new InvalidOperationException("Invalid operation. 'M' section was converted");
                }
                // Model 16 maps to Model2 and 17 to Model1, matching the two numbers
                // dictSupportedBarcodeModels sends to QR; any other value throws
                // InvalidOperationException.
                switch (model)
                {
                    case 16: qrCodeObject.Model = MarkingData.QRModel.Model2; break;
                    case 17: qrCodeObject.Model = MarkingData.QRModel.Model1; break;
                    default: throw new InvalidOperationException("UnExpected Model");
                }
            }
            #endregion

            #region Layout
            // Position values follow the fall back, log and assign rule.
            int positionX = context.InputData.GetInt32(barKey, "X", qrCodeObject.PositionX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrCodeObject, "PositionX"), positionX))
            {
                context.Logger2.LogOutOfRange(new [] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_XPos,
                                            }); // LOG
            }
            qrCodeObject.PositionX = positionX;

            int positionY = context.InputData.GetInt32(barKey, "Y", qrCodeObject.PositionY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrCodeObject, "PositionY"), positionY))
            {
                context.Logger2.LogOutOfRange(new [] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_YPos,
                                            }); // LOG
            }
            qrCodeObject.PositionY = positionY;

            // Angle uses the units-of-ten scaling.
            int angle = context.InputData.GetInt32(barKey, "A", qrCodeObject.Angle / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrCodeObject, "Angle"), angle))
            {
                context.Logger2.LogOutOfRange(new [] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_TiltAngle,
                                            }); // LOG
            }
            qrCodeObject.Angle = angle;

            int areaNo;
            // WA is only reported as Unsupported with its value.
            if (context.InputData.TryGetInt32(barKey, "WA", out areaNo))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                             new [] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_AreaNo,
                                                             },
                                                             null,
                                                             areaNo,
                                                             null)); // LOG
            }

            // QR data may span nine lines under prefix L.
            var data = BuildCodeData(context, barKey, "L", 9);
            qrCodeObject.Data = ConvertCodeData(data,
                                                context.Logger2,
                                                new [] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeCodeDataQR,
                                                },
                                                new [] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(qrCodeObject, qrCodeObject.ID),
                                                    PropertyNameHelper.GetCategoryName(() => qrCodeObject.Data),
                                                    PropertyNameHelper.GetDisplayName(() => qrCodeObject.Data),
                                                });


            // Version V falls back to the object's current version.
            var version = context.InputData.GetInt32(barKey, "V", qrCodeObject.Version);
            // OnInitialize re-labels QR-kind sections with V of 100 or more as IQR, which never
            // yields an object, so a QR object reaching here has V below 100. The check throws
            // InvalidOperationException otherwise, and it also applies to MicroQR objects, which
            // OnInitialize does not re-label.
            if(100 <= version) throw new InvalidOperationException("OnInitializeよんでない。");
            // The validator receives both the version and the object. An invalid version is logged
            // as InvalidFormat but still assigned.
            if (!context.Validator.IsValidBarcodeVersion(version, qrCodeObject))
            {
                context.Logger2.LogInvalidFormat(new[]
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeVersion,
                                            });
            }
            qrCodeObject.Version = version;

            var qrMode = context.InputData.GetInt32(barKey, "I", (int)qrCodeObject.QRMode);
            if (!context.Validator.IsEnumDefined<int>(typeof(MarkingData.QRMode), qrMode))
            {
                var prev = (int)qrCodeObject.QRMode;

                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new [] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeMode,
                                                             },
                                                             new [] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(qrCodeObject, qrCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => qrCodeObject.QRMode),
                                                                 PropertyNameHelper.GetDisplayName(() => qrCodeObject.QRMode),
                                                             },
                                                             qrMode,
                                                             prev)); // LOG

                qrMode = prev;
            }
            qrCodeObject.QRMode = (MarkingData.QRMode)qrMode;

            // Error correction R follows the same rule with QRErrorCorrection: a value outside the
            // enum is logged and the current level is kept.
            var ecc = context.InputData.GetInt32(barKey, "R", (int)qrCodeObject.ErrorCorrection);
            if (!context.Validator.IsEnumDefined<int>(typeof(MarkingData.QRErrorCorrection), ecc))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                            new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeErrorCor,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(qrCodeObject, qrCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => qrCodeObject.ErrorCorrection),
                                                                 PropertyNameHelper.GetDisplayName(() => qrCodeObject.ErrorCorrection),
                                                             },
                                                             ecc,
                                                             qrCodeObject.ErrorCorrection)); // LOG
                ecc = (int)qrCodeObject.ErrorCorrection;
            }
            qrCodeObject.ErrorCorrection = (MarkingData.QRErrorCorrection)ecc;       

            // Module pitches fall back to the machine's initial 2D module size, not to the
            // object's current pitch; H gives the vertical pitch and W the horizontal.
            var heightPitch = context.InputData.GetInt32(barKey, "H", context.TargetMachineParameters.TwoDimBarcodeModuleSizeInitial);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrCodeObject, "ModulePitchV"), heightPitch))
            {
                context.Logger2.LogOutOfRange(new [] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeModulePitchV,
                                            }); // LOG
            }
            qrCodeObject.ModulePitchV = heightPitch;

            var widthPitch = context.InputData.GetInt32(barKey, "W", context.TargetMachineParameters.TwoDimBarcodeModuleSizeInitial);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrCodeObject, "ModulePitchH"), widthPitch))
            {
                context.Logger2.LogOutOfRange(new [] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeModulePitchH,
                                            }); // LOG
            }
            qrCodeObject.ModulePitchH = widthPitch;

            // The pattern type is set to Font after all NLM values are read; the pattern pass that
            // follows does not change it.
            qrCodeObject.PatternType = MarkingData.TwoDimCodePatternType.Font;
            #endregion
        }

        /// <summary>Convert QrCodeObject Pattern properties by properties of input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="barcodeId">Object identifier.</param>
        /// <param name="qrCodeObject">Target QrCodeObject to convert.</param>
        private void ConvertQrCodePatternSettings(FileConversionContext context, int barcodeId, MarkingData.QRCodeObject qrCodeObject)
        {
            // Pattern keys are looked up in the same section as the rest of the barcode.
            var section = ConvertToKey("BAR", barcodeId);

            // Every key C followed by digits is a pattern entry; its number selects the module
            // setting it applies to, and the same number suffixes the P, S and W keys.
            var patternEntries = context.InputData.FindEntries(section, "^C\\d+$");

            foreach (var patternEntryKey in patternEntries)
            {
                // The entry number is taken from the key with the C prefix.
                var patternId = ConvertToId("C", patternEntryKey);

                // An id not in QrCodePatternEntryIds is logged as InvalidFormat, but processing
                // continues with it; only ids 0 to 4 select a setting below, so any other id ends
                // with a null setting and nothing is converted.
                if (!NlmFileDefinitions.QrCodePatternEntryIds.Contains(patternId))
                {
                    var barKindCategory = EnumHelper.GetDisplayName(qrCodeObject.Kind);
                    context.Logger2.Add(FileConversionLog.Create(
                                                                FileConversionResults.InvalidFormat,
                                                                new[] 
                                                                 {
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, barcodeId),
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_BarcodePattern, patternId),
                                                                 },
                                                                new[] 
                                                                 { 
                                                                     FileConversionLogFormatter.FormatIndexedName(barKindCategory, qrCodeObject.ID),
                                                                     LmData.Properties.Resources.BarcodePatternCat.Replace("\\t", string.Empty),
                                                                 },
                                                                null,
                                                                null)); // LOG
                }


                // patternSetting stays null for unmatched ids, which makes the rest of the loop
                // body do nothing.
                MarkingData.TwoDimCodePatternSetting patternSetting = null;
                string oldPatternName = string.Empty, newPatternCodeName=string.Empty;

                // 0 is the margin, 1 the dark module, 2 the light module, 3 the alignment and 4
                // the finder pattern; each branch also fixes the old and new names used in log
                // entries.
                if (patternId == 0)
                {
                    patternSetting = qrCodeObject.Margin;
                    oldPatternName = Resources.NLM_BarcodeMargin;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() => qrCodeObject.MarginPatternCode);
                }
                else if (1 == patternId)
                {
                    patternSetting = qrCodeObject.DarkModule;
                    oldPatternName = Resources.NLM_BarcodeDarkModule;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() => qrCodeObject.DarkModulePatternCode);
                }
                else if (2 == patternId)
                {
                    patternSetting = qrCodeObject.LightModule;
                    oldPatternName = Resources.NLM_BarcodeLightModule;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() => qrCodeObject.LightModulePatternCode);
                }
                else             
                    if (3 == patternId)
                {
                    patternSetting = qrCodeObject.Alignment;
                    oldPatternName = Resources.NLM_BarcodeAlignment;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() => qrCodeObject.AlignmentPatternCode);
                }
                else if (4 == patternId)
                {
                    patternSetting = qrCodeObject.Finder;
                    oldPatternName = Resources.NLM_BarcodeFinder;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() => qrCodeObject.FinderPatternCode);
                }

                // Null means the id had no matching module setting.
                if (patternSetting != null)
                {

                    // The helper writes directly into the chosen setting object owned by
                    // qrCodeObject, so nothing needs to be assigned back.
                    ConvertTwoDimCodePattern(
                        context, barcodeId, patternId,
                        patternSetting,
                        oldPatternName, newPatternCodeName);
                }
            } // end of foreach

            // If the light module ends enabled, the quiet zone fill becomes None when neither the
            // margin nor the dark module is enabled, and LightModule otherwise; with the light
            // module disabled, the fill type keeps its value. Example: C2 nonzero with C0 and C1
            // equal to 0 gives None.
            if ((qrCodeObject).LightModuleEnabled)
            {
                bool nonPatternsEnabled =
                    (!qrCodeObject.Margin.Enabled &&
                     !qrCodeObject.DarkModuleEnabled);

                qrCodeObject.QuietZoneFillType =
                    (nonPatternsEnabled) ?
                        MarkingData.TwoDimCodeQuietZoneFill.None :
                        MarkingData.TwoDimCodeQuietZoneFill.LightModule;
            }
        }

        /// <summary>Convert the two dimension code pattern setting properties by properties of input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="barcodeId">Barcode object identifier.</param>
        /// <param name="patternId">Pattern identifier.</param>
        /// <param name="patternSetting">TwoDimCodePatternSetting to convert.</param>
        /// <param name="oldPatternName">Pattern name of the NLM format.</param>
        /// <param name="newPatternCodeName">Pattern name of the latest format.</param>
        private void ConvertTwoDimCodePattern(
            FileConversionContext context, int barcodeId, int patternId,
            MarkingData.TwoDimCodePatternSetting patternSetting,
            string oldPatternName,
            string newPatternCodeName)
        {

            // Both the pattern code key and the offset keys are read from the owning barcode's
            // section.
            string barcodeSectionName = ConvertToKey("BAR", barcodeId);
            //Pattern<N>
            string patternCodeKeyName = ConvertToKey("C", patternId);

            int patternCode;
            // The pattern code under C and the pattern number is read with TryGetInt32 given the
            // extra argument 16. When the key is absent, Enabled and PatternCode keep their values
            // and only the offsets below are read.
            if (context.InputData.TryGetInt32(barcodeSectionName, patternCodeKeyName, out patternCode, 16))
            {
                // A code of 0 disables the pattern and returns at once, so the pattern's P, S and
                // W offsets are not read.
                if (0 == patternCode)
                {
                    patternSetting.PatternCode = patternCode;
                    patternSetting.Enabled = false;
                    return;
                }
                else
                {
                    // Any nonzero code enables the pattern before conversion, so the pattern stays
                    // enabled even if the conversion below yields 0.
                    patternSetting.Enabled = true;

                    // The code is passed through StringHelper.ConvertSJIStoJIS and the converted
                    // value is stored.
                    patternSetting.PatternCode = StringHelper.ConvertSJIStoJIS(patternCode);

                    // A converted code of 0 is reported as InvalidValue with the raw and the
                    // converted code.
                    if (0 == patternSetting.PatternCode)
                    {
                        // The log needs the owning barcode's kind and new ID, taken from Parent;
                        // Parent must be a TwoDimBarcodeObject, otherwise ArgumentException is
                        // thrown.
                        var twoDimBarcodeObject = patternSetting.Parent as MarkingData.TwoDimBarcodeObject;
                        if (twoDimBarcodeObject == null)
                        {
                            throw new ArgumentException("Unknown TwoDimBarcodeObject");
                        }

                        var barcodeKind = twoDimBarcodeObject.Kind;
                        var barcodeDisplayName = EnumHelper.GetDisplayName(barcodeKind);

                        var barcodeId2 = twoDimBarcodeObject.ID;

                        // Builds the new-format label from the kind's display name and the
                        // object's new ID.
                        var barcodeShortKind = FileConversionLogFormatter.FormatIndexedName(barcodeDisplayName, barcodeId2);

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                                new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, barcodeId),
                                                                 oldPatternName,
                                                                 Resources.NLM_BarcodePatternCode,
                                                             },
                                                                new[] 
                                                             { 
                                                                 barcodeShortKind,
                                                                 newPatternCodeName,
                                                             },
                                                                patternCode,
                                                                patternSetting.PatternCode)); // LOG
                    }
                }
            }

            //P<N>
            var laserPowerKeyName = ConvertToKey("P", patternId);
            // Offsets use the pattern number as suffix for keys P, S and W, and the units-of-ten
            // scaling. Example: P1=2 sets the QR dark module laser offset to 20.
            var laserPower = context.InputData.GetInt32(barcodeSectionName, laserPowerKeyName, patternSetting.LaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(patternSetting, "LaserPowerOffset"), laserPower))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, barcodeId),
                                                oldPatternName,
                                                Resources.NLM_PowerCor,
                                            }); // LOG
            }
            patternSetting.LaserPowerOffset = laserPower;

            var scanSpeedKeyName = ConvertToKey("S", patternId);
            // Scan speed offset for the pattern, same scaling.
            var scanSpeed = context.InputData.GetInt32(barcodeSectionName, scanSpeedKeyName, patternSetting.ScanSpeedOffset / 10) * 10;                
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(patternSetting, "ScanSpeedOffset"), scanSpeed))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, barcodeId),
                                                oldPatternName,
                                                Resources.NLM_ScanSpeedCor,

                                            }); // LOG
            }
            patternSetting.ScanSpeedOffset = scanSpeed;

            var pulseCycleKeyName = ConvertToKey("W", patternId);
            // Pulse cycle offset for the pattern, same scaling.
            var pulseCycle = context.InputData.GetInt32(barcodeSectionName, pulseCycleKeyName, patternSetting.PulseCycleOffset / 10) * 10;                
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(patternSetting, "PulseCycleOffset"), pulseCycle))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, barcodeId),
                                                oldPatternName,
                                                Resources.NLM_PulseCycleCor,
                                            }); // LOG
            }
            patternSetting.PulseCycleOffset = pulseCycle;
        }

        /// <summary>Convert DataMatrix object propertys by input NLM file.</summary>
        private void ConvertDataMatrixObject(FileConversionContext context, int id, MarkingData.DataMatrixObject dataMatrixObject)
        {
            #region Data

            #region Base

            // DataMatrix and GS1 DataMatrix objects read from the barcode's section.
            var section = ConvertToKey("BAR", id);

            // Position values follow the fall back, log and assign rule.
            var positionX = context.InputData.GetInt32(section, "X", dataMatrixObject.PositionX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "PositionX"), positionX))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_XPos,
                                            }); // LOG
            }
            dataMatrixObject.PositionX = positionX;

            var positionY = context.InputData.GetInt32(section, "Y", dataMatrixObject.PositionY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "PositionY"), positionY))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_YPos,
                                            }); // LOG
            }
            dataMatrixObject.PositionY = positionY;

            // Angle uses the units-of-ten scaling.
            var angle = context.InputData.GetInt32(section, "A", dataMatrixObject.Angle / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "Angle"), angle))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_TiltAngle,
                                            }); // LOG
            }
            dataMatrixObject.Angle = angle;

            int areaNo;
            // WA is only reported as Unsupported with its value.
            if (context.InputData.TryGetInt32(section, "WA", out areaNo))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_AreaNo,
                                                             },
                                                             null,
                                                             areaNo,
                                                             null)); // LOG
            }

            #endregion

            #region Symbol size

            // Symbol size comes from row count R and column count C, both defaulting to 0; the
            // pair (0, 0) maps to code 0, so a section with neither key gets code 0.
            var symbolSizeRow = context.InputData.GetInt32(section, "R", 0);
            var symbolSizeCol = context.InputData.GetInt32(section, "C", 0);
            int symbolSizeCode;
            // datamatrixSymbolSizeDictionary maps a (rows, columns) pair to the target size code:
            // squares 10x10 up to 88x88 give 1 to 19, rectangles 8x18 up to 16x48 give 20 to 25.
            // Order matters: R=12, C=36 gives 23, while R=36, C=12 is not found.
            if (this.datamatrixSymbolSizeDictionary.TryGetValue(Tuple.Create(symbolSizeRow, symbolSizeCol), out symbolSizeCode))
            {
                dataMatrixObject.SymbolSize = symbolSizeCode;
            }
            else
            {
                // Unknown pairs are logged with both numbers merged into one value, and SymbolSize
                // keeps its previous setting.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeSymbolSize,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => dataMatrixObject.SymbolSize),
                                                                 PropertyNameHelper.GetDisplayName(() => dataMatrixObject.SymbolSize),
                                                             },
                                                             FileConversionLogFormatter.FormatMergedValues(new object[] { symbolSizeRow, symbolSizeCol }),
                                                             dataMatrixObject.SymbolSize)); // LOG
            }
            #endregion

            #region ECC 
            if (dataMatrixObject.Kind == MarkingData.BarcodeKind.DataMatrix)
            {
                var modeInt = context.InputData.GetInt32(section, "I", (int)dataMatrixObject.Mode);
                // A mode outside DataMatrixMode is logged and the current mode kept, as for
                // QRMode.
                if (!context.Validator.IsEnumDefined<int>(typeof(MarkingData.DataMatrixMode), modeInt))
                {
                    var prev = (int)dataMatrixObject.Mode;
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                                new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeMode,
                                                             },
                                                                new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => dataMatrixObject.Mode),
                                                                 PropertyNameHelper.GetDisplayName(() => dataMatrixObject.Mode),
                                                             },
                                                                modeInt,
                                                                prev)); // LOG
                    modeInt = prev;
                }
                dataMatrixObject.Mode = (MarkingData.DataMatrixMode)modeInt;
            }
            else
            {
                dataMatrixObject.Mode = MarkingData.DataMatrixMode.ASCII;
            }
            #endregion
            #endregion

            #region Barcode


            // Module pitches fall back to the machine's initial 2D module size, as for QR; H is
            // vertical and W horizontal.
            var heightPitch = context.InputData.GetInt32(section, "H", context.TargetMachineParameters.TwoDimBarcodeModuleSizeInitial);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "ModulePitchV"), heightPitch))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeModulePitchV,
                                            }); // LOG
            }
            dataMatrixObject.ModulePitchV = heightPitch;

            var widthPitch = context.InputData.GetInt32(section, "W", context.TargetMachineParameters.TwoDimBarcodeModuleSizeInitial);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "ModulePitchH"), widthPitch))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeModulePitchH,
                                            }); // LOG
            }
            dataMatrixObject.ModulePitchH = widthPitch;

            #endregion

            #region HumanReadable
        

            // BT defaults to 0 and an invalid value is logged and treated as 0.
            var useHr = context.InputData.GetInt32(section, "BT", 0);
            if (!context.Validator.IsBoolean(useHr))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                            new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadable,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => dataMatrixObject.UseHumanReadable),
                                                                 PropertyNameHelper.GetDisplayName(() => dataMatrixObject.UseHumanReadable),
                                                             },
                                                             useHr,
                                                             0)); // LOG
                useHr = 0;
            }
            // Human readable can end on only for GS1 DataMatrix; for plain DataMatrix BT=1 still
            // gives false, and no text keys are read.
            dataMatrixObject.UseHumanReadable = (useHr == 1) && (dataMatrixObject.Kind != MarkingData.BarcodeKind.DataMatrix);

            if (dataMatrixObject.UseHumanReadable)
            {
                // Text settings follow the same keys and rules as the GS1 DataBar main text.
                var textOffsetX = context.InputData.GetInt32(section, "BX", dataMatrixObject.TextOffsetX);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "TextOffsetX"), textOffsetX))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                      Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_BarcodeRelativeX,
                                                }); // LOG
                }
                dataMatrixObject.TextOffsetX = textOffsetX;

                var textOffsetY = context.InputData.GetInt32(section, "BY", dataMatrixObject.TextOffsetY);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "TextOffsetY"), textOffsetY))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_BarcodeRelativeY,
                                                }); // LOG
                }
                dataMatrixObject.TextOffsetY = textOffsetY;

                var charHeight = context.InputData.GetInt32(section, "BH", dataMatrixObject.CharHeight);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "CharHeight"), charHeight))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_BarcodeCharHeight,
                                                }); // LOG
                }
                dataMatrixObject.CharHeight = charHeight;

                var charWidth = context.InputData.GetInt32(section, "BW", dataMatrixObject.CharWidth);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "CharWidth"), charWidth))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_CharWidth,
                                                }); // LOG
                }
                dataMatrixObject.CharWidth = charWidth;

                var charInterval = context.InputData.GetInt32(section, "BC", dataMatrixObject.CharInterval);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "CharInterval"), charInterval))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_CharInterval,
                                                }); // LOG
                }
                dataMatrixObject.CharInterval = charInterval;

                // BN defaults to 0; an invalid value is logged but not reset, and only 1 turns
                // line feeds on.
                var isInsertLineFeeds = context.InputData.GetInt32(section, "BN", 0);
                if (!context.Validator.IsBoolean(isInsertLineFeeds))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                                 new[] 
                                                                 {
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                     Resources.NLM_BarcodeHumanReadbleInfo,
                                                                     Resources.NLM_BarcodeLineFeed,
                                                                 },
                                                                 new[] 
                                                                 { 
                                                                     FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID),
                                                                     PropertyNameHelper.GetCategoryName(() => dataMatrixObject.IsInsertLineFeeds),
                                                                     PropertyNameHelper.GetDisplayName(() => dataMatrixObject.IsInsertLineFeeds),
                                                                 },
                                                                 isInsertLineFeeds,
                                                                 0)); // LOG
                }
                dataMatrixObject.IsInsertLineFeeds = (isInsertLineFeeds == 1);

                if (dataMatrixObject.IsInsertLineFeeds)
                {
                    // The interval is read only when line feeds are on.
                    var interval = context.InputData.GetInt32(section, "BL", dataMatrixObject.LineInterval);
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "LineInterval"), interval))
                    {
                        context.Logger2.LogOutOfRange(new[] 
                                                    { 
                                                        FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                        Resources.NLM_BarcodeHumanReadbleInfo,
                                                        Resources.NLM_LineInterval,
                                                    }); // LOG
                    }
                    dataMatrixObject.LineInterval = interval;
                }

                int nlmFont; // The NLM font number may be absent.
                if (context.InputData.TryGetInt32(section, "BF", out nlmFont))
                {
                    // When BF is absent the font keeps its existing value.
                    dataMatrixObject.Font = GetObjectNumberConverter().ConvertFromFormerFontNumber(nlmFont);
                }

                // Text offsets use the units-of-ten scaling.
                var humanReadableLaserPowerOffset = context.InputData.GetInt32(section, "BPH", dataMatrixObject.HumanReadableLaserPowerOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "HumanReadableLaserPowerOffset"), humanReadableLaserPowerOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_PowerCor,
                                                }); // LOG
                }
                dataMatrixObject.HumanReadableLaserPowerOffset = humanReadableLaserPowerOffset;

                var humanReadableScanSpeedOffset = context.InputData.GetInt32(section, "BSH", dataMatrixObject.HumanReadableScanSpeedOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "HumanReadableScanSpeedOffset"), humanReadableScanSpeedOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_ScanSpeedCor,
                                                }); // LOG
                }
                dataMatrixObject.HumanReadableScanSpeedOffset = humanReadableScanSpeedOffset;

                var humanReadablePulseCycleOffset = context.InputData.GetInt32(section, "BWH", dataMatrixObject.HumanReadablePulseCycleOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dataMatrixObject, "HumanReadablePulseCycleOffset"), humanReadablePulseCycleOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_PulseCycleCor,
                                                }); // LOG
                }
                dataMatrixObject.HumanReadablePulseCycleOffset = humanReadablePulseCycleOffset;
            }

            #endregion

            #region Common
            // Data spans up to nine lines under prefix L and is read regardless of the text
            // settings; only the log label depends on the kind.
            var data = BuildCodeData(context, section, "L", 9);
            var codeDataKey = (MarkingData.BarcodeKind.DataMatrix == dataMatrixObject.Kind) ? Resources.NLM_BarcodeCodeDataDM : Resources.NLM_BarcodeCodeDataGS1DM;
            dataMatrixObject.Data = ConvertCodeData(data,
                                                 context.Logger2,
                                                 new[] 
                                                 { 
                                                      FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                      codeDataKey,
                                                 },
                                                 new[] 
                                                 { 
                                                     FileConversionLogFormatter.FormatIndexedName(dataMatrixObject, dataMatrixObject.ID),
                                                     PropertyNameHelper.GetCategoryName(() => dataMatrixObject.Data),
                                                     PropertyNameHelper.GetDisplayName(() => dataMatrixObject.Data),
                                                 });
            #endregion

            // The pattern type is fixed to Font, as for QR.
            dataMatrixObject.PatternType = MarkingData.TwoDimCodePatternType.Font;
            
        }

        /// <summary>Convert DataMatrix Pattern properties by properties of input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="barcodeId">Barcode object identifier.</param>
        /// <param name="dataMatrixObject">Target DataMatrixObject to convert.</param>
        private void ConvertDataMatrixPatternSettings(FileConversionContext context, int barcodeId, MarkingData.DataMatrixObject dataMatrixObject)
        {
            // Pattern keys are read from the barcode's own section.
            string barcodeSectionName = ConvertToKey("BAR", barcodeId);

            #region Dot Marking 
            // Same scan as for QR; the plain key C, which holds the symbol column count, does not
            // match the digit pattern.
            var patternEntries = context.InputData.FindEntries(barcodeSectionName, "^C\\d+$");

            foreach (var patternEntryKey in patternEntries)
            {
                var patternId = ConvertToId("C", patternEntryKey);

                // Unlike the QR pass, an id missing from DataMatrixPatternEntryIds is logged and
                // skipped with continue.
                if (!NlmFileDefinitions.DataMatrixPatternEntryIds.Contains(patternId))
                {
                    var barKindCategory = EnumHelper.GetDisplayName(dataMatrixObject.Kind);
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat,
                                                                    new[] 
                                                             {
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, barcodeId),
                                                                     FileConversionLogFormatter.FormatIndexedName(Resources.NLM_BarcodePattern, patternId),
                                                             },
                                                                    new[] 
                                                             { 
                                                                     FileConversionLogFormatter.FormatIndexedName(barKindCategory, dataMatrixObject.ID),
                                                                     LmData.Properties.Resources.BarcodePatternCat.Replace("\\t", string.Empty),
                                                             },
                                                                    null,
                                                                    null)); // LOG
                    continue;
                }

                MarkingData.TwoDimCodePatternSetting patternSetting = null;
                string oldPatternName = string.Empty, newPatternCodeName = string.Empty;

                // 0 is the quiet zone, 1 the mark module and 2 the space module; any other listed
                // id ends with a null setting and nothing is converted.
                if (patternId == 0)
                {
                    patternSetting = dataMatrixObject.QuietZone;
                    oldPatternName = Resources.NLM_BarcodeQuietZone;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() =>dataMatrixObject.QuietZonePatternCode);
                }
                else if (1 == patternId)
                {
                    patternSetting = dataMatrixObject.MarkModule;
                    oldPatternName = Resources.NLM_BarcodeMarkModule;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.MarkModulePatternCode);
                }
                else if (2 == patternId)
                {
                    patternSetting = dataMatrixObject.SpaceModule;
                    oldPatternName = Resources.NLM_BarcodeSpaceModule;
                    newPatternCodeName = PropertyNameHelper.GetDisplayName(() => dataMatrixObject.SpaceModulePatternCode);
                }

                // Null means no module setting matched the id.
                if (patternSetting != null)
                {

                    ConvertTwoDimCodePattern(
                        context, barcodeId, patternId,
                        patternSetting,
                        oldPatternName, newPatternCodeName);
                }
            } // end of foreach
            #endregion

            // Same fill rule as QR, with the space module as the trigger and the quiet zone and
            // mark module as the patterns checked. Example: C2 nonzero, C0 and C1 equal to 0 gives
            // None.
            if ((dataMatrixObject).SpaceModuleEnabled)
            {
                bool nonPatternsEnabled =
                    (!dataMatrixObject.QuietZoneEnabled &&
                     !dataMatrixObject.MarkModuleEnabled);

                dataMatrixObject.QuietZoneFillType =
                    (nonPatternsEnabled) ?
                        MarkingData.TwoDimCodeQuietZoneFill.None :
                        MarkingData.TwoDimCodeQuietZoneFill.LightModule;
            }
        }

        /// <summary>Convert EanCodeObject properties by properties of input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object identifier.</param>
        /// <param name="eanCodeObject">Target EanCodeObject to convert.</param>
        private void ConvertEanCodeObject(FileConversionContext context, int id, MarkingData.EANCodeObject eanCodeObject)
        {
            // Jan and GS1-128 objects read from the barcode's section.
            var section = ConvertToKey("BAR", id);

            #region Data
            // Position values follow the fall back, log and assign rule.
            var positionX = context.InputData.GetInt32(section, "X", eanCodeObject.PositionX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "PositionX"), positionX))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_XPos
                                            }); // LOG
            }
            eanCodeObject.PositionX = positionX;

            var positionY = context.InputData.GetInt32(section, "Y", eanCodeObject.PositionY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "PositionY"), positionY))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_YPos
                                            }); // LOG
            }
            eanCodeObject.PositionY = positionY;

            // Angle uses the units-of-ten scaling.
            var angle = context.InputData.GetInt32(section, "A", eanCodeObject.Angle / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "Angle"), angle))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_TiltAngle
                                            }); // LOG
            }
            eanCodeObject.Angle = angle;

            int areaNo;
            // WA is only reported as Unsupported with its value.
            if (context.InputData.TryGetInt32(section, "WA", out areaNo))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                             new[] {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_AreaNo,
                                                             },
                                                             null,
                                                             areaNo,
                                                             null)); // LOG
            }

            // Two lines of code data, indices 0 and 1 under prefix L.
            var data = BuildCodeData(context, section, "L", 2);
            eanCodeObject.Data = ConvertCodeData(data,
                                                 context.Logger2,
                                                 new[] { 
                                                      FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                      Resources.NLM_BarcodeCodeData,
                                                 },
                                                 new[] { 
                                                        FileConversionLogFormatter.FormatIndexedName(eanCodeObject as MarkingData.MarkingDataBase, eanCodeObject.ID),
                                                        PropertyNameHelper.GetCategoryName(() => eanCodeObject.Data),
                                                        PropertyNameHelper.GetDisplayName(() => eanCodeObject.Data),
                                                 });
            
            #endregion

            #region Bar Code
            var invert = context.InputData.GetInt32(section, "I", 0);
            if (!context.Validator.IsBoolean(invert))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeInvert,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => eanCodeObject.Invert),
                                                                 PropertyNameHelper.GetDisplayName(() => eanCodeObject.Invert),
                                                             },
                                                             invert,
                                                             0)); // LOG
                invert = 0;
            }
            eanCodeObject.Invert = (invert == 1);

            // Check character flag C defaults to 0 and is validated the same way.
            var checkChar = context.InputData.GetInt32(section, "C", 0);
            if (!context.Validator.IsBoolean(checkChar))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeCheckChar,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(()=>eanCodeObject.UseCheckChar),
                                                                 PropertyNameHelper.GetDisplayName(()=>eanCodeObject.UseCheckChar),
                                                             },
                                                             checkChar,
                                                             0)); // LOG
                checkChar = 0;
            }
            eanCodeObject.UseCheckChar = (checkChar == 1);

            // The height is taken as stored, like ITF, with no ratio conversion; the composite row
            // height later divides by the narrow element width set just below.
            var height = context.InputData.GetInt32(section, "H", eanCodeObject.Height);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "Height"), height))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHeight
                                            }); // LOG
            }
            eanCodeObject.Height = height;

            // The narrow element width must be in place before ConvertEanCodeObjectComposite,
            // which divides the composite height by it.
            var narrowElement = context.InputData.GetInt32(section, "W", eanCodeObject.NarrowElementWidth);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "NarrowElementWidth"), narrowElement))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeNarrowElement
                                            }); // LOG
            }
            eanCodeObject.NarrowElementWidth = narrowElement;

            // The quiet zone ratio is taken as stored, falling back to the object's value.
            var qNarrowRatio = context.InputData.GetInt32(section, "Q", eanCodeObject.QuietNarrowRatio);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "QuietNarrowRatio"), qNarrowRatio))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeQuietNarrowRatio,
                                            }); // LOG
            }
            eanCodeObject.QuietNarrowRatio = qNarrowRatio;

            //Option.
            int res;
            // Element ratio keys R2, R3 and R4 have no target property; each one present is logged
            // as Unsupported with its value, and res is reused for all three.
            if (context.InputData.TryGetInt32(section, "R2", out res))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                           new[] {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeElementRatio2x,
                                                           },
                                                           null,
                                                           res,
                                                           null)); // LOG
            }
            if (context.InputData.TryGetInt32(section, "R3", out res))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                             new[] {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeElementRatio3x,
                                                             },
                                                             null,
                                                             res,
                                                             null)); // LOG
            }
            if (context.InputData.TryGetInt32(section, "R4", out res))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported,
                                                             new[] {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeElementRatio4x,
                                                             },
                                                             null,
                                                             res,
                                                             null)); // LOG
            }
            #endregion

            #region Common
            // The offsets use the units-of-ten scaling.
            var lpo = context.InputData.GetInt32(section, "PH", eanCodeObject.LaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "LaserPowerOffset"), lpo))
            {
                context.Logger2.LogOutOfRange(new[] 
                                             {
                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                 Resources.NLM_PowerCor
                                             }); // LOG
            }
            eanCodeObject.LaserPowerOffset = lpo;

            var sso = context.InputData.GetInt32(section, "SH", eanCodeObject.ScanSpeedOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "ScanSpeedOffset"), sso))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            {
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_ScanSpeedCor
                                            }); // LOG
            }
            eanCodeObject.ScanSpeedOffset = sso;

            var pco = context.InputData.GetInt32(section, "WH", eanCodeObject.PulseCycleOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "PulseCycleOffset"), pco))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_PulseCycleCor 
                                            }); // LOG
            }
            eanCodeObject.PulseCycleOffset = pco;
            #endregion

            #region HumanReadable

            // BT defaults to 0; an invalid value is logged and treated as off.
            var useHr = context.InputData.GetInt32(section, "BT", 0);
            if (!context.Validator.IsBoolean(useHr))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadable,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(()=>eanCodeObject.UseHumanReadable),
                                                                 PropertyNameHelper.GetDisplayName(()=>eanCodeObject.UseHumanReadable),
                                                             },
                                                             useHr,
                                                             0
                                                             )); // LOG
                useHr = 0;
            }
            eanCodeObject.UseHumanReadable = (useHr == 1);

            // For the Jan kind the main text keys BX to BWH are skipped even with BT=1; the
            // composite text step can then fill the shared character settings from the keys
            // prefixed with C_B.
            if (eanCodeObject.UseHumanReadable && (MarkingData.BarcodeKind.Jan != eanCodeObject.Kind))
            {
                // For GS1-128 the text settings are read with the same keys and rules as for GS1
                // DataBar.
                var textOffsetX = context.InputData.GetInt32(section, "BX", eanCodeObject.TextOffsetX);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "TextOffsetX"), textOffsetX))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_BarcodeRelativeX,
                                                }); // LOG
                }
                eanCodeObject.TextOffsetX = textOffsetX;

                var textOffsetY = context.InputData.GetInt32(section, "BY", eanCodeObject.TextOffsetY);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "TextOffsetY"), textOffsetY))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_BarcodeRelativeY,
                                                }); // LOG
                }
                eanCodeObject.TextOffsetY = textOffsetY;

                var charHeight = context.InputData.GetInt32(section, "BH", eanCodeObject.CharHeight);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CharHeight"), charHeight))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_BarcodeCharHeight,
                                                }); // LOG
                }
                eanCodeObject.CharHeight = charHeight;

                var charWidth = context.InputData.GetInt32(section, "BW", eanCodeObject.CharWidth);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CharWidth"), charWidth))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_CharWidth,
                                                }); // LOG
                }
                eanCodeObject.CharWidth = charWidth;

                var charInterval = context.InputData.GetInt32(section, "BC", eanCodeObject.CharInterval);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CharInterval"), charInterval))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_CharInterval,
                                                }); // LOG
                }
                eanCodeObject.CharInterval = charInterval;

                int nlmFont; // The NLM font number may be absent.
                if (context.InputData.TryGetInt32(section, "BF", out nlmFont))
                {
                    // When BF is absent the font keeps its existing value.
                    eanCodeObject.Font = GetObjectNumberConverter().ConvertFromFormerFontNumber(nlmFont);
                }

                // Text offsets use the units-of-ten scaling.
                var humanReadableLaserPowerOffset = context.InputData.GetInt32(section, "BPH", eanCodeObject.HumanReadableLaserPowerOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "HumanReadableLaserPowerOffset"), humanReadableLaserPowerOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_PowerCor,
                                                }); // LOG
                }
                eanCodeObject.HumanReadableLaserPowerOffset = humanReadableLaserPowerOffset;

                var humanReadableScanSpeedOffset = context.InputData.GetInt32(section, "BSH", eanCodeObject.HumanReadableScanSpeedOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "HumanReadableScanSpeedOffset"), humanReadableScanSpeedOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_ScanSpeedCor,
                                                }); // LOG
                }
                eanCodeObject.HumanReadableScanSpeedOffset = humanReadableScanSpeedOffset;

                var humanReadablePulseCycleOffset = context.InputData.GetInt32(section, "BWH", eanCodeObject.HumanReadablePulseCycleOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "HumanReadablePulseCycleOffset"), humanReadablePulseCycleOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadbleInfo,
                                                    Resources.NLM_PulseCycleCor,

                                                }); // LOG
                }
                eanCodeObject.HumanReadablePulseCycleOffset = humanReadablePulseCycleOffset;
            }
            #endregion
            
            #region Composite
            // Composite bar settings are read only for composite objects; the object decides this
            // from its own state.
            if (eanCodeObject.IsComposite)
            {
                ConvertEanCodeObjectComposite(context, id, eanCodeObject);
            }

            // Composite data is read for every EAN object, composite or not, and stored in
            // CompositeData; with no C_L keys it is the converted form of an empty string.
            var data2D = BuildCodeData(context, section, "C_L", 9);
            eanCodeObject.CompositeData = ConvertCodeData(data2D,
                                                     context.Logger2,
                                                     new[] { 
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeCodeData2D,
                                                         },
                                                     new[] { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeData),
                                                                 PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeData),
                                                         });
            #endregion
        }

        /// <summary>Convert a 2D code properties of EanCodeObject by input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object identifier.</param>
        /// <param name="eanCodeObject">Target EanCodeObject to convert.</param>
        private void ConvertEanCodeObjectComposite(FileConversionContext context, int id, MarkingData.EANCodeObject eanCodeObject)
        {
            // Composite keys prefixed with C_ are read from the barcode's own section.
            var barKey = ConvertToKey("BAR", id);

            #region Composite Barcde
            // The composite row height uses the narrow element width as divisor, which
            // ConvertEanCodeObject set before this call. Example: C_H=8 with width 4 gives 800 / 4
            // = 200. A width of 0 makes Convert.ToInt32 throw OverflowException.
            var co = (eanCodeObject.CompositeRowHeightRatio / 100) * eanCodeObject.NarrowElementWidth;
            var compositeHeight = context.InputData.GetInt32(barKey, "C_H", co) * 100;
            compositeHeight =  Convert.ToInt32( Math.Round((double)compositeHeight / eanCodeObject.NarrowElementWidth, 0, MidpointRounding.AwayFromZero));
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeRowHeightRatio"), compositeHeight))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo,
                                                Resources.NLM_BarcodeCompositeRowHeightRatio,
                                            }); // LOG
            }
            eanCodeObject.CompositeRowHeightRatio = compositeHeight;

            // Read the composite type from the old data to validate the rows.
            var compositeRow = context.InputData.GetInt32(barKey, "C_R", eanCodeObject.CompositeRows);
            {
                int type;
                // M is re-read because model 84 keeps rows in CompositeRowsCCC instead of
                // CompositeRows; the success flag is ignored.
                context.InputData.TryGetInt32(barKey, "M", out type);

                // Reset before the branches so only the zero-row case of model 84 turns it on.
                eanCodeObject.CompositeMinimizeRow = false;
                const int absRow = 0;
                // Zero rows: for model 84 the minimize flag is set and CompositeRowsCCC gets the
                // minimum constant; for other models CompositeRows becomes 0 without validation.
                if (absRow == compositeRow)
                {
                    if (84 == type)
                    {
                        // Filled in automatically.
                        eanCodeObject.CompositeMinimizeRow = true;
                        eanCodeObject.CompositeRowsCCC = Constants.Default.CompositeRowsMin;
                    }
                    else
                    {
                        eanCodeObject.CompositeRows = compositeRow;
                    }

                }
                else
                    if (context.Validator.EnabledCompositRowsEAN(eanCodeObject, compositeRow, type))
                {
                    // Nonzero rows accepted by EnabledCompositRowsEAN go to CompositeRowsCCC for
                    // model 84 and to CompositeRows otherwise. Example: C_R=10 with M=84 sets
                    // CompositeRowsCCC to 10 when the validator accepts it.
                    if (84 == type)
                    {
                        eanCodeObject.CompositeRowsCCC = compositeRow;
                    }
                    else
                    {
                        eanCodeObject.CompositeRows = compositeRow;
                    }
                }
                else
                {
                    // Rejected rows are logged against CompositeRows, and neither row property
                    // changes.
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                                 new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode2DInfo,
                                                                 Resources.NLM_BarcodeRowsNum,
                                                             },
                                                                 new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID), 
                                                                 PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeRows),
                                                                 PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeRows),
                                                             },
                                                                 compositeRow,
                                                                 eanCodeObject.CompositeRows)); // LOG
                }
            }

            // Columns C_C are checked by their own validator; an invalid count is logged with the
            // current value but replaced by 0, not by that value.
            var compositeColumns = context.InputData.GetInt32(barKey, "C_C", eanCodeObject.CompositeColumns);
            if (!context.Validator.IsValidCompositeColumns(compositeColumns))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode2DInfo,
                                                                 Resources.NLM_ColumnsNum,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(()=>eanCodeObject.CompositeColumns),
                                                                 PropertyNameHelper.GetDisplayName(()=>eanCodeObject.CompositeColumns),
                                                             },
                                                             compositeColumns,
                                                             eanCodeObject.CompositeColumns)); // LOG
                compositeColumns = 0;
            }
            eanCodeObject.CompositeColumns = compositeColumns;

            var compositeHNarrowRatio = context.InputData.GetInt32(barKey, "C_Q", eanCodeObject.CompositeHorizontalQuietNarrowRatio);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeHorizontalQuietNarrowRatio"), compositeHNarrowRatio))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo,
                                                Resources.NLM_BarcodeCompositeQuietNarrowRatio,
                                            }); // LOG
            }
            // The single C_Q value feeds both the horizontal and the vertical quiet zone ratios.
            eanCodeObject.CompositeHorizontalQuietNarrowRatio = compositeHNarrowRatio;            
            eanCodeObject.CompositeVerticalQuietNarrowRatio = compositeHNarrowRatio;

            // The separation pattern height ratio is taken as stored, falling back to the current
            // value.
            var compositeSPatternHeightRatio = context.InputData.GetInt32(barKey, "C_SP", eanCodeObject.CompositeSeparationPatternHeightRatio);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeSeparationPatternHeightRatio"), compositeSPatternHeightRatio))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo,
                                                Resources.NLM_BarcodeSeparatePatternH,
                                            }); // LOG
            }
            eanCodeObject.CompositeSeparationPatternHeightRatio = compositeSPatternHeightRatio;                       

            // Error correction C_EC is checked by IsValidErrorCorrectionLevel; an invalid level is
            // logged and replaced by 9.
            var compositeEC = context.InputData.GetInt32(barKey, "C_EC", eanCodeObject.CompositeErrorCorectionLevel);
            if (!context.Validator.IsValidErrorCorrectionLevel(compositeEC))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode2DInfo,
                                                                 Resources.NLM_BarcodeErrorCor,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeErrorCorectionLevel),
                                                                 PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeErrorCorectionLevel),
                                                             },
                                                             compositeEC,
                                                             eanCodeObject.CompositeErrorCorectionLevel)
                                                             ); // LOG
                compositeEC = 9;// <0,3-8>
            }
            // The value 9 is stored as -1 and every other level unchanged, so a rejected value,
            // and a 9 the validator accepts, both end as -1. Example: C_EC=5, if accepted, is
            // stored as 5.
            eanCodeObject.CompositeErrorCorectionLevel = (compositeEC == 9) ? -1 : compositeEC;


            // Composite offsets use the units-of-ten scaling and are also copied into the
            // separation pattern offsets.
            var lpo = context.InputData.GetInt32(barKey, "C_PH", eanCodeObject.CompositeLaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeLaserPowerOffset"), lpo))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                 Resources.NLM_Barcode2DInfo,
                                                 Resources.NLM_PowerCor,
                                            }); // LOG
            }
            eanCodeObject.CompositeLaserPowerOffset = lpo;            
            eanCodeObject.CompositeSeparationPatternLaserPowerOffset = lpo; //Guess.

            // Composite scan speed offset, same scaling.
            var sso = context.InputData.GetInt32(barKey, "C_SH", eanCodeObject.CompositeScanSpeedOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositeScanSpeedOffset"), sso))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo,
                                                Resources.NLM_ScanSpeedCor,
                                            }); // LOG
            }
            eanCodeObject.CompositeScanSpeedOffset = sso;
            eanCodeObject.CompositeSeparationPatternScanSpeedOffset = sso; //Guess.

            // Composite pulse cycle offset, same scaling.
            var pco = context.InputData.GetInt32(barKey, "C_WH", eanCodeObject.CompositePulseCycleOffset / 10) * 10;
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eanCodeObject, "CompositePulseCycleOffset"), pco))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_Barcode2DInfo,
                                                Resources.NLM_PulseCycleCor,
                                            }); // LOG
            }
            eanCodeObject.CompositePulseCycleOffset = pco;
            eanCodeObject.CompositeSeparationPatternPulseCycleOffset = pco; //Guess.
            

            // C_BT defaults to 0; an invalid value is logged and treated as off.
            var useHr = context.InputData.GetInt32(barKey, "C_BT", 0);
            if (!context.Validator.IsBoolean(useHr))
            {
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
                                                             new[] 
                                                             {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_Barcode2DInfo,
                                                                 Resources.NLM_BarcodeHumanReadable,
                                                             },
                                                             new[] 
                                                             { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eanCodeObject, eanCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(() => eanCodeObject.CompositeUseHumanReadable),
                                                                 PropertyNameHelper.GetDisplayName(() => eanCodeObject.CompositeUseHumanReadable),
                                                             },
                                                             useHr,
                                                             0)); // LOG
                useHr = 0;
            }
            eanCodeObject.CompositeUseHumanReadable = (useHr == 1);
            if (eanCodeObject.CompositeUseHumanReadable)
            {
                // The helper decides from UseHumanReadable and the kind where the shared character
                // settings come from.
                ConvertEanCodeObjectCompositeHumanReadable(context, id, eanCodeObject);
            }
            #endregion
        }

        /// <summary>Convert a 2D code Human Readable properties of EanCodeObject by input NLM file.</summary>
        /// <param name="context">Conversion context.</param>
        /// <param name="id">Barcode object identifier.</param>
        /// <param name="eANCodeObject">Target EanCodeObject to convert.</param>
        private void ConvertEanCodeObjectCompositeHumanReadable(FileConversionContext context, int id, MarkingData.EANCodeObject eANCodeObject)
        {
            // Composite text keys are read from the barcode's own section.
            var barKey = ConvertToKey("BAR", id);

            // Composite text offsets are always read, since they have their own properties.
            var compositeTextOffsetX = context.InputData.GetInt32(barKey, "C_BX", eANCodeObject.CompositeTextOffsetX);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CompositeTextOffsetX"), compositeTextOffsetX))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_BarcodeRelativeX,
                                            }); // LOG
            }
            eANCodeObject.CompositeTextOffsetX = compositeTextOffsetX;

            var textOffsetY = context.InputData.GetInt32(barKey, "C_BY", eANCodeObject.CompositeTextOffsetY);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CompositeTextOffsetY"), textOffsetY))
            {
                context.Logger2.LogOutOfRange(new[] 
                                            { 
                                                FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                Resources.NLM_BarcodeHumanReadble2DInfo,
                                                Resources.NLM_BarcodeRelativeY,
                                            }); // LOG
            }
            eANCodeObject.CompositeTextOffsetY = textOffsetY;

            // Read each setting.
            if (!eANCodeObject.UseHumanReadable)
            {
                // With the main text off, the keys prefixed with C_B are the only source for the
                // shared character settings, falling back to the object's current values.
                var charHeight = context.InputData.GetInt32(barKey, "C_BH", eANCodeObject.CharHeight);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CharHeight"), charHeight))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_BarcodeCharHeight,
                                                }); // LOG
                }
                eANCodeObject.CharHeight = charHeight;

                var charWidth = context.InputData.GetInt32(barKey, "C_BW", eANCodeObject.CharWidth);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CharWidth"), charWidth))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_CharWidth,
                                                }); // LOG
                }
                eANCodeObject.CharWidth = charWidth;

                var charInterval = context.InputData.GetInt32(barKey, "C_BC", eANCodeObject.CharInterval);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CharInterval"), charInterval))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_CharInterval,
                                                }); // LOG
                }
                eANCodeObject.CharInterval = charInterval;

                int nlmFont; // The NLM font number may be absent.
                if (context.InputData.TryGetInt32(barKey, "C_BF", out nlmFont))
                {
                    // When C_BF is absent the font keeps its existing value.
                    eANCodeObject.Font = GetObjectNumberConverter().ConvertFromFormerFontNumber(nlmFont);
                }

                // These offsets use the units-of-ten scaling.
                var humanReadableLaserPowerOffset = context.InputData.GetInt32(barKey, "C_BPH", eANCodeObject.HumanReadableLaserPowerOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "HumanReadableLaserPowerOffset"), humanReadableLaserPowerOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_PowerCor,
                                                }); // LOG
                }
                eANCodeObject.HumanReadableLaserPowerOffset = humanReadableLaserPowerOffset;

                var humanReadableScanSpeedOffset = context.InputData.GetInt32(barKey, "C_BSH", eANCodeObject.HumanReadableScanSpeedOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "HumanReadableScanSpeedOffset"), humanReadableScanSpeedOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_ScanSpeedCor,
                                                }); // LOG
                }
                eANCodeObject.HumanReadableScanSpeedOffset = humanReadableScanSpeedOffset;

                var humanReadablePulseCycleOffset = context.InputData.GetInt32(barKey, "C_BWH", eANCodeObject.HumanReadablePulseCycleOffset / 10) * 10;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "HumanReadablePulseCycleOffset"), humanReadablePulseCycleOffset))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_PulseCycleCor,
                                                }); // LOG
                }
                eANCodeObject.HumanReadablePulseCycleOffset = humanReadablePulseCycleOffset;
            }
            else
            {
                // With the main text on, Jan still reads the C_B keys into the shared settings,
                // since ConvertEanCodeObject skipped BX to BWH for Jan; other kinds keep the main
                // values and only log the composite ones.
                if (MarkingData.BarcodeKind.Jan == eANCodeObject.Kind)
                {
                    // Fallbacks here are the object's current values, which for Jan were not
                    // changed by any main text key.
                    var charHeight = context.InputData.GetInt32(barKey, "C_BH", eANCodeObject.CharHeight);
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CharHeight"), charHeight))
                    {
                        context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_BarcodeCharHeight,
                                                }); // LOG
                    }
                    eANCodeObject.CharHeight = charHeight;

                    var charWidth = context.InputData.GetInt32(barKey, "C_BW", eANCodeObject.CharWidth);
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CharWidth"), charWidth))
                    {
                        context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_CharWidth,
                                                }); // LOG
                    }
                    eANCodeObject.CharWidth = charWidth;

                    var charInterval = context.InputData.GetInt32(barKey, "C_BC", eANCodeObject.CharInterval);
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "CharInterval"), charInterval))
                    {
                        context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_CharInterval,
                                                }); // LOG
                    }
                    eANCodeObject.CharInterval = charInterval;

                    int nlmFont; // The NLM font number may be absent.
                    if (context.InputData.TryGetInt32(barKey, "C_BF", out nlmFont))
                    {
                        // When C_BF is absent the font keeps its existing value.
                        eANCodeObject.Font = GetObjectNumberConverter().ConvertFromFormerFontNumber(nlmFont);
                    }

                    var humanReadableLaserPowerOffset = context.InputData.GetInt32(barKey, "C_BPH", eANCodeObject.HumanReadableLaserPowerOffset / 10) * 10;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "HumanReadableLaserPowerOffset"), humanReadableLaserPowerOffset))
                    {
                        context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_PowerCor,
                                                }); // LOG
                    }
                    eANCodeObject.HumanReadableLaserPowerOffset = humanReadableLaserPowerOffset;

                    var humanReadableScanSpeedOffset = context.InputData.GetInt32(barKey, "C_BSH", eANCodeObject.HumanReadableScanSpeedOffset / 10) * 10;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "HumanReadableScanSpeedOffset"), humanReadableScanSpeedOffset))
                    {
                        context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_ScanSpeedCor,
                                                }); // LOG
                    }
                    eANCodeObject.HumanReadableScanSpeedOffset = humanReadableScanSpeedOffset;

                    var humanReadablePulseCycleOffset = context.InputData.GetInt32(barKey, "C_BWH", eANCodeObject.HumanReadablePulseCycleOffset / 10) * 10;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "HumanReadablePulseCycleOffset"), humanReadablePulseCycleOffset))
                    {
                        context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                    Resources.NLM_PulseCycleCor,
                                                }); // LOG
                    }
                    eANCodeObject.HumanReadablePulseCycleOffset = humanReadablePulseCycleOffset;
                }
                else
                {
                    // Example: GS1-128 with BH=30 and C_BH=40 keeps CharHeight 30 and logs 40 as
                    // merged into 30.
                    int charHeight;
                    if (context.InputData.TryGetInt32(barKey, "C_BH", out charHeight))
                    {
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                                     new[] 
                                                             {
                                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                    Resources.NLM_BarcodeCharHeight
                                                             },
                                                                     new[] 
                                                             {
                                                                    FileConversionLogFormatter.FormatIndexedName(eANCodeObject, eANCodeObject.ID),
                                                                    PropertyNameHelper.GetCategoryName(() => eANCodeObject.CharHeight),
                                                                    PropertyNameHelper.GetDisplayName(() => eANCodeObject.CharHeight)
                                                             },
                                                                     charHeight,
                                                                     eANCodeObject.CharHeight)); // LOG
                    }

                    int charWidth;
                    if (context.InputData.TryGetInt32(barKey, "C_BW", out charWidth))
                    {
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                                     new[] 
                                                             {
                                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                    Resources.NLM_CharWidth
                                                             },
                                                                     new[] 
                                                             {
                                                                    FileConversionLogFormatter.FormatIndexedName(eANCodeObject, eANCodeObject.ID),
                                                                    PropertyNameHelper.GetCategoryName(() => eANCodeObject.CharWidth),
                                                                    PropertyNameHelper.GetDisplayName(() => eANCodeObject.CharWidth)
                                                             },
                                                                     charWidth,
                                                                     eANCodeObject.CharWidth)); // LOG
                    }

                    int charInterval;
                    if (context.InputData.TryGetInt32(barKey, "C_BC", out charInterval))
                    {
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                                     new[] 
                                                             {
                                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                    Resources.NLM_BarcodeHumanReadble2DInfo,
                                                                    Resources.NLM_CharInterval
                                                             },
                                                                     new[] 
                                                             {
                                                                    FileConversionLogFormatter.FormatIndexedName(eANCodeObject, eANCodeObject.ID),
                                                                    PropertyNameHelper.GetCategoryName(() => eANCodeObject.CharInterval),
                                                                    PropertyNameHelper.GetDisplayName(() => eANCodeObject.CharInterval)
                                                             },
                                                                     charInterval,
                                                                     eANCodeObject.CharInterval)); // LOG
                    }
                }
                    
                // Font and the three offsets are logged as MergedValue for every kind whenever the
                // main text is on, including Jan, where the value just read from the composite key
                // is reported as the kept one.
                int font;
                if (context.InputData.TryGetInt32(barKey, "C_BF", out font))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                             new[] 
                                                         {
                                                             FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                             Resources.NLM_BarcodeHumanReadble2DInfo, 
                                                             Resources.NLM_Font
                                                         },
                                                             new[] 
                                                         {
                                                             FileConversionLogFormatter.FormatIndexedName(eANCodeObject, eANCodeObject.ID),
                                                             PropertyNameHelper.GetCategoryName(() => eANCodeObject.Font),
                                                             PropertyNameHelper.GetDisplayName(() => eANCodeObject.Font)
                                                         },
                                                             font,
                                                             eANCodeObject.Font)); // LOG
                }

                // Raw values are logged without the units-of-ten scaling.
                int lpo;
                if (context.InputData.TryGetInt32(barKey, "C_BPH", out lpo))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                                 new[] 
                                                         {
                                                             FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                             Resources.NLM_BarcodeHumanReadble2DInfo, 
                                                             Resources.NLM_PowerCor
                                                         },
                                                                 new[] 
                                                         {
                                                             FileConversionLogFormatter.FormatIndexedName(eANCodeObject, eANCodeObject.ID),
                                                             PropertyNameHelper.GetCategoryName(() => eANCodeObject.HumanReadableLaserPowerOffset),
                                                             PropertyNameHelper.GetDisplayName(() => eANCodeObject.HumanReadableLaserPowerOffset)
                                                         },
                                                                 lpo,
                                                                 eANCodeObject.HumanReadableLaserPowerOffset)); // LOG
                }

                int sso;
                if (context.InputData.TryGetInt32(barKey, "C_BSH", out sso))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                                 new[] 
                                                         {
                                                                 FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                                 Resources.NLM_BarcodeHumanReadble2DInfo, 
                                                                 Resources.NLM_ScanSpeedCor
                                                         },
                                                                 new[] 
                                                         { 
                                                                 FileConversionLogFormatter.FormatIndexedName(eANCodeObject, eANCodeObject.ID),
                                                                 PropertyNameHelper.GetCategoryName(()=>eANCodeObject.HumanReadableScanSpeedOffset),
                                                                 PropertyNameHelper.GetDisplayName(()=>eANCodeObject.HumanReadableScanSpeedOffset)
                                                         },
                                                                 sso,
                                                                 eANCodeObject.HumanReadableScanSpeedOffset)); // LOG
                }
                int pco;
                if (context.InputData.TryGetInt32(barKey, "C_BWH", out pco))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.MergedValue,
                                                                 new[] 
                                                         {
                                                             FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                             Resources.NLM_BarcodeHumanReadble2DInfo, 
                                                             Resources.NLM_PulseCycleCor
                                                         },
                                                                 new[] 
                                                         { 
                                                             FileConversionLogFormatter.FormatIndexedName(eANCodeObject, eANCodeObject.ID),
                                                             PropertyNameHelper.GetCategoryName(() => eANCodeObject.HumanReadablePulseCycleOffset),
                                                             PropertyNameHelper.GetDisplayName(() => eANCodeObject.HumanReadablePulseCycleOffset)
                                                         },
                                                                 pco,
                                                                 eANCodeObject.HumanReadablePulseCycleOffset)); // LOG
                }
            }

            // C_BN defaults to 0; an invalid value is logged but not reset, and only 1 turns line
            // feeds on.
            var isInsertLineFeeds = context.InputData.GetInt32(barKey, "C_BN", 0);
            if (!context.Validator.IsBoolean(isInsertLineFeeds))
            {
                context.Logger2.Add(FileConversionLog.Create(
                    FileConversionResults.InvalidValue,
                    new[] 
                    {
                        FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                        Resources.NLM_BarcodeHumanReadble2DInfo,
                        Resources.NLM_BarcodeLineFeed,
                    },
                    new[] 
                    { 
                        FileConversionLogFormatter.FormatIndexedName(eANCodeObject as MarkingData.MarkingDataBase, eANCodeObject.ID),
                        PropertyNameHelper.GetCategoryName(() =>eANCodeObject.IsInsertLineFeeds),
                        PropertyNameHelper.GetDisplayName(() =>eANCodeObject.IsInsertLineFeeds),
                    },
                    isInsertLineFeeds,
                    0)); // LOG
            }
            eANCodeObject.IsInsertLineFeeds = (isInsertLineFeeds == 1);

            if (eANCodeObject.IsInsertLineFeeds)
            {
                // The interval is read only when line feeds are on; otherwise it keeps its current
                // value.
                var interval = context.InputData.GetInt32(barKey, "C_BL", eANCodeObject.LineInterval);
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(eANCodeObject, "LineInterval"), interval))
                {
                    context.Logger2.LogOutOfRange(new[] 
                                                { 
                                                    FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Barcode, id),
                                                    Resources.NLM_BarcodeHumanReadble2DInfo, 
                                                    Resources.NLM_LineInterval,
                                                }); // LOG
                }
                eANCodeObject.LineInterval = interval;
            }
        }
        #endregion

        #region Nlm Bar Datas

        /// <summary>Initialize the unsupported barcode model list.</summary>
        private void InitUnsupportedBarcodeModels()
        {
            // Maps an NLM model number, then a sub type, to a display name for Unsupported log
            // entries. Models with a single entry list only sub type 0, so any other sub type
            // finds no name. Many keys, such as 5, 17 and 84, also appear in
            // dictSupportedBarcodeModels; this table is consulted only when no object was created.
            this.dictUnsupportedBarcodeModels = new Dictionary<int, Dictionary<int, string>>
                                                {
                                                    { 
                                                        5, 
                                                        new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14, Resources.NLM_Gs1dbType_OmniAndTruncated)
                                                                },
                                                                { 
                                                                    1, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14, Resources.NLM_Gs1dbType_Stacked)
                                                                },
                                                                { 
                                                                    2, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14, Resources.NLM_Gs1dbType_StackedOmni)
                                                                },
                                                            } 
                                                    },
                                                    { 
                                                        49, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_CCA, Resources.NLM_Gs1dbType_OmniAndTruncated)
                                                                },
                                                                { 
                                                                    1, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_CCA, Resources.NLM_Gs1dbType_Stacked)
                                                                },
                                                                { 
                                                                    2, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_CCA, Resources.NLM_Gs1dbType_StackedOmni)
                                                                },
                                                            } 
                                                    },
                                                    { 
                                                        65, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_CCB, Resources.NLM_Gs1dbType_OmniAndTruncated)
                                                                },
                                                                { 
                                                                    1, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_CCB, Resources.NLM_Gs1dbType_Stacked)
                                                                },
                                                                { 
                                                                    2, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_CCB, Resources.NLM_Gs1dbType_StackedOmni)
                                                                },
                                                            } 
                                                    },
                                                     {
                                                        7, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_Expanded, Resources.NLM_Gs1dbType_Expanded)
                                                                },
                                                                { 
                                                                    1, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_Expanded, Resources.NLM_Gs1dbType_ExpandedStacked)
                                                                },
                                                            }
                                                     },
                                                     {
                                                        51,
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_Expanded_CCA, Resources.NLM_Gs1dbType_Expanded)
                                                                },
                                                                { 
                                                                    1, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_Expanded_CCA, Resources.NLM_Gs1dbType_ExpandedStacked)
                                                                },
                                                            }
                                                     },
                                                     {
                                                        67, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_Expanded_CCB, Resources.NLM_Gs1dbType_Expanded)
                                                                },
                                                                { 
                                                                    1, 
                                                                    string.Format("{0} [{1}]", Resources.NLM_BarTypeRss14_Expanded_CCB, Resources.NLM_Gs1dbType_ExpandedStacked)
                                                                },
                                                            }
                                                     },
                                                     {
                                                        66, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                   Resources.NLM_BarTypeRss14_Limited_CCB
                                                                },
                                                            }
                                                     },
                                                     {
                                                        17, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                   Resources.NLM_BarTypeQR_Sqrc
                                                                },
                                                            }
                                                     },
                                                     {
                                                        48, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                   Resources.NLM_BarTypeJanUpc_CCA
                                                                },
                                                            }
                                                     },
                                                     {
                                                        64, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                   Resources.NLM_BarTypeJanUpc_CCB
                                                                },
                                                            }
                                                     },
                                                     {
                                                        52, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                   Resources.NLM_BarTypeUccEan128_CCA
                                                                },
                                                            }
                                                     },
                                                     {
                                                        68, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                    Resources.NLM_BarTypeUccEan128_CCB
                                                                },
                                                            }
                                                     },
                                                     {
                                                        84, 
                                                         new Dictionary<int, string>() 
                                                            {
                                                                { 
                                                                    0, 
                                                                   Resources.NLM_BarTypeUccEan128_CCC
                                                                },
                                                            }
                                                     },
                                                };
        }

        /// <summary>Convert to support barcode models with NLM format.</summary>
        private void InitSupportedBarcodeModels()
        {
            // Maps NLM model numbers to target kinds. Several numbers share a kind: 4, 48 and 64
            // give Jan; 52, 68 and 84 give GS1128; 16 and 17 give QR; nine numbers give
            // GS1DataBar. The sub-variant is recovered later from the model number by
            // TryConvertToGs1DataBarType and TryConvertToEANCodeType, and from M and V elsewhere.
            this.dictSupportedBarcodeModels = new Dictionary<int, MarkingData.BarcodeKind>
                                                {
                                                    { 0, MarkingData.BarcodeKind.Itf },
                                                    { 1, MarkingData.BarcodeKind.ITFCheck },
                                                    { 3, MarkingData.BarcodeKind.NW7 },
                                                    { 2, MarkingData.BarcodeKind.NW7Check },

                                                    { 52, MarkingData.BarcodeKind.GS1128 },
                                                    { 68, MarkingData.BarcodeKind.GS1128 },
                                                    { 84, MarkingData.BarcodeKind.GS1128 },

                                                    { 4, MarkingData.BarcodeKind.Jan },
                                                    { 48, MarkingData.BarcodeKind.Jan },
                                                    { 64, MarkingData.BarcodeKind.Jan },

                                                    { 16, MarkingData.BarcodeKind.QR },
                                                    { 17, MarkingData.BarcodeKind.QR },
                                                    { 18, MarkingData.BarcodeKind.MicroQRCode },
                                                    { 32, MarkingData.BarcodeKind.DataMatrix },
                                                    { 33, MarkingData.BarcodeKind.GS1DataMatrix },

                                                    { 5, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 6, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 7, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 49, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 50, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 51, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 65, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 66, MarkingData.BarcodeKind.GS1DataBar },
                                                    { 67, MarkingData.BarcodeKind.GS1DataBar }
                                                };
        }

        /// <summary>Convert barcode object from model setting number.</summary>
        private bool TryConvertToBarcodeKind(int modelNumber, out MarkingData.BarcodeKind kind)
        {
            // The out parameter must be assigned, so Itf is returned on failure; callers act only
            // on the return value.
            kind = MarkingData.BarcodeKind.Itf;

            // A dictionary miss returns false; no exception is thrown for an unknown number.
            if (this.dictSupportedBarcodeModels.ContainsKey(modelNumber))
            {
                kind = this.dictSupportedBarcodeModels[modelNumber];

                return true;
            }

            return false;
        }

        /// <summary>Convert unsuport barcode model from model setting number.</summary>
        private bool TryConvertToUnsupportedBarcodeModelDisplayName(int modelNumber, int subType, out string name)
        {
            // name starts null and is left null whenever the sub type is not listed.
            name = null;
            // Returns true as soon as the model is known, even if the sub type is not. Example:
            // model 5 with sub type 3 returns true with a null name; model 6 returns false.
            if (this.dictUnsupportedBarcodeModels.ContainsKey(modelNumber))
            {
                var subList = this.dictUnsupportedBarcodeModels[modelNumber];

                if (subList.ContainsKey(subType))
                {
                    name = subList[subType];
                }

                return true;
            }
            return false;
        }

        /// <summary>Convert GS1DataBarType list from model number and sub type.</summary>
        /// <param name="modelNumber">Model number.</param>
        /// <param name="subType">Sub type number.</param>
        /// <param name="type">GS1DataBarType from model setting number.</param>
        /// <returns>success flags.</returns>
        private bool TryConvertToGs1DataBarType(int modelNumber, int subType, out MarkingData.GS1DataBarObject.GS1DataBarType type)
        {
            // The out value on failure is OmnidirectionalAndTruncated, which OnInitialize does not
            // use because it keeps additionalInfo null in that case.
            type = MarkingData.GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated;

            // RSS14 
            if (5 == modelNumber)
            {
                // Bar<N>=5, Tpe<N>= 0, 1, 2 
                switch (subType)
                {
                    // Model 5: sub types 0, 1 and 2 select the omnidirectional and truncated,
                    // stacked and stacked omnidirectional variants; other sub types fail.
                    case 0:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated;
                        return true;
                    case 1:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.Stacked;
                        return true;
                    case 2:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.StackedOmnidirectional;
                        return true;
                    default:
                        return false;
                }
            }

            // Limited
            if (6 == modelNumber)
            {
                // Model 6 ignores the sub type.
                type = MarkingData.GS1DataBarObject.GS1DataBarType.Limited;
                return true;
            }

            // Expanded   Bar<N> = 7, Tpe<N>= 0, 1
            if (7 == modelNumber)
            {
                // Model 7: sub type 0 selects expanded, 1 expanded stacked; others fail.
                switch (subType)
                {
                    case 0:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.Expanded;
                        return true;
                    case 1:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedStacked;
                        return true;
                    default:
                        return false;
                }
            }

            // RSS14 CC-A = 49, RSS14 CC-B = 65
            if (49 == modelNumber || 65 == modelNumber)
            {
                // Bar<N>=49, 65, Tpe<N>= 0, 1, 2 
                switch (subType)
                {
                    // Models 49 and 65 share the same composite variants, so the returned type
                    // does not record which of the two it came from.
                    case 0:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB;
                        return true;
                    case 1:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.StackedCCACCB;
                        return true;
                    case 2:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB;
                        return true;
                    default:
                        return false;
                }
            }

            // Limited CC-A = 50, Limited CC-B = 66
            if (50 == modelNumber || 66 == modelNumber)
            {
                // Models 50 and 66 ignore the sub type.
                type = MarkingData.GS1DataBarObject.GS1DataBarType.LimitedCCACCB;
                return true;
            }

            // Expanded CC-A = 51, Expanded CC-B = 67
            if (51 == modelNumber || 67 == modelNumber)
            {
                switch (subType)
                {
                    case 0:
                        // Models 51 and 67: sub type 0 selects expanded composite, 1 expanded
                        // stacked composite; others fail.
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedCCACCB;
                        return true;
                    case 1:
                        type = MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB;
                        return true;
                    default:
                        return false;
                }
            }

            // Any other model number fails; OnInitialize calls this only for numbers that map to
            // GS1DataBar, all of which are listed above.
            return false;
        }

        /// <summary>Convert EanType list from model number and sub type.</summary>
        /// <param name="modelNumber">Model number.</param>
        /// <param name="type">EanCodeType from model setting number.</param>
        /// <returns>success flags.</returns>
        private bool TryConvertToEANCodeType(int modelNumber, out MarkingData.EANCodeObject.CompositeCodeType type)
        {
            // Model 4 and any number not listed return false with None.
            type = MarkingData.EANCodeObject.CompositeCodeType.None;
            switch (modelNumber)
            {
                case 48:
                case 52:
                case 64:
                case 68:
                    // Both composite families map to the same type; later steps that need to tell
                    // 84 apart re-read M.
                    type = MarkingData.EANCodeObject.CompositeCodeType.CCA_CCB;
                    return true;
                //CCC
                case 84:
                    type = MarkingData.EANCodeObject.CompositeCodeType.CCC;
                    return true;
            }
            return false;
        }
        #endregion

        #region Barcode object creator

        /// <summary>Create a object by barcode type.</summary>
        /// <param name="kind">Target object to create.</param>
        /// <param name="additionalInfo">Info parameter to create.</param>
        /// <param name="funcLimChecker">Function supply checker.</param>
        /// <returns>The created object that of BarcodeObject.</returns>
        private MarkingData.BarcodeObject CreateBarcodeObject(MarkingData.BarcodeKind kind, object additionalInfo, Utility.IFunctionLimitChecker funcLimChecker)
        {
            // Stays null for kinds the switch does not list.
            MarkingData.BarcodeObject barcodeObj = null;
            
            // Eleven kinds go to BarcodeObjectHelper.CreateNewObject with the final argument
            // false; SecurityQR, IQR and any kind not listed leave the result null.
            switch (kind)
            {
                case MarkingData.BarcodeKind.Itf:
                case MarkingData.BarcodeKind.ITFCheck:
                case MarkingData.BarcodeKind.NW7:
                case MarkingData.BarcodeKind.Jan:
                case MarkingData.BarcodeKind.NW7Check:
                case MarkingData.BarcodeKind.GS1128:
                case MarkingData.BarcodeKind.QR:
                case MarkingData.BarcodeKind.MicroQRCode:
                case MarkingData.BarcodeKind.DataMatrix:
                case MarkingData.BarcodeKind.GS1DataMatrix:
                case MarkingData.BarcodeKind.GS1DataBar:
                    barcodeObj = BarcodeObjectHelper.CreateNewObject(kind, 
                                                                     additionalInfo, 
                                                                     funcLimChecker, 
                                                                     false);
                    break;
                case MarkingData.BarcodeKind.SecurityQR:
                case MarkingData.BarcodeKind.IQR:
                    break;
            }

            // Defaults are applied only to created objects: automatic text adjustment and
            // human-readable text are switched off, so the BT keys read in OnConvert decide the
            // text.
            if (barcodeObj != null)
            {
                barcodeObj.IsHumanReadableAutoAdjust = false;
                barcodeObj.UseHumanReadable = false;

                // 2D objects are set to one direction and no skip marking; all other objects are
                // set bidirectional.
                var twoDimBarcodeObject = barcodeObj as MarkingData.TwoDimBarcodeObject;
                if (twoDimBarcodeObject != null)
                {
                    twoDimBarcodeObject.Bidirection = false;
                    twoDimBarcodeObject.SkipMarking = MarkingData.SkipMarking.None;
                }
                else
                {
                    barcodeObj.Bidirection = true;
                }
            }
            // A null result tells OnInitialize to report the section as unsupported.
            return barcodeObj;
        }
        #endregion
    }
    #endregion
}
