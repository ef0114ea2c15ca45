using LmCore.Conversion.Utilities;
using LmCore.MarkingData;

namespace LmCore.Conversion
{
    /// <summary>
    /// インポート作業の一連の状態に関するプロパティを含むクラスを表す。
    /// </summary>
    /// <remarks>
    /// LmCoreはWebやデスクトップなど複数の疎版で共通アセンブリに使われる予定。
    /// しかし、FileConversionContextは画面に絡む処理であるためLmCore.Converterに定義することとする。
    /// 一方でIniFileDataはメソッドの汎用化も行うためLmCoreに定義することとする。
    /// </remarks>
    internal class FileConversionContext
    {
        /// <summary>
        /// 入力データ（元ファイル）を取得または設定する。
        /// </summary>
        internal IniFileData InputData { get; set; }

        /// <summary>
        /// 現在表示中の機種のマシン情報を取得または設定する。
        /// </summary>
        internal MachineParameters TargetMachineParameters { get; set; }

        /// <summary>
        /// 下位互換ログを取得する。
        /// </summary>
        internal FileConversionLogger Logger2 { get; set; }

        /// <summary>
        /// 下位互換向けバリデータのインスタンスを取得する。
        /// </summary>
        internal CompatibleFileValidator Validator { get; set; }

        /// <summary>
        /// 出力先ルートファイルを取得する。
        /// </summary>
        internal RootFile TargetRootFile { get; set; }

        /// <summary>
        /// 出力先環境設定を取得する。
        /// </summary>
        internal EnvironmentSetting TargetEnvironment { get; set; }

        /// <summary>
        /// 変換元の機種情報を取得する。
        /// </summary>
        internal IniFileData SourceMachineParameters { get; set; }

        /// <summary>
        /// GS1ガード情報を取得または設定する。
        /// </summary>
        internal Gs1GuardInfo Gs1Guards { get; set; }

        /// <summary>
        /// A plain auto-property with no validation. It is false unless set.
        /// </summary>
        internal bool Is3D { get; set; }

        /// <summary>
        /// Null unless set. Nothing here checks that the directory exists.
        /// </summary>
        internal string WorkingDir { get; set; }

        /// <summary>
        /// False unless set by the code that builds the context.
        /// </summary>
        internal bool UseExternalSensor { get; set; }
    }
}
