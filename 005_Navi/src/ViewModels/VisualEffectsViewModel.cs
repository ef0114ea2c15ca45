/*
 * View model for editing visual effects settings through three snapshots: DefaultSettings holds
 * fresh settings, PreviousSettings the last saved or loaded state, and CurrentSettings the one
 * being edited. Activate loads a copy from the registered ISettingsService. Apply saves when
 * Current differs from Previous; Reset, and an Apply that lands on the defaults, store null
 * instead. Cancel only asks the host window to close, and nothing is saved.
 */
using System.ComponentModel;
using LmCore.Utility;
using LmData.Properties;

namespace Navi.ViewModels
{
	public class VisualEffectsViewModel : ViewModelBase, ISupportContentActivation, IWindowCloseRequester
	{
		public event CancelEventHandler WindowCloseRequest;

		#region ISupportContentActivation 実装

		private bool _isActivated;

		public bool IsClosedByPageNavigated => true;

		VisualEffectsSettings DefaultSettings
		{
			get { return GetChildren<VisualEffectsSettings>(nameof(DefaultSettings)); }
			set { SetChildren(value, nameof(DefaultSettings)); }
		}

		VisualEffectsSettings PreviousSettings
		{
			get { return GetChildren<VisualEffectsSettings>(nameof(PreviousSettings)); }
			set { SetChildren(value, nameof(PreviousSettings)); }
		}

		public VisualEffectsSettings CurrentSettings
		{
			get { return GetChildren<VisualEffectsSettings>(nameof(CurrentSettings)); }
			private set { SetChildren(value, nameof(CurrentSettings)); }
		}

		private System.Windows.Input.ICommand _ActivateCommand;

		public System.Windows.Input.ICommand ActivateCommand
		{
			get
			{
				return CreateRelayCommand(
					ref _ActivateCommand,
					(p) => Activate());
			}
		}

		public bool IsActivated
		{
			get
			{
				return _isActivated;
			}
			set
			{
				_isActivated = value;
			}
		}

		#endregion

		public VisualEffectsViewModel()
		{
			// CurrentSettings and PreviousSettings are assigned only by Activate, Apply and the
			// reset path.
			DefaultSettings = new VisualEffectsSettings();
		}

		#region ApplyCommand

		private System.Windows.Input.ICommand applyCommand;

		public System.Windows.Input.ICommand ApplyCommand
		{
			get
			{
				return CreateRelayCommand(
					ref applyCommand, 
					(p) => Apply(),
					(p) => CanApply());
			}
		}

		#endregion

		#region ResetCommand

		private System.Windows.Input.ICommand resetCommand;

		public System.Windows.Input.ICommand ResetCommand
		{
			get
			{
				return CreateRelayCommand(
					ref resetCommand,
					(p) => Reset(),
					(p) => CanReset());
			}
		}

		#endregion

		#region CancelCommand

		private System.Windows.Input.ICommand cancelCommand;

		public System.Windows.Input.ICommand CancelCommand
		{
			get
			{
				return CreateRelayCommand(
					ref cancelCommand,
					(p) => Cancel());
			}
		}

		#endregion

		#region Command からとりあえず実処理を委譲されるメソッド群
		
		private void Activate()
		{
			var vfSettings = Read();

			// Without a registered service or stored settings, editing starts from defaults.
			if (null == vfSettings)
				vfSettings = new VisualEffectsSettings();

			this.CurrentSettings = vfSettings;
			// Previous is a clone, so edits to Current can be compared against it.
			this.PreviousSettings = CreatePreviousSettings(vfSettings);
		}

		private bool CanApply()
		{
			// Compares with VisualEffectsSettings' != operator; Apply is enabled only while the
			// edited settings differ from the last saved state.
			return CurrentSettings != PreviousSettings;
		}

		private void Apply()
		{
			if (!CanApply())
				return;

			// Settings equal to the defaults are not stored; ResetCore clears the stored value to
			// null and starts over with new defaults.
			if (CurrentSettings != DefaultSettings)
			{
				Save(CurrentSettings);
				this.PreviousSettings = CreatePreviousSettings(this.CurrentSettings);
			}
			else
			{
				ResetCore();
			}
		}

		private bool CanReset()
		{
			return CurrentSettings != DefaultSettings;
		}

		private void Reset()
		{
			if (!CanReset())
				return;

			ResetCore();
		}

		private void ResetCore()
		{
			Save(null);

			this.CurrentSettings = new VisualEffectsSettings();
			this.PreviousSettings = CreatePreviousSettings(this.CurrentSettings);
		}

		private VisualEffectsSettings CreatePreviousSettings(VisualEffectsSettings source)
		{
			// A null source gives fresh defaults, so Previous is never null after this.
			return (null != source) ? source.CreateClone() : new VisualEffectsSettings();
		}

		private VisualEffectsSettings Read()
		{
			var sl = ServiceLocator.Instance;
			if (sl.IsRegistered<ISettingsService>())
			{
				var service = sl.GetService<ISettingsService>();
				var dto = service.VisualEffectsSettings;
				if (null == dto)
					return null;
				// Returns a clone so edits never touch the service's own instance.
				return dto.CreateClone();
			}
			return null;
		}

		private void Save(VisualEffectsSettings newData)
		{
			var sl = ServiceLocator.Instance;
			if (sl.IsRegistered<ISettingsService>())
			{
				var service = sl.GetService<ISettingsService>();
				var oldData = service.VisualEffectsSettings;
				// The service receives its own clone; the previous stored object is disposed only
				// after Save, once the service no longer references it.
				service.VisualEffectsSettings = (null != newData) ? newData.CreateClone() : null;
				service.Save();

				oldData?.Dispose();
			}
		}

		private void Cancel()
		{
			// The args carry cancel: true; no settings are restored or saved here.
			RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: true));
		}

		#endregion

		#region IWindowCloseRequester 実装

		private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
		{
			// Event がどこにも Subscribe されていない状態で raise することはなるべく避ける（おかしな状態で例外の原因になる可能性がありそうだから）
			WindowCloseRequest?.Invoke(sender, e);
		}

		#endregion
	}
}
