/*
 * Runs keystone correction on an LPABR30 device from a dialog. Each enable or disable command
 * sends device commands through the communicator, shows a success or error message via
 * MessengerHelper under the "MK_ShowMessage" key, then asks the window to close. Enabling sends
 * three commands in order: the ROI string from the current machine parameters (COMMAND_TRPROI),
 * then COMMAND_WSETT, then "TRPCORRECTION=1". Disabling sends only "TRPCORRECTION=0". The control
 * and communicator passed to the constructor are later dereferenced with null-forgiving operators,
 * so both must be non-null.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using LPABRControl;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// Class LPABR30KeystoneCorrectionDialogViewModel
	/// </summary>
	/// <seealso cref="ViewModelBase" />
	/// <seealso cref="IWindowCloseRequester" />
	public class LPABR30KeystoneCorrectionDialogViewModel : ViewModelBase, IWindowCloseRequester
	{
		private ICommand? _enableKeystoneCorrectionCommand;
		private ICommand? _disableKeystoneCorrectionCommand;
		private ICommand? _cancelCommand;
		private readonly LPABR30Control? _control;
		private readonly ICommunicator? _communicator;

		public LPABR30KeystoneCorrectionDialogViewModel(LPABR30Control control, ICommunicator comm)
		{
			_control = control;
			_communicator = comm;
		}

		/// <summary>
		/// Occurs when [window close request].
		/// </summary>
		public event CancelEventHandler? WindowCloseRequest;

		/// <summary>
		/// Gets a value indicating whether this instance is closed by page navigated.
		/// </summary>
		/// <value><c>true</c> if this instance is closed by page navigated; otherwise, <c>false</c>.</value>
		public Boolean IsClosedByPageNavigated => true;

		public ICommand CloseCommand
		{
			get => CreateRelayCommand(ref _cancelCommand, p => Close());
		}

		/// <summary>
		/// The event args are created with Cancel already set to true, and handlers receive that
		/// flag as given.
		/// </summary>
		private void Close() => WindowCloseRequest?.Invoke(this, new CancelEventArgs(true));

		public ICommand EnableKeystoneCorrectionCommand
		{
			get => CreateRelayCommand(ref _enableKeystoneCorrectionCommand, p => EnableKeystoneCorrection());
		}

		public ICommand DisableKeystoneCorrectionCommand
		{
			get => CreateRelayCommand(ref _disableKeystoneCorrectionCommand, p => DisableKeystoneCorrection());
		}

		private void EnableKeystoneCorrection()
		{
			// The dialog closes after the message whether or not the commands succeeded.
			var result = SendKeystoneCorrection(true);
			ShowMessage(result);
			Close();
		}

		private void DisableKeystoneCorrection()
		{
			var result = SendKeystoneCorrection(false);
			ShowMessage(result);
			Close();
		}

		private void ShowMessage(Boolean success)
		{
			var image = MessageBoxImage.None;
			var button = MessageBoxButton.OK;
			var result = MessageBoxResult.OK;
			if(success)
			{
				var message = Resources.RES_LPABR30KeystoneCorrectionOK;
				var title = Resources.RES_LPABR30KeystoneCorrection;
				var info = new ConfirmationMessage2(message, title, image, button, result);
				MessengerHelper.Raise("MK_ShowMessage", info);
			}
			else
			{
				var message = Resources.RES_LPABR30KeystoneCorrectionNG;
				var title = Resources.RES_Error;
				var info = new ConfirmationMessage2(message, title, image, button, result);
				MessengerHelper.Raise("MK_ShowMessage", info);
			}
		}

		private Boolean SendKeystoneCorrection(Boolean enable)
		{
			// If the device is not Ready, no command is sent and the caller shows the error
			// message.
			if(_control!.Status != LPABRControl.Status.Ready)
			{
				return false;
			}
			var serviceLocator = ServiceLocator.Instance;
			var provider = serviceLocator.GetService<ISharedEditingContextProvider>();
			if(enable)
			{
				//First update TRP file ROI parameter, then enable 
				var param = provider.GetCurrentMachineParameters();
				// A null ROI parameter still produces a command, with an empty value after the
				// "=".
				var roi = param.LPABR30TRPROIParameter ?? string.Empty;
				var command = LPABR30CommandControl.COMMAND_TRPROI + "=" + roi; //Update TRP file ROI parameter
				var resp = LPABR30CommandControl.SendCommand(_communicator!, command);
				// A null or empty reply does not stop the sequence; only a non-empty reply that
				// lacks the "ACK" prefix aborts it. For example, "NAK" returns false, while ""
				// continues to the write step.
				if(!string.IsNullOrEmpty(resp) && !resp!.StartsWith("ACK"))
				{
					return false;
				}
				command = LPABR30CommandControl.COMMAND_WSETT;
				resp = LPABR30CommandControl.SendCommand(_communicator!, command);
				// This follows the same rule as the ROI step, but the expected prefix here is
				// "WRITE OK".
				if(!string.IsNullOrEmpty(resp) && !resp!.StartsWith("WRITE OK"))
				{
					return false;
				}
			}
			var cmdEnable = enable ? "TRPCORRECTION=1" : "TRPCORRECTION=0";
			var response = LPABR30CommandControl.SendCommand(_communicator!, cmdEnable);
			// Unlike the earlier steps, an empty reply here counts as failure: the result is true
			// only for a non-empty reply starting with "ACK".
			return !string.IsNullOrEmpty(response) && response!.StartsWith("ACK");
		}
	}
}
