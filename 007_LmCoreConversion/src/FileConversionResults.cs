namespace LmCore.Conversion
{
    /// <summary>
    /// ファイル変換の結果を表します。
    /// </summary>
    public enum FileConversionResults
    {
        /// <summary>
        /// No result; the log code stays empty.
        /// </summary>
        Nothing = -1,

        /// <summary>
        /// ファイルの変換が完了しました。
        /// </summary>
        Completed = 0,

        /// <summary>
        /// 変換に対応していないファイルです。
        /// </summary>
        Unsupported = 1,

        /// <summary>
        /// ファイル名が不正です。
        /// </summary>
        InvalidFileName = 2,

        /// <summary>
        /// 変換元ファイルの設定に疑義があるため終了
        /// </summary>
        InvalidSetting = 3,

        /// <summary>
        /// The item could not be converted.
        /// </summary>
        CanNotConvert = 4,

        /// <summary>
        /// The item was not found.
        /// </summary>
        NotFound = 5,

        #region Level 99 /////////////////////////////////////////////////

        /// <summary>
        /// 書式が不正です。
        /// </summary>
        InvalidFormat = 99,

        #endregion ///////////////////////////////////////////////////////

        #region Level 100 ////////////////////////////////////////////////

        /// <summary>
        /// 値が不正です。
        /// </summary>
        InvalidValue = 101,

        /// <summary>
        /// オブジェクト数が上限を超えている場合、上限数を超える分は変換されません。
        /// 処理は続行し、可能な限り変換されます。
        /// </summary>
        OverAllocation = 102,

        /// <summary>
        /// 現在の仕様では正しく変換できません。
        /// 処理は続行しますが、正しく変換されない値があります。
        /// </summary>
        MergedValue = 103,

        /// <summary>
        /// 一部の移動ストローク方式が単層化されています。
        /// 一部のLMC専用ストローク方式で記述されたデータができても、他ソフトウェアと混在した場合に正しく動作しない場合があります。
        /// </summary>
        HandlingChanged = 201,

        #endregion ///////////////////////////////////////////////////////
    }
}
