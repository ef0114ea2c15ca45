/*
 * Validates a logo object's DataResourceKey after conversion, accepting it when empty or when both
 * the resource file name validator and an extension check pass. The allowed file types are one
 * fixed list of five, built once and shared by both checks. Conversion itself stays on the
 * standard path, and other objects or properties go to base validation.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// ロゴオブジェクトで例外的に適用されるリソースファイル名の変換に関する処理を実装したクラス。
    /// </summary>
    internal class XLogoFileNameConverter : XTypeConverter
    {
        /// <summary>
        /// ロゴ オブジェクトに利用可能なすべてのファイル タイプ情報を初期化します。
        /// </summary>
        private static readonly LmFileType[] SupportedTypes = GetSupportedTypes().ToArray();

        /// <summary>
        /// カスタム変換を行うかどうかを判別します。
        /// </summary>
        /// <returns>
        /// カスタム変換を行う場合は true。
        /// 標準の変換を行う場合は false。
        /// </returns>
        protected override bool IsCustomConvert()
        {
            return false;
        }

        /// <summary>
        /// 変換対象の文字列を検証する変換を行います。
        /// </summary>
        /// <param name="convertedValue">変換対象の文字列。</param>
        /// <returns>
        /// 変換対象のテキストが有効な場合は true。
        /// 変換対象のテキストが無効な場合は false。</returns>
        protected override bool ValidateConvertedValueOverride(object convertedValue)
        {
            if (convertedValue is string propValue)
            {
                var propName = Context.PropertyName;
                var obj = Context.Instance;
                if (obj is LogoObject && propName == "DataResourceKey")
                {
                    var validator = ResourceFileNameValidator.GetInstance();
                    // Because && binds tighter than ||, a null or empty name is accepted at once;
                    // otherwise the validator must accept it as a logo resource of a supported
                    // type and its extension must also match. The validator's message is
                    // discarded.
                    return string.IsNullOrEmpty(propValue) ||
                           validator.Validate(propValue, out var message, ResourceType.Logo, SupportedTypes)
                           && ValidateExtension(propValue);
                }
            }

            return base.ValidateConvertedValueOverride(convertedValue);
        }

        /// <summary>
        /// ロゴ オブジェクトに対応した拡張子の定義か検証します。
        /// </summary>
        /// <remarks>
        /// リソース ファイルの名前生成ルールが変わった際の救済措置のためだけにあります。
        /// </remarks>
        /// <param name="valueText">検証対象のテキスト。</param>
        /// <returns>
        /// 指定されたテキストが検証に成功した場合は true。
        /// テキストが対応していない拡張子だった場合は false。
        /// </returns>
        private bool ValidateExtension(string valueText)
        {
            var ext = PathHelper.GetExtension(valueText);
            // Compares the path's extension with the extension of each supported type, ignoring
            // case; any match passes.
            return SupportedTypes.Any(t =>
                StringHelper.CompareOrdinalIgnoreCase(LmFileTypeExtention.GetFileExtension(t), ext));
        }

        /// <summary>
        /// ロゴ オブジェクトに利用可能なすべてのファイル タイプ情報を列挙します。
        /// </summary>
        /// <returns>ロゴ オブジェクトに利用可能なすべてのファイル タイプ情報。</returns>
        private static IEnumerable<LmFileType> GetSupportedTypes()
        {
            yield return LmFileType.VecFile;
            yield return LmFileType.DxfFile;
            yield return LmFileType.BmpFile;
            yield return LmFileType.JpegFile;
            yield return LmFileType.HpglFile;
        }
    }
}
