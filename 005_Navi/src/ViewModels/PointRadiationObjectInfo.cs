/*
 * Presents the elements of one point-radiation object as rows and keeps the view's row selection
 * and the shared selection in MarkingDataManager in step in both directions. Initialize builds one
 * row per model element; when an edit process ends, rows whose IDs match the changed elements are
 * refreshed in place and the selection is republished. Edit, delete, copy and paste never modify
 * models directly: they build clones and hand original-to-clone pairs to
 * CommonFeatures.UpdateMarkingData. The _isSelectionChangeActive flag stops a selection change
 * pushed one way from being echoed back the other way.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// PointRadiationObject の Root 情報を保持する ViewModel です。
    /// </summary>
    public class PointRadiationObjectInfo : MarkingObjectInfo, ISupportContentActivation
    {
        /* ******************************************************************************** */
        /*																					*/
        /*		VARIABLE																	*/
        /*																					*/
        /* ******************************************************************************** */
        #region VARIABLE

        private ICommand _activateCommand;
        /// <summary>
        /// Set from outside; the class only stores it and raises no notification.
        /// </summary>
        private bool _isActivated;
        private ICommand _editElementCommand;
        private ICommand _deleteElementCommand;
        private ICommand _copyElementCommand;
        private ICommand _pasteElementCommand;
        /// <summary>
        /// Elements holds one row per element of TargetObject; SelectedElements holds the rows
        /// selected in the view and feeds the shared selection.
        /// </summary>
        private Navi.Utilities.DispatcherCollectionEx<PointRadiationElementRowInfo> _elements;
        private Navi.Utilities.DispatcherCollectionEx<PointRadiationElementRowInfo> _selectedElements;
        /// <summary>
        /// A clone taken at copy time, so later edits to the copied element do not change what is
        /// pasted.
        /// </summary>
        private LmCore.MarkingData.PointRadiationElement _copiedElement;
        /// <summary>
        /// True while SelectRows or ResetSharedSelectedElements is running; either method returns
        /// at once when it is set.
        /// </summary>
        private bool _isSelectionChangeActive = false;

        #endregion

        /* ******************************************************************************** */
        /*																					*/
        /*		CONSTRUCTOR, DECONSTRUCTOR													*/
        /*																					*/
        /* ******************************************************************************** */
        #region CONSTRUCTOR, DECONSTRUCTOR

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public PointRadiationObjectInfo()
        {
            Elements = new Navi.Utilities.DispatcherCollectionEx<PointRadiationElementRowInfo>();
            SelectedElements = new Navi.Utilities.DispatcherCollectionEx<PointRadiationElementRowInfo>();
        }

        #endregion

        /* ******************************************************************************** */
        /*																					*/
        /*		PROPERTY																	*/
        /*																					*/
        /* ******************************************************************************** */
        #region PROPERTY

        /// <summary>
        /// 一覧の内容 を取得または設定します。
        /// </summary>
        public Navi.Utilities.DispatcherCollectionEx<PointRadiationElementRowInfo> Elements
        {
            get { return _elements; }
            private set
            {
                SetPropertyValue(value, ref _elements,
                    () =>
                    {
                        // The callback calls Abandon on the collection held in _elements and
                        // clears the field; SelectedElements does the same but passes false.
                        _elements.Abandon(
                            () => { _elements = null; },
                            true
                            );
                    },
                    true);
            }
        }

        /// <summary>
        /// 選択項目 を取得または設定します。
        /// </summary>
        public Navi.Utilities.DispatcherCollectionEx<PointRadiationElementRowInfo> SelectedElements
        {
            get { return _selectedElements; }
            private set
            {
                SetPropertyValue(value, ref _selectedElements,
                    () =>
                    {
                        _selectedElements.Abandon(
                            () => { _selectedElements = null; },
                            false
                            );
                    },
                    true);
            }
        }

        /// <summary>
        /// 表示切替の開始を命令する処理 を取得します。
        /// </summary>
        public ICommand ActivateCommand
        {
            // Each command is created once through CreateRelayCommand and cached in its ref field.
            get { return CreateRelayCommand(ref _activateCommand, p => Activate()); }
        }

        /// <summary>
        /// アクティブ状態 をを取得または設定します。
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return _isActivated;
            }

            set { _isActivated = value; }
        }

        /// <summary>
        /// 要素編集 を命令するコマンドを取得します。
        /// </summary>
        public ICommand EditElementCommand
        {
            get { return CreateRelayCommand(ref _editElementCommand, p => EditElement(), p => CanEditElement()); }
        }

        /// <summary>
        /// 要素削除 を命令するコマンドを取得します。
        /// </summary>
        public ICommand DeleteElementCommand
        {
            get { return CreateRelayCommand(ref _deleteElementCommand, p => DeleteElement(), p => CanDeleteElement()); }
        }

        /// <summary>
        /// 要素コピー を命令するコマンドを取得します。
        /// </summary>
        public ICommand CopyElementCommand
        {
            get { return CreateRelayCommand(ref _copyElementCommand, p => CopyElement(), p => CanCopyElement()); }
        }

        /// <summary>
        /// 要素ペースト を命令するコマンドを取得します。
        /// </summary>
        public ICommand PasteElementCommand
        {
            get { return CreateRelayCommand(ref _pasteElementCommand, p => PasteElement(), p => CanPasteElement()); }
        }

        #endregion

        /* ******************************************************************************** */
        /*																					*/
        /*		METHOD																		*/
        /*																					*/
        /* ******************************************************************************** */
        #region METHOD

        internal static Func<bool> CreateCanUpdateActionForElementEditor()
        {
            // Returns a delegate so the editing state is checked each time the editor asks, not
            // when the editor is opened.
            return ()=> !MarkingDataCondition.GetInstance().IsEditing;
        }
        internal static Action<PointRadiationElementEditInfo> CreateUpdateActionForElementEditor(PointRadiationElement targetElement)
        {
            // The target element is captured now; when the editor reports an edit, the original is
            // paired with the edited model and sent as one update. A null editInfo does nothing.
            return (editInfo) =>
            {
                if (editInfo != null)
                {
                    PointRadiationElement editingModel = editInfo.SourceItem;
                    Dictionary<MarkingDataBase, MarkingDataBase> updatePairList
                        = new Dictionary<MarkingDataBase, MarkingDataBase> { { targetElement, editingModel } };
                    CommonFeatures.UpdateMarkingData(updatePairList, true, true, false);
                }
            };
        }

        /// <summary>
        /// 要素編集 が実行可能かを判定します。
        /// </summary>
        private bool CanEditElement()
        {
            // Exactly one selected row, counting disabled ones, and no edit process running.
            return IsSelectedAnyElements(c => 1 == c, false) && !MarkingDataCondition.GetInstance().IsEditing;
        }

        /// <summary>
        /// 要素編集 を実行します。
        /// </summary>
        private void EditElement()
        {
            if (!CanEditElement())
            {
                return;
            }

            var selectedElements = SelectedElements;
            if (selectedElements == null)
            {
                return;
            }
            // CanEditElement has just required exactly one selected row, so First finds an item.
            var model = selectedElements.First().SourceItem;
            var canUpdatedAction = CreateCanUpdateActionForElementEditor();
            var updateAction = CreateUpdateActionForElementEditor(model);
            // The editor view model is disposed when RaiseMessage returns, so the handler of this
            // message must finish using it before returning.
            using (PointRadiationElementEditorViewModel viewModel = new PointRadiationElementEditorViewModel())
            {
                viewModel.Initialize(model, updateAction, canUpdatedAction);
                var message = new Livet.Messaging.GenericInteractionMessage<object>(viewModel);
                RaiseMessage("MK_ShowPointRadiationElementEditor", message);
            }

            return;
        }

        /// <summary>
        /// 要素削除 が実行可能かを判定します。
        /// </summary>
        private bool CanDeleteElement()
        {
            // At least one enabled row must be selected; disabled rows alone cannot be deleted
            // again.
            return IsSelectedAnyElements(c => 0 < c, true) && !MarkingDataCondition.GetInstance().IsEditing;
        }

        /// <summary>
        /// 要素削除 を実行します。
        /// </summary>
        private void DeleteElement()
        {
            if (!CanDeleteElement())
            {
                return;
            }

            // Deletion disables a clone of every selected element, including already disabled
            // ones, instead of removing it from the object.
            UpdateElements(e => { e.Disable(); });
        }

        /// <summary>
        /// 要素コピー が実行可能かを判定します。
        /// </summary>
        private bool CanCopyElement()
        {
            // Unlike the other commands, copying is allowed while an edit process runs, since it
            // only reads the model.
            return IsSelectedAnyElements(c => 1 == c, false);
        }

        /// <summary>
        /// 要素コピー を実行します。
        /// </summary>
        private void CopyElement()
        {
            if (!CanCopyElement())
                return;

            var selectedElements = SelectedElements;
            if (selectedElements == null)
                return;
            var target = selectedElements.First();
            _copiedElement = target.SourceItem.CreateClone<PointRadiationElement>();
        }

        /// <summary>
        /// 要素ペースト が実行可能かを判定します。
        /// </summary>
        /// <returns></returns>
        private bool CanPasteElement()
        {
            // Something must have been copied, at least one row selected and no edit process
            // running.
            return _copiedElement != null
                && IsSelectedAnyElements(c => 0 < c, false)
                && !MarkingDataCondition.GetInstance().IsEditing;
        }

        /// <summary>
        /// 要素ペースト を実行します。
        /// </summary>
        private void PasteElement()
        {
            if (!CanPasteElement())
            {
                return;
            }

            // The copied content is written into a clone of every selected element, so a multiple
            // selection all receives the same values.
            UpdateElements(e => { _copiedElement.CopyTo(e); });
        }

        /// <summary>
        /// 一覧で選択されている項目数を判定します。
        /// </summary>
        /// <param name="predicate">判定する項目数の条件式</param>
        /// <param name="isEnabledOnly">有効な項目数のみを対象にする場合、true を指定する</param>
        /// <returns>
        /// <see langword="true" /> 指定した判定に受かる項目数。それ以外の場合は、<see langword="false" />。
        /// </returns>
        private bool IsSelectedAnyElements(Predicate<int> predicate, bool isEnabledOnly)
        {
            var selectedElements = SelectedElements;
            // While the collection is in an Update batch the count is not trusted and every
            // command is disabled.
            if (selectedElements == null || selectedElements.IsUpdating)
            {
                return false;
            }
            // Example: three rows selected, two enabled; with isEnabledOnly the count is 2, so the
            // edit predicate c == 1 fails and the delete predicate 0 < c passes.
            int count = isEnabledOnly
                ? selectedElements.Count(i => i?.SourceItem?.IsEnabled == true)
                : selectedElements.Count;
            // A null predicate accepts any count.
            return predicate == null || predicate(count);
        }

        /// <summary>
        /// 選択されている項目を更新します。
        /// </summary>
        /// <param name="action">対象に対して操作を実行する処理</param>
        private void UpdateElements(Action<PointRadiationElement> action)
        {
            var selectedElements = SelectedElements;
            if (selectedElements == null || action == null)
            {
                return;
            }
            // A snapshot is iterated, so changes to the live selection collection cannot disturb
            // the loop.
            var copyItems = selectedElements.ToArray();
            Dictionary<MarkingDataBase, MarkingDataBase> updatePairList
                = new Dictionary<MarkingDataBase, MarkingDataBase>();

            foreach (var i in copyItems)
            {
                var originalModel = i.SourceItem;
                // The action always runs on a clone; the original stays unchanged until
                // UpdateMarkingData applies the pair.
                var clonedModel = originalModel.CreateClone<PointRadiationElement>();
                action(clonedModel);
                // The dictionary is keyed by the original model, so two selected rows sharing one
                // model would make Add throw.
                updatePairList.Add(originalModel, clonedModel);
            }

            if (0 <= updatePairList.Count)
            {
                CommonFeatures.UpdateMarkingData(updatePairList, true, true, false);
            }
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="obj">対象となるデータ。引数 obj で指定するデータ型は、データソースにより異なります。</param>
        internal override void Initialize(object obj)
        {
            base.Initialize(obj);
            // TargetObject is read after base.Initialize; any other data type leaves the row list
            // unchanged.
            var model = TargetObject as PointRadiationObject;
            if (model == null)
            {
                return;
            }
            RefreshRows(model);
        }

        /// <summary>
        /// 表示状態に変更されてから呼び出されます。
        /// </summary>
        private void Activate()
        {
            // On activation the view is told to select the rows matching the current shared
            // selection.
            var items = FindRows(CommonFeatures.MarkingDataManager.SelectionInfo.SelectedPointRadElements);
            SelectRows(items);
        }

        /// <summary>
        /// イベントを購読します。
        /// </summary>
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            if (TargetObject != null)
            {
                // Both listeners are attached only when there is a target object.
                SubscribeSelectedElementsCollectionChangedEvent();
                SubscribeSelectedElementsChangedEvent();
            }
        }

        /// <summary>
        /// SelectedElements の CollectionChanged イベントを購読します。
        /// </summary>
        private void SubscribeSelectedElementsCollectionChangedEvent()
        {
            string tag = "SelectedElementsCollectionChanged";
            // Removing the tagged listener first makes repeated subscription replace the earlier
            // listener instead of adding another.
            RemoveTaggedDisposable(tag);
            var selectedElements = SelectedElements;
            if (selectedElements != null)
            {
                var subscriber = EventListenerFactory.CreateCollectionChangedEventListener(
                    selectedElements,
                    OnSelectedElementsCollectionChanged,
                    true);
                AddTaggedDisposable(tag, subscriber);
            }
        }

        /// <summary>
        /// LmCore.MarkingEdit.MarkingDataManager の SelectedElementsChanged イベントを購読します。
        /// </summary>
        private void SubscribeSelectedElementsChangedEvent()
        {
            var markingDataManager = CommonFeatures.MarkingDataManager;
            string tag = "MarkingDataManagerSelectedElementsChanged";
            RemoveTaggedDisposable(tag);
            // The shared selection is followed only when the manager edits as admin; otherwise no
            // listener is attached.
            if (markingDataManager != null && markingDataManager.IsEditAsAdmin)
            {
                var subscriber = EventListenerFactory.CreateSelectedPointRadiationElementsChangedEventListener(
                    markingDataManager,
                    OnSelectedPointRadiationElementsChanged);
                AddTaggedDisposable(tag, subscriber);
            }
        }

        /// <summary>
        /// SelectedElements の CollectionChanged イベント発生時に実行する処理です。
        /// </summary>
        private void OnSelectedElementsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var selectedElements = SelectedElements;
            if (selectedElements == null)
            {
                return;
            }
            // A view selection change is pushed into the shared selection.
            ResetSharedSelectedElements(selectedElements);
        }

        /// <summary>
        /// マーキングデータの編集処理が終了した時の処理です。
        /// </summary>
        protected override void OnMarkingDataManagerEndProcessInternal(object sender, EndProcessEventArgs e)
        {
            base.OnMarkingDataManagerEndProcessInternal(sender, e);

            if (e.Targets == null)
            {
                return;
            }
            // Targets other than point-radiation elements of this object are ignored.
            var targets = e.Targets.OfType<PointRadiationElement>().Where(s => s.Parent == TargetObject);
            UpdateRows(targets);
        }

        /// <summary>
        /// 情報一覧を更新します。
        /// </summary>
        private void RefreshRows(PointRadiationObject container)
        {
            // A new collection is filled in one Update batch, skipping null rows, and then
            // replaces Elements as a whole.
            var elements = new Navi.Utilities.DispatcherCollectionEx<PointRadiationElementRowInfo>();
            var infos = CreateRows(container);
            if (!infos.IsNullOrEmpty())
            {
                elements.Update(
                    (target) => { target.AddRange(infos.Where(r => r != null)); },
                    true
                    );
            }
            Elements = elements;
        }

        /// <summary>
        /// 新規に追加する項目 を作成します。
        /// </summary>
        private IEnumerable<PointRadiationElementRowInfo> CreateRows(PointRadiationObject container)
        {
            if (container == null)
            {
                return Enumerable.Empty<PointRadiationElementRowInfo>();
            }
            var infos = new List<PointRadiationElementRowInfo>();

            var sourceItems = container.Elements;
            foreach (var source in sourceItems)
            {
                // One row per model element, in the container's order.
                var info = new PointRadiationElementRowInfo(source);
                infos.Add(info);
            }

            return infos;
        }

        /// <summary>
        /// 一覧の内容を更新します。
        /// </summary>
        private void UpdateRows(IEnumerable<PointRadiationElement> settings)
        {
            if (settings.IsNullOrEmpty())
            {
                return;
            }

            var elements = Elements;
            if (elements == null)
                return;

            foreach (var setting in settings)
            {
                // Rows are matched by Index against the element ID; each matching row is refreshed
                // with the new model instance.
                var foundSettings = elements.Where(s => s.Index == setting.ID).ToArray();
                foreach (var s in foundSettings)
                {
                    s.RefreshContents(setting);
                }
            }
            var selectedElements = SelectedElements;
            if (selectedElements != null)
            {
                // Refreshed rows may now hold new model instances, so the shared selection is
                // rebuilt from the rows' current source items.
                ResetSharedSelectedElements(selectedElements);
            }
        }

        /// <summary>
        /// LmCore.MarkingEdit.MarkingDataManager の SelectedElementsChanged イベント発生時に実行する処理です。
        /// </summary>
        private void OnSelectedPointRadiationElementsChanged(object sender, EventArgs e)
        {
            // Same path as Activate: the shared selection is mapped to rows and sent to the view.
            var items = FindRows(CommonFeatures.MarkingDataManager.SelectionInfo.SelectedPointRadElements);
            SelectRows(items);
        }

        /// <summary>
        /// 指定した情報を持つ项目を選択します。
        /// </summary>
        private void SelectRows(IEnumerable<PointRadiationElementRowInfo> settings)
        {
            if (_isSelectionChangeActive)
            {
                return;
            }
            try
            {
                _isSelectionChangeActive = true;
                ICollection selelctedItems = null;
                // With nothing to select the message carries null instead of an empty array.
                if (!settings.IsNullOrEmpty())
                {
                    selelctedItems = settings.ToArray();
                }
                var message = new Livet.Messaging.GenericInteractionMessage<ICollection>(selelctedItems);
                // If the view's selection change reaches OnSelectedElementsCollectionChanged while
                // this message is handled, the set flag makes ResetSharedSelectedElements return,
                // so the shared selection is not rewritten from it.
                RaiseMessage("MK_SelectElements", message);
            }
            finally
            {
                _isSelectionChangeActive = false;
            }
        }

        /// <summary>
        /// 指定した情報を持つ項目を一覧から検索します。
        /// </summary>
        private IEnumerable<PointRadiationElementRowInfo> FindRows(IEnumerable<PointRadiationElement> sourceItems)
        {
            var elements = Elements;
            if (elements == null)
            {
                return Enumerable.Empty<PointRadiationElementRowInfo>();
            }
            // Only elements whose parent is this object are kept; each maps to the first row with
            // the same ID, and elements without a row are dropped.
            return (sourceItems ?? Enumerable.Empty<PointRadiationElement>())
                .Where(s => s.Parent == TargetObject)
                .Select(s => elements.FirstOrDefault(i => i.Index == s.ID))
                .Where(i => i != null)
                .ToArray();
        }

        /// <summary>
        /// 選択されている項目を元に、共有選択項目を更新します。
        /// </summary>
        private void ResetSharedSelectedElements(IEnumerable<PointRadiationElementRowInfo> selectItems)
        {
            if (_isSelectionChangeActive)
            {
                return;
            }
            try
            {
                _isSelectionChangeActive = true;
                selectItems = selectItems ?? Enumerable.Empty<PointRadiationElementRowInfo>();
                // Rows without a source item are left out of the shared selection.
                IEnumerable<PointRadiationElement> sourceItems = selectItems.Select(i => i.SourceItem).Where(e => e != null);
                // If ReInitialize raises the selection-changed event synchronously, SelectRows
                // sees the flag and returns, so the change is not sent back to the view.
                CommonFeatures.MarkingDataManager.SelectionInfo.ReInitialize(sourceItems);
            }
            finally
            {
                _isSelectionChangeActive = false;
            }
        }

        #endregion
    }
}
