/*
 * Backs a dialog that displays an LPABR30ReadTestResult assigned through ResultValues, which
 * raises change notification via SetPropertyValue. CancelCommand closes the dialog by raising
 * WindowCloseRequest with Cancel set to true.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
	public class LPABR30ReadTestResultViewModel : ViewModelBase, IWindowCloseRequester
	{
		private ICommand? _cancelCommand;
		private LPABR30ReadTestResult? _result;

		public LPABR30ReadTestResultViewModel()
		{
		}

		/// <summary>
		/// Occurs when [window close request].
		/// </summary>
		public event CancelEventHandler? WindowCloseRequest;

		public Boolean IsClosedByPageNavigated => true;

		public LPABR30ReadTestResult? ResultValues
		{
			get => _result;
			set => SetPropertyValue(value, ref _result);
		}

		public ICommand CancelCommand
		{
			get => CreateRelayCommand(ref _cancelCommand, p => Cancel());
		}

		private void Cancel() => WindowCloseRequest?.Invoke(this, new CancelEventArgs(true));
	}
}
