namespace LmCore.Conversion.Nlm {
    using System.Collections.Generic;
    using Internals.SectionConverters;
    using Properties;
    using Utilities;

    /// <summary>
    /// LMDAUに対応するLMDAU設定ファイルのコンバータのクラスです。
    /// </summary>
    internal class LmdauSysIniFileConverter
        : SysIniFileConverter {

        /// <summary>
        /// 唯一のインスタンスを表します。
        /// </summary>
        private static LmdauSysIniFileConverter instance;

        /// <summary>
        /// <see cref="LmdauSysIniFileConverter"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// 
        private LmdauSysIniFileConverter() {
        }

        /// <summary>
        /// 唯一のインスタンスを返します。
        /// </summary>
        /// <returns>
        /// 唯一の <see cref="LmdauSysIniFileConverter"/> オブジェクトを返します。
        /// </returns>
        public static LmdauSysIniFileConverter GetInstance() {
            // Created on the first call and reused afterwards, so every caller shares one
            // converter.
            return instance ?? (instance = new LmdauSysIniFileConverter());
        }

        /// <summary>
        /// 各セクションの値をLmCore.MarkingData.SysIni クラスのプロパティに変換する <see cref="SectionConverter"/> クラス
        /// の派生クラスのコレクションを生成します。
        /// </summary>
        /// <param name="fontDirPath">
        /// フォントファイルが保存されているディレクトリのパスを指定します。
        /// </param>
        /// <returns>
        /// <see cref="SectionConverter"/> へのコレクションを返します。
        /// </returns>
        protected override IEnumerable<SectionConverter> BuildConverters(string fontDirPath) {
            // fontDirPath goes only to the Font converter. When the path is null or empty, that
            // converter returns without converting anything, and the other sections are still
            // converted.
            return new List<SectionConverter>() {
                new NlmNetworkSectionConverter(),
                new NlmUserComSectionConverter(),
                new NlmTrigSectionConverter(),
                new NlmUserSectionConverter(),
                new NlmSystemSectionConverter(),
                new NlmBarcodeSectionConverter(),
                new NlmFontSectionConverter(fontDirPath),
            };
        }
    }
}
