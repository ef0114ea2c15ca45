/*
 * Reads a CLM file into the context's target root file. The derived class supplies the section
 * converters, and the shared DoConvert pipeline runs them inside a log scope opened under number
 * -1 and the name "Root". Sections that have no converter are not logged for this format.
 */
using System.Collections.Generic;
using LmCore.MarkingData;

namespace LmCore.Conversion
{
    /// <summary>
    /// CLMファイルコンバーターを表す。
    /// </summary>
    abstract class ClmFileConverter : CompatibleFileConverter
    {
        /// <summary>
        /// 変換器リストを作成する。
        /// </summary>
        /// <returns>変換器リスト。</returns>
        protected abstract IEnumerable<SectionConverter> BuildConverters();

        /// <summary>
        /// CLMファイルの読み込み処理を行う。
        /// </summary>
        /// <param name="context">インポート作業の状態を含むオブジェクト。</param>
        public void Read(FileConversionContext context)
        {
            var converters = this.BuildConverters();
            // The cast picks the constructor overload that takes an environment setting, and none
            // is passed here.
            var targets = new SectionConverterTargets(context.TargetRootFile, (EnvironmentSetting)null);

            context.Logger2.BeginFileConversion(-1, "Root");
            try
            {
                this.DoConvert(converters, context, targets);
            }
            finally
            {
                context.Logger2.EndFileConvertion();
            }
        }

        /// <summary>
        /// 対象無しのログを記載する処理を実行する。
        /// </summary>
        /// <param name="context">コンバータコンテキスト。</param>
        protected override void LogUnsupportedSections(FileConversionContext context)
        {
            // CLMの場合は何もしない。
        }
    }
}
