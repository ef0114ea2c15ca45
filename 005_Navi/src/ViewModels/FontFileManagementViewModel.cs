/*
 * Manages the font files of the selected host for a font management screen. It fills the inherited
 * TargetFiles rows from the host's font list, patches rows when file-change notifications arrive,
 * and carries out import, export, remove and paste. File changes and pastes also keep CopiedFiles
 * consistent. The copy is cleared when the copied file itself changes or is renamed, when no row
 * still shows its name after an add or update, and after a successful paste. Import and paste run
 * through a SelectedHostFontImportProcess whose messenger maps its tokens to message keys. Export
 * uses a NaviFileExportProcess built the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// フォントファイル管理画面のViewModel
	/// </summary>
	public class FontFileManagementViewModel : FontFileManagementViewModelBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FontFileManagementViewModel()
		{
		}

		/// <summary>
		/// 対象ファイルの情報を接続先ホストのフォント一覧で最新にリフレッシュする。
		/// </summary>
		protected override void RefreshAllFilesCore(IDestinationHost newHost, bool onHostChanged)
		{
			// Without a row collection there is nothing to refresh.
			var updateTarget = TargetFiles;
			if (updateTarget == null)
				return;

			var resultList = new List<FontFileRowInfo>();
			// With no host, resultList stays empty, so every row is cleared.
			if (newHost != null)
			{
				var fileInfos = newHost.GetFontList();
				resultList = this.RefreshFontList(fileInfos);
			}

			// The old rows are cleared with ClearWithDispose and the new ones added inside a
			// single Update call.
			updateTarget.Update(target => {
				target.ClearWithDispose();
				target.AddRange(resultList);
			}, true);
		}

		/// <summary>
		/// ファイルデータが変更された際の処理
		/// </summary>
		/// <param name="action">動作種別</param>
		/// <param name="newFileInfos">最新ファイル名一覧</param>
		protected override void RefreshByFileDataChangedCore(FileActionType action, IEnumerable<LmFileInfo> newFileInfos)
		{
			// ビューモデルが持っているファイルから、操作対象となるファイル情報のみを取得する事で、処理数を減らす。
			var changedRows = newFileInfos.FindAllFontFileInfo();
			// When none of the changed files is a font file, the rows are left untouched.
			if (changedRows.Count() <= 0)
				return;

			var updateTarget = this.TargetFiles;
			if (updateTarget == null)
				return;

			var copiedTarget = this.CopiedFiles;
			var copiedRow = copiedTarget?.FirstOrDefault();

			// Stays empty when nothing is copied; the IsNullOrEmpty checks below then stop any
			// name comparison against the copy.
			var copiedFileName = string.Empty;
			if (copiedRow != null && copiedRow.FileInfo != null)
			{
				copiedFileName = copiedRow.FileInfo.Filename;
			}
			switch (action)
			{
				case FileActionType.ADD:
				case FileActionType.UPDATE:
					// For an add or update, the host's font list is read again. Each changed file
					// is matched by file name, ignoring case. Its list key is turned into a slot
					// key, and the row with that slot key receives the new info together with its
					// related resource file.
					var fontList = LmCore.SelectedHostHolder.SelectedHost.GetFontList();
					var relatedFiles = this.GetRelatedResourceFiles();
					var isCopiedFileFound = false;
					foreach (var newFileInfo in changedRows)
					{
						var indexedFileInfo = fontList
							.Where(i => StringHelper.CompareOrdinalIgnoreCase(i.Value.Filename, newFileInfo.Filename))
							.Select(i => new { Slotkey = FontSlot.ConvertToSlotKey(i.Key), Info = i.Value })
							.FirstOrDefault();

						if (indexedFileInfo != null)
						{
							var matchedRow = updateTarget.FirstOrDefault(f => f != null && StringHelper.CompareOrdinalIgnoreCase(f.Slotkey, indexedFileInfo.Slotkey));
							if (matchedRow != null)
							{
								matchedRow.UpdateFileInfo(indexedFileInfo.Info, (f) => this.FindRelatedResourceFile((FontFileRowInfo)f, relatedFiles));
							}
						}

						if (!isCopiedFileFound && !string.IsNullOrEmpty(copiedFileName) && StringHelper.CompareOrdinalIgnoreCase(copiedFileName, newFileInfo.Filename))
						{
							isCopiedFileFound = true;
							// Once the copied file itself has changed the copy is stale, so the
							// copy is cleared after the remaining rows are updated.
							continue;
						}
					}
					// 操作対象が変化した場合、コピー参照が変更された場合は、貼り付け操作を不可にさせる。
					if (isCopiedFileFound)
					{
						this.CopiedFiles?.Clear();
						return;
					}

					// When no row still shows the copied file name, the copy no longer has a row
					// behind it, so it is cleared.
					var foundCopiedRowCount = updateTarget.Where(f => f != null && f.FileInfo != null && StringHelper.CompareOrdinalIgnoreCase(f.FileInfo.Filename, copiedFileName)).Count();
					if(foundCopiedRowCount == 0){
						this.CopiedFiles?.Clear();
						break;
					}

					break;

				// For a rename, every row whose current file name equals a changed name is given
				// null file info. The copy is cleared if the copied file is among those names.
				case FileActionType.RENAME:
					var isCopiedFileRemoved = false;
					foreach (var newFileInfo in changedRows)
					{
						var foundRows = updateTarget.Where(f => f != null && f.FileInfo != null && StringHelper.CompareOrdinalIgnoreCase(f.FileInfo.Filename, newFileInfo.Filename)).ToArray();

						foreach (var r in foundRows)
						{
							r.UpdateFileInfo(null, null);
						}

						if (!isCopiedFileRemoved && !string.IsNullOrEmpty(copiedFileName) && StringHelper.CompareOrdinalIgnoreCase(copiedFileName, newFileInfo.Filename))
						{
							isCopiedFileRemoved = true;
						}
					}
					if (isCopiedFileRemoved)
					{
						CopiedFiles?.Clear();
					}

					break;
			}
		}

		/// <summary>
		/// 対象ファイルに紐づくファイル情報を取得します
		/// </summary>
		protected override IEnumerable<ResourceFile> GetRelatedResourceFiles()
		{
			// The fonts held by MyRoot, or an empty sequence when there is no root.
			var relatedFiles = CommonFeatures.MarkingDataManager.MyRoot?.Fonts;
			return relatedFiles ?? Enumerable.Empty<ResourceFile>();
		}

		/// <summary>
		/// Import操作を実行する
		/// </summary>
		protected override void InternalImport()
		{
			var targetFiles = SelectedFiles;
			if (targetFiles == null)
				return;

			// Only the first selected row is imported; First() requires at least one selected row.
			var selectedFile = targetFiles.First();

			var fontProcess = this.CreateFontImportProcess();
			fontProcess.ImportFontFile(selectedFile);
		}

		/// <summary>
		/// Export操作を実行する
		/// </summary>
		protected override void InternalExport()
		{
			var targetFiles = SelectedFiles;
			if (targetFiles == null)
				return;

			// Only the first selected file is exported. The messenger routes the process's confirm
			// and save requests to the message box and save dialog keys.
			var selectedFile = targetFiles.First().FileInfo;
			var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
			messenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
			messenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

			var exportProcess = new NaviFileExportProcess(messenger);

			exportProcess.ExportResourceFile(selectedFile);
		}

		/// <summary>
		/// Remove操作を実行する
		/// </summary>
		protected override void InternalRemove(FontFileRowInfo[] rows)
		{
			this.RemoveSelectedResourceFiles(rows);
		}

		/// <summary>
		/// Paste操作を実行する
		/// </summary>
		protected override void InternalPaste()
		{
			var targetFiles = this.SelectedFiles;
			var sourceFiles = this.CopiedFiles;
			if (targetFiles == null || sourceFiles == null)
				return;

			var targetFile = targetFiles.First();
			// The cast gives null if the copied file is not a ResourceFile.
			var sourceFile = sourceFiles.First().File as ResourceFile;

			var fontProcess = this.CreateFontImportProcess();
			var isPasted = fontProcess.PasteFontFile(targetFile, sourceFile);

			// The copy is cleared only after a successful paste, so a failed paste can be tried
			// again.
			if (isPasted)
				sourceFiles.Clear();
		}

		/// <summary>
		/// A new messenger and process are created for each import or paste. The confirm, rename
		/// and open-file tokens are routed to their message keys.
		/// </summary>
		private SelectedHostFontImportProcess CreateFontImportProcess()
		{
			var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
			messenger.Register(MarkerFontImportProcessToken.Confirm, "MK_ShowMessage");
			messenger.Register(MarkerFontImportProcessToken.Rename, "MK_ShowSimpleTextEditor");
			messenger.Register(MarkerFontImportProcessToken.OpenFile, "MK_ShowOpenFileDialog");

			return new SelectedHostFontImportProcess(messenger);
		}
	}
}
