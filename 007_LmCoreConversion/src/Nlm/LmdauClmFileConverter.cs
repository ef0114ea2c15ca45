namespace LmCore.Conversion.Nlm {
    using System.Collections.Generic;
    using Properties;
    using Internals.SectionConverters;

    /// <summary>
    /// LMDAUに対応するCLMファイルコンバータのクラスです。
    /// </summary>
    internal class LmdauClmFileConverter
        : ClmFileConverter {

        /// <summary>
        /// 唯一のインスタンスを表します。
        /// </summary>
        private static LmdauClmFileConverter instance;

        /// <summary>
        /// <see cref="LmdauClmFileConverter"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// 
        private LmdauClmFileConverter() {
        }

        /// <summary>
        /// 唯一のインスタンスを返します。
        /// </summary>
        /// <returns>
        /// 唯一の <see cref="LmdauClmFileConverter"/> オブジェクトを返します。
        /// </returns>
        /// <remarks>
        /// 最初に生成したオブジェクトを返すため、<see cref="LmdauClmFileConverter"/> クラスの構造体の
        /// 値を取得します。最初に生成したオブジェクトを返すため、<see cref="LmdauClmFileConverter"/> クラスのフィールド等の状態は変動しております。
        /// </remarks>
        public static LmdauClmFileConverter GetInstance() {
            // Created on the first call and returned by every later call, so any state this
            // converter keeps is shared by all callers.
            return instance ?? (instance = new LmdauClmFileConverter());
        }

        /// <summary>
        /// 各セクションの値をLmCore.MarkingData.MarkingFile クラスのプロパティに変換する <see cref="SectionConverter"/> クラス
        /// の派生クラスのコレクションを生成します。
        /// </summary>
        /// <returns>
        /// <see cref="SectionConverter"/> へのコレクションを返します。
        /// </returns>
        protected override IEnumerable<SectionConverter> BuildConverters() {
            // Only the Cnt, Lim, Sft and String sections are converted for CLM files. Each call
            // returns new converter objects.
            return new List<SectionConverter>() {
                new NlmCntSectionConverter(),
                new NlmLimSectionConverter(),
                new NlmSftSectionConverter(),
                new NlmStringSectionConverter(),
            };
        }
    }
}
