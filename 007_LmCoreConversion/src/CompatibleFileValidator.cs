/*
 * Holds the range and membership checks the compatibility converters use to decide whether an
 * imported value can be kept. Each method takes one value and returns true only when it passes.
 * The attribute-based checks read DataAnnotations attributes from a PropertyDescriptor and return
 * false both when the attribute is missing and when its validation throws. The composite row
 * checks pick one of six fixed allowed-value lists by a model number and, for EAN, by the length
 * of the symbol's data.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using LmCore.Conversion.Utilities;
using LmCore.MarkingData;
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.Conversion
{
    /// <summary>
    /// 下位互換向けのバリデータクラスを表す。
    /// </summary>
    class CompatibleFileValidator
    {
        /// <summary>
        /// These are the highest accepted versions per symbol kind in IsValidBarcodeVersion. The
        /// constants also appear as literal members of the candidate lists in
        /// IsValidSymbolCharacters and IsValidCompositeColumns, so changing them changes those
        /// lists too.
        /// </summary>
        private const int MAX_QR1_VER = 14;  
        private const int MAX_QR2_VER = 22;
        private const int MAX_MQR_VER = 4;

        /// <summary>
        /// 負担率対象の列か判定。
        /// </summary>
        private readonly List<int> enableCompositRowsFrom3Columns_CCA = new List<int> { 4, 5, 6, 7, 8 };

        /// <summary>
        /// 負担率対象の列か判定。
        /// </summary>
        private readonly List<int> enableCompositRowsFrom2Columns_CCA = new List<int> { 5, 6, 7, 8, 9, 10, 12 };

        /// <summary>
        /// 負担率対象の列か判定。
        /// </summary>
        private readonly List<int> enableCompositRowsFrom4Columns_CCA = new List<int> { 3, 4, 5, 6, 7 };

        /// <summary>
        /// 負担率対象の列か判定。
        /// </summary>
        private readonly List<int> enableCompositRowsFrom2Columns_CCB = new List<int> { 17, 20, 23, 26 };

        /// <summary>
        /// 負担率対象の列か判定。
        /// </summary>
        private readonly List<int> enableCompositRowsFrom3Columns_CCB = new List<int> { 15, 20, 26, 32, 38, 44 };

        /// <summary>
        /// 負担率対象の列か判定。
        /// </summary>
        private readonly List<int> enableCompositRowsFrom4Columns_CCB = new List<int> { 10, 12, 15, 20, 26, 32, 38, 44 };

        /// <summary>
        /// DataAnontationを確認し、PropertyDiscriptorのそれに応じて値が有効かを判定する。
        /// </summary>
        /// <param name="pd">プロパティディスクリプタ。</param>
        /// <param name="value">値。</param>
        /// <returns>所定条件下で有効 = true, otherwise false。</returns>
        internal bool IsInRange(PropertyDescriptor pd, int value)
        {
            // Starts as false, so a property without a ShiftableRangeAttribute is reported as out
            // of range.
            var isInRange = false;

            var attrib = CustomAttributeHelper.GetAttributeFrom<ShiftableRangeAttribute>(pd);
            if (attrib != null)
            {
                // Any exception from the attribute's check counts as out of range instead of
                // propagating to the converter.
                try
                {
                    isInRange = attrib.IsValid(value);
                }
                catch
                {
                    isInRange = false;
                }
            }

            return isInRange;
        }

        /// <summary>
        /// DataAnontationを確認し、PropertyDiscriptorのそれに応じて値が有効かを判定する。
        /// </summary>
        /// <param name="pd">プロパティディスクリプタ。</param>
        /// <param name="value">値。</param>
        /// <param name="isSubstring">変換を行って文字を削減して保存するか否か。</param>
        /// <returns>所定条件下で有効 = true, otherwise false。</returns>
        internal bool IsValidStringLength(PropertyDescriptor pd, ref string value, bool isSubstring = false)
        {
            var isValid = false;

            StringLengthAttribute attrib = CustomAttributeHelper.GetAttributeFrom<StringLengthAttribute>(pd);
            if (attrib != null)
            {
                // A validation exception is treated as an invalid length.
                try
                {
                    isValid = attrib.IsValid(value);
                }
                catch
                {
                    isValid = false;
                }

                // Truncation happens only when the caller asked for it and the value is too long;
                // a value that fails because it is shorter than the minimum is left unchanged. The
                // return value still reports the original failure: with MaximumLength 10 and a
                // 12-character value, the caller gets false and the first 10 characters back.
                if (!isValid && isSubstring && value.Length > attrib.MaximumLength)
                {
                    // 切り捨て値を算出
                    value = value.Substring(0, attrib.MaximumLength);
                }
            }

            return isValid;
        }

        /// <summary>
        /// 値が真偽値に相当するか(0もしくは1)を判定する。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>適合する = 真。otherwise 偽。</returns>
        internal bool IsBoolean(int value)
        {
            // Only 0 and 1 pass; for example, 2 or -1 return false.
            return (value == 0 || value == 1) ? true : false;
        }

        /// <summary>
        /// 値が列挙型の定義済みの値か判定。
        /// </summary>
        /// <typeparam name="T">列挙型名</typeparam>
        /// <param name="type">列挙型</param>
        /// <param name="value">その他の値</param>
        internal bool IsEnumDefined<T>(System.Type type, T value)
        {
            // A type that is not an enum returns false before Enum.IsDefined is reached.
            return type.IsEnum && System.Enum.IsDefined(type, value);
        }


        /// <summary>
        /// modelの情報から、検査するバージョンの最大値を設定
        /// </summary>
        internal bool IsValidBarcodeVersion(int value, QRCodeObject qr)
        {
            int min = 0;
            int max;

            // 二次元コードの種類で最大値を決定する。
            if (qr.Kind == BarcodeKind.MicroQRCode)
            {
                max = MAX_MQR_VER;
            }
            else if (qr.Model == QRModel.Model1)
            {
                max = MAX_QR1_VER;
            }
            else
            {
                max = MAX_QR2_VER;
            }

            // Both bounds are inclusive, and 0 is accepted.
            return (((min <= value) && value <= max)) ? true : false;
        }

        /// <summary>
        /// 値が「構成桁数」として妥当か判定。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>適合する = 真。otherwise 偽。</returns>
        internal bool IsValidSymbolCharacters(int value)
        {
            // The accepted values are the even numbers 2 through 20.
            List<int> candidateList = new List<int>() {
                2, 4, 6, 8, 10, 12, MAX_QR1_VER, 16, 18, 20
            };
            return candidateList.Contains(value);
        }

        /// <summary>
        /// 値が「構成列数」として妥当か判定。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>適合する = 真。otherwise 偽。</returns>
        internal bool IsValidCompositeColumns(int value)
        {
            // The list covers every integer from 0 through 30 inclusive.
            List<int> candidateList = new List<int>() {
                0, 1, 2, 3, 4, 5, 6, 7, 8,
                9, 10, 11, 12, 13, MAX_QR1_VER, 15, 16, 17, 18, 19, 
                20, 21, MAX_QR2_VER, 23, 24, 25, 26, 27, 28, 29, 30
            };
            return candidateList.Contains(value);
        }

        /// <summary>
        /// 値が「誤り訂正レベル」として妥当か判定。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>適合する = 真。otherwise 偽。</returns>
        internal bool IsValidErrorCorrectionLevel(int value)
        {
            // Accepts 0 through 9 inclusive.
            List<int> candidateList = new List<int>() {
                0, 1, 2, 3, 4, 5, 6, 7, 8, 9
            };
            return candidateList.Contains(value);
        }

        /// <summary>
        /// 負担率設定が有効か否かを判定する、EANシンボルの場合。
        /// </summary>
        /// <param name="eanCodeObject">バーコードオブジェクト</param>
        /// <param name="cr">負担率の値。</param>
        /// <param name="modelNo">機種世代番号。</param>
        /// <returns>設定可能 = true, otherwise false;</returns>
        internal bool EnabledCompositRowsEAN(EANCodeObject eanCodeObject, int cr, int modelNo)
        {
            // Any model number without a case, and any data length other than 6, 7, 11 or 12 under
            // the length-dependent cases, leaves the result false.
            bool isEnabled = false;

            // CCA:3 EAN-8,JAN-8 + CCB:2, CCB:3
            // CCA:2 EAN-8,JAN-8 + CCB:1
            // CCA:4 EAN-13,JAN-13, ijan:12桁 + CCB:2, CCB:4
            // CCA:2 EAN-13,JAN-13 + CCB:1
            // GS1-128:3 CCA + CCB:2 GS1-128:4 CCA + CCB:3

            int eanDataLength = eanCodeObject.Data.Length;
            // Cases 68 and 52 use a fixed four-column list whatever the data length. Cases 64 and
            // 48 choose the list by the length of the symbol's data: 6 selects the two-column
            // list, 7 the three-column list, and 11 or 12 the four-column list. Example: model 48
            // with data length 7 and cr 6 finds 6 in {4, 5, 6, 7, 8} and returns true, while cr 9
            // returns false.
            switch (modelNo)
            {
                case 68: // CCB
                    isEnabled = enableCompositRowsFrom4Columns_CCB.Contains(cr);
                    break;

                case 52: // CCA
                    isEnabled = enableCompositRowsFrom4Columns_CCA.Contains(cr);
                    break;

                case 64: // CCB
                    if (eanDataLength == 6)
                    {
                        isEnabled = enableCompositRowsFrom2Columns_CCB.Contains(cr);
                    }
                    else if (eanDataLength == 11 || eanDataLength == 12)
                    {
                        isEnabled = enableCompositRowsFrom4Columns_CCB.Contains(cr);
                    }
                    else if (eanDataLength == 7)
                    {
                        isEnabled = enableCompositRowsFrom3Columns_CCB.Contains(cr);
                    }
                    break;

                case 48: // CCA
                    if (eanDataLength == 6)
                    {
                        isEnabled = enableCompositRowsFrom2Columns_CCA.Contains(cr);
                    }
                    else if (eanDataLength == 11 || eanDataLength == 12)
                    {
                        isEnabled = enableCompositRowsFrom4Columns_CCA.Contains(cr);
                    }
                    else if (eanCodeObject.Data.Length == 7)
                    {
                        isEnabled = enableCompositRowsFrom3Columns_CCA.Contains(cr);
                    }
                    break;

                case 84: // CCB
                    var cr_min = Constants.Default.CompositeRowsMin;
                    var cr_max = Constants.Default.CompositeRowsMax;
                    // Case 84 uses no list; any cr between the configured minimum and maximum,
                    // both inclusive, is enabled.
                    if ((cr_min <= cr) && (cr <= cr_max))
                    {
                        isEnabled = true;
                    }
                    break;
            }

            return isEnabled;
        }

        /// <summary>
        /// 負担率設定が有効か否かを判定する、GS1128シンボルの場合。
        /// </summary>
        /// <param name="cr">負担率の値。</param>
        /// <param name="modelNo">機種世代番号。</param>
        /// <param name="type">GS1-128タイプ。</param>
        /// <returns>設定可能 = true, otherwise false;</returns>
        internal bool EnabledCompositRowsGS1(int cr, int modelNo, int type)
        {
            var isEnabled = false;

            // Cases 65 and 49 choose the list by type: 0 selects the four-column list, 1 or 2 the
            // two-column list, and any other type leaves the result false. The remaining cases
            // ignore type, and any model number not listed returns false.
            switch(modelNo)
            {
                case 65:
                    switch(type)
                    {
                        case 0:
                            isEnabled = enableCompositRowsFrom4Columns_CCB.Contains(cr);
                            break;
                        case 1:
                        case 2:
                            isEnabled = enableCompositRowsFrom2Columns_CCB.Contains(cr);
                            break;
                    }
                    break;

                case 49:
                    switch (type)
                    {
                        case 0:
                            isEnabled = enableCompositRowsFrom4Columns_CCA.Contains(cr);
                            break;
                        case 1:
                        case 2:
                            isEnabled = enableCompositRowsFrom2Columns_CCA.Contains(cr);
                            break;
                    }
                    break;

                case 66:
                    isEnabled = enableCompositRowsFrom3Columns_CCB.Contains(cr);
                    break;

                case 50:
                    isEnabled = enableCompositRowsFrom3Columns_CCA.Contains(cr);
                    break;

                case 67:
                    isEnabled = enableCompositRowsFrom4Columns_CCB.Contains(cr);
                    break;

                case 51:
                    isEnabled = enableCompositRowsFrom4Columns_CCA.Contains(cr);
                    break;
            }

            return isEnabled;
        }
    }
}
