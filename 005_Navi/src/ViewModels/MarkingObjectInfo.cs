/*
 * Backs the panel that shows the selected marking object, computes whether it may be edited, and
 * decides when its displayed content is stale. Initialize stores the object, derives CanEdit from
 * the selected host, and then subscribes to host connect and disconnect, to the control host's
 * status refresh, and to the marking data manager's EndProcess and CurrentRootCollectionChanged
 * events. Those handlers filter each change by action, object type or resource file type, and call
 * ForceRefreshObject, which raises "MK_RefreshSelectedObject" to the view. Property edits leave as
 * undoable "MK_CommitPropertyValues" messages. Listeners stored under string keys are removed
 * before being added again, so re-subscribing replaces them instead of stacking duplicates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Livet;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 選択オブジェクト情報 ビューモデルの基底クラスです。
    /// </summary>
    public class MarkingObjectInfo:ViewModelBase
    {
        private object _selectedObject;
        private bool _canEdit;
        /// <summary>
        /// Object types whose ADD end-process can trigger a refresh; the empty initial value is
        /// replaced by the static constructor.
        /// </summary>
        private static readonly Type[] EndProcessTargetTypes = Type.EmptyTypes;
        /// <summary>
        /// Object types whose undo/redo UPDATE can trigger a refresh.
        /// </summary>
        private static readonly Type[] EndUndoRedoTargetTypes = Type.EmptyTypes;

        static MarkingObjectInfo()
        {
            EndProcessTargetTypes = new[]{// あっても適用中データの配置を変えるものだけ引っ掛ける
                typeof(BarcodeObject),
                typeof(LookupTextObject),
                typeof(LogoObject),
                typeof(PointRadiationObject),
                typeof(CustomShapeObject),
            };
            EndUndoRedoTargetTypes = new[]{
                typeof(LogoObject), 
            };
        }

        public MarkingObjectInfo()
        {
        }

        /// <summary>
        /// 選択オブジェクトを取得します。
        /// </summary>
        public object TargetObject
        {
            get { return _selectedObject; }
            private set
            {
                // Once replaced, a previous MergedObject is abandoned here, so code that assigns a
                // new target should not keep using the old merged object.
                SetPropertyValue(value, ref _selectedObject,
                                    () =>
                                    {
                                        // ViewModel.TargetObjectが変更された直後に古い値にアクセスして
                                        // 破綻した挙動を抑止するために古い値を一時変数に退避して差し替える
                                        var oldValue = _selectedObject;
                                        _selectedObject = null;

                                        // 不要になった古い値のマージ資源を解放する
                                        (oldValue as MergedObject)?.Abandon();
                                    },
                                    true,
                                    nameof(TargetObject));
            }
        }

        /// <summary>
        /// 選択オブジェクトの編集可否を取得します。
        /// </summary>
        /// <remarks>この情報は表示情報としてだけ利用してください。値が変わっても再度この画面を利用可能になるわけではありません。</remarks>
        public bool CanEdit
        {
            get { return _canEdit; }
            private set { SetPropertyValue(value, ref _canEdit, nameof(CanEdit)); }
        }

        /// <summary>
        /// TargetObject is set before subscribing so the handlers find a target as soon as events
        /// arrive; editability is read from whatever host is selected at that moment.
        /// </summary>
        internal virtual void Initialize(object obj)
        {
            TargetObject = obj;
            RefreshEditable(SelectedHostHolder.SelectedHost);
            SubscribeEvents();
        }

        protected virtual void SubscribeEvents()
        {
            SubscribeHostDisconnected(OnHostDisconnected);
            SubscribeHostConnected(OnHostConnected);

            // With no control host selected, no status listener exists until OnHostConnected adds
            // one.
            var selectedControlHost = SelectedHostHolder.SelectedControlHost;
            if(selectedControlHost != null)
            {
                SubscribeHostStatusRefreshed(selectedControlHost);
            }

            var dataManager = CommonFeatures.MarkingDataManager;
            {
                // The key is removed before adding, so calling SubscribeEvents again replaces this
                // listener rather than registering a second one.
                const string key = nameof(MarkingDataManager) + "_" + nameof(MarkingDataManager.EndProcess);
                RemoveTaggedDisposable(key);
                var disposable = EventListenerFactory.CreateEndProcessEventListener(dataManager, OnMarkingDataManagerEndProcess);
                AddTaggedDisposable(key, disposable);
            }
            {
                const string key = nameof(MarkingDataManager) + "_" + nameof(MarkingDataManager.CurrentRootCollectionChanged);
                RemoveTaggedDisposable(key);
                var disposable = EventListenerFactory.CreateCurrentRootCollectionChangedEventListener(dataManager, OnCurrentRootCollectionChanged);
                AddTaggedDisposable(key, disposable);
            }
        }

        /// <summary>
        /// Passing null only removes the current listener; OnHostDisconnected uses this to stop
        /// listening to the old host.
        /// </summary>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            const string key = nameof(IControlHost) + "_" + nameof(IControlHost.HostStatusRefreshed);
            RemoveTaggedDisposable(key);
            if(ctrlHost != null)
            {
                var disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
                AddTaggedDisposable(key, disposable);
            }
        }

        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // Drops the status listener first, then marks the target as not editable because there
            // is no host.
            SubscribeHostStatusRefreshed(null);
            RefreshEditable(null);
        }

        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            var newHost = e.NewHost;
            // Editability follows the new host; only an IControlHost gets a status listener, since
            // only it raises HostStatusRefreshed.
            RefreshEditable(newHost);

            if(newHost is IControlHost ctrlHost)
            {
                SubscribeHostStatusRefreshed(ctrlHost);
            }
        }

        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // Only a change from RemoteControl to LocalControl forces a content refresh. Editability
            // is then read from the currently selected host rather than from the sender.
            if(e.OldStatus.RemoteStatus == RemoteStatus.RemoteControl &&
                e.NewStatus.RemoteStatus == RemoteStatus.LocalControl)
            {
                ForceRefreshObject();
            }
            RefreshEditable(SelectedHostHolder.SelectedHost);
        }

        private void OnMarkingDataManagerEndProcess(object sender, EndProcessEventArgs e)
        {
            OnMarkingDataManagerEndProcessInternal(sender, e);
        }

        /// <summary>
        /// Example: the target merges a LogoObject and a BarcodeObject. An undo/redo UPDATE checks
        /// only LogoObject, so BarcodeObject fails the first loop and nothing refreshes. An ADD
        /// checks all five types, both pass, and an added LogoObject in e.Targets forces a refresh.
        /// </summary>
        protected virtual void OnMarkingDataManagerEndProcessInternal(object sender, EndProcessEventArgs e)
        {
            if(TargetObject == null)
            {
                return;
            }

            // A null Targets list is treated as empty, which returns without refreshing.
            var targets = e.Targets ?? Enumerable.Empty<MarkingDataBase>();
            if(targets.Count() <= 0)
            {
                return;
            }

            var refreshObject = false;
            var targetTypes = Type.EmptyTypes;
            // Actions other than ADD and UPDATE leave refreshObject false, so they never
            // refresh.
            switch(e.Action)
            {
                case ActionState.ADD:
                    refreshObject = true;
                    targetTypes = EndProcessTargetTypes;
                    break;
                case ActionState.UPDATE:
                    // For UPDATE, a refresh happens only when the args flag it as undo/redo.
                    refreshObject = e.IsUndoRedo;
                    targetTypes = EndUndoRedoTargetTypes;
                    break;
            }
            if(refreshObject)
            {
                // A MergedObject with null Targets yields no types, so the first loop passes
                // vacuously and the decision rests only on the event targets.
                var editableTypes = TargetObject is MergedObject mergedObject ?
                                        mergedObject.Targets?.Select(t => t.GetType()).Distinct() ?? Type.EmptyTypes :
                                        new[]{ TargetObject.GetType() };
                // Every edited type must be assignable to at least one target type; a single
                // unmatched type cancels the refresh.
                foreach(var editingType in editableTypes)
                {
                    // このViewModelのソースがエディットモードで編集不可能なデータならコンテンツ生成しない
                    if(targetTypes.Any(t => t.IsAssignableFrom(editingType)) == false)
                    {
                        return;
                    }
                }

                // ここまでくればターゲット型のいずれかにエディットモード中の編集オブジェクトと集合積があるはず
                foreach(var type in targetTypes)
                {
                    // Matches by type only: any event target of a listed type triggers a refresh,
                    // even if it is not the object being shown.
                    if(targets.Any(t => type.IsAssignableFrom(t.GetType())))
                    {
                        ForceRefreshObject();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to resource files added to or removed from the current root, refreshing only when
        /// a font or graphic change can affect the shown object.
        /// </summary>
        private void OnCurrentRootCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(TargetObject == null)
            {
                return;
            }

            var fontChanged = false;
            var fileChanged = false;
            // Both new and old items are checked, so adding and removing a file count alike; items
            // that are not ResourceFile are ignored.
            if(e.NewItems != null)
            {
                var newFiles = e.NewItems.OfType<ResourceFile>();
                fontChanged = newFiles.Any(r => r.FileType.IsFontFileType());
                fileChanged = newFiles.Any(r => r.FileType.IsGraphicFileType(false));
            }
            if(e.OldItems != null)
            {
                var oldFiles = e.OldItems.OfType<ResourceFile>();
                if(fontChanged == false)
                {
                    fontChanged = oldFiles.Any(r => r.FileType.IsFontFileType());
                }
                if(fileChanged == false)
                {
                    fileChanged = oldFiles.Any(r => r.FileType.IsGraphicFileType(false));
                }
            }

            var refreshObject = false;
            if(fontChanged)
            {
                // A font change matters only when the target, or a member of a merged target,
                // exposes a "Font" property descriptor.
                IEnumerable<ResourcedObjectBase> resourceObjects = null;
                if(TargetObject is MergedObject mergedObject)
                {
                    resourceObjects = (mergedObject.Targets ?? new object[0]).OfType<ResourcedObjectBase>();
                }
                else if(TargetObject is ResourcedObjectBase resourceObject)
                {
                    resourceObjects = new[] { resourceObject };
                }
                if(resourceObjects != null)
                {
                    foreach(var ro in resourceObjects)
                    {
                        if(ro.GetCurrentPropertyDescriptor("Font") != null)
                        {
                            refreshObject = true;
                            break;
                        }
                    }
                }
            }
            // Graphic file changes are checked only when the font check has not already decided to
            // refresh, and they matter only when a LogoObject is involved.
            if((refreshObject == false) && fileChanged)
            {
                var overridedRO = false;
                if(TargetObject is MergedObject mergedObject)
                {
                    overridedRO = (mergedObject.Targets ?? new object[0]).Any(t => t is LogoObject);
                }
                else if(TargetObject is LogoObject)
                {
                    overridedRO = true;
                }
                if(overridedRO)
                {
                    refreshObject = true;
                }
            }
            if(refreshObject)
            {
                ForceRefreshObject();
            }
        }

        /// <summary>
        /// Asks the view to rebuild the displayed object; nothing is sent when there is no target.
        /// </summary>
        internal void ForceRefreshObject()
        {
            if(TargetObject == null)
            {
                return;
            }

            var refreshable = new GenericInteractionMessage<bool>(true);
            RaiseMessage("MK_RefreshSelectedObject", refreshable);
        }

        /// <summary>
        /// Wraps one descriptor/value pair into the same undoable commit message that
        /// CommitPropertyValues sends; enableRefresh is passed through unchanged.
        /// </summary>
        internal void CommitPropertyValue(object target, PropertyDescriptor descriptor, object newValue, bool enableRefresh)
        {
            var args = new CommitPropertyItemValueMessageArgs
            {
                Target = target,
                UseConverter = false,                           // 変換は収まり悪いので、ビュー側のバインディングでやっておいてもらう
                IsEnableRefresh = enableRefresh,
                IsUndoable = true,
            };
            args.NewValues.Add(Tuple.Create(descriptor, newValue));
            var message = new GenericInteractionMessage<CommitPropertyItemValueMessageArgs>(args);
            RaiseMessage("MK_CommitPropertyValues", message);
        }

        internal void CommitPropertyValues(object target, IEnumerable<Tuple<PropertyDescriptor, object>> newValues, bool enableRefresh)
        {
            var args = new CommitPropertyItemValueMessageArgs
            {
                Target = target,
                UseConverter = false,                           // 変換は収まり悪いので、ビュー側のバインディングでやっておいてもらう
                IsEnableRefresh = enableRefresh,
                IsUndoable = true,
            };
            // Values are added in enumeration order; an empty sequence still raises the message,
            // just with no values.
            foreach(var item in newValues)
            {
                args.NewValues.Add(item);
            }
            var message = new GenericInteractionMessage<CommitPropertyItemValueMessageArgs>(args);
            RaiseMessage("MK_CommitPropertyValues", message);
        }

        /// <summary>
        /// A null host gives false; an IControlHost defers to
        /// CommonFeatures.CanEditMarkerData(false); any other host gives true.
        /// </summary>
        private void RefreshEditable(IDestinationHost host)
        {
            if(host != null)
            {
                if(host is IControlHost)
                {
                    CanEdit = CommonFeatures.CanEditMarkerData(false);
                    return;
                }
            }
            else
            {
                CanEdit = false;
                return;
            }
            CanEdit = true;
        }
    }
}
