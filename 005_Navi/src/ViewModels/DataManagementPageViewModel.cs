/*
 * Runs the backup and restore operations of a data management page and hosts three child
 * view-models that manage mark, logo and font files. A backup asks for a destination and an
 * optional comment, then starts one background worker on the selected host; its callbacks update a
 * modal progress view-model. A restore is a chain: an optional snippet read, a full data read and
 * the restore itself, each started from the previous step's completion callback, with the
 * confirmation dialogs shown over the progress window. Workers and progress view-models are shared
 * between methods as tagged disposables under fixed string names, while the restore working
 * directory and the contents-confirmed flag are kept in fields. Every start calls
 * CommonFeatures.BeginBackupRestore, and each failure, cancel, completion or abort path ends it
 * through EndBackupRestore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Livet.Messaging;
using LmCore;
using LmCore.Backup;
using LmCore.Exceptions;
using LmCore.MarkingEdit;
using LmCore.Packaging;
using LmCore.Utility;
using LmData.Properties;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// Represents the view-model viewing data management page.
	/// </summary>
	public class DataManagementPageViewModel : PageCompositeContentViewModel
	{
		//===================================================================
		// プライベート フィールド
		//===================================================================
		#region private fields

		/// <summary>
		/// バックアップ コマンド。
		/// </summary>
		private ICommand backupCommand = null;

		/// <summary>
		/// リストア コマンド。
		/// </summary>
		private ICommand restoreCommand = null;

		/// <summary>
		/// バックアップ情報の内容確認が行われているか判定する変数。
		/// </summary>
		private bool _isConfirmedBackupFileContents = false;

		/// <summary>
		/// リストア操作に使用している作業用ディレクトリ。
		/// </summary>
		private string _currentRestoreWorkingDir = string.Empty;

		#endregion

		//===================================================================
		// コンストラクタ
		//===================================================================
		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="DataManagementPageViewModel" /> class.
		/// </summary>
		public DataManagementPageViewModel()
			: base()
		{

		}

		#endregion

		//===================================================================
		// プロパティ
		//===================================================================
		#region properties

		/// <summary>
		/// Gets the command to perform backup.
		/// </summary>
		public ICommand BackupCommand
		{
			// Built once on first read and cached until AbandonContexts clears the field; the
			// factory binds execution to Backup and the can-execute check to CanBackup.
			get
			{
				if (this.backupCommand == null)
				{
					this.backupCommand = MarkerOperationCommands.GetInstance().CreateCommand<BackupCommand>(
						p => this.Backup(),
						p => this.CanBackup());
				}

				return this.backupCommand;
			}
		}

		/// <summary>
		/// Gets the command to perform restore.
		/// </summary>
		public ICommand RestoreCommand
		{
			// Cached the same way as BackupCommand; execution goes to Restore, and CanRestore is
			// the can-execute check.
			get
			{
				if (this.restoreCommand == null)
				{
					this.restoreCommand = MarkerOperationCommands.GetInstance().CreateCommand<RestoreCommand>(
						p => this.Restore(),
						p => this.CanRestore());
				}

				return this.restoreCommand;
			}
		}

		#endregion

		//===================================================================
		// オーバーライド
		//===================================================================
		#region overrides

		/// <summary>
		/// Executes processing of beginning page session.
		/// </summary>
		protected override void BeginPageSession()
		{
			// Turns off the shared marking data manager's host-status data updates when the page
			// session starts; nothing in this class sets the flag back.
			var markingDataManager = CommonFeatures.MarkingDataManager;
			markingDataManager.IsUpdateHostStatusRelatedData = false;
		}

		/// <summary>
		/// Initializes view-model class for view objects.
		/// </summary>
		/// <param name="isDefaultPage">Assigns if show initial page</param>
		protected override void InitializeContexts(bool isDefaultPage)
		{
			// The three child view-models are built inside one Update call on a temporary
			// collection, and the collection is then assigned to Contents in one step.
			var temp = new DispatcherCollectionEx<ViewModelBase>();

			temp.Update(target =>
			{
				var markFileManger = this.CreateMarkFileManagementVM();
				if (markFileManger != null)
				{
					target.Add(markFileManger);
				}

				var logoFileManger = this.CreateLogoFileManagementVM();
				if (logoFileManger != null)
				{
					target.Add(logoFileManger);
				}

				var fontFileManger = this.CreateFontFileManagementVM();
				if (fontFileManger != null)
				{
					target.Add(fontFileManger);
				}
			}, true);

			this.Contents = temp;
			// Single() needs exactly one MarkFileManagementViewModel in the list;
			// CreateMarkFileManagementVM either returns one or throws, so the mark manager becomes
			// the initial selection.
			this.SelectedContent = temp.OfType<MarkFileManagementViewModel>().Single();
			// The handler registered here tears down any backup or restore that is still running
			// when the host disconnects.
			this.SubscribeHostDisconnected(this.OnHostDisconnected);
		}

		/// <summary>
		/// Creates the view-model managing mark files.
		/// </summary>
		/// <returns>The created view-model</returns>
		private MarkFileManagementViewModel CreateMarkFileManagementVM()
		{
			// If InitializeContexts throws, the new view-model is disposed before the exception is
			// rethrown, so a half-initialised child is not left undisposed and InitializeContexts
			// fails.
			var vm = new MarkFileManagementViewModel();
			try
			{
				vm.InitializeContexts(new ThumbnailViewerViewModel());
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Creates the view-model managing logo files.
		/// </summary>
		/// <returns>The created view-model</returns>
		private LogoFileManagementViewModel CreateLogoFileManagementVM()
		{
			// Same dispose-on-failure pattern as the mark file manager, applied to the logo file
			// manager.
			var vm = new LogoFileManagementViewModel();
			try
			{
				vm.InitializeContexts(new ThumbnailViewerViewModel());
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Creates the view-model managing font files.
		/// </summary>
		/// <returns>The created view-model</returns>
		private FontFileManagementViewModel CreateFontFileManagementVM()
		{
			// Same dispose-on-failure pattern, applied to the font file manager.
			var vm = new FontFileManagementViewModel();
			try
			{
				vm.InitializeContexts(new ThumbnailViewerViewModel());
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Releases resources of each child contents.
		/// </summary>
		protected override void AbandonContexts()
		{
			(this.backupCommand as BackupCommand)?.Abandon();
			(this.restoreCommand as RestoreCommand)?.Abandon();
			// The fields are cleared only after Abandon has been called on the command instances,
			// so the next read of either property builds a new command; base cleanup runs last.
			this.backupCommand = null;
			this.restoreCommand = null;
			base.AbandonContexts();
		}

		#endregion

		//===================================================================
		// プライベート メソッド
		//===================================================================
		#region private methods

		#region Eventハンドラ

		/// <summary>
		/// Eventハンドラ。コネクション状態変化通知。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnHostDisconnected(object sender, EventArgs e)
		{
			// Cancels the backup worker, force-aborts any restore, which closes its progress
			// window and deletes the working directory, then force-closes the backup progress
			// window. The global backup/restore flag is ended only if it is still set, and the
			// backup tags are removed last so the lookups above can still find them.
			var bg = this.GetTaggedDisposable<WrappedBackgroundWorker>("BackgroundWorker_Backup");
			bg?.Cancel();

			this.AbortRestoreOperation(true);

			var backupProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Backup");
			backupProgressVM?.ForceClose(false);

			if (CommonFeatures.IsDoingBackupRestore)
			{
				CommonFeatures.EndBackupRestore();
			}

			this.RemoveTaggedDisposable("BackgroundWorker_Backup");
			this.RemoveTaggedDisposable("ProgressVM_Backup");
		}

		#endregion

		#region 例外ハンドリング

		/// <summary>
		/// スローされたプログラム固有の例外を捕捉して、メッセージ通知する。
		/// </summary>
		/// <param name="ex">スローされた例外</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>プログラム固有の例外を検出したか、どうか。</returns>
		private bool HandleLaserMarkerException(Exception ex, ProgressViewModel progressVM)
		{
			// Returns false when no LaserMarkerException is found, so the caller can try its next
			// handler. When one is found, its message and a title taken from its Type display name
			// are shown in an OK-only box.
			LaserMarkerException lmEx = ex.FindException<LaserMarkerException>();
			if (lmEx == null)
			{
				return false;
			}

			string message = lmEx.Message;
			string title = EnumHelper.GetDisplayName(lmEx.Type);
			var icon = MessageIconHelper.GetMessgeIcon("E2048");
			var button = MessageBoxButton.OK;
			var defaultResult = MessageBoxResult.OK;

			var confirm = new ConfirmationMessage2(message, title, icon, button, defaultResult);

			// With a progress view-model the message is routed through it so the box appears over
			// the progress window; without one it goes through the root messenger.
			if (progressVM != null)
			{
				progressVM.RaiseMessage("MK_ShowMessageOnProgressViewer", confirm);
			}
			else
			{
				MessengerHelper.Raise("MK_ShowMessage", confirm);
			}

			return true;
		}

		/// <summary>
		/// スローされたキャンセルの例外を捕捉する。
		/// </summary>
		/// <param name="ex">スローされた例外</param>
		/// <returns>キャンセルの例外を検出したか、どうか。</returns>
		private bool HandleOperationCanceledException(Exception ex)
		{
			// キャンセルの例外は特別な処理を行わない。
			OperationCanceledException canceledEx = ex.FindException<OperationCanceledException>();
			// Returning true lets the caller switch the progress window to the cancelled state
			// instead of the error state.
			if (canceledEx != null)
			{
				return true;
			}

			return false;
		}

		#endregion

		#region バックアップ

		/// <summary>
		/// Gets a value determining if execute the backup command or not.
		/// </summary>
		/// <returns></returns>
		private bool CanBackup()
		{
			// Always true, so the backup command is never disabled by this view-model.
			return true;
		}

		/// <summary>
		/// バックアップの処理。
		/// </summary>
		private void Backup()
		{
			// isCompleted becomes true only after the worker has started and the progress window
			// has been requested. Every early return or exception leaves it false, and the finally
			// block then calls AbortBackupOperation(true).
			var isCompleted = false;
			ProgressViewModel backupProgressVM = null;
			try
			{
				// Starts the global backup/restore state first. Each exit must end it again,
				// either through the finally block below or through BackupCompleted.
				CommonFeatures.BeginBackupRestore();

				// ファイル保存先のパスを取得する。
				var destFilePath = string.Empty;
				// The save process's confirmation and save-dialog tokens are mapped to top-level
				// message keys, because no progress window exists yet at this point.
				var messengerProxy = new MessengerProxy(MessengerHelper.RootMessenger);
				messengerProxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
				messengerProxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");
				var fileSaveProcess = new WinFileSaveProcess(messengerProxy);

				var saveDlgMessage = this.CreateShowSaveFileDialogMessage();
				// Any result other than true, whether false or none, is treated as the user
				// cancelling the save dialog.
				var isCancelled = fileSaveProcess.SpecifySaveFilePath(out destFilePath, saveDlgMessage) != true;
				if (isCancelled)
				{
					return;
				}

				var destComment = string.Empty;
				// The comment dialog is shown only when PackagingUtil reports that the destination
				// can hold a comment; otherwise destComment stays empty. Declining the dialog ends
				// the backup before any progress window is created.
				if (PackagingUtil.GetInstance().CanSaveBackupComment(destFilePath))
				{
					var isContinue = this.ShowBackupCommentInput(out destComment);
					if (isContinue == false)
					{
						return;
					}
				}

				// The progress view-model is tagged before the worker starts because
				// BackupProgressChanged, BackupCompleted and the abort path all look it up by the
				// tag "ProgressVM_Backup".
				backupProgressVM = this.CreateRestoreBackupViewModel();
				this.AddTaggedDisposable("ProgressVM_Backup", backupProgressVM);

				// A host that is not an async backup provider ends the backup here without a
				// message, and the finally block then aborts the operation.
				var sp = SelectedHostHolder.SelectedControlHost as IAsyncBackupServiceProvider;
				if (sp == null)
				{
					return;
				}

				var param = new FullBackupParameter(destFilePath, destComment);
				// The worker reports back through these two delegates: progress goes to
				// BackupProgressChanged and completion goes to BackupCompleted.
				param.SetActions(
					eArgs => this.BackupProgressChanged(eArgs),
					eArgs => this.BackupCompleted(eArgs));

				// A null service or a null worker both give a null worker here, which leads to the
				// same silent exit and abort.
				var worker = sp.CreateBackupService()?.ExecuteAsync(param);
				if (worker == null)
				{
					return;
				}

				this.AddTaggedDisposable("BackgroundWorker_Backup", worker);

				// 進捗モーダルウィンドウ表示
				var message = new GenericInteractionMessage<object>(backupProgressVM);
				// isCompleted is set only after this request, so the finally block skips its abort
				// on this path.
				this.RaiseMessage("MK_ShowBackupProgressViewer", message);

				isCompleted = true;
				return;
			}
			catch
			{
				// Exceptions from the steps above are not rethrown. The progress view-model is
				// disposed and untagged, and the finally block still runs
				// AbortBackupOperation(true), which finds no tagged progress window to close.
				backupProgressVM?.Dispose();
				this.RemoveTaggedDisposable("ProgressVM_Backup");
				return;
			}
			finally
			{
				if (isCompleted == false)
				{
					this.AbortBackupOperation(true);
				}
			}
		}

		/// <summary>
		/// バックアップ用の進捗モーダルウィンドウのビュー モデルを作成する。
		/// </summary>
		/// <returns></returns>
		private ProgressViewModel CreateRestoreBackupViewModel()
		{
			// Builds the backup progress view-model: cancel is allowed and close is blocked while
			// the worker runs. Cancel only asks the worker to stop, and closing the window runs a
			// non-forced abort, because the window is already closing.
			var vm = new ProgressViewModel();
			try
			{
				vm.AllowCancel = true;
				vm.AllowClose = false;
				vm.Description = Resources.RES_ProgressMessage;
				vm.CancelAction = () => this.RequestCancelBackupOperation();
				vm.ClosedAction = () => this.AbortBackupOperation(false);
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// バックアップ操作のキャンセルを要求する。
		/// </summary>
		private void RequestCancelBackupOperation()
		{
			// Does nothing when no backup worker is tagged, for example after AbortBackupOperation
			// has removed it.
			var bg = this.GetTaggedDisposable<WrappedBackgroundWorker>("BackgroundWorker_Backup");
			if (bg != null)
			{
				bg.Cancel();
			}
		}

		/// <summary>
		/// 進行中のバックアップ操作を中止する。
		/// </summary>
		/// <param name="isForce">強制的に中止するならtrue、それ以外はfalse。</param>
		private void AbortBackupOperation(bool isForce)
		{
			// EndBackupRestore is called only while the state is active, so running this after
			// BackupCompleted has already ended it does not end it twice.
			if (CommonFeatures.IsDoingBackupRestore)
			{
				CommonFeatures.EndBackupRestore();
			}

			// キャンセルを要求する。
			this.RequestCancelBackupOperation();

			// フォームを閉じる。
			if (isForce)
			{
				// Only a forced abort closes the window itself; the ClosedAction path passes false
				// because the window is already closing.
				var vm = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Backup");
				vm?.ForceClose(false);
			}

			// The tags are removed after the cancel request and the close, because both of those
			// steps look the objects up by these tags.
			this.RemoveTaggedDisposable("BackgroundWorker_Backup");
			this.RemoveTaggedDisposable("ProgressVM_Backup");
		}

		/// <summary>
		/// バックアップ操作の進行状況が更新された際の処理を行います。
		/// </summary>
		/// <param name="e"></param>
		private void BackupProgressChanged(ProgressChangedEventArgs e)
		{
			// The description shows UserState only when it is a string and is cleared otherwise.
			// The percentage is passed on unscaled, unlike the restore phases, which scale theirs.
			var backupProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Backup");
			if (backupProgressVM != null)
			{
				backupProgressVM.Description = e.UserState is string ? e.UserState.ToString() : string.Empty;
				backupProgressVM.ProgressValue = e.ProgressPercentage;
			}
		}

		/// <summary>
		/// Called when execution of backup operation completed.
		/// </summary>
		/// <param name="e"></param>
		private void BackupCompleted(RunWorkerCompletedEventArgs e)
		{
			// The global state is ended before any result is examined, so every outcome below,
			// including the rethrow, leaves it ended.
			CommonFeatures.EndBackupRestore();

			var backupProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Backup");
			// Errors are checked in this order: a LaserMarkerException means failed, a
			// cancellation means cancelled, an external-save SaveException leads to a local save
			// retry, and anything else aborts and rethrows.
			if (e.Error != null)
			{
				// エラーメッセージのログ記録
				e.Error.WriteFlattenedExceptionToLog();

				var handled = this.HandleLaserMarkerException(e.Error, backupProgressVM);
				if (handled)
				{
					this.GotoBackupFailed(backupProgressVM);
					return;
				}

				handled = this.HandleOperationCanceledException(e.Error);
				if (handled)
				{
					this.GotoBackupCancelled(backupProgressVM);
					return;
				}

				// 例外はバックアップの作成時に発生したもの。

				WinFileSaveResults saveResult;
				// HandleSaveException returns false for every error except an external-save
				// SaveException. For that one, saveResult carries the outcome of the user's retry.
				handled = this.HandleSaveException(e.Error, out saveResult, backupProgressVM);
				if (handled)
				{
					// A missing saveResult counts as Failed. Succeeded, and any other value, shows
					// completion and adds the file name saved by the retry to the recent-files
					// list.
					var saveResultType = saveResult?.Result ?? WinFileSaveResults.ResultType.Failed;
					switch (saveResultType)
					{
						case WinFileSaveResults.ResultType.Failed:
							this.GotoBackupFailed(backupProgressVM);
							break;
						case WinFileSaveResults.ResultType.Cancel:
							this.GotoBackupCancelled(backupProgressVM);
							break;
						case WinFileSaveResults.ResultType.Succeeded:
						default:
							this.GotoBackupCompleted(backupProgressVM);

							// 外部保存完了時の最終アクセスファイルリストの更新
							var filepath = saveResult?.SavedFileName;
							LastAccessFileHelper.GetInstance().UpdateAccessFilesList(filepath);
							break;
					}

					return;
				}

				// For an unrecognised error, the progress window is force-closed and the tags are
				// cleared, then the error is rethrown inside an AggregateException that keeps its
				// message.
				this.AbortBackupOperation(true);
				throw new AggregateException(e.Error.Message, e.Error);
			}

			// On success, and on the handled error paths, the tags stay in place until the user
			// closes the window; its ClosedAction then runs AbortBackupOperation(false).
			if (e.Cancelled)
			{
				// キャンセルされた場合
				this.GotoBackupCancelled(backupProgressVM);
				return;
			}

			//==================================================
			// バックアップ完了。
			//==================================================
			this.GotoBackupCompleted(backupProgressVM);

			// 戻り値を取得する。
			var result = e.Result;

			// Only a FullBackupResult gets its error notification and cleanup and is added to the
			// recent-files list; any other result leaves just the completed window state.
			var backupRet = result as FullBackupResult;
			if (backupRet != null)
			{
				this.HandleBackupResult(backupRet);

				// 最終アクセスファイルリストの更新
				var filepath = backupRet.DestFilePath;
				LastAccessFileHelper.GetInstance().UpdateAccessFilesList(filepath);
			}
		}

		/// <summary>
		/// バックアップ結果を処理する。
		/// </summary>
		/// <param name="backupResult">バックアップ操作の結果</param>
		private void HandleBackupResult(FullBackupResult backupResult)
		{
			try
			{
				// The finally block runs Cleanup even if building or showing the notification
				// throws; a null result skips both the contents and the cleanup.
				var title = Resources.RES_BackupEnvSettingFialedMessageHeader;
				var notifier = EnvironmentSettingFailedMessageNotifier.GetInstance();
				notifier.NotifyMessage(backupResult?.ErrorContents, title);
			}
			finally
			{
				backupResult?.Cleanup();
			}
		}

		/// <summary>
		/// 名前を付けて保存メッセージを作成する。
		/// </summary>
		/// <returns>名前を付けて保存メッセージ</returns>
		private SavingFileSelectionMessage2 CreateShowSaveFileDialogMessage()
		{
			// The backup file type supplies the filter and the extension list. The first extension
			// becomes the default, and First() throws if that list is empty.
			var fileType = NaviFileType.BackupFile;
			var fileDialogFilter = fileType.GetFileDialogFilter();
			var supportedExtentionsAll = fileType.GetFileExtensions();
			string defaultExt = supportedExtentionsAll.First();
			// The default name is built from the connected marker's model name and serial number,
			// and is empty when the host is not a LaserMarker.
			var defaultFileName = this.CreateDefaultBackupFileName();

			var smars = new SavingFileSelectionMessage2()
			{
				FileName = defaultFileName,
				AddExtension = true,
				CreatePrompt = false,
				Filter = fileDialogFilter,
				OverwritePrompt = true,
				Title = string.Empty,
				DefaultExt = defaultExt,
				SupportedExtentions = supportedExtentionsAll
			};

			return smars;
		}

		/// <summary>
		/// 捕捉した例外を処理する。
		/// </summary>
		/// <param name="ex">スローされた例外</param>
		/// <param name="saveResult">保存処理の結果</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns></returns>
		private bool HandleSaveException(Exception ex, out WinFileSaveResults saveResult, ProgressViewModel progressVM)
		{
			// progressVM must not be null. saveResult starts as Failed, so errors that are not
			// handled leave the caller with a Failed result and handled set to false.
			ThrowIf.Null(progressVM, nameof(progressVM));

			var handled = false;
			saveResult = WinFileSaveResults.Failed;

			var saveEx = ex.FindException<SaveException>();
			// Only an external-save failure is retried. The dialogs are routed to the
			// progress-viewer keys so they appear over the open progress window, and the retry's
			// result is returned through saveResult.
			if ((saveEx != null) && (saveEx.Reason == SaveFailureReason.ExternalSaf))
			{
				// 外部保存失敗に対する名前を付けて保存メッセージを表示してリトライ。
				handled = true;

				// メッセージリレーをセットアップしてリトライ。
				var messengerProxy = progressVM.CreateMessengerProxy();
				messengerProxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnProgressViewer");
				messengerProxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnProgressViewer");

				var fileSaveProcess = new WinFileSaveProcess(messengerProxy);

				var saveDlgMessage = this.CreateShowSaveFileDialogMessage();
				saveResult = fileSaveProcess.RetrySaveToLocalFile(saveEx, saveDlgMessage);
			}

			return handled;
		}

		/// <summary>
		/// バックアップ操作が完了した。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoBackupCompleted(ProgressViewModel vm)
		{
			// Every final backup state disables cancel and enables close, so the user can dismiss
			// the window; closing it then triggers the non-forced abort.
			if (vm != null)
			{
				vm.Description = Resources.RES_CompleteMessage;
				vm.AllowCancel = false;
				vm.AllowClose = true;
			}
		}

		/// <summary>
		/// バックアップ操作がキャンセルされた。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoBackupCancelled(ProgressViewModel vm)
		{
			// The cancelled state also hides the progress bar, unlike the completed and failed
			// states.
			if (vm != null)
			{
				vm.Description = Resources.RES_Cancel;
				vm.AllowCancel = false;
				vm.AllowClose = true;
				vm.IsHideProgress = true;
			}
		}

		/// <summary>
		/// バックアップ操作が失敗した。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoBackupFailed(ProgressViewModel vm)
		{
			if (vm != null)
			{
				vm.Description = Resources.RES_Error;
				vm.AllowCancel = false;
				vm.AllowClose = true;
			}
		}

		/// <summary>
		/// バックアップ パッケージ ファイル名の既定値を作成する。
		/// </summary>
		/// <returns>既定値</returns>
		private string CreateDefaultBackupFileName()
		{
			// Only a LaserMarker host supplies the model name and serial number for the default
			// file name.
			var host = SelectedHostHolder.SelectedControlHost;
			var laserMarker = host as LaserMarker;
			if (laserMarker != null)
			{
				return FullBackupParameter.BuildDefaultFileName(laserMarker.ModelName, laserMarker.SerialNumber);
			}

			return string.Empty;
		}

		/// <summary>
		/// バックアップ時のコメント入力画面を表示する。
		/// </summary>
		/// <param name="comment">ユーザーが入力したコメント。</param>
		/// <returns>コメント入力が完了したならtrue、それ以外はfalse。</returns>
		private bool ShowBackupCommentInput(out string comment)
		{
			// isContinue becomes true only through ApplyAction. Closing the dialog without
			// applying therefore returns false with an empty comment, and the values are read only
			// after the dialog interaction has returned.
			var isContinue = false;
			var result = string.Empty;
			using (var vm = new BackupCommentInputViewModel())
			{
				vm.ApplyAction = str =>
				{
					result = str;
					isContinue = true;
				};

				var message = new GenericInteractionMessage<object>(vm);
				this.RaiseMessage("MK_ShowBackupCommentInput", message);
			}

			comment = result;
			return isContinue;
		}

		#endregion

		#region リストア

		/// <summary>
		/// Gets a value determining if execute the restore command or not.
		/// </summary>
		/// <returns></returns>
		private bool CanRestore()
		{
			// Always true, so the restore command is never disabled by this view-model.
			return true;
		}

		/// <summary>
		/// リストアの処理。
		/// </summary>
		private void Restore()
		{
			// Follows the same completion-flag pattern as Backup: any exit before the progress
			// window is requested runs AbortRestoreOperation(true) in the finally block.
			var isCompleted = false;
			ProgressViewModel restoreProgressVM = null;
			try
			{
				CommonFeatures.BeginBackupRestore();

				// リストアするファイルを選択する。
				var sourceFilePath = string.Empty;
				// A cancelled dialog and a file with an unsupported type both end the restore
				// here, before any working directory exists.
				var isSelected = this.ShowOpenFileDialog(out sourceFilePath);
				if (isSelected == false)
				{
					return;
				}

				// リストアの前にファイルのスナップショットを取得するかを判別する。
				var canSnippetData = false;
				// When a snippet can be read from the file, the restore starts with a snippet read
				// so the contents can be confirmed first; otherwise it goes straight to the full
				// data read.
				if (PackagingUtil.GetInstance().CanReadSnippetData(sourceFilePath))
				{
					canSnippetData = true;
				}

				restoreProgressVM = this.CreateRestoreProgressViewModel();
				this.AddTaggedDisposable("ProgressVM_Restore", restoreProgressVM);

				var sp = SelectedHostHolder.SelectedControlHost as IAsyncBackupServiceProvider;
				if (sp == null)
				{
					return;
				}

				// The session id is captured now; each later phase calls CheckSessionId against
				// the marking data manager and fails if the session no longer matches.
				var sessionId = CommonFeatures.MarkingDataManager.CurrentSessionId;
				// Each restore gets its own temporary working directory. Every failure, cancel and
				// completion path deletes it and resets this field to empty.
				this._currentRestoreWorkingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Restore);

				GenericInteractionMessage<object> message;
				if (canSnippetData)
				{
					// スナップショットを取得する。
					this.GotoReadRestoreSnippetDataStarted(restoreProgressVM);

					// The snippet read gets no function limit checker, only the file, the session
					// and the working directory.
					var param = new PrepareRestorationParameter(
						sourceFilePath,
						sessionId,
						this._currentRestoreWorkingDir,
						null);

					param.SetActions(
						eArgs => this.OnReadRestoreSnippetDataProgressChanged(eArgs),
						eArgs => this.OnReadRestoreSnippetDataCompleted(eArgs));

					var worker = sp.CreateRestoreService()?.ReadSnippetDataAsync(param);
					if (worker == null)
					{
						return;
					}

					this.AddTaggedDisposable("BackgroundWorker_ReadRestoreSnippetData", worker);
				}
				else
				{
					// 全データを取得する。
					this.GotoReadRestoreFullDataStarted(restoreProgressVM);

					// The full read gets a clone of the current function limit checker instead of
					// the shared instance.
					var functionLimitChecker = ICloneableExtensionMethods.CreateClone<IFunctionLimitChecker>((ICloneable)FunctionLimitChecker.Current);
					var param = new PrepareRestorationParameter(
						sourceFilePath,
						sessionId,
						this._currentRestoreWorkingDir,
						functionLimitChecker);

					param.SetActions(
						eArgs => this.OnReadRestoreFullDataProgressChanged(eArgs),
						eArgs => this.OnReadRestoreFullDataCompleted(eArgs));

					var worker = sp.CreateRestoreService()?.ReadFullDataAsync(param);
					if (worker == null)
					{
						return;
					}

					this.AddTaggedDisposable("BackgroundWorker_ReadRestoreFullData", worker);
				}

				// 進捗モーダルウィンドウ表示
				message = new GenericInteractionMessage<object>(restoreProgressVM);
				this.RaiseMessage("MK_ShowRestoreProgressViewer", message);

				isCompleted = true;
				return;
			}
			catch
			{
				// Exceptions are not rethrown, matching the Backup method; the finally block still
				// force-aborts the restore.
				restoreProgressVM?.Dispose();
				this.RemoveTaggedDisposable("ProgressVM_Restore");
				return;
			}
			finally
			{
				if (isCompleted == false)
				{
					this.AbortRestoreOperation(true);
				}
			}
		}

		/// <summary>
		/// リストア用の進捗モーダルウィンドウのビュー モデルを作成する。
		/// </summary>
		/// <returns></returns>
		private ProgressViewModel CreateRestoreProgressViewModel()
		{
			// AllowCancel and AllowClose are not set here; the GotoRestore and GotoRead state
			// methods set them for each phase.
			var vm = new ProgressViewModel();
			try
			{
				vm.CancelAction = () => this.RequestCancelRestoreOperation();
				vm.ClosedAction = () =>
				{
					this.AbortRestoreOperation(false);
					// The reboot prompt depends on the window text: it appears only when the
					// description still equals the completion message, which GotoRestoreCompleted
					// sets and GotoRestoreFailed overwrites.
					if (vm.Description.Equals(Resources.RES_CompleteMessage))
					{
						this.ShowRebootRequest();
					}
				};
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// リストア操作のキャンセルを要求する。
		/// </summary>
		private void RequestCancelRestoreOperation()
		{
			// One restore may have a worker under any of these three tags, depending on its phase,
			// so each one is looked up and cancelled if present.
			var names = new[]
			{
				"BackgroundWorker_ReadRestoreSnippetData",
				"BackgroundWorker_ReadRestoreFullData",
				"BackgroundWorker_Restore"
			};

			foreach (var name in names)
			{
				var bg = this.GetTaggedDisposable<WrappedBackgroundWorker>(name);
				bg?.Cancel();
			}
		}

		/// <summary>
		/// 進行中のリストア操作を中止する。
		/// </summary>
		/// <param name="isForce">強制的に中止するならtrue、それ以外はfalse。</param>
		private void AbortRestoreOperation(bool isForce)
		{
			// Besides ending the state, cancelling the workers and optionally closing the window,
			// this deletes the working directory, resets the confirmation flag and removes all
			// four restore tags.
			if (CommonFeatures.IsDoingBackupRestore)
			{
				CommonFeatures.EndBackupRestore();
			}

			// キャンセルを要求する。
			this.RequestCancelRestoreOperation();

			// フォームを閉じる。
			if (isForce)
			{
				var vm = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Restore");
				vm?.ForceClose(false);
			}

			WinFileSystemHelper.DeleteDirectory(this._currentRestoreWorkingDir);
			this._currentRestoreWorkingDir = string.Empty;
			this._isConfirmedBackupFileContents = false;

			this.RemoveTaggedDisposable("BackgroundWorker_ReadRestoreSnippetData");
			this.RemoveTaggedDisposable("BackgroundWorker_ReadRestoreFullData");
			this.RemoveTaggedDisposable("BackgroundWorker_Restore");
			this.RemoveTaggedDisposable("ProgressVM_Restore");
		}

		/// <summary>
		/// スナップショット取得の進行状況が更新された際の処理を行います。
		/// </summary>
		/// <param name="e"></param>
		private void OnReadRestoreSnippetDataProgressChanged(ProgressChangedEventArgs e)
		{
		}

		/// <summary>
		/// スナップショット取得の処理（バックグラウンドで動かす処理）が完了した。
		/// </summary>
		/// <param name="e"></param>
		private void OnReadRestoreSnippetDataCompleted(RunWorkerCompletedEventArgs e)
		{
			// isCompleted becomes true only when the full data read has been started. Every other
			// outcome ends the global state and deletes the working directory in the finally
			// block, even after a handled error or a cancel.
			var isCompleted = false;
			try
			{
				var restoreProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Restore");
				if (e.Error != null)
				{
					// エラーメッセージのログ記録
					e.Error.WriteFlattenedExceptionToLog();

					// Uses the same error order as the backup: a LaserMarkerException means failed
					// and a cancellation means cancelled; anything else is force-aborted and
					// rethrown.
					var handled = this.HandleLaserMarkerException(e.Error, restoreProgressVM);
					if (handled)
					{
						this.GotoRestoreFailed(restoreProgressVM);
						return;
					}

					handled = this.HandleOperationCanceledException(e.Error);
					if (handled)
					{
						this.GotoRestoreCancelled(restoreProgressVM);
						return;
					}

					this.AbortRestoreOperation(true);
					throw new AggregateException(e.Error.Message, e.Error);
				}

				if (e.Cancelled)
				{
					// キャンセルされた場合
					this.GotoRestoreCancelled(restoreProgressVM);
					return;
				}

				this.GotoReadRestoreSnippetDataCompleted(restoreProgressVM);

				// 戻り値の情報からスナップショットの処理を行う
				var result = e.Result;
				var prepareResult = result as PrepareRestorationResult;
				if (prepareResult != null)
				{
					// The helper returns true when the full read has started, false when the
					// restore fails, and null when the user cancels. A result that is not a
					// PrepareRestorationResult also counts as failed.
					var snippetRet = this.HandleReadRestoreSnippetDataResult(prepareResult, restoreProgressVM);
					if (snippetRet.HasValue)
					{
						if (snippetRet.Value == true)
						{
							this.GotoReadRestoreFullDataStarted(restoreProgressVM);
							isCompleted = true;
							return;
						}

						this.GotoRestoreFailed(restoreProgressVM);
						return;
					}

					this.GotoRestoreCancelled(restoreProgressVM);
					return;
				}

				this.GotoRestoreFailed(restoreProgressVM);
			}
			finally
			{
				if (isCompleted == false)
				{
					CommonFeatures.EndBackupRestore();
					WinFileSystemHelper.DeleteDirectory(this._currentRestoreWorkingDir);
					this._currentRestoreWorkingDir = string.Empty;
					this._isConfirmedBackupFileContents = false;
				}
			}
		}

		/// <summary>
		/// 捕捉したスナップショットを処理する。
		/// </summary>
		/// <param name="prepareResult">検証結果</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>処理を継続する場合はtrue、中断する場合はfalse、キャンセルの場合はnull。</returns>
		private bool? HandleReadRestoreSnippetDataResult(PrepareRestorationResult prepareResult, ProgressViewModel progressVM)
		{
			// isContinue is set only after the full read worker has been tagged. Every other exit,
			// including an exception, deletes the working directory, clears the flag and cleans up
			// prepareResult in the finally block.
			var isContinue = false;
			try
			{
				// Without a snippet, both checks are skipped and the flag stays false, so the full
				// data phase asks for the contents confirmation instead.
				var snippet = prepareResult.GetSnippet();
				if (snippet != null)
				{
					// 仕様バージョンの確認
					var ver = snippet.GetSpecVersion();
					var confirmedSpecVersion = this.ConfirmSpecVersion(ver, progressVM);
					if (!confirmedSpecVersion)
					{
						return null;
					}

					var isOk = this.ConfirmBackupFileContents(snippet, progressVM);
					if (!isOk)
					{
						return null;
					}

					// 内容確認済みの場合、処理済みとする。
					this._isConfirmedBackupFileContents = true;
				}

				var host = SelectedHostHolder.SelectedControlHost;
				// A missing host or a changed session counts as failure, not cancellation, so the
				// window shows the error state.
				if (host == null || !prepareResult.CheckSessionId(CommonFeatures.MarkingDataManager))
				{
					return false;
				}

				var sp = host as IAsyncBackupServiceProvider;
				if (sp == null)
				{
					return false;
				}

				// The full read parameter is built from the snippet result and the same working
				// directory; its callbacks are the same ones the direct full read path uses.
				var param = prepareResult.CreateReadFullDataParameter(this._currentRestoreWorkingDir);
				param.SetActions(
					eArgs => this.OnReadRestoreFullDataProgressChanged(eArgs),
					eArgs => this.OnReadRestoreFullDataCompleted(eArgs));

				var worker = sp.CreateRestoreService()?.ReadFullDataAsync(param);
				if (worker == null)
				{
					return false;
				}

				this.AddTaggedDisposable("BackgroundWorker_ReadRestoreFullData", worker);
				isContinue = true;
				return true;
			}
			finally
			{
				if (isContinue == false)
				{
					WinFileSystemHelper.DeleteDirectory(this._currentRestoreWorkingDir);
					this._currentRestoreWorkingDir = string.Empty;
					this._isConfirmedBackupFileContents = false;

					prepareResult?.Cleanup();
				}
			}
		}

		/// <summary>
		/// 全データ取得の進行状況が更新された際の処理を行います。
		/// </summary>
		/// <param name="e"></param>
		private void OnReadRestoreFullDataProgressChanged(ProgressChangedEventArgs e)
		{
			var restoreProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Restore");
			if (restoreProgressVM != null)
			{
				restoreProgressVM.Description = e.UserState is string ? e.UserState.ToString() : string.Empty;
				// The bounds 0 and 50 used here, against 50 and 100 in OnRestoreProgressChanged,
				// put the read phase and the restore phase on separate parts of the same progress
				// bar.
				int percent = ProgressValueHelper.CalcPercentage(e.ProgressPercentage, 0, 50);
				restoreProgressVM.ProgressValue = percent;
			}
		}

		/// <summary>
		/// 全データ取得の処理（バックグラウンドで動かす処理）が完了した。
		/// </summary>
		/// <param name="e"></param>
		private void OnReadRestoreFullDataCompleted(RunWorkerCompletedEventArgs e)
		{
			// Mirrors the snippet completion handler. Only a started restore worker sets
			// isCompleted; all other outcomes end the state and delete the working directory.
			var isCompleted = false;
			try
			{
				var restoreProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Restore");
				if (e.Error != null)
				{
					// エラーメッセージのログ記録
					e.Error.WriteFlattenedExceptionToLog();

					var handled = this.HandleLaserMarkerException(e.Error, restoreProgressVM);
					if (handled)
					{
						this.GotoRestoreFailed(restoreProgressVM);
						return;
					}

					handled = this.HandleOperationCanceledException(e.Error);
					if (handled)
					{
						this.GotoRestoreCancelled(restoreProgressVM);
						return;
					}

					this.AbortRestoreOperation(true);
					throw new AggregateException(e.Error.Message, e.Error);
				}

				if (e.Cancelled)
				{
					// キャンセルされた場合
					this.GotoRestoreCancelled(restoreProgressVM);
					return;
				}

				this.GotoReadRestoreFullDataCompleted(restoreProgressVM);

				// 戻り値の情報から全データの処理を行う
				var result = e.Result;
				var prepareResult = result as PrepareRestorationResult;
				if (prepareResult != null)
				{
					// true moves the window to the restore-started state, false to failed and null
					// to cancelled; a missing PrepareRestorationResult also counts as failed.
					var fullDataRet = this.HandleReadRestoreFullDataResult(prepareResult, restoreProgressVM);
					if (fullDataRet.HasValue)
					{
						if (fullDataRet.Value == true)
						{
							this.GotoRestoreStarted(restoreProgressVM);
							isCompleted = true;
							return;
						}

						this.GotoRestoreFailed(restoreProgressVM);
						return;
					}

					this.GotoRestoreCancelled(restoreProgressVM);
					return;
				}

				this.GotoRestoreFailed(restoreProgressVM);
			}
			finally
			{
				if (isCompleted == false)
				{
					CommonFeatures.EndBackupRestore();
					WinFileSystemHelper.DeleteDirectory(this._currentRestoreWorkingDir);
					this._currentRestoreWorkingDir = string.Empty;
					this._isConfirmedBackupFileContents = false;
				}
			}
		}

		/// <summary>
		/// 捕捉した全データを処理する。
		/// </summary>
		/// <param name="prepareResult">検証結果</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>処理を継続する場合はtrue、中断する場合はfalse、キャンセルの場合はnull。</returns>
		private bool? HandleReadRestoreFullDataResult(PrepareRestorationResult prepareResult, ProgressViewModel progressVM)
		{
			// The checks run in order: contents, unless already confirmed, then function limits,
			// vector files and restore item selection. Each user decline returns null (cancelled),
			// while host, session, provider or worker problems return false (failed).
			var isContinue = false;
			try
			{
				if (this._isConfirmedBackupFileContents == false)
				{
					// This handles the direct full read path, and snippet files whose snippet was
					// empty, by using the snippet carried in the full result.
					var isOk = this.ConfirmBackupFileContents(prepareResult.GetSnippet(), progressVM);
					if (!isOk)
					{
						return null;
					}
				}

				var isFunctionLimitChecked = this.ConfirmFunctionLimit(prepareResult.FilterResults, progressVM);
				if (!isFunctionLimitChecked)
				{
					return null;
				}

				var isVecChecked = this.ConfirmVecFileContents(prepareResult.GetResourceFiles(), progressVM);
				if (!isVecChecked)
				{
					return null;
				}

				// リストア対象項目の確認
				var restoreOpts = this.ConfirmRestoreItems(progressVM);
				if (restoreOpts == null)
				{
					// ユーザーが分割項目ダイアログを中止。
					return null;
				}

				var host = SelectedHostHolder.SelectedControlHost;
				if ((host == null) || !prepareResult.CheckSessionId(CommonFeatures.MarkingDataManager))
				{
					return false;
				}

				var sp = host as IAsyncBackupServiceProvider;
				if (sp == null)
				{
					return false;
				}

				// The restore parameter takes ownership of prepareResult and the chosen options;
				// prepareResult is cleaned up here only when the restore does not start.
				var param = new FullRestoreParameter(prepareResult, restoreOpts);
				param.SetActions(
					eArgs => this.OnRestoreProgressChanged(eArgs),
					eArgs => this.OnRestoreCompleted(eArgs));

				var worker = sp.CreateRestoreService()?.ExecuteAsync(param);
				if (worker == null)
				{
					return false;
				}

				this.AddTaggedDisposable("BackgroundWorker_Restore", worker);
				isContinue = true;
				return true;
			}
			finally
			{
				if (isContinue == false)
				{
					WinFileSystemHelper.DeleteDirectory(this._currentRestoreWorkingDir);
					this._currentRestoreWorkingDir = string.Empty;
					this._isConfirmedBackupFileContents = false;

					prepareResult?.Cleanup();
				}
			}
		}

		/// <summary>
		/// リストア操作の進行状況が更新された際の処理を行います。
		/// </summary>
		/// <param name="e"></param>
		private void OnRestoreProgressChanged(ProgressChangedEventArgs e)
		{
			var restoreProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Restore");
			if (restoreProgressVM != null)
			{
				restoreProgressVM.Description = e.UserState is string ? e.UserState.ToString() : string.Empty;
				// Maps the restore's own percentage into the upper range, 50 to 100, that follows
				// the read phase.
				int percent = ProgressValueHelper.CalcPercentage(e.ProgressPercentage, 50, 100);
				restoreProgressVM.ProgressValue = percent;
			}
		}

		/// <summary>
		/// リストア操作（バックグラウンドで動かす処理）が完了した。
		/// </summary>
		/// <param name="e"></param>
		private void OnRestoreCompleted(RunWorkerCompletedEventArgs e)
		{
			// Ends the global state before examining the result. On the handled error paths the
			// working directory remains until the window's ClosedAction runs the non-forced abort.
			CommonFeatures.EndBackupRestore();

			var restoreProgressVM = this.GetTaggedDisposable<ProgressViewModel>("ProgressVM_Restore");
			if (e.Error != null)
			{
				// エラーメッセージのログ記録
				e.Error.WriteFlattenedExceptionToLog();

				var handled = this.HandleLaserMarkerException(e.Error, restoreProgressVM);
				if (handled)
				{
					this.GotoRestoreFailed(restoreProgressVM);
					return;
				}

				handled = this.HandleOperationCanceledException(e.Error);
				if (handled)
				{
					this.GotoRestoreCancelled(restoreProgressVM);
					return;
				}

				this.AbortRestoreOperation(true);
				throw new AggregateException(e.Error.Message, e.Error);
			}

			if (e.Cancelled)
			{
				// キャンセルされた場合
				this.GotoRestoreCancelled(restoreProgressVM);
				return;
			}

			//==================================================
			// リストア完了。
			//==================================================
			this.GotoRestoreCompleted(restoreProgressVM);

			// 戻り値を取得する。
			var result = e.Result;

			// When the result is not a FullRestoreResult, the completed state is replaced by
			// failed, which also stops the reboot prompt on close, and the working directory is
			// deleted here.
			var restoreRet = result as FullRestoreResult;
			if (restoreRet != null)
			{
				this.HandleRestoreResult(restoreRet);
			}
			else
			{
				this.GotoRestoreFailed(restoreProgressVM);


				// restoreが失敗しても一時ファイルは削除
				WinFileSystemHelper.DeleteDirectory(this._currentRestoreWorkingDir);
				this._currentRestoreWorkingDir = string.Empty;
				this._isConfirmedBackupFileContents = false;
			}
		}

		/// <summary>
		/// リストア結果を処理する。
		/// </summary>
		/// <param name="restoreResult">リストア操作の結果</param>
		private void HandleRestoreResult(FullRestoreResult restoreResult)
		{
			try
			{
				// When ExecuteDataLoaded returns false, the notification and the log are skipped,
				// but the finally block still deletes the working directory and cleans up the
				// result.
				if (!restoreResult.ExecuteDataLoaded(CommonFeatures.MarkingDataManager))
				{
					return;
				}

				var title = Resources.RES_RestoreEnvSettingFialedMessageHeader;
				var notifier = EnvironmentSettingFailedMessageNotifier.GetInstance();
				notifier.NotifyMessage(restoreResult.ErrorContents, title);

				restoreResult.WriteLog();
			}
			finally
			{
				WinFileSystemHelper.DeleteDirectory(this._currentRestoreWorkingDir);
				this._currentRestoreWorkingDir = string.Empty;
				this._isConfirmedBackupFileContents = false;

				restoreResult?.Cleanup();
			}
		}

		/// <summary>
		/// リストア操作のスナップショット取得が開始された。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoReadRestoreSnippetDataStarted(ProgressViewModel vm)
		{
			// The snippet read shows an indeterminate bar because its progress handler does
			// nothing.
			if (vm != null)
			{
				vm.Description = Resources.RES_ProgressMessage;
				vm.AllowCancel = true;
				vm.AllowClose = false;
				vm.IsIndeterminate = true;
			}
		}

		/// <summary>
		/// リストア操作のスナップショット取得が完了した。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoReadRestoreSnippetDataCompleted(ProgressViewModel vm)
		{
			// Cancel stays enabled after the snippet read because the contents and version
			// dialogs, and the full read, still follow.
			if (vm != null)
			{
				vm.AllowCancel = true;
				vm.AllowClose = false;
			}
		}

		/// <summary>
		/// リストア操作の全データ取得が開始された。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoReadRestoreFullDataStarted(ProgressViewModel vm)
		{
			if (vm != null)
			{
				vm.Description = Resources.RES_ProgressMessage;
				vm.AllowCancel = true;
				vm.AllowClose = false;
				vm.IsIndeterminate = false;
			}
		}

		/// <summary>
		/// リストア操作の全データ取得が完了した。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoReadRestoreFullDataCompleted(ProgressViewModel vm)
		{
			// Cancel and close are both disabled while the confirmation dialogs run and the
			// restore worker is being started.
			if (vm != null)
			{
				vm.AllowCancel = false;
				vm.AllowClose = false;
				vm.IsIndeterminate = false;
			}
		}

		/// <summary>
		/// リストア操作が開始された。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoRestoreStarted(ProgressViewModel vm)
		{
			// Once the restore worker runs, cancel and close stay disabled until a final state
			// enables close.
			if (vm != null)
			{
				vm.AllowCancel = false;
				vm.AllowClose = false;
				vm.IsIndeterminate = false;
			}
		}

		/// <summary>
		/// リストア操作が完了した。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoRestoreCompleted(ProgressViewModel vm)
		{
			if (vm != null)
			{
				// This text is what the progress window's ClosedAction compares to decide whether
				// to show the reboot request.
				vm.Description = Resources.RES_CompleteMessage;
				vm.AllowCancel = false;
				vm.AllowClose = true;
				vm.IsIndeterminate = false;
			}
		}

		/// <summary>
		/// リストア操作がキャンセルされた。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoRestoreCancelled(ProgressViewModel vm)
		{
			if (vm != null)
			{
				// The cancelled state also hides the progress bar, matching the backup cancelled
				// state.
				vm.Description = Resources.RES_Cancel;
				vm.AllowCancel = false;
				vm.AllowClose = true;
				vm.IsIndeterminate = false;
				vm.IsHideProgress = true;
			}
		}

		/// <summary>
		/// リストア操作が失敗した。
		/// </summary>
		/// <param name="vm">進捗モーダルウィンドウ用のビュー モデル</param>
		private void GotoRestoreFailed(ProgressViewModel vm)
		{
			if (vm != null)
			{
				vm.Description = Resources.RES_Error;
				vm.AllowCancel = false;
				vm.AllowClose = true;
				vm.IsIndeterminate = false;
			}
		}

		/// <summary>
		/// ファイルを開くダイアログを表示して、ファイルパスを取得する。
		/// </summary>
		/// <param name="filePath">ファイル名</param>
		/// <returns>ファイルが選択されたならtrue、それ以外はfalse。</returns>
		private bool ShowOpenFileDialog(out string filePath)
		{
			// The filter lists every supported restore type, and the first type's extension
			// becomes the default.
			var supportedType = FullRestoreParameter.SupportedTypes;
			var fileDialogFilter = supportedType.GetFileDialogFilter(true);
			var defaultExt = supportedType.First().GetFileExtension();

			var dialogMessage = new OpeningFileSelectionMessage2()
			{
				FileName = string.Empty,
				AddExtension = true,
				Filter = fileDialogFilter,
				Title = string.Empty,
				MultiSelect = false,
				DefaultExt = defaultExt
			};

			var result = MessengerHelper.GetResponse<OpeningFileSelectionMessage2>("MK_ShowOpenFileDialog", dialogMessage);
			var fileNames = result?.Response;
			// A missing response or an empty selection both mean no file was chosen; with
			// MultiSelect off, only the first name is used.
			if (fileNames == null || fileNames.Length == 0)
			{
				filePath = string.Empty;
				return false;
			}

			var selected = fileNames.First();
			// A selected file of an unsupported type shows an error and is handled like a
			// cancelled selection.
			if (!FullRestoreParameter.ValidateFileType(selected))
			{
				this.ShowInvalidExtensionError();
				filePath = string.Empty;
				return false;
			}

			filePath = selected;
			return true;
		}

		/// <summary>
		/// 不正な拡張子のエラーダイアログを表示する
		/// </summary>
		private void ShowInvalidExtensionError()
		{
			// Shown through the root messenger because no progress window exists while the file is
			// being picked.
			string message = StringHelper.GetErrorMessage("E2001");
			string title = Resources.RES_Error;
			MessageBoxImage icon = MessageBoxImage.None;
			MessageBoxButton button = MessageBoxButton.OK;
			MessageBoxResult defaultResult = MessageBoxResult.OK;
			var confirm = new ConfirmationMessage2(message, title, icon, button, defaultResult);
			MessengerHelper.Raise("MK_ShowMessage", confirm);
		}

		/// <summary>
		/// 仕様バージョンの確認
		/// </summary>
		/// <param name="specVersion">復元情報の仕様バージョン</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>確認を終了する場合はtrue、キャンセルの場合はfalse。</returns>
		private bool ConfirmSpecVersion(string specVersion, ProgressViewModel progressVM)
		{
			ThrowIf.Null(progressVM, nameof(progressVM));

			// No prompt is needed when IsNewerVersion reports false for the file's version.
			// Otherwise a Yes/No dialog defaulting to No appears over the progress window, and a
			// missing response counts as No.
			if (!SpecVersion.Current.IsNewerVersion(specVersion))
			{
				// 下位バージョンの場合は問題ない
				return true;
			}

			// 確認メッセージ
			// バイナリデータが復元に使用する仕様バージョンは
			// UI表示の仕様バージョンより「上位」であることが出来ない
			var message = StringHelper.GetErrorMessage("E2088", Constants.Default.ApplicationName);
			var title = Resources.Information;
			var icon = MessageBoxImage.None;
			var buttons = MessageBoxButton.YesNo;
			var defaultResult = MessageBoxResult.No;
			var confirmMessage = new ConfirmationMessage2(message, title, icon, buttons, defaultResult);

			bool result = progressVM.GetMessageResponse<ConfirmationMessage2>("MK_ShowMessageOnProgressViewer", confirmMessage)?.Response ?? false;
			if (!result)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 内容確認
		/// </summary>
		/// <param name="snippet">アーカイブファイルのスナップショットデータ</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>確認が完了したならtrue、それ以外はfalse。</returns>
		private bool ConfirmBackupFileContents(ArchivedFileSnippetData snippet, ProgressViewModel progressVM)
		{
			// A missing snippet counts as confirmed. Otherwise only the viewer's ApplyAction sets
			// isContinue, so closing the viewer without applying cancels the restore.
			ThrowIf.Null(progressVM, nameof(progressVM));

			// スナップショットが空の場合は問題ない
			if (snippet == null)
			{
				return true;
			}

			// ユーザがバックアップ（確認画面の実行）を押したときだけ処理する
			var isContinue = false;
			using (var vm = new BackupInfoViewerViewModel())
			{
				vm.Initialize(snippet);
				vm.ApplyAction = () => isContinue = true;

				var message = new GenericInteractionMessage<object>(vm);
				progressVM.RaiseMessage("MK_ShowBackupInfoViewerOnProgressViewer", message);
			}

			return isContinue;
		}

		/// <summary>
		/// 機能制限確認
		/// </summary>
		/// <param name="filterResults">マーク データの絞り込み結果</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>確認を終了する場合はtrue、キャンセルの場合はfalse。</returns>
		private bool ConfirmFunctionLimit(MarkingDataFilterResults filterResults, ProgressViewModel progressVM)
		{
			ThrowIf.Null(progressVM, nameof(progressVM));

			// An empty formatted message means the filter results need no warning, so the restore
			// goes on without a prompt.
			var formattedMessage = MarkingDataFilterResultsFormatter.BuildForRestore(filterResults);
			if (string.IsNullOrEmpty(formattedMessage))
			{
				return true;
			}

			var proxy = progressVM.CreateMessengerProxy();
			proxy.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessageOnProgressViewer");
			var process = new MarkingDataFilteringProcess(proxy);

			return process.ConfirmFilterResults(formattedMessage);
		}

		/// <summary>
		/// Vectorファイルの復元可否確認
		/// </summary>
		/// <param name="resourceFiles">復元リソース情報のリスト</param>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>確認を終了する場合はtrue、キャンセルの場合はfalse。</returns>
		private bool ConfirmVecFileContents(IEnumerable<LmCore.MarkingData.ResourceFile> resourceFiles, ProgressViewModel progressVM)
		{
			ThrowIf.Null(progressVM, nameof(progressVM));

			// The confirmation from the logo import process is shown over the progress window; its
			// answer decides whether the restore continues.
			var proxy = progressVM.CreateMessengerProxy();
			proxy.Register(LogoFileImportProcessToken.Confirm, "MK_ShowMessageOnProgressViewer");
			var process = new LogoFileImportProcess(proxy);

			return process.ConfirmVecFileContents(resourceFiles, null);
		}

		/// <summary>
		/// リストア項目の選択
		/// </summary>
		/// <param name="progressVM">進捗モーダルウィンドウ用ビュー モデル</param>
		/// <returns>リストア オプション、ユーザーが対話ダイアログを中止した場合はnull。</returns>
		private FullRestoreOptions ConfirmRestoreItems(ProgressViewModel progressVM)
		{
			ThrowIf.Null(progressVM, nameof(progressVM));

			// When the current function limits leave no editable restore options, default options
			// are used without a dialog. Otherwise not applying leaves options null, which the
			// caller treats as a cancel, and applying null gives default options.
			var limitChecker = FunctionLimitChecker.Current;
			var enumerable = FullRestoreOptions.GetEditableOptions(limitChecker);
			var editableTypes = enumerable.ToArray();
			if (editableTypes.Any())
			{
				FullRestoreOptions options = null;
				using (var vm = new RestoreItemSelectorViewModel())
				{
					vm.Initialize(editableTypes);
					vm.ApplyAction = (opts) => options = opts ?? new FullRestoreOptions();

					var message = new GenericInteractionMessage<object>(vm);
					progressVM.RaiseMessage("MK_ShowRestoreItemSelectorOnProgressViewer", message);
				}

				return options;
			}

			// 編集可能な項目がないならデフォルトのオプションを使用する
			return new FullRestoreOptions();
		}

		/// <summary>
		///	再起動を促す、ダイアログ
		/// </summary>
		private void ShowRebootRequest()
		{
			// Raised through the root messenger because it runs from the restore window's
			// ClosedAction, after that window has closed.
			string message = Resources.RES_RebootMessage;
			string title = string.Empty;
			MessageBoxImage icon = MessageIconHelper.GetMessgeIcon("RebootMessage");
			MessageBoxButton button = MessageBoxButton.OK;
			MessageBoxResult defaultResult = MessageBoxResult.OK;
			var confirm = new ConfirmationMessage2(message, title, icon, button, defaultResult);
			MessengerHelper.Raise("MK_ShowMessage", confirm);
		}
		#endregion

		#endregion
	}
}
