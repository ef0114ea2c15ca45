/*
 * Reads machine model information from the "Model" section of an INI-style file. GetNameFromFile
 * reads only the Name entry from a path and passes it to GetName. Both pipeline hooks throw
 * InvalidOperationException, so the static readers are this converter's only usable members.
 */
using LmCore.Conversion.Utilities;
using LmCore.MarkingData;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    /// <summary>
    /// 変換用クラス
    /// </summary>
    internal class ZlmModelSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// 初期化優先度を取得します。
        /// </summary>
        internal override int? InitializationPriority => null;

        /// <summary>
        /// 変換優先度を取得します。
        /// </summary>
        internal override int? ConversionPriority => null;

        /// <summary>
        /// ファイルから "Model" セクションの "Name" エントリーを取得します。
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <returns>機種名</returns>
        internal static string GetNameFromFile(string path)
        {
            var valueData = IniFileReaderEx.ReadValue(path, "Model", "Name");
            return GetName(valueData);
        }

        internal static string GetName(Utilities.IniFileData inputData)
        {
            // Falls back to a fixed default model name when Name is missing.
            return inputData.GetString("Model", "Name", "LP-Z130");
        }

        internal static int GetType(Utilities.IniFileData inputData)
        {
            // A missing Type entry yields the default 282.
            return inputData.GetInt32("Model", "Type", 282);
        }

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Any call through the conversion pipeline fails here.
            throw new System.InvalidOperationException("呼び出し不可");
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            throw new System.InvalidOperationException("呼び出し不可");
        }
    }
}
