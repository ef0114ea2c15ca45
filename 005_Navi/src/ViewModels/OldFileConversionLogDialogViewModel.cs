/*
 * Shows the conversion log text and, when the dialog is closed, optionally saves it to a
 * user-chosen file first. CloseAndSave calls GenerateLogFile when IsRequiredToSave is set.
 * GenerateLogFile builds a save-dialog message with a timestamped default name, routes
 * confirmation and dialog requests through a messenger proxy to this dialog's message keys, and
 * lets WinFileSaveProcess call back with the chosen path. The write runs on a worker task under
 * LongOperationExecuter, which reports busy state to the view. The window is asked to close only
 * when saving succeeded or was not required, so a failed or cancelled save keeps the dialog open.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LmCore;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using Livet.Messaging;

namespace Navi.ViewModels
{
    public class OldFileConversionLogDialogViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region private fields
        /// <summary>
        /// The placeholder receives a local timestamp formatted to the second, so two saves within
        /// the same second propose the same name; the overwrite prompt covers that case.
        /// </summary>
        private const string FILENAME_FORMAT = "Log{0}";
        private const string FILENAME_DATE_FORMAT = "yyyyMMddHHmmss";

        private ICommand _closeAndSaveCommand;
        /// <summary>
        /// Saving is requested by default until the view turns it off.
        /// </summary>
        private bool _isRequiredToSave = true;
        private string _logText = string.Empty;

        #endregion

        #region Constructor
        public OldFileConversionLogDialogViewModel()
        {
        }
        #endregion

        #region Public Event

        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region Public Properties

        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        /// <summary>
        /// ログファイル生成の要否を取得/設定します
        /// </summary>
        /// <value>
        /// ログファイルを生成するなら <c>true</c>、
        /// 変換ログファイルが不要なら <c>false</c>。
        /// </value>
        public bool IsRequiredToSave
        {
            get { return _isRequiredToSave; }
            set { this.SetPropertyValue(value, ref _isRequiredToSave); }
        }

        /// <summary>
        /// ログ本文文字列を取得設定します
        /// </summary>
        /// <value>
        /// ログの本文文字列情報。
        /// </value>
        public string LogText
        {
            get { return _logText; }
            internal set { this.SetPropertyValue(value, ref _logText); }
        }
        #region Command Properties
        public ICommand CloseAndSaveCommand
        {
            get
            {
                return this.CreateRelayCommand(ref _closeAndSaveCommand,
                    p => this.CloseAndSave(), p => this.CanCloseAndSave());
            }
        }
        #endregion
        #endregion

        private bool CanCloseAndSave()
        {
            return true;
        }

        /// <summary>
        /// ログの保存処理を行い、このダイアログを閉じます
        /// </summary>
        private void CloseAndSave()
        {
            // Starts true so that, when saving is not required, the dialog closes straight away.
            var isSaved = true;

            // ログファイル生成が要求されていればファイル保存処理を行う
            if (this.IsRequiredToSave)
            {
                isSaved = GenerateLogFile();
            }

            if (isSaved)
            {
                this.CloseWindow();
            }
        }

        /// <summary>
        /// このダイアログを閉じます
        /// </summary>
        private void CloseWindow()
        {
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }


        /// <summary>
        /// ログファイルを生成する。
        /// </summary>
        /// <returns>保存に成功したか否か</returns>
        private bool GenerateLogFile()
        {
            var type = NaviFileType.FileConversionLogFile;
            var filter = type.GetFileDialogFilter();

            var extensions = type.GetFileExtensions();
            // The file type's first extension becomes the default extension added to the proposed
            // name.
            var defaultExt = extensions.First();

            var name = string.Format(FILENAME_FORMAT, DateTime.Now.ToString(FILENAME_DATE_FORMAT));

            var fileName = name + defaultExt;
            var message = new SavingFileSelectionMessage2()
            {
                FileName = fileName,
                AddExtension = true,
                CreatePrompt = false,
                Filter = filter,
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = defaultExt,
                SupportedExtentions = extensions
            };

            var messenger = this.CreateMessengerProxy();
            // Confirmation and save-dialog requests go to message keys ending in OnConvLog, so
            // this dialog's own view handles them.
            messenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnConvLog");
            messenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnConvLog");

            var process = new WinFileSaveProcess(messenger);

            // The process calls back with the chosen path; LongOperationExecuter runs the async
            // write and forwards its progress messages to the busy indicator key.
            var response = process.SaveToLocalFile(saveFilePath => LongOperationExecuter.Execute(
                    async () => await this.GenerateLogFileCoreAsync(saveFilePath, this.LogText),
                    m => this.RaiseMessage("MK_ShowBusyIndicatorOnConvLog", m)),
                message);

            // Only a Succeeded result counts; any other result type makes CloseAndSave keep the
            // window open.
            return response.Result == WinFileSaveResults.ResultType.Succeeded;
        }

        /// <summary>
        /// 指定したパスにログファイルを生成する。(非同期)
        /// </summary>
        /// <param name="path">ログファイルを生成するパス</param>
        private async Task GenerateLogFileCoreAsync(string path, string logText)
        {
            // Runs the synchronous write on a thread-pool task so the UI thread is not blocked
            // while the file is written.
            await Task.Factory.StartNew(() => this.GenerateLogFileCore(path, logText));
        }

        /// <summary>
        /// 指定したパスにログファイルを生成する。
        /// </summary>
        /// <param name="dstFilePath">保存するファイルのフルパス</param>
        private void GenerateLogFileCore(string dstFilePath, string logText)
        {
            // The write goes to the temporary path that SaveHelper supplies, and SaveHelper is
            // handed the final destination path.
            SaveHelper.SaveToLocalFile(tmpPath =>
            {
                // FileMode.Create truncates any existing file, and FileShare.None blocks other
                // access while writing.
                using (var stream = WinFileSystemHelper.CreateFileStream(tmpPath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var sw = new StreamWriter(stream, EncodingBox.UTF8))
                {
                    sw.Write(logText);
                    // Writes a line break after the text, so the file always ends with a newline.
                    sw.WriteLine();
                }
            }, dstFilePath);
        }
    }
}
