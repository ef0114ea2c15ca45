/*
 * Converts barcode marking objects between their model classes and the fixed binary record
 * TBarcodeObjectElement of the mark file, in both directions. On read, CreateMarkingObject picks
 * the concrete model class from the stored type code. ReadTypeSpecified then fills the shared
 * fields, the one- and two-dimensional groups and the symbology-specific fields, gating each group
 * on ReadingFileVersion so older records leave later properties untouched. On write, WriteElements
 * fills one record in place at the current position and advances position and count. It then
 * appends string elements for the name and data, pattern parameter elements for QR and Data
 * Matrix, and two text parameter elements. Long data strings are split into a main and an appendix
 * string element, and HandleStringObjParam joins them again by assigning and then appending.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// Barcode-specific element converter; ReadTypeSpecified, WriteElements and
    /// HandleStringObjParam each cast the model to BarcodeObject first and throw
    /// InvalidOperationException when it is not one.
    /// </summary>
    internal class BarcodeObjectConverter : ObjectElementConverter
    {
        /// <summary>
        /// 共通パラメータ部分だけ生成された<see cref="MarkingObjectBase" />を返す
        /// </summary>
        protected unsafe override MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            // The generic record pointer is reinterpreted as the barcode layout, and only the
            // stored type code decides which concrete class is built.
            var p = (TBarcodeObjectElement*) objEntry;
            // Type codes that match none of the cases fall through to the null return after the
            // switch.
            switch ((TBarcodeObjectElement.BarcodeType) p->type)
            {
                // Code39, ITF and NW7 all produce an ITFCodeObject; only the Kind passed to the
                // constructor tells them apart.
                case TBarcodeObjectElement.BarcodeType.Code39:
                case TBarcodeObjectElement.BarcodeType.ITF:
                case TBarcodeObjectElement.BarcodeType.NW7:
                    return new ITFCodeObject(ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type));
                case TBarcodeObjectElement.BarcodeType.JAN_UPC:
                case TBarcodeObjectElement.BarcodeType.Code128:
                case TBarcodeObjectElement.BarcodeType.GS1_128:
                    // This group is the only one that gets a composite type at construction, taken
                    // straight from ean_gs1128_cmp_type in the record.
                    return new EANCodeObject(ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type),
                        (EANCodeObject.CompositeCodeType) p->ean_gs1128_cmp_type);
                case TBarcodeObjectElement.BarcodeType.QRCode:
                case TBarcodeObjectElement.BarcodeType.MicroQRCode:
                case TBarcodeObjectElement.BarcodeType.IQRCode:
                    return new QRCodeObject(ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type));
                case TBarcodeObjectElement.BarcodeType.DataMatrix:
                case TBarcodeObjectElement.BarcodeType.GS1DataMatrix:
                    return new DataMatrixObject(ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type));
                case TBarcodeObjectElement.BarcodeType.PDF417:
                    return new PDF417Object(ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type));
                case TBarcodeObjectElement.BarcodeType.GS1DataBar:
                    // The symbol type is given to the constructor here, while ReadTypeSpecified
                    // re-sets Type only from version 116, so for older files the constructor value
                    // is the one that stays.
                    return new GS1DataBarObject(ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type),
                        (GS1DataBarObject.GS1DataBarType) p->dbar_symbol_type);
                case TBarcodeObjectElement.BarcodeType.Code93:
                    return new Code93Object(ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type));
            }
            // Null means the type code was not recognised, and handling that case is left to the
            // caller.
            return null;
        }

        /// <summary>
        /// 読込データから<see cref="BarcodeObject" />固有のパラメータを取り出し、値を設定する。
        /// </summary>
        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
            // The "as" cast plus null check sends both a null obj and a non-barcode object to the
            // exception.
            var foundObj = obj as BarcodeObject;
            if (foundObj == null)
            {
                throw new InvalidOperationException("obj isn't BarcodeObject.");
            }

            TBarcodeObjectElement* p = (TBarcodeObjectElement*) objectEntry;

            // Kind is re-derived from the record; an unknown type code makes ConvertBarcodeKind
            // throw ArgumentOutOfRangeException.
            foundObj.Kind = ConvertBarcodeKind((TBarcodeObjectElement.BarcodeType) p->type);
            // Convert.ToBoolean on a byte treats any non-zero value as true, so 1 and 255 both
            // read as true.
            foundObj.Bidirection = Convert.ToBoolean(p->bidirection);
            foundObj.Invert = Convert.ToBoolean(p->invert);
            foundObj.UseHumanReadable = Convert.ToBoolean(p->use_text);

            // The type checks below are separate ifs, not else-if, so an object matching several
            // of them receives every matching group in order.
            if (foundObj is OneDimBarcodeObject oneDimBarcodeObj)
            {
                oneDimBarcodeObj.NarrowElementWidth = p->element_width;
                oneDimBarcodeObj.Height = p->height;
                // The file stores these ratios in tenths; both operands are integers, so the
                // quotient truncates, e.g. a stored 30 reads as 3 and a stored 35 also reads as 3.
                oneDimBarcodeObj.QuietNarrowRatio = p->quiet_ratio / 10;
                oneDimBarcodeObj.WideNarrowRatio = p->wide_ratio / 10;
                oneDimBarcodeObj.UseCheckChar = Convert.ToBoolean(p->use_checkchar);
                oneDimBarcodeObj.NW7StartChar = (NW7StartCharKind) p->nw7_startchar;
            }

            if (foundObj is TwoDimBarcodeObject twoDimBarcodeObj)
            {
                twoDimBarcodeObj.ModulePitchH = p->cell_pitch_x;
                twoDimBarcodeObj.ModulePitchV = p->cell_pitch_y;
                twoDimBarcodeObj.QuietCells = p->cell_quiet;
                twoDimBarcodeObj.SkipMarking = (SkipMarking) p->cell_skip;
                twoDimBarcodeObj.PatternType = (TwoDimCodePatternType) p->cell_type;
                twoDimBarcodeObj.ModuleFillDirection = p->cell_direction;

                // Before 110 the radiation time comes from spot_time_old and from 110 from
                // cell_spot_time; the two ranges do not overlap, so exactly one source applies for
                // any version.
                if (ReadingFileVersion < 110)
                {
                    twoDimBarcodeObj.RadiationTime = p->spot_time_old;
                }

                // Module size, fill lines, fill pitch and diameter exist only from version 101;
                // for earlier files these properties keep whatever value they already had.
                if (ReadingFileVersion >= 101)
                {
                    twoDimBarcodeObj.ModuleSizeH = p->cell_width;
                    twoDimBarcodeObj.ModuleSizeV = p->cell_height;
                    twoDimBarcodeObj.ModuleFillLines = p->cell_fill_lines;
                    twoDimBarcodeObj.ModuleFillPitch = p->cell_fill_pitch;
                    twoDimBarcodeObj.ModuleSizeH = p->cell_width;
                    twoDimBarcodeObj.ModuleSizeV = p->cell_height;
                    twoDimBarcodeObj.ModuleDiameter = p->cell_diameter;
                }

                if (ReadingFileVersion >= 110)
                {
                    twoDimBarcodeObj.RadiationTime = p->cell_spot_time;
                }

                // Quiet-zone fill settings exist from version 122; the fill type is assigned only
                // when the stored byte matches a defined TwoDimCodeQuietZoneFill member, otherwise
                // the property keeps its prior value.
                if (ReadingFileVersion >= 122)
                {
                    if (Enum.IsDefined(typeof(TwoDimCodeQuietZoneFill), (int) p->cell_quiet_fill))
                    {
                        twoDimBarcodeObj.QuietZoneFillType = (TwoDimCodeQuietZoneFill) p->cell_quiet_fill;
                    }
                    twoDimBarcodeObj.QuietZoneModuleFillLines = p->cell_quiet_lines;
                    twoDimBarcodeObj.QuietZoneFillLaserPowerOffset = p->cell_quiet_power;
                    twoDimBarcodeObj.QuietZoneFillScanSpeedOffset = p->cell_quiet_speed;
                    twoDimBarcodeObj.QuietZoneFillPulseCycleOffset = p->cell_quiet_pulse;
                }
            }

            // ElementWidth is read for every version; mode, error-correction level, rows, columns
            // and auto-row follow from 113, and row height and quiet ratios from 114.
            if (foundObj is PDF417Object pdf417Obj)
            {
                pdf417Obj.ElementWidth = p->element_width;
                if (ReadingFileVersion >= 113)
                {
                    pdf417Obj.EncodeModeValue = (PDF417Object.EncodeMode) p->pdf417_mode;
                    // 255 in the file means automatic level and maps to EcLevelAutoValue; any
                    // other byte is used as the level itself, the inverse of the mapping in
                    // WriteElements.
                    pdf417Obj.EcLevelValue = p->pdf417_ec_level == 255
                        ? PDF417Object.EcLevelAutoValue
                        : p->pdf417_ec_level;
                    pdf417Obj.Rows = p->pdf417_rows;
                    pdf417Obj.Columns = p->pdf417_cols;
                    pdf417Obj.AutoRowsSetting = Convert.ToBoolean(p->pdf417_auto_row);
                }
                if (ReadingFileVersion >= 114)
                {
                    pdf417Obj.RowHeightRatio = p->pdf417_row_height_ratio;
                    pdf417Obj.HorizontalQuietNarrowRatio = p->pdf417_hori_quiet / 10;
                    pdf417Obj.VerticalQuietNarrowRatio = p->pdf417_vert_quiet / 10;
                }
            }

            // GS1DataBar/DataBarCompositeの追加パラメータ
            if (foundObj is GS1DataBarObject gs1dataBarObj)
            {
                gs1dataBarObj.ElementWidth = p->element_width;
                if (ReadingFileVersion >= 113)
                {
                    // For versions 113 to 117 the composite row count is borrowed from the PDF417
                    // row fields: a non-zero auto-row flag yields 0, meaning automatic, otherwise
                    // the stored rows are used. For example auto_row 0 with rows 6 gives 6.
                    gs1dataBarObj.CompositeRows = p->pdf417_auto_row == 0 ? p->pdf417_rows : 0;
                }
                if (ReadingFileVersion >= 114)
                {
                    gs1dataBarObj.CompositeRowHeightRatio = p->pdf417_row_height_ratio;
                    // Stored in tenths of the model value: 250 reads back as 25.
                    gs1dataBarObj.CompositeHorizontalQuietNarrowRatio = p->pdf417_hori_quiet / 10;
                }
                // Version 116 adds the symbol type, height ratio and the separation-pattern and
                // composite laser offsets; separation heights are again stored in tenths.
                if (ReadingFileVersion >= 116)
                {
                    gs1dataBarObj.Type = (GS1DataBarObject.GS1DataBarType) p->dbar_symbol_type;
                    gs1dataBarObj.HeightRatio = p->dbar_height_ratio;
                    gs1dataBarObj.SeparationPatternHeight = p->dbar_sep_h_ratio / 10;
                    gs1dataBarObj.SeparationPatternLaserPowerOffset = p->dbar_sep_power;
                    gs1dataBarObj.SeparationPatternScanSpeedOffset = p->dbar_sep_speed;
                    gs1dataBarObj.CompositeSeparationPatternHeight = p->cmp_sep_h_ratio / 10;
                    gs1dataBarObj.CompositeSeparationPatternLaserPowerOffset = p->cmp_sep_power;
                    gs1dataBarObj.CompositeSeparationPatternScanSpeedOffset = p->cmp_sep_speed;
                    gs1dataBarObj.CompositeLaserPowerOffset = p->cmp_power;
                    gs1dataBarObj.CompositeScanSpeedOffset = p->cmp_speed;
                    // Only a stored 1 counts as true here, unlike the Convert.ToBoolean calls
                    // elsewhere, so a stored 2 reads as false.
                    gs1dataBarObj.CompositeUseHumanReadable = p->cmp_use_text == 1;
                }
                // From 118 the dedicated cmp_ fields are read, and because these assignments come
                // later they replace the rows, row height and quiet ratio taken from the pdf417_
                // fields above. Guard ratios are in tenths, e.g. 50 reads as 5.
                if (ReadingFileVersion >= 118)
                {
                    gs1dataBarObj.CompositeRows = p->cmp_auto_row == 0 ? p->cmp_rows : 0;
                    gs1dataBarObj.CompositeRowHeightRatio = p->cmp_row_h_ratio;
                    gs1dataBarObj.CompositeHorizontalQuietNarrowRatio = p->cmp_h_quiet_ratio / 10;
                    gs1dataBarObj.LeftGuard = p->dbar_l_guard_ratio / 10;
                    gs1dataBarObj.RightGuard = p->dbar_r_guard_ratio / 10;
                }
                // Pulse-cycle offsets for the separation pattern and the composite part exist from
                // version 119.
                if (ReadingFileVersion >= 119)
                {
                    gs1dataBarObj.SeparationPatternPulseCycleOffset = p->dbar_sep_pulse;
                    gs1dataBarObj.CompositeSeparationPatternPulseCycleOffset = p->cmp_sep_pulse;
                    gs1dataBarObj.CompositePulseCycleOffset = p->cmp_pulse;
                }
                if (ReadingFileVersion >= 3200)
                {
                    // The segment count is present only from version 3200.
                    gs1dataBarObj.Segments = p->dbar_segment_num;
                }
            }

            // EANCode
            if (foundObj is EANCodeObject eanCodeObj && ReadingFileVersion >= 3200)
            {
                // EAN-family composite parameters are read only from version 3200; for older files
                // none of them are set here, including Type, which keeps its prior value.
                eanCodeObj.Type = (EANCodeObject.CompositeCodeType) p->ean_gs1128_cmp_type;
                eanCodeObj.CompositeRowHeightRatio = p->cmp_row_h_ratio;
                eanCodeObj.CompositeColumns = p->cmp_cols;
                // CCC keeps its row count and minimise flag in dedicated properties; the other
                // composite types use the convention that 0 rows means automatic.
                if (eanCodeObj.Type == EANCodeObject.CompositeCodeType.CCC)
                {
                    eanCodeObj.CompositeRowsCCC = p->cmp_rows;
                    eanCodeObj.CompositeMinimizeRow = Convert.ToBoolean(p->cmp_auto_row);
                }
                else
                {
                    // For example cmp_auto_row 1 with cmp_rows 5 gives 0 (automatic), and
                    // cmp_auto_row 0 with cmp_rows 5 gives 5.
                    eanCodeObj.CompositeRows = p->cmp_auto_row == 0 ? p->cmp_rows : 0;
                }
                // 255 marks the automatic error-correction level and maps to the class constant;
                // any other byte is used as the level directly.
                eanCodeObj.CompositeErrorCorectionLevel = p->cmp_ec_level == 255
                    ? EANCodeObject.COMPOSITE_AUTO_ERROR_CORECTION_LEVEL
                    : p->cmp_ec_level;
                eanCodeObj.CompositeHorizontalQuietNarrowRatio = p->cmp_h_quiet_ratio / 10;
                eanCodeObj.CompositeVerticalQuietNarrowRatio = p->cmp_v_quiet_ratio / 10;
                eanCodeObj.CompositeSeparationPatternHeightRatio = p->cmp_sep_h_ratio / 10;
                eanCodeObj.CompositeLaserPowerOffset = p->cmp_power;
                eanCodeObj.CompositeScanSpeedOffset = p->cmp_speed;
                eanCodeObj.CompositePulseCycleOffset = p->cmp_pulse;
                eanCodeObj.CompositeSeparationPatternLaserPowerOffset = p->cmp_sep_power;
                eanCodeObj.CompositeSeparationPatternScanSpeedOffset = p->cmp_sep_speed;
                eanCodeObj.CompositeSeparationPatternPulseCycleOffset = p->cmp_sep_pulse;
                eanCodeObj.CompositeUseHumanReadable = Convert.ToBoolean(p->cmp_use_text);
            }

            if (foundObj is QRCodeObject qrCodeObj)
            {
                var model = (QRModel) p->qr_model;
                // 3.2.0以前はMicroQRの時はQRMode.Jisとしたバージョンを保存していたので当時のフォーマットに変換
                qrCodeObj.Version = p->qr_version > 100 ? -(p->qr_version - 100) : p->qr_version;
                // Model is assigned only when the stored byte names a defined QRModel member, so
                // an unknown byte leaves the existing model.
                if (Enum.IsDefined(typeof(QRModel), model))
                {
                    qrCodeObj.Model = model;
                }

                // QRMode is first taken from qr_mode for every version, and for files from 1350
                // onward the block below may replace it with qr_mode2.
                qrCodeObj.QRMode = (QRMode) p->qr_mode;
                qrCodeObj.ErrorCorrection = (QRErrorCorrection) p->qr_ecc;

                // The Kind tested here is the one assigned from the type code at the top of this
                // method: IQR objects read qr_mode2 as an IQRMode and all other QR kinds read it
                // as a QRMode, each only when the value is defined.
                if (ReadingFileVersion >= 1350)
                {
                    // 3.5.0.unpublished以降はqr_mode2から変換
                    if (qrCodeObj.Kind == BarcodeKind.IQR)
                    {
                        // Enum.IsDefined with an enum-typed value checks whether its numeric value
                        // matches a declared member, which filters out unknown bytes.
                        if (Enum.IsDefined(typeof(IQRMode), ((IQRMode) p->qr_mode2)))
                        {
                            qrCodeObj.IQRMode = (IQRMode) p->qr_mode2;
                        }
                    }
                    else
                    {
                        if (Enum.IsDefined(typeof(QRMode), ((QRMode) p->qr_mode2)))
                        {
                            qrCodeObj.QRMode = (QRMode) p->qr_mode2;
                        }
                    }

                    // The QR standard is read only from 1350 and only when defined; otherwise
                    // Standard is left as it was.
                    if (Enum.IsDefined(typeof(QRStandard), ((QRStandard) p->qr_standard)))
                    {
                        qrCodeObj.Standard = (QRStandard) p->qr_standard;
                    }
                }
            }

            if (foundObj is DataMatrixObject dataMatrixObj)
            {
                // The symbol size is derived from the stored row and column counts through
                // GetSymbolSize, while WriteElements stores Row and Column directly.
                dataMatrixObj.SymbolSize = DataMatrixObject.GetSymbolSize(p->dmx_rows, p->dmx_cols);
                // The mode byte is cast to DataMatrixMode with no range check.
                dataMatrixObj.Mode = (DataMatrixMode) p->dmx_mode;
            }
        }

        /// <summary>
        /// Writes one barcode record at position and then its trailing elements; position and count
        /// end up past every element written, whether by this method or by the helpers that receive
        /// the same ref arguments.
        /// </summary>
        protected unsafe override void WriteElements(ExtendableBuffer buffer, ref int position, ref int count,
            MarkingObjectBase obj)
        {
            var foundObj = obj as BarcodeObject;
            if (foundObj == null)
            {
                throw new InvalidOperationException("obj isn't BarcodeObject.");
            }

            // headerSize is the byte size of the whole record; the record is filled in place at
            // position, and position moves forward only after the pinned block ends.
            var headerSize = sizeof(TBarcodeObjectElement);
            buffer.Alloc(headerSize);

            // These casts give null when obj is not of that type, and the blocks further down test
            // these variables for null.
            var qrCodeObj = obj as QRCodeObject;
            var dataMatrixObj = obj as DataMatrixObject;
            var gs1dataBarObj = obj as GS1DataBarObject;
            var eanCodeObj = obj as EANCodeObject;

            // fixed pins buffer.Buffer so the pointer stays valid while fields are written;
            // position must be a valid index into that array or the element access throws.
            fixed (byte* bufPtr = &buffer.Buffer[position])
            {
                TBarcodeObjectElement* p = (TBarcodeObjectElement*) bufPtr;

                ObjectType objType;
                // Picks the ObjectType passed to WriteCommon; kinds not listed fall to the generic
                // Barcode type.
                switch (foundObj.Kind)
                {
                    case BarcodeKind.GS1DataBar:
                        // Assumes a GS1DataBar kind comes with a GS1DataBarObject, since
                        // gs1dataBarObj comes from an "as" cast and is not null-checked here.
                        switch (gs1dataBarObj.Type)
                        {
                            case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:
                            case GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                                objType = ObjectType.Gs1DataBar;
                                break;
                            case GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                                // For Expanded the row count decides the record type: 13 rows
                                // gives ExpandedStacked, while 12 or 0 rows gives Expanded.
                                objType = gs1dataBarObj.CompositeRows > 12
                                    ? ObjectType.Gs1DataBarExpandedStacked
                                    : ObjectType.Gs1DataBarExpanded;
                                break;
                            case GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB:
                                // ExpandedStacked uses a lower threshold: 9 rows or more gives
                                // ExpandedStacked and 8 or fewer gives Expanded.
                                objType = gs1dataBarObj.CompositeRows > 8
                                    ? ObjectType.Gs1DataBarExpandedStacked
                                    : ObjectType.Gs1DataBarExpanded;
                                break;
                            // Every symbol type other than the four composite ones is recorded as
                            // Gs1DataBar2.
                            default:
                                objType = ObjectType.Gs1DataBar2;
                                break;
                        }

                        break;
                    case BarcodeKind.Code93:
                        objType = ObjectType.Code93;
                        break;
                    case BarcodeKind.Jan:
                        // JAN/UPC is recorded as its composite variant whenever a composite type
                        // other than None is set; as with GS1DataBar, eanCodeObj is expected to be
                        // non-null for this kind.
                        objType = eanCodeObj.Type == EANCodeObject.CompositeCodeType.None
                            ? ObjectType.JanUpc
                            : ObjectType.JanUpcComposite;
                        break;
                    case BarcodeKind.GS1128:
                        objType = ObjectType.GS1_128;
                        break;
                    case BarcodeKind.PDF417:
                        objType = ObjectType.Pdf417;
                        break;
                    default:
                        objType = ObjectType.Barcode;
                        break;
                }

                // The common fields are written first with the chosen type, and the
                // barcode-specific fields are filled in afterwards.
                WriteCommon((TObjectElement*) p, obj, headerSize, objType);

                // BarcodeObject
                p->type = (ushort) ConvertBarcodeKind(foundObj.Kind);
                p->fill_pitch = (ushort) foundObj.FillPitch;
                p->bidirection = Convert.ToByte(foundObj.Bidirection);
                p->invert = Convert.ToByte(foundObj.Invert);
                p->use_text = Convert.ToByte(foundObj.UseHumanReadable);

                // OneDBarcodeObject
                if (foundObj is OneDimBarcodeObject oneDimBarcodeObj)
                {
                    p->element_width = (ushort) oneDimBarcodeObj.NarrowElementWidth;
                    p->height = oneDimBarcodeObj.Height;
                    // The ratios are written in tenths, e.g. 2.5 becomes 25; the ushort cast
                    // truncates any fraction left over after the multiplication.
                    p->quiet_ratio = (ushort) (oneDimBarcodeObj.QuietNarrowRatio * 10);
                    p->wide_ratio = (ushort) (oneDimBarcodeObj.WideNarrowRatio * 10);
                    p->use_checkchar = Convert.ToByte(oneDimBarcodeObj.UseCheckChar);
                    p->nw7_startchar = (byte) oneDimBarcodeObj.NW7StartChar;
                }

                // EAN
                if (eanCodeObj != null)
                {
                    // EAN composite settings are written for every EANCodeObject, while
                    // ReadTypeSpecified reads them back only from version 3200.
                    p->ean_gs1128_cmp_type = (byte) eanCodeObj.Type;
                    p->cmp_sep_power = (ushort) eanCodeObj.CompositeSeparationPatternLaserPowerOffset;
                    p->cmp_sep_speed = (ushort) eanCodeObj.CompositeSeparationPatternScanSpeedOffset;
                    p->cmp_sep_pulse = (ushort) eanCodeObj.CompositeSeparationPatternPulseCycleOffset;
                    p->cmp_power = (ushort) eanCodeObj.CompositeLaserPowerOffset;
                    p->cmp_speed = (ushort) eanCodeObj.CompositeScanSpeedOffset;
                    p->cmp_pulse = (ushort) eanCodeObj.CompositePulseCycleOffset;
                    p->cmp_use_text = eanCodeObj.CompositeUseHumanReadable ? (byte) 1 : (byte) 0;
                    if (eanCodeObj.Type == EANCodeObject.CompositeCodeType.CCC)
                    {
                        p->cmp_rows = (byte) eanCodeObj.CompositeRowsCCC;
                        p->cmp_auto_row = Convert.ToByte(eanCodeObj.CompositeMinimizeRow);
                    }
                    else
                    {
                        p->cmp_rows = (byte) eanCodeObj.CompositeRows;
                        // Zero rows is written as auto-row 1 and any other count as auto-row 0,
                        // e.g. 4 rows gives auto-row 0, which the non-CCC read path turns back
                        // into 4.
                        p->cmp_auto_row = (byte) (eanCodeObj.CompositeRows != 0 ? 0 : 1);
                    }
                    p->cmp_row_h_ratio = (ushort) eanCodeObj.CompositeRowHeightRatio;
                    p->cmp_h_quiet_ratio = (ushort) (eanCodeObj.CompositeHorizontalQuietNarrowRatio * 10);
                    p->cmp_v_quiet_ratio = (ushort) (eanCodeObj.CompositeVerticalQuietNarrowRatio * 10);
                    p->cmp_sep_h_ratio = (ushort) (eanCodeObj.CompositeSeparationPatternHeightRatio * 10);
                    // Columns follow the same convention: 0 columns sets the auto-column flag.
                    p->cmp_auto_col = (byte) (eanCodeObj.CompositeColumns != 0 ? 0 : 1);
                    p->cmp_cols = (byte) eanCodeObj.CompositeColumns;
                    p->cmp_ec_level = (byte) eanCodeObj.CompositeErrorCorectionLevel;
                }

                // GS1DataBarObject
                if (gs1dataBarObj != null)
                {
                    // Composite rows, row height and quiet ratio go into both the pdf417_ fields
                    // and the cmp_ fields, so readers of versions 113 to 117 and of 118 onward
                    // both find them.
                    p->element_width = (ushort) gs1dataBarObj.ElementWidth;
                    p->pdf417_rows = (byte) gs1dataBarObj.CompositeRows;
                    p->pdf417_auto_row = (byte) (gs1dataBarObj.CompositeRows != 0 ? 0 : 1);
                    p->pdf417_row_height_ratio = (ushort) gs1dataBarObj.CompositeRowHeightRatio;
                    p->pdf417_hori_quiet = (ushort) (gs1dataBarObj.CompositeHorizontalQuietNarrowRatio * 10);
                    p->dbar_symbol_type = (byte) gs1dataBarObj.Type;
                    p->dbar_segment_num = (byte) gs1dataBarObj.Segments;
                    p->dbar_height_ratio = (ushort) gs1dataBarObj.HeightRatio;
                    // Separation heights and guard ratios are stored in tenths, mirroring the
                    // division by 10 on read.
                    p->dbar_sep_h_ratio = (ushort) (gs1dataBarObj.SeparationPatternHeight * 10);
                    p->dbar_sep_power = (ushort) gs1dataBarObj.SeparationPatternLaserPowerOffset;
                    p->dbar_sep_speed = (ushort) gs1dataBarObj.SeparationPatternScanSpeedOffset;
                    p->dbar_sep_pulse = (ushort) gs1dataBarObj.SeparationPatternPulseCycleOffset;
                    p->cmp_sep_h_ratio = (ushort) (gs1dataBarObj.CompositeSeparationPatternHeight * 10);
                    p->cmp_sep_power = (ushort) gs1dataBarObj.CompositeSeparationPatternLaserPowerOffset;
                    p->cmp_sep_speed = (ushort) gs1dataBarObj.CompositeSeparationPatternScanSpeedOffset;
                    p->cmp_sep_pulse = (ushort) gs1dataBarObj.CompositeSeparationPatternPulseCycleOffset;
                    p->cmp_power = (ushort) gs1dataBarObj.CompositeLaserPowerOffset;
                    p->cmp_speed = (ushort) gs1dataBarObj.CompositeScanSpeedOffset;
                    p->cmp_pulse = (ushort) gs1dataBarObj.CompositePulseCycleOffset;
                    p->cmp_use_text = gs1dataBarObj.CompositeUseHumanReadable ? (byte) 1 : (byte) 0;
                    p->cmp_rows = (byte) gs1dataBarObj.CompositeRows;
                    p->cmp_auto_row = (byte) (gs1dataBarObj.CompositeRows != 0 ? 0 : 1);
                    p->cmp_row_h_ratio = (ushort) gs1dataBarObj.CompositeRowHeightRatio;
                    p->cmp_h_quiet_ratio = (ushort) (gs1dataBarObj.CompositeHorizontalQuietNarrowRatio * 10);
                    p->dbar_l_guard_ratio = (ushort) (gs1dataBarObj.LeftGuard * 10);
                    p->dbar_r_guard_ratio = (ushort) (gs1dataBarObj.RightGuard * 10);
                }

                // PDF417Object
                if (obj is PDF417Object pdf417Obj)
                {
                    // PDF417 shares element_width and the pdf417_ fields with the GS1DataBar block
                    // above; this block runs later, so its values win for any object that matches
                    // both.
                    p->element_width = (ushort) pdf417Obj.ElementWidth;
                    p->pdf417_mode = (byte) pdf417Obj.EncodeModeValue;
                    // The automatic level is written as 255, the marker ReadTypeSpecified maps
                    // back to EcLevelAutoValue.
                    p->pdf417_ec_level = pdf417Obj.EcLevelValue == PDF417Object.EcLevelAutoValue
                        ? (byte) 255
                        : (byte) pdf417Obj.EcLevelValue;
                    p->pdf417_rows = (byte) pdf417Obj.Rows;
                    p->pdf417_cols = (byte) pdf417Obj.Columns;
                    p->pdf417_auto_row = Convert.ToByte(pdf417Obj.AutoRowsSetting);
                    p->pdf417_row_height_ratio = (ushort) pdf417Obj.RowHeightRatio;
                    p->pdf417_hori_quiet = (ushort) (pdf417Obj.HorizontalQuietNarrowRatio * 10);
                    p->pdf417_vert_quiet = (ushort) (pdf417Obj.VerticalQuietNarrowRatio * 10);
                }

                // TwoDimBarcodeObject
                if (foundObj is TwoDimBarcodeObject twoDimBarcodeObj)
                {
                    // All two-dimensional fields are written regardless of version; on read, each
                    // group is picked up only from its own version threshold.
                    p->cell_pitch_x = twoDimBarcodeObj.ModulePitchH;
                    p->cell_pitch_y = twoDimBarcodeObj.ModulePitchV;
                    p->cell_skip = (byte) twoDimBarcodeObj.SkipMarking;
                    p->cell_quiet = (byte) twoDimBarcodeObj.QuietCells;
                    p->cell_type = (byte) twoDimBarcodeObj.PatternType;
                    p->cell_direction = (byte) twoDimBarcodeObj.ModuleFillDirection;
                    p->cell_spot_time = twoDimBarcodeObj.RadiationTime;

                    p->cell_fill_lines = twoDimBarcodeObj.ModuleFillLines;
                    p->cell_fill_pitch = twoDimBarcodeObj.ModuleFillPitch;
                    // ドット幅、タテ幅
                    p->cell_width = twoDimBarcodeObj.ModuleSizeH;
                    p->cell_height = twoDimBarcodeObj.ModuleSizeV;
                    // ドット径
                    p->cell_diameter = twoDimBarcodeObj.ModuleDiameter;
                    p->cell_quiet_fill = (byte) twoDimBarcodeObj.QuietZoneFillType;
                    p->cell_quiet_lines = (ushort) twoDimBarcodeObj.QuietZoneModuleFillLines;
                    p->cell_quiet_power = (ushort) twoDimBarcodeObj.QuietZoneFillLaserPowerOffset;
                    p->cell_quiet_speed = (ushort) twoDimBarcodeObj.QuietZoneFillScanSpeedOffset;
                    p->cell_quiet_pulse = (ushort) twoDimBarcodeObj.QuietZoneFillPulseCycleOffset;
                }

                // QRCodeObject
                if (qrCodeObj != null)
                {
                    // The QR standard is written unconditionally; it is read back only from file
                    // version 1350.
                    p->qr_standard = (byte) qrCodeObj.Standard;
                    // 3.2.0以前はMicroQRの時はQRMode.Jisとしたバージョンを保存していたので当時のフォーマットに変換
                    p->qr_version = (byte) (qrCodeObj.Version < 0 ? -qrCodeObj.Version + 100 : qrCodeObj.Version);
                    p->qr_model = (byte) qrCodeObj.Model;
                    // qr_mode never holds Auto; Auto is written there as Kanji. The exact mode
                    // always goes to qr_mode2, which readers use from file version 1350 onward.
                    p->qr_mode = (byte) (qrCodeObj.QRMode != QRMode.Auto ? qrCodeObj.QRMode : QRMode.Kanji);
                    p->qr_mode2 = (byte) qrCodeObj.QRMode;
                    p->qr_ecc = (byte) qrCodeObj.ErrorCorrection;
                }
                // DataMatrixObject
                if (dataMatrixObj != null)
                {
                    // Row and Column are narrowed to a byte each.
                    p->dmx_rows = (byte) dataMatrixObj.Row;
                    p->dmx_cols = (byte) dataMatrixObj.Column;
                    p->dmx_mode = (byte) dataMatrixObj.Mode;
                }
            }

            // Moves past the fixed record and counts it as one element before the variable
            // elements are appended.
            position += headerSize;
            ++count;

            // 条件付き要素
            StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);
            // Data longer than MaxLengthOfBarcodeData is split once: the first
            // MaxLengthOfBarcodeData characters go out as BarcodeData and the whole remainder as
            // BarcodeDataAppendix. For example, with a limit of N, a string of length N+5 yields
            // parts of N and 5.
            if (foundObj.Data.Length > MarkFileSpec.MaxLengthOfBarcodeData)
            {
                StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData,
                    foundObj.Data.Substring(0, MarkFileSpec.MaxLengthOfBarcodeData));
                StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeDataAppendix,
                    foundObj.Data.Substring(MarkFileSpec.MaxLengthOfBarcodeData));
            }
            else
            {
                StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData, foundObj.Data);
            }

            // EAN composite data is split with the same limit into BarcodeData2 and
            // BarcodeData2Appendix.
            if (eanCodeObj != null)
            {
                if (eanCodeObj.CompositeData.Length > MarkFileSpec.MaxLengthOfBarcodeData)
                {
                    StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData2,
                        eanCodeObj.CompositeData.Substring(0, MarkFileSpec.MaxLengthOfBarcodeData));
                    StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData2Appendix,
                        eanCodeObj.CompositeData.Substring(MarkFileSpec.MaxLengthOfBarcodeData));
                }
                else
                {
                    StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData2,
                        eanCodeObj.CompositeData);
                }
            }

            // GS1DataBar composite data uses the same split and the same two string types as EAN.
            if (gs1dataBarObj != null)
            {
                if (gs1dataBarObj.CompositeData.Length > MarkFileSpec.MaxLengthOfBarcodeData)
                {
                    StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData2,
                        gs1dataBarObj.CompositeData.Substring(0, MarkFileSpec.MaxLengthOfBarcodeData));
                    StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData2Appendix,
                        gs1dataBarObj.CompositeData.Substring(MarkFileSpec.MaxLengthOfBarcodeData));
                }
                else
                {
                    StringElementConverter.Write(buffer, ref position, ref count, StringType.BarcodeData2,
                        gs1dataBarObj.CompositeData);
                }
            }

            // The five QR pattern parameters are written with obj.ID and indices 0 to 4, each as
            // its own element.
            if (qrCodeObj != null)
            {
                BarcodePatternParamConverter conv = new BarcodePatternParamConverter();
                conv.Write(buffer, ref position, ref count, obj.ID, 0, qrCodeObj.Margin);
                conv.Write(buffer, ref position, ref count, obj.ID, 1, qrCodeObj.DarkModule);
                conv.Write(buffer, ref position, ref count, obj.ID, 2, qrCodeObj.LightModule);
                conv.Write(buffer, ref position, ref count, obj.ID, 3, qrCodeObj.Alignment);
                conv.Write(buffer, ref position, ref count, obj.ID, 4, qrCodeObj.Finder);
            }

            // The four Data Matrix pattern parameters are written with obj.ID and indices 0 to 3.
            if (dataMatrixObj != null)
            {
                BarcodePatternParamConverter conv = new BarcodePatternParamConverter();
                conv.Write(buffer, ref position, ref count, obj.ID, 0, dataMatrixObj.QuietZone);
                conv.Write(buffer, ref position, ref count, obj.ID, 1, dataMatrixObj.MarkModule);
                conv.Write(buffer, ref position, ref count, obj.ID, 2, dataMatrixObj.SpaceModule);
                conv.Write(buffer, ref position, ref count, obj.ID, 3, dataMatrixObj.Border);
            }

            // バーコード文字列
            var paramConv = new BarcodeTextParamConverter();
            // Every barcode gets two text parameter elements, with indices 0 and 1.
            paramConv.Write(buffer, ref position, ref count, foundObj, 0);
            paramConv.Write(buffer, ref position, ref count, foundObj, 1);
        }

        /// <summary>
        /// Rebuilds data strings from the string elements read for this object: the main element
        /// assigns and the appendix element appends, so the main element must arrive first, which
        /// is the order WriteElements produces.
        /// </summary>
        protected override void HandleStringObjParam(MarkingObjectBase obj, string str, StringType strtype)
        {
            var foundObj = obj as BarcodeObject;
            if (foundObj == null)
            {
                throw new InvalidOperationException("obj isn't BarcodeObject.");
            }

            switch (strtype)
            {
                case StringType.BarcodeData:
                    foundObj.Data = str;
                    break;
                case StringType.BarcodeData2:
                    // The two type checks are independent, so the composite data reaches whichever
                    // of the two classes the object is.
                    if (foundObj is GS1DataBarObject gs1DataBarObj)
                    {
                        gs1DataBarObj.CompositeData = str;
                    }
                    if (foundObj is EANCodeObject eanCodeObj)
                    {
                        eanCodeObj.CompositeData = str;
                    }
                    break;
                case StringType.BarcodeDataAppendix:
                    // Appending to a null string in C# just yields the appended text, so an
                    // appendix arriving with no main element still sets Data.
                    foundObj.Data += str;
                    break;
                case StringType.BarcodeData2Appendix:
                    if (foundObj is GS1DataBarObject gs1DataBarObj2)
                    {
                        gs1DataBarObj2.CompositeData += str;
                    }
                    if (foundObj is EANCodeObject eanCodeObj2)
                    {
                        eanCodeObj2.CompositeData += str;
                    }
                    break;
                default:
                    // Name and any other string types are handled by the base converter.
                    base.HandleStringObjParam(obj, str, strtype);
                    break;
            }
        }

        /// <summary>
        /// Maps the file type code to the model kind; the 14 cases here pair one-to-one with the 14
        /// in the overload below.
        /// </summary>
        private static BarcodeKind ConvertBarcodeKind(TBarcodeObjectElement.BarcodeType barcodeKind)
        {
            switch (barcodeKind)
            {
                case TBarcodeObjectElement.BarcodeType.Code39:
                    return BarcodeKind.Code39;
                case TBarcodeObjectElement.BarcodeType.ITF:
                    return BarcodeKind.Itf;
                case TBarcodeObjectElement.BarcodeType.NW7:
                    return BarcodeKind.NW7;
                case TBarcodeObjectElement.BarcodeType.JAN_UPC:
                    return BarcodeKind.Jan;
                case TBarcodeObjectElement.BarcodeType.Code128:
                    return BarcodeKind.Code128;
                case TBarcodeObjectElement.BarcodeType.QRCode:
                    return BarcodeKind.QR;
                case TBarcodeObjectElement.BarcodeType.MicroQRCode:
                    return BarcodeKind.MicroQRCode;
                case TBarcodeObjectElement.BarcodeType.IQRCode:
                    return BarcodeKind.IQR;
                case TBarcodeObjectElement.BarcodeType.DataMatrix:
                    return BarcodeKind.DataMatrix;
                case TBarcodeObjectElement.BarcodeType.GS1DataMatrix:
                    return BarcodeKind.GS1DataMatrix;
                case TBarcodeObjectElement.BarcodeType.PDF417:
                    return BarcodeKind.PDF417;
                case TBarcodeObjectElement.BarcodeType.GS1DataBar:
                    return BarcodeKind.GS1DataBar;
                case TBarcodeObjectElement.BarcodeType.Code93:
                    return BarcodeKind.Code93;
                case TBarcodeObjectElement.BarcodeType.GS1_128:
                    return BarcodeKind.GS1128;
            }
            // Any code outside the 14 listed values throws, which also stops ReadTypeSpecified for
            // such a record.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Maps the model kind back to the file type code used for the record's type field and the
        /// record type choice.
        /// </summary>
        private static TBarcodeObjectElement.BarcodeType ConvertBarcodeKind(BarcodeKind barcodeKind)
        {
            switch (barcodeKind)
            {
                case BarcodeKind.Code39:
                    return TBarcodeObjectElement.BarcodeType.Code39;
                case BarcodeKind.Itf:
                    return TBarcodeObjectElement.BarcodeType.ITF;
                case BarcodeKind.NW7:
                    return TBarcodeObjectElement.BarcodeType.NW7;
                case BarcodeKind.Jan:
                    return TBarcodeObjectElement.BarcodeType.JAN_UPC;
                case BarcodeKind.Code128:
                    return TBarcodeObjectElement.BarcodeType.Code128;
                case BarcodeKind.Code93:
                    return TBarcodeObjectElement.BarcodeType.Code93;
                case BarcodeKind.QR:
                    return TBarcodeObjectElement.BarcodeType.QRCode;
                case BarcodeKind.MicroQRCode:
                    return TBarcodeObjectElement.BarcodeType.MicroQRCode;
                case BarcodeKind.IQR:
                    return TBarcodeObjectElement.BarcodeType.IQRCode;
                case BarcodeKind.DataMatrix:
                    return TBarcodeObjectElement.BarcodeType.DataMatrix;
                case BarcodeKind.GS1DataMatrix:
                    return TBarcodeObjectElement.BarcodeType.GS1DataMatrix;
                case BarcodeKind.PDF417:
                    return TBarcodeObjectElement.BarcodeType.PDF417;
                case BarcodeKind.GS1DataBar:
                    return TBarcodeObjectElement.BarcodeType.GS1DataBar;
                case BarcodeKind.GS1128:
                    return TBarcodeObjectElement.BarcodeType.GS1_128;
            }

            // Kinds without a file code throw, so WriteElements cannot write such an object.
            throw new ArgumentOutOfRangeException();
        }
    }
}
