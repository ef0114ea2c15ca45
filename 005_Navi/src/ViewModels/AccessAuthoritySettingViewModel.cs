/*
 * Builds and keeps the state of the access-authority tab for one AuthFile, and writes every edit
 * back into that same file. Initialize stores the file and then fills two child sets. One holds
 * the basic property privileges taken from the definition tables. The other holds one
 * operation-privilege row for each ExecutableOperationId that function limits do not exclude. It
 * also works out whether the admin password is shown as set. A change to an operation row is
 * written through Settings.Add, and the two dialogs commit through callbacks that update the file
 * and mark an archived editing context as dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    // 表示データエディタのアクセス権限設定タブのビューモデル
    public class AccessAuthoritySettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Shown instead of the real password, which is never read back; only whether a password
        /// exists decides what AdminPassword returns.
        /// </summary>
        private const String DummyPassword = "********";

        /// <summary>
        /// True only while SetCanExecute changes a linked row, so the item-changed handler ignores
        /// that change instead of running the ApplyFile/RotateAngle pairing again.
        /// </summary>
        private bool isOperationPrivilegeChangeActive = false;
        /// <summary>
        /// Read by the row-change handler and both dialog callbacks; while it is null, row edits
        /// stay in the view models and the detail-editor command is disabled.
        /// </summary>
        private AuthFile _editingAuthFile;

        public AccessAuthoritySettingViewModel()
        {
        }

        // Initializerメソッド
        public void Initialize(AuthFile authFile)
        {
            ThrowIf.Null(authFile, nameof(authFile));

            // Stored before the child sets are built, so the handler and the commands already see
            // this file once the rows exist.
            this._editingAuthFile = authFile;
            this.InitializeBaseSettingsMarkingDataPrivilege(authFile);
            this.InitializeOperationPrivilege(authFile);
            // The setter also raises the change for AdminPassword, so the masked field updates
            // together with this flag.
            this.IsAdminPasswordEnabled = authFile.Users.HasLegacyUserPassword();
        }

        private void InitializeOperationPrivilege(AuthFile authFile)
        {
            ThrowIf.Null(authFile, nameof(authFile));

            var target = new Utilities.DispatcherCollectionEx<OperationPrivilegeViewModel>();
            target.Update(dc =>
            {
                // 互換性を保つためにExecutableOperationクラスが内包するパブリックスタティックフィールドを
                // 順番どおりに画面上に列挙する方法を廃止し、Enumで定義されるEnumを画面上に列挙するように変更した。
                // 表示項目が増える場合に備えて、authFile.Settings.Findが空の値を返すかどうかで分岐するように工夫した。

                // AuthFile.New相当のExecutableOperationが存在しない場合は、
                // 旧AuthFileの内容が保持されているExecutableOperationが存在する場合とない場合がありうる。
                // この場合、authFile.Settings.Findメソッドは空のインスタンスを返す。
                // 空のインスタンスに対し、read/write権限を操作した場合にAuthFile内に不正なデータが構築されないように、
                // フォームを開いた段階で操作権限編集用のViewModelにExecutableOperationオブジェクトを関連づければ、
                // フォーム上でのread/write操作の過程でExecutableOperationの内容がAuthFileに反映されるので、良い方法だと考えた。
                // 常に空のものを返すことも可能だが、編集後のチェックなどで不正なExecutableOperationと誤認する可能性がある。
                // 互換性の観点では、保持し続ける方法が良いだろうと考えている。
                // 表示データ編集ビューモデルを開始からキャンセルで終了では、編集前と内容が変わっていてはいけない。

                foreach (ExecutableOperationId operationId in Enum.GetValues(typeof(ExecutableOperationId)))
                {
                    // This id never gets a row.
                    if (operationId == ExecutableOperationId.NonOperationApplicable)
                    {
                        continue;
                    }
                    // An id without the attribute gives null here, and the comparison with true
                    // below keeps that id.
                    var limit = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(operationId);
                    // An id is skipped only when its limits report it as limited for the current
                    // FunctionLimitChecker.
                    if (limit?.IsLimited(FunctionLimitChecker.Current) == true)
                        continue;

                    var ope = authFile.Settings.Find(operationId);
                    var operationPrivilege = new OperationPrivilegeViewModel(operationId, ope);
                    dc.Add(operationPrivilege);
                }
            });

            const string TAG = "OperationPrivileges_ItemPropertyChanged";
            // Removing the tagged listener first means a repeated Initialize leaves exactly one
            // listener, on the new collection.
            this.RemoveTaggedDisposable(TAG);
            // Each row's property change is routed to OperationPrivileges_ItemPropertyChanged,
            // with the collection as sender.
            var el = Utilities.EventListenerFactory.CreateItemPropertyChangedEventListener(target, OperationPrivileges_ItemPropertyChanged);
            this.AddTaggedDisposable(TAG, el);
            // Assigning through the setter hands the old collection to its abandon callback.
            this.OperationPrivileges = target;
        }

        private void OperationPrivileges_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            // Skips the echo raised when SetCanExecute sets the linked row's CanExecute.
            if (this.isOperationPrivilegeChangeActive)
                return;

            // Only OperationPrivilegeViewModel items are handled; other senders are ignored.
            if (!(e.Item is OperationPrivilegeViewModel target))
                return;

            var af = this._editingAuthFile;
            if (af != null)
            {
                // スタンドアロン状態ならば、画面の編集内容をFilesデータに反映させる
                af.Settings.Add(target.Key, target.CanExecute);
                // 編集ファイルが再保存する必要があるかを設定
                this.UpdateBackupFileEditStatus();
            }

            // ApplyFile(1355)には、CanexecuteRotateAngleFunction(1380)に必要な権限が含まれている
            // 一方、CanExecuteRotateAngleFunction(1380)を有効にした際にApplyFileが強制的に
            // 有効になることを必須としていない。
            // 従って、ここではApplyFile(1355)をオフにした際にはあわせてCanExecuteRotateAngleFunction(1380)を
            // オフにし、CanExecuteRotateAngleFunction(1380)をオンにした際はApplyFile(1355)を
            // 強制的にオンにするように設定した。

            if (target.Key == ExecutableOperationId.CanExecuteApplyFile
                && target.CanExecute == false
                && sender is IEnumerable<OperationPrivilegeViewModel> items)
            {
                // If the RotateAngle row was left out by function limits, this is null and
                // SetCanExecute does nothing.
                var relatedVM = items.FirstOrDefault((i) => i.Key == ExecutableOperationId.CanExecuteRotateAngleFunction);
                // For example, unchecking ApplyFile also unchecks RotateAngle, both in its row and
                // in the file's settings.
                this.SetCanExecute(af, relatedVM, false);
            }
            else if (target.Key == ExecutableOperationId.CanExecuteRotateAngleFunction
                && target.CanExecute == true
                && sender is IEnumerable<OperationPrivilegeViewModel> items2)
            {
                var relatedVM = items2.FirstOrDefault((i) => i.Key == ExecutableOperationId.CanExecuteApplyFile);
                // Checking RotateAngle forces ApplyFile on; checking ApplyFile or unchecking
                // RotateAngle changes nothing else.
                this.SetCanExecute(af, relatedVM, true);
            }
        }

        private void SetCanExecute(AuthFile authFile, OperationPrivilegeViewModel target, bool canExecute)
        {
            // With no file held, the linked row is left unchanged as well.
            if (authFile is null || target is null)
                return;

            try
            {
                // Raised around the row change so that the property-changed event it triggers
                // returns early in the handler.
                this.isOperationPrivilegeChangeActive = true;
                target.CanExecute = canExecute;
                authFile.Settings.Add(target.Key, target.CanExecute);
                this.isOperationPrivilegeChangeActive = false;
            }
            catch
            {
                // Cleared on failure too, so an exception does not leave later row edits ignored;
                // the exception is then rethrown.
                this.isOperationPrivilegeChangeActive = false;
                throw;
            }
        }

        /// <summary>
        /// Marks the file dirty only when the selected host is an ArchivedFileEditingContext; any
        /// other host is left unchanged.
        /// </summary>
        private void UpdateBackupFileEditStatus()
        {
            // ArchivedFileEditingContextであるならば、Editingプロパティをマークする
            (SelectedHostHolder.SelectedHost as ArchivedFileEditingContext)?.SetIsArchivedFileDirty(true);
        }

        /// <summary>
        /// パスワード有効フラグを取得、設定します。
        /// </summary>
        private bool _isAdminPasswordEnabled;
        public bool IsAdminPasswordEnabled
        {
            get { return _isAdminPasswordEnabled; }
            private set
            {
                // AdminPassword is derived from this flag, so its notification follows the value
                // change.
                this.SetPropertyValue<bool>(value, ref this._isAdminPasswordEnabled);
                this.RaisePropertyChanged(nameof(this.AdminPassword));
            }
        }

        public string AdminPassword
        {
            get
            {
                // An empty string means no password; otherwise the fixed mask is shown, whatever
                // the password's length.
                if (!this.IsAdminPasswordEnabled)
                    return string.Empty;

                return DummyPassword;
            }
        }

        public MarkingDataPrivilegeViewModel BasicPropertyPrivileges
        {
            get { return this.GetChildren<MarkingDataPrivilegeViewModel>(); }
            private set
            {
                this.SetChildren(value);
            }
        }

        private Utilities.DispatcherCollectionEx<OperationPrivilegeViewModel> operationPrivileges;
        public Utilities.DispatcherCollectionEx<OperationPrivilegeViewModel> OperationPrivileges
        {
            get { return this.operationPrivileges; }
            private set
            {
                this.SetPropertyValue(value, ref this.operationPrivileges, () =>
                {
                    this.operationPrivileges.Abandon(() =>
                    {
                        this.operationPrivileges = null;
                    });
                });
            }
        }

        private ICommand showAdminPasswordEntryDialogCommand;
        public ICommand ShowAdminPasswordEntryDialogCommand
        {
            get
            {
                // The ref field lets CreateRelayCommand keep the command it builds for later reads
                // of this property.
                return CreateRelayCommand(ref this.showAdminPasswordEntryDialogCommand, (p) => this.ShowAdminPasswordEntryDialog());
            }
        }

        private void ShowAdminPasswordEntryDialog()
        {
            // The dialog view model is disposed on leaving the using block, after RaiseMessage
            // returns.
            using (var d = new AdminPasswordEntryDialogViewModel())
            {
                // Only whether a password exists is passed in, never the password itself.
                d.Initialize(this.IsAdminPasswordEnabled);
                d.CommitAction = (newPassword) =>
                {
                    // データ上の編集はこのメソッド経由で変更する
                    var af = this._editingAuthFile;
                    if (af != null)
                    {
                        // The new password goes into the file's users; this runs only when a file
                        // is held.
                        af.Users.SetLegacyUserPassword(newPassword);
                        this.UpdateBackupFileEditStatus();
                    }

                    // A null or empty password turns the flag off, which switches AdminPassword
                    // back to an empty string.
                    this.IsAdminPasswordEnabled = !String.IsNullOrEmpty(newPassword);
                };

                var mess = new GenericInteractionMessage<object>(d);
                // The string is the message key under which the view receives the dialog.
                this.RaiseMessage("MK_ShowAdminPasswordEntryDialog",
                                  mess);
            }
        }

        private ICommand showAccessAuthorityDetailEditorCommand;
        public ICommand ShowAccessAuthorityDetailEditorCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.showAccessAuthorityDetailEditorCommand,
                    p => this.ShowAccessAuthorityDetailEditor(this._editingAuthFile),
                    p => !(this._editingAuthFile is null)
                );
            }
        }

        private void ShowAccessAuthorityDetailEditor(AuthFile authFile)
        {
            ThrowIf.Null(authFile, nameof(authFile));

            using (var d = new AccessAuthorityViewModel())
            {
                // Copyしたインスタンスを編集させ、OKボタン押下時に反映する。
                var targetAuthFile = new AuthFile(authFile);
                // The dialog edits a copy built by the AuthFile constructor, so cancelling leaves
                // the held file untouched.
                d.Initialize(targetAuthFile);
                d.CommitAction = () =>
                {
                    // On OK, the copy's settings are applied to the held file, and the
                    // basic-settings rows are rebuilt from it.
                    authFile.Settings.Reconfigure(targetAuthFile.Settings);
                    // authFileのマーキングデータの基本設定タブにある項目の初期化を行う。
                    this.InitializeBaseSettingsMarkingDataPrivilege(authFile);
                    // 編集ファイルが再保存する必要があるかを設定
                    this.UpdateBackupFileEditStatus();
                };

                var mess = new GenericInteractionMessage<object>(d);
                this.RaiseMessage("MK_ShowAccessAuthorityDetailEditor",
                                  mess);
            }
        }

        /// <summary>
        /// 基本設定タブに表示するマーキングデータ項目を設定します。
        /// </summary>
        /// <param name="authFile"> AuthFileの基本設定権限に存在するもののみ表示を許可します</param>
        private void InitializeBaseSettingsMarkingDataPrivilege(AuthFile authFile)
        {
            ThrowIf.Null(authFile, nameof(authFile));

            var tables = AuthEditableSettingDefinitionTable.GetInstance();

            // Each definition list is filtered by the current function limits, so a property below
            // may have no definition and then gets no row.
            var generalSettingDefs = tables.GetDefinitions(typeof(GeneralSetting), FunctionLimitChecker.Current);
            var laserBaseSettingDefs = tables.GetDefinitions(typeof(LaserBaseSetting), FunctionLimitChecker.Current);
            var fmCounterSettingDefs = tables.GetDefinitions(typeof(FunctionCounterSetting), FunctionLimitChecker.Current);
            var textObjectDefs = tables.GetDefinitions(typeof(TextObject), FunctionLimitChecker.Current);

            // 定義ファイルで表示対象とするModelのプロパティ名、プロパティ名
            //   "XOffset","YOffset","ZOffset","RotationOffset" -> GeneralSetting
            //   "LaserPower","ScanSpeed" -> LaserBaseSetting
            //   "CurrentValue" -> FunctionCounterSetting
            //   "Data" -> TextObject
            var defs = new (IEnumerable<AuthEditableSettingDefinition> Defs, string Name)[]
            {
                (generalSettingDefs, nameof(GeneralSetting.XOffset)),
                (generalSettingDefs, nameof(GeneralSetting.YOffset)),
                (generalSettingDefs, nameof(GeneralSetting.ZOffset)),
                (generalSettingDefs, nameof(GeneralSetting.RotateOffset)),
                (laserBaseSettingDefs, nameof(LaserBaseSetting.LaserPower)),
                (laserBaseSettingDefs, nameof(LaserBaseSetting.ScanSpeed)),
                (fmCounterSettingDefs, nameof(FunctionCounterSetting.CurrentValue)),
                (textObjectDefs, nameof(TextObject.Data)),
            };

            var viewModels = new List<MarkingDataPropertyPrivilegeViewModel>();
            try
            {
                foreach (var item in defs)
                {
                    // Picks the first definition whose PropertyName matches ordinally; the tuple
                    // order sets the row order, with XOffset first and Data last.
                    var def = item.Defs.FirstOrDefault((d) => StringHelper.CompareOrdinal(d.PropertyName, item.Name));
                    if (def != null)
                    {
                        // Each row is tied to the setting the file holds for that definition's
                        // UnifiedId.
                        var settingValue = authFile.Settings.Find(def.UnifiedId);
                        var editablePropertyVM = new MarkingDataPropertyPrivilegeViewModel(def, settingValue, true);
                        viewModels.Add(editablePropertyVM);
                    }
                }
            }
            catch
            {
                // Rows built before the failure are copied out, cleared from the list and
                // disposed, then the exception is rethrown.
                var items = viewModels.ToArray();
                viewModels.Clear();
                foreach (var i in items)
                    i?.Dispose();
                throw;
            }

            // 再初期化時に素直にcolを変更できると良かったが、それができないので、
            // 引数とするデータの生成処理をCreateMarkingDataPrivilegeVM内へ移管し、
            // 文脈上の見通しを良くするようにしました。
            var target = CreateMarkingDataPrivilegeVM(viewModels, authFile);
            // The setter replaces the child; the rows now belong to the new group.
            this.BasicPropertyPrivileges = target;
        }

        private static MarkingDataPrivilegeViewModel CreateMarkingDataPrivilegeVM(IEnumerable<MarkingDataPropertyPrivilegeViewModel> viewModels,
                                                                                  AuthFile authFile)
        {
            var target = new MarkingDataPrivilegeViewModel(string.Empty);
            try
            {
                // On failure, the group and the rows already added to it are disposed, then the
                // exception is rethrown.
                target.Initialize(authFile, true);
                // A null list gives a group with no property rows.
                if (viewModels != null)
                {
                    target.PropertyPrivileges.Update((dc) =>
                    {
                        dc.AddRange(viewModels);
                    });
                }
                return target;
            }
            catch
            {
                // 関連付けたIDisposeオブジェクトを破棄する。
                target.Dispose();
                throw;
            }
        }
    }
}
