/*
 * Applies a finished PropertyGrid edit to the underlying data. Each new value is converted,
 * type-checked, validated and confirmed, then written onto clones of marking data that are handed
 * to the marking data manager so the change can be undone and saved. OnSetup subscribes to the
 * manager's start/end process events, which toggle isUpdatingByCode, and to the grid's
 * CompleteEdit event, which drives the whole flow. A merged object is split into one update list
 * per target. After a real change the grid may be refreshed, and a Tab commit moves focus to the
 * neighbouring property item.
 */
using Livet.EventListeners.WeakEvents;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using ZenlaLix.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// プロパティをコード上より更新を行う。
    /// </summary>
    [SuppressMessage(
        "Major Code Smell",
        "S1541:Methods and properties should not be too complex",
        Justification = "処理の集約を優先的にしているため、特別な分割は行わない")]
    public class UpdatePropertyBehavior : BehaviorBase<PropertyGrid>
    {
        /// <summary>
        /// IsUndoable依存関係プロパティ。
        /// </summary>
        public static readonly DependencyProperty IsUndoableProperty =
            DependencyProperty.Register(
                "IsUndoable",
                typeof(bool),
                typeof(UpdatePropertyBehavior),
                new UIPropertyMetadata(true));

        /// <summary>
        /// IsNeedSave依存関係プロパティ。
        /// </summary>
        public static readonly DependencyProperty IsNeedSaveProperty =
            DependencyProperty.Register("IsNeedSave", typeof(bool), typeof(UpdatePropertyBehavior), new UIPropertyMetadata(false));

        /// <summary>
        /// 編集処理をコード上で更新した場合、trueとする。
        /// 更新処理中の変更イベントの際に特定のプロパティを更新するための処理に利用する。
        /// </summary>
        private bool isUpdatingByCode;
        /// <summary>
        /// True while AssociatedObject_CompleteEdit is writing values, and reset in a finally
        /// block. CompleteEdit events raised by those writes are ignored so that an edit is not
        /// applied re-entrantly.
        /// </summary>
        private bool isClonedDataChangeActive;

        /// <summary>
        /// <see cref="UpdatePropertyBehavior"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public UpdatePropertyBehavior()
        {
        }

        /// <summary>
        ///  Undoを行えるか否かを示す値を取得又は設定します。
        /// </summary>
        public bool IsUndoable
        {
            get => (bool)GetValue(IsUndoableProperty);
            set => SetValue(IsUndoableProperty, value);
        }

        /// <summary>
        ///  必ず保存を行うか否かを示す値を取得又は設定します。
        /// </summary>
        public bool IsNeedSave
        {
            get => (bool)GetValue(IsNeedSaveProperty);
            set => SetValue(IsNeedSaveProperty, value);
        }

        /// <summary>
        ///  ビヘイビアのアンインストール時の処理を行います。
        /// </summary>
        protected override void OnCleanup() => RemoveAllTaggedDisposables();

        /// <summary>
        ///  ビヘイビアのインストール時の処理を行います。
        /// </summary>
        [SuppressMessage(
            "Major Code Smell",
            "S3358:Ternary operators should not be nested",
            Justification = "コード短縮のため許容する")]
        protected override void OnSetup()
        {
            // A PropertyGrid is converted implicitly to the updatable interface here. That
            // interface is the type SubscribeCompleteEdit listens on.
            PropertyGrid grid = AssociatedObject;
            IUpdatablePropertyGrid updatableGrid = grid;
            // Without an associated grid nothing is subscribed, so the behavior stays inert.
            if (grid != null)
            {
                MarkingDataManager mdm = CommonFeatures.MarkingDataManager;
                // Each subscription is stored under a fixed tag. Running setup again replaces the
                // earlier listener instead of stacking a second one, and OnCleanup disposes all of
                // them.
                SubscribeStartProcess(mdm);
                SubscribeEndProcess(mdm);
                SubscribeCompleteEdit(updatableGrid);
            }
        }

        /// <summary>
        ///  処理開始イベントを購読します。
        /// </summary>
        private void SubscribeStartProcess(MarkingDataManager mgr)
        {
            string key = "DataManager_StartProcess";
            // Disposing the previous listener under the same key first keeps at most one
            // start-process handler alive.
            RemoveTaggedDisposable(key);
            IDisposable listener = EventListenerFactory.CreateStartProcessEventListener(mgr, MarkingDataManager_StartProcess);
            AddTaggedDisposable(key, listener);
        }

        /// <summary>
        ///  処理終了イベントを購読します。
        /// </summary>
        private void SubscribeEndProcess(MarkingDataManager mgr)
        {
            string key = "DataManager_EndProcess";
            // Same replace-then-add pattern as SubscribeStartProcess, for the end-process event.
            RemoveTaggedDisposable(key);
            IDisposable listener = EventListenerFactory.CreateEndProcessEventListener(mgr, MarkingDataManager_EndProcess);
            AddTaggedDisposable(key, listener);
        }

        /// <summary>
        ///  編集完了イベントを購読します。
        /// </summary>
        private void SubscribeCompleteEdit(IUpdatablePropertyGrid grid)
        {
            ThrowIf.Null(grid, nameof(grid));
            string key = "AssociatedObject_CompleteEdit";
            RemoveTaggedDisposable(key);
            // Livet's weak event listener attaches through the add lambda and detaches through the
            // remove lambda when it is disposed by the tag cleanup.
            var listener = new LivetWeakEventListener<EventHandler<PropertyEditEventArgs>, PropertyEditEventArgs>(
                h => new EventHandler<PropertyEditEventArgs>(h.Invoke),
                h => grid.CompleteEdit += h,
                h => grid.CompleteEdit -= h,
                AssociatedObject_CompleteEdit);
            AddTaggedDisposable(key, listener);
        }

        private void MarkingDataManager_StartProcess(object sender, StartProcessEventArgs e)
        {
            isUpdatingByCode = true;
        }

        private void MarkingDataManager_EndProcess(object sender, EndProcessEventArgs e)
        {
            isUpdatingByCode = false;
        }

        /// <summary>
        ///  編集完了時に、編集値を対象データへ反映します。
        /// </summary>
        private void AssociatedObject_CompleteEdit(object sender, PropertyEditEventArgs e)
        {
            // Skips CompleteEdit events raised while a previous edit is still being written.
            if (isClonedDataChangeActive)
            {
                return;
            }

            // The sender must be the updatable grid, because RefreshProperties is later called on
            // it.
            if (!(sender is IUpdatablePropertyGrid grid))
            {
                return;
            }

            // A name-filtered wrapper is unwrapped so that descriptors are read and written
            // against the real object.
            object editingSource = e.Source is NameFilteredObject filtered ? filtered.ReferencedObject : e.Source;
            if (editingSource == null)
            {
                return;
            }

            // A merged object stands for several targets. Every target gets its own list of
            // descriptor/value pairs, while a plain object gets a single list.
            MergedObject mergedObject = editingSource as MergedObject;
            bool isValueChanged = false;
            var updateItems = new List<Tuple<object, List<Tuple<PropertyDescriptor, object>>>>();
            if (mergedObject != null)
            {
                // Null Targets count as empty, and entries that are not MarkingDataBase are
                // dropped. With no targets, nothing changes and the no-change branch runs.
                IEnumerable<MarkingDataBase> targets = (mergedObject.Targets ?? new object[0]).OfType<MarkingDataBase>();
                foreach (MarkingDataBase target in targets)
                {
                    var items = new List<Tuple<PropertyDescriptor, object>>();
                    // Any null descriptor or rejected value returns at once. Values are only
                    // collected at this stage, so an aborted edit writes nothing to any target.
                    foreach (Tuple<PropertyDescriptor, object> newValue in e.NewValues)
                    {
                        PropertyDescriptor sourceDescriptor = newValue.Item1;
                        if (sourceDescriptor == null)
                        {
                            return;
                        }

                        // The descriptor is looked up by name on each target, because the incoming
                        // one belongs to the merged view. Targets without that property are simply
                        // skipped.
                        PropertyDescriptor descriptor = PropertyNameHelper.GetPropertyDescriptor(target, sourceDescriptor.Name);
                        if (descriptor != null)
                        {
                            // Conversion, validation and confirmation run once per target. A
                            // confirmation prompt can therefore appear once for each target.
                            Tuple<PropertyDescriptor, object> item = BuildUpdateItem(target, descriptor, newValue.Item2, e.UseConverter, e.CancelEditing, out bool changed);
                            if (item == null)
                            {
                                return;
                            }

                            items.Add(item);
                            isValueChanged |= changed;
                        }
                    }

                    // The target is added even when its list is empty.
                    updateItems.Add(Tuple.Create<object, List<Tuple<PropertyDescriptor, object>>>(target, items));
                }
            }
            else
            {
                var items = new List<Tuple<PropertyDescriptor, object>>();
                foreach (Tuple<PropertyDescriptor, object> newValue in e.NewValues)
                {
                    PropertyDescriptor descriptor = newValue.Item1;
                    if (descriptor == null)
                    {
                        return;
                    }

                    Tuple<PropertyDescriptor, object> item = BuildUpdateItem(editingSource, descriptor, newValue.Item2, e.UseConverter, e.CancelEditing, out bool changed);
                    if (item == null)
                    {
                        return;
                    }

                    items.Add(item);
                    isValueChanged |= changed;
                }

                updateItems.Add(Tuple.Create<object, List<Tuple<PropertyDescriptor, object>>>(editingSource, items));
            }

            // This is a deferred query over every collected descriptor in target order. It is
            // evaluated again at each use below.
            IEnumerable<PropertyDescriptor> updatedDescriptors = updateItems.SelectMany(v => v.Item2).Select(v => v.Item1);

            // True when at least one value differs from the current value on at least one target.
            if (isValueChanged)
            {
                try
                {
                    // The flag is raised before any write and cleared in the outer finally, even
                    // if the update throws.
                    isClonedDataChangeActive = true;
                    var clonedData = new Dictionary<MarkingDataBase, MarkingDataBase>();
                    try
                    {
                        if (mergedObject != null)
                        {
                            // Property-changed notifications from the merged object are suppressed
                            // while clones are built and re-enabled in the finally block.
                            mergedObject.IgnoreRaisePropertyChanged = true;
                        }

                        foreach (Tuple<object, List<Tuple<PropertyDescriptor, object>>> updateItem in updateItems)
                        {
                            if (updateItem.Item1 is MarkingDataBase original)
                            {
                                // Only clones receive the new values. The original-to-clone pairs
                                // are what UpdateMarkingData receives, so the originals are
                                // replaced through the manager rather than edited in place.
                                MarkingDataBase clone = ICloneableExtensionMethods.CreateClone<MarkingDataBase>(original);
                                foreach (Tuple<PropertyDescriptor, object> item in updateItem.Item2)
                                {
                                    item.Item1.SetValue(clone, item.Item2);
                                }

                                clonedData.Add(original, clone);
                            }
                        }
                    }
                    finally
                    {
                        if (mergedObject != null)
                        {
                            mergedObject.IgnoreRaisePropertyChanged = false;
                        }
                    }

                    // Worked example: if e.Undoable is false, the change is not undoable but is
                    // saved. If e.Undoable is true and IsUndoable is at its default true, it is
                    // both undoable and saved. If IsUndoable is false, it is neither, unless
                    // IsNeedSave forces saving.
                    bool isUndoable = false;
                    bool isSaveNeeded = true;
                    if (e.Undoable)
                    {
                        isUndoable = isSaveNeeded = IsUndoable;
                    }

                    if (IsNeedSave)
                    {
                        isSaveNeeded = true;
                    }

                    // clonedData is empty when no update target was marking data, for example a
                    // plain settings object.
                    if (0 < clonedData.Count)
                    {
                        // While the marking data condition reports editing, nothing is written,
                        // but the refresh and focus steps below still run.
                        if (!MarkingDataCondition.GetInstance().IsEditing)
                        {
                            if (mergedObject != null)
                            {
                                try
                                {
                                    mergedObject.IgnoreRaisePropertyChanged = true;
                                    // The descriptor cache is cleared and notifications are muted
                                    // while the targets are replaced.
                                    mergedObject.ClearDescriptorCache();
                                    CommonFeatures.UpdateMarkingData(clonedData, isUndoable, isSaveNeeded, false);
                                }
                                finally
                                {
                                    mergedObject.IgnoreRaisePropertyChanged = false;
                                    // Runs in finally, so the grid is told about every edited
                                    // property name even if the update throws. Notifications were
                                    // suppressed above, so this re-reads the merged values.
                                    IEnumerable<string> propertyNames = e.NewValues?.Select(v => v?.Item1?.Name);
                                    foreach (string propertyName in propertyNames)
                                    {
                                        mergedObject.ForceRaisePropertyChanged(propertyName);
                                    }
                                }
                            }
                            else
                            {
                                // Single-object path. When a backup is being edited, the week or
                                // marker action setting is also copied from the user environment
                                // into the root file.
                                CommonFeatures.UpdateMarkingData(clonedData, isUndoable, isSaveNeeded, false);
                                EnvironmentSetting environment = SelectedHostHolder.SelectedHost.UserEnvironment;
                                RootFile root = CommonFeatures.MarkingDataManager.MyRoot;
                                // The copy happens only when backup editing is active and both the
                                // environment and the root file exist.
                                if (SelectedHostHolder.IsBackupEdit && environment != null && root != null)
                                {
                                    if (editingSource is WeekSetting)
                                    {
                                        root.Week = environment.Calendar.Week;
                                    }

                                    if (editingSource is MarkerActionSetting)
                                    {
                                        root.MarkerActionSetting = environment.MarkerActionSetting;
                                    }
                                }
                            }
                        }
                    }
                    else if (!isUndoable)
                    {
                        // Reached when no target was marking data. The values are set directly
                        // through the descriptors, which is allowed only when undo is not
                        // requested; an undoable edit of such data throws instead.
                        foreach (Tuple<object, List<Tuple<PropertyDescriptor, object>>> updateItem in updateItems)
                        {
                            object target = updateItem.Item1;
                            foreach (Tuple<PropertyDescriptor, object> item in updateItem.Item2)
                            {
                                item.Item1.SetValue(target, item.Item2);
                            }
                        }
                    }
                    else
                    {
                        throw new NotImplementedException("Undoが必要な場合は、MarkingDataBaseを使用してください");
                    }
                }
                finally
                {
                    isClonedDataChangeActive = false;
                }

                // The grid is rebuilt only when refresh is enabled and some updated descriptor is
                // marked to refresh all.
                if (e.EnableRefresh && updatedDescriptors.Any(d => d.IsRefreshAll()))
                {
                    grid.RefreshProperties();
                }

                // When the edit was committed with Tab, focus moves from the first updated
                // property to the adjacent item, and Shift reverses the direction.
                if (IsKeyDown(Key.Tab))
                {
                    PropertyDescriptor focusingDescriptor = updatedDescriptors.FirstOrDefault();
                    (Control control, FocusNavigationDirection direction) = FindNextFocusingControl(AssociatedObject, focusingDescriptor);
                    MoveFocus(control, direction);
                }
            }
            else
            {
                // Nothing changed. Refresh is enabled, and a refresh-all descriptor triggers a
                // refresh, only while a manager process is running or when that descriptor forces
                // refresh. Otherwise the edit is cancelled so the editor shows the current value
                // again.
                bool needsRefresh = false;
                if (e.EnableRefresh)
                {
                    foreach (PropertyDescriptor descriptor in updatedDescriptors)
                    {
                        if ((isUpdatingByCode || descriptor.IsForceRefreshAll()) && descriptor.IsRefreshAll())
                        {
                            needsRefresh = true;
                            break;
                        }
                    }
                }

                if (needsRefresh)
                {
                    grid.RefreshProperties();
                    return;
                }

                e.CancelEditing?.Invoke();
            }
        }

        /// <summary>
        ///  次にフォーカスを移すコントロールと移動方向を取得します。
        /// </summary>
        private (Control, FocusNavigationDirection) FindNextFocusingControl(PropertyGrid grid, PropertyDescriptor focusingDescriptor)
        {
            // The items control is found by its template part name. If it or the property item is
            // missing, a null control is returned, and MoveFocus ignores it.
            PropertyItemsControl itemsControl = VisualTreeHelperEx.GetDescendantFromName<PropertyItemsControl>(grid, "PART_PropertyItemsControl");
            if (itemsControl != null)
            {
                List<PropertyItem> items = itemsControl.Items.OfType<PropertyItem>().ToList();
                PropertyItem item = items.FirstOrDefault(i => i.PropertyDescriptor?.Name == focusingDescriptor.Name);
                if (item != null)
                {
                    int index = items.IndexOf(item);
                    bool isBackward = IsKeyDown(Key.LeftShift) || IsKeyDown(Key.RightShift);
                    // Example with 5 items: forward from index 4 gives 5, which is at least Count,
                    // so focus leaves the grid with Next. Backward from index 0 gives -1, so it
                    // leaves with Previous. Any other index returns that item with First.
                    int nextIndex = isBackward ? index - 1 : index + 1;
                    if (items.Count <= nextIndex)
                    {
                        return (grid, FocusNavigationDirection.Next);
                    }

                    if (nextIndex < 0)
                    {
                        return (grid, FocusNavigationDirection.Previous);
                    }

                    return (items[nextIndex], FocusNavigationDirection.First);
                }
            }

            return (null, FocusNavigationDirection.Next);
        }

        /// <summary>
        ///  指定したコントロールへフォーカスを移動します。
        /// </summary>
        private void MoveFocus(Control control, FocusNavigationDirection direction)
        {
            if (control is PropertyItem item)
            {
                // Focus is moved at ContextIdle priority, so it runs after work queued at higher
                // priority, such as the layout caused by RefreshProperties.
                item.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    ContentControl valueContainer = VisualTreeHelperEx.GetDescendantFromName<ContentControl>(item, "PART_ValueContainer");
                    // Focus is not moved if it is already inside the value container.
                    if (valueContainer != null && !valueContainer.IsKeyboardFocusWithin)
                    {
                        valueContainer.MoveFocus(new TraversalRequest(direction));
                    }
                }));
                return;
            }

            if (control is PropertyGrid grid)
            {
                grid.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    grid.MoveFocus(new TraversalRequest(direction));
                }));
            }
        }

        private static bool IsKeyDown(Key key)
        {
            // Only the Down flag is tested, so a toggled state such as Caps Lock does not count as
            // pressed.
            return (Keyboard.GetKeyStates(key) & KeyStates.Down) == KeyStates.Down;
        }

        /// <summary>
        ///  更新対象のプロパティと値の組を作成します。
        /// </summary>
        private Tuple<PropertyDescriptor, object> BuildUpdateItem(object editingSource, PropertyDescriptor descriptor, object rawNewValue, bool useConverter, Action cancelAction, out bool isValueChanged)
        {
            // A null return means reject the edit. Cancelling and messages have already been
            // handled inside this method or its validation callback.
            isValueChanged = false;
            if (descriptor == null)
            {
                return null;
            }

            object newValue = rawNewValue;
            // The raw editor value is converted with the descriptor's TypeConverter in the current
            // culture. A conversion failure cancels the edit and shows the validation messages.
            if (useConverter)
            {
                newValue = ConvertValue(descriptor, editingSource, rawNewValue, out bool occurredException);
                if (occurredException)
                {
                    cancelAction?.Invoke();
                    ShowUpdateErrorMessage(editingSource, descriptor);
                    return null;
                }
            }

            // The type check runs after conversion, so a converted value is what must fit the
            // property type.
            if (!ValidateValueType(newValue, descriptor.PropertyType))
            {
                cancelAction?.Invoke();
                ShowUpdateErrorMessage(editingSource, descriptor);
                return null;
            }

            object oldValue = descriptor.GetValue(editingSource);
            // Example: an old value of 3 and a new value of 3 count as unchanged. The pair is
            // still returned, so it is written again, but validation and confirmation are skipped.
            if ((oldValue != null && !oldValue.Equals(newValue)) || (oldValue == null && newValue != null))
            {
                isValueChanged = true;
                // A false result without an exception means the attribute callback has already
                // cancelled the edit and shown its own message.
                if (!ValidateValue(newValue, editingSource, descriptor, cancelAction, out bool occurredException))
                {
                    if (occurredException)
                    {
                        cancelAction?.Invoke();
                        ShowUpdateErrorMessage(editingSource, descriptor);
                    }

                    return null;
                }

                if (!ConfirmBeforeUpdate(editingSource, descriptor, newValue))
                {
                    cancelAction?.Invoke();
                    return null;
                }
            }

            return Tuple.Create(descriptor, newValue);
        }

        private object ConvertValue(PropertyDescriptor descriptor, object source, object inValue, out bool occurredException)
        {
            occurredException = false;
            try
            {
                var context = new ContextInformation(descriptor, source);
                // ContextInformation passes the descriptor and instance to the converter. Any
                // exception is swallowed, and the raw value is returned with the flag set.
                return descriptor.Converter.ConvertFrom(context, CultureInfo.CurrentCulture, inValue);
            }
            catch
            {
                occurredException = true;
                return inValue;
            }
        }

        private bool ValidateValueType(object value, Type propertyType)
        {
            // A missing property type never validates.
            if (propertyType == null)
            {
                return false;
            }

            bool isValid = true;
            if (value == null)
            {
                // Null is accepted for reference types and Nullable<T>. For example, null for an
                // int property fails, while null for int? or string passes.
                if (propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null)
                {
                    isValid = false;
                }
            }
            else if (!propertyType.IsAssignableFrom(value.GetType()))
            {
                isValid = false;
            }

            return isValid;
        }

        private bool ValidateValue(object value, object editingSource, PropertyDescriptor descriptor, Action cancelAction, out bool occurredException)
        {
            occurredException = false;
            try
            {
                // The callback that receives a failing attribute cancels editing and shows that
                // attribute's message. If validation throws, the caller shows the general messages
                // instead.
                return descriptor.ValidateValue(
                    value,
                    editingSource,
                    () => { },
                    attr =>
                    {
                        cancelAction?.Invoke();
                        ShowUpdateErrorMessage(descriptor, attr);
                    });
            }
            catch
            {
                occurredException = true;
                return false;
            }
        }

        /// <summary>
        ///  更新前に確認を行います。
        /// </summary>
        private bool ConfirmBeforeUpdate(object data, PropertyDescriptor descriptor, object value)
        {
            // A null result means no confirmation was required, so the method returns true through
            // the null-coalescing fallback.
            bool? confirmed = null;
            NeedsConfirmationAttribute attribute = CustomAttributeHelper.GetAttributeFrom<NeedsConfirmationAttribute>(descriptor);
            if (attribute != null)
            {
                bool isEditAsOperator = CommonFeatures.MarkingDataManager.IsEditAsOperator;
                if (attribute.IsNeedConfirm(data, descriptor, value, isEditAsOperator))
                {
                    confirmed = ShowConfirm(attribute.ConfirmationMessage);
                }
            }

            // After the user agrees, a file-upgrade attribute also runs the logo resource upgrade,
            // and the upgrade's result replaces the confirmation.
            if (confirmed == true && attribute is VecExFileUpgradeConfirmationAttribute)
            {
                LogoObject logo = data as LogoObject;
                IResourceFileProvider provider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
                ResourceFile resource = provider?.GetLogoResource(logo?.DataResourceKey);
                var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
                messenger.Register(default(LogoFileImportProcessToken), "MK_ShowMessage");
                var process = new LogoFileImportProcess(messenger);
                confirmed = process.UpgradeVecExFile(resource);
            }

            return confirmed ?? true;
        }

        private bool ShowConfirm(string messageText)
        {
            // An empty message returns true without prompting. A missing response counts as
            // cancel.
            bool result = true;
            if (!string.IsNullOrEmpty(messageText))
            {
                var message = new ConfirmationMessage2(
                    messageText,
                    Resources.RES_Confirmation,
                    MessageBoxImage.Question,
                    MessageBoxButton.OKCancel,
                    MessageBoxResult.Cancel);
                bool? response = MessengerHelper.GetResponse("MK_ShowMessage", message)?.Response;
                result = response ?? false;
            }

            return result;
        }

        /// <summary>
        ///  更新エラーのメッセージを表示します。
        /// </summary>
        private void ShowUpdateErrorMessage(object editingSource, PropertyDescriptor descriptor)
        {
            // Attributes are tried in order, and only the first one that yields a non-empty
            // message is shown.
            IEnumerable<ValidationAttribute> validationAttributes =
                descriptor.Attributes?.OfType<ValidationAttribute>() ?? new ValidationAttribute[0];
            foreach (ValidationAttribute validationAttr in validationAttributes)
            {
                try
                {
                    // Instance-aware attributes see the edited object only while formatting. The
                    // finally block clears it again, including on the early return.
                    if (validationAttr is IInstanceValidataAttribute instanceAttr)
                    {
                        instanceAttr.Instance = editingSource;
                    }

                    if (ShowUpdateErrorMessage(descriptor, validationAttr))
                    {
                        return;
                    }
                }
                finally
                {
                    if (validationAttr is IInstanceValidataAttribute instanceAttr)
                    {
                        instanceAttr.Instance = null;
                    }
                }
            }
        }

        private bool ShowUpdateErrorMessage(PropertyDescriptor descriptor, ValidationAttribute validationAttr)
        {
            // These static settings are shared by all range attributes. They are set from this
            // descriptor before formatting, so range messages use its shift and decimal count.
            ShiftableRangeAttribute.ShiftToLeft = descriptor.GetShiftPoint();
            ShiftableRangeAttribute.NumberOfDecimal = descriptor.GetNumberOfDecimal();
            string errorMessage = validationAttr.FormatErrorMessage(descriptor.DisplayName);
            // An empty message returns false, which lets the caller try the next attribute.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                var message = new ConfirmationMessage2(
                    errorMessage,
                    Resources.RES_Error,
                    MessageBoxImage.None,
                    MessageBoxButton.OK,
                    MessageBoxResult.OK);
                MessengerHelper.Raise("MK_ShowMessage", message);
                return true;
            }

            return false;
        }
    }
}
