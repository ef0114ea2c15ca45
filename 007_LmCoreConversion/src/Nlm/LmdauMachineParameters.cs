namespace LmCore.Conversion.Nlm {
    using System.Collections.Generic;
    using System.Reflection;
    using LmCore.Conversion.Utilities;
    using LmCore.Utility;
    using Properties;
    using LmData;

    /// <summary>
    /// LMDAUとの互換性を持つマシンのパラメータへのアクセスを提供するクラスです。
    /// </summary>
    internal class LmdauMachineParameters
        : CompatibleMachineParameters {

        /// <summary>
        /// 唯一のインスタンスを表します。
        /// </summary>
        private static LmdauMachineParameters instance;

        /// <summary>
        /// <see cref="LmdauMachineParameters"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="masterData">
        /// マスターデータとして解釈された <see cref="IniFileData"/> オブジェクトを指定します。
        /// </param>
        /// <remarks>
        /// INIファイルを読み込み、有効なモデル名、各モデルに対応するレーザー種類情報を内部に保持します。
        /// </remarks>
        private LmdauMachineParameters(IniFileData masterData)
            : base(masterData) {
        }

        /// <summary>
        /// 唯一のインスタンスを返します。
        /// </summary>
        /// <returns>
        /// 唯一の <see cref="LmdauMachineParameters"/> オブジェクトを返します。
        /// </returns>
        /// <remarks>
        /// 最初に生成したオブジェクトを返すため、<see cref="LmdauMachineParameters"/> クラスの構造体の
        /// 値を取得します。最初に生成したオブジェクトを返すため、<see cref="LmdauMachineParameters"/> クラスのフィールド等の状態は変動しております。
        /// </remarks>
        public static LmdauMachineParameters GetInstance() {
            // Passes null as master data. Whichever GetInstance overload runs first creates the
            // single instance, and every later call returns it unchanged.
            return instance ?? (instance = new LmdauMachineParameters(null));
        }

        /// <summary>
        /// マスターデータを設定した唯一のインスタンスを返します。
        /// </summary>
        /// <param name="masterData">
        /// マスターデータとして解釈された <see cref="IniFileData"/> オブジェクトを指定します。
        /// </param>
        /// <returns>
        /// 唯一の <see cref="LmdauMachineParameters"/> オブジェクトを返します。
        /// </returns>
        /// <remarks>
        /// 最初に生成したオブジェクトを返すため、<see cref="LmdauMachineParameters"/> クラスの構造体の
        /// 値を取得します。最初に生成したオブジェクトを返すため、<see cref="LmdauMachineParameters"/> クラスのフィールド等の状態は変動しております。
        /// </remarks>
        internal static LmdauMachineParameters GetInstance(IniFileData masterData) {
            // If an instance already exists, masterData is ignored and the earlier instance is
            // returned. This overload takes effect only when it is the first call of either
            // overload.
            return instance ?? (instance = new LmdauMachineParameters(masterData));
        }

        /// <summary>
        /// INIファイルを読み込みます。
        /// </summary>
        /// <returns>
        /// INIファイルの解析情報を含む <see cref="IniFileData"/> を返します。
        /// </returns>
        protected override IniFileData ReadMasterData() {
            // Must match the manifest name of the embedded INI resource. If it does not match,
            // GetManifestResourceStream returns null instead of throwing.
            var resourceName = "LmCore.Conversion.SystemFiles.LMDAU.WinLmk.ini";
            Assembly asm = Assembly.GetAssembly(typeof(LmdauMachineParameters));
            // The stream is disposed as soon as ReadAllValues returns, so that method must finish
            // reading before it returns.
            using (var stream = asm.GetManifestResourceStream(resourceName)) {
                return IniFileReaderEx.ReadAllValues(stream);
            }
        }

        /// <summary>
        /// LMDAUがサポートするモデル名の列挙を返します。
        /// </summary>
        /// <returns>
        /// LMDAUがサポートするレーザー装置のモデル名の列挙を返します。
        /// </returns>
        /// <remarks>
        /// INIファイルに記載されていない情報を返します。
        /// </remarks>
        protected override IEnumerable<CompatibleMachineInfo> InitializeModels() {
            // The remarks say this model list is not taken from the INI file. Each call builds a
            // new list. Only the last entry passes false as the fourth argument.
            return new List<CompatibleMachineInfo>() {
                new CompatibleMachineInfo("LP-410", 8, 8, true),
                new CompatibleMachineInfo("LP-411", 9, 9, true),
                new CompatibleMachineInfo("LP-430", 0, 0, true),
                new CompatibleMachineInfo("LP-431", 1, 1, true),
                new CompatibleMachineInfo("LP-435", 2, 2, true),
                new CompatibleMachineInfo("LP-420S9", 0, 0, true),
                new CompatibleMachineInfo("LP-421S9", 1, 1, true),
                new CompatibleMachineInfo("LP-425S9", 2, 2, true),
                new CompatibleMachineInfo("LP-V10", 72, 72, true),
                new CompatibleMachineInfo("LP-V15", 73, 73, true),
                new CompatibleMachineInfo("LP-W052", 96, 96, false), // [LMDAU] LP-W200がインストールされている環境の win_lmk.ini には含まれる。ただし、exeには非対応
            };
        }
    }
}
