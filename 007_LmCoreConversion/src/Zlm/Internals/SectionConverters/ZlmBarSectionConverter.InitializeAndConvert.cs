/*
 * Turns the BAR sections of a ZLM input into barcode marking objects, in two passes over shared
 * state in SectionConverterTargets. OnInitialize scans sections named BAR plus digits and checks
 * the bar number, layer, model and subtype entries. It maps the model to a barcode kind through
 * the tables built by InitSupportedBarcodeModels and InitUnsupportedBarcodeModels, then creates an
 * empty object and records it in its layer's MarkingObjects list and in targets.Barcodes under the
 * ZLM bar number. OnConvert later walks targets.Barcodes, assigns IDs and fills each object
 * through a type-specific converter. Most rejections clear earlier log entries for that barcode
 * with RemoveLogs before adding a single entry of their own.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using ZlmBarcodeKind = LmCore.MarkingData.BarcodeKind;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal partial class ZlmBarSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// First pass: it only decides which barcode object each BAR section becomes and where it
        /// lives; the section's data is read later in OnConvert. Each rejected section is skipped
        /// with continue, so one bad section never stops the others.
        /// </summary>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // ZLMの場合、GS1-128版区管理でないコードは変換できないので先にガード情報を設定しておこう。
            context.Gs1Guards = new Gs1GuardInfo() { Gs1Ltd = Gs1GuardInfo.Gs1LtdTypes.Std2006 };

            // The pattern accepts names such as BAR3 or BAR12 and skips anything with a suffix or
            // other prefix, such as BAR3X.
            foreach (var section in context.InputData.FindSections("^BAR\\d+$"))
            {
                // The bar number obtained here is used in every log name for this section and as
                // the key in targets.Barcodes.
                int zlmBarNumber = ConvertToId("BAR", section);
                // A number outside ZlmFileDefinitions.BarSectionIds is rejected before any other
                // entry is read.
                if (!ZlmFileDefinitions.BarSectionIds.Contains(zlmBarNumber))
                {   // ZLMのバーコードIDに存在しないものは残念だがログ残して無視するしか無い。
                    // RemoveLogs followed by Add replaces whatever was already logged under this
                    // barcode's name with one InvalidFormat record naming the bar object type.
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber));
                    context.Logger2.Add(FileConversionLog.Create(
                                FileConversionResults.InvalidFormat,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber) },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(LmData.Properties.Resources.ObjTypeBarName) }));
                    continue;
                }

                // The WA value is the layer index that later selects the targets.MarkingObjects
                // list for this barcode.
                int improperZlmLayerNo;
                if (context.InputData.TryGetInt32(section, "WA", out improperZlmLayerNo))
                {
                    // A layer number that is present but not in ZlmFileDefinitions.LayerIds is
                    // logged as InvalidValue with old and new values and replaced by layer 0, so
                    // the barcode is still converted rather than dropped.
                    if (!ZlmFileDefinitions.LayerIds.Contains(improperZlmLayerNo))
                    {
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidValue,
                            new string[]
                            {
                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber),
                            Properties.Resources.ZLM_LayerNo
                            },
                            oldValue: improperZlmLayerNo,
                            newValue: 0));
                        improperZlmLayerNo = 0;
                    }
                }

                int zlmBarcodeModel;
                int subType;
                // Stays true until a barcode object has been created and registered; any path that
                // leaves it true ends in the Unsupported log below.
                bool isUnconvertableYet = true;
                ZlmBarcodeKind barcodeKind;

                // Without the M (model) entry neither the kind nor a display name can be found, so
                // the section is rejected outright.
                if (!context.InputData.TryGetInt32(section, "M", out zlmBarcodeModel))
                {   // 情報がないのは無視するとして、さすがにこれが無いとバーコード名すら分からないのでログ残して無視するしか無い。
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber));
                    context.Logger2.Add(FileConversionLog.Create(
                                FileConversionResults.InvalidFormat,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber) },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(LmData.Properties.Resources.ObjTypeBarName) }));
                    continue;
                }

                // The block is entered when T is absent or fails to parse. The inner check tells
                // the two cases apart: absent T defaults to subtype 0, while a T that is present
                // but unparsable rejects the section.
                if (!context.InputData.HasEntry(section, "T") || !context.InputData.TryParse(section, "T", out subType))
                {   // 値が存在しない時だけ初期値に置き換えてOKとする。
                    // ただし値が存在するのにパースに失敗した場合は、とにかくログ残して無視するしか無い。
                    if (context.InputData.HasEntry(section, "T"))
                    {
                        context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber));
                        context.Logger2.Add(FileConversionLog.Create(
                                    FileConversionResults.InvalidFormat,
                                    new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber) },
                                    new string[] { FileConversionLogFormatter.FormatIndexedName(LmData.Properties.Resources.ObjTypeBarName) }));
                        continue;
                    }
                    subType = 0;
                };

                // A model missing from dictSupportedBarcodeModels leaves isUnconvertableYet true
                // and goes straight to the Unsupported path.
                if (TryConvertToBarcodeKind(zlmBarcodeModel, out barcodeKind))
                {
                    // A QR model whose V value is 100 or more is treated as IQR. For example V =
                    // 120 turns QR into IQR, CreateBarcodeObject returns null for IQR, and the
                    // section is logged as Unsupported. A missing V counts as 0 and keeps plain
                    // QR.
                    if (barcodeKind == ZlmBarcodeKind.QR)
                    {
                        int version;
                        if (!context.InputData.TryGetInt32(section, "V", out version))
                        {
                            version = 0; // 値が存在しない場合0を明示的に入れておく。
                        }
                        if (100 <= version)
                        {
                            barcodeKind = ZlmBarcodeKind.IQR;
                        }
                    }
                    if (barcodeKind == ZlmBarcodeKind.DataMatrix)
                    {
                        int version;
                        if (!context.InputData.TryGetInt32(section, "V", out version))
                        {
                            version = 0; // 値が存在しない場合0を明示的に入れておく。
                        }
                        if (100 <= version)
                        {
                            barcodeKind = ZlmBarcodeKind.IQR;
                        }
                    }

                    // Stays null for kinds that need no extra information, and also when the GS1
                    // lookups below return false. In that case the factory receives null.
                    object additionalInfo = null;
                    if (barcodeKind == ZlmBarcodeKind.GS1DataBar)
                    {
                        GS1DataBarObject.GS1DataBarType type;
                        // The GS1 DataBar variant depends on both model and subtype. For example
                        // Rss14B01 with subtype Rss14ExpandedStacked gives ExpandedStacked.
                        if (TryConvertToGs1DataBarType(zlmBarcodeModel, subType, out type))
                        {
                            additionalInfo = type;
                        }
                    }
                    else if (barcodeKind == ZlmBarcodeKind.GS1128)
                    {
                        EANCodeObject.CompositeCodeType type;
                        // Only composite GS1-128 models yield a type. UccEan128A01 returns false
                        // and leaves additionalInfo null.
                        if (TryConvertToEANCodeType(zlmBarcodeModel, out type))
                        {
                            additionalInfo = type;
                        }
                    }

                    // The checker carries the target machine's parameters so that the factory can
                    // apply that machine's function limits when building the object.
                    var functionLimitChecker = new FunctionLimitChecker() { MachineParams = context.TargetMachineParameters } as IFunctionLimitChecker;
                    var barcode = CreateBarcodeObject(barcodeKind, additionalInfo, functionLimitChecker);
                    // A null result (IQR, or a kind the factory does not build) keeps the section
                    // on the Unsupported path.
                    if (barcode != null)
                    {
                        isUnconvertableYet = false;
                        // The same object is stored in two places: the layer list, which holds the
                        // output, and targets.Barcodes, which OnConvert iterates. OnConvert
                        // removes from both together to keep them in step.
                        targets.MarkingObjects[improperZlmLayerNo].Add(barcode);
                        targets.Barcodes.Add(zlmBarNumber, barcode);
                    }
                }
                if (isUnconvertableYet)
                {
                    string displayName;
                    // The display name for the Unsupported log comes from
                    // dictUnsupportedBarcodeModels. A model absent from that table first adds an
                    // InvalidFormat entry about the barcode kind.
                    if (!TryConvertToUnsupportedBarcodeModelDisplayName(zlmBarcodeModel, subType, out displayName))
                    {
                        context.Logger2.LogInvalidFormat(
                            new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber), Properties.Resources.ZLM_BarcodeKind });
                    }

                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber));
                    context.Logger2.Add(FileConversionLog.Create(
                                FileConversionResults.Unsupported,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber), displayName },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(LmData.Properties.Resources.ObjTypeBarName) }));
                    continue;
                }
            }
        }

        /// <summary>
        /// Second pass. It works only on the objects that OnInitialize placed in targets.Barcodes,
        /// so OnInitialize must run first for the same targets.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Iterates over a snapshot from ToArray because failed entries are removed from
            // targets.Barcodes inside the loop, which would otherwise modify the collection being
            // enumerated.
            foreach (var e in targets.Barcodes.ToArray())
            {
                var zlmBarNumber = e.Key;
                var barcode = e.Value;

                #region 共有情報
                // The object's ID is derived from the ZLM bar number by the object number
                // converter, and it is set before the type-specific conversion runs.
                barcode.ID = GetObjectNumberConverter().ConvertFromFormerBarcodeObjectNumber(zlmBarNumber);
                #endregion
                // Stays false for a barcode whose runtime type matches none of the branches below,
                // so such an object is removed like a failed one.
                bool converted = false;

                if (barcode is ITFCodeObject itfCode)
                {
                    converted = ConvertItfCodeObject(context, zlmBarNumber, itfCode);
                }
                else if (barcode is EANCodeObject eanCode)
                {
                    converted = ConvertEanCodeObject(context, zlmBarNumber, eanCode);
                }
                else if (barcode is QRCodeObject qrCode)
                {
                    // QR and DataMatrix convert in two steps. The pattern settings are read only
                    // when the basic conversion succeeded, and converted reflects the second step.
                    if (ConvertQrCodeObject(context, zlmBarNumber, qrCode))
                    {
                        converted = ConvertQrCodePatternSettings(context, zlmBarNumber, qrCode);
                    }
                }
                else if (barcode is DataMatrixObject dtMtx)
                {
                    if (ConvertDataMatrixObject(context, zlmBarNumber, dtMtx))
                    {
                        converted = ConvertDataMatrixPatternSettings(context, zlmBarNumber, dtMtx);
                    }
                }
                else if (barcode is GS1DataBarObject rss)
                {
                    converted = ConvertGs1DataBarObject(context, zlmBarNumber, rss);
                }

                if (!converted)
                {
                    // Finds the layer list holding this object by reference, so the layer index
                    // chosen in OnInitialize is not needed here. It then drops the object from
                    // both collections so that no half-filled barcode reaches the output.
                    targets.MarkingObjects.Values.First(v => v.Contains(barcode)).Remove(barcode);
                    targets.Barcodes.Remove(zlmBarNumber);
                    // The failure entry replaces earlier entries for this bar number, and it names
                    // the barcode by its own object type rather than the generic bar type name.
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber));
                    context.Logger2.Add(FileConversionLog.Create(
                                FileConversionResults.InvalidFormat,
                                new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, zlmBarNumber) },
                                new string[] { FileConversionLogFormatter.FormatIndexedName(barcode) }));
                }
            }
        }

        /// <summary>
        /// データキー名の末尾にインデックス番号の付くZLMのバーコードデータを、ytmのバーコードデータ文字列に変換する。
        /// </summary>
        /// <param name="context">変換元ファイルの読取情報を含む、変換処理のコンテキスト</param>
        /// <param name="section">バーコードデータが記載されているセクション</param>
        /// <param name="keyPrefix">データキー名の接頭辞</param>
        /// <param name="numOfLine">接頭辞の後に付くインデックス番号の数</param>
        /// <returns>読み取ったバーコードデータ</returns>
        private string BuildCodeData(FileConversionContext context, string section, string keyPrefix, int numOfLine)
        {
            // One slot per index is kept even for missing keys, so the position of each value
            // still matches its line number when the lines are joined.
            var dataList = new List<string>();
            // Records the highest index that was actually read. It starts at 0, so with no keys
            // found the result is the single empty first slot, that is an empty string.
            int lastIndex = 0;
            for (int i = 0; i < numOfLine; i++)
            {
                string key = ConvertToKey(keyPrefix, i);
                string value;
                if (context.InputData.TryGetString(section, key, out value))
                {
                    dataList.Add(value);
                    lastIndex = i;
                }
                else
                {
                    dataList.Add(string.Empty);
                }
            }
            // 読み取りに成功した中で最大のインデックスまでデータを連結させてしまう方針としている。
            string newLine = "\r\n";
            // Trailing missing lines are dropped while interior gaps stay as empty lines. For
            // example numOfLine = 4 with only indices 0 and 2 present gives a, empty, c, empty;
            // lastIndex is 2, and the result is a, blank line, c joined with CRLF.
            return string.Join(newLine, dataList.GetRange(0, lastIndex + 1));
        }

        private string ConvertCodeData(string inputData, FileConversionLogger logger, string[] oldNames, string[] newNames)
        {
            // Delegates to ConvertFunctionCharacter with the DecodeFuncCharMaxV2 constant as its
            // limit, passing the logger and the old and new names through so that any problem is
            // logged under this barcode.
            return ConvertFunctionCharacter(inputData, LmData.Properties.Constants.Default.DecodeFuncCharMaxV2, logger, oldNames, newNames);
        }

        #region 内部メソッド
        /// <summary>
        /// Builds the model-to-kind table read by TryConvertToBarcodeKind. It must run before
        /// OnInitialize uses that method. Several models share a kind; for example all three
        /// Code128 models map to Code128 and every Rss14 model maps to GS1DataBar.
        /// </summary>
        private void InitSupportedBarcodeModels()
        {
            dictSupportedBarcodeModels = new Dictionary<int, ZlmBarcodeKind>
            {
                #region Code128
                { (int)ZlmFileDefinitions.Bar.Model.Code128A01, ZlmBarcodeKind.Code128 },
                { (int)ZlmFileDefinitions.Bar.Model.Code128B01, ZlmBarcodeKind.Code128 },
                { (int)ZlmFileDefinitions.Bar.Model.Code128C01, ZlmBarcodeKind.Code128 },
                #endregion Code128
                #region JAN/UPC
                { (int)ZlmFileDefinitions.Bar.Model.JanUpcA01, ZlmBarcodeKind.Jan },
                #endregion JAN/UPC
                #region EAN128
                { (int)ZlmFileDefinitions.Bar.Model.UccEan128CCA08, ZlmBarcodeKind.GS1128 },
                { (int)ZlmFileDefinitions.Bar.Model.UccEan128CCB084, ZlmBarcodeKind.GS1128 },
                { (int)ZlmFileDefinitions.Bar.Model.UccEan128CCC01, ZlmBarcodeKind.GS1128 },
                { (int)ZlmFileDefinitions.Bar.Model.UccEan128A01, ZlmBarcodeKind.GS1128 },
                { (int)ZlmFileDefinitions.Bar.Model.JanUpcCCA01, ZlmBarcodeKind.GS1128 },
                { (int)ZlmFileDefinitions.Bar.Model.JanUpcCCB01, ZlmBarcodeKind.GS1128 },
                #endregion EAN128
                #region QR-Code
                { (int)ZlmFileDefinitions.Bar.Model.Qr00, ZlmBarcodeKind.QR },
                { (int)ZlmFileDefinitions.Bar.Model.Qr01, ZlmBarcodeKind.QR },
                { (int)ZlmFileDefinitions.Bar.Model.Qr02, ZlmBarcodeKind.DataMatrix },
                #endregion QR-Code
                #region ITF
                { (int)ZlmFileDefinitions.Bar.Model.Itf01, ZlmBarcodeKind.Itf },
                { (int)ZlmFileDefinitions.Bar.Model.Itf14, ZlmBarcodeKind.Itf },
                #endregion ITF
                #region GS1 DataBar
                { (int)ZlmFileDefinitions.Bar.Model.Rss14A01, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14A02, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14B01, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCA00, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCA01, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCA02, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCB00, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCB01, ZlmBarcodeKind.GS1DataBar },
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCB02, ZlmBarcodeKind.GS1DataBar },
                #endregion GS1 DataBar
            };
        }

        /// <summary>
        /// Builds a two-level table: model number, then subtype number, then display name.
        /// OnInitialize uses it only to label barcodes it could not create in the Unsupported log.
        /// Some of these models also appear in the supported table, so a name is available when
        /// creation fails for them.
        /// </summary>
        private void InitUnsupportedBarcodeModels()
        {
            dictUnsupportedBarcodeModels = new Dictionary<int, Dictionary<int, string>>
            {
                // RSS-14 (Omni)
                { (int)ZlmFileDefinitions.Bar.Model.Rss14A01,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14OmniAndTruncated, $"{Properties.Resources.ZLM_BarTypeRss14} [{Properties.Resources.ZLM_Gs1dbType_OmniAndTruncated}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14Stacked, $"{Properties.Resources.ZLM_BarTypeRss14} [{Properties.Resources.ZLM_Gs1dbType_Stacked}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14StackedOmni, $"{Properties.Resources.ZLM_BarTypeRss14} [{Properties.Resources.ZLM_Gs1dbType_StackedOmni}]" }
                    }
                },
                // RSS-14 CC-A (Omni)
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCA00,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14OmniAndTruncated, $"{Properties.Resources.ZLM_BarTypeRss14_CCA} [{Properties.Resources.ZLM_Gs1dbType_OmniAndTruncated}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14Stacked, $"{Properties.Resources.ZLM_BarTypeRss14_CCA} [{Properties.Resources.ZLM_Gs1dbType_Stacked}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14StackedOmni, $"{Properties.Resources.ZLM_BarTypeRss14_CCA} [{Properties.Resources.ZLM_Gs1dbType_StackedOmni}]" }
                    }
                },
                // RSS-14 CC-B (Omni)
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCB00,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14OmniAndTruncated, $"{Properties.Resources.ZLM_BarTypeRss14_CCB} [{Properties.Resources.ZLM_Gs1dbType_OmniAndTruncated}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14Stacked, $"{Properties.Resources.ZLM_BarTypeRss14_CCB} [{Properties.Resources.ZLM_Gs1dbType_Stacked}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14StackedOmni, $"{Properties.Resources.ZLM_BarTypeRss14_CCB} [{Properties.Resources.ZLM_Gs1dbType_StackedOmni}]" }
                    }
                },
                // RSS-14 Expanded
                { (int)ZlmFileDefinitions.Bar.Model.Rss14B01,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14Expanded, $"{Properties.Resources.ZLM_BarTypeRss14_Expanded} [{Properties.Resources.ZLM_Gs1dbType_Expanded}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14ExpandedStacked, $"{Properties.Resources.ZLM_BarTypeRss14_Expanded} [{Properties.Resources.ZLM_Gs1dbType_ExpandedStacked}]" }
                    }
                },
                // RSS-14 Expanded CC-A
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCA02,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14Expanded, $"{Properties.Resources.ZLM_BarTypeRss14_Expanded_CCA} [{Properties.Resources.ZLM_Gs1dbType_Expanded}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14ExpandedStacked, $"{Properties.Resources.ZLM_BarTypeRss14_Expanded_CCA} [{Properties.Resources.ZLM_Gs1dbType_ExpandedStacked}]" }
                    }
                },
                // RSS-14 Expanded CC-B
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCB02,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14Expanded, $"{Properties.Resources.ZLM_BarTypeRss14_Expanded_CCB} [{Properties.Resources.ZLM_Gs1dbType_Expanded}]" },
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14ExpandedStacked, $"{Properties.Resources.ZLM_BarTypeRss14_Expanded_CCB} [{Properties.Resources.ZLM_Gs1dbType_ExpandedStacked}]" }
                    }
                },
                // RSS-14 Limited CC-B
                { (int)ZlmFileDefinitions.Bar.Model.Rss14CCB01,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.Rss14Limited, Properties.Resources.ZLM_BarTypeRss14_Limited_CCB }
                    }
                },
                // QR-Code Sqrc
                { (int)ZlmFileDefinitions.Bar.Model.Qr01,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.QrCodeSqrc, Properties.Resources.ZLM_BarTypeQR_Sqrc }
                    }
                },
                // QR-Code Iqrc
                { (int)ZlmFileDefinitions.Bar.Model.Qr02,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.QrCodeIqrc, Properties.Resources.ZLM_BarTypeQR_Iqrc }
                    }
                },
                // JAN/UPC CC-A
                { (int)ZlmFileDefinitions.Bar.Model.JanUpcCCA01,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.JanUpcCCA, Properties.Resources.ZLM_BarTypeJanUpc_CCA }
                    }
                },
                // JAN/UPC CC-B
                { (int)ZlmFileDefinitions.Bar.Model.JanUpcCCB01,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.JanUpcCCB, Properties.Resources.ZLM_BarTypeJanUpc_CCB }
                    }
                },
                // UCC/EAN-128 CC-A
                { (int)ZlmFileDefinitions.Bar.Model.UccEan128CCA08,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.UccEan128CCA, Properties.Resources.ZLM_BarTypeUccEan128_CCA }
                    }
                },
                // UCC/EAN-128 CC-B
                { (int)ZlmFileDefinitions.Bar.Model.UccEan128CCB084,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.UccEan128CCB, Properties.Resources.ZLM_BarTypeUccEan128_CCB }
                    }
                },
                // UCC/EAN-128 CC-C
                { (int)ZlmFileDefinitions.Bar.Model.UccEan128CCC01,
                    new Dictionary<int, string>
                    {
                        { (int)ZlmFileDefinitions.Bar.Subtype.UccEan128CCC, Properties.Resources.ZLM_BarTypeUccEan128_CCC }
                    }
                }
            };
        }

        #region 変換で使用するメソッド
        /// <summary>
        /// ZLMのバーコードモデル番号を、ytmのバーコード種類へ変換する
        /// </summary>
        /// <param name="modelNumber">ZLMのバーコードモデル番号</param>
        /// <param name="kind">ytmのバーコード種類</param>
        /// <returns>変換に成功した場合、true</returns>
        private bool TryConvertToBarcodeKind(int modelNumber, out ZlmBarcodeKind kind)
        {
            // Code128 is only a placeholder for the out parameter. Callers must check the return
            // value, since an unknown model also yields Code128.
            kind = BarcodeKind.Code128;
            if (dictSupportedBarcodeModels.ContainsKey(modelNumber))
            {
                kind = dictSupportedBarcodeModels[modelNumber];
                return true;
            }

            return false;
        }

        /// <summary>
        /// ZLMのバーコードモデル番号を、ytmの表示名へ変換する
        /// </summary>
        /// <param name="modelNumber">ZLMのバーコードモデル番号</param>
        /// <param name="subType">サブタイプ番号</param>
        /// <param name="name">ytmの表示名</param>
        /// <returns>変換に成功した場合、true</returns>
        private bool TryConvertToUnsupportedBarcodeModelDisplayName(int modelNumber, int subType, out string name)
        {
            name = null;
            // The return value only tells whether the model is known. A known model with an
            // unlisted subtype returns true with name still null; for example Qr01 with a subtype
            // other than QrCodeSqrc.
            if (dictUnsupportedBarcodeModels.ContainsKey(modelNumber))
            {
                var subTypeToName = dictUnsupportedBarcodeModels[modelNumber];
                if (subTypeToName.ContainsKey(subType))
                {
                    name = subTypeToName[subType];
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// ZLMのバーコードモデルとサブタイプから、ytmのGS1 DataBarの種類を決定する
        /// </summary>
        /// <param name="modelNumber">ZLMのバーコードモデル番号</param>
        /// <param name="subType">サブタイプ番号</param>
        /// <param name="type">ytmのGS1 DataBarの種類</param>
        /// <returns>変換に成功した場合、true</returns>
        private bool TryConvertToGs1DataBarType(int modelNumber, int subType, out GS1DataBarObject.GS1DataBarType type)
        {
            // OmnidirectionalAndTruncated is the out value on every false return. OnInitialize
            // uses the type only when the method returns true.
            type = GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated;
            if ((int)ZlmFileDefinitions.Bar.Model.Rss14A01 == modelNumber)
            {
                switch ((ZlmFileDefinitions.Bar.Subtype)subType)
                {
                    case ZlmFileDefinitions.Bar.Subtype.Rss14OmniAndTruncated:
                        type = GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated;
                        return true;
                    case ZlmFileDefinitions.Bar.Subtype.Rss14Stacked:
                        type = GS1DataBarObject.GS1DataBarType.Stacked;
                        return true;
                    case ZlmFileDefinitions.Bar.Subtype.Rss14StackedOmni:
                        type = GS1DataBarObject.GS1DataBarType.StackedOmnidirectional;
                        return true;
                    default:
                        break;
                }
            }
            else if ((int)ZlmFileDefinitions.Bar.Model.Rss14A02 == modelNumber)
            {
                type = GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated;
                return true;
            }
            else if ((int)ZlmFileDefinitions.Bar.Model.Rss14B01 == modelNumber)
            {
                switch ((ZlmFileDefinitions.Bar.Subtype)subType)
                {
                    case ZlmFileDefinitions.Bar.Subtype.Rss14Expanded:
                        type = GS1DataBarObject.GS1DataBarType.Expanded;
                        return true;
                    case ZlmFileDefinitions.Bar.Subtype.Rss14ExpandedStacked:
                        type = GS1DataBarObject.GS1DataBarType.ExpandedStacked;
                        return true;
                    default:
                        break;
                }
            }
            else if ((int)ZlmFileDefinitions.Bar.Model.Rss14CCA00 == modelNumber
                     || (int)ZlmFileDefinitions.Bar.Model.Rss14CCB00 == modelNumber)
            {
                switch ((ZlmFileDefinitions.Bar.Subtype)subType)
                {
                    case ZlmFileDefinitions.Bar.Subtype.Rss14OmniAndTruncated:
                        type = GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB;
                        return true;
                    case ZlmFileDefinitions.Bar.Subtype.Rss14Stacked:
                        type = GS1DataBarObject.GS1DataBarType.StackedCCACCB;
                        return true;
                    case ZlmFileDefinitions.Bar.Subtype.Rss14StackedOmni:
                        type = GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB;
                        return true;
                    default:
                        break;
                }
            }
            else if ((int)ZlmFileDefinitions.Bar.Model.Rss14CCA01 == modelNumber
                     || (int)ZlmFileDefinitions.Bar.Model.Rss14CCB01 == modelNumber)
            {
                type = GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB;
                return true;
            }
            else if ((int)ZlmFileDefinitions.Bar.Model.Rss14CCA02 == modelNumber
                     || (int)ZlmFileDefinitions.Bar.Model.Rss14CCB02 == modelNumber)
            {
                switch ((ZlmFileDefinitions.Bar.Subtype)subType)
                {
                    case ZlmFileDefinitions.Bar.Subtype.Rss14Expanded:
                        type = GS1DataBarObject.GS1DataBarType.ExpandedCCACCB;
                        return true;
                    case ZlmFileDefinitions.Bar.Subtype.Rss14ExpandedStacked:
                        type = GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB;
                        return true;
                    default:
                        break;
                }
            }

            // Reached by a known model with an unmatched subtype, or by a model that is not GS1
            // DataBar.
            return false;
        }

        /// <summary>
        /// ZLMのバーコードモデルから、ytmのEAN128の種類を決定する
        /// </summary>
        /// <param name="modelNumber">ZLMのバーコードモデル番号</param>
        /// <param name="type">ytmのEAN128の種類</param>
        /// <returns>変換に成功した場合、true</returns>
        private bool TryConvertToEANCodeType(int modelNumber, out EANCodeObject.CompositeCodeType type)
        {
            type = EANCodeObject.CompositeCodeType.None;
            // The int is cast to the model enum so that the cases can name models. The four CC-A
            // or CC-B models share CCA_CCB, and only UccEan128CCC01 gives CCC.
            switch ((ZlmFileDefinitions.Bar.Model)modelNumber)
            {
                case ZlmFileDefinitions.Bar.Model.UccEan128CCA08:
                case ZlmFileDefinitions.Bar.Model.UccEan128CCB084:
                case ZlmFileDefinitions.Bar.Model.JanUpcCCA01:
                case ZlmFileDefinitions.Bar.Model.JanUpcCCB01:
                    type = EANCodeObject.CompositeCodeType.CCA_CCB;
                    return true;
                case ZlmFileDefinitions.Bar.Model.UccEan128CCC01:
                    type = EANCodeObject.CompositeCodeType.CCC;
                    return true;
            }
            // Any other model, including the non-composite UccEan128A01, returns false with
            // CompositeCodeType.None.
            return false;
        }

        /// <summary>
        /// バーコードオブジェクトを作成する。
        /// 指定した種類のバーコードを作成できない場合はnullを返す。
        /// </summary>
        /// <param name="kind">バーコードの種類</param>
        /// <param name="additionalInfo">バーコードオブジェクトに追加で設定する情報</param>
        /// <param name="funcLimChecker">機能制限のチェッカー</param>
        /// <returns>バーコードオブジェクト</returns>
        private BarcodeObject CreateBarcodeObject(BarcodeKind kind, object additionalInfo, IFunctionLimitChecker funcLimChecker)
        {
            BarcodeObject barcode = null;
            // Seven kinds go to the shared factory with the kind, extra info and limit checker.
            // IQR and any kind not listed leave barcode null, which the caller treats as
            // unsupported.
            switch (kind)
            {
                case BarcodeKind.Code128:
                case BarcodeKind.GS1128:
                case BarcodeKind.Jan:
                case BarcodeKind.QR:
                case BarcodeKind.DataMatrix:
                case BarcodeKind.Itf:
                case BarcodeKind.GS1DataBar:
                    barcode = BarcodeObjectHelper.CreateNewObject(kind, additionalInfo, funcLimChecker, false);
                    break;
                case BarcodeKind.IQR:
                    break;
            }

            // Each created object starts with its human-readable text turned off and not
            // auto-adjusted.
            if (barcode != null)
            {
                barcode.IsHumanReadableAutoAdjust = false;
                barcode.UseHumanReadable = false;
            }

            return barcode;
        }
        #endregion 変換で使用するメソッド
        #endregion 内部メソッド
    }
}
