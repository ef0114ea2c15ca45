/*
 * Backs a dialog that lets the user pick a free ID for a new counter, limit-date or lot setting.
 * Initialize chooses an inclusive ID range from the kind of parent and the setting type: a
 * RootFile uses the common ranges, and a MarkingFile uses the individual ones. It then offers
 * every ID in that range not already used by a setting of the matching class, and preselects the
 * first. The apply command is enabled only when the caller has supplied ApplyAction and a
 * CheckPrecondition that returns true. Applying hands SelectedId to ApplyAction and asks the
 * window to close with Cancel false; cancelling asks with Cancel true.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Livet.Messaging;
using LmData.Properties;
using Navi.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// 登録可能機能設定選択のビュー モデルです。
    /// </summary>
    public class RegistrableFunctionSettingSelectorViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// Default kind until Initialize overwrites it.
        /// </summary>
        private SettingType _settingType = SettingType.FunctionCounterSetting;
        private IEnumerable<int>? _registrableIds;
        /// <summary>
        /// -1 means nothing is selected; it stays so when Initialize finds no free ID.
        /// </summary>
        private int _selectedId = -1;
        private ICommand? _applyCommand;
        private ICommand? _cancelCommand;

        /// <summary>
        /// 外部からウィンドウのクローズを要求された際に発生するイベントです。
        /// </summary>
        public event CancelEventHandler? WindowCloseRequest;

        /// <summary>
        /// ページ遷移でクローズする設定になっているかどうかを表す読み取り専用プロパティです。
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>
        /// 機能の種類を取得します。
        /// </summary>
        public SettingType SettingType
        {
            get => _settingType;
            private set => SetPropertyValue(value, ref _settingType, nameof(SettingType));
        }

        /// <summary>
        /// 登録可能IDを取得します。
        /// </summary>
        public IEnumerable<int>? RegistrableIds
        {
            get => _registrableIds;
            private set => SetPropertyValue(value, ref _registrableIds, nameof(RegistrableIds));
        }

        /// <summary>
        /// 選択されたIDを取得または設定します。
        /// </summary>
        public int SelectedId
        {
            get => _selectedId;
            set => SetPropertyValue(value, ref _selectedId, nameof(SelectedId));
        }

        /// <summary>
        /// While unset, the apply command is disabled, since CanApply turns a missing answer into
        /// false.
        /// </summary>
        internal Func<bool>? CheckPrecondition
        {
            private get;
            set;
        }

        /// <summary>
        /// Receives the chosen ID; it must be set before the apply command can run.
        /// </summary>
        internal Action<int>? ApplyAction
        {
            private get;
            set;
        }

        /// <summary>
        /// ビュー側に公開する<see cref="ConfirmationMessage"/>の確認結果を反映するコマンドを取得します。
        /// </summary>
        public ICommand ApplyCommand =>
            CreateRelayCommand(ref _applyCommand, p => Apply(), p => CanApply());

        /// <summary>
        /// ビュー側に公開する取消コマンドを取得します。
        /// </summary>
        public ICommand CancelCommand =>
            CreateRelayCommand(ref _cancelCommand, p => Cancel());

        internal void Initialize(ItemBase? parent, SettingType type)
        {
            // Recorded first, so the view gets the kind even when the parent matches neither file
            // type and no IDs are computed.
            SettingType = type;

            // RootFile is tested before MarkingFile; a parent of any other type, or null, leaves
            // RegistrableIds as it was, which is null on a fresh instance.
            if (parent is RootFile)
            {
                if (type == SettingType.FunctionCounterSetting)
                {
                    var min = LmData.Properties.Constants.Default.CommonCounterIDMin;
                    var max = LmData.Properties.Constants.Default.CommonCounterIDMax;
                    RegistrableIds = CreateRegistrableIds<FunctionCounterSetting>(parent, min, max);
                }
                else if (type == SettingType.FunctionDateSetting)
                {
                    var min = LmData.Properties.Constants.Default.CommonLimitDateIDMin;
                    var max = LmData.Properties.Constants.Default.CommonLimitDateIDMax;
                    RegistrableIds = CreateRegistrableIds<FunctionLimitDateSetting>(parent, min, max);
                }
                else if (type == SettingType.FunctionLotSetting)
                {
                    var min = LmData.Properties.Constants.Default.CommonLotIDMin;
                    var max = LmData.Properties.Constants.Default.CommonLotIDMax;
                    RegistrableIds = CreateRegistrableIds<FunctionLotSetting>(parent, min, max);
                }
            }
            else if (parent is MarkingFile)
            {
                if (type == SettingType.FunctionCounterSetting)
                {
                    var min = LmData.Properties.Constants.Default.IndvidualCounterIDMin;
                    var max = LmData.Properties.Constants.Default.IndvidualCounterIDMax;
                    RegistrableIds = CreateRegistrableIds<FunctionCounterSetting>(parent, min, max);
                }
                else if (type == SettingType.FunctionDateSetting)
                {
                    var min = LmData.Properties.Constants.Default.IndvidualLimitDateIDMin;
                    var max = LmData.Properties.Constants.Default.IndvidualLimitDateIDMax;
                    RegistrableIds = CreateRegistrableIds<FunctionLimitDateSetting>(parent, min, max);
                }
                else if (type == SettingType.FunctionLotSetting)
                {
                    var min = LmData.Properties.Constants.Default.IndvidualLotIDMin;
                    var max = LmData.Properties.Constants.Default.IndvidualLotIDMax;
                    RegistrableIds = CreateRegistrableIds<FunctionLotSetting>(parent, min, max);
                }
            }

            // Enumerable.Except keeps the order of the range, so the first entry is the lowest
            // free ID; for example free IDs 1, 3, 5 preselect 1.
            if (!RegistrableIds.IsNullOrEmpty())
            {
                SelectedId = RegistrableIds.First();
            }
        }

        private IEnumerable<int> CreateRegistrableIds<T>(ItemBase? parent, int minId, int maxId)
            where T : FunctionSettingBase
        {
            // Returned unchanged for a null parent or a parent without settings, giving an empty
            // sequence rather than null.
            var results = Enumerable.Empty<int>();

            if (parent is not null)
            {
                var settings = parent.Settings;

                if (settings is not null)
                {
                    // Both bounds are inclusive: min 1 and max 5 give a count of 5, the IDs 1 to
                    // 5. When max is below min - 1 the count is negative and Enumerable.Range
                    // throws ArgumentOutOfRangeException.
                    var regIds = Enumerable.Range(minId, maxId - minId + 1);
                    var setIds = settings.OfType<T>().Select(s => s.ID);
                    // With IDs 1 to 5 and existing settings of type T using 2 and 4, the result is
                    // 1, 3, 5; settings of other classes reserve nothing. ToArray takes the result
                    // now, so later changes to the settings do not alter the offered list.
                    results = regIds.Except(setIds).ToArray();
                }
            }

            return results;
        }

        // 反映できるかどうかを返します。
        private bool CanApply()
        {
            if (ApplyAction is null)
            {
                return false;
            }

            // CheckPrecondition is called each time CanApply runs, so its answer can change while
            // the dialog is open.
            return CheckPrecondition?.Invoke() ?? false;
        }

        // 「はい」コマンドを実行します。
        private void Apply()
        {
            // Repeats the CanExecute test because Execute may be invoked without it; this also
            // ensures ApplyAction is set below.
            if (!CanApply())
            {
                return;
            }

            ApplyAction?.Invoke(SelectedId);

            // The close request follows the callback, so the window stays open until ApplyAction
            // returns; Cancel false distinguishes this path from Cancel.
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: false));
        }

        // 「いいえ」コマンドを実行します。
        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: true));
        }

        private void RaiseWindowCloseRequest(object? sender, CancelEventArgs e)
        {
            // 外部からの終了を要求されたことを通知する
            WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
