/*
 * A generic command that runs caller-supplied delegates, with an optional predicate that decides
 * whether it can run. With no host status, or a host connection other than Online, CanExecute
 * returns true without any base checks. Online, the base checks apply: all host statuses and all
 * error types are accepted, and the marking status must be Unknown or Standby. CanOperate and
 * Operate run the delegates only when the untyped parameter is a TParameter.
 */
using System;
using static LmCore.CommonFeatures;
using LmCore.MarkingData;
using LmCore.Session;
using Navi.Utilities;

namespace Navi.Commands
{
    /// <summary>
    /// マーカーの動作中は実行できないコマンドを表すクラス。
    /// </summary>
    public class BlockDuringMarkerOperationCommand<TParameter> : MarkerOperationCommandBase
    {
        /// <summary>
        /// The action run by Operate; it receives the typed parameter and the current host status.
        /// </summary>
        private readonly Action<TParameter, ObservableHostStatus> _execute;
        /// <summary>
        /// The predicate consulted by CanOperate; the one-argument constructor supplies a predicate
        /// that always returns true.
        /// </summary>
        private readonly Func<TParameter, ObservableHostStatus, bool> _canExecute;
        /// <summary>
        /// コマンドを作成します。
        /// </summary>
        /// <param name="execute">実行したいハンドラ。</param>
        public BlockDuringMarkerOperationCommand(Action<TParameter, ObservableHostStatus> execute)
            : this(execute, (_, __) => true)
        { }
        /// <summary>
        /// コマンドを作成します。
        /// </summary>
        /// <param name="execute">実行したいハンドラ。</param>
        /// <param name="canExecute">実行可能判定のハンドラ。</param>
        public BlockDuringMarkerOperationCommand(Action<TParameter, ObservableHostStatus> execute, Func<TParameter, ObservableHostStatus, bool> canExecute)
            : base(false)
        {
            _execute = execute;
            _canExecute = canExecute;
            // All host statuses pass, so the marking-status list below is the status restriction
            // that applies.
            AllowableStatus = AllowableStatusType.All;
            // Allowed only while the marking status is Unknown or Standby.
            AllowableMarkingStatus = new[] { MarkingStatus.Unknown, MarkingStatus.Standby };
            // Error types do not block this command.
            ToAcceptAllErrorTypes();
        }
        protected override bool CanExecute(object parameter)
        {
            // Offline or with no status yet, the command stays enabled, because there is no
            // running marker to block it.
            var hostStatus = HostStatusMonitor.GetInstance().HostStatus;
            return
                hostStatus == null ||
                hostStatus.ConnectionType != HostConnectionType.Online ||
                base.CanExecute(parameter);
        }
        protected override bool CanOperate(object? parameter, ObservableHostStatus hostStatus)
        {
            // A null parameter never matches the type pattern, even for a reference TParameter, so
            // null yields false.
            if (parameter is TParameter p)
            {
                // A null predicate is treated as "cannot operate" rather than as allowed.
                return _canExecute?.Invoke(p, hostStatus) ?? false;
            }
            return false;
        }
        protected override void Operate(object? parameter, ObservableHostStatus hostStatus)
        {
            if (parameter is TParameter p)
            {
                // A parameter of the wrong type makes Operate a no-op.
                _execute?.Invoke(p, hostStatus);
            }
        }
    }
}
