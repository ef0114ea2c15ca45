/*
 * Backs a dialog in which the user ticks which items a full restore should bring back: IP address,
 * marker name, EtherNet/IP and the finder setting. Initialize hides every item not listed as
 * editable, and the checkboxes bind to the IsChecked properties. Applying packs the four ticks
 * into a FullRestoreOptions and passes it to ApplyAction if one is set, then asks the window to
 * close with Cancel false. Cancelling asks with Cancel true and passes nothing.
 */
using LmCore.Backup;
using LmCore.Utility;
using Livet.Messaging;
using Navi.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーカー復元項目選択のビュー モデルです。
    /// </summary>
    public class RestoreItemSelectorViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// All items start unticked, so an untouched dialog produces options with every entry
        /// false.
        /// </summary>
        private bool isCheckedIpAdress;
        private bool isCheckedMarkerName;
        private bool isCheckedEtherNetIp;
        private bool isCheckedFinderSetting;

        /// <summary>
        /// All items start visible, and stay so if Initialize is never called or is given null.
        /// </summary>
        private bool isVisibleIpAdress = true;
        private bool isVisibleMarkerName = true;
        private bool isVisibleEtherNetIp = true;
        private bool isVisibleFinderSetting = true;

        private ICommand? applyCommand;
        private ICommand? cancelCommand;

        /// <summary>
        /// 外部からウィンドウのクローズを要求された際に発生するイベントです。
        /// </summary>
        public event CancelEventHandler? WindowCloseRequest;

        /// <summary>
        /// ページ遷移でクローズする設定になっているかどうかを表す読み取り専用プロパティです。
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>
        /// IP アドレス項目を表示するか否かを取得します。
        /// </summary>
        public bool IsVisibleIpAdress
        {
            get => isVisibleIpAdress;
            private set => SetPropertyValue(value, ref isVisibleIpAdress, nameof(IsVisibleIpAdress));
        }

        /// <summary>
        /// マーカー名項目を表示するか否かを取得します。
        /// </summary>
        public bool IsVisibleMarkerName
        {
            get => isVisibleMarkerName;
            private set => SetPropertyValue(value, ref isVisibleMarkerName, nameof(IsVisibleMarkerName));
        }

        /// <summary>
        /// EtherNet/IP 項目を表示するか否かを取得します。
        /// </summary>
        public bool IsVisibleEtherNetIp
        {
            get => isVisibleEtherNetIp;
            private set => SetPropertyValue(value, ref isVisibleEtherNetIp, nameof(IsVisibleEtherNetIp));
        }

        /// <summary>
        /// レーザーヘッド設定項目を表示するか否かを取得します。
        /// </summary>
        public bool IsVisibleFinderSetting
        {
            get => isVisibleFinderSetting;
            private set => SetPropertyValue(value, ref isVisibleFinderSetting, nameof(IsVisibleFinderSetting));
        }

        /// <summary>
        /// IP アドレス項目を復元するか否かを取得または設定します。
        /// </summary>
        public bool IsCheckedIpAdress
        {
            get => isCheckedIpAdress;
            set => SetPropertyValue(value, ref isCheckedIpAdress, nameof(IsCheckedIpAdress));
        }

        /// <summary>
        /// マーカー名項目を復元するか否かを取得または設定します。
        /// </summary>
        public bool IsCheckedMarkerName
        {
            get => isCheckedMarkerName;
            set => SetPropertyValue(value, ref isCheckedMarkerName, nameof(IsCheckedMarkerName));
        }

        /// <summary>
        /// EtherNet/IP 項目を復元するか否かを取得または設定します。
        /// </summary>
        public bool IsCheckedEtherNetIp
        {
            get => isCheckedEtherNetIp;
            set => SetPropertyValue(value, ref isCheckedEtherNetIp, nameof(IsCheckedEtherNetIp));
        }

        /// <summary>
        /// レーザーヘッド設定項目を復元するか否かを取得または設定します。
        /// </summary>
        public bool IsCheckedFinderSetting
        {
            get => isCheckedFinderSetting;
            set => SetPropertyValue(value, ref isCheckedFinderSetting, nameof(IsCheckedFinderSetting));
        }

        /// <summary>
        /// Optional: Apply still closes the window when this is null, just without handing the
        /// choice on.
        /// </summary>
        internal Action<FullRestoreOptions>? ApplyAction
        {
            private get;
            set;
        }

        /// <summary>
        /// ビュー側に公開する<see cref="ConfirmationMessage"/>の確認結果を反映するコマンドを取得します。
        /// </summary>
        public ICommand ApplyCommand =>
            CreateRelayCommand(ref applyCommand, p => Apply());

        /// <summary>
        /// ビュー側に公開する取消コマンドを取得します。
        /// </summary>
        public ICommand CancelCommand =>
            CreateRelayCommand(ref cancelCommand, p => Cancel());

        internal void Initialize(IEnumerable<FullRestoreOptionType>? isEditables)
        {
            // A null list keeps the current visibility, but a non-null list sets each item purely
            // by membership, so an empty list hides all four.
            if (isEditables is not null)
            {
                // Membership is tested with Enumerable.Contains, so duplicates in the list change
                // nothing.
                IsVisibleIpAdress = isEditables.Contains(FullRestoreOptionType.IpAdress);
                IsVisibleMarkerName = isEditables.Contains(FullRestoreOptionType.MarkerName);
                IsVisibleEtherNetIp = isEditables.Contains(FullRestoreOptionType.EtherNetIp);
                IsVisibleFinderSetting = isEditables.Contains(FullRestoreOptionType.FinderSetting);
            }
        }

        // 「はい」コマンドを実行します。
        private void Apply()
        {
            // The options are built at the moment of applying, so they reflect the final tick
            // state.
            ApplyAction?.Invoke(ConvertToRestoreOptions());

            // Raised even when ApplyAction is null; Cancel false tells the listener this was the
            // apply path.
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: false));
        }

        // 「いいえ」コマンドを実行します。
        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: true));
        }

        private FullRestoreOptions ConvertToRestoreOptions()
        {
            // All four entries are written, including items hidden by Initialize; a hidden item
            // carries whatever tick it has, false by default.
            var results = new FullRestoreOptions();
            results[FullRestoreOptionType.IpAdress] = IsCheckedIpAdress;
            results[FullRestoreOptionType.MarkerName] = IsCheckedMarkerName;
            results[FullRestoreOptionType.EtherNetIp] = IsCheckedEtherNetIp;
            results[FullRestoreOptionType.FinderSetting] = IsCheckedFinderSetting;
            return results;
        }

        /// <summary>
        /// Without a subscriber the close request is dropped and the window stays open.
        /// </summary>
        private void RaiseWindowCloseRequest(object? sender, CancelEventArgs e)
        {
            // 外部からの終了を要求されたことを通知する
            WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
