namespace LmCore.Conversion.Nlm.Internals {
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// NLMの各定義を定義するクラスです。
    /// </summary>
    internal static class NlmFileDefinitions {

        /// <summary>
        /// CNTセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> CntSectionIds = Enumerable.Range(0, 4);

        /// <summary>
        /// LIMセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> LimSectionIds = Enumerable.Range(0, 4);

        /// <summary>
        /// SFTセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> SftSectionIds = Enumerable.Range(0, 4);

        /// <summary>
        /// 打刻期間エントリ番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> LotPeriodEntryIds = Enumerable.Range(0, 60);

        /// <summary>
        /// LAYERセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> LayerSectionIds = Enumerable.Range(0, 8);

        /// <summary>
        /// FIGUREセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> FigureSectionIds = Enumerable.Range(0, 32);

        /// <summary>
        /// BARセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> BarSectionIds = Enumerable.Range(0, 8);

        /// <summary>
        /// データマトリクスコードセクションのエントリ番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> DataMatrixPatternEntryIds = Enumerable.Range(0, 3);

        /// <summary>
        /// QRコードセクションのエントリ番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> QrCodePatternEntryIds = Enumerable.Range(0, 5);

        /// <summary>
        /// CADセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> CadSectionIds = Enumerable.Range(0, 16);

        /// <summary>
        /// 段差補正エントリ番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> StepAdjustEntryIds = Enumerable.Range(0, 100);

        /// <summary>
        /// 段差補正設定情報エントリの配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> StepAdjustSettingLength = Enumerable.Range(0, 5);

        /// <summary>
        /// MOJIセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> MojiSectionIds = Enumerable.Range(0, 60);

        /// <summary>
        /// POINT_RADセクションのセクション番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> PointRadSectionIds = Enumerable.Range(0, 16);

        /// <summary>
        /// POINT_RADセクションのエントリ番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> PointRadEntryIds = Enumerable.Range(0, 50);

        /// <summary>
        /// POINT_RADセクションのエントリの要素数を表します。
        /// </summary>
        internal static readonly IEnumerable<int> PointRadEntryLength = Enumerable.Range(0, 4);

        /// <summary>
        /// STRINGセクションのエントリ番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> StringEntryIds = Enumerable.Range(0, 50);

        /// <summary>
        /// CLMファイルの文字列エントリ番号の配列を表します。
        /// </summary>
        internal static readonly IEnumerable<int> ClmStringEntryIds = Enumerable.Range(0, 10);

        /// <summary>
        /// 外部オフセットリストの要素数を表します。
        /// </summary>
        internal static readonly IEnumerable<int> ExternalOffsetListLength = Enumerable.Range(0, 3);

        /// <summary>
        /// 外部DXF Font IDを表します。
        /// </summary>
        internal static readonly IEnumerable<int> DxfFontIds = Enumerable.Range(0, 2);
    }
}
