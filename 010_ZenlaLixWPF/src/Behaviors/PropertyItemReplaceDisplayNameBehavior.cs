/*
 * Gives Xceed PropertyGrid items localized display names. On setup it borrows the Definitions of
 * the PropertyGridReplaceDisplayNameBehavior attached to the enclosing grid. It then walks the
 * item and its nested items, looking up the ResourceKey of each property's
 * LocalizedDisplayNameAttribute and writing any non-empty match to the CustomDisplayNameProperty
 * attached property. The walk runs once per setup.
 */
using System;
using System.Linq;

using Xceed.Wpf.Toolkit.PropertyGrid;
using Livet;
using Livet.Behaviors;
using LmCore.Utility;
using ZenlaLix.WPF.Utilities;
using ZenlaLix.WPF.AttachedProperties;
using Microsoft.Xaml.Behaviors;

namespace ZenlaLix.WPF.Behaviors
{
    public class PropertyItemReplaceDisplayNameBehavior :
        BehaviorBase<PropertyItemBase>
    {
        public PropertyItemReplaceDisplayNameBehavior()
            : base() { }

        /// <summary>
        /// Holds the definitions between OnSetup and ReplacePropertyDisplayName; the walk only
        /// starts when they are non-null and non-empty, so the lookup never runs against a missing
        /// set.
        /// </summary>
        private PropertyGridDisplayNameDefinitions Definitions
        { get; set; }

        protected override void OnSetup()
        {
            PropertyItemBase propertyItem = AssociatedObject;
            if (propertyItem == null) { return; }

            this.Definitions = this.GetParentDefinitions(propertyItem);
            if (this.Definitions == null || 0 >= this.Definitions.Count) { return; }

            // Only CustomPropertyItem exposes the descriptor and nested Properties that the walk
            // uses, so other item types keep their names.
            CustomPropertyItem customPropertyItem = propertyItem as CustomPropertyItem;
            if (customPropertyItem == null) { return; }

            this.ReplaceDisplayName(customPropertyItem, 0);

            return;
        }

        protected override void OnCleanup()
        {
            return;
        }

        /// <summary>
        /// Takes ParentElement when it is the grid itself and otherwise falls back to
        /// VisualTreeHelperEx.GetAncestorFromType. The first matching behavior on that grid
        /// supplies the definitions; null is returned when there is no grid or no such behavior.
        /// </summary>
        private PropertyGridDisplayNameDefinitions GetParentDefinitions(PropertyItemBase propertyItem)
        {
            if (propertyItem == null) { throw new ArgumentNullException("propertyItem"); }

            var propertyGrid = propertyItem.ParentElement as PropertyGrid;
            var parentPropertyGrid = propertyGrid ?? VisualTreeHelperEx.GetAncestorFromType<PropertyGrid>(propertyItem);
            if (parentPropertyGrid != null)
            {
                var behavior = Interaction.GetBehaviors(parentPropertyGrid).OfType<PropertyGridReplaceDisplayNameBehavior>().FirstOrDefault();
                if (behavior != null)
                {
                    return behavior.Definitions;
                }
            }

            return null;
        }

        /// <summary>
        /// Starting from OnSetup's 0, the root passes 1 to its children, they pass 2 and the
        /// grandchildren pass 3. That fourth level is renamed but then increments to 4 and returns,
        /// so the root and three nested levels are named.
        /// </summary>
        private void ReplaceDisplayName(CustomPropertyItem propertyItem, int nestCount = 0)
        {
            if (propertyItem == null) { throw new ArgumentNullException("propertyItem"); }

            this.ReplacePropertyDisplayName(propertyItem);

            if (propertyItem.Properties != null)
            {
                nestCount++;
                if (3 < nestCount)
                {
                    // 階層が深い場合は処理を行わない。
                    return;
                }

                foreach (var item in propertyItem.Properties.OfType<CustomPropertyItem>())
                {
                    if (item != null)
                    {
                        this.ReplaceDisplayName(item, nestCount);
                    }
                }
            }

            return;
        }

        private void ReplacePropertyDisplayName(CustomPropertyItem propertyItem)
        {
            if (propertyItem == null) { throw new ArgumentNullException("propertyItem"); }

            var descriptor = propertyItem.PropertyDescriptor;
            if (descriptor != null)
            {
                var attribute = CustomAttributeHelper.GetAttributeFrom<LocalizedDisplayNameAttribute>(descriptor);
                if (attribute != null)
                {
                    // A null or empty result keeps the existing name instead of blanking it.
                    var displayName = Definitions.FindDisplayName<PropertyDisplayNameDefinition>(attribute.ResourceKey);
                    if (!string.IsNullOrEmpty(displayName))
                    {
                        propertyItem.SetValue(PropertyGridProperties.CustomDisplayNameProperty, displayName);
                    }
                }
            }

            return;
        }
    }
}
