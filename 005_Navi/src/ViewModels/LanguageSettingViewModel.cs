/*
 * Lists the supported UI languages as radio items, marks the one matching the current culture, and
 * switches language through a confirm, save, disconnect and restart sequence. The constructor
 * builds the items once through GenerateItems. ChangeLanguageCommand runs ExecuteChangeLanguage,
 * and the isChanging flag refuses the command while a switch is being confirmed. If the operator
 * refuses at the confirmation or the save step, SelectCurrentCulture puts the selection back on
 * the current culture.
 */
namespace Navi.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Livet.Messaging.Windows;
    using LmCore.Utility;
    using LmData.Properties;
    using Navi.Messaging;
    using Navi.Process;
    using Navi.Utilities;

    /// <summary>
    /// 言語設定画面のビューモデルクラスです。<br/>
    /// </summary>
    public class LanguageSettingViewModel : ViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// Backing field. ExecuteChangeLanguage passes it to SelectCurrentCulture to restore the
        /// selection after a refused switch.
        /// </summary>
        private DispatcherCollectionEx<LanguageInfo> languageItems;

        /// <summary>
        /// 言語情報一覧項目を取得します。<br/>
        /// </summary>
        public DispatcherCollectionEx<LanguageInfo> LanguageItems
        {
            get { return this.languageItems; }
            private set
            {
                // Gives SetPropertyValue a callback that calls Abandon on the collection currently
                // in the field, with an inner callback that clears the field.
                this.SetPropertyValue(
                    value,
                    ref this.languageItems,
                    () => this.languageItems.Abandon(() => this.languageItems = null, true),
                    true);
            }
        }

        #endregion プロパティ

        #region コマンド

        private ICommand changeLanguageCommand;

        /// <summary>
        /// 言語を切り替えるためのコマンドを取得します。<br/>
        /// </summary>
        public ICommand ChangeLanguageCommand
        {
            get
            {
                return this.CreateRelayCommand<LanguageInfo>(
                    ref this.changeLanguageCommand,
                    p => this.ExecuteChangeLanguage(p),
                    p => this.CanExecuteChangeLanguage(p));
            }
        }

        #endregion コマンド

        /// <summary>
        /// Set from the start of ExecuteChangeLanguage until its finally block, so
        /// CanExecuteChangeLanguage returns false while the dialogs are open.
        /// </summary>
        private bool isChanging;

        public LanguageSettingViewModel()
        {
            this.LanguageItems = new DispatcherCollectionEx<LanguageInfo>(this.GenerateItems());
        }

        private bool CanExecuteChangeLanguage(LanguageInfo info)
        {
            // An item without a culture, or a switch already in progress, disables the command.
            return (info != null) && (info.Value != null) && (!this.isChanging);
        }

        private void ExecuteChangeLanguage(LanguageInfo info)
        {
            // Checked again because Execute can be called without CanExecute being consulted
            // first.
            if (!this.CanExecuteChangeLanguage(info))
            {
                return;
            }

            this.isChanging = true;

            try
            {
                var loaclizationHelper = LocalizationHelper.GetInstance();
                // All four dialog texts are built for the culture being selected, not for the
                // current one.
                var confirmationMessageText = loaclizationHelper.BuildConfirmationMessage(info.Value);
                var confirmationCaption = loaclizationHelper.BuildConfirmationCaption(info.Value);
                var acceptText = loaclizationHelper.BuildAcceptActionText(info.Value);
                var rejectText = loaclizationHelper.BuildRejectActionText(info.Value);
                var message = new ConfirmationMessage2(confirmationMessageText, confirmationCaption, MessageIconHelper.GetMessgeIcon("AskToRestartAppToApplyChanges"), MessageBoxButton.OKCancel, MessageBoxResult.Cancel)
                {
                    OkButtonContent = acceptText,
                    CancelButtonContent = rejectText,
                };

                var response = MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", message);
                // A null response counts as a refusal.
                var result = response?.Response ?? false;

                var confirmed = false;
                if (result)
                {
                    // The save process sends its own dialogs through these tokens, and each token
                    // is mapped to the root messenger key that shows that kind of dialog.
                    var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
                    messenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessage");
                    messenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditor");
                    messenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
                    messenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");
                    messenger.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
                    messenger.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicator2");

                    var host = new HostConnectionProcess(messenger);
                    var saveResult = host.SaveWithConfirm();

                    // Any save result other than Cancel lets the switch go ahead, and the new
                    // culture is stored only after the host has been disconnected and prepared for
                    // exit.
                    if (saveResult != SaveProcessResult.Cancel)
                    {
                        HostConnectionProcess.Disconnect(false);
                        HostConnectionProcess.PrepareForExit();
                        loaclizationHelper.SetCurrentCultureInfo(info.Value);
                        confirmed = true;
                    }
                }

                if (confirmed)
                {
                    // The return still runs the finally block, so isChanging is reset on the
                    // shutdown path as well.
                    AppShutdownHelper.StartShutdown(true);
                    return;
                }

                // 現在の言語と異なる言語が選択されていた場合は、選択をキャンセルします。
                SelectCurrentCulture(this.languageItems);
            }
            finally
            {
                this.isChanging = false;
            }
        }

        private IEnumerable<LanguageInfo> GenerateItems()
        {
            var loaclizationHelper = LocalizationHelper.GetInstance();
            var supportedList = loaclizationHelper.GetSupportedLanguage();
            // ToArray materializes the items, so SelectCurrentCulture marks the same instances
            // that are returned; a lazy sequence would create fresh, unselected items on each
            // enumeration. Entries with a null culture are dropped because GenerateItem returns
            // null for them.
            var items = supportedList.Select(i => this.GenerateItem(i.Item1, i.Item2)).Where(i => i != null).ToArray();

            // 現在の言語を選択済み状態として初期化する
            SelectCurrentCulture(items);

            return items;
        }

        private void SelectCurrentCulture(IEnumerable<LanguageInfo> items)
        {
            var helper = LocalizationHelper.GetInstance();
            var currentCulture = helper.GetCurrentCultureInfo();
            // Only the first item whose culture IsSameCulture matches is marked. No other item's
            // IsSelected is touched here, and if no item matches, nothing changes.
            var current = items.FirstOrDefault(i => helper.IsSameCulture(i.Value, currentCulture));

            if (current != null)
            {
                current.IsSelected = true;
            }
        }

        private LanguageInfo GenerateItem(CultureInfo culture, string displayName)
        {
            if (culture != null)
            {
                var item = new LanguageInfo
                {
                    Value = culture,
                    DisplayName = displayName,
                };

                return item;
            }

            return null;
        }
    }

    /// <summary>
    /// 言語情報です。<br/>
    /// </summary>
    public class LanguageInfo : RadioButtonInfo<CultureInfo>
    {
        public LanguageInfo()
            : base()
        {
        }
    }
}
