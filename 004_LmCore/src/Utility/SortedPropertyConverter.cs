/*
 * Base converter for property-grid objects that filters, adjusts and sorts the properties shown
 * when an object is expanded. GetProperties takes the ExpandableObjectConverter list. It drops, or
 * forces read-only, the properties restricted by TargetFunctionLimitsAttribute under the current
 * FunctionLimitChecker state. It then asks the virtual GetDynamicDisplayDescriptor for each
 * remaining property and keeps only browsable results, sorted by PropertySortComparer. Subclasses
 * override that hook to hide properties by returning null or a non-browsable descriptor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// PropertyGridへの表示前の処理に対するコンバーターです。
    /// </summary>
    public class SortedPropertyConverter : ExpandableObjectConverter
    {
        /// <inheritdoc/>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            // Starts empty and collects only kept descriptors; the collection from the base class
            // is not changed.
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

            // 展開可能コレクションプロパティ情報を取得
            PropertyDescriptorCollection descriptors = base.GetProperties(context, value, attributes);

            foreach (PropertyDescriptor item in descriptors)
            {
                // 強制読み取り専用フラグ
                bool forceReadOnly = false;

                // 処理対象かどうか
                if (item != null)
                {
                    // 関数実行中制限属性が指定されているか
                    if (item.Attributes.OfType<TargetFunctionLimitsAttribute>().FirstOrDefault() is TargetFunctionLimitsAttribute limits)
                    {
                        // 制限するか
                        if (limits.IsLimited(FunctionLimitChecker.Current))
                        {
                            // 読み取り専用指定がなければ表示しない
                            if (!limits.IsReadOnly)
                            {
                                // A limited property without the read-only option is skipped
                                // outright, before the display hook is called.
                                continue;
                            }

                            // 読み取り専用指定があれば強制読み取り専用にする
                            forceReadOnly = true;
                        }
                    }
                }

                // 編集時はむき出しオブジェクトにする
                object ownerObject = value;
                // Unwrapping here means subclass hooks see the referenced object, not the
                // NameFilteredObject wrapper.
                if (value is NameFilteredObject nfob)
                {
                    ownerObject = nfob.ReferencedObject;
                }

                // 表示を制御する
                var desc = GetDynamicDisplayDescriptor(ownerObject, descriptors, item);

                if (desc != null && desc.IsBrowsable)
                {
                    // 強制読み取り専用属性指定の特殊ケース対応
                    if (forceReadOnly)
                    {
                        // Applied after the hook so a limited read-only property stays read-only
                        // whatever descriptor the subclass returned.
                        desc.ChangeReadOnlyForce();
                    }

                    pdc.Add(desc);
                }
            }

            // Sorting happens once after filtering, so the comparer sees only the properties that
            // will be shown.
            PropertyDescriptorCollection ReturnValue = pdc.Sort(new PropertySortComparer());

            return ReturnValue;
        }

        /// <inheritdoc/>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return base.GetPropertiesSupported(context);
        }

        /// <summary>
        /// 動的なタイプディスクリプタ情報を取得前のフック関数です。
        /// </summary>
        /// <param name="value">調べるオブジェクト型を表すオブジェクト</param>
        /// <param name="descriptors">プロパティグリッド基準型のプロパティ情報</param>
        /// <param name="descriptor">プロパティグリッド基準型のプロパティ情報</param>
        /// <returns>動的なタイプディスクリプタ情報</returns>
        protected virtual DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor)
        {
            // The default keeps every property with a plain wrapper descriptor; the overrides in
            // the subclasses either return null or call this for properties they do not judge.
            return new DynamicDisplayDescriptor(descriptor);
        }

        /// <summary>
        /// プロパティ取得オブジェクトに指定されたオブジェクトが
        /// NameFilteredObject型であれば、中身の参照オブジェクトを取得します。
        /// </summary>
        /// <param name="obj">調べるオブジェクトを表すObject。</param>
        /// <returns>プロパティ情報を処理するためのObject。引数にNameFilteredObject型が指定された場合は中身の参照オブジェクトを返します。</returns>
        protected object GetPropertyOwnerResolved(object obj)
        {
            object value = obj;
            if (obj is NameFilteredObject nfob)
            {
                value = nfob.ReferencedObject;
            }
            return value;
        }

        /// <summary>
        /// 編集対象プロパティが現在の値で編集可能となっているかどうかを確認します。
        /// </summary>
        /// <param name="descriptor">編集対象プロパティ。</param>
        /// <param name="relatedValues">連動編集判定情報。</param>
        /// <returns>編集可能な場合は<c>true</c>、それ以外の場合は<c>false</c>。</returns>
        protected bool IsEditableProperty(PropertyDescriptor descriptor, IDictionary<string, object> relatedValues)
        {
            // Each key names a related value. A property is editable only if no matching
            // EditableRelatedValuesAttribute rejects that value. An empty dictionary, or keys with
            // no attribute, leave it editable.
            foreach (var kvp in relatedValues)
            {
                var attr = EditableRelatedValuesAttribute.GetAttributeFrom(descriptor, kvp.Key);
                if (attr != null && !attr.IsEditable(kvp.Value))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
