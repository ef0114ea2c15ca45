namespace LmUtil.Commands {

    /// <summary>
    /// コマンドコードを定義するクラス
    /// </summary>
    internal enum CommandCode {

        #region Guard code.

        /// <summary>
        /// 不明なコード
        /// </summary>
        Unknown = 0,
        #endregion

        /// <summary>
        /// マーキング対象選択
        /// </summary>
        [ShortCommandOptions("T")]
        Target,

        /// <summary>
        /// 設定
        /// </summary>
        [ShortCommandOptions("C")]
        Config,

        /// <summary>
        /// ヘルプ
        /// </summary>
        [ShortCommandOptions("H", "?")]
        Help,

        /// <summary>
        /// マーキングファイル送信
        /// </summary>
        [ShortCommandOptions("PM")]
        PutMarkingFile,

        /// <summary>
        /// マーキングファイル取得
        /// </summary>
        [ShortCommandOptions("GM")]
        GetMarkingFile,

        /// <summary>
        /// マーキングファイル削除
        /// </summary>
        [ShortCommandOptions("DM")]
        DeleteMarkingFile,

        /// <summary>
        /// 旧ファイル送信
        /// </summary>
        [ShortCommandOptions("PL")]
        PutLegacyMarkingFile,

        /// <summary>
        /// ベクターファイル送信
        /// </summary>
        [ShortCommandOptions("PV")]
        PutVecGraphicFile,

        /// <summary>
        /// dxfファイル送信
        /// </summary>
        [ShortCommandOptions("PD")]
        PutDxfGraphicFile,

        /// <summary>
        /// 画像ファイル送信
        /// </summary>
        [ShortCommandOptions("PI")]
        PutImgGraphicFile,

        /// <summary>
        /// グラフィックファイル取得
        /// </summary>
        [ShortCommandOptions("GG")]
        GetGraphicFile,

        /// <summary>
        /// グラフィックファイル削除
        /// </summary>
        [ShortCommandOptions("DG")]
        DeleteGraphicFile,

        /// <summary>
        /// フォントファイル送信
        /// </summary>
        [ShortCommandOptions("PF")]
        PutFontFile,

        /// <summary>
        /// フォントファイル取得
        /// </summary>
        [ShortCommandOptions("GF")]
        GetFontFile,

        /// <summary>
        /// フォントファイル削除
        /// </summary>
        [ShortCommandOptions("DF")]
        DeleteFontFile,

        /// <summary>
        /// 実行
        /// </summary>
        [ShortCommandOptions("X")]
        Execute,

        /// <summary>
        /// マーキングファイル一覧取得
        /// </summary>
        [ShortCommandOptions("LM")]
        ListMarkingFile,

        /// <summary>
        /// グラフィックファイル一覧取得
        /// </summary>
        [ShortCommandOptions("LG")]
        ListGraphicFile,

        /// <summary>
        /// フォントファイル一覧取得
        /// </summary>
        [ShortCommandOptions("LF")]
        ListFontFile,

        /// <summary>
        /// バージョン情報の取得
        /// </summary>
        [ShortCommandOptions("V")]
        Version,

        /// <summary>
        /// A型式バックアップ
        /// </summary>
        [ShortCommandOptions("BK")]
        Backup,

        /// <summary>
        /// A型式リストア
        /// </summary>
        [ShortCommandOptions("RS")]
        Restore,

        /// <summary>
        /// B型式 or O型式マーキングファイルベリファイ
        /// </summary>
        [ShortCommandOptions("VM")]
        VerifyMarkingFile,

        /// <summary>
        /// D型式 or P型式 マーキングファイルベリファイ
        /// </summary>
        [ShortCommandOptions("VL")]
        VerifyLegacyMarkingFile,
    }
}
