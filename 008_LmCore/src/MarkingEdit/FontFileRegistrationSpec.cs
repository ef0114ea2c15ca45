/*
 * Holds the checks and creation steps for registering a font file as a slot resource, behind one
 * lazily created shared instance. Each check method reports through a bool and an error message
 * built from a message id, setting the message to an empty string when the check passes.
 * CreateNewResource runs FontFileGenerator on the input file and wraps its output path and actual
 * subtype in a ResourceFile. CreateCopyResource first copies an existing resource's file into the
 * working directory and then hands the copy to CreateNewResource. The class keeps no state besides
 * the instance, and no call order is enforced here.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Collections.Generic;
using LmData.Properties;
using LmCore.Utility;
using LmCore.MarkingData;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// フォントファイル登録仕様クラス
    /// </summary>
    public class FontFileRegistrationSpec
    {
        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static FontFileRegistrationSpec instance;

        /// <summary>
        /// [Default]コンストラクタ
        /// </summary>
        private FontFileRegistrationSpec ()
        {
        }

        /// <summary>
        /// シングルトンインスタンスを取得する
        /// </summary>
        /// <returns>フォントファイル登録仕様クラスのシングルトンインスタンス</returns>
        public static FontFileRegistrationSpec GetInstance()
        {
            // The instance is created on the first call and returned on every later one.
            return instance ?? (instance = new FontFileRegistrationSpec ());
        }

        /// <summary>
        /// フォントファイルを生成する
        /// </summary>
        /// <param name="slotKey">保存対象スロットキー(入力データ)</param>
        /// <param name="filePath">設定対象ファイル名(入力データ)</param>
        /// <param name="workingDir">生成したフォントファイルの保存先ディレクトリ(入力データ)</param>
        /// <returns>入力に対して仕様通りの初期値を設定したフォント情報インスタンス。</returns>
        public ResourceFile CreateNewResource(string slotKey, string filePath, string workingDir)
        {
            //入力データチェック
            if (string.IsNullOrEmpty(filePath))
            {
                // filePath is checked before slotKey, and both reject null as well as empty;
                // workingDir is passed on unchecked.
                throw new ArgumentException("filePath is empty.");
            }
            if (string.IsNullOrEmpty(slotKey))
            {
                throw new ArgumentException("slotKey is empty.");
            }

            //フォントファイルの生成
            string outputFilePath;
            string actualSubtype;
            // The returned ResourceFile points at the generated outputFilePath, not at the input
            // filePath, and takes its subtype from the generator.
            if (!FontFileGenerator.GetInstance().Generate(filePath,
                workingDir,
                slotKey,
                out outputFilePath,
                out actualSubtype))
            {
                throw new InvalidOperationException("Failed to generate font file.");
            }

            //リソースファイル情報クラスをインスタンス化
            return new ResourceFile(outputFilePath, null, slotKey, actualSubtype);
        }

        /// <summary>
        /// フォントファイルのコピーリソースを生成する
        /// </summary>
        /// <param name="inputFileName"></param>
        /// <param name="workingDir"></param>
        /// <param name="origResource"></param>
        /// <param name="slotkey"></param>
        /// <returns></returns>
        public ResourceFile CreateCopyResource(string workingDir, ResourceFile origResource, string slotkey, string inputFileName)
        {
            //コピー元のファイル情報取得
            string origFilePath = origResource.Filepath;
            // The extension for the original's FileType is appended to inputFileName to form the
            // new file name.
            string suff = LmFileTypeExtention.GetFileExtension(origResource.FileType, false);
            string newFilePath = inputFileName + suff;
            // The destination in workingDir is deleted first and then overwritten by the copy,
            // whose last-write time is set to the original's DateModified before CreateNewResource
            // generates the font from it under the new slot key.
            string destFile = Path.Combine(workingDir, newFilePath);
            // 既存ファイルを削除
            WinFileSystemHelper.DeleteFile(destFile);

            //フォントファイルのコピー
            WinFileSystemHelper.Copy(origFilePath, destFile, true);
            //コピー後ファイルの状態は、上位にあわせるべき項目を指定しておく
            File.SetLastWriteTime(destFile, origResource.FileInfo.DateModified);

            //フォントファイル情報クラスをインスタンス化
            return CreateNewResource(slotkey, destFile, workingDir);
        }

        /// <summary>
        /// フォントファイルがフォントファイルとして登録できる物かを判定する
        /// </summary>
        /// <param name="targetSlotKey">対象のスロットキー</param>
        /// <param name="filePath">フォントファイルのファイルパス</param>
        /// <param name="errorMessage">フォントファイルとして不正な値だった場合の理由</param>
        /// <returns>フォントファイルとして登録できる場合はtrue、そうでなければfalse</returns>
        public bool IsRegistrableFileData(string targetSlotKey, string filePath, out string errorMessage)
        {
            // フォントファイルとして設定可能かの検査
            // 拡張子と内容がシステムに登録されているフォーマットとして正しいかを検査
            if (!VectorHelper.ValidateFontFile(filePath, targetSlotKey))
            {
                // フォントファイルとして不正な値だった場合
                errorMessage = StringHelper.GetErrorMessage("E652");
                // Any failure of ValidateFontFile yields the same E652 message.
                return false;
            }

            // 問題がない場合は空文字を入れる
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// ファイル名が登録可能かを判定する
        /// </summary>
        /// <param name="fileName">登録するリソースのファイル名</param>
        /// <param name="errorMessage">登録できそうにない時のエラーメッセージ</param>
        /// <returns>リソースファイルが登録可能な場合だけtrue</returns>
        public bool IsRegistrableFileName(string fileName, out string errorMessage)
        {
            // リソースファイル名チェック
            string message;
            // The validator's own message is passed through unchanged.
            if (!ResourceFileNameValidator.GetInstance().Validate(fileName, out message, LmFileType.FontFile))
            {
                errorMessage = message;
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// ファイル名が既存ファイル名と重複しているかを判定する
        /// </summary>
        /// <param name="registeredFonts">登録済 フォント ファイル データ</param>
        /// <param name="slotKey">リソースファイルを<see cref="ResourceManager"/>に適用する時に使う識別用文字列</param>
        /// <param name="fileName">リソースファイル名</param>
        /// <param name="errorMessage">ファイル名が重複している場合のエラーメッセージ</param>
        /// <returns>ファイル名が既存ファイル名と重複している場合はtrue</returns>
        public bool HasDuplicatedFileName(IEnumerable<ResourceFile> registeredFonts, string slotKey, string fileName, out string errorMessage)
        {
            // Entries with the same slot key are skipped, so a slot may keep its own file name.
            // Keys compare ordinally and case-sensitively, file names ignoring case: with
            // different keys, Font1 and FONT1 count as duplicates. Unlike the other checks, true
            // here means the name cannot be used.
            bool isDuplicated = false;
            foreach (ResourceFile font in registeredFonts)
            {
                // 自分自身のスロットキー以外の全スロットキーの登録ファイルからファイル名を検索
                if (!StringHelper.CompareOrdinal(font.Key, slotKey) && StringHelper.CompareOrdinalIgnoreCase(font.Filename, fileName))
                {
                    isDuplicated = true;
                    break;
                }
            }

            if (isDuplicated)
            {
                errorMessage = StringHelper.GetErrorMessage("E2038");
                return true;
            }

            errorMessage = string.Empty;
            return false;
        }

        /// <summary>
        /// 登録することでリソースファイル数の上限を超えないかを判定する
        /// </summary>
        /// <param name="registeredResources">登録済 リソース ファイル データ</param>
        /// <param name="slotKey">リソースファイルを<see cref="ResourceManager"/>に適用する時に使う識別用文字列</param>
        /// <param name="errorMessage">登録するとリソースファイル数の上限を超える場合のエラーメッセージ</param>
        /// <returns>登録するとリソースファイル数の上限を超えない場合だけtrue</returns>
        public bool ExceedsLimit(IEnumerable<ResourceFile> registeredResources, string slotKey, out string errorMessage)
        {
            // Despite the name, true means the registration stays within the limit. When slotKey
            // already has a resource the call is a replacement and the count is skipped.
            bool hasExistResource = false;
            foreach (ResourceFile resource in registeredResources)
            {
                if (StringHelper.CompareOrdinal(resource.Key, slotKey))
                {
                    hasExistResource = true;
                    break;
                }
            }

            // 置き換えでなければ、リソースの上限をチェックする
            if(!hasExistResource)
            {
                // Resources of type UPdvs4 are not counted. For example, with ResourceFileCountMax
                // at 10 and ten other resources already registered, a new slot key is refused with
                // E2123.
                int fontsCount = registeredResources.Count(f => ResourceType.UPdvs4 != f.Type);

                if (fontsCount >= Constants.Default.ResourceFileCountMax)
                {
                    errorMessage = StringHelper.GetErrorMessage("E2123");
                    return false;
                }
            }

            errorMessage = string.Empty;
            return true;
        }
        
        /// <summary>
        /// フォントとして読み込みが可能かを判定する
        /// </summary>
        /// <param name="font">フォント情報</param>
        /// <param name="errorMessage">フォントとして読み込めない場合のエラーメッセージ</param>
        /// <returns>フォントとして読み込める場合だけtrue</returns>
        public bool IsLoadableFont(ResourceFile font, out string errorMessage)
        {
            string errorCodeId;
            // The error id comes from TryLoadFonts and is turned into the message text.
            if (!VectorHelper.TryLoadFonts(font, out errorCodeId))
            {
                errorMessage = StringHelper.GetErrorMessage(errorCodeId);
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }
    }
}
