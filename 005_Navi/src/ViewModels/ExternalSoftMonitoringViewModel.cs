/*
 * Reacts to files handed over by an external editor: when the cooperation manager raises its
 * resource-updated event, the handler is moved onto the UI thread, the main window is activated,
 * and the received file is imported as either a logo or an AL setting. The logo path hands the
 * work to a logo import process. The AL path checks function limits, the selected host, overwrite
 * consent, the file name and the file contents before adding the setting. Afterwards the
 * handed-over source file and its directory are always deleted.
 */
using System;
using System.Windows;

using Livet;
using Livet.Messaging;
using Livet.Messaging.Windows;

using LmCore;
using LmCore.ExternalCooperation;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

using LmData.Properties;

using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using SM = Navi.Utilities.InteractionMessageType;

namespace Navi.ViewModels
{
	public class ExternalSoftMonitoringViewModel : ViewModelBase
	{
		#region Constructors

		public ExternalSoftMonitoringViewModel()
            : base()
		{
			this.SubscribeResourceUpdatedEvent();
		}

		#endregion

		/// <summary>
		/// Subscribes through a Livet weak event listener so the static ResourceUpdated event does
		/// not keep this view model alive; the listener is stored under a fixed tag so calling this
		/// again replaces the earlier subscription.
		/// </summary>
		private void SubscribeResourceUpdatedEvent()
		{
			const string TaggedDisposableName = "ExternalCooperationManager_ResourceUpdated";

			// Removing first keeps at most one listener under this tag and avoids handling each
			// file twice.
			this.RemoveTaggedDisposable(TaggedDisposableName);

			var ExternalFileReceived = new System.EventHandler<ExternalFileEventArgs>(this.OnResourceUpdated);
			var externalFileMonitor = new Livet.EventListeners.WeakEvents.LivetWeakEventListener<EventHandler<ExternalFileEventArgs>, ExternalFileEventArgs>(
				h => new EventHandler<ExternalFileEventArgs>(h.Invoke),
				h => { ExternalCooperationManager.ResourceUpdated += h; },
				h => { ExternalCooperationManager.ResourceUpdated -= h; },
				ExternalFileReceived);

			this.AddTaggedDisposable(TaggedDisposableName, externalFileMonitor);
		}

		private void OnResourceUpdated(object sender, ExternalFileEventArgs e)
		{
			Action<ExternalFileEventArgs> method = this.OnResourceUpdatedCore;
			// The event may arrive off the UI thread, so the work is queued on the UI dispatcher
			// at ContextIdle priority and this method returns at once.
			DispatcherHelper.UIDispatcher.BeginInvoke(method, System.Windows.Threading.DispatcherPriority.ContextIdle, e);
		}

		private void OnResourceUpdatedCore(ExternalFileEventArgs e)
		{
			// The window is brought forward before any dialog is raised, so the prompts that
			// follow appear over it.
			MessengerHelper.Raise(SM.ActivateWindow, new WindowActionMessage(WindowAction.Active));

			try
			{
				var resourceType = ResourceFile.GetResourceType(e.ReceivedFilePath);
				// Any other resource type imports nothing and only reaches the cleanup below.
				switch(resourceType)
				{
					case ResourceType.Logo:
						this.AddLogoFileFromEditor(e);
						break;
					case ResourceType.AlSetting:
						this.AddAltpFileFromEditor(e);
						break;
				}
			}
			finally
			{
				// This runs whether the import succeeded, was declined or threw, and also for
				// resource types other than Logo and AlSetting. It deletes both the handed-over
				// source file and the whole directory that contains it.
				if(!string.IsNullOrEmpty(e.SourceFilePath))
				{
					WinFileSystemHelper.DeleteFile(e.SourceFilePath);

					var removeTargetDir = System.IO.Path.GetDirectoryName(e.SourceFilePath);

					WinFileSystemHelper.DeleteDirectory(removeTargetDir);
				}
			}
		}

		private bool ShowErrorIfInvalidHostForAltp(IDestinationHost host)
		{
			// AL setting import needs the host to be a LaserMarker and saving to be allowed; a
			// null host fails the type test and gets error E2080.
			if((host is LaserMarker) && CommonFeatures.CanSave())
				return true;

			var message = StringHelper.GetErrorMessage("E2080");
			var caption = Resources.RES_Error;
			var icon = MessageIconHelper.GetMessgeIcon("E2080");

			var r = new ConfirmationMessage2(message, caption, icon, MessageBoxButton.OK, MessageBoxResult.OK);
			MessengerHelper.Raise(SM.ShowMessage, r);

			return false;
		}

