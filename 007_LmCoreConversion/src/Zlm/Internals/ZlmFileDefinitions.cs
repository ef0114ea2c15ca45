using System.Collections.Generic;
using System.Linq;

namespace LmCore.Conversion.Zlm.Internals
{
    /// <summary>
    /// ZLM用形式ファイルの形式を定義します。
    /// </summary>
    internal static class ZlmFileDefinitions
    {
        #region CNT形式ファイルコンバータ

        /// <summary>
        /// CNT形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> CntSectionIds = Enumerable.Range(0, 4);

        #endregion

        #region LIM形式ファイルコンバータ

        /// <summary>
        /// LIM形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LimSectionIds = Enumerable.Range(0, 4);

        #endregion

        #region SFT形式ファイルコンバータ

        /// <summary>
        /// SFT形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> SftSectionIds = Enumerable.Range(0, 4);

        #endregion

        #region LAYER形式ファイルコンバータ

        /// <summary>
        /// LAYER形式ファイルコンバータのロットデータのIdの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LotPeriodEntryIds = Enumerable.Range(0, 60);

        /// <summary>
        /// LAYER形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LayerSectionIds = Enumerable.Range(0, 16);

        /// <summary>
        /// LAYER形式ファイルコンバータのIdの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LayerElementIds = Enumerable.Range(0, 32);

        /// <summary>
        /// LAYER形式ファイルコンバータの再配置マークのID値の列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LayerLineElementLength = Enumerable.Range(0, 6);

        /// <summary>
        /// LAYER形式ファイルコンバータの再配置円のID値の列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LayerCircleElementLength = Enumerable.Range(0, 5);

        /// <summary>
        /// LAYER形式ファイルコンバータの再配置中心線付き円のID値の列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LayerArcElementLength = Enumerable.Range(0, 9);

        #endregion

        #region BAR形式ファイルコンバータ

        /// <summary>
        /// BAR形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> BarSectionIds = Enumerable.Range(0, 16);

        /// <summary>
        /// BAR形式ファイルコンバータのDataMatrixパターンエントリのIdの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> DataMatrixPatternEntryIds = Enumerable.Range(0, 4);

        /// <summary>
        /// BAR形式ファイルコンバータのQRCodeパターンエントリのIdの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> QrCodePatternEntryIds = Enumerable.Range(0, 5);

        #endregion

        #region CAD形式ファイルコンバータ

        /// <summary>
        /// CAD形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> CadSectionIds = Enumerable.Range(0, 100);

        /// <summary>
        /// CAD形式ファイルコンバータのIdの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> StepAdjustEntryIds = Enumerable.Range(0, 20 * 20);

        /// <summary>
        /// CAD形式ファイルコンバータのIdの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> StepAdjustSettingLength = Enumerable.Range(0, 7);

        #endregion

        #region MOJI形式ファイルコンバータ

        /// <summary>
        /// MOJI形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> MojiSectionIds = Enumerable.Range(0, 99);

        #endregion

        #region POINTR形式ファイルコンバータ

        /// <summary>
        /// POINTR形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> PointRadSectionIds = Enumerable.Range(0, 16);

        /// <summary>
        /// POINTR形式ファイルコンバータのエントリIdの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> PointRadEntryIds = Enumerable.Range(0, 50);

        /// <summary>
        /// POINTR形式ファイルコンバータのエントリのデータ長の列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> PointRadEntryLength = Enumerable.Range(0, 4);

        #endregion

        #region STRING形式ファイルコンバータ

        /// <summary>
        /// String形式ファイルコンバータのセクションidの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> StringEntryIds = Enumerable.Range(0, 99);

        /// <summary>
        /// String形式ファイルコンバータのオプション情報のデータ長の列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> ExternalOffsetListLength = Enumerable.Range(0, 3);

        #endregion

        #region SET形式ファイルコンバータ

        /// <summary>
        /// SET形式ファイルコンバータのDXFフォントのIDの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> DxfFontIds = Enumerable.Range(0, 10);

        /// <summary>
        /// SET形式ファイルコンバータのレイヤのIDの列挙値です。
        /// </summary>
        internal static readonly IEnumerable<int> LayerIds = Enumerable.Range(0, 16);

        #endregion

        #region SFT lot weekdays

        /// <summary>
        /// Weekday value of a lot period whose entry is absent (LotDayOfWeekType.None).
        /// </summary>
        internal const int LotDayOfWeekUndefined = 7;

        #endregion

        #region BAR models

        /// <summary>
        /// Barcode model numbers (entry M) and sub types (entry T) of a BAR section. The GS1
        /// family numbers are a base plus a kind: base 4 alone, 48 with CC-A, 64 with CC-B and
        /// 80 with CC-C; kind 0 JAN/UPC, 1 RSS-14, 2 RSS-14 truncated, 3 RSS-14 expanded and
        /// 4 UCC/EAN-128.
        /// </summary>
        internal static class Bar
        {
            internal enum Model
            {
                Itf01 = 0,
                Itf14 = 1,
                JanUpcA01 = 4,
                Rss14A01 = 5,
                Rss14A02 = 6,
                Rss14B01 = 7,
                UccEan128A01 = 8,
                Code128A01 = 9,
                Code128B01 = 10,
                Code128C01 = 11,
                Qr00 = 16,
                Qr01 = 17,
                Qr02 = 18,
                JanUpcCCA01 = 48,
                Rss14CCA00 = 49,
                Rss14CCA01 = 50,
                Rss14CCA02 = 51,
                UccEan128CCA08 = 52,
                JanUpcCCB01 = 64,
                Rss14CCB00 = 65,
                Rss14CCB01 = 66,
                Rss14CCB02 = 67,
                UccEan128CCB084 = 68,
                UccEan128CCC01 = 84,
            }

            internal enum Subtype
            {
                Rss14OmniAndTruncated = 0,
                Rss14Stacked = 1,
                Rss14StackedOmni = 2,
                Rss14Expanded = 0,
                Rss14ExpandedStacked = 1,
                Rss14Limited = 0,
                QrCodeSqrc = 0,
                QrCodeIqrc = 0,
                JanUpcCCA = 0,
                JanUpcCCB = 0,
                UccEan128CCA = 0,
                UccEan128CCB = 0,
                UccEan128CCC = 0,
            }
        }

        #endregion
    }
}
