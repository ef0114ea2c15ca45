/*
 * Runs a set of section converters in three phases over one context and target. Initializers run
 * one at a time in ascending priority, then conversion runs in batches of equal priority in
 * parallel, then finalizers run in ascending priority. A converter whose priority for a phase is
 * null skips that phase. After the finalizers, the derived class logs the sections it does not
 * convert.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LmCore.Conversion
{
    /// <summary>
    /// ファイルコンバーターの基底クラスを表す。
    /// </summary>
    abstract class CompatibleFileConverter
    {
        /// <summary>
        /// 対象無しのログを記載する処理を実行する。
        /// </summary>
        /// <param name="context">コンバータコンテキスト。</param>
        protected abstract void LogUnsupportedSections(FileConversionContext context);

        /// <summary>
        /// コンバートを実行する。
        /// </summary>
        /// <param name="converters">コンバータ。</param>
        /// <param name="context">コンバータコンテキスト。</param>
        /// <param name="targets">格納対象。</param>
        protected void DoConvert(IEnumerable<SectionConverter> converters, FileConversionContext context, SectionConverterTargets targets)
        {
            // 多言語対応のcontext.Logger2.Add()でLogMessageを取得できるよう、SetUICultureを併せて保存しておく。
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            var initializers = converters
                .Where(c => c.InitializationPriority != null)
                .OrderBy(c => c.InitializationPriority.Value);
            foreach (var initializer in initializers)
            {
                initializer.Initialize(context, targets);
            }

            var prioritys = converters
                .Where(c => c.ConversionPriority != null)
                .Select(c => c.ConversionPriority)
                .OrderBy(p => p)
                .Distinct();
            foreach (var priority in prioritys)
            {
                // ForAll returns only when every converter of this priority has finished, so a
                // higher-priority batch never starts before a lower one ends. Converters within
                // one batch may run at the same time on other threads, so they must not depend on
                // each other's order.
                converters.Where(c => c.ConversionPriority == priority).AsParallel().ForAll(c => {
                    // 多言語対応のcontext.Logger2.Add()でLogMessageを取得できるよう、SetUICultureを併せて保存しておく。
                    Thread.CurrentThread.CurrentUICulture = uiCulture;
                    c.ConvertSection(context, targets);
                });
            }

            var finalizers = converters
                .Where(c => c.FinalizationPriority != null)
                .OrderBy(c => c.FinalizationPriority.Value);
            foreach (var finalizer in finalizers)
            {
                finalizer.FinalizeConv(context, targets);
            }

            this.LogUnsupportedSections(context);
        }
    }
}
