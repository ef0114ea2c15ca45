/*
 * Defines the base for all marker commands. CanExecute runs a fixed series of host-status checks
 * and then defers to a subclass's CanOperate; Execute raises a cancellable Operating event before
 * calling Operate. Every command shares one gate singleton, so while any command executes, or
 * waits for the host's DockedNumber to rise after its operation, commands using the default gate
 * check report themselves disabled. A PropertyChanged listener on the host status ends that wait
 * and raises Operated; commands built without waiting raise Operated right after Operate. Three
 * subclasses adapt the abstract pair to parameterless, typed-parameter and delegate forms.
 */
using Navi.Utilities;
using Livet.Commands;
using Livet.EventListeners.WeakEvents;
using static LmCore.CommonFeatures;
using LmCore.Exceptions;
using LmCore.Session;
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Linq;

namespace Navi.Commands
{
    /// <summary>
    /// Cancel starts false; an Operating handler sets it to stop Execute before any wait state is
    /// recorded or Operate runs.
    /// </summary>
    public class MarkerOperationCommandOperatingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// 操作の内容です。
        /// </summary>
        public object Parameter { get; private set; }

        /// <summary>
        /// ハードウェアの状態を監視しているインスタンスです。
        /// </summary>
        /// <remarks>
        /// プロパティの値は監視しているハードウェアの状態により常に変化します。
        /// </remarks>
        public ObservableHostStatus HostStatus { get; private set; }

