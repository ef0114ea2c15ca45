/*
 * Keeps a tree of 3D shape nodes, with object groups as their children, in step with the marking
 * data manager's current file and with a shared 3D selection object. Manager events are turned
 * into pending refresh flags. Those flags are applied when the manager reports end of processing,
 * and a full rebuild takes priority over content refreshes. Activation builds the tree, applies
 * the shape filter and restores the selection from the shared object. A bitmask of sync
 * operations, set through disposable regions, stops node selection and shared selection from
 * echoing into each other. The view is driven only through the "MK_SelectNodes" and
 * "MK_FilterTreeItems" messages. Drag and drop moves a group onto another shape node by committing
 * a clone of it.
 */
namespace Navi.ViewModels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using Conet;
	using LmCore;
	using LmCore.MarkingData;
	using LmCore.MarkingEdit;
	using LmCore.Utility;
	using Livet;
	using Livet.Messaging;
	using Navi.Utilities;

	/// <summary>
	/// Initialize creates SelectedNodes and the event subscriptions, so until it runs no manager or
	/// selection events reach this instance.
	/// </summary>
	public class ThreeDimensionalSettingEditorViewModel
		: ViewModelBase, ISupportContentActivation, ISupportContentDeactivation, IDragDropHandler, IPropertyEditHandler
	{
		#region Type declarations

		/// <summary>
		/// Static, so Activate and Deactivate of every instance of this editor queue behind one
		/// another, not just calls on the same instance.
		/// </summary>
		private static readonly AsyncLock _locker = new AsyncLock();

		/// <summary>
		/// Sets its flag on construction and clears it on Dispose, meant for a using block. A null
		/// target makes it a no-op. Flags are single bits, not counts, so an inner region of the
		/// same type clears the bit while the outer one is still open.
		/// </summary>
		private class SyncOperationRegion : IDisposable
		{
			private readonly ThreeDimensionalSettingEditorViewModel _target;
			private readonly SyncOperationType _type;

			public SyncOperationRegion(ThreeDimensionalSettingEditorViewModel target, SyncOperationType type)
			{
				_target = target;
				_type = type;

				_target?.SetSyncOperation(_type, true);
			}

			public void Dispose()
			{
				_target?.SetSyncOperation(_type, false);
			}
		}

		/// <summary>
		/// Refresh work collected by the event handlers and consumed once in
		/// OnDataManagerEndProcess. ReconfigureNodes makes the other bits irrelevant because the
		/// whole tree is rebuilt.
		/// </summary>
		[Flags]
		private enum RefreshOperationType : int
		{
			None = 0,
			ReconfigureNodes = 1,
			RefreshShapeNodeContents = 1 * 2,
			RefreshGroupNodeContents = 1 * 4,
			RefreshSelectedObjectContents = 1 * 8,
		}

		/// <summary>
		/// Records which synchronization is running. OnSelectNodesChanged and
		/// OnMarkingDataSelectionChanged do nothing while any bit is set.
		/// </summary>
		[Flags]
		private enum SyncOperationType : int
		{
			None = 0,
			Activation = 1,
			Deactivation = 1 * 2,
			NodesInitialization = 1 * 4,
			NodesReconfiguration = 1 * 8,
			NodesFiltering = 1 * 16,
			NodesSelectionBySharedItems = 1 * 32,
			SharedItemsSelectionByNodes = 1 * 64,
		}

		#endregion

		#region Fields

		/// <summary>
		/// Shared 3D selection that this editor both reads in Activate and
		/// OnMarkingDataSelectionChanged and writes in SetSelectionInfo.
		/// </summary>
		private readonly MarkingDataSelectionInfo3D _selectionInfo;
		private ICommand _activateCommand;
		private ICommand _deactivateCommand;
		private bool _isActivated;
		private ThreeDimensionalShapeNodeCollection _threeDimensionalSettingNodes;
		private ThreeDimensionalShapeNodeCollection _selectedNodes;
		private Func<IEnumerable, bool> _canSelectNodesFunc;
		private bool _hasShapeNodes;
		private Action _selectNodesChangedAction;
		/// <summary>
		/// True between the manager's start and end process events. HasError changes in that window
		/// are deferred as refresh flags instead of being refreshed immediately.
		/// </summary>
		private bool _isDataManagerProcessing;
		private RefreshOperationType _refreshOperationType;
		private SyncOperationType _syncOperationType;
		/// <summary>
		/// Ids to select after the next rebuild, each at most once, with a re-added id moved to the
		/// end. Shape candidates take priority over group candidates in ReconfigureNodes.
		/// </summary>
		private readonly List<int> _willSelectShapeNodeIdCandidates = new List<int>();
		private readonly List<int> _willSelectGroupNodeIdCandidates = new List<int>();
		/// <summary>
		/// Shape id to expanded state, handed to the node builder so that a rebuild keeps the
		/// user's expansion.
		/// </summary>
		private readonly IDictionary<int, bool> _isExpandedFlags = new Dictionary<int, bool>();

		#endregion

		#region Constructors

		public ThreeDimensionalSettingEditorViewModel(MarkingDataSelectionInfo3D selectionInfo)
		{
			_selectionInfo = selectionInfo;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets bits with OR and clears them with AND-NOT. For example, clearing 0b0010 from 0b0110
		/// leaves 0b0100.
		/// </summary>
		private void SetRefreshOperation(RefreshOperationType type, bool isOn)
		{
			if (isOn)
			{
				_refreshOperationType |= type;
			}
			else
			{
				_refreshOperationType &= ~type;
			}
		}

		private void SetSyncOperation(SyncOperationType type, bool isOn)
		{
			if (isOn)
			{
				_syncOperationType |= type;
			}
			else
			{
				_syncOperationType &= ~type;
			}
		}

		public ThreeDimensionalShapeNodeCollection ThreeDimensionalSettingNodes
		{
			get { return _threeDimensionalSettingNodes; }
			// The NodesInitialization region keeps the selection handlers quiet while the
			// collection is swapped. The callback given to SetPropertyValue abandons the
			// collection held in the field and nulls the field.
			private set
			{
				using (new SyncOperationRegion(this, SyncOperationType.NodesInitialization))
				{
					SetPropertyValue(
						value,
						ref _threeDimensionalSettingNodes,
						() =>
						{
							_threeDimensionalSettingNodes.Abandon(() => _threeDimensionalSettingNodes = null, true);
						},
						true);
				}
			}
		}

		public bool HasShapeNodes
		{
			get { return _hasShapeNodes; }
			private set { SetPropertyValue(value, ref _hasShapeNodes); }
		}

		public ThreeDimensionalShapeListEditItem SelectedObject
		{
			// Stored through the base class's GetChildren and SetChildren, not through a field of
			// this class.
			get { return GetChildren<ThreeDimensionalShapeListEditItem>(); }
			private set { SetChildren(value); }
		}

		public ThreeDimensionalShapeNodeCollection SelectedNodes
		{
			get { return _selectedNodes; }
			// Same pattern as ThreeDimensionalSettingNodes, but Abandon is called with false.
			private set { SetPropertyValue(value, ref _selectedNodes, () => _selectedNodes.Abandon(() => _selectedNodes = null, false), true); }
		}

		public Func<IEnumerable, bool> CanSelectNodesFunc
		{
			// Created lazily and cached, so every read returns the same delegate instance.
			get { return _canSelectNodesFunc ?? (_canSelectNodesFunc = CanSelectNodes); }
		}

		public Action SelectNodesChangedAction
		{
			get { return _selectNodesChangedAction ?? (_selectNodesChangedAction = OnSelectNodesChanged); }
		}

		/// <summary>
		/// SelectedNodes is created first, so later lookups find a collection. Each Subscribe call
		/// removes any earlier listener under its key, so a second Initialize replaces the
		/// subscriptions instead of doubling them.
		/// </summary>
		public void Initialize()
		{
			SelectedNodes = new ThreeDimensionalShapeNodeCollection();
			SubscribeMarkingDataSelectionChanged(_selectionInfo);
			InitializeIsExpandedFlags();

			var mgr = CommonFeatures.MarkingDataManager;
			SubscribeStartProcess(mgr);
			SubscribeEndProcess(mgr);
			SubscribeCurrentFileCollectionChanged(mgr);
			SubscribeCurrentFilePropertyChanged(mgr);
			SubscribeCurrentFileHasErrorChanged(mgr);
			SubscribeSelectedFilteringShapeIdChanged(mgr);
		}

		/// <summary>
		/// Every Subscribe method follows the same pattern. It drops the listener stored under its
		/// key, then adds a new one only when the source is non-null, so a null source leaves the
		/// event unsubscribed.
		/// </summary>
		private void SubscribeMarkingDataSelectionChanged(MarkingDataSelectionInfo3D selectionInfo)
		{
			const string KEY = "MarkingDataSelectionInfo3D_SelectionChanged";
			RemoveTaggedDisposable(KEY);
			if (selectionInfo != null)
			{
				var disposable = EventListenerFactory.CreateMarkingDataSelectionChangedEventListener(
					selectionInfo,
					OnMarkingDataSelectionChanged);
				AddTaggedDisposable(KEY, disposable);
			}
		}

		private void SubscribeStartProcess(MarkingDataManager mgr)
		{
			const string KEY = "DataManagerStartProcess";
			RemoveTaggedDisposable(KEY);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateStartProcessEventListener(mgr, OnDataManagerStartProcess);
				AddTaggedDisposable(KEY, disposable);
			}
		}

		private void SubscribeEndProcess(MarkingDataManager mgr)
		{
			const string KEY = "DataManagerEndProcess";
			RemoveTaggedDisposable(KEY);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateEndProcessEventListener(mgr, OnDataManagerEndProcess);
				AddTaggedDisposable(KEY, disposable);
			}
		}

		private void SubscribeCurrentFileCollectionChanged(MarkingDataManager mgr)
		{
			const string KEY = "DataManagerCurrentFileCollectionChanged";
			RemoveTaggedDisposable(KEY);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFileCollectionChangedEventListener(
					mgr,
					OnDataManagerCurrentFileCollectionChanged);
				AddTaggedDisposable(KEY, disposable);
			}
		}

		private void SubscribeCurrentFilePropertyChanged(MarkingDataManager mgr)
		{
			const string KEY = "DataManagerCurrentFilePropertyChanged";
			RemoveTaggedDisposable(KEY);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFilePropertyChangedEventListener(
					mgr,
					OnDataManagerCurrentFilePropertyChanged);
				AddTaggedDisposable(KEY, disposable);
			}
		}

		private void SubscribeCurrentFileHasErrorChanged(MarkingDataManager mgr)
		{
			const string KEY = "DataManagerCurrentFileHasErrorChanged";
			RemoveTaggedDisposable(KEY);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFileHasErrorChangedEventListener(
					mgr,
					OnDataManagerCurrentFileHasErrorChanged);
				AddTaggedDisposable(KEY, disposable);
			}
		}

		private void SubscribeSelectedFilteringShapeIdChanged(MarkingDataManager mgr)
		{
			const string KEY = "DataManagerSelectedFilteringShapeIdChanged";
			RemoveTaggedDisposable(KEY);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateSelectedFilteringShapeIdChangedEventListener(
					mgr,
					OnDataManagerSelectedFilteringShapeIdChanged);
				AddTaggedDisposable(KEY, disposable);
			}
		}

		/// <summary>
		/// Every known shape id, as returned by GetAllShapeIds(true), starts expanded. Clear comes
		/// first because Dictionary.Add throws on a key that already exists.
		/// </summary>
		private void InitializeIsExpandedFlags()
		{
			_isExpandedFlags.Clear();
			foreach (var id in ThreeDimensionalShape.GetAllShapeIds(true))
			{
				_isExpandedFlags.Add(id, true);
			}
		}

		/// <summary>
		/// Copies the current expansion of the top-level nodes into the flags just before a
		/// rebuild. Only ids that already have a key are updated, and the unassigned node maps to
		/// UnassignableId.
		/// </summary>
		private void UpdateIsExpandedFlagsByNodes()
		{
			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return;
			}

			{
				foreach (var node in nodes)
				{
					var shapeId = TryGetShapeId(node);
					if (shapeId.HasValue)
					{
						if (_isExpandedFlags.ContainsKey(shapeId.Value))
						{
							_isExpandedFlags[shapeId.Value] = node.IsExpanded;
						}
					}
				}
			}
		}

		private void OnDataManagerStartProcess(object sender, StartProcessEventArgs e)
		{
			_isDataManagerProcessing = true;
		}

		/// <summary>
		/// The processing flag is cleared first, even for ignorable updates. An ignorable update
		/// returns early and leaves the pending flags for the next end-process.
		/// </summary>
		private void OnDataManagerEndProcess(object sender, EndProcessEventArgs e)
		{
			_isDataManagerProcessing = false;
			if (e?.IsIgnorableUpdate() == true)
			{
				return;
			}

			try
			{
				if (_refreshOperationType.HasFlag(RefreshOperationType.ReconfigureNodes))
				{
					ReconfigureNodes();
				}
				else
				{
					var isRefreshShapeNodeContents = _refreshOperationType.HasFlag(RefreshOperationType.RefreshShapeNodeContents);
					var isRefreshGroupNodeContents = _refreshOperationType.HasFlag(RefreshOperationType.RefreshGroupNodeContents);
					// When both shape and group contents are pending, one pass refreshes each
					// group child and then its parent shape node. Top-level nodes whose Children
					// is null are skipped in that pass.
					if (isRefreshShapeNodeContents && isRefreshGroupNodeContents)
					{
						RefreshGroupNodeContents(true);
					}
					else if (isRefreshShapeNodeContents)
					{
						RefreshShapeNodeContents();
					}
					else if (isRefreshGroupNodeContents)
					{
						RefreshGroupNodeContents(false);
					}

					if (_refreshOperationType.HasFlag(RefreshOperationType.RefreshSelectedObjectContents))
					{
						SelectedObject?.RefreshDisplayContents();
					}
				}

				// Flags are reset both after success and before rethrowing, so a failing refresh
				// is not retried on the next end-process.
				_refreshOperationType = RefreshOperationType.None;
			}
			catch
			{
				_refreshOperationType = RefreshOperationType.None;
				throw;
			}
		}

		/// <summary>
		/// Rebuilds the tree from the current file and picks the new selection. With no current
		/// file, the selection is cleared and the candidate lists are kept.
		/// </summary>
		private void ReconfigureNodes()
		{
			using (new SyncOperationRegion(this, SyncOperationType.NodesReconfiguration))
			{
				var isRemoveSelection = true;
				var currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
				if (currentFile != null)
				{
					var builder = ThreeDimensionalShapeNodeBuilder.GetInstance();
					ThreeDimensionalSettingNodes = builder.BuildNodes(currentFile, _isExpandedFlags);
					HasShapeNodes = DetermineHasShapeNodes();

					IEnumerable<ThreeDimensionalShapeNode> willSelectNodes = null;
					// Shape candidates win. A single group candidate selects that group node.
					// Several group candidates select the shape nodes they belong to; for example,
					// new groups 7 and 9 both under shape 2 give shape ids {2} and select shape
					// node 2.
					if (0 < _willSelectShapeNodeIdCandidates.Count)
					{
						willSelectNodes = GetRelativeShapeNodes(_willSelectShapeNodeIdCandidates);
					}
					else if (1 == _willSelectGroupNodeIdCandidates.Count)
					{
						willSelectNodes = GetRelativeGroupNodes(_willSelectGroupNodeIdCandidates);
					}
					else if (1 < _willSelectGroupNodeIdCandidates.Count)
					{
						var relativeGroupNodes = GetRelativeGroupNodes(_willSelectGroupNodeIdCandidates);
						var relativeGroups = relativeGroupNodes.Select(n => n.Source).OfType<ObjectGroup>();
						var relativeShapeIds = relativeGroups.Select(g => g.RelatedThreeDimensionalShapeId).Distinct();
						willSelectNodes = GetRelativeShapeNodes(relativeShapeIds);
					}

					// Candidates are consumed by this rebuild whether or not any node matched
					// them.
					_willSelectShapeNodeIdCandidates.Clear();
					_willSelectGroupNodeIdCandidates.Clear();

					if (willSelectNodes != null)
					{
						isRemoveSelection = false;
						SelectNodes(willSelectNodes);

						var selectedSources = GetRelativeSources(SelectedNodes);
						SetSelectionInfo(selectedSources);
						SetSelectedObject(selectedSources, false);
					}
				}

				if (isRemoveSelection)
				{
					ClearSelectedNodes();
					SetSelectionInfo(null);
					SelectedObject = null;
				}
			}
		}

		/// <summary>
		/// Only the last node is sent, which keeps the single-node rule of CanSelectNodes. Lists
		/// from GetRelativeShapeNodes are in tree order, so for candidates 5 then 2 the later node
		/// in the tree is chosen, not shape 5. An empty input sends an empty list, and a null input
		/// throws.
		/// </summary>
		private void SelectNodes(IEnumerable<ThreeDimensionalShapeNode> willSelectNodes)
		{
			ThrowIf.Null(willSelectNodes, nameof(willSelectNodes));

			var selectedNodes = new List<ThreeDimensionalShapeNode>();
			if (0 < willSelectNodes.Count())
			{
				selectedNodes.Add(willSelectNodes.Last());
			}

			var message = new GenericInteractionMessage<ICollection>(selectedNodes);
			RaiseMessage("MK_SelectNodes", message);
		}

		private void ClearSelectedNodes()
		{
			// Sends null instead of an empty list to clear the view's selection.
			var message = new GenericInteractionMessage<ICollection>(null);
			RaiseMessage("MK_SelectNodes", message);
		}

		/// <summary>
		/// Refreshes top-level nodes only; group children are left alone.
		/// </summary>
		private void RefreshShapeNodeContents()
		{
			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return;
			}

			{
				foreach (var node in nodes)
				{
					node.RefreshDisplayContents();
				}
			}
		}

		private void RefreshGroupNodeContents(bool includeShapeNode)
		{
			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return;
			}

			{
				foreach (var node in nodes)
				{
					var children = node.Children;
					if (children != null)
					{
						foreach (var child in children)
						{
							child.RefreshDisplayContents();
						}

						if (includeShapeNode)
						{
							node.RefreshDisplayContents();
						}
					}
				}
			}
		}

		/// <summary>
		/// Adding groups or shapes schedules a rebuild and queues their ids for selection. Removing
		/// them only schedules a rebuild. Replace, Move and Reset are ignored.
		/// </summary>
		private void OnDataManagerCurrentFileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				{
					if (e.NewItems != null)
					{
						var newGroups = e.NewItems.OfType<ObjectGroup>();
						if (!newGroups.IsNullOrEmpty())
						{
							SetRefreshOperation(RefreshOperationType.ReconfigureNodes, true);
							foreach (var newGroupId in newGroups.Select(g => g.ID).Distinct())
							{
								_willSelectGroupNodeIdCandidates.RemoveAll(i => i == newGroupId);
								_willSelectGroupNodeIdCandidates.Add(newGroupId);
							}
						}

						var newShapes = e.NewItems.OfType<ThreeDimensionalShape>();
						if (!newShapes.IsNullOrEmpty())
						{
							SetRefreshOperation(RefreshOperationType.ReconfigureNodes, true);
							foreach (var newShapeId in newShapes.Select(s => s.ID).Distinct())
							{
								_willSelectShapeNodeIdCandidates.RemoveAll(i => i == newShapeId);
								_willSelectShapeNodeIdCandidates.Add(newShapeId);
							}
						}

						// This check is also true when a rebuild was already pending from an
						// earlier event. Expansion is snapshotted before any new shape is forced
						// open, so the new shapes end up expanded.
						if (_refreshOperationType.HasFlag(RefreshOperationType.ReconfigureNodes))
						{
							UpdateIsExpandedFlagsByNodes();

							if (newShapes != null)
							{
								foreach (var shape in newShapes)
								{
									_isExpandedFlags[shape.ID] = true;
								}
							}
						}
					}
				}
				break;

				case NotifyCollectionChangedAction.Remove:
				{
					if (e.OldItems != null)
					{
						var removedGroups = e.OldItems.OfType<ObjectGroup>();
						if (!removedGroups.IsNullOrEmpty())
						{
							SetRefreshOperation(RefreshOperationType.ReconfigureNodes, true);
						}

						var removedShapes = e.OldItems.OfType<ThreeDimensionalShape>();
						if (!removedShapes.IsNullOrEmpty())
						{
							SetRefreshOperation(RefreshOperationType.ReconfigureNodes, true);
						}

						if (_refreshOperationType.HasFlag(RefreshOperationType.ReconfigureNodes))
						{
							UpdateIsExpandedFlagsByNodes();
						}
					}
				}
				break;

				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Move:
				case NotifyCollectionChangedAction.Reset:
				default:
					break;
			}
		}

		/// <summary>
		/// A group moved to another shape, or a shape whose ID changed, needs a rebuild, so the
		/// target shape is expanded and the node is queued for selection. Other watched properties
		/// only need a content refresh. ShapeType also refreshes the edit item because its display
		/// depends on the shape.
		/// </summary>
		private void OnDataManagerCurrentFilePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var group = sender as ObjectGroup;
			var shape = sender as ThreeDimensionalShape;
			if ((group != null) && (e.PropertyName == nameof(ObjectGroup.RelatedThreeDimensionalShapeId)))
			{
				SetRefreshOperation(RefreshOperationType.ReconfigureNodes, true);
				UpdateIsExpandedFlagsByNodes();

				var newShapeId = group.RelatedThreeDimensionalShapeId;
				_isExpandedFlags[newShapeId] = true;

				var groupId = group.ID;
				_willSelectGroupNodeIdCandidates.RemoveAll(i => i == groupId);
				_willSelectGroupNodeIdCandidates.Add(groupId);
			}
			else if ((shape != null) && (e.PropertyName == nameof(ThreeDimensionalShape.ID)))
			{
				SetRefreshOperation(RefreshOperationType.ReconfigureNodes, true);
				UpdateIsExpandedFlagsByNodes();

				var newShapeId = shape.ID;
				_isExpandedFlags[newShapeId] = true;

				_willSelectShapeNodeIdCandidates.RemoveAll(i => i == newShapeId);
				_willSelectShapeNodeIdCandidates.Add(newShapeId);
			}
			else if (group != null)
			{
				if (e.PropertyName == nameof(ObjectGroup.Name))
				{
					SetRefreshOperation(RefreshOperationType.RefreshGroupNodeContents, true);
				}
				else if (e.PropertyName == nameof(ObjectGroup.IsMarkable))
				{
					SetRefreshOperation(RefreshOperationType.RefreshGroupNodeContents, true);
				}
				else if (e.PropertyName == nameof(ObjectGroup.ID))
				{
					SetRefreshOperation(RefreshOperationType.RefreshGroupNodeContents, true);
				}
			}
			else if (shape != null)
			{
				if (e.PropertyName == nameof(ThreeDimensionalShape.ShapeType))
				{
					SetRefreshOperation(RefreshOperationType.RefreshShapeNodeContents, true);
					SetRefreshOperation(RefreshOperationType.RefreshSelectedObjectContents, true);
				}
				else if (e.PropertyName == nameof(ThreeDimensionalShape.Name))
				{
					SetRefreshOperation(RefreshOperationType.RefreshShapeNodeContents, true);
				}
			}
		}

		private void OnDataManagerCurrentFileHasErrorChanged(object sender, EventArgs e)
		{
			// A marking object is traced to its parent group. Outside processing, the group node
			// is refreshed before its parent shape node.
			if ((sender is ObjectGroup) || (sender is MarkingObjectBase))
			{
				if (_isDataManagerProcessing)
				{
					SetRefreshOperation(RefreshOperationType.RefreshGroupNodeContents, true);
					SetRefreshOperation(RefreshOperationType.RefreshShapeNodeContents, true);
				}
				else
				{
					int? groupId = null;
					if (sender is ObjectGroup group)
					{
						groupId = group.ID;
					}
					else if (sender is MarkingObjectBase markingObject)
					{
						groupId = markingObject.GetParent<ObjectGroup>()?.ID;
					}

					if (groupId.HasValue)
					{
						var groupTuple = GetRelativeGroupNode(groupId.Value);
						var groupParentNode = groupTuple?.Item1;
						var groupChildNode = groupTuple?.Item2;
						groupChildNode?.RefreshDisplayContents();
						groupParentNode?.RefreshDisplayContents();
					}
				}
			}

			// A shape refresh outside processing touches only its own top-level node, found by ID.
			if (sender is ThreeDimensionalShape shape)
			{
				if (_isDataManagerProcessing)
				{
					SetRefreshOperation(RefreshOperationType.RefreshShapeNodeContents, true);
				}
				else
				{
					var node = GetRelativeShapeNode(shape.ID);
					node?.RefreshDisplayContents();
				}
			}
		}

		/// <summary>
		/// Applies the manager's filter and keeps only the selected nodes that still match it. The
		/// selection is snapshotted before FilterNodes raises its message, so the candidates
		/// reflect the selection before filtering. Passing checkEquality true keeps the existing
		/// edit item when the sources did not change.
		/// </summary>
		private void OnDataManagerSelectedFilteringShapeIdChanged(object sender, EventArgs e)
		{
			using (new SyncOperationRegion(this, SyncOperationType.NodesFiltering))
			{
				var selectedFilteringShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
				var selectedNodes = SelectedNodes?.ToArray();

				FilterNodes(selectedFilteringShapeId);

				var willSelectNodes = FindSelectShapeNodeCandidate(selectedFilteringShapeId, selectedNodes);
				if (willSelectNodes != null)
				{
					SelectNodes(willSelectNodes);
				}

				var selectedSources = GetRelativeSources(SelectedNodes);
				SetSelectionInfo(selectedSources);
				SetSelectedObject(selectedSources, true);
			}
		}

		/// <summary>
		/// Returns null when there is no tree or it holds only the unassigned node. With no filter,
		/// every previously selected node is kept. With filter 4, a selected group node related to
		/// shape 4 is kept and shape node 3 is dropped, which may leave an empty list.
		/// </summary>
		private IEnumerable<ThreeDimensionalShapeNode> FindSelectShapeNodeCandidate(int? selectedId, IEnumerable<ThreeDimensionalShapeNode> selectedNodes)
		{
			if (!HasShapeNodes)
			{
				return null;
			}

			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return null;
			}

			var willSelectNodes = new List<ThreeDimensionalShapeNode>();
			if (!selectedId.HasValue)
			{
				if ((selectedNodes != null) && (0 < selectedNodes.Count()))
				{
					willSelectNodes.AddRange(selectedNodes);
				}
			}
			else
			{
				if ((selectedNodes != null) && (0 < selectedNodes.Count()))
				{
					foreach (var selectedNode in selectedNodes)
					{
						var shapeId = TryGetShapeId(selectedNode);
						if (shapeId.HasValue && (shapeId.Value == selectedId.Value))
						{
							willSelectNodes.Add(selectedNode);
						}

					}
				}
			}

			return willSelectNodes;
		}

		/// <summary>
		/// A null id sends a null predicate. With filter 4, the predicate accepts shape node 4 and
		/// any group node related to 4, and rejects the unassigned node and anything that is not a
		/// ThreeDimensionalShapeNode.
		/// </summary>
		private void FilterNodes(int? selectedId)
		{
			Predicate<object> filterPredicate = null;
			if (selectedId.HasValue)
			{
				filterPredicate = x =>
				{
					if (!(x is ThreeDimensionalShapeNode node))
					{
						return false;
					}

					if (node.IsUnassignedNode)
					{
						return false;
					}

					var shapeId = TryGetShapeId(node);
					if (shapeId.HasValue && (shapeId.Value == selectedId.Value))
					{
						return true;
					}

					return false;
				};
			}

			var message = new GenericInteractionMessage<Predicate<object>>(filterPredicate);
			RaiseMessage("MK_FilterTreeItems", message);
		}

		/// <summary>
		/// Allows null or at most one ThreeDimensionalShapeNode. Items of other types are not
		/// counted.
		/// </summary>
		private bool CanSelectNodes(IEnumerable parameter)
		{
			if (parameter != null)
			{
				var nodes = parameter.OfType<ThreeDimensionalShapeNode>();
				if (1 < nodes.Count())
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Ignored when not activated or during any sync operation, so selections made by
		/// SelectNodes do not come back here. checkEquality false always replaces the edit item.
		/// </summary>
		private void OnSelectNodesChanged()
		{
			if (!IsActivated)
			{
				return;
			}

			if (_syncOperationType != 0)
			{
				return;
			}

			using (new SyncOperationRegion(this, SyncOperationType.SharedItemsSelectionByNodes))
			{
				var selectedSources = GetRelativeSources(SelectedNodes);
				SetSelectionInfo(selectedSources);
				SetSelectedObject(selectedSources, false);
			}
		}

		/// <summary>
		/// Returns empty while the collection IsUpdating, so a half-updated selection is never
		/// published. ToArray fixes the result so it does not change with the collection.
		/// </summary>
		private IEnumerable<object> GetRelativeSources(ThreeDimensionalShapeNodeCollection nodes)
		{
			if ((nodes == null) || nodes.IsUpdating)
			{
				return Enumerable.Empty<object>();
			}

			return nodes.Select(n => n.Source).ToArray();
		}

		/// <summary>
		/// Null or empty sources give a null edit item. If building or comparing throws, the new
		/// item is disposed before rethrowing. The assignment stays outside the try so that
		/// SelectedObject is only replaced after the new item has been built and compared.
		/// </summary>
		private void SetSelectedObject(IEnumerable<object> sources, bool checkEquality = true)
		{
			ThreeDimensionalShapeListEditItem selectedObject = null;
			try
			{
				if ((sources != null) && (0 < sources.Count()))
				{
					selectedObject = new ThreeDimensionalShapeListEditItem();
					selectedObject.Initialize(sources);
				}

				if (checkEquality && ThreeDimensionalShapeListEditItem.Compare(SelectedObject, selectedObject))
				{
					return;
				}
			}
			catch
			{
				selectedObject?.Dispose();
				throw;
			}

			SelectedObject = selectedObject;
		}

		/// <summary>
		/// Reacts only to this editor's own selection object. When it holds no shapes or groups, or
		/// a different object raised the event, the node selection, the shared selection and the
		/// edit item are all cleared.
		/// </summary>
		private void OnMarkingDataSelectionChanged(object sender, EventArgs e)
		{
			if (!IsActivated)
			{
				return;
			}

			if (_syncOperationType != 0)
			{
				return;
			}

			using (new SyncOperationRegion(this, SyncOperationType.NodesSelectionBySharedItems))
			{
				var isRemoveSelection = true;
				if ((sender is MarkingDataSelectionInfo3D senderData) && (senderData == _selectionInfo))
				{
					var willSelectNodes = FindSelectShapeNodeCandidate(senderData);
					if (willSelectNodes != null)
					{
						isRemoveSelection = false;
						SelectNodes(willSelectNodes);

						var selectedSources = GetRelativeSources(SelectedNodes);
						SetSelectionInfo(selectedSources);
						SetSelectedObject(selectedSources, false);
					}
				}

				if (isRemoveSelection)
				{
					ClearSelectedNodes();
					SetSelectionInfo(null);
					SelectedObject = null;
				}
			}
		}

		/// <summary>
		/// Shapes take precedence. Groups are used only when no shape is selected, and the group
		/// lookup stops at the first shape node that has matches.
		/// </summary>
		private IEnumerable<ThreeDimensionalShapeNode> FindSelectShapeNodeCandidate(MarkingDataSelectionInfo3D selectionInfo)
		{
			IEnumerable<ThreeDimensionalShapeNode> willSelectNodes = null;
			if (selectionInfo != null)
			{
				var shapes = selectionInfo.SelectedShapes ?? Enumerable.Empty<ThreeDimensionalShape>();
				var groups = selectionInfo.SelectedGroups ?? Enumerable.Empty<ObjectGroup>();
				if (0 < shapes.Count())
				{
					var shapeIds = shapes.Select(s => s.ID).Distinct();
					willSelectNodes = GetRelativeShapeNodes(shapeIds);
				}
				else if (0 < groups.Count())
				{
					var groupIds = groups.Select(g => g.ID).Distinct();
					willSelectNodes = GetRelativeGroupNodes(groupIds);
				}
			}

			return willSelectNodes;
		}

		/// <summary>
		/// Null sources publish Select(null, null), which is how the shared selection is cleared.
		/// </summary>
		private void SetSelectionInfo(IEnumerable<object> sources)
		{
			IEnumerable<ThreeDimensionalShape> shapes = null;
			IEnumerable<ObjectGroup> groups = null;
			if (sources != null)
			{
				shapes = sources.OfType<ThreeDimensionalShape>().ToArray(); // 外部から参照される為、キャッシュを作っておく
				groups = sources.OfType<ObjectGroup>().ToArray(); // 外部から参照される為、キャッシュを作っておく
			}

			_selectionInfo.Select(shapes, groups);
		}

		public ICommand ActivateCommand
		{
			get { return CreateRelayCommand(ref _activateCommand, (p) => Activate()); }
		}

		/// <summary>
		/// The selection handlers check this before reacting. Deactivate clears it before waiting
		/// for the lock.
		/// </summary>
		public bool IsActivated
		{
			get { return _isActivated; }
			set { _isActivated = value; }
		}

		/// <summary>
		/// Runs under the shared lock, so it cannot interleave with Deactivate. The filter is
		/// applied before the selection is restored from the shared object. When nothing matches,
		/// the existing selection is left as it is instead of being cleared.
		/// </summary>
		private async void Activate()
		{
			using (await _locker.LockAsync())
			{
				using (new SyncOperationRegion(this, SyncOperationType.Activation))
				{
					var currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
					var builder = ThreeDimensionalShapeNodeBuilder.GetInstance();
					ThreeDimensionalSettingNodes = builder.BuildNodes(currentFile, _isExpandedFlags);
					HasShapeNodes = DetermineHasShapeNodes();

					var selectedFilteringShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
					FilterNodes(selectedFilteringShapeId);

					IEnumerable<ThreeDimensionalShapeNode> willSelectNodes = null;
					if (_selectionInfo != null)
					{
						willSelectNodes = FindSelectShapeNodeCandidate(_selectionInfo);
					}

					if (willSelectNodes != null)
					{
						SelectNodes(willSelectNodes);

						var selectedSources = GetRelativeSources(SelectedNodes);
						SetSelectionInfo(selectedSources);
						SetSelectedObject(selectedSources, false);
					}
				}
			}
		}

		public ICommand DeactivateCommand
		{
			get { return CreateRelayCommand(ref _deactivateCommand, (p) => Deactivate()); }
		}

		private async void Deactivate()
		{
			// Set before awaiting the lock, so selection events arriving during the wait are
			// already ignored.
			IsActivated = false;
			using (await _locker.LockAsync())
			{
				using (new SyncOperationRegion(this, SyncOperationType.Deactivation))
				{
					ThreeDimensionalSettingNodes = null;
					HasShapeNodes = false;
					SetSelectionInfo(null);
					SelectedObject = null;
				}
			}
		}
		#endregion

		#region IDragDropHandler

		/// <summary>
		/// Only group nodes that are in the current tree can be dragged, and only when
		/// CommonFeatures.CanEditByAdmin is true.
		/// </summary>
		bool IDragDropHandler.CanStartDrag(object data)
		{
			var node = GetRelativeNode(data as ThreeDimensionalShapeNode);
			if (node == null)
			{
				return false;
			}

			if (!(node.Source is ObjectGroup))
			{
				return false;
			}

			if (!CommonFeatures.CanEditByAdmin)
			{
				return false;
			}

			return true;
		}

		void IDragDropHandler.DragCancelled()
		{
		}

		void IDragDropHandler.DragDropCompleted(DragDropEffects effects)
		{
		}

		bool IDragDropHandler.DragDropFailed(Exception exception)
		{
			return default(bool);
		}

		/// <summary>
		/// Only Move is accepted, and both nodes must be found in the current tree.
		/// </summary>
		bool IDragDropHandler.CanDrop(object dragData, object dropData, DropDestination dropDestination, DropMode dropMode)
		{
			if (DropMode.Move != dropMode)
			{
				return false;
			}

			var dragNode = GetRelativeNode(dragData as ThreeDimensionalShapeNode);
			var dropNode = GetRelativeNode(dropData as ThreeDimensionalShapeNode);
			if ((dragNode == null) || (dropNode == null))
			{
				return false;
			}

			if (!CommonFeatures.CanEditByAdmin)
			{
				return false;
			}

			var canDrop = false;
			switch (dropDestination)
			{
				case DropDestination.DropBefore:
				case DropDestination.DropAfter:
					break;
				case DropDestination.DropOnto:
					// Only a drop onto a node can reassign a group. Before and after
					// positions are refused.
					canDrop = CanDropMoveOnto(dragNode, dropNode);
					break;
				default:
					break;
			}

			return canDrop;
		}

		/// <summary>
		/// Re-runs CanDrop because the tree or the edit permission may have changed since the drag
		/// started.
		/// </summary>
		void IDragDropHandler.Drop(object dragData, object dropData, DropDestination dropDestination, DropMode dropMode)
		{
			if (!(this as IDragDropHandler).CanDrop(dragData, dropData, dropDestination, dropMode))
			{
				return;
			}

			var dragNode = GetRelativeNode(dragData as ThreeDimensionalShapeNode);
			var dropNode = GetRelativeNode(dropData as ThreeDimensionalShapeNode);
			if ((dragNode == null) || (dropNode == null))
			{
				return;
			}

			switch (dropDestination)
			{
				case DropDestination.DropBefore:
				case DropDestination.DropAfter:
					break;
				case DropDestination.DropOnto:
					if (CanDropMoveOnto(dragNode, dropNode))
					{
						DropMoveOnto(dragNode, dropNode);
					}
					break;
				default:
					break;
			}
		}

		void IDragDropHandler.Dropped()
		{
		}

		/// <summary>
		/// The dragged node must be a group, and the target must be a top-level shape node or the
		/// unassigned node with a different shape id. For example, a group of shape 3 dropped on
		/// shape node 3 is refused. Dropped on the unassigned node it is allowed, unless the group
		/// is already unassigned.
		/// </summary>
		private bool CanDropMoveOnto(ThreeDimensionalShapeNode dragNode, ThreeDimensionalShapeNode dropNode)
		{
			ThrowIf.Null(dragNode, nameof(dragNode));
			ThrowIf.Null(dropNode, nameof(dropNode));

			if (!(dragNode.Source is ObjectGroup dragGroup))
			{
				return false;
			}

			if (!IsShapeNodeOrUnassignedNode(dropNode))
			{
				return false;
			}

			var isCanDrop = false;
			var dropPlateId = TryGetShapeId(dropNode);
			if (dropPlateId.HasValue)
			{
				var dragPlateId = dragGroup.RelatedThreeDimensionalShapeId;
				if (dragPlateId != dropPlateId.Value)
				{
					isCanDrop = true;
				}
			}

			return isCanDrop;
		}

		/// <summary>
		/// Does nothing while MarkingDataCondition reports editing. The change goes through a clone
		/// with the new shape id, handed to UpdateMarkingData as an old-to-new mapping, instead of
		/// changing the group directly.
		/// </summary>
		private void DropMoveOnto(ThreeDimensionalShapeNode dragNode, ThreeDimensionalShapeNode dropNode)
		{
			ThrowIf.Null(dragNode, nameof(dragNode));
			ThrowIf.Null(dropNode, nameof(dropNode));

			var condition = MarkingDataCondition.GetInstance();
			if (condition.IsEditing)
			{
				return;
			}

			if (!(dragNode.Source is ObjectGroup dragGroup))
			{
				return;
			}

			if (!IsShapeNodeOrUnassignedNode(dropNode))
			{
				return;
			}

			var dropShapeId = TryGetShapeId(dropNode);
			if (dropShapeId.HasValue)
			{
				var dragShapeId = dragGroup.RelatedThreeDimensionalShapeId;
				if (dropShapeId.HasValue)
				{
					if (dragShapeId != dropShapeId.Value)
					{
						var group = dragGroup.CreateClone<ObjectGroup>();
						group.RelatedThreeDimensionalShapeId = dropShapeId.Value;

						var dictionary = new Dictionary<MarkingDataBase, MarkingDataBase>
						{
							{ dragGroup, group },
						};

						CommonFeatures.UpdateMarkingData(dictionary, true, true, false);
					}
				}
			}
		}

		#endregion

		#region IPropertyEditHandler

		/// <summary>
		/// Unwraps a NameFilteredObject so that edits reach the wrapped instance.
		/// </summary>
		object IPropertyEditHandler.GetTargetInstance(object target)
		{
			var ret = target;
			if (target is NameFilteredObject nameFilteredObject)
			{
				ret = nameFilteredObject.ReferencedObject;
			}

			return ret;
		}

		/// <summary>
		/// Only the current edit item's display object, unwrapped the same way as in
		/// GetTargetInstance, is editable, and only while MarkingDataCondition is not editing.
		/// </summary>
		bool IPropertyEditHandler.CanEditProperty(object target)
		{
			var selectedObject = SelectedObject;
			if (selectedObject != null)
			{
				var displayObject = selectedObject.DisplayObject;
				if (displayObject is NameFilteredObject nameFilteredObject)
				{
					displayObject = nameFilteredObject.ReferencedObject;
				}

				var isContained = (target == displayObject);
				return isContained && !MarkingDataCondition.GetInstance().IsEditing;
			}

			return false;
		}

		void IPropertyEditHandler.CommitPropertyValue(object target, System.ComponentModel.PropertyDescriptor descriptor, object newValue, bool enableRefresh)
		{
		}

		void IPropertyEditHandler.CommitPropertyValues(object target, IEnumerable<Tuple<System.ComponentModel.PropertyDescriptor, object>> newValues, bool enableRefresh)
		{
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Contains checks the top-level collection only, so group child nodes always return false.
		/// </summary>
		private bool IsShapeNodeOrUnassignedNode(ThreeDimensionalShapeNode node)
		{
			ThrowIf.Null(node, nameof(node));

			if (ThreeDimensionalSettingNodes?.Contains(node) == true)
			{
				if (node.IsUnassignedNode)
				{
					return true;
				}
				else if (node.Source is ThreeDimensionalShape)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Maps a node to the shape it represents: UnassignableId for the unassigned node, a
		/// shape's own ID, or a group's related shape id. Any other source gives null.
		/// </summary>
		private int? TryGetShapeId(ThreeDimensionalShapeNode node)
		{
			ThrowIf.Null(node, nameof(node));

			if (node.IsUnassignedNode)
			{
				return ThreeDimensionalShape.UnassignableId;
			}

			var source = node.Source;
			if (source is ThreeDimensionalShape shape)
			{
				return shape.ID;
			}
			else if (source is ObjectGroup group)
			{
				return group.RelatedThreeDimensionalShapeId;
			}

			return null;
		}

		/// <summary>
		/// Depth-first search for a node equal to the given one, so a node that is not in the
		/// current tree yields null.
		/// </summary>
		private ThreeDimensionalShapeNode GetRelativeNode(ThreeDimensionalShapeNode targetNode)
		{
			if (targetNode == null)
			{
				return null;
			}

			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return null;
			}

			ThreeDimensionalShapeNode ret = null;
			foreach (var node in nodes)
			{
				var selected = GetRelativeNodeRecursive(node, targetNode);
				if (selected != null)
				{
					ret = selected;
					break;
				}
			}

			return ret;
		}

		private ThreeDimensionalShapeNode GetRelativeNodeRecursive(ThreeDimensionalShapeNode parentNode, ThreeDimensionalShapeNode targetNode)
		{
			if ((parentNode != null) && (targetNode != null))
			{
				if (parentNode == targetNode)
				{
					return parentNode;
				}

				var children = parentNode.Children;
				if (children == null)
				{
					return null;
				}

				for (var i = 0; i < children.Count; i++)
				{
					var selected = GetRelativeNodeRecursive(children[i], targetNode);
					if (selected != null)
					{
						return selected;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Searches top-level nodes only. UnassignableId maps to the unassigned node.
		/// </summary>
		private ThreeDimensionalShapeNode GetRelativeShapeNode(int targetId)
		{
			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return null;
			}

			if (ThreeDimensionalShape.UnassignableId == targetId)
			{
				return nodes.FirstOrDefault(n => n.IsUnassignedNode);
			}

			foreach (var node in nodes)
			{
				if (node.Source is ThreeDimensionalShape shape && (shape.ID == targetId))
				{
					return node;
				}
			}

			return null;
		}

		/// <summary>
		/// The unassigned node, when requested, comes first, followed by the shape nodes in tree
		/// order, whatever the order of targetIds.
		/// </summary>
		private IEnumerable<ThreeDimensionalShapeNode> GetRelativeShapeNodes(IEnumerable<int> targetIds)
		{
			if (targetIds == null)
			{
				return Enumerable.Empty<ThreeDimensionalShapeNode>();
			}

			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return Enumerable.Empty<ThreeDimensionalShapeNode>();
			}

			var ret = new List<ThreeDimensionalShapeNode>();
			if (targetIds.Contains(ThreeDimensionalShape.UnassignableId))
			{
				var selected = nodes.FirstOrDefault(n => n.IsUnassignedNode);
				if (selected != null)
				{
					ret.Add(selected);
				}
			}

			foreach (var node in nodes)
			{
				if (node.Source is ThreeDimensionalShape shape && targetIds.Contains(shape.ID))
				{
					ret.Add(node);
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns the parent shape node and the group node for the first group with that id, or
		/// null.
		/// </summary>
		private Tuple<ThreeDimensionalShapeNode, ThreeDimensionalShapeNode> GetRelativeGroupNode(int targetId)
		{
			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return null;
			}

			foreach (var node in nodes)
			{
				var children = node.Children;
				if (children != null)
				{
					foreach (var child in children)
					{
						if (child.Source is ObjectGroup group && (group.ID == targetId))
						{
							return Tuple.Create(node, child);
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Stops after the first top-level node that yields any match. With group 7 under shape 2
		/// and group 9 under shape 3, only group 7's node is returned.
		/// </summary>
		private IEnumerable<ThreeDimensionalShapeNode> GetRelativeGroupNodes(IEnumerable<int> targetIds)
		{
			if (targetIds == null)
			{
				return Enumerable.Empty<ThreeDimensionalShapeNode>();
			}

			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return Enumerable.Empty<ThreeDimensionalShapeNode>();
			}
			var ret = new List<ThreeDimensionalShapeNode>();

			foreach (var node in nodes)
			{
				var children = node.Children;
				if (children != null)
				{
					foreach (var child in children)
					{
						if (child.Source is ObjectGroup group && (targetIds.Contains(group.ID)))
						{
							ret.Add(child);
						}
					}

					if (0 < ret.Count)
					{
						break;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// True when any top-level node is not the unassigned node, that is, when at least one real
		/// shape node exists.
		/// </summary>
		private bool DetermineHasShapeNodes()
		{
			var nodes = ThreeDimensionalSettingNodes;
			if (nodes == null)
			{
				return false;
			}

			foreach (var node in nodes)
			{
				if (!node.IsUnassignedNode)
				{
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
