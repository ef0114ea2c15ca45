/*
 * Backs the marking-object editor view. It builds a tree of group and marking-object nodes from
 * the current marking file, keeps the tree's selection in step with the data manager's shared
 * selection, and exposes the selected object or objects as an info object for property editing.
 * Host connect, disconnect and status events decide when the file is loaded. Data-manager events
 * patch the tree on collection changes, rebuild it when the file changes and re-sort it when an
 * operation ends. Drag-and-drop asks CommonFeatures to move the data and records in _sortTargets
 * what to re-sort afterwards, while boolean flags stop the tree selection and the shared selection
 * from endlessly updating each other.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Livet;
using Livet.Messaging;

namespace Navi.ViewModels
{
	/// <summary>
	/// <para>オブジェクト編集画面の ViewModel クラスです。</para>
	/// </summary>
	public class MarkingObjectEditorViewModel
		: ViewModelBase, ISupportContentActivation, ISupportContentDeactivation, IDragDropHandler, IPropertyEditHandler
	{
		#region フィールド

		#region ISupportContentActivation/Deactivation用フィールド

		private ICommand _activateCommand;

		private ICommand _deactivateCommand;

		/// <summary>
		/// Backs IsActivated; Deactivate clears it.
		/// </summary>
		private bool _isActivated;

		#endregion

		#region TreeNodes/SelectedNodes用フィールド

		/// <summary>
		/// File the tree was last built from. OnDataManagerSelectedItemsChanged ignores selection
		/// changes while this differs from the manager's current file, and it is cleared on host
		/// disconnect.
		/// </summary>
		private MarkingFile _treeTargetFile;

		private MarkingDataTreeNodeCollection _treeNodes;

		/// <summary>
		/// Tree-side selection. Initialize creates it, and both selection sync paths return early
		/// while it is null or updating.
		/// </summary>
		private MarkingDataTreeNodeCollection _selectedNodes;

		/// <summary>
		/// Cached so CanSelectNodesFunc returns the same delegate instance on every read.
		/// </summary>
		private Func<IEnumerable, bool> _canSelectNodesFunc;

		/// <summary>
		/// Cached so SelectNodesChangedAction returns the same delegate instance on every read.
		/// </summary>
		private Action _selectNodesChangedAction;

		/// <summary>
		/// True once the tree has been built for the current host. The event handlers rebuild or
		/// reselect only while it is set, so data events that arrive before the host is ready leave
		/// the tree alone.
		/// </summary>
		private bool _isTreeNodesRefreshed;

		/// <summary>
		/// Plays the same role as _isTreeNodesRefreshed, but for SelectedObjectInfo.
		/// </summary>
		private bool _isSelectedObjectRefreshed;

		#endregion

		#region AllowEditNodes/AllowAutoSetting用フィールド

		/// <summary>
		/// Computed by RefreshEditable from the kind of host.
		/// </summary>
		private bool _allowEditNodes;

		/// <summary>
		/// True only while the selected object is a GS1DataBarObject; see
		/// RefreshObjectRelatedAllowables.
		/// </summary>
		private bool _allowAutoSetting;

		private ICommand _showAutoSettingItemSelectorCommand;

		#endregion

		#region 抑止用フィールド

		/// <summary>
		/// Set while ReInitializeSharedSelectedItems writes to the shared selection, so the
		/// resulting change events do not push that selection back into the tree.
		/// </summary>
		private bool _isSharedItemsSelectionActive;

		/// <summary>
		/// Set while SelectNodesWithSharedSelectedItems pushes the shared selection into the tree,
		/// so the view's selection callback does not write it back.
		/// </summary>
		private bool _isNodesSelectionActive;

		/// <summary>
		/// Set by the TreeNodes setter while the whole collection is being swapped.
		/// </summary>
		private bool _isNodesInitializeActive;

		/// <summary>
		/// Set while a display filter is sent to the view and the selection is reapplied.
		/// </summary>
		private bool _isNodesFilteringActive;

		/// <summary>
		/// Raised when Is3DMode changes; OnDataManagerEndProcess then refreshes the 3D display of
		/// the group nodes.
		/// </summary>
		private bool _isNeedsRefreshGroupNodeContents;

		/// <summary>
		/// Set by any collection change in the current file while a tree exists.
		/// OnDataManagerEndProcess consumes it, either re-sorting the tree or rebuilding it.
		/// </summary>
		private bool _isNeedsSortNodes;

		/// <summary>
		/// True during IDragDropHandler.Drop. Selection updates computed meanwhile are parked in
		/// _pendingSelectedNodesOnMove instead of being sent to the view.
		/// </summary>
		private bool _isNodesMoveActive;

		/// <summary>
		/// Selection to reapply after a move's re-sort. It is filled by a deferred selection update
		/// or, failing that, from SelectedNodes just before sorting.
		/// </summary>
		private List<MarkingDataTreeNode> _pendingSelectedNodesOnMove;

		/// <summary>
		/// Recorded by the DropMove methods. Item1 true asks for the top-level group nodes to be
		/// re-sorted, and Item2 lists the groups whose child nodes need re-sorting.
		/// </summary>
		private Tuple<bool, List<ObjectGroup>> _sortTargets;

		#endregion

		#endregion

		#region 公開プロパティ

		/// <summary>
		/// ツリーノード情報を参照するか、設定します。
		/// </summary>
		public MarkingDataTreeNodeCollection TreeNodes
		{
			get => _treeNodes;
			// Assigning replaces the collection and hands SetPropertyValue the old collection's
			// Abandon call. _isNodesInitializeActive is raised for the whole swap so that
			// selection callbacks fired by it return early. The flag is reset on both the normal
			// path and the exception path before rethrowing.
			private set
			{
				try
				{
					_isNodesInitializeActive = true;
					SetPropertyValue(value, ref _treeNodes,
						() => _treeNodes.Abandon(() => _treeNodes = null, true),
						true, nameof(TreeNodes));
					_isNodesInitializeActive = false;
				}
				catch
				{
					_isNodesInitializeActive = false;
					throw;
				}
			}
		}

		/// <summary>
		/// 選択していたノードコレクション情報を参照するか、設定します。
		/// </summary>
		public MarkingDataTreeNodeCollection SelectedNodes
		{
			get => _selectedNodes;
			// Unlike TreeNodes, Abandon is called with false here, and no suppression flag is
			// raised.
			private set => SetPropertyValue(value, ref _selectedNodes,
				() => _selectedNodes.Abandon(() => _selectedNodes = null, false),
				true, nameof(SelectedNodes));
		}

		/// <summary>
		/// ノードが選択可能かどうかを判定する関数を参照します。
		/// </summary>
		public Func<IEnumerable, bool> CanSelectNodesFunc
			=> _canSelectNodesFunc ?? (_canSelectNodesFunc = CanSelectNodes);

		/// <summary>
		/// ノード選択変更時の処理を参照します。
		/// </summary>
		public Action SelectNodesChangedAction
			=> _selectNodesChangedAction ?? (_selectNodesChangedAction = OnSelectNodesChanged);

		/// <summary>
		/// 選択中オブジェクト情報を参照するか、設定します。
		/// </summary>
		public MarkingObjectInfo SelectedObjectInfo
		{
			get => GetChildren<MarkingObjectInfo>(nameof(SelectedObjectInfo));
			// Stored through SetChildren rather than a field, so reads go through GetChildren with
			// the same name key.
			private set => SetChildren(value, nameof(SelectedObjectInfo), true);
		}

		/// <summary>
		/// ノード編集操作が許可されているかどうかを参照します。
		/// </summary>
		public bool AllowEditNodes
		{
			get => _allowEditNodes;
			private set => SetPropertyValue(value, ref _allowEditNodes);
		}

		/// <summary>
		/// 自動設定ダイアログ表示を許可するかどうかを参照します。
		/// </summary>
		public bool AllowAutoSetting
		{
			get => _allowAutoSetting;
			private set => SetPropertyValue(value, ref _allowAutoSetting);
		}

		/// <summary>
		/// Opens the auto-setting selector; ShowAutoSettingItemSelector does nothing unless the
		/// selected object is a GS1DataBarObject.
		/// </summary>
		public ICommand ShowAutoSettingItemSelectorCommand
			=> CreateRelayCommand(ref _showAutoSettingItemSelectorCommand,
				p => ShowAutoSettingItemSelector());

		#endregion

		#region プライベートイベントハンドラ

		/// <summary>
		/// ホストが切断されたときのイベントハンドラを定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnHostDisconnected(object sender, EventArgs e)
		{
			// Passing null only removes the status subscription, and RefreshEditable(null) sets
			// AllowEditNodes to false.
			SubscribeHostStatusRefreshed(null);
			RefreshEditable(null); // アクセス権の更新

			// オブジェクト・ノード情報は、ホスト切断時にクリアする。
			_treeTargetFile = null;

			// Clearing the loaded flags here means the next connect or status refresh reloads both
			// the object info and the tree.
			if (_isSelectedObjectRefreshed)
			{
				_isSelectedObjectRefreshed = false;
				SelectedObjectInfo = null;
				RefreshObjectRelatedAllowables();
			}

			if (_isTreeNodesRefreshed)
			{
				_isTreeNodesRefreshed = false;
				TreeNodes = null;
			}
		}

		/// <summary>
		/// ホストが接続されたときのイベントハンドラを定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnHostConnected(object sender, HostConnectedEventArgs e)
		{
			var newHost = e.NewHost;
			// A communicating host only gets a status subscription here, and its file is loaded
			// later by OnHostStatusRefreshed. Any other non-null host is loaded at once, and a
			// null host changes nothing.
			if (newHost is IControlHost ctrlHost) // 通信接続済み
			{
				// ステータス更新のサブスクライブについて設定する。
				SubscribeHostStatusRefreshed(ctrlHost);
			}
			else if (newHost != null) // 新規作成・オフライン接続・通信を伴わない接続
			{
				// アクセス権を更新する。
				RefreshEditable(e.NewHost);

				// マーキングファイル情報を更新する。
				_treeTargetFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

				// The flags make each part load once per connection, so parts that are already
				// shown are not rebuilt.
				if (!_isSelectedObjectRefreshed)
				{
					// オブジェクト情報を更新する。
					RefreshSelectedObjectInfo();
					_isSelectedObjectRefreshed = true;
				}

				if (!_isTreeNodesRefreshed)
				{
					// ノード情報を更新する。
					RefreshTreeNodes(_treeTargetFile);
					_isTreeNodesRefreshed = true;

					// Must run after the tree exists, because it returns early while TreeNodes is
					// null.
					SelectNodesWithSharedSelectedItems();
				}
			}
		}

		/// <summary>
		/// ホストステータスが更新されたときのイベントハンドラを定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
		{
			// アクセス権を更新する。
			RefreshEditable(SelectedHostHolder.SelectedHost);

			// 接続開始時のため、最新情報で更新する。
			if ((e.OldStatus.RemoteStatus == RemoteStatus.RemoteControl)
				&& (e.NewStatus.RemoteStatus == RemoteStatus.LocalControl))
			{
				// 更新済みの判定をリセットする。
				_isSelectedObjectRefreshed = false;
				// A switch from remote to local control clears both flags, so the blocks below
				// reload everything from the manager's current file. Any other transition reloads
				// only the parts not yet loaded, as on the first status refresh after a
				// communicating host connects.
				_isTreeNodesRefreshed = false;
			}

			// マーキングファイル情報を更新する。
			if ((!_isSelectedObjectRefreshed) || (!_isTreeNodesRefreshed))
			{
				// The file is fetched only when something is about to be reloaded; otherwise
				// _treeTargetFile keeps its value.
				_treeTargetFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
			}

			if (!_isSelectedObjectRefreshed)
			{
				// オブジェクト情報を更新する。
				RefreshSelectedObjectInfo();
				_isSelectedObjectRefreshed = true;
			}

			if (!_isTreeNodesRefreshed)
			{
				// ノード情報を更新する。
				RefreshTreeNodes(_treeTargetFile);
				_isTreeNodesRefreshed = true;

				SelectNodesWithSharedSelectedItems();
			}
		}

		#endregion

		#region 通常メソッド

		/// <summary>
		/// <para>
		/// インスタンスを初期化します。
		/// </para>
		/// </summary>
		internal void Initialize()
		{
			// Created before anything else, because SelectNodesWithSharedSelectedItems returns
			// early while SelectedNodes is null.
			SelectedNodes = new MarkingDataTreeNodeCollection();

			var currentHost = SelectedHostHolder.SelectedHost;
			// Without a host the view starts empty, and the first load then happens in
			// OnHostConnected or OnHostStatusRefreshed.
			if (currentHost != null)
			{
				RefreshEditable(currentHost);

				_treeTargetFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

				RefreshSelectedObjectInfo();
				_isSelectedObjectRefreshed = true;

				RefreshTreeNodes(_treeTargetFile);
				_isTreeNodesRefreshed = true;

				SelectNodesWithSharedSelectedItems();
			}

			// Subscriptions are made after the initial load, so the loaded flags are already set
			// when the handlers first run.
			SubscribeEvents();
		}

		/// <summary>
		/// イベントハンドラ類のサブスクライブを行います。
		/// </summary>
		private void SubscribeEvents()
		{
			SubscribeHostDisconnected(OnHostDisconnected);
			SubscribeHostConnected(OnHostConnected);

			var ctrlHost = SelectedHostHolder.SelectedControlHost;
			if (ctrlHost != null)
			{
				// ホストステータスの更新のサブスクライブについては、
				// 通信接続済みでなければ無意味であるため、
				// 接続済みホスト経由で設定する。
				SubscribeHostStatusRefreshed(ctrlHost);
			}

			// Each data-manager helper below removes the listener stored under its key before
			// adding a new one, so repeated calls keep one listener per key.
			var dm = CommonFeatures.MarkingDataManager;

			SubscribeMarkingDataSelectionChanged(dm);
			SubscribeCurrentFilePropertyChanged(dm);
			SubscribeCurrentFileChanged(dm);
			SubscribeEndProcess(dm);
			SubscribeCurrentFileCollectionChanged(dm);
		}

		/// <summary>
		/// IControlHostのステータスが更新されたときのイベントハンドラのサブスクライブを行います。
		/// </summary>
		/// <param name="ctrlHost">IControlHostのインスタンス</param>
		private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
		{
			// The key pairs AddTaggedDisposable with RemoveTaggedDisposable. A null ctrlHost just
			// removes the listener, which is how OnHostDisconnected unsubscribes.
			const string subKey = nameof(IControlHost) + "_" + nameof(IControlHost.HostStatusRefreshed);

			// 古い登録を除く
			RemoveTaggedDisposable(subKey);

			if (ctrlHost != null)
			{
				// ステータス更新をサブスクライブする。
				var sub = EventListenerFactory
					.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
				// サブスクライブを変数に関連付ける。
				AddTaggedDisposable(subKey, sub);
			}
		}

		/// <summary>
		/// MarkingDataManagerの選択対象（及びフィルタ対象）が一括変更されたときの
		/// イベントハンドラのサブスクライブを行います。
		/// </summary>
		/// <param name="mgr">MarkingDataManagerのインスタンス</param>
		private void SubscribeMarkingDataSelectionChanged(MarkingDataManager mgr)
		{
			const string itemSubKey = "DataManagerSelectedItemsChanged";

			const string shapeIdSubKey = "DataManagerSelectedFilteringShapeIdChanged";

			// 古い登録を除く
			RemoveTaggedDisposable(itemSubKey);
			RemoveTaggedDisposable(shapeIdSubKey);

			if (mgr != null)
			{
				// 管理者編集の場合のみ登録する。
				if (mgr.IsEditAsAdmin)
				{
					// IsEditAsAdmin is read only here, so the shared-selection listener exists
					// only if it was true at subscription time. The filter listener is added
					// whenever the manager is non-null.
					var itemSub = EventListenerFactory
						.CreateSelectedItemsChangedEventListener(
							mgr, OnDataManagerSelectedItemsChanged);
					AddTaggedDisposable(itemSubKey, itemSub);
				}

				var shapeIdSub = EventListenerFactory
					.CreateSelectedFilteringShapeIdChangedEventListener(
						mgr, OnDataManagerSelectedFilteringShapeIdChanged);
				AddTaggedDisposable(shapeIdSubKey, shapeIdSub);
			}
		}

		/// <summary>
		/// MarkingDataManagerの操作が終了したときのイベントハンドラのサブスクライブを行います。
		/// </summary>
		/// <param name="mgr">MarkingDataManagerのインスタンス</param>
		private void SubscribeEndProcess(MarkingDataManager mgr)
		{
			const string subKey = "DataManagerEndProcess";

			// 古い登録を除く
			RemoveTaggedDisposable(subKey);

			if (mgr != null)
			{
				// OnDataManagerEndProcess is where deferred sorts, rebuilds and 3D refreshes take
				// effect.
				var sub = EventListenerFactory.CreateEndProcessEventListener(
					mgr, OnDataManagerEndProcess);
				AddTaggedDisposable(subKey, sub);
			}
		}

		/// <summary>
		/// MarkingDataManagerのCurrentFileが変更されたときのイベントハンドラのサブスクライブを行います。
		/// </summary>
		/// <param name="mgr">MarkingDataManagerのインスタンス</param>
		private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
		{
			const string subKey = "DataManagerCurrentFileChanged";

			// 古い登録を除く
			RemoveTaggedDisposable(subKey);

			if (mgr != null)
			{
				// File switches rebuild the tree through OnDataManagerCurrentFileChanged.
				var sub = EventListenerFactory.CreateCurrentFileChangedEventListener(
					mgr, OnDataManagerCurrentFileChanged);
				AddTaggedDisposable(subKey, sub);
			}
		}

		/// <summary>
		/// MarkingDataManagerのCurrentFileのプロパティが変更されたときの
		/// イベントハンドラのサブスクライブを行います。
		/// </summary>
		/// <param name="mgr">MarkingDataManagerのインスタンス</param>
		private void SubscribeCurrentFilePropertyChanged(MarkingDataManager mgr)
		{
			const string subKey = "DataManagerCurrentFilePropertyChanged";

			// 古い登録を除く
			RemoveTaggedDisposable(subKey);

			if (mgr != null)
			{
				// The handler reacts to CanEditParam and Is3DMode changes.
				var sub = EventListenerFactory
					.CreateCurrentFilePropertyChangedEventListener(
						mgr, OnDataManagerCurrentFilePropertyChanged);
				AddTaggedDisposable(subKey, sub);
			}
		}

		/// <summary>
		/// MarkingDataManagerのファイルのコレクションが変更されたときの
		/// イベントハンドラのサブスクライブを行います。
		/// </summary>
		/// <param name="mgr">MarkingDataManagerのインスタンス</param>
		private void SubscribeCurrentFileCollectionChanged(MarkingDataManager mgr)
		{
			const string subKey = "DataManagerCurrentFileCollectionChanged";

			// 古い登録を除く
			RemoveTaggedDisposable(subKey);

			if (mgr != null)
			{
				// Incremental tree edits come from this listener.
				var sub = EventListenerFactory
					.CreateCurrentFileCollectionChangedEventListener(
						mgr, OnDataManagerCurrentFileCollectionChanged);
				AddTaggedDisposable(subKey, sub);
			}
		}

		/// <summary>
		/// MarkingDataManagerの選択対象（及びフィルタ対象）が変更されたときのイベントハンドラを
		/// 定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnDataManagerSelectedItemsChanged(object sender, EventArgs e)
		{
			// Selection events for a file other than the one the tree was built from are ignored.
			if (_treeTargetFile != CommonFeatures.MarkingDataManager.GetCurrentFile())
			{
				return;
			}

			// Only the parts already loaded are refreshed; before the first load both flags are
			// false and nothing happens.
			if (_isSelectedObjectRefreshed)
			{
				RefreshSelectedObjectInfo();
			}

			if (_isTreeNodesRefreshed)
			{
				SelectNodesWithSharedSelectedItems();
			}
		}

		/// <summary>
		/// MarkingDataManagerのフィルタ対象が変更されたときのイベントハンドラを
		/// 定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnDataManagerSelectedFilteringShapeIdChanged(object sender, EventArgs e)
		{
			FilterNodesByShapeId();
		}

		/// <summary>
		/// 現在のフィルタ情報に基づき、ツリーノード情報および
		/// 選択ノード情報内の該当要素に表示フィルタを適用します。
		/// </summary>
		private void FilterNodesByShapeId()
		{
			// When no shape id is selected, a null filter is sent.
			Predicate<object> filter = null;

			var shapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
			if (shapeId != null)
			{
				// Example: with shape id 7, a group node whose RelatedThreeDimensionalShapeId is 7
				// passes, a group with id 3 does not, object nodes always pass, and any item that
				// is not a node fails.
				filter = x => x is MarkingDataTreeNode node && FilterNodesByShapeIdCore(node, shapeId.Value);
			}

			try
			{
				// The flag stops OnSelectNodesChanged from copying the view's selection into the
				// shared selection while items are hidden; SelectNodesWithSharedSelectedItems then
				// restores the tree selection from the shared one.
				_isNodesFilteringActive = true;

				// TreeView等、グループ化されているビューに反映するため、表示フィルタを適用する。
				var fmsg = new GenericInteractionMessage<Predicate<object>>(filter);
				RaiseMessage("MK_FilterTreeItems", fmsg);

				SelectNodesWithSharedSelectedItems();

				_isNodesFilteringActive = false;
			}
			catch
			{
				_isNodesFilteringActive = false;
				throw;
			}
		}

		/// <summary>
		/// ツリーノードが持つ情報に基づき、表示する要素かどうかを判定します。
		/// </summary>
		/// <param name="node">ツリーノード情報</param>
		/// <param name="shapeId">集合物ID</param>
		/// <returns>表示する場合はtrue、しない場合はfalse</returns>
		private bool FilterNodesByShapeIdCore(MarkingDataTreeNode node, int shapeId)
		{
			// Throws on null; the filter lambda only calls it with MarkingDataTreeNode values.
			ThrowIf.Null(node, nameof(node));

			if (node.Source is ObjectGroup group)
			{
				return group.RelatedThreeDimensionalShapeId == shapeId;
			}
			else
			{
				// グループ要素以外はフィルタを適用しない。
				return true;
			}
		}

		/// <summary>
		/// MarkingDataManagerが保持するCurrentFile（MarkingFileのインスタンス）のプロパティが変更
		/// されたときのイベントハンドラを定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnDataManagerCurrentFilePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// ForceRefreshObject runs only when an object is selected and the sender implements
			// IResourceEdit, and AllowAutoSetting is recomputed afterwards.
			if (SelectedObjectInfo != null)
			{
				if ((sender is IResourceEdit)
					&& (e.PropertyName == "CanEditParam")) // プロパティ名は、判定できないので直接指定している
				{
					SelectedObjectInfo.ForceRefreshObject();
					RefreshObjectRelatedAllowables();
				}
			}

			// Only the flag is recorded here; the refresh itself runs in OnDataManagerEndProcess.
			if ((sender is GeneralSetting) && (e.PropertyName == nameof(GeneralSetting.Is3DMode)))
			{
				// 3D化の有無によって描画の条件が変わるので、更新を促す
				_isNeedsRefreshGroupNodeContents = true;
			}
		}

		/// <summary>
		/// MarkingDataManagerが保持するCurrentFile（MarkingFileのインスタンス）が変更
		/// されたときのイベントハンドラを定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnDataManagerCurrentFileChanged(object sender, FileChangedEventArgs e)
		{
			// The new file is recorded even before the first load, so later loads and the file
			// check in OnDataManagerSelectedItemsChanged use it. The tree and object info are
			// rebuilt only if they were already loaded.
			_treeTargetFile = e.NewValue;

			if (_isSelectedObjectRefreshed)
			{
				RefreshSelectedObjectInfo();
			}

			if (_isTreeNodesRefreshed)
			{
				RefreshTreeNodes(_treeTargetFile);

				SelectNodesWithSharedSelectedItems();
			}
		}

		/// <summary>
		/// MarkingDataManagerの操作が終わったときのイベントハンドラを定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">MarkingDataManagerの操作の終了を通知する情報を格納したインスタンス</param>
		private void OnDataManagerEndProcess(object sender, EndProcessEventArgs e)
		{
			// Runs the work deferred during an operation. When a collection change set
			// _isNeedsSortNodes and a drop recorded _sortTargets, the existing nodes are re-sorted
			// in place and the remembered selection is reapplied. When the flag is set without
			// targets, the whole tree is rebuilt and reselected, which also covers collection
			// actions other than Add and Remove.
			var needsGroupRefresh = false;

			if (_isNeedsSortNodes)
			{
				_isNeedsSortNodes = false;
				if (_sortTargets != null)
				{
					// Targets are cleared before use, so a later operation without a drop takes
					// the rebuild path.
					var st = _sortTargets;
					_sortTargets = null;

					// If no deferred selection was captured during the move, the current tree
					// selection is saved so it can be restored after sorting.
					if (_pendingSelectedNodesOnMove == null)
					{
						_pendingSelectedNodesOnMove = SelectedNodes
							.AsEnumerable()
							.ToList();
					}

					// When Item1 is true, the writing order of each top-level node is refreshed
					// and then the top-level collection is sorted.
					if (st.Item1)
					{
						// グループノードに対するソート時
						var children = TreeNodes;
						if (children != null)
						{
							foreach (var item in children)
							{
								item.RefreshWritingOrder();
							}
							children.Sort();
						}
					}
					// Each listed group is located in the tree and only its children are
					// re-sorted. A null entry, as when a cast to ObjectGroup failed, finds no node
					// and is skipped.
					if (st.Item2 != null)
					{
						// マーキングオブジェクトに対するソート時
						foreach (var group in st.Item2)
						{
							var parent = GetRelativeNode(group);
							if (parent != null)
							{
								var children = parent.Children;
								if (children != null)
								{
									foreach (var item in children)
									{
										item.RefreshWritingOrder();
									}
									children.Sort();
								}
							}
						}
					}

					// A saved selection is sent through MK_SelectNodes only when it is non-empty.
					if ((_pendingSelectedNodesOnMove != null) &&
						(0 < _pendingSelectedNodesOnMove.Count()))
					{
						var nodes = _pendingSelectedNodesOnMove;
						_pendingSelectedNodesOnMove = null;

						// Dispatcher処理中に呼び出して再開させる。
						var smsg = new GenericInteractionMessage<ICollection>(nodes);
						RaiseMessage("MK_SelectNodes", smsg);
					}
				}
				else // ソートが行われない場合
				{
					// No drop recorded targets, so the tree is rebuilt from _treeTargetFile and
					// the shared selection is reapplied.
					RefreshTreeNodes(_treeTargetFile);
					SelectNodesWithSharedSelectedItems();

					needsGroupRefresh = true;
				}
			}

			// A rebuild creates new group nodes, so the separate 3D refresh is skipped on this
			// call.
			if (needsGroupRefresh)
			{
				_isNeedsRefreshGroupNodeContents = false; // 同じ処理を行うので消しておく
			}

			if (_isNeedsRefreshGroupNodeContents)
			{
				RefreshGroupNodeContents();
			}
		}

		/// <summary>
		/// グループノード内のコントロールを更新する（3D描画対象なのでプロパティが描画に影響する）
		/// </summary>
		private void RefreshGroupNodeContents()
		{
			// Only top-level nodes whose source is an ObjectGroup are refreshed; their children
			// are not visited.
			var tnodes = TreeNodes;
			if (tnodes is null)
			{
				return;
			}

			foreach (var gn in tnodes)
			{
				if (gn.Source is ObjectGroup group)
				{
					gn.RefreshDisplayContents3D();
				}
			}
		}

		/// <summary>
		/// MarkingDataManagerのCurrentFile（MarkingFileのインスタンス）のコレクションが変更
		/// されたときのイベントハンドラを定義します。
		/// </summary>
		/// <param name="sender">イベントの発生元オブジェクト</param>
		/// <param name="e">イベントに付随する引数インスタンス</param>
		private void OnDataManagerCurrentFileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Changes are ignored until a tree exists. Otherwise the sort flag is set for every
			// action, including those this switch does not handle, so OnDataManagerEndProcess
			// later re-sorts or rebuilds.
			var nodes = TreeNodes;
			if (nodes is null)
			{
				return;
			}

			_isNeedsSortNodes = true;

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					if (e.NewItems != null)
					{
						// グループオブジェクトが追加されたとき
						var ngps = e.NewItems.OfType<ObjectGroup>();
						// Groups are inserted at the index given by their WritingOrder, so a new
						// group with WritingOrder 2 goes in at index 2 of the top-level nodes.
						// Groups without a Parent are skipped.
						if (!ngps.IsNullOrEmpty())
						{
							// メインスレッド（デリゲート経由）で処理する。
							nodes.Update(target =>
							{
								foreach (var dp in ngps)
								{
									if (dp.Parent != null) // ファイルが保持する
									{
										var node = CreateNode(dp, null);
										if (node != null)
										{
											// ビューへの通知も同じタイミングで行われる。
											target.Insert(node.WritingOrder, node);
										}
									}
								}
							}, true);
						}

						// マーキングオブジェクトが追加されたとき
						var items = e.NewItems.OfType<MarkingObjectBase>();
						// This break leaves the switch when no marking objects were added, after
						// any groups have been handled.
						if (items.IsNullOrEmpty())
						{
							break;
						}
						// Each new object node is paired with the existing node of its parent
						// group; objects whose parent has no node are dropped.
						var nodeCollection = new List<Tuple<MarkingDataTreeNode, MarkingDataTreeNode>>();
						foreach (var mt in items)
						{
							if (mt.Parent != null) // ファイルが保持する
							{
								var parent = GetRelativeNode(mt.Parent);
								if (parent != null)
								{
									var node = CreateNode(mt, parent);
									if (node != null)
									{
										nodeCollection.Add(
											Tuple.Create(parent, node));
									}
								}
							}
						}

						// 同時に処理している場合、一つの親で複数となる可能性がある。
						// GroupByは、キーの並び順を保持するために使った。
						var groupedNodes = nodeCollection
							.GroupBy(t => t.Item1);
						// Each parent gets one InsertChildren call. For example, three objects
						// added to group A and one to group B give two calls.
						foreach (var row in groupedNodes)
						{
							var parent = row.Key;
							parent.InsertChildren(
								row.Select(i => i.Item2)
								);
						}
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					if (e.OldItems != null)
					{
						// グループオブジェクトが除外されたとき
						var ogps = e.OldItems.OfType<ObjectGroup>();
						// Removed groups are found by their source and disposed as they leave the
						// top-level collection.
						if (!ogps.IsNullOrEmpty())
						{
							// メインスレッド（デリゲート経由）で処理する。
							nodes.Update(target =>
							{
								foreach (var dp in ogps)
								{
									var node = GetRelativeNode(dp);
									if (node != null)
									{
										// ビューへの通知も同じタイミングで行われる。
										target.RemoveWithDispose(node);
									}
								}
							}, true);
						}

						// マーキングオブジェクトが除外されたとき
						var items = e.OldItems.OfType<MarkingObjectBase>();
						if (items.IsNullOrEmpty())
						{
							break;
						}
						// The node of each removed object is found in the current tree and its
						// parent is taken from the node, so objects with no node or no parent node
						// are skipped.
						var nodeCollection = new List<Tuple<MarkingDataTreeNode, MarkingDataTreeNode>>();
						foreach (var mt in items)
						{
							var node = GetRelativeNode(mt);
							if (node != null)
							{
								var parent = node.Parent;
								if (parent != null)
								{
									nodeCollection.Add(
										Tuple.Create(parent, node));
								}
							}
						}

						// 同時に処理している場合、一つの親で複数となる可能性がある。
						// GroupByは、キーの並び順を保持するために使った。
						var groupedNodes = nodeCollection
							.GroupBy(t => t.Item1);
						foreach (var row in groupedNodes)
						{
							var parent = row.Key;
							parent.RemoveChildren(
								row.Select(i => i.Item2)
								);
						}
					}
					break;
			}
		}

		/// <summary>
		/// SelectedObjectInfoを再構築します。
		/// </summary>
		private void RefreshSelectedObjectInfo()
		{
			// Only marking objects and groups are kept from the shared selection, and null entries
			// are dropped.
			var selfItems = Enumerable.Empty<ItemBase>();
			var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
			if (items != null)
			{
				selfItems = items.Where(i =>
					(i != null) && (typeof(MarkingObjectBase).IsAssignableFrom(i.GetType())
					|| (i is ObjectGroup)));
			}

			var info = SelectedObjectInfo;
			object target = null;
			// Example: no items leave target null, one item becomes the target itself, and three
			// items are wrapped in a new MergedObject. A new MergedObject is created on every
			// call.
			int nitems = selfItems.Count();
			if (nitems == 1) // オブジェクト１つの場合
			{
				target = selfItems.FirstOrDefault();
			}
			else if (1 <= nitems) // 複数の場合
			{
				var mergedObject = selfItems.ToArray();
				target = new MergedObject(mergedObject);
			}

			// The rebuild is skipped only when the current info already holds a non-null target
			// equal, under ==, to the new one.
			var needsRefresh = true; // オブジェクトの内容/参照が変わった場合
			if (SelectedObjectInfo != null) // オブジェクト登録済み
			{
				if ((SelectedObjectInfo.TargetObject != null) // かつオブジェクトが空では無く、
					&& (SelectedObjectInfo.TargetObject == target)) // オブジェクトの内容が変わっていない
				{
					needsRefresh = false; // 再構成が不要
				}
			}

			// 対象の種類に応じたオブジェクト情報を再構築する。
			if (needsRefresh)
			{
				// PointRadiationObject and CustomShapeObject get their own info types; every other
				// target, including null, gets the base MarkingObjectInfo.
				switch (target)
				{
					case PointRadiationObject targetPR:
						SelectedObjectInfo = CreatePointRadiationObjectInfo(target);
						break;
					case CustomShapeObject targetCustom:
						SelectedObjectInfo = CreateCustomShapeObjectInfo(target);
						break;
					default:
						SelectedObjectInfo = CreateMarkingObjectInfo(target);
						break;
				}

				// AllowAutoSetting follows the new target.
				RefreshObjectRelatedAllowables();
			}
		}

		/// <summary>
		/// オブジェクト情報を作成します。
		/// </summary>
		/// <param name="obj">マーキングオブジェクト</param>
		/// <returns>オブジェクト情報</returns>
		private MarkingObjectInfo CreateMarkingObjectInfo(object obj)
		{
			// If Initialize throws, the new view model is disposed before the exception
			// propagates; on success the caller owns it.
			var vm = new MarkingObjectInfo();
			try
			{
				vm.Initialize(obj);
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// CustomShapeオブジェクト情報を作成します。
		/// </summary>
		/// <param name="obj">マーキングオブジェクト</param>
		/// <returns>オブジェクト情報</returns>
		private CustomShapeObjectInfo CreateCustomShapeObjectInfo(object obj)
		{
			// Uses the same dispose-on-failure rule as CreateMarkingObjectInfo.
			var vm = new CustomShapeObjectInfo();
			try
			{
				vm.Initialize(obj);
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// PointRadiationオブジェクト情報を作成します。
		/// </summary>
		/// <param name="obj"> マーキングオブジェクト</param>
		/// <returns>オブジェクト情報</returns>
		private PointRadiationObjectInfo CreatePointRadiationObjectInfo(object obj)
		{
			// Uses the same dispose-on-failure rule as CreateMarkingObjectInfo.
			var vm = new PointRadiationObjectInfo();
			try
			{
				vm.Initialize(obj);
				return vm;
			}
			catch
			{
				vm.Dispose();
				throw;
			}
		}

		/// <summary>
		/// ノード情報を再構成します。
		/// </summary>
		/// <param name="file">マーキングファイル</param>
		private void RefreshTreeNodes(MarkingFile file)
		{
			// Clearing first abandons the old collection, so a null file, or a file whose Items is
			// null, leaves TreeNodes null.
			TreeNodes = null;
			if (file == null)
			{
				return;
			}

			if (file.Items != null)
			{
				// Nodes are added inside Update and sorted before the assignment, so the
				// collection is complete and ordered by the time TreeNodes is set.
				var nodes = new MarkingDataTreeNodeCollection();
				nodes.Update(target =>
				{
					foreach (var item in file.Items)
					{
						var node = CreateNode(item, null);
						if (node != null)
						{
							target.Add(node);
						}
					}
				}, true);
				nodes.Sort();
				TreeNodes = nodes;
			}
		}

		/// <summary>
		/// ノード情報を作成します。
		/// </summary>
		/// <param name="source">マーキングデータ</param>
		/// <param name="parent">親ノード情報</param>
		/// <returns>作成したノード情報（対象外の場合はnull）</returns>
		private MarkingDataTreeNode CreateNode(MarkingDataBase source, MarkingDataTreeNode parent)
		{
			// グループ要素とマーキングオブジェクトのみノードを作成する。
			if ((source is ObjectGroup) || (source is MarkingObjectBase))
			{
				// ノードを作成する。
				var node = new MarkingDataTreeNode(source);
				// On any exception the node is disposed and the exception rethrown. EndInit still
				// runs first through the inner finally, including on the early return below.
				try
				{
					try
					{
						// 配下ノードを作成する。
						node.BeginInit();

						// A source whose Items is null yields a leaf node.
						if (source.Items == null)
						{
							// 配下の項目が無い（エラーではない）
							return node;
						}

						var children = new List<MarkingDataTreeNode>();
						foreach (var item in source.Items)
						{ 
							// Children are built recursively under the same rule, so items that
							// are neither groups nor marking objects produce no node at any depth.
							var child = CreateNode(item, parent);
							if (child != null)
							{
								children.Add(child);
							}
						}

						// 項目同士を比較してソートする。
						var comparer = MarkingDataTreeNodeSortComparer.GetInstance();
						// ArrayList.Adapter wraps the list so that it can be sorted in place with
						// the non-generic comparer.
						ArrayList.Adapter((IList)children).Sort(comparer);

						// 配下ノードを登録する。
						node.AddChildren(children);
					}
					finally
					{
						node.EndInit();
					}
				}
				catch
				{
					node.Dispose();
					throw;
				}
				return node;
			}
			else
			{
				// 対応しない情報。
				return null;
			}
		}

		/// <summary>
		/// 指定したノード情報から相対的なツリーノード情報を取得します。
		/// </summary>
		/// <param name="targetNode">指定ノード情報</param>
		/// <returns>相対的なツリーノード情報</returns>
		private MarkingDataTreeNode GetRelativeNode(MarkingDataTreeNode targetNode)
		{
			// Looks for the given node itself, compared with ==, anywhere in the current tree. A
			// node from a discarded tree gives null, which is how the drag-and-drop methods check
			// that a node is still current.
			MarkingDataTreeNode result = null;

			if (targetNode != null)
			{
				var children = TreeNodes;
				if (children != null)
				{
					foreach (var child in children)
					{
						var ret = GetRelativeNodeRecursive(child, targetNode);
						if (ret != null)
						{
							result = ret;
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// 指定したノード情報から相対的なツリーノード情報を取得します。
		/// </summary>
		/// <param name="parentNode">親ノード情報</param>
		/// <param name="targetNode">指定ノード情報</param>
		/// <returns>相対的なツリーノード情報</returns>
		private MarkingDataTreeNode GetRelativeNodeRecursive(MarkingDataTreeNode parentNode, MarkingDataTreeNode targetNode)
		{
			// Searches depth-first in pre-order: a node is tested before its children, and the
			// first match wins.
			if ((parentNode != null) && (targetNode != null))
			{
				if (parentNode == targetNode)
				{
					return parentNode;
				}

				var children = parentNode.Children;
				if (children != null)
				{
					for (int i = 0; i < children.Count; i++)
					{
						var ret = GetRelativeNodeRecursive(children[i], targetNode);
						if (ret != null)
						{
							return ret;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// 指定したオブジェクト情報から相対的なツリーノード情報を取得します。
		/// </summary>
		/// <param name="targetObject">指定オブジェクト情報</param>
		/// <returns>相対的なツリーノード情報</returns>
		private MarkingDataTreeNode GetRelativeNode(MarkingDataBase targetObject)
		{
			// Performs the same search, but matches on each node's Source, so a group is found
			// among the top-level nodes and an object one level down.
			MarkingDataTreeNode result = null;

			if (targetObject != null)
			{
				var children = TreeNodes;
				if (children != null)
				{
					foreach (var child in children)
					{
						var ret = GetRelativeNodeRecursive(child, targetObject);
						if (ret != null)
						{
							result = ret;
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// 指定したオブジェクト情報から相対的なツリーノード情報を取得します。
		/// </summary>
		/// <param name="parentNode">親ノード情報</param>
		/// <param name="targetObject">指定オブジェクト情報</param>
		/// <returns>相対的なツリーノード情報</returns>
		private MarkingDataTreeNode GetRelativeNodeRecursive(MarkingDataTreeNode parentNode, MarkingDataBase targetObject)
		{
			// The match is on Source with ==, so the node that wraps the given data item is
			// returned.
			if ((parentNode != null) && (targetObject != null))
			{
				if (parentNode.Source == targetObject)
				{
					return parentNode;
				}

				var children = parentNode.Children;
				if (children != null)
				{
					for (int i = 0; i < children.Count; i++)
					{
						var ret = GetRelativeNodeRecursive(children[i], targetObject);
						if (ret != null)
						{
							return ret;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// 渡されたノード情報が選択状態にできるかどうかを判定します。
		/// </summary>
		/// <param name="parameter">ノード情報のコレクション</param>
		private bool CanSelectNodes(IEnumerable parameter)
		{
			// A null selection or a single node is allowed, but several nodes must share one
			// Level. For example, nodes at levels 0 and 1 are refused, while two nodes at level 1
			// pass.
			if (parameter != null)
			{
				var nodes = parameter.OfType<MarkingDataTreeNode>();
				if (1 < nodes.Count())
				{
					var first = nodes.FirstOrDefault();
					if (nodes.Any(n => first.Level != n.Level))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// ノードの選択が変更されたときのイベントハンドラを定義します。
		/// </summary>
		private void OnSelectNodesChanged()
		{
			// 設定中に処理すると、無限ループに陥る可能性があるので、スキップする。
			if (_isNodesInitializeActive)
			{
				return;
			}

			if (_isSharedItemsSelectionActive) // 連動して選択している途中に呼ばれた（抑止）
			{
				// 無限ループに陥るので処理をスキップする。
				return;
			}

			if (_isNodesFilteringActive) // 与えられたフィルタ情報の反映中
			{
				return;
			}

			if (_isNodesSelectionActive) // ノード間を連動して選択している途中に呼ばれた（抑止）
			{
				// 選択更新中等のため、処理をスキップする。
				return;
			}

			// After the guards, the tree selection is copied into the shared selection, leaving
			// out sources that are not ItemBase.
			var selected = SelectedNodes;
			if (selected == null)
			{
				return;
			}
			if (selected.IsUpdating)
			{
				return;
			}

			if (0 < selected.Count)
			{
				var selection = selected.Select(n => n.Source as ItemBase)
					.Where(s => s != null);

				ReInitializeSharedSelectedItems(selection.ToArray());
			}
			else
			{
				// An empty tree selection clears the shared selection.
				ReInitializeSharedSelectedItems(new ItemBase[0]);
			}
		}

		/// <summary>
		/// 共有の選択状態情報を、新しい選択情報で作り直します。
		/// </summary>
		/// <param name="newItems">新しい選択情報</param>
		private void ReInitializeSharedSelectedItems(IEnumerable<ItemBase> newItems)
		{
			// The flag blocks re-entry here and makes SelectNodesWithSharedSelectedItems and
			// OnSelectNodesChanged skip while the shared selection raises its change events.
			if (_isSharedItemsSelectionActive)
			{
				return;
			}

			try
			{
				_isSharedItemsSelectionActive = true;

				var info = CommonFeatures.MarkingDataManager.SelectionInfo;

				if ((newItems != null) && (0 < newItems.Count()))
				{
					info.ReInitialize(newItems);
				}
				else
				{
					info.ClearSelectedItems();
				}

				_isSharedItemsSelectionActive = false;
			}
			catch
			{
				_isSharedItemsSelectionActive = false;
				throw;
			}
		}

		/// <summary>
		/// 共有の選択状態情報に基づき、選択状態にあるノード情報が存在する場合、
		/// 選択状態の位置をDispatcher上で初期化します。
		/// </summary>
		private void SelectNodesWithSharedSelectedItems()
		{
			if (_isNodesInitializeActive)
			{
				// 再初期化中（ノードが全て入れ替わる処理中）。
				return;
			}

			if (_isSharedItemsSelectionActive) // 連動して選択している途中に呼ばれた（抑止）
			{
				// 無限ループに陥るのでノード間の伝達をスキップする。
				return;
			}

			if (_isNodesSelectionActive) // ノード間で連動して選択している途中に呼ばれた（抑止）
			{
				// 無限ループに陥るので処理をスキップする。
				return;
			}

			var selected = SelectedNodes;
			if (selected == null)
			{
				return;
			}
			if (selected.IsUpdating)
			{
				return;
			}

			var info = CommonFeatures.MarkingDataManager.SelectionInfo;

			if (info.IsSelectedItemsUpdating)
			{
				// 共通選択情報が変更中の場合（終了後の確定待ち）。
				return;
			}

			if (TreeNodes == null)
			{
				return;
			}

			try
			{
				_isNodesSelectionActive = true;

				// Shared items with no node in the current tree are left out of newNodes.
				var items = info.SelectedItems;
				var newNodes = new List<MarkingDataTreeNode>();
				foreach (var item in items)
				{
					var node = GetRelativeNode(item);
					if (node != null)
					{
						newNodes.Add(node);
					}
				}

				// 選択内容に差異がある場合のみ更新する。
				var needsUpdate = false;
				// Example: with shared items A and B and tree selection A and B, the counts match
				// and the intersection has 2, so nothing is sent; if the tree held only A, the
				// counts differ and the selection is resent. The count compared is that of the
				// shared items, not of newNodes.
				if (selected.Count != items.Count())
				{
					needsUpdate = true;
				}
				else if (selected.Count != selected.Intersect(newNodes).Count())
				{
					needsUpdate = true;
				}

				if (needsUpdate)
				{
					// During a drag move the selection is parked, and OnDataManagerEndProcess
					// sends it after the re-sort.
					if (_isNodesMoveActive)
					{
						_pendingSelectedNodesOnMove = newNodes;
					}
					else
					{
						// Dispatcher処理中に呼び出して再開させる。
						var smsg = new GenericInteractionMessage<ICollection>(newNodes);
						RaiseMessage("MK_SelectNodes", smsg);
					}
				}

				_isNodesSelectionActive = false;
			}
			catch
			{
				// An exception here clears the flag and is not rethrown.
				_isNodesSelectionActive = false;
			}
		}

		/// <summary>
		/// 編集操作が許可されているかどうかの情報を、
		/// ホスト情報に基づいて更新します。
		/// </summary>
		/// <param name="host">ホスト情報</param>
		private void RefreshEditable(IDestinationHost host)
		{
			// Communicating hosts defer to CommonFeatures.CanEditMarkerData(false); any other host
			// allows editing, and no host forbids it.
			if (host is IControlHost ctrlHost)
			{
				var active = CommonFeatures.CanEditMarkerData(false);
				AllowEditNodes = active;
			}
			else if (host != null)
			{
				AllowEditNodes = true;
			}
			else
			{
				AllowEditNodes = false;
			}
		}

		/// <summary>
		/// SelectedObjectInfoに従属する操作に対する許可を初期化します
		/// </summary>
		private void RefreshObjectRelatedAllowables()
		{
			// Evaluated against the info's target, so it must run after each change of
			// SelectedObjectInfo.
			var target = SelectedObjectInfo?.TargetObject;
			AllowAutoSetting = (target != null) && (target is GS1DataBarObject);
		}

		/// <summary>
		/// 選択中のオブジェクトに対する自動設定項目選択ダイアログを呼び出します。
		/// </summary>
		private void ShowAutoSettingItemSelector()
		{
			var info = SelectedObjectInfo?.TargetObject as GS1DataBarObject;
			if (info != null)
			{
				// The view model is disposed when the using block ends, right after RaiseMessage
				// returns, so the message's handler must finish with it within that call.
				using (var vm = new AutoSettingItemSelectorViewModel())
				{
					vm.Initialize(info);
					vm.UpdatedAction = () =>
					{
						// Sourceが変わるのを反映するため、選択情報を更新して、
						// UI側でプロパティ値の変更を通知させる。
						SelectedObjectInfo?.ForceRefreshObject();
					};
					var msg = new GenericInteractionMessage<object>(vm);
					RaiseMessage("MK_ShowAutoSettingItemSelector", msg);
				}
			}
		}

		#endregion

		#region ISupportContentActivation、ISupportContentDeactivation実装

		/// <summary>
		/// コンテンツ表示時に処理を行うコマンドプロパティを参照します。
		/// </summary>
		public ICommand ActivateCommand
			=> CreateRelayCommand(ref _activateCommand, p =>
			{
				// Each activation reapplies the manager's current shape-id filter to the view.
				Activate();
			});

		/// <summary>
		/// 自身がアクティブか否かを取得又は設定します。
		/// </summary>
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

		/// <summary>
		/// コンテンツ表示時の処理を行います。
		/// </summary>
		private void Activate()
		{
			// 現在のフィルタ情報を反映する
			FilterNodesByShapeId();
		}

		/// <summary>
		/// コンテンツ非表示時に処理を行うコマンドプロパティを参照します。
		/// </summary>
		public ICommand DeactivateCommand => CreateRelayCommand(ref _deactivateCommand, p =>
		{
			Deactivate();
		});

		/// <summary>
		/// コンテンツ非表示時の処理を行います。
		/// </summary>
		/// <remarks>
		/// 現仕様では、フィルタ解除はしない。
		/// </remarks>
		private void Deactivate()
		{
			IsActivated = false;
		}

		#endregion

		#region IDragDropHandler実装

		/// <summary>
		/// ドラッグ開始確認
		/// </summary>
		bool IDragDropHandler.CanStartDrag(object data)
		{
			// ドラッグ対象ノードの取得
			var dragNode = GetRelativeNode(data as MarkingDataTreeNode);
			// The dragged item must be a node of the current tree with a source, and admin editing
			// must be allowed.
			if (dragNode == null || dragNode.Source == null)
			{
				return false;
			}

			if (CommonFeatures.CanEditByAdmin is false)
			{
				return false;
			}

			// ドラッグ開始確認OK
			return true;
		}

		/// <summary>
		/// ドラッグキャンセル通知
		/// </summary>
		void IDragDropHandler.DragCancelled()
		{
		}

		/// <summary>
		/// ドラッグドロップ終了通知
		/// </summary>
		void IDragDropHandler.DragDropCompleted(DragDropEffects effects)
		{
		}

		/// <summary>
		/// ドラッグドロップ失敗通知
		/// </summary>
		bool IDragDropHandler.DragDropFailed(Exception exception)
		{
			return false;
		}

		/// <summary>
		/// ドラッグドロップ可否確認
		/// </summary>
		bool IDragDropHandler.CanDrop(object dragData, object dropData, DropDestination dropDestination, DropMode dropMode)
		{
			// 移動処理の時だけ有効とする
			if (dropMode != DropMode.Move)
			{
				return false;
			}

			// ドラッグ対象とドロップ対象ノードの取得
			var dragNode = GetRelativeNode(dragData as MarkingDataTreeNode);
			var dropNode = GetRelativeNode(dropData as MarkingDataTreeNode);
			// Both nodes must belong to the current tree, so any other data is refused.
			if (dragNode == null || dragNode.Source == null || dropNode == null || dropNode.Source == null)
			{
				return false;
			}

			if (CommonFeatures.CanEditByAdmin is false)
			{
				return false;
			}

			// ドロップ可否確認
			var ret = false;
			// Each destination has its own rule in CanDropMoveBefore, CanDropMoveAfter or
			// CanDropMoveOnto.
			switch (dropDestination)
			{
				case DropDestination.DropBefore:
					ret = CanDropMoveBefore(dragNode, dropNode);
					break;
				case DropDestination.DropAfter:
					ret = CanDropMoveAfter(dragNode, dropNode);
					break;
				case DropDestination.DropOnto:
					ret = CanDropMoveOnto(dragNode, dropNode);
					break;
				default:
				case DropDestination.None:
					// 通常発生しない
					break;
			}

			return ret;
		}

		/// <summary>
		/// ドロップ通知
		/// </summary>
		void IDragDropHandler.Drop(object dragData, object dropData, DropDestination dropDestination, DropMode dropMode)
		{
			// Validation is repeated here, before any data changes.
			if (((IDragDropHandler)this).CanDrop(dragData, dropData, dropDestination, dropMode) == false)
			{
				return;
			}

			// ドラッグ対象とドロップ対象ノードの取得
			var dragNode = GetRelativeNode(dragData as MarkingDataTreeNode);
			var dropNode = GetRelativeNode(dropData as MarkingDataTreeNode);

			try
			{
				// While this is set, selection updates triggered by the move are deferred to
				// OnDataManagerEndProcess; the flag is cleared on both success and failure.
				_isNodesMoveActive = true;
				// ドラッグ移動処理
				switch (dropDestination)
				{
					case DropDestination.DropBefore:
						if (CanDropMoveBefore(dragNode, dropNode)) DropMoveBefore(dragNode, dropNode);
						break;
					case DropDestination.DropAfter:
						if (CanDropMoveAfter(dragNode, dropNode)) DropMoveAfter(dragNode, dropNode);
						break;
					case DropDestination.DropOnto:
						if (CanDropMoveOnto(dragNode, dropNode)) DropMoveOnto(dragNode, dropNode);
						break;
					case DropDestination.None:
						// 通常発生しない
						break;
					default:
						// 通常発生しない
						break;
				}
				_isNodesMoveActive = false;
			}
			catch
			{
				// 移動処理の失敗は無視する。
				_isNodesMoveActive = false;
			}
		}

		/// <summary>
		/// ドロップ通知(ドロップ対象ビュー用:ドロップ処理後のフィードバック用)
		/// </summary>
		void IDragDropHandler.Dropped()
		{
			// なにもしない
		}

		/// <summary>
		/// ドロップ前判定（ドロップ時に挿入）
		/// </summary>
		/// <param name="dragNode">ドラッグ対象ノード</param>
		/// <param name="dropNode">ドロップ対象ノード</param>
		/// <returns>可：true  不可：false</returns>
		private bool CanDropMoveBefore(MarkingDataTreeNode dragNode, MarkingDataTreeNode dropNode)
		{
			// No drop is allowed while MarkingDataCondition reports that editing is in progress.
			if (MarkingDataCondition.GetInstance().IsEditing)
			{
				return false;
			}

			if (dragNode is null || dragNode.Source is null || dropNode is null || dropNode.Source is null)
			{
				return false;
			}

			var dragObj = dragNode.Source;
			var dragParent = dragNode.Parent;
			var dragOrder = dragNode.WritingOrder;
			var dropObj = dropNode.Source;
			var dropOrder = dropNode.WritingOrder;

			var ret = false;

			if (dragObj is ObjectGroup)
			{
				if (dropObj is ObjectGroup)
				{
					if (dragObj != dropObj)
					{
						// Example: a group with WritingOrder 4 dropped before the group with
						// WritingOrder 5 would not move, so it is refused; dropping it before
						// order 7 is allowed.
						if (dragOrder != dropOrder - 1)
						{
							ret = true;
						}
					}
				}
				else if (dropObj is MarkingObjectBase)
				{
					// ドロップ対象がグループ要素ではないため何もしない
				}
			}
			else if (dragObj is MarkingObjectBase)
			{
				if (!(dropObj is ObjectGroup))
				{
					// ドロップ対象が、グループ要素ではないことが前提
					if (dropObj is MarkingObjectBase)
					{
						// Objects from different parents may be dropped before any object
						// regardless of order. A group may not be dropped among objects, and an
						// object may not be dropped before a group.
						if (dragParent != dropNode.Parent)
						{
							// 親要素が異なる場合は移動可能
							ret = true;
						}
						else if (dragObj != dropObj)
						{
							// 親要素が同じで、かつ、自身でなく、かつ、一つ前のノードではない場合は移動可能
							if (dragOrder != dropOrder - 1)
							{
								ret = true;
							}
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// ドロップ後判定（ドロップ時に挿入）
		/// </summary>
		/// <param name="dragNode">ドラッグ対象ノード</param>
		/// <param name="dropNode">ドロップ対象ノード</param>
		/// <returns>可：true  不可：false</returns>
		private bool CanDropMoveAfter(MarkingDataTreeNode dragNode, MarkingDataTreeNode dropNode)
		{
			if (MarkingDataCondition.GetInstance().IsEditing)
			{
				return false;
			}

			if (dragNode is null || dragNode.Source is null || dropNode is null || dropNode.Source is null)
			{
				return false;
			}

			var dragObj = dragNode.Source;
			var dragParent = dragNode.Parent;
			var dragOrder = dragNode.WritingOrder;
			var dropObj = dropNode.Source;
			var dropParent = dropNode.Parent;
			var dropOrder = dropNode.WritingOrder;

			var ret = false;

			if (dragObj is ObjectGroup)
			{
				if (dropObj is ObjectGroup)
				{
					// Example: a group with WritingOrder 6 already follows the group with order 5,
					// so dropping it after that group is refused.
					if (dragObj != dropObj)
					{
						// ドロップ対象の直後のノードでない場合は移動可能
						if (dragOrder != dropOrder + 1)
						{
							ret = true;
						}
					}
				}
				else if (dropObj is MarkingObjectBase)
				{
					// ドロップ対象がグループ要素ではないため何もしない
				}
			}
			else if (dragObj is MarkingObjectBase)
			{
				if (!(dropObj is ObjectGroup))
				{
					// ドロップ対象が、グループ要素ではないことが前提
					if (dropObj is MarkingObjectBase)
					{
						// Mirrors CanDropMoveBefore with the order check reversed: a same-parent
						// object is refused when it is the drop target itself or already follows
						// it.
						if (dragParent != dropParent)
						{
							// 親要素が異なる場合は移動可能
							ret = true;
						}
						else if (dragObj != dropObj)
						{
							// 親要素が同じで、かつ、自身でなく、かつ、次のノードでない場合は移動可能
							if (dragOrder != dropOrder + 1)
							{
								ret = true;
							}
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// ドロップ上判定（ドロップ対象の子要素に入れる）
		/// </summary>
		/// <param name="dragNode">ドラッグ対象ノード</param>
		/// <param name="dropNode">ドロップ対象ノード</param>
		/// <returns>可：true  不可：false</returns>
		private bool CanDropMoveOnto(MarkingDataTreeNode dragNode, MarkingDataTreeNode dropNode)
		{
			if (MarkingDataCondition.GetInstance().IsEditing)
			{
				return false;
			}

			if (dragNode is null || dragNode.Source is null || dropNode is null || dropNode.Source is null)
			{
				return false;
			}

			var dragObj = dragNode.Source;
			var dragParent = dragNode.Parent;
			var dragOrder = dragNode.WritingOrder;
			var dropObj = dropNode.Source;
			var dropParent = dropNode.Parent;
			var dropOrder = dropNode.WritingOrder;

			var ret = false;

			// A group dropped onto a group follows the DropAfter rule.
			if (dragObj is ObjectGroup)
			{
				if (dropObj is ObjectGroup)
				{
					if (dragObj != dropObj)
					{
						// ドロップ対象の直後のノードでない場合は移動可能
						if (dragOrder != dropOrder + 1)
						{
							ret = true;
						}
					}
				}
				else if (dropObj is MarkingObjectBase)
				{
					// ドロップ対象がグループ要素ではないため何もしない
				}
			}
			else if (dragObj is MarkingObjectBase)
			{
				// An object dropped onto its own group is allowed only when it is not already the
				// last child. With three children and the dragged node at index 2, 2 equals 3 - 1
				// and the drop is refused; with no child list, -1 equals 0 - 1 and it is refused
				// too.
				if (dropObj is ObjectGroup)
				{
					if (dragParent != dropNode)
					{
						// 移動元の親とドロップ先が異なる場合は移動可能
						ret = true;
					}
					else
					{
						// 移動元の親とドロップ先が同じ場合
						// 最後の子要素でない場合は移動可能
						var dropChildren = dropNode?.Children;
						var dropIndex = dropChildren?.IndexOf(dragNode) ?? -1;
						var dropCount = dropChildren?.Count ?? 0;
						var lastNode = (dropIndex == dropCount - 1);

						if (!lastNode)
						{
							ret = true;
						}
					}
				}
				else if (dropObj is MarkingObjectBase)
				{
					// An object dropped onto an object follows the DropAfter rule.
					if (dragParent != dropParent)
					{
						// 参照先とドロップ先が異なる場合は移動可能
						ret = true;
					}
					else if (dragObj != dropObj)
					{
						// 参照先とドロップ先が同じで、かつ、自身でなく、かつ、次のノードでない場合は移動可能
						if (dragOrder != dropOrder + 1)
						{
							ret = true;
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// ドロップ前実施処理（ドロップ時に挿入）
		/// </summary>
		/// <param name="dragNode">ドラッグ対象ノード</param>
		/// <param name="dropNode">ドロップ対象ノード</param>
		private void DropMoveBefore(MarkingDataTreeNode dragNode, MarkingDataTreeNode dropNode)
		{
			if (dragNode is null || dropNode is null)
			{
				return;
			}

			var dragObj = dragNode.Source;
			var dropObj = dropNode.Source;

			if ((dragObj is ObjectGroup) && (dropObj is ObjectGroup))
			{
				// グループ要素を並び換える
				MarkingDataBase targetNode = null;
				var nodes = TreeNodes;
				if (nodes != null && 0 < nodes.Count)
				{
					var nodeIndex = nodes.IndexOf(dropNode);
					// A drop before the node at index 3 becomes a move relative to the node at
					// index 2, the same form DropMoveAfter uses with the drop node itself. For
					// index 0 the lookup finds no node, and targetNode stays null.
					var targetIndex = nodeIndex - 1;
					var node = nodes.ElementAtOrDefault(targetIndex);
					if (node != null)
					{
						targetNode = node.Source;
					}
				}

				// _sortTargets is recorded before the move call, so it is already in place for any
				// end-of-process event the move raises.
				_sortTargets = Tuple.Create(true, new List<ObjectGroup>());
				CommonFeatures.MoveWritingOrder(dragObj, targetNode);
			}
			else if ((dragObj is MarkingObjectBase) && (dropObj is MarkingObjectBase))
			{
				// マーキングオブジェクトを並び換える
				MarkingDataBase targetNode = null;
				var nodes = dropNode.Parent?.Children;
				if (nodes != null && 0 < nodes.Count)
				{
					var nodeIndex = nodes.IndexOf(dropNode);
					var targetIndex = nodeIndex - 1;
					var node = nodes.ElementAtOrDefault(targetIndex);
					if (node != null)
					{
						targetNode = node.Source;
					}
				}

				var dragParentObj = dragObj.Parent as ObjectGroup;
				var dropParentObj = dropObj.Parent as ObjectGroup;

				// Within one group the data is only reordered and only that group's children are
				// re-sorted. Across groups, MoveInsertMarkingData reparents the object and both
				// groups are listed for sorting.
				if (dragObj.Parent == dropParentObj)
				{
					// 親要素が変更されない場合は、親要素の項目更新は行わない
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj })
						);
					CommonFeatures.MoveWritingOrder(dragObj, targetNode);
				}
				else
				{
					// 親要素が変更される場合は、親要素も更新する
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj, dropParentObj })
						);
					CommonFeatures.MoveInsertMarkingData(dragObj, targetNode, dropParentObj);
				}
			}
		}

		/// <summary>
		/// ドロップ後実施処理（ドロップ時に挿入）
		/// </summary>
		/// <param name="dragNode">ドラッグ対象ノード</param>
		/// <param name="dropNode">ドロップ対象ノード</param>
		private void DropMoveAfter(MarkingDataTreeNode dragNode, MarkingDataTreeNode dropNode)
		{
			if (dragNode is null || dropNode is null)
			{
				return;
			}

			var dragObj = dragNode.Source;
			var dropObj = dropNode.Source;

			if ((dragObj is ObjectGroup) && (dropObj is ObjectGroup))
			{
				// グループ要素を並び換える
				_sortTargets = Tuple.Create(true, new List<ObjectGroup>());
				// Unlike DropMoveBefore, the drop target itself is passed as the reference item.
				CommonFeatures.MoveWritingOrder(dragObj, dropObj);
			}
			else if ((dragObj is MarkingObjectBase) && (dropObj is MarkingObjectBase))
			{
				// マーキングオブジェクトを並び換える
				var dragParentObj = dragObj.Parent as ObjectGroup;
				var dropParentObj = dropObj.Parent as ObjectGroup;

				// Applies the same parent test and the same sort targets as DropMoveBefore.
				if (dragObj.Parent == dropParentObj)
				{
					// 親要素が変更されない場合は、親要素の項目更新は行わない
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj })
						);
					CommonFeatures.MoveWritingOrder(dragObj, dropObj);
				}
				else
				{
					// 親要素が変更される場合は、親要素も更新する
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj, dropParentObj })
						);
					CommonFeatures.MoveInsertMarkingData(dragObj, dropObj, dropParentObj);
				}
			}
		}

		/// <summary>
		/// ドロップ上実施処理
		/// </summary>
		/// <param name="dragNode">ドラッグ対象ノード</param>
		/// <param name="dropNode">ドロップ対象ノード</param>
		private void DropMoveOnto(MarkingDataTreeNode dragNode, MarkingDataTreeNode dropNode)
		{
			if (dragNode is null || dropNode is null)
			{
				return;
			}

			var dragObj = dragNode.Source;
			var dropObj = dropNode.Source;

			if ((dragObj is ObjectGroup) && (dropObj is ObjectGroup))
			{
				// グループ要素を並び換える
				_sortTargets = Tuple.Create(true, new List<ObjectGroup>());
				// A group dropped onto a group is handled exactly like DropMoveAfter.
				CommonFeatures.MoveWritingOrder(dragObj, dropObj);
			}
			else if ((dragObj is MarkingObjectBase) && (dropObj is ObjectGroup))
			{
				// マーキングオブジェクトをグループ要素の末尾に並び換える
				MarkingDataBase targetNode = null;
				var items = dropNode.Children;
				if (items != null && 0 < items.Count)
				{
					// The reference is the group's last child, and an empty group leaves
					// targetNode null.
					var node = items.ElementAtOrDefault(items.Count - 1);
					if (node != null)
					{
						targetNode = node.Source;
					}
				}

				var dragParentObj = dragObj.Parent as ObjectGroup;
				var dropParentObj = dropObj as ObjectGroup;

				// Here dropParentObj is the drop group itself, so the test asks whether the object
				// already belongs to it.
				if (dragObj.Parent == dropParentObj)
				{
					// 親要素が変更されない場合は、親要素の項目更新は行わない
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj })
						);
					CommonFeatures.MoveWritingOrder(dragObj, targetNode);
				}
				else
				{
					// 親要素が変更される場合は、親要素も更新する
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj, dropParentObj })
						);
					CommonFeatures.MoveInsertMarkingData(dragObj, targetNode, dropObj);
				}
			}
			else if ((dragObj is MarkingObjectBase) && (dropObj is MarkingObjectBase))
			{
				// マーキングオブジェクトの後ろにマーキングオブジェクトを並び換える
				var dragParentObj = dragObj.Parent as ObjectGroup;
				var dropParentObj = dropObj.Parent as ObjectGroup;

				// An object dropped onto an object reuses the DropMoveAfter logic.
				if (dragObj.Parent == dropParentObj)
				{
					// 親要素が変更されない場合は、親要素の項目更新は行わない
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj })
						);
					CommonFeatures.MoveWritingOrder(dragObj, dropObj);
				}
				else
				{
					// 親要素が変更される場合は、親要素も更新する
					_sortTargets = Tuple.Create(
						false
						, new List<ObjectGroup>(new ObjectGroup[] { dragParentObj, dropParentObj })
						);
					CommonFeatures.MoveInsertMarkingData(dragObj, dropObj, dropParentObj);
				}
			}
		}

		#endregion

		#region IPropertyEditHandler実装

		/// <summary>
		/// Targets are used as given, with no unwrapping.
		/// </summary>
		object IPropertyEditHandler.GetTargetInstance(object target) => target;

		/// <summary>
		/// Edits are accepted only for the object currently shown in SelectedObjectInfo, and not
		/// while MarkingDataCondition reports editing.
		/// </summary>
		bool IPropertyEditHandler.CanEditProperty(object target)
			=> (SelectedObjectInfo != null)
			&& (target == SelectedObjectInfo.TargetObject)
			&& (!MarkingDataCondition.GetInstance().IsEditing);

		/// <summary>
		/// Commits go to the current info object and are dropped when none is selected.
		/// </summary>
		void IPropertyEditHandler.CommitPropertyValue(object target, PropertyDescriptor descriptor, object newValue, bool enableRefresh)
			=> SelectedObjectInfo?.CommitPropertyValue(target, descriptor, newValue, enableRefresh);
		void IPropertyEditHandler.CommitPropertyValues(object target, IEnumerable<Tuple<PropertyDescriptor, object>> newValues, bool enableRefresh)
			=> SelectedObjectInfo?.CommitPropertyValues(target, newValues, enableRefresh);

		#endregion
	}
}
