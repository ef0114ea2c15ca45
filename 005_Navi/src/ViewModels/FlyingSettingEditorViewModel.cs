/*
 * Shows two flying settings side by side: the marker-wide one from MarkingDataManager.MyRoot, and
 * the one held by the current editing file. It reloads or clears them as host connection, host
 * status, content activation and current-file events arrive. Initialize must be called once; it
 * does the first load and subscribes to the events. Each listener is stored under a tag, and the
 * old one is removed first, so subscribing again replaces it. The isSettingsRefreshed flag records
 * whether the settings are loaded, so host events skip a reload that has already been done.
 * Deactivation and disconnection clear both settings and the flag. AllowEdit is recomputed by each
 * host event.
 */
using System.Linq;
using System.Windows.Input;

using Livet.Messaging;

using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// 飛ばなし設定を編集を管理するクラス
	/// </summary>
	public class FlyingSettingEditorViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
	{

		//====================================================================
		// フィールド
		//



		#region メンバ変数

		private FlyingSetting fileSetting;

		private CommonFlyingSetting markerSetting;

		private ICommand activateCommand = null;

		/// <summary>
		/// Activate never sets this; only the public setter does, and Deactivate resets it.
		/// OnHostStatusRefreshed reads it, and a false value postpones the reload.
		/// </summary>
		private bool isActivated = false;

		private ICommand deactivateCommand = null;

		private bool allowEdit = false;

		/// <summary>
		/// True while both settings have been loaded for the current host and activation. Clearing
		/// it makes the next Activate, host-connect or status event load them again.
		/// </summary>
		private bool isSettingsRefreshed = false;

		private bool isVisibleFileSetting = false;

		#endregion

		//====================================================================
		// コンストラクタ
		//



		#region コンストラクタ

		/// <summary>
		/// 飛ばなし設定を編集を管理するクラスの新しいインスタンスを初期化します。
		/// </summary>
		public FlyingSettingEditorViewModel()
		{
		}

		#endregion

		//====================================================================
		// プロパティ
		//-------------------------------------------------------------------
		// ReadWrite



		#region ViewModelが保持するProperty

		/// <summary>
		/// 編集ファイルが保持する飛ばなし設定を取得します。
		/// </summary>
		public FlyingSetting FileSetting
		{
			get { return this.fileSetting; }
			private set { this.SetPropertyValue(value, ref this.fileSetting, nameof(FileSetting)); }
		}

		/// <summary>
		/// マーカーが保持する飛ばなし設定を取得します。
		/// </summary>
		public CommonFlyingSetting MarkerSetting
		{
			get { return this.markerSetting; }
			private set { this.SetPropertyValue(value, ref this.markerSetting, nameof(MarkerSetting)); }
		}

		#endregion



		#region 画面上の状態を管理するProperty

		/// <summary>
		/// アクティブになった際に実行するObject
		/// </summary>
		public ICommand ActivateCommand
		{
			get
			{
				return this.CreateRelayCommand(
					ref this.activateCommand,
					p => this.Activate());
			}
		}

		/// <summary>
		/// アクティブになっているかどうかを取得または設定します。
		/// </summary>
		public bool IsActivated
		{
			get { return this.isActivated; }
			set { this.isActivated = value; }
		}

		/// <summary>
		/// アクティブ解除になった際に実行するObject
		/// </summary>
		public ICommand DeactivateCommand
		{
			get
			{
				return this.CreateRelayCommand(
					ref this.deactivateCommand,
					p => this.Deactivate());
			}
		}

		/// <summary>
		/// 編集可能かどうかを取得または設定します。
		/// </summary>
		public bool AllowEdit
		{
			get { return this.allowEdit; }
			set { this.SetPropertyValue(value, ref this.allowEdit, nameof(AllowEdit)); }
		}

		/// <summary>
		/// 編集ファイル設定を編集する設定を表示するかを取得または設定します。
		/// </summary>
		public bool IsVisibleFileSetting
		{
			get { return this.isVisibleFileSetting; }
			private set { this.SetPropertyValue(value, ref this.isVisibleFileSetting, nameof(IsVisibleFileSetting)); }
		}

		#endregion



		#region パブリック メソッド

		/// <summary>
		/// 初期化を行います
		/// </summary>
		internal void Initialize()
		{
			MarkingDataManager mgr = CommonFeatures.MarkingDataManager;
			IControlHost host;

			if (SelectedHostHolder.SelectedHost != null)
			{
				// AllowEdit is turned on here only for backup or offline editing; for an online
				// host it is set later by OnHostStatusRefreshed.
				if (SelectedHostHolder.IsBackupEdit || SelectedHostHolder.IsOfflineEdit)
					this.AllowEdit = true;

				var file = mgr.GetCurrentFile();

				this.RefreshSettings(file);
				this.isSettingsRefreshed = true;
			}

			this.SubscribeHostDisconnected(this.OnHostDisconnected);
			this.SubscribeHostConnected(this.OnHostConnected);

			// A status listener is needed only when the selected host is a control host.
			if ((host = SelectedHostHolder.SelectedControlHost) != null)
			{
				this.SubscribeHostStatusRefreshedEvent(host);
			}

			// マーキングデータマネージャーの関連設定
			this.SubscribeCurrentFileChanged(mgr);
			this.SubscribeEndProcessEvent(mgr);
		}

		/// <summary>
		/// ホストの状態更新イベントを購読します
		/// </summary>
		private void SubscribeHostStatusRefreshedEvent(IControlHost ctrlHost)
		{
			// Removing the tagged listener first keeps at most one status listener.
			// OnHostDisconnected calls this with null so that the old listener is dropped.
			const string tag = "HostStatusRefreshed";
			this.RemoveTaggedDisposable(tag);
			var disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
			this.AddTaggedDisposable(tag, disposable);
		}

		/// <summary>
		/// 編集中のファイルが変更された場合に発生するイベントを購読します
		/// </summary>
		private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentFileChanged";
			this.RemoveTaggedDisposable(tag);
			// With a null manager the previous listener is still removed, and no new one is added.
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFileChangedEventListener(mgr, this.OnDataManagerCurrentFileChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		/// <summary>
		///  マーキングデータ作業終了時のイベントを購読します
		/// </summary>
		private void SubscribeEndProcessEvent(MarkingDataManager mgr)
		{
			const string tag = "MarkingDataManager_EndProcess";
			this.RemoveTaggedDisposable(tag);
			var disposable = EventListenerFactory.CreateEndProcessEventListener(mgr, this.OnMarkingDataManagerEndProcess);
			this.AddTaggedDisposable(tag, disposable);
		}

		#endregion

		#region プライベート メソッド



		#region 画面上の状態を管理するProperty

		/// <summary>
		/// コンテンツがアクティブになった
		/// </summary>
		void Activate()
		{
			// Without a selected host nothing is loaded, and the flag stays as it was.
			if (SelectedHostHolder.SelectedHost != null)
			{
				// 微速機能を呼び出したときに、表示しているデータを変更しなくてよいかの確認
				// が呼び出された場合、動作が終わるまでコンテンツの横のボタンをマウスで押した
				// 場合に、コンテンツが非アクティブになるが、コンテンツが表示されなくなる。
				// データがそのままであることがわかるように、アクティブになる時と非アクティブになった際に
				// 再度データ設定を行う。
				var file = CommonFeatures.MarkingDataManager.GetCurrentFile();
				this.RefreshSettings(file);
				this.isSettingsRefreshed = true;
			}
		}

		/// <summary>
		/// コンテンツがアクティブでなくなった
		/// </summary>
		void Deactivate()
		{
			// Clears the settings and the flag, so the next activation always reloads from the
			// current file.
			this.IsActivated = false;
			this.isSettingsRefreshed = false;
			this.RefreshSettings(null);
		}

		#endregion

		#region イベント

		/// <summary>
		/// ホストが切断された場合に発生するイベント
		/// </summary>
		void OnHostDisconnected(object sender, System.EventArgs e)
		{
			// Drops the control host's status listener, forbids editing, and empties both settings
			// until a host connects again.
			this.SubscribeHostStatusRefreshedEvent(null);
			this.isSettingsRefreshed = false;
			this.AllowEdit = false;
			this.RefreshSettings(null);
		}

		/// <summary>
		/// ホストが接続された際に発生するイベント
		/// </summary>
		void  OnHostConnected(object sender, HostConnectedEventArgs e)
		{
			IDestinationHost host = e.NewHost;
			// A host that is not a control host allows editing at once and loads the settings if
			// they are not loaded yet. A control host instead gets a status listener, and its
			// AllowEdit comes from OnHostStatusRefreshed.
			if (host != null && (!(host is IControlHost)))
			{
				this.AllowEdit = true;
				if (! this.isSettingsRefreshed)
				{
					var file = CommonFeatures.MarkingDataManager.GetCurrentFile();
					this.RefreshSettings(file);
					this.isSettingsRefreshed = true;
				}
			}
			IControlHost ctrlHost;
			if ((ctrlHost = host as IControlHost) != null)
			{
				this.SubscribeHostStatusRefreshedEvent(ctrlHost);
			}
		}

		/// <summary>
		/// 制御ホストの状態が更新された際に発生するイベント
		/// </summary>
		void OnHostStatusRefreshed(object sender, LmCore.Session.HostStatusRefreshedEventArgs e)
		{
			if (e.OldStatus.RemoteStatus == LmCore.Session.RemoteStatus.RemoteControl && e.NewStatus.RemoteStatus == LmCore.Session.RemoteStatus.LocalControl)
			{
				// 刻印中から機外になった場合は、マーカーが更新される
				// 可能性がある。なので、再取得できるようにフラグを落とす。
				this.isSettingsRefreshed = false;
			}

			// Reloads only while the content is active. When inactive, the flag stays false and
			// Activate reloads later.
			if (! this.isSettingsRefreshed && this.IsActivated)
			{
				var file = CommonFeatures.MarkingDataManager.GetCurrentFile();
				this.RefreshSettings(file);
				this.isSettingsRefreshed = true;
			}

			// AllowEdit is recomputed on every status refresh, whether or not a reload happened.
			this.AllowEdit = CommonFeatures.CanEditMarkerData(false);
		}

		/// <summary>
		/// マーキングデータマネージャーに登録されているファイルが切り替わった際に発生するイベント
		/// </summary>
		void OnDataManagerCurrentFileChanged(object sender, FileChangedEventArgs e)
		{
			// A null new file clears both settings through RefreshSettings.
			this.RefreshSettings(e.NewValue);
		}

		/// <summary>
		/// マーキングデータマネージャー処理の終了メッセージを受け取った際に実行するイベント
		/// </summary>
		private void OnMarkingDataManagerEndProcess(object sender, EndProcessEventArgs e)
		{
			var action = e.Action;

			// Only the LOAD action is handled; other end-of-process actions are ignored.
			if (ActionState.LOAD == action)
			{
				if (e.Targets != null)
				{
					// If any CommonFlyingSetting was among the loaded targets, the view is told to
					// refresh the individual flying setting.
					if (0 < e.Targets.Count(t => t is CommonFlyingSetting))
						this.RaiseMessage("MK_RefreshIndividualFlyingSetting", new GenericInteractionMessage<bool>(true));
				}
				// The file-setting area is shown only when the marker's mode is User, based on the
				// MarkerSetting currently held.
				var setting = this.MarkerSetting;
				if (setting != null)
					this.IsVisibleFileSetting = FlyingModeOptions.User == setting.Mode;
			}
		}

		#endregion

		/// <summary>
		/// 各設定を再取得する
		/// </summary>
		/// <param name="file">最新データを含んだ編集ファイル</param>
		private void RefreshSettings(MarkingFile file)
		{
			var myRoot = CommonFeatures.MarkingDataManager.MyRoot;

			// A null file means the view is being cleared, so the marker root is ignored as well.
			if (file == null)
				myRoot = null;

			if (file != null)
			{
				// If MyRoot is null, MarkerSetting keeps its previous value, and the block below
				// uses that value.
				if (myRoot != null)
				{
					var flying = myRoot.FlyingSetting;
					if (flying != null)
						flying.IsOfflineEdit = !SelectedHostHolder.IsOnline && !SelectedHostHolder.IsBackupEdit;
					this.MarkerSetting = flying;
				}

				// FileSetting is replaced only when a marker setting exists; otherwise it keeps
				// its earlier value.
				if (this.MarkerSetting != null)
				{
					this.IsVisibleFileSetting = FlyingModeOptions.User == this.MarkerSetting.Mode;
					this.FileSetting = file.FlyingSetting;
				}
			}
			else
			{
				this.FileSetting = null;
				this.MarkerSetting = null;
			}
		}

		#endregion
	}
}
