/*
 * Builds the filtered PropertyDescriptorCollection for one component under a given
 * XPropertyCollectorContext. GetPropertyDescriptors first drops whole components and single
 * properties whose TargetFunctionLimitsAttribute reports a limit for the context's checker. It
 * then passes each remaining property through the virtual ResolveDescriptor, which subclasses
 * override to return a CreateDescriptor copy with Browsable forced on or off. Context and
 * FunctionLimitChecker.Current hold their values only during that call, so overrides can read them
 * from ResolveDescriptor and nowhere else. The checker and its machine parameters must be set
 * before the call.
 */
namespace LmCore.Xml.PropertyCollectors.Core
{
    using LmCore.MarkingData;
    using LmCore.Utility;
    using LmCore.Xml.Utilities;

    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// TypeDescriptorContextを一部流用したプロパティ抑制の基本クラス
    /// </summary>
    internal abstract class XPropertyCollector
    {
        /// <summary>
        /// PropertyCollectorで扱うコンテキスト情報を取得する
        /// </summary>
        protected XPropertyCollectorContext Context { get; private set; }

        /// <summary>
        /// プロパティ記述子コレクションを取得する
        /// </summary>
        /// <param name="context">XMarkingFileから設定したコンテキスト情報</param>
        /// <param name="component">対象コンポーネント</param>
        /// <returns>機種情報やマーキングファイル情報を反映したプロパティ記述子コレクション</returns>
        internal PropertyDescriptorCollection GetPropertyDescriptors(
            XPropertyCollectorContext context, object component)
        {
            // The machine parameters are reached only through the checker, so a null checker and a
            // checker without parameters both end in the exception below.
            var machine = context.FuncLimChecker?.MachineParams;

            if (machine == null)
            {
                throw new NotSupportedException("機種情報を確定した上で呼び出してください");
            }

            var compType = component.GetType();

            // A component whose own type is limited yields an empty collection; the same type
            // check runs again for each property's type inside the loop.
            if (!IsSupportedType(context, compType))
            {
                return PropertyDescriptorCollection.Empty;
            }

            // FunctionLimitChecker.Current is replaced by the context's checker while descriptors
            // are resolved, and the finally block puts the previous value back even when resolving
            // throws.
            var oldChecker = FunctionLimitChecker.Current;

            try
            {
                // Overrides of ResolveDescriptor read this value through this.Context; the finally
                // block sets it back to null.
                this.Context = context;
                FunctionLimitChecker.Current = context.FuncLimChecker;
                using (new MachineParameterContext(machine))
                {
                    var converter = TypeDescriptor.GetConverter(component);

                    if (converter == null)
                    {
                        return PropertyDescriptorCollection.Empty;
                    }

                    var descList = new System.Collections.Generic.List<PropertyDescriptor>();
                    // Two collections are compared: original, from TypeDescriptor, gives the
                    // candidate names and the result order, while properties, from the component's
                    // TypeConverter, decides which branch each name takes.
                    var original = TypeDescriptor.GetProperties(component);
                    var properties = converter.GetProperties(component);

                    foreach (PropertyDescriptor desc in original)
                    {
                        // A property is skipped when its property type is limited, or when its own
                        // attribute is limited and not marked read-only.
                        if (!IsSupportedType(context, desc.PropertyType)
                           || !IsSupportedProperty(context, desc))
                        {
                            continue;
                        }

                        var target = properties.Find(desc.Name, false);

                        if (target != null)
                        {
                            var resolved = this.ResolveDescriptor(component, target);
                            if (resolved == null)
                            {
                                continue;
                            }

                            // For a name the converter lists, the same instance coming back is
                            // kept whatever its IsBrowsable value, and a replacement is kept only
                            // if browsable. Example: CreateDescriptor(target, false) returns a new
                            // non-browsable descriptor, so the property is dropped.
                            if (resolved.IsBrowsable || ReferenceEquals(target, resolved))
                            {
                                descList.Add(resolved);
                            }
                        }
                        else
                        {
                            var resolved = this.ResolveDescriptor(component, desc);
                            if (resolved == null)
                            {
                                continue;
                            }

                            // For a name the converter does not list, only a new browsable
                            // descriptor brings it in; desc returned unchanged, or a copy with
                            // Browsable false, is left out. Example: an override returning
                            // CreateDescriptor(desc, true) adds the property.
                            if (resolved.IsBrowsable && ReferenceEquals(desc, resolved) == false)
                            {
                                descList.Add(resolved);
                            }
                        }
                    }

                    return new PropertyDescriptorCollection(descList.ToArray());
                }
            }
            finally
            {
                this.Context = null;
                FunctionLimitChecker.Current = oldChecker;
            }
        }

        /// <summary>
        /// 制限機能の影響を受けるかどうか
        /// </summary>
        /// <param name="context">PropertyCollectorで扱うコンテキスト情報</param>
        /// <param name="type">対象クラスの型</param>
        /// <returns>制限機能の影響を受ける場合はtrue、それ以外はfalse</returns>
        private static bool IsSupportedType(
            XPropertyCollectorContext context, Type type)
        {
            var attr = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(type); // 取得できない場合はnull

            // Without the attribute the type is accepted; with it, the type is accepted only when
            // IsLimited returns false for the context's checker.
            return attr == null || !attr.IsLimited(context.FuncLimChecker);
        }

        /// <summary>
        /// 制限機能が有効でもプロパティ抑制の対象から外すかどうか
        /// </summary>
        /// <param name="context">PropertyCollectorで扱うコンテキスト情報</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>対象クラスのプロパティが制限機能の影響を受けない場合や、制限対象でReadOnlyな場合はtrue、それ以外はfalse</returns>
        private static bool IsSupportedProperty(
            XPropertyCollectorContext context, PropertyDescriptor descriptor)
        {
            var attr = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(descriptor); // 取得できない場合はnull

            // Unlike the type check, a limited property still passes when its attribute has
            // IsReadOnly set.
            return attr == null || !attr.IsLimited(context.FuncLimChecker) || attr.IsReadOnly;
        }

        /// <summary>
        /// プロパティ記述子をコンテキスト情報に応じて変換する
        /// </summary>
        /// <param name="component">記述子の元となっているコンポーネント</param>
        /// <param name="descriptor">オリジナルのプロパティ記述子</param>
        /// <returns>コンテキスト情報を反映したプロパティ記述子</returns>
        protected virtual PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            // Returning the same instance makes GetPropertyDescriptors keep the property only if
            // the converter lists it.
            return descriptor;
        }

        /// <summary>
        /// Browsable属性を変更したプロパティ記述子を生成する
        /// </summary>
        /// <param name="descriptor">ベースとなるプロパティ記述子</param>
        /// <param name="browsable">Browsable属性の値</param>
        /// <returns>Browsable属性を変更したプロパティ記述子</returns>
        protected PropertyDescriptor CreateDescriptor(
            PropertyDescriptor descriptor, bool browsable)
        {
            var displayString = string.Empty;

            // A ReplaceDisplayName already present on a DynamicDisplayDescriptor is copied into
            // the new descriptor; any other descriptor gets string.Empty. IsReadOnly is taken from
            // the source, so only Browsable changes.
            if (descriptor is DynamicDisplayDescriptor descr)
            {
                displayString = descr.ReplaceDisplayName;
            }

            return new DynamicDisplayDescriptor(
                descriptor, browsable, descriptor.IsReadOnly, displayString);
        }
    }
}