        public MarkerOperationCommandOperatingEventArgs(object parameter, ObservableHostStatus hostStatus)
            : base(false)
        {
            this.Parameter = parameter;
            this.HostStatus = hostStatus;
        }
    }

    /// <summary>
    /// Passed to Operated handlers either right after Operate, for non-waiting commands, or once
    /// the host's DockedNumber has passed the recorded wait value.
    /// </summary>
    public class MarkerOperationCommandOperatedEventArgs : EventArgs
    {
        /// <summary>
        /// ハードウェアの状態を監視しているインスタンスです。
        /// </summary>
        public ObservableHostStatus HostStatus { get; private set; }

        public MarkerOperationCommandOperatedEventArgs(ObservableHostStatus hostStatus)
        {
            this.HostStatus = hostStatus;
        }
    }

    /// <summary>
    /// [共通] マーカーへの操作を伴うコマンドのベースクラスです。
    /// </summary>
    public abstract class MarkerOperationCommandBase
        : RelayCommandBase
    {
        /// <summary>
        /// Identifies the command class rather than the instance, because it holds the runtime type
        /// name; any instance of the same class matches a wait recorded under this key.
        /// </summary>
        private readonly string uniqueKey = String.Empty;

        /// <summary>
        /// When true, Execute records a wait in the gate and Operated is raised later by the status
        /// listener; when false, Operated fires right after Operate. Every command shown passes
        /// true.
        /// </summary>
        private readonly bool isWaitHostStatus = true;

        /// <summary>
        /// Holds tagged subscriptions; it stays null until the first one is added and is null again
        /// after Abandon.
        /// </summary>
        private Livet.LivetCompositeDisposable? disposables;
        /// <summary>
        /// Null means the AllowableMarkingStatus getter falls back to allowing every MarkingStatus.
        /// </summary>
        private LmCore.Session.MarkingStatus[]? allowableMarkingStatus;
        /// <summary>
        /// Defaults to All, so the four HasFlag checks in CanExecute pass unless a subclass narrows
        /// this value.
        /// </summary>
        private AllowableStatusType allowableStatus = AllowableStatusType.All;
        /// <summary>
        /// Null means the getter falls back to RejectAllErrorTypes.
        /// </summary>
        private LmCore.Exceptions.LaserMarkerException.ErrorType[]? rejectErrorTypes;

        /// <summary>
        /// すべての状態を許可する MarkingStatus 配列
        /// </summary>
        /// <remarks>
        /// allowableMarkingStatus フィールドが null の場合は、
        /// こちらを実行に適した状態を示す値として扱う
        /// </remarks>
        private static readonly LmCore.Session.MarkingStatus[] AllowAllMarkingStatus
            = System.Enum.GetValues(typeof(LmCore.Session.MarkingStatus))
                .Cast<LmCore.Session.MarkingStatus>()
                .ToArray();

        /// <summary>
        /// Standby のみを許可する MarkingStatus 配列
        /// </summary>
        private static readonly LmCore.Session.MarkingStatus[] AllowStandbyOnly
            = new[] { LmCore.Session.MarkingStatus.Standby };

        /// <summary>
        /// 許可しないエラー種別(FaybMSG/FileIOは許可)
        /// </summary> 
        private static readonly LmCore.Exceptions.LaserMarkerException.ErrorType[] RejectAllErrorTypes
            = System.Enum.GetValues(typeof(LmCore.Exceptions.LaserMarkerException.ErrorType))
                .Cast<LmCore.Exceptions.LaserMarkerException.ErrorType>()
                .Where(e => e != LmCore.Exceptions.LaserMarkerException.ErrorType.None
                    && e != LmCore.Exceptions.LaserMarkerException.ErrorType.FaybMSG
                    && e != LmCore.Exceptions.LaserMarkerException.ErrorType.FileIO)
                .ToArray();

        /// <summary>
        /// すべてのエラーを許可
        /// </summary>
        private static readonly LmCore.Exceptions.LaserMarkerException.ErrorType[] AcceptAllErrorTypes
            = new LmCore.Exceptions.LaserMarkerException.ErrorType[0];

        /// <summary>
        /// ハードウェアへの操作を行い始めたときに発生します。
        /// </summary>
        public event EventHandler<MarkerOperationCommandOperatingEventArgs>? Operating;

        /// <summary>
        /// ハードウェアへの操作を終えたときに発生します。
        /// </summary>
        public event EventHandler<MarkerOperationCommandOperatedEventArgs>? Operated;

        /// <summary>
        /// 現在の状態で操作内容が実行可能かを判定します。
        /// </summary>
        protected abstract bool CanOperate(object? parameter, ObservableHostStatus hostStatus);

        /// <summary>
        /// ハードウェアへの操作を行います。
        /// </summary>
        protected abstract void Operate(object? parameter, ObservableHostStatus hostStatus);

        /// <summary>
        /// 有効となるマーカーの状態を取得または設定します。
        /// </summary>
        protected AllowableStatusType AllowableStatus { private get => this.allowableStatus; set => this.allowableStatus = value; }

        /// <summary>
        /// 操作を適用可能なマーカーの状態値を取得または設定します。
        /// </summary>
        /// <value>
        /// 実行を許可するMarkingStatus値。<br/>
        /// 設定がない場合は、<see cref="AllowAllMarkingStatus"/>です。
        /// </value>
        protected LmCore.Session.MarkingStatus[] AllowableMarkingStatus { private get => this.allowableMarkingStatus ?? AllowAllMarkingStatus; set => this.allowableMarkingStatus = value; }

        /// <summary>
        /// 操作を許可しないエラー種別
        /// </summary>
        /// <value>
        /// 実行を許可しないErrorType値。<br/>
        /// 初期値は、<see cref="RejectAllErrorTypes"/>です。
        /// </value>
        protected LmCore.Exceptions.LaserMarkerException.ErrorType[] RejectErrorTypes { private get => this.rejectErrorTypes ?? RejectAllErrorTypes; set => this.rejectErrorTypes = value; }

        /// <summary>
        /// Standby 状態のみ操作を許可します。
        /// </summary>
        protected void ToAllowStandbyOnly()
        {
            this.allowableMarkingStatus = AllowStandbyOnly;
        }

        /// <summary>
        /// <see cref="RejectAllErrorTypes"/> を上書きして、エラーがあっても許可
        /// </summary>
        protected void ToAcceptAllErrorTypes()
        {
            // An empty array makes the Contains test in CanExecute always false, so no error type
            // blocks the command.
            this.rejectErrorTypes = AcceptAllErrorTypes;
        }

        /// <summary>
        /// Subscribes to host-status changes here, so each instance keeps its listener until
        /// Abandon disposes it.
        /// </summary>
        protected MarkerOperationCommandBase(bool isWaitHostStatus)
        {
            this.isWaitHostStatus = isWaitHostStatus;
            this.uniqueKey = this.GetType().ToString();

            this.SubscribeObservableHostStatusPropertyChanged();
        }

        /// <summary>
        /// イベント登録を解除します。
        /// </summary>
        public void Abandon()
        {
            // If this command class owns the pending wait, the wait is cleared first. This keeps
            // other commands from staying disabled after this instance's listener is removed.
            var sharedGate = MarkerOperationSharedGate.GetInstance();
            if (sharedGate.IsWaitng(this.uniqueKey))
            {
                sharedGate.ResetWaitngFlags();
            }

            // イベント登録をすべて解除
            this.RemoveAllTaggedDisposables();
        }

        /// <summary>
        /// 現在の状態で操作可能かを判定します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>変更可能な場合はtrue、そうでない場合はfalse。</returns>
        protected override bool CanExecute(object? parameter)
        {
            // Checks run in a fixed order and the first failing one disables the command. Example:
            // with AllowableStatus None and Standby only, a Standby marker still fails at the
            // DataLoad check while the marking data manager is busy.
            var gate = MarkerOperationSharedGate.GetInstance();
            // Read once, so every check below and CanOperate see the same status object.
            var hostStatus = HostStatusMonitor.GetInstance().HostStatus;

            // Subclasses may replace this test; EmergencyStopCommand does so to stay enabled while
            // another operation is pending.
            if (!this.HostStatusCheck(gate, hostStatus))
            {
                return false;
            }

            // 自己診断の操作や、OFFLINE 変更中は実行不可
            if (hostStatus.IsHostChanging || HostConnectionType.Online != hostStatus.ConnectionType)
            {
                return false;
            }

            // 帳票のデータ読み込み中は実行不可
            if (!AllowableStatus.HasFlag(AllowableStatusType.DataLoad)
                && MarkingDataManager.IsBusy)
                return false;

            // リモート中は実行不可
            if (!AllowableStatus.HasFlag(AllowableStatusType.Remote)
                && hostStatus.IsRemote)
                return false;

            // バックアップ/リストア中は実行不可
            if (!AllowableStatus.HasFlag(AllowableStatusType.BackupRestore)
                && hostStatus.IsDoingBackupRestore)
                return false;

            // 稼動モード中は実行不可
            if (!AllowableStatus.HasFlag(AllowableStatusType.Kado)
                && hostStatus.IsKadoStatus)
                return false;

            // マーカーの状態判定
            if (!this.AllowableMarkingStatus.Contains(hostStatus.MarkingStatus))
                return false;

            // エラー判定
            if (this.RejectErrorTypes.Contains(hostStatus.ErrorType))
                return false;

            // Reached only when every status check has passed, so subclass logic sees an online,
            // non-changing host in an allowed marking state.
            return this.CanOperate(parameter, hostStatus);
        }

        /// <summary>
        /// 操作中でも状態変化待機中でもなければtrueを返します。
        /// </summary>
        /// <returns>許諾ならtrue、不許諾ならfalse。</returns>
        protected virtual bool HostStatusCheck(MarkerOperationSharedGate gate, ObservableHostStatus hostStatus)
        {
            // Blocks every command, not just this one, while any command is inside Execute or any
            // wait is pending.
            if (gate.IsExecuting || gate.IsHostStatusWaitng)
                return false;

            // After ResetWaitngFlags the recorded number is 0, so this blocks waiting commands
            // only while the host's DockedNumber is 0 or below.
            if (isWaitHostStatus && gate.WaitngDockedNumber >= hostStatus.DockedNumber)
                return false;

            return true;
        }

        /// <summary>
        /// 操作を実行します。
        /// </summary>
        /// <param name="parameter"></param>
        protected override void Execute(object? parameter)
        {
            // Checked again, so a call made after the state has changed does nothing.
            if (!this.CanExecute(parameter))
            {
                return;
            }

            var gate = MarkerOperationSharedGate.GetInstance();
            try
            {
                // Set before the Operating event so CanExecute on any command reports false during
                // handlers and Operate; the finally block clears it on return, cancel or
                // exception.
                gate.IsExecuting = true;

                var hostStatus = HostStatusMonitor.GetInstance().HostStatus;

                if (this.Operating is not null)
                {
                    var eventArgs = new MarkerOperationCommandOperatingEventArgs(parameter, hostStatus);
                    this.Operating(this, eventArgs);
                    // A cancelled operation returns before any wait is recorded, so only
                    // IsExecuting was touched and finally clears it.
                    if (eventArgs.Cancel)
                    {
                        return;
                    }
                }

                if (isWaitHostStatus)
                {
                    // Recorded before Operate, so a DockedNumber rise reported while Operate is
                    // still running already completes this wait. Example: recorded 5; the host
                    // reports 6; the listener resets the gate and raises Operated.
                    gate.IsHostStatusWaitng = true;
                    gate.WaitngDockedNumber = hostStatus.DockedNumber;
                    gate.WaitngTargetKey = this.uniqueKey;
                }

                try
                {
                    this.Operate(parameter, hostStatus);
                }
                catch
                {
                    // A failed operation drops its wait so other commands are not left disabled
                    // until the next DockedNumber rise; the exception is then rethrown.
                    if (isWaitHostStatus)
                    {
                        gate.ResetWaitngFlags();
                    }
                    throw;
                }

                // イベントの発行可否を判定
                if (!isWaitHostStatus)
                {
                    // Waiting commands do not report completion here; the status listener reports
                    // it once the DockedNumber advances.
                    this.RaiseOperated(hostStatus);
                }
            }
            finally
            {
                gate.IsExecuting = false;
            }
        }

        /// <summary>
        /// 操作の完了を通知します。
        /// </summary>
        /// <param name="hostStatus"></param>
        private void RaiseOperated(ObservableHostStatus hostStatus)
        {
            if (this.Operated is not null)
            {
                var eventArgs = new MarkerOperationCommandOperatedEventArgs(hostStatus);
                this.Operated(this, eventArgs);
            }
        }

        /// <summary>
        /// ハードウェアの状態を監視するインスタンスを用意します。
        /// </summary>
        private void SubscribeObservableHostStatusPropertyChanged()
        {
            var hostStatus = HostStatusMonitor.GetInstance().HostStatus;

            // A fixed tag lets a repeated call replace the earlier listener instead of adding a
            // second one.
            var tag = $"{nameof(ObservableHostStatus)}_PropertyChanged";

            // 多重イベント防止のために登録解除
            this.RemoveTaggedDisposable(tag);

            var disposable = EventListenerFactory.CreatePropertyChangedEventListener(
                hostStatus,
                this.OnMarkerHostStatusMonitorPropertyChanged,
                true);

            this.AddTaggedDisposable(tag, disposable);
        }

        /// <summary>
        /// ハードウェアの状態変化を監視し、待機中の操作の完了を通知します。
        /// </summary>
        private void OnMarkerHostStatusMonitorPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Events from any sender other than an ObservableHostStatus are ignored.
            if (!(sender is ObservableHostStatus hostStatus))
                return;

            var isRequired = isWaitHostStatus;
            // Only DockedNumber changes matter, and only for commands that wait.
            if (isRequired && LmCore.Utility.StringHelper.CompareOrdinal(nameof(ObservableHostStatus.DockedNumber), e.PropertyName))
            {
                var gate = MarkerOperationSharedGate.GetInstance();
                // Completes the wait only for the owning class and only after the number moves
                // past the recorded value. Example: recorded 5; a change to 5 is ignored, and a
                // change to 6 resets the gate and raises Operated. The first matching instance
                // resets the gate, so later instances of the same class find no wait.
                if (gate.IsWaitng(this.uniqueKey) && gate.WaitngDockedNumber < hostStatus.DockedNumber)
                {
                    gate.ResetWaitngFlags();
                    this.RaiseOperated(hostStatus);
                }
            }
        }

        /// <summary>
        /// タグ付き Disposable を登録する
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="taggedTartget"></param>
        private void AddTaggedDisposable(string tag, IDisposable taggedTartget)
        {
            // The field is passed by reference so the helper can assign it while it is still null.
            CompositeDisposableHelper.AddTaggedDisposable(ref this.disposables, tag, taggedTartget);
        }

        /// <summary>
        /// タグ付き Disposable を解放して削除する
        /// </summary>
        /// <param name="tag"></param>
        private void RemoveTaggedDisposable(string tag)
        {
            CompositeDisposableHelper.RemoveTaggedDisposable(this.disposables, tag);
        }

        /// <summary>
        /// 全てのタグ付き Disposable を解放して削除する
        /// </summary>
        private void RemoveAllTaggedDisposables()
        {
            CompositeDisposableHelper.SafeDispose(this.disposables);
            // Nulled after disposal so no disposed container stays reachable from this command.
            this.disposables = null;
        }

        /// <summary>
        /// Attaches the handler to Operating through a Livet weak event listener; disposing the
        /// returned object detaches it.
        /// </summary>
        internal IDisposable SubscribeOperating(EventHandler<MarkerOperationCommandOperatingEventArgs> handler)
        {
            var eventListener = new LivetWeakEventListener<EventHandler<MarkerOperationCommandOperatingEventArgs>, MarkerOperationCommandOperatingEventArgs>(
                h => new EventHandler<MarkerOperationCommandOperatingEventArgs>(h.Invoke),
                h => this.Operating += h,
                h => this.Operating -= h,
                handler);

            return eventListener;
        }

        /// <summary>
        /// Attaches the handler to Operated through a Livet weak event listener; disposing the
        /// returned object detaches it.
        /// </summary>
        internal IDisposable SubscribeOperated(EventHandler<MarkerOperationCommandOperatedEventArgs> handler)
        {
            var eventListener = new LivetWeakEventListener<EventHandler<MarkerOperationCommandOperatedEventArgs>, MarkerOperationCommandOperatedEventArgs>(
                h => new EventHandler<MarkerOperationCommandOperatedEventArgs>(h.Invoke),
                h => this.Operated += h,
                h => this.Operated -= h,
                handler);

            return eventListener;
        }
    }

    /// <summary>
    /// Adapter for commands that take no parameter; both overrides discard the parameter and
    /// forward only the host status.
    /// </summary>
    public abstract class MarkerOperationCommand : MarkerOperationCommandBase
    {
        protected abstract bool CanOperate(ObservableHostStatus hostStatus);

        protected abstract void Operate(ObservableHostStatus hostStatus);

        protected MarkerOperationCommand(bool isWaitHostStatus)
            : base(isWaitHostStatus)
        {
        }

        protected override bool CanOperate(object? parameter, ObservableHostStatus hostStatus)
        {
            return this.CanOperate(hostStatus);
        }

        protected override void Operate(object? parameter, ObservableHostStatus hostStatus)
        {
            this.Operate(hostStatus);
        }
    }

    /// <summary>
    /// Adapter that casts the untyped command parameter to TParameter before calling the typed
    /// overloads, from CanExecute as well as Execute.
    /// </summary>
    public abstract class GenericMarkerOperationCommand<TParameter> : MarkerOperationCommandBase
    {
        protected abstract bool CanOperate(TParameter parameter, ObservableHostStatus hostStatus);

        protected abstract void Operate(TParameter parameter, ObservableHostStatus hostStatus);

        protected GenericMarkerOperationCommand(bool isWaitHostStatus)
            : base(isWaitHostStatus)
        {
        }

        protected override bool CanOperate(object? parameter, ObservableHostStatus hostStatus)
        {
            // For a value-type TParameter, a null parameter becomes its default value instead of
            // failing.
            TParameter value = default!;
            if (parameter is not null)
            {
                // A parameter of the wrong type throws InvalidCastException here.
                value = (TParameter)parameter;
            }

            return this.CanOperate(value, hostStatus);
        }

        protected override void Operate(object? parameter, ObservableHostStatus hostStatus)
        {
            TParameter value = default!;
            if (parameter is not null)
            {
                value = (TParameter)parameter;
            }

            this.Operate(value, hostStatus);
        }
    }

    /// <summary>
    /// Lets callers supply the operation and its extra check as delegates; a null predicate
    /// disables the command, and a null action makes Operate do nothing.
    /// </summary>
    public abstract class DelegatableMarkerOperationCommand : MarkerOperationCommandBase
    {
        private readonly Action<ObservableHostStatus> execute;
        private readonly Predicate<ObservableHostStatus> canExecute;

        protected DelegatableMarkerOperationCommand(bool isWaitHostStatus, Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
            : base(isWaitHostStatus)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        protected override bool CanOperate(object? parameter, ObservableHostStatus hostStatus)
        {
            return this.canExecute?.Invoke(hostStatus) ?? false;
        }

        protected override void Operate(object? parameter, ObservableHostStatus hostStatus)
        {
            this.execute?.Invoke(hostStatus);
        }
    }
}
