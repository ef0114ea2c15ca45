/*
 * Supplies, through a lazily created single instance, the section converters used to turn an NLM
 * marking file into marking data. BuildConverters provides sixteen general section converters. The
 * Set section gets its own converter, which is run separately, and its logs are handed back to the
 * caller.
 */
namespace LmCore.Conversion.Nlm {
    using System;
    using System.Collections.Generic;
    using LmData.Properties;
    using MarkingData;
    using Internals.SectionConverters;
    using Utility;

    /// <summary>
    /// NLMに対応するマーキング情報ファイルコンバータのクラスです。
    /// </summary>
    internal class NlmFileConverter
        : CompatibleMarkingFileConverter {

        /// <summary>
        /// 唯一のインスタンスを表します。
        /// </summary>
        private static NlmFileConverter instance;

        /// <summary>
        /// <see cref="NlmFileConverter"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// 
        private NlmFileConverter() {
        }

        /// <summary>
        /// 唯一のインスタンスを返します。
        /// </summary>
        /// <returns>
        /// 唯一の<see cref="NlmFileConverter"/>オブジェクトを返します。
        /// </returns>
        /// <remarks>
        /// 最初に生成したオブジェクトを返すため、<see cref="NlmFileConverter"/>クラスの構造体の
        /// 値を取得します。最初に生成したオブジェクトを返すため、<see cref="NlmFileConverter"/>クラスのフィールド等の状態は変動しております。
        /// </remarks>
        public static NlmFileConverter GetInstance() {
            // The first call creates and caches the instance, and every later call returns that
            // same object, so any state it holds is shared across conversions.
            return instance ?? (instance = new NlmFileConverter());
        }

        /// <summary>
        /// 各セクションの値をLmCore.MarkingData.MarkingFile クラスのプロパティに変換する <see cref="LmCore.Conversion.SectionConverter"/> クラス
        /// の派生クラスのコレクションを生成します。
        /// </summary>
        /// <returns>
        /// <see cref="SectionConverter"/> へのコレクションを返します。
        /// </returns>
        protected override IEnumerable<SectionConverter> BuildConverters() {
            // Each call builds fresh converter instances, so no converter state carries over from
            // an earlier build.
            return new List<SectionConverter>() {
                new NlmAllConditionSectionConverter(),
                new NlmBarSectionConverter(),
                new NlmCadSectionConverter(),
                new NlmCntSectionConverter(),
                new NlmLaserSectionConverter(),
                new NlmLimSectionConverter(),
                new NlmLineSectionConverter(),
                new NlmMatrixSectionConverter(),
                new NlmMojiSectionConverter(),
                new NlmSftSectionConverter(),
                new NlmStringSectionConverter(),
                new NlmTableSectionConverter(),
                new NlmModelSectionConverter(),
                new NlmLayerSectionConverter(),
                new NlmFigureSectionConverter(),
                new NlmPointRadSectionConverter(),
            };
        }

        /// <summary>
        /// Setセクションの値を変換します。このセクションのコンバータは個別の処理を行うので個々に指定
        /// します。
        /// </summary>
        /// <param name="context"><see cref="FileConversionContext"/> オブジェクトを指定します。</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        /// <returns>
        /// 変換時のログ情報 <see cref="IEnumerable{FileConversionLog}"/> にを返します。
        /// </returns>
        protected override IEnumerable<FileConversionLog> ConvertSetSection(
            FileConversionContext context, SectionConverterTargets targets) {
            // A new converter for each call means its Logs hold only this conversion's entries.
            // Logs is read after ConvertSection so that it reflects this run.
            var conv = new NlmSetSectionConverter();
            conv.ConvertSection(context, targets);
            return conv.Logs;
        }
    }
}
