/*
 * Checks a resource file name through a fixed sequence of steps. It stops at the first failing
 * step and returns that step's message through the out parameter. The steps are: empty name,
 * invalid characters, a trailing dot when TTD files are supported, unsupported extension, empty
 * title, title length, and Windows reserved names. The single-type overload maps the file type to
 * a resource type and forwards to the multi-type overload. The length limit depends on the file
 * type inferred from the name, minus the length of its extension.
 */
using System;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// アプリケーションリソースファイル名を検証するクラスです。
    /// </summary>
    public class ResourceFileNameValidator
    {
        /// <summary>シンプルシングルトンパターン用のインスタンスです。</summary>
        private static ResourceFileNameValidator instance;

        /// <summary>
        /// <see cref="ResourceFileNameValidator"/>クラスの新しいインスタンスを
        /// 初期化します。
        /// </summary>
        private ResourceFileNameValidator() { }

        /// <summary>
        /// <see cref="ResourceFileNameValidator"/>クラスのシングルトンの
        /// インスタンスを初期化して参照を返します。
        /// </summary>
        /// <returns>
        /// <see cref="ResourceFileNameValidator"/>クラスのシングルトンの
        /// インスタンスを返します。
        /// </returns>
        public static ResourceFileNameValidator GetInstance()
        {
            // The instance is built on the first call and reused on every later call.
            return instance ?? (instance = new ResourceFileNameValidator());
        }

        /// <summary>
        /// 指定したファイル名が適切な文字列であるかを検証します。
        /// </summary>
        /// <param name="fileName">検証対象のファイル名を指定します。</param>
        /// <param name="errorMessage">
        /// 発生したエラーのメッセージを格納する<see cref="string"/>のインスタンスを指定します。
        /// 正常の場合は、Empty が設定されます。
        /// </param>
        /// <param name="supportedType">サポート対象のリソースファイルタイプを表す <see cref="LmFileType"/> を指定します。</param>
        /// <returns>
        /// 指定したファイル名が適切な文字列であった場合は true,
        /// そうでなかった場合は false を返します。
        /// </returns>
        public bool Validate(string fileName,
                             out string errorMessage,
                             LmFileType supportedType)
        {
            // The single type is passed as a one-element params array.
            var resType = supportedType.ToResourceType();
            return this.Validate(fileName, out errorMessage, resType, supportedType);
        }

        /// <summary>
        /// 指定したファイル名が適切な文字列であるかを検証します (複数タイプ対応)。
        /// </summary>
        /// <param name="fileName">検証対象のファイル名を指定します。</param>
        /// <param name="errorMessage">
        /// 発生したエラーのメッセージを格納する<see cref="string"/>のインスタンスを指定します。
        /// 正常の場合は、Empty が設定されます。
        /// </param>
        /// <param name="resourceType">サポートするリソースの種類を表す <see cref="ResourceType"/> を指定します。</param>
        /// <param name="supportedTypes">サポート対象のリソースファイルタイプ配列を指定します。</param>
        /// <returns>
        /// 指定したファイル名が適切な文字列であった場合は true,
        /// そうでなかった場合は false を返します。
        /// </returns>
        public bool Validate(string fileName,
                             out string errorMessage,
                             ResourceType resourceType,
                             params LmFileType[] supportedTypes)
        {
            // A null array throws instead of failing validation. A params call with no types
            // passes an empty array, not null.
            if (supportedTypes == null)
            {
                throw new System.ArgumentNullException(nameof(supportedTypes));
            }

            // E2028 is also used below when the title is empty after the extension is removed.
            if (string.IsNullOrEmpty(fileName))
            {
                errorMessage = StringHelper.GetErrorMessage("E2028", LmData.Properties.Resources.Filename);
                return false;
            }

            // The character check runs before any path helper sees the name.
            if (HasInvalidFileNameChars(resourceType, fileName))
            {
                errorMessage = StringHelper.GetErrorMessage("E2035", LmData.Properties.Resources.Filename);
                return false;
            }

            if (supportedTypes.Contains(LmFileType.TtdFile))
            {
                // For example, "abc." is rejected here with E2036 when TTD files are among the
                // supported types; otherwise the name continues to the extension check.
                if (fileName.EndsWith("."))
                {
                    errorMessage = StringHelper.GetErrorMessage("E2036", LmData.Properties.Resources.Filename);
                    return false;
                }
            }

            var extension = PathHelper.GetExtension(fileName);

            if (!supportedTypes.IsValidExtension(extension))
            {
                errorMessage = StringHelper.GetErrorMessage("E2001");
                return false;
            }

            var fileTitle = PathHelper.GetFileNameWithoutExtension(fileName);

            if (string.IsNullOrEmpty(fileTitle))
            {
                errorMessage = StringHelper.GetErrorMessage("E2028", LmData.Properties.Resources.Filename);
                return false;
            }

            // The type comes from the name itself, not from supportedTypes, so the length limit
            // follows the actual extension.
            var fileType = LmFileTypeExtention.GetFileType(fileName);
            var maxLength = CalcFileNameMaxLength(fileType);
            // Only the title, without its extension, is measured against the limit.
            if (!StringHelper.IsAllowedStringLength(fileTitle, maxLength))
            {
                errorMessage = StringHelper.GetErrorMessage("E2106", maxLength.ToString());
                return false;
            }

            if (StringHelper.HasWindowsReservedKeyword(fileTitle))
            {
                errorMessage = StringHelper.GetErrorMessage("E2037", LmData.Properties.Resources.Filename);
                return false;
            }

            // The out parameter is always assigned, and it is empty on success.
            errorMessage = string.Empty;
            return true;
        }

        private static bool HasInvalidFileNameChars(ResourceType resourceType, string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (0 <= fileName.IndexOfAny(WinFilePath.InvalidFileNameChars))
                {
                    return true;
                }
                switch (resourceType)
                {
                    // Font files additionally forbid '~'; the other listed types, and any unlisted
                    // ones, add no extra restriction.
                    case ResourceType.Font:
                        if (0 <= fileName.IndexOf('~'))
                        {
                            return true;
                        }
                        break;
                    case ResourceType.AlSetting:
                    case ResourceType.Script:
                    case ResourceType.Other:
                    case ResourceType.Logo:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// ファイルタイプに合わせたファイル名部分の最大文字数を算出します。
        /// </summary>
        /// <param name="fileType">対象のファイルを特定するための<see cref="LmFileType"/>型の列挙値。</param>
        /// <returns>指定ファイルタイプに合わせたファイル名部分の最大文字数。</returns>
        private int CalcFileNameMaxLength(LmFileType fileType)
        {
            // This is the general limit; AlSetting and TTD files read their own limits from
            // resources instead.
            int maxLength = int.Parse(LmData.Properties.Resources.FileNameMax);

            if (fileType == LmFileType.AlSettingFile)
            {
                maxLength = int.Parse(LmData.Properties.Resources.AltpFileNameMax);
            }
            else if(fileType == LmFileType.TtdFile)
            {
                maxLength = int.Parse(LmData.Properties.Resources.TtdFileNameMax);
            }

            var extLen = 0;

            // The extension is measured with its dot when one is available, otherwise without it.
            var extWithDot = LmFileTypeExtention.GetFileExtension(fileType, true);
            if (!string.IsNullOrEmpty(extWithDot))
            {
                extLen = extWithDot.Length;
            }
            else
            {
                var extWithoutDot = LmFileTypeExtention.GetFileExtension(fileType, false);
                if (!string.IsNullOrEmpty(extWithoutDot))
                {
                    extLen = extWithoutDot.Length;
                }
            }

            // For example, a limit of 64 with a four-character extension including its dot allows
            // a 60-character title. The result never drops below 0.
            return Math.Max(0, (maxLength - extLen));
        }
    }
}
