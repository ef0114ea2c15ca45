/*
 * Renames the category header of one PropertyGrid group, using the Definitions of the
 * PropertyGridReplaceDisplayNameBehavior on the enclosing grid. At setup, the GroupItem's
 * ancestors are searched for a PropertyGrid, and its behavior supplies the definitions. The
 * category name found for the group's first CustomPropertyItem is written to the attached
 * CustomCategory property. The work is done once with no listeners, so OnCleanup has nothing to
 * release.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using LmCore.Utility;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.Behaviors
{
	public class PropertyGroupReplaceDisplayNameBehavior : BehaviorBase<GroupItem>
	{
		/// <summary>
		/// Borrowed from the grid's behavior at setup. It stays null when no grid or behavior is
		/// found, and then no renaming is tried.
		/// </summary>
		private Utilities.PropertyGridDisplayNameDefinitions Definitions { get; set; } = null;

		protected override void OnSetup()
		{
			var groupItem = AssociatedObject;
			if (null == groupItem)
			{
				return;
			}

			Definitions = GetParentDefinitions(groupItem);
			if ((null == Definitions) || (0 >= Definitions.Count))
			{
				return;
			}

			ReplaceDisplayName(groupItem);
		}

		protected override void OnCleanup()
		{
		}

		private Utilities.PropertyGridDisplayNameDefinitions GetParentDefinitions(GroupItem groupItem)
		{
			if (null == groupItem)
			{
				throw new ArgumentNullException("groupItem");
			}

			var parentGrid = Utilities.VisualTreeHelperEx.GetAncestorFromType<PropertyGrid>(groupItem);
			if (null != parentGrid)
			{
				// Only the first behavior of that type on the grid is used.
				var parentBhv = Interaction.GetBehaviors(parentGrid)
                    .OfType<PropertyGridReplaceDisplayNameBehavior>().FirstOrDefault();
				if(null != parentBhv)
				{
					return parentBhv.Definitions;
				}
			}
			return null;
		}

		private void ReplaceDisplayName(GroupItem groupItem)
		{
			if (null == groupItem)
			{
				throw new ArgumentNullException("groupItem");
			}

			if (!(groupItem.Content is System.Windows.Data.CollectionViewGroup cvGroup))
			{
				return;
			}

			ReplaceCategoryDisplayName(groupItem, cvGroup);
		}

		private void ReplaceCategoryDisplayName(GroupItem groupItem, System.Windows.Data.CollectionViewGroup cvGroup)
		{
			if (null == groupItem)
			{
				throw new ArgumentNullException("groupItem");
			}
			if (null == cvGroup)
			{
				throw new ArgumentNullException("cvGroup");
			}

			// Only the first item of type CustomPropertyItem is consulted. An empty group, a
			// missing descriptor or a missing LocalizedCategoryNameAttribute leaves the header
			// unchanged.
			if ((0 < cvGroup.ItemCount) &&
                cvGroup.Items.OfType<CustomPropertyItem>().FirstOrDefault() is CustomPropertyItem item)
            {
                var descriptor = item.PropertyDescriptor;
                if (descriptor == null) { return; }

                var locatt = CustomAttributeHelper.GetAttributeFrom<LocalizedCategoryNameAttribute>(descriptor);
                if (locatt == null) { return; }

                var customName = Definitions.FindDisplayName<Utilities.CategoryDisplayNameDefinition>(locatt.ResourceKey);
                if (!string.IsNullOrEmpty(customName))
                {
                    groupItem.SetValue(AttachedProperties.PropertyGridProperties.CustomCategoryProperty, customName);
                }
            }
		}
	}
}
