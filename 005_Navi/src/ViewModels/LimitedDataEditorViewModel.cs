/*
 * Presents the editable subset of processing settings as rows and routes property edits from the
 * grid back through messages. The list base is built for EditableRangeType.ForEdit, and
 * IsTargetSetting keeps only settings marked editable. The IPropertyEditHandler members find the
 * row whose displayed object references the edited target and hand the change to that row. The row
 * then raises an undoable MK_CommitPropertyValues message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using Livet.Messaging;

namespace Navi.ViewModels
{
    /// <summary>
    /// 画面再描画領域の表示、指定編集画面のビューモデルクラスです。
    /// </summary>
    public class LimitedDataEditorViewModel : LimitedDataListBase<EditableLimitedDataInfo>,
        IPropertyEditHandler
    {
        public LimitedDataEditorViewModel()
            : base(EditableRangeType.ForEdit)
        {
        }

        private bool isEditable;

        public bool IsEditable
        {
            get { return this.isEditable; }
            internal set { SetPropertyValue(value, ref this.isEditable, "IsEditable"); }
        }

        protected override bool IsTargetSetting(EditableSetting setting)
        {
            // A null setting counts as not a target.
            return setting?.IsEditable ?? false;
        }

        object IPropertyEditHandler.GetTargetInstance(object target)
        {
            // Only NameFilteredObject wrappers are unwrapped; any other target yields null.
            if (target is LmCore.Utility.NameFilteredObject nameInst)
            {
                return nameInst.ReferencedObject;
            }

            return null;
        }

        bool IPropertyEditHandler.CanEditProperty(object target)
        {
            // Rows are matched by reference. Editing is refused when no row references the target,
            // and while MarkingDataCondition reports an edit in progress.
            var item = SettingRows?.FirstOrDefault((r) => target == r.DisplayObject.ReferencedObject);
            if (item != null && !MarkingDataCondition.GetInstance().IsEditing)
            {
                return true;
            }

            return false;
        }

        void IPropertyEditHandler.CommitPropertyValue(object target, PropertyDescriptor descriptor, object newValue, bool enableRefresh)
        {
            var item = SettingRows?.FirstOrDefault((r) => target == r.DisplayObject.ReferencedObject);
            // A target with no matching row, or no rows at all, is ignored without an error.
            if (item != null)
            {
                item.CommitPropertyValue(target, descriptor, newValue, enableRefresh);
            }
        }

        void IPropertyEditHandler.CommitPropertyValues(object target, IEnumerable<Tuple<PropertyDescriptor, object>> newValues, bool enableRefresh)
        {
            var item = SettingRows?.FirstOrDefault((r) => target == r.DisplayObject.ReferencedObject);
            if (item != null)
            {
                item.CommitPropertyValues(target, newValues, enableRefresh);
            }
        }
    }

    /// <summary>
    /// データ編集 全体表示画面で扱う 編集処理が実装された加工処理条件に関する情報クラスです。<br/>
    /// </summary>
    public class EditableLimitedDataInfo : LimitedDataInfoBase
    {
        public EditableLimitedDataInfo()
            : base()
        {
        }

        /// <summary>
        /// Commits one value, wrapped in a single tuple, marked undoable and sent without a
        /// converter.
        /// </summary>
        internal void CommitPropertyValue(object target, PropertyDescriptor descriptor, object newValue, bool enableRefresh)
        {
            var message = new Messaging.CommitPropertyItemValueMessageArgs
            {
                Target = target,
                UseConverter = false,
                IsEnableRefresh = enableRefresh,
                IsUndoable = true,
            };

            message.NewValues.Add(Tuple.Create(descriptor, newValue));

            var arg = new GenericInteractionMessage<Messaging.CommitPropertyItemValueMessageArgs>(message);
            RaiseMessage("MK_CommitPropertyValues", arg);
        }

        internal void CommitPropertyValues(object target, IEnumerable<Tuple<PropertyDescriptor, object>> newValues, bool enableRefresh)
        {
            var message = new Messaging.CommitPropertyItemValueMessageArgs
            {
                Target = target,
                UseConverter = false,
                IsEnableRefresh = enableRefresh,
                IsUndoable = true,
            };

            // Values are added in sequence order. An empty sequence still raises the message, with
            // no values.
            foreach (var newValue in newValues)
            {
                message.NewValues.Add(newValue);
            }

            var arg = new GenericInteractionMessage<Messaging.CommitPropertyItemValueMessageArgs>(message);
            RaiseMessage("MK_CommitPropertyValues", arg);
        }
    }
}
