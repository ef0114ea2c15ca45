/*
 * Replaces the title a PropertyGrid shows for its selected object with a name from Definitions.
 * The SelectedObjectType is read for a LocalizedDisplayNameAttribute, its ResourceKey is looked up
 * among the type display name definitions, and a non-empty result goes to the grid's attached
 * CustomTitle property. This runs at setup for an object already selected, then on each
 * SelectedObjectChanged. PropertyGroupReplaceDisplayNameBehavior reads Definitions from this
 * behavior to rename categories.
 */
using System;
using System.Linq;
using System.Windows;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.Behaviors
{
	public class PropertyGridReplaceDisplayNameBehavior : BehaviorBase<PropertyGrid>
	{
		public static readonly DependencyProperty DefinitionsProperty =
			DependencyProperty.Register("Definitions", typeof(Utilities.PropertyGridDisplayNameDefinitions), typeof(PropertyGridReplaceDisplayNameBehavior),
			new PropertyMetadata(null));

		public Utilities.PropertyGridDisplayNameDefinitions Definitions
		{
			get { return (Utilities.PropertyGridDisplayNameDefinitions)GetValue(DefinitionsProperty); }
			set { SetValue(DefinitionsProperty, value); }
		}

		protected override void OnSetup()
		{
			var grid = AssociatedObject;
			// Definitions is read only here and has no change callback. When it is null or empty
			// at setup, no listener is added and a later value has no effect.
			if ((null == grid) || (null == Definitions) || (0 >= Definitions.Count))
			{
				return;
			}

			if (null != grid.SelectedObject)
			{
				ReplaceDisplayName(grid);
			}
			SubscribeSelectedObjectChangedEvent(grid);
		}

		protected override void OnCleanup()
		{
			RemoveAllTaggedDisposables();
		}

		private void SubscribeSelectedObjectChangedEvent(PropertyGrid grid)
		{
			ThrowIf.Null(grid, "grid");

			var key = "AssociatedObject_SelectedObjectChanged";
			RemoveTaggedDisposable(key);
			var disposable = new LivetWeakEventListener<RoutedPropertyChangedEventHandler<object>, RoutedPropertyChangedEventArgs<object>>(
				(h) => new RoutedPropertyChangedEventHandler<object>(h.Invoke),
				(h) => grid.SelectedObjectChanged += h,
				(h) => grid.SelectedObjectChanged -= h,
				OnSelectedObjectChanged);
			AddTaggedDisposable(key, disposable);
		}

		private void OnSelectedObjectChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Changes raised before the grid is loaded, or to a null selection, are skipped.
			if ((sender is PropertyGrid grid) && grid.IsLoaded && (null != grid.SelectedObject))
			{
				ReplaceDisplayName(grid);
			}
		}

		private void ReplaceDisplayName(PropertyGrid grid)
		{
			if (null == grid)
			{
				throw new ArgumentNullException("grid");
			}

			ReplaceTypeDisplayName(grid);
		}

		private void ReplaceTypeDisplayName(PropertyGrid grid)
		{
			if (null == grid)
			{
				throw new ArgumentNullException("grid");
			}

			var type = grid.SelectedObjectType;
			if (null != type)
			{
				var loctypename = CustomAttributeHelper.GetAttributeFrom<LocalizedDisplayNameAttribute>(type);
				if (null != loctypename)
				{
					var customTitle = Definitions.FindDisplayName<Utilities.TypeDisplayNameDefinition>(loctypename.ResourceKey);
					// When no name is found, the attached title is left as it was, including a
					// title set for a previously selected type.
					if (!string.IsNullOrEmpty(customTitle))
					{
						grid.SetValue(AttachedProperties.PropertyGridProperties.CustomTitleProperty, customTitle);
					}
				}
			}
		}
	}
}