		private bool ShowErrorIfInvalidAltpFileName(string newFileName)
		{
			string message;

			if(ResourceFileNameValidator.GetInstance().Validate(newFileName, out message, LmFileType.AlSettingFile) == false)
			{
				var caption = Resources.RES_Error;
				var icon = MessageIconHelper.GetMessgeIcon("ValidFileNameMessage");

				var r = new ConfirmationMessage2(message, caption, icon, MessageBoxButton.OK, MessageBoxResult.OK);
				MessengerHelper.Raise(SM.ShowMessage, r);

				return false;
			}

			return true;
		}

		private void ShowCompletedInfo(string code)
		{
			var message = StringHelper.GetErrorMessage(code);
			var caption = Resources.Information;
			var icon = MessageIconHelper.GetMessgeIcon(code);

			var r = new ConfirmationMessage2(message, caption, icon, MessageBoxButton.OK, MessageBoxResult.OK);
			MessengerHelper.Raise(SM.ShowMessage, r);
		}

		private bool ConfirmOverwrite(string filename)
		{
			var result = false;

			var message = StringHelper.GetErrorMessage("E2033", filename);
			var caption = Resources.Information;
			var icon = MessageIconHelper.GetMessgeIcon("E2033");

			var r = new ConfirmationMessage2(message, caption, icon, MessageBoxButton.OKCancel, MessageBoxResult.Cancel);
			// A null messenger response counts as declining, so the overwrite goes ahead only on
			// an explicit OK.
			bool bResult = MessengerHelper.GetResponse(SM.ShowMessage, r)?.Response ?? false;
			if(bResult == true)
				result = true;

			return result;
		}

		private bool ShowErrorIfInvalidFileContents(string fullpath, string hostSerialNumber)
		{
			var validationResult = AIFileChecker.IsValidFile(fullpath, hostSerialNumber);
			if(validationResult != AIFileChecker.AIValidationResult.Valid)
			{
				var errorCode = EnumHelper.GetErrorCode(validationResult);

				var message = StringHelper.GetErrorMessage(errorCode);
				var caption = Resources.RES_Error;
				var icon = MessageIconHelper.GetMessgeIcon(errorCode);

				var r = new ConfirmationMessage2(message, caption, icon, MessageBoxButton.OK, MessageBoxResult.OK);
				MessengerHelper.Raise(SM.ShowMessage, r);

				return false;
			}

			return true;
		}

		private void AddLogoFileFromEditor(ExternalFileEventArgs e)
		{
			var messengerHelper = new MessengerProxy(MessengerHelper.RootMessenger);

			// Maps the import process's confirm and compatible-model tokens onto the root
			// messenger's message keys so its prompts reach the window's dialogs.
			messengerHelper.Register(LogoFileImportProcessToken.Confirm, SM.ShowMessage);
			messengerHelper.Register(LogoFileImportProcessToken.CompatModel, SM.ShowOldFileConversionTargetModelSelector);

			var logoFileImport = new LogoFileImportProcess(messengerHelper);
			// The completion notice appears only when the import reports success; a declined or
			// failed import shows nothing here.
			if(logoFileImport.ImportLogoFile(e.ReceivedFilePath, e.SourceFilePath))
			{
				this.ShowCompletedInfo("E2081");
			}
		}

		private void AddAltpFileFromEditor(ExternalFileEventArgs e)
		{
            // 【AL.pファイルのインポート】制限チェック
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.AlInterfaceImportFile)) { return; }

			var host = SelectedHostHolder.SelectedHost;
			if (this.ShowErrorIfInvalidHostForAltp(host) == false)
				return;

			// 上書き警告
			var setting = host.GetAltpFileInfo();
			// An existing AL setting on the host triggers an overwrite prompt using its file name
			// without extension; declining returns before BeginAddFileFromEditor, so no matching
			// end call is needed.
			if(setting != null)
			{
				var ret = this.ConfirmOverwrite(PathHelper.GetFileNameWithoutExtension(setting.Filename));
				if(ret == false)
					return;
			}

			try
			{
				// Begin and End are paired through try/finally, so every early return below still
				// ends the add operation.
				CommonFeatures.BeginAddFileFromEditor();

				// The name check uses the received path, while the existence and content checks
				// use the source path.
				var isValidName = this.ShowErrorIfInvalidAltpFileName(PathHelper.GetFileName(e.ReceivedFilePath));
				if(isValidName == false)
					return;

				// A missing source file ends the import without any message.
				if (string.IsNullOrEmpty(e.SourceFilePath) || !System.IO.File.Exists(e.SourceFilePath))
					return;

				if (host != null)
				{
					var isValidFileContents = this.ShowErrorIfInvalidFileContents(e.SourceFilePath, host.SerialNumber);
					if(isValidFileContents == false)
						return;
				}

				var result = AltpFileManagementViewModel.AddAlSetting(e.SourceFilePath);
				if (result)
				{
					this.ShowCompletedInfo("E2082");
				}
			}
			finally
			{
				CommonFeatures.EndAddFileFromEditor();
			}
		}
	}
}
