/*
 * Wraps caller-supplied backup delegates as a marker command. It is allowed only in Standby or
 * InterlockOpen, under any error type and with no extra status allowances, and it waits for a
 * DockedNumber rise before reporting completion.
 */
using Navi.Utilities;
using System;

namespace Navi.Commands
{
    /// <summary>
    /// バックアップ
    /// </summary>
    public class BackupCommand
        : DelegatableMarkerOperationCommand
    {
        public BackupCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
            : base(true, execute, canExecute)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.AllowableMarkingStatus = new LmCore.Session.MarkingStatus[]
            {
                LmCore.Session.MarkingStatus.Standby,
                LmCore.Session.MarkingStatus.InterlockOpen,
            };

            this.ToAcceptAllErrorTypes();
        }
    }
}
