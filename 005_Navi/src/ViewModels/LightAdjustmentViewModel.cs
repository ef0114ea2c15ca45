using System;
using System.ComponentModel;
using System.Windows.Input;
using Livet.Messaging;
using static VeltaLor.ConfigAddr;
using LmCore;
using LmCore.MarkingData;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// Class LightAdjustmentViewModel
	/// </summary>
	/// <seealso cref="ViewModelBase" />
	/// <seealso cref="IWindowCloseRequester" />
	/// <seealso cref="IWindowClosedHandler" />
	/// <seealso cref="ISupportContentActivation" />
	public class LightAdjustmentViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler, ISupportContentActivation
	{
		#region Fields
		private uint _lightLevel1;
		private uint _lightLevel2;
		private ICommand _closeDialogCommand;
		private ICommand _turnOnLightCommand;
		private ICommand _turnOffLightCommand;
		private TickLabels lightBrightnessLevelTickLabels;
		/// <summary>
		/// Starting value of LightLevelAdjusted. The constructor leaves it unchanged because no
		/// light is selected yet, so it stays until Activate selects light 1.
		/// </summary>
		private uint _lightLevel = 255u;
		private ICommand _activateCommand;
		private Boolean _isActivated;
		private ICommand _deactivateCommand;
		private Boolean _isLightOn;
		/// <summary>
		/// Indexed by (Int32)LightId.One and (Int32)LightId.Two, so both enum values must be 0 or
		/// 1. Both slots start false.
		/// </summary>
		private readonly Boolean[] lightSelection = new Boolean[2];
		private ICommand _refreshCommand;
		private readonly Action _refreshEnvContents;
		#endregion

		#region Constructors
		public LightAdjustmentViewModel(Action refreshEnvContents)
		{
			this._refreshEnvContents = refreshEnvContents;
			// Both selections are still false here, so the LightLevelAdjusted setter is not run
			// and nothing is sent to the controller during construction.
			ReadLightSetting();
			UpdateLightBrightnessLevelTickLabels();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Reads the light setting
		/// </summary>
		private void ReadLightSetting()
		{
			var host = SelectedHostHolder.SelectedHost;
			var reserveSetting = host?.UserEnvironment?.SystemReserveSetting;
			if (reserveSetting is not null)
			{
				// The keys are ConfigAddr member names, the same strings that
				// UpdateSystemReserveSetting writes with ConfigAddr.ToString().
				this.LightLevel1 = (UInt32)(reserveSetting.Dict[nameof(light_config_limit_0)]);
				this.LightLevel2 = (UInt32)(reserveSetting.Dict[nameof(light_config_limit_1)]);
				// Assigning LightLevelAdjusted is not a plain copy. Its setter sends the level to
				// the controller and writes it back to the reserve setting.
				UpdateLightLevelAdjusted();
			}
		}

		/// <summary>
		/// Updates the light level adjusted
		/// </summary>
		private void UpdateLightLevelAdjusted()
		{
			// The value changes only when exactly one light is selected. If both or neither are
			// selected, the slider keeps its current value.
			if (this.IsLight1Selected && (!this.IsLight2Selected))
			{
				this.LightLevelAdjusted = this.LightLevel1;
			}
			else if ((!this.IsLight1Selected) && this.IsLight2Selected)
			{
				this.LightLevelAdjusted = this.LightLevel2;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the light brightness level of light 1.
		/// </summary>
		/// <value>The light brightness level 1.</value>
		public UInt32 LightLevel1
		{
			get { return this._lightLevel1; }
			set
			{
				this._lightLevel1 = value;
				RaisePropertyChanged("LightLevel1");
			}
		}

		/// <summary>
		/// Gets or sets the light brightness level of light 2.
		/// </summary>
		/// <value>The light brightness level 2.</value>
		public UInt32 LightLevel2
		{
			get { return this._lightLevel2; }
			set
			{
				this._lightLevel2 = value;
				RaisePropertyChanged("LightLevel2");
			}
		}

		/// <summary>
		/// Gets or sets the light brightness level of the selected <see cref="LightId"/> .
		/// </summary>
		/// <value>The light brightness level</value>
		public UInt32 LightLevelAdjusted
		{
			get { return this._lightLevel; }
			set
			{
				this._lightLevel = value;
				RaisePropertyChanged("LightLevelAdjusted");
				// Every assignment runs this, including the ones from UpdateLightLevelAdjusted and
				// Refresh.
				UpdateLightBrightnessLevel(this._lightLevel);
			}
		}
		/// <summary>
		/// Updates the light brightness level
		/// </summary>
		/// <param name="lightLevel">Level of the light.</param>
		private void UpdateLightBrightnessLevel(UInt32 lightLevel)
		{
			var host = SelectedHostHolder.SelectedControlHost;
			if (host is not null)
			{
				// This is light 2 whenever light 1 is not selected, including when neither is
				// selected.
				var lightId = GetTragetLightId();
				host.SetLightAdjustment(lightId, lightLevel);
				// The light is switched on again only if it was already on, so changing the level
				// never lights a light that is switched off.
				if (this._isLightOn)
				{
					host.TurnOnLight();
				}

				if (lightId == LightId.Light1)
				{
					// Keeps the per-light cache in step, so changing the selection later restores
					// this level.
					this.LightLevel1 = lightLevel;
				}
				else
				{
					this.LightLevel2 = lightLevel;
				}
				// Skipped silently when there is no reserve setting. The controller has still
				// received the level by then.
				UpdateSystemReserveSetting(lightId, lightLevel);
			}
		}
		/// <summary>
		/// Updates the system reserve setting.
		/// </summary>
		/// <param name="lightId">The light identifier.</param>
		/// <param name="lightLevel">The light level.</param>
		private void UpdateSystemReserveSetting(LightId lightId, UInt32 lightLevel)
		{
			var host = SelectedHostHolder.SelectedHost;
			var reserveSetting = host?.UserEnvironment?.SystemReserveSetting;
			if (reserveSetting is null)
			{
				return;
			}
			var configAddr = GetConfigAddr(lightId);
			reserveSetting.Dict[configAddr.ToString()] = (Int32)lightLevel;
		}
		/// <summary>
		/// Gets the configuration address.
		/// </summary>
		/// <param name="lightId">The light identifier.</param>
		/// <returns>LmComm.ConfigAddr.</returns>
		public VeltaLor.ConfigAddr GetConfigAddr(LightId lightId)
		{
			if (lightId == LightId.Light1)
			{
				return light_config_limit_0;
			}
			else
			{
				return light_config_limit_1;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether light 1 is selected.
		/// </summary>
		/// <value><c>true</c> if light 1 is selected; otherwise, <c>false</c>.</value>
		public Boolean IsLight1Selected
		{
			get { return this.lightSelection[(Int32)LightId.Light1]; }
			set
			{
				this.lightSelection[(Int32)LightId.Light1] = value;
				RaisePropertyChanged("IsLight1Selected");
			}
		}

		/// <summary>
		/// Tells the controller which light the following on/off and level calls are aimed at,
		/// based on the current selection.
		/// </summary>
		private void PrepareForLightOnOff()
		{
			var host = SelectedHostHolder.SelectedHost;
			if (host is IControlHost controlHost)
			{
				controlHost.PrepareForLightOnOffOnLightAdjustment(GetTragetLightId());
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether light 2 is selected.
		/// </summary>
		/// <value><c>true</c> if light 2 is selected; otherwise, <c>false</c>.</value>
		public Boolean IsLight2Selected
		{
			get { return this.lightSelection[(Int32)LightId.Light2]; }
			set
			{
				this.lightSelection[(Int32)LightId.Light2] = value;
				RaisePropertyChanged("IsLight2Selected");
			}
		}

		/// <summary>
		/// Gets the light brightness level tick labels.
		/// </summary>
		/// <value>The light brightness level tick labels.</value>
		public TickLabels LightBrightnessLevelTickLabels
		{
			get { return this.lightBrightnessLevelTickLabels; }
			private set
			{
				// assign new data, raise PropertyChanged and dispose old data
				SetPropertyValue(value, ref this.lightBrightnessLevelTickLabels, () =>
				{
					(this.lightBrightnessLevelTickLabels).Abandon(() =>
					{
						this.lightBrightnessLevelTickLabels = null;
						return;
					});
					return;
				});
			}
		}
		/// <summary>
		/// Updates the light brightness level tick labels.
		/// </summary>
		private void UpdateLightBrightnessLevelTickLabels()
		{
			// The new collection is filled completely before it is assigned. The setter then
			// abandons the old one.
			var box = new TickLabels();
			// create collection
			box.Update(target =>
			{
				foreach (var level in LightBrightnessLevelRange.Values)
				{
					// add a string to collection
					target.Add(GetLabel(level));
				}
			});
			// assign the collection.
			// The current collection will be disposed.
			LightBrightnessLevelTickLabels = box;
		}
		/// <summary>
		/// Gets the label.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <returns>String.</returns>
		private String GetLabel(Int32 level)
		{
			// Only multiples of 50 get text, for example 0, 50 and 100, while 25 gets an empty
			// string. Every tick still gets one entry, so labels stay aligned with
			// LightBrightnessLevelRange.Values.
			if ((level % 50) != 0)
			{
				return "";
			}
			return level.ToString();
		}

		public ICommand ActivateCommand
		{
			get { return CreateRelayCommand(ref this._activateCommand, p => Activate()); }
		}
		public Boolean IsActivated
		{
			get { return this._isActivated; }
			set
			{
				this._isActivated = value;
			}
		}

		public ICommand DeactivateCommand
		{
			get { return CreateRelayCommand(ref this._deactivateCommand, p => Deactivate()); }
		}

		private void Activate()
		{
			// The light is turned off first. Light 1 must be selected before Refresh so that
			// GetTragetLightId returns LightId.One and light 1's stored level is pushed out.
			TurnOffLight();
			this.IsLight1Selected = true;
			this.IsLight2Selected = false;
			Refresh();
		}
		private void Deactivate()
		{
			this.IsActivated = false;
			return;
		}
		/// <summary>
		/// Gets the refresh command.
		/// </summary>
		/// <value>The refresh command.</value>
		public ICommand RefreshCommand
		{
			get { return CreateRelayCommand(ref this._refreshCommand, p => Refresh()); }
		}
		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		private void Refresh()
		{
			// Preparation comes first because the next step writes a level to the target light.
			PrepareForLightOnOff();
			UpdateLightLevelAdjusted();
		}
		/// <summary>
		/// Gets the turn on light command.
		/// </summary>
		public ICommand TurnOnLightCommand
		{
			get { return CreateRelayCommand(ref this._turnOnLightCommand, p => TurnOnLight(), p => CanTurnOnLight()); }
		}

		/// <summary>
		/// Determines whether this instance can turn on light.
		/// </summary>
		/// <returns><c>true</c> if this instance can turn on light; otherwise, <c>false</c>.</returns>
		private Boolean CanTurnOnLight()
		{
			// This checks only the local flag, not what the hardware reports.
			if (this._isLightOn)
				return false;
			return true;
		}

		/// <summary>
		/// Turns the on light.
		/// </summary>
		private void TurnOnLight()
		{
			var host = SelectedHostHolder.SelectedHost;
			if (host is IControlHost controlHost)
			{
				controlHost.TurnOnLight();
			}
			// The flag is set even when the host is not an IControlHost, so the on/off commands
			// still toggle.
			this._isLightOn = true;
		}

		/// <summary>
		/// Gets the turn off light command.
		/// </summary>
		public ICommand TurnOffLightCommand
		{
			get { return CreateRelayCommand(ref this._turnOffLightCommand, p => TurnOffLight(), p => CanTurnOffLight()); }
		}

		/// <summary>
		/// Determines whether this instance can turn off light.
		/// </summary>
		/// <returns><c>true</c> if this instance can turn off light; otherwise, <c>false</c>.</returns>
		private Boolean CanTurnOffLight()
		{
			if (this._isLightOn)
				return true;
			return false;
		}

		/// <summary>
		/// Turns the off light.
		/// </summary>
		private void TurnOffLight()
		{
			var host = SelectedHostHolder.SelectedHost;
			if (host is IControlHost controlHost)
			{
				controlHost.TurnOffLight();
			}
			this._isLightOn = false;
		}
		/// <summary>
		/// Gets the traget light identifier.
		/// </summary>
		/// <returns>LightId.</returns>
		private LightId GetTragetLightId()
		{
			if (!this.IsLight1Selected)
			{
				return LightId.Light2;
			}
			return LightId.Light1;
		}
		public ICommand CloseDialogCommand
		{
			get { return CreateRelayCommand(ref this._closeDialogCommand, p => CloseDialog()); }
		}

		/// <summary>
		/// Closes the dialog.
		/// </summary>
		private void CloseDialog()
		{
			// close window
			this.OnWindowCloseRequest(this, new CancelEventArgs());
			// The refresh callback runs after the close request whether or not a handler set
			// Cancel.
			this._refreshEnvContents?.Invoke();
		}

		/// <summary>
		/// Raises the <see cref="E:WindowCloseRequest" /> event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
		private void OnWindowCloseRequest(Object sender, CancelEventArgs e)
		{
			if (this.WindowCloseRequest is not null)
			{
				this.WindowCloseRequest(sender, e);
			}
		}
		#endregion

		#region Interfaces
		#region IWindowCloseRequester
		/// <summary>
		/// Occurs when [window close request].
		/// </summary>
		public event CancelEventHandler WindowCloseRequest;

		#endregion

		#region IWindowClosedHandler
		/// <summary>
		/// Windows the closed.
		/// </summary>
		/// <param name="closeReason">The close reason.</param>
		void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
		{
			// Closing the window always switches the light off.
			TurnOffLight();
		}
		#endregion

		#region ISupportContentActivation
		/// <summary>
		/// Gets a value indicating whether this instance is closed by page navigated.
		/// </summary>
		/// <value><c>true</c> if this instance is closed by page navigated; otherwise, <c>false</c>.</value>
		public bool IsClosedByPageNavigated
		{
			get { return false; }
		}
		#endregion

		#endregion
	}
}
