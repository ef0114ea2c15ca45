/*
 * Supplies the two Browsable rule sets shared by the mark-object collectors: one for
 * MarkingObjectBase components and one for IPlatformCompatibleObject components. Each returns null
 * for names it has no rule for, so a subclass's ResolveDescriptor can fall through to its next
 * rule set. Both find the owning ObjectGroup the same way: Context.CurrentObjGroup first, then the
 * object's parent group.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;
    using LmCore.Xml.PropertyCollectors.Core;
    using System.ComponentModel;

    /// <summary>
    /// Mark object(vector,text,barcode,logo,image)の動的プロパティ抑制クラス
    /// </summary>
    internal abstract class XMarkObjectPropertyCollector : XPropertyCollector
    {
        /// <summary>
        /// Mark objectのBrowsable属性を解決する
        /// </summary>
        /// <param name="obj">Mark object</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        protected bool? ResolveBrowsable(MarkingObjectBase obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                case nameof(MarkingObjectBase.IsMarkable):
                    browsable = this.IsMarkableGroup(obj);
                    break;

                // IsWorkImage is shown only when the group is markable and the object itself is
                // not. Example: a markable group with IsMarkable true gives false.
                case nameof(MarkingObjectBase.IsWorkImage):
                    browsable = this.IsMarkableGroup(obj)
                     ? !obj.IsMarkable
                     : false;

                    break;
            }

            return browsable;
        }

        /// <summary>
        /// Mark objectのBrowsable属性を解決する
        /// </summary>
        /// <param name="obj">Mark object</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        protected bool? ResolveBrowsable(IPlatformCompatibleObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;
            var groupType = this.ResolveGroupType(obj);

            // If no group can be found, none of these rules apply, so FormerObjectNumber1,
            // FormerObjectNumber2 and LayerId keep default handling.
            if (!groupType.HasValue)
            {
                return browsable;
            }

            var type = groupType.Value;

            switch (descriptor.Name)
            {
                case nameof(IPlatformCompatibleObject.FormerObjectNumber1):
                case nameof(IPlatformCompatibleObject.FormerObjectNumber2):
                    browsable = false;
                    break;

                case nameof(IPlatformCompatibleObject.LayerId):
                    browsable = type == ObjectGroupType.Compatible_2;
                    break;

                default:
                    break;
            }

            return browsable;
        }

        private bool IsMarkableGroup(MarkingObjectBase obj)
        {
            // The group being edited in the context takes precedence over the object's own parent.
            var g = this.Context.CurrentObjGroup;

            if (g != null)
            {
                return g.IsMarkable;
            }

            g = obj.GetParent<ObjectGroup>();

            // An object with no parent ObjectGroup counts as being in a markable group.
            return g == null || g.IsMarkable;
        }

        private ObjectGroupType? ResolveGroupType(IPlatformCompatibleObject compatObj)
        {
            var g = this.Context.CurrentObjGroup;

            if (g != null)
            {
                return g.Type;
            }

            // Only a MarkingObjectBase can be asked for its parent, so other implementations get a
            // type only through Context.CurrentObjGroup.
            if (compatObj is MarkingObjectBase obj)
            {
                g = obj.GetParent<ObjectGroup>();

                if (g != null)
                {
                    return g.Type;
                }
            }

            return null;
        }
    }
}
