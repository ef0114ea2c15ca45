using LmCore.Utility;
using System.ComponentModel;

namespace LmUtil.Core {
    /// <summary>
    /// LmUtil の実行結果コードを表す列挙体
    /// (Enum定義に日本語を含めると、.NET Framework4が動作するOSで、cmd.exe(chcp 65001適用後でも)に日本語が出力されてしまう為、Enum定義内のコメントは英字のみとする)
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    internal enum ResultCode {
        #region Result.
        /// <summary>
        /// 正常終了
        /// </summary>
        [FixedEnumDisplayName("The process succeeded.")]
        OK = 0,

        /// <summary>
        /// オプション指定エラー
        /// </summary>
        [FixedEnumDisplayName("The specified argument may contain an invalid option.")]
        OptionError = 1,

        /// <summary>
        /// 対象未定義あるいは存在しない
        /// </summary>
#pragma warning disable CS1570 // XML comment has badly formed XML
        [FixedEnumDisplayName("The marker to process is not defined or does not exist.")]
#pragma warning restore CS1570 // XML comment has badly formed XML
        TargetNotExist = 2,

        /// <summary>
        /// パラメータエラー
        /// </summary>
        [FixedEnumDisplayName("One of the received arguments has an invalid value")]
        ParameterError = 3,

        /// <summary>
        /// パラメータ値が制限を超えています。
        /// </summary>
        [FixedEnumDisplayName("One of the received arguments has a value that exceeds the limit.")]
        ParameterOutOfRange = 4,
        #endregion

        #region Environment error.
        /// <summary>
        /// 設定ファイルが正しく書き込めませんでした。(※もし発生したら例外。Help(-?)参照)
        /// </summary>
        [FixedEnumDisplayName("Could not write to the configuration file.")]
        FailedWritingEnvSetting = 100,

        /// <summary>
        /// ログの出力先フォルダ設定が存在しません。(※もし発生したら例外。Help(-?)参照)
        /// </summary>
        [FixedEnumDisplayName("The specified directory for output logs does not exist.")]
        LogOutputPathNotExist = 101,
        #endregion

        #region Communication error.
        /// <summary>
        /// リモートデバイスが見つからないまたは応答しませんでした。
        /// </summary>
        [FixedEnumDisplayName("Could not connect to the marker.")]
        FailedOpeningPort = 200,

        /// <summary>
        /// リモートデバイスとの通信処理に失敗しました。
        /// </summary>
        [FixedEnumDisplayName("An error has occurred in the process communicating with the marker.")]
        FailedInitializingCommand = 201,

        /// <summary>
        /// 検出したリモートデバイスのファームウェアバージョンレベルが想定していない旧いバージョンでした。
        /// </summary>
        [FixedEnumDisplayName("The version of firmware available on the marker is older than recommended.")]
        RecommendVersionError = 202,

        /// <summary>
        /// 検出したリモートデバイスのファームウェアバージョンレベルが動作可能な最小バージョンから旧いのでパラメータ情報を取得できませんでした。
        /// </summary>
        [FixedEnumDisplayName("The version of firmware available on the marker is not supported.")]
        MinimumVersionError = 203,

        /// <summary>
        /// リモートデバイスとの通信処理に失敗しました。(接続に成功した後、コマンド送信中の通信エラー発生)。
        /// </summary>
        [FixedEnumDisplayName("An error has occurred in the process communicating with the marker.")]
        FailedConnectingLaserMarker = 204,

        /// <summary>
        /// リモートデバイスがパラメータモデルに応答しませんでした。
        /// </summary>
        [FixedEnumDisplayName("The marker returns an unexpected reply to the parameter model known.")]
        UnsupportedModelError = 205,
        #endregion

        #region File error.
        /// <summary>
        /// ローカルファイルが存在しません。
        /// </summary>
        [FixedEnumDisplayName("The file does not exist in the host computer.")]
        FileNotExist = 300,

        /// <summary>
        /// ファイル名の形式が間違っています。
        /// </summary>
        [FixedEnumDisplayName("The specified filename by the option includes an invalid character.")]
        FileNameError = 301,

        /// <summary>
        /// マーカーのファイル保存操作で失敗。
        /// </summary>
        [FixedEnumDisplayName("An error occurred in the marker's operation to save the file.")]
        FailedSavingFile = 302,

        /// <summary>
        /// 指定した番地を超過しています。(マーキングファイルの番号、グラフィックファイルのスロット番号)。
        /// </summary>
        [FixedEnumDisplayName("An invalid file number or slot number is specified by the option.")]
        ExceedNumOfFile = 303,

        /// <summary>
        /// ファイルサイズが通信できる容量を超えています。(マーキングファイル送信・取得、グラフィックファイル送信時)。
        /// </summary>
        [FixedEnumDisplayName("The file size exceeds a limit of communication capacity.")]
        ExceedClusterCapacity = 304,

        /// <summary>
        /// マーカーファイルの取得に失敗しています。（未登録ファイルやファイル切り出しエラー)。
        /// </summary>
        [FixedEnumDisplayName("The obtaining process for the file on a marker has failed.")]
        FailedGettingFile = 305,

        /// <summary>
        /// ローカルファイルのダウンロードに失敗しました。ファイル書き込みに失敗したか照合に失敗した

        /// </summary>
        [FixedEnumDisplayName("The downloading process for the file on a marker has failed.")]
        FailedSendingFile = 306,

        /// <summary>
        /// 現在のマーカーは、処理の実行によりマーカー動作・状態値が矛盾またはエラーを起こす状態です。(処理を実行しように必要な稼働状態でない)
        /// </summary>
        [FixedEnumDisplayName("The marker is in the state to cause error during the current operation.")]
        HostStatusError = 307,

        /// <summary>
        /// マーキングファイルのハッシュ値が一致しない。
        /// </summary>
        [FixedEnumDisplayName("The hash value of the marking file does not match.")]
        MarkFileHashMismatch = 308,
        #endregion

        #region File style & capacity error.
        /// <summary>
        /// マーキングファイルの形式が不正。
        /// </summary>
        [FixedEnumDisplayName("The marking file has an invalid format.")]
        FailedDeserializingMarkingFile = 400,

        /// <summary>
        /// ファンクション可否による制限エラー。(マーキングファイル送信・取得)。
        /// </summary>
        [FixedEnumDisplayName("The specified function may be restricted by the function limit.")]
        FunctionLimitError = 401,

        /// <summary>
        /// ファイルバージョンエラー(DファイルをPにしたなど)。
        /// </summary>
        [FixedEnumDisplayName("The marking file has an invalid format.")]
        FileVersionError = 402,

        /// <summary>
        /// 数値連番(カウンター)の使用可能数を超過。(Dファイル用 / マーキングファイル送信・取得)。
        /// </summary>
        [FixedEnumDisplayName("The valid number of serial-number counters is exceeded.")]
        ExceedNumOfCounter = 403,

        /// <summary>
        /// Pファイルの制御データ(マーキングファイル識別子、条件セット数、参照データ数)をマーカー設定と照合して超過していた。
        /// </summary>
        [FixedEnumDisplayName("The maximum values for registration exceed those of the setting values.")]
        ExceedMarkingFileSetting = 404,

        /// <summary>
        /// Dファイルのグラフィック(高さ4mm超過)やフォント(14byte超過)が無い。
        /// </summary>
        [FixedEnumDisplayName("The file references an unknown font or graphic.")]
        FailedGettingRefResources = 405,

        /// <summary>
        /// Dファイルのグラフィック(高さ4mm超過)の埋め込み、フォント(14byte超過)の追加に失敗。
        /// </summary>
        [FixedEnumDisplayName("The process to add a rising edge and fonts to the marking file has failed.")]
        FailedAddingRefResources = 406,

        /// <summary>
        /// Dファイルの旧機種種別値が不明。
        /// </summary>
        [FixedEnumDisplayName("An unknown model type for the marking file.")]
        UnknownSourceModel = 407,

        /// <summary>
        /// LEファイルのLS/LMのリフトオフ距離不正 など。
        /// </summary>
        [FixedEnumDisplayName("The model type is not suitable for the marking file.")]
        FailedModelConversion = 408,

        /// <summary>
        /// DxfファイルのフォーマットA-VERSION等が非対応・データが不正。
        /// </summary>
        [FixedEnumDisplayName("The graphics file has an invalid format. It might be an unsupported version of DXF/VEC.")]
        DxfFileFormatError = 500,

        /// <summary>
        /// Vecファイルのフォーマット・データが不正。
        /// </summary>
        [FixedEnumDisplayName("The graphics file has an invalid format.")]
        VecFileFormatError = 501,

        /// <summary>
        /// Dxifロゴ図形の画像データ変換エラー内容不明。
        /// </summary>
        [FixedEnumDisplayName("Could not store the specified graphics in the marker.")]
        FailedConvertingLogo = 502,

        /// <summary>
        /// PC上のフォントファイル名が同じ(中身は別データ)。(フォント送信)。
        /// </summary>
        [FixedEnumDisplayName("The name of the specified font file already exists in the marker.")]
        SameFontNameExist = 600,

        /// <summary>
        /// 変換結果ファイルの量が多すぎてLcBUDファイルに蓄積できない。
        /// </summary>
        [FixedEnumDisplayName("An invalid slot number is specified by the option.")]
        InvalidFontToSlot = 601,

        /// <summary>
        /// Ttfフォントのデコードエラー。
        /// </summary>
        [FixedEnumDisplayName("Could not store the font data in the marker.")]
        FailedConvertingFont = 602,
        #endregion

        #region Operation failure.
        /// <summary>
        /// 入力リストファイルの読み取りができない。
        /// </summary>
        [FixedEnumDisplayName("The specified input-list file does not exist or has an invalid format.")]
        FailedReadingListFile = 700,

        /// <summary>
        /// オプションでの実行に失敗。
        /// </summary>
        [FixedEnumDisplayName("The process to execute an operation has failed.")]
        FailedExecutingOption = 701,

        /// <summary>
        /// この機種では、指定した実行はサポートされていません。
        /// </summary>
        [FixedEnumDisplayName("The marker does not support the specified execution operation.")]
        UnsupportedExecuteOption = 702,
        #endregion

        /// <summary>
        /// 引数リストファイルを解釈できない。
        /// </summary>
        [FixedEnumDisplayName("The specified argument-list file includes an invalid input.")]
        FailedInterpretingListFile = 703,

        /// <summary>
        /// バックアップファイルを解釈できない。
        /// </summary>
        [FixedEnumDisplayName("The specified backup file has an invalid format.")]
        BackupFileReadingFailed = 800,

        /// <summary>
        /// リストアで制限をオーバー
        /// </summary>
        [FixedEnumDisplayName("The specified input file exceeds function limit set on the marker side.")]
        RestoreFunctionLimitError = 801,

        /// <summary>
        /// リストアでファイルイメージのバージョンが新しい
        /// </summary>
        [FixedEnumDisplayName("The specifpied backup file contains a file-image version which is newer than one supported by this marker.")]
        NewerSpecVersion = 802,

        #region CriticalError.
        /// <summary>
        /// 強制キャンセル (Task.ContinueWith用)
        /// </summary>
        [FixedEnumDisplayName("The marker is under a critical status. Please restart the marker.")]
        ForceCancel = 998,

        /// <summary>
        /// ソフトウェアの保証限界を超えて強引に解釈実行してアプリケーション異常終了する一歩手前のエラー。
        /// </summary>
        [FixedEnumDisplayName("LmUtil and the marker are in a state that they cannot continue the process.")]
        CriticalError = 999,
        #endregion
    }
}
