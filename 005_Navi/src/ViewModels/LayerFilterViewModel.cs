/*
 * Builds and drives a combo box that filters by shape. The list starts with an "all shapes" entry
 * whose ShapeId is -1, followed by one entry for each shape in the current marking file, sorted by
 * ShapeId. Initialize builds the list and subscribes to its property changes; each change passes
 * the selected item's ShapeId (null if nothing is selected) to SelectedChangedAction. Refresh
 * re-reads the type and name from each item's shape. SelectByShapeId picks the matching item or
 * falls back to the first one. GetAllowable decides from the view mode and the general setting.
 */
using System;
using System.ComponentModel;
using System.Linq;
using LmCore;
using Livet.EventListeners;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using Navi.Utilities;

namespace Navi.ViewModels
{
	public class LayerFilterItem : ObservableObject
	{
		private readonly ThreeDimensionalShape? _shape;
		private Object? _iconKey;
		private Int32 _shapeId = -1;
		private String _displayIndex = String.Empty;
		private String _displayName = String.Empty;
		private String? _excerptedText = String.Empty;

		private LayerFilterItem(ThreeDimensionalShape? shape) => _shape = shape;

		/// <summary>
		/// This entry has no shape, so RefreshDisplayContents leaves it unchanged. Its ID of -1
		/// sorts it before any shape with a higher ID.
		/// </summary>
		internal static LayerFilterItem Create()
		{
			var item = new LayerFilterItem(null);
			try
			{
				item.IconKey = null;
				item.ShapeId = -1;
				item.DisplayIndex = String.Empty;
				item.DisplayName = Resources.RES_AllThreeDimShapes;
				item.ExcerptedText = String.Empty;
			}
			catch
			{
				item.Dispose();
				throw;
			}
			return item;
		}
		internal static LayerFilterItem Create(ThreeDimensionalShape shape)
		{
			var item = new LayerFilterItem(shape);
			try
			{
				// A null shape leaves the item at its field defaults: ShapeId -1 and empty index
				// and name.
				if(shape is not null)
				{
					var shapeId = shape.ID;
					var shapeType = shape.ShapeType;
					item.IconKey = shapeType;
					item.ShapeId = shapeId;
					item.DisplayIndex = shapeId.ToString();
					item.DisplayName = EnumHelper.GetDisplayName(shapeType);
					item.ExcerptedText = shape.Name;
				}
			}
			catch
			{
				item.Dispose();
				throw;
			}
			return item;
		}

		internal void RefreshDisplayContents()
		{
			var shape = _shape;
			if(shape is not null)
			{
				var shapeType = shape.ShapeType;
				IconKey = shapeType;
				DisplayName = EnumHelper.GetDisplayName(shapeType);
				ExcerptedText = shape.Name;
			}
		}

		public Object? IconKey { get => _iconKey; private set => SetPropertyValue(value, ref _iconKey); }
		public Int32 ShapeId { get => _shapeId; private set => SetPropertyValue(value, ref _shapeId); }
		public String DisplayIndex { get => _displayIndex; private set => SetPropertyValue(value, ref _displayIndex); }
		public String DisplayName { get => _displayName; private set => SetPropertyValue(value, ref _displayName); }
		public String? ExcerptedText { get => _excerptedText; private set => SetPropertyValue(value, ref _excerptedText); }
	}

	public class LayerFilterViewModel : ViewModelBase
	{
		public LayerFilterViewModel()
		{
		}

		public ComboBoxInfo<LayerFilterItem>? FilterItems { get => GetChildren<ComboBoxInfo<LayerFilterItem>>(); private set => SetChildren(value); }
		internal Action<Int32?>? SelectedChangedAction { private get; set; }

		internal void Initialize(Int32? defaultId)
		{
			var filterItems = CreateFilterItems(defaultId);
			// The previous listener, stored under the same tag, is removed before the new list is
			// hooked. This keeps only one list wired to SelectedChangedAction.
			SubscribeFilterItemsPropertyChanged(filterItems);
			FilterItems = filterItems;
		}

		internal void Refresh()
		{
			var items = FilterItems?.ItemsSource?.OfType<LayerFilterItem>();
			if(items is null)
			{
				return;
			}
			foreach(var item in items)
			{
				item.RefreshDisplayContents();
			}
		}

		internal void SelectByShapeId(Int32? shapeId)
		{
			var items = FilterItems?.ItemsSource?.OfType<LayerFilterItem>();
			var target = items?.FirstOrDefault(i => i.ShapeId == shapeId);
			// This requires Initialize to have run first, because FilterItems is dereferenced. A
			// null or unknown ID selects the first item of the sorted list.
			FilterItems!.SelectedItem = target ?? items?.FirstOrDefault();
		}

		private void SubscribeFilterItemsPropertyChanged(ComboBoxInfo<LayerFilterItem>? items)
		{
			const String key = nameof(FilterItems) + "_" + nameof(PropertyChanged);
			RemoveTaggedDisposable(key);
			if(items is not null)
			{
				var disposable = EventListenerFactory.CreatePropertyChangedEventListener(items, FilterItems_PropertyChanged);
				AddTaggedDisposable(key, disposable);
			}
		}

		private void FilterItems_PropertyChanged(Object? sender, PropertyChangedEventArgs e)
		{
			var items = FilterItems;
			if(items is not null)
			{
				// Any property change on the ComboBoxInfo triggers this, not only a change of
				// selection.
				SelectedChangedAction?.Invoke(items.SelectedItem?.ShapeId);
			}
		}

		private ComboBoxInfo<LayerFilterItem> CreateFilterItems(Int32? selectedShapeId)
		{
			var list = new System.Collections.Generic.List<LayerFilterItem>();
			var def = LayerFilterItem.Create();
			list.Add(def);

			var markingFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
			if(markingFile is not null)
			{
				var shapes = markingFile.FindShapes();
				foreach(var shape in shapes)
				{
					var item = LayerFilterItem.Create(shape);
					// When two items share a ShapeId, the one added last is kept, so the sort
					// below sees unique IDs.
					var count = list.RemoveAll(i => i.ShapeId == item.ShapeId);
					list.Add(item);
				}
			}
			if(0 < list.Count)
			{
				list.Sort((x, y) => x.ShapeId.CompareTo(y.ShapeId));
			}
			var selectedItem = default(LayerFilterItem);
			if(selectedShapeId.HasValue)
			{
				// If selectedShapeId is 5 and no shape has ID 5, this yields null and the default
				// entry is selected instead.
				selectedItem = list.FirstOrDefault(i => i.ShapeId == selectedShapeId);
			}
			return new ComboBoxInfo<LayerFilterItem>
			{
				ItemsSource = list,
				SelectedItem = selectedItem ?? def,
			};
		}

		internal static Boolean GetAllowable(Boolean is3dViewMode, GeneralSetting? general)
		{
			// Filtering is always allowed in 3D view mode. Otherwise it follows general.Is3DMode,
			// which is treated as false when general is null.
			if(is3dViewMode)
			{
				return true;
			}
			var is3dMarking = general?.Is3DMode ?? false;
			if(!is3dMarking)
			{
				return false;
			}
			return true;
		}
	}
}
