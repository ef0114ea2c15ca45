/*
 * Converts one BAR entry of the parsed ZLM input into an ITF-family or QR marking object, reading
 * each optional field key under the section key that ConvertToKey("BAR", id) builds. Each field is
 * handled the same way: absent keys leave the object's current value, unparsable values make the
 * method return false at once, and values outside the validator's range are logged but usually
 * still stored. The QR path also throws InvalidOperationException when the model or version shows
 * the object was not set up as expected. Module patterns for QR are converted separately by
 * ConvertQrCodePatternSettings, which then derives the quiet-zone fill. A table maps DataMatrix
 * (rows, columns) pairs to setting indices, with square sizes 10 to 88 on 1 to 19 and rectangular
 * sizes on 20 to 25.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal partial class ZlmBarSectionConverter
        : ZlmSectionConverter
    {
        #region Constructor

        /// <summary>
        /// Every new converter runs InitSupportedBarcodeModels and then
        /// InitUnsupportedBarcodeModels, in that order, before any section is converted.
        /// </summary>
        internal ZlmBarSectionConverter()
        {
            InitSupportedBarcodeModels();
            InitUnsupportedBarcodeModels();
        }
        #endregion

        #region フィールド

        /// <summary>
        /// DataMatrixのシンボルサイズ(行, 列)と設定値の対応表
        /// </summary>
        private readonly Dictionary<Tuple<int, int>, int> datamatrixSymbolSizeDictionary = new Dictionary<Tuple<int, int>, int>()
        {
            { Tuple.Create(0, 0), 0 },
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
            { Tuple.Create(8, 18), 20 },
            { Tuple.Create(8, 32), 21 },
            { Tuple.Create(12, 26), 22 },
            { Tuple.Create(12, 36), 23 },
            { Tuple.Create(16, 36), 24 },
            { Tuple.Create(16, 48), 25 },
        };
        #endregion

        #region Barcode属性変換部

        /// <summary>
        /// ITF/新ITFのバーコードで、どちらにも共通して利用するZlmプロパティを個別のMarkingObjectのプロパティに変換します
        /// </summary>
        /// <param name="context">変換処理の情報</param>
        /// <param name="id">バーコードID</param>
        /// <param name="itfCodeObject">ITF/新ITFのマーキングデータ</param>
        /// <returns>true:正常に変換できた/false:in_reset 動作を変換中に検出した</returns>
        private bool ConvertItfCodeObject(FileConversionContext context, int id, ITFCodeObject itfCodeObject)
        {
            // The same section key is used for every field lookup below, so all fields of barcode
            // id come from one BAR entry.
            string barcodeKeyName = ConvertToKey("BAR", id);

            // Each field follows one pattern: HasEntry decides whether the field is touched at
            // all, TryParse decides whether conversion can go on, and the validator only decides
            // whether a warning is logged.
            int positionX;
            if (context.InputData.HasEntry(barcodeKeyName, "X"))
            {
                if (context.InputData.TryParse(barcodeKeyName, "X", out positionX))
                {
                    // An out-of-range X is logged as a warning, yet the parsed value is still
                    // stored on the next step.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "PositionX"), positionX))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_XPos);
                    }
                    itfCodeObject.PositionX = positionX;
                }
                else
                {
                    // A present but unparsable X stops the whole conversion with false; fields
                    // already assigned keep their new values.
                    return false;
                }
            }

            int positionY;
            if (context.InputData.HasEntry(barcodeKeyName, "Y"))
            {
                if (context.InputData.TryParse(barcodeKeyName, "Y", out positionY))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "PositionY"), positionY))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_YPos);
                    }
                    itfCodeObject.PositionY = positionY;
                }
                else
                {
                    return false;
                }
            }

            // Angle differs from the other fields: it is scaled by 10, and a range failure returns
            // false instead of only logging.
            if (context.InputData.HasEntry(barcodeKeyName, "A"))
            {
                int angle;
                if (context.InputData.TryParse(barcodeKeyName, "A", out angle))
                {
                    int result;

                    //I/F仕様. 角度はx10で扱う必要がある
                    if (!this.TryMultiply(angle, 10, out result))
                    {
                        // If TryMultiply reports failure for angle × 10, conversion stops with
                        // false and Angle is left unchanged.
                        return false;
                    }
                    // Angle is written before the range check, so a false return from the check
                    // below leaves the scaled value on the object, for example A=50 stores 500
                    // before validation.
                    itfCodeObject.Angle = result;
                    // Unlike X and Y, no out-of-range log entry is added here; the caller only
                    // sees the false result.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "Angle"), result))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Code data is gathered from the entries selected by the "L" prefix; this ITF path
            // passes 2 as the last argument, where the QR path passes 9.
            string codeData = BuildCodeData(context, barcodeKeyName, "L", 2);
            var codeDataLogData = new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id), Properties.Resources.ZLM_BarcodeCodeData };
            var codeDataFormatData = new[] {
                                   FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                                   PropertyNameHelper.GetCategoryName<string>(() => itfCodeObject.Data),
                                   PropertyNameHelper.GetDisplayName<string>(() => itfCodeObject.Data)
                               };
            // The two arrays give ConvertCodeData the input-side name (barcode id and code-data
            // label) and the object-side name (object, category, display name) to use in any log
            // entry it writes while converting the string.
            itfCodeObject.Data = ConvertCodeData(codeData, context.Logger2, codeDataLogData, codeDataFormatData);

            int invertFlag;
            if (context.InputData.HasEntry(barcodeKeyName, "I"))
            {
                // The invert flag must parse as int; a non-numeric value ends conversion with
                // false.
                if (context.InputData.TryParse<int>(barcodeKeyName, "I", out invertFlag))
                {
                    // Only values accepted by IsBoolean are kept; anything else is logged as
                    // InvalidValue with the original value and the default.
                    if (!context.Validator.IsBoolean(invertFlag))
                    {
                        var logData = new[]
                                    {
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                    Properties.Resources.ZLM_BarcodeInvert
                                };
                        var formatData = new[]
                                        {
                                            FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                                            PropertyNameHelper.GetCategoryName<bool>(() => itfCodeObject.Invert),
                                            PropertyNameHelper.GetDisplayName<bool>(() => itfCodeObject.Invert)
                                        };
                        // The default 0 means "not inverted", because Invert is set from the
                        // comparison 1 == invertFlag below.
                        int defaultValue = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, logData, formatData, invertFlag, defaultValue));
                        invertFlag = defaultValue;
                    }
                    // Traced: I=1 gives true, I=0 gives false, and I=5 fails IsBoolean, is logged,
                    // is replaced by 0 and also gives false.
                    itfCodeObject.Invert = (1 == invertFlag);
                }
                else
                {
                    return false;
                }
            }

            int isCheckCharacterNeeded;
            if (context.InputData.HasEntry(barcodeKeyName, "C"))
            {
                // The check-character flag uses the same int-to-bool rule as the invert flag.
                if (context.InputData.TryParse<int>(barcodeKeyName, "C", out isCheckCharacterNeeded))
                {
                    if (!context.Validator.IsBoolean(isCheckCharacterNeeded))
                    {
                        var logData = new[]
                                    {
                                        FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                        Properties.Resources.ZLM_BarcodeCheckChar
                                    };
                        var formatData = new[]
                                        {
                                            FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                                            PropertyNameHelper.GetCategoryName<bool>(() => itfCodeObject.UseCheckChar),
                                            PropertyNameHelper.GetDisplayName<bool>(() => itfCodeObject.UseCheckChar)
                                        };
                        int defaultValue = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, logData, formatData, isCheckCharacterNeeded, defaultValue));
                        isCheckCharacterNeeded = defaultValue;
                    }
                    // Only a stored value of exactly 1 turns UseCheckChar on, so an invalid input
                    // that was replaced by 0 turns it off.
                    itfCodeObject.UseCheckChar = (1 == isCheckCharacterNeeded);
                }
                else
                {
                    return false;
                }
            }

            // The NW7 start character is read only when the object's Kind is NW7; for any other
            // kind an "S" entry is ignored.
            if (BarcodeKind.NW7 == itfCodeObject.Kind)
            {
                int nw7StartChar;
                if (context.InputData.HasEntry(barcodeKeyName, "S"))
                {
                    if (context.InputData.TryParse(barcodeKeyName, "S", out nw7StartChar))
                    {

                        // The parsed integer must be a defined NW7StartCharKind member; an
                        // undefined number is logged and replaced by 0.
                        if (!context.Validator.IsEnumDefined(typeof(NW7StartCharKind), nw7StartChar))
                        {
                            var logData = new[]
                                        {
                                            FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                            Properties.Resources.ZLM_BarcodeNw7StartChar
                                        };
                            var formatData = new[]
                                        {
                                            FileConversionLogFormatter.FormatIndexedName(itfCodeObject, itfCodeObject.ID),
                                            PropertyNameHelper.GetCategoryName<NW7StartCharKind>(() => itfCodeObject.NW7StartChar),
                                            PropertyNameHelper.GetDisplayName<NW7StartCharKind>(() => itfCodeObject.NW7StartChar)
                                        };
                            const int defaultValue = 0;
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, logData, formatData, nw7StartChar, defaultValue));
                            nw7StartChar = defaultValue;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // The cast runs only after a successful parse, because the failing branch has
                    // already returned false.
                    itfCodeObject.NW7StartChar = (NW7StartCharKind)nw7StartChar;
                }
            }

            int height;
            if (context.InputData.HasEntry(barcodeKeyName, "H"))
            {
                if (context.InputData.TryParse<int>(barcodeKeyName, "H", out height))
                {
                    // Height is range-checked but stored even when the check fails, matching X and
                    // Y.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "Height"), height))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_BarcodeHeight);
                    }
                    itfCodeObject.Height = height;
                }
                else
                {
                    return false;
                }
            }

            int narrowW;
            if (context.InputData.HasEntry(barcodeKeyName, "W"))
            {
                if (context.InputData.TryParse<int>(barcodeKeyName, "W", out narrowW))
                {
                    // The "W" value becomes NarrowElementWidth; an out-of-range value is logged
                    // and still stored.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "NarrowElementWidth"), narrowW))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_BarcodeNarrowElement);
                    }
                    itfCodeObject.NarrowElementWidth = narrowW;
                }
                else
                {
                    return false;
                }
            }

            int quietZoneRatio;
            if (context.InputData.HasEntry(barcodeKeyName, "Q"))
            {

                if (context.InputData.TryParse<int>(barcodeKeyName, "Q", out quietZoneRatio))
                {
                    // The "Q" value is stored as QuietNarrowRatio whether or not it is in range.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "QuietNarrowRatio"), quietZoneRatio))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_BarcodeQuietNarrowRatio);
                    }
                    itfCodeObject.QuietNarrowRatio = quietZoneRatio;
                }
                else
                {
                    return false;
                }
            }

            int wideToNarrowRatio;
            if (context.InputData.HasEntry(barcodeKeyName, "R"))
            {
                if (context.InputData.TryParse<int>(barcodeKeyName, "R", out wideToNarrowRatio))
                {
                    // The "R" value becomes WideNarrowRatio; here "R" means a ratio, while the QR
                    // path reads "R" as error correction.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "WideNarrowRatio"), wideToNarrowRatio))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_BarcodeWideNarrowRatio);
                    }
                    itfCodeObject.WideNarrowRatio = wideToNarrowRatio;
                }
                else
                {
                    return false;
                }
            }

            // Laser power, scan speed and pulse corrections are each scaled by 10 before
            // validation, so the range check compares the scaled value, for example PH=5 is
            // checked and stored as 50.
            if (context.InputData.HasEntry(barcodeKeyName, "PH"))
            {
                int laserPowerCorrection;
                if (context.InputData.TryParse<int>(barcodeKeyName, "PH", out laserPowerCorrection))
                {
                    int result;

                    //I/F仕様. レーザパワー補正はx10で扱う必要がある
                    if (!this.TryMultiply(laserPowerCorrection, 10, out result))
                    {
                        return false;
                    }

                    // Out-of-range corrections are only logged; the scaled value is still stored.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "LaserPowerOffset"), result))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_PowerCor);
                    }
                    itfCodeObject.LaserPowerOffset = result;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(barcodeKeyName, "SH"))
            {
                int scanSpeedCorrection;
                // Scan speed correction uses the same ×10 scaling, overflow stop and
                // log-then-store rule as laser power.
                if (context.InputData.TryParse<int>(barcodeKeyName, "SH", out scanSpeedCorrection))
                {
                    int result;

                    //I/F仕様. スキャン速度補正はx10で扱う必要がある
                    if (!this.TryMultiply(scanSpeedCorrection, 10, out result))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "ScanSpeedOffset"), result))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_ScanSpeedCor);
                    }
                    itfCodeObject.ScanSpeedOffset = result;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(barcodeKeyName, "WH"))
            {
                int pulseCycleCorrection;
                // The "WH" value is scaled by 10 and stored in PulseCycleOffset under the same
                // rules.
                if (context.InputData.TryParse<int>(barcodeKeyName, "WH", out pulseCycleCorrection))
                {
                    int result;

                    //I/F仕様. パルス幅補正はx10で扱う必要がある
                    if (!this.TryMultiply(pulseCycleCorrection, 10, out result))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(itfCodeObject, "PulseCycleOffset"), result))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_PulseCycleCor);
                    }
                    itfCodeObject.PulseCycleOffset = result;
                }
                else
                {
                    return false;
                }
            }

            // Reaching this point means every present field parsed and every ×10 step succeeded,
            // though out-of-range warnings may have been logged.
            return true;
        }

        /// <summary>
        /// QRコードのバーコードで、で利用するZlmプロパティを個別のMarkingObjectのプロパティに変換します
        /// </summary>
        /// <param name="context">変換処理の情報</param>
        /// <param name="id">バーコードID</param>
        /// <param name="qrcodeObject">QRコードのマーキングデータ</param>
        /// <returns>true:正常に変換できた/false:in_reset 動作を変換中に検出した</returns>
        private bool ConvertQrCodeObject(FileConversionContext context, int id, QRCodeObject qrcodeObject)
        {
            // Builds the same BAR section key as the ITF path so both converters read one input
            // entry.
            string barcodeKeyName = ConvertToKey("BAR", id);

            // The model is handled only for Kind QR; for other kinds handled by this method the
            // Model property is left as it was.
            if (BarcodeKind.QR == qrcodeObject.Kind)
            {
                int model;
                // For QR a readable "M" entry is required, so its absence is treated as a broken
                // invariant and throws instead of returning false.
                if (!context.InputData.TryGetInt32(barcodeKeyName, "M", out model))
                {
                    throw new InvalidOperationException("Invalid operation. 'M' section was converted");
                }
                // Qr00 maps to Model1 and Qr01 to Model2; any other model number throws, so only
                // these two models reach the rest of the conversion.
                switch (model)
                {
                    case (int)ZlmFileDefinitions.Bar.Model.Qr00:
                        qrcodeObject.Model = QRModel.Model1;
                        break;
                    case (int)ZlmFileDefinitions.Bar.Model.Qr01:
                        qrcodeObject.Model = QRModel.Model2;
                        break;
                    default:
                        throw new InvalidOperationException("UnExpected Model");
                }
            }

            int positionX;
            if (context.InputData.HasEntry(barcodeKeyName, "X"))
            {
                if (context.InputData.TryParse(barcodeKeyName, "X", out positionX))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrcodeObject, "PositionX"), positionX))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_XPos);
                    }
                    qrcodeObject.PositionX = positionX;
                }
                else
                {
                    return false;
                }
            }

            int positionY;
            if (context.InputData.HasEntry(barcodeKeyName, "Y"))
            {
                if (context.InputData.TryParse(barcodeKeyName, "Y", out positionY))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrcodeObject, "PositionY"), positionY))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_YPos);
                    }
                    qrcodeObject.PositionY = positionY;
                }
                else
                {
                    return false;
                }
            }

            // Angle follows the ITF rule: scaled by 10, stored before validation, and false on
            // overflow or range failure without a log entry.
            if (context.InputData.HasEntry(barcodeKeyName, "A"))
            {
                int angle;
                if (context.InputData.TryParse(barcodeKeyName, "A", out angle))
                {
                    int result;

                    //I/F仕様. 角度はx10で扱う必要がある
                    if (!this.TryMultiply(angle, 10, out result))
                    {
                        return false;
                    }
                    qrcodeObject.Angle = result;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrcodeObject, "Angle"), result))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // QR code data is gathered from the same "L" prefix with 9 as the last argument, and
            // logged under the QR-specific code-data label.
            string codeData = BuildCodeData(context, barcodeKeyName, "L", 9);
            var codeDataLogData = new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id), Properties.Resources.ZLM_BarcodeCodeDataQR };
            var codeDataFormatData = new[] {
                                   FileConversionLogFormatter.FormatIndexedName(qrcodeObject, qrcodeObject.ID),
                                   PropertyNameHelper.GetCategoryName<string>(() => qrcodeObject.Data),
                                   PropertyNameHelper.GetDisplayName<string>(() => qrcodeObject.Data)
                               };
            qrcodeObject.Data = ConvertCodeData(codeData, context.Logger2, codeDataLogData, codeDataFormatData);

            int version;
            if (context.InputData.HasEntry(barcodeKeyName, "V"))
            {
                if (context.InputData.TryParse<int>(barcodeKeyName, "V", out version))
                {
                    // A version of 100 or more is not treated as bad input but as a setup error,
                    // so it throws rather than logging.
                    if (100 <= version)
                    {
                        //ここにくるならInitializeObject の見直しが必要
                        throw new InvalidOperationException("OnInitializeよんでない。");
                    }
                    // IsValidBarcodeVersion is given the object as well as the number, so validity
                    // can depend on the object's current settings.
                    if (!context.Validator.IsValidBarcodeVersion(version, qrcodeObject))
                    {
                        context.Logger2.LogInvalidFormat(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id), Properties.Resources.ZLM_BarcodeVersion);
                        // On an invalid version the object's current Version is kept, so the
                        // assignment below writes back the old value; for example an invalid V
                        // leaves Version unchanged and adds an InvalidFormat log.
                        version = qrcodeObject.Version;
                    }
                    qrcodeObject.Version = version;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(barcodeKeyName, "I"))
            {
                int qrMode;
                if (context.InputData.TryParse<int>(barcodeKeyName, "I", out qrMode))
                {
                    // The "I" key here means QR mode, not invert; the integer must be a defined
                    // QRMode member.
                    if (!context.Validator.IsEnumDefined(typeof(QRMode), qrMode))
                    {
                        // The fallback for an undefined mode is the object's current QRMode, so a
                        // bad input leaves the mode unchanged after logging.
                        var defaultValue = (int)qrcodeObject.QRMode;
                        var logData = new[]
                                    {
                                        FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                        Properties.Resources.ZLM_BarcodeMode
                                    };
                        var formatData = new[]
                                        {
                                            FileConversionLogFormatter.FormatIndexedName(qrcodeObject, qrcodeObject.ID),
                                            PropertyNameHelper.GetCategoryName<QRMode>(() => qrcodeObject.QRMode),
                                            PropertyNameHelper.GetDisplayName<QRMode>(() => qrcodeObject.QRMode)
                                        };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, logData, formatData, qrMode, defaultValue));
                        qrMode = defaultValue;
                    }
                    qrcodeObject.QRMode = (QRMode)qrMode;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(barcodeKeyName, "R"))
            {
                int erorrCorrection;
                if (context.InputData.TryParse<int>(barcodeKeyName, "R", out erorrCorrection))
                {
                    // The error-correction level must be a defined QRErrorCorrection member;
                    // otherwise it is logged and the current level is kept.
                    if (!context.Validator.IsEnumDefined(typeof(QRErrorCorrection), erorrCorrection))
                    {
                        int defaultValue = (int)qrcodeObject.ErrorCorrection;
                        var logData = new[]
                                    {
                                        FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                        Properties.Resources.ZLM_BarcodeErrorCor
                                    };
                        var formatData = new[]
                                        {
                                            FileConversionLogFormatter.FormatIndexedName(qrcodeObject, qrcodeObject.ID),
                                            PropertyNameHelper.GetCategoryName<QRErrorCorrection>(() => qrcodeObject.ErrorCorrection),
                                            PropertyNameHelper.GetDisplayName<QRErrorCorrection>(() => qrcodeObject.ErrorCorrection)
                                        };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, logData, formatData, erorrCorrection, qrcodeObject.ErrorCorrection));
                        erorrCorrection = defaultValue;
                    }
                    qrcodeObject.ErrorCorrection = (QRErrorCorrection)erorrCorrection;
                }
                else
                {
                    return false;
                }
            }

            int partialSlantCorrection;
            if (context.InputData.HasEntry(barcodeKeyName, "H"))
            {
                if (context.InputData.TryParse<int>(barcodeKeyName, "H", out partialSlantCorrection))
                {
                    // The "H" value is stored as the vertical module pitch, logged but still
                    // stored when out of range.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrcodeObject, "ModulePitchV"), partialSlantCorrection))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_BarcodeModulePitchV);
                    }
                    qrcodeObject.ModulePitchV = partialSlantCorrection;
                }
                else
                {
                    return false;
                }
            }

            int fullSlantCorrection;
            if (context.InputData.HasEntry(barcodeKeyName, "W"))
            {
                if (context.InputData.TryParse<int>(barcodeKeyName, "W", out fullSlantCorrection))
                {
                    // The "W" value is stored as the horizontal module pitch under the same
                    // log-then-store rule.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(qrcodeObject, "ModulePitchH"), fullSlantCorrection))
                    {
                        context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, id),
                                                      Properties.Resources.ZLM_BarcodeModulePitchH);
                    }
                    qrcodeObject.ModulePitchH = fullSlantCorrection;
                }
                else
                {
                    return false;
                }
            }

            // PatternType is always set to Font, whatever the input holds, and is set only when
            // every field above succeeded.
            qrcodeObject.PatternType = TwoDimCodePatternType.Font; //固定値

            return true;
        }

        /// <summary>
        /// 二次元で利用されている各モジュールパターンの設定を行います
        /// </summary>
        /// <param name="context">変換処理の情報</param>
        /// <param name="barcodeId">バーコードID</param>
        /// <param name="qrCodeObject">QRコードのマーキングデータ</param>
        /// <returns>true:正常に変換できた/false:in_reset 動作を変換中に検出した</returns>
        private bool ConvertQrCodePatternSettings(FileConversionContext context, int barcodeId, QRCodeObject qrCodeObject)
        {
            // Pattern entries live under the same BAR section key as the other QR fields.
            string barcodeKeyName = ConvertToKey("BAR", barcodeId);

            // 各モジュールのパターンの設定
            var patterIdList = context.InputData.FindEntries(barcodeKeyName, "^C\\d+$");
            // Only keys matching the expression ^C\d+$ are visited, such as C0 or C12; keys like C
            // or CX are never returned by this filter.
            foreach (var targetKeyName in patterIdList)
            {
                // ConvertToId turns the matched key into its numeric pattern id using the "C"
                // prefix.
                var patterId = ConvertToId("C", targetKeyName);
                // An id outside QrCodePatternEntryIds is logged here and skipped, and the loop
                // carries on with the next entry.
                if (!ZlmFileDefinitions.QrCodePatternEntryIds.Contains(patterId))
                {
                    var kind = EnumHelper.GetDisplayName(qrCodeObject.Kind);
                    var logData = new[]
                                {
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Barcode, barcodeId), 
                                    FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_BarcodePattern,
                                                                                 patterId)
                                };
                    // The category text has each literal backslash-t pair removed, since the C#
                    // string "\\t" is two characters and not a tab.
                    var format = new[]
                               {
                                    FileConversionLogFormatter.FormatIndexedName(kind, qrCodeObject.ID),
                                    LmData.Properties.Resources.BarcodePatternCat.Replace("\\t", string.Empty)
                               };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, logData, format));
                    continue;
                }

                TwoDimCodePatternSetting target = null;
                string logKeyName = string.Empty;
                string logEntryKey = string.Empty;
                // Ids 0 to 4 select the margin, dark module, light module, alignment and finder
                // patterns, each with its own input-side label and object-side display name for
                // logging.
                if (0 == patterId)
                {
                    target = qrCodeObject.Margin;
                    logKeyName = Properties.Resources.ZLM_BarcodeMargin;
                    logEntryKey = PropertyNameHelper.GetDisplayName(() => qrCodeObject.MarginPatternCode);
                }
                else if (1 == patterId)
                {
                    target = qrCodeObject.DarkModule;
                    logKeyName = Properties.Resources.ZLM_BarcodeDarkModule;
                    logEntryKey = PropertyNameHelper.GetDisplayName(() => qrCodeObject.DarkModulePatternCode);
                }
                else if (2 == patterId)
                {
                    target = qrCodeObject.LightModule;
                    logKeyName = Properties.Resources.ZLM_BarcodeLightModule;
                    logEntryKey = PropertyNameHelper.GetDisplayName(() => qrCodeObject.LightModulePatternCode);
                }
                else if (3 == patterId)
                {
                    target = qrCodeObject.Alignment;
                    logKeyName = Properties.Resources.ZLM_BarcodeAlignment;
                    logEntryKey = PropertyNameHelper.GetDisplayName(() => qrCodeObject.AlignmentPatternCode);
                }
                else if (4 == patterId)
                {
                    target = qrCodeObject.Finder;
                    logKeyName = Properties.Resources.ZLM_BarcodeFinder;
                    logEntryKey = PropertyNameHelper.GetDisplayName(() => qrCodeObject.FinderPatternCode);
                }
                // An id that passed the QrCodePatternEntryIds check but is not 0 to 4 leaves
                // target null, and the whole pattern conversion stops with false.
                if (null == target)
                {
                    return false;
                }

                // A failure in ConvertTwoDimCodePattern stops with false; patterns converted by
                // earlier loop passes keep their new settings.
                if (false == ConvertTwoDimCodePattern(context, barcodeId, patterId, target, logKeyName, logEntryKey))
                {
                    return false;
                }
            }

            // The quiet-zone fill is derived only after the loop, so it sees the pattern settings
            // just converted; when the light module is disabled QuietZoneFillType is left
            // unchanged.
            var lightModuleEnabled = qrCodeObject.LightModuleEnabled;
            if (lightModuleEnabled)
            {
                // fill is true only when both the margin pattern and the dark module are disabled.
                var fill = !qrCodeObject.Margin.Enabled &&!qrCodeObject.DarkModuleEnabled;
                // Traced: margin and dark module both disabled gives None; if either one is
                // enabled the quiet zone is filled with the light module.
                qrCodeObject.QuietZoneFillType = fill ? TwoDimCodeQuietZoneFill.None : TwoDimCodeQuietZoneFill.LightModule;
            }
            return true;
        }
        #endregion //Barcode属性変換部

        #region overrideメソッド
        /// <summary>
        /// Fixed initialization rank 4 that this converter reports to the shared section-converter
        /// framework, independent of the input.
        /// </summary>
        internal override int? InitializationPriority
        {
            get { return 4; }
        }

        /// <summary>
        /// Fixed conversion rank 3, reported separately from the initialization rank so the two
        /// orderings can differ.
        /// </summary>
        internal override int? ConversionPriority
        {
            get { return 3; }
        }
        #endregion //overrideメソッド
    }
}
