/*
 * This view model backs the function-setting editor. It keeps two trees of setting nodes: one
 * built from the marking data manager's current file, and one from its root. It also shows an info
 * panel for the node selected in whichever tree region is active. Initialize builds both trees for
 * the selected host and attaches listeners for host connection, host status, data load, end of
 * processing and current-file changes, each held under a string tag so that re-subscribing
 * replaces the old listener. Two flags record whether the trees and the info panel reflect current
 * data, and the handlers use them to rebuild lazily or to clear. RefreshEditable maps the host's
 * connection type to edit and display permissions. FunctionSettingRegistrationInfo supplies the
 * add and remove commands, and FunctionSettingInfoFactory turns a selected node into the panel's
 * view model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Navi.Utilities;

using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;

using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// 機能詳細設定の編集画面と常駐機能設定の編集画面を実装するクラスです。
    /// </summary>
    public class FunctionSettingEditorViewModel : ViewModelBase
    {
        #region Initialize / Dispose

        /// <summary>
        /// Sets up selection collections, permissions, trees and event listeners for the currently
        /// selected host. If no host is selected, only the two empty selection collections are
        /// created, and no tree is built and no listener is attached.
        /// </summary>
        internal void Initialize()
        {
            // ツリービューにバインドする対象を格納するリストの初期化
            SelectedCommonSettingNodes = new FunctionSettingTreeNodeCollection();
            // Both selection collections must exist before RefreshEditable runs. It may set
            // IsSelectedFileSettingRegion to true, and that setter calls
            // RefreshSelectedSettingInfo, which reads the first item of these collections.
            SelectedFileSettingNodes = new FunctionSettingTreeNodeCollection();

            // 選択機器
            IDestinationHost selectedHost = SelectedHostHolder.SelectedHost;
            // RefreshEditable runs before the tree targets are fetched because the root is chosen
            // from AllowDispCommonSettings, which RefreshEditable has just computed.
            if (selectedHost != null)
            {
                // 選択機器登録用のコンテナ生成
                RegistrationInfo = new FunctionSettingRegistrationInfo();

                // 選択機器の状態に合わせて表示設定を反映(これより前にツリービュー作成に関連するオブジェクトの更新を行っている)
                RefreshEditable(selectedHost);

                // マーキングデータマネージャ
                MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

                // 対象ファイルの取得
                this.treeTargetFile = mgr.GetCurrentFile();

                // 対象ルートの取得(表示設定が「ファイル」ならルートは設定しない)
                this.treeTargetRoot = AllowDispCommonSettings ? mgr.MyRoot : null;

                // 機能詳細設定表示ツリー用のノードを作成
                FileSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                        treeTargetFile
                    );
                // treeTargetRoot is null here when the host's connection type hides common
                // settings, so the common tree is built from null in that case.
                CommonSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                        treeTargetRoot
                    );
                // Marks the trees as current, so OnHostConnected and OnHostStatusRefreshed skip
                // rebuilding them and OnHostDisconnected knows there is something to clear.
                this.isTreeNodesRefreshed = true;

                // 選択機器を更新するイベントをサブスクライブ
                SubscribeHostDisconnected(this.OnHostDisconnected);
                // These two connection subscriptions are not touched by OnHostDisconnected, unlike
                // the four tagged listeners below, which the connect and disconnect handlers
                // re-attach or detach.
                SubscribeHostConnected(this.OnHostConnected);

                // データ読み込みを検知
                this.SubscribeDataLoaded(mgr);

                // 接続(ステータスされる可能性)
                IControlHost ctrlHost = selectedHost as IControlHost;

                // ctrlHost is null when the selected host is not an IControlHost; the call then
                // only removes any earlier status listener.
                this.SubscribeHostStatusRefreshed(ctrlHost);

                // データ変更を検知
                this.SubscribeEndProcessEvent(mgr);
                // Together with the DataLoaded listener above, these listeners keep the trees in
                // step with edits and with switching the current file.
                this.SubscribeCurrentFileChanged(mgr);
            }
        }

        /// <summary>
        /// Every tagged Subscribe method follows the same pattern. It first removes whatever is
        /// stored under its tag, then attaches a new listener if the source is non-null. Calling it
        /// twice never leaves two listeners, and passing null simply detaches.
        /// </summary>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            // デタッチ
            const string TAG = "HostStatusRefreshed";
            // Each of the four Subscribe methods uses its own tag, so detaching one never removes
            // another's listener.
            RemoveTaggedDisposable(TAG);

            // アタッチ
            if (ctrlHost != null)
            {
                // ステータスが更新された
                var evt = EventListenerFactory.CreateHostStatusRefreshedEventListener(
                        ctrlHost, this.OnHostStatusRefreshed
                    );
                // The listener is kept under the tag until the next call for the same tag removes
                // it.
                AddTaggedDisposable(TAG, evt);
            }
        }

        /// <summary>
        /// Attaches the data-loaded listener, which rebuilds both trees; null only detaches it.
        /// </summary>
        private void SubscribeDataLoaded(MarkingDataManager mgr)
        {
            // デタッチ
            const string TAG = "MarkingDataManager_DataLoaded";
            RemoveTaggedDisposable(TAG);

            // アタッチ
            if (mgr != null)
            {
                // マーキングデータがロードされた
                var evt = EventListenerFactory.CreateDataLoadedEventListener(
                        mgr, this.OnMarkingDataManagerDataLoaded
                    );
                AddTaggedDisposable(TAG, evt);
            }
        }

        /// <summary>
        /// Attaches the current-file listener, which rebuilds only the file tree; null only
        /// detaches it.
        /// </summary>
        private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
        {
            // デタッチ
            const string TAG = "DataManagerCurrentFileChanged";
            RemoveTaggedDisposable(TAG);

            // アタッチ
            if (mgr != null)
            {
                // カレントファイルが変更された
                var evt = EventListenerFactory.CreateCurrentFileChangedEventListener(
                        mgr, this.OnDataManagerCurrentFileChanged
                    );
                AddTaggedDisposable(TAG, evt);
            }
        }

        /// <summary>
        /// Attaches the end-of-process listener, which patches nodes in place for add, remove and
        /// update actions; null only detaches it.
        /// </summary>
        private void SubscribeEndProcessEvent(MarkingDataManager mgr)
        {
            // デタッチ
            const string TAG = "MarkingDataManager_EndProcess";
            RemoveTaggedDisposable(TAG);

            // アタッチ
            if (mgr != null)
            {
                // マーキングデータの処理が完了した
                var evt = EventListenerFactory.CreateEndProcessEventListener(
                        mgr, this.OnMarkingDataManagerEndProcess
                    );
                AddTaggedDisposable(TAG, evt);
            }
        }

        /// <summary>
        /// Detaches all four tagged listeners, resets the permissions with a null host and drops
        /// the tree targets. It then clears the info panel and the trees only if they were
        /// populated.
        /// </summary>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // マーキングデータ
            SubscribeDataLoaded(null);

            // ステータスは監視しない
            SubscribeHostStatusRefreshed(null);

            // マーキングデータの処理は監視しない
            SubscribeEndProcessEvent(null);

            // カレントファイルの変化を監視しない
            SubscribeCurrentFileChanged(null);

            // 設定を初期化
            RefreshEditable(null);

            // ツリーと設定情報を初期化
            this.treeTargetFile = null;
            this.treeTargetRoot = null;

            // Resetting the flag here lets the next connection or status refresh rebuild the info
            // panel.
            if (this.isSelectedInfoRefreshed)
            {
                this.isSelectedInfoRefreshed = false;
                this.SelectedSettingInfo = null;
            }

            // Assigning null to the node properties runs their release actions, which abandon the
            // old collections. The cleared flag makes the next connection or status refresh
            // rebuild both trees.
            if (this.isTreeNodesRefreshed)
            {
                this.isTreeNodesRefreshed = false;
                this.FileSettingNodes = null;
                this.CommonSettingNodes = null;
            }
        }

        /// <summary>
        /// Re-attaches the marking-data listeners for a newly connected host. For a control host,
        /// it defers permissions and trees to the status listener. For any other host, it computes
        /// them immediately and rebuilds whatever the flags mark as stale.
        /// </summary>
        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            IDestinationHost newHost = e.NewHost;
            if (newHost != null)
            {
                // マーキングデータ
                MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

                // マーキングデータがロードされたかどうか(ローカル接続 or 接続状態)
                this.SubscribeDataLoaded(mgr);

                // マーキングデータの処理が完了した
                this.SubscribeEndProcessEvent(mgr);

                // カレントファイルが変更された
                this.SubscribeCurrentFileChanged(mgr);

                // 接続される場合がある
                IControlHost ctrlHost = newHost as IControlHost;

                // For a control host, nothing else is done here. RefreshEditable, the tree rebuild
                // and the info refresh happen in OnHostStatusRefreshed once that listener fires.
                if (ctrlHost != null)
                {
                    // ステータスが更新されたかどうか
                    SubscribeHostStatusRefreshed(ctrlHost);
                }
                else
                {
                    // 選択機器のステータスに合わせて表示設定を反映
                    RefreshEditable(newHost);

                    // 対象ファイルの取得
                    this.treeTargetFile = mgr.GetCurrentFile();

                    // 対象ルートの取得(表示設定が「ファイル」ならルートは設定しない)
                    this.treeTargetRoot = AllowDispCommonSettings ? mgr.MyRoot : null;

                    // Skips the rebuild when the trees are still current, as after Initialize with
                    // no disconnect in between.
                    if (!this.isTreeNodesRefreshed)
                    {
                        // 機能詳細設定表示ツリー用のノードを作成
                        FileSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                                treeTargetFile
                            );
                        CommonSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                                treeTargetRoot
                            );

                        this.isTreeNodesRefreshed = true;
                    }

                    // 選択情報を反映
                    if (!this.isSelectedInfoRefreshed)
                    {
                        // Refreshes the panel from whichever region is currently marked as the
                        // common region or the file region.
                        RefreshSelectedSettingInfo(this.IsSelectedCommonSettingRegion);
                        this.isSelectedInfoRefreshed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the permissions on every status change. A switch from LocalControl to
        /// RemoteControl forces a full rebuild. Otherwise, only what the flags mark as stale is
        /// rebuilt, for example after a disconnect has cleared both flags.
        /// </summary>
        private void OnHostStatusRefreshed(
            object sender, HostStatusRefreshedEventArgs e
        )
        {
            // 選択機器
            IDestinationHost host = SelectedHostHolder.SelectedHost;

            // 選択機器のステータスに合わせて表示設定を反映
            RefreshEditable(host);

            // オンラインを解除した
            if (RemoteStatus.LocalControl == e.OldStatus.RemoteStatus &&
                RemoteStatus.RemoteControl == e.NewStatus.RemoteStatus)
            {
                // Clearing both flags makes the steps below fetch the targets again and rebuild
                // the trees and the info panel, even though they were already current.
                this.isSelectedInfoRefreshed = false;
                this.isTreeNodesRefreshed = false;
            }

            // 対象が変更されていれば
            if (!this.isSelectedInfoRefreshed || !this.isTreeNodesRefreshed)
            {
                // マーキングデータ
                MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

                // 対象ファイルの取得
                this.treeTargetFile = mgr.GetCurrentFile();

                // 対象ルートの取得(表示設定が「ファイル」ならルートは設定しない)
                this.treeTargetRoot = AllowDispCommonSettings ? mgr.MyRoot : null;
            }

            // ツリーを更新
            if (!this.isTreeNodesRefreshed)
            {
                // Runs after the targets were re-fetched above, because the same stale flag
                // triggered that fetch.
                FileSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                        treeTargetFile
                    );
                // Uses the root only if the permissions just computed allow common settings.
                CommonSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                        treeTargetRoot
                    );

                // Set after both trees are assigned, so a failure while building leaves the flag
                // false and a later refresh retries.
                this.isTreeNodesRefreshed = true;
            }

            // 選択情報を反映
            if (!this.isSelectedInfoRefreshed)
            {
                // The info panel is refreshed after the trees, so it reads the selection of the
                // newly bound collections.
                RefreshSelectedSettingInfo(this.IsSelectedCommonSettingRegion);
                this.isSelectedInfoRefreshed = true;
            }
        }

        /// <summary>
        /// Always rebuilds both trees from the manager's current file and root, regardless of the
        /// flag. It leaves the info panel and its flag as they are.
        /// </summary>
        private void OnMarkingDataManagerDataLoaded(
            object sender, EventArgs e
        )
        {
            // マーキングデータ
            MarkingDataManager mgr = CommonFeatures.MarkingDataManager;

            // 対象ファイルの取得
            this.treeTargetFile = mgr.GetCurrentFile();

            // 対象ルートの取得(表示設定が「ファイル」ならルートは設定しない)
            this.treeTargetRoot = AllowDispCommonSettings ? mgr.MyRoot : null;

            // 機能詳細設定表示ツリー用のノードを作成
            FileSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                    treeTargetFile
                );
            CommonSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                    treeTargetRoot
                );

            // Marks the trees as current, so a later host connection does not build them again.
            this.isTreeNodesRefreshed = true;
        }

        /// <summary>
        /// Rebuilds only the file tree, using the file carried in the event arguments. The common
        /// tree and its panel are left untouched.
        /// </summary>
        private void OnDataManagerCurrentFileChanged(
            object sender, FileChangedEventArgs e
        )
        {
            // The target is stored even when the trees are not built, so the next full rebuild
            // uses the new file.
            this.treeTargetFile = e.NewValue;

            // The file tree is rebuilt only if trees currently exist. Otherwise, a later rebuild
            // picks up the stored target.
            if (this.isTreeNodesRefreshed)
            {
                // ファイル設定ツリー用のノードを再作成
                FileSettingNodes = FunctionSettingTreeNodeBuilder.GetInstance().BuildNodes(
                        treeTargetFile
                    );

                // The old selection refers to nodes of the replaced tree, so the view is told to
                // clear the file-tree selection.
                if (IsSelectedFileSettingRegion)
                {
                    // 選択解除
                    UnselectNode();
                }
            }

            if (this.isSelectedInfoRefreshed)
            {
                // The panel is cleared only when it shows a file-tree node. A panel showing a
                // common-tree node stays valid.
                if (IsSelectedFileSettingRegion)
                {
                    SelectedSettingInfo = null;
                }
            }
        }

        /// <summary>
        /// Patches both trees in place instead of rebuilding them. REMOVE drops the nodes related
        /// to the targets, ADD inserts nodes and selects the first one added in each tree, and
        /// UPDATE refreshes the related nodes.
        /// </summary>
        private void OnMarkingDataManagerEndProcess(
            object sender, EndProcessEventArgs e
        )
        {
            // 対象が無ければ中断
            if (e.Targets == null)
            {
                // With no targets there is nothing to patch. Any other action value also falls
                // through all branches and changes nothing.
                return;
            }

            FunctionSettingTreeNodeUpdater updater =
                FunctionSettingTreeNodeUpdater.GetInstance();

            // Both trees are patched because a removed setting may appear in either of them.
            if (ActionState.REMOVE == e.Action)
            {
                // IDを戻した

                // 関連ノードを取り除く
                updater.RemoveRelatedNodes(
                        this.FileSettingNodes, e.Targets
                    );
                updater.RemoveRelatedNodes(
                        this.CommonSettingNodes, e.Targets
                    );
            }
            else if (ActionState.ADD == e.Action)
            {
                // IDを新たに設定した

                // 追加されたノードを取得
                var addedNodeOfFile = updater.AddRelatedNodes(
                        this.FileSettingNodes, e.Targets, false
                    );
                // The last argument tells the updater which tree it is patching: false for the
                // file tree, true for the common tree.
                var addedNodeOfCommon = updater.AddRelatedNodes(
                        this.CommonSettingNodes, e.Targets, true
                    );

                // ツリーのノードを選択
                SelectAddedNode(addedNodeOfFile, "MK_SelectFileSettingNodes");
                // Each tree has its own message key, so the view selects the new node in the
                // matching tree. A tree that received no node sends no message.
                SelectAddedNode(addedNodeOfCommon, "MK_SelectCommonSettingNodes");
            }
            else if (ActionState.UPDATE == e.Action)
            {
                // 機能詳細設定を更新した

                // 関連ノードを更新
                updater.UpdateRelatedNodes(
                        this.FileSettingNodes, e.Targets, false
                    );
                // Updates use the same file/common distinction as additions.
                updater.UpdateRelatedNodes(
                        this.CommonSettingNodes, e.Targets, true
                    );
            }
        }

        #endregion

        #region ツリー表示設定

        /// <summary>
        /// The file the file tree was built from; it is updated by the handlers before each
        /// rebuild.
        /// </summary>
        private MarkingFile treeTargetFile;
        /// <summary>
        /// Null whenever the connection type hides common settings, so the common tree is then
        /// built from null.
        /// </summary>
        private RootFile treeTargetRoot;

        /// <summary>
        /// Bound tree sources. They are replaced as a whole on each rebuild, and the release action
        /// of each setter abandons the previous collection.
        /// </summary>
        private FunctionSettingTreeNodeCollection fileSettingNodes;
        private FunctionSettingTreeNodeCollection commonSettingNodes;
        /// <summary>
        /// Filled by the view with the selected nodes. RefreshSelectedSettingInfo reads only the
        /// first item.
        /// </summary>
        private FunctionSettingTreeNodeCollection selectedFileSettingNodes;
        private FunctionSettingTreeNodeCollection selectedCommonSettingNodes;

        /// <summary>
        /// Cached so the view receives the same delegate instance on every property read.
        /// </summary>
        private Func<IEnumerable, bool> canSelectNodesFunc;
        private Action selectNodesChangedAction;

        /// <summary>
        /// True while the trees reflect the current targets. It is cleared on disconnect or when a
        /// status change forces a rebuild.
        /// </summary>
        private bool isTreeNodesRefreshed = false;
        /// <summary>
        /// True while the info panel matches the current selection. It follows the same clearing
        /// rules as the tree flag.
        /// </summary>
        private bool isSelectedInfoRefreshed = false;

        #endregion

        #region 表示設定

        /// <summary>
        /// Both permissions are written only by RefreshEditable and start out false.
        /// </summary>
        private bool allowEditSettings = false;
        private bool allowDispCommonSettings = false;

        /// <summary>
        /// 設定の編集を許可するかどうか
        /// </summary>
        public bool AllowEditSettings
        {
            get
            {
                return this.allowEditSettings;
            }

            private set
            {
                SetPropertyValue(value, ref this.allowEditSettings);
            }
        }

        /// <summary>
        /// 共通設定を表示するかどうか
        /// </summary>
        public bool AllowDispCommonSettings
        {
            get
            {
                return this.allowDispCommonSettings;
            }

            private set
            {
                SetPropertyValue(value, ref this.allowDispCommonSettings);
            }
        }

        /// <summary>
        /// The setters do not clear the opposite flag. RefreshEditable makes sure at least one
        /// region ends up selected.
        /// </summary>
        private bool isSelectedFileSettingRegion = false;
        private bool isSelectedCommonSettingRegion = false;

        /// <summary>
        /// 表示に使うノードの切り替えのうち、
        /// ファイルが選択されているかどうか
        /// </summary>
        public bool IsSelectedFileSettingRegion
        {
            get
            {
                return this.isSelectedFileSettingRegion;
            }
            // Setting the flag to true refreshes the panel from the file-tree selection. Setting
            // it to false only raises the notification. The notification is raised even if the
            // value did not change.
            set
            {
                this.isSelectedFileSettingRegion = value;
                if (value)
                {
                    RefreshSelectedSettingInfo(false);
                }
                RaisePropertyChanged("IsSelectedFileSettingRegion");
            }
        }

        /// <summary>
        /// 表示に使うノードの切り替えのうち、
        /// ルートが選択されているかどうか
        /// </summary>
        public bool IsSelectedCommonSettingRegion
        {
            get
            {
                return this.isSelectedCommonSettingRegion;
            }
            // Same as the file-region setter, but setting true refreshes the panel from the
            // common-tree selection.
            set
            {
                this.isSelectedCommonSettingRegion = value;
                if (value)
                {
                    RefreshSelectedSettingInfo(true);
                }
                RaisePropertyChanged("IsSelectedCommonSettingRegion");
            }
        }

        #endregion

        #region 選択機器選択情報の子要素

        /// <summary>
        /// A child view model stored by key in the base class. It is created only when Initialize
        /// finds a selected host.
        /// </summary>
        public FunctionSettingRegistrationInfo RegistrationInfo
        {
            get
            {
                return GetChildren<FunctionSettingRegistrationInfo>(
                        "RegistrationInfo"
                    );
            }
            private set
            {
                SetChildren(value, "RegistrationInfo");
            }
        }

        #endregion

        #region ツリーの詳細な編集

        /// <summary>
        /// True while a tree collection is being replaced. OnSelectNodesChanged then ignores
        /// selection notifications that rebinding raises, which would otherwise refresh the panel
        /// from a half-swapped tree.
        /// </summary>
        private bool isNodesInitializeActive = false;

        /// <summary>
        /// ファイル表示設定のツリーに表示するノードの一覧
        /// </summary>
        public FunctionSettingTreeNodeCollection FileSettingNodes
        {
            get
            {
                return this.fileSettingNodes;
            }
            // The try/finally resets the guard flag even if the assignment or the release of the
            // old collection throws.
            private set {
                try {
                    this.isNodesInitializeActive = true;
                    SetPropertyValue(
                            value,
                            ref this.fileSettingNodes,
                            releaseAction: (() => Navi.Utilities.DispatcherCollectionExtensionMethods.Abandon(this.fileSettingNodes, () => this.fileSettingNodes = null, true))
                        );
                } finally {
                    this.isNodesInitializeActive = false;
                }
            }
        }

        /// <summary>
        /// 共通表示設定のツリーに表示するノードの一覧
        /// </summary>
        public FunctionSettingTreeNodeCollection CommonSettingNodes
        {
            get
            {
                return this.commonSettingNodes;
            }
            private set {
                try {
                    this.isNodesInitializeActive = true;
                    SetPropertyValue(
                            value,
                            ref this.commonSettingNodes,
                            releaseAction: (() => Navi.Utilities.DispatcherCollectionExtensionMethods.Abandon(this.commonSettingNodes, () => this.commonSettingNodes = null, true))
                        );
                } finally {
                    this.isNodesInitializeActive = false;
                }
            }
        }

        /// <summary>
        /// ファイル表示設定のツリーで選択されているノードの一覧
        /// </summary>
        public FunctionSettingTreeNodeCollection SelectedFileSettingNodes
        {
            get
            {
                return this.selectedFileSettingNodes;
            }
            // Assigned only in Initialize. After that, the view changes its contents rather than
            // the reference.
            private set
            {
                SetPropertyValue(
                        value,
                        ref this.selectedFileSettingNodes,
                        releaseAction: (() => Navi.Utilities.DispatcherCollectionExtensionMethods.Abandon(this.selectedFileSettingNodes, () => this.selectedFileSettingNodes = null, false))
                    );
            }
        }

        /// <summary>
        /// 共通表示設定のツリーで選択されているノードの一覧
        /// </summary>
        public FunctionSettingTreeNodeCollection SelectedCommonSettingNodes
        {
            get
            {
                return this.selectedCommonSettingNodes;
            }
            private set
            {
                SetPropertyValue(
                        value,
                        ref this.selectedCommonSettingNodes,
                        releaseAction: (() => Navi.Utilities.DispatcherCollectionExtensionMethods.Abandon(this.selectedCommonSettingNodes, () => this.selectedCommonSettingNodes = null, false))
                    );
            }
        }

        /// <summary>
        /// ツリーでノードを選択できるかどうかを評価するロジック
        /// </summary>
        public Func<IEnumerable, bool> CanSelectNodesFunc
        {
            // Creates the delegate on first read and reuses it afterwards.
            get
            {
                return this.canSelectNodesFunc ?? (
                        this.canSelectNodesFunc = CanSelectNodes
                    );
            }
        }

        /// <summary>
        /// ツリーで選択ノードが変更されたときに実行するロジック
        /// </summary>
        public Action SelectNodesChangedAction
        {
            get
            {
                return this.selectNodesChangedAction ?? (
                        this.selectNodesChangedAction = OnSelectNodesChanged
                    );
            }
        }

        #endregion

        #region 共用イベントハンドラ

        /// <summary>
        /// Allows a selection of at most one node. OfType ignores items that are not tree nodes, so
        /// a list with one node and one other object counts as 1 and is allowed. A list with two
        /// nodes gives 2 and is refused. A null parameter or an empty list is allowed.
        /// </summary>
        private bool CanSelectNodes(IEnumerable parameter)
        {
            // 選択されているノードの一覧
            if (parameter != null)
            {
                var selecteds = parameter.OfType<FunctionSettingTreeNode>();

                // 2件以上ならNG
                if (1 < selecteds.Count())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Refreshes the info panel when the view reports a selection change, unless trees are
        /// being rebound, a selection collection is missing, or the active region's collection is
        /// still updating.
        /// </summary>
        private void OnSelectNodesChanged()
        {
            // ツリーへのノード割り当て中なら何もしない
            if (isNodesInitializeActive) return;

            // とりあえず選択ノードがあるかだけチェック
            var common = SelectedCommonSettingNodes;
            var file = SelectedFileSettingNodes;
            // Either collection can be null after its release action has abandoned it.
            if (common == null ||
                file == null)
            {
                return;
            }

            // Only the region that feeds the panel is checked. Updating in the inactive region
            // does not block the refresh.
            if ((IsSelectedCommonSettingRegion && common.IsUpdating) ||
                (IsSelectedFileSettingRegion && file.IsUpdating))
            {
                return;
            }

            // 選択情報を反映
            RefreshSelectedSettingInfo(this.IsSelectedCommonSettingRegion);
        }

        #endregion

        #region ノードの選択・解除

        /// <summary>
        /// Asks the view to select the first added node in the tree named by messageKey. Example:
        /// three added nodes become a list of 3, RemoveRange(1, 2) leaves just the first one, and
        /// that single-item list is sent. A null or empty input sends nothing.
        /// </summary>
        private void SelectAddedNode(
            IEnumerable<FunctionSettingTreeNode> addedNodes,
            string messageKey
        )
        {
            if (!addedNodes.IsNullOrEmpty())
            {
                // ノードを1つに絞る
                var collection = addedNodes.ToList();
                int count = collection.Count;
                if (1 < count)
                {
                    collection.RemoveRange(1, count - 1);
                }

                // The node is sent as an ICollection, matching the type that UnselectNode sends
                // with null content.
                var message = new GenericInteractionMessage<ICollection>(collection);
                this.RaiseMessage(messageKey, message);
            }
        }

        /// <summary>
        /// Sends a message with null content and only the file-tree key, so only the file tree's
        /// selection is cleared.
        /// </summary>
        private void UnselectNode()
        {
            var message = new GenericInteractionMessage<ICollection>(null);
            this.RaiseMessage("MK_SelectFileSettingNodes", message);
        }

        #endregion

        #region 機能詳細設定画面上部に表示する概要情報

        private ICommand loadCommand;

        /// <summary>
        /// 設定画面が読み込まれたときに実行するコマンドを取得します。
        /// </summary>
        public ICommand LoadCommand
        {
            // When the view loads, only the permissions and the region choice are re-applied. The
            // trees are not rebuilt.
            get
            {
                return CreateRelayCommand(
                        ref this.loadCommand,
                        (p) =>
                        {
                            // 選択機器
                            IDestinationHost selectedHost = SelectedHostHolder.SelectedHost;

                            // 選択機器に合わせて表示設定を反映
                            RefreshEditable(selectedHost);
                        }
                    );
            }
        }

        /// <summary>
        /// 現在選択されている機能詳細設定情報の概要を表示する部分の情報を表現するプロパティ。
        /// </summary>
        public ViewModelBase SelectedSettingInfo
        {
            // Holds whatever CreateInfo returned, possibly null, which leaves the panel empty.
            get
            {
                return GetChildren<ViewModelBase>(
                        "SelectedSettingInfo"
                    );
            }
            private set
            {
                SetChildren(value, "SelectedSettingInfo");
            }
        }

        /// <summary>
        /// Requires both selection collections to be non-null, which is why Initialize creates them
        /// first. An empty selection yields a null node, and CreateInfo then returns null.
        /// </summary>
        private void RefreshSelectedSettingInfo(
            bool isCommon
        )
        {
            // 左のツリーで選択されたノードを取得
            FunctionSettingTreeNode selected = isCommon
                ? SelectedCommonSettingNodes.FirstOrDefault()
                : SelectedFileSettingNodes.FirstOrDefault();

            // 概要情報を取得
            SelectedSettingInfo = FunctionSettingInfoFactory.GetInstance()
                .CreateInfo(selected, isCommon);
        }

        #endregion

        #region

        /// <summary>
        /// Maps the connection type to permissions: Online allows editing if
        /// CanEditMarkerData(false) says so and shows common settings; Offline allows editing and
        /// hides common settings; Backup allows editing and shows common settings; Disconnected
        /// allows neither.
        /// </summary>
        private void RefreshEditable(
            IDestinationHost host
        )
        {
            bool editable = false;
            bool dispCommon = false;

            // リモートの状態に応じて表示設定を変更
            HostConnectionType type = ObservableHostStatus.BuildConnectionType(host);
            switch (type)
            {
                case HostConnectionType.Online: // オンライン
                    // Online is the only case where editability depends on another check rather
                    // than being fixed.
                    editable = CommonFeatures.CanEditMarkerData(false);
                    dispCommon = true;
                    break;
                case HostConnectionType.Offline: // オフライン
                    editable = true;
                    break;
                case HostConnectionType.Backup: // バックアップ
                    editable = true;
                    dispCommon = true;
                    break;
                // Any type not listed keeps both permissions false.
                case HostConnectionType.Disconnected: // 未接続
                    editable = false;
                    break;
            }

            // 表示設定
            this.AllowEditSettings = editable;
            // Both permissions must be written before the region checks below, which read
            // AllowDispCommonSettings.
            this.AllowDispCommonSettings = dispCommon;

            // 表示に使うノードを変更
            //      共通設定を表示しない場合    --> ファイルに決定
            if (!this.AllowDispCommonSettings)
            {
                // When common settings are hidden, the common region cannot remain selected.
                // Example: Offline sets dispCommon false, so the common region is turned off here.
                this.IsSelectedCommonSettingRegion = false;
            }
            //      両方とも選択されていなければ
            if (!this.IsSelectedCommonSettingRegion &&
                !this.IsSelectedFileSettingRegion)
            {
                // Makes sure one region is always active. Its setter refreshes the panel from the
                // file-tree selection, so that collection must already exist.
                this.IsSelectedFileSettingRegion = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// 機器上に新しい設定を登録・削除するためのコマンド群を定めたクラスです。
    /// </summary>
    public partial class FunctionSettingRegistrationInfo : ViewModelBase
    {
        /// <summary>
        /// Internal, so instances come only from the editor view model's Initialize.
        /// </summary>
        internal FunctionSettingRegistrationInfo() { }


        #region Commands

        #region AddNewSettingCommand


        private ICommand _addNewSettingCommand;

        /// <summary>
        /// AddNewSettingコマンド(新しい機能詳細設定を作成するコマンド)を取得します。
        /// </summary>
        public ICommand AddNewSettingCommand
        {
            get
            {
                // The command is created on first read and cached in the ref field.
                // CanAddNewSetting drives its enabled state.
                return CreateRelayCommand(
                        ref _addNewSettingCommand,
                        (p) => AddNewSetting(p),
                        (p) => CanAddNewSetting(p)
                    );
            }
        }

        /// <summary>
        /// 機能詳細設定を作り出す処理です。
        /// </summary>
        /// <param name="parameter">
        /// 新しく登場させる機能詳細設定の要素の型を特定できる値を登録したオブジェクト。
        /// </param>
        private void AddNewSetting(object parameter)
        {
            // The check is repeated because Execute can be called without a prior CanExecute.
            if (!CanAddNewSetting(parameter))
            {
                return;
            }

            // この設定が必要としている型、この設定の種類を取得。
            SettingType targetSetting;
            bool isCommon;
            // The parameter must be a FunctionSettingContainerBase, since GetTargetSetting casts
            // it directly. CanAddNewSetting only checks that it is non-null.
            GetTargetSetting(parameter, out targetSetting, out isCommon);

            // 表示中の機能詳細設定(ツリー)に対して使う親項目と
            // 新しく登場させる機能詳細設定を設定
            var dataMgr = CommonFeatures.MarkingDataManager;
            // Common additions go under the manager's root, and all others under the current file.
            ItemBase parent = isCommon
                ? (ItemBase)dataMgr.MyRoot
                : (ItemBase)dataMgr.GetCurrentFile();
            // The new setting is created but not yet attached. It gets its ID and parent only when
            // the selector applies a choice.
            FunctionSettingBase setting =
                dataMgr.CreateNewSetting(parent, targetSetting) as FunctionSettingBase;

            // 機能詳細設定のカウンタの種類数設定用にカウンタメーカー数を取得する
            int makerCount = 0;
            // Only counter settings need the count of registrable counters for the limit check.
            // Every other type passes 0.
            if (setting is FunctionCounterSetting)
            {
                makerCount = (int)dataMgr.CalcNumOfRegistrableCounterForAddingCountValidation();
            }

            // 新規要素追加前に項目数制限判定を行う
            MarkingDataAddingCountValidationHelper.ValidateAddingCount(
                parent, setting, makerCount);
            // The selector is disposed as soon as RaiseMessage returns, so the dialog that
            // receives it has to finish with it during that call.
            using (var factory = new RegistrableFunctionSettingSelectorViewModel())
            {
                factory.Initialize(parent, targetSetting);
                // The precondition is re-evaluated with the same parameter, so a loss of edit
                // rights while the dialog is open blocks applying.
                factory.CheckPrecondition = () => CanAddNewSetting(parameter);
                factory.ApplyAction = (i) =>
                {
                    // The chosen ID is set before the setting is added to the parent, so the
                    // setting enters the data with its final ID.
                    setting.ID = i;
                    CommonFeatures.AddMarkingData(setting, parent, true, true);
                };

                var message
                    = new GenericInteractionMessage<object>(factory);
                this.RaiseMessage("MK_ShowRegistrableFunctionSettingSelector", message);
            }
        }

        /// <summary>
        /// 機能詳細設定を作り出す処理が実行できるかを判定する処理です。
        /// </summary>
        /// <param name="parameter">判定に必要な値を持つオブジェクト</param>
        /// <returns>判定結果。実行可能なら true、実行不能なら false。</returns>
        private bool CanAddNewSetting(object parameter)
        {
            // A null parameter disables the command before any other check runs.
            if (parameter == null)
            {
                return false;
            }

            var mgr = CommonFeatures.MarkingDataManager;
            var root = mgr.GetCurrentFile();
            // Checks the current file even when the new setting goes under the root.
            return CanEditFileContents(root);
        }

        /// <summary>
        /// 追加する機能詳細設定の種類と、共通設定に追加するかを取得します。
        /// </summary>
        /// <param name="parameter">追加先の要素 (<see cref="FunctionSettingContainerBase"/>)</param>
        /// <param name="targetSetting">設定の種類</param>
        /// <param name="isCommon">共通設定に追加する場合は true</param>
        private static void GetTargetSetting(object parameter, out SettingType targetSetting, out bool isCommon)
        {
            // The type and the common flag come from the container that raised the command, as set
            // by its constructor and Initialize.
            var container = (FunctionSettingContainerBase)parameter;
            targetSetting = container.SettingType;
            isCommon = container.IsCommon;
        }

        #endregion


        #region RemoveSettingCommand

        private ICommand _removeSettingCommand;

        /// <summary>
        /// RemoveSettingコマンド(設定を消去するコマンド)を取得します。
        /// </summary>
        public ICommand RemoveSettingCommand
        {
            get
            {
                // A typed relay command, so the view's parameter reaches RemoveSetting and
                // CanRemoveSetting as a SettingBase.
                return this.CreateRelayCommand<SettingBase>(
                        ref _removeSettingCommand,
                        RemoveSetting,
                        CanRemoveSetting
                    );
            }
        }

        /// <summary>
        /// 設定を消去するコマンドの処理です。
        /// 引き数に消去する設定を入れて利用します。
        /// </summary>
        /// <param name="setting">消去する設定</param>
        private void RemoveSetting(SettingBase setting)
        {
            // The check is repeated in case Execute runs without a prior CanExecute.
            if (!CanRemoveSetting(setting))
            {
                return;
            }

            // 設定を親から切り離し
            CommonFeatures.DeleteMarkingData(
                    new SettingBase[]{setting}, true, true
                );
        }

        /// <summary>
        /// 設定を消去するコマンドが実行できるかどうかを評価します。
        /// </summary>
        /// <param name="setting">
        /// 消去する設定
        /// </param>
        /// <returns>実行可能なら true</returns>
        private bool CanRemoveSetting(SettingBase setting)
        {
            // Null disables removal; otherwise the same file-level conditions as for adding apply.
            if (setting == null)
            {
                return false;
            }

            var mgr = CommonFeatures.MarkingDataManager;
            var root = mgr.GetCurrentFile();
            return CanEditFileContents(root);
        }

        #endregion


        #endregion


        #region Predicates

        /// <summary>
        /// Editing requires all three conditions: a current file exists, the admin edit right is
        /// granted, and no marking-data edit is in progress.
        /// </summary>
        private bool CanEditFileContents(MarkingFile file)
        {
            return file != null &&
                   CommonFeatures.CanEditByAdmin &&
                   !MarkingDataCondition.GetInstance().IsEditing;
        }

        #endregion
    }

    /// <summary>
    /// 機能詳細設定画面の右側表示情報作成クラス
    /// </summary>
    internal class FunctionSettingInfoFactory
    {
        /// <summary>
        /// Created on first GetInstance call. The factory holds no state, so one instance serves
        /// all callers.
        /// </summary>
        private static FunctionSettingInfoFactory _instance = null;

        private FunctionSettingInfoFactory() { }


        #region GetInstance

        public static FunctionSettingInfoFactory GetInstance()
        {
            return _instance ?? (
                    _instance = new FunctionSettingInfoFactory()
                );
        }

        #endregion


        #region Create

        /// <summary>
        /// Checks run in a fixed order. Container nodes are matched first by ComprisableType, then
        /// settings by the type of their Source. Rank, rank-number and external-offset settings
        /// produce a panel only in the file tree. A null node or any unmatched case returns null.
        /// </summary>
        public ViewModelBase CreateInfo(
            FunctionSettingTreeNode selected, bool isCommon
        )
        {
            ViewModelBase result = null;

            if (selected != null)
            {
                if (typeof(FunctionCounterSetting) == selected.ComprisableType)
                {
                    result = CreateCounterSettingContainer(isCommon);
                }
                else if (typeof(FunctionLimitDateSetting) == selected.ComprisableType)
                {
                    result = CreateLimitDateSettingContainer(isCommon);
                }
                else if (typeof(FunctionLotSetting) == selected.ComprisableType)
                {
                    result = CreateLotSettingContainer(isCommon);
                }
                else if (selected.Source is FunctionCounterSetting)
                {
                    result = CreateCounterSettingInfo(selected.Source, isCommon);
                }
                else if (selected.Source is FunctionLimitDateSetting)
                {
                    result = CreateLimitDateSettingInfo(selected.Source, isCommon);
                }
                else if (selected.Source is FunctionLotSetting)
                {
                    result = CreateLotSettingInfo(selected.Source, isCommon);
                }
                else if (selected.Source is LookupListSetting)
                {
                    result = CreateLookupListSettingInfo(selected.Source, isCommon);
                }
                else if (!isCommon)
                {
                    // ランク設定・ランク番号条件設定・外部オフセット設定は
                    // 共通設定上には表示しない
                    if (selected.Source is FunctionRankSetting)
                    {
                        result = CreateRankSettingInfo(selected.Source, isCommon);
                    }
                    else if (selected.Source is RankNumberSetting)
                    {
                        result = CreateRankConditionSettingInfo(selected.Source, isCommon);
                    }
                    else if (selected.Source is ExternalOffsetSetting)
                    {
                        result = CreateExternalOffsetSettingInfo(selected.Source, isCommon);
                    }
                }
            }

            return result;
        }

        #region 親要素作成

        /// <summary>
        /// Every factory method follows one pattern: construct, initialize, and on failure dispose
        /// the half-built view model before rethrowing, so it is never leaked.
        /// </summary>
        private CounterSettingContainer CreateCounterSettingContainer(
            bool isCommon
        )
        {
            var result = new CounterSettingContainer();

            try
            {
                result.Initialize(isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The container receives only the common flag; its setting type is fixed by its own class.
        /// </summary>
        private LimitDateSettingContainer CreateLimitDateSettingContainer(
            bool isCommon
        )
        {
            var result = new LimitDateSettingContainer();

            try
            {
                result.Initialize(isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Same pattern as the other container builders, for lot settings.
        /// </summary>
        private LotSettingContainer CreateLotSettingContainer(
            bool isCommon
        )
        {
            var result = new LotSettingContainer();

            try
            {
                result.Initialize(isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        #endregion

        #region 詳細情報表示作成

        /// <summary>
        /// Detail panels receive the selected setting as well as the common flag.
        /// </summary>
        private CounterSettingInfo CreateCounterSettingInfo(
            SettingBase setting, bool isCommon
        )
        {
            var result = new CounterSettingInfo();

            try
            {
                result.Initialize(setting, isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Same pattern, for limit-date settings.
        /// </summary>
        private LimitDateSettingInfo CreateLimitDateSettingInfo(
            SettingBase setting, bool isCommon
        )
        {
            var result = new LimitDateSettingInfo();

            try
            {
                result.Initialize(setting, isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Same pattern, for lot settings.
        /// </summary>
        private LotSettingInfo CreateLotSettingInfo(
            SettingBase setting, bool isCommon
        )
        {
            var result = new LotSettingInfo();

            try
            {
                result.Initialize(setting, isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        #endregion

        #region 設定情報表示作成

        private LookupListSettingInfo CreateLookupListSettingInfo(
            SettingBase setting, bool isCommon
        )
        {
            var result = new LookupListSettingInfo();

            try
            {
                // IsEditable is set before Initialize runs. This is the only builder that sets a
                // property before initialization.
                result.IsEditable = true;
                result.Initialize(setting, isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Reached only for the file tree, because CreateInfo calls it only when isCommon is false.
        /// </summary>
        private RankSettingInfo CreateRankSettingInfo(
            SettingBase setting, bool isCommon
        )
        {
            var result = new RankSettingInfo();

            try
            {
                result.Initialize(setting, isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Also reached only for the file tree.
        /// </summary>
        private RankConditionSettingInfo CreateRankConditionSettingInfo(
            SettingBase setting, bool isCommon
        )
        {
            var result = new RankConditionSettingInfo();

            try
            {
                result.Initialize(setting, isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Also reached only for the file tree.
        /// </summary>
        private ExternalOffsetSettingInfo CreateExternalOffsetSettingInfo(
            SettingBase setting, bool isCommon
        )
        {
            var result = new ExternalOffsetSettingInfo();

            try
            {
                result.Initialize(setting, isCommon);

                return result;
            }
            catch
            {
                result.Dispose();
                throw;
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Base class for container nodes. It carries the setting type fixed by the derived constructor
    /// and the common flag set by Initialize. GetTargetSetting reads both when a new setting is
    /// added.
    /// </summary>
    public abstract class FunctionSettingContainerBase : ViewModelBase
    {
        #region Variables

        private bool _isCommon;
        /// <summary>
        /// The initializer value is always overwritten by the constructor.
        /// </summary>
        private SettingType _settingType = SettingType.FunctionCounterSetting;

        #endregion


        #region Construct

        protected FunctionSettingContainerBase(SettingType type)
        {
            SettingType = type;
        }

        #endregion


        #region Properties

        /// <summary>
        /// 設定種類
        /// </summary>
        internal SettingType SettingType
        {
            get
            {
                return _settingType;
            }
            private set
            {
                _settingType = value;
            }
        }

        /// <summary>
        /// 共通設定を表示しているかどうか
        /// </summary>
        internal bool IsCommon
        {
            get
            {
                return _isCommon;
            }
            private set
            {
                _isCommon = value;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Called by the factory right after construction. Until then, IsCommon is false.
        /// </summary>
        internal void Initialize(bool isCommon)
        {
            IsCommon = isCommon;
        }

        #endregion
    }

    /// <summary>
    /// 機能詳細設定の編集画面の左ペインに表示される、
    /// 選択された機能詳細設定要素の概要を表示する単位
    /// </summary>
    public abstract class FunctionSettingInfoBase : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Both values are set once by Initialize and have private setters.
        /// </summary>
        private SettingBase _selectedObject;
        private bool _isCommon;

        #endregion


        #region Construct

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected FunctionSettingInfoBase() { }

        #endregion


        #region Methods

        /// <summary>
        /// Virtual, so derived panels can extend initialization. The factory calls it right after
        /// construction and disposes the panel if it throws.
        /// </summary>
        internal virtual void Initialize(
            SettingBase setting, bool isCommon
        )
        {
            SelectedObject = setting;
            IsCommon = isCommon;
        }

        #endregion


        #region Properties

        /// <summary>
        /// 選択された設定要素
        /// </summary>
        public SettingBase SelectedObject
        {
            get
            {
                return _selectedObject;
            }
            private set
            {
                // Unlike IsCommon, this setter goes through SetPropertyValue, the same helper the
                // editor uses for its bound properties.
                SetPropertyValue(value, ref _selectedObject);
            }
        }

        /// <summary>
        /// 共通設定を表示するかどうか
        /// </summary>
        internal bool IsCommon
        {
            get
            {
                return _isCommon;
            }
            private set
            {
                _isCommon = value;
            }
        }

        #endregion
    }
}
