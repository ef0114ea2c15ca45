/*
 * Builds and edits the access-rights part of an authentication file. It shows one group per
 * marking-data class with per-property edit/view flags, plus a list of editable ranges. Initialize
 * must be called first: it stores the AuthFile, creates both collections, hooks a listener on
 * range items and calls Reset to fill them from the file's settings. Range edits and "clear all"
 * write straight into the held AuthFile's Settings. Apply runs the owner-supplied CommitAction and
 * then asks the window to close; Cancel only asks it to close.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Navi.Messaging;
using Navi.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class AccessAuthorityViewModel
        : ViewModelBase, IWindowCloseRequester
    {
        #region メンバ定義

        private DispatcherCollectionEx<MarkingDataPrivilegeViewModel> _markingDataPrivileges;
        private MarkingDataPrivilegeViewModel _currentMarkingDataPrivilege;
        private DispatcherCollectionEx<EditableRangeViewModel> _editableRanges;
        private AuthFile _editingAuthFile;

        #endregion

        #region デリゲートコマンド

        private ICommand _clearAllCommand;
        private ICommand _applyCommand;                     // 適用
        private ICommand _cancelCommand;                    // キャンセル
        #endregion

        #region プロパティ

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        /// <param name="authFile">書き込み対象となる認証ファイルのモデル。</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="authFile"/> が null。</exception>
        public void Initialize(AuthFile authFile)
        {
            // 引数のチェック
            ThrowIf.Null(authFile, nameof(authFile));

            // 変更可能なモデルを保持する
            this._editingAuthFile = authFile;

            // コレクションの生成
            this.MarkingDataPrivileges = new DispatcherCollectionEx<MarkingDataPrivilegeViewModel>();
            this.EditableRanges = new DispatcherCollectionEx<EditableRangeViewModel>();
            // The listener is stored under a fixed tag, and whatever was stored under that tag is
            // removed first, so calling Initialize again does not keep the listener that was
            // hooked to the earlier collection.
            var itemPropertyChangedEventListenerTag = nameof(this.EditableRanges_ItemPropertyChanged);
            this.RemoveTaggedDisposable(itemPropertyChangedEventListenerTag);
            var itemPropertyChangedEventListener = EventListenerFactory.CreateItemPropertyChangedEventListener(
                this.EditableRanges,
                this.EditableRanges_ItemPropertyChanged);
            this.AddTaggedDisposable(itemPropertyChangedEventListenerTag, itemPropertyChangedEventListener);

            // リセットを行い、画面表示を更新する
            this.Reset();
        }

        private void EditableRanges_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            // Property changes from anything other than a range item are ignored, as are changes
            // that arrive before an AuthFile is held.
            if (!(e.Item is EditableRangeViewModel vm)) return;
            if (!(this._editingAuthFile is AuthFile editAuthFile)) return;
            var key = vm.Key;
            // Whichever property changed, both the edit range and the browse range texts of the
            // item are written back under its key.
            editAuthFile.Settings.Add(key, EditableRangeType.ForEdit, vm.RangeTextForEdit);
            editAuthFile.Settings.Add(key, EditableRangeType.ForBrowse, vm.RangeTextForView);
        }

        /// <summary>
        /// リセットを行います。
        /// </summary>
        /// <remarks>操作を行わず、編集対象を保持した状態であれば再読み込み扱いになります。</remarks>
        private void Reset()
        {
            var privileges = this.MarkingDataPrivileges;
            var ranges = this.EditableRanges;
            if (privileges is null || ranges is null) return;
            // Existing items are disposed before the lists are rebuilt, so calling Reset again
            // reloads from the held file without keeping stale view models.
            this.ClearAll();

            // 対象となる認証ファイルからモデルを生成し、画面表示を更新する。
            if (this._editingAuthFile is AuthFile authFile)
            {

                this.ResetMarkingDataPrivileges(authFile);
                // The first group becomes the selection; with no groups the selection stays null.
                this.CurrentMarkingDataPrivilege = privileges.FirstOrDefault();
                this.ResetEditableRanges(authFile);
            }
        }

        #region MarkingDataに関するロジック

        private void ResetMarkingDataPrivileges(AuthFile authFile)
        {
            ThrowIf.Null(authFile, nameof(authFile));
            var target = this.MarkingDataPrivileges;
            if (target is null) return;

            // One group is built per class type from the definition table, using only the
            // definitions allowed by the current function limits; each property view model pairs a
            // definition with the setting found for its UnifiedId.
            target.Update(t =>
            {
                var instance = AuthEditableSettingDefinitionTable.GetInstance();
                var classTypes = instance.GetClassTypes();
                foreach (var type in classTypes)
                {
                    var definitions = instance
                        .GetDefinitions(type, FunctionLimitChecker.Current);

                    var viewModels = new List<MarkingDataPropertyPrivilegeViewModel>();
                    try
                    {
                        foreach (var definition in definitions)
                        {
                            var setting = authFile.Settings
                                .Find(definition.UnifiedId);

                            var viewModel = new MarkingDataPropertyPrivilegeViewModel(
                                definition,
                                setting,
                                false);
                            viewModels.Add(viewModel);
                        }
                    }
                    catch
                    {
                        var viewModelArr = viewModels.ToArray();
                        viewModels.Clear();

                        foreach (var viewModel in viewModelArr)
                        {
                            viewModel?.Dispose();
                        }

                        throw;
                    }

                    //定義が存在するなら、表示対象としてビューモデルを追加
                    if (0 < viewModels.Count)
                    {
                        var name = type.ToDisplayName();
                        var viewModel = CreateMarkingDataPrivilegeVM(name, viewModels, authFile);
                        t.Add(viewModel);
                    }
                }
            });
        }

        private static MarkingDataPrivilegeViewModel CreateMarkingDataPrivilegeVM(
            string name,
            IEnumerable<MarkingDataPropertyPrivilegeViewModel> viewModels,
            AuthFile authFile)
        {
            // A null name becomes an empty string; if Initialize or filling the property list
            // throws, the new group is disposed and the exception is rethrown.
            var viewModel = new MarkingDataPrivilegeViewModel(name ?? string.Empty);
            try
            {
                viewModel.Initialize(authFile, false);

                if (!(viewModels is null))
                {
                    viewModel.PropertyPrivileges.Update(t =>
                    {
                        t.AddRange(viewModels);
                    });
                }

                return viewModel;
            }
            catch
            {
                viewModel.Dispose();
                throw;
            }
        }

        #endregion

        #region EditableRangeに関するロジック

        private void ResetEditableRanges(AuthFile authFile)
        {
            LmCore.Utility.ThrowIf.Null(authFile, nameof(authFile));
            var target = this.EditableRanges;
            if (target is null) return;

            target.Update(t =>
            {
                // Every value of EditableRangeCollectionId except Unknown is considered. A value
                // is skipped only when its TargetFunctionLimitsAttribute reports it as limited for
                // the current checker; a value with no such attribute is always shown.
                foreach (EditableRangeCollectionId id in System.Enum.GetValues(typeof(EditableRangeCollectionId)))
                {
                    if (id == EditableRangeCollectionId.Unknown) continue;
                    var lim = CustomAttributeHelper
                        .GetAttributeFrom<TargetFunctionLimitsAttribute>(id);
                    if (lim?.IsLimited(FunctionLimitChecker.Current) == true) continue;
                    // Both the edit range and the browse range are looked up for the id and given
                    // to one view model, matching the pair the change handler writes back.
                    var editRange = authFile.Settings
                            .Find(id, EditableRangeType.ForEdit);
                    var viewRange = authFile.Settings
                            .Find(id, EditableRangeType.ForBrowse);
                    var viewModel = new EditableRangeViewModel(id, editRange, viewRange);
                    t.Add(viewModel);
                }
            });
        }

        #endregion

        private void ClearAll()
        {
            // The selection is cleared before the items are disposed, so it never points at a
            // disposed group.
            this.CurrentMarkingDataPrivilege = null;
            this.MarkingDataPrivileges?.ClearWithDispose();
            this.EditableRanges?.ClearWithDispose();
        }

        /// <summary>
        /// Supplied by the owner of the dialog and only run from Apply; the private getter keeps
        /// other code from invoking it.
        /// </summary>
        internal Action CommitAction { private get; set; }

        /// <summary>
        /// Turns off both edit and view on every property of every group, treating a group with
        /// null PropertyPrivileges as empty.
        /// </summary>
        private void ClearAllMarkingDataPrivilege()
        {
            var privileges = this.MarkingDataPrivileges;
            if (privileges is null) return;
            var defTable = AuthEditableSettingDefinitionTable.GetInstance();
            var propertyPrivilegeVMs = privileges
                .SelectMany(c => c.PropertyPrivileges ?? Enumerable.Empty<MarkingDataPropertyPrivilegeViewModel>());
            foreach (var propertyPrivilegeVM in propertyPrivilegeVMs)
            {
                propertyPrivilegeVM.CanEdit = false;
                propertyPrivilegeVM.CanWatch = false;
                // A property whose UnifiedId has no definition in the table is turned off on
                // screen only; nothing is written to the file for it.
                var def = defTable.Find(propertyPrivilegeVM.UnifiedId);
                if (def is null) continue;

                if (this._editingAuthFile is AuthFile authFile)
                {
                    // The flags just set to false are written back, so each property with a
                    // definition ends with edit and view both off in the file.
                    authFile.Settings.Add(def,
                        propertyPrivilegeVM.CanEdit,
                        propertyPrivilegeVM.CanWatch);
                }
            }
        }

        private void Apply()
        {
            // CommitAction runs before the close request, with Cancel set to false on the event
            // arguments; Cancel below raises the close request with Cancel set to true and never
            // runs CommitAction.
            this.CommitAction?.Invoke();
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        private void Cancel()
        {
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;
        /// <summary>
        /// Always true for this dialog.
        /// </summary>
        public bool IsClosedByPageNavigated => true;
        public DispatcherCollectionEx<MarkingDataPrivilegeViewModel> MarkingDataPrivileges
        {
            get => this._markingDataPrivileges;
            // When the collection is replaced, the callback hands the collection to Abandon with
            // doDisposeItems set to true, and its cleanup step sets the backing field to null.
            private set => this.SetPropertyValue(
                       value, ref this._markingDataPrivileges,
                       () =>
                       {
                           this._markingDataPrivileges.Abandon(() =>
                           {
                               this._markingDataPrivileges = null;
                           }, doDisposeItems: true);
                       });
        }

        public MarkingDataPrivilegeViewModel CurrentMarkingDataPrivilege
        {
            get => this._currentMarkingDataPrivilege;
            set => this.SetPropertyValue(value, ref this._currentMarkingDataPrivilege);
        }

        public DispatcherCollectionEx<EditableRangeViewModel> EditableRanges
        {
            get => this._editableRanges;
            private set => this.SetPropertyValue(
                       value, ref this._editableRanges,
                       () =>
                       {
                           this._editableRanges.Abandon(() =>
                           {
                               this._editableRanges = null;
                           }, doDisposeItems: true);
                       });
        }

        public ICommand ClearAllCommand =>
            CreateRelayCommand(ref this._clearAllCommand,
                p=>this.ClearAllMarkingDataPrivilege());

        /// <summary>
        /// Apply has no can-execute check, so it is always available, as is Cancel.
        /// </summary>
        public ICommand ApplyCommand =>
            CreateRelayCommand(ref this._applyCommand, p => this.Apply());

        public ICommand CancelCommand =>
            CreateRelayCommand(ref this._cancelCommand, p => this.Cancel());

        #endregion
    }
}
