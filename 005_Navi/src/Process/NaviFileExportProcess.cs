/*
 * Exports marking files and resource files from the marker data to locations chosen in a save
 * dialog. Each export builds a SavingFileSelectionMessage2 and hands WinFileSaveProcess a callback
 * that writes to the chosen path. Mark-file exports and the rescue copy then add the saved path to
 * the recent-files list when the result is OK. Rescuing an edited file takes two calls in order:
 * RescueMarkFileStep1 writes the file into a working folder without a dialog and returns its path,
 * and RescueMarkFileStep2 copies that file to where the user chooses.
 */
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Navi.Process
{
    /// <summary>
    /// NAVI ファイルの書き出しを行うプロセスです。
    /// </summary>
    internal class NaviFileExportProcess : ProcessBase
    {
        /// <summary>
        /// <see cref="NaviFileExportProcess"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシー。設定不可なら nullを設定してください。</param>
        public NaviFileExportProcess(MessengerProxy msgrProxy) : base(msgrProxy)
        {
        }

        /// <summary>
        /// マーキングファイルを書き出します。
        /// </summary>
        /// <remarks>
        /// レジストリに格納されているファイルを、ファイル NO を指定して書き出します。
        /// </remarks>
        /// <param name="fileInfo">マーキング ファイル情報。</param>
        public void ExportMarkFile(LmFileInfo fileInfo)
        {
            // A null fileInfo throws before any dialog appears.
            ThrowIf.Null(fileInfo, nameof(fileInfo));

            // 保存先にファイル名まで含める場合をサポートするため
            // マーキングファイルの拡張子はひとつのみとする
            var fileTypes = new[] { NaviFileType.MarkerFile };

            // デフォルト ファイル名を組み立て
            var formatter = PackageFileNameFormatter.GetInstance();

            // The default name combines the file type, the file number and the stored name in the
            // formatter's archive form.
            string defaultFileName = formatter.FormatArchivedMarkingFileName(fileTypes.First(), fileInfo.Fileno, fileInfo.Filename);

            SavingFileSelectionMessage2 vm = CreateShowSaveMarkFileDialogMessage(fileTypes, defaultFileName);
            WinFileSaveProcess winFileSaveProcess = new WinFileSaveProcess(_msgrProxy);
            WinFileSaveResults response = winFileSaveProcess.SaveToLocalFile(path =>
            {
                // The file type is derived again from the path the user chose, so the export
                // follows whatever name the dialog returned.
                var fileType = PackagingUtil.GetInstance().ConvertToFileType(path);
                CommonFeatures.MarkingDataManager.ExportMarkFile(fileType, fileInfo, path);
            }, vm);

            // The recent-files list changes only on an OK result; a cancelled or null response
            // leaves it untouched.
            if (WinFileSaveResults.ResultType.OK == response?.Result)
            {
                string savedPath = response?.SavedFileName ?? string.Empty;
                LastAccessFileHelper.GetInstance().UpdateAccessFilesList(savedPath);
            }
        }

        /// <summary>
        /// マーキングファイルを書き出します。
        /// </summary>
        /// <remarks>
        /// マーキングファイル オブジェクトを指定して書き出します。
        /// </remarks>
        /// <param name="markFile">マーキング ファイル。</param>
        /// <returns>成功した場合は true。それ以外は false。</returns>
        public bool ExportMarkFile(MarkingFile markFile)
        {
            ThrowIf.Null(markFile, nameof(markFile));

            if (null == markFile.FileInfo)
            {
                // FileInfo supplies the number and name for the default file name, so a file
                // without it is rejected with ArgumentException.
                throw new System.ArgumentException("FileInfo is NULL.", nameof(markFile));
            }

            // 保存先にファイル名まで含める場合をサポートするため
            // マーキングファイルの拡張子はひとつのみとする
            var fileTypes = new[] { NaviFileType.MarkerFile };

            // デフォルト ファイル名を組み立て
            var formatter = PackageFileNameFormatter.GetInstance();

            string defaultFileName = formatter.FormatArchivedMarkingFileName(fileTypes.First(), markFile.FileInfo.Fileno, markFile.FileInfo.Filename);

            SavingFileSelectionMessage2 vm = CreateShowSaveMarkFileDialogMessage(fileTypes, defaultFileName);
            WinFileSaveProcess winFileSaveProcess = new WinFileSaveProcess(_msgrProxy);
            WinFileSaveResults response = winFileSaveProcess.SaveToLocalFile(path =>
            {
                var fileType = PackagingUtil.GetInstance().ConvertToFileType(path);
                CommonFeatures.MarkingDataManager.ExportMarkFile(fileType, markFile, path);
            }, vm);

            if (WinFileSaveResults.ResultType.OK == response?.Result)
            {
                string savedPath = response?.SavedFileName ?? string.Empty;
                LastAccessFileHelper.GetInstance().UpdateAccessFilesList(savedPath);
                // True only on an OK result; a cancel or a null response gives false.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 編集中ファイルの救出を行います。
        /// 指定したマーキングファイルを、ファイル名を変更せずにリソースからワーキングフォルダに書き出します。
        /// </summary>
        /// <param name="markFile">書き出すマーキング ファイル。</param>
        /// <param name="workingDir">書き出し先のワーキング フォルダ。</param>
        /// <returns>書き出したファイル パス。</returns>
        /// <remarks>
        /// このメソッドはマーキングファイルをワーキング フォルダに書き出します。
        /// 書き出した後はユーザーにファイルを保存する場所を指定してもらう必要があります。
        /// </remarks>
        public string RescueMarkFileStep1(MarkingFile markFile, string workingDir)
        {
            if (null == markFile || null == markFile.FileInfo)
            {
                // A null file or missing FileInfo returns an empty string, which
                // RescueMarkFileStep2 ignores, so the two steps can be chained without an extra
                // check.
                return string.Empty;
            }

            var fileType = NaviFileType.MarkerFile;
            int fileNo = markFile.FileInfo.Fileno;
            string filename = markFile.FileInfo.Filename;
            var formatter = PackageFileNameFormatter.GetInstance();
            
            string defaultFileName = formatter.FormatArchivedMarkingFileName(fileType, fileNo, filename);
            // The file is written straight to workingDir under the archive-style default name,
            // with no dialog; a null workingDir makes Path.Combine throw.
            var savedFilePath = Path.Combine(workingDir, defaultFileName);

            CommonFeatures.MarkingDataManager.ExportMarkFile(fileType, markFile, savedFilePath);

            return savedFilePath;
        }

        /// <summary>
        /// 編集中ファイルの救出を行います。
        /// 引数で指定したファイルを、ユーザーの参照で取得した場所にコピーします。
        /// </summary>
        /// <param name="rescuedFilePath">編集中ファイルが格納されているパス。</param>
        public void RescueMarkFileStep2(string rescuedFilePath)
        {
            if (string.IsNullOrEmpty(rescuedFilePath))
            {
                return;
            }

            if (!File.Exists(rescuedFilePath))
            {
                // A path that no longer exists ends the rescue without showing a dialog.
                return;
            }

            // サポートするファイルの拡張子
            var fileTypes = new[] { NaviFileType.MarkerFile };

            // ファイル名にはパス情報を除いた形で埋める
            SavingFileSelectionMessage2 vm = CreateShowSaveMarkFileDialogMessage(
                fileTypes, PathHelper.GetFileName(rescuedFilePath));
            WinFileSaveProcess winFileSaveProcess = new WinFileSaveProcess(_msgrProxy);
            // The callback copies the working-folder file to the chosen path; the dialog's default
            // name is the rescued file's name without its folder.
            WinFileSaveResults response = winFileSaveProcess.SaveToLocalFile(path =>
            {
                // 指定したワーキングフォルダからユーザーの指定した場所にコピーする
                SaveHelper.CopySavedFileToLocalFile(rescuedFilePath, path);
            }, vm);

            if (WinFileSaveResults.ResultType.OK == response?.Result)
            {
                string savedPath = response?.SavedFileName ?? string.Empty;
                LastAccessFileHelper.GetInstance().UpdateAccessFilesList(savedPath);
            }
        }

        /// <summary>
        /// レジストリ ファイルのファイル一覧について選択された資源ファイルを書き出します。
        /// </summary>
        /// <param name="fileInfo">資源ファイル情報。</param>
        public void ExportResourceFile(LmFileInfo fileInfo)
        {
            ThrowIf.Null(fileInfo, nameof(fileInfo));

            // 資源ファイルの場合、
            // ファイル種別につき拡張子がひとつのファイル種別が対象
            SavingFileSelectionMessage2 vm = CreateShowSaveResourceFileDialogMessage(fileInfo);
            WinFileSaveProcess winFileSaveProcess = new WinFileSaveProcess(_msgrProxy);
            // The save result is ignored here, so unlike the mark-file exports this does not touch
            // the recent-files list.
            winFileSaveProcess.SaveToLocalFile(path =>
            {
                CommonFeatures.MarkingDataManager.ExportResourceFile(fileInfo, path);
            }, vm);
        }

        /// <summary>
        /// 編集フォントエディタ上でフォントファイルリストで選択されたフォントファイルを書き出します。
        /// </summary>
        /// <param name="fileInfo">ファイル情報。</param>
        /// <param name="resourceFile">リソースファイル。</param>
        /// <returns>書き出しに成功した場合は true。それ以外の場合は false。</returns>
        public bool ExportOfflineFontFile(LmFileInfo fileInfo, ResourceFile resourceFile)
        {
            ThrowIf.Null(fileInfo, nameof(fileInfo));
            ThrowIf.Null(resourceFile, nameof(resourceFile));

            // 資源ファイルの場合、
            // ファイル種別につき拡張子がひとつのファイル種別が対象
            SavingFileSelectionMessage2 vm = CreateShowSaveResourceFileDialogMessage(fileInfo);
            WinFileSaveProcess winFileSaveProcess = new WinFileSaveProcess(_msgrProxy);
            // fileInfo only shapes the dialog's filter and default name; the data written comes
            // from resourceFile.
            WinFileSaveResults response = winFileSaveProcess.SaveToLocalFile(path =>
            {
                // 資源ファイルを外部出力
                CommonFeatures.MarkingDataManager.ExportResourceFile(resourceFile, path);
            }, vm);

            // Returns true only on an OK result; the recent-files list is not updated.
            return WinFileSaveResults.ResultType.OK == response?.Result;
        }

        /// <summary>
        /// マーキングファイル保存用の保存ダイアログ メッセージを作成します。
        /// </summary>
        /// <param name="filterItems">ファイル タイプ群。</param>
        /// <param name="defaultFileName">デフォルトのファイル名。</param>
        /// <returns>保存ダイアログを表示するためのメッセージ。</returns>
        private SavingFileSelectionMessage2 CreateShowSaveMarkFileDialogMessage(NaviFileType[] filterItems, string defaultFileName)
        {
            string filter = filterItems.GetFileDialogFilter(false);
            // filterItems must yield at least one extension, because DefaultExt takes the first
            // and First throws on an empty sequence.
            IEnumerable<string> extentions = filterItems.SelectMany(t => t.GetFileExtensions());

            // 保存ダイアログ
            var saveFileDialogMessage = new SavingFileSelectionMessage2
            {
                FileName = defaultFileName,
                AddExtension = true,
                CreatePrompt = false,
                Filter = filter,
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = extentions.First(),
                SupportedExtentions = extentions
            };

            return saveFileDialogMessage;
        }

        /// <summary>
        /// 資源ファイル保存用の保存ダイアログ メッセージを作成します。
        /// </summary>
        /// <param name="fileInfo">ファイルの情報。</param>
        /// <returns>保存ダイアログを表示するためのメッセージ。</returns>
        private SavingFileSelectionMessage2 CreateShowSaveResourceFileDialogMessage(LmFileInfo fileInfo)
        {
            ThrowIf.Null(fileInfo, nameof(fileInfo));

            var fileType = fileInfo.FileType;

            // 保存ダイアログ
            string filter = LmFileTypeExtention.GetFileDialogFilter(fileType);
            // ToArray fixes the extension list once; its first entry serves both as DefaultExt and
            // as the suffix of the default name.
            var extentions = LmFileTypeExtention.GetFileExtensions(fileType).ToArray();
            var defaultExt = extentions.First();

            string defaultFileName = string.Empty;
            // A null Filename, or one whose base name comes back empty, leaves defaultFileName
            // empty, so the dialog opens with no file name.
            string baseName = (fileInfo.Filename == null ? null : PathHelper.GetFileNameWithoutExtension(fileInfo.Filename)) ?? string.Empty;
            if(!string.IsNullOrEmpty(baseName))
            {
                // The stored extension is dropped and replaced by the type's default extension, so
                // a stored name with base font1 is offered as font1 followed by defaultExt.
                defaultFileName = baseName + defaultExt;
            }

            var saveFileDialogMessage = new SavingFileSelectionMessage2
            {
                FileName = defaultFileName,
                AddExtension = true,
                CreatePrompt = false,
                Filter = filter,
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = defaultExt,
                SupportedExtentions = extentions
            };

            return saveFileDialogMessage;
        }
    }
}
