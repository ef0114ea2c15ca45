/*
 * Keeps Parameter up to date for the monitor tab; it is a MonitoringInfo built from a host status
 * and the current file's LaserBaseSetting. Activation reads the selected control host's status and
 * subscribes to its status refreshes. Deactivation drops that subscription, so refreshes stop
 * updating Parameter while the view is inactive. Host connect and disconnect events, subscribed in
 * Initialize, rebuild or clear Parameter regardless of activation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using VeltaLor;
using LmCore;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmData.Properties;
using Navi.Commands;
using Navi.Utilities;
using LmCore.Utility;
using Livet.Messaging;
using Livet.Commands;
using Livet.Messaging.Windows;
using Livet.EventListeners;
using System.Diagnostics.CodeAnalysis;

namespace Navi.ViewModels
{
	/// <summary>
	/// モニタータブのViewModel。
	/// </summary>
	public class MonitoringInfoViewerViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
	{
		MonitoringInfo parameter;

		#region IsActivated

		bool isActivated;
		ICommand activateCommand;
		ICommand deactivateCommand;

		#endregion

		public MonitoringInfoViewerViewModel()
		{
		}

		#region IsActivated
		/// <summary>
		/// 現在ビューがアクティブかどうか。
		/// </summary>
		public bool IsActivated
		{
			get
			{
				return isActivated;
			}

			set
			{
				isActivated = value;
			}
		}

		/// <summary>
		/// ビューがアクティブのときに呼ぶコマンド。
		/// 選択ハンドルがあれば情報を更新して状態監視を再開する。
		/// </summary>
		public ICommand ActivateCommand
		{
			get
			{
				return CreateRelayCommand(ref activateCommand, p => Activate());
			}
		}

		/// <summary>
		/// ビューが非アクティブのときに呼ぶコマンド。
		/// 現在の情報をとどめ、IsActivateを解除して状態監視を中止させる。
		/// </summary>
		public ICommand DeactivateCommand
		{
			get
			{
				return CreateRelayCommand(ref deactivateCommand, p => Deactivate());
			}
		}

		#endregion

		#region Parameter

		public MonitoringInfo Parameter
		{
			get
			{
				return parameter;
			}
			set
			{
				SetPropertyValue(value, ref parameter, "Parameter");
			}
		}

		#endregion
		
		internal void Initialize()
		{
			this.SubscribeHostDisconnected(OnHostDisconnected);
			this.SubscribeHostConnected(OnHostConnected);

			// Initialize only reads IsActivated; Activate itself does not set it.
			if (IsActivated)
			{
				var ch = SelectedHostHolder.SelectedControlHost;
				if (ch != null)
				{
					UpdateParameter(ch.Status);
					SubscribeHostStatusRefreshed(ch);
				}
			}
		}

		void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
		{
			const string KEY = "IControlHost_HostStatusRefreshed";
			// Removing by key first keeps at most one refresh listener, so passing null only
			// unsubscribes.
			this.RemoveTaggedDisposable(KEY);
			if ( ctrlHost != null )
			{
				var refreshSubscription = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
				this.AddTaggedDisposable(KEY, refreshSubscription);
			}
		}

		void OnHostDisconnected(object sender, EventArgs e)
		{
			this.UpdateParameter(null);
		}

		void OnHostConnected(object sender, HostConnectedEventArgs e)
		{
			// Only a new host that implements IControlHost updates Parameter, and no refresh
			// subscription is made here.
			var newHost = e.NewHost as IControlHost;
			if (newHost != null)
			{
				this.UpdateParameter(newHost.Status);
			}
		}

		void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
		{
			// Refreshes that arrive while no control host is selected are ignored.
			var ch = SelectedHostHolder.SelectedControlHost;
			if (ch == null)
			{
				return;
			}

			UpdateParameter(e.NewStatus);
		}

		void Activate()
		{
			var ch = SelectedHostHolder.SelectedControlHost;
			if (ch != null)
			{
				UpdateParameter(ch.Status);
				SubscribeHostStatusRefreshed(ch);
			}
		}

		void Deactivate()
		{
			IsActivated = false;
			SubscribeHostStatusRefreshed(null);
		}

		void UpdateParameter(HostStatus status)
		{
			var laserBaseSetting = CommonFeatures.MarkingDataManager?.GetCurrentFile()?.LaserBaseSetting;
			
			// Parameter becomes null when either the status or the current file's laser setting is
			// missing, for example after a disconnect or with no file open.
			if (status != null && laserBaseSetting != null)
			{
				Parameter = new MonitoringInfo(status, laserBaseSetting);
			}
			else
			{
				Parameter = null;
			}
		}

	}
}
