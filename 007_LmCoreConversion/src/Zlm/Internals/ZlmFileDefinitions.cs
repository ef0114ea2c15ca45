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
    }
}
