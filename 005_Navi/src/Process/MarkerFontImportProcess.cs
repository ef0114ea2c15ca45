/*
 * Runs the font-registration workflows for the marker: importing a font file picked in an
 * open-file dialog, and pasting a font resource already held under a name the user edits in a
 * rename dialog. Both public paths first ask before overwriting an occupied row. They then apply
 * the checks of the FontFileRegistrationSpec instance (slot limit, file name, file data, duplicate
 * name) and stop with an error dialog at the first failure. Registration happens in a temporary
 * working directory that is deleted in a finally block. It goes through AddFontResource, which
 * adds a loadability and marker-capacity check before handing the resource to the derived class's
 * AddResource.
 */
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;
using Navi.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Navi.Process
{
    /// <summary>
    /// マーカー側で管理しているフォントファイルについて操作するプロセスです。
    /// <para>
    /// フォント操作で共通の機能を抽出して定義したクラスです。
    /// </para>
    /// </summary>
    internal abstract class MarkerFontImportProcess : ProcessBase
    {
        /// <summary>
        /// マーカーに登録済みのフォントを取得します。
        /// </summary>
        /// <returns>登録フォントのコレクション。</returns>
        protected abstract IEnumerable<ResourceFile> GetRegisteredFonts();

        /// <summary>
        /// フォント ファイルをマーカーに登録します。
        /// </summary>
        /// <param name="resource">フォント ファイル。</param>
        /// <returns>フォント ファイルを登録できた場合は true。それ以外の場合は false。</returns>
        protected abstract bool AddResource(ResourceFile resource);

        /// <summary>
        /// <see cref="MarkerFontImportProcess"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシー。設定不可なら nullを設定してください。</param>
        protected MarkerFontImportProcess(MessengerProxy msgrProxy) : base(msgrProxy)
        {
        }

        /// <summary>
        /// 指定されたフォント情報に対し、フォントの読み込みを行います。
        /// </summary>
        /// <param name="row">読み込む先の情報。</param>
        /// <returns>フォントの読み込みを行えたら true。読み込みを中止したら false。</returns>
        public bool ImportFontFile(FontFileRowInfo row)
        {
            // 最初に上書き確認を行う
            if (!ConfirmOverwriteIfExists(row))
            {
                // A refusal to overwrite ends the import with false and no error dialog.
                return false;
            }

            // One spec reference serves every check below, so all checks in this call use the same
            // rules.
            FontFileRegistrationSpec spec = FontFileRegistrationSpec.GetInstance();

            // 登録上限に達しているかをチェックする（登録済みと同じ枠スロットへの登録は登録数に影響しないのでチェック対象外）
            IEnumerable<ResourceFile> registeredResources = GetRegisteredResources();
            // The slot key of the target row is read once and then drives the limit check, the
            // data check and the duplicate scope below.
            string slotkey = row.Slotkey;

            string errorMessage;
            // Import continues only when ExceedsLimit returns true; a false result comes with the
            // message that is shown before returning.
            if (!spec.ExceedsLimit(registeredResources, slotkey, out errorMessage))
            {
                // 登録しない場合も終了
                ShowError(errorMessage);
                return false;
            }

            // ファイルオープンダイアログを表示
            var msg = new OpeningFileSelectionMessage2
            {
                FileName = string.Empty,
                AddExtension = true,
                Filter = LmFileTypeExtention.GetFileDialogFilter(LmFileType.FontFile),
                Title = string.Empty,
                MultiSelect = false,
                DefaultExt = LmFileTypeExtention.GetFileExtension(LmFileType.FontFile, false)
            };
            // The null-conditional yields null when no response comes back, so a dialog without a
            // handler is treated like a cancelled one.
            string[] response = GetResponse(MarkerFontImportProcessToken.OpenFile, msg)?.Response;

            // ファイルが未入力の場合は以後の処理をスキップする
            if (response == null || response.Length == 0)
            {
                // A cancelled or empty selection ends the import with false and no error dialog.
                return false;
            }

            // リソース登録検査
            string srcfilepath = response.First();

            // Only the first path is used, since MultiSelect is false; the name check below sees
            // just the file name, not the folder.
            string filename = PathHelper.GetFileName(srcfilepath);

            // ファイル名が正しくない場合
            if (!spec.IsRegistrableFileName(filename, out errorMessage))
            {
                ShowError(errorMessage);
                return false;
            }

            // ファイルの読み込みチェック
            if (!spec.IsRegistrableFileData(slotkey, srcfilepath, out errorMessage))
            {
                // The data check receives the slot key as well as the full path, so its outcome
                // depends on the target row.
                ShowError(errorMessage);
                return false;
            }

            // すでに登録済みの同名フォント ファイルが存在する場合
            IEnumerable<ResourceFile> registeredFonts = GetRegisteredFonts();
            // Duplicates are looked up in GetRegisteredFonts, the derived class's list, while the
            // limit check above used GetRegisteredResources; both lists are taken fresh on each
            // call.
            if (spec.HasDuplicatedFileName(registeredFonts, slotkey, filename, out errorMessage))
            {
                ShowError(errorMessage);
                return false;
            }

            // 一時フォルダを生成・登録
            string workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Resource_Font);

            // The working directory is deleted in finally after success, after a false return, and
            // after an exception from CreateNewResource or AddFontResource.
            try
            {
                ResourceFile newResource = spec.CreateNewResource(slotkey, srcfilepath, workingDir);
                // AddFontResource runs the loadability and capacity checks before the derived
                // AddResource; any false result is shown as an error and the import returns false.
                if (!AddFontResource(newResource, out errorMessage))
                {
                    ShowError(errorMessage);
                    return false;
                }
            }
            finally
            {
                // 一時フォルダの削除
                WinFileSystemHelper.TryDeleteDirectory(workingDir);
            }

            // Reached only when every check passed and AddResource returned true.
            return true;
        }

        /// <summary>
        /// ペーストの形でフォントファイルを登録します。
        /// </summary>
        /// <param name="selectedRow">登録元となるフォント文字。</param>
        /// <param name="origResource">ペースト元となるリソースファイル情報。</param>
        /// <returns>登録に成功した場合は true。それ以外の場合は false。</returns>
        public bool PasteFontFile(FontFileRowInfo selectedRow, ResourceFile origResource)
        {
            // The slot key is read before the overwrite prompt and captured by the dialog
            // callbacks further down.
            string selectedSlotkey = selectedRow.Slotkey;

            // 上書き確認を行う
            if (!ConfirmOverwriteIfExists(selectedRow))
            {
                return false;
            }

            string errorMessage = string.Empty;

            //--------------------------------
            // ダイアログ表示前にできるだけチェックする
            //--------------------------------

            // (1) 登録上限に達しているかをチェックする（登録済みと同じ枠スロットへの登録は登録数に影響しないのでチェック対象外）
            FontFileRegistrationSpec spec = FontFileRegistrationSpec.GetInstance();
            IEnumerable<ResourceFile> registeredResources = GetRegisteredResources();
            // Same limit rule as in ImportFontFile: registration continues only when ExceedsLimit
            // returns true.
            if (!spec.ExceedsLimit(registeredResources, selectedSlotkey, out errorMessage))
            {
                // 登録しない場合も終了
                ShowError(errorMessage);
                return false;
            }

            // (2) ペースト（コピーされた）のフォント ファイルが有効な状態か（頭文字を変更する場合もあるので文字列の検査も行う）
            if (!spec.IsRegistrableFileData(selectedSlotkey, origResource.Filepath, out errorMessage))
            {
                ShowError(errorMessage);
                return false;
            }

            //--------------------------------
            // ダイアログ表示
            //--------------------------------

            // コールバックから参照できるように、すでに登録済みのフォント ファイル群を取得
            IEnumerable<ResourceFile> registeredFonts = GetRegisteredFonts();

            // デフォルトとなるファイル名（ファイル名のみ。フルパスではない）
            string defaultFileName = PathHelper.GetFileNameWithoutExtension(origResource.Filename);

            // デフォルトとなる拡張子（頭文字とかは含まない）
            string fileExtension = PathHelper.GetExtension(origResource.Filename);

            // ダイアログが成功して操作完了したか
            bool isSucceeded = false;

            // The rename dialog carries the remaining work: ValidateText checks each entry,
            // EditCommand performs the registration, and the view model is disposed by the using
            // block once Raise returns.
            using (SimpleTextEditorViewModel vm = new SimpleTextEditorViewModel(Resources.Filename)
            {
                InputText = defaultFileName,

                // インライン バリデーション。入力文字列の検査をする
                ValidateText = result =>
                {
                    bool isValid = true;
                    errorMessage = string.Empty;
                    // Only the base name is edited and the original extension is re-appended here,
                    // so an entry of font2 is checked as font2 followed by the original extension.
                    string tmpFileName = result.InputText + fileExtension;

                    // フォント ファイル名としてファイル名が正しくない場合
                    if (!spec.IsRegistrableFileName(tmpFileName, out errorMessage))
                    {
                        // Once the name is rejected, the duplicate check is skipped, so
                        // errorMessage keeps the name-check message that gets reported.
                        isValid = false;
                    }

                    // すでに登録済みの同名フォント ファイルが存在する場合
                    if (isValid && spec.HasDuplicatedFileName(registeredFonts, selectedSlotkey, tmpFileName, out errorMessage))
                    {
                        isValid = false;
                    }

                    // 正しいファイル名が指定されていない場合
                    if (!isValid)
                    {
                        // An invalid entry is reported with its message and the box is rolled back
                        // to the original base name, not to the last entry typed.
                        result.ErrorMessage = errorMessage;
                        result.IsRollback = true;
                        result.RollbackText = defaultFileName;
                    }

                    result.IsValid = isValid;
                },

                // 前提条件
                CheckPrecondition = () =>
                {
                    // 親ボタンは既に有効化検査済みなので、ここで行う追加検査はない
                    return true;
                },

                // ファイル編集時の処理
                EditCommand = result =>
                {
                    string inputFileName = result.InputText;

                    // An empty entry does nothing: isSucceeded stays false and no failure is
                    // flagged.
                    if (!string.IsNullOrEmpty(inputFileName))
                    {
                        // テキスト フォント登録
                        string message = string.Empty;
                        // Registration goes through the private overload, which copies the held
                        // resource under the new name; the slot key and original resource come
                        // from the outer call.
                        if (PasteFontFile(origResource, inputFileName, selectedSlotkey, out message))
                        {
                            isSucceeded = true;
                        }
                        else
                        {
                            // A failed registration is handed back to the dialog through IsFailed
                            // and ErrorMessage instead of a separate error dialog.
                            result.IsFailed = true;
                            result.ErrorMessage = message;
                        }
                    }
                }
            })
            {
                var dialogMsg = new GenericInteractionMessage<object>(vm);
                // The dialog goes out through the Rename token; isSucceeded is read right after
                // Raise returns, so it reflects only what EditCommand did before then.
                Raise(MarkerFontImportProcessToken.Rename, dialogMsg);
            }

            return isSucceeded;

        }

        /// <summary>
        /// ペーストの形でフォントファイルを登録します。
        /// </summary>
        /// <param name="origResource">コピー元となるフォント リソースファイル。</param>
        /// <param name="inputFileName">ファイル名の指定。</param>
        /// <param name="slotkey">スロットキー。</param>
        /// <param name="errorMessage">エラーハンドリング用変数。</param>
        /// <returns>登録に成功した場合は true。それ以外の場合は false。</returns>
        private bool PasteFontFile(ResourceFile origResource, string inputFileName, string slotkey, out string errorMessage)
        {
            // 活性化処理時に入力名の入力検査はしているのでここでの入力検査はしない
            bool isSucceeded = false;

            // 一時フォルダを生成・登録
            string workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Resource_Font);

            // Creating the copy and registering it both sit inside try, so the working directory
            // is deleted even when either one throws.
            try 
            {
                FontFileRegistrationSpec spec = FontFileRegistrationSpec.GetInstance();
                // CreateCopyResource builds the new resource from origResource inside the working
                // directory, under the given slot key and the entered name.
                ResourceFile tmpResource = spec.CreateCopyResource(workingDir, origResource, slotkey, inputFileName);

                // errorMessage is assigned only by AddFontResource; if CreateCopyResource throws,
                // the exception passes on after the finally block.
                isSucceeded = AddFontResource(tmpResource, out errorMessage);
            }
            finally
            {
                // 一時フォルダの削除
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }

            return isSucceeded;
        }

        /// <summary>
        /// 登録しようとしているフォントファイルの情報を返却し、フォントを登録します。
        /// </summary>
        /// <param name="newFile"><see cref="ResourceFile"/> オブジェクト。</param>
        /// <param name="errorMessage">エラーメッセージ。</param>
        /// <returns>フォントの追加に成功したら true。それ以外なら false。</returns>
        private bool AddFontResource(ResourceFile newFile, out string errorMessage)
        {
            FontFileRegistrationSpec spec = FontFileRegistrationSpec.GetInstance();

            // Loadability is checked first; when it fails, its message is the one the caller
            // shows.
            if (!spec.IsLoadableFont(newFile, out errorMessage))
            {
                return false;
            }

            // マーカーに転送することができるかをチェックする
            if (SelectedHostHolder.SelectedHost is LaserMarker marker
                && !ClusterCapacityCheckerFacade.HasCapacity(marker, newFile))
            {
                // エラーメッセージを返す
                errorMessage = ClusterCapacityCheckerFacade.BuildCapacityErrorMessage();
                return false;
            }

            // Reached when the font is loadable and either the host is not a LaserMarker or it has
            // capacity for the file. If AddResource returns false, errorMessage keeps the value
            // set by IsLoadableFont.
            return AddResource(newFile);
        }

        /// <summary>
        /// <see cref="LmCore.CommonFeatures.MarkingDataManager"/> から取得した、登録済みのフォント ファイル一覧を返します。
        /// <para>
        /// 派生クラスでオーバーライドできます。
        /// </para>
        /// </summary>
        /// <returns>登録フォント ファイル リソースのコレクション。</returns>
        protected virtual IEnumerable<ResourceFile> GetRegisteredResources()
        {
            // Returns the values of the root's resource file collection, which feeds the
            // registration-limit check; derived classes may override it to supply a different set.
            return CommonFeatures.MarkingDataManager.MyRoot.ResourceFilesInternal.Values;
        }

        /// <summary>
        /// コールバック。
        /// 上書きを行おうとした場合の上書き確認を行います。
        /// </summary>
        /// <param name="info">登録先の <see cref="FontFileRowInfo"/>。</param>
        /// <returns>
        /// このメソッドによるフォント上書き確認結果。上書きを非許可の場合 <see langword="false"/> です。
        /// </returns>
        private bool ConfirmOverwriteIfExists(FontFileRowInfo info)
        {
            // すでに登録済みの同名フォント ファイルが存在する場合、マーカーに登録済の場合の警告
            if (!info.IsEmpty)
            {
                // Only an occupied row prompts; the E2033 message names the file without its
                // extension.
                string filename = PathHelper.GetFileNameWithoutExtension(info.Filename);
                bool isOverwrite = false;
                string message = StringHelper.GetErrorMessage("E2033", new[] { filename });
                string caption = Resources.Information;
                MessageBoxImage icon = MessageIconHelper.GetMessgeIcon("E2033");
                MessageBoxButton buttons = MessageBoxButton.OKCancel;
                MessageBoxResult defaultResult = MessageBoxResult.Cancel;

                var msg = new ConfirmationMessage2(message, caption, icon, buttons, defaultResult);
                // Only an explicit true response allows the overwrite; a null response counts as a
                // refusal.
                bool overwriteConfirmed = GetResponse(MarkerFontImportProcessToken.Confirm, msg)?.Response ?? false;
                if (overwriteConfirmed)
                {
                    isOverwrite = true;
                }

                return isOverwrite;
            }

            // An empty row has nothing to overwrite, so the caller proceeds without a prompt.
            return true;
        }

        /// <summary>
        /// コールバック。
        /// エラーメッセージを表示します。
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ。</param>
        private void ShowError(string errorMessage)
        {
            string caption = Resources.RES_Error;
            MessageBoxImage icon = MessageBoxImage.None;
            MessageBoxButton buttons = MessageBoxButton.OK;
            MessageBoxResult defaultResult = MessageBoxResult.OK;

            var msg = new ConfirmationMessage2(errorMessage, caption, icon, buttons, defaultResult);
            // Error dialogs reuse the Confirm token with a single OK button; no result is read, so
            // the caller goes on to its own return.
            Raise(MarkerFontImportProcessToken.Confirm, msg);
        }
    }
}
