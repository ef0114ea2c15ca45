/*
 * Sets which properties of a marking object appear in a property grid. This depends on whether its
 * enclosing ObjectGroup can be marked and, for platform-compatible objects, on that group's
 * compatibility type. Each recognised property gets a DynamicDisplayDescriptor with a computed
 * visibility. Any other property, and any value that is not a MarkingObjectBase, gets null, which
 * SortedPropertyConverter.GetProperties leaves out of the grid.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// MarkingObjectBase型のコンバーターです。
    /// </summary>
    internal class MarkingObjectBaseConveter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var obj = value as LmCore.MarkingData.MarkingObjectBase;

            // Captures obj, so it is only called after the null check below; with no parent group
            // the object counts as editable.
            bool isEditableGroup()
            {
                if (obj.GetParent<LmCore.MarkingData.ObjectGroup>() is LmCore.MarkingData.ObjectGroup group)
                {
                    return group.IsMarkable;
                }

                // カレント図形編集の場合はグループがないので
                // 常に編集可能とする
                return true;
            }

            if (obj == null)
            {
                return null;
            }
            else
            {
                switch (item.Name)
                {
                    case nameof(LmCore.MarkingData.MarkingObjectBase.IsMarkable):
                        return new DynamicDisplayDescriptor(item, isEditableGroup());

                    case nameof(LmCore.MarkingData.MarkingObjectBase.IsWorkImage):
                        // IsWorkImage is offered only in an editable group and only while the
                        // object is not markable.
                        return new DynamicDisplayDescriptor(item, isEditableGroup() && !obj.IsMarkable);

                    default:
                        // Platform-compatible objects show the former object numbers and the layer
                        // only inside a group of the matching compatibility type; a compatible
                        // object outside any group shows none of them.
                        if (value is LmCore.MarkingData.IPlatformCompatibleObject)
                        {
                            var owner = obj.GetParent<LmCore.MarkingData.ObjectGroup>();

                            switch (item.Name)
                            {
                                case nameof(LmCore.MarkingData.LookupTextObject.FormerObjectNumber1):
                                    var isVisibleFormerObjectNum1 = false;
                                    if (owner != null)
                                    {
                                        isVisibleFormerObjectNum1 = LmCore.MarkingData.ObjectGroupType.Compatible_1 == owner.Type;
                                    }
                                    return new DynamicDisplayDescriptor(item, isVisibleFormerObjectNum1);

                                case nameof(LmCore.MarkingData.LookupTextObject.FormerObjectNumber2):
                                    var isVisibleFormerObjectNum2 = false;
                                    if (owner != null)
                                    {
                                        isVisibleFormerObjectNum2 = LmCore.MarkingData.ObjectGroupType.Compatible_2 == owner.Type;
                                    }
                                    return new DynamicDisplayDescriptor(item, isVisibleFormerObjectNum2);

                                case nameof(LmCore.MarkingData.MarkingObjectBase.LayerId):
                                    var isVisibleLayer = false;
                                    var isVisibleLayerExtend = false;
                                    if ((owner != null) &&
                                        ((LmCore.MarkingData.ObjectGroupType.Compatible_2 == owner.Type)))
                                    {
                                        isVisibleLayer = true;
                                        // The second flag is set only for a Compatible_2 group
                                        // that IsCompatible3D reports true for; what it controls
                                        // lives in DynamicDisplayDescriptor.
                                        if (owner.IsCompatible3D())
                                        {
                                            isVisibleLayerExtend = true;
                                        }
                                    }
                                    return new DynamicDisplayDescriptor(item, isVisibleLayer, isVisibleLayerExtend);
                            }
                        }
                        else if (item.Name == nameof(LmCore.MarkingData.MarkingObjectBase.LayerId))
                        {
                            // 互換オブジェクト以外でここまで来たら非表示
                            return new DynamicDisplayDescriptor(item, false);
                        }
                        // Reached for a compatible object's property the inner switch does not
                        // name, and for non-layer properties of other objects; both end at the
                        // null return.
                        break;
                }
                return null;
            }
        }
    }
}
