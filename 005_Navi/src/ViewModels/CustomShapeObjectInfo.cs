/*
 * Backs a list of the elements inside one custom shape object. It builds one row per element,
 * keeps the rows' selection in step with the selection held by the marking data manager, and
 * offers edit, delete, copy and paste commands on the selected rows. Every data change is sent to
 * CommonFeatures.ReplaceMarkingData as a list of (old, new) pairs, and the rows are refreshed when
 * the manager reports the end of a process. Selection flows both ways, and a shared flag stops the
 * two directions from feeding each other.
 */
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class CustomShapeObjectInfo : MarkingObjectInfo
    {
        #region Fields

        private ICommand _editElementCommand;
        private ICommand _deleteElementCommand;
        private ICommand _copyElementCommand;
        private ICommand _pasteElementCommand;
        /// <summary>
        /// One row per element of the target shape, matched to elements by comparing a row's Index
        /// with an element's ID.
        /// </summary>
        private DispatcherCollectionEx<CustomShapeElementRowInfo> _elements;
        /// <summary>
        /// Rows the view reports as selected; changes to this collection are written back to the
        /// manager's SelectionInfo.
        /// </summary>
        private DispatcherCollectionEx<CustomShapeElementRowInfo> _selectedElements;
        private CustomShapeElementRowInfo _activeElement;
        /// <summary>
        /// Held after Copy and reused by every later Paste until another Copy replaces it.
        /// </summary>
        private CustomShapeElement _copiedElement;

        /// <summary>
        /// Re-entrancy guard shared by SelectRows and ResetSharedSelectedElements. It is set only
        /// while one of them runs, so a selection change it causes synchronously is not sent back
        /// the other way.
        /// </summary>
        private bool _isSelectionChangeActive = false;

        #endregion Fields

        #region Constructors

        public CustomShapeObjectInfo()
        {
            Elements = new DispatcherCollectionEx<CustomShapeElementRowInfo>();
            SelectedElements = new DispatcherCollectionEx<CustomShapeElementRowInfo>();
        }

        #endregion Constructors

        #region Properties

        public CustomShapeElementRowInfo ActiveElement
        {
            get { return _activeElement; }
            set
            {
                SetPropertyValue(value, ref _activeElement);
            }
        }

        public DispatcherCollectionEx<CustomShapeElementRowInfo> Elements
        {
            get { return _elements; }
            private set
            {
                // The callback passed with the new value calls Abandon on the collection in the
                // field, with an action that nulls the field; the flag given to Abandon is true
                // here and false for SelectedElements.
                SetPropertyValue(value, ref _elements, () =>
                {
                    _elements.Abandon(() => _elements = null, true);
                }, true);
            }
        }

        public DispatcherCollectionEx<CustomShapeElementRowInfo> SelectedElements
        {
            get { return _selectedElements; }
            private set
            {
                SetPropertyValue(value, ref _selectedElements, () =>
                {
                    _selectedElements.Abandon(() => _selectedElements = null, false);
                }, true);
            }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Edit and Copy need exactly one selected row, Delete needs at least one selected row with
        /// an enabled element, and Paste needs a copied element plus at least one selected row; all
        /// except Copy are refused while the manager condition reports editing.
        /// </summary>
        public ICommand EditElementCommand
        {
            get
            {
                return CreateRelayCommand(ref _editElementCommand,
                    p => EditElement(),
                    p => CanEditElement());
            }
        }

        public ICommand DeleteElementCommand
        {
            get
            {
                return CreateRelayCommand(ref _deleteElementCommand,
                    p => DeleteElement(),
                    p => CanDeleteElement());
            }
        }

        public ICommand CopyElementCommand
        {
            get
            {
                return CreateRelayCommand(ref _copyElementCommand, p => CopyElement(),
                    p => CanCopyElement());
            }
        }

        public ICommand PasteElementCommand
        {
            get
            {
                return CreateRelayCommand(ref _pasteElementCommand,
                    p => PasteElement(),
                    p => CanPasteElement());
            }
        }

        #endregion Commands

        #region Create Processes and Functions

        /// <summary>
        /// The editor uses this to ask whether it may apply changes; it answers true only while no
        /// marking edit is in progress.
        /// </summary>
        internal static Func<bool> CreateCanUpdateActionForElementEditor()
        {
            return new Func<bool>(() =>
            {
                return (false == MarkingDataCondition.GetInstance().IsEditing);
            });
        }

        /// <summary>
        /// Builds the editor's apply step. A null edit info is ignored; otherwise the editor's
        /// SourceItem replaces targetElement as a single (old, new) pair.
        /// </summary>
        internal static Action<CustomShapeElementEditInfo> CreateUpdateActionForElementEditor(CustomShapeElement targetElement)
        {
            return new Action<CustomShapeElementEditInfo>(editInfo =>
            {
                if (editInfo != null)
                {
                    var cloneItem = editInfo.SourceItem;
                    var replaceItems = new List<Tuple<MarkingDataBase, MarkingDataBase>>()
                    {
                        Tuple.Create<MarkingDataBase, MarkingDataBase>(targetElement, cloneItem),
                    };
                    CommonFeatures.ReplaceMarkingData(replaceItems);
                }
            });
        }

        #endregion Create Processes and Functions

        #region Commad Processes and Functions

        private bool CanEditElement()
        {
            // Counts every selected row, enabled or not, so exactly one must be selected.
            return IsSelectedAnyElements(c => 1 == c, false)
                && !MarkingDataCondition.GetInstance().IsEditing;
        }

        private void EditElement()
        {
            if (false == CanEditElement())
            {
                return;
            }
            var items = SelectedElements;
            if (items == null)
            {
                return;
            }
            // CanEditElement has already confirmed exactly one row, so First is that row.
            var targetElement = items.First().SourceItem;
            var canUpdateAction = CreateCanUpdateActionForElementEditor();
            var updateAction = CreateUpdateActionForElementEditor(targetElement);
            // The using block disposes the editor as soon as RaiseMessage returns, so the view's
            // handling of MK_ShowCustomShapeElementEditor has to finish with it inside that call.
            using (var editor = new CustomShapeElementEditorViewModel())
            {
                editor.Initialize(targetElement, updateAction, canUpdateAction);
                GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(editor);
                RaiseMessage("MK_ShowCustomShapeElementEditor", message);
            }
        }

        private bool CanDeleteElement()
        {
            // Deletion is offered when at least one selected row has an enabled element, but
            // DeleteElements replaces every selected row, enabled or not.
            return IsSelectedAnyElements(c => 0 < c, true)
                && !MarkingDataCondition.GetInstance().IsEditing;
        }

        private void DeleteElement()
        {
            if (false == CanDeleteElement())
            {
                return;
            }
            DeleteElements();
        }

        private bool CanCopyElement()
        {
            return IsSelectedAnyElements(c => 1 == c, false);
        }

        private void CopyElement()
        {
            if (false == CanCopyElement())
            {
                return;
            }
            var items = SelectedElements;
            if (items == null)
            {
                return;
            }
            var item = items.First();

            // The clone's concrete type follows ShapeType; any type other than Circle or Arc is
            // cloned as a LineElement.
            switch (item.SourceItem.ShapeType)
            {
                case CustomShapeType.Circle:
                    _copiedElement = item.SourceItem.CreateClone<CircleElement>();
                    break;
                case CustomShapeType.Arc:
                    _copiedElement = item.SourceItem.CreateClone<ArcElement>();
                    break;
                case CustomShapeType.Line:
                default:
                    _copiedElement = item.SourceItem.CreateClone<LineElement>();
                    break;
            }

            _ = CanCopyElement();
        }

        private bool CanPasteElement()
        {
            return (null != _copiedElement)
                && IsSelectedAnyElements(c => 0 < c, false)
                && !MarkingDataCondition.GetInstance().IsEditing;
        }

        private void PasteElement()
        {
            if (false == CanPasteElement())
            {
                return;
            }
            var items = SelectedElements;
            if (items == null)
            {
                return;
            }
            // Takes a snapshot so the loop runs over a fixed array even if the selection changes
            // while items are being replaced.
            var selectItems = items.ToArray();

            var replaceItems = new List<Tuple<MarkingDataBase, MarkingDataBase>>();

            foreach (var item in selectItems)
            {
                var sourceElement = item.SourceItem;
                // Each target gets its own clone carrying the target's ID. For example, copying a
                // circle and pasting onto rows with IDs 3 and 4 yields two separate circles with
                // IDs 3 and 4, which take those elements' places.
                var updateElement = _copiedElement.CreateClone<CustomShapeElement>();
                int id = sourceElement.ID;
                updateElement.ID = id;
                replaceItems.Add(new Tuple<MarkingDataBase, MarkingDataBase>(sourceElement, updateElement));
            }
            if (0 < replaceItems.Count)
            {
                CommonFeatures.ReplaceMarkingData(replaceItems);
            }
        }

        #endregion Processes and Functions

        /// <summary>
        /// Returns false while the selection is missing or in the middle of an Update. Otherwise it
        /// passes the count to the predicate, or returns true when there is no predicate. For
        /// example, with three rows selected and one enabled, Delete's check (enabled only, c &gt;
        /// 0) sees 1 and passes, while Edit's check (all, c == 1) sees 3 and fails.
        /// </summary>
        bool IsSelectedAnyElements(Predicate<int> predicate, bool isEnabledOnly)
        {
            var items = SelectedElements;
            if ((items == null) || items.IsUpdating)
            {
                return false;
            }

            int count = isEnabledOnly
                ? items.Count(i => i?.SourceItem?.IsEnabled == true)
                : items.Count();

            if (predicate != null)
            {
                return predicate(count);
            }
            return true;
        }

        #region Show Processes and Functions

        internal override void Initialize(object obj)
        {
            // Rows are built before the manager's selection is looked up, because FindRows
            // searches Elements.
            base.Initialize(obj);
            if (TargetObject is CustomShapeObject customShapeObject)
            {
                RefreshRows(customShapeObject);

                var selectCustomShapeElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
                var selectItems = FindRows(selectCustomShapeElements);
                SelectRows(selectItems);
            }
        }

        internal void ResetRows(IEnumerable<CustomShapeElementRowInfo> selectItems)
        {
            // A null argument is treated as an empty selection, which clears the collection.
            selectItems = selectItems ?? Enumerable.Empty<CustomShapeElementRowInfo>();
            var selectedElements = SelectedElements;
            if (selectedElements == null)
            {
                return;
            }
            selectedElements.Update(target =>
            {
                // Count() enumerates selectItems once here and ReInitialize enumerates it again,
                // so a lazy sequence is evaluated twice.
                if (selectItems.Count() == 0)
                {
                    target.Clear();
                }
                else
                {
                    target.ReInitialize(selectItems);
                }
            }, false);
        }

        /// <summary>
        /// Pushes a selection to the view as an MK_SelectElements message. It returns at once when
        /// called while ResetSharedSelectedElements is writing the selection to the manager.
        /// </summary>
        private void SelectRows(IEnumerable<CustomShapeElementRowInfo> settings)
        {
            if (_isSelectionChangeActive)
            {
                return;
            }
            try
            {
                _isSelectionChangeActive = true;

                // When the selection is empty, the message carries null rather than an empty
                // array.
                ICollection selectItems = null;
                if (false == settings.IsNullOrEmpty())
                {
                    selectItems = settings.ToArray();
                }

                GenericInteractionMessage<ICollection> message = new GenericInteractionMessage<ICollection>(selectItems);
                RaiseMessage("MK_SelectElements", message);
            }
            finally
            {
                _isSelectionChangeActive = false;
            }
        }

        /// <summary>
        /// Drops elements that belong to another shape and elements with no row whose Index equals
        /// their ID. For example, selected IDs 2 and 5 of this shape plus one element of another
        /// object give at most the rows with Index 2 and 5. The query is lazy and holds the
        /// Elements collection read here.
        /// </summary>
        private IEnumerable<CustomShapeElementRowInfo> FindRows(IEnumerable<CustomShapeElement> sourceItems)
        {
            var elements = Elements;
            if (elements == null)
            {
                return Enumerable.Empty<CustomShapeElementRowInfo>();
            }

            var found = (sourceItems ?? Enumerable.Empty<CustomShapeElement>())
                .Where(s => s.Parent == TargetObject)
                .Select(s => elements.FirstOrDefault(i => (i.Index == s.ID)))
                .Where(i => i != null);

            return found;
        }

        #endregion Show Processes and Functions

        #region Events

        /// <summary>
        /// Selection listeners are attached only when a target object is set.
        /// </summary>
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            if (TargetObject != null)
            {
                SubscribeSelectedElementsCollectionChangedEvent();
                SubscribeSelectedElementsChangedEvent();
            }
        }

        private void SubscribeSelectedElementsCollectionChangedEvent()
        {
            string taggedKey = "SelectedCustomShapeElementsCollectionChanged";
            // Removing the tagged listener first means a repeated subscription replaces the
            // earlier listener instead of adding a second one.
            RemoveTaggedDisposable(taggedKey);

            var selectItems = SelectedElements;
            if (selectItems != null)
            {
                var disposable = selectItems.CreateCollectionChangedEventListener(OnSelectedElementsCollectionChanged, true);
                AddTaggedDisposable(taggedKey, disposable);
            }
        }

        private void SubscribeSelectedElementsChangedEvent()
        {
            var manager = CommonFeatures.MarkingDataManager;

            string taggedKey = "MarkingDataManagerSelectedCustomShapeElementsChanged";
            RemoveTaggedDisposable(taggedKey);

            // Manager selection changes are followed only when the manager reports IsEditAsAdmin;
            // otherwise the tagged listener stays removed.
            if (manager?.IsEditAsAdmin == true)
            {
                var disposable = manager.CreateSelectedCustomShapeElementsChangedEventListener(OnSelectedCustomShapeElementsChanged);
                AddTaggedDisposable(taggedKey, disposable);
            }
        }

        /// <summary>
        /// Any change to the view's selection replaces the manager's selection with the elements
        /// behind the selected rows.
        /// </summary>
        private void OnSelectedElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var selectedItems = SelectedElements;
            if (selectedItems == null)
            {
                return;
            }
            ResetSharedSelectedElements(selectedItems);
        }

        /// <summary>
        /// After the manager finishes a process, such as a replace, only the targets that are
        /// elements of this shape update their rows.
        /// </summary>
        protected override void OnMarkingDataManagerEndProcessInternal(object sender, EndProcessEventArgs e)
        {
            base.OnMarkingDataManagerEndProcessInternal(sender, e);

            if (e.Targets == null)
            {
                return;
            }
            var replacedItems = e.Targets.OfType<CustomShapeElement>().Where(s => s.Parent == TargetObject);
            UpdateRows(replacedItems);
        }

        /// <summary>
        /// Each matching row refreshes its contents from the new element. The current selection is
        /// then written back to the manager, so the manager holds the replaced element objects
        /// rather than the old ones.
        /// </summary>
        private void UpdateRows(IEnumerable<CustomShapeElement> settings)
        {
            if (false == settings.IsNullOrEmpty())
            {
                var selectedElements = Elements;
                if (selectedElements == null)
                {
                    return;
                }
                foreach (var setting in settings)
                {
                    var updateItems = selectedElements.Where(s => s.Index == setting.ID);
                    foreach (var update in updateItems)
                    {
                        update.RefreshContents(setting);
                    }
                }

                var selectItems = SelectedElements;
                if (selectItems != null)
                {
                    ResetSharedSelectedElements(selectItems);
                }
            }
        }
        private void ResetSharedSelectedElements(IEnumerable<CustomShapeElementRowInfo> selectItems)
        {
            // Skips when SelectRows is already running, so selecting rows on the manager's behalf
            // does not write that same selection back to it.
            if (_isSelectionChangeActive)
            {
                return;
            }
            try
            {
                _isSelectionChangeActive = true;

                selectItems = selectItems ?? Enumerable.Empty<CustomShapeElementRowInfo>();
                // Rows without a SourceItem are left out of the manager's selection.
                var selectedDatas = selectItems.Select(i => i.SourceItem).Where(e => e != null);
                var selectionInfo = CommonFeatures.MarkingDataManager.SelectionInfo;
                selectionInfo.ReInitialize(selectedDatas);
            }
            finally
            {
                _isSelectionChangeActive = false;
            }
        }

        private void RefreshRows(CustomShapeObject container)
        {
            // A new collection is filled and then swapped into Elements, so the previous
            // collection is replaced as a whole instead of being edited.
            var newElements = new DispatcherCollectionEx<CustomShapeElementRowInfo>();
            var elements = CreateRows(container);
            if (false == elements.IsNullOrEmpty())
            {
                newElements.Update(target =>
                {
                    target.AddRange(elements.Where(r => r != null));
                }, true);
            }
            Elements = newElements;
        }

        /// <summary>
        /// Creates rows in the order of the container's elements; a null container gives no rows.
        /// </summary>
        private IEnumerable<CustomShapeElementRowInfo> CreateRows(CustomShapeObject container)
        {
            if (container == null)
            {
                return Enumerable.Empty<CustomShapeElementRowInfo>();
            }

            var rows = new List<CustomShapeElementRowInfo>();

            var items = container.Elements;
            foreach (var item in items)
            {
                var row = new CustomShapeElementRowInfo(item);
                rows.Add(row);
            }
            return rows;
        }

        private void DeleteElements()
        {
            if (false == CanDeleteElement())
            {
                return;
            }
            var items = SelectedElements;
            if (items == null)
            {
                return;
            }
            var selectItems = items.ToArray();

            var replaceItems = new List<Tuple<MarkingDataBase, MarkingDataBase>>();

            foreach (var item in selectItems)
            {
                var sourceElement = item.SourceItem;
                // Deleting replaces each selected element with a new LineElement that has the same
                // parent and ID, so the element's slot and ID remain.
                var updateElement = new LineElement(sourceElement.Parent)
                {
                    ID = sourceElement.ID
                };
                replaceItems.Add(new Tuple<MarkingDataBase, MarkingDataBase>(sourceElement, updateElement));
            }
            if (0 < replaceItems.Count)
            {
                CommonFeatures.ReplaceMarkingData(replaceItems);
            }
        }

        /// <summary>
        /// Applies the manager's new selection to the view through the same lookup that Initialize
        /// uses.
        /// </summary>
        private void OnSelectedCustomShapeElementsChanged(object sender, EventArgs e)
        {
            var selectCustomShapeElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
            var selectItems = FindRows(selectCustomShapeElements);
            SelectRows(selectItems);
        }

        #endregion Events
    }
}
