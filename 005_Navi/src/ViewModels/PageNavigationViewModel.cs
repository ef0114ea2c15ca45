/*
 * Decides which page the main window shows, based on host connection, host status and edit access
 * mode. Host events and user requests become NavigationRequest objects. Navigate either schedules
 * a request on the UI dispatcher at ContextIdle priority or queues it while another request is
 * running, and NavigateAsync handles one request per dispatcher callback until the queue is empty.
 * _navigatingRequest is the shared busy marker: while it is set, status refreshes are dropped and
 * user requests are refused. A normal request swaps pages and updates the menu Allow flags; a
 * start request only clears the page and opens the app menu.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// ページナビゲーションの ViewModel クラスです。
	/// </summary>
	/// <remarks>
	/// ICancelableNavigation による遷移要求では、遷移前に現在のページの OnBeforeLeaving を呼び出し、遷移を取り消せるようにしています。
	/// </remarks>
	/// <seealso cref="ICancelableNavigation"/>
	public class PageNavigationViewModel : ViewModelBase, ICancelableNavigation
	{
		#region ServiceHost

		internal void Initialize()
		{
			// Later host changes arrive through these two handlers, which re-subscribe the status
			// and access-mode listeners.
			SubscribeHostDisconnected(OnHostDisconnected);
			SubscribeHostConnected(OnHostConnected);

			// 最初は SelectedHostProperty のイベントが発生しない為、ここに手動で登録コードを書いております。
			var ctrlHost = SelectedHostHolder.SelectedControlHost;
			SubscribeHostStatusRefreshed(ctrlHost);
		}

		private void OnHostDisconnected(object sender, EventArgs e)
		{
			// Drops both listeners before navigating so status from the old host cannot re-enter
			// OnHostStatusRefreshed.
			SubscribeCurrentAccessModeChanged(null);
			SubscribeHostStatusRefreshed(null);

			NavigateToStartPage();
			_isDefaultPageNavigated = false;//切断したら再接続時にデフォルトページにナビゲートする必要がある。
		}

		private void OnHostConnected(object sender, HostConnectedEventArgs e)
		{
			var host = e.NewHost;
			if (host == null)
			{
				return;
			}

			var mgr = CommonFeatures.MarkingDataManager;
			SubscribeCurrentAccessModeChanged(mgr);

			// Only a control host reports status, so it waits for the first refresh. Any other
			// host goes straight to the file editor as a first visit.
			if (host is IControlHost ctrlHost)
			{
				SubscribeHostStatusRefreshed(ctrlHost);
			}
			else
			{
				NavigateToDefaultPage(false, true);
				_isDefaultPageNavigated = true;
			}
		}

		private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
		{
			// Events that arrive during a navigation are dropped, not queued; the next refresh
			// evaluates the state again.
			if (_navigatingRequest != null)
			{
				return;//omni_2635 半端に遷移中に実行すると、取得したオブジェクトがUIスレッドを触るため
			}

			if ((SelectedHostHolder.SelectedHost == null) ||
				 (!e.NewStatus.IsConnectionAlive()))//omni_3058
			{
				NavigateToStartPage();
				return;
			}

			// The first status after connecting, or after an operator downgrade, chooses the
			// default page. If Navi cannot control the host it picks the remote monitor, otherwise
			// the file editor. isFirstTime is false only in the downgrade case.
			if (!_isDefaultPageNavigated)
			{
				var isFirstTime  = true;
				if (_accessModeChanging == true)
				{
					_accessModeChanging = false;
					isFirstTime = false;
				}

				NavigateToDefaultPage(!e.NewStatus.CanControlByNavi(false), isFirstTime);
				_isDefaultPageNavigated = true;
				return;
			}

			// Once the default page is set, losing control only forces the monitor page. Regaining
			// control does not navigate back.
			if (!e.NewStatus.CanControlByNavi(true))
			{
				NavigateToRemotePage();
			}
		}

		private void OnCurrentAccessModeChanged(object sender, EventArgs e)
		{
			// 編集権限変更時に現在のページで指定してはならない権限の場合は現在のページから遷移させるように修正する_omni_698
			bool isAdminOnlyPage()
					=> IsCurrentPageType(typeof(DataManagementPageViewModel)) ||
					IsCurrentPageType(typeof(EnvironmentSettingPageViewModel));

			// オペレータ権限にかわったのに、管理者権限しか見れないページにいる場合、デフォルトページに遷移させるように修正する_omni_6449
			if (CommonFeatures.MarkingDataManager.IsEditAsOperator && isAdminOnlyPage())
			{
				// No navigation happens here; the flags defer the move to the next status refresh,
				// which then opens the default page with isFirstTime false.
				_accessModeChanging = true;
				_isDefaultPageNavigated = false;
				return;
			}

			// In every other access change, only the menu item visibility is re-evaluated.
			RefreshPageAllowables(SelectedHostHolder.SelectedHost);
		}

		#endregion

		#region Constructors

		public PageNavigationViewModel()
			: base()
		{
		}

		#endregion

		#region NavigationCompleted

		/// <summary>
		/// ナビゲーション完了したときに発生するイベント
		/// </summary>
		public event EventHandler<NavigationCompletedEventArgs> NavigationCompleted;

		#endregion

		#region IsOpenAppMenu

		bool _isOpenAppMenu;

		/// <summary>アプリメニューが開かれているかどうか</summary>
		public bool IsOpenAppMenu
		{
			get { return _isOpenAppMenu; }
			set { SetPropertyValue(value, ref _isOpenAppMenu); }
		}

		#endregion

		#region CanChangeIsOpenAppMenu

		/// <summary>
		/// Starts true so the menu can be toggled until OpenAppMenu locks it.
		/// </summary>
		bool _canChangeIsOpenAppMenu = true;

		/// <summary>アプリメニューの開閉状態を変更可能かどうか</summary>
		public bool CanChangeIsOpenAppMenu
		{
			get { return _canChangeIsOpenAppMenu; }
			private set { SetPropertyValue(value, ref _canChangeIsOpenAppMenu); }
		}

		#endregion

		#region IsEnabledAppMenu

		bool _isEnabledAppMenu = true;

		/// <summary>アプリメニューが有効かどうか</summary>
		public bool IsEnabledAppMenu
		{
			get { return _isEnabledAppMenu; }
			set { SetPropertyValue(value, ref _isEnabledAppMenu); }
		}

		#endregion

		#region AllowDispFileEditorPage

		bool _allowDispFileEditorPage;

		/// <summary>ファイルエディタページの表示を許可するかどうか</summary>
		public bool AllowDispFileEditorPage
		{
			get { return _allowDispFileEditorPage; }
			private set { SetPropertyValue(value, ref _allowDispFileEditorPage); }
		}

		#endregion

		#region AllowDispOperationMonitorPage

		bool _allowDispOperationMonitorPage;

		/// <summary>稼働監視ページの表示を許可するかどうか</summary>
		public bool AllowDispOperationMonitorPage
		{
			get { return _allowDispOperationMonitorPage; }
			private set { SetPropertyValue(value, ref _allowDispOperationMonitorPage); }
		}

		#endregion

		#region AllowDispMaintenancePage

		bool _allowDispMaintenancePage;

		/// <summary>マンテナンスページの表示を許可するかどうか</summary>
		public bool AllowDispMaintenancePage
		{
			get { return _allowDispMaintenancePage; }
			private set { SetPropertyValue(value, ref _allowDispMaintenancePage); }
		}

		#endregion

		#region AllowDispDataManagementPage

		bool _allowDispDataManagementPage;

		/// <summary>データ管理ページの表示を許可するかどうか</summary>
		public bool AllowDispDataManagementPage
		{
			get { return _allowDispDataManagementPage; }
			private set { SetPropertyValue(value, ref _allowDispDataManagementPage); }
		}

		#endregion

		#region AllowDispEnvironmentSettingPage

		bool _allowDispEnvironmentSettingPage;

		/// <summary>環境設定ページの表示を許可するかどうか</summary>
		public bool AllowDispEnvironmentSettingPage
		{
			get { return _allowDispEnvironmentSettingPage; }
			private set { SetPropertyValue(value, ref _allowDispEnvironmentSettingPage); }
		}

		#endregion

		#region AllowDispAuthoritySelectorButton

		bool _allowDispAuthoritySelectorButton;

		/// <summary>権限セレクタボタンの表示を許可するかどうか</summary>
		public bool AllowDispAuthoritySelectorButton
		{
			get { return _allowDispAuthoritySelectorButton; }
			private set { SetPropertyValue(value, ref _allowDispAuthoritySelectorButton); }
		}

		#endregion

		#region CurrentPage

		/// <summary>
		/// 現在のページを取得します。
		/// </summary>
		public IPageContentViewModel CurrentPage
		{
			get { return GetChildren<IPageContentViewModel>(); }
			private set { this.SetChildren(value); }
		}

		#endregion

		#region OpenAppMenuCommand

		ICommand openAppMenuCommand;

		/// <summary>
		/// The menu can be closed only while a page is shown. With no page it opens locked.
		/// </summary>
		public ICommand OpenAppMenuCommand => CreateRelayCommand(ref openAppMenuCommand, p => OpenAppMenu(CurrentPage != null));

		#endregion

		#region Navigation

		private enum NavigationType
		{
			Normal,
			Remote,
			Start
		}

		/// <summary>
		/// False until the default page has been chosen for the current connection. It is reset on
		/// disconnect and on an operator downgrade.
		/// </summary>
		bool _isDefaultPageNavigated;

		/// <summary>
		/// Re-entrancy guard for NavigateToRemotePage.
		/// </summary>
		bool _navigatingToRemote;

		/// <summary>ページ遷移要求</summary>
		private class NavigationRequest
		{
			public Type PageType { get; set; }
			public NavigationType NaviType { get; set; }
			public bool IsFirstTime { get; set; }

			/// <summary>
			/// Set on the UI thread after OnShowContexts has run; NavigateToStartPage polls it.
			/// </summary>
			public bool IsNavigated { get; set; }
		}
		/// <summary>
		/// Non-null from scheduling until the pending queue has fully drained.
		/// </summary>
		NavigationRequest _navigatingRequest;

		/// <summary>
		/// Set by an operator downgrade on an admin-only page and consumed by the next status
		/// refresh.
		/// </summary>
		bool _accessModeChanging;

		private readonly Queue<NavigationRequest> _pendingRequests = new Queue<NavigationRequest>();

		/// <summary>
		/// ContextIdle ranks below input and render work, so the UI can repaint before a page
		/// switch runs.
		/// </summary>
		const System.Windows.Threading.DispatcherPriority NavigationPriority = System.Windows.Threading.DispatcherPriority.ContextIdle;

		bool IsCurrentPageType(Type pageType)
		{
			var current = (CurrentPage == null) ? null : CurrentPage.GetType();
			return (pageType == current);
		}

		void EnterCurrentPage(Type pageType, bool isFirstTime)
		{
			IPageContentViewModel newPage = null;
			try
			{
				// No page is created without a selected host or for a type that does not implement
				// IPageContentViewModel. An exception from CreateInstance leaves the page null,
				// while one from Initialize keeps the page already created.
				if ((pageType != null) &&
					 (SelectedHostHolder.SelectedHost != null) &&
					 (typeof(IPageContentViewModel).IsAssignableFrom(pageType)))
				{
					// Activator.CreateInstance needs a public parameterless constructor on the
					// page type.
					newPage = (IPageContentViewModel)Activator.CreateInstance(pageType);
					if (newPage != null)
					{
						newPage.Initialize(isFirstTime);
					}
				}
			}
			catch
			{
			}

			CurrentPage = newPage;
		}

		void LeaveCurrentPage()
		{
			var current = CurrentPage;
			if (current != null)
			{
				try
				{
					// Errors from Abandon or the dialog-close message are swallowed, so
					// CurrentPage is still cleared.
					current.Abandon();

					var messageObject = new Livet.Messaging.GenericInteractionMessage<bool>(false);
					MessengerHelper.Raise("MK_CloseAllDialogs", messageObject);
				}
				catch
				{
				}
			}

			CurrentPage = null;
		}

		void NavigateAsync(NavigationRequest request)
		{
			// Marks the navigator busy before scheduling, so any request made in the meantime is
			// queued by Navigate.
			_navigatingRequest = request;

			//表示にスレッドを空けたいために、処理時間が短くてもあえてBeginInvokeを使用します。
			Livet.DispatcherHelper.UIDispatcher.BeginInvoke(NavigationPriority, (Action)delegate 
			{
				if (request != null)
				{
					OnShowContexts(request);
					request.IsNavigated = true;
				}

				// The busy marker clears only when the queue is empty. Otherwise the next request
				// is scheduled from this callback, so requests run in arrival order, one per
				// dispatcher pass.
				if (_pendingRequests.Count == 0)
				{
					_navigatingRequest = null;
				}
				else
				{
					NavigateAsync(_pendingRequests.Dequeue());
				}
			});
		}

		void OnShowContexts(NavigationRequest request)
		{
			ThrowIf.Null(request, "request");

			// A start request first raises completion with no page, hides every menu item, drops
			// the page and opens the menu locked.
			if (request.NaviType == NavigationType.Start)
			{
				RaiseNavigationCompletedEvent(null, false);

				RefreshPageAllowables(null);
				LeaveCurrentPage();

				OpenAppMenu(false);
			}
			else
			{
				var pageType = request.PageType;
				// A request for the page already shown is still marked navigated but changes
				// nothing and raises no event.
				if (!IsCurrentPageType(pageType))
				{
					RefreshPageAllowables(SelectedHostHolder.SelectedHost);

					LeaveCurrentPage();
					EnterCurrentPage(pageType, request.IsFirstTime);

					RaiseNavigationCompletedEvent(pageType, true);

					CloseAppMenu();
				}
			}
		}

		void OpenAppMenu(bool isClosable)
		{
			CanChangeIsOpenAppMenu = true;//開いたＵＩだが、ユーザーが閉じないといけない場合。

			IsOpenAppMenu = true;

			// CanChangeIsOpenAppMenu is set true before opening and set to the requested value
			// only afterwards, so the menu is never opened while flagged unchangeable.
			CanChangeIsOpenAppMenu = isClosable;
		}

		void CloseAppMenu()
		{
			CanChangeIsOpenAppMenu = true;

			IsOpenAppMenu = false;
		}

		void NavigateToDefaultPage(bool isRemote, bool isFirstTime)
		{
			// isRemote false gives the file editor with Normal; true gives the operation monitor
			// with Remote. If that page is already shown, no request is made.
			var pageType = typeof(FileEditorPageViewModel);
			var naviType = NavigationType.Normal;

			if (isRemote)
			{
				pageType = typeof(OperationMonitorPageViewModel);
				naviType = NavigationType.Remote;
			}

			if (IsCurrentPageType(pageType))	
			{
				//当該ページに移る
				return;
			}

			var request = new NavigationRequest { PageType = pageType, NaviType = naviType, IsFirstTime = isFirstTime };
			Navigate(request);
		}

		void NavigateToRemotePage()
		{
			if (_navigatingToRemote)
			{
				return;//処理中ならリクエストをスルー
			}

			var pageType = typeof(OperationMonitorPageViewModel);
			if (IsCurrentPageType(pageType))
			{
				//当該ページに移る
				return;
			}

			try
			{
				//遷移処理開始
				_navigatingToRemote = true;//処理中に高速で呼び出されないようにするため
				var beforeLeaved = CurrentPage?.OnBeforeLeaving(false);
				
				var request = new NavigationRequest { PageType = pageType, NaviType = NavigationType.Remote, IsFirstTime = false };
				Navigate(request);

				// The guard covers only the synchronous part; the page change itself finishes
				// later on the dispatcher.
				_navigatingToRemote = false;//遷移処理終了
			}
			catch
			{
				_navigatingToRemote = false;//遷移処理終了
				throw;
			}
		}

		void NavigateToStartPage()
		{
			// With no page shown there is nothing to leave, so no request is made and nothing
			// waits.
			Type curType = CurrentPage?.GetType();
			if (null == curType)
			{
				return;
			}

			var request = new NavigationRequest { NaviType = NavigationType.Start };
			Navigate(request);

			// Holds the caller until the dispatcher has processed this request, waiting in 10 ms
			// steps without blocking the UI. It stops early if the application has shut down.
			while (!request.IsNavigated)
			{
				TaskUtil.WaitCompletedWithoutBlockingUI(() => Task.Delay(TimeSpan.FromMilliseconds(10)), NavigationPriority);
				if (System.Windows.Application.Current == null)
				{
					break;
				}
			}
		}

		void Navigate(NavigationRequest request)
		{
			if (request == null)
			{
				return;
			}

			if (_navigatingRequest == null)
			{
				NavigateAsync(request);//非同期遷移
			}
			else
			{
				_pendingRequests.Enqueue(request);//遷移中なら保留
			}
		}

		void RaiseNavigationCompletedEvent(Type pageType, bool isSelected)
		{
			NavigationCompleted?.Invoke(this, new NavigationCompletedEventArgs(pageType, isSelected));
		}

		/// <summary>
		/// Returns false when the type is null, a navigation is running, the page is already shown,
		/// or the current page's OnBeforeLeaving(true) returns true. Otherwise it submits a Normal
		/// request and returns true before the page has actually changed.
		/// </summary>
		bool ICancelableNavigation.RequestNavigate(Type itemType)
		{
			if (null == itemType)
			{
				return false;
			}
			if (_navigatingRequest != null)
			{
				return false;
			}
			if (IsCurrentPageType(itemType))
			{
				return false;
			}
			var current = CurrentPage;
			if (current != null && current.OnBeforeLeaving(true))
			{
				return false;
			}

			var request = new NavigationRequest { PageType = itemType, NaviType = NavigationType.Normal, IsFirstTime = false };
			Navigate(request);
			return true;
		}

		#endregion

		#region HostStatusRefreshing

		/// <summary>
		/// Uses the same tag pattern as the access-mode subscription: the old listener is removed,
		/// and a null host leaves none.
		/// </summary>
		void SubscribeHostStatusRefreshed(LmCore.IControlHost ctrlHost)//omni_2926
		{
			string tag = "IControlHost_HostStatusRefreshed";
			RemoveTaggedDisposable(tag);
			if (ctrlHost != null)
			{
				var disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
				AddTaggedDisposable(tag, disposable);
			}
		}

		#endregion

		#region CurrentAccessMode

		void SubscribeCurrentAccessModeChanged(LmCore.MarkingEdit.MarkingDataManager mgr)
		{
			string tag = "MarkingDataManager_CurrentAccessModeChanged";
			RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentAccessModeChangedEventListener(mgr, OnCurrentAccessModeChanged);
				AddTaggedDisposable(tag, disposable);
			}
		}

		#endregion

		#region RefreshPageAllowables

		/// <summary>表示できないメニュー項目を非表示にします。</summary>
		void RefreshPageAllowables(IDestinationHost host)
		{
			// Online shows the editor, monitor, maintenance and selector, plus data management and
			// environment setting only in admin mode. Offline shows only the editor. Backup shows
			// all but the monitor and selector. Disconnected or unknown shows nothing.
			switch (ObservableHostStatus.BuildConnectionType(host))
			{
				case HostConnectionType.Online:
				{
					// オンライン時の考慮すべき権限を考慮して表示を変更する_omni_6449
					var isAdmin = CommonFeatures.MarkingDataManager.IsEditAsAdmin;

					AllowDispFileEditorPage = true;
					AllowDispOperationMonitorPage = true;
					AllowDispMaintenancePage = true;
					AllowDispDataManagementPage = isAdmin;
					AllowDispEnvironmentSettingPage = isAdmin;
					AllowDispAuthoritySelectorButton = true;
				}
				break;
				case HostConnectionType.Offline:
				{
					AllowDispFileEditorPage = true;
					AllowDispOperationMonitorPage = false;
					AllowDispMaintenancePage = false;
					AllowDispDataManagementPage = false;
					AllowDispEnvironmentSettingPage = false;
					AllowDispAuthoritySelectorButton = false;
				}
				break;
				case HostConnectionType.Backup:
				{
					AllowDispFileEditorPage = true;
					AllowDispOperationMonitorPage = false;
					AllowDispMaintenancePage = true;
					AllowDispDataManagementPage = true;
					AllowDispEnvironmentSettingPage = true;
					AllowDispAuthoritySelectorButton = false;
				}
				break;
				case HostConnectionType.Disconnected:
				default:
				{
					AllowDispFileEditorPage = false;
					AllowDispOperationMonitorPage = false;
					AllowDispMaintenancePage = false;
					AllowDispDataManagementPage = false;
					AllowDispEnvironmentSettingPage = false;
					AllowDispAuthoritySelectorButton = false;
				}
				break;
			}
		}

		#endregion
	}
}
