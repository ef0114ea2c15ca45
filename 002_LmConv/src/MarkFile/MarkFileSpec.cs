namespace LmConv.MarkFile
{
    /// <summary>
    /// マーキングファイル（LMF）の仕様値です。
    /// </summary>
    public static class MarkFileSpec
    {
        /// <summary>
        /// 書き込むファイルの版数です。読み込み側が版数で判定する項目（最大 3200）をすべて含みます。
        /// </summary>
        public const int FILE_VERSION = 3200;

        /// <summary>
        /// マーキングファイルのファイルタイプ（<see cref="LmCore.LmFileType.MarkingFile"/>）です。
        /// </summary>
        internal const ushort FILE_TYPE = 2;

        /// <summary>
        /// 共通設定ファイルのファイルタイプ（<see cref="LmCore.LmFileType.CommonFile"/>）です。
        /// </summary>
        internal const ushort COMMON_FILE_TYPE = 1;

        /// <summary>
        /// 要素を並べるプライマリエントリの種別です。
        /// </summary>
        internal const ushort PRIM_TYPE_DATA = 0x1002;

        /// <summary>
        /// 1つの文字列要素に収めるテキストデータの最大文字数です。超えた分は Appendix 要素に入ります。
        /// </summary>
        internal const int MaxLengthOfTextData = 1000;

        /// <summary>
        /// 1つの文字列要素に収めるバーコードデータの最大文字数です。超えた分は Appendix 要素に入ります。
        /// </summary>
        internal const int MaxLengthOfBarcodeData = 1000;

        /// <summary>
        /// 1つの文字列要素に収める TrueType テキストの最大文字数です。超えた分は Appendix 要素に入ります。
        /// </summary>
        internal const int MaxLengthOfTrueTypeText = 1000;

        /// <summary>
        /// ロット期間要素に収める文字列の最大文字数です。
        /// </summary>
        internal const int MaxLengthOfLotText = 32;

        /// <summary>
        /// ランク文字列要素に収める文字列の最大文字数です。
        /// </summary>
        internal const int MaxLengthOfRankText = 32;
    }
}
