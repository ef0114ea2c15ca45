/*
 * Base class for the NLM section converters; its only addition routes object-number conversion
 * through the shared LmdauObjectNumberConverter instance.
 */
namespace LmCore.Conversion.Nlm.Internals.SectionConverters {
    using LmCore.Utility;

    /// <summary>
    /// NLM用のセクションコンバーターの基本クラスです。
    /// </summary>
    internal abstract class NlmSectionConverter : SectionConverter {

        /// <summary>
        /// NLMの互換状態を考慮したオブジェクト番号変換器を取得します。
        /// </summary>
        protected override FormerObjectNumberConverter GetObjectNumberConverter() {
            return LmdauObjectNumberConverter.GetInstance();
        }
    }
}
