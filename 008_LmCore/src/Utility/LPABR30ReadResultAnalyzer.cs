/*
 * Parses the raw reply of a read into typed results. GetLPABR30DecodeDataList decodes the bytes
 * and cuts out up to ten length-prefixed barcode payloads marked by (SLN:n) headers. It returns
 * those payloads as a list together with the remaining tag text, and the other public methods all
 * start with that split. The tag text holds entries shaped (TAG:value), which the private Match
 * helpers search with regular expressions. When a tag repeats, an index selects its n-th
 * occurrence. Missing numeric tags come back as -1 and missing text as an empty string, while an
 * index past the matches that do exist throws.
 */
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 読み取り結果解析クラスです。
    /// </summary>
    public class LPABR30ReadResultAnalyzer
    {
        /// <summary>
        /// 全受動読み取り結果数を取得します。
        /// </summary>
        /// <param name="rawData">受動読み取り結果</param>
        /// <returns>受動読み取り結果</returns>
        public static int GetLPABR30ReadResultCount(byte[] rawData)
        {
            string tagData;
            var decodeDataList = GetLPABR30DecodeDataList(rawData, out tagData);
            if (decodeDataList == null || tagData == null)
            {
                return 0;
            }
            // Counts every occurrence of the letters SNO in the tag text, in any form. Payloads
            // were already removed by the split, so barcode content cannot add to the count. Null
            // or empty input gives 0.
            return GetMatchCount(tagData, "SNO");
        }

        /// <summary>
        /// LPABR3.0 読み取り時点の露光設定情報を取得します。
        /// </summary>
        /// <param name="rawData">読み取り結果</param>
        /// <param name="index">インデックス</param>
        /// <returns>読み取り時点の露光設定情報</returns>
        public static LPABR30ReadInfo GetLPABR30ReadInfo(byte[] rawData, int index)
        {
            // Missing input yields an object showing no-data everywhere rather than null.
            if (rawData == null)
            {
                return new LPABR30ReadInfo();
            }

            // バーコードデータ、タググループに分けて取得
            string tagData;
            var decodeDataList = GetLPABR30DecodeDataList(rawData, out tagData);
            if (decodeDataList == null || tagData == null)
            {
                return new LPABR30ReadInfo();
            }

            // テーブル番号(テーブル)
            int tableNumber = GetMatchNumber(tagData, "TBL");
            // シンボル種類(シンボル)
            string symbol = GetMatchText(tagData, "SID");
            // SID selects the symbol name by its second character, but only when the value has at
            // least three characters. A shorter non-empty value falls to default and shows Others,
            // '-' keeps no-data, and an absent SID also keeps no-data. Example: a value xQy picks
            // QR code.
            string strSymbol = Resources.RES_LPABR30NoData;
            if (!String.IsNullOrEmpty(symbol))
            {
                switch (symbol.Length < 3 ? '\0' : symbol.ToCharArray()[1])
                {
                    case '-':
                        break;
                    case 'A':   // Code39
                        strSymbol = Resources.RES_LPABR30SymbolKindCode39;
                        break;
                    case 'C':   // Code128
                        strSymbol = Resources.RES_LPABR30SymbolKindCode128;
                        break;
                    case 'd':   // DataMatrix
                        strSymbol = Resources.RES_LPABR30SymbolKindDataMatrix;
                        break;
                    case 'E':   // EAN/UPC
                        strSymbol = Resources.RES_LPABR30SymbolKindEANUPC;
                        break;
                    case 'e':   // GS1データバー
                        strSymbol = Resources.RES_LPABR30SymbolKindGS1Databar;
                        break;
                    case 'F':   // CodaBar
                        strSymbol = Resources.RES_LPABR30SymbolKindCodabar;
                        break;
                    case 'G':   // Code93
                        strSymbol = Resources.RES_LPABR30SymbolKindCode93;
                        break;
                    case 'I':   // ITF
                        strSymbol = Resources.RES_LPABR30SymbolKindInterleaved2of5;
                        break;
                    case 'L':   // PDF417
                        strSymbol = Resources.RES_LPABR30SymbolKindPDF417;
                        break;
                    case 'Q':   // QRコード
                        strSymbol = Resources.RES_LPABR30SymbolKindQRCode;
                        break;
                    case 'q':   // MicroQR
                        strSymbol = Resources.RES_LPABR30SymbolKindMicroQR;
                        break;
                    case 'z':   // その他
                        strSymbol = Resources.RES_LPABR30SymbolKindOthers;
                        break;
                    default:
                        strSymbol = Resources.RES_LPABR30SymbolKindOthers;
                        break;
                }
            }

            // モジュール数(セルＸ,セルＹ)
            int cellCountX = 0;
            int cellCountY = 0;
            // An absent or malformed MNM leaves both counts at 0, and because SetCellCount is
            // still called, the display shows (0, 0) rather than no-data; the same holds for SSZ
            // and MSZ below.
            string[] moduleSplit = GetMatchText(tagData, "MNM").Split(',');
            if (moduleSplit.Length == 2)
            {
                int.TryParse(moduleSplit[0], out cellCountX);
                int.TryParse(moduleSplit[1], out cellCountY);
            }

            // シンボル寸法(シンボルＸ,シンボルＹ)
            int codeSizeX = 0;
            int codeSizeY = 0;
            string[] sizeSplit = GetMatchText(tagData, "SSZ").Split(',');
            if (sizeSplit.Length == 2)
            {
                int.TryParse(sizeSplit[0], out codeSizeX);
                int.TryParse(sizeSplit[1], out codeSizeY);
            }

            // モジュール寸法(モジュールＸ,モジュールＹ)
            double cellSizeX = 0;
            double cellSizeY = 0;
            string[] cellSplit = GetMatchText(tagData, "MSZ").Split(',');
            if (cellSplit.Length == 2)
            {
                // double.TryParse uses the current culture here, so the decimal separator accepted
                // in MSZ follows the machine's settings.
                double.TryParse(cellSplit[0], out cellSizeX);
                double.TryParse(cellSplit[1], out cellSizeY);
            }

            // 判定レベル(判定レベル)
            string idle = "C";
            int level = GetMatchNumber(tagData, "DEM");
            switch (level)
            {
                case 0:
                    idle = "C";
                    break;
                case 1:
                    idle = "B";
                    break;
                case 2:
                    idle = "A";
                    break;
            }

            // Table numbers outside 1 to 16, including -1 for a missing TBL, show no-data.
            var info = new LPABR30ReadInfo
            {
                TableNumber = tableNumber >= 1 && tableNumber <= 16 ? tableNumber.ToString() : Resources.RES_LPABR30NoData,
                Symbol = strSymbol,
                TuningGrade = idle,
            };
            info.SetCellCount(cellCountX, cellCountY);
            info.SetCodeSize(codeSizeX, codeSizeY);
            info.SetCellSize(cellSizeX, cellSizeY);

            return info;
        }

        /// <summary>
        /// LPABR3.0 読み取り結果から指定されたインデックスで値を取得します。
        /// </summary>
        /// <param name="rawData">読み取り結果</param>
        /// <param name="index">インデックス</param>
        public static LPABR30ReadResult GetLPABR30ReadResult(byte[] rawData, int index)
        {
            if (rawData == null || rawData.Length == 0)
            {
                return null;
            }
            // バーコードデータ、タググループに分けて取得
            string tagData;
            var decodeDataList = GetLPABR30DecodeDataList(rawData, out tagData);
            if (decodeDataList == null || tagData == null)
            {
                return null;
            }

            // 結果数の取得
            int count = GetMatchCount(tagData, "SNO");
            // With no SNO text at all, no (SNO:n) entry can match either, so GetMatchNumber
            // returns -1 and the method returns null; with at least one SNO it continues.
            if (count <= 0 && GetMatchNumber(tagData, "SNO", index) < 0)
            {
                return null;
            }

            // デコードの実行にかかった時間(RTM)を取得
            int runTime = GetMatchNumber(tagData, "RTM");
            // 読み取り結果数(CNT)を取得
            int total = GetMatchNumber(tagData, "CNT");

            // 切り出して取得
            int startIndex = GetMatchIndex(tagData, "SNO", index) - 1;
            // The block for this result runs from the '(' just before the index-th SNO to the ')'
            // closing the index-th SPG. GetMatchIndex points at the S of SPG, and the 5 added
            // covers SPG, its colon and the closing parenthesis. Example: SNO at 40 and SPG at 100
            // with value 3,4 give start 39 and end 108, so the slice covers characters 39 to 107.
            string entry = GetMatchText(tagData, "SPG", index);
            int endIndex = GetMatchIndex(tagData, "SPG", index) + 5 + entry.Length;
            if (startIndex < 0 && endIndex < 0)
            {
                return null;
            }
            // PQR and SPG are looked up only inside this slice, so their first match is this
            // result's own entry.
            string singleData = tagData.Substring(startIndex, endIndex - startIndex);

            // Throws if index is not below the number of payloads cut out by the split.
            string data = decodeDataList[index];                // デコードデータ(待避)
            int overall = 0;        // 総合評価値(OVA)
            int con = 0;            // コントラスト評価値(CON)
            int mod = 0;            // モジュレーション評価値(MOD)
            int fpd = 0;            // 固定パターン損傷評価値(FPD)
            int dec = 0;            // 復号化可否評価値(DEC)
            int anu = 0;            // 規定外構成要素評価値(ANU)
            int gnu = 0;            // 製造者専用の評価値評価値(GNU)
            int uec = 0;            // 受動読み取り時の評価値(UEC)

            string[] paragenetic = GetMatchText(singleData, "PQR").Split(',');
            // Exactly eight values are required; otherwise all eight grades stay 0.
            if (paragenetic.Length == 8)
            {
                int.TryParse(paragenetic[0], out overall);
                int.TryParse(paragenetic[1], out con);
                int.TryParse(paragenetic[2], out mod);
                int.TryParse(paragenetic[3], out fpd);
                int.TryParse(paragenetic[4], out dec);
                int.TryParse(paragenetic[5], out anu);
                int.TryParse(paragenetic[6], out gnu);
                int.TryParse(paragenetic[7], out uec);
            }

            int patternX = 0;       // 傾きのＸ値
            int patternY = 0;       // 傾きのＹ値
            string[] pattern = GetMatchText(singleData, "SPG").Split(',');
            if (pattern.Length == 2)
            {
                int.TryParse(pattern[0], out patternX);
                int.TryParse(pattern[1], out patternY);
            }

            // DecodeTime uses runTime read from the whole tag text, not from the slice, so every
            // index gets the same value.
            return new LPABR30ReadResult
            {
                Data = data,
                Overall = overall,
                CON = con,
                MOD = mod,
                FPD = fpd,
                DEC = dec,
                ANU = anu,
                GNU = gnu,
                UEC = uec,
                PGX = patternX,
                PGY = patternY,
                DecodeTime = runTime
            };
        }

        /// <summary>
        /// LPABR3.0 読み取り判定値を取得します。
        /// </summary>
        /// <param name="rawData">判定値</param>
        /// <param name="index">インデックス</param>
        public static LPABR30ReadTestValue GetLPABR30ReadTestValue(byte[] rawData, int index)
        {
            if (rawData == null)
            {
                return null;
            }

            // バーコードデータ、タググループに分けて取得
            string tagData;
            var decodeDataList = GetLPABR30DecodeDataList(rawData, out tagData);
            if (decodeDataList == null || tagData == null)
            {
                return null;
            }

            // デコードの実行にかかった時間(RTM)を取得
            int time = GetMatchNumber(tagData, "RTM");
            // 読み取り結果数(CNT)を取得
            int repeat = GetMatchNumber(tagData, "CNT");
            // 読み取りに失敗したとき
            int quality = GetMatchNumber(tagData, "UEC", index);

            // Quality comes from the index-th (UEC:n) entry and is -1 when there is none. A read
            // counts as successful only when the split produced a non-empty payload at this index;
            // only then is the index-th DEM read, otherwise grade stays 0.
            bool isSuccess = false;
            int grade = 0;
            if (decodeDataList != null && index < decodeDataList.Count && !String.IsNullOrEmpty(decodeDataList[index]))
            {
                isSuccess = true;
                // 判定値(DEM)を取得
                grade = GetMatchNumber(tagData, "DEM", index);
            }

            // The argument order puts the CNT count into the value's Contrast slot and UEC into
            // Quality.
            return new LPABR30ReadTestValue(isSuccess, time, grade, repeat, quality);
        }

        /// <summary>
        /// LPABR3.0 バーコードデータ、タググループに分けて取得
        /// </summary>
        /// <param name="rawData">読み取り結果</param>
        /// <param name="tagData">バーコードデータ</param>
        /// <returns>タググループ</returns>
        public static List<string> GetLPABR30DecodeDataList(byte[] rawData, out string tagData)
        {
            if (rawData == null || rawData.Length == 0)
            {
                tagData = null;
                return null;
            }
            var decodelist = new List<string>();
            // Character positions found in str are later used as byte offsets into rawData, which
            // matches only while the ASCII decoding yields one character per byte.
            var str = EncodingBox.ASCII.GetString(rawData);
            var tag = new StringBuilder();
            var index = str.IndexOf("(SLN:");
            var number = 1;
            var offset = 0;
            // A marker at position 0 is not treated as a header because the test is index > 0. At
            // most ten payloads (0xa) are cut out, and anything after that stays in the tag text.
            while (index > 0 && number <= 0xa)
            {
                // The header is taken as the 11 characters starting at the marker, and everything
                // up to the payload goes to the tag text. Example: a marker at 3 with an SLN
                // length of 3 gives headLength 14, a payload of bytes 14 to 16 past the running
                // offset, and str advancing by 17.
                var headLength = index + 11;
                tag.Append(str.Substring(0, headLength));
                // The first (SLN:digits) in the remaining string gives the payload length in
                // bytes.
                var bcLen = GetMatchNumber(str, "SLN", 0);
                // Read from rawData rather than str so the payload bytes are decoded as Shift-JIS;
                // offset maps a position in the shortened str back to one in rawData.
                decodelist.Add(EncodingBox.SJIS.GetString(rawData, headLength + offset, bcLen));
                str = str.Substring(headLength + bcLen);
                offset += headLength + bcLen;
                index = str.IndexOf("(SLN:");
                number++;
            }
            // The returned tag text is all headers plus the tail after the last payload, with the
            // payload bytes left out.
            tagData = tag.Append(str).ToString() ?? string.Empty;
            return decodelist;
        }

        /// <summary>
        /// 所定タグの書式に合致した文字列を戻します。
        /// </summary>
        /// <param name="data">入力文字列</param>
        /// <param name="tag">タグ</param>
        /// <param name="index">インデックス</param>
        /// <returns>タグ文字列</returns>
        static string GetMatchText(string data, string tag, int index = 0)
        {
            // 下記形式抽出
            // (TAG:XXXXXXXXXX)

            var match = Regex.Matches(data, @"\(" + tag + @":.*?\)");
            string matchText = string.Empty;
            if (match != null && match.Count > 0)
            {
                // The lazy pattern ends the value at its first ')'. With no match the result is
                // empty; with matches, an index at or past their count throws
                // ArgumentOutOfRangeException.
                matchText = match[index].Value.Replace("(" + tag + ":", "").Replace(")", "");
            }

            return matchText;
        }

        /// <summary>
        /// 所定タグの書式に合致した数値を戻します。
        /// </summary>
        /// <param name="data">入力文字列</param>
        /// <param name="tag">タグ</param>
        /// <param name="index">インデックス</param>
        /// <returns>タグ数値</returns>
        static int GetMatchNumber(string data, string tag, int index = 0)
        {
            // 下記形式限定
            // (TAG:XXXXXXXXXX)

            var match = Regex.Matches(data, @"\(" + tag + @":[0-9]+\)");
            // -1 marks an absent tag. A value with anything but digits does not match at all and
            // so also gives -1: (DEM:2) gives 2, but (DEM:x) gives -1.
            var matchValue = -1;
            if (match != null && match.Count > 0)
            {
                // A digit run too large for int fails TryParse and yields 0, not -1.
                int.TryParse(match[index].Value.Replace("(" + tag + ":", "").Replace(")", ""), out matchValue);
            }

            return matchValue;
        }

        /// <summary>
        /// 所定タグの一致数を戻します。
        /// </summary>
        /// <param name="data">入力文字列</param>
        /// <param name="tag">タグ</param>
        /// <returns>出現数</returns>
        static int GetMatchCount(string data, string tag)
        {
            // The tag is used as a bare pattern, so any occurrence of its letters counts, not only
            // (TAG: entries.
            var match = Regex.Matches(data, tag);
            if (match == null)
            {
                return -1;
            }
            return match.Count;
        }

        /// <summary>
        /// 所定タグの書式に合致した文字列のインデックスを戻します。
        /// </summary>
        /// <param name="data">入力文字列</param>
        /// <param name="tag">タグ</param>
        /// <param name="index">検索範囲</param>
        /// <returns>先頭位置</returns>
        static int GetMatchIndex(string data, string tag, int index = 0)
        {
            var match = Regex.Matches(data, tag);
            if (match == null || match.Count <= 0)
            {
                return -1;
            }
            // Position of the first tag letter, not of the '(' before it; GetLPABR30ReadResult
            // adjusts for that.
            return match[index].Index;
        }
    }
}
