/*
 * Save process for offline editing of an archive file. Overwrite save goes through
 * DoSaveArchivedFile, which falls back to a save-as dialog when the file cannot be overwritten. It
 * then commits editing resources and writes the current file and archive between BeginSaveProcess
 * and EndSaveProcess. The save-as and confirm-on-leave paths share the precondition and
 * resource-commit steps. Every completed save, and a No answer to the confirm prompt, ends by
 * clearing the dirty flag on the selected archive context. Saving under another file number and
 * saving from host to PC are not supported and throw InvalidOperationException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using LmCore;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.Process
{
    internal class OfflineEditSaveProcess : InternalSaveProcessBase
    {
        internal OfflineEditSaveProcess(MessengerProxy msgrProxy)
            : base(msgrProxy)
        {
        }

        internal override void OverwriteSave()
        {
            DoSaveArchivedFile();
        }

        internal override void SaveWithSpecifiedFileNo(Func<SelectedMarkFileInfo> getSpecifiedFileNo)
        {
            throw new InvalidOperationException("「別ファイル番号保存」は提供していません。");
        }

        internal override void SaveAs()
        {
            InternalSaveAs();
        }

        internal override void SaveAsLmsFromHost()
        {
            throw new InvalidOperationException("オフライン編集では「PCへ保存」は提供していません。");
        }

        /// <summary>
        /// The prompt appears only when options.IsNeedToSave is set, or when the archive is dirty
        /// and the action is ChangeConnection. Yes saves; No rolls back edits and clears the dirty
        /// flag; OK, Cancel and any other answer give Cancel. Example: a dirty archive with
        /// IsNeedToSave false and a different RoutedAction leaves confirmResult at None, so the
        /// result is Unnecessary and no prompt appears.
        /// </summary>
        internal override SaveProcessResult SaveWithConfirm(SaveConfirmOption options)
        {
            var naviDataHost = SelectedHostHolder.SelectedHost as ArchivedFileEditingContext;

            var isOpLevelMC = false;
            if (options.IsNeedToSave)
            {
                isOpLevelMC = true;
            }
            else if (!options.IsNeedToSave && naviDataHost?.GetIsArchivedFileDirty() == true
                && SaveConfirmRoutedAction.ChangeConnection == options.RoutedAction)
            {
                isOpLevelMC = true;
            }

            var proc = new SaveProcess(_msgrProxy);
            var confirmResult = MessageBoxResult.None;
            if (isOpLevelMC)
            {
                confirmResult = proc.ConfirmCore(canCancel:true, errorCode: "E2104");
            }
            switch (confirmResult)
            {
                case MessageBoxResult.Yes:
                    return DoSaveArchivedFile();

                case MessageBoxResult.No:
                    SaveProcessUtil.RollbackEdit(true, false);
                    ClearLmsFileEditStatus();
                    return SaveProcessResult.NoSave;

                case MessageBoxResult.None:
                    return SaveProcessResult.Unnecessary;

                case MessageBoxResult.OK:
                case MessageBoxResult.Cancel:
                default:
                    return SaveProcessResult.Cancel;
            }
        }

        /// <summary>
        /// Defaults to true, so a selected host that is not an ArchivedFileEditingContext also
        /// forces save-as. It returns false only when the context reports that it can be
        /// overwritten.
        /// </summary>
        protected override bool IsNeedSaveToAnotherFile()
        {
            bool isNeed = true;
            var naviDataHost = SelectedHostHolder.SelectedHost as ArchivedFileEditingContext;
            var fileCtx = naviDataHost;
            if (naviDataHost != null
                && fileCtx.CanOverwriteArchivedFile())
            {
                isNeed = false;
            }
            return isNeed;
        }

        private SaveProcessResult DoSaveArchivedFile()
        {
            var mgr = LmCore.CommonFeatures.MarkingDataManager;
            var currentFile = mgr.GetCurrentFile();
            if (!CheckPrecondition(currentFile))
            {
                return SaveProcessResult.Cancel;
            }

            if (IsNeedSaveToAnotherFile())
            {
                return InternalSaveAs();
            }

            // Resources are committed only after the overwrite decision, so the save-as branch
            // relies on InternalSaveAs to commit them itself.
            if (!CommitEditingResources(currentFile))
            {
                return SaveProcessResult.Cancel;
            }

            LmCore.Utility.SaveException savEx;
            try
            {
                // BeginSaveProcess is paired with EndSaveProcess in finally, so the save state
                // ends even when saving throws or returns early.
                mgr.BeginSaveProcess();
                mgr.SaveCurrentFile(false, true);

                LongOperationExecuter.Execute(
                    async () =>
                    {
                        await mgr.SaveOpenedArchivedFileAsync();
                    }
                    , m =>
                    {
                        Raise(SaveProcessToken.Busy, m);
                    }
                );

                SaveProcessUtil.CompleteEdit(true);
            }
            catch (Exception ex)
            {
                // With too little free space, an error is shown and then a save-as dialog. If the
                // user saves elsewhere, execution continues to clear the dirty flag and returns
                // Completed. Serialization and unknown failures show a message and return Cancel.
                // Any other exception, including one without a SaveException inside, is rethrown.
                savEx = ex.FindException<SaveException>();
                var he = savEx?.Reason;
                if (he == SaveFailureReason.NotEnoughFreeSpace)
                {
                    var errProc = new WinFileSaveProcess(_msgrProxy);
                    errProc.ShowNotEnoughFreeSpaceError();

                    var dlgMsg = CreateShowSaveFileDialogMessage(LmCore.NaviFileType.MarkerFile);
                    var isOk = SaveAsCore(dlgMsg, false);
                    if (!isOk)
                    {
                        return SaveProcessResult.Cancel;
                    }
                }
                else if (he == SaveFailureReason.SerializeError || he == SaveFailureReason.UnknownFailed)
                {
                    var errProc = new WinFileSaveProcess(_msgrProxy);
                    errProc.ShowFileSaveFailed(savEx);
                    return SaveProcessResult.Cancel;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                mgr.EndSaveProcess();
            }

            ClearLmsFileEditStatus();
            return SaveProcessResult.Completed;
        }

        /// <summary>
        /// Checks the preconditions and commits resources before asking for a marker file path.
        /// Either failure, or a cancelled dialog, returns Cancel without clearing the dirty flag.
        /// </summary>
        private SaveProcessResult InternalSaveAs()
        {
            var currentFile = LmCore.CommonFeatures.MarkingDataManager.GetCurrentFile();
            if (!CheckPrecondition(currentFile))
            {
                return SaveProcessResult.Cancel;
            }

            if (!CommitEditingResources(currentFile))
            {
                return SaveProcessResult.Cancel;
            }

            var dlgMsg = CreateShowSaveFileDialogMessage(LmCore.NaviFileType.MarkerFile);
            var isOk = SaveAsCore(dlgMsg, true);
            if (!isOk)
            {
                return SaveProcessResult.Cancel;
            }

            ClearLmsFileEditStatus();
            return SaveProcessResult.Completed;
        }

        /// <summary>
        /// Does nothing when the selected host is not an ArchivedFileEditingContext.
        /// </summary>
        private void ClearLmsFileEditStatus()
        {
            var naviDataHost = SelectedHostHolder.SelectedHost as ArchivedFileEditingContext;
            naviDataHost?.SetIsArchivedFileDirty(false);
        }
    }
}
